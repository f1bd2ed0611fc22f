/*
 * Builds the card-deck screen: one window named "MainWin" inside a collection named "Decks",
 * filled with controls whose set, sizes and positions depend on which of five layouts the window
 * manager reports. Construction clears every control field and, when a host context is given,
 * binds it through BindHost so Yd and Metrics are set. TryBuildDecks and BuildDecksPanel get a
 * Desktop, ask it for the collection, then call one Create*Window method. That method creates the
 * window, applies window-wide settings, calls the matching Add*Controls method and makes this
 * screen the window's state handler. ApplyLayout re-runs only an Add*Controls method on a window
 * the caller supplies, any unmatched layout falls back to the desktop path, and every control
 * reference lives in a public field that ClearControlReferences resets.
 */
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

using Common;
using Alignment = Common.FontFace.Alignment;

using Tutorials;
using App.Pictures;

namespace App.CameraWindows
{
	#region Screen_Decks
	/// <summary>
	/// Derives from EventListener but reacts to nothing on its own: the reset, notification,
	/// message and item-change overrides are empty or return false, so its work is creating,
	/// placing and forgetting controls. Many control fields are shared by several layouts, so a
	/// field such as Card1Button refers to a differently sized control depending on which
	/// Add*Controls method filled it last. Fields a layout does not create keep whatever an earlier
	/// layout left, unless ClearControlReferences runs.
	/// </summary>
	public class DeckBuilderScreen : EventListener
	{
		#region Variables
		/// <summary>
		/// Game context taken from the host at the time of screen creation
		/// </summary>
		public GameContext Metrics;

		/// <summary>
		/// Decks window collection
		/// </summary>
		public Collection DecksPanel;

		/// <summary>
		/// Main window of the screen
		/// </summary>
		public Window MainWindow;

		//Controls
		public MenuItem BackgroundPanel;
		/// <summary>
		/// Filled only by the desktop layout, as a BED control 443 by 27 at x 99, y 20 with empty
		/// text and no key passed to C. The four phone and tablet layouts never assign it, so it
		/// stays null after any of them runs on a freshly cleared screen.
		/// </summary>
		public MenuItem SetButton;
		/// <summary>
		/// Assigned by all five layouts as a BEd control created with the text "Unset" and no key
		/// passed to C. Its size changes most between layouts: 181 by 162 on desktop, 295 by 205 in
		/// phone portrait, 230 by 258.6 in phone landscape, 270 by 210 in tablet portrait and
		/// 252.83 by 210 in tablet landscape.
		/// </summary>
		public MenuItem DeckButton;
		/// <summary>
		/// LoadButton, NewButton, EditButton, DeleteButton, PrintButton, UploadButton and
		/// UnlockButton are created only by the desktop layout. Each is a BdZ control that receives
		/// a key starting with "Decks_" through C, such as "Decks_Load" for this one.
		/// </summary>
		public MenuItem LoadButton;
		/// <summary>
		/// Created with the text "Create New Deck" and key "Decks_New"; at 129 wide it is the
		/// widest of the desktop action buttons, against 80 for Load and 60 for Edit.
		/// </summary>
		public MenuItem NewButton;
		/// <summary>
		/// Edit sits between NewButton and DeleteButton on the desktop row at y 55: New spans x 287
		/// to 416, Edit 435 to 495 and Delete 504 to 541. The three end just inside the 443-wide
		/// SetButton above them, which reaches x 99 + 443 = 542.
		/// </summary>
		public MenuItem EditButton;
		/// <summary>
		/// DeleteButton is the only desktop action button drawn at scale 0.9 by 0.9; its box is 37
		/// wide, the narrowest of that row.
		/// </summary>
		public MenuItem DeleteButton;
		/// <summary>
		/// A "Black" Bdz panel that every layout creates; on desktop it spans x 285 to 542 and y 80
		/// to 216, and PrintButton and UploadButton at x 292.66 fall inside it. In the phone and
		/// tablet layouts the DeckCard grid is placed inside its bounds instead.
		/// </summary>
		public MenuItem CardsBackground;
		/// <summary>
		/// PrintButton and UploadButton share x 292.66, width 63 and height 22; Upload is placed 25
		/// lower, at y 185, which leaves a 3-unit gap under Print, whose box ends at 160 + 22 =
		/// 182.
		/// </summary>
		public MenuItem PrintButton;
		public MenuItem UploadButton;
		/// <summary>
		/// UnlockButton sits on the same y 225 as LoadButton, spanning x 225 to 280, just left of
		/// the 285 where CardsBackground begins. Like LoadButton it is drawn at scale 1.0 by 1.0
		/// rather than the 1.1 by 1.2 most desktop controls get.
		/// </summary>
		public MenuItem UnlockButton;
		/// <summary>
		/// FourColsLockLabel, FourColsLockToggle and FourColsLockInfoButton form the only labelled
		/// toggle that all five layouts create: a Bdz label with key "Decks_FourColsLockText", a
		/// BED toggle created with the text "Unset", and a BdZ button showing "?". On desktop the
		/// label uses alignment aZd instead of aZD, as TexQualLabel does; the other layouts use
		/// aZD.
		/// </summary>
		public MenuItem FourColsLockLabel;
		/// <summary>
		/// On desktop the toggle runs from x 450 to 520 and the info button starts at 527.06, both
		/// at y 230 and 21 tall, so the pair continues the line of the label, which ends at 285 +
		/// 165 = 450.
		/// </summary>
		public MenuItem FourColsLockToggle;
		/// <summary>
		/// The info button gets no key through C in any layout; its only text is "?".
		/// </summary>
		public MenuItem FourColsLockInfoButton;
		/// <summary>
		/// TexQualLabel, TexQualToggle, TexQualNoteLabel and TexQualInfoButton are created only by
		/// the desktop layout. The label is 175 wide from x 90 and the toggle starts at x 265, so
		/// the label's right edge and the toggle's left edge meet exactly.
		/// </summary>
		public MenuItem TexQualLabel;
		/// <summary>
		/// A BED control with empty text, 255 wide from x 265 to 520 at y 265; the matching info
		/// button starts at 527.35, leaving a gap of 7.35.
		/// </summary>
		public MenuItem TexQualToggle;
		/// <summary>
		/// The note label is 450 wide at y 295 and is the only TexQual control drawn at scale 0.9
		/// by 0.9; it carries the key "Decks_TexQualNote".
		/// </summary>
		public MenuItem TexQualNoteLabel;
		/// <summary>
		/// Drawn at scale 1.1 by 1.2, while the desktop FourColsLockInfoButton uses 1.0 by 1.0,
		/// although both are 20 by 21 and show "?".
		/// </summary>
		public MenuItem TexQualInfoButton;
		/// <summary>
		/// Desktop only: a "Back1" Bdz panel 39.78 by 45.4 at x 15.2, y 315, left of
		/// BackgroundPanel, which starts at x 88, and reaching below BackgroundPanel's lower edge
		/// at 10 + 312 = 322.
		/// </summary>
		public MenuItem BackBackground;
		/// <summary>
		/// MoreButton and CardSelectButton are the only desktop controls given D(true); both sit on
		/// the row at y 335, More from x 95 to 170 and CardSelect from 62.92 to 83.42.
		/// </summary>
		public MenuItem MoreButton;
		/// <summary>
		/// Created with empty text and no key, 20.5 by 20, between BackBackground, which ends at x
		/// 54.98, and MoreButton on desktop.
		/// </summary>
		public MenuItem CardSelectButton;
		/// <summary>
		/// Card1Button to Card12Button are created by every layout, always as BdZ controls with
		/// empty text. Card13Button to Card32Button exist only in the desktop layout, where all 32
		/// share one row at y 365.
		/// </summary>
		public MenuItem Card1Button;
		public MenuItem Card2Button;
		public MenuItem Card3Button;
		public MenuItem Card4Button;
		public MenuItem Card5Button;
		public MenuItem Card6Button;
		public MenuItem Card7Button;
		public MenuItem Card8Button;
		public MenuItem Card9Button;
		public MenuItem Card10Button;
		public MenuItem Card11Button;
		public MenuItem Card12Button;
		/// <summary>
		/// Card13Button is the first card field the phone and tablet layouts never set; from here
		/// to Card32Button the fields are desktop-only.
		/// </summary>
		public MenuItem Card13Button;
		public MenuItem Card14Button;
		public MenuItem Card15Button;
		public MenuItem Card16Button;
		public MenuItem Card17Button;
		public MenuItem Card18Button;
		public MenuItem Card19Button;
		public MenuItem Card20Button;
		public MenuItem Card21Button;
		public MenuItem Card22Button;
		public MenuItem Card23Button;
		public MenuItem Card24Button;
		public MenuItem Card25Button;
		public MenuItem Card26Button;
		public MenuItem Card27Button;
		public MenuItem Card28Button;
		public MenuItem Card29Button;
		public MenuItem Card30Button;
		public MenuItem Card31Button;
		public MenuItem Card32Button;
		/// <summary>
		/// Card21EditButton to Card32EditButton are desktop-only BdZ controls showing "+", one for
		/// each of cards 21 to 32, placed on a row at y 380 just below the card row.
		/// </summary>
		public MenuItem Card21EditButton;
		public MenuItem Card22EditButton;
		public MenuItem Card23EditButton;
		public MenuItem Card24EditButton;
		public MenuItem Card25EditButton;
		public MenuItem Card26EditButton;
		public MenuItem Card27EditButton;
		public MenuItem Card28EditButton;
		public MenuItem Card29EditButton;
		public MenuItem Card30EditButton;
		public MenuItem Card31EditButton;
		public MenuItem Card32EditButton;
		/// <summary>
		/// A second "Black" Bdz panel behind the Card buttons, created by the phone and tablet
		/// layouts only; on desktop the card row has no panel of its own.
		/// </summary>
		public MenuItem CardsBackground2;
		/// <summary>
		/// Created only by the phone and tablet layouts with the text "Use Photo", key
		/// "Decks_CardCustom" and scale 0.75 by 0.9 in each of them. Three of those four layouts
		/// also call D(true) on it; tablet landscape does not.
		/// </summary>
		public MenuItem CardCustomButton;
		/// <summary>
		/// DeckCard1 to DeckCard20 are Bdz boxes with empty text placed as a grid inside
		/// CardsBackground by the phone and tablet layouts: four rows of five in phone portrait,
		/// tablet portrait and tablet landscape, and rows of seven, seven and six in phone
		/// landscape.
		/// </summary>
		public MenuItem DeckCard1;
		public MenuItem DeckCard2;
		public MenuItem DeckCard3;
		public MenuItem DeckCard4;
		public MenuItem DeckCard5;
		public MenuItem DeckCard6;
		public MenuItem DeckCard7;
		public MenuItem DeckCard8;
		public MenuItem DeckCard9;
		public MenuItem DeckCard10;
		public MenuItem DeckCard11;
		public MenuItem DeckCard12;
		public MenuItem DeckCard13;
		public MenuItem DeckCard14;
		public MenuItem DeckCard15;
		public MenuItem DeckCard16;
		public MenuItem DeckCard17;
		public MenuItem DeckCard18;
		public MenuItem DeckCard19;
		/// <summary>
		/// DeckCard20 is the last field; ClearControlReferences resets every control field declared
		/// above, while each Add*Controls method resets only its own layout's subset.
		/// </summary>
		public MenuItem DeckCard20;
		#endregion


		#region Base Class Override Methods

		/// <summary>
		/// Constructor: Creates the card decks screen
		/// </summary>
		/// <param name="base_parent">Window input</param>
		/// <param name="content_parent">Host context</param>
		public DeckBuilderScreen(WindowInput base_parent, Context content_parent) : base (base_parent, content_parent)
		{
			//Set properties - Context and reset variables
			Metrics = null;

			//Call standard reset
			ClearControlReferences();

			//Set content parent (override for screen change)
			if (content_parent != null)
			{
				//New base
				BindHost (content_parent);
			}

			//Copy out game context
			if (Yd != null)
			{
				// Reached only when Yd is non-null. When BindHost has just run, Yd already comes
				// from content_parent and this reads Yd.WW again; when content_parent was null,
				// Metrics comes from any Yd the instance already holds, and otherwise stays null.
				Metrics = Yd.WW;
			}
		}

		/// <summary>
		/// Second Constructor: Creates the card decks screen
		/// </summary>
		/// <param name="content_parent">Host context</param>
		public DeckBuilderScreen(Context content_parent) : base (content_parent)
		{
			//Set properties - Context and reset variables
			Metrics = null;

			//Call standard reset
			ClearControlReferences();

			//Set content parent (override for screen change)
			if (content_parent != null)
			{
				//New base
				BindHost (content_parent);
			}

			//Copy out game context
			if (Yd != null)
			{
				// Follows the same steps as the first constructor; the two differ only in the base
				// constructor they call, this one passing no WindowInput. Because
				// ClearControlReferences runs first, every control field is null before any host
				// is bound.
				Metrics = Yd.WW;
			}
		}

		/// <summary>
		/// Sets base members for this screen
		/// </summary>
		/// <param name="d">Host context</param>
		public void BindHost (Context d)
		{
			//Validation
			Log.B (d != null && d.C() != null, "");

			//Set base members
			base.A (d);

			//Get host context
			Yd = d.C();
			// Yd is read fresh from d.C() and Metrics is taken from it with no null check of its
			// own, so if d.C() returned null the read of Yd.WW would throw a
			// NullReferenceException. A caller therefore needs a context whose C() is non-null,
			// the same condition passed to Log.B above.
			Metrics = Yd.WW;
		}

		/// <summary>
		/// Sets base members for this screen and attaches it to the host
		/// </summary>
		/// <param name="d">Host context</param>
		/// <param name="e">Cache key</param>
		/// <returns>True if success</returns>
		public bool AttachToHost (Context d, CacheKey e)
		{
			//Validation
			Log.B (d != null, "");
			
			//Set base members
			BindHost (d);

			//Synchronize with host
			return d.A (e, this);
		}
		#endregion


		#region Helper Methods

		/// <summary>
		/// Empty: no field is reset here, including the control references; ClearControlReferences
		/// is the method that drops them, and the constructors call it directly.
		/// </summary>
		public override void ResetState()
		{
		}

		/// <summary>
		/// Empty: any object passed as a notification is ignored.
		/// </summary>
		public override void OnNotify (object d)
		{
		}

		/// <summary>
		/// Empty: messages delivered to this screen change nothing.
		/// </summary>
		public override void HandleEvent (Message d)
		{
		}

		/// <summary>
		/// Reports every item change as not handled, whatever MenuItem and change record arrive;
		/// nothing on the screen is updated in response.
		/// </summary>
		public override bool A (MenuItem d, MenuItem.ChangeRecord e)
		{
			//Failure (by design)
			return false;
		}

		/// <summary>
		/// Uses the window manager's default desktop by passing d.L() straight to BuildDecksPanel.
		/// If d.L() returns null, BuildDecksPanel calls d.L() again, logs the missing desktop and
		/// returns null, which becomes false here. The collection itself is not returned, but it
		/// stays reachable through DecksPanel.
		/// </summary>
		public override bool TryBuildDecks (WindowInput d)
		{
			//Validation
			if (d == null)
			{
				//Fail
				Log.e ("No mwinp");
				// Returns before BuildDecksPanel runs, so DecksPanel and MainWindow keep whatever
				// they held before this call.
				return false;
			}

			//Build the windows on the default desktop
			if (BuildDecksPanel (d, d.L()) == null)
			{
				//Fail
				return false;
			}

			//Success
			return true;
		}

		/// <summary>
		/// Adds all game windows and other references for a new screen or layout change - Layout is determined from the window manager object
		/// </summary>
		/// <param name="d">Window Manager</param>
		/// <param name="e">Window desktop (the default one is used if not supplied)</param>
		/// <returns>Main collection if success or null if failure</returns>
		public Collection BuildDecksPanel (WindowInput d, Desktop e)
		{
			//Variables
			DecksPanel = null;

			//Validation
			if (d == null)
			{
				// DecksPanel was set to null at entry, so failing here also drops any collection
				// from an earlier build.
				Log.e ("No mwinp");
				// A null result is the only failure signal; TryBuildDecks turns it into false.
				return null;
			}

			//Window manager argument overrides internal members
			Desktop f;
			// A non-null e is used as given, with no check that it belongs to d. Only when e is
			// null is the default from d.L() fetched, and only then is a null desktop treated as
			// failure.
			if (e != null)
			{
				//Overriding window collection given
				f = e;
			}
			else
			{
				//Use the default desktop
				f = d.L();

				//Validate
				if (f == null)
				{
					//Failure
					Log.e ("Could not get default desktop");
					// Returned before f.A("Decks") is called, so no collection or window exists
					// and DecksPanel remains null.
					return null;
				}
			}

			//Create the collection
			Collection g = f.A ("Decks");

			//Check for success
			if (g != null)
			{
				//Has one case been successful yet
				bool h = false;

				//Update with new layout
				g.A (d.B());

				//Check layout
				if (d.B() == GameContext.Layout.Desktop)
				{
					//Create
					CreateMainWindow (g);

					//Mark as success
					h = true;
				}

				//Check layout
				if (d.B() == GameContext.Layout.PhonePortrait)
				{
					//Create
					CreatePhonePortraitWindow (g);

					//Mark as success
					h = true;
				}

				//Check layout
				if (d.B() == GameContext.Layout.PhoneLandscape)
				{
					//Create
					CreatePhoneLandscapeWindow (g);

					//Mark as success
					h = true;
				}

				//Check layout
				if (d.B() == GameContext.Layout.TabletPortrait)
				{
					//Create
					CreateTabletPortraitWindow (g);

					//Mark as success
					h = true;
				}

				//Check layout
				if (d.B() == GameContext.Layout.TabletLandscape)
				{
					//Create
					CreateTabletLandscapeWindow (g);

					//Mark as success
					h = true;
				}

				//If layout is not covered, assume screen's layout is same as desktop
				if (h == false)
				{
					// Reached only when d.B() matched none of the five layouts. The collection was
					// already given that unmatched value through g.A(d.B()), and CreateMainWindow
					// then passes Layout.Desktop to the same collection's A, so the collection
					// receives two different layout values in that order.
					CreateMainWindow (g);
					// The five checks are separate if statements and d.B() is called anew for
					// each, so a single window is built only as long as d.B() keeps returning the
					// same value during this method. The flag h records whether any check matched,
					// so the fallback runs only when none did.
					h = true;
				}
			}//End if (g != null), success case
			else
			{
				//Failure
				Log.e ("Could not create collection 'Decks'");
				// Returned when f.A("Decks") gives null; DecksPanel stays null. On the success
				// path the Create*Window result is not checked, so the collection is stored and
				// returned even if MainWindow ended up null.
				return null;
			}

			//Update collection
			DecksPanel = g;

			//Success - Return main collection
			return g;
		}//End of addition of game windows

		/// <summary>
		/// Adds all controls for a new screen or layout change - Layout is determined at the time of call
		/// </summary>
		/// <param name="d">Layout</param>
		/// <param name="e">Window to add the controls to</param>
		/// <returns>True if success or false if failure</returns>
		public bool ApplyLayout (GameContext.Layout d, Window e)
		{
			//Validation
			if (e == null)
			{
				// A null window is the only failure: a null category is passed to Log.b and false
				// is returned before any layout method runs.
				Log.b ((Log.LogCategory)null);
				// Because no Add*Controls method is reached, their field clearing does not happen
				// either, so every control field keeps its previous value.
				return false;
			}

			//Has one case been successful yet
			bool f = false;

			//Check layout
			if (d == GameContext.Layout.Desktop)
			{
				//Create
				AddDesktopControls (e);

				//Mark as success
				f = true;
			}

			//Check layout
			if (d == GameContext.Layout.PhonePortrait)
			{
				//Create
				AddPhonePortraitControls (e);

				//Mark as success
				f = true;
			}

			//Check layout
			if (d == GameContext.Layout.PhoneLandscape)
			{
				//Create
				AddPhoneLandscapeControls (e);

				//Mark as success
				f = true;
			}

			//Check layout
			if (d == GameContext.Layout.TabletPortrait)
			{
				//Create
				AddTabletPortraitControls (e);

				//Mark as success
				f = true;
			}

			//Check layout
			if (d == GameContext.Layout.TabletLandscape)
			{
				//Create
				AddTabletLandscapeControls (e);

				//Mark as success
				f = true;
			}

			//If layout is not covered, assume screen's layout is same as desktop
			if (f == false)
			{
				// Any layout not listed falls back to the desktop controls, matching
				// BuildDecksPanel's fallback for windows. Unlike the Create*Window methods,
				// ApplyLayout does not pass the layout to a collection, apply window-wide settings
				// or set a state handler; it only adds controls to the window given.
				AddDesktopControls (e);
				// The Add*Controls results are ignored, so once e is non-null this method returns
				// true even if some controls could not be created; each Add method logs that case
				// itself.
				f = true;
			}

			//Success - Return success
			return f;
		}//End of addition of game windows


		/// <summary>
		/// Add windows to screen required for desktop layout
		/// </summary>
		/// <param name="d">Decks window collection</param>
		/// <returns>New window or null</returns>
		public Window CreateMainWindow (Collection d)
		{
			//Variables
			MainWindow = null;

			//Configure window
			Window.WindowOptions e = new Window.WindowOptions(){Kind = Window.WindowKind.Standard, AutoX = 0, AutoY = 30, Width = 640, Height = 450, DragMode = Window.DragMode.None, ShowHideButton = true, ShowExtraButton = false, ShowTitleBar = true, FrameTextureKey = "MWIN_TEXBUT_DEFAULT", HideTextureKey = "MWIN_TEXBUT_DEFAULT", ExtraTextureKey = null, TextureKey = "MWIN_TEXBUT_NONE", FontKey = "Main", 
					TitleSource = "Card Decks", HideButtonText = "Back", ExtraButtonText = null, TitleKey = "Options_DecksTitle", HideButtonKey = "Common_ButtonGoBack", ExtraButtonKey = null};

			//UPDATE
			d.A (GameContext.Layout.Desktop);

			//Create a new window with highest priority since this is the base window
			MainWindow = d.A ("MainWin", ref e);

			//Validate
			if (MainWindow == null)
			{
				//Failed
				Log.e ("Could not add window");
				// No controls are added and no handler is set when the window cannot be created;
				// MainWindow was cleared at entry, so it stays null for anything reading the field
				// afterwards.
				return null;
			}		
			// Window-wide settings go on before any control is added: tint 1, 1, 1, 0.7, button
			// scale 1 by 1, anchor aZD and scroll range 0 to 0. All five Create*Window methods
			// apply these four calls with the same values, and most controls repeat the same
			// four-value tint on themselves.
			MainWindow.SetTint (1.0f, 1.0f, 1.0f, 0.7f); MainWindow.SetButtonScaleXY (1.0f, 1.0f); MainWindow.SetAnchor (Alignment.aZD); MainWindow.SetScrollRange (0, 0);


			//Create buttons inside

			//Validate
			if (AddDesktopControls (MainWindow) == false)
			{
				//Failed
				Log.e ("Could not add buttons to window");
			}

			//Register this screen as the window's handler
			MainWindow.SetStateHandler (this);

			//Success
			return MainWindow;
		}//End of function "Add"


		/// <summary>
		/// Adds controls for the window of the desktop layout
		/// </summary>
		/// <param name="d">Window to add to</param>
		/// <returns>True if success or false if failed</returns>
		public bool AddDesktopControls (Window d)
		{
			//Clear references
			BackgroundPanel = null; SetButton = null; DeckButton = null; LoadButton = null; NewButton = null; EditButton = null; DeleteButton = null;
			// Only fields that the desktop layout fills are cleared, so any control that fails to
			// be created ends up null instead of pointing at a control from an earlier build.
			// CardsBackground2, CardCustomButton and DeckCard1 to DeckCard20 are left as they are;
			// after a phone or tablet build they keep their old values unless
			// ClearControlReferences runs.
			CardsBackground = null; PrintButton = null; UploadButton = null; UnlockButton = null; FourColsLockLabel = null; FourColsLockToggle = null; FourColsLockInfoButton = null;
			// The TexQual fields, BackBackground, MoreButton and CardSelectButton appear in this
			// clearing list and in ClearControlReferences only, because no other layout creates
			// them.
			TexQualLabel = null; TexQualToggle = null; TexQualNoteLabel = null; TexQualInfoButton = null; BackBackground = null; MoreButton = null; CardSelectButton = null;
			// On desktop the card buttons use the "Main" texture, tint alpha 0.7 and scale 1.1 by
			// 1.2, each 15 by 17; the other layouts use MWIN_TEXBUT_DEFAULT for the same fields
			// and larger boxes.
			Card1Button = null; Card2Button = null; Card3Button = null; Card4Button = null; Card5Button = null; Card6Button = null; Card7Button = null;
			Card8Button = null; Card9Button = null; Card10Button = null; Card11Button = null; Card12Button = null; Card13Button = null; Card14Button = null;
			// Card x positions on desktop step about 18.62 from 23.87: Card2Button is at 42.5,
			// Card16Button at 303.19 and Card32Button at about 23.87 + 31 × 18.62 = 601.13, whose
			// 15-wide box ends near 616, inside the 640-wide window.
			Card15Button = null; Card16Button = null; Card17Button = null; Card18Button = null; Card19Button = null; Card20Button = null; Card21Button = null;
			Card22Button = null; Card23Button = null; Card24Button = null; Card25Button = null; Card26Button = null; Card27Button = null; Card28Button = null;
			// Edit buttons exist only for cards 21 to 32, so exactly twelve edit fields are
			// cleared here and none for cards 1 to 20.
			Card29Button = null; Card30Button = null; Card31Button = null; Card32Button = null; Card21EditButton = null; Card22EditButton = null; Card23EditButton = null;
			// Edit buttons step about 29.78 in x from 208.78 to 536.33 at y 380, each 14 by 16,
			// drawn with tint alpha 0.75 and scale 1.3 by 1.42 instead of the 0.7 and 1.1 by 1.2
			// of the cards. Their spacing differs from the 18.62 card spacing, so Card21EditButton
			// at 208.78 is not under Card21Button at 396.29.
			Card24EditButton = null; Card25EditButton = null; Card26EditButton = null; Card27EditButton = null; Card28EditButton = null; Card29EditButton = null; Card30EditButton = null;
			// After this statement all 65 desktop control fields are null, before the window is
			// checked.
			Card31EditButton = null; Card32EditButton = null;

			//Validate
			if (d == null)
			{
				//Failed
				Log.e ("No window");
				// The fields were cleared before this check, so a call with a null window still
				// leaves every desktop control field null and returns false without adding
				// anything.
				return false;
			}


			//state
			bool e = true;

			//Add controls
			//Color - Background
			BackgroundPanel = d.GetFirstGroup().A ("Bg", MenuItem.MenuItemKind.Bdz, "Back1", "", 88, 10, 465, 312); if (BackgroundPanel != null) { BackgroundPanel.a ("Main"); BackgroundPanel.B (1.0f, 1.0f, 1.0f, 0.7f); BackgroundPanel.B (1.1f, 1.2f); BackgroundPanel.A (Alignment.aZD); } else {e = false;}
			//Set card deck
			SetButton = d.GetFirstGroup().A ("Set", MenuItem.MenuItemKind.BED, "MWIN_TEXBUT_DEFAULT", "", 99, 20, 443, 27); if (SetButton != null) { SetButton.a ("Main"); SetButton.B (1.0f, 1.0f, 1.0f, 0.7f); SetButton.B (1.1f, 1.2f); SetButton.A (Alignment.aZD); } else {e = false;}
			//Deck
			DeckButton = d.GetFirstGroup().A ("Deck", MenuItem.MenuItemKind.BEd, "MWIN_TEXBUT_DEFAULT", "Unset", 99, 55, 181, 162); if (DeckButton != null) { DeckButton.a ("Main"); DeckButton.B (1.0f, 1.0f, 1.0f, 0.7f); DeckButton.B (1.1f, 1.2f); DeckButton.A (Alignment.aZD); } else {e = false;}
			//Load new
			LoadButton = d.GetFirstGroup().A ("Load", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "Load Deck", 100, 225, 80, 22); if (LoadButton != null) { LoadButton.a ("Main"); LoadButton.B (1.0f, 1.0f, 1.0f, 0.7f); LoadButton.B (1.0f, 1.0f); LoadButton.A (Alignment.aZD); LoadButton.C ("Decks_Load"); } else {e = false;}
			//Create new
			NewButton = d.GetFirstGroup().A ("New", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "Create New Deck", 287, 55, 129, 22); if (NewButton != null) { NewButton.a ("Main"); NewButton.B (1.0f, 1.0f, 1.0f, 0.7f); NewButton.B (1.1f, 1.2f); NewButton.A (Alignment.aZD); NewButton.C ("Decks_New"); } else {e = false;}
			//Edit
			EditButton = d.GetFirstGroup().A ("Edit", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "Edit", 435, 55, 60, 22); if (EditButton != null) { EditButton.a ("Main"); EditButton.B (1.0f, 1.0f, 1.0f, 0.7f); EditButton.B (1.1f, 1.2f); EditButton.A (Alignment.aZD); EditButton.C ("Decks_Edit"); } else {e = false;}
			//Delete
			DeleteButton = d.GetFirstGroup().A ("Delete", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "Delete", 504, 55, 37, 22); if (DeleteButton != null) { DeleteButton.a ("Main"); DeleteButton.B (1.0f, 1.0f, 1.0f, 0.7f); DeleteButton.B (0.9f, 0.9f); DeleteButton.A (Alignment.aZD); DeleteButton.C ("Decks_Delete"); } else {e = false;}
			//Color - Cards
			CardsBackground = d.GetFirstGroup().A ("CardsBg", MenuItem.MenuItemKind.Bdz, "Black", "", 285, 80, 257, 136); if (CardsBackground != null) { CardsBackground.a ("Main"); CardsBackground.B (1.0f, 1.0f, 1.0f, 0.7f); CardsBackground.B (1.1f, 1.2f); CardsBackground.A (Alignment.aZD); } else {e = false;}
			//Print pdf
			PrintButton = d.GetFirstGroup().A ("Print", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "Print", 292.66f, 160, 63, 22); if (PrintButton != null) { PrintButton.a ("Main"); PrintButton.B (1.0f, 1.0f, 1.0f, 0.7f); PrintButton.B (1.1f, 1.2f); PrintButton.A (Alignment.aZD); PrintButton.C ("Decks_Print"); } else {e = false;}
			//Upload
			UploadButton = d.GetFirstGroup().A ("Upload", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "Upload", 292.66f, 185, 63, 22); if (UploadButton != null) { UploadButton.a ("Main"); UploadButton.B (1.0f, 1.0f, 1.0f, 0.7f); UploadButton.B (1.1f, 1.2f); UploadButton.A (Alignment.aZD); UploadButton.C ("Decks_Upload"); } else {e = false;}
			//Unlock
			UnlockButton = d.GetFirstGroup().A ("Unlock", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "Unlock", 225, 225, 55, 22); if (UnlockButton != null) { UnlockButton.a ("Main"); UnlockButton.B (1.0f, 1.0f, 1.0f, 0.7f); UnlockButton.B (1.0f, 1.0f); UnlockButton.A (Alignment.aZD);  UnlockButton.C ("Decks_Unlock"); } else {e = false;}
			//Four colors lock text
			FourColsLockLabel = d.GetFirstGroup().A ("FourColsLockText", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_NONE", "Use 4 Colours when applicable", 285, 230, 165, 21); if (FourColsLockLabel != null) { FourColsLockLabel.a ("Main"); FourColsLockLabel.B (1.0f, 1.0f, 1.0f, 0.7f); FourColsLockLabel.B (1.0f, 1.0f); FourColsLockLabel.A (Alignment.aZd); FourColsLockLabel.C ("Decks_FourColsLockText"); } else {e = false;}
			//Four colors lock
			FourColsLockToggle = d.GetFirstGroup().A ("FourColsLock", MenuItem.MenuItemKind.BED, "MWIN_TEXBUT_DEFAULT", "Unset", 450, 230, 70, 21); if (FourColsLockToggle != null) {FourColsLockToggle.a ("Main"); FourColsLockToggle.B (1.0f, 1.0f, 1.0f, 0.7f); FourColsLockToggle.B (1.0f, 1.0f); FourColsLockToggle.A (Alignment.aZD);} else {e = false;}
			//Four colors lock info
			FourColsLockInfoButton = d.GetFirstGroup().A ("FourColsLockInfo", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "?", 527.06f, 230, 20, 21); if (FourColsLockInfoButton != null) { FourColsLockInfoButton.a ("Main"); FourColsLockInfoButton.B (1.0f, 1.0f, 1.0f, 0.7f); FourColsLockInfoButton.B (1.0f, 1.0f); FourColsLockInfoButton.A (Alignment.aZD); } else {e = false;}
			//Text 1 texture quality
			TexQualLabel = d.GetFirstGroup().A ("TexQualText", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_NONE", "Deck Texture Quality", 90, 265, 175, 21); if (TexQualLabel != null) { TexQualLabel.a ("Main"); TexQualLabel.B (1.0f, 1.0f, 1.0f, 0.7f); TexQualLabel.B (1.1f, 1.2f); TexQualLabel.A (Alignment.aZd); TexQualLabel.C ("Decks_TexQualText"); } else {e = false;}
			//Texture quality
			TexQualToggle = d.GetFirstGroup().A ("TexQual", MenuItem.MenuItemKind.BED, "MWIN_TEXBUT_DEFAULT", "", 265, 265, 255, 21); if (TexQualToggle != null) { TexQualToggle.a ("Main"); TexQualToggle.B (1.0f, 1.0f, 1.0f, 0.7f); TexQualToggle.B (1.1f, 1.2f); TexQualToggle.A (Alignment.aZD);} else {e = false;}
			//Text 2 texture quality note
			TexQualNoteLabel = d.GetFirstGroup().A ("TexQualNote", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_NONE", "(note: good graphics cards are needed to use the higher texture qualities)", 95, 295, 450, 23); if (TexQualNoteLabel != null) { TexQualNoteLabel.a ("Main"); TexQualNoteLabel.B (1.0f, 1.0f, 1.0f, 0.7f); TexQualNoteLabel.B (0.9f, 0.9f); TexQualNoteLabel.A (Alignment.aZD); TexQualNoteLabel.C ("Decks_TexQualNote"); } else {e = false;}
			//Texture quality info
			TexQualInfoButton = d.GetFirstGroup().A ("TexQualInfo", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "?", 527.35f, 265, 20, 21); if (TexQualInfoButton != null) { TexQualInfoButton.a ("Main"); TexQualInfoButton.B (1.0f, 1.0f, 1.0f, 0.7f); TexQualInfoButton.B (1.1f, 1.2f); TexQualInfoButton.A (Alignment.aZD); } else {e = false;}
			//Card Back colour
			BackBackground = d.GetFirstGroup().A ("BackBg", MenuItem.MenuItemKind.Bdz, "Back1", "", 15.2f, 315, 39.78f, 45.4f); if (BackBackground != null) { BackBackground.a ("Main"); BackBackground.B (1.0f, 1.0f, 1.0f, 0.7f); BackBackground.B (1.1f, 1.2f); BackBackground.A (Alignment.aZD); } else {e = false;}
			//More... button
			MoreButton = d.GetFirstGroup().A ("More", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "More...", 95, 335, 75, 20); if (MoreButton != null) { MoreButton.D (true); MoreButton.a ("Main"); MoreButton.B (1.0f, 1.0f, 1.0f, 0.7f); MoreButton.B (1.0f, 1.0f); MoreButton.A (Alignment.aZD); MoreButton.C ("Decks_More"); } else {e = false;}
			//Card preview
			CardSelectButton = d.GetFirstGroup().A ("CardSel", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 62.92f, 335, 20.5f, 20); if (CardSelectButton != null) { CardSelectButton.D (true); CardSelectButton.a ("Main"); CardSelectButton.B (1.0f, 1.0f, 1.0f, 0.7f); CardSelectButton.B (1.1f, 1.2f); CardSelectButton.A (Alignment.aZD); } else {e = false;}
			//Card 1
			Card1Button = d.GetFirstGroup().A ("Card1", MenuItem.MenuItemKind.BdZ, "Main", "", 23.87f, 365, 15, 17); if (Card1Button != null) { Card1Button.a ("Main"); Card1Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card1Button.B (1.1f, 1.2f); Card1Button.A (Alignment.aZD); } else {e = false;}
			//Card 2
			Card2Button = d.GetFirstGroup().A ("Card2", MenuItem.MenuItemKind.BdZ, "Main", "", 42.5f, 365, 15, 17); if (Card2Button != null) { Card2Button.a ("Main"); Card2Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card2Button.B (1.1f, 1.2f); Card2Button.A (Alignment.aZD); } else {e = false;}
			//Card 3
			Card3Button = d.GetFirstGroup().A ("Card3", MenuItem.MenuItemKind.BdZ, "Main", "", 61.12f, 365, 15, 17); if (Card3Button != null) { Card3Button.a ("Main"); Card3Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card3Button.B (1.1f, 1.2f); Card3Button.A (Alignment.aZD); } else {e = false;}
			//Card 4
			Card4Button = d.GetFirstGroup().A ("Card4", MenuItem.MenuItemKind.BdZ, "Main", "", 79.74f, 365, 15, 17); if (Card4Button != null) { Card4Button.a ("Main"); Card4Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card4Button.B (1.1f, 1.2f); Card4Button.A (Alignment.aZD); } else {e = false;}
			//Card 5
			Card5Button = d.GetFirstGroup().A ("Card5", MenuItem.MenuItemKind.BdZ, "Main", "", 98.36f, 365, 15, 17); if (Card5Button != null) { Card5Button.a ("Main"); Card5Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card5Button.B (1.1f, 1.2f); Card5Button.A (Alignment.aZD); } else {e = false;}
			//Card 6
			Card6Button = d.GetFirstGroup().A ("Card6", MenuItem.MenuItemKind.BdZ, "Main", "", 116.98f, 365, 15, 17); if (Card6Button != null) { Card6Button.a ("Main"); Card6Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card6Button.B (1.1f, 1.2f); Card6Button.A (Alignment.aZD); } else {e = false;}
			//Card 7
			Card7Button = d.GetFirstGroup().A ("Card7", MenuItem.MenuItemKind.BdZ, "Main", "", 135.6f, 365, 15, 17); if (Card7Button != null) { Card7Button.a ("Main"); Card7Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card7Button.B (1.1f, 1.2f); Card7Button.A (Alignment.aZD); } else {e = false;}
			//Card 8
			Card8Button = d.GetFirstGroup().A ("Card8", MenuItem.MenuItemKind.BdZ, "Main", "", 154.22f, 365, 15, 17); if (Card8Button != null) { Card8Button.a ("Main"); Card8Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card8Button.B (1.1f, 1.2f); Card8Button.A (Alignment.aZD); } else {e = false;}
			//Card 9
			Card9Button = d.GetFirstGroup().A ("Card9", MenuItem.MenuItemKind.BdZ, "Main", "", 172.84f, 365, 15, 17); if (Card9Button != null) { Card9Button.a ("Main"); Card9Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card9Button.B (1.1f, 1.2f); Card9Button.A (Alignment.aZD); } else {e = false;}
			//Card 10
			Card10Button = d.GetFirstGroup().A ("Card10", MenuItem.MenuItemKind.BdZ, "Main", "", 191.46f, 365, 15, 17); if (Card10Button != null) { Card10Button.a ("Main"); Card10Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card10Button.B (1.1f, 1.2f); Card10Button.A (Alignment.aZD); } else {e = false;}
			//Card 11
			Card11Button = d.GetFirstGroup().A ("Card11", MenuItem.MenuItemKind.BdZ, "Main", "", 210.08f, 365, 15, 17); if (Card11Button != null) { Card11Button.a ("Main"); Card11Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card11Button.B (1.1f, 1.2f); Card11Button.A (Alignment.aZD); } else {e = false;}
			//Card 12
			Card12Button = d.GetFirstGroup().A ("Card12", MenuItem.MenuItemKind.BdZ, "Main", "", 228.71f, 365, 15, 17); if (Card12Button != null) { Card12Button.a ("Main"); Card12Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card12Button.B (1.1f, 1.2f); Card12Button.A (Alignment.aZD); } else {e = false;}
			//Card 13
			Card13Button = d.GetFirstGroup().A ("Card13", MenuItem.MenuItemKind.BdZ, "Main", "", 247.33f, 365, 15, 17); if (Card13Button != null) { Card13Button.a ("Main"); Card13Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card13Button.B (1.1f, 1.2f); Card13Button.A (Alignment.aZD); } else {e = false;}
			//Card 14
			Card14Button = d.GetFirstGroup().A ("Card14", MenuItem.MenuItemKind.BdZ, "Main", "", 265.95f, 365, 15, 17); if (Card14Button != null) { Card14Button.a ("Main"); Card14Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card14Button.B (1.1f, 1.2f); Card14Button.A (Alignment.aZD); } else {e = false;}
			//Card 15
			Card15Button = d.GetFirstGroup().A ("Card15", MenuItem.MenuItemKind.BdZ, "Main", "", 284.57f, 365, 15, 17); if (Card15Button != null) { Card15Button.a ("Main"); Card15Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card15Button.B (1.1f, 1.2f); Card15Button.A (Alignment.aZD); } else {e = false;}
			//Card 16
			Card16Button = d.GetFirstGroup().A ("Card16", MenuItem.MenuItemKind.BdZ, "Main", "", 303.19f, 365, 15, 17); if (Card16Button != null) { Card16Button.a ("Main"); Card16Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card16Button.B (1.1f, 1.2f); Card16Button.A (Alignment.aZD); } else {e = false;}
			//Card 17
			Card17Button = d.GetFirstGroup().A ("Card17", MenuItem.MenuItemKind.BdZ, "Main", "", 321.81f, 365, 15, 17); if (Card17Button != null) { Card17Button.a ("Main"); Card17Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card17Button.B (1.1f, 1.2f); Card17Button.A (Alignment.aZD); } else {e = false;}
			//Card 18
			Card18Button = d.GetFirstGroup().A ("Card18", MenuItem.MenuItemKind.BdZ, "Main", "", 340.43f, 365, 15, 17); if (Card18Button != null) { Card18Button.a ("Main"); Card18Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card18Button.B (1.1f, 1.2f); Card18Button.A (Alignment.aZD); } else {e = false;}
			//Card 19
			Card19Button = d.GetFirstGroup().A ("Card19", MenuItem.MenuItemKind.BdZ, "Main", "", 359.05f, 365, 15, 17); if (Card19Button != null) { Card19Button.a ("Main"); Card19Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card19Button.B (1.1f, 1.2f); Card19Button.A (Alignment.aZD); } else {e = false;}
			//Card 20
			Card20Button = d.GetFirstGroup().A ("Card20", MenuItem.MenuItemKind.BdZ, "Main", "", 377.67f, 365, 15, 17); if (Card20Button != null) { Card20Button.a ("Main"); Card20Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card20Button.B (1.1f, 1.2f); Card20Button.A (Alignment.aZD); } else {e = false;}
			//Card 21
			Card21Button = d.GetFirstGroup().A ("Card21", MenuItem.MenuItemKind.BdZ, "Main", "", 396.29f, 365, 15, 17); if (Card21Button != null) { Card21Button.a ("Main"); Card21Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card21Button.B (1.1f, 1.2f); Card21Button.A (Alignment.aZD); } else {e = false;}
			//Card 22
			Card22Button = d.GetFirstGroup().A ("Card22", MenuItem.MenuItemKind.BdZ, "Main", "", 414.92f, 365, 15, 17); if (Card22Button != null) { Card22Button.a ("Main"); Card22Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card22Button.B (1.1f, 1.2f); Card22Button.A (Alignment.aZD); } else {e = false;}
			//Card 23
			Card23Button = d.GetFirstGroup().A ("Card23", MenuItem.MenuItemKind.BdZ, "Main", "", 433.54f, 365, 15, 17); if (Card23Button != null) { Card23Button.a ("Main"); Card23Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card23Button.B (1.1f, 1.2f); Card23Button.A (Alignment.aZD); } else {e = false;}
			//Card 24
			Card24Button = d.GetFirstGroup().A ("Card24", MenuItem.MenuItemKind.BdZ, "Main", "", 452.16f, 365, 15, 17); if (Card24Button != null) { Card24Button.a ("Main"); Card24Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card24Button.B (1.1f, 1.2f); Card24Button.A (Alignment.aZD); } else {e = false;}
			//Card 25
			Card25Button = d.GetFirstGroup().A ("Card25", MenuItem.MenuItemKind.BdZ, "Main", "", 470.78f, 365, 15, 17); if (Card25Button != null) { Card25Button.a ("Main"); Card25Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card25Button.B (1.1f, 1.2f); Card25Button.A (Alignment.aZD); } else {e = false;}
			//Card 26
			Card26Button = d.GetFirstGroup().A ("Card26", MenuItem.MenuItemKind.BdZ, "Main", "", 489.4f, 365, 15, 17); if (Card26Button != null) { Card26Button.a ("Main"); Card26Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card26Button.B (1.1f, 1.2f); Card26Button.A (Alignment.aZD); } else {e = false;}
			//Card 27
			Card27Button = d.GetFirstGroup().A ("Card27", MenuItem.MenuItemKind.BdZ, "Main", "", 508.02f, 365, 15, 17); if (Card27Button != null) { Card27Button.a ("Main"); Card27Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card27Button.B (1.1f, 1.2f); Card27Button.A (Alignment.aZD); } else {e = false;}
			//Card 28
			Card28Button = d.GetFirstGroup().A ("Card28", MenuItem.MenuItemKind.BdZ, "Main", "", 526.64f, 365, 15, 17); if (Card28Button != null) { Card28Button.a ("Main"); Card28Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card28Button.B (1.1f, 1.2f); Card28Button.A (Alignment.aZD); } else {e = false;}
			//Card 29
			Card29Button = d.GetFirstGroup().A ("Card29", MenuItem.MenuItemKind.BdZ, "Main", "", 545.26f, 365, 15, 17); if (Card29Button != null) { Card29Button.a ("Main"); Card29Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card29Button.B (1.1f, 1.2f); Card29Button.A (Alignment.aZD); } else {e = false;}
			//Card 30
			Card30Button = d.GetFirstGroup().A ("Card30", MenuItem.MenuItemKind.BdZ, "Main", "", 563.88f, 365, 15, 17); if (Card30Button != null) { Card30Button.a ("Main"); Card30Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card30Button.B (1.1f, 1.2f); Card30Button.A (Alignment.aZD); } else {e = false;}
			//Card 31
			Card31Button = d.GetFirstGroup().A ("Card31", MenuItem.MenuItemKind.BdZ, "Main", "", 582.5f, 365, 15, 17); if (Card31Button != null) { Card31Button.a ("Main"); Card31Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card31Button.B (1.1f, 1.2f); Card31Button.A (Alignment.aZD); } else {e = false;}
			//Card 32
			Card32Button = d.GetFirstGroup().A ("Card32", MenuItem.MenuItemKind.BdZ, "Main", "", 601.13f, 365, 15, 17); if (Card32Button != null) { Card32Button.a ("Main"); Card32Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card32Button.B (1.1f, 1.2f); Card32Button.A (Alignment.aZD); } else {e = false;}

			//Edit card 21
			Card21EditButton = d.GetFirstGroup().A ("Card21Edit", MenuItem.MenuItemKind.BdZ, "Main", "+", 208.78f, 380, 14, 16); if (Card21EditButton != null) { Card21EditButton.a ("Main"); Card21EditButton.B (1.0f, 1.0f, 1.0f, 0.75f); Card21EditButton.B (1.3f, 1.42f); Card21EditButton.A (Alignment.aZD); } else {e = false;}
			//Edit card 22
			Card22EditButton = d.GetFirstGroup().A ("Card22Edit", MenuItem.MenuItemKind.BdZ, "Main", "+", 238.56f, 380, 14, 16); if (Card22EditButton != null) { Card22EditButton.a ("Main"); Card22EditButton.B (1.0f, 1.0f, 1.0f, 0.75f); Card22EditButton.B (1.3f, 1.42f); Card22EditButton.A (Alignment.aZD); } else {e = false;}
			//Edit card 23
			Card23EditButton = d.GetFirstGroup().A ("Card23Edit", MenuItem.MenuItemKind.BdZ, "Main", "+", 268.33f, 380, 14, 16); if (Card23EditButton != null) { Card23EditButton.a ("Main"); Card23EditButton.B (1.0f, 1.0f, 1.0f, 0.75f); Card23EditButton.B (1.3f, 1.42f); Card23EditButton.A (Alignment.aZD); } else {e = false;}
			//Edit card 24
			Card24EditButton = d.GetFirstGroup().A ("Card24Edit", MenuItem.MenuItemKind.BdZ, "Main", "+", 298.11f, 380, 14, 16); if (Card24EditButton != null) { Card24EditButton.a ("Main"); Card24EditButton.B (1.0f, 1.0f, 1.0f, 0.75f); Card24EditButton.B (1.3f, 1.42f); Card24EditButton.A (Alignment.aZD); } else {e = false;}
			//+ 25
			Card25EditButton = d.GetFirstGroup().A ("Card25Edit", MenuItem.MenuItemKind.BdZ, "Main", "+", 327.89f, 380, 14, 16); if (Card25EditButton != null) { Card25EditButton.a ("Main"); Card25EditButton.B (1.0f, 1.0f, 1.0f, 0.75f); Card25EditButton.B (1.3f, 1.42f); Card25EditButton.A (Alignment.aZD); } else {e = false;}
			//+ 26
			Card26EditButton = d.GetFirstGroup().A ("Card26Edit", MenuItem.MenuItemKind.BdZ, "Main", "+", 357.67f, 380, 14, 16); if (Card26EditButton != null) { Card26EditButton.a ("Main"); Card26EditButton.B (1.0f, 1.0f, 1.0f, 0.75f); Card26EditButton.B (1.3f, 1.42f); Card26EditButton.A (Alignment.aZD); } else {e = false;}
			//+ 27
			Card27EditButton = d.GetFirstGroup().A ("Card27Edit", MenuItem.MenuItemKind.BdZ, "Main", "+", 387.44f, 380, 14, 16); if (Card27EditButton != null) { Card27EditButton.a ("Main"); Card27EditButton.B (1.0f, 1.0f, 1.0f, 0.75f); Card27EditButton.B (1.3f, 1.42f); Card27EditButton.A (Alignment.aZD); } else {e = false;}
			//+ 28
			Card28EditButton = d.GetFirstGroup().A ("Card28Edit", MenuItem.MenuItemKind.BdZ, "Main", "+", 417.22f, 380, 14, 16); if (Card28EditButton != null) { Card28EditButton.a ("Main"); Card28EditButton.B (1.0f, 1.0f, 1.0f, 0.75f); Card28EditButton.B (1.3f, 1.42f); Card28EditButton.A (Alignment.aZD); } else {e = false;}
			//+ 29
			Card29EditButton = d.GetFirstGroup().A ("Card29Edit", MenuItem.MenuItemKind.BdZ, "Main", "+", 447, 380, 14, 16); if (Card29EditButton != null) { Card29EditButton.a ("Main"); Card29EditButton.B (1.0f, 1.0f, 1.0f, 0.75f); Card29EditButton.B (1.3f, 1.42f); Card29EditButton.A (Alignment.aZD); } else {e = false;}
			//+ 30
			Card30EditButton = d.GetFirstGroup().A ("Card30Edit", MenuItem.MenuItemKind.BdZ, "Main", "+", 476.77f, 380, 14, 16); if (Card30EditButton != null) { Card30EditButton.a ("Main"); Card30EditButton.B (1.0f, 1.0f, 1.0f, 0.75f); Card30EditButton.B (1.3f, 1.42f); Card30EditButton.A (Alignment.aZD); } else {e = false;}
			//+ 31
			Card31EditButton = d.GetFirstGroup().A ("Card31Edit", MenuItem.MenuItemKind.BdZ, "Main", "+", 506.55f, 380, 14, 16); if (Card31EditButton != null) { Card31EditButton.a ("Main"); Card31EditButton.B (1.0f, 1.0f, 1.0f, 0.75f); Card31EditButton.B (1.3f, 1.42f); Card31EditButton.A (Alignment.aZD); } else {e = false;}
			//+ 32
			Card32EditButton = d.GetFirstGroup().A ("Card32Edit", MenuItem.MenuItemKind.BdZ, "Main", "+", 536.33f, 380, 14, 16); if (Card32EditButton != null) { Card32EditButton.a ("Main"); Card32EditButton.B (1.0f, 1.0f, 1.0f, 0.75f); Card32EditButton.B (1.3f, 1.42f); Card32EditButton.A (Alignment.aZD); } else {e = false;}


			//Validate
			if (e == false)
			{
				//Failure
				Log.e ("Could not add button(s) to window");
				// A failed control sets e to false but creation goes on with the rest, so one
				// missing control still leaves the others on the window. The failure is logged
				// once here after all 65 attempts, and CreateMainWindow only logs a false result.
				return false;
			}


			//Success
			return true;
		}//End of method "Add"


		/// <summary>
		/// Add windows to screen required for phone portrait
		/// </summary>
		/// <param name="d">Decks window collection</param>
		/// <returns>Window or null</returns>
		public Window CreatePhonePortraitWindow (Collection d)
		{
			//Variables
			MainWindow = null;

			//Configure window
			Window.WindowOptions e = new Window.WindowOptions(){Kind = Window.WindowKind.Standard, AutoX = 0, AutoY = 50, Width = 640, Height = 430, DragMode = Window.DragMode.None, ShowHideButton = true, ShowExtraButton = false, ShowTitleBar = true, FrameTextureKey = "MWIN_TEXBUT_DEFAULT", HideTextureKey = "MWIN_TEXBUT_DEFAULT", ExtraTextureKey = null, TextureKey = "MWIN_TEXBUT_DEFAULT", FontKey = "Main", 
					TitleSource = "Card Decks", HideButtonText = "Back", ExtraButtonText = null, TitleKey = "Options_DecksTitle", HideButtonKey = "Common_ButtonGoBack", ExtraButtonKey = null};

			//UPDATE
			d.A (GameContext.Layout.PhonePortrait);

			//Create a new window with highest priority since this is the base window
			MainWindow = d.A ("MainWin", ref e);

			//Validate
			if (MainWindow == null)
			{
				//Failed
				Log.e ("Could not add window");
				// Failure leaves MainWindow null and skips AddPhonePortraitControls entirely, so
				// the phone fields keep their earlier values.
				return null;
			}		
			// Every layout sizes its window so AutoY plus Height equals 480 at width 640: here 50
			// + 430, on desktop 30 + 450, phone landscape 55 + 425, tablet portrait 35 + 445 and
			// tablet landscape 40 + 440. Changing one of these values in one layout alone breaks
			// that shared total.
			MainWindow.SetTint (1.0f, 1.0f, 1.0f, 0.7f); MainWindow.SetButtonScaleXY (1.0f, 1.0f); MainWindow.SetAnchor (Alignment.aZD); MainWindow.SetScrollRange (0, 0);


			//Create buttons inside

			//Validate
			if (AddPhonePortraitControls (MainWindow) == false)
			{
				//Failed
				Log.e ("Could not add buttons to window");
			}

			//Register this screen as the window's handler
			MainWindow.SetStateHandler (this);

			//Success
			return MainWindow;
		}//End of function "Add"


		/// <summary>
		/// Adds controls for the window of the portrait phone layout
		/// </summary>
		/// <param name="d">Window to add to</param>
		/// <returns>True if success or false if failed</returns>
		public bool AddPhonePortraitControls (Window d)
		{
			//Clear references
			DeckButton = null; CardsBackground = null; CardsBackground2 = null; Card1Button = null; Card2Button = null; Card3Button = null; Card4Button = null;  
			// Phone layouts clear exactly the fields they create. BackgroundPanel, SetButton, the
			// desktop action buttons, the TexQual fields, Card13Button and above and all edit
			// buttons are not cleared, so after a desktop build they still refer to the desktop
			// controls.
			Card5Button = null; Card6Button = null; Card7Button = null; Card8Button = null; Card9Button = null; Card10Button = null; Card11Button = null; 
			// Card1Button to Card6Button sit on a row at y 325 with x stepping 74 from 30 to 400;
			// Card7Button to Card12Button sit at y 375 with x values 30, 105, 180, 250, 325 and
			// 400, so only the first and last columns of the two rows line up exactly.
			Card12Button = null; CardCustomButton = null; FourColsLockToggle = null; FourColsLockLabel = null; FourColsLockInfoButton = null; DeckCard1 = null; DeckCard2 = null;
			// Beside the two card rows, CardCustomButton spans x 475 to 615 and y 348 to 393,
			// roughly centred on the rows, which cover 325 to 365 and 375 to 415.
			DeckCard3 = null; DeckCard4 = null; DeckCard5 = null; DeckCard6 = null; DeckCard7 = null; DeckCard8 = null; DeckCard9 = null;
			// In phone portrait the four-colour label sits at y 238, 20 tall, and the toggle and
			// info button share y 262 and height 45, so the label ends 4 units above them; the
			// toggle runs from x 170 to 470 and the info button from 485 to 535.
			DeckCard10 = null; DeckCard11 = null; DeckCard12 = null; DeckCard13 = null; DeckCard14 = null; DeckCard15 = null; DeckCard16 = null;
			// Clearing before the null check means that when d is null all twenty DeckCard fields
			// end up null rather than unchanged.
			DeckCard17 = null; DeckCard18 = null; DeckCard19 = null; DeckCard20 = null;

			//Validate
			if (d == null)
			{
				//Failed
				Log.e ("No window");
				// Reached after clearing, so a null window leaves every phone portrait field null.
				return false;
			}


			//state
			bool e = true;

			//Add controls
			//Deck
			DeckButton = d.GetFirstGroup().A ("Deck", MenuItem.MenuItemKind.BEd, "MWIN_TEXBUT_DEFAULT", "Unset", 30, 19, 295, 205); if (DeckButton != null) { DeckButton.a ("Main"); DeckButton.B (1.0f, 1.0f, 1.0f, 0.7f); DeckButton.B (1.0f, 1.0f); DeckButton.A (Alignment.aZD); } else {e = false;}
			//Color - Cards
			CardsBackground = d.GetFirstGroup().A ("CardsBg", MenuItem.MenuItemKind.Bdz, "Black", "", 345, 17, 285, 206); if (CardsBackground != null) { CardsBackground.a ("Main"); CardsBackground.B (1.0f, 1.0f, 1.0f, 0.7f); CardsBackground.B (1.0f, 1.0f); CardsBackground.A (Alignment.aZD); } else {e = false;}
			//Cards 2
			CardsBackground2 = d.GetFirstGroup().A ("CardsBg2", MenuItem.MenuItemKind.Bdz, "Black", "", 15, 315, 610, 110); if (CardsBackground2 != null) { CardsBackground2.a ("Main"); CardsBackground2.B (1.0f, 1.0f, 1.0f, 0.7f); CardsBackground2.B (1.0f, 1.0f); CardsBackground2.A (Alignment.aZD); } else {e = false;}
			//Card 1
			Card1Button = d.GetFirstGroup().A ("Card1", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 30, 325, 50, 40); if (Card1Button != null) { Card1Button.a ("Main"); Card1Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card1Button.B (1.0f, 1.0f); Card1Button.A (Alignment.aZD); } else {e = false;}
			//Card 2
			Card2Button = d.GetFirstGroup().A ("Card2", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 104, 325, 50, 40); if (Card2Button != null) { Card2Button.a ("Main"); Card2Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card2Button.B (1.0f, 1.0f); Card2Button.A (Alignment.aZD); } else {e = false;}
			//Card 3
			Card3Button = d.GetFirstGroup().A ("Card3", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 178, 325, 50, 40); if (Card3Button != null) { Card3Button.a ("Main"); Card3Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card3Button.B (1.0f, 1.0f); Card3Button.A (Alignment.aZD); } else {e = false;}
			//Card 4
			Card4Button = d.GetFirstGroup().A ("Card4", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 252, 325, 50, 40); if (Card4Button != null) { Card4Button.a ("Main"); Card4Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card4Button.B (1.0f, 1.0f); Card4Button.A (Alignment.aZD); } else {e = false;}
			//Card 5
			Card5Button = d.GetFirstGroup().A ("Card5", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 326, 325, 50, 40); if (Card5Button != null) { Card5Button.a ("Main"); Card5Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card5Button.B (1.0f, 1.0f); Card5Button.A (Alignment.aZD); } else {e = false;}
			//Card 6
			Card6Button = d.GetFirstGroup().A ("Card6", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 400, 325, 50, 40); if (Card6Button != null) { Card6Button.a ("Main"); Card6Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card6Button.B (1.0f, 1.0f); Card6Button.A (Alignment.aZD); } else {e = false;}
			//Card 7
			Card7Button = d.GetFirstGroup().A ("Card7", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 30, 375, 50, 40); if (Card7Button != null) { Card7Button.a ("Main"); Card7Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card7Button.B (1.0f, 1.0f); Card7Button.A (Alignment.aZD); } else {e = false;}
			//Card 8
			Card8Button = d.GetFirstGroup().A ("Card8", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 105, 375, 50, 40); if (Card8Button != null) { Card8Button.a ("Main"); Card8Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card8Button.B (1.0f, 1.0f); Card8Button.A (Alignment.aZD); } else {e = false;}
			//Card 9
			Card9Button = d.GetFirstGroup().A ("Card9", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 180, 375, 50, 40); if (Card9Button != null) { Card9Button.a ("Main"); Card9Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card9Button.B (1.0f, 1.0f); Card9Button.A (Alignment.aZD); } else {e = false;}
			//Card 10
			Card10Button = d.GetFirstGroup().A ("Card10", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 250, 375, 50, 40); if (Card10Button != null) { Card10Button.a ("Main"); Card10Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card10Button.B (1.0f, 1.0f); Card10Button.A (Alignment.aZD); } else {e = false;}
			//Card 11
			Card11Button = d.GetFirstGroup().A ("Card11", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 325, 375, 50, 40); if (Card11Button != null) { Card11Button.a ("Main"); Card11Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card11Button.B (1.0f, 1.0f); Card11Button.A (Alignment.aZD); } else {e = false;}
			//Card 12
			Card12Button = d.GetFirstGroup().A ("Card12", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 400, 375, 50, 40); if (Card12Button != null) { Card12Button.a ("Main"); Card12Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card12Button.B (1.0f, 1.0f); Card12Button.A (Alignment.aZD); } else {e = false;}
			//Custom Card YES/NO
			CardCustomButton = d.GetFirstGroup().A ("CardCustom", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "Use Photo", 475, 348, 140, 45); if (CardCustomButton != null) { CardCustomButton.D (true); CardCustomButton.a ("Main"); CardCustomButton.B (1.0f, 1.0f, 1.0f, 0.7f); CardCustomButton.B (0.75f, 0.9f); CardCustomButton.A (Alignment.aZD); CardCustomButton.C ("Decks_CardCustom"); } else {e = false;}
			//Four colours lock
			FourColsLockToggle = d.GetFirstGroup().A ("FourColsLock", MenuItem.MenuItemKind.BED, "MWIN_TEXBUT_DEFAULT", "Unset", 170, 262, 300, 45); if (FourColsLockToggle != null) { FourColsLockToggle.D (true); FourColsLockToggle.a ("Main"); FourColsLockToggle.B (1.0f, 1.0f, 1.0f, 0.7f); FourColsLockToggle.B (1.0f, 1.0f); FourColsLockToggle.A (Alignment.aZD); } else {e = false;}
			//Text 1 4 colours lock
			FourColsLockLabel = d.GetFirstGroup().A ("FourColsLockText", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_NONE", "Use 4 Colours when applicable", 80, 238, 480, 20); if (FourColsLockLabel != null) { FourColsLockLabel.a ("Main"); FourColsLockLabel.B (1.0f, 1.0f, 1.0f, 0.7f); FourColsLockLabel.B (1.0f, 1.0f); FourColsLockLabel.A (Alignment.aZD); FourColsLockLabel.C ("Decks_FourColsLockText"); } else {e = false;}
			//Four colours lock info
			FourColsLockInfoButton = d.GetFirstGroup().A ("FourColsLockInfo", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "?", 485, 262, 50, 45); if (FourColsLockInfoButton != null) { FourColsLockInfoButton.D (true); FourColsLockInfoButton.a ("Main"); FourColsLockInfoButton.B (1.0f, 1.0f, 1.0f, 0.7f); FourColsLockInfoButton.B (1.0f, 1.0f); FourColsLockInfoButton.A (Alignment.aZD); } else {e = false;}
			//Deck cards
			DeckCard1 = d.GetFirstGroup().A ("DeckCard1", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 353.79f, 23, 48, 45); if (DeckCard1 != null) { DeckCard1.D (true); DeckCard1.a ("Main"); DeckCard1.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard1.B (1.0f, 1.0f); DeckCard1.A (Alignment.aZD);} else {e = false;}
			// DeckCard boxes step 55 in x from 353.79: 353.79, 408.79, 463.79, 518.79 and 573.79,
			// five per row, each 48 wide. The last ends at 621.79, inside CardsBackground, which
			// runs from x 345 to 345 + 285 = 630.
			DeckCard2 = d.GetFirstGroup().A ("DeckCard2", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 408.79f, 23, 48, 45); if (DeckCard2 != null) { DeckCard2.D (true); DeckCard2.a ("Main"); DeckCard2.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard2.B (1.0f, 1.0f); DeckCard2.A (Alignment.aZD);} else {e = false;}
			// In phone portrait every DeckCard box gets D(true), as do CardCustomButton, the
			// four-colour toggle and its info button; the label and the card buttons do not.
			DeckCard3 = d.GetFirstGroup().A ("DeckCard3", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 463.79f, 23, 48, 45); if (DeckCard3 != null) { DeckCard3.D (true); DeckCard3.a ("Main"); DeckCard3.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard3.B (1.0f, 1.0f); DeckCard3.A (Alignment.aZD);} else {e = false;}
			// Each box is 48 by 45 with tint alpha 0.7 and scale 1.0 by 1.0; none of them is given
			// text or a key through C.
			DeckCard4 = d.GetFirstGroup().A ("DeckCard4", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 518.79f, 23, 48, 45); if (DeckCard4 != null) { DeckCard4.D (true); DeckCard4.a ("Main"); DeckCard4.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard4.B (1.0f, 1.0f); DeckCard4.A (Alignment.aZD);} else {e = false;}
			DeckCard5 = d.GetFirstGroup().A ("DeckCard5", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 573.79f, 23, 48, 45); if (DeckCard5 != null) { DeckCard5.D (true); DeckCard5.a ("Main"); DeckCard5.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard5.B (1.0f, 1.0f); DeckCard5.A (Alignment.aZD);} else {e = false;}
			// The second row keeps the same five columns and moves down 50, from y 23 to 73; rows
			// continue at 123 and 173, so four rows of five give the twenty boxes.
			DeckCard6 = d.GetFirstGroup().A ("DeckCard6", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 353.79f, 73, 48, 45); if (DeckCard6 != null) { DeckCard6.D (true); DeckCard6.a ("Main"); DeckCard6.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard6.B (1.0f, 1.0f); DeckCard6.A (Alignment.aZD);} else {e = false;}
			DeckCard7 = d.GetFirstGroup().A ("DeckCard7", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 408.79f, 73, 48, 45); if (DeckCard7 != null) { DeckCard7.D (true); DeckCard7.a ("Main"); DeckCard7.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard7.B (1.0f, 1.0f); DeckCard7.A (Alignment.aZD);} else {e = false;}
			DeckCard8 = d.GetFirstGroup().A ("DeckCard8", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 463.79f, 73, 48, 45); if (DeckCard8 != null) { DeckCard8.D (true); DeckCard8.a ("Main"); DeckCard8.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard8.B (1.0f, 1.0f); DeckCard8.A (Alignment.aZD);} else {e = false;}
			DeckCard9 = d.GetFirstGroup().A ("DeckCard9", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 518.79f, 73, 48, 45); if (DeckCard9 != null) { DeckCard9.D (true); DeckCard9.a ("Main"); DeckCard9.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard9.B (1.0f, 1.0f); DeckCard9.A (Alignment.aZD);} else {e = false;}
			DeckCard10 = d.GetFirstGroup().A ("DeckCard10", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 573.79f, 73, 48, 45); if (DeckCard10 != null) { DeckCard10.D (true); DeckCard10.a ("Main"); DeckCard10.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard10.B (1.0f, 1.0f); DeckCard10.A (Alignment.aZD);} else {e = false;}
			// Third row at y 123: DeckCard11 returns to the first column at 353.79. With five per
			// row, (index − 1) / 5 gives the row and the remainder the column, so DeckCard11 is
			// row 2, column 0, counting from zero.
			DeckCard11 = d.GetFirstGroup().A ("DeckCard11", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 353.79f, 123, 48, 45); if (DeckCard11 != null) { DeckCard11.D (true); DeckCard11.a ("Main"); DeckCard11.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard11.B (1.0f, 1.0f); DeckCard11.A (Alignment.aZD);} else {e = false;}
			DeckCard12 = d.GetFirstGroup().A ("DeckCard12", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 408.79f, 123, 48, 45); if (DeckCard12 != null) { DeckCard12.D (true); DeckCard12.a ("Main"); DeckCard12.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard12.B (1.0f, 1.0f); DeckCard12.A (Alignment.aZD);} else {e = false;}
			DeckCard13 = d.GetFirstGroup().A ("DeckCard13", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 463.79f, 123, 48, 45); if (DeckCard13 != null) { DeckCard13.D (true); DeckCard13.a ("Main"); DeckCard13.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard13.B (1.0f, 1.0f); DeckCard13.A (Alignment.aZD);} else {e = false;}
			// DeckCard14 traced through that rule: (14 − 1) / 5 is row 2 and the remainder 3 is
			// column 3, giving x 353.79 + 3 × 55 = 518.79 and y 23 + 2 × 50 = 123.
			DeckCard14 = d.GetFirstGroup().A ("DeckCard14", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 518.79f, 123, 48, 45); if (DeckCard14 != null) { DeckCard14.D (true); DeckCard14.a ("Main"); DeckCard14.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard14.B (1.0f, 1.0f); DeckCard14.A (Alignment.aZD);} else {e = false;}
			DeckCard15 = d.GetFirstGroup().A ("DeckCard15", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 573.79f, 123, 48, 45); if (DeckCard15 != null) { DeckCard15.D (true); DeckCard15.a ("Main"); DeckCard15.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard15.B (1.0f, 1.0f); DeckCard15.A (Alignment.aZD);} else {e = false;}
			// The fourth row uses whole x values 354, 409, 464, 519 and 574 instead of the .79
			// offsets of the rows above, so each of its boxes sits 0.21 further right than the box
			// above it.
			DeckCard16 = d.GetFirstGroup().A ("DeckCard16", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 354, 173, 48, 45); if (DeckCard16 != null) { DeckCard16.D (true); DeckCard16.a ("Main"); DeckCard16.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard16.B (1.0f, 1.0f); DeckCard16.A (Alignment.aZD);} else {e = false;}
			DeckCard17 = d.GetFirstGroup().A ("DeckCard17", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 409, 173, 48, 45); if (DeckCard17 != null) { DeckCard17.D (true); DeckCard17.a ("Main"); DeckCard17.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard17.B (1.0f, 1.0f); DeckCard17.A (Alignment.aZD);} else {e = false;}
			DeckCard18 = d.GetFirstGroup().A ("DeckCard18", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 464, 173, 48, 45); if (DeckCard18 != null) { DeckCard18.D (true); DeckCard18.a ("Main"); DeckCard18.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard18.B (1.0f, 1.0f); DeckCard18.A (Alignment.aZD);} else {e = false;}
			DeckCard19 = d.GetFirstGroup().A ("DeckCard19", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 519, 173, 48, 45); if (DeckCard19 != null) { DeckCard19.D (true); DeckCard19.a ("Main"); DeckCard19.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard19.B (1.0f, 1.0f); DeckCard19.A (Alignment.aZD);} else {e = false;}
			// DeckCard20 reaches 574 + 48 = 622 in x and 173 + 45 = 218 in y, inside
			// CardsBackground, whose box ends at 630 and 17 + 206 = 223.
			DeckCard20 = d.GetFirstGroup().A ("DeckCard20", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 574, 173, 48, 45); if (DeckCard20 != null) { DeckCard20.D (true); DeckCard20.a ("Main"); DeckCard20.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard20.B (1.0f, 1.0f); DeckCard20.A (Alignment.aZD);} else {e = false;}


			//Validate
			if (e == false)
			{
				//Failure
				Log.e ("Could not add button(s) to window");
				// Phone portrait attempts 39 controls: the deck control, two panels, twelve cards,
				// CardCustomButton, three four-colour controls and twenty DeckCard boxes. Any
				// single failure makes the method return false, after the rest have still been
				// created.
				return false;
			}


			//Success
			return true;
		}//End of method "Add"


		/// <summary>
		/// Add windows to screen required for phone landscape
		/// </summary>
		/// <param name="d">Decks window collection</param>
		/// <returns>Window or null</returns>
		public Window CreatePhoneLandscapeWindow (Collection d)
		{
			//Variables
			MainWindow = null;

			//Configure window
			Window.WindowOptions e = new Window.WindowOptions(){Kind = Window.WindowKind.Standard, AutoX = 0, AutoY = 55, Width = 640, Height = 425, DragMode = Window.DragMode.None, ShowHideButton = true, ShowExtraButton = false, ShowTitleBar = true, FrameTextureKey = "MWIN_TEXBUT_DEFAULT", HideTextureKey = "MWIN_TEXBUT_DEFAULT", ExtraTextureKey = null, TextureKey = "MWIN_TEXBUT_DEFAULT", FontKey = "Main", 
					TitleSource = "Card Decks", HideButtonText = "Back", ExtraButtonText = null, TitleKey = "Options_DecksTitle", HideButtonKey = "Common_ButtonGoBack", ExtraButtonKey = null};

			//UPDATE
			d.A (GameContext.Layout.PhoneLandscape);

			//Create a new window with highest priority since this is the base window
			MainWindow = d.A ("MainWin", ref e);

			//Validate
			if (MainWindow == null)
			{
				//Failed
				Log.e ("Could not add window");
				// As in the other Create*Window methods, MainWindow is left null and no controls
				// are added when d.A("MainWin", ref e) fails.
				return null;
			}		
			// Phone layouts pass MWIN_TEXBUT_DEFAULT as the window's TextureKey, while the desktop
			// and both tablet layouts pass MWIN_TEXBUT_NONE. That key, AutoY, Height and the
			// layout given to d.A are the only values that differ among the five windows.
			MainWindow.SetTint (1.0f, 1.0f, 1.0f, 0.7f); MainWindow.SetButtonScaleXY (1.0f, 1.0f); MainWindow.SetAnchor (Alignment.aZD); MainWindow.SetScrollRange (0, 0);


			//Create buttons inside

			//Validate
			if (AddPhoneLandscapeControls (MainWindow) == false)
			{
				//Failed
				Log.e ("Could not add buttons to window");
			}

			//Register this screen as the window's handler
			MainWindow.SetStateHandler (this);

			//Success
			return MainWindow;
		}//End of function "Add"


		/// <summary>
		/// Adds controls for the window of the landscape phone layout
		/// </summary>
		/// <param name="d">Window to add to</param>
		/// <returns>True if success or false if failed</returns>
		public bool AddPhoneLandscapeControls (Window d)
		{
			//Clear references
			DeckButton = null; CardsBackground = null; CardsBackground2 = null; Card1Button = null; Card2Button = null; Card3Button = null; Card4Button = null; 
			// Same clearing list as phone portrait, field for field, so the same desktop-only
			// references survive a switch from desktop to phone landscape.
			Card5Button = null; Card6Button = null; Card7Button = null; Card8Button = null; Card9Button = null; Card10Button = null; Card11Button = null; 
			// Card buttons here are 42 by 60, taller than wide, unlike the wider 50 by 40 and 53
			// by 37 boxes of phone portrait and tablet portrait.
			Card12Button = null; CardCustomButton = null; FourColsLockToggle = null; FourColsLockLabel = null; FourColsLockInfoButton = null; DeckCard1 = null; DeckCard2 = null;
			// The DeckCard boxes are also taller than wide in this layout, 40 by 63, and the grid
			// has seven columns and three rows instead of five by four; its last row ends at 237,
			// inside a panel running from y 16.4 to 246.4.
			DeckCard3 = null; DeckCard4 = null; DeckCard5 = null; DeckCard6 = null; DeckCard7 = null; DeckCard8 = null; DeckCard9 = null;
			DeckCard10 = null; DeckCard11 = null; DeckCard12 = null; DeckCard13 = null; DeckCard14 = null; DeckCard15 = null; DeckCard16 = null;
			DeckCard17 = null; DeckCard18 = null; DeckCard19 = null; DeckCard20 = null;

			//Validate
			if (d == null)
			{
				//Failed
				Log.e ("No window");
				// A null window ends the call after all 39 phone landscape fields have been
				// cleared.
				return false;
			}


			//state
			bool e = true;

			//Add controls
			//Deck
			DeckButton = d.GetFirstGroup().A ("Deck", MenuItem.MenuItemKind.BEd, "MWIN_TEXBUT_DEFAULT", "Unset", 24.65f, 16.4f, 230, 258.6f); if (DeckButton != null) { DeckButton.a ("Main"); DeckButton.B (1.0f, 1.0f, 1.0f, 0.7f); DeckButton.B (1.0f, 1.0f); DeckButton.A (Alignment.aZD); } else {e = false;}
			//Color - Cards
			CardsBackground = d.GetFirstGroup().A ("CardsBg", MenuItem.MenuItemKind.Bdz, "Black", "", 264.95f, 16.4f, 350.4f, 230); if (CardsBackground != null) { CardsBackground.a ("Main"); CardsBackground.B (1.0f, 1.0f, 1.0f, 0.7f); CardsBackground.B (1.0f, 1.0f); CardsBackground.A (Alignment.aZD); } else {e = false;}
			//Color - Cards 2
			CardsBackground2 = d.GetFirstGroup().A ("CardsBg2", MenuItem.MenuItemKind.Bdz, "Black", "", 264.3f, 275, 370.4f, 145); if (CardsBackground2 != null) { CardsBackground2.a ("Main"); CardsBackground2.B (1.0f, 1.0f, 1.0f, 0.7f); CardsBackground2.B (1.0f, 1.0f); CardsBackground2.A (Alignment.aZD); } else {e = false;}
			//Cards
			Card1Button = d.GetFirstGroup().A ("Card1", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 272.43f, 283, 42, 60); if (Card1Button != null) { Card1Button.a ("Main"); Card1Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card1Button.B (1.0f, 1.0f); Card1Button.A (Alignment.aZD); } else {e = false;}
			// Card buttons step about 52.1 in x from 272.43 across the row at y 283: Card2Button
			// at 324.53, through Card7Button at 585, whose 42-wide box ends at 627, inside
			// CardsBackground2, whose right edge is 264.3 + 370.4 = 634.7.
			Card2Button = d.GetFirstGroup().A ("Card2", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 324.53f, 283, 42, 60); if (Card2Button != null) { Card2Button.a ("Main"); Card2Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card2Button.B (1.0f, 1.0f); Card2Button.A (Alignment.aZD); } else {e = false;}
			Card3Button = d.GetFirstGroup().A ("Card3", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 376.62f, 283, 42, 60); if (Card3Button != null) { Card3Button.a ("Main"); Card3Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card3Button.B (1.0f, 1.0f); Card3Button.A (Alignment.aZD); } else {e = false;}
			Card4Button = d.GetFirstGroup().A ("Card4", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 428.72f, 283, 42, 60); if (Card4Button != null) { Card4Button.a ("Main"); Card4Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card4Button.B (1.0f, 1.0f); Card4Button.A (Alignment.aZD); } else {e = false;}
			Card5Button = d.GetFirstGroup().A ("Card5", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 480.81f, 283, 42, 60); if (Card5Button != null) { Card5Button.a ("Main"); Card5Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card5Button.B (1.0f, 1.0f); Card5Button.A (Alignment.aZD); } else {e = false;}
			Card6Button = d.GetFirstGroup().A ("Card6", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 532.91f, 283, 42, 60); if (Card6Button != null) { Card6Button.a ("Main"); Card6Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card6Button.B (1.0f, 1.0f); Card6Button.A (Alignment.aZD); } else {e = false;}
			Card7Button = d.GetFirstGroup().A ("Card7", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 585, 283, 42, 60); if (Card7Button != null) { Card7Button.a ("Main"); Card7Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card7Button.B (1.0f, 1.0f); Card7Button.A (Alignment.aZD); } else {e = false;}
			// Card8Button starts the second row at y 351, 68 below the first (60 tall plus an 8
			// gap), back at x 272.43; this row holds only Card8Button to Card12Button, five of the
			// seven columns.
			Card8Button = d.GetFirstGroup().A ("Card8", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 272.43f, 351, 42, 60); if (Card8Button != null) { Card8Button.a ("Main"); Card8Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card8Button.B (1.0f, 1.0f); Card8Button.A (Alignment.aZD); } else {e = false;}
			Card9Button = d.GetFirstGroup().A ("Card9", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 324.53f, 351, 42, 60); if (Card9Button != null) { Card9Button.a ("Main"); Card9Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card9Button.B (1.0f, 1.0f); Card9Button.A (Alignment.aZD); } else {e = false;}
			Card10Button = d.GetFirstGroup().A ("Card10", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 376.62f, 351, 42, 60); if (Card10Button != null) { Card10Button.a ("Main"); Card10Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card10Button.B (1.0f, 1.0f); Card10Button.A (Alignment.aZD); } else {e = false;}
			Card11Button = d.GetFirstGroup().A ("Card11", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 428.72f, 351, 42, 60); if (Card11Button != null) { Card11Button.a ("Main"); Card11Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card11Button.B (1.0f, 1.0f); Card11Button.A (Alignment.aZD); } else {e = false;}
			// Card12Button at 480.81 fills the fifth column; the sixth and seventh columns of this
			// row hold CardCustomButton instead, which spans x 542 to 627 and y 356 to 406.
			Card12Button = d.GetFirstGroup().A ("Card12", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 480.81f, 351, 42, 60); if (Card12Button != null) { Card12Button.a ("Main"); Card12Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card12Button.B (1.0f, 1.0f); Card12Button.A (Alignment.aZD); } else {e = false;}
			//Custom Card YES/NO
			CardCustomButton = d.GetFirstGroup().A ("CardCustom", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "Use Photo", 542, 356, 85, 50); if (CardCustomButton != null) { CardCustomButton.D (true); CardCustomButton.a ("Main"); CardCustomButton.B (1.0f, 1.0f, 1.0f, 0.7f); CardCustomButton.B (0.75f, 0.9f); CardCustomButton.A (Alignment.aZD); CardCustomButton.C ("Decks_CardCustom"); } else {e = false;}
			//Four colours lock
			FourColsLockToggle = d.GetFirstGroup().A ("FourColsLock", MenuItem.MenuItemKind.BED, "MWIN_TEXBUT_DEFAULT", "Unset", 10, 360.28f, 189.87f, 50); if (FourColsLockToggle != null) { FourColsLockToggle.D (true); FourColsLockToggle.a ("Main"); FourColsLockToggle.B (1.0f, 1.0f, 1.0f, 0.7f); FourColsLockToggle.B (1.0f, 1.0f); FourColsLockToggle.A (Alignment.aZD); } else {e = false;}
			// The label spans x 10 to 199.87 and y 323.05 to 357.84, and the toggle below it
			// starts at y 360.28 with the same x and width, leaving a gap of 2.44.
			FourColsLockLabel = d.GetFirstGroup().A ("FourColsLockText", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_NONE", "Use 4 Colours when applicable", 10, 323.05f, 189.87f, 34.79f); if (FourColsLockLabel != null) { FourColsLockLabel.a ("Main"); FourColsLockLabel.B (1.0f, 1.0f, 1.0f, 0.7f); FourColsLockLabel.B (1.0f, 1.0f); FourColsLockLabel.A (Alignment.aZD); FourColsLockLabel.C ("Decks_FourColsLockText"); } else {e = false;}
			// The info button begins at 209.52, 9.65 right of the toggle's end at 10 + 189.87 =
			// 199.87, at the same y and height 50. Like the toggle it gets D(true), which the
			// DeckCard boxes below do not.
			FourColsLockInfoButton = d.GetFirstGroup().A ("FourColsLockInfo", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "?", 209.52f, 360.28f, 41.97f, 50); if (FourColsLockInfoButton != null) { FourColsLockInfoButton.D (true); FourColsLockInfoButton.a ("Main"); FourColsLockInfoButton.B (1.0f, 1.0f, 1.0f, 0.7f); FourColsLockInfoButton.B (1.0f, 1.0f); FourColsLockInfoButton.A (Alignment.aZD); } else {e = false;}
			//Landscape card boxes
			DeckCard1 = d.GetFirstGroup().A ("DeckCard1", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 273.08f, 27.52f, 40, 63); if (DeckCard1 != null) { DeckCard1.a ("Main"); DeckCard1.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard1.B (1.0f, 1.0f); DeckCard1.A (Alignment.aZD); } else {e = false;}
			// DeckCard columns step 48.76 from 273.08, seven per row: DeckCard7 is at 565.65 and
			// ends at 605.65, inside CardsBackground's right edge at 264.95 + 350.4 = 615.35.
			DeckCard2 = d.GetFirstGroup().A ("DeckCard2", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 321.84f, 27.52f, 40, 63); if (DeckCard2 != null) { DeckCard2.a ("Main"); DeckCard2.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard2.B (1.0f, 1.0f); DeckCard2.A (Alignment.aZD); } else {e = false;}
			DeckCard3 = d.GetFirstGroup().A ("DeckCard3", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 370.6f, 27.52f, 40, 63); if (DeckCard3 != null) { DeckCard3.a ("Main"); DeckCard3.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard3.B (1.0f, 1.0f); DeckCard3.A (Alignment.aZD); } else {e = false;}
			DeckCard4 = d.GetFirstGroup().A ("DeckCard4", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 419.37f, 27.52f, 40, 63); if (DeckCard4 != null) { DeckCard4.a ("Main"); DeckCard4.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard4.B (1.0f, 1.0f); DeckCard4.A (Alignment.aZD); } else {e = false;}
			DeckCard5 = d.GetFirstGroup().A ("DeckCard5", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 468.13f, 27.52f, 40, 63); if (DeckCard5 != null) { DeckCard5.a ("Main"); DeckCard5.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard5.B (1.0f, 1.0f); DeckCard5.A (Alignment.aZD); } else {e = false;}
			DeckCard6 = d.GetFirstGroup().A ("DeckCard6", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 516.89f, 27.52f, 40, 63); if (DeckCard6 != null) { DeckCard6.a ("Main"); DeckCard6.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard6.B (1.0f, 1.0f); DeckCard6.A (Alignment.aZD); } else {e = false;}
			DeckCard7 = d.GetFirstGroup().A ("DeckCard7", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 565.65f, 27.52f, 40, 63); if (DeckCard7 != null) { DeckCard7.a ("Main"); DeckCard7.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard7.B (1.0f, 1.0f); DeckCard7.A (Alignment.aZD); } else {e = false;}
			// The second row starts at y 100.52, 73 below the first: 63 of box height plus a 10
			// gap. DeckCard8 returns to x 273.08 because each row here holds seven boxes, not
			// five.
			DeckCard8 = d.GetFirstGroup().A ("DeckCard8", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 273.08f, 100.52f, 40, 63); if (DeckCard8 != null) { DeckCard8.a ("Main"); DeckCard8.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard8.B (1.0f, 1.0f); DeckCard8.A (Alignment.aZD); } else {e = false;}
			DeckCard9 = d.GetFirstGroup().A ("DeckCard9", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 321.84f, 100.52f, 40, 63); if (DeckCard9 != null) { DeckCard9.a ("Main"); DeckCard9.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard9.B (1.0f, 1.0f); DeckCard9.A (Alignment.aZD); } else {e = false;}
			DeckCard10 = d.GetFirstGroup().A ("DeckCard10", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 370.6f, 100.52f, 40, 63); if (DeckCard10 != null) { DeckCard10.a ("Main"); DeckCard10.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard10.B (1.0f, 1.0f); DeckCard10.A (Alignment.aZD); } else {e = false;}
			DeckCard11 = d.GetFirstGroup().A ("DeckCard11", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 419.37f, 100.52f, 40, 63); if (DeckCard11 != null) { DeckCard11.a ("Main"); DeckCard11.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard11.B (1.0f, 1.0f); DeckCard11.A (Alignment.aZD); } else {e = false;}
			// Position rule for this grid: row = (index − 1) / 7 and column = its remainder.
			// DeckCard12 gives row 1, column 4, so x ≈ 273.08 + 4 × 48.76 = 468.12 and y = 100.52.
			DeckCard12 = d.GetFirstGroup().A ("DeckCard12", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 468.13f, 100.52f, 40, 63); if (DeckCard12 != null) { DeckCard12.a ("Main"); DeckCard12.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard12.B (1.0f, 1.0f); DeckCard12.A (Alignment.aZD); } else {e = false;}
			DeckCard13 = d.GetFirstGroup().A ("DeckCard13", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 516.89f, 100.52f, 40, 63); if (DeckCard13 != null) { DeckCard13.a ("Main"); DeckCard13.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard13.B (1.0f, 1.0f); DeckCard13.A (Alignment.aZD); } else {e = false;}
			DeckCard14 = d.GetFirstGroup().A ("DeckCard14", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 565.65f, 100.52f, 40, 63); if (DeckCard14 != null) { DeckCard14.a ("Main"); DeckCard14.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard14.B (1.0f, 1.0f); DeckCard14.A (Alignment.aZD); } else {e = false;}
			// The third row is at y 174 instead of the 173.52 a 73 step would give, and it holds
			// six boxes, DeckCard15 to DeckCard20, so 7 + 7 + 6 = 20 and the seventh column of
			// this row stays empty.
			DeckCard15 = d.GetFirstGroup().A ("DeckCard15", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 273.08f, 174, 40, 63); if (DeckCard15 != null) { DeckCard15.a ("Main"); DeckCard15.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard15.B (1.0f, 1.0f); DeckCard15.A (Alignment.aZD); } else {e = false;}
			DeckCard16 = d.GetFirstGroup().A ("DeckCard16", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 321.84f, 174, 40, 63); if (DeckCard16 != null) { DeckCard16.a ("Main"); DeckCard16.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard16.B (1.0f, 1.0f); DeckCard16.A (Alignment.aZD); } else {e = false;}
			DeckCard17 = d.GetFirstGroup().A ("DeckCard17", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 370.6f, 174, 40, 63); if (DeckCard17 != null) { DeckCard17.a ("Main"); DeckCard17.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard17.B (1.0f, 1.0f); DeckCard17.A (Alignment.aZD); } else {e = false;}
			DeckCard18 = d.GetFirstGroup().A ("DeckCard18", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 419.37f, 174, 40, 63); if (DeckCard18 != null) { DeckCard18.a ("Main"); DeckCard18.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard18.B (1.0f, 1.0f); DeckCard18.A (Alignment.aZD); } else {e = false;}
			DeckCard19 = d.GetFirstGroup().A ("DeckCard19", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 468.13f, 174, 40, 63); if (DeckCard19 != null) { DeckCard19.a ("Main"); DeckCard19.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard19.B (1.0f, 1.0f); DeckCard19.A (Alignment.aZD); } else {e = false;}
			// DeckCard20 ends at y 174 + 63 = 237 and x 516.89 + 40 = 556.89, inside
			// CardsBackground, whose lower edge is 16.4 + 230 = 246.4.
			DeckCard20 = d.GetFirstGroup().A ("DeckCard20", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 516.89f, 174, 40, 63); if (DeckCard20 != null) { DeckCard20.a ("Main"); DeckCard20.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard20.B (1.0f, 1.0f); DeckCard20.A (Alignment.aZD); } else {e = false;}


			//Validate
			if (e == false)
			{
				//Failure
				Log.e ("Could not add button(s) to window");
				// Like phone portrait, 39 controls are attempted and a single failure only changes
				// the return value.
				return false;
			}

			//Success
			return true;
		}//End of method "AddPhoneLandscapeControls"


		/// <summary>
		/// Add windows to screen required for tablet portrait
		/// </summary>
		/// <param name="d">Decks window collection</param>
		/// <returns>Window or null</returns>
		public Window CreateTabletPortraitWindow (Collection d)
		{
			//Variables
			MainWindow = null;

			//Configure window
			Window.WindowOptions e = new Window.WindowOptions(){Kind = Window.WindowKind.Standard, AutoX = 0, AutoY = 35, Width = 640, Height = 445, DragMode = Window.DragMode.None, ShowHideButton = true, ShowExtraButton = false, ShowTitleBar = true, FrameTextureKey = "MWIN_TEXBUT_DEFAULT", HideTextureKey = "MWIN_TEXBUT_DEFAULT", ExtraTextureKey = null, TextureKey = "MWIN_TEXBUT_NONE", FontKey = "Main", 
					TitleSource = "Card Decks", HideButtonText = "Back", ExtraButtonText = null, TitleKey = "Options_DecksTitle", HideButtonKey = "Common_ButtonGoBack", ExtraButtonKey = null};

			//UPDATE
			d.A (GameContext.Layout.TabletPortrait);

			//Create a new window with highest priority since this is the base window
			MainWindow = d.A ("MainWin", ref e);

			//Validate
			if (MainWindow == null)
			{
				//Failed
				Log.e ("Could not add window");
				// Failure skips AddTabletPortraitControls, so its fields keep whatever they held.
				return null;
			}		
			// Tablet portrait's window differs from tablet landscape's only in AutoY 35 against
			// 40, Height 445 against 440 and the layout passed to d.A, keeping the shared total of
			// 480; both use MWIN_TEXBUT_NONE like the desktop window.
			MainWindow.SetTint (1.0f, 1.0f, 1.0f, 0.7f); MainWindow.SetButtonScaleXY (1.0f, 1.0f); MainWindow.SetAnchor (Alignment.aZD); MainWindow.SetScrollRange (0, 0);


			//Create buttons inside

			//Validate
			if (AddTabletPortraitControls (MainWindow) == false)
			{
				//Failed
				Log.e ("Could not add buttons to window");
			}

			//Register this screen as the window's handler
			MainWindow.SetStateHandler (this);

			//Success
			return MainWindow;
		}//End of function "Add"


		/// <summary>
		/// Adds controls for the window of the tablet portrait layout
		/// </summary>
		/// <param name="d">Window to add to</param>
		/// <returns>True if success or false if failed</returns>
		public bool AddTabletPortraitControls (Window d)
		{
			//Clear references
			BackgroundPanel = null; DeckButton = null; CardsBackground = null; CardsBackground2 = null; Card1Button = null; Card2Button = null; Card3Button = null; 
			// Tablet clearing lists include BackgroundPanel because both tablet layouts create a
			// "Back1" background panel; the phone lists leave it out since phones never create
			// one.
			Card4Button = null; Card5Button = null; Card6Button = null; Card7Button = null; Card8Button = null; Card9Button = null; Card10Button = null;
			// Card buttons form two rows of six at y 300 and 345, x stepping 69 from 65 to 410.
			// Cards 1 to 6 are drawn with tint alpha 0.7 and scale 1.1 by 1.2, cards 7 to 12 with
			// alpha 1.0 and scale 1.0, so the two rows are not drawn alike.
			Card11Button = null; Card12Button = null; CardCustomButton = null; FourColsLockToggle = null; FourColsLockLabel = null; FourColsLockInfoButton = null; DeckCard1 = null;
			// The background panel here spans x 10 to 625 and y 5 to 390, enclosing every other
			// tablet portrait control, including CardsBackground2 at y 295 to 385.
			DeckCard2 = null; DeckCard3 = null; DeckCard4 = null; DeckCard5 = null; DeckCard6 = null; DeckCard7 = null; DeckCard8 = null;
			// CardCustomButton's y is given as 320 + 6, which evaluates to 326; with height 30 it
			// spans 326 to 356, beside both card rows (300 to 337 and 345 to 382) at x 485, right
			// of Card6Button's end at 463.
			DeckCard9 = null; DeckCard10 = null; DeckCard11 = null; DeckCard12 = null; DeckCard13 = null; DeckCard14 = null; DeckCard15 = null;
			// The four-colour label at y 230 is 20 tall and ends at 250, exactly where the toggle
			// and info button begin, both 30 tall; the toggle spans x 170 to 470 and the info
			// button 485 to 535.
			DeckCard16 = null; DeckCard17 = null; DeckCard18 = null; DeckCard19 = null; DeckCard20 = null;

			//Validate
			if (d == null)
			{
				//Failed
				Log.e ("No window");
				// Reached after clearing, so a null window leaves all 40 tablet portrait fields
				// null.
				return false;
			}


			//state
			bool e = true;

			//Add controls
			//Background
			BackgroundPanel = d.GetFirstGroup().A ("Bg", MenuItem.MenuItemKind.Bdz, "Back1", "", 10f, 5, 615, 385); if (BackgroundPanel != null) { BackgroundPanel.a ("Main"); BackgroundPanel.B (1.0f, 1.0f, 1.0f, 0.7f); BackgroundPanel.B (1.1f, 1.2f); BackgroundPanel.A (Alignment.aZD); } else {e = false;}
			//Deck
			DeckButton = d.GetFirstGroup().A ("Deck", MenuItem.MenuItemKind.BEd, "MWIN_TEXBUT_DEFAULT", "Unset", 25, 15, 270, 210); if (DeckButton != null) { DeckButton.a ("Main"); DeckButton.B (1.0f, 1.0f, 1.0f, 0.7f); DeckButton.B (0.9f, 0.9f); DeckButton.A (Alignment.aZD); } else {e = false;}
			//Color - Cards
			CardsBackground = d.GetFirstGroup().A ("CardsBg", MenuItem.MenuItemKind.Bdz, "Black", "", 315, 10, 295, 220); if (CardsBackground != null) { CardsBackground.a ("Main"); CardsBackground.B (1.0f, 1.0f, 1.0f, 0.7f); CardsBackground.B (1.1f, 1.2f); CardsBackground.A (Alignment.aZD); } else {e = false;}
			//Color - Cards 2
			CardsBackground2 = d.GetFirstGroup().A ("CardsBg2", MenuItem.MenuItemKind.Bdz, "Black", "", 47.5f, 295, 545, 90); if (CardsBackground2 != null) { CardsBackground2.a ("Main"); CardsBackground2.B (1.0f, 1.0f, 1.0f, 0.7f); CardsBackground2.B (1.1f, 1.2f); CardsBackground2.A (Alignment.aZD); } else {e = false;}
			//Card 1
			Card1Button = d.GetFirstGroup().A ("Card1", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 65, 300, 53, 37); if (Card1Button != null) { Card1Button.a ("Main"); Card1Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card1Button.B (1.1f, 1.2f); Card1Button.A (Alignment.aZD); } else {e = false;}
			//Card 2
			Card2Button = d.GetFirstGroup().A ("Card2", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 134, 300, 53, 37); if (Card2Button != null) { Card2Button.a ("Main"); Card2Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card2Button.B (1.1f, 1.2f); Card2Button.A (Alignment.aZD); } else {e = false;}
			//Card 3
			Card3Button = d.GetFirstGroup().A ("Card3", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 203, 300, 53, 37); if (Card3Button != null) { Card3Button.a ("Main"); Card3Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card3Button.B (1.1f, 1.2f); Card3Button.A (Alignment.aZD); } else {e = false;}
			//Card 4
			Card4Button = d.GetFirstGroup().A ("Card4", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 272, 300, 53, 37); if (Card4Button != null) { Card4Button.a ("Main"); Card4Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card4Button.B (1.1f, 1.2f); Card4Button.A (Alignment.aZD); } else {e = false;}
			//Card 5
			Card5Button = d.GetFirstGroup().A ("Card5", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 341, 300, 53, 37); if (Card5Button != null) { Card5Button.a ("Main"); Card5Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card5Button.B (1.1f, 1.2f); Card5Button.A (Alignment.aZD); } else {e = false;}
			//Card 6
			Card6Button = d.GetFirstGroup().A ("Card6", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 410, 300, 53, 37); if (Card6Button != null) { Card6Button.a ("Main"); Card6Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card6Button.B (1.1f, 1.2f); Card6Button.A (Alignment.aZD); } else {e = false;}
			//Card 7
			Card7Button = d.GetFirstGroup().A ("Card7", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 65, 345, 53, 37); if (Card7Button != null) { Card7Button.a ("Main"); Card7Button.B (1.0f, 1.0f, 1.0f, 1.0f); Card7Button.B (1.0f, 1.0f); Card7Button.A (Alignment.aZD); } else {e = false;}
			//Card 8
			Card8Button = d.GetFirstGroup().A ("Card8", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 134, 345, 53, 37); if (Card8Button != null) { Card8Button.a ("Main"); Card8Button.B (1.0f, 1.0f, 1.0f, 1.0f); Card8Button.B (1.0f, 1.0f); Card8Button.A (Alignment.aZD); } else {e = false;}
			//Card 9
			Card9Button = d.GetFirstGroup().A ("Card9", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 203, 345, 53, 37); if (Card9Button != null) { Card9Button.a ("Main"); Card9Button.B (1.0f, 1.0f, 1.0f, 1.0f); Card9Button.B (1.0f, 1.0f); Card9Button.A (Alignment.aZD); } else {e = false;}
			//Card 10
			Card10Button = d.GetFirstGroup().A ("Card10", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 272, 345, 53, 37); if (Card10Button != null) { Card10Button.a ("Main"); Card10Button.B (1.0f, 1.0f, 1.0f, 1.0f); Card10Button.B (1.0f, 1.0f); Card10Button.A (Alignment.aZD); } else {e = false;}
			//Card 11
			Card11Button = d.GetFirstGroup().A ("Card11", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 341, 345, 53, 37); if (Card11Button != null) { Card11Button.a ("Main"); Card11Button.B (1.0f, 1.0f, 1.0f, 1.0f); Card11Button.B (1.0f, 1.0f); Card11Button.A (Alignment.aZD); } else {e = false;}
			//Card 12
			Card12Button = d.GetFirstGroup().A ("Card12", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 410, 345, 53, 37); if (Card12Button != null) { Card12Button.a ("Main"); Card12Button.B (1.0f, 1.0f, 1.0f, 1.0f); Card12Button.B (1.0f, 1.0f); Card12Button.A (Alignment.aZD); } else {e = false;}
			//Custom Card YES/NO
			CardCustomButton = d.GetFirstGroup().A ("CardCustom", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "Use Photo", 485, 320 + 6, 95, 30); if (CardCustomButton != null) { CardCustomButton.D (true); CardCustomButton.a ("Main"); CardCustomButton.B (1.0f, 1.0f, 1.0f, 0.7f); CardCustomButton.B (0.75f, 0.9f); CardCustomButton.A (Alignment.aZD); CardCustomButton.C ("Decks_CardCustom"); } else {e = false;}
			//Four colours lock
			FourColsLockToggle = d.GetFirstGroup().A ("FourColsLock", MenuItem.MenuItemKind.BED, "MWIN_TEXBUT_DEFAULT", "Unset", 170, 250, 300, 30); if (FourColsLockToggle != null) { FourColsLockToggle.D (true); FourColsLockToggle.a ("Main"); FourColsLockToggle.B (1.0f, 1.0f, 1.0f, 0.7f); FourColsLockToggle.B (0.9f, 0.9f); FourColsLockToggle.A (Alignment.aZD); } else {e = false;}
			//Text 1 4 colours lock
			FourColsLockLabel = d.GetFirstGroup().A ("FourColsLockText", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_NONE", "Use 4 Colours when applicable", 80, 230, 480, 20); if (FourColsLockLabel != null) { FourColsLockLabel.a ("Main"); FourColsLockLabel.B (1.0f, 1.0f, 1.0f, 0.7f); FourColsLockLabel.B (0.9f, 0.9f); FourColsLockLabel.A (Alignment.aZD); FourColsLockLabel.C ("Decks_FourColsLockText"); } else {e = false;}
			//Four colours lock info
			FourColsLockInfoButton = d.GetFirstGroup().A ("FourColsLockInfo", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "?", 485, 250, 50, 30); if (FourColsLockInfoButton != null) { FourColsLockInfoButton.D (true); FourColsLockInfoButton.a ("Main"); FourColsLockInfoButton.B (1.0f, 1.0f, 1.0f, 0.7f); FourColsLockInfoButton.B (0.9f, 0.9f); FourColsLockInfoButton.A (Alignment.aZD); } else {e = false;}
			//Deck cards
			DeckCard1 = d.GetFirstGroup().A ("DeckCard1", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 328.79f, 17, 50, 46); if (DeckCard1 != null) { DeckCard1.a ("Main"); DeckCard1.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard1.B (1.0f, 1.0f); DeckCard1.A (Alignment.aZD);} else {e = false;}
			// DeckCard columns step 55 from 328.79 and each box is 50 wide, so DeckCard5 ends at
			// 598.79, inside CardsBackground's right edge at 315 + 295 = 610.
			DeckCard2 = d.GetFirstGroup().A ("DeckCard2", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 383.79f, 17, 50, 46); if (DeckCard2 != null) { DeckCard2.a ("Main"); DeckCard2.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard2.B (1.0f, 1.0f); DeckCard2.A (Alignment.aZD);} else {e = false;}
			DeckCard3 = d.GetFirstGroup().A ("DeckCard3", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 438.79f, 17, 50, 46); if (DeckCard3 != null) { DeckCard3.a ("Main"); DeckCard3.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard3.B (1.0f, 1.0f); DeckCard3.A (Alignment.aZD);} else {e = false;}
			DeckCard4 = d.GetFirstGroup().A ("DeckCard4", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 493.79f, 17, 50, 46); if (DeckCard4 != null) { DeckCard4.a ("Main"); DeckCard4.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard4.B (1.0f, 1.0f); DeckCard4.A (Alignment.aZD);} else {e = false;}
			DeckCard5 = d.GetFirstGroup().A ("DeckCard5", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 548.79f, 17, 50, 46); if (DeckCard5 != null) { DeckCard5.a ("Main"); DeckCard5.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard5.B (1.0f, 1.0f); DeckCard5.A (Alignment.aZD);} else {e = false;}
			// Row steps are not uniform: y 17, 70, 124 and 178 give gaps of 53, 54 and 54 between
			// the tops of 46-tall boxes.
			DeckCard6 = d.GetFirstGroup().A ("DeckCard6", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 328.79f, 70, 50, 46); if (DeckCard6 != null) { DeckCard6.a ("Main"); DeckCard6.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard6.B (1.0f, 1.0f); DeckCard6.A (Alignment.aZD);} else {e = false;}
			DeckCard7 = d.GetFirstGroup().A ("DeckCard7", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 383.79f, 70, 50, 46); if (DeckCard7 != null) { DeckCard7.a ("Main"); DeckCard7.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard7.B (1.0f, 1.0f); DeckCard7.A (Alignment.aZD);} else {e = false;}
			DeckCard8 = d.GetFirstGroup().A ("DeckCard8", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 438.79f, 70, 50, 46); if (DeckCard8 != null) { DeckCard8.a ("Main"); DeckCard8.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard8.B (1.0f, 1.0f); DeckCard8.A (Alignment.aZD);} else {e = false;}
			DeckCard9 = d.GetFirstGroup().A ("DeckCard9", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 493.79f, 70, 50, 46); if (DeckCard9 != null) { DeckCard9.a ("Main"); DeckCard9.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard9.B (1.0f, 1.0f); DeckCard9.A (Alignment.aZD);} else {e = false;}
			DeckCard10 = d.GetFirstGroup().A ("DeckCard10", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 548.79f, 70, 50, 46); if (DeckCard10 != null) { DeckCard10.a ("Main"); DeckCard10.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard10.B (1.0f, 1.0f); DeckCard10.A (Alignment.aZD);} else {e = false;}
			// Unlike phone portrait, none of these boxes gets D(true); in tablet portrait D(true)
			// goes only to CardCustomButton, the four-colour toggle and its info button.
			DeckCard11 = d.GetFirstGroup().A ("DeckCard11", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 328.79f, 124, 50, 46); if (DeckCard11 != null) { DeckCard11.a ("Main"); DeckCard11.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard11.B (1.0f, 1.0f); DeckCard11.A (Alignment.aZD);} else {e = false;}
			DeckCard12 = d.GetFirstGroup().A ("DeckCard12", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 383.79f, 124, 50, 46); if (DeckCard12 != null) { DeckCard12.a ("Main"); DeckCard12.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard12.B (1.0f, 1.0f); DeckCard12.A (Alignment.aZD);} else {e = false;}
			DeckCard13 = d.GetFirstGroup().A ("DeckCard13", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 438.79f, 124, 50, 46); if (DeckCard13 != null) { DeckCard13.a ("Main"); DeckCard13.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard13.B (1.0f, 1.0f); DeckCard13.A (Alignment.aZD);} else {e = false;}
			DeckCard14 = d.GetFirstGroup().A ("DeckCard14", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 493.79f, 124, 50, 46); if (DeckCard14 != null) { DeckCard14.a ("Main"); DeckCard14.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard14.B (1.0f, 1.0f); DeckCard14.A (Alignment.aZD);} else {e = false;}
			DeckCard15 = d.GetFirstGroup().A ("DeckCard15", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 548.79f, 124, 50, 46); if (DeckCard15 != null) { DeckCard15.a ("Main"); DeckCard15.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard15.B (1.0f, 1.0f); DeckCard15.A (Alignment.aZD);} else {e = false;}
			// The fourth row ends at 178 + 46 = 224, inside CardsBackground's lower edge at 10 +
			// 220 = 230, and its x values keep the .79 offset, unlike phone portrait's fourth row.
			DeckCard16 = d.GetFirstGroup().A ("DeckCard16", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 328.79f, 178, 50, 46); if (DeckCard16 != null) { DeckCard16.a ("Main"); DeckCard16.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard16.B (1.0f, 1.0f); DeckCard16.A (Alignment.aZD);} else {e = false;}
			DeckCard17 = d.GetFirstGroup().A ("DeckCard17", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 383.79f, 178, 50, 46); if (DeckCard17 != null) { DeckCard17.a ("Main"); DeckCard17.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard17.B (1.0f, 1.0f); DeckCard17.A (Alignment.aZD);} else {e = false;}
			DeckCard18 = d.GetFirstGroup().A ("DeckCard18", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 438.79f, 178, 50, 46); if (DeckCard18 != null) { DeckCard18.a ("Main"); DeckCard18.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard18.B (1.0f, 1.0f); DeckCard18.A (Alignment.aZD);} else {e = false;}
			DeckCard19 = d.GetFirstGroup().A ("DeckCard19", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 493.79f, 178, 50, 46); if (DeckCard19 != null) { DeckCard19.a ("Main"); DeckCard19.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard19.B (1.0f, 1.0f); DeckCard19.A (Alignment.aZD);} else {e = false;}
			// DeckCard20 is the last control created; after it the e flag alone decides the return
			// value.
			DeckCard20 = d.GetFirstGroup().A ("DeckCard20", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 548.79f, 178, 50, 46); if (DeckCard20 != null) { DeckCard20.a ("Main"); DeckCard20.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard20.B (1.0f, 1.0f); DeckCard20.A (Alignment.aZD);} else {e = false;}
			

			//Validate
			if (e == false)
			{
				//Failure
				Log.e ("Could not add button(s) to window");
				// Tablet portrait attempts 40 controls, one more than the phone layouts because of
				// BackgroundPanel.
				return false;
			}


			//Success
			return true;
		}//End of method "AddTabletPortraitControls"


		/// <summary>
		/// Add windows to screen required for tablet landscape
		/// </summary>
		/// <param name="d">Decks window collection</param>
		/// <returns>Window or null</returns>
		public Window CreateTabletLandscapeWindow (Collection d)
		{
			//Variables
			MainWindow = null;

			//Configure window
			Window.WindowOptions e = new Window.WindowOptions(){Kind = Window.WindowKind.Standard, AutoX = 0, AutoY = 40, Width = 640, Height = 440, DragMode = Window.DragMode.None, ShowHideButton = true, ShowExtraButton = false, ShowTitleBar = true, FrameTextureKey = "MWIN_TEXBUT_DEFAULT", HideTextureKey = "MWIN_TEXBUT_DEFAULT", ExtraTextureKey = null, TextureKey = "MWIN_TEXBUT_NONE", FontKey = "Main", 
					TitleSource = "Card Decks", HideButtonText = "Back", ExtraButtonText = null, TitleKey = "Options_DecksTitle", HideButtonKey = "Common_ButtonGoBack", ExtraButtonKey = null};

			//UPDATE
			d.A (GameContext.Layout.TabletLandscape);

			//Create a new window with highest priority since this is the base window
			MainWindow = d.A ("MainWin", ref e);

			//Validate
			if (MainWindow == null)
			{
				//Failed
				Log.e ("Could not add window");
				// MainWindow stays null and AddTabletLandscapeControls is never called when the
				// window cannot be created.
				return null;
			}		
			// With AutoY 40 and Height 440 this window meets the same 480 total as the others; its
			// window-wide calls are identical to those of the other four layouts.
			MainWindow.SetTint (1.0f, 1.0f, 1.0f, 0.7f); MainWindow.SetButtonScaleXY (1.0f, 1.0f); MainWindow.SetAnchor (Alignment.aZD); MainWindow.SetScrollRange (0, 0);


			//Create buttons inside

			//Validate
			if (AddTabletLandscapeControls (MainWindow) == false)
			{
				//Failed
				Log.e ("Could not add buttons to window");
			}

			//Register this screen as the window's handler
			MainWindow.SetStateHandler (this);

			//Success
			return MainWindow;
		}//End of function "Add"


		/// <summary>
		/// Adds controls for the window of the tablet landscape layout
		/// </summary>
		/// <param name="d">Window to add to</param>
		/// <returns>True if success or false if failed</returns>
		public bool AddTabletLandscapeControls (Window d)
		{
			//Clear references
			BackgroundPanel = null; DeckButton = null; CardsBackground = null; CardsBackground2 = null; Card1Button = null; Card2Button = null; Card3Button = null;
			// Same field set as tablet portrait's list, cleared before the null check, so both
			// tablet layouts leave the same 40 fields null when given no window.
			Card4Button = null; Card5Button = null; Card6Button = null; Card7Button = null; Card8Button = null; Card9Button = null; Card10Button = null;
			// The background panel here is 596.23 by 370 from x 21.89, and CardsBackground2 spans
			// x 23 to 617 and y 315 to 370, 5 above the background panel's lower edge at 5 + 370 =
			// 375.
			Card11Button = null; Card12Button = null; CardCustomButton = null; FourColsLockToggle = null; FourColsLockLabel = null; FourColsLockInfoButton = null; DeckCard1 = null;
			// In tablet landscape no control receives D(true), unlike the other phone and tablet
			// layouts, where CardCustomButton and the four-colour toggle and info button all
			// receive it.
			DeckCard2 = null; DeckCard3 = null; DeckCard4 = null; DeckCard5 = null; DeckCard6 = null; DeckCard7 = null; DeckCard8 = null;
			DeckCard9 = null; DeckCard10 = null; DeckCard11 = null; DeckCard12 = null; DeckCard13 = null; DeckCard14 = null; DeckCard15 = null;
			DeckCard16 = null; DeckCard17 = null; DeckCard18 = null; DeckCard19 = null; DeckCard20 = null;

			//Validate
			if (d == null)
			{
				//Failed
				Log.e ("No window");
				// A null window returns false with all tablet landscape fields already cleared.
				return false;
			}


			//state
			bool e = true;

			//Background
			BackgroundPanel = d.GetFirstGroup().A ("Bg", MenuItem.MenuItemKind.Bdz, "Back1", "", 21.89f, 5, 596.23f, 370); if (BackgroundPanel != null) { BackgroundPanel.a ("Main"); BackgroundPanel.B (1.0f, 1.0f, 1.0f, 0.7f); BackgroundPanel.B (1.1f, 1.2f); BackgroundPanel.A (Alignment.aZD); } else {e = false;}
			//Deck
			DeckButton = d.GetFirstGroup().A ("Deck", MenuItem.MenuItemKind.BEd, "MWIN_TEXBUT_DEFAULT", "Unset", 53.38f, 20, 252.83f, 210); if (DeckButton != null) { DeckButton.a ("Main"); DeckButton.B (1.0f, 1.0f, 1.0f, 0.7f); DeckButton.B (0.9f, 0.9f); DeckButton.A (Alignment.aZD); } else {e = false;}
			//Color - Cards
			CardsBackground = d.GetFirstGroup().A ("CardsBg", MenuItem.MenuItemKind.Bdz, "Black", "", 332.79f, 15, 261.83f, 240); if (CardsBackground != null) { CardsBackground.a ("Main"); CardsBackground.B (1.0f, 1.0f, 1.0f, 0.7f); CardsBackground.B (0.9f, 0.9f); CardsBackground.A (Alignment.aZD); } else {e = false;}
			//Color - Cards 2
			CardsBackground2 = d.GetFirstGroup().A ("CardsBg2", MenuItem.MenuItemKind.Bdz, "Black", "", 23f, 315, 594, 55); if (CardsBackground2 != null) { CardsBackground2.a ("Main"); CardsBackground2.B (1.0f, 1.0f, 1.0f, 0.7f); CardsBackground2.B (1.1f, 1.2f); CardsBackground2.A (Alignment.aZD); } else {e = false;}
			//Cards
			Card1Button = d.GetFirstGroup().A ("Card1", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 30, 320, 35, 45.0f); if (Card1Button != null) { Card1Button.a ("Main"); Card1Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card1Button.B (1.1f, 1.2f); Card1Button.A (Alignment.aZD); } else {e = false;}
			// Twelve cards share one row at y 320, x stepping about 49.545 from 30, so
			// Card12Button lands at 30 + 11 × 49.545 = 575.0 and its 35-wide box ends at 610,
			// inside CardsBackground2's right edge at 617.
			Card2Button = d.GetFirstGroup().A ("Card2", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 79.55f, 320, 35, 45.0f); if (Card2Button != null) { Card2Button.a ("Main"); Card2Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card2Button.B (1.1f, 1.2f); Card2Button.A (Alignment.aZD); } else {e = false;}
			Card3Button = d.GetFirstGroup().A ("Card3", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 129.09f, 320, 35, 45.0f); if (Card3Button != null) { Card3Button.a ("Main"); Card3Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card3Button.B (1.1f, 1.2f); Card3Button.A (Alignment.aZD); } else {e = false;}
			Card4Button = d.GetFirstGroup().A ("Card4", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 178.64f, 320, 35, 45.0f); if (Card4Button != null) { Card4Button.a ("Main"); Card4Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card4Button.B (1.1f, 1.2f); Card4Button.A (Alignment.aZD); } else {e = false;}
			// Card5Button is at 30 + 4 × 49.545 = 228.18, matching the value given; each x here is
			// that step rounded to two decimals.
			Card5Button = d.GetFirstGroup().A ("Card5", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 228.18f, 320, 35, 45.0f); if (Card5Button != null) { Card5Button.a ("Main"); Card5Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card5Button.B (1.1f, 1.2f); Card5Button.A (Alignment.aZD); } else {e = false;}
			Card6Button = d.GetFirstGroup().A ("Card6", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 277.73f, 320, 35, 45.0f); if (Card6Button != null) { Card6Button.a ("Main"); Card6Button.B (1.0f, 1.0f, 1.0f, 0.7f); Card6Button.B (1.1f, 1.2f); Card6Button.A (Alignment.aZD); } else {e = false;}
			// From Card7Button on, tint alpha is 1.0 and scale 1.0 by 1.0, against 0.7 and 1.1 by
			// 1.2 for Card1Button to Card6Button, the same split tablet portrait makes between its
			// two rows.
			Card7Button = d.GetFirstGroup().A ("Card7", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 327.27f, 320, 35, 45.0f); if (Card7Button != null) { Card7Button.a ("Main"); Card7Button.B (1.0f, 1.0f, 1.0f, 1.0f); Card7Button.B (1.0f, 1.0f); Card7Button.A (Alignment.aZD); } else {e = false;}
			Card8Button = d.GetFirstGroup().A ("Card8", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 376.82f, 320, 35, 45.0f); if (Card8Button != null) { Card8Button.a ("Main"); Card8Button.B (1.0f, 1.0f, 1.0f, 1.0f); Card8Button.B (1.0f, 1.0f); Card8Button.A (Alignment.aZD); } else {e = false;}
			Card9Button = d.GetFirstGroup().A ("Card9", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 426.36f, 320, 35, 45.0f); if (Card9Button != null) { Card9Button.a ("Main"); Card9Button.B (1.0f, 1.0f, 1.0f, 1.0f); Card9Button.B (1.0f, 1.0f); Card9Button.A (Alignment.aZD); } else {e = false;}
			Card10Button = d.GetFirstGroup().A ("Card10", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 475.91f, 320, 35, 45.0f); if (Card10Button != null) { Card10Button.a ("Main"); Card10Button.B (1.0f, 1.0f, 1.0f, 1.0f); Card10Button.B (1.0f, 1.0f); Card10Button.A (Alignment.aZD); } else {e = false;}
			Card11Button = d.GetFirstGroup().A ("Card11", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 525.45f, 320, 35, 45.0f); if (Card11Button != null) { Card11Button.a ("Main"); Card11Button.B (1.0f, 1.0f, 1.0f, 1.0f); Card11Button.B (1.0f, 1.0f); Card11Button.A (Alignment.aZD); } else {e = false;}
			// Card12Button's box runs from y 320 to 365, inside CardsBackground2's 315 to 370 with
			// 5 to spare above and below.
			Card12Button = d.GetFirstGroup().A ("Card12", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "", 575.0f, 320, 35, 45.0f); if (Card12Button != null) { Card12Button.a ("Main"); Card12Button.B (1.0f, 1.0f, 1.0f, 1.0f); Card12Button.B (1.0f, 1.0f); Card12Button.A (Alignment.aZD); } else {e = false;}
			//Custom Card YES/NO
			CardCustomButton = d.GetFirstGroup().A ("CardCustom", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "Use Photo", 535f, 285, 75, 25); if (CardCustomButton != null) { CardCustomButton.a ("Main"); CardCustomButton.B (1.0f, 1.0f, 1.0f, 0.7f); CardCustomButton.B (0.75f, 0.9f); CardCustomButton.A (Alignment.aZD); CardCustomButton.C ("Decks_CardCustom"); } else {e = false;}
			//Four colours lock
			FourColsLockToggle = d.GetFirstGroup().A ("FourColsLock", MenuItem.MenuItemKind.BED, "MWIN_TEXBUT_DEFAULT", "Unset", 52.48f, 267, 204.87f, 38.79f); if (FourColsLockToggle != null) { FourColsLockToggle.a ("Main"); FourColsLockToggle.B (1.0f, 1.0f, 1.0f, 0.7f); FourColsLockToggle.B (0.9f, 0.9f); FourColsLockToggle.A (Alignment.aZD); } else {e = false;}
			// The label is created after the toggle and placed above it: it spans y 245 to 269.91,
			// and the toggle spans 267 to 305.79, so their boxes share 2.91 units of height.
			FourColsLockLabel = d.GetFirstGroup().A ("FourColsLockText", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_NONE", "Use 4 Colours when applicable", 48.38f, 245, 266.83f, 24.91f); if (FourColsLockLabel != null) { FourColsLockLabel.a ("Main"); FourColsLockLabel.B (1.0f, 1.0f, 1.0f, 0.7f); FourColsLockLabel.B (0.9f, 0.9f); FourColsLockLabel.A (Alignment.aZD); FourColsLockLabel.C ("Decks_FourColsLockText"); } else {e = false;}
			// The info button starts at x 264.52, 7.17 right of the toggle's end at 52.48 + 204.87
			// = 257.35, and its y range 272 to 302 lies within the toggle's 267 to 305.79.
			FourColsLockInfoButton = d.GetFirstGroup().A ("FourColsLockInfo", MenuItem.MenuItemKind.BdZ, "MWIN_TEXBUT_DEFAULT", "?", 264.52f, 272, 41.97f, 30); if (FourColsLockInfoButton != null) { FourColsLockInfoButton.a ("Main"); FourColsLockInfoButton.B (1.0f, 1.0f, 1.0f, 0.7f); FourColsLockInfoButton.B (0.9f, 0.9f); FourColsLockInfoButton.A (Alignment.aZD); } else {e = false;}
			//Landscape card boxes
			DeckCard1 = d.GetFirstGroup().A ("DeckCard1", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 341.79f, 24, 44, 55.0f); if (DeckCard1 != null) { DeckCard1.a ("Main"); DeckCard1.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard1.B (1.0f, 1.0f); DeckCard1.A (Alignment.aZD);} else {e = false;}
			// DeckCard columns step 50 from 341.79, each 44 wide, so DeckCard5 ends at 585.79,
			// inside CardsBackground's right edge at 332.79 + 261.83 = 594.62.
			DeckCard2 = d.GetFirstGroup().A ("DeckCard2", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 391.79f, 24, 44, 55.0f); if (DeckCard2 != null) { DeckCard2.a ("Main"); DeckCard2.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard2.B (1.0f, 1.0f); DeckCard2.A (Alignment.aZD);} else {e = false;}
			DeckCard3 = d.GetFirstGroup().A ("DeckCard3", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 441.79f, 24, 44, 55.0f); if (DeckCard3 != null) { DeckCard3.a ("Main"); DeckCard3.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard3.B (1.0f, 1.0f); DeckCard3.A (Alignment.aZD);} else {e = false;}
			DeckCard4 = d.GetFirstGroup().A ("DeckCard4", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 491.79f, 24, 44, 55.0f); if (DeckCard4 != null) { DeckCard4.a ("Main"); DeckCard4.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard4.B (1.0f, 1.0f); DeckCard4.A (Alignment.aZD);} else {e = false;}
			DeckCard5 = d.GetFirstGroup().A ("DeckCard5", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 541.79f, 24, 44, 55.0f); if (DeckCard5 != null) { DeckCard5.a ("Main"); DeckCard5.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard5.B (1.0f, 1.0f); DeckCard5.A (Alignment.aZD);} else {e = false;}
			// Rows step 57 in y, at 24, 81, 138 and 195, for 55-tall boxes, leaving a 2-unit gap
			// between rows.
			DeckCard6 = d.GetFirstGroup().A ("DeckCard6", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 341.79f, 81, 44, 55.0f); if (DeckCard6 != null) { DeckCard6.a ("Main"); DeckCard6.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard6.B (1.0f, 1.0f); DeckCard6.A (Alignment.aZD);} else {e = false;}
			DeckCard7 = d.GetFirstGroup().A ("DeckCard7", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 391.79f, 81, 44, 55.0f); if (DeckCard7 != null) { DeckCard7.a ("Main"); DeckCard7.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard7.B (1.0f, 1.0f); DeckCard7.A (Alignment.aZD);} else {e = false;}
			DeckCard8 = d.GetFirstGroup().A ("DeckCard8", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 441.79f, 81, 44, 55.0f); if (DeckCard8 != null) { DeckCard8.a ("Main"); DeckCard8.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard8.B (1.0f, 1.0f); DeckCard8.A (Alignment.aZD);} else {e = false;}
			DeckCard9 = d.GetFirstGroup().A ("DeckCard9", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 491.79f, 81, 44, 55.0f); if (DeckCard9 != null) { DeckCard9.a ("Main"); DeckCard9.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard9.B (1.0f, 1.0f); DeckCard9.A (Alignment.aZD);} else {e = false;}
			DeckCard10 = d.GetFirstGroup().A ("DeckCard10", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 541.79f, 81, 44, 55.0f); if (DeckCard10 != null) { DeckCard10.a ("Main"); DeckCard10.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard10.B (1.0f, 1.0f); DeckCard10.A (Alignment.aZD);} else {e = false;}
			// DeckCard11 opens the third row: with five boxes per row, (11 − 1) / 5 = 2 gives the
			// row and the remainder 0 the column, so y = 24 + 2 × 57 = 138 and x is the first
			// column's 341.79.
			DeckCard11 = d.GetFirstGroup().A ("DeckCard11", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 341.79f, 138, 44, 55.0f); if (DeckCard11 != null) { DeckCard11.a ("Main"); DeckCard11.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard11.B (1.0f, 1.0f); DeckCard11.A (Alignment.aZD);} else {e = false;}
			DeckCard12 = d.GetFirstGroup().A ("DeckCard12", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 391.79f, 138, 44, 55.0f); if (DeckCard12 != null) { DeckCard12.a ("Main"); DeckCard12.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard12.B (1.0f, 1.0f); DeckCard12.A (Alignment.aZD);} else {e = false;}
			DeckCard13 = d.GetFirstGroup().A ("DeckCard13", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 441.79f, 138, 44, 55.0f); if (DeckCard13 != null) { DeckCard13.a ("Main"); DeckCard13.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard13.B (1.0f, 1.0f); DeckCard13.A (Alignment.aZD);} else {e = false;}
			DeckCard14 = d.GetFirstGroup().A ("DeckCard14", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 491.79f, 138, 44, 55.0f); if (DeckCard14 != null) { DeckCard14.a ("Main"); DeckCard14.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard14.B (1.0f, 1.0f); DeckCard14.A (Alignment.aZD);} else {e = false;}
			DeckCard15 = d.GetFirstGroup().A ("DeckCard15", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 541.79f, 138, 44, 55.0f); if (DeckCard15 != null) { DeckCard15.a ("Main"); DeckCard15.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard15.B (1.0f, 1.0f); DeckCard15.A (Alignment.aZD);} else {e = false;}
			// The fourth row uses whole x values 342 to 542, 0.21 right of the .79 columns above,
			// the same shift phone portrait makes in its fourth row.
			DeckCard16 = d.GetFirstGroup().A ("DeckCard16", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 342, 195, 44, 55.0f); if (DeckCard16 != null) { DeckCard16.a ("Main"); DeckCard16.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard16.B (1.0f, 1.0f); DeckCard16.A (Alignment.aZD);} else {e = false;}
			DeckCard17 = d.GetFirstGroup().A ("DeckCard17", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 392, 195, 44, 55.0f); if (DeckCard17 != null) { DeckCard17.a ("Main"); DeckCard17.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard17.B (1.0f, 1.0f); DeckCard17.A (Alignment.aZD);} else {e = false;}
			DeckCard18 = d.GetFirstGroup().A ("DeckCard18", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 442, 195, 44, 55.0f); if (DeckCard18 != null) { DeckCard18.a ("Main"); DeckCard18.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard18.B (1.0f, 1.0f); DeckCard18.A (Alignment.aZD);} else {e = false;}
			DeckCard19 = d.GetFirstGroup().A ("DeckCard19", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 492, 195, 44, 55.0f); if (DeckCard19 != null) { DeckCard19.a ("Main"); DeckCard19.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard19.B (1.0f, 1.0f); DeckCard19.A (Alignment.aZD);} else {e = false;}
			// DeckCard20 ends at y 195 + 55 = 250, inside CardsBackground's lower edge at 15 + 240
			// = 255.
			DeckCard20 = d.GetFirstGroup().A ("DeckCard20", MenuItem.MenuItemKind.Bdz, "MWIN_TEXBUT_DEFAULT", "", 542, 195, 44, 55.0f); if (DeckCard20 != null) { DeckCard20.a ("Main"); DeckCard20.B (1.0f, 1.0f, 1.0f, 0.7f); DeckCard20.B (1.0f, 1.0f); DeckCard20.A (Alignment.aZD);} else {e = false;}
			

			//Validate
			if (e == false)
			{
				//Failure
				Log.e ("Could not add button(s) to window");
				// Forty controls are attempted in tablet landscape as in tablet portrait, and one
				// failure changes only the return value.
				return false;
			}


			//Success
			return true;
		}//End of method "AddTabletLandscapeControls"



		/// <summary>
		/// Clear game windows and other references on screen so they can be re-added to the screen
		/// </summary>
		public override void ClearControlReferences ()
		{
			//Clear game windows and other references on screen so they can be re-added to the screen
			DecksPanel = null;
			// Only this screen's references are dropped; assigning null removes neither the
			// collection nor the window from whatever holds them.
			MainWindow = null;
			// Unlike each Add*Controls method, this list covers every MenuItem field from all five
			// layouts, so after it runs no field can still point at a control from an earlier
			// layout.
			BackgroundPanel = null; SetButton = null; DeckButton = null; LoadButton = null; NewButton = null; EditButton = null; DeleteButton = null;
			// Because the constructors call this before BindHost, every control field starts null,
			// and a Create*Window or ApplyLayout call is what fills them.
			CardsBackground = null; PrintButton = null; UploadButton = null; UnlockButton = null; FourColsLockLabel = null; FourColsLockToggle = null; FourColsLockInfoButton = null;
			TexQualLabel = null; TexQualToggle = null; TexQualNoteLabel = null; TexQualInfoButton = null; BackBackground = null; MoreButton = null; CardSelectButton = null;
			Card1Button = null; Card2Button = null; Card3Button = null; Card4Button = null; Card5Button = null; Card6Button = null; Card7Button = null;
			Card8Button = null; Card9Button = null; Card10Button = null; Card11Button = null; Card12Button = null; Card13Button = null; Card14Button = null;
			Card15Button = null; Card16Button = null; Card17Button = null; Card18Button = null; Card19Button = null; Card20Button = null; Card21Button = null;
			Card22Button = null; Card23Button = null; Card24Button = null; Card25Button = null; Card26Button = null; Card27Button = null; Card28Button = null;
			Card29Button = null; Card30Button = null; Card31Button = null; Card32Button = null; Card21EditButton = null; Card22EditButton = null; Card23EditButton = null;
			Card24EditButton = null; Card25EditButton = null; Card26EditButton = null; Card27EditButton = null; Card28EditButton = null; Card29EditButton = null; Card30EditButton = null;
			// CardsBackground2, CardCustomButton and the DeckCard fields appear only here and in
			// the phone and tablet clearing lists, never in the desktop one.
			Card31EditButton = null; Card32EditButton = null; CardsBackground2 = null; CardCustomButton = null; DeckCard1 = null; DeckCard2 = null; DeckCard3 = null;
			DeckCard4 = null; DeckCard5 = null; DeckCard6 = null; DeckCard7 = null; DeckCard8 = null; DeckCard9 = null; DeckCard10 = null;
			DeckCard11 = null; DeckCard12 = null; DeckCard13 = null; DeckCard14 = null; DeckCard15 = null; DeckCard16 = null; DeckCard17 = null;
			// Metrics is not cleared here; it keeps the value taken from Yd until a constructor or
			// BindHost sets it again.
			DeckCard18 = null; DeckCard19 = null; DeckCard20 = null;
		}//End of reference reset method
		#endregion
	} 
	#endregion
}
