using System;
using System.Collections.Generic;
using App.Menus;
using App.Pictures;
using Common;
using Tutorials;

namespace App.Options
{
	/// <summary>
	/// User manager: the player menus (aFb on the desktop, aFB on phones and tablets) where a
	/// saved player is chosen or a new one is made with a name and a country, the country page
	/// they use, and the main menu's extras (B()).
	/// </summary>
	public class bk
	{
		public static readonly CacheKey aFB = new CacheKey("USRm");	// Player menus, phones and tablets.
		public static readonly CacheKey aFb = new CacheKey("USRd");	// Player menus, desktop.

		/// <summary>
		/// Loads the player of that name and makes it current, making a new player with the
		/// country code when there is none yet (country is null for a saved player); the game state
		/// is then the main menu. False when the player could not be loaded.
		/// </summary>
		public delegate bool bsd(string playerName, string countryCode);

		/// <summary>Names of the players saved on this computer.</summary>
		public delegate string[] bse();

		private GameBoard board;
		private DisplaySettings settings;
		private MainMenuScreen screens;
		private WindowInput input;
		private bsd loadPlayer;
		private bse listPlayers;
		private string countryNote;
		private bool keepFlags;

		private CountrySelectPanel countryPage;
		private MenuExtras extras;

		/// <summary>The players page (both player menu keys show it).</summary>
		public PlayersPage aFH;

		public bk(GameBoard board, DisplaySettings settings, MainMenuScreen screens, WindowInput input, bsd loadPlayer, bse listPlayers, string countryNote, bool keepFlags)
		{
			this.board = board;
			this.settings = settings;
			this.screens = screens;
			this.input = input;
			this.loadPlayer = loadPlayer;
			this.listPlayers = listPlayers;
			this.countryNote = countryNote;
			this.keepFlags = keepFlags;
			Log.B(screens != null, "No screens.");

			aFH = new PlayersPage(input, screens, this);
			countryPage = new CountrySelectPanel(input, screens, settings.aEx, countryNote, keepFlags);
			countryPage.SetSelectedHandler(OnCountrySelected);
			extras = new MenuExtras(settings, screens.GetOwnerDesktop());
		}

		/// <summary>The main menu's extras.</summary>
		public MenuExtras B()
		{
			return extras;
		}

		/// <summary>
		/// Registers the player pages and the country page with the page registry; logErrors
		/// reports a failed registration.
		/// </summary>
		public bool A(bool logErrors)
		{
			bool ok = true;
			if (!screens.A(aFb, aFH)) {
				ok = false;
			}
			if (!screens.A(aFB, aFH)) {
				ok = false;
			}
			if (!screens.A(CountryFlags.CacheKey, countryPage)) {
				ok = false;
			}
			if (!ok && logErrors) {
				Log.e("Could not register the player pages.");
			}
			return ok;
		}

		/// <summary>Per-frame update: the player pages change only on input, so nothing fails here.</summary>
		public bool D()
		{
			return true;
		}

		/// <summary>Render pass of every frame: the pages' windows draw everything they show.</summary>
		public void d()
		{
		}

		public string[] GetPlayerNames()
		{
			string[] names = listPlayers != null ? listPlayers() : null;
			return names ?? new string[0];
		}

		/// <summary>The player last loaded.</summary>
		public string GetCurrentPlayerName()
		{
			return settings.aEW?.aeJ.LastUserName;
		}

		public string GetCountryName(string code)
		{
			return settings.aEx.GetNameForCode(code);
		}

		/// <summary>Plays as the named player (a new one with the country) and opens the main menu.</summary>
		public void Play(string name, string countryCode, Desktop desktop)
		{
			if (loadPlayer == null || !loadPlayer(name, countryCode)) {
				desktop.a("Players", "Could not load the player " + name + ".");
				return;
			}
			ReleaseFlags();
			desktop.A(MainMenuScreen.StateMain, null);
		}

		public void ReleaseFlags()
		{
			if (!keepFlags) {
				settings.aEx.Unload();
			}
		}

		/// <summary>A country was picked: it goes to the players page that asked for it.</summary>
		private void OnCountrySelected(string code)
		{
			aFH.SetCountry(code);
			screens.GetOwnerDesktop().A(Platform2.IsMobileDetected() ? aFB : aFb, null);
		}

		/// <summary>
		/// The main menu's extras: the language choice of the options' flag button, and the
		/// pictures of the go online button. The game ships no go online pictures, so the button
		/// shows its text.
		/// </summary>
		public class MenuExtras
		{
			private DisplaySettings settings;
			private Desktop desktop;
			private int pendingLanguage = -1;
			private Action pendingDone;

			public MenuExtras(DisplaySettings settings, Desktop desktop)
			{
				this.settings = settings;
				this.desktop = desktop;
			}

			/// <summary>Picture of the go online button.</summary>
			public ManagedTexture c()
			{
				return null;
			}

			/// <summary>Animated picture of the go online button.</summary>
			public PictureSheet D()
			{
				return null;
			}

			/// <summary>Per frame on the main menu: a language picked to apply later is applied.</summary>
			public void C()
			{
				if (pendingLanguage < 0) {
					return;
				}
				int language = pendingLanguage;
				Action done = pendingDone;
				pendingLanguage = -1;
				pendingDone = null;
				SelectLanguage(language, done);
			}

			/// <summary>Render pass of every frame: nothing of its own to draw.</summary>
			public void d()
			{
			}

			/// <summary>
			/// Offers the languages; the one picked becomes the game's language, at once when
			/// instant, else on the next frame. done runs after a change, or after any pick unless
			/// onlyMakeChanges.
			/// </summary>
			public void A(bool instant, bool onlyMakeChanges, Action done)
			{
				List<WindowInput.bnd> items = new List<WindowInput.bnd>();
				for (int i = 0; i < Localizer.G(); i++) {
					int language = i;
					items.Add(new WindowInput.bnd(Localizer.A(i), () => OnLanguagePicked(language, instant, onlyMakeChanges, done)));
				}
				desktop.A(items);
			}

			private void OnLanguagePicked(int language, bool instant, bool onlyMakeChanges, Action done)
			{
				desktop.ak();
				if (language == Localizer.i()) {
					if (!onlyMakeChanges && done != null) {
						done();
					}
					return;
				}
				if (instant) {
					SelectLanguage(language, done);
				} else {
					pendingLanguage = language;
					pendingDone = done;
				}
			}

			private void SelectLanguage(int language, Action done)
			{
				Localizer.C(language);
				settings.aEW.aeJ.LanguageName = Localizer.g();
				settings.aEW.aeJ.LanguageWasSet = true;
				// The texts on screen are shown in the new language.
				desktop.t();
				if (done != null) {
					done();
				}
			}
		}
	}
}
