using App.Pictures;
using Common;

namespace App.Options
{
	/// <summary>
	/// Generated layout of the awards page: a window in the collection "Awards" with the list of
	/// awards.
	/// </summary>
	public class AwardsLayout : EventListener
	{
		public GameContext Screen;

		public Collection AwardsCollection;
		public Window MainWindow;

		public MenuItem AwardsText;

		public AwardsLayout(Context context)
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
			AwardsCollection = PageLayout.AddCollection(input, input.GetDefaultDesktop(), "Awards");
			if (AwardsCollection == null) {
				return false;
			}
			MainWindow = PageLayout.AddWindow(AwardsCollection, "MainWin", "Awards", null, true, 640, 480);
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
			AwardsText = PageLayout.AddItem(window, "Awards", MenuItem.MenuItemKind.TextBox, " ", null, 20, 40, 600, 420, ref ok);
			return ok;
		}

		/// <summary>Drops the references; the items stay in their window.</summary>
		public override void ClearControls()
		{
			AwardsCollection = null;
			MainWindow = null;
			AwardsText = null;
		}
	}
}
