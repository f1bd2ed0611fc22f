/*
 * Builds an options screen as a collection named "General" holding one window, "MainWin", whose
 * first group gets rows of labels, selectors, lists and "?" buttons laid out for one of five
 * layouts. TryOpen calls CreateGeneralCollection, which reads the input's layout and runs exactly
 * one Create*Window builder. Each builder sets the collection's layout, adds the window, styles
 * it, calls the matching Add*Controls method and then hands this page to the window as its state
 * handler. ApplyLayout can also run an Add*Controls method on a window that already exists. All
 * controls are kept in public fields that whichever Add*Controls ran last overwrites, and
 * ClearControls nulls every one of them.
 */
using App.Pictures;
using Tutorials;
using Common;

namespace App.Options
{
	/// <summary>
	/// Relies on EventListener for Owner, Attach and the overridden callbacks. The page keeps every
	/// created item in a public field, so other code can reach the controls once a layout has been
	/// built.
	/// </summary>
	public class OptionsPage : EventListener
	{
		/// <summary>
		/// Game context read from Owner. It stays null until a constructor or Attach finds a
		/// non-null Owner.
		/// </summary>
		public GameContext  Spec;
		/// <summary>
		/// Set only at the end of a CreateGeneralCollection call that obtained a collection. Every
		/// call clears it first, so a call that fails leaves it null.
		/// </summary>
		public Collection   GeneralCollection;

		/// <summary>
		/// Window added by the most recent Create*Window call. Each of those clears it before
		/// AddWindow, so it is null whenever the last AddWindow returned null.
		/// </summary>
		public Window       MainWindow;
		/// <summary>
		/// Built only by the desktop and tablet layouts. The phone Add methods neither build nor
		/// reset it.
		/// </summary>
		public MenuItem     BackgroundPanel;
		public MenuItem     GameNamesLabel;
		/// <summary>
		/// The names selector gets the same text key as its label in every layout; other selectors
		/// on this page get none.
		/// </summary>
		public MenuItem     GameNamesValue;
		public MenuItem     GameNamesHelp;
		public MenuItem     GameSpeedLabel;
		public MenuItem     GameSpeedValue;
		public MenuItem     GameSpeedHelp;
		public MenuItem     UndoLabel;
		public MenuItem     UndoValue;
		public MenuItem     UndoHelp;
		public MenuItem     FoundationEffectsLabel;
		/// <summary>
		/// A List item named FndEffects in the desktop and tablet layouts. The phone layouts store
		/// their FndEffects item, a Selector, in FoundationEffectsPanel instead, so code after this
		/// control must check the field that matches the layout.
		/// </summary>
		public MenuItem     FoundationEffectsValue;
		/// <summary>
		/// The ShowPlayMoves, SwapButtons and CursorSpeed rows exist only in the desktop layout.
		/// Other layouts leave these fields untouched.
		/// </summary>
		public MenuItem     ShowPlayMovesLabel;
		public MenuItem     ShowPlayMovesValue;
		public MenuItem     SwapButtonsLabel;
		public MenuItem     SwapButtonsValue;
		public MenuItem     CursorSpeedLabel;
		public MenuItem     CursorSpeedValue;
		public MenuItem     CursorSpeedHelp;
		public MenuItem     DateFormatLabel;
		public MenuItem     DateFormatValue;
		public MenuItem     UpdateScoresLabel;
		public MenuItem     UpdateScoresValue;
		/// <summary>
		/// Every layout builds this as a Button with empty text near the top-left of the content.
		/// The desktop one uses texture key Main and the others use Back3.
		/// </summary>
		public MenuItem     LangFlag;
		/// <summary>
		/// The desktop layout builds it hidden and the tablet layouts show it beside the Mode row.
		/// The phone layouts do not build it.
		/// </summary>
		public MenuItem     DeviceLabel;
		/// <summary>
		/// The end-game heading and its two rows below it are built only by the desktop layout.
		/// </summary>
		public MenuItem     EndGameLabel;
		public MenuItem     EndGameCardsLabel;
		public MenuItem     EndGameCardsValue;
		public MenuItem     EndGameAfterLabel;
		public MenuItem     EndGameAfterValue;
		/// <summary>
		/// Rotation rows come from the phone and tablet layouts, never from desktop.
		/// </summary>
		public MenuItem     RotationLabel;
		public MenuItem     RotationValue;
		/// <summary>
		/// Filled only by the two phone layouts, which use it in place of FoundationEffectsValue.
		/// </summary>
		public MenuItem     FoundationEffectsPanel;
		/// <summary>
		/// The HybridMode label, selector and help button are built only by the two tablet layouts.
		/// </summary>
		public MenuItem     HybridModeLabel;
		public MenuItem     HybridModeValue;
		public MenuItem     HybridModeHelp;

		/// <summary>
		/// Starts from a blank state: Spec and every control field are nulled before any attach, so
		/// nothing from an earlier use survives construction.
		/// </summary>
		public OptionsPage( 
			WindowInput mwinp,
			Context     context) : base(mwinp, context) 
		{
			Spec = null;
			this.ClearControls();

			// A null context is allowed here. Attach asserts on a null context, so the call is
			// skipped.
			if (context != null)
			{
				this.Attach(context);
			}

			// Owner is a base-class member. This check fills Spec even when no context was passed,
			// as long as Owner is already non-null, and leaves Spec null otherwise.
			if (Owner != null)
			{
				Spec = Owner.GameContext;
			}
		}

		/// <summary>
		/// Same sequence as the constructor above, but the base receives only the context and no
		/// WindowInput.
		/// </summary>
		public OptionsPage(
			Context     context) : base(context)
		{
			Spec = null;
			this.ClearControls();

			if (context != null)
			{
				this.Attach(context);
			}

			if (Owner != null)
			{
				Spec = Owner.GameContext;
			}
		}

		/// <summary>
		/// Requires a context whose GetOwner is non-null; both parts are asserted. After
		/// base.Attach, Owner is replaced by the context's owner and Spec is refreshed from it, so
		/// calling Attach again with another context rebinds both.
		/// </summary>
		public void Attach(
			Context     context)
		{
			// The assertion message is empty, so a failure carries no text from this call.
			Log.Assert(
				context != null && context.GetOwner() != null,
				"");

			base.Attach(context);

			// Taken from the context rather than kept from the base, so Spec on the next line
			// always matches this context's owner.
			Owner = context.GetOwner();

			Spec = Owner.GameContext;
		}

		/// <summary>
		/// Attaches first so Owner and Spec are set before the page is registered under key. It
		/// returns whatever context.Bind reports.
		/// </summary>
		public bool Bind(
			Context   context,
			CacheKey  key)
		{
			// Attach asserts the same thing again and also checks for an owner.
			Log.Assert(context != null, "");

            this.Attach(context);
            return context.Bind(key, this);
		}

		/// <summary>
		/// Accepts any state object, null included, and does nothing with it.
		/// </summary>
		public override void OnSetState(
			object state)
		{
			return;
		}

		/// <summary>
		/// Does no work. The control fields keep their references until ClearControls or a new
		/// Add*Controls call replaces them.
		/// </summary>
		public override void OnReset()
		{
			return;
		}

		/// <summary>
		/// Every message is ignored, whatever its content.
		/// </summary>
		public override void OnMessage(
			Message message)
		{
			return;
		}

		/// <summary>
		/// Returns false for every item and every change without looking at either.
		/// </summary>
		public override bool OnControlEvent(
			MenuItem item,
			MenuItem.ChangeRecord  change)
		{
            return false;
		}

		/// <summary>
		/// Builds the page on the input's default desktop. It returns true whenever
		/// CreateGeneralCollection returns a collection, which happens even when the window or its
		/// controls fail, because that method does not check its builder's result.
		/// </summary>
		public override bool TryOpen(
			WindowInput mwinp)
		{
			// Checked here as well as inside CreateGeneralCollection because GetDefaultDesktop is
			// called on mwinp before that method runs.
			if (mwinp == null)
			{
				Log.Error("No mwinp");
				return false;
			}

			// If GetDefaultDesktop returns null here, CreateGeneralCollection asks for it a second
			// time and logs an error when that is also null.
			if (this.CreateGeneralCollection(
				mwinp,
				mwinp.GetDefaultDesktop()) == null)
			{				
				return false;
			}

			return true;
		}

        /// <summary>
        /// Creates the General collection on the given desktop, or on the input's default desktop
        /// when none is given, and fills it with one window for mwinp.GetLayout(). It returns null
        /// for a null input, a missing desktop or a failed collection. Otherwise it returns the
        /// collection even if the window inside could not be added.
        /// </summary>
        public Collection CreateGeneralCollection(
            WindowInput mwinp,
            Desktop desktop)
        {
            // Cleared up front so that every early return below leaves GeneralCollection null
            // rather than pointing at an older collection.
            GeneralCollection = null;
            
            if (mwinp == null)
            {
                Log.Error("No mwinp");
                return null;
            }

            Desktop target;

            // An explicit desktop wins. The default desktop is only a fallback, and it is the only
            // case that can fail for lack of a desktop.
            if (desktop != null)
            {
                target = desktop;
            }
            else
            {
                target = mwinp.GetDefaultDesktop();

                if (target == null)
                {
                    Log.Error("Could not get default desktop");
                    return null;
                }
            }

            Collection collection;
            
			// The collection name is fixed, so a second call asks the same desktop for another
			// collection with the same name.
			collection = target.CreateCollection("General");
            if (collection != null)
            {
                // Records whether a builder ran. The final fallback fires only for layout values
                // that none of the five equality checks matched.
                bool handled = false;
				// The layout is copied from the input before a builder runs. Each builder then
				// sets it again to its own value; for the desktop fallback this replaces an
				// unmatched layout with Desktop.
				collection.SetLayout(mwinp.GetLayout());

                // Exactly one builder runs per call. Example: with PhoneLandscape the first two
                // checks fail, the third runs CreatePhoneLandscapeWindow and sets handled, and the
                // desktop fallback below is skipped.
                if (mwinp.GetLayout() == GameContext.Layout.Desktop)
                {
					// The builder's returned window is discarded. A failed window shows up only as
					// a null MainWindow and a log entry.
					this.CreateDesktopWindow(collection);
                    handled = true;
                }

                if (mwinp.GetLayout() == GameContext.Layout.PhonePortrait)
                {
					this.CreatePhonePortraitWindow(collection);
                    handled = true;
                }

                if (mwinp.GetLayout() == GameContext.Layout.PhoneLandscape)
                {
					this.CreatePhoneLandscapeWindow(collection);
                    handled = true;
                }

                if (mwinp.GetLayout() == GameContext.Layout.TabletPortrait)
                {
					this.CreateTabletPortraitWindow(collection);
                    handled = true;
                }

                if (mwinp.GetLayout() == GameContext.Layout.TabletLandscape)
                {
					this.CreateTabletLandscapeWindow(collection);
                    handled = true;
                }

                if (handled == false && mwinp.GetLayout() == GameContext.Layout.TabletPortrait)
                {
					this.CreatePhonePortraitWindow(collection);
                    handled = true;
                }

                if (handled == false && mwinp.GetLayout() == GameContext.Layout.TabletLandscape)
                {
					this.CreatePhoneLandscapeWindow(collection);
                    handled = true;
                }

                // Any layout value outside the five named ones gets the desktop window and desktop
                // controls.
                if (handled == false)
				{
					this.CreateDesktopWindow(collection);
                    handled = true;
                }
            }			
            else
            {
                Log.Error("Could not create collection 'General'");
                return null;
            }

            // Stored only after a builder has run. Callers can read the result either from the
            // return value or from this field.
            GeneralCollection = collection;

            return collection;
        }

		/// <summary>
		/// Adds one layout's controls to an existing window without creating a window or changing
		/// any collection's layout. It returns false only for a null window. Otherwise it returns
		/// true, because the fallback always sets applied and the Add*Controls result is not used.
		/// </summary>
		public bool ApplyLayout(
			GameContext.Layout layout,
            Window window)
        {
            if (window == null)
            {
                Log.Write((Log.LogCategory)null);
                return false;
            }
            bool applied = false;

            // Example: TabletLandscape fails the first four checks and adds the tablet-landscape
            // controls at the fifth. The applied flag then stops the later branches from adding
            // more.
            if (layout == GameContext.Layout.Desktop)
            {
                this.AddDesktopControls(window);
                applied = true;
            }

            if (layout == GameContext.Layout.PhonePortrait)
            {
                this.AddPhonePortraitControls(window);
                applied = true;
            }

            if (layout == GameContext.Layout.PhoneLandscape)
            {
                this.AddPhoneLandscapeControls(window);
                applied = true;
            }

            if (layout == GameContext.Layout.TabletPortrait)
            {
                this.AddTabletPortraitControls(window);
                applied = true;
            }

            if (layout == GameContext.Layout.TabletLandscape)
            {
                this.AddTabletLandscapeControls(window);
                applied = true;
            }

            if (applied == false && layout == GameContext.Layout.TabletPortrait)
            {
                this.AddPhonePortraitControls(window);
                applied = true;
            }

            if (applied == false && layout == GameContext.Layout.TabletLandscape)
            {
                this.AddPhoneLandscapeControls(window);
                applied = true;
            }

            // Layouts outside the five get desktop controls, the same fallback
            // CreateGeneralCollection uses.
            if (applied == false)
            {
                this.AddDesktopControls(window);
                applied = true;
            }

            return applied;
        }

        /// <summary>
        /// Adds a 640 by 480 window named MainWin with no title bar, hide button or extra button,
        /// using the MWIN_TEXBUT_NONE texture keys and the default font key. It then applies
        /// full-opacity styling, adds the desktop controls and hands this page to the window as its
        /// state handler.
        /// </summary>
        public Window CreateDesktopWindow(
            Collection collection)
        {
            // Cleared before AddWindow so that a failed add leaves MainWindow null instead of
            // pointing at a window from an earlier build.
            MainWindow = null;

            Window.WindowOptions  options = new Window.WindowOptions() { Kind = Window.WindowKind.Standard, AutoX = 0.0f, AutoY = 0.0f, Width = 640.0f, Height = 480.0f, DragMode = Window.DragMode.None, ShowHideButton = false, ShowExtraButton = false, ShowTitleBar = false, FrameTextureKey = "MWIN_TEXBUT_NONE", HideTextureKey = null, ExtraTextureKey = null, TextureKey = "MWIN_TEXBUT_NONE", FontKey = "MWIN_FONT_DEFAULT", TitleSource = null, HideButtonText = null, ExtraButtonText = null, TitleKey = null, HideButtonKey = null, ExtraButtonKey = null };
            // The layout is set on the collection before the window is added to it. Every builder
            // keeps this order.
            collection.SetLayout(GameContext.Layout.Desktop);
            MainWindow = collection.AddWindow(
                "MainWin",
                ref options);

            if (MainWindow == null)
            {
                Log.Error("Could not add window");
                return null;
            }

            // The tint is fully opaque and the anchor is TopLeft. The phone windows use alpha 0.7
            // and a Center anchor instead.
            MainWindow.SetTint(1.0f, 1.0f, 1.0f, 1.0f);
            MainWindow.SetButtonScaleXY(1.0f, 1.0f);
            MainWindow.SetAnchor(FontFace.Alignment.TopLeft);
            // The scroll range is zero. The desktop content ends at y 397 (background 82 + 315),
            // inside the 480 height.
            MainWindow.SetScrollRange(0.0f, 0.0f);

            // A control failure is only logged. The window is still returned and still gets the
            // state handler, and the fields of failed items stay null.
            if (this.AddDesktopControls(MainWindow) == false)
            {
                Log.Error("Could not add buttons to window");
            }

            // Set last, once every item exists in the window.
            MainWindow.SetStateHandler(this);

            return MainWindow;
        }

		/// <summary>
		/// Builds the desktop rows in the window's first group and stores each item in its field.
		/// Every item is attempted even after an earlier one fails. The result is false if any
		/// AddItem returned null and true otherwise.
		/// </summary>
		public bool AddDesktopControls(
			Window window)
		{
			// Only the fields this layout builds are reset. The Rotation, FoundationEffectsPanel
			// and HybridMode fields keep whatever an earlier build or ClearControls left in them.
			BackgroundPanel = null;
			GameNamesLabel = null;
			GameNamesValue = null;
			GameNamesHelp = null;
			GameSpeedLabel = null;
			GameSpeedValue = null;
			GameSpeedHelp = null;
			UndoLabel = null;
			UndoValue = null;
			UndoHelp = null;
			FoundationEffectsLabel = null;
			FoundationEffectsValue = null;
			ShowPlayMovesLabel = null;
			ShowPlayMovesValue = null;
			SwapButtonsLabel = null;
			SwapButtonsValue = null;
			CursorSpeedLabel = null;
			CursorSpeedValue = null;
			CursorSpeedHelp = null;
			DateFormatLabel = null;
			DateFormatValue = null;
			UpdateScoresLabel = null;
			UpdateScoresValue = null;
			LangFlag = null;
			DeviceLabel = null;
			EndGameLabel = null;
			EndGameCardsLabel = null;
			EndGameCardsValue = null;
			EndGameAfterLabel = null;
			EndGameAfterValue = null;

            // The fields are nulled before this check, so a null window still clears them before
            // returning false.
            if (window == null)
            {
                Log.Error("No window");
                return false;
            }

			// Stays true only if every AddItem below returns an item. Each failure sets it false,
			// and building continues with the next item.
			bool succeeded = true;

            // A background label with empty text spans x 50 to 590 and y 82 to 397. It encloses
            // every row below; the last row, EndGameAfter, ends at y 390 (370 + 20), and the
            // widest items end at x 551.
            BackgroundPanel = window.GetFirstGroup().AddItem(
                "Bg",
                MenuItem.MenuItemKind.Label,
                "Back1",
                "",
                50.0f,
                82.0f,
                540.0f,
				315.0f);

            if (BackgroundPanel != null)
            {
					BackgroundPanel.SetFont("Main");
					BackgroundPanel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
					BackgroundPanel.SetTextScale(1.0f, 1.0f);
					BackgroundPanel.SetAlignment(FontFace.Alignment.Center);
		    }
			else
			{
				succeeded = false;
			}

			// Rows in this layout are 20 high, with tops every 25 units from y 90 to 290. Each row
			// has a label and a value control, and some rows also have a "?" help button.
			GameNamesLabel = window.GetFirstGroup().AddItem(
				"GameNamesText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Game Names",
				105.0f,
				90.0f,
				180.0f,
				20.0f);

			if (GameNamesLabel != null) {
				GameNamesLabel.SetShrinkToFit (true);
				GameNamesLabel.SetFont ("Main");
				GameNamesLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				GameNamesLabel.SetTextScale (1.0f, 1.0f);
				GameNamesLabel.SetAlignment (FontFace.Alignment.Left);
				GameNamesLabel.SetTextKey ("General_GameNames");
			} else {
				succeeded = false;
			}

			// The selector gets the same text key as the label beside it. It is 230 wide from x
			// 290, ending at 520.
			GameNamesValue = window.GetFirstGroup().AddItem(
				"GameNames",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				"Game Names",
				290.0f,
				90.0f,
				230.0f,
				20.0f);

			if (GameNamesValue != null) {
				GameNamesValue.SetShrinkToFit (true);
				GameNamesValue.SetFont ("Main");
				GameNamesValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				GameNamesValue.SetTextScale (1.0f, 1.0f);
				GameNamesValue.SetAlignment (FontFace.Alignment.Center);
				GameNamesValue.SetTextKey ("General_GameNames");
			} else {
				succeeded = false;
			}

			// Help buttons sit at x 530 and are 21 wide, so they end at 551. That leaves a 10-unit
			// gap after the 230-wide selectors in the rows that have one.
			GameNamesHelp = window.GetFirstGroup().AddItem(
				"GameNamesInfo",
				MenuItem.MenuItemKind.Button,
				"MWIN_TEXBUT_DEFAULT",
				"?",
				530.0f,
				90.0f,
				21.0f,
				20.0f);

			if (GameNamesHelp != null) {
				GameNamesHelp.SetShrinkToFit (true);
				GameNamesHelp.SetFont ("Main");
				GameNamesHelp.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				GameNamesHelp.SetTextScale (1.0f, 1.0f);
				GameNamesHelp.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			// The first two labels start at x 105 and are 180 wide, ending at 285. LangFlag covers
			// x 55 to 95 and y 90 to 125, which overlaps both of these rows, so the labels start
			// to its right.
			GameSpeedLabel = window.GetFirstGroup().AddItem(
				"GameSpeedText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Game Speed",
				105.0f,
				115.0f,
				180.0f,
				20.0f);

			if (GameSpeedLabel != null) {
				GameSpeedLabel.SetShrinkToFit (true);
				GameSpeedLabel.SetFont ("Main");
				GameSpeedLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				GameSpeedLabel.SetTextScale (1.0f, 1.0f);
				GameSpeedLabel.SetAlignment (FontFace.Alignment.Left);
				GameSpeedLabel.SetTextKey ("General_GameSpeed");
			} else {
				succeeded = false;
			}

			GameSpeedValue = window.GetFirstGroup().AddItem(
				"GameSpeed",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				"Game Speed",
				290.0f,
				115.0f,
				230.0f,
				20.0f);

			if (GameSpeedValue != null) {
				GameSpeedValue.SetShrinkToFit (true);
				GameSpeedValue.SetFont ("Main");
				GameSpeedValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				GameSpeedValue.SetTextScale (1.0f, 1.0f);
				GameSpeedValue.SetAlignment (FontFace.Alignment.Center);
				GameSpeedValue.SetTextKey ("General_GameSpeed");
			} else {
				succeeded = false;
			}

			GameSpeedHelp = window.GetFirstGroup().AddItem(
				"GameSpeedInfo",
				MenuItem.MenuItemKind.Button,
				"MWIN_TEXBUT_DEFAULT",
				"?",
				530.0f,
				115.0f,
				21.0f,
				20.0f);

			if (GameSpeedHelp != null) {
				GameSpeedHelp.SetShrinkToFit (true);
				GameSpeedHelp.SetFont ("Main");
				GameSpeedHelp.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				GameSpeedHelp.SetTextScale (1.0f, 1.0f);
				GameSpeedHelp.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			// From this row down, labels start at x 60 and are 225 wide. They end at 285, like the
			// shorter labels above, and the values start 5 units later at 290.
			UndoLabel = window.GetFirstGroup().AddItem(
				"UndoText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Undo Level",
				60.0f,
				140.0f,
				225.0f,
				20.0f);

			if (UndoLabel != null) {
				UndoLabel.SetShrinkToFit (true);
				UndoLabel.SetFont ("Main");
				UndoLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				UndoLabel.SetTextScale (1.0f, 1.0f);
				UndoLabel.SetAlignment (FontFace.Alignment.Left);
				UndoLabel.SetTextKey ("General_UndoText");
			} else {
				succeeded = false;
			}

			// The selector starts with a single space as its text, as most selectors here do, and
			// has no text key.
			UndoValue = window.GetFirstGroup().AddItem(
				"Undo",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				" ",
				290.0f,
				140.0f,
				230.0f,
				20.0f);

			if (UndoValue != null) {
				UndoValue.SetShrinkToFit (true);
				UndoValue.SetFont ("Main");
				UndoValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				UndoValue.SetTextScale (1.0f, 1.0f);
				UndoValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			UndoHelp = window.GetFirstGroup().AddItem(
				"UndoInfo",
				MenuItem.MenuItemKind.Button,
				"MWIN_TEXBUT_DEFAULT",
				"?",
				530.0f,
				140.0f,
				21.0f,
				20.0f);

			if (UndoHelp != null) {
				UndoHelp.SetShrinkToFit (true);
				UndoHelp.SetFont ("Main");
				UndoHelp.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				UndoHelp.SetTextScale (1.0f, 1.0f);
				UndoHelp.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			FoundationEffectsLabel = window.GetFirstGroup().AddItem(
				"FndEffectsText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Foundation Effects",
				60.0f,
				165.0f,
				225.0f,
				20.0f);

			if (FoundationEffectsLabel != null) {
				FoundationEffectsLabel.SetShrinkToFit (true);
				FoundationEffectsLabel.SetFont ("Main");
				FoundationEffectsLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				FoundationEffectsLabel.SetTextScale (1.0f, 1.0f);
				FoundationEffectsLabel.SetAlignment (FontFace.Alignment.Left);
				FoundationEffectsLabel.SetTextKey ("General_FndEffectsText");
			} else {
				succeeded = false;
			}

			// Foundation effects is a List item, not a Selector, with initial text Row 1. Rows
			// without a help button widen their value to 259, ending at x 549.
			FoundationEffectsValue = window.GetFirstGroup().AddItem(
				"FndEffects",
				MenuItem.MenuItemKind.List,
				"MWIN_TEXBUT_DEFAULT",
				"Row 1",
				290.0f,
				165.0f,
				259.0f,
				20.0f);

			if (FoundationEffectsValue != null) {
				FoundationEffectsValue.SetShrinkToFit (true);
				FoundationEffectsValue.SetFont ("Main");
				FoundationEffectsValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				FoundationEffectsValue.SetTextScale (1.0f, 1.0f);
				FoundationEffectsValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			ShowPlayMovesLabel = window.GetFirstGroup().AddItem(
				"ShowPlayMovesText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Highlight Playable Moves",
				60.0f,
				190.0f,
				225.0f,
				20.0f);

			if (ShowPlayMovesLabel != null) {
				ShowPlayMovesLabel.SetShrinkToFit (true);
				ShowPlayMovesLabel.SetFont ("Main");
				ShowPlayMovesLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				ShowPlayMovesLabel.SetTextScale (1.0f, 1.0f);
				ShowPlayMovesLabel.SetAlignment (FontFace.Alignment.Left);
				ShowPlayMovesLabel.SetTextKey ("General_ShowPlayMovesText");
			} else {
				succeeded = false;
			}

			// Desktop-only row with no help button, so the selector takes the 259 width.
			ShowPlayMovesValue = window.GetFirstGroup().AddItem(
				"ShowPlayMoves",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				" ",
				290.0f,
				190.0f,
				259.0f,
				20.0f);

			if (ShowPlayMovesValue != null) {
				ShowPlayMovesValue.SetShrinkToFit (true);
				ShowPlayMovesValue.SetFont ("Main");
				ShowPlayMovesValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				ShowPlayMovesValue.SetTextScale (1.0f, 1.0f);
				ShowPlayMovesValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			SwapButtonsLabel = window.GetFirstGroup().AddItem(
				"SwapButtonsText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Swap mouse buttons",
				60.0f,
				215.0f,
				225.0f,
				20.0f);

			if (SwapButtonsLabel != null) {
				SwapButtonsLabel.SetShrinkToFit (true);
				SwapButtonsLabel.SetFont ("Main");
				SwapButtonsLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				SwapButtonsLabel.SetTextScale (1.0f, 1.0f);
				SwapButtonsLabel.SetAlignment (FontFace.Alignment.Left);
				SwapButtonsLabel.SetTextKey ("General_SwapButtonsText");
			} else {
				succeeded = false;
			}

			// Desktop-only row. Same 259-wide selector with no help button.
			SwapButtonsValue = window.GetFirstGroup().AddItem(
				"SwapButtons",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				" ",
				290.0f,
				215.0f,
				259.0f,
				20.0f);

			if (SwapButtonsValue != null) {
				SwapButtonsValue.SetShrinkToFit (true);
				SwapButtonsValue.SetFont ("Main");
				SwapButtonsValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				SwapButtonsValue.SetTextScale (1.0f, 1.0f);
				SwapButtonsValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			CursorSpeedLabel = window.GetFirstGroup().AddItem(
				"CursorSpeedText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Cursor Speed",
				60.0f,
				240.0f,
				225.0f,
				20.0f);

			if (CursorSpeedLabel != null) {
				CursorSpeedLabel.SetShrinkToFit (true);
				CursorSpeedLabel.SetFont ("Main");
				CursorSpeedLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				CursorSpeedLabel.SetTextScale (1.0f, 1.0f);
				CursorSpeedLabel.SetAlignment (FontFace.Alignment.Left);
				CursorSpeedLabel.SetTextKey ("General_CursorSpeedText");
			} else {
				succeeded = false;
			}

			// This row has a help button, so the selector returns to 230 wide and ends at 520.
			CursorSpeedValue = window.GetFirstGroup().AddItem(
				"CursorSpeed",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				" ",
				290.0f,
				240.0f,
				230.0f,
				20.0f);

			if (CursorSpeedValue != null) {
				CursorSpeedValue.SetShrinkToFit (true);
				CursorSpeedValue.SetFont ("Main");
				CursorSpeedValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				CursorSpeedValue.SetTextScale (1.0f, 1.0f);
				CursorSpeedValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			CursorSpeedHelp = window.GetFirstGroup().AddItem(
				"CursorSpeedInfo",
				MenuItem.MenuItemKind.Button,
				"MWIN_TEXBUT_DEFAULT",
				"?",
				530.0f,
				240.0f,
				21.0f,
				20.0f);

			if (CursorSpeedHelp != null) {
				CursorSpeedHelp.SetShrinkToFit (true);
				CursorSpeedHelp.SetFont ("Main");
				CursorSpeedHelp.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				CursorSpeedHelp.SetTextScale (1.0f, 1.0f);
				CursorSpeedHelp.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			DateFormatLabel = window.GetFirstGroup().AddItem(
				"DateFormatText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Date Format",
				60.0f,
				265.0f,
				225.0f,
				20.0f);

			if (DateFormatLabel != null) {
				DateFormatLabel.SetShrinkToFit (true);
				DateFormatLabel.SetFont ("Main");
				DateFormatLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				DateFormatLabel.SetTextScale (1.0f, 1.0f);
				DateFormatLabel.SetAlignment (FontFace.Alignment.Left);
				DateFormatLabel.SetTextKey ("General_DateFormatText");
			} else {
				succeeded = false;
			}

			// No help button, so the selector is 259 wide, like the rows above it that have none.
			DateFormatValue = window.GetFirstGroup().AddItem(
				"DateFormat",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				" ",
				290.0f,
				265.0f,
				259.0f,
				20.0f);

			if (DateFormatValue != null) {
				DateFormatValue.SetShrinkToFit (true);
				DateFormatValue.SetFont ("Main");
				DateFormatValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				DateFormatValue.SetTextScale (1.0f, 1.0f);
				DateFormatValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			UpdateScoresLabel = window.GetFirstGroup().AddItem(
				"UpdateScoresText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Update World Scores",
				60.0f,
				290.0f,
				225.0f,
				20.0f);

			if (UpdateScoresLabel != null) {
				UpdateScoresLabel.SetShrinkToFit (true);
				UpdateScoresLabel.SetFont ("Main");
				UpdateScoresLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				UpdateScoresLabel.SetTextScale (1.0f, 1.0f);
				UpdateScoresLabel.SetAlignment (FontFace.Alignment.Left);
				UpdateScoresLabel.SetTextKey ("General_UpdateScores");
			} else {
				succeeded = false;
			}

			// The last settings row. Its bottom at y 310 (290 + 20) leaves a 10-unit gap before
			// the end-game heading.
			UpdateScoresValue = window.GetFirstGroup().AddItem(
				"UpdateScores",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				" ",
				290.0f,
				290.0f,
				259.0f,
				20.0f);

			if (UpdateScoresValue != null) {
				UpdateScoresValue.SetShrinkToFit (true);
				UpdateScoresValue.SetFont ("Main");
				UpdateScoresValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				UpdateScoresValue.SetTextScale (1.0f, 1.0f);
				UpdateScoresValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			// Uses texture key Main and empty text. It is 40 by 35 at (55, 90), alongside the
			// first two rows.
			LangFlag = window.GetFirstGroup().AddItem(
				"LangFlag",
				MenuItem.MenuItemKind.Button,
				"Main",
				"",
				55.0f,
				90.0f,
				40.0f,
				35.0f);

			if (LangFlag != null) {
				LangFlag.SetFont ("Main");
				LangFlag.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				LangFlag.SetTextScale (1.0f, 1.0f);
				LangFlag.SetAlignment (FontFace.Alignment.Left);
			} else {
				succeeded = false;
			}

			// Created and then hidden at once, so desktop users do not see it. It still counts
			// toward succeeded.
			DeviceLabel = window.GetFirstGroup().AddItem(
				"Device",
				MenuItem.MenuItemKind.Button,
				"MWIN_TEXBUT_DEFAULT",
				"Device",
				55.0f,
				360.0f,
				60.0f,
				30.0f);

			if (DeviceLabel != null) {
				DeviceLabel.SetHidden (true);
				DeviceLabel.SetFont ("Main");
				DeviceLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				DeviceLabel.SetTextScale (1.0f, 1.0f);
				DeviceLabel.SetAlignment (FontFace.Alignment.Center);
				DeviceLabel.SetTextKey ("Users_Device");
			} else {
				succeeded = false;
			}

			// Centred heading for the end-game block at y 320, 414 wide from x 125. It has no
			// shrink-to-fit and is 19 high instead of 20.
			EndGameLabel = window.GetFirstGroup().AddItem(
				"EndGameText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"END GAME OPTIONS",
				125.0f,
				320.0f,
				414.0f,
				19.0f);

			if (EndGameLabel != null) {
				EndGameLabel.SetFont ("Main");
				EndGameLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				EndGameLabel.SetTextScale (1.0f, 1.0f);
				EndGameLabel.SetAlignment (FontFace.Alignment.Center);
				EndGameLabel.SetTextKey ("General_EndGameText");
			} else {
				succeeded = false;
			}

			// End-game labels are 185 wide from x 125, ending at 310. Their selectors start at 315
			// and are 233 wide, ending at 548.
			EndGameCardsLabel = window.GetFirstGroup().AddItem(
				"EndGameCardsText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Move Cards Sequence",
				125.0f,
				345.0f,
				185.0f,
				20.0f);

			if (EndGameCardsLabel != null) {
				EndGameCardsLabel.SetShrinkToFit (true);
				EndGameCardsLabel.SetFont ("Main");
				EndGameCardsLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				EndGameCardsLabel.SetTextScale (1.0f, 1.0f);
				EndGameCardsLabel.SetAlignment (FontFace.Alignment.Left);
				EndGameCardsLabel.SetTextKey ("General_EndGameCardsText");
			} else {
				succeeded = false;
			}

			EndGameCardsValue = window.GetFirstGroup().AddItem(
				"EndGameCards",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				" ",
				315.0f,
				345.0f,
				233.0f,
				20.0f);

			if (EndGameCardsValue != null) {
				EndGameCardsValue.SetShrinkToFit (true);
				EndGameCardsValue.SetFont ("Main");
				EndGameCardsValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				EndGameCardsValue.SetTextScale (1.0f, 1.0f);
				EndGameCardsValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			EndGameAfterLabel = window.GetFirstGroup().AddItem(
				"EndGameAfterText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"After End Game",
				125.0f,
				370.0f,
				185.0f,
				20.0f);

			if (EndGameAfterLabel != null) {
				EndGameAfterLabel.SetShrinkToFit (true);
				EndGameAfterLabel.SetFont ("Main");
				EndGameAfterLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				EndGameAfterLabel.SetTextScale (1.0f, 1.0f);
				EndGameAfterLabel.SetAlignment (FontFace.Alignment.Left);
				EndGameAfterLabel.SetTextKey ("General_EndGameAfterText");
			} else {
				succeeded = false;
			}

			// Like foundation effects, this is a List item with the initial text Row 1.
			EndGameAfterValue = window.GetFirstGroup().AddItem(
				"EndGameAfter",
				MenuItem.MenuItemKind.List,
				"MWIN_TEXBUT_DEFAULT",
				"Row 1",
				315.0f,
				370.0f,
				233.0f,
				20.0f);

			if (EndGameAfterValue != null) {
				EndGameAfterValue.SetShrinkToFit (true);
				EndGameAfterValue.SetFont ("Main");
				EndGameAfterValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				EndGameAfterValue.SetTextScale (1.0f, 1.0f);
				EndGameAfterValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			// One log line covers any number of failed items. The caller learns only that
			// something failed, not which item.
			if (succeeded == false)
			{
				Log.Error("Could not add button(s) to window");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Both phone windows have a title bar with TitleKey Options_MainTitle, a hide button keyed
		/// Common_ButtonGoBack, MWIN_TEXBUT_DEFAULT textures and font Main. AutoY plus Height is
		/// 480 here (50 + 430), the same total as the height of the desktop window.
		/// </summary>
		public Window CreatePhonePortraitWindow(
			Collection  collection)
		{
			MainWindow = null;
			 
			Window.WindowOptions  options = new Window.WindowOptions()
			{
				Kind = Window.WindowKind.Standard,
				AutoX = 0.0f, 
				AutoY = 50.0f, 
				Width = 640.0f, 
				Height = 430.0f, 
				DragMode = Window.DragMode.None, 
				ShowHideButton = true, 
				ShowExtraButton = false, 
				ShowTitleBar = true, 
				FrameTextureKey = "MWIN_TEXBUT_DEFAULT", 
				HideTextureKey = "MWIN_TEXBUT_DEFAULT", 
				ExtraTextureKey = null, 
				TextureKey = "MWIN_TEXBUT_DEFAULT", 
				FontKey = "Main", 
				TitleSource = "General Options",
				HideButtonText = "Back", 
				ExtraButtonText = null, 
				TitleKey = "Options_MainTitle", 
				HideButtonKey = "Common_ButtonGoBack", 
				ExtraButtonKey = null
			};

			// Set before AddWindow, as in every builder.
			collection.SetLayout(GameContext.Layout.PhonePortrait);

			MainWindow = collection.AddWindow("MainWin", ref options);
			
			if (MainWindow == null)
			{
				Log.Error("Could not add window");
				return null;
			}

			// Alpha 0.7 tint and a Center anchor, as in the phone-landscape window.
			MainWindow.SetTint(1.0f, 1.0f, 1.0f, 0.7f);
			MainWindow.SetButtonScaleXY(1.0f, 1.0f);
			MainWindow.SetAnchor(FontFace.Alignment.Center);
			// The lowest item, UpdateScoresValue, ends at y 460 (415 + 45), which is 30 past the
			// 430 height. The scroll range of 60 is larger than that overhang.
			MainWindow.SetScrollRange(0.0f, 60.0f);

			// A failure is logged, but the window is still returned and registered, as on desktop.
			if (this.AddPhonePortraitControls(MainWindow) == false)
			{
				Log.Error("Could not add buttons to window"); 
			}

			MainWindow.SetStateHandler(this);

			return MainWindow;
		}

		/// <summary>
		/// Builds four label-value rows (rotation, names, speed, undo), then three blocks where a
		/// small heading sits above a full-width selector. The reset covers only the fields built
		/// here, so the BackgroundPanel, ShowPlayMoves, SwapButtons, CursorSpeed, EndGame, Device,
		/// FoundationEffectsValue and HybridMode fields are left as they were.
		/// </summary>
		public bool AddPhonePortraitControls(
			Window window)
		{
			RotationLabel = null;
			RotationValue = null;
			GameNamesLabel = null;
			GameNamesValue = null;
			GameNamesHelp = null;
			GameSpeedLabel = null;
			GameSpeedValue = null;
			GameSpeedHelp = null;
			UndoLabel = null;
			UndoValue = null;
			UndoHelp = null;
			FoundationEffectsLabel = null;
			FoundationEffectsPanel = null;
			DateFormatLabel = null;
			DateFormatValue = null;
			UpdateScoresLabel = null;
			UpdateScoresValue = null;
			LangFlag = null;

			if (window == null)
            {
                Log.Error("No window");
                return false;
            }

			bool succeeded = true;

			// Rows are 45 high with tops at 15, 70, 125 and 185; the last gap is 60 rather than
			// 55. The rotation label starts at x 105, to the right of LangFlag (x 10 to 100, y 5
			// to 50), and ends at 230 like the other labels.
			RotationLabel = window.GetFirstGroup().AddItem(
				"RotationText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Rotation",
				105.0f,
				15.0f,
				125.0f,
				45.0f);

			if (RotationLabel != null) {
				RotationLabel.SetShrinkToFit (true);
				RotationLabel.SetFont ("Main");
				RotationLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				// Labels here use text scale 0.9. The names and speed selectors and their help
				// buttons keep 1.0, while the undo row uses 0.9 throughout.
				RotationLabel.SetTextScale (0.9f, 0.9f);
				RotationLabel.SetAlignment (FontFace.Alignment.Left);
				RotationLabel.SetTextKey ("Tips_Title_Rotation_Mobile");
			} else {
				succeeded = false;
			}

			// The rotation row has no help button, so the value is 375 wide from x 240 to 615.
			// That is the right edge of the help column below (550 + 65).
			RotationValue = window.GetFirstGroup().AddItem(
				"Rotation",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				" ",
				240.0f,
				15.0f,
				375.0f,
				45.0f);

			if (RotationValue != null) {
				RotationValue.SetShrinkToFit (true);
				RotationValue.SetFont ("Main");
				RotationValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				RotationValue.SetTextScale (0.9f, 0.9f);
				RotationValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			// Ordinary labels start at x 15 and are 215 wide, ending at 230. Values start at 240.
			GameNamesLabel = window.GetFirstGroup().AddItem(
				"GameNamesText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Game Names",
				15.0f,
				70.0f,
				215.0f,
				45.0f);

			if (GameNamesLabel != null) {
				GameNamesLabel.SetShrinkToFit (true);
				GameNamesLabel.SetFont ("Main");
				GameNamesLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				GameNamesLabel.SetTextScale (0.9f, 0.9f);
				GameNamesLabel.SetAlignment (FontFace.Alignment.Left);
				GameNamesLabel.SetTextKey ("General_GameNames");
			} else {
				succeeded = false;
			}

			GameNamesValue = window.GetFirstGroup().AddItem(
				"GameNames",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				"Game Names",
				240.0f,
				70.0f,
				300.0f,
				45.0f);

			if (GameNamesValue != null) {
				GameNamesValue.SetShrinkToFit (true);
				GameNamesValue.SetFont ("Main");
				GameNamesValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				GameNamesValue.SetTextScale (1.0f, 1.0f);
				GameNamesValue.SetAlignment (FontFace.Alignment.Center);
				GameNamesValue.SetTextKey ("General_GameNames");
			} else {
				succeeded = false;
			}

			// Help buttons are 65 wide from x 550. Values in rows with help are 300 wide from 240,
			// ending at 540.
			GameNamesHelp = window.GetFirstGroup().AddItem(
				"GameNamesInfo",
				MenuItem.MenuItemKind.Button,
				"MWIN_TEXBUT_DEFAULT",
				"?",
				550.0f,
				70.0f,
				65.0f,
				45.0f);

			if (GameNamesHelp != null) {
				GameNamesHelp.SetShrinkToFit (true);
				GameNamesHelp.SetFont ("Main");
				GameNamesHelp.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				GameNamesHelp.SetTextScale (1.0f, 1.0f);
				GameNamesHelp.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			GameSpeedLabel = window.GetFirstGroup().AddItem(
				"GameSpeedText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Game Speed",
				15.0f,
				125.0f,
				215.0f,
				45.0f);

			if (GameSpeedLabel != null) {
				GameSpeedLabel.SetShrinkToFit (true);
				GameSpeedLabel.SetFont ("Main");
				GameSpeedLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				GameSpeedLabel.SetTextScale (0.9f, 0.9f);
				GameSpeedLabel.SetAlignment (FontFace.Alignment.Left);
				GameSpeedLabel.SetTextKey ("General_GameSpeed");
			} else {
				succeeded = false;
			}

			GameSpeedValue = window.GetFirstGroup().AddItem(
				"GameSpeed",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				" ",
				240.0f,
				125.0f,
				300.0f,
				45.0f);

			if (GameSpeedValue != null) {
				GameSpeedValue.SetShrinkToFit (true);
				GameSpeedValue.SetFont ("Main");
				GameSpeedValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				GameSpeedValue.SetTextScale (1.0f, 1.0f);
				GameSpeedValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			GameSpeedHelp = window.GetFirstGroup().AddItem(
				"GameSpeedInfo",
				MenuItem.MenuItemKind.Button,
				"MWIN_TEXBUT_DEFAULT",              
				"?",
				550.0f,
				125.0f,
				65.0f,
				45.0f);

			if (GameSpeedHelp != null) {
				GameSpeedHelp.SetShrinkToFit (true);
				GameSpeedHelp.SetFont ("Main");
				GameSpeedHelp.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				GameSpeedHelp.SetTextScale (1.0f, 1.0f);
				GameSpeedHelp.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			UndoLabel = window.GetFirstGroup().AddItem(
				"UndoText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Undo Level",
				15.0f,
				185.0f,
				215.0f,
				45.0f);

			if (UndoLabel != null) {
				UndoLabel.SetShrinkToFit (true);
				UndoLabel.SetFont ("Main");
				UndoLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				UndoLabel.SetTextScale (0.9f, 0.9f);
				UndoLabel.SetAlignment (FontFace.Alignment.Left);
				UndoLabel.SetTextKey ("General_UndoText");
			} else {
				succeeded = false;
			}

			UndoValue = window.GetFirstGroup().AddItem(
				"Undo",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				" ",
				240.0f,
				185.0f,
				300.0f,
				45.0f);

			if (UndoValue != null) {
				UndoValue.SetShrinkToFit (true);
				UndoValue.SetFont ("Main");
				UndoValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				UndoValue.SetTextScale (0.9f, 0.9f);
				UndoValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			UndoHelp = window.GetFirstGroup().AddItem(
				"UndoInfo",
				MenuItem.MenuItemKind.Button,
				"MWIN_TEXBUT_DEFAULT",              
				"?",
				550.0f,
				185.0f,
				65.0f,
				45.0f);

			if (UndoHelp != null) {
				UndoHelp.SetShrinkToFit (true);
				UndoHelp.SetFont ("Main");
				UndoHelp.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				UndoHelp.SetTextScale (0.9f, 0.9f);
				UndoHelp.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			// Heading-style label: 19 high, TopLeft aligned, text scale 0.9, no shrink-to-fit. The
			// selector below starts 20 units lower (245 to 265), just beneath its 19-unit height.
			FoundationEffectsLabel = window.GetFirstGroup().AddItem(
				"FndEffectsText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Foundation Effects",
				20.0f,
				245.0f,
				340.0f,
				19.0f);

			if (FoundationEffectsLabel != null) {
				FoundationEffectsLabel.SetFont ("Main");
				FoundationEffectsLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				FoundationEffectsLabel.SetTextScale (0.9f, 0.9f);
				FoundationEffectsLabel.SetAlignment (FontFace.Alignment.TopLeft);
				FoundationEffectsLabel.SetTextKey ("General_FndEffectsText");
			} else {
				succeeded = false;
			}

			// In phone layouts the foundation effects control is a Selector with the initial text
			// First Panel Entry 1, stored in FoundationEffectsPanel. Its item name, FndEffects, is
			// the one the List uses in the other layouts. It spans the full width from x 20 to
			// 615.
			FoundationEffectsPanel = window.GetFirstGroup().AddItem(
				"FndEffects",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				"First Panel Entry 1",
				20.0f,
				265.0f,
				595.0f,
				45.0f);

			if (FoundationEffectsPanel != null) {
				FoundationEffectsPanel.SetShrinkToFit (true);
				FoundationEffectsPanel.SetFont ("Main");
				FoundationEffectsPanel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				FoundationEffectsPanel.SetTextScale (0.9f, 0.9f);
				FoundationEffectsPanel.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			// Same heading-over-selector pattern, at y 320 and 340. The block above ends at 310
			// (265 + 45), leaving a 10-unit gap before this heading.
			DateFormatLabel = window.GetFirstGroup().AddItem(
				"DateFormatText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Date Format",
				20.0f,
				320.0f,
				245.0f,
				19.0f);

			if (DateFormatLabel != null) {
				DateFormatLabel.SetFont ("Main");
				DateFormatLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				DateFormatLabel.SetTextScale (0.9f, 0.9f);
				DateFormatLabel.SetAlignment (FontFace.Alignment.TopLeft);
				DateFormatLabel.SetTextKey ("General_DateFormatText");
			} else {
				succeeded = false;
			}

			DateFormatValue = window.GetFirstGroup().AddItem(
				"DateFormat",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				" ",
				20.0f,
				340.0f,
				595.0f,
				45.0f);

			if (DateFormatValue != null) {
				DateFormatValue.SetShrinkToFit (true);
				DateFormatValue.SetFont ("Main");
				DateFormatValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				DateFormatValue.SetTextScale (0.9f, 0.9f);
				DateFormatValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			// This heading is 395 wide, where the other two headings are 340 and 245. Its
			// selector, at 415 to 460, is the lowest item in the window.
			UpdateScoresLabel = window.GetFirstGroup().AddItem(
				"UpdateScoresText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Update World Scores",
				20.0f,
				395.0f,
				395.0f,
				19.0f);

			if (UpdateScoresLabel != null) {
				UpdateScoresLabel.SetFont ("Main");
				UpdateScoresLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				UpdateScoresLabel.SetTextScale (0.9f, 0.9f);
				UpdateScoresLabel.SetAlignment (FontFace.Alignment.TopLeft);
				UpdateScoresLabel.SetTextKey ("General_UpdateScores");
			} else {
				succeeded = false;
			}

			UpdateScoresValue = window.GetFirstGroup().AddItem(
				"UpdateScores",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				" ",
				20.0f,
				415.0f,
				595.0f,
				45.0f);

			if (UpdateScoresValue != null) {
				UpdateScoresValue.SetShrinkToFit (true);
				UpdateScoresValue.SetFont ("Main");
				UpdateScoresValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				UpdateScoresValue.SetTextScale (0.9f, 0.9f);
				UpdateScoresValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			// Sits in the top-left corner at (10, 5), 90 by 45, using texture key Back3 and empty
			// text.
			LangFlag = window.GetFirstGroup().AddItem(
				"LangFlag",
				MenuItem.MenuItemKind.Button,
				"Back3",
				"",
				10.0f,
				5.0f,
				90.0f,
				45.0f);

			if (LangFlag != null) {
				LangFlag.SetShrinkToFit (true);
				LangFlag.SetFont ("Main");
				LangFlag.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				LangFlag.SetTextScale (1.0f, 1.0f);
				LangFlag.SetAlignment (FontFace.Alignment.Left);
			} else {
				succeeded = false;
			}

			// Reports failure once, after every item has been attempted.
			if (succeeded == false)
			{
				Log.Error("Could not add button(s) to window");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Same window options as the portrait phone window except AutoY 55 and Height 425, which
		/// again total 480. The layout is PhoneLandscape and the scroll range is larger.
		/// </summary>
		public Window CreatePhoneLandscapeWindow(
			Collection  collection)
		{
			MainWindow = null;

			Window.WindowOptions options = new Window.WindowOptions()
			{
				Kind = Window.WindowKind.Standard,
				AutoX = 0.0f, 
				AutoY = 55.0f, 
				Width = 640.0f, 
				Height = 425.0f, 
				DragMode = Window.DragMode.None, 
				ShowHideButton = true, 
				ShowExtraButton = false, 
				ShowTitleBar = true, 
				FrameTextureKey = "MWIN_TEXBUT_DEFAULT", 
				HideTextureKey = "MWIN_TEXBUT_DEFAULT", 
				ExtraTextureKey = null, 
				TextureKey = "MWIN_TEXBUT_DEFAULT", 
				FontKey = "Main", 
				TitleSource = "General Options",
				HideButtonText = "Back", 
				ExtraButtonText = null, 
				TitleKey = "Options_MainTitle", 
				HideButtonKey = "Common_ButtonGoBack", 
				ExtraButtonKey = null
			};

			collection.SetLayout(GameContext.Layout.PhoneLandscape);

			// The name MainWin is shared by all five builders.
			MainWindow = collection.AddWindow("MainWin", ref options);
			
			if (MainWindow == null)
			{
				Log.Error("Could not add window");
				return null;
			}

			MainWindow.SetTint(1.0f, 1.0f, 1.0f, 0.7f);
			MainWindow.SetButtonScaleXY(1.0f, 1.0f);
			MainWindow.SetAnchor(FontFace.Alignment.Center);
			// The lowest item, UpdateScoresValue, ends at y 525 (460 + 65), which is 100 past the
			// 425 height. The range is 120.
			MainWindow.SetScrollRange(0.0f, 120.0f);

			if (this.AddPhoneLandscapeControls(
				MainWindow) == false)
			{
				Log.Error("Could not add buttons to window"); 
			}

			MainWindow.SetStateHandler(this);

			return MainWindow;
		}

		/// <summary>
		/// Resets and builds the same fields as the portrait phone layout, but in rows 65 high.
		/// None of its items calls SetShrinkToFit, and its three help buttons are hidden. Row tops
		/// step by 75: 10, 85, 160, 235, then date format at 310, foundation effects at 385 and
		/// update scores at 460.
		/// </summary>
		public bool AddPhoneLandscapeControls(
			Window      window)
		{
			RotationLabel = null;
			RotationValue = null;
			GameNamesLabel = null;
			GameNamesValue = null;
			GameNamesHelp = null;
			GameSpeedLabel = null;
			GameSpeedValue = null;
			GameSpeedHelp = null;
			UndoLabel = null;
			UndoValue = null;
			UndoHelp = null;
			FoundationEffectsLabel = null;
			FoundationEffectsPanel = null;
			DateFormatLabel = null;
			DateFormatValue = null;
			UpdateScoresLabel = null;
			UpdateScoresValue = null;
			LangFlag = null;

			if (window == null)
            {
                Log.Error("No window");
                return false;
            }

			bool succeeded = true;

			// The rotation label starts at x 90, clear of LangFlag (x 10 to 80), and ends at 205
			// like the other labels (10 + 195). Values start at 215.
			RotationLabel = window.GetFirstGroup().AddItem(
				"RotationText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Rotation",
				90.0f,
				10.0f,
				115.0f,
				65.0f);

			if (RotationLabel != null) {
				RotationLabel.SetFont ("Main");
				RotationLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				RotationLabel.SetTextScale (0.9f, 0.9f);
				RotationLabel.SetAlignment (FontFace.Alignment.Left);
				RotationLabel.SetTextKey ("Tips_Title_Rotation_Mobile");
			} else {
				succeeded = false;
			}

			// The rotation selector is 390 wide, ending at x 605, the right edge of the help
			// column (545 + 60).
			RotationValue = window.GetFirstGroup().AddItem(
				"Rotation",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				" ",
				215.0f,
				10.0f,
				390.0f,
				65.0f);

			if (RotationValue != null) {
				RotationValue.SetFont ("Main");
				RotationValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				RotationValue.SetTextScale (0.9f, 0.9f);
				RotationValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			GameNamesLabel = window.GetFirstGroup().AddItem(
				"GameNamesText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Game Names",
				10.0f,
				85.0f,
				195.0f,
				65.0f);

			if (GameNamesLabel != null) {
				GameNamesLabel.SetFont ("Main");
				GameNamesLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				GameNamesLabel.SetTextScale (0.9f, 0.9f);
				GameNamesLabel.SetAlignment (FontFace.Alignment.Left);
				GameNamesLabel.SetTextKey ("General_GameNames");
			} else {
				succeeded = false;
			}

			// Rows with a help button use a 315-wide selector ending at x 530, short of the button
			// at 545.
			GameNamesValue = window.GetFirstGroup().AddItem(
				"GameNames",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				"Game Names",
				215.0f,
				85.0f,
				315.0f,
				65.0f);

			if (GameNamesValue != null) {
				GameNamesValue.SetFont ("Main");
				GameNamesValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				GameNamesValue.SetTextScale (1.0f, 1.0f);
				GameNamesValue.SetAlignment (FontFace.Alignment.Center);
				GameNamesValue.SetTextKey ("General_GameNames");
			} else {
				succeeded = false;
			}

			// Hidden right after creation, yet still created and still counted in succeeded.
			GameNamesHelp = window.GetFirstGroup().AddItem(
				"GameNamesInfo",
				MenuItem.MenuItemKind.Button,
				"MWIN_TEXBUT_DEFAULT",
				"?",
				545.0f,
				85.0f,
				60.0f,
				65.0f);

			if (GameNamesHelp != null) {
				GameNamesHelp.SetHidden (true);
				GameNamesHelp.SetFont ("Main");
				GameNamesHelp.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				GameNamesHelp.SetTextScale (1.0f, 1.0f);
				GameNamesHelp.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			GameSpeedLabel = window.GetFirstGroup().AddItem(
				"GameSpeedText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Game Speed",
				10.0f,
				160.0f,
				195.0f,
				65.0f);

			if (GameSpeedLabel != null) {
				GameSpeedLabel.SetFont ("Main");
				GameSpeedLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				GameSpeedLabel.SetTextScale (0.9f, 0.9f);
				GameSpeedLabel.SetAlignment (FontFace.Alignment.Left);
				GameSpeedLabel.SetTextKey ("General_GameSpeed");
			} else {
				succeeded = false;
			}

			GameSpeedValue = window.GetFirstGroup().AddItem(
				"GameSpeed",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				" ",
				215.0f,
				160.0f,
				315.0f,
				65.0f);

			if (GameSpeedValue != null) {
				GameSpeedValue.SetFont ("Main");
				GameSpeedValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				GameSpeedValue.SetTextScale (1.0f, 1.0f);
				GameSpeedValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			GameSpeedHelp = window.GetFirstGroup().AddItem(
				"GameSpeedInfo",
				MenuItem.MenuItemKind.Button,
				"MWIN_TEXBUT_DEFAULT",              
				"?",
				545.0f,
				160.0f,
				60.0f,
				65.0f);

			if (GameSpeedHelp != null) {
				GameSpeedHelp.SetHidden (true);
				GameSpeedHelp.SetFont ("Main");
				GameSpeedHelp.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				GameSpeedHelp.SetTextScale (1.0f, 1.0f);
				GameSpeedHelp.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			UndoLabel = window.GetFirstGroup().AddItem(
				"UndoText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Undo Level",
				10.0f,
				235.0f,
				195.0f,
				65.0f);

			if (UndoLabel != null) {
				UndoLabel.SetFont ("Main");
				UndoLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				UndoLabel.SetTextScale (0.9f, 0.9f);
				UndoLabel.SetAlignment (FontFace.Alignment.Left);
				UndoLabel.SetTextKey ("General_UndoText");
			} else {
				succeeded = false;
			}

			UndoValue = window.GetFirstGroup().AddItem(
				"Undo",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				" ",
				215.0f,
				235.0f,
				315.0f,
				65.0f);

			if (UndoValue != null) {
				UndoValue.SetFont ("Main");
				UndoValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				UndoValue.SetTextScale (0.9f, 0.9f);
				UndoValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			UndoHelp = window.GetFirstGroup().AddItem(
				"UndoInfo",
				MenuItem.MenuItemKind.Button,
				"MWIN_TEXBUT_DEFAULT",              
				"?",
				545.0f,
				235.0f,
				60.0f,
				65.0f);

			if (UndoHelp != null) {
				UndoHelp.SetHidden (true);
				UndoHelp.SetFont ("Main");
				UndoHelp.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				UndoHelp.SetTextScale (0.9f, 0.9f);
				UndoHelp.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			// Unlike the portrait layout, foundation effects is an ordinary label-and-selector row
			// here. It is placed at y 385, below date format, even though it is created before it.
			// The selector is 390 wide, reaching x 605.
			FoundationEffectsLabel = window.GetFirstGroup().AddItem(
				"FndEffectsText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Foundation Effects",
				10.0f,
				385.0f,
				195.0f,
				65.0f);

			if (FoundationEffectsLabel != null) {
				FoundationEffectsLabel.SetFont ("Main");
				FoundationEffectsLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				FoundationEffectsLabel.SetTextScale (0.9f, 0.9f);
				FoundationEffectsLabel.SetAlignment (FontFace.Alignment.Left);
				FoundationEffectsLabel.SetTextKey ("General_FndEffectsText");
			} else {
				succeeded = false;
			}

			FoundationEffectsPanel = window.GetFirstGroup().AddItem(
				"FndEffects",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				"First Panel Entry 1",
				215.0f,
				385.0f,
				390.0f,
				65.0f);

			if (FoundationEffectsPanel != null) {
				FoundationEffectsPanel.SetFont ("Main");
				FoundationEffectsPanel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				FoundationEffectsPanel.SetTextScale (0.9f, 0.9f);
				FoundationEffectsPanel.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			// The date format row at y 310 lies between undo (235) and foundation effects (385).
			DateFormatLabel = window.GetFirstGroup().AddItem(
				"DateFormatText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Date Format",
				10.0f,
				310.0f,
				195.0f,
				65.0f);

			if (DateFormatLabel != null) {
				DateFormatLabel.SetFont ("Main");
				DateFormatLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				DateFormatLabel.SetTextScale (0.9f, 0.9f);
				DateFormatLabel.SetAlignment (FontFace.Alignment.Left);
				DateFormatLabel.SetTextKey ("General_DateFormatText");
			} else {
				succeeded = false;
			}

			DateFormatValue = window.GetFirstGroup().AddItem(
				"DateFormat",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				" ",
				215.0f,
				310.0f,
				390.0f,
				65.0f);

			if (DateFormatValue != null) {
				DateFormatValue.SetFont ("Main");
				DateFormatValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				DateFormatValue.SetTextScale (0.9f, 0.9f);
				DateFormatValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			// The update-scores row is the lowest: 460 to 525.
			UpdateScoresLabel = window.GetFirstGroup().AddItem(
				"UpdateScoresText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Update World Scores",
				10.0f,
				460.0f,
				195.0f,
				65.0f);

			if (UpdateScoresLabel != null) {
				UpdateScoresLabel.SetFont ("Main");
				UpdateScoresLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				UpdateScoresLabel.SetTextScale (0.9f, 0.9f);
				UpdateScoresLabel.SetAlignment (FontFace.Alignment.Left);
				UpdateScoresLabel.SetTextKey ("General_UpdateScores");
			} else {
				succeeded = false;
			}

			UpdateScoresValue = window.GetFirstGroup().AddItem(
				"UpdateScores",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				" ",
				215.0f,
				460.0f,
				390.0f,
				65.0f);

			if (UpdateScoresValue != null) {
				UpdateScoresValue.SetFont ("Main");
				UpdateScoresValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				UpdateScoresValue.SetTextScale (0.9f, 0.9f);
				UpdateScoresValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			// A 70 by 65 Button at (10, 10) with texture key Back3, sharing the first row's height
			// with the rotation controls.
			LangFlag = window.GetFirstGroup().AddItem(
				"LangFlag",
				MenuItem.MenuItemKind.Button,
				"Back3",
				"",
				10.0f,
				10.0f,
				70.0f,
				65.0f);

			if (LangFlag != null) {
				LangFlag.SetFont ("Main");
				LangFlag.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				LangFlag.SetTextScale (1.0f, 1.0f);
				LangFlag.SetAlignment (FontFace.Alignment.Left);
			} else {
				succeeded = false;
			}

			if (succeeded == false)
			{
				Log.Error("Could not add button(s) to window");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Uses the same bare window options and styling as the desktop window: no title bar or
		/// buttons, NONE textures, the default font, full tint, TopLeft anchor and zero scroll. It
		/// differs only in the layout set on the collection and the controls added.
		/// </summary>
		public Window CreateTabletPortraitWindow(
			Collection  collection)
		{
			MainWindow = null;
			 
			Window.WindowOptions  options = new Window.WindowOptions()
			{
				Kind = Window.WindowKind.Standard,
				AutoX = 0.0f, 
				AutoY = 0.0f, 
				Width = 640.0f, 
				Height = 480.0f, 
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

			collection.SetLayout(GameContext.Layout.TabletPortrait);

			MainWindow = collection.AddWindow("MainWin", ref options);
			
			if (MainWindow == null)
			{
				Log.Error("Could not add window");
				return null;
			}

			MainWindow.SetTint(1.0f, 1.0f, 1.0f, 1.0f);
			MainWindow.SetButtonScaleXY(1.0f, 1.0f);
			MainWindow.SetAnchor(FontFace.Alignment.TopLeft);
			// No scrolling. The background ends at y 363 (35 + 328), inside the 480 height.
			MainWindow.SetScrollRange(0.0f, 0.0f);

			if (this.AddTabletPortraitControls(MainWindow) == false)
			{
				Log.Error("Could not add buttons to window"); 
			}

			MainWindow.SetStateHandler(this);

			return MainWindow;
		}

		/// <summary>
		/// Builds the background, then rotation, names, speed, undo, foundation effects, update
		/// scores, date format and a Mode row with a Device button beside it. Rows are 30 high,
		/// with tops stepping by 40 from y 45 to 325. The ShowPlayMoves, SwapButtons, CursorSpeed,
		/// EndGame and FoundationEffectsPanel fields are neither built nor reset.
		/// </summary>
		public bool AddTabletPortraitControls(
			Window      window)
		{
			BackgroundPanel = null;
			RotationLabel = null;
			RotationValue = null;
			GameNamesLabel = null;
			GameNamesValue = null;
			GameNamesHelp = null;
			GameSpeedLabel = null;
			GameSpeedValue = null;
			GameSpeedHelp = null;
			UndoLabel = null;
			UndoValue = null;
			UndoHelp = null;
			FoundationEffectsLabel = null;
			FoundationEffectsValue = null;
			DateFormatLabel = null;
			DateFormatValue = null;
			UpdateScoresLabel = null;
			UpdateScoresValue = null;
			HybridModeLabel = null;
			HybridModeValue = null;
			HybridModeHelp = null;
			LangFlag = null;
			DeviceLabel = null;

			if (window == null)
            {
                Log.Error("No window");
                return false;
            }

			bool succeeded = true;

			// The background spans x 35 to 605 and y 35 to 363. The Mode row, the lowest, ends at
			// 355 (325 + 30).
			BackgroundPanel = window.GetFirstGroup().AddItem(
				"Bg",
				MenuItem.MenuItemKind.Label,
				"Back1",
				"",
				35.0f,
				35.0f,
				570.0f,
				328.0f);

			if (BackgroundPanel != null)
			{
				BackgroundPanel.SetFont("Main");
				BackgroundPanel.SetColour(1.0f, 1.0f, 1.0f, 0.7f);
				BackgroundPanel.SetTextScale(1.0f, 1.0f);
				BackgroundPanel.SetAlignment(FontFace.Alignment.Center);
			}
			else
			{
				succeeded = false;
			}

			// The rotation label starts at x 120 and is 85 wide, ending at 205 like the 155-wide
			// labels that start at 50. LangFlag occupies x 40 to 110 and y 40 to 70, on this row.
			RotationLabel = window.GetFirstGroup().AddItem(
				"RotationText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Rotation",
				120.0f,
				45.0f,
				85.0f,
				30.0f);

			if (RotationLabel != null) {
				RotationLabel.SetShrinkToFit (true);
				RotationLabel.SetFont ("Main");
				RotationLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				RotationLabel.SetTextScale (1.0f, 1.0f);
				RotationLabel.SetAlignment (FontFace.Alignment.Left);
				RotationLabel.SetTextKey ("Tips_Title_Rotation_Mobile");
			} else {
				succeeded = false;
			}

			// No help button, so the selector is 380 wide from 215, ending at 595 with the help
			// column.
			RotationValue = window.GetFirstGroup().AddItem(
				"Rotation",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				" ",
				215.0f,
				45.0f,
				380.0f,
				30.0f);

			if (RotationValue != null) {
				RotationValue.SetShrinkToFit (true);
				RotationValue.SetFont ("Main");
				RotationValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				RotationValue.SetTextScale (1.0f, 1.0f);
				RotationValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			GameNamesLabel = window.GetFirstGroup().AddItem(
				"GameNamesText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Game Names",
				50.0f,
				85.0f,
				155.0f,
				30.0f);

			if (GameNamesLabel != null) {
				GameNamesLabel.SetShrinkToFit (true);
				GameNamesLabel.SetFont ("Main");
				GameNamesLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				GameNamesLabel.SetTextScale (1.0f, 1.0f);
				GameNamesLabel.SetAlignment (FontFace.Alignment.Left);
				GameNamesLabel.SetTextKey ("General_GameNames");
			} else {
				succeeded = false;
			}

			GameNamesValue = window.GetFirstGroup().AddItem(
				"GameNames",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				"Game Names",
				215.0f,
				85.0f,
				320.0f,
				30.0f);

			if (GameNamesValue != null) {
				GameNamesValue.SetShrinkToFit (true);
				GameNamesValue.SetFont ("Main");
				GameNamesValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				GameNamesValue.SetTextScale (1.0f, 1.0f);
				GameNamesValue.SetAlignment (FontFace.Alignment.Center);
				GameNamesValue.SetTextKey ("General_GameNames");
			} else {
				succeeded = false;
			}

			// Help column runs from x 545 to 595. Values in rows with help run from 215 to 535.
			GameNamesHelp = window.GetFirstGroup().AddItem(
				"GameNamesInfo",
				MenuItem.MenuItemKind.Button,
				"MWIN_TEXBUT_DEFAULT",
				"?",
				545.0f,
				85.0f,
				50.0f,
				30.0f);

			if (GameNamesHelp != null) {
				GameNamesHelp.SetShrinkToFit (true);
				GameNamesHelp.SetFont ("Main");
				GameNamesHelp.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				GameNamesHelp.SetTextScale (1.0f, 1.0f);
				GameNamesHelp.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			GameSpeedLabel = window.GetFirstGroup().AddItem(
				"GameSpeedText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Game Speed",
				50.0f,
				125.0f,
				155.0f,
				30.0f);

			if (GameSpeedLabel != null) {
				GameSpeedLabel.SetShrinkToFit (true);
				GameSpeedLabel.SetFont ("Main");
				GameSpeedLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				GameSpeedLabel.SetTextScale (1.0f, 1.0f);
				GameSpeedLabel.SetAlignment (FontFace.Alignment.Left);
				GameSpeedLabel.SetTextKey ("General_GameSpeed");
			} else {
				succeeded = false;
			}

			GameSpeedValue = window.GetFirstGroup().AddItem(
				"GameSpeed",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				" ",
				215.0f,
				125.0f,
				320.0f,
				30.0f);

			if (GameSpeedValue != null) {
				GameSpeedValue.SetShrinkToFit (true);
				GameSpeedValue.SetFont ("Main");
				GameSpeedValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				GameSpeedValue.SetTextScale (1.0f, 1.0f);
				GameSpeedValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			GameSpeedHelp = window.GetFirstGroup().AddItem(
				"GameSpeedInfo",
				MenuItem.MenuItemKind.Button,
				"MWIN_TEXBUT_DEFAULT",
				"?",
				545.0f,
				125.0f,
				50.0f,
				30.0f);

			if (GameSpeedHelp != null) {
				GameSpeedHelp.SetShrinkToFit (true);
				GameSpeedHelp.SetFont ("Main");
				GameSpeedHelp.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				GameSpeedHelp.SetTextScale (1.0f, 1.0f);
				GameSpeedHelp.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			UndoLabel = window.GetFirstGroup().AddItem(
				"UndoText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Undo Level",
				50.0f,
				165.0f,
				155.0f,
				30.0f);

			if (UndoLabel != null) {
				UndoLabel.SetShrinkToFit (true);
				UndoLabel.SetFont ("Main");
				UndoLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				UndoLabel.SetTextScale (1.0f, 1.0f);
				UndoLabel.SetAlignment (FontFace.Alignment.Left);
				UndoLabel.SetTextKey ("General_UndoText");
			} else {
				succeeded = false;
			}

			UndoValue = window.GetFirstGroup().AddItem(
				"Undo",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				" ",
				215.0f,
				165.0f,
				320.0f,
				30.0f);

			if (UndoValue != null) {
				UndoValue.SetShrinkToFit (true);
				UndoValue.SetFont ("Main");
				UndoValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				UndoValue.SetTextScale (1.0f, 1.0f);
				UndoValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			UndoHelp = window.GetFirstGroup().AddItem(
				"UndoInfo",
				MenuItem.MenuItemKind.Button,
				"MWIN_TEXBUT_DEFAULT",
				"?",
				545.0f,
				165.0f,
				50.0f,
				30.0f);

			if (UndoHelp != null) {
				UndoHelp.SetShrinkToFit (true);
				UndoHelp.SetFont ("Main");
				UndoHelp.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				UndoHelp.SetTextScale (1.0f, 1.0f);
				UndoHelp.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			// Rows without help use a 235-wide label ending at 285 and a 300-wide value from 295
			// to 595.
			FoundationEffectsLabel = window.GetFirstGroup().AddItem(
				"FndEffectsText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Foundation Effects",
				50.0f,
				205.0f,
				235.0f,
				30.0f);

			if (FoundationEffectsLabel != null) {
				FoundationEffectsLabel.SetShrinkToFit (true);
				FoundationEffectsLabel.SetFont ("Main");
				FoundationEffectsLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				FoundationEffectsLabel.SetTextScale (1.0f, 1.0f);
				FoundationEffectsLabel.SetAlignment (FontFace.Alignment.Left);
				FoundationEffectsLabel.SetTextKey ("General_FndEffectsText");
			} else {
				succeeded = false;
			}

			FoundationEffectsValue = window.GetFirstGroup().AddItem(
				"FndEffects",
				MenuItem.MenuItemKind.List,
				"MWIN_TEXBUT_DEFAULT",
				"Row 1",
				295.0f,
				205.0f,
				300.0f,
				30.0f);

			if (FoundationEffectsValue != null) {
				FoundationEffectsValue.SetShrinkToFit (true);
				FoundationEffectsValue.SetFont ("Main");
				FoundationEffectsValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				FoundationEffectsValue.SetTextScale (1.0f, 1.0f);
				FoundationEffectsValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			DateFormatLabel = window.GetFirstGroup().AddItem(
				"DateFormatText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Date Format",
				50.0f,
				285.0f,
				235.0f,
				30.0f);

			if (DateFormatLabel != null) {
				DateFormatLabel.SetShrinkToFit (true);
				DateFormatLabel.SetFont ("Main");
				DateFormatLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				DateFormatLabel.SetTextScale (1.0f, 1.0f);
				DateFormatLabel.SetAlignment (FontFace.Alignment.Left);
				DateFormatLabel.SetTextKey ("General_DateFormatText");
			} else {
				succeeded = false;
			}

			DateFormatValue = window.GetFirstGroup().AddItem(
				"DateFormat",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				" ",
				295.0f,
				285.0f,
				300.0f,
				30.0f);

			if (DateFormatValue != null) {
				DateFormatValue.SetShrinkToFit (true);
				DateFormatValue.SetFont ("Main");
				DateFormatValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				DateFormatValue.SetTextScale (1.0f, 1.0f);
				DateFormatValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			// Update scores is placed at y 245, above date format at 285, although it is created
			// after it.
			UpdateScoresLabel = window.GetFirstGroup().AddItem(
				"UpdateScoresText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Update World Scores",
				50.0f,
				245.0f,
				235.0f,
				30.0f);

			if (UpdateScoresLabel != null) {
				UpdateScoresLabel.SetShrinkToFit (true);
				UpdateScoresLabel.SetFont ("Main");
				UpdateScoresLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				UpdateScoresLabel.SetTextScale (1.0f, 1.0f);
				UpdateScoresLabel.SetAlignment (FontFace.Alignment.Left);
				UpdateScoresLabel.SetTextKey ("General_UpdateScores");
			} else {
				succeeded = false;
			}

			UpdateScoresValue = window.GetFirstGroup().AddItem(
				"UpdateScores",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				" ",
				295.0f,
				245.0f,
				300.0f,
				30.0f);

			if (UpdateScoresValue != null) {
				UpdateScoresValue.SetShrinkToFit (true);
				UpdateScoresValue.SetFont ("Main");
				UpdateScoresValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				UpdateScoresValue.SetTextScale (1.0f, 1.0f);
				UpdateScoresValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			// The Mode label starts at x 155, leaving x 45 to 140 on the same row for the Device
			// button that is created at the end of this method. Its selector is 240 wide from 295,
			// ending at 535 before the help button.
			HybridModeLabel = window.GetFirstGroup().AddItem(
				"HybridModeText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Mode",
				155.0f,
				325.0f,
				130.0f,
				30.0f);

			if (HybridModeLabel != null) {
				HybridModeLabel.SetShrinkToFit (true);
				HybridModeLabel.SetFont ("Main");
				HybridModeLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				HybridModeLabel.SetTextScale (1.0f, 1.0f);
				HybridModeLabel.SetAlignment (FontFace.Alignment.Left);
				HybridModeLabel.SetTextKey ("General_HybridMode");
			} else {
				succeeded = false;
			}

			HybridModeValue = window.GetFirstGroup().AddItem(
				"HybridMode",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				" ",
				295.0f,
				325.0f,
				240.0f,
				30.0f);

			if (HybridModeValue != null) {
				HybridModeValue.SetShrinkToFit (true);
				HybridModeValue.SetFont ("Main");
				HybridModeValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				HybridModeValue.SetTextScale (1.0f, 1.0f);
				HybridModeValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			HybridModeHelp = window.GetFirstGroup().AddItem(
				"HybridModeInfo",
				MenuItem.MenuItemKind.Button,
				"MWIN_TEXBUT_DEFAULT",              
				"?",
				545.0f,
				325.0f,
				50.0f,
				30.0f);

			if (HybridModeHelp != null) {
				HybridModeHelp.SetShrinkToFit (true);
				HybridModeHelp.SetFont ("Main");
				HybridModeHelp.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				HybridModeHelp.SetTextScale (1.0f, 1.0f);
				HybridModeHelp.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			// A 70 by 30 Button at (40, 40) with Back3 and empty text, inside the background's
			// top-left corner.
			LangFlag = window.GetFirstGroup().AddItem(
				"LangFlag",
				MenuItem.MenuItemKind.Button,
				"Back3",
				"",
				40.0f,
				40.0f,
				70.0f,
				30.0f);

			if (LangFlag != null) {
				LangFlag.SetShrinkToFit (true);
				LangFlag.SetFont ("Main");
				LangFlag.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				LangFlag.SetTextScale (1.0f, 1.0f);
				LangFlag.SetAlignment (FontFace.Alignment.Left);
			} else {
				succeeded = false;
			}

			// Visible here, unlike the hidden desktop Device button. It is 95 wide from x 45 and
			// shares the Mode row.
			DeviceLabel = window.GetFirstGroup().AddItem(
				"Device",
				MenuItem.MenuItemKind.Button,
				"MWIN_TEXBUT_DEFAULT",
				"Device",
				45.0f,
				325.0f,
				95.0f,
				30.0f);

			if (DeviceLabel != null) {
				DeviceLabel.SetShrinkToFit (true);
				DeviceLabel.SetFont ("Main");
				DeviceLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				DeviceLabel.SetTextScale (1.0f, 1.0f);
				DeviceLabel.SetAlignment (FontFace.Alignment.Center);
				DeviceLabel.SetTextKey ("Users_Device");
			} else {
				succeeded = false;
			}

			if (succeeded == false)
			{
				Log.Error("Could not add button(s) to window");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Identical to the tablet portrait window apart from the layout set on the collection and
		/// the controls added.
		/// </summary>
		public Window CreateTabletLandscapeWindow(
			Collection  collection)
		{
			MainWindow = null;
			 
			Window.WindowOptions    options = new Window.WindowOptions()
			{
				Kind = Window.WindowKind.Standard, 
				AutoX = 0.0f, 
				AutoY = 0.0f, 
				Width = 640.0f, 
				Height = 480.0f, 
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

			collection.SetLayout(GameContext.Layout.TabletLandscape);

			MainWindow = collection.AddWindow("MainWin", ref options);
			
			if (MainWindow == null)
			{
				Log.Error("Could not add window");
				return null;
			}

			MainWindow.SetTint(1.0f, 1.0f, 1.0f, 1.0f);
			MainWindow.SetButtonScaleXY(1.0f, 1.0f);
			MainWindow.SetAnchor(FontFace.Alignment.TopLeft);
			// The background ends at y 405 (35 + 370), inside 480, so the range stays zero.
			MainWindow.SetScrollRange(0.0f, 0.0f);

			if (this.AddTabletLandscapeControls(
				MainWindow) == false)
			{
				Log.Error("Could not add buttons to window"); 
			}

			MainWindow.SetStateHandler(this);

			return MainWindow;
		}

		/// <summary>
		/// Builds the same items as tablet portrait, in rows 35 high whose tops step by 45 from y
		/// 45 to 360. Row labels use text scale 0.9 and value and help controls use 1.0. The order
		/// on screen is rotation, names, speed, undo, foundation effects, update scores, date
		/// format and Mode.
		/// </summary>
		public bool AddTabletLandscapeControls(
			Window      window)
		{
			BackgroundPanel = null;
			RotationLabel = null;
			RotationValue = null;
			GameSpeedLabel = null;
			GameSpeedValue = null;
			GameSpeedHelp = null;
			GameNamesLabel = null;
			GameNamesValue = null;
			GameNamesHelp = null;
			UndoLabel = null;
			UndoValue = null;
			UndoHelp = null;
			FoundationEffectsLabel = null;
			FoundationEffectsValue = null;
			DateFormatLabel = null;
			DateFormatValue = null;
			UpdateScoresLabel = null;
			UpdateScoresValue = null;
			HybridModeLabel = null;
			HybridModeValue = null;
			HybridModeHelp = null;
			LangFlag = null;
			DeviceLabel = null;

			if (window == null)
            {
                Log.Error("No window");
                return false;
            }

			bool succeeded = true;

			// The background covers x 40 to 600 and y 35 to 405. The Mode row ends at 395 (360 +
			// 35).
			BackgroundPanel = window.GetFirstGroup().AddItem(
				"Bg",
				MenuItem.MenuItemKind.Label,
				"Back1",
				"",
				40.0f,
				35.0f,
				560.0f,
				370.0f);

			if (BackgroundPanel != null) {
				BackgroundPanel.SetFont ("Main");
				BackgroundPanel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				BackgroundPanel.SetTextScale (1.0f, 1.0f);
				BackgroundPanel.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			// Labels end at x 200 (45 + 155, or here 95 + 105) and values start at 205. The
			// rotation label starts at 95, clear of LangFlag at x 45 to 90.
			RotationLabel = window.GetFirstGroup().AddItem(
				"RotationText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Rotation",
				95.0f,
				45.0f,
				105.0f,
				35.0f);

			if (RotationLabel != null) {
				RotationLabel.SetShrinkToFit (true);
				RotationLabel.SetFont ("Main");
				RotationLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				RotationLabel.SetTextScale (0.9f, 0.9f);
				RotationLabel.SetAlignment (FontFace.Alignment.Left);
				RotationLabel.SetTextKey ("Tips_Title_Rotation_Mobile");
			} else {
				succeeded = false;
			}

			RotationValue = window.GetFirstGroup().AddItem(
				"Rotation",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				" ",
				205.0f,
				45.0f,
				380.0f,
				35.0f);

			if (RotationValue != null) {
				RotationValue.SetShrinkToFit (true);
				RotationValue.SetFont ("Main");
				RotationValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				RotationValue.SetTextScale (1.0f, 1.0f);
				RotationValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			// Game speed at y 135 is created before game names at y 90, so the add order differs
			// from the on-screen order.
			GameSpeedLabel = window.GetFirstGroup().AddItem(
				"GameSpeedText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Game Speed",
				45.0f,
				135.0f,
				155.0f,
				35.0f);

			if (GameSpeedLabel != null) {
				GameSpeedLabel.SetShrinkToFit (true);
				GameSpeedLabel.SetFont ("Main");
				GameSpeedLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				GameSpeedLabel.SetTextScale (0.9f, 0.9f);
				GameSpeedLabel.SetAlignment (FontFace.Alignment.Left);
				GameSpeedLabel.SetTextKey ("General_GameSpeed");
			} else {
				succeeded = false;
			}

			GameSpeedValue = window.GetFirstGroup().AddItem(
				"GameSpeed",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				" ",
				205.0f,
				135.0f,
				320.0f,
				35.0f);

			if (GameSpeedValue != null) {
				GameSpeedValue.SetShrinkToFit (true);
				GameSpeedValue.SetFont ("Main");
				GameSpeedValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				GameSpeedValue.SetTextScale (1.0f, 1.0f);
				GameSpeedValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			// Help column runs from x 535 to 585. Selectors in rows with help run from 205 to 525.
			GameSpeedHelp = window.GetFirstGroup().AddItem(
				"GameSpeedInfo",
				MenuItem.MenuItemKind.Button,
				"MWIN_TEXBUT_DEFAULT",
				"?",
				535.0f,
				135.0f,
				50.0f,
				35.0f);

			if (GameSpeedHelp != null) {
				GameSpeedHelp.SetShrinkToFit (true);
				GameSpeedHelp.SetFont ("Main");
				GameSpeedHelp.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				GameSpeedHelp.SetTextScale (1.0f, 1.0f);
				GameSpeedHelp.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			GameNamesLabel = window.GetFirstGroup().AddItem(
				"GameNamesText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Game Names",
				45.0f,
				90.0f,
				155.0f,
				35.0f);

			if (GameNamesLabel != null) {
				GameNamesLabel.SetShrinkToFit (true);
				GameNamesLabel.SetFont ("Main");
				GameNamesLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				GameNamesLabel.SetTextScale (0.9f, 0.9f);
				GameNamesLabel.SetAlignment (FontFace.Alignment.Left);
				GameNamesLabel.SetTextKey ("General_GameNames");
			} else {
				succeeded = false;
			}

			GameNamesValue = window.GetFirstGroup().AddItem(
				"GameNames",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				"Game Names",
				205.0f,
				90.0f,
				320.0f,
				35.0f);

			if (GameNamesValue != null) {
				GameNamesValue.SetShrinkToFit (true);
				GameNamesValue.SetFont ("Main");
				GameNamesValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				GameNamesValue.SetTextScale (1.0f, 1.0f);
				GameNamesValue.SetAlignment (FontFace.Alignment.Center);
				GameNamesValue.SetTextKey ("General_GameNames");
			} else {
				succeeded = false;
			}

			GameNamesHelp = window.GetFirstGroup().AddItem(
				"GameNamesInfo",
				MenuItem.MenuItemKind.Button,
				"MWIN_TEXBUT_DEFAULT",
				"?",
				535.0f,
				90.0f,
				50.0f,
				35.0f);

			if (GameNamesHelp != null) {
				GameNamesHelp.SetShrinkToFit (true);
				GameNamesHelp.SetFont ("Main");
				GameNamesHelp.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				GameNamesHelp.SetTextScale (1.0f, 1.0f);
				GameNamesHelp.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			UndoLabel = window.GetFirstGroup().AddItem(
				"UndoText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Undo Level",
				45.0f,
				180.0f,
				155.0f,
				35.0f);

			if (UndoLabel != null) {
				UndoLabel.SetShrinkToFit (true);
				UndoLabel.SetFont ("Main");
				UndoLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				UndoLabel.SetTextScale (0.9f, 0.9f);
				UndoLabel.SetAlignment (FontFace.Alignment.Left);
				UndoLabel.SetTextKey ("General_UndoText");
			} else {
				succeeded = false;
			}

			UndoValue = window.GetFirstGroup().AddItem(
				"Undo",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				" ",
				205.0f,
				180.0f,
				320.0f,
				35.0f);

			if (UndoValue != null) {
				UndoValue.SetShrinkToFit (true);
				UndoValue.SetFont ("Main");
				UndoValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				UndoValue.SetTextScale (1.0f, 1.0f);
				UndoValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			UndoHelp = window.GetFirstGroup().AddItem(
				"UndoInfo",
				MenuItem.MenuItemKind.Button,
				"MWIN_TEXBUT_DEFAULT",
				"?",
				535.0f,
				180.0f,
				50.0f,
				35.0f);

			if (UndoHelp != null) {
				UndoHelp.SetShrinkToFit (true);
				UndoHelp.SetFont ("Main");
				UndoHelp.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				UndoHelp.SetTextScale (1.0f, 1.0f);
				UndoHelp.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			// Rows without help have a 235-wide label ending at 280 and a 300-wide value from 285
			// to 585.
			FoundationEffectsLabel = window.GetFirstGroup().AddItem(
				"FndEffectsText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Foundation Effects",
				45.0f,
				225.0f,
				235.0f,
				35.0f);

			if (FoundationEffectsLabel != null) {
				FoundationEffectsLabel.SetShrinkToFit (true);
				FoundationEffectsLabel.SetFont ("Main");
				FoundationEffectsLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				FoundationEffectsLabel.SetTextScale (0.9f, 0.9f);
				FoundationEffectsLabel.SetAlignment (FontFace.Alignment.Left);
				FoundationEffectsLabel.SetTextKey ("General_FndEffectsText");
			} else {
				succeeded = false;
			}

			FoundationEffectsValue = window.GetFirstGroup().AddItem(
				"FndEffects",
				MenuItem.MenuItemKind.List,
				"MWIN_TEXBUT_DEFAULT",
				"Row 1",
				285.0f,
				225.0f,
				300.0f,
				35.0f);

			if (FoundationEffectsValue != null) {
				FoundationEffectsValue.SetShrinkToFit (true);
				FoundationEffectsValue.SetFont ("Main");
				FoundationEffectsValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				FoundationEffectsValue.SetTextScale (1.0f, 1.0f);
				FoundationEffectsValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			DateFormatLabel = window.GetFirstGroup().AddItem(
				"DateFormatText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Date Format",
				45.0f,
				315.0f,
				235.0f,
				35.0f);

			if (DateFormatLabel != null) {
				DateFormatLabel.SetShrinkToFit (true);
				DateFormatLabel.SetFont ("Main");
				DateFormatLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				DateFormatLabel.SetTextScale (0.9f, 0.9f);
				DateFormatLabel.SetAlignment (FontFace.Alignment.Left);
				DateFormatLabel.SetTextKey ("General_DateFormatText");
			} else {
				succeeded = false;
			}

			DateFormatValue = window.GetFirstGroup().AddItem(
				"DateFormat",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				" ",
				285.0f,
				315.0f,
				300.0f,
				35.0f);

			if (DateFormatValue != null) {
				DateFormatValue.SetShrinkToFit (true);
				DateFormatValue.SetFont ("Main");
				DateFormatValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				DateFormatValue.SetTextScale (1.0f, 1.0f);
				DateFormatValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			// Update scores at y 270 sits above date format at 315, as in the portrait tablet
			// layout.
			UpdateScoresLabel = window.GetFirstGroup().AddItem(
				"UpdateScoresText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Update World Scores",
				45.0f,
				270.0f,
				235.0f,
				35.0f);

			if (UpdateScoresLabel != null) {
				UpdateScoresLabel.SetShrinkToFit (true);
				UpdateScoresLabel.SetFont ("Main");
				UpdateScoresLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				UpdateScoresLabel.SetTextScale (0.9f, 0.9f);
				UpdateScoresLabel.SetAlignment (FontFace.Alignment.Left);
				UpdateScoresLabel.SetTextKey ("General_UpdateScores");
			} else {
				succeeded = false;
			}

			UpdateScoresValue = window.GetFirstGroup().AddItem(
				"UpdateScores",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				" ",
				285.0f,
				270.0f,
				300.0f,
				35.0f);

			if (UpdateScoresValue != null) {
				UpdateScoresValue.SetShrinkToFit (true);
				UpdateScoresValue.SetFont ("Main");
				UpdateScoresValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				UpdateScoresValue.SetTextScale (1.0f, 1.0f);
				UpdateScoresValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			// The Mode label runs from x 140 to 280. The Device button created below fills x 50 to
			// 130 on this row.
			HybridModeLabel = window.GetFirstGroup().AddItem(
				"HybridModeText",
				MenuItem.MenuItemKind.Label,
				"MWIN_TEXBUT_NONE",
				"Mode",
				140.0f,
				360.0f,
				140.0f,
				35.0f);

			if (HybridModeLabel != null) {
				HybridModeLabel.SetShrinkToFit (true);
				HybridModeLabel.SetFont ("Main");
				HybridModeLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				HybridModeLabel.SetTextScale (0.9f, 0.9f);
				HybridModeLabel.SetAlignment (FontFace.Alignment.Left);
				HybridModeLabel.SetTextKey ("General_HybridMode");
			} else {
				succeeded = false;
			}

			HybridModeValue = window.GetFirstGroup().AddItem(
				"HybridMode",
				MenuItem.MenuItemKind.Selector,
				"MWIN_TEXBUT_DEFAULT",
				" ",
				285.0f,
				360.0f,
				240.0f,
				35.0f);

			if (HybridModeValue != null) {
				HybridModeValue.SetShrinkToFit (true);
				HybridModeValue.SetFont ("Main");
				HybridModeValue.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				HybridModeValue.SetTextScale (1.0f, 1.0f);
				HybridModeValue.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			HybridModeHelp = window.GetFirstGroup().AddItem(
				"HybridModeInfo",
				MenuItem.MenuItemKind.Button,
				"MWIN_TEXBUT_DEFAULT",
				"?",
				535.0f,
				360.0f,
				50.0f,
				35.0f);

			if (HybridModeHelp != null) {
				HybridModeHelp.SetShrinkToFit (true);
				HybridModeHelp.SetFont ("Main");
				HybridModeHelp.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				HybridModeHelp.SetTextScale (1.0f, 1.0f);
				HybridModeHelp.SetAlignment (FontFace.Alignment.Center);
			} else {
				succeeded = false;
			}

			// A 45 by 30 Button at (45, 40) with Back3. It is the only LangFlag narrower than its
			// row's label gap.
			LangFlag = window.GetFirstGroup().AddItem(
				"LangFlag",
				MenuItem.MenuItemKind.Button,
				"Back3",
				"",
				45.0f,
				40.0f,
				45.0f,
				30.0f);

			if (LangFlag != null) {
				LangFlag.SetFont ("Main");
				LangFlag.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				LangFlag.SetTextScale (1.0f, 1.0f);
				LangFlag.SetAlignment (FontFace.Alignment.Left);
			} else {
				succeeded = false;
			}

			// Shown, not hidden, and 80 wide from x 50 on the Mode row.
			DeviceLabel = window.GetFirstGroup().AddItem(
				"Device",
				MenuItem.MenuItemKind.Button,
				"MWIN_TEXBUT_DEFAULT",
				"Device",
				50.0f,
				360.0f,
				80.0f,
				35.0f);

			if (DeviceLabel != null) {
				DeviceLabel.SetShrinkToFit (true);
				DeviceLabel.SetFont ("Main");
				DeviceLabel.SetColour (1.0f, 1.0f, 1.0f, 0.7f);
				DeviceLabel.SetTextScale (1.0f, 1.0f);
				DeviceLabel.SetAlignment (FontFace.Alignment.Center);
				DeviceLabel.SetTextKey ("Users_Device");
			} else {
				succeeded = false;
			}

			if (succeeded == false)
			{
				Log.Error("Could not add button(s) to window");
				return false;
			}

			return true;
		}

        /// <summary>
        /// Nulls the collection, the window and every MenuItem field, including the layout-specific
        /// ones that each Add*Controls method leaves alone. Spec is kept. Both constructors call
        /// this before attaching.
        /// </summary>
        public override void ClearControls()
        {
            GeneralCollection = null;

            MainWindow = null;
            BackgroundPanel = null;
            GameNamesLabel = null;
            GameNamesValue = null;
            GameNamesHelp = null;
            GameSpeedLabel = null;
            GameSpeedValue = null;
            GameSpeedHelp = null;
            UndoLabel = null;
            UndoValue = null;
            UndoHelp = null;
            FoundationEffectsLabel = null;
            FoundationEffectsValue = null;
            ShowPlayMovesLabel = null;
            ShowPlayMovesValue = null;
            SwapButtonsLabel = null;
            SwapButtonsValue = null;
            CursorSpeedLabel = null;
            CursorSpeedValue = null;
            CursorSpeedHelp = null;
            DateFormatLabel = null;
            DateFormatValue = null;
            UpdateScoresLabel = null;
            UpdateScoresValue = null;
            LangFlag = null;
            DeviceLabel = null;
            EndGameLabel = null;
            EndGameCardsLabel = null;
            EndGameCardsValue = null;
            EndGameAfterLabel = null;
            EndGameAfterValue = null;

            // Fields built only by the phone and tablet layouts.
            RotationLabel = null;
            RotationValue = null;
            FoundationEffectsPanel = null;

            // Fields built only by the tablet layouts.
            HybridModeLabel = null;
            HybridModeValue = null;
            HybridModeHelp = null;
        }
    }
}
