using App.Pictures;
using Common;

namespace App.Options
{
	/// <summary>
	/// Generated layout of the options menu: a window in the collection "OptionsMenu" with two
	/// columns of eight entry buttons.
	/// </summary>
	public class OptionsMenuLayout : EventListener
	{
		public const int EntryCount = 16;

		public GameContext Screen;

		public Collection OptionsMenuCollection;
		public Window MainWindow;

		public MenuItem[] EntryButtons = new MenuItem[EntryCount];

		public OptionsMenuLayout(Context context)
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
			OptionsMenuCollection = PageLayout.AddCollection(input, input.GetDefaultDesktop(), "OptionsMenu");
			if (OptionsMenuCollection == null) {
				return false;
			}
			MainWindow = PageLayout.AddWindow(OptionsMenuCollection, "MainWin", "Game Options", null, true, 640, 480);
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
			for (int i = 0; i < EntryCount; i++) {
				float x = i < EntryCount / 2 ? 60 : 340;
				float y = 50 + (i % (EntryCount / 2)) * 48;
				EntryButtons[i] = PageLayout.AddItem(window, "Entry" + i.ToString(), MenuItem.MenuItemKind.Button, " ", null, x, y, 240, 38, ref ok);
			}
			return ok;
		}

		/// <summary>Drops the references; the items stay in their window.</summary>
		public override void ClearControls()
		{
			OptionsMenuCollection = null;
			MainWindow = null;
			for (int i = 0; i < EntryCount; i++) {
				EntryButtons[i] = null;
			}
		}
	}
}
