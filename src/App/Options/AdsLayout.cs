using App.Pictures;
using Common;

namespace App.Options
{
	/// <summary>
	/// Generated layout of the other games page: a window in the collection "GameAds" with the
	/// page's status and its address.
	/// </summary>
	public class AdsLayout : EventListener
	{
		public GameContext Screen;

		public Collection AdsCollection;
		public Window MainWindow;

		public MenuItem StatusText;
		public MenuItem LinkLabel;

		public AdsLayout(WindowInput input, Context context)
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
			AdsCollection = PageLayout.AddCollection(input, input.GetDefaultDesktop(), "GameAds");
			if (AdsCollection == null) {
				return false;
			}
			MainWindow = PageLayout.AddWindow(AdsCollection, "MainWin", "Other Games", "Main_OtherGames", true, 640, 480);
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
			StatusText = PageLayout.AddItem(window, "Status", MenuItem.MenuItemKind.TextBox, " ", null, 20, 40, 600, 340, ref ok);
			LinkLabel = PageLayout.AddItem(window, "Link", MenuItem.MenuItemKind.Display, "", null, 20, 390, 600, 30, ref ok);
			return ok;
		}

		/// <summary>Drops the references; the items stay in their window.</summary>
		public override void ClearControls()
		{
			AdsCollection = null;
			MainWindow = null;
			StatusText = null;
			LinkLabel = null;
		}
	}
}
