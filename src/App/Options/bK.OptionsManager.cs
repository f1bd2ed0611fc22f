using App.Menus;
using App.Pictures;
using Common;
using Engine;
using Tutorials;

namespace App.Options
{
	/// <summary>
	/// Options manager: the options menu (aeK) with the registered options pages (general,
	/// display, sounds) and its other entries, the camera editor (aek), the play camera (ael), the
	/// lights (aem), the table layouts (aeM), the controllers (aeN) and the keys (aeO). Each
	/// entry of the menu shows or hides with one of the thirteen platform flags of the
	/// constructor, in menu order.
	/// </summary>
	public class bK
	{
		public static readonly CacheKey aeK = new CacheKey("GMSo");	// Options menu.
		public static readonly CacheKey aek = new CacheKey("CAMe");	// Camera editor.
		public static readonly CacheKey ael = new CacheKey("CAMp");	// Play camera.
		public static readonly CacheKey aem = new CacheKey("LITo");	// Lights.
		public static readonly CacheKey aeM = new CacheKey("LAYl");	// Table layouts.
		public static readonly CacheKey aeN = new CacheKey("CTLo");	// Controllers.
		public static readonly CacheKey aeO = new CacheKey("KEYo");	// Keys.

		/// <summary>Draws the game into a rectangle (the camera pages' background).</summary>
		public delegate void bsb(in Dimension area, bool clear);

		/// <summary>Entries of the options menu after the registered pages, one per flag.</summary>
		private static readonly string[] EntryTexts = new string[] {
			"Cards", "Camera", "Play camera", "Table layouts", "Lights", "Awards", "Keys",
			"Videos", "Rules", "Controllers", "Credits", "Statistics", "High scores"
		};

		private static readonly CacheKey[] EntryKeys = new CacheKey[] {
			bn.aGI, aek, ael, aeM, aem, MainMenuScreen.StateAwards, aeO,
			MainMenuScreen.StateVideos, MainMenuScreen.StateHelp, aeN, MainMenuScreen.StateFinish, MainMenuScreen.StateStats, MainMenuScreen.StateScores
		};

		private GameBoard board;
		private DisplaySettings settings;
		private MainMenuScreen screens;
		private WindowInput input;
		private bL sets;
		private GamePadCursor cursor;
		private bool[] entryShown;
		private cp.bst getOptions;
		private cp.bsu isMainMenu;
		private cp.bsv hybridSupported;
		private cp.bsw back;
		private bsb drawBackground;
		private cQ.btd refreshBoard;
		private CameraEditorPanel.CameraProvider cameras;
		private CameraEditorPanel.RefreshCallback refreshView;
		private co.bsr getLights;
		private co.bss applyLights;
		private cQ.btc getSets;
		private string layoutsNote;
		private cO.bsp getKeys;
		private cO.bsq showMouseControls;

		private OptionsMenuPage menuPage;
		private CameraEditorPanel cameraPage;
		private PlayCameraPanel playCameraPage;
		private LightsPage lightsPage;
		private LayoutsPage layoutsPage;
		private ControllerOptionsPanel controllersPage;
		private KeysPage keysPage;

		public bK(GameBoard board, DisplaySettings settings, MainMenuScreen screens, WindowInput input, bL sets, GamePadCursor cursor,
			bool showCards, bool showCamera, bool showPlayCamera, bool showLayouts, bool showLights, bool showAwards, bool showKeys,
			bool showVideos, bool showRules, bool showControllers, bool showCredits, bool showStatistics, bool showScores,
			cp.bst getOptions, cp.bsu isMainMenu, cp.bsv hybridSupported, cp.bsw back, bsb drawBackground, cQ.btd refreshBoard,
			CameraEditorPanel.CameraProvider cameras, CameraEditorPanel.RefreshCallback refreshView, co.bsr getLights, co.bss applyLights,
			cQ.btc getSets, string layoutsNote, cO.bsp getKeys, cO.bsq showMouseControls)
		{
			this.board = board;
			this.settings = settings;
			this.screens = screens;
			this.input = input;
			this.sets = sets;
			this.cursor = cursor;
			this.entryShown = new bool[] {
				showCards, showCamera, showPlayCamera, showLayouts, showLights, showAwards, showKeys,
				showVideos, showRules, showControllers, showCredits, showStatistics, showScores
			};
			this.getOptions = getOptions;
			this.isMainMenu = isMainMenu;
			this.hybridSupported = hybridSupported;
			this.back = back;
			this.drawBackground = drawBackground;
			this.refreshBoard = refreshBoard;
			this.cameras = cameras;
			this.refreshView = refreshView;
			this.getLights = getLights;
			this.applyLights = applyLights;
			this.getSets = getSets;
			this.layoutsNote = layoutsNote;
			this.getKeys = getKeys;
			this.showMouseControls = showMouseControls;
			Log.B(screens != null, "No screens.");

			menuPage = new OptionsMenuPage(screens, this);
			for (int i = 0; i < EntryTexts.Length; i++) {
				if (entryShown[i]) {
					menuPage.AddEntry(EntryTexts[i], EntryKeys[i]);
				}
			}
			cameraPage = new CameraEditorPanel(input, screens, cameras, refreshView, drawBackground, isMainMenu, back);
			playCameraPage = new PlayCameraPanel(input, screens, cameras, refreshView, drawBackground, isMainMenu, back);
			lightsPage = new LightsPage(screens, getLights, applyLights, back);
			layoutsPage = new LayoutsPage(screens, sets ?? getSets?.Invoke(), refreshBoard, back, layoutsNote);
			controllersPage = new ControllerOptionsPanel(screens, cursor, back);
			keysPage = new KeysPage(screens, getKeys, showMouseControls);
		}

		/// <summary>The options menu, where options pages are registered.</summary>
		public OptionsMenuPage A(bool allowNull)
		{
			Log.B(allowNull || menuPage != null, "No options menu.");
			return menuPage;
		}

		/// <summary>The table layouts page.</summary>
		public LayoutsPage c(bool allowNull)
		{
			Log.B(allowNull || layoutsPage != null, "No layouts page.");
			return layoutsPage;
		}

		/// <summary>
		/// Registers the manager's pages, and a stand-in for each registered options page, with
		/// the page registry.
		/// </summary>
		public bool A()
		{
			bool ok = true;
			ok &= screens.A(aeK, menuPage);
			ok &= screens.A(aek, cameraPage);
			ok &= screens.A(ael, playCameraPage);
			ok &= screens.A(aem, lightsPage);
			ok &= screens.A(aeM, layoutsPage);
			ok &= screens.A(aeN, controllersPage);
			ok &= screens.A(aeO, keysPage);
			foreach (cp.f page in menuPage.GetPages()) {
				ok &= screens.A(page.bAr, new OptionPageHost(screens, page));
			}
			if (!ok) {
				Log.e("Could not register the options pages.");
			}
			return ok;
		}

		/// <summary>Opens an options page, and keeps it as the last one opened.</summary>
		public void OpenPage(CacheKey key, Desktop desktop)
		{
			bi.Options options = getOptions?.Invoke();
			if (options != null) {
				options.OptionsSubScreenId = key;
			}
			// The camera pages edit the chosen view, as the game menu opens them (GameMenu.SelectGameType).
			if (key == aek || key == ael) {
				cameras?.Invoke()?.a(-1);
			}
			desktop.A(key, null);
		}

		/// <summary>Per-frame update: the options pages change only on input, so nothing fails here.</summary>
		public bool b()
		{
			return true;
		}

		/// <summary>Render pass of every frame: the pages draw themselves, the camera pages their background.</summary>
		public void C()
		{
		}
	}
}
