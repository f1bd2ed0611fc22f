using App.Menus;
using App.Pictures;
using CardsCore;
using Common;
using Tutorials;

namespace App.Options
{
	/// <summary>
	/// Deck manager: the card decks page (aGI, and aGi for the options of the current deck), on
	/// which a deck is chosen and loaded, with the four-colour lock and the texture quality.
	/// </summary>
	public class bn
	{
		public static readonly CacheKey aGI = new CacheKey("CRDo");	// Card options.
		public static readonly CacheKey aGi = new CacheKey("DCKo");	// Options of the current deck.
		public static readonly CacheKey aGJ = new CacheKey("DCKe");	// Deck editor.
		public static readonly CacheKey aGj = new CacheKey("DCKp");	// Deck printing.

		/// <summary>Gets the cards.</summary>
		public delegate Cards buj();

		/// <summary>Gets the deck options.</summary>
		public delegate bO buk();

		/// <summary>Gets the card pictures.</summary>
		public delegate CardResources bul();

		private MainMenuScreen screens;
		private DisplaySettings settings;
		private bK options;
		private buj getCards;
		private buk getDecks;
		private bul getResources;
		private cU.btl back;
		private cv.bub playerName;
		private cv.buc playerCountry;
		private bool showFourColsLock;
		private bool showTexQuality;
		private cu.btw loadDeck;

		private DeckOptionsPanel cardsPage;

		/// <summary>Message shown when the four-colour lock is turned on.</summary>
		public string LockMessage;

		public bn(MainMenuScreen screens, DisplaySettings settings, bK options, buj getCards, buk getDecks, bul getResources, cU.btl back, cv.bub playerName, cv.buc playerCountry, bool showFourColsLock, bool showTexQuality, string lockMessage, cu.btw loadDeck)
		{
			this.screens = screens;
			this.settings = settings;
			this.options = options;
			this.getCards = getCards;
			this.getDecks = getDecks;
			this.getResources = getResources;
			this.back = back;
			this.playerName = playerName;
			this.playerCountry = playerCountry;
			this.showFourColsLock = showFourColsLock;
			this.showTexQuality = showTexQuality;
			this.LockMessage = lockMessage;
			this.loadDeck = loadDeck;
			Log.B(screens != null, "No screens.");
		}

		public DisplaySettings GetSettings()
		{
			return settings;
		}

		public bO GetDeckOptions()
		{
			return getDecks();
		}

		public bool HasDecksPack()
		{
			return false;
		}

		/// <summary>Makes the chosen deck current and loads its pictures.</summary>
		public void LoadDeck(string name)
		{
			bO decks = getDecks();
			if (decks == null) {
				Log.e("No deck options.");
				return;
			}
			decks.aGU.CurDeckNameDesktop = name;
			Cards.DeckInfo info = getCards?.Invoke()?.b(name);
			Cards.DeckSource source = info != null && info.IsUserDeck() ? Cards.DeckSource.Custom : Cards.DeckSource.Standard;
			if (loadDeck != null) {
				loadDeck(name, source);
			}
		}

		/// <summary>Back from a deck page: the game takes it first, else the page closes.</summary>
		public void Back(Desktop desktop)
		{
			if (back == null || !back()) {
				desktop.A();
			}
		}

		/// <summary>
		/// Registers the card decks page with the page registry, under both deck keys (the page
		/// shows the options of the current deck too).
		/// </summary>
		public bool c()
		{
			cardsPage = new DeckOptionsPanel(screens, this);
			bool ok = true;
			if (!screens.A(aGI, cardsPage)) {
				ok = false;
			}
			if (!screens.A(aGi, cardsPage)) {
				ok = false;
			}
			return ok;
		}

		/// <summary>Per-frame update: the deck pages change only on input, so nothing fails here.</summary>
		public bool d()
		{
			return true;
		}

		/// <summary>Whether the pages offer the four-colour lock.</summary>
		public bool ShowFourColsLock()
		{
			return showFourColsLock;
		}

		/// <summary>Whether the pages offer the texture quality.</summary>
		public bool ShowTexQuality()
		{
			return showTexQuality;
		}

		/// <summary>Render pass of every frame: the deck pages' windows draw everything they show.</summary>
		public void E()
		{
		}
	}
}
