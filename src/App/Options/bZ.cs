using App.Pictures;
using Common;

namespace App.Options
{
	/// <summary>
	/// Generated layout of the help screen: the header, the "rules for" line, the rules text on its
	/// background, a row of 16 glossary buttons (GlossaryButton1 to GlossaryButton16, chained in
	/// that order), the tutorial button and the close button. Initialize makes a window of its own
	/// in the collection "Help"; A adds the same items to the main menu's panel (menu type 1), where the
	/// header, the rules line and the close button are hidden. Both sets of items live on (the
	/// window input builds the window once), so the fields point at the window's items while the
	/// help state is shown and at the panel's otherwise.
	/// </summary>
	public class bZ : EventListener
	{
		public GameContext aRw;

		public Collection HelpCollection;
		public Window aRX;

		public MenuItem HeaderLabel;
		public MenuItem RulesForLabel;	// Rules for the game
		public MenuItem TextBackground;
		public MenuItem RulesTextBox;
		public MenuItem GlossaryButton1;
		public MenuItem GlossaryButton2;
		public MenuItem GlossaryButton3;
		public MenuItem GlossaryButton4;
		public MenuItem GlossaryButton5;
		public MenuItem GlossaryButton6;
		public MenuItem GlossaryButton7;
		public MenuItem GlossaryButton8;
		public MenuItem GlossaryButton9;
		public MenuItem GlossaryButton10;
		public MenuItem GlossaryButton11;
		public MenuItem GlossaryButton12;
		public MenuItem GlossaryButton13;
		public MenuItem GlossaryButton14;
		public MenuItem GlossaryButton15;
		public MenuItem GlossaryButton16;
		public MenuItem TutorialButton;
		public MenuItem CloseButton;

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
			if (RulesTextBox != null) {
				App.CameraWindows.ScrollingTextPanel text = App.CameraWindows.ScrollingTextPanel.ReplaceItem(RulesTextBox);
				text.SetSelectable(false);
				RulesTextBox = text;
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
			return new MenuItem[] { HeaderLabel, RulesForLabel, TextBackground, RulesTextBox, GlossaryButton1, GlossaryButton2, GlossaryButton3, GlossaryButton4, GlossaryButton5, GlossaryButton6, GlossaryButton7, GlossaryButton8, GlossaryButton9, GlossaryButton10, GlossaryButton11, GlossaryButton12, GlossaryButton13, GlossaryButton14, GlossaryButton15, GlossaryButton16, TutorialButton, CloseButton };
		}

		private void SetItems(MenuItem[] items)
		{
			HeaderLabel = items[0];
			RulesForLabel = items[1];
			TextBackground = items[2];
			RulesTextBox = items[3];
			GlossaryButton1 = items[4];
			GlossaryButton2 = items[5];
			GlossaryButton3 = items[6];
			GlossaryButton4 = items[7];
			GlossaryButton5 = items[8];
			GlossaryButton6 = items[9];
			GlossaryButton7 = items[10];
			GlossaryButton8 = items[11];
			GlossaryButton9 = items[12];
			GlossaryButton10 = items[13];
			GlossaryButton11 = items[14];
			GlossaryButton12 = items[15];
			GlossaryButton13 = items[16];
			GlossaryButton14 = items[17];
			GlossaryButton15 = items[18];
			GlossaryButton16 = items[19];
			TutorialButton = items[20];
			CloseButton = items[21];
		}

		/// <summary>Lays the items out in the given area, text on top and buttons below.</summary>
		public bool AddButtons(Window window, float x, float y, float w, float h)
		{
			bool ok = true;
			HeaderLabel = PageLayout.AddItem(window, "Header", MenuItem.MenuItemKind.Label, "Rules", null, x, y, w, 20, ref ok);
			RulesForLabel = PageLayout.AddItem(window, "RulesFor", MenuItem.MenuItemKind.Label, "", null, x, y + 20, w, 25, ref ok);
			TextBackground = PageLayout.AddItem(window, "TextBg", MenuItem.MenuItemKind.Static, " ", null, x, y + 50, w, h - 150, ref ok);
			RulesTextBox = PageLayout.AddItem(window, "Text", MenuItem.MenuItemKind.TextBox, " ", null, x + 5, y + 55, w - 10, h - 160, ref ok);
			float row = y + h - 95;
			float bx = x;
			GlossaryButton1 = AddGlossaryButton(window, 1, ref bx, row, ref ok);
			GlossaryButton2 = AddGlossaryButton(window, 2, ref bx, row, ref ok);
			GlossaryButton3 = AddGlossaryButton(window, 3, ref bx, row, ref ok);
			GlossaryButton4 = AddGlossaryButton(window, 4, ref bx, row, ref ok);
			GlossaryButton5 = AddGlossaryButton(window, 5, ref bx, row, ref ok);
			GlossaryButton6 = AddGlossaryButton(window, 6, ref bx, row, ref ok);
			GlossaryButton7 = AddGlossaryButton(window, 7, ref bx, row, ref ok);
			GlossaryButton8 = AddGlossaryButton(window, 8, ref bx, row, ref ok);
			GlossaryButton9 = AddGlossaryButton(window, 9, ref bx, row, ref ok);
			GlossaryButton10 = AddGlossaryButton(window, 10, ref bx, row, ref ok);
			GlossaryButton11 = AddGlossaryButton(window, 11, ref bx, row, ref ok);
			GlossaryButton12 = AddGlossaryButton(window, 12, ref bx, row, ref ok);
			GlossaryButton13 = AddGlossaryButton(window, 13, ref bx, row, ref ok);
			GlossaryButton14 = AddGlossaryButton(window, 14, ref bx, row, ref ok);
			GlossaryButton15 = AddGlossaryButton(window, 15, ref bx, row, ref ok);
			GlossaryButton16 = AddGlossaryButton(window, 16, ref bx, row, ref ok);
			// The tutorial button sits on the lower row; BuildRulesText aligns a single row with it.
			TutorialButton = PageLayout.AddItem(window, "Tutorial", MenuItem.MenuItemKind.Button, "Tutorial", "Help_Tutorial", x + w - 90, row + 26, 90, 24, ref ok);
			CloseButton = PageLayout.AddItem(window, "Close", MenuItem.MenuItemKind.Button, "Play", null, x + w / 2 - 60, y + h - 35, 120, 30, ref ok);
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
			HeaderLabel = null;
			RulesForLabel = null;
			TextBackground = null;
			RulesTextBox = null;
			GlossaryButton1 = null;
			GlossaryButton2 = null;
			GlossaryButton3 = null;
			GlossaryButton4 = null;
			GlossaryButton5 = null;
			GlossaryButton6 = null;
			GlossaryButton7 = null;
			GlossaryButton8 = null;
			GlossaryButton9 = null;
			GlossaryButton10 = null;
			GlossaryButton11 = null;
			GlossaryButton12 = null;
			GlossaryButton13 = null;
			GlossaryButton14 = null;
			GlossaryButton15 = null;
			GlossaryButton16 = null;
			TutorialButton = null;
			CloseButton = null;
		}
	}
}
