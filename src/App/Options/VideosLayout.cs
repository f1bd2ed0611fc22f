using App.Pictures;
using Common;

namespace App.Options
{
	/// <summary>
	/// Generated layout of the videos page: a window in the collection "Videos" with the choice of
	/// tutorials or samples, the list of recordings and the play button.
	/// </summary>
	public class VideosLayout : EventListener
	{
		public GameContext Screen;

		public Collection VideosCollection;
		public Window MainWindow;

		public MenuItem KindChoice;
		public MenuItem VideosList;
		public MenuItem PlayButton;

		public VideosLayout(Context context)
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
			VideosCollection = PageLayout.AddCollection(input, input.GetDefaultDesktop(), "Videos");
			if (VideosCollection == null) {
				return false;
			}
			MainWindow = PageLayout.AddWindow(VideosCollection, "MainWin", "Videos", null, true, 640, 480);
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
			KindChoice = PageLayout.AddItem(window, "Kind", MenuItem.MenuItemKind.Selector, "Tutorials", null, 170, 40, 300, 30, ref ok);
			VideosList = PageLayout.AddItem(window, "Videos", MenuItem.MenuItemKind.List, " ", null, 20, 80, 600, 310, ref ok);
			PlayButton = PageLayout.AddItem(window, "Play", MenuItem.MenuItemKind.Button, "Play", null, 250, 405, 140, 35, ref ok);
			return ok;
		}

		/// <summary>Drops the references; the items stay in their window.</summary>
		public override void ClearControls()
		{
			VideosCollection = null;
			MainWindow = null;
			KindChoice = null;
			VideosList = null;
			PlayButton = null;
		}
	}
}
