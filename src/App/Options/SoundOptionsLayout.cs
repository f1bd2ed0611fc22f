using App.CameraWindows;
using App.Pictures;
using Common;

namespace App.Options
{
	/// <summary>
	/// Generated layout of the sound options page: a window in the collection "Sounds" with a row
	/// per sound (cards, menus, music, awards): its name, on or off, and its volume slider.
	/// </summary>
	public class SoundOptionsLayout : EventListener
	{
		public GameContext Screen;

		public Collection SoundsCollection;
		public Window MainWindow;

		public MenuItem CardSoundsLabel;
		public MenuItem CardSoundsValue;
		public OptionSlider CardSoundsVolume;
		public MenuItem MenuSoundsLabel;
		public MenuItem MenuSoundsValue;
		public OptionSlider MenuSoundsVolume;
		public MenuItem MusicLabel;
		public MenuItem MusicValue;
		public OptionSlider MusicVolume;
		public MenuItem AwardSoundsLabel;
		public MenuItem AwardSoundsValue;
		public OptionSlider AwardSoundsVolume;

		public SoundOptionsLayout(WindowInput input, Context context)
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
			SoundsCollection = PageLayout.AddCollection(input, input.GetDefaultDesktop(), "Sounds");
			if (SoundsCollection == null) {
				return false;
			}
			MainWindow = PageLayout.AddWindow(SoundsCollection, "MainWin", "Sounds", "Options_SoundsTitle", true, 640, 480);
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
			CardSoundsLabel = PageLayout.AddItem(window, "CardSoundsText", MenuItem.MenuItemKind.Label, "Card sounds", null, 30, 60, 180, 30, ref ok);
			CardSoundsValue = PageLayout.AddItem(window, "CardSounds", MenuItem.MenuItemKind.Selector, "On", null, 215, 60, 120, 30, ref ok);
			CardSoundsVolume = PageLayout.AddSlider(window, "CardSoundsVol", "Volume", 345, 60, 265, 30, ref ok);
			MenuSoundsLabel = PageLayout.AddItem(window, "MenuSoundsText", MenuItem.MenuItemKind.Label, "Menu music", null, 30, 105, 180, 30, ref ok);
			MenuSoundsValue = PageLayout.AddItem(window, "MenuSounds", MenuItem.MenuItemKind.Selector, "On", null, 215, 105, 120, 30, ref ok);
			MenuSoundsVolume = PageLayout.AddSlider(window, "MenuSoundsVol", "Volume", 345, 105, 265, 30, ref ok);
			MusicLabel = PageLayout.AddItem(window, "MusicText", MenuItem.MenuItemKind.Label, "Game music", null, 30, 150, 180, 30, ref ok);
			MusicValue = PageLayout.AddItem(window, "Music", MenuItem.MenuItemKind.Selector, "On", null, 215, 150, 120, 30, ref ok);
			MusicVolume = PageLayout.AddSlider(window, "MusicVol", "Volume", 345, 150, 265, 30, ref ok);
			AwardSoundsLabel = PageLayout.AddItem(window, "AwardSoundsText", MenuItem.MenuItemKind.Label, "Award sounds", null, 30, 195, 180, 30, ref ok);
			AwardSoundsValue = PageLayout.AddItem(window, "AwardSounds", MenuItem.MenuItemKind.Selector, "On", null, 215, 195, 120, 30, ref ok);
			AwardSoundsVolume = PageLayout.AddSlider(window, "AwardSoundsVol", "Volume", 345, 195, 265, 30, ref ok);
			return ok;
		}

		/// <summary>Drops the references; the items stay in their window.</summary>
		public override void ClearControls()
		{
			SoundsCollection = null;
			MainWindow = null;
			CardSoundsLabel = null;
			CardSoundsValue = null;
			CardSoundsVolume = null;
			MenuSoundsLabel = null;
			MenuSoundsValue = null;
			MenuSoundsVolume = null;
			MusicLabel = null;
			MusicValue = null;
			MusicVolume = null;
			AwardSoundsLabel = null;
			AwardSoundsValue = null;
			AwardSoundsVolume = null;
		}
	}
}
