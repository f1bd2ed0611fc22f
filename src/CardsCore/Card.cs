using Microsoft.Xna.Framework;

namespace CardsCore
{
	/// <summary>
	/// One playing card. A card lives in one slot of one CardGroup for its whole life; moving a
	/// card copies its values (suit, rank, face, look) into the slot of the target group.
	/// </summary>
	public class Card
	{
		/// <summary>Suit.</summary>
		public Cards.Suit iv = Cards.Suit.Unset;
		/// <summary>Rank, AceLow (1) to King (13).</summary>
		public Cards.Rank iW = Cards.Rank.Unset;
		/// <summary>Face up.</summary>
		public bool iX;
		/// <summary>Position of the card relative to its group's position.</summary>
		public Vector3 Offset;
		/// <summary>Drawn only (the win animation's cards); never part of a game.</summary>
		public bool IsGraphicOnly;
		/// <summary>Drawing alpha, 1 = opaque.</summary>
		public float Alpha = 1f;
		/// <summary>Hidden while a moving copy of it is drawn by a running batch.</summary>
		public bool IsMoving;
		/// <summary>The group whose slot this card is; null for loose cards.</summary>
		public CardGroup Group;

		public ref Vector3 iy => ref Offset;

		public Card()
		{
		}

		public Card(CardGroup group)
		{
			Group = group;
		}

		public Card(Cards.Suit suit, Cards.Rank rank, bool faceUp)
		{
			iv = suit;
			iW = rank;
			iX = faceUp;
		}

		public Cards.Suit d() => iv;
		public Cards.Rank E() => iW;
		public bool B() => iX;

		/// <summary>Hearts and Diamonds are red, Spades and Clubs black.</summary>
		public Cards.SuitColour F()
		{
			if (iv == Cards.Suit.Unset)
			{
				return Cards.SuitColour.Unset;
			}
			if (iv == Cards.Suit.Hearts || iv == Cards.Suit.Diamonds)
			{
				return Cards.SuitColour.Red;
			}
			return Cards.SuitColour.Black;
		}

		/// <summary>Suit number 0..3.</summary>
		public int G()
		{
			return (int)iv;
		}

		/// <summary>Rank number 1..13.</summary>
		public int f()
		{
			return (int)iW;
		}

		/// <summary>Pip value used by the adding games: Ace 1 ... King 13.</summary>
		public int n()
		{
			if (iW == Cards.Rank.AceHigh)
			{
				return 1;
			}
			return (int)iW;
		}

		/// <summary>World position: the group's position plus the card's offset.</summary>
		public Vector3 o()
		{
			if (Group == null)
			{
				return Offset;
			}
			return Group.Info.Pos + Offset;
		}

		public void SetType(int suit, int rank)
		{
			iv = (Cards.Suit)suit;
			iW = (Cards.Rank)rank;
		}

		/// <summary>Copies what the card is and how it shows; the slot (group, offset) stays.</summary>
		public void CopyFrom(Card other)
		{
			if (other == null)
			{
				Common.Log.B((Common.Log.LogCategory)null);
				return;
			}
			iv = other.iv;
			iW = other.iW;
			iX = other.iX;
			Alpha = other.Alpha;
			IsGraphicOnly = other.IsGraphicOnly;
		}

		public override string ToString()
		{
			string ranks = "?A23456789TJQKA";
			string suits = "HSDC";
			string text = "";
			int r = (int)iW;
			text += (r >= 0 && r < ranks.Length) ? ranks[r] : '?';
			int s = (int)iv;
			text += (s >= 0 && s < suits.Length) ? suits[s] : '?';
			if (!iX)
			{
				text += "*";
			}
			return text;
		}
	}
}
