using App.Pictures;
using Common;

namespace App.Options
{
	/// <summary>
	/// Generated layout of the game over screen: one window in the collection "GameOver" with a
	/// bar along the bottom of the screen. The bar starts with its background (aqZ), so every item
	/// from aqZ on fades with it: the score line, the music and text toggles, and the menu, new
	/// game, high scores and submit buttons. The board above stays visible.
	/// </summary>
	public class bY : EventListener
	{
		public GameContext aqx;

		public Collection GameOverCollection;
		public Window aqy;

		public MenuItem aqZ;	// Bar background
		public MenuItem aRa;	// Score and time
		public MenuItem aqz;	// Music toggle
		public MenuItem aRA;	// Text toggle
		public MenuItem aRc;	// Menu
		public MenuItem aRb;	// New game
		public MenuItem aRC;	// High scores
		public MenuItem aRB;	// Submit score

		public bY(Context context)
			: base(context)
		{
			aqx = null;
			this.ClearControls();
			if (context != null) {
				this.Bind(context);
				OwnerDesktop = context.GetOwnerDesktop();
			}
			if (OwnerDesktop != null) {
				aqx = OwnerDesktop.GameContext;
			}
		}

		/// <summary>Makes the window on the input's default desktop.</summary>
		public override bool Initialize(WindowInput input)
		{
			if (input == null) {
				Log.Error("No mwinp");
				return false;
			}
			GameOverCollection = PageLayout.AddCollection(input, input.GetDefaultDesktop(), "GameOver");
			if (GameOverCollection == null) {
				return false;
			}
			aqy = PageLayout.AddWindow(GameOverCollection, "MainWin", null, null, false, 640, 480);
			if (aqy == null) {
				return false;
			}
			if (!this.AddButtons(aqy)) {
				Log.Error("Could not add buttons to window");
			}
			aqy.SetStateHandler(this);
			return true;
		}

		public bool AddButtons(Window window)
		{
			bool ok = true;
			aqZ = PageLayout.AddItem(window, "Bar", MenuItem.MenuItemKind.Static, " ", null, 0, 400, 640, 80, ref ok);
			aRa = PageLayout.AddItem(window, "Score", MenuItem.MenuItemKind.Display, "", null, 10, 405, 300, 25, ref ok);
			aqz = PageLayout.AddItem(window, "Music", MenuItem.MenuItemKind.Button, "Music", null, 320, 405, 150, 25, ref ok);
			aRA = PageLayout.AddItem(window, "Text", MenuItem.MenuItemKind.Button, "Text", null, 475, 405, 155, 25, ref ok);
			aRc = PageLayout.AddItem(window, "Menu", MenuItem.MenuItemKind.Button, "Menu", "Common_ButtonMenuCaps", 10, 440, 150, 30, ref ok);
			aRb = PageLayout.AddItem(window, "NewGame", MenuItem.MenuItemKind.Button, "New game", null, 170, 440, 150, 30, ref ok);
			aRC = PageLayout.AddItem(window, "Scores", MenuItem.MenuItemKind.Button, "High scores", null, 330, 440, 150, 30, ref ok);
			aRB = PageLayout.AddItem(window, "Submit", MenuItem.MenuItemKind.Button, "Submit score", null, 490, 440, 140, 30, ref ok);
			return ok;
		}

		/// <summary>Drops the references; the items stay in their window.</summary>
		public override void ClearControls()
		{
			GameOverCollection = null;
			aqy = null;
			aqZ = null;
			aRa = null;
			aqz = null;
			aRA = null;
			aRc = null;
			aRb = null;
			aRC = null;
			aRB = null;
		}
	}
}
