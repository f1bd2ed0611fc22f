using App.Pictures;
using Common;

namespace App.Options
{
	/// <summary>
	/// Generated layout of the replay player page: a window in the collection "Player" with the
	/// hint line, the panel the recording is shown in, the speed line and the pause, slower,
	/// faster, seek back and ahead, restart and stop buttons.
	/// </summary>
	public class PlayerLayout : EventListener
	{
		public GameContext Screen;

		public Collection PlayerCollection;
		public Window MainWindow;

		public MenuItem HintPanel;
		public MenuItem VideoPanel;
		public MenuItem SpeedLabel;
		public MenuItem PauseButton;
		public MenuItem SlowerButton;
		public MenuItem FasterButton;
		public MenuItem BackButton;
		public MenuItem AheadButton;
		public MenuItem RestartButton;
		public MenuItem StopButton;

		public PlayerLayout(Context context)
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
			PlayerCollection = PageLayout.AddCollection(input, input.GetDefaultDesktop(), "Player");
			if (PlayerCollection == null) {
				return false;
			}
			MainWindow = PageLayout.AddWindow(PlayerCollection, "MainWin", null, null, false, 640, 480);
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
			HintPanel = PageLayout.AddItem(window, "Hint", MenuItem.MenuItemKind.Label, "", null, 10, 5, 620, 25, ref ok);
			VideoPanel = PageLayout.AddItem(window, "Video", MenuItem.MenuItemKind.Static, " ", null, 10, 35, 620, 395, ref ok);
			SpeedLabel = PageLayout.AddItem(window, "Speed", MenuItem.MenuItemKind.Label, "", null, 10, 440, 80, 30, ref ok);
			PauseButton = PageLayout.AddItem(window, "Pause", MenuItem.MenuItemKind.Button, "Pause", null, 95, 440, 70, 30, ref ok);
			SlowerButton = PageLayout.AddItem(window, "Slower", MenuItem.MenuItemKind.Button, "Slower", null, 170, 440, 70, 30, ref ok);
			FasterButton = PageLayout.AddItem(window, "Faster", MenuItem.MenuItemKind.Button, "Faster", null, 245, 440, 70, 30, ref ok);
			BackButton = PageLayout.AddItem(window, "Back", MenuItem.MenuItemKind.Button, "<<", null, 320, 440, 70, 30, ref ok);
			AheadButton = PageLayout.AddItem(window, "Ahead", MenuItem.MenuItemKind.Button, ">>", null, 395, 440, 70, 30, ref ok);
			RestartButton = PageLayout.AddItem(window, "Restart", MenuItem.MenuItemKind.Button, "Restart", null, 470, 440, 75, 30, ref ok);
			StopButton = PageLayout.AddItem(window, "Stop", MenuItem.MenuItemKind.Button, "Stop", null, 550, 440, 80, 30, ref ok);
			return ok;
		}

		/// <summary>Drops the references; the items stay in their window.</summary>
		public override void ClearControls()
		{
			PlayerCollection = null;
			MainWindow = null;
			HintPanel = null;
			VideoPanel = null;
			SpeedLabel = null;
			PauseButton = null;
			SlowerButton = null;
			FasterButton = null;
			BackButton = null;
			AheadButton = null;
			RestartButton = null;
			StopButton = null;
		}
	}
}
