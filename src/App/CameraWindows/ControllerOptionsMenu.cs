/*
 * Builds an options window of labelled cursor and game-pad controls and keeps a reference to each
 * widget it creates. Open hands its WindowInput to EnsureControllers, which gets the "Controllers"
 * collection from the given or default desktop, passes it the input's layout, and calls
 * CreateMainWindow. CreateMainWindow adds a 640 by 480 window named "MainWin" without a title bar,
 * fills its first group through AddOptionButtons, and registers this menu as the window's state
 * handler. Widget fields are nulled by ClearWidgets in both constructors and again at the start of
 * every AddOptionButtons call. The message and data overrides do nothing, and HandleWidgetEvent
 * reports every change as unhandled.
 */
using System;
using App.Pictures;
using Common;
using Tutorials;

namespace App.CameraWindows
{
	/// <summary>
	/// Each setting is a pair of widgets on one row: a label at x 110, 190 wide, and a control at x
	/// 305, 210 wide, so a row spans x 110 to 515.
	/// </summary>
	public class ControllerOptionsMenu : EventListener
	{
		/// <summary>
		/// Taken from Yd.WW each time AttachOwner runs, and stays null while no owner is attached.
		/// </summary>
		public GameContext windowManager;
		/// <summary>
		/// Assigned only at the end of a successful EnsureControllers call, and cleared at its
		/// start, so a failed call leaves it null.
		/// </summary>
		public Collection controllers;
		/// <summary>
		/// Null if the collection refused to add "MainWin".
		/// </summary>
		public Window mainWindow;
		/// <summary>
		/// Despite the name, this item has empty text and the "Back1" texture at 101,90 with size
		/// 438 by 300. Its rectangle, x 101 to 539 and y 90 to 390, encloses every row below (x 110
		/// to 515, y 100 to 382).
		/// </summary>
		public MenuItem backButton;
		public MenuItem cursorShowLabel;
		public MenuItem cursorShowToggle;
		public MenuItem cursorTypeLabel;
		public MenuItem cursorTypeToggle;
		public MenuItem cursorSizeLabel;
		public MenuItem cursorSizeToggle;
		public MenuItem cursorAlphaLabel;
		/// <summary>
		/// Sliders use the OptionSlider type and a different add overload that takes no item kind.
		/// </summary>
		public OptionSlider cursorAlphaSlider;
		public MenuItem cursorDirLabel;
		public MenuItem cursorDirToggle;
		public MenuItem useControllersLabel;
		public MenuItem useControllersToggle;
		public MenuItem sticksEnabledLabel;
		public MenuItem sticksEnabledToggle;
		public MenuItem stickSensitivityLabel;
		public OptionSlider stickSensitivitySlider;
		public MenuItem repeatSpeedLabel;
		public OptionSlider repeatSpeedSlider;

		/// <summary>
		/// Widgets are cleared before the owner is attached. With a null context AttachOwner is
		/// skipped, and windowManager stays null unless Yd already holds a value.
		/// </summary>
		public ControllerOptionsMenu(WindowInput input, Context context)
			: base(input, context)
		{
			this.windowManager = null;
			this.ClearWidgets();
			if (context != null) {
				this.AttachOwner(context);
			}
			if (this.Yd != null) {
				this.windowManager = this.Yd.WW;
			}
		}

		/// <summary>
		/// Same steps as the other constructor, for a caller with no WindowInput.
		/// </summary>
		public ControllerOptionsMenu(Context context)
			: base(context)
		{
			this.windowManager = null;
			this.ClearWidgets();
			if (context != null) {
				this.AttachOwner(context);
			}
			if (this.Yd != null) {
				this.windowManager = this.Yd.WW;
			}
		}

		/// <summary>
		/// Callers must pass a context whose C() is non-null. The result of that check goes to
		/// Log.B, and the following lines then use both context and context.C() with no further
		/// test.
		/// </summary>
		public void AttachOwner(Context context)
		{
			Log.B(context != null && context.C() != null, "");
			// Runs the base attach before Yd and windowManager are replaced.
			base.A(context);
			this.Yd = context.C();
			this.windowManager = this.Yd.WW;
		}

		/// <summary>
		/// Re-attaches to the given context and returns whatever context.A reports for adding this
		/// menu under the key.
		/// </summary>
		public bool Show(Context context, CacheKey key)
		{
			Log.B(context != null, "");
			this.AttachOwner(context);
			return context.A(key, this);
		}

		/// <summary>
		/// Incoming data is ignored and no state is kept from it.
		/// </summary>
		public override void HandleData(object data)
		{
		}

		/// <summary>
		/// Closing runs no cleanup, so widget references remain until ClearWidgets or
		/// AddOptionButtons resets them.
		/// </summary>
		public override void OnClose()
		{
		}

		/// <summary>
		/// Messages are ignored.
		/// </summary>
		public override void HandleMessage(Message message)
		{
		}

		/// <summary>
		/// Returns false for every item and change, so none is reported as handled here.
		/// </summary>
		public override bool HandleWidgetEvent(MenuItem item, MenuItem.ChangeRecord change)
		{
			return false;
		}

		/// <summary>
		/// Succeeds only when EnsureControllers returns a collection. Passing input.L() as the
		/// desktop means a null default desktop reaches EnsureControllers as null; it calls L()
		/// again and logs "Could not get default desktop".
		/// </summary>
		public override bool Open(WindowInput input)
		{
			if (input == null) {
				Log.e("No mwinp");
				return false;
			}
			if (this.EnsureControllers(input, input.L()) == null) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns the collection even if the window or its widgets could not be built, because
		/// CreateMainWindow's result is not checked.
		/// </summary>
		public Collection EnsureControllers(WindowInput input, Desktop desktop)
		{
			// Cleared first so any early return leaves the field null.
			this.controllers = null;
			if (input == null) {
				Log.e("No mwinp");
				return null;
			}
			Desktop target;
			if (desktop != null) {
				target = desktop;
			}
			else {
				target = input.L();
				if (target == null) {
					Log.e("Could not get default desktop");
					return null;
				}
			}
			// A null result is the only collection failure checked; the error text speaks of
			// creating 'Controllers'.
			Collection collection = target.A("Controllers");
			if (collection != null) {
				bool flag = false;
				// The collection receives the input's layout before the window is built.
				collection.A(input.B());
				// Desktop layout takes the first branch, and every other layout falls through to
				// the second, so CreateMainWindow runs exactly once either way.
				if (input.B() == GameContext.Layout.Desktop) {
					this.CreateMainWindow(collection);
					flag = true;
				}
				if (!flag) {
					this.CreateMainWindow(collection);
					flag = true;
				}
			}
			else {
				Log.e("Could not create collection 'Controllers'");
				return null;
			}
			this.controllers = collection;
			return collection;
		}

		/// <summary>
		/// Returns true for any layout whenever window is non-null, because AddOptionButtons' own
		/// result is ignored. A null window goes to Log.b and returns false.
		/// </summary>
		public bool InitWindow(GameContext.Layout layout, Window window)
		{
			if (window == null) {
				Log.b(null);
				return false;
			}
			bool result = false;
			if (layout == GameContext.Layout.Desktop) {
				this.AddOptionButtons(window);
				result = true;
			}
			if (!result) {
				this.AddOptionButtons(window);
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Resets mainWindow first, so a failed add leaves it null.
		/// </summary>
		public Window CreateMainWindow(Collection collection)
		{
			this.mainWindow = null;

			// Fixed 640 by 480 window at automatic position 0,0, with no dragging, no title bar
			// and no hide or extra buttons. Frame and body both use "MWIN_TEXBUT_NONE".
			Window.WindowOptions options = new Window.WindowOptions{
				Kind = Window.WindowKind.Standard,
				AutoX = 0f,
				AutoY = 0f,
				Width = 640f,
				Height = 480f,
				DragMode = Window.DragMode.None,
				ShowHideButton = false,
				ShowExtraButton = false,
				ShowTitleBar = false,
				FrameTextureKey = "MWIN_TEXBUT_NONE",
				HideTextureKey = null,
				ExtraTextureKey = null,
				TextureKey = "MWIN_TEXBUT_NONE",
				FontKey = "MWIN_FONT_DEFAULT",
				TitleSource = null,
				HideButtonText = null,
				ExtraButtonText = null,
				TitleKey = null,
				HideButtonKey = null,
				ExtraButtonKey = null
			};
			// Called with Desktop no matter which layout EnsureControllers passed earlier from the
			// input.
			collection.A(GameContext.Layout.Desktop);
			this.mainWindow = collection.A("MainWin", ref options);
			if (this.mainWindow == null) {
				Log.e("Could not add window");
				return null;
			}
			// Full white tint, unit button scale and a zero scroll range are applied before the
			// widgets are added.
			this.mainWindow.SetTint(1f, 1f, 1f, 1f);
			this.mainWindow.SetButtonScaleXY(1f, 1f);
			this.mainWindow.SetAnchor(FontFace.Alignment.aZc);
			this.mainWindow.SetScrollRange(0f, 0f);
			// A widget failure is only logged; the window is still returned and still gets its
			// state handler.
			if (!this.AddOptionButtons(this.mainWindow)) {
				Log.e("Could not add buttons to window");
			}
			// Registered last, after the window and its widgets exist.
			this.mainWindow.SetStateHandler(this);
			return this.mainWindow;
		}

		/// <summary>
		/// Every field is nulled before the window check, so a null window leaves all of them null.
		/// Each widget is added on its own. A failed add only sets result to false and the
		/// remaining widgets are still attempted. The call returns true only if all nineteen were
		/// created.
		/// </summary>
		public bool AddOptionButtons(Window window)
		{
			this.backButton = null;
			this.cursorShowLabel = null;
			this.cursorShowToggle = null;
			this.cursorTypeLabel = null;
			this.cursorTypeToggle = null;
			this.cursorSizeLabel = null;
			this.cursorSizeToggle = null;
			this.cursorAlphaLabel = null;
			this.cursorAlphaSlider = null;
			this.cursorDirLabel = null;
			this.cursorDirToggle = null;
			this.useControllersLabel = null;
			this.useControllersToggle = null;
			this.sticksEnabledLabel = null;
			this.sticksEnabledToggle = null;
			this.stickSensitivityLabel = null;
			this.stickSensitivitySlider = null;
			this.repeatSpeedLabel = null;
			this.repeatSpeedSlider = null;

			if (window == null) {
				Log.e("No window");
				return false;
			}

			bool result = true;

			// Added first, so it sits behind the rows in add order.
			this.backButton = window.GetFirstGroup().A(
				"Bg",
				MenuItem.MenuItemKind.Bdz,
				"Back1",
				"",
				101f,
				90f,
				438f,
				300f
			);
			if (this.backButton != null) {
				this.backButton.a("Main");
				this.backButton.B(1f, 1f, 1f, 0.7f);
				this.backButton.B(1f, 1f);
				this.backButton.A(FontFace.Alignment.aZD);
			}
			else {
				result = false;
			}

			// Rows are 30 units apart: y 100, 130, 160, 190 and 220 for the cursor settings, then
			// 270, 300, 330 and 360 for the game-pad settings. The cursor block ends at 242 (220 +
			// 22), leaving a 28-unit gap before 270 instead of the usual 8.
			this.cursorShowLabel = window.GetFirstGroup().A(
				"CursorShowText",
				MenuItem.MenuItemKind.Bdz,
				"MWIN_TEXBUT_NONE",
				"Show Cursor",
				110f,
				100f,
				190f,
				22f
			);
			if (this.cursorShowLabel != null) {
				this.cursorShowLabel.a("Main");
				this.cursorShowLabel.B(1f, 1f, 1f, 0.7f);
				this.cursorShowLabel.B(1f, 1f);
				// Labels take alignment aZd and controls take aZD. Only labels receive a C key.
				this.cursorShowLabel.A(FontFace.Alignment.aZd);
				this.cursorShowLabel.C("Controllers_CursorShow");
			}
			else {
				result = false;
			}

			// Toggles use kind BED, and their row text is "Row 1" or empty.
			this.cursorShowToggle = window.GetFirstGroup().A(
				"CursorShow",
				MenuItem.MenuItemKind.BED,
				"MWIN_TEXBUT_DEFAULT",
				"Row 1",
				305f,
				100f,
				210f,
				22f
			);
			if (this.cursorShowToggle != null) {
				this.cursorShowToggle.a("Main");
				this.cursorShowToggle.B(1f, 1f, 1f, 0.7f);
				this.cursorShowToggle.B(1f, 1f);
				this.cursorShowToggle.A(FontFace.Alignment.aZD);
			}
			else {
				result = false;
			}

			this.cursorTypeLabel = window.GetFirstGroup().A(
				"CursorTypeText",
				MenuItem.MenuItemKind.Bdz,
				"MWIN_TEXBUT_NONE",
				"Cursor Type",
				110f,
				130f,
				190f,
				22f
			);
			if (this.cursorTypeLabel != null) {
				this.cursorTypeLabel.a("Main");
				this.cursorTypeLabel.B(1f, 1f, 1f, 0.7f);
				this.cursorTypeLabel.B(1f, 1f);
				this.cursorTypeLabel.A(FontFace.Alignment.aZd);
				// The only label key with the Startup_ prefix instead of Controllers_.
				this.cursorTypeLabel.C("Startup_CursorType");
			}
			else {
				result = false;
			}

			// The only toggle created with kind BEC instead of BED.
			this.cursorTypeToggle = window.GetFirstGroup().A(
				"CursorType",
				MenuItem.MenuItemKind.BEC,
				"MWIN_TEXBUT_DEFAULT",
				"Row 1",
				305f,
				130f,
				210f,
				22f
			);
			if (this.cursorTypeToggle != null) {
				this.cursorTypeToggle.a("Main");
				this.cursorTypeToggle.B(1f, 1f, 1f, 0.7f);
				this.cursorTypeToggle.B(1f, 1f);
				this.cursorTypeToggle.A(FontFace.Alignment.aZD);
			}
			else {
				result = false;
			}

			this.cursorSizeLabel = window.GetFirstGroup().A(
				"CursorSizeText",
				MenuItem.MenuItemKind.Bdz,
				"MWIN_TEXBUT_NONE",
				"Cursor Size",
				110f,
				160f,
				190f,
				22f
			);
			if (this.cursorSizeLabel != null) {
				this.cursorSizeLabel.a("Main");
				this.cursorSizeLabel.B(1f, 1f, 1f, 0.7f);
				this.cursorSizeLabel.B(1f, 1f);
				this.cursorSizeLabel.A(FontFace.Alignment.aZd);
				this.cursorSizeLabel.C("Controllers_CursorSize");
			}
			else {
				result = false;
			}

			this.cursorSizeToggle = window.GetFirstGroup().A(
				"CursorSize",
				MenuItem.MenuItemKind.BED,
				"MWIN_TEXBUT_DEFAULT",
				"Row 1",
				305f,
				160f,
				210f,
				22f
			);
			if (this.cursorSizeToggle != null) {
				this.cursorSizeToggle.a("Main");
				this.cursorSizeToggle.B(1f, 1f, 1f, 0.7f);
				this.cursorSizeToggle.B(1f, 1f);
				this.cursorSizeToggle.A(FontFace.Alignment.aZD);
			}
			else {
				result = false;
			}

			this.cursorAlphaLabel = window.GetFirstGroup().A(
				"CursorAlphaText",
				MenuItem.MenuItemKind.Bdz,
				"MWIN_TEXBUT_NONE",
				"Cursor Transparency",
				110f,
				190f,
				190f,
				22f
			);
			if (this.cursorAlphaLabel != null) {
				this.cursorAlphaLabel.a("Main");
				this.cursorAlphaLabel.B(1f, 1f, 1f, 0.7f);
				this.cursorAlphaLabel.B(1f, 1f);
				this.cursorAlphaLabel.A(FontFace.Alignment.aZd);
				this.cursorAlphaLabel.C("Controllers_CursorAlpha");
			}
			else {
				result = false;
			}

			// Created with empty text through the overload that takes no item kind.
			this.cursorAlphaSlider = window.GetFirstGroup().A(
				"CursorAlpha",
				"MWIN_TEXBUT_DEFAULT",
				"",
				305f,
				190f,
				210f,
				22f
			);
			if (this.cursorAlphaSlider != null) {
				this.cursorAlphaSlider.a("Main");
				this.cursorAlphaSlider.B(1f, 1f, 1f, 0.7f);
				this.cursorAlphaSlider.B(1f, 1f);
				this.cursorAlphaSlider.A(FontFace.Alignment.aZD);
			}
			else {
				result = false;
			}

			this.cursorDirLabel = window.GetFirstGroup().A(
				"CursorDirText",
				MenuItem.MenuItemKind.Bdz,
				"MWIN_TEXBUT_NONE",
				"Cursor Direction",
				110f,
				220f,
				190f,
				22f
			);
			if (this.cursorDirLabel != null) {
				this.cursorDirLabel.a("Main");
				this.cursorDirLabel.B(1f, 1f, 1f, 0.7f);
				this.cursorDirLabel.B(1f, 1f);
				this.cursorDirLabel.A(FontFace.Alignment.aZd);
				this.cursorDirLabel.C("Controllers_CursorDir");
			}
			else {
				result = false;
			}

			// From this row on, toggles are created with empty text instead of "Row 1".
			this.cursorDirToggle = window.GetFirstGroup().A(
				"CursorDir",
				MenuItem.MenuItemKind.BED,
				"MWIN_TEXBUT_DEFAULT",
				"",
				305f,
				220f,
				210f,
				22f
			);
			if (this.cursorDirToggle != null) {
				this.cursorDirToggle.a("Main");
				this.cursorDirToggle.B(1f, 1f, 1f, 0.7f);
				this.cursorDirToggle.B(1f, 1f);
				this.cursorDirToggle.A(FontFace.Alignment.aZD);
			}
			else {
				result = false;
			}

			this.useControllersLabel = window.GetFirstGroup().A(
				"UseControllersText",
				MenuItem.MenuItemKind.Bdz,
				"MWIN_TEXBUT_NONE",
				"Enable Game Pad",
				110f,
				270f,
				190f,
				22f
			);
			if (this.useControllersLabel != null) {
				this.useControllersLabel.a("Main");
				this.useControllersLabel.B(1f, 1f, 1f, 0.7f);
				this.useControllersLabel.B(1f, 1f);
				this.useControllersLabel.A(FontFace.Alignment.aZd);
				this.useControllersLabel.C("Controllers_UseControllers");
			}
			else {
				result = false;
			}

			this.useControllersToggle = window.GetFirstGroup().A(
				"UseControllers",
				MenuItem.MenuItemKind.BED,
				"MWIN_TEXBUT_DEFAULT",
				"",
				305f,
				270f,
				210f,
				22f
			);
			if (this.useControllersToggle != null) {
				this.useControllersToggle.a("Main");
				this.useControllersToggle.B(1f, 1f, 1f, 0.7f);
				this.useControllersToggle.B(1f, 1f);
				this.useControllersToggle.A(FontFace.Alignment.aZD);
			}
			else {
				result = false;
			}

			this.sticksEnabledLabel = window.GetFirstGroup().A(
				"SticksEnabledText",
				MenuItem.MenuItemKind.Bdz,
				"MWIN_TEXBUT_NONE",
				"Move Cursor with Left Stick",
				110f,
				300f,
				190f,
				22f
			);
			if (this.sticksEnabledLabel != null) {
				this.sticksEnabledLabel.a("Main");
				this.sticksEnabledLabel.B(1f, 1f, 1f, 0.7f);
				this.sticksEnabledLabel.B(1f, 1f);
				this.sticksEnabledLabel.A(FontFace.Alignment.aZd);
				this.sticksEnabledLabel.C("Controllers_SticksEnabled");
			}
			else {
				result = false;
			}

			this.sticksEnabledToggle = window.GetFirstGroup().A(
				"SticksEnabled",
				MenuItem.MenuItemKind.BED,
				"MWIN_TEXBUT_DEFAULT",
				"",
				305f,
				300f,
				210f,
				22f
			);
			if (this.sticksEnabledToggle != null) {
				this.sticksEnabledToggle.a("Main");
				this.sticksEnabledToggle.B(1f, 1f, 1f, 0.7f);
				this.sticksEnabledToggle.B(1f, 1f);
				this.sticksEnabledToggle.A(FontFace.Alignment.aZD);
			}
			else {
				result = false;
			}

			this.stickSensitivityLabel = window.GetFirstGroup().A(
				"StickSensitivityText",
				MenuItem.MenuItemKind.Bdz,
				"MWIN_TEXBUT_NONE",
				"Stick Movement Sensitivity",
				110f,
				330f,
				190f,
				22f
			);
			if (this.stickSensitivityLabel != null) {
				this.stickSensitivityLabel.a("Main");
				this.stickSensitivityLabel.B(1f, 1f, 1f, 0.7f);
				this.stickSensitivityLabel.B(1f, 1f);
				this.stickSensitivityLabel.A(FontFace.Alignment.aZd);
				this.stickSensitivityLabel.C("Controllers_StickSensitivity");
			}
			else {
				result = false;
			}

			// Second slider, on the 330 row beside the sensitivity label.
			this.stickSensitivitySlider = window.GetFirstGroup().A(
				"StickSensitivity",
				"MWIN_TEXBUT_DEFAULT",
				"",
				305f,
				330f,
				210f,
				22f
			);
			if (this.stickSensitivitySlider != null) {
				this.stickSensitivitySlider.a("Main");
				this.stickSensitivitySlider.B(1f, 1f, 1f, 0.7f);
				this.stickSensitivitySlider.B(1f, 1f);
				this.stickSensitivitySlider.A(FontFace.Alignment.aZD);
			}
			else {
				result = false;
			}

			this.repeatSpeedLabel = window.GetFirstGroup().A(
				"RepeatSpeedText",
				MenuItem.MenuItemKind.Bdz,
				"MWIN_TEXBUT_NONE",
				"Button Repeat Speed",
				110f,
				360f,
				190f,
				22f
			);
			if (this.repeatSpeedLabel != null) {
				this.repeatSpeedLabel.a("Main");
				this.repeatSpeedLabel.B(1f, 1f, 1f, 0.7f);
				this.repeatSpeedLabel.B(1f, 1f);
				this.repeatSpeedLabel.A(FontFace.Alignment.aZd);
				this.repeatSpeedLabel.C("Controllers_RepeatSpeed");
			}
			else {
				result = false;
			}

			// Last widget, on the 360 row, ending at y 382 inside the back item's rectangle.
			this.repeatSpeedSlider = window.GetFirstGroup().A(
				"RepeatSpeed",
				"MWIN_TEXBUT_DEFAULT",
				"",
				305f,
				360f,
				210f,
				22f
			);
			if (this.repeatSpeedSlider != null) {
				this.repeatSpeedSlider.a("Main");
				this.repeatSpeedSlider.B(1f, 1f, 1f, 0.7f);
				this.repeatSpeedSlider.B(1f, 1f);
				this.repeatSpeedSlider.A(FontFace.Alignment.aZD);
			}
			else {
				result = false;
			}

			// A single log line covers any number of failed widgets, because the loop-free
			// sequence only records that at least one failed.
			if (!result) {
				Log.e("Could not add button(s) to window");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Only drops references. Unlike AddOptionButtons it also clears controllers and
		/// mainWindow, and it removes nothing from any window or collection.
		/// </summary>
		public override void ClearWidgets()
		{
			this.controllers = null;
			this.mainWindow = null;
			this.backButton = null;
			this.cursorShowLabel = null;
			this.cursorShowToggle = null;
			this.cursorTypeLabel = null;
			this.cursorTypeToggle = null;
			this.cursorSizeLabel = null;
			this.cursorSizeToggle = null;
			this.cursorAlphaLabel = null;
			this.cursorAlphaSlider = null;
			this.cursorDirLabel = null;
			this.cursorDirToggle = null;
			this.useControllersLabel = null;
			this.useControllersToggle = null;
			this.sticksEnabledLabel = null;
			this.sticksEnabledToggle = null;
			this.stickSensitivityLabel = null;
			this.stickSensitivitySlider = null;
			this.repeatSpeedLabel = null;
			this.repeatSpeedSlider = null;
		}
	}
}
