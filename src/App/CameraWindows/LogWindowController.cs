/*
 * Builds a log viewer made of one "Log" collection holding one standard window, "MainWin", with a
 * text box and four buttons. Start or CreateLogCollection reads the layout from the window input
 * and sends it to one of five Build...Window methods. Each of those creates the window and then
 * calls the matching Add...Buttons method, which records the created controls in the public
 * fields. Bind has to supply a context with an owner, because Screen is copied from that owner's
 * GameContext. The event overrides here do nothing, and OnItemChanged reports false for every
 * change.
 */
using Tutorials;
using Common;
using App.Pictures;
namespace App.CameraWindows
{
	public class LogWindowController : EventListener
	{
		/// <summary>
		/// Copied from Owner.GameContext by both constructors and by Bind. It stays null while no
		/// owner is known.
		/// </summary>
		public GameContext Screen = null;

		/// <summary>
		/// Set only when CreateLogCollection reaches its end. Every early return leaves it null,
		/// because the method clears it first.
		/// </summary>
		public Collection LogCollection = null;

		/// <summary>
		/// Cleared at the start of every Build...Window method, so it stays null if AddWindow
		/// fails.
		/// </summary>
		public Window MainWindow = null;

		public MenuItem CopySelectionButton = null;

		/// <summary>
		/// Although typed as MenuItem, it is created with kind TextBox and starts with a single
		/// space as its text.
		/// </summary>
		public MenuItem LogTextBox = null;

		public MenuItem CopyAllButton = null;

		public MenuItem HelpButton = null;

		public MenuItem ClearButton = null;

		/// <summary>
		/// ResetControls runs before Bind so that every control field starts null. If context is
		/// null, Bind is skipped and Screen comes from whatever Owner the base class already holds.
		/// Screen stays null when there is no owner.
		/// </summary>
		public LogWindowController(WindowInput input, Context context) : base(input, context)
		{
			Screen = null;
			this.ResetControls();
			if (context != null)
			{
				this.Bind(context);
			}
			if (Owner != null)
			{
				Screen = Owner.GameContext;
			}
		}

		/// <summary>
		/// Same sequence as the other constructor, but without a WindowInput passed to the base
		/// class.
		/// </summary>
		public LogWindowController(Context context) : base(context)
		{
			Screen = null;
			this.ResetControls();
			if (context != null)
			{
				this.Bind(context);
			}
			if (Owner != null)
			{
				Screen = Owner.GameContext;
			}
		}

		public void Bind(Context context)
		{
			Log.Assert(context != null && context.GetOwner() != null, "");
			// The base bind runs first, and only then is Owner reassigned from this context. This
			// makes both Owner and Screen follow the newest context.
			base.Bind(context);
			Owner = context.GetOwner();
			Screen = Owner.GameContext;
		}

		/// <summary>
		/// Binds first and then asks the context to open this controller under the given key. The
		/// result is whatever context.Open returns.
		/// </summary>
		public bool BindAndOpen(Context context, CacheKey key)
		{
			Log.Assert(context != null, "");
			this.Bind(context);
			return context.Open(key, this);
		}

		public override void OnAttached(object data)
		{
		}

		public override void OnUpdate()
		{
		}

		public override void OnMessage(Message message)
		{
		}

		public override bool OnItemChanged(MenuItem item, MenuItem.ChangeRecord change)
		{
			// Returning false for every change means this controller claims none of the item
			// changes it receives.
			return false;
		}

		/// <summary>
		/// Passes the default desktop explicitly. If that comes back null, CreateLogCollection asks
		/// for the default desktop again and then logs "Could not get default desktop". Start
		/// returns false only when no collection was created. A failed window build does not make
		/// it return false.
		/// </summary>
		public override bool Start(WindowInput input)
		{
			if (input == null)
			{
				Log.Error("No mwinp");
				return false;
			}
			if (this.CreateLogCollection(input, input.GetDefaultDesktop()) == null)
			{
				return false;
			}
			return true;
		}

		public Collection CreateLogCollection(WindowInput input, Desktop desktop)
		{
			// Cleared first so that any failure below leaves LogCollection null instead of
			// pointing at an older collection.
			LogCollection = null;
			if (input == null)
			{
				Log.Error("No mwinp");
				return null;
			}
			// An explicit desktop wins. Only a null argument falls back to the input's default
			// desktop, which must exist.
			Desktop target;
			if (desktop != null)
			{
				target = desktop;
			}
			else
			{
				target = input.GetDefaultDesktop();
				if (target == null)
				{
					Log.Error("Could not get default desktop");
					return null;
				}
			}
			// Precondition for everything below: the chosen desktop must return a collection named
			// "Log". A null result is logged and ends the method with null.
			Collection collection = target.CreateCollection("Log");
			if (collection != null)
			{
				bool handled = false;
				collection.SetLayout(input.GetLayout());
				// The five checks compare against distinct layout values, so for any one input
				// layout at most one of them builds a window.
				if (input.GetLayout() == GameContext.Layout.Desktop)
				{
					this.BuildDesktopWindow(collection);
					handled = true;
				}
				if (input.GetLayout() == GameContext.Layout.PhonePortrait)
				{
					this.BuildPhonePortraitWindow(collection);
					handled = true;
				}
				if (input.GetLayout() == GameContext.Layout.PhoneLandscape)
				{
					this.BuildPhoneLandscapeWindow(collection);
					handled = true;
				}
				if (input.GetLayout() == GameContext.Layout.TabletPortrait)
				{
					this.BuildTabletPortraitWindow(collection);
					handled = true;
				}
				if (input.GetLayout() == GameContext.Layout.TabletLandscape)
				{
					this.BuildTabletLandscapeWindow(collection);
					handled = true;
				}
				if (!handled && input.GetLayout() == GameContext.Layout.TabletPortrait)
				{
					this.BuildPhonePortraitWindow(collection);
					handled = true;
				}
				if (!handled && input.GetLayout() == GameContext.Layout.TabletLandscape)
				{
					this.BuildPhoneLandscapeWindow(collection);
					handled = true;
				}
				// Any layout value other than the five listed gets the desktop window. For
				// example, an unknown layout ends up as a 640 by 450 desktop window.
				if (!handled)
				{
					this.BuildDesktopWindow(collection);
					handled = true;
				}
			}
			else
			{
				Log.Error("Could not create collection 'Log'");
				return null;
			}
			// The collection is returned even if the chosen builder returned null. In that case a
			// failed window build shows only as MainWindow being null.
			LogCollection = collection;
			return collection;
		}

		/// <summary>
		/// Re-creates the controls for a layout inside a window that already exists. Unlike
		/// CreateLogCollection, it neither builds a window nor changes the collection's layout.
		/// </summary>
		public bool ApplyLayout(GameContext.Layout layout, Window window)
		{
			if (window == null)
			{
				// A null window is only warned about, and the method returns false.
				Log.Warn((Log.LogCategory)null);
				return false;
			}
			bool handled = false;
			if (layout == GameContext.Layout.Desktop)
			{
				this.AddDesktopButtons(window);
				handled = true;
			}
			if (layout == GameContext.Layout.PhonePortrait)
			{
				this.AddPhonePortraitButtons(window);
				handled = true;
			}
			if (layout == GameContext.Layout.PhoneLandscape)
			{
				this.AddPhoneLandscapeButtons(window);
				handled = true;
			}
			if (layout == GameContext.Layout.TabletPortrait)
			{
				this.AddTabletPortraitButtons(window);
				handled = true;
			}
			if (layout == GameContext.Layout.TabletLandscape)
			{
				this.AddTabletLandscapeButtons(window);
				handled = true;
			}
			if (!handled && layout == GameContext.Layout.TabletPortrait)
			{
				this.AddPhonePortraitButtons(window);
				handled = true;
			}
			if (!handled && layout == GameContext.Layout.TabletLandscape)
			{
				this.AddPhoneLandscapeButtons(window);
				handled = true;
			}
			// Same fallback as in CreateLogCollection: an unlisted layout gets the desktop
			// controls. The method returns true whenever the window is non-null, even if some
			// controls failed and the Add...Buttons method returned false.
			if (!handled)
			{
				this.AddDesktopButtons(window);
				handled = true;
			}
			return handled;
		}

		/// <summary>
		/// Precondition: collection must be non-null, because it is dereferenced without a check.
		/// The desktop window is 640 wide and 450 tall and sits at AutoY 30. Its controls fit
		/// inside it: the text box spans 5 to 395 and the button row spans 405 to 440.
		/// </summary>
		public Window BuildDesktopWindow(Collection collection)
		{
			MainWindow = null;
			Window.WindowOptions options = new Window.WindowOptions
			{
				Kind = Window.WindowKind.Standard,
				AutoX = 0f,
				AutoY = 30f,
				Width = 640f,
				Height = 450f,
				DragMode = Window.DragMode.None,
				ShowHideButton = true,
				ShowExtraButton = false,
				ShowTitleBar = true,
				FrameTextureKey = "MWIN_TEXBUT_DEFAULT",
				HideTextureKey = "MWIN_TEXBUT_DEFAULT",
				ExtraTextureKey = null,
				TextureKey = "MWIN_TEXBUT_NONE",
				FontKey = "Main",
				TitleSource = "Log Entries",
				HideButtonText = "Back",
				ExtraButtonText = null,
				TitleKey = "Logs_Title",
				HideButtonKey = "Common_ButtonGoBack",
				ExtraButtonKey = null
			};
			// The layout is set on the collection before the window is added, so the window is
			// created under the Desktop layout.
			collection.SetLayout(GameContext.Layout.Desktop);
			MainWindow = collection.AddWindow("MainWin", ref options);
			if (MainWindow == null)
			{
				Log.Error("Could not add window");
				return null;
			}
			// The alpha of 0.7 matches the tint that every control in this window receives.
			MainWindow.SetTint(1f, 1f, 1f, 0.7f);
			MainWindow.SetButtonScaleXY(1f, 1f);
			MainWindow.SetAnchor(FontFace.Alignment.Center);
			// A range of 0 to 0 gives this window no scrolling.
			MainWindow.SetScrollRange(0f, 0f);
			// A failure to add buttons is logged but does not stop the build. The window is still
			// returned, possibly holding only some of its controls.
			if (!this.AddDesktopButtons(MainWindow))
			{
				Log.Error("Could not add buttons to window");
			}
			// The state handler is registered last, whether or not the buttons were added, so the
			// window's callbacks reach this controller.
			MainWindow.SetStateHandler(this);
			return MainWindow;
		}

		/// <summary>
		/// Clears all five control fields, then adds each control to the window's first group. A
		/// failed AddItem only sets ok to false and the method moves on. This leaves the fields
		/// that did succeed pointing at their controls, and the method returns false.
		/// </summary>
		public bool AddDesktopButtons(Window window)
		{
			CopySelectionButton = null;
			LogTextBox = null;
			CopyAllButton = null;
			HelpButton = null;
			ClearButton = null;
			if (window == null)
			{
				Log.Error("No window");
				return false;
			}
			bool ok = true;
			// The literal text appears to be what shows until SetTextKey("Logs_CopySel") supplies
			// the keyed text. On desktop this button spans x 20 to 160 along a row that starts at
			// y 405 and is 35 tall.
			CopySelectionButton = window.GetFirstGroup().AddItem("CopySel", MenuItem.MenuItemKind.Button, "MWIN_TEXBUT_DEFAULT", "Copy selected line(s)", 20f, 405f, 140f, 35f);
			if (CopySelectionButton != null)
			{
				CopySelectionButton.SetFont("Main");
				CopySelectionButton.SetTint(1f, 1f, 1f, 0.7f);
				CopySelectionButton.SetTextScale(1f, 1f);
				CopySelectionButton.SetAlignment(FontFace.Alignment.Center);
				CopySelectionButton.SetTextKey("Logs_CopySel");
			}
			else
			{
				ok = false;
			}
			// Desktop text box: 620 wide starting at x 10, which leaves a 10-unit margin on each
			// side of the 640-wide window. It is 390 tall starting at y 5, which ends at 395, just
			// above the button row.
			LogTextBox = window.GetFirstGroup().AddItem("Log", MenuItem.MenuItemKind.TextBox, "MWIN_TEXBUT_DEFAULT", " ", 10f, 5f, 620f, 390f);
			if (LogTextBox != null)
			{
				LogTextBox.SetFont("Main");
				LogTextBox.SetTint(1f, 1f, 1f, 0.7f);
				LogTextBox.SetTextScale(0.9f, 0.9f);
				LogTextBox.SetAlignment(FontFace.Alignment.TopLeft);
			}
			else
			{
				ok = false;
			}
			// Copy All spans x 175 to 275, leaving a 15-unit gap after Copy Selected.
			CopyAllButton = window.GetFirstGroup().AddItem("CopyAll", MenuItem.MenuItemKind.Button, "MWIN_TEXBUT_DEFAULT", "Copy all lines", 175f, 405f, 100f, 35f);
			if (CopyAllButton != null)
			{
				CopyAllButton.SetFont("Main");
				CopyAllButton.SetTint(1f, 1f, 1f, 0.7f);
				CopyAllButton.SetTextScale(1f, 1f);
				CopyAllButton.SetAlignment(FontFace.Alignment.Center);
				CopyAllButton.SetTextKey("Logs_CopyAll");
			}
			else
			{
				ok = false;
			}
			// Help gets no text key, so its text stays the literal "?". It spans x 290 to 320.
			HelpButton = window.GetFirstGroup().AddItem("Help", MenuItem.MenuItemKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 290f, 405f, 30f, 35f);
			if (HelpButton != null)
			{
				HelpButton.SetFont("Main");
				HelpButton.SetTint(1f, 1f, 1f, 0.7f);
				HelpButton.SetTextScale(1f, 1f);
				HelpButton.SetAlignment(FontFace.Alignment.Center);
			}
			else
			{
				ok = false;
			}
			// Clear spans x 570 to 620, at the right end of the row and 10 units from the window's
			// edge.
			ClearButton = window.GetFirstGroup().AddItem("Clear", MenuItem.MenuItemKind.Button, "MWIN_TEXBUT_DEFAULT", "Clear", 570f, 405f, 50f, 35f);
			if (ClearButton != null)
			{
				ClearButton.SetFont("Main");
				ClearButton.SetTint(1f, 1f, 1f, 0.7f);
				ClearButton.SetTextScale(1f, 1f);
				ClearButton.SetAlignment(FontFace.Alignment.Center);
				ClearButton.SetTextKey("Logs_Clear");
			}
			else
			{
				ok = false;
			}
			if (!ok)
			{
				Log.Error("Could not add button(s) to window");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Phone portrait window: AutoY 50 and 430 tall. The text box runs from y 5 to 370 and the
		/// 45-tall buttons run from 380 to 425, which fits under the 430 height.
		/// </summary>
		public Window BuildPhonePortraitWindow(Collection collection)
		{
			MainWindow = null;
			Window.WindowOptions options = new Window.WindowOptions
			{
				Kind = Window.WindowKind.Standard,
				AutoX = 0f,
				AutoY = 50f,
				Width = 640f,
				Height = 430f,
				DragMode = Window.DragMode.None,
				ShowHideButton = true,
				ShowExtraButton = false,
				ShowTitleBar = true,
				FrameTextureKey = "MWIN_TEXBUT_DEFAULT",
				HideTextureKey = "MWIN_TEXBUT_DEFAULT",
				ExtraTextureKey = null,
				TextureKey = "MWIN_TEXBUT_NONE",
				FontKey = "Main",
				TitleSource = "Log Entries",
				HideButtonText = "Back",
				ExtraButtonText = null,
				TitleKey = "Logs_Title",
				HideButtonKey = "Common_ButtonGoBack",
				ExtraButtonKey = null
			};
			collection.SetLayout(GameContext.Layout.PhonePortrait);
			MainWindow = collection.AddWindow("MainWin", ref options);
			if (MainWindow == null)
			{
				Log.Error("Could not add window");
				return null;
			}
			MainWindow.SetTint(1f, 1f, 1f, 0.7f);
			MainWindow.SetButtonScaleXY(1f, 1f);
			MainWindow.SetAnchor(FontFace.Alignment.Center);
			MainWindow.SetScrollRange(0f, 0f);
			if (!this.AddPhonePortraitButtons(MainWindow))
			{
				Log.Error("Could not add buttons to window");
			}
			MainWindow.SetStateHandler(this);
			return MainWindow;
		}

		public bool AddPhonePortraitButtons(Window window)
		{
			CopySelectionButton = null;
			LogTextBox = null;
			CopyAllButton = null;
			HelpButton = null;
			ClearButton = null;
			if (window == null)
			{
				Log.Error("No window");
				return false;
			}
			bool ok = true;
			// On phones and tablets the buttons use SetAutoFit(true) and shorter literal labels.
			// In phone landscape, AutoFit is the one thing left out.
			CopySelectionButton = window.GetFirstGroup().AddItem("CopySel", MenuItem.MenuItemKind.Button, "MWIN_TEXBUT_DEFAULT", "Copy Selected", 5f, 380f, 245f, 45f);
			if (CopySelectionButton != null)
			{
				CopySelectionButton.SetAutoFit(true);
				CopySelectionButton.SetFont("Main");
				CopySelectionButton.SetTint(1f, 1f, 1f, 0.7f);
				CopySelectionButton.SetTextScale(1f, 1f);
				CopySelectionButton.SetAlignment(FontFace.Alignment.Center);
				CopySelectionButton.SetTextKey("Logs_CopySel");
			}
			else
			{
				ok = false;
			}
			// The text box is 365 tall here. Its text is scaled 0.75 horizontally and 0.9
			// vertically, which is narrower than the desktop's 0.9 by 0.9.
			LogTextBox = window.GetFirstGroup().AddItem("Log", MenuItem.MenuItemKind.TextBox, "MWIN_TEXBUT_DEFAULT", " ", 10f, 5f, 620f, 365f);
			if (LogTextBox != null)
			{
				LogTextBox.SetFont("Main");
				LogTextBox.SetTint(1f, 1f, 1f, 0.7f);
				LogTextBox.SetTextScale(0.75f, 0.9f);
				LogTextBox.SetAlignment(FontFace.Alignment.TopLeft);
			}
			else
			{
				ok = false;
			}
			CopyAllButton = window.GetFirstGroup().AddItem("CopyAll", MenuItem.MenuItemKind.Button, "MWIN_TEXBUT_DEFAULT", "Copy All", 260f, 380f, 160f, 45f);
			if (CopyAllButton != null)
			{
				CopyAllButton.SetAutoFit(true);
				CopyAllButton.SetFont("Main");
				CopyAllButton.SetTint(1f, 1f, 1f, 0.7f);
				CopyAllButton.SetTextScale(1f, 1f);
				CopyAllButton.SetAlignment(FontFace.Alignment.Center);
				CopyAllButton.SetTextKey("Logs_CopyAll");
			}
			else
			{
				ok = false;
			}
			// Help spans x 430 to 505 and Clear spans x 520 to 635. That leaves 5 units at the
			// right edge of the 640 width.
			HelpButton = window.GetFirstGroup().AddItem("Help", MenuItem.MenuItemKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 430f, 380f, 75f, 45f);
			if (HelpButton != null)
			{
				HelpButton.SetAutoFit(true);
				HelpButton.SetFont("Main");
				HelpButton.SetTint(1f, 1f, 1f, 0.7f);
				HelpButton.SetTextScale(1f, 1f);
				HelpButton.SetAlignment(FontFace.Alignment.Center);
			}
			else
			{
				ok = false;
			}
			ClearButton = window.GetFirstGroup().AddItem("Clear", MenuItem.MenuItemKind.Button, "MWIN_TEXBUT_DEFAULT", "Clear", 520f, 380f, 115f, 45f);
			if (ClearButton != null)
			{
				ClearButton.SetAutoFit(true);
				ClearButton.SetFont("Main");
				ClearButton.SetTint(1f, 1f, 1f, 0.7f);
				ClearButton.SetTextScale(1f, 1f);
				ClearButton.SetAlignment(FontFace.Alignment.Center);
				ClearButton.SetTextKey("Logs_Clear");
			}
			else
			{
				ok = false;
			}
			if (!ok)
			{
				Log.Error("Could not add button(s) to window");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Phone landscape window: AutoY 55 and 425 tall. The text box ends at y 360 and the
		/// buttons run from 370 to 415.
		/// </summary>
		public Window BuildPhoneLandscapeWindow(Collection collection)
		{
			MainWindow = null;
			Window.WindowOptions options = new Window.WindowOptions
			{
				Kind = Window.WindowKind.Standard,
				AutoX = 0f,
				AutoY = 55f,
				Width = 640f,
				Height = 425f,
				DragMode = Window.DragMode.None,
				ShowHideButton = true,
				ShowExtraButton = false,
				ShowTitleBar = true,
				FrameTextureKey = "MWIN_TEXBUT_DEFAULT",
				HideTextureKey = "MWIN_TEXBUT_DEFAULT",
				ExtraTextureKey = null,
				TextureKey = "MWIN_TEXBUT_NONE",
				FontKey = "Main",
				TitleSource = "Log Entries",
				HideButtonText = "Back",
				ExtraButtonText = null,
				TitleKey = "Logs_Title",
				HideButtonKey = "Common_ButtonGoBack",
				ExtraButtonKey = null
			};
			collection.SetLayout(GameContext.Layout.PhoneLandscape);
			MainWindow = collection.AddWindow("MainWin", ref options);
			if (MainWindow == null)
			{
				Log.Error("Could not add window");
				return null;
			}
			MainWindow.SetTint(1f, 1f, 1f, 0.7f);
			MainWindow.SetButtonScaleXY(1f, 1f);
			MainWindow.SetAnchor(FontFace.Alignment.Center);
			MainWindow.SetScrollRange(0f, 0f);
			if (!this.AddPhoneLandscapeButtons(MainWindow))
			{
				Log.Error("Could not add buttons to window");
			}
			MainWindow.SetStateHandler(this);
			return MainWindow;
		}

		public bool AddPhoneLandscapeButtons(Window window)
		{
			CopySelectionButton = null;
			LogTextBox = null;
			CopyAllButton = null;
			HelpButton = null;
			ClearButton = null;
			if (window == null)
			{
				Log.Error("No window");
				return false;
			}
			bool ok = true;
			// Unlike the other phone and tablet layouts, this one never calls SetAutoFit on its
			// buttons. The labels render at the given widths, for example 195 for Copy Selected.
			CopySelectionButton = window.GetFirstGroup().AddItem("CopySel", MenuItem.MenuItemKind.Button, "MWIN_TEXBUT_DEFAULT", "Copy Selected", 15f, 370f, 195f, 45f);
			if (CopySelectionButton != null)
			{
				CopySelectionButton.SetFont("Main");
				CopySelectionButton.SetTint(1f, 1f, 1f, 0.7f);
				CopySelectionButton.SetTextScale(1f, 1f);
				CopySelectionButton.SetAlignment(FontFace.Alignment.Center);
				CopySelectionButton.SetTextKey("Logs_CopySel");
			}
			else
			{
				ok = false;
			}
			LogTextBox = window.GetFirstGroup().AddItem("Log", MenuItem.MenuItemKind.TextBox, "MWIN_TEXBUT_DEFAULT", " ", 10f, 5f, 620f, 355f);
			if (LogTextBox != null)
			{
				LogTextBox.SetFont("Main");
				LogTextBox.SetTint(1f, 1f, 1f, 0.7f);
				LogTextBox.SetTextScale(0.75f, 0.9f);
				LogTextBox.SetAlignment(FontFace.Alignment.TopLeft);
			}
			else
			{
				ok = false;
			}
			CopyAllButton = window.GetFirstGroup().AddItem("CopyAll", MenuItem.MenuItemKind.Button, "MWIN_TEXBUT_DEFAULT", "Copy All", 220f, 370f, 160f, 45f);
			if (CopyAllButton != null)
			{
				CopyAllButton.SetFont("Main");
				CopyAllButton.SetTint(1f, 1f, 1f, 0.7f);
				CopyAllButton.SetTextScale(1f, 1f);
				CopyAllButton.SetAlignment(FontFace.Alignment.Center);
				CopyAllButton.SetTextKey("Logs_CopyAll");
			}
			else
			{
				ok = false;
			}
			// Help spans x 390 to 445 and Clear spans x 520 to 625. That leaves a wider gap
			// between them than between the other buttons.
			HelpButton = window.GetFirstGroup().AddItem("Help", MenuItem.MenuItemKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 390f, 370f, 55f, 45f);
			if (HelpButton != null)
			{
				HelpButton.SetFont("Main");
				HelpButton.SetTint(1f, 1f, 1f, 0.7f);
				HelpButton.SetTextScale(1f, 1f);
				HelpButton.SetAlignment(FontFace.Alignment.Center);
			}
			else
			{
				ok = false;
			}
			ClearButton = window.GetFirstGroup().AddItem("Clear", MenuItem.MenuItemKind.Button, "MWIN_TEXBUT_DEFAULT", "Clear", 520f, 370f, 105f, 45f);
			if (ClearButton != null)
			{
				ClearButton.SetFont("Main");
				ClearButton.SetTint(1f, 1f, 1f, 0.7f);
				ClearButton.SetTextScale(1f, 1f);
				ClearButton.SetAlignment(FontFace.Alignment.Center);
				ClearButton.SetTextKey("Logs_Clear");
			}
			else
			{
				ok = false;
			}
			if (!ok)
			{
				Log.Error("Could not add button(s) to window");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Tablet portrait window: AutoY 35 and 450 tall, the same height as desktop. The text box
		/// runs from y 5 to 405 and the 30-tall buttons run from 410 to 440.
		/// </summary>
		public Window BuildTabletPortraitWindow(Collection collection)
		{
			MainWindow = null;
			Window.WindowOptions options = new Window.WindowOptions
			{
				Kind = Window.WindowKind.Standard,
				AutoX = 0f,
				AutoY = 35f,
				Width = 640f,
				Height = 450f,
				DragMode = Window.DragMode.None,
				ShowHideButton = true,
				ShowExtraButton = false,
				ShowTitleBar = true,
				FrameTextureKey = "MWIN_TEXBUT_DEFAULT",
				HideTextureKey = "MWIN_TEXBUT_DEFAULT",
				ExtraTextureKey = null,
				TextureKey = "MWIN_TEXBUT_NONE",
				FontKey = "Main",
				TitleSource = "Log Entries",
				HideButtonText = "Back",
				ExtraButtonText = null,
				TitleKey = "Logs_Title",
				HideButtonKey = "Common_ButtonGoBack",
				ExtraButtonKey = null
			};
			collection.SetLayout(GameContext.Layout.TabletPortrait);
			MainWindow = collection.AddWindow("MainWin", ref options);
			if (MainWindow == null)
			{
				Log.Error("Could not add window");
				return null;
			}
			MainWindow.SetTint(1f, 1f, 1f, 0.7f);
			MainWindow.SetButtonScaleXY(1f, 1f);
			MainWindow.SetAnchor(FontFace.Alignment.Center);
			MainWindow.SetScrollRange(0f, 0f);
			if (!this.AddTabletPortraitButtons(MainWindow))
			{
				Log.Error("Could not add buttons to window");
			}
			MainWindow.SetStateHandler(this);
			return MainWindow;
		}

		public bool AddTabletPortraitButtons(Window window)
		{
			CopySelectionButton = null;
			LogTextBox = null;
			CopyAllButton = null;
			HelpButton = null;
			ClearButton = null;
			if (window == null)
			{
				Log.Error("No window");
				return false;
			}
			bool ok = true;
			// These buttons are only 30 tall, the shortest of the five layouts. The 400-tall text
			// box above them is the tallest.
			CopySelectionButton = window.GetFirstGroup().AddItem("CopySel", MenuItem.MenuItemKind.Button, "MWIN_TEXBUT_DEFAULT", "Copy Selected", 10f, 410f, 220f, 30f);
			if (CopySelectionButton != null)
			{
				CopySelectionButton.SetAutoFit(true);
				CopySelectionButton.SetFont("Main");
				CopySelectionButton.SetTint(1f, 1f, 1f, 0.7f);
				CopySelectionButton.SetTextScale(1f, 1f);
				CopySelectionButton.SetAlignment(FontFace.Alignment.Center);
				CopySelectionButton.SetTextKey("Logs_CopySel");
			}
			else
			{
				ok = false;
			}
			LogTextBox = window.GetFirstGroup().AddItem("Log", MenuItem.MenuItemKind.TextBox, "MWIN_TEXBUT_DEFAULT", " ", 10f, 5f, 620f, 400f);
			if (LogTextBox != null)
			{
				LogTextBox.SetFont("Main");
				LogTextBox.SetTint(1f, 1f, 1f, 0.7f);
				LogTextBox.SetTextScale(0.75f, 0.9f);
				LogTextBox.SetAlignment(FontFace.Alignment.TopLeft);
			}
			else
			{
				ok = false;
			}
			CopyAllButton = window.GetFirstGroup().AddItem("CopyAll", MenuItem.MenuItemKind.Button, "MWIN_TEXBUT_DEFAULT", "Copy All", 240f, 410f, 165f, 30f);
			if (CopyAllButton != null)
			{
				CopyAllButton.SetAutoFit(true);
				CopyAllButton.SetFont("Main");
				CopyAllButton.SetTint(1f, 1f, 1f, 0.7f);
				CopyAllButton.SetTextScale(1f, 1f);
				CopyAllButton.SetAlignment(FontFace.Alignment.Center);
				CopyAllButton.SetTextKey("Logs_CopyAll");
			}
			else
			{
				ok = false;
			}
			// Help spans x 415 to 460 and Clear spans x 520 to 630, leaving 10 units at the right
			// edge.
			HelpButton = window.GetFirstGroup().AddItem("Help", MenuItem.MenuItemKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 415f, 410f, 45f, 30f);
			if (HelpButton != null)
			{
				HelpButton.SetAutoFit(true);
				HelpButton.SetFont("Main");
				HelpButton.SetTint(1f, 1f, 1f, 0.7f);
				HelpButton.SetTextScale(1f, 1f);
				HelpButton.SetAlignment(FontFace.Alignment.Center);
			}
			else
			{
				ok = false;
			}
			ClearButton = window.GetFirstGroup().AddItem("Clear", MenuItem.MenuItemKind.Button, "MWIN_TEXBUT_DEFAULT", "Clear", 520f, 410f, 110f, 30f);
			if (ClearButton != null)
			{
				ClearButton.SetAutoFit(true);
				ClearButton.SetFont("Main");
				ClearButton.SetTint(1f, 1f, 1f, 0.7f);
				ClearButton.SetTextScale(1f, 1f);
				ClearButton.SetAlignment(FontFace.Alignment.Center);
				ClearButton.SetTextKey("Logs_Clear");
			}
			else
			{
				ok = false;
			}
			if (!ok)
			{
				Log.Error("Could not add button(s) to window");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Tablet landscape window: AutoY 40 and 445 tall. The text box runs from y 5 to 395 and
		/// the 35-tall buttons run from 400 to 435.
		/// </summary>
		public Window BuildTabletLandscapeWindow(Collection collection)
		{
			MainWindow = null;
			Window.WindowOptions options = new Window.WindowOptions
			{
				Kind = Window.WindowKind.Standard,
				AutoX = 0f,
				AutoY = 40f,
				Width = 640f,
				Height = 445f,
				DragMode = Window.DragMode.None,
				ShowHideButton = true,
				ShowExtraButton = false,
				ShowTitleBar = true,
				FrameTextureKey = "MWIN_TEXBUT_DEFAULT",
				HideTextureKey = "MWIN_TEXBUT_DEFAULT",
				ExtraTextureKey = null,
				TextureKey = "MWIN_TEXBUT_NONE",
				FontKey = "Main",
				TitleSource = "Log Entries",
				HideButtonText = "Back",
				ExtraButtonText = null,
				TitleKey = "Logs_Title",
				HideButtonKey = "Common_ButtonGoBack",
				ExtraButtonKey = null
			};
			collection.SetLayout(GameContext.Layout.TabletLandscape);
			MainWindow = collection.AddWindow("MainWin", ref options);
			if (MainWindow == null)
			{
				Log.Error("Could not add window");
				return null;
			}
			MainWindow.SetTint(1f, 1f, 1f, 0.7f);
			MainWindow.SetButtonScaleXY(1f, 1f);
			MainWindow.SetAnchor(FontFace.Alignment.Center);
			MainWindow.SetScrollRange(0f, 0f);
			if (!this.AddTabletLandscapeButtons(MainWindow))
			{
				Log.Error("Could not add buttons to window");
			}
			MainWindow.SetStateHandler(this);
			return MainWindow;
		}

		public bool AddTabletLandscapeButtons(Window window)
		{
			CopySelectionButton = null;
			LogTextBox = null;
			CopyAllButton = null;
			HelpButton = null;
			ClearButton = null;
			if (window == null)
			{
				Log.Error("No window");
				return false;
			}
			bool ok = true;
			CopySelectionButton = window.GetFirstGroup().AddItem("CopySel", MenuItem.MenuItemKind.Button, "MWIN_TEXBUT_DEFAULT", "Copy Selected", 15f, 400f, 190f, 35f);
			if (CopySelectionButton != null)
			{
				CopySelectionButton.SetAutoFit(true);
				CopySelectionButton.SetFont("Main");
				CopySelectionButton.SetTint(1f, 1f, 1f, 0.7f);
				CopySelectionButton.SetTextScale(1f, 1f);
				CopySelectionButton.SetAlignment(FontFace.Alignment.Center);
				CopySelectionButton.SetTextKey("Logs_CopySel");
			}
			else
			{
				ok = false;
			}
			LogTextBox = window.GetFirstGroup().AddItem("Log", MenuItem.MenuItemKind.TextBox, "MWIN_TEXBUT_DEFAULT", " ", 10f, 5f, 620f, 390f);
			if (LogTextBox != null)
			{
				LogTextBox.SetFont("Main");
				LogTextBox.SetTint(1f, 1f, 1f, 0.7f);
				LogTextBox.SetTextScale(0.75f, 0.9f);
				LogTextBox.SetAlignment(FontFace.Alignment.TopLeft);
			}
			else
			{
				ok = false;
			}
			// Copy All spans x 220 to 355 and Help spans x 370 to 415. Clear then starts at x 540
			// and ends at 625.
			CopyAllButton = window.GetFirstGroup().AddItem("CopyAll", MenuItem.MenuItemKind.Button, "MWIN_TEXBUT_DEFAULT", "Copy All", 220f, 400f, 135f, 35f);
			if (CopyAllButton != null)
			{
				CopyAllButton.SetAutoFit(true);
				CopyAllButton.SetFont("Main");
				CopyAllButton.SetTint(1f, 1f, 1f, 0.7f);
				CopyAllButton.SetTextScale(1f, 1f);
				CopyAllButton.SetAlignment(FontFace.Alignment.Center);
				CopyAllButton.SetTextKey("Logs_CopyAll");
			}
			else
			{
				ok = false;
			}
			HelpButton = window.GetFirstGroup().AddItem("Help", MenuItem.MenuItemKind.Button, "MWIN_TEXBUT_DEFAULT", "?", 370f, 400f, 45f, 35f);
			if (HelpButton != null)
			{
				HelpButton.SetAutoFit(true);
				HelpButton.SetFont("Main");
				HelpButton.SetTint(1f, 1f, 1f, 0.7f);
				HelpButton.SetTextScale(1f, 1f);
				HelpButton.SetAlignment(FontFace.Alignment.Center);
			}
			else
			{
				ok = false;
			}
			ClearButton = window.GetFirstGroup().AddItem("Clear", MenuItem.MenuItemKind.Button, "MWIN_TEXBUT_DEFAULT", "Clear", 540f, 400f, 85f, 35f);
			if (ClearButton != null)
			{
				ClearButton.SetAutoFit(true);
				ClearButton.SetFont("Main");
				ClearButton.SetTint(1f, 1f, 1f, 0.7f);
				ClearButton.SetTextScale(1f, 1f);
				ClearButton.SetAlignment(FontFace.Alignment.Center);
				ClearButton.SetTextKey("Logs_Clear");
			}
			else
			{
				ok = false;
			}
			if (!ok)
			{
				Log.Error("Could not add button(s) to window");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Nulls the collection, the window and every control reference, but leaves Screen as it
		/// is. The constructors call this before binding, so a new controller never holds stale
		/// controls.
		/// </summary>
		public override void ResetControls()
		{
			LogCollection = null;
			MainWindow = null;
			CopySelectionButton = null;
			LogTextBox = null;
			CopyAllButton = null;
			HelpButton = null;
			ClearButton = null;
		}
	}
}
