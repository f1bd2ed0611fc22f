using App.Pictures;
using Common;

namespace App.Options
{
	/// <summary>
	/// Generated layout of a list page: one window in the collection "List" with a heading, the
	/// list (room is left on its left for a picture per row), a note under it and an OK button.
	/// </summary>
	public class ListPanelBase : EventListener
	{
		public GameContext BPw;

		public Collection ListCollection;
		public Window MainWindow;

		public MenuItem BPY;	// Heading
		public MenuItem BPZ;	// List
		public MenuItem BPz;	// Note
		public MenuItem BPy;	// OK

		public ListPanelBase(WindowInput input, Context context)
			: base(input, context)
		{
			BPw = null;
			this.ClearControls();
			if (context != null) {
				this.Bind(context);
				OwnerDesktop = context.GetOwnerDesktop();
			}
			if (OwnerDesktop != null) {
				BPw = OwnerDesktop.GameContext;
			}
		}

		/// <summary>Makes the window on the input's default desktop.</summary>
		public override bool Initialize(WindowInput input)
		{
			if (input == null) {
				Log.Error("No mwinp");
				return false;
			}
			ListCollection = PageLayout.AddCollection(input, input.GetDefaultDesktop(), "List");
			if (ListCollection == null) {
				return false;
			}
			MainWindow = PageLayout.AddWindow(ListCollection, "MainWin", "Country", null, true, 640, 480);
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
			BPY = PageLayout.AddItem(window, "Heading", MenuItem.MenuItemKind.Label, "Select your country", null, 20, 40, 600, 25, ref ok);
			BPZ = PageLayout.AddItem(window, "List", MenuItem.MenuItemKind.List, " ", null, 80, 70, 480, 270, ref ok);
			BPz = PageLayout.AddItem(window, "Note", MenuItem.MenuItemKind.Label, "", null, 20, 345, 600, 40, ref ok);
			BPy = PageLayout.AddItem(window, "Ok", MenuItem.MenuItemKind.Button, "OK", "Common_ButtonOk", 260, 395, 120, 30, ref ok);
			return ok;
		}

		/// <summary>Drops the references; the items stay in their window.</summary>
		public override void ClearControls()
		{
			ListCollection = null;
			MainWindow = null;
			BPY = null;
			BPZ = null;
			BPz = null;
			BPy = null;
		}
	}
}
