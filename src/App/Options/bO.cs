using System;
using CardsCore;
using Common;
using Newtonsoft.Json;

namespace App.Options {
	/// <summary>
	/// The decks: the deck chosen and its options, saved with the player's options, applied to the
	/// cards.
	/// </summary>
	public class bO {
		public const string DefaultDeckName = "Belgian 1";
		public const int CardBackCount = 10;

		/// <summary>
		/// The deck options saved with the player's options.
		/// </summary>
		public class DecksOptions {
			public bool LockFourCols;
			public string CurDeckNameDesktop;
			public string[] UserCardBacksDesktop;
			public short CurBackDesktop;
			public string PublishName;
			public bool PrintCardsBlurCards;
			public sbyte PrintCardsCardsShape;
			public sbyte PrintCardsImagesSize;

			[JsonConstructor]
			public DecksOptions() {
			}

			/// <summary>
			/// The options of a player who has chosen nothing yet; empty when withDefaults is not
			/// set (a holder to fill in).
			/// </summary>
			public DecksOptions(Cards cards, bool withDefaults) {
				if (withDefaults) {
					CurDeckNameDesktop = DefaultDeckName;
					UserCardBacksDesktop = new string[CardBackCount];
					CurBackDesktop = 0;
				}
			}

			public DecksOptions(ref DecksOptions other, bool checkValues) {
				A(ref other, checkValues);
			}

			/// <summary>
			/// Copies other's options (not null); with checkValues, missing values get their
			/// defaults.
			/// </summary>
			public void A(ref DecksOptions other, bool checkValues) {
				if (other == null) {
					Log.B((Log.LogCategory)null);
					return;
				}
				LockFourCols = other.LockFourCols;
				CurDeckNameDesktop = other.CurDeckNameDesktop;
				UserCardBacksDesktop = other.UserCardBacksDesktop != null ? (string[])other.UserCardBacksDesktop.Clone() : null;
				CurBackDesktop = other.CurBackDesktop;
				PublishName = other.PublishName;
				PrintCardsBlurCards = other.PrintCardsBlurCards;
				PrintCardsCardsShape = other.PrintCardsCardsShape;
				PrintCardsImagesSize = other.PrintCardsImagesSize;
				if (checkValues) {
					if (StringUtil.A(CurDeckNameDesktop)) {
						CurDeckNameDesktop = DefaultDeckName;
					}
					if (UserCardBacksDesktop == null || UserCardBacksDesktop.Length != CardBackCount) {
						string[] backs = new string[CardBackCount];
						if (UserCardBacksDesktop != null) {
							Array.Copy(UserCardBacksDesktop, backs, Math.Min(UserCardBacksDesktop.Length, CardBackCount));
						}
						UserCardBacksDesktop = backs;
					}
					if (CurBackDesktop < 0 || CurBackDesktop >= CardBackCount) {
						CurBackDesktop = 0;
					}
				}
			}
		}

		private readonly Cards cards;

		public DecksOptions aGU;

		public bO(Cards cards) {
			this.cards = cards;
			Log.B(cards != null, "No cards.");
			aGU = A(cards);
		}

		/// <summary>
		/// The deck options in use.
		/// </summary>
		public DecksOptions Settings {
			get { return aGU; }
		}

		public static DecksOptions A(Cards cards) {
			return new DecksOptions(cards, true);
		}

		/// <summary>
		/// Applies the deck's colour rule to the cards for a new game: the four-colour deck is
		/// used while the player has it locked on.
		/// </summary>
		public void d() {
			if (cards == null || aGU == null) {
				return;
			}
			cards.FourColours = aGU.LockFourCols;
		}
	}
}
