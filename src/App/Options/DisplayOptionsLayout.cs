using App.CameraWindows;
using App.Pictures;
using Common;

namespace App.Options
{
	/// <summary>
	/// Generated layout of the display options page: a window in the collection "Display" with a
	/// row per option: score, time, clock, the menu button, and the slider of the score and time
	/// opacity.
	/// </summary>
	public class DisplayOptionsLayout : EventListener
	{
		public GameContext Screen;

		public Collection DisplayCollection;
		public Window MainWindow;

		public MenuItem ShowScoreLabel;
		public MenuItem ShowScoreValue;
		public MenuItem ShowTimeLabel;
		public MenuItem ShowTimeValue;
		public MenuItem ShowClockLabel;
		public MenuItem ShowClockValue;
		public MenuItem HideMenuLabel;
		public MenuItem HideMenuValue;
		public OptionSlider BlendSlider;

		public DisplayOptionsLayout(WindowInput input, Context context)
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
			DisplayCollection = PageLayout.AddCollection(input, input.GetDefaultDesktop(), "Display");
			if (DisplayCollection == null) {
				return false;
			}
			MainWindow = PageLayout.AddWindow(DisplayCollection, "MainWin", "Display Options", "Options_DisplayTitle", true, 640, 480);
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
			ShowScoreLabel = PageLayout.AddItem(window, "ShowScoreText", MenuItem.MenuItemKind.Label, "Show score", null, 40, 60, 300, 30, ref ok);
			ShowScoreValue = PageLayout.AddItem(window, "ShowScore", MenuItem.MenuItemKind.Selector, "On", null, 360, 60, 240, 30, ref ok);
			ShowTimeLabel = PageLayout.AddItem(window, "ShowTimeText", MenuItem.MenuItemKind.Label, "Show time", null, 40, 100, 300, 30, ref ok);
			ShowTimeValue = PageLayout.AddItem(window, "ShowTime", MenuItem.MenuItemKind.Selector, "On", null, 360, 100, 240, 30, ref ok);
			ShowClockLabel = PageLayout.AddItem(window, "ShowClockText", MenuItem.MenuItemKind.Label, "Show clock", null, 40, 140, 300, 30, ref ok);
			ShowClockValue = PageLayout.AddItem(window, "ShowClock", MenuItem.MenuItemKind.Selector, "On", null, 360, 140, 240, 30, ref ok);
			HideMenuLabel = PageLayout.AddItem(window, "HideMenuText", MenuItem.MenuItemKind.Label, "Hide menu button while playing", null, 40, 180, 300, 30, ref ok);
			HideMenuValue = PageLayout.AddItem(window, "HideMenu", MenuItem.MenuItemKind.Selector, "Off", null, 360, 180, 240, 30, ref ok);
			BlendSlider = PageLayout.AddSlider(window, "Blend", "Score and time opacity", 40, 230, 560, 30, ref ok);
			return ok;
		}

		/// <summary>Drops the references; the items stay in their window.</summary>
		public override void ClearControls()
		{
			DisplayCollection = null;
			MainWindow = null;
			ShowScoreLabel = null;
			ShowScoreValue = null;
			ShowTimeLabel = null;
			ShowTimeValue = null;
			ShowClockLabel = null;
			ShowClockValue = null;
			HideMenuLabel = null;
			HideMenuValue = null;
			BlendSlider = null;
		}
	}
}
