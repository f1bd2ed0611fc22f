using App.Pictures;
using Common;

namespace App.Options
{
	/// <summary>
	/// Generated layout of the pause page: a window in the collection "Pause" with the paused
	/// line and the resume and main menu buttons.
	/// </summary>
	public class PauseLayout : EventListener
	{
		public GameContext Screen;

		public Collection PauseCollection;
		public Window MainWindow;

		public MenuItem PausedLabel;
		public MenuItem ResumeButton;
		public MenuItem MenuButton;

		public PauseLayout(Context context)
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
			PauseCollection = PageLayout.AddCollection(input, input.GetDefaultDesktop(), "Pause");
			if (PauseCollection == null) {
				return false;
			}
			MainWindow = PageLayout.AddWindow(PauseCollection, "MainWin", "Pause", null, false, 640, 480);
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
			PausedLabel = PageLayout.AddItem(window, "Paused", MenuItem.MenuItemKind.Label, "The game is paused.", null, 170, 170, 300, 40, ref ok);
			ResumeButton = PageLayout.AddItem(window, "Resume", MenuItem.MenuItemKind.Button, "Resume", null, 220, 230, 200, 35, ref ok);
			MenuButton = PageLayout.AddItem(window, "Menu", MenuItem.MenuItemKind.Button, "Main menu", null, 220, 275, 200, 35, ref ok);
			return ok;
		}

		/// <summary>Drops the references; the items stay in their window.</summary>
		public override void ClearControls()
		{
			PauseCollection = null;
			MainWindow = null;
			PausedLabel = null;
			ResumeButton = null;
			MenuButton = null;
		}
	}
}
