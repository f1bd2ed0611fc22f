using Microsoft.Xna.Framework;

namespace CardsCore
{
	/// <summary>
	/// One pile of cards: a row of card slots (its capacity), of which the first NumCards hold
	/// the pile from the bottom up, and a header with the pile's place, layout and id.
	/// </summary>
	public class CardGroup
	{
		public enum AlignType
		{
			/// <summary>All cards on one spot, each a little above the one below.</summary>
			Stacked,
			/// <summary>Fanned downwards from the pile's place.</summary>
			VertFromTop,
			/// <summary>Fanned to the right from the pile's place.</summary>
			HorzFromLeft
		}

		/// <summary>The pile's header.</summary>
		public class GroupInfo
		{
			public short NumCards;
			/// <summary>The pile takes no card beyond this many.</summary>
			public short MaxCards = 156;
			public Vector3 Pos;
			public AlignType Align = AlignType.Stacked;
			public Cards.CardSpaceType CardSpaceType = Cards.CardSpaceType.None;
			/// <summary>Pile id: foundations 10+, cells 100+, tableau 200+, fans 300+, deck 400, waste 500, reserves 600+.</summary>
			public int UserData1;

			public void CopyFrom(GroupInfo other)
			{
				NumCards = other.NumCards;
				MaxCards = other.MaxCards;
				Pos = other.Pos;
				Align = other.Align;
				CardSpaceType = other.CardSpaceType;
				UserData1 = other.UserData1;
			}
		}

		/// <summary>The pile in a form for save files.</summary>
		[ProtoBuf.ProtoContract]
		public struct Compact
		{
			[ProtoBuf.ProtoMember(1)]
			public string Name;
			[ProtoBuf.ProtoMember(2)]
			public short NumCards;
			[ProtoBuf.ProtoMember(3)]
			public short MaxCards;
			[ProtoBuf.ProtoMember(4)]
			public float PosX;
			[ProtoBuf.ProtoMember(5)]
			public float PosY;
			[ProtoBuf.ProtoMember(6)]
			public float PosZ;
			[ProtoBuf.ProtoMember(7)]
			public int Align;
			[ProtoBuf.ProtoMember(8)]
			public int CardSpaceType;
			[ProtoBuf.ProtoMember(9)]
			public int UserData1;
			/// <summary>Three bytes a card from the bottom: suit, rank, face up.</summary>
			[ProtoBuf.ProtoMember(10, OverwriteList = true)]
			public byte[] Cards;
		}

		public GroupInfo Info = new GroupInfo();
		public GroupInfo Jk => Info;
		/// <summary>Picture drawn where the pile is empty.</summary>
		public App.Pictures.ManagedTexture Jl;

		private Cards cards;
		private string name;
		private Card[] slots = new Card[0];

		public CardGroup(Cards cards, string name)
		{
			this.cards = cards;
			this.name = name;
		}

		public CardGroup(Cards cards, ref Compact compact, string name)
		{
			this.cards = cards;
			this.name = name;
			FromCompact(ref compact);
			if (this.name == null)
			{
				this.name = compact.Name;
			}
		}

		/// <summary>Name.</summary>
		public string G()
		{
			return name;
		}

		/// <summary>Attaches the card set; its group callback is told.</summary>
		public void B(Cards cards)
		{
			this.cards = cards;
			if (cards != null)
			{
				cards.PlaceGroup(this);
			}
		}

		/// <summary>Number of cards.</summary>
		public short f()
		{
			return Info.NumCards;
		}

		/// <summary>Sets the number of cards; the slots above keep their cards.</summary>
		public void c(short count)
		{
			if (count < 0)
			{
				count = 0;
			}
			if (count > slots.Length)
			{
				C(count);
			}
			Info.NumCards = count;
		}

		/// <summary>Number of slots.</summary>
		public short R()
		{
			return (short)slots.Length;
		}

		/// <summary>Grows the slots to at least count.</summary>
		public void C(short count)
		{
			if (count <= slots.Length)
			{
				return;
			}
			Card[] grown = new Card[count];
			for (int i = 0; i < count; i++)
			{
				grown[i] = (i < slots.Length) ? slots[i] : new Card(this);
			}
			slots = grown;
		}

		public AlignType A()
		{
			return Info.Align;
		}

		/// <summary>The card at index i from the bottom; logs and gives null outside the pile.</summary>
		public Card GetCard(int i)
		{
			return A(i, false);
		}

		public Card A(int i) => GetCard(i);
		public Card B(int i) => GetCard(i);

		/// <summary>The card at index i, or null outside the pile (logged unless quiet).</summary>
		public Card A(int i, bool quiet)
		{
			if (i < 0 || i >= Info.NumCards || i >= slots.Length)
			{
				if (!quiet)
				{
					Common.Log.e("Bad card num " + i.ToString() + " (" + Info.NumCards.ToString() + ") in " + name);
				}
				return null;
			}
			return slots[i];
		}

		/// <summary>The top card, or null when empty (logged when log is set).</summary>
		public Card C(bool log)
		{
			if (Info.NumCards <= 0)
			{
				if (log)
				{
					Common.Log.e("No cards in " + name);
				}
				return null;
			}
			return A(Info.NumCards - 1, !log);
		}

		/// <summary>The slot at index i whether or not it is in the pile; grows the slots.</summary>
		public Card GetSlot(int i)
		{
			if (i >= slots.Length)
			{
				C((short)(i + 1));
			}
			return slots[i];
		}

		/// <summary>World position of slot i as the pile lays out.</summary>
		public Vector3 GetSlotPosition(int i)
		{
			return Info.Pos + GetOffset(i);
		}

		/// <summary>Empties the pile.</summary>
		public void V()
		{
			Info.NumCards = 0;
		}

		/// <summary>Empties the pile and, with all, frees its slots and forgets its place, layout and id too.</summary>
		public void d(bool all)
		{
			for (int i = 0; i < slots.Length; i++)
			{
				slots[i] = new Card(this);
			}
			Info.NumCards = 0;
			if (all)
			{
				slots = new Card[0];
				GroupInfo fresh = new GroupInfo();
				Info.CopyFrom(fresh);
				Jl = null;
			}
		}

		/// <summary>
		/// Copies another pile into this one: its cards, its counts, its place and layout, and its
		/// look (space type and picture), each when asked.
		/// </summary>
		public void A(CardGroup source, bool copyCards, bool copyCounts, bool copyPlace, bool copyLook)
		{
			if (source == null)
			{
				Common.Log.B((Common.Log.LogCategory)null);
				return;
			}
			if (copyCards)
			{
				C(source.R());
				for (int i = 0; i < source.slots.Length; i++)
				{
					slots[i].CopyFrom(source.slots[i]);
					slots[i].Offset = source.slots[i].Offset;
					slots[i].IsMoving = false;
				}
			}
			if (copyCounts)
			{
				Info.NumCards = source.Info.NumCards;
				Info.MaxCards = source.Info.MaxCards;
				Info.UserData1 = source.Info.UserData1;
			}
			if (copyPlace)
			{
				Info.Pos = source.Info.Pos;
				Info.Align = source.Info.Align;
			}
			if (copyLook)
			{
				Info.CardSpaceType = source.Info.CardSpaceType;
				Jl = source.Jl;
			}
			if (name == null)
			{
				name = source.name;
			}
			if (cards == null)
			{
				cards = source.cards;
			}
		}

		/// <summary>True when the top 13 cards run King down to Ace in one suit, all face up.</summary>
		public bool S()
		{
			if (Info.NumCards < Cards.RanksPerSuit)
			{
				return false;
			}
			int start = Info.NumCards - Cards.RanksPerSuit;
			Card first = slots[start];
			for (int i = 0; i < Cards.RanksPerSuit; i++)
			{
				Card card = slots[start + i];
				if (!card.iX || card.iv != first.iv || (int)card.iW != Cards.RanksPerSuit - i)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>Sets each card's offset from the pile's alignment.</summary>
		public void Arrange()
		{
			for (int i = 0; i < Info.NumCards && i < slots.Length; i++)
			{
				slots[i].Offset = GetOffset(i);
			}
		}

		private Vector3 GetOffset(int index)
		{
			float depth = (cards != null) ? cards.CardDepth : 0.02f;
			float step = (cards != null) ? cards.FanSpacing : 2.5f;
			Vector3 offset = new Vector3(0f, 0f, index * depth);
			if (Info.Align == AlignType.Stacked || index == 0)
			{
				return offset;
			}
			// Face-down cards overlap more than face-up ones.
			float at = 0f;
			float total = 0f;
			for (int i = 0; i < slots.Length && (i < index || i < Info.NumCards - 1); i++)
			{
				float s = slots[i].iX ? step : step * 0.4f;
				if (i < index)
				{
					at += s;
				}
				if (i < Info.NumCards - 1)
				{
					total += s;
				}
			}
			if (Info.Align == AlignType.VertFromTop)
			{
				if (cards != null && cards.FanLimited && total > 0f)
				{
					float room = Info.Pos.Y + cards.FanLimit;
					if (room < total && room > 0f)
					{
						at *= room / total;
					}
				}
				offset.Y = -at;
			}
			else
			{
				offset.X = at * 0.6f;
			}
			return offset;
		}

		/// <summary>The pile in its save form.</summary>
		public Compact ToCompact()
		{
			Compact compact = new Compact();
			compact.Name = name;
			compact.NumCards = Info.NumCards;
			compact.MaxCards = Info.MaxCards;
			compact.PosX = Info.Pos.X;
			compact.PosY = Info.Pos.Y;
			compact.PosZ = Info.Pos.Z;
			compact.Align = (int)Info.Align;
			compact.CardSpaceType = (int)Info.CardSpaceType;
			compact.UserData1 = Info.UserData1;
			compact.Cards = new byte[Info.NumCards * 3];
			for (int i = 0; i < Info.NumCards; i++)
			{
				compact.Cards[i * 3] = (byte)slots[i].iv;
				compact.Cards[i * 3 + 1] = (byte)slots[i].iW;
				compact.Cards[i * 3 + 2] = (byte)(slots[i].iX ? 1 : 0);
			}
			return compact;
		}

		/// <summary>Sets the pile from its save form.</summary>
		public void FromCompact(ref Compact compact)
		{
			Info.MaxCards = compact.MaxCards;
			Info.Pos = new Vector3(compact.PosX, compact.PosY, compact.PosZ);
			Info.Align = (AlignType)compact.Align;
			Info.CardSpaceType = (Cards.CardSpaceType)compact.CardSpaceType;
			Info.UserData1 = compact.UserData1;
			int count = (compact.Cards != null) ? compact.Cards.Length / 3 : 0;
			if (count != compact.NumCards)
			{
				Common.Log.e("Bad group data for " + compact.Name);
			}
			C((short)count);
			for (int i = 0; i < count; i++)
			{
				slots[i].iv = (Cards.Suit)(sbyte)compact.Cards[i * 3];
				slots[i].iW = (Cards.Rank)(sbyte)compact.Cards[i * 3 + 1];
				slots[i].iX = compact.Cards[i * 3 + 2] != 0;
				slots[i].IsMoving = false;
			}
			Info.NumCards = (short)count;
			Arrange();
		}

		public override string ToString()
		{
			return name + "[" + Info.UserData1.ToString() + "] " + Info.NumCards.ToString();
		}
	}
}
