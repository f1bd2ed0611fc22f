using App.Pictures;
using Common;

namespace App.Options
{
	/// <summary>
	/// Generated layout of the statistics page: a window in the collection "Statistics" with the
	/// game's name and the statistics text. A adds the same two items to the main menu's panel
	/// (menu type 2). Both sets live on (the window input builds the window once); SelectItems
	/// points the fields at the window's set for the statistics state and at the panel's
	/// otherwise.
	/// </summary>
	public class StatisticsLayout : EventListener
	{
		public GameContext Screen;

		public Collection StatisticsCollection;
		public Window MainWindow;

		public MenuItem GameLabel;
		public MenuItem StatsText;

		private MenuItem[] windowItems;
		private MenuItem[] panelItems;

		public StatisticsLayout(Context context)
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
			StatisticsCollection = PageLayout.AddCollection(input, input.GetDefaultDesktop(), "Statistics");
			if (StatisticsCollection == null) {
				return false;
			}
			MainWindow = PageLayout.AddWindow(StatisticsCollection, "MainWin", "Statistics", null, true, 640, 480);
			if (MainWindow == null) {
				return false;
			}
			if (!this.AddButtons(MainWindow, 20, 40, 600, 420)) {
				Log.Error("Could not add buttons to window");
			}
			MainWindow.SetStateHandler(this);
			windowItems = new MenuItem[] { GameLabel, StatsText };
			return true;
		}

		/// <summary>Adds the items to the main menu's panel window.</summary>
		public bool A(Window window)
		{
			bool ok = AddButtons(window, 240, 120, 380, 260);
			panelItems = new MenuItem[] { GameLabel, StatsText };
			return ok;
		}

		/// <summary>Points the fields at the window's items for the page's own state, else at the panel's.</summary>
		public void SelectItems(Tutorials.CacheKey ownState)
		{
			MenuItem[] items = (Yd != null && windowItems != null && Yd.h() == ownState) ? windowItems : panelItems;
			if (items != null) {
				GameLabel = items[0];
				StatsText = items[1];
			}
		}

		public bool AddButtons(Window window, float x, float y, float w, float h)
		{
			bool ok = true;
			GameLabel = PageLayout.AddItem(window, "Game", MenuItem.MenuItemKind.Label, "", null, x, y, w, 25, ref ok);
			StatsText = PageLayout.AddItem(window, "Stats", MenuItem.MenuItemKind.TextBox, " ", null, x, y + 30, w, h - 30, ref ok);
			return ok;
		}

		/// <summary>
		/// Drops the references before the panel is built again; the window's own items are kept
		/// for the page's state.
		/// </summary>
		public override void ClearControls()
		{
			panelItems = null;
			GameLabel = null;
			StatsText = null;
		}
	}
}
