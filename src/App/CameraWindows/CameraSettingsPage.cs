/*
 * Builds the main camera settings window: a desktop collection named "Cameras" holding one fixed
 * 640 by 480 window whose first group carries the camera controls. Initialize leads to
 * AddCamerasCollection, which calls AddMainWindow, which calls AddButtons; each step stores what
 * it made in a public field and clears that field before it starts, so a null field means the step
 * or item did not succeed. Bind must run before the page is toggled so that OwnerDesktop and
 * Screen come from the current context. The event overrides take no action, so this class builds
 * and exposes the widgets without responding to them.
 */
using G = Common;
using GI = App.Pictures;
namespace App.CameraWindows
{
public class CameraSettingsPage : GI.EventListener
{
// Public members.
//
	public G.GameContext		Screen;

	/// <summary>
	/// Holds the collection only after AddCamerasCollection reaches its end; it is null before that
	/// and after any failure.
	/// </summary>
	public GI.Collection		CamerasCollection;

// Read-only perpetual window and buttons.
//
	public GI.Window	MainWindow;

	/// <summary>
	/// AddButtons and ClearControls both null every widget field below, so after AddButtons a null
	/// field marks an item that could not be created.
	/// </summary>
	public GI.MenuItem			BackPanel;	// Background
	public GI.MenuItem	CameraLabel;	// Label
	/// <summary>
	/// Created as a Display item with empty text; this class never writes to it.
	/// </summary>
	public GI.MenuItem				CurrentLabel;	// Display current values
	public GI.MenuItem	RestoreButton;	// Defaults
	public OptionSlider				LookFromX;	// FromX
	public GI.MenuItem	CenterFromXButton;	// Snap
	public OptionSlider			LookFromY;	// FromY
	/// <summary>
	/// Expression-bodied alias: it reads LookFromY on each access, so it follows AddButtons and
	/// ClearControls and is null whenever LookFromY is.
	/// </summary>
	public OptionSlider			Box => LookFromY;	// FromY, as the camera editor calls it
	public OptionSlider				LookFromZ;	// FromZ
	public OptionSlider			SideBox;	// Side
	public GI.MenuItem		CenterSideButton;	// Snap
	public OptionSlider				DistanceBox;	// Distance
	public OptionSlider				HeightBox;	// Height
	public OptionSlider				FovBox;	// Fov
	public GI.MenuItem			FovDefaultButton;	// Defaults
	public OptionSlider				AspectBox;	// Aspect
	public GI.MenuItem			AspectDefaultButton;	// Defaults
	public GI.MenuItem			RenderBgPanel;	// RenderBg


// Construct.
//
public CameraSettingsPage( GI.WindowInput input, GI.Context context )
	: base(input, context)
{
	// ClearControls runs first so no widget reference survives construction; with a context, Bind
	// fills OwnerDesktop and Screen, and the last line still sets Screen if OwnerDesktop was set
	// some other way.
	Screen = null;
	this.ClearControls();
	if ( context != null ) this.Bind(context);
	if ( OwnerDesktop != null ) Screen = OwnerDesktop.GameContext;
}
/// <summary>
/// Same sequence for a page built from a context alone.
/// </summary>
public CameraSettingsPage( GI.Context context )
	: base(context)
{
	Screen = null;
	this.ClearControls();
	if ( context != null ) this.Bind(context);
	if ( OwnerDesktop != null ) Screen = OwnerDesktop.GameContext;
}


// Store desktop.
//
public void
Bind( GI.Context context )
{
	// The assertion states that context and its owner desktop are non-null; reading
	// OwnerDesktop.GameContext below relies on it.
	G.Log.Assert(
context != null && context.GetOwnerDesktop() != null, "");
	base.Bind(context);
	// OwnerDesktop must be set before Screen, which is taken from it.
	OwnerDesktop = context.GetOwnerDesktop();
	Screen = OwnerDesktop.GameContext;
}


// Toggle menu.
//
public bool
ShowPage( GI.Context context, Tutorials.CacheKey key )
{
	//
	// Store desktop.
	//
	G.Log.Assert(
context != null, "");
	// Binding before the toggle keeps OwnerDesktop and Screen in step with the context being
	// shown; the return value is context.Toggle's result for this key.
	this.Bind(context);


	return context.Toggle(key, (GI.EventListener)this);
}


// Handle notification.
//
public override void
OnNotify( object data )
{
	// The data argument is not used.
	return;
}


// Unload.
//
public override void
Unload()
{
	// Nothing is released; fields keep their references until ClearControls.
	return;
}


// Handle event.
//
public override void
OnPageEvent( GI.Message message )
{
}


// Handle button event.
//
public override bool
OnWidgetEvent( GI.MenuItem item, GI.MenuItem.ChangeRecord change )
{
	// Every widget event is reported as false and has no effect here.
	return(false);
}


// Make windows.
//
public override bool
Initialize( GI.WindowInput input )
{
	// No input means no layout and no default desktop, so initialization fails with an error.
	if ( input == null ) {
		G.Log.Error("No mwinp");


		return(false);
	}
	// Fails when AddCamerasCollection returns null, meaning no desktop was found or no collection
	// could be made.
	if ( this.AddCamerasCollection(input, input.GetDefaultDesktop()) == null ) {
		return(false);
	}
	return(true);
}


// Make windows, and add to desktop.
//
public GI.Collection
AddCamerasCollection( GI.WindowInput input, GI.Desktop desktop )
{
	// Cleared first so a failure anywhere below leaves it null.
	CamerasCollection = null;

	if ( input == null ) {
		G.Log.Error("No mwinp");
		return(null);
	}


	GI.Desktop target;
	// The desktop argument takes precedence; the input's default desktop is the fallback, and a
	// missing fallback ends the call.
	if ( desktop != null ) {
		target = desktop;
	} else {
		target = input.GetDefaultDesktop();
		if ( target == null ) {
			G.Log.Error(
				"Could not get default desktop");
			return(null);
		}
	}


	GI.Collection collection = target.AddCollection(
		"Cameras");
	if ( collection != null ) {
		bool added = false;


		// The input's layout is applied, yet AddMainWindow runs exactly once for every layout:
		// Desktop takes the first branch and any other layout the second; AddMainWindow afterwards
		// switches the layout to Desktop.
		collection.SetLayout(input.GetLayout());
		if ( input.GetLayout() == G.GameContext.Layout.Desktop ) {
			this.AddMainWindow(collection);
			added = true;
		}
		if ( !added ) {
			this.AddMainWindow(collection);
			added = true;
		}
	} else {
		G.Log.Error(
			"Could not create collection 'Cameras'");
		return(null);
	}


	// Stored and returned whether or not AddMainWindow produced a window, since its result is not
	// checked.
	CamerasCollection = collection;
	return(collection);
}


// Add window.
//
public bool
AddWindowLayout( G.GameContext.Layout layout, GI.Window window )
{
	// Null window: break with no category, then false.
	if ( window == null ) {
		G.Log.Break((G.Log.LogCategory)null);
		return(false);
	}
	bool added = false;
	// Every layout takes exactly one AddButtons call with the same items, and any non-null window
	// yields true whatever AddButtons returned.
	if ( layout == G.GameContext.Layout.Desktop ) {
		this.AddButtons(window);
		added = true;
	}
	if ( !added ) {
		this.AddButtons(window);
		added = true;
	}
	return added;
}


// Add menu window.
//
public GI.Window
AddMainWindow( GI.Collection collection )
{

	MainWindow = null;
	// A bare window: no title bar, hide or extra buttons, no dragging, and the "MWIN_TEXBUT_NONE"
	// texture for both frame and body.
	GI.Window.WindowOptions options = new GI.Window.WindowOptions();
	options.Kind = GI.Window.WindowKind.Standard;
	options.AutoX = 0;
	options.AutoY = 0;
	options.Width = 640;
	options.Height = 480;
	options.DragMode = GI.Window.DragMode.None;
	options.ShowHideButton = false;
	options.ShowExtraButton = false;
	options.ShowTitleBar = false;
	options.TitleSource = null;
	options.FrameTextureKey = "MWIN_TEXBUT_NONE";
	options.TextureKey = "MWIN_TEXBUT_NONE";
	options.FontKey = "MWIN_FONT_DEFAULT";
	options.HideButtonText = null;
	options.HideTextureKey = null;
	options.ExtraButtonText = null;
	options.ExtraTextureKey = null;
	options.TitleKey = null;
	options.HideButtonKey = null;
	options.ExtraButtonKey = null;


	// The collection is set to Desktop immediately before AddWindow, whatever layout its caller
	// applied.
	collection.SetLayout(G.GameContext.Layout.Desktop);
	MainWindow = collection.AddWindow("MainWin", ref options);
	if ( MainWindow == null ) {
		G.Log.Error(
			"Could not add window");
		return(null);
	}


	// Full white tint, unit button scale, centred anchor and a scroll range of 0 to 0.
	MainWindow.SetTint(1, 1, 1, 1);
	MainWindow.SetButtonScaleXY(1, 1);
	MainWindow.SetAnchor(G.FontFace.Alignment.Center);
	MainWindow.SetScrollRange(0, 0);


	// Missing buttons are logged but do not stop the window from being returned.
	if ( !this.AddButtons(MainWindow)) {
		G.Log.Error(
			"Could not add buttons to window");
	}


	// The page is attached as state handler once its items are in place.
	MainWindow.SetStateHandler(this);
	return(MainWindow);
}


// Add buttons.
//
public bool
AddButtons( GI.Window window )
{
	// Nulls every widget field up front so none keeps a reference to an earlier window if this
	// call fails or an item is missing.
	BackPanel = null;
	CameraLabel = null;
	CurrentLabel = null;
	RestoreButton = null;
	LookFromX = null;
	CenterFromXButton = null;
	LookFromY = null;
	LookFromZ = null;
	SideBox = null;
	CenterSideButton = null;
	DistanceBox = null;
	HeightBox = null;
	FovBox = null;
	FovDefaultButton = null;
	AspectBox = null;
	AspectDefaultButton = null;
	RenderBgPanel = null;

	if ( window == null ) {
		G.Log.Error(
			"No window");
		return(false);
	}


	// ok records whether every item was created; each item is still attempted after an earlier one
	// fails.
	bool ok = true;


	// Items go into the window's first group under group name "Main"; the four numbers are x, y,
	// width and height, so this panel covers x 15 to 315 and y 105 to 410.
	BackPanel = window.GetFirstGroup().AddItem("Bg", GI.MenuItem.MenuItemKind.Static,
"Back1", " ", 15, 105, 300, 305);
	if ( BackPanel != null ) {
		BackPanel.SetGroupName("Main");
		BackPanel.SetColour(1, 1, 1, 0.7F);
		BackPanel.SetTextScale(1, 1);
		BackPanel.SetAlignment(G.FontFace.Alignment.Left);
	} else {
		ok = false;
	}

	CameraLabel = window.GetFirstGroup().AddItem("CameraText", GI.MenuItem.MenuItemKind.Static,
"MWIN_TEXBUT_NONE", "Camera", 20, 110, 78, 20);
	if ( CameraLabel != null ) {
		CameraLabel.SetPassive(true);
		CameraLabel.SetGroupName("Main");
		CameraLabel.SetColour(1, 1, 1, 0.75F);
		CameraLabel.SetTextScale(1.3F, 1.42F);
		CameraLabel.SetAlignment(G.FontFace.Alignment.Center);
		CameraLabel.SetHelpKey("Cameras_CameraText");
	} else {
		ok = false;
	}


	// The display row spans x 25 to 305 directly under the title row at y 110.
	CurrentLabel = window.GetFirstGroup().AddItem("Current", GI.MenuItem.MenuItemKind.Display,
"MWIN_TEXBUT_DEFAULT", "",
25, 140, 280, 25);
	if ( CurrentLabel != null ) {
		CurrentLabel.SetGroupName("Main");
		CurrentLabel.SetColour(1, 1, 1, 0.7F);
		CurrentLabel.SetTextScale(1, 1);
		CurrentLabel.SetAlignment(G.FontFace.Alignment.Left);
	} else {
		ok = false;
	}
	// The Restore button shares the title row and ends at x 305, 10 units inside the panel edge.
	RestoreButton = window.GetFirstGroup().AddItem("Restore", GI.MenuItem.MenuItemKind.Button,
"MWIN_TEXBUT_DEFAULT", "Default",
240, 110, 65, 25);
	if ( RestoreButton != null ) {
		RestoreButton.SetGroupName("Main");
		RestoreButton.SetColour(1, 1, 1, 0.7F);
		RestoreButton.SetTextScale(0.9F, 0.9F);
		RestoreButton.SetAlignment(G.FontFace.Alignment.Left);
		RestoreButton.SetHelpKey("Cameras_Restore");
	} else {
		ok = false;
	}


	// The Look From sliders are 210 wide, x 25 to 235, stacked 30 apart at y 185, 215 and 245; the
	// Center button at 240 to 305 sits on the X row.
	LookFromX = window.GetFirstGroup().AddSlider("FromX", "MWIN_TEXBUT_DEFAULT",
"Look From X", 25, 185, 210, 25);
	if ( LookFromX != null ) {
		LookFromX.SetGroupName("Main");
		LookFromX.SetColour(1, 1, 1, 0.7F);
		LookFromX.SetTextScale(0.9F, 0.9F);
		((GI.MenuItem)LookFromX).SetAlignment(G.FontFace.Alignment.Left);
		LookFromX.SetHelpKey("Cameras_FromX");
	} else {
		ok = false;
	}
	CenterFromXButton = window.GetFirstGroup().AddItem("CenterFromX", GI.MenuItem.MenuItemKind.Button,
"MWIN_TEXBUT_DEFAULT", "Center",
240, 185, 65, 25);
	if ( CenterFromXButton != null ) {
		CenterFromXButton.SetGroupName("Main");
		CenterFromXButton.SetColour(1, 1, 1, 0.7F);
		CenterFromXButton.SetTextScale(0.9F, 0.9F);
		CenterFromXButton.SetAlignment(G.FontFace.Alignment.Left);
		CenterFromXButton.SetHelpKey("Cameras_CenterFromX");
	} else {
		ok = false;
	}
	LookFromY = window.GetFirstGroup().AddSlider("FromY", "MWIN_TEXBUT_DEFAULT",
"Look From Y", 25, 215, 210, 25);
	if ( LookFromY != null ) {
		LookFromY.SetGroupName("Main");
		LookFromY.SetColour(1, 1, 1, 0.7F);
		LookFromY.SetTextScale(0.9F, 0.9F);
		((GI.MenuItem)LookFromY).SetAlignment(G.FontFace.Alignment.Left);
		LookFromY.SetHelpKey("Cameras_FromY");
	} else {
		ok = false;
	}
	LookFromZ = window.GetFirstGroup().AddSlider("FromZ", "MWIN_TEXBUT_DEFAULT",
"Look From Z", 25, 245, 210, 25);
	if ( LookFromZ != null ) {
		LookFromZ.SetGroupName("Main");
		LookFromZ.SetColour(1, 1, 1, 0.7F);
		LookFromZ.SetTextScale(0.9F, 0.9F);
		((GI.MenuItem)LookFromZ).SetAlignment(G.FontFace.Alignment.Left);
		LookFromZ.SetHelpKey("Cameras_FromZ");
	} else {
		ok = false;
	}


	// The Side slider spans x 318.45 to 409.96 and its Center button 412.41 to 453.4, both at y 0.
	SideBox = window.GetFirstGroup().AddSlider("Side", "MWIN_TEXBUT_DEFAULT",
"Side",
318.45F, 0, 91.51F, 25);
	if ( SideBox != null ) {
		SideBox.SetGroupName("Main");
		SideBox.SetColour(1, 1, 1, 0.7F);
		SideBox.SetTextScale(1, 1);
		((GI.MenuItem)SideBox).SetAlignment(G.FontFace.Alignment.Left);
	} else {
		ok = false;
	}
	CenterSideButton = window.GetFirstGroup().AddItem("CenterSide", GI.MenuItem.MenuItemKind.Button,
"MWIN_TEXBUT_DEFAULT", "Center",
412.41F, 0, 40.99F, 25);
	if ( CenterSideButton != null ) {
		CenterSideButton.SetGroupName("Main");
		CenterSideButton.SetColour(1, 1, 1, 0.7F);
		CenterSideButton.SetTextScale(1, 1);
		CenterSideButton.SetAlignment(G.FontFace.Alignment.Left);
	} else {
		ok = false;
	}
	// Distance and Height follow at y 280 and 310 with the same 210 width as the sliders above.
	DistanceBox = window.GetFirstGroup().AddSlider("Distance", "MWIN_TEXBUT_DEFAULT",
"Distance", 25, 280, 210, 25);
	if ( DistanceBox != null ) {
		DistanceBox.SetGroupName("Main");
		DistanceBox.SetColour(1, 1, 1, 0.7F);
		DistanceBox.SetTextScale(0.9F, 0.9F);
		((GI.MenuItem)DistanceBox).SetAlignment(G.FontFace.Alignment.Left);
		DistanceBox.SetHelpKey("Cameras_Distance");
	} else {
		ok = false;
	}
	HeightBox = window.GetFirstGroup().AddSlider("Height", "MWIN_TEXBUT_DEFAULT",
"Height", 25, 310, 210, 25);
	if ( HeightBox != null ) {
		HeightBox.SetGroupName("Main");
		HeightBox.SetColour(1, 1, 1, 0.7F);
		HeightBox.SetTextScale(0.9F, 0.9F);
		((GI.MenuItem)HeightBox).SetAlignment(G.FontFace.Alignment.Left);
		HeightBox.SetHelpKey("Cameras_Height");
	} else {
		ok = false;
	}
	// Fov and Aspect rows at y 345 and 375 each pair a 210-wide slider with a Default button at x
	// 240 to 305; the Aspect row ends at y 400, inside the panel's bottom edge at 410.
	FovBox = window.GetFirstGroup().AddSlider("Fov", "MWIN_TEXBUT_DEFAULT",
"Field of View", 25, 345, 210, 25);
	if ( FovBox != null ) {
		FovBox.SetGroupName("Main");
		FovBox.SetColour(1, 1, 1, 0.7F);
		FovBox.SetTextScale(0.9F, 0.9F);
		((GI.MenuItem)FovBox).SetAlignment(G.FontFace.Alignment.Left);
		FovBox.SetHelpKey("Cameras_Fov");
	} else {
		ok = false;
	}
	FovDefaultButton = window.GetFirstGroup().AddItem("FovDefault", GI.MenuItem.MenuItemKind.Button,
"MWIN_TEXBUT_DEFAULT", "Default",
240, 345, 65, 25);
	if ( FovDefaultButton != null ) {
		FovDefaultButton.SetGroupName("Main");
		FovDefaultButton.SetColour(1, 1, 1, 0.7F);
		FovDefaultButton.SetTextScale(0.9F, 0.9F);
		FovDefaultButton.SetAlignment(G.FontFace.Alignment.Left);
		FovDefaultButton.SetHelpKey("Cameras_FovDefault");
	} else {
		ok = false;
	}


	AspectBox = window.GetFirstGroup().AddSlider("Aspect", "MWIN_TEXBUT_DEFAULT",
"Aspect", 25, 375, 210, 25);
	if ( AspectBox != null ) {
		AspectBox.SetGroupName("Main");
		AspectBox.SetColour(1, 1, 1, 0.7F);
		AspectBox.SetTextScale(0.9F, 0.9F);
		((GI.MenuItem)AspectBox).SetAlignment(G.FontFace.Alignment.Left);
		AspectBox.SetHelpKey("Cameras_Aspect");
	} else {
		ok = false;
	}
	AspectDefaultButton = window.GetFirstGroup().AddItem("AspectDefault", GI.MenuItem.MenuItemKind.Button,
"MWIN_TEXBUT_DEFAULT", "Default",
240, 375, 65, 25);
	if ( AspectDefaultButton != null ) {
		AspectDefaultButton.SetGroupName("Main");
		AspectDefaultButton.SetColour(1, 1, 1, 0.7F);
		AspectDefaultButton.SetTextScale(0.9F, 0.9F);
		AspectDefaultButton.SetAlignment(G.FontFace.Alignment.Left);
		AspectDefaultButton.SetHelpKey("Cameras_AspectDefault");
	} else {
		ok = false;
	}


	// The render background covers x 330 to 620 and y 105 to 375, starting on the same top line as
	// the back panel.
	RenderBgPanel = window.GetFirstGroup().AddItem("RenderBg", GI.MenuItem.MenuItemKind.Static,
"Back3", "",
330, 105, 290, 270);
	if ( RenderBgPanel != null ) {
		RenderBgPanel.SetGroupName("Main");
		RenderBgPanel.SetColour(1, 1, 1, 0.7F);
		RenderBgPanel.SetTextScale(1, 1);
		RenderBgPanel.SetAlignment(G.FontFace.Alignment.Left);
	} else {
		ok = false;
	}


	// A single error covers any number of missing items; the caller just gets false.
	if ( !ok ) {
		G.Log.Error(
			"Could not add button(s) to window");
		return(false);
	}
	return(true);
}


// Clean all things.
//
public override void
ClearControls()
{
	// Only drops references, including the collection and window; nothing is removed from the
	// desktop, and the Box alias reads null afterwards.
	CamerasCollection = null;

	MainWindow = null;
	BackPanel = null;
	CameraLabel = null;
	CurrentLabel = null;
	RestoreButton = null;
	LookFromX = null;
	CenterFromXButton = null;
	LookFromY = null;
	LookFromZ = null;
	SideBox = null;
	CenterSideButton = null;
	DistanceBox = null;
	HeightBox = null;
	FovBox = null;
	FovDefaultButton = null;
	AspectBox = null;
	AspectDefaultButton = null;
	RenderBgPanel = null;
}
}
}
