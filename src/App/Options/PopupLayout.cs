using App.Pictures;
using Common;

namespace App.Options
{
	/// <summary>
	/// Generated layout of the popup page: a window in the collection "Popup" with a heading, a
	/// text and the OK and "don't show again" buttons.
	/// </summary>
	public class PopupLayout : EventListener
	{
		public GameContext Screen;

		public Collection PopupCollection;
		public Window MainWindow;

		public MenuItem HeadingLabel;
		public MenuItem MessageText;
		public MenuItem OkButton;
		public MenuItem HideButton;

		public PopupLayout(Context context)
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
			PopupCollection = PageLayout.AddCollection(input, input.GetDefaultDesktop(), "Popup");
			if (PopupCollection == null) {
				return false;
			}
			MainWindow = PageLayout.AddWindow(PopupCollection, "MainWin", null, null, false, 640, 480);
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
			HeadingLabel = PageLayout.AddItem(window, "Heading", MenuItem.MenuItemKind.Label, "", null, 120, 120, 400, 30, ref ok);
			MessageText = PageLayout.AddItem(window, "Message", MenuItem.MenuItemKind.TextBox, " ", null, 120, 155, 400, 150, ref ok);
			OkButton = PageLayout.AddItem(window, "Ok", MenuItem.MenuItemKind.Button, "OK", "Common_ButtonOk", 140, 315, 170, 35, ref ok);
			HideButton = PageLayout.AddItem(window, "DontShow", MenuItem.MenuItemKind.Button, "Don't show again", null, 330, 315, 170, 35, ref ok);
			return ok;
		}

		/// <summary>Drops the references; the items stay in their window.</summary>
		public override void ClearControls()
		{
			PopupCollection = null;
			MainWindow = null;
			HeadingLabel = null;
			MessageText = null;
			OkButton = null;
			HideButton = null;
		}
	}
}
