using App.Pictures;
using Common;

namespace App.Options
{
	/// <summary>
	/// Generated layout of the game panel of the main menu (menu type 0). It has no window of its
	/// own: A, a, B, b and C add its items to the menu's panel window for the desktop, phone
	/// landscape, phone portrait, tablet landscape and tablet portrait layouts. The panel shows the
	/// game in a preview box, markers for the foundation, waste and tableau areas, the autoplay
	/// choice and the deal number; the phone and tablet layouts add the rules, tutorial and help
	/// buttons.
	/// </summary>
	public class bx : EventListener
	{
		public GameContext aqj;

		public MenuItem PreviewHeading;
		public MenuItem PreviewBox;	// Preview box (desktop)
		public MenuItem MobilePreviewBox;	// Preview box (phone, tablet)
		public MenuItem FoundationsMarker;
		public MenuItem WasteSlot1;
		public MenuItem WasteSlot2;
		public MenuItem WasteSlot3;
		public MenuItem TableauMarker;
		public MenuItem AutoplayChoice;
		public MenuItem AutoplayHelp;
		public MenuItem DealNumber;
		public MenuItem RulesButton;
		public MenuItem TutorialButton;
		public MenuItem HelpButton;
		public MenuItem PhoneFirstRow;
		public MenuItem PhoneMiddleRow;
		public MenuItem PhoneLastRow;
		public MenuItem TabletFirstRow;
		public MenuItem TabletMiddleRow;
		public MenuItem TabletLastRow;

		public bx(WindowInput input, Context context)
			: base(input, context)
		{
			aqj = null;
			this.ClearControls();
			if (context != null) {
				this.Bind(context);
				OwnerDesktop = context.GetOwnerDesktop();
			}
			if (OwnerDesktop != null) {
				aqj = OwnerDesktop.GameContext;
			}
		}

		/// <summary>Desktop: adds the panel items to the menu's panel window.</summary>
		public bool A(Window window)
		{
			bool ok = true;
			PreviewHeading = PageLayout.AddItem(window, "PreviewTitle", MenuItem.MenuItemKind.Label, "Preview", null, 240, 120, 380, 20, ref ok);
			PreviewBox = PageLayout.AddItem(window, "Preview", MenuItem.MenuItemKind.Static, " ", null, 240, 120, 380, 190, ref ok);
			AddAreaMarkers(window, 240, 315, ref ok);
			AutoplayChoice = PageLayout.AddItem(window, "Autoplay", MenuItem.MenuItemKind.Selector, "Autoplay", null, 240, 345, 250, 30, ref ok);
			AutoplayHelp = PageLayout.AddItem(window, "AutoplayHelp", MenuItem.MenuItemKind.Button, "?", null, 495, 345, 30, 30, ref ok);
			DealNumber = PageLayout.AddItem(window, "DealNumber", MenuItem.MenuItemKind.Button, "Deal #", null, 530, 345, 90, 30, ref ok);
			return Finish(ok);
		}

		/// <summary>Phone landscape.</summary>
		public bool a(Window window)
		{
			return AddMobileItems(window, true, true);
		}

		/// <summary>Phone portrait.</summary>
		public bool B(Window window)
		{
			return AddMobileItems(window, true, false);
		}

		/// <summary>Tablet landscape.</summary>
		public bool b(Window window)
		{
			return AddMobileItems(window, false, true);
		}

		/// <summary>Tablet portrait.</summary>
		public bool C(Window window)
		{
			return AddMobileItems(window, false, false);
		}

		/// <summary>
		/// The phone and tablet panels: the preview, the rules, tutorial and help buttons, then the
		/// three rows the menu evens out (the last row holds the deal number).
		/// </summary>
		private bool AddMobileItems(Window window, bool phone, bool landscape)
		{
			bool ok = true;
			float left = landscape ? 240 : 20;
			float width = landscape ? 380 : 600;
			MobilePreviewBox = PageLayout.AddItem(window, "Preview", MenuItem.MenuItemKind.Static, " ", null, left, 120, width, 115, ref ok);
			RulesButton = PageLayout.AddItem(window, "Rules", MenuItem.MenuItemKind.Button, "Rules", "InGame_Rules", left, 240, width / 3 - 4, 30, ref ok);
			HelpButton = PageLayout.AddItem(window, "Help", MenuItem.MenuItemKind.Button, "Help", null, left + width / 3, 240, width / 3 - 4, 30, ref ok);
			TutorialButton = PageLayout.AddItem(window, "Tutorial", MenuItem.MenuItemKind.Button, "Tutorial", "Help_Tutorial", left + 2 * width / 3, 240, width / 3, 30, ref ok);
			MenuItem first = PageLayout.AddItem(window, "Row1", MenuItem.MenuItemKind.Static, " ", null, left, 275, width, 4, ref ok);
			AddAreaMarkers(window, left, 282, ref ok);
			MenuItem middle = PageLayout.AddItem(window, "Row2", MenuItem.MenuItemKind.Static, " ", null, left, 306, width, 4, ref ok);
			AutoplayChoice = PageLayout.AddItem(window, "Autoplay", MenuItem.MenuItemKind.Selector, "Autoplay", null, left, 314, width - 40, 30, ref ok);
			AutoplayHelp = PageLayout.AddItem(window, "AutoplayHelp", MenuItem.MenuItemKind.Button, "?", null, left + width - 35, 314, 35, 30, ref ok);
			MenuItem last = PageLayout.AddItem(window, "Row3", MenuItem.MenuItemKind.Static, " ", null, left, 348, width, 4, ref ok);
			DealNumber = PageLayout.AddItem(window, "DealNumber", MenuItem.MenuItemKind.Button, "Deal #", null, left, 356, width, 30, ref ok);
			if (phone) {
				PhoneFirstRow = first;
				PhoneMiddleRow = middle;
				PhoneLastRow = last;
			} else {
				TabletFirstRow = first;
				TabletMiddleRow = middle;
				TabletLastRow = last;
			}
			return Finish(ok);
		}

		/// <summary>
		/// The foundation marker, the three waste slots and the tableau marker, in that order, so
		/// the tableau marker ends the run the menu moves together.
		/// </summary>
		private void AddAreaMarkers(Window window, float x, float y, ref bool ok)
		{
			FoundationsMarker = PageLayout.AddItem(window, "Foundations", MenuItem.MenuItemKind.Static, " ", null, x, y, 200, 8, ref ok);
			WasteSlot1 = PageLayout.AddItem(window, "Waste1", MenuItem.MenuItemKind.Static, " ", null, x + 210, y, 16, 16, ref ok);
			WasteSlot2 = PageLayout.AddItem(window, "Waste2", MenuItem.MenuItemKind.Static, " ", null, x + 230, y, 16, 16, ref ok);
			WasteSlot3 = PageLayout.AddItem(window, "Waste3", MenuItem.MenuItemKind.Static, " ", null, x + 250, y, 16, 16, ref ok);
			TableauMarker = PageLayout.AddItem(window, "Tableau", MenuItem.MenuItemKind.Static, " ", null, x, y + 12, 200, 8, ref ok);
		}

		private bool Finish(bool ok)
		{
			if (!ok) {
				Log.Error("Could not add button(s) to window");
			}
			return ok;
		}

		/// <summary>Drops the references; the items stay in the menu's window.</summary>
		public override void ClearControls()
		{
			PreviewHeading = null;
			PreviewBox = null;
			MobilePreviewBox = null;
			FoundationsMarker = null;
			WasteSlot1 = null;
			WasteSlot2 = null;
			WasteSlot3 = null;
			TableauMarker = null;
			AutoplayChoice = null;
			AutoplayHelp = null;
			DealNumber = null;
			RulesButton = null;
			TutorialButton = null;
			HelpButton = null;
			PhoneFirstRow = null;
			PhoneMiddleRow = null;
			PhoneLastRow = null;
			TabletFirstRow = null;
			TabletMiddleRow = null;
			TabletLastRow = null;
		}
	}
}
