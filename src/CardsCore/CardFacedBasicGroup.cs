namespace CardsCore
{
	/// <summary>
	/// A plain list of cards with their faces, kept in save files (a deal's cards).
	/// </summary>
	[ProtoBuf.ProtoContract]
	public class CardFacedBasicGroup
	{
		[ProtoBuf.ProtoContract]
		public struct FacedCard
		{
			[ProtoBuf.ProtoMember(1)]
			public sbyte Suit;
			[ProtoBuf.ProtoMember(2)]
			public sbyte Rank;
			[ProtoBuf.ProtoMember(3)]
			public bool FaceUp;
		}

		[ProtoBuf.ProtoMember(1, OverwriteList = true)]
		private FacedCard[] items;
		[ProtoBuf.ProtoMember(2)]
		private int count;

		public int Length => count;

		private CardFacedBasicGroup() : this(0)
		{
		}

		public CardFacedBasicGroup(int capacity)
		{
			items = new FacedCard[capacity > 0 ? capacity : 0];
			count = 0;
		}

		public CardFacedBasicGroup(CardFacedBasicGroup other) : this(0)
		{
			A(other);
		}

		/// <summary>The entry at index i.</summary>
		public FacedCard A(int i)
		{
			if (i < 0 || i >= count)
			{
				Common.Log.e("Bad card num " + i.ToString() + " (" + count.ToString() + ")");
				return default(FacedCard);
			}
			return items[i];
		}

		/// <summary>Adds a card at the end.</summary>
		public void Add(Cards.Suit suit, Cards.Rank rank, bool faceUp)
		{
			if (items == null)
			{
				items = new FacedCard[0];
			}
			if (count >= items.Length)
			{
				FacedCard[] grown = new FacedCard[count + 16];
				for (int i = 0; i < count; i++)
				{
					grown[i] = items[i];
				}
				items = grown;
			}
			items[count].Suit = (sbyte)suit;
			items[count].Rank = (sbyte)rank;
			items[count].FaceUp = faceUp;
			count++;
		}

		/// <summary>Copies the other list into this one.</summary>
		public void A(CardFacedBasicGroup other)
		{
			if (other == null)
			{
				Common.Log.B((Common.Log.LogCategory)null);
				return;
			}
			items = new FacedCard[other.count];
			for (int i = 0; i < other.count; i++)
			{
				items[i] = other.items[i];
			}
			count = other.count;
		}

		/// <summary>Empties the list.</summary>
		public void A()
		{
			count = 0;
		}
	}
}
