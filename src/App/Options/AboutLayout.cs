using App.Pictures;
using Common;

namespace App.Options
{
	/// <summary>
	/// Generated layout of the about page: a window in the collection "About" with the game's
	/// title and version, a text, and the options and credits buttons.
	/// </summary>
	public class AboutLayout : EventListener
	{
		public GameContext Screen;

		public Collection AboutCollection;
		public Window MainWindow;

		public MenuItem TitleLabel;
		public MenuItem AboutText;
		public MenuItem OptionsButton;
		public MenuItem CreditsButton;

		public AboutLayout(Context context)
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
			AboutCollection = PageLayout.AddCollection(input, input.GetDefaultDesktop(), "About");
			if (AboutCollection == null) {
				return false;
			}
			MainWindow = PageLayout.AddWindow(AboutCollection, "MainWin", "About", null, true, 640, 480);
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
			TitleLabel = PageLayout.AddItem(window, "Title", MenuItem.MenuItemKind.Label, "", null, 20, 45, 600, 30, ref ok);
			AboutText = PageLayout.AddItem(window, "Text", MenuItem.MenuItemKind.TextBox, " ", null, 20, 80, 600, 300, ref ok);
			OptionsButton = PageLayout.AddItem(window, "Options", MenuItem.MenuItemKind.Button, "Options", null, 170, 400, 140, 35, ref ok);
			CreditsButton = PageLayout.AddItem(window, "Credits", MenuItem.MenuItemKind.Button, "Credits", null, 330, 400, 140, 35, ref ok);
			return ok;
		}

		/// <summary>Drops the references; the items stay in their window.</summary>
		public override void ClearControls()
		{
			AboutCollection = null;
			MainWindow = null;
			TitleLabel = null;
			AboutText = null;
			OptionsButton = null;
			CreditsButton = null;
		}
	}
}
