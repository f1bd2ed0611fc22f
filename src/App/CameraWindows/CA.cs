using App.Options;
using App.Pictures;
using Common;

namespace App.CameraWindows
{
	/// <summary>
	/// Generated layout of the main menu: one 640x480 window in the collection "Main" with the games
	/// list on the left (the list starts level with the game's name), the game's name, the player,
	/// go online and menu type controls on top, the area the menu type panels fill (x 240 to 620,
	/// y 120 to 380), the play buttons, and the row of menu buttons, which ends with the exit button
	/// so the panels can add their items after it. Fields left null belong to the phone and tablet
	/// layouts, which the logic hides or skips on the desktop.
	/// </summary>
	public class CA : EventListener
	{
		public GameContext arR;

		public Collection MainCollection;
		public Window MainWindow;

		// Games list.
		public MenuItem arz;	// Game name heading
		public MenuItem aSl;	// Frame of the list
		public MenuItem art;	// Games list
		public MenuItem aru;	// Credits

		// Top row.
		public MenuItem aSJ;	// Player
		public MenuItem ars;	// Go online
		public MenuItem aSD;	// Menu type

		// Play buttons.
		public MenuItem aSd;	// Start
		public MenuItem aSE;	// Continue
		public MenuItem aSe;	// New game

		// Menu buttons, in row order from aSf to aSK.
		public MenuItem aSf;	// Games
		public MenuItem aSG;	// Videos
		public MenuItem aSg;	// Awards
		public MenuItem aSh;	// Tips
		public MenuItem aSI;	// DLC
		public MenuItem aSH;	// Share
		public MenuItem aSi;	// Other games
		public MenuItem aSj;	// Options
		public MenuItem aSK;	// Exit

		// Phone and tablet layouts.
		public MenuItem aSL;	// More
		public MenuItem aSB;
		public MenuItem aSC;
		public MenuItem aSa;
		public MenuItem aSb;
		public MenuItem aSc;
		public MenuItem aSk;
		public MenuItem arU;
		public MenuItem arV;
		public MenuItem arW;
		public MenuItem arX;
		public MenuItem arY;
		public MenuItem arZ;
		public MenuItem arv;
		public MenuItem arw;
		public MenuItem arx;
		public MenuItem ary;

		public CA(WindowInput input, Context context)
			: base(input, context)
		{
			arR = null;
			this.ClearControls();
			if (context != null) {
				this.Bind(context);
			}
			if (OwnerDesktop != null) {
				arR = OwnerDesktop.GameContext;
			}
		}

		public new void Bind(Context context)
		{
			Log.Assert(context != null && context.GetOwnerDesktop() != null, "");
			base.Bind(context);
			OwnerDesktop = context.GetOwnerDesktop();
			arR = OwnerDesktop.GameContext;
		}

		/// <summary>Makes the windows on the input's default desktop.</summary>
		public override bool Initialize(WindowInput input)
		{
			if (input == null) {
				Log.Error("No mwinp");
				return false;
			}
			MainCollection = PageLayout.AddCollection(input, input.GetDefaultDesktop(), "Main");
			if (MainCollection == null) {
				return false;
			}
			MainWindow = PageLayout.AddWindow(MainCollection, "MainWin", null, null, false, 640, 480);
			if (MainWindow == null) {
				return false;
			}
			if (!this.AddButtons(MainWindow)) {
				Log.Error("Could not add buttons to window");
			}
			MainWindow.SetStateHandler(this);
			return true;
		}

		/// <summary>
		/// Adds the menu items. The exit button must stay the last item: the menu type panels are
		/// added after it and removed back to it.
		/// </summary>
		public bool AddButtons(Window window)
		{
			bool ok = true;

			arz = PageLayout.AddItem(window, "GameName", MenuItem.MenuItemKind.Display, "", null, 240, 15, 380, 30, ref ok);
			aSl = PageLayout.AddItem(window, "GamesFrame", MenuItem.MenuItemKind.Static, " ", null, 15, 15, 210, 370, ref ok);
			art = PageLayout.AddItem(window, "Games", MenuItem.MenuItemKind.List, " ", null, 20, 20, 200, 360, ref ok);
			aru = PageLayout.AddItem(window, "Credits", MenuItem.MenuItemKind.Button, "Credits", null, 20, 395, 200, 30, ref ok);

			aSJ = PageLayout.AddItem(window, "Player", MenuItem.MenuItemKind.Button, "Player", null, 240, 50, 230, 28, ref ok);
			ars = PageLayout.AddItem(window, "GoOnline", MenuItem.MenuItemKind.Button, "Go online", "Misc_GoOnline", 480, 50, 140, 28, ref ok);
			aSD = PageLayout.AddItem(window, "MenuType", MenuItem.MenuItemKind.Selector, "Game", null, 240, 85, 380, 28, ref ok);

			aSd = PageLayout.AddItem(window, "Start", MenuItem.MenuItemKind.Button, "Play", null, 240, 390, 120, 35, ref ok);
			aSE = PageLayout.AddItem(window, "Continue", MenuItem.MenuItemKind.Button, "Continue", null, 370, 390, 120, 35, ref ok);
			aSe = PageLayout.AddItem(window, "NewGame", MenuItem.MenuItemKind.Button, "New game", null, 500, 390, 120, 35, ref ok);

			aSf = PageLayout.AddItem(window, "GamesMenu", MenuItem.MenuItemKind.Button, "Games", null, 5, 440, 66, 30, ref ok);
			aSG = PageLayout.AddItem(window, "Videos", MenuItem.MenuItemKind.Button, "Videos", null, 76, 440, 66, 30, ref ok);
			aSg = PageLayout.AddItem(window, "Awards", MenuItem.MenuItemKind.Button, "Awards", null, 147, 440, 66, 30, ref ok);
			aSh = PageLayout.AddItem(window, "Tips", MenuItem.MenuItemKind.Button, "Tips", null, 218, 440, 66, 30, ref ok);
			aSI = PageLayout.AddItem(window, "Dlc", MenuItem.MenuItemKind.Button, "DLC", null, 289, 440, 66, 30, ref ok);
			aSH = PageLayout.AddItem(window, "Share", MenuItem.MenuItemKind.Button, "Share", null, 360, 440, 66, 30, ref ok);
			aSi = PageLayout.AddItem(window, "OtherGames", MenuItem.MenuItemKind.Button, "Other games", "Main_OtherGames", 431, 440, 66, 30, ref ok);
			aSj = PageLayout.AddItem(window, "Options", MenuItem.MenuItemKind.Button, "Options", null, 502, 440, 66, 30, ref ok);
			aSK = PageLayout.AddItem(window, "Exit", MenuItem.MenuItemKind.Button, "Exit", null, 573, 440, 62, 30, ref ok);

			if (!ok) {
				Log.Error("Could not add button(s) to window");
			}
			return ok;
		}

		/// <summary>
		/// Drops the references before the window is built. The window input builds a page's
		/// windows once, when the page is registered, and keeps them for the page's life, so once
		/// built the references stay valid and are kept when the menu clears them before leaving.
		/// </summary>
		public override void ClearControls()
		{
			if (MainWindow != null) {
				return;
			}
			MainCollection = null;
			MainWindow = null;
			arz = null;
			aSl = null;
			art = null;
			aru = null;
			aSJ = null;
			ars = null;
			aSD = null;
			aSd = null;
			aSE = null;
			aSe = null;
			aSf = null;
			aSG = null;
			aSg = null;
			aSh = null;
			aSI = null;
			aSH = null;
			aSi = null;
			aSj = null;
			aSK = null;
			aSL = null;
			aSB = null;
			aSC = null;
			aSa = null;
			aSb = null;
			aSc = null;
			aSk = null;
			arU = null;
			arV = null;
			arW = null;
			arX = null;
			arY = null;
			arZ = null;
			arv = null;
			arw = null;
			arx = null;
			ary = null;
		}
	}
}
