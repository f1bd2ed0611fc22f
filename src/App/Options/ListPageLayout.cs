using App.Pictures;
using Common;

namespace App.Options
{
	/// <summary>
	/// Generated layout of the table layouts and keys pages: a window with a list and a button
	/// under it, in a collection named for the page.
	/// </summary>
	public class ListPageLayout : EventListener
	{
		public GameContext Screen;

		public Collection PageCollection;
		public Window MainWindow;

		public MenuItem NoteLabel;
		public MenuItem ItemsList;
		public MenuItem ActionButton;

		private string collectionName;
		private string title;
		private string actionText;
		private MenuItem.MenuItemKind listKind;

		public ListPageLayout(Context context, string collectionName, string title, string actionText, MenuItem.MenuItemKind listKind)
			: base(context)
		{
			Screen = null;
			this.collectionName = collectionName;
			this.title = title;
			this.actionText = actionText;
			this.listKind = listKind;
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
			PageCollection = PageLayout.AddCollection(input, input.GetDefaultDesktop(), collectionName);
			if (PageCollection == null) {
				return false;
			}
			MainWindow = PageLayout.AddWindow(PageCollection, "MainWin", title, null, true, 640, 480);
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
			NoteLabel = PageLayout.AddItem(window, "Note", MenuItem.MenuItemKind.Label, "", null, 20, 40, 600, 25, ref ok);
			ItemsList = PageLayout.AddItem(window, "Items", listKind, " ", null, 20, 70, 600, 320, ref ok);
			ActionButton = PageLayout.AddItem(window, "Action", MenuItem.MenuItemKind.Button, actionText, null, 220, 405, 200, 35, ref ok);
			return ok;
		}

		/// <summary>Drops the references; the items stay in their window.</summary>
		public override void ClearControls()
		{
			PageCollection = null;
			MainWindow = null;
			NoteLabel = null;
			ItemsList = null;
			ActionButton = null;
		}
	}
}
