using App.Pictures;
using Common;

namespace App.Options
{
	/// <summary>
	/// Generated layout of the high scores page: a window in the collection "Scores" with the
	/// choice of local or world scores, the date range, the list of scores and a status line. A
	/// adds the same items to the main menu's panel (menu type 3). Both sets live on (the window
	/// input builds the window once); SelectItems points the fields at the window's set for the
	/// scores state and at the panel's otherwise.
	/// </summary>
	public class ScoresLayout : EventListener
	{
		public GameContext Screen;

		public Collection ScoresCollection;
		public Window MainWindow;

		public MenuItem WhichChoice;
		public MenuItem RangeChoice;
		public MenuItem ScoresText;
		public MenuItem StatusLabel;

		private MenuItem[] windowItems;
		private MenuItem[] panelItems;

		public ScoresLayout(Context context)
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
			ScoresCollection = PageLayout.AddCollection(input, input.GetDefaultDesktop(), "Scores");
			if (ScoresCollection == null) {
				return false;
			}
			MainWindow = PageLayout.AddWindow(ScoresCollection, "MainWin", "High Scores", null, true, 640, 480);
			if (MainWindow == null) {
				return false;
			}
			if (!this.AddButtons(MainWindow, 20, 40, 600, 420)) {
				Log.Error("Could not add buttons to window");
			}
			MainWindow.SetStateHandler(this);
			windowItems = new MenuItem[] { WhichChoice, RangeChoice, ScoresText, StatusLabel };
			return true;
		}

		/// <summary>Adds the items to the main menu's panel window.</summary>
		public bool A(Window window)
		{
			bool ok = AddButtons(window, 240, 120, 380, 260);
			panelItems = new MenuItem[] { WhichChoice, RangeChoice, ScoresText, StatusLabel };
			return ok;
		}

		/// <summary>Points the fields at the window's items for the page's own state, else at the panel's.</summary>
		public void SelectItems(Tutorials.CacheKey ownState)
		{
			MenuItem[] items = (Yd != null && windowItems != null && Yd.h() == ownState) ? windowItems : panelItems;
			if (items != null) {
				WhichChoice = items[0];
				RangeChoice = items[1];
				ScoresText = items[2];
				StatusLabel = items[3];
			}
		}

		public bool AddButtons(Window window, float x, float y, float w, float h)
		{
			bool ok = true;
			WhichChoice = PageLayout.AddItem(window, "Which", MenuItem.MenuItemKind.Selector, "Local", null, x, y, w / 2 - 5, 28, ref ok);
			RangeChoice = PageLayout.AddItem(window, "Range", MenuItem.MenuItemKind.Selector, "All", null, x + w / 2, y, w / 2, 28, ref ok);
			ScoresText = PageLayout.AddItem(window, "Scores", MenuItem.MenuItemKind.TextBox, " ", null, x, y + 33, w, h - 63, ref ok);
			StatusLabel = PageLayout.AddItem(window, "Status", MenuItem.MenuItemKind.Display, "", null, x, y + h - 25, w, 25, ref ok);
			return ok;
		}

		/// <summary>
		/// Drops the references before the panel is built again; the window's own items are kept
		/// for the page's state.
		/// </summary>
		public override void ClearControls()
		{
			panelItems = null;
			WhichChoice = null;
			RangeChoice = null;
			ScoresText = null;
			StatusLabel = null;
		}
	}
}
