using App.Pictures;
using Common;

namespace App.Options
{
	/// <summary>
	/// Generated layout of the players page: a window in the collection "Players" with the list of
	/// players and its play button, and the new player row: name, country and create.
	/// </summary>
	public class PlayersLayout : EventListener
	{
		public GameContext Screen;

		public Collection PlayersCollection;
		public Window MainWindow;

		public MenuItem PlayersLabel;
		public MenuItem PlayersList;
		public MenuItem PlayButton;
		public MenuItem NewPlayerLabel;
		public MenuItem NameEdit;
		public MenuItem CountryButton;
		public MenuItem CreateButton;

		public PlayersLayout(WindowInput input, Context context)
			: base(input, context)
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
			PlayersCollection = PageLayout.AddCollection(input, input.GetDefaultDesktop(), "Players");
			if (PlayersCollection == null) {
				return false;
			}
			MainWindow = PageLayout.AddWindow(PlayersCollection, "MainWin", "Players", null, true, 640, 480);
			if (MainWindow == null) {
				return false;
			}
			if (!this.AddButtons(MainWindow)) {
				Log.Error("Could not add buttons to window");
			}
			MainWindow.SetStateHandler(this);
			return true;
		}

		public bool AddButtons(Window window)
		{
			bool ok = true;
			PlayersLabel = PageLayout.AddItem(window, "PlayersText", MenuItem.MenuItemKind.Label, "Choose a player", null, 20, 40, 290, 25, ref ok);
			PlayersList = PageLayout.AddItem(window, "Players", MenuItem.MenuItemKind.List, " ", null, 20, 70, 290, 310, ref ok);
			PlayButton = PageLayout.AddItem(window, "Play", MenuItem.MenuItemKind.Button, "Play", null, 90, 395, 150, 35, ref ok);
			NewPlayerLabel = PageLayout.AddItem(window, "NewText", MenuItem.MenuItemKind.Label, "New player", null, 330, 40, 290, 25, ref ok);
			NameEdit = PageLayout.AddItem(window, "Name", MenuItem.MenuItemKind.EditBox, "", null, 330, 70, 290, 30, ref ok);
			CountryButton = PageLayout.AddItem(window, "Country", MenuItem.MenuItemKind.Button, "Country", null, 330, 110, 290, 30, ref ok);
			CreateButton = PageLayout.AddItem(window, "Create", MenuItem.MenuItemKind.Button, "Create", null, 400, 150, 150, 35, ref ok);
			return ok;
		}

		/// <summary>Drops the references; the items stay in their window.</summary>
		public override void ClearControls()
		{
			PlayersCollection = null;
			MainWindow = null;
			PlayersLabel = null;
			PlayersList = null;
			PlayButton = null;
			NewPlayerLabel = null;
			NameEdit = null;
			CountryButton = null;
			CreateButton = null;
		}
	}
}
