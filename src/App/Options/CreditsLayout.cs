using App.Pictures;
using Common;

namespace App.Options
{
	/// <summary>
	/// Generated layout of the credits page: a window in the collection "Credits" with the credits
	/// text.
	/// </summary>
	public class CreditsLayout : EventListener
	{
		public GameContext Screen;

		public Collection CreditsCollection;
		public Window MainWindow;

		public MenuItem CreditsText;

		public CreditsLayout(Context context)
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
			CreditsCollection = PageLayout.AddCollection(input, input.GetDefaultDesktop(), "Credits");
			if (CreditsCollection == null) {
				return false;
			}
			MainWindow = PageLayout.AddWindow(CreditsCollection, "MainWin", "Credits", null, true, 640, 480);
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
			CreditsText = PageLayout.AddItem(window, "Credits", MenuItem.MenuItemKind.TextBox, " ", null, 20, 40, 600, 420, ref ok);
			return ok;
		}

		/// <summary>Drops the references; the items stay in their window.</summary>
		public override void ClearControls()
		{
			CreditsCollection = null;
			MainWindow = null;
			CreditsText = null;
		}
	}
}
