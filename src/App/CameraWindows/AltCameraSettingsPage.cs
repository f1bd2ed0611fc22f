/*
 * Builds a fixed 640 by 480 camera settings window for the alternate camera page and adds it to a
 * desktop collection named "CamerasAlt". Initialize leads to AddAltCamerasCollection, which
 * creates the collection and calls AddMainWindow, which creates the window and calls AddButtons to
 * fill the window's first group with panels, sliders and buttons. Each of these steps clears the
 * public field it fills before it starts, so a null field means that step or item did not succeed.
 * Bind has to run before ShowPage toggles the page, so that OwnerDesktop and Screen come from the
 * context being shown. The event overrides take no action, so nothing in this class responds to
 * the widgets it creates.
 */
using G = Common;
using GI = App.Pictures;
namespace App.CameraWindows
{
public class AltCameraSettingsPage : GI.EventListener
{
// Public members.
//
	public G.GameContext		Screen;

	/// <summary>
	/// Set only at the end of a successful AddAltCamerasCollection and cleared at its start, so it
	/// stays null after any failure there.
	/// </summary>
	public GI.Collection		AltCamerasCollection;

// Read-only perpetual window and buttons.
//
	public GI.Window					AltMainWindow;

	/// <summary>
	/// AddButtons nulls every widget field before it creates the items, and ClearControls nulls
	/// them too, so a null field after AddButtons means that one item could not be added.
	/// </summary>
	public GI.MenuItem			BackPanel;	// Background
	public GI.MenuItem	CameraLabel;	// Label
	public OptionSlider				XPosBox;	// X pos box
	public GI.MenuItem	CenterXPosButton;	// Snap X
	public OptionSlider			YPosBox;	// Y pos box
	public GI.MenuItem	CenterYPosButton;	// Snap Y
	public OptionSlider				ZoomBox;	// Zoom
	public OptionSlider				AngleBox;	// Angle
	public OptionSlider				FovBox;	// Fov
	public GI.MenuItem		FovDefaultButton;	// Default Fov
	public OptionSlider				AspectBox;	// Aspect
	public GI.MenuItem		AspectDefaultButton;	// Default Aspect
	public GI.MenuItem			ControlsButton;	// Controls
	public GI.MenuItem			RenderBgPanel;	// Background

// Construct.
//
public AltCameraSettingsPage( GI.WindowInput input, GI.Context context )
	: base(input, context)
{
	// ClearControls runs before Bind so the page starts with no stale widget references; Bind sets
	// OwnerDesktop and Screen when a context is given, and the check below still takes Screen when
	// context is null but OwnerDesktop is already set.
	Screen = null;
	this.ClearControls();
	if ( context != null ) this.Bind(context);
	if ( OwnerDesktop != null ) Screen = OwnerDesktop.GameContext;
}


// Construct.
//
public AltCameraSettingsPage( GI.Context context )
	: base(context)
{
	// Same sequence as the other constructor, for a page built from a context alone.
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
	// States the precondition that context and its owner desktop are non-null; the
	// OwnerDesktop.GameContext read below depends on it.
	G.Log.Assert(
context != null && context.GetOwnerDesktop() != null, "");
	base.Bind(context);
	// OwnerDesktop is assigned before Screen because Screen is read from it.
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
	// Rebinding first makes OwnerDesktop and Screen follow the context being shown, even if the
	// page was built with another; the result is whatever context.Toggle reports for this key.
	this.Bind(context);


	return context.Toggle(key, (GI.EventListener)this);
}


// Handle notification.
//
public override void
OnNotify( object data )
{
	// The notification data is ignored.
	return;
}


// Unload.
//
public override void
Unload()
{
	// Unloading takes no action, so the widget fields keep their references until ClearControls
	// runs.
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
	// Reports false for every item and change; no widget event is acted on here.
	return(false);
}


// Make windows.
//
public override bool
Initialize( GI.WindowInput input )
{
	// Without input there is no layout or default desktop to build on, so creation stops with an
	// error.
	if ( input == null ) {
		G.Log.Error("No mwinp");


		return(false);
	}
	// A null result from AddAltCamerasCollection, meaning no desktop or no collection, makes
	// initialization fail.
	if ( this.AddAltCamerasCollection(input, input.GetDefaultDesktop()) == null ) {
		return(false);
	}
	return(true);
}


// Make windows, and add to desktop.
//
public GI.Collection
AddAltCamerasCollection( GI.WindowInput input, GI.Desktop desktop )
{
	// Cleared first so the field is null unless this call reaches its end.
	AltCamerasCollection = null;

	if ( input == null ) {
		G.Log.Error("No mwinp");
		return(null);
	}


	GI.Desktop target;
	// A desktop passed in is used as given; only when it is null is the input's default desktop
	// used, and having neither is an error.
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
		"CamerasAlt");
	if ( collection != null ) {
		bool added = false;


		// The collection takes the input's layout, but AddMainWindow is called exactly once for
		// any layout, because the second test catches every non-Desktop layout; AddMainWindow then
		// sets the layout to Desktop, replacing this value.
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
			"Could not create collection 'CamerasAlt'");
		return(null);
	}


	// The collection is stored and returned even if AddMainWindow returned null, since its result
	// is not checked.
	AltCamerasCollection = collection;
	return(collection);
}


// Add window.
//
public bool
AddWindowLayout( G.GameContext.Layout layout, GI.Window window )
{
	// A null window triggers a break with no category and reports false.
	if ( window == null ) {
		G.Log.Break((G.Log.LogCategory)null);
		return(false);
	}
	bool added = false;
	// Both branches call AddButtons once, so every layout gets the same items; the result is true
	// for any non-null window and does not carry what AddButtons returned.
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

	AltMainWindow = null;
	// The window has no title bar, no dragging and no hide or extra button; the unused text and
	// key options are set to null explicitly.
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


	// Forces the Desktop layout on the collection just before the window is added.
	collection.SetLayout(G.GameContext.Layout.Desktop);
	AltMainWindow = collection.AddWindow("MainWin", ref options);
	if ( AltMainWindow == null ) {
		G.Log.Error(
			"Could not add window");
		return(null);
	}


	// White full-opacity tint, unit button scale, centre anchor and a scroll range of 0 to 0.
	AltMainWindow.SetTint(1, 1, 1, 1);
	AltMainWindow.SetButtonScaleXY(1, 1);
	AltMainWindow.SetAnchor(G.FontFace.Alignment.Center);
	AltMainWindow.SetScrollRange(0, 0);


	// A failed AddButtons is only logged; the window is still returned holding whatever items were
	// created.
	if ( !this.AddButtons(AltMainWindow)) {
		G.Log.Error(
			"Could not add buttons to window");
	}


	// This page becomes the window's state handler only after the buttons exist.
	AltMainWindow.SetStateHandler(this);
	return(AltMainWindow);
}


// Add buttons.
//
public bool
AddButtons( GI.Window window )
{
	BackPanel = null;
	CameraLabel = null;
	XPosBox = null;
	CenterXPosButton = null;
	YPosBox = null;
	CenterYPosButton = null;
	ZoomBox = null;
	AngleBox = null;
	FovBox = null;
	FovDefaultButton = null;
	AspectBox = null;
	AspectDefaultButton = null;
	ControlsButton = null;
	RenderBgPanel = null;

	if ( window == null ) {
		G.Log.Error(
			"No window");
		return(false);
	}


	// ok stays true only if every item below is created; a failure does not stop the remaining
	// items from being tried.
	bool ok = true;


	// Every item goes into the window's first group under group name "Main"; the last four numbers
	// are x, y, width and height, so this panel covers x 15 to 315 and y 125 to 355.
	BackPanel = window.GetFirstGroup().AddItem("Bg", GI.MenuItem.MenuItemKind.Static,
"Back1", " ", 15, 125, 300, 230);
	if ( BackPanel != null ) {
		BackPanel.SetGroupName("Main");
		BackPanel.SetColour(1, 1, 1, 0.7F);
		BackPanel.SetTextScale(1, 1);
		BackPanel.SetAlignment(G.FontFace.Alignment.Left);
	} else {
		ok = false;
	}

	CameraLabel = window.GetFirstGroup().AddItem("CameraText", GI.MenuItem.MenuItemKind.Static,
"MWIN_TEXBUT_NONE", "Camera", 20, 130, 78, 20);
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


	// The slider spans x 25 to 245 and its Center button 255 to 305 on the same row, 10 units
	// inside the panel's right edge at 315.
	XPosBox = window.GetFirstGroup().AddSlider("XPos", "MWIN_TEXBUT_DEFAULT",
"X Position", 25, 165, 220, 25);
	if ( XPosBox != null ) {
		XPosBox.SetGroupName("Main");
		XPosBox.SetColour(1, 1, 1, 0.7F);
		XPosBox.SetTextScale(0.9F, 0.9F);
		((GI.MenuItem)XPosBox).SetAlignment(G.FontFace.Alignment.Left);
	} else {
		ok = false;
	}
	CenterXPosButton = window.GetFirstGroup().AddItem("CenterXPos", GI.MenuItem.MenuItemKind.Button,
"MWIN_TEXBUT_DEFAULT", "Center",
255, 165, 50, 25);
	if ( CenterXPosButton != null ) {
		CenterXPosButton.SetGroupName("Main");
		CenterXPosButton.SetColour(1, 1, 1, 0.7F);
		CenterXPosButton.SetTextScale(0.9F, 0.9F);
		CenterXPosButton.SetAlignment(G.FontFace.Alignment.Left);
		CenterXPosButton.SetHelpKey("Cameras_CenterFromX");
	} else {
		ok = false;
	}
	YPosBox = window.GetFirstGroup().AddSlider("YPos", "MWIN_TEXBUT_DEFAULT",
"Y Postion", 25, 200, 220, 25);
	if ( YPosBox != null ) {
		YPosBox.SetGroupName("Main");
		YPosBox.SetColour(1, 1, 1, 0.7F);
		YPosBox.SetTextScale(0.9F, 0.9F);
		((GI.MenuItem)YPosBox).SetAlignment(G.FontFace.Alignment.Left);
	} else {
		ok = false;
	}
	CenterYPosButton = window.GetFirstGroup().AddItem("CenterYPos", GI.MenuItem.MenuItemKind.Button,
"MWIN_TEXBUT_DEFAULT", "Center",
255, 200, 50, 25);
	if ( CenterYPosButton != null ) {
		CenterYPosButton.SetGroupName("Main");
		CenterYPosButton.SetColour(1, 1, 1, 0.7F);
		CenterYPosButton.SetTextScale(0.9F, 0.9F);
		CenterYPosButton.SetAlignment(G.FontFace.Alignment.Left);
		CenterYPosButton.SetHelpKey("Cameras_CenterFromX");
	} else {
		ok = false;
	}
	// Zoom and Angle have no companion button, so they use the full 280 width, x 25 to 305.
	ZoomBox = window.GetFirstGroup().AddSlider("Zoom", "MWIN_TEXBUT_DEFAULT",
"Zoom", 25, 235, 280, 25);
	if ( ZoomBox != null ) {
		ZoomBox.SetGroupName("Main");
		ZoomBox.SetColour(1, 1, 1, 0.7F);
		ZoomBox.SetTextScale(0.9F, 0.9F);
		((GI.MenuItem)ZoomBox).SetAlignment(G.FontFace.Alignment.Left);
	} else {
		ok = false;
	}
	AngleBox = window.GetFirstGroup().AddSlider("Angle", "MWIN_TEXBUT_DEFAULT",
"Angle", 25, 270, 280, 25);
	if ( AngleBox != null ) {
		AngleBox.SetGroupName("Main");
		AngleBox.SetColour(1, 1, 1, 0.7F);
		AngleBox.SetTextScale(0.9F, 0.9F);
		((GI.MenuItem)AngleBox).SetAlignment(G.FontFace.Alignment.Left);
	} else {
		ok = false;
	}
	// Fov and Aspect are 210 wide, x 25 to 235, so their Default buttons fit at 240 to 290; these
	// four items alone get a dim colour with alpha 0.3.
	FovBox = window.GetFirstGroup().AddSlider("Fov", "MWIN_TEXBUT_DEFAULT",
"Field of View", 25, 370, 210, 25);
	if ( FovBox != null ) {
		FovBox.SetGroupName("Main");
		FovBox.SetColour(1, 1, 1, 0.7F);
		FovBox.SetTextScale(0.9F, 0.9F);
		((GI.MenuItem)FovBox).SetAlignment(G.FontFace.Alignment.Left);
		FovBox.SetHelpKey("Cameras_Fov");
		FovBox.SetDimColour(1, 1, 1, 0.3F);
	} else {
		ok = false;
	}
	FovDefaultButton = window.GetFirstGroup().AddItem("FovDefault", GI.MenuItem.MenuItemKind.Button,
"MWIN_TEXBUT_DEFAULT", "Default",
240, 370, 50, 25);
	if ( FovDefaultButton != null ) {
		FovDefaultButton.SetGroupName("Main");
		FovDefaultButton.SetColour(1, 1, 1, 0.7F);
		FovDefaultButton.SetTextScale(0.9F, 0.9F);
		FovDefaultButton.SetAlignment(G.FontFace.Alignment.Left);
		FovDefaultButton.SetDimColour(1, 1, 1, 0.3F);
	} else {
		ok = false;
	}


	AspectBox = window.GetFirstGroup().AddSlider("Aspect", "MWIN_TEXBUT_DEFAULT",
"Aspect", 25, 400, 210, 25);
	if ( AspectBox != null ) {
		AspectBox.SetGroupName("Main");
		AspectBox.SetColour(1, 1, 1, 0.7F);
		AspectBox.SetTextScale(0.9F, 0.9F);
		((GI.MenuItem)AspectBox).SetAlignment(G.FontFace.Alignment.Left);
		AspectBox.SetHelpKey("Cameras_Aspect");
		AspectBox.SetDimColour(1, 1, 1, 0.3F);
	} else {
		ok = false;
	}
	AspectDefaultButton = window.GetFirstGroup().AddItem("AspectDefault", GI.MenuItem.MenuItemKind.Button,
"MWIN_TEXBUT_DEFAULT", "Default",
240, 400, 50, 25);
	if ( AspectDefaultButton != null ) {
		AspectDefaultButton.SetGroupName("Main");
		AspectDefaultButton.SetColour(1, 1, 1, 0.7F);
		AspectDefaultButton.SetTextScale(0.9F, 0.9F);
		AspectDefaultButton.SetAlignment(G.FontFace.Alignment.Left);
		AspectDefaultButton.SetDimColour(1, 1, 1, 0.3F);
	} else {
		ok = false;
	}


	// The button spans x 112 to 218, centred at 165, the same centre as the back panel (15 + 300 /
	// 2).
	ControlsButton = window.GetFirstGroup().AddItem("Controls", GI.MenuItem.MenuItemKind.Button,
"MWIN_TEXBUT_DEFAULT", "Controls",
112, 320, 106, 25);
	if ( ControlsButton != null ) {
		ControlsButton.SetGroupName("Main");
		ControlsButton.SetColour(1, 1, 1, 0.7F);
		ControlsButton.SetTextScale(0.9F, 0.9F);
		ControlsButton.SetAlignment(G.FontFace.Alignment.Left);
	} else {
		ok = false;
	}
	// The render background covers x 330 to 620, 15 units right of the back panel and 20 short of
	// the 640 window width.
	RenderBgPanel = window.GetFirstGroup().AddItem("RenderBg", GI.MenuItem.MenuItemKind.Static,
"Back3", "",
330, 150, 290, 180);
	if ( RenderBgPanel != null ) {
		RenderBgPanel.SetGroupName("Main");
		RenderBgPanel.SetColour(1, 1, 1, 0.7F);
		RenderBgPanel.SetTextScale(1, 1);
		RenderBgPanel.SetAlignment(G.FontFace.Alignment.Left);
	} else {
		ok = false;
	}


	// One log line covers any number of missing items; the caller only sees false.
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
	// Drops references only; nothing is removed from the desktop.
	AltCamerasCollection = null;

	AltMainWindow = null;
	BackPanel = null;
	CameraLabel = null;
	XPosBox = null;
	CenterXPosButton = null;
	YPosBox = null;
	CenterYPosButton = null;
	ZoomBox = null;
	AngleBox = null;
	FovBox = null;
	FovDefaultButton = null;
	AspectBox = null;
	AspectDefaultButton = null;
	ControlsButton = null;
	RenderBgPanel = null;
}
}
}
