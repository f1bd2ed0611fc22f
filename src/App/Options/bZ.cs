using App.Pictures;
using Common;

namespace App.Options
{
	/// <summary>
	/// Generated layout of the help screen: the header, the "rules for" line, the rules text on its
	/// background, a row of 16 glossary buttons (arA, ara, arB, arb ... arH, arh, chained in that
	/// order), the tutorial button and the close button. Initialize makes a window of its own in the
	/// collection "Help"; A adds the same items to the main menu's panel (menu type 1), where the
	/// header, the rules line and the close button are hidden. Both sets of items live on (the
	/// window input builds the window once), so the fields point at the window's items while the
	/// help state is shown and at the panel's otherwise.
	/// </summary>
	public class bZ : EventListener
	{
		public GameContext aRw;

		public Collection HelpCollection;
		public Window aRX;

		public MenuItem aRY;	// Header
		public MenuItem aRy;	// Rules for the game
		public MenuItem aRZ;	// Text background
		public MenuItem aRz;	// Rules text
		public MenuItem arA;	// Glossary buttons 1 to 16
		public MenuItem ara;
		public MenuItem arB;
		public MenuItem arb;
		public MenuItem arC;
		public MenuItem arc;
		public MenuItem arD;
		public MenuItem ard;
		public MenuItem arE;
		public MenuItem are;
		public MenuItem arF;
		public MenuItem arf;
		public MenuItem arG;
		public MenuItem arg;
		public MenuItem arH;
		public MenuItem arh;
		public MenuItem arI;	// Tutorial
		public MenuItem ari;	// Close

		private MenuItem[] windowItems;
		private Window windowWindow;
		private MenuItem[] panelItems;
		private Window panelWindow;

		public bZ(WindowInput input, Context context)
			: base(input, context)
		{
			aRw = null;
			this.ClearControls();
			if (context != null) {
				this.Bind(context);
				OwnerDesktop = context.GetOwnerDesktop();
			}
			if (OwnerDesktop != null) {
				aRw = OwnerDesktop.GameContext;
			}
		}

		/// <summary>Makes the help window on the input's default desktop.</summary>
		public override bool Initialize(WindowInput input)
		{
			if (input == null) {
				Log.Error("No mwinp");
				return false;
			}
			HelpCollection = PageLayout.AddCollection(input, input.GetDefaultDesktop(), "Help");
			if (HelpCollection == null) {
				return false;
			}
			aRX = PageLayout.AddWindow(HelpCollection, "MainWin", "Rules", null, false, 640, 480);
			if (aRX == null) {
				return false;
			}
			if (!this.AddButtons(aRX, 20, 40, 600, 430)) {
				Log.Error("Could not add buttons to window");
			}
			aRX.SetStateHandler(this);
			windowItems = GetItems();
			windowWindow = aRX;
			return true;
		}

		/// <summary>Adds the help items to the main menu's panel window.</summary>
		public bool A(Window window)
		{
			aRX = window;
			bool ok = AddButtons(window, 240, 120, 380, 260);
			// The panel is short: its rules text scrolls.
			if (aRz != null) {
				App.CameraWindows.ScrollingTextPanel text = App.CameraWindows.ScrollingTextPanel.ReplaceItem(aRz);
				text.SetSelectable(false);
				aRz = text;
			}
			panelItems = GetItems();
			panelWindow = window;
			return ok;
		}

		/// <summary>
		/// Shown: the fields point at the help window's items for the help state, else at the
		/// panel's.
		/// </summary>
		public override void OnNotify(object data)
		{
			if (Yd != null && windowItems != null && Yd.h() == MainMenuScreen.StateHelp) {
				SetItems(windowItems);
				aRX = windowWindow;
			} else if (panelItems != null) {
				SetItems(panelItems);
				aRX = panelWindow;
			}
			base.OnNotify(data);
		}

		private MenuItem[] GetItems()
		{
			return new MenuItem[] { aRY, aRy, aRZ, aRz, arA, ara, arB, arb, arC, arc, arD, ard, arE, are, arF, arf, arG, arg, arH, arh, arI, ari };
		}

		private void SetItems(MenuItem[] items)
		{
			aRY = items[0];
			aRy = items[1];
			aRZ = items[2];
			aRz = items[3];
			arA = items[4];
			ara = items[5];
			arB = items[6];
			arb = items[7];
			arC = items[8];
			arc = items[9];
			arD = items[10];
			ard = items[11];
			arE = items[12];
			are = items[13];
			arF = items[14];
			arf = items[15];
			arG = items[16];
			arg = items[17];
			arH = items[18];
			arh = items[19];
			arI = items[20];
			ari = items[21];
		}

		/// <summary>Lays the items out in the given area, text on top and buttons below.</summary>
		public bool AddButtons(Window window, float x, float y, float w, float h)
		{
			bool ok = true;
			aRY = PageLayout.AddItem(window, "Header", MenuItem.MenuItemKind.Label, "Rules", null, x, y, w, 20, ref ok);
			aRy = PageLayout.AddItem(window, "RulesFor", MenuItem.MenuItemKind.Label, "", null, x, y + 20, w, 25, ref ok);
			aRZ = PageLayout.AddItem(window, "TextBg", MenuItem.MenuItemKind.Static, " ", null, x, y + 50, w, h - 150, ref ok);
			aRz = PageLayout.AddItem(window, "Text", MenuItem.MenuItemKind.TextBox, " ", null, x + 5, y + 55, w - 10, h - 160, ref ok);
			float row = y + h - 95;
			float bx = x;
			arA = AddGlossaryButton(window, 1, ref bx, row, ref ok);
			ara = AddGlossaryButton(window, 2, ref bx, row, ref ok);
			arB = AddGlossaryButton(window, 3, ref bx, row, ref ok);
			arb = AddGlossaryButton(window, 4, ref bx, row, ref ok);
			arC = AddGlossaryButton(window, 5, ref bx, row, ref ok);
			arc = AddGlossaryButton(window, 6, ref bx, row, ref ok);
			arD = AddGlossaryButton(window, 7, ref bx, row, ref ok);
			ard = AddGlossaryButton(window, 8, ref bx, row, ref ok);
			arE = AddGlossaryButton(window, 9, ref bx, row, ref ok);
			are = AddGlossaryButton(window, 10, ref bx, row, ref ok);
			arF = AddGlossaryButton(window, 11, ref bx, row, ref ok);
			arf = AddGlossaryButton(window, 12, ref bx, row, ref ok);
			arG = AddGlossaryButton(window, 13, ref bx, row, ref ok);
			arg = AddGlossaryButton(window, 14, ref bx, row, ref ok);
			arH = AddGlossaryButton(window, 15, ref bx, row, ref ok);
			arh = AddGlossaryButton(window, 16, ref bx, row, ref ok);
			// The tutorial button sits on the lower row; BuildRulesText aligns a single row with it.
			arI = PageLayout.AddItem(window, "Tutorial", MenuItem.MenuItemKind.Button, "Tutorial", "Help_Tutorial", x + w - 90, row + 26, 90, 24, ref ok);
			ari = PageLayout.AddItem(window, "Close", MenuItem.MenuItemKind.Button, "Play", null, x + w / 2 - 60, y + h - 35, 120, 30, ref ok);
			return ok;
		}

		/// <summary>Glossary buttons start small; the rules text sizes and places them.</summary>
		private MenuItem AddGlossaryButton(Window window, int number, ref float x, float y, ref bool ok)
		{
			MenuItem item = PageLayout.AddItem(window, "Glossary" + number.ToString(), MenuItem.MenuItemKind.Button, " ", null, x, y, 20, 24, ref ok);
			x += 22;
			return item;
		}

		/// <summary>
		/// Drops the references before the panel is built again; the help window's own items are
		/// kept for the help state.
		/// </summary>
		public override void ClearControls()
		{
			panelItems = null;
			panelWindow = null;
			aRX = null;
			aRY = null;
			aRy = null;
			aRZ = null;
			aRz = null;
			arA = null;
			ara = null;
			arB = null;
			arb = null;
			arC = null;
			arc = null;
			arD = null;
			ard = null;
			arE = null;
			are = null;
			arF = null;
			arf = null;
			arG = null;
			arg = null;
			arH = null;
			arh = null;
			arI = null;
			ari = null;
		}
	}
}
