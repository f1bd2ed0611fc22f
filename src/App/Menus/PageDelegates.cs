using System.Collections.Generic;
using App.Options;
using App.Pictures;
using Common;
using Tutorials;

namespace App.Menus
{
	/// <summary>
	/// Delegates the options manager (bK) is handed by the page registry, and the record an options
	/// page is registered with.
	/// </summary>
	public static class cp
	{
		/// <summary>Gets the options stored with the display settings.</summary>
		public delegate bi.Options bst();

		/// <summary>True while the main menu is the game state.</summary>
		public delegate bool bsu();

		/// <summary>True when the options may be changed on this platform.</summary>
		public delegate bool bsv();

		/// <summary>Back pressed: true when the press was dealt with.</summary>
		public delegate bool bsw();

		/// <summary>A control of the page changed.</summary>
		public delegate bool bsx(MenuItem item, MenuItem.ChangeRecord change);

		/// <summary>Builds the page's windows.</summary>
		public delegate bool bsy(WindowInput input);

		/// <summary>Per-frame update of the page.</summary>
		public delegate void bta();

		/// <summary>Drops the page's control references.</summary>
		public delegate void btb();

		/// <summary>A draw pass or other message for the page.</summary>
		public delegate void bsz(Message message);

		/// <summary>The page is shown.</summary>
		public delegate void e(object data);

		/// <summary>A localized title, with the text to use when the key is missing.</summary>
		public class F
		{
			public string Fallback;
			public string Key;

			public F(string fallback, string key)
			{
				Fallback = fallback;
				Key = key;
			}

			public string GetText()
			{
				return Localizer.B(Key, Fallback, false)?.GetText() ?? Fallback;
			}
		}

		/// <summary>
		/// One options page: its state key, its short and long titles and its six page slots.
		/// </summary>
		public class f
		{
			public CacheKey bAr;
			public F bAS;
			public F bAs;
			public bsx bAT;
			public bsy bAt;
			public bta bAu;
			public btb bAV;
			public bsz bAU;
			public e bAv;
		}
	}

	/// <summary>Board delegates of the options manager.</summary>
	public static class cQ
	{
		/// <summary>Refreshes the board after a setting changed.</summary>
		public delegate void btd(bool value);

		/// <summary>Gets the table sets manager.</summary>
		public delegate bL btc();
	}

	/// <summary>Light delegates of the options manager.</summary>
	public static class co
	{
		/// <summary>Gets the light options of the current user.</summary>
		public delegate LightPresets.Options bsr();

		/// <summary>Applies the light options to the view.</summary>
		public delegate void bss();
	}

	/// <summary>Key help of the options manager.</summary>
	public static class cO
	{
		/// <summary>Gets the key list shown in the keys help.</summary>
		public delegate List<bso> bsp();

		/// <summary>Shows the mouse controls message.</summary>
		public delegate void bsq();

		/// <summary>One line of the keys help: what it does, and the key.</summary>
		public class bso
		{
			public LocalizedText Action;
			public string Keys;

			public bso(LocalizedText action, string keys)
			{
				Action = action;
				Keys = keys;
			}

			public bso(LocalizedText action, LocalizedText keys)
			{
				Action = action;
				Keys = keys?.GetText();
			}

			public string GetAction()
			{
				return Action?.GetText() ?? "";
			}
		}

		/// <summary>Game options, on the given key.</summary>
		public static bso A(string key)
		{
			return new bso(Localizer.B("Keys_GameOptions", "Game options", false), key);
		}

		/// <summary>Back to the main menu.</summary>
		public static bso b()
		{
			return new bso(Localizer.B("Keys_Back", "Back to the menu", false), Localizer.B("Misc_EscapeKey", "Escape", false));
		}

		/// <summary>Mouse controls.</summary>
		public static bso C()
		{
			return new bso(Localizer.B("Keys_MouseControls", "Mouse controls", false), Localizer.B("Misc_MouseKeys", "Mouse", false));
		}

		/// <summary>Hint.</summary>
		public static bso c()
		{
			return new bso(Localizer.B("Keys_Hint", "Hint", false), "H");
		}

		/// <summary>Game information.</summary>
		public static bso D()
		{
			return new bso(Localizer.B("Keys_GameInfo", "Game information", false), "I");
		}

		/// <summary>Camera views.</summary>
		public static bso d()
		{
			return new bso(Localizer.B("Keys_CameraViews", "Camera views", false), "0 - 9");
		}

		/// <summary>Help screen.</summary>
		public static bso E()
		{
			return new bso(Localizer.B("Keys_Help", "Help", false), "F1");
		}
	}

	/// <summary>Delegate of the deck manager.</summary>
	public static class cU
	{
		/// <summary>Returns to the game; true when it was done.</summary>
		public delegate bool btl();
	}

	/// <summary>Player delegates of the deck manager.</summary>
	public static class cv
	{
		/// <summary>Name of the current player.</summary>
		public delegate string bub();

		/// <summary>Country code of the current player.</summary>
		public delegate string buc();
	}

	/// <summary>Deck loading delegate of the deck manager.</summary>
	public static class cu
	{
		/// <summary>Loads a deck by name from a source.</summary>
		public delegate void btw(string name, CardsCore.Cards.DeckSource source);
	}

	/// <summary>Share request and delegates of the share manager (bp).</summary>
	public static class cW
	{
		/// <summary>Id of the current player.</summary>
		public delegate string bus();

		/// <summary>
		/// A share request: bam is the link to share, ban asks for a picture, bao asks to count the
		/// share, baP is the reward kind (2: unlock) and bap says what it unlocks.
		/// </summary>
		public class buq
		{
			public string bam;
			public bool ban;
			public bool bao;
			public int baP;
			public string bap;
		}
	}
}
