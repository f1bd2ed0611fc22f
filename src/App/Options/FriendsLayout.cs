using App.Pictures;
using Common;

namespace App.Options
{
	/// <summary>
	/// Generated layout of the two friends pages: a window with a text, a status line and two
	/// buttons. The friends page (collection "Friends") has the sign-in and list buttons, the
	/// friends list (collection "FriendsList") the list itself and a refresh button.
	/// </summary>
	public class FriendsLayout : EventListener
	{
		public GameContext Screen;

		public Collection FriendsCollection;
		public Window MainWindow;

		public MenuItem InfoText;
		public MenuItem StatusLabel;
		public MenuItem FirstButton;
		public MenuItem SecondButton;

		private string collectionName;
		private string title;
		private string firstButtonText;
		private string secondButtonText;

		public FriendsLayout(Context context, string collectionName, string title, string firstButtonText, string secondButtonText)
			: base(context)
		{
			Screen = null;
			this.collectionName = collectionName;
			this.title = title;
			this.firstButtonText = firstButtonText;
			this.secondButtonText = secondButtonText;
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
			FriendsCollection = PageLayout.AddCollection(input, input.GetDefaultDesktop(), collectionName);
			if (FriendsCollection == null) {
				return false;
			}
			MainWindow = PageLayout.AddWindow(FriendsCollection, "MainWin", title, null, true, 640, 480);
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
			InfoText = PageLayout.AddItem(window, "Info", MenuItem.MenuItemKind.TextBox, " ", null, 20, 40, 600, 300, ref ok);
			StatusLabel = PageLayout.AddItem(window, "Status", MenuItem.MenuItemKind.Display, "", null, 20, 350, 600, 30, ref ok);
			FirstButton = PageLayout.AddItem(window, "First", MenuItem.MenuItemKind.Button, firstButtonText, null, 170, 400, 140, 35, ref ok);
			SecondButton = PageLayout.AddItem(window, "Second", MenuItem.MenuItemKind.Button, secondButtonText, null, 330, 400, 140, 35, ref ok);
			return ok;
		}

		/// <summary>Drops the references; the items stay in their window.</summary>
		public override void ClearControls()
		{
			FriendsCollection = null;
			MainWindow = null;
			InfoText = null;
			StatusLabel = null;
			FirstButton = null;
			SecondButton = null;
		}
	}
}
