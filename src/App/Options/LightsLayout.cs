using App.CameraWindows;
using App.Pictures;
using Common;

namespace App.Options
{
	/// <summary>
	/// Generated layout of the lights page: a window in the collection "Lights" with the light
	/// system, the colour set, the ambient level and the light strength.
	/// </summary>
	public class LightsLayout : EventListener
	{
		public GameContext Screen;

		public Collection LightsCollection;
		public Window MainWindow;

		public MenuItem SystemLabel;
		public MenuItem SystemValue;
		public MenuItem ColourLabel;
		public MenuItem ColourValue;
		public OptionSlider AmbientSlider;
		public OptionSlider IntensitySlider;
		public MenuItem DefaultsButton;

		public LightsLayout(Context context)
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
			LightsCollection = PageLayout.AddCollection(input, input.GetDefaultDesktop(), "Lights");
			if (LightsCollection == null) {
				return false;
			}
			MainWindow = PageLayout.AddWindow(LightsCollection, "MainWin", "Lights", null, true, 640, 480);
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
			SystemLabel = PageLayout.AddItem(window, "SystemText", MenuItem.MenuItemKind.Label, "Light", null, 40, 60, 240, 30, ref ok);
			SystemValue = PageLayout.AddItem(window, "System", MenuItem.MenuItemKind.Selector, "Point", null, 300, 60, 300, 30, ref ok);
			ColourLabel = PageLayout.AddItem(window, "ColourText", MenuItem.MenuItemKind.Label, "Colour", null, 40, 100, 240, 30, ref ok);
			ColourValue = PageLayout.AddItem(window, "Colour", MenuItem.MenuItemKind.Selector, "Yellow", null, 300, 100, 300, 30, ref ok);
			AmbientSlider = PageLayout.AddSlider(window, "Ambient", "Ambient light", 40, 150, 560, 30, ref ok);
			IntensitySlider = PageLayout.AddSlider(window, "Intensity", "Light strength", 40, 195, 560, 30, ref ok);
			DefaultsButton = PageLayout.AddItem(window, "Defaults", MenuItem.MenuItemKind.Button, "Default", null, 250, 250, 140, 35, ref ok);
			return ok;
		}

		/// <summary>Drops the references; the items stay in their window.</summary>
		public override void ClearControls()
		{
			LightsCollection = null;
			MainWindow = null;
			SystemLabel = null;
			SystemValue = null;
			ColourLabel = null;
			ColourValue = null;
			AmbientSlider = null;
			IntensitySlider = null;
			DefaultsButton = null;
		}
	}
}
