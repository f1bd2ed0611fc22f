using App.Pictures;
using Common;

namespace App.Options
{
	/// <summary>
	/// Generated layout of the in-game menu: a window in the collection "InGame" with a column of
	/// buttons: resume, new game, undo, hint, rules, high scores, options and main menu.
	/// </summary>
	public class InGameLayout : EventListener
	{
		public GameContext Screen;

		public Collection InGameCollection;
		public Window arj;

		public MenuItem ResumeButton;
		public MenuItem NewGameButton;
		public MenuItem UndoButton;
		public MenuItem HintButton;
		public MenuItem RulesButton;
		public MenuItem ScoresButton;
		public MenuItem OptionsButton;
		public MenuItem MenuButton;

		public InGameLayout(Context context)
			: base(context)
		{
			Screen = null;
			this.ClearControls();
			if (context != null) {
				this.Bind(context);
				OwnerDesktop = context.GetOwnerDesktop();
			}
			if (OwnerDesktop != null) {
				Screen = OwnerDesktop.GameContext;
			}
		}

		/// <summary>Makes the window on the input's default desktop.</summary>
		public override bool Initialize(WindowInput input)
		{
			if (input == null) {
				Log.Error("No mwinp");
				return false;
			}
			InGameCollection = PageLayout.AddCollection(input, input.GetDefaultDesktop(), "InGame");
			if (InGameCollection == null) {
				return false;
			}
			arj = PageLayout.AddWindow(InGameCollection, "MainWin", "Menu", null, false, 640, 480);
			if (arj == null) {
				return false;
			}
			if (!this.AddButtons(arj)) {
				Log.Error("Could not add buttons to window");
			}
			arj.SetStateHandler(this);
			return true;
		}

		public bool AddButtons(Window window)
		{
			bool ok = true;
			ResumeButton = PageLayout.AddItem(window, "Resume", MenuItem.MenuItemKind.Button, "Resume", null, 220, 50, 200, 35, ref ok);
			NewGameButton = PageLayout.AddItem(window, "NewGame", MenuItem.MenuItemKind.Button, "New game", null, 220, 95, 200, 35, ref ok);
			UndoButton = PageLayout.AddItem(window, "Undo", MenuItem.MenuItemKind.Button, "Undo", null, 220, 140, 200, 35, ref ok);
			HintButton = PageLayout.AddItem(window, "Hint", MenuItem.MenuItemKind.Button, "Hint", null, 220, 185, 200, 35, ref ok);
			RulesButton = PageLayout.AddItem(window, "Rules", MenuItem.MenuItemKind.Button, "Rules", "InGame_Rules", 220, 230, 200, 35, ref ok);
			ScoresButton = PageLayout.AddItem(window, "Scores", MenuItem.MenuItemKind.Button, "High scores", null, 220, 275, 200, 35, ref ok);
			OptionsButton = PageLayout.AddItem(window, "Options", MenuItem.MenuItemKind.Button, "Options", null, 220, 320, 200, 35, ref ok);
			MenuButton = PageLayout.AddItem(window, "Menu", MenuItem.MenuItemKind.Button, "Main menu", null, 220, 365, 200, 35, ref ok);
			return ok;
		}

		/// <summary>Drops the references; the items stay in their window.</summary>
		public override void ClearControls()
		{
			InGameCollection = null;
			arj = null;
			ResumeButton = null;
			NewGameButton = null;
			UndoButton = null;
			HintButton = null;
			RulesButton = null;
			ScoresButton = null;
			OptionsButton = null;
			MenuButton = null;
		}
	}
}
