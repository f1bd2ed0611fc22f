using System;
using System.Collections.Generic;
using App.Pictures;
using CardsCore;
using Common;
using Microsoft.Xna.Framework;

namespace App.Options {
	/// <summary>
	/// Card sizes for the layout in use, the folders of the card pictures, and the staged loading
	/// of the table: each stage (0 sets, 1 deck, 2 main space, 3 to 8 and 69 the pile spaces) is
	/// run through the callback the board layout registers.
	/// </summary>
	public class CardResources {
		/// <summary>
		/// Runs one load stage; false when it fails.
		/// </summary>
		public delegate bool CardsLoadedCallback(int stage);

		/// <summary>
		/// Thickness of one card in world units.
		/// </summary>
		public static readonly float CardThickness = 0.02f;

		/// <summary>
		/// Folder of the decks: one sub-folder per deck with its pictures.
		/// </summary>
		public static readonly string DecksFolder = "Assets/Cards/Decks";
		/// <summary>
		/// Folder of the card spaces (Blank.png and A.png to K.png).
		/// </summary>
		public static readonly string agF = "Assets/Cards/Spaces";
		/// <summary>
		/// Folder of the special spaces (Special1.png, X.png).
		/// </summary>
		public static readonly string agG = "Assets/Cards/Special";
		/// <summary>
		/// Picture drawn under the playable moves, on mobile and elsewhere.
		/// </summary>
		public static readonly string agq = "Assets/Cards/Spaces/MainSpaceMobile.png";
		public static readonly string agQ = "Assets/Cards/Spaces/MainSpace.png";

		private static readonly int[] Stages = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 69 };
		private static readonly string SuitLetters = "CDHS";
		private static readonly string RankLetters = "A23456789TJQK";

		private readonly GameContext context;
		private readonly Cards cards;
		private CardsLoadedCallback loader;
		private GameContext.Layout layout = GameContext.Layout.Unset;
		private readonly HashSet<int> pending = new HashSet<int>();
		private string loadedDeck;

		public CardResources(GameContext context, Cards cards) {
			this.context = context;
			this.cards = cards;
			Log.B(context != null, "No program.");
			Log.B(cards != null, "No cards.");
		}

		public float CardWidth {
			get { return cards.CardWidth; }
		}

		public float CardHeight {
			get { return cards.CardHeight; }
		}

		/// <summary>
		/// Distance from a card's centre to its side.
		/// </summary>
		public float CornerX {
			get { return cards.CardWidth * 0.5f; }
		}

		/// <summary>
		/// Distance from a card's centre to its top.
		/// </summary>
		public float CornerY {
			get { return cards.CardHeight * 0.5f; }
		}

		public float CardDepth {
			get { return cards.CardDepth; }
		}

		/// <summary>
		/// Turn of the cards about the table's up axis.
		/// </summary>
		public float CardRotation {
			get { return 0f; }
		}

		public Vector3 CardScale {
			get { return Vector3.One; }
		}

		public float aGy => CardWidth;
		public float aGZ => CardHeight;
		public float aga => CornerX;
		public float agB => CornerY;

		/// <summary>
		/// The card space that shows a rank; ranks without one get the blank space.
		/// </summary>
		public static Cards.CardSpaceType A(Cards.Rank rank) {
			if (rank >= Cards.Rank.AceLow && rank <= Cards.Rank.King) {
				return (Cards.CardSpaceType)(int)rank;
			}
			if (rank == Cards.Rank.AceHigh) {
				return Cards.CardSpaceType.Ace;
			}
			return Cards.CardSpaceType.Blank;
		}

		/// <summary>
		/// Registers the stage loader for a layout; on the first registration every stage is
		/// waiting to load.
		/// </summary>
		public void A(CardsLoadedCallback callback, GameContext.Layout forLayout) {
			bool first = loader == null;
			loader = callback;
			layout = forLayout;
			if (first) {
				A(false, 0, true);
			}
		}

		/// <summary>
		/// Marks the stages from firstStage on as waiting (only the space stages when spacesOnly).
		/// Without force, a stage that is already waiting stays as it is.
		/// </summary>
		public void A(bool spacesOnly, int firstStage, bool force) {
			if (force) {
				pending.Clear();
			}
			foreach (int stage in Stages) {
				if (stage >= firstStage && (!spacesOnly || stage >= 2)) {
					pending.Add(stage);
				}
			}
		}

		/// <summary>
		/// Runs one waiting stage, or all of them in order for -1. False when a stage fails; a
		/// failed stage stays waiting.
		/// </summary>
		public bool A(int stage) {
			if (loader == null) {
				Log.e("No card loader.");
				return false;
			}
			bool ok = true;
			foreach (int next in Stages) {
				if ((stage < 0 || next == stage) && pending.Contains(next)) {
					if (loader(next)) {
						pending.Remove(next);
					} else {
						Log.e("Card load stage " + next + " failed.");
						ok = false;
					}
				}
			}
			return ok;
		}

		/// <summary>
		/// True while stages are waiting to load.
		/// </summary>
		public bool IsLoading() {
			return pending.Count > 0;
		}

		/// <summary>
		/// Fits the cards to the layout; zero sizes mean the whole screen.
		/// </summary>
		public void A(float viewportWidth, float viewportHeight, GameContext.Layout forLayout) {
			if (forLayout == GameContext.Layout.Unset) {
				forLayout = layout;
			}
			if (forLayout == GameContext.Layout.Unset && context != null) {
				forLayout = context.GetOrientation(GameContext.Layout.Unset);
			}
			layout = forLayout;
			cards.CardDepth = CardThickness;
		}

		/// <summary>
		/// Loads the pictures of the chosen deck into the cards: "&lt;suit&gt;&lt;rank&gt;.png"
		/// (e.g. "HQ.png") and "Back.png" from the deck's folder. A picture that is missing leaves
		/// that card plain. False only when there are no deck options.
		/// </summary>
		public bool a(bO decks) {
			if (decks == null || decks.aGU == null) {
				Log.e("No deck options.");
				return false;
			}
			string name = decks.aGU.CurDeckNameDesktop;
			if (StringUtil.A(name, loadedDeck)) {
				return true;
			}
			ReleaseDeck();
			string folder = DecksFolder + "/" + name;
			int missing = 0;
			for (int suit = 0; suit < SuitLetters.Length; suit++) {
				for (int rank = 0; rank < RankLetters.Length; rank++) {
					ManagedTexture face = LoadPicture(folder + "/" + SuitLetters[suit] + RankLetters[rank] + ".png");
					if (face == null) {
						missing++;
					}
					cards.FaceTextures[suit * Cards.RanksPerSuit + rank] = face;
				}
			}
			cards.BackTexture = LoadPicture(folder + "/Back.png");
			if (missing > 0 || cards.BackTexture == null) {
				Log.d("Deck <" + name + "> has no pictures for " + missing + " faces" + (cards.BackTexture == null ? " and its back" : "") + ".");
			}
			loadedDeck = name;
			return true;
		}

		/// <summary>
		/// Releases the deck pictures; every stage must load again.
		/// </summary>
		public void c() {
			ReleaseDeck();
			A(false, 0, true);
		}

		private ManagedTexture LoadPicture(string path) {
			if (!Tutorials.FileStorage.FileExists(path)) {
				return null;
			}
			ManagedTexture texture = new ManagedTexture(context);
			if (!texture.LoadTexture(path, true, ManagedTexture.AlphaType.FileAlpha)) {
				texture.Release();
				return null;
			}
			return texture;
		}

		private void ReleaseDeck() {
			for (int i = 0; i < cards.FaceTextures.Length; i++) {
				if (cards.FaceTextures[i] != null) {
					cards.FaceTextures[i].Release();
					cards.FaceTextures[i] = null;
				}
			}
			if (cards.BackTexture != null) {
				cards.BackTexture.Release();
				cards.BackTexture = null;
			}
			loadedDeck = null;
		}
	}
}
