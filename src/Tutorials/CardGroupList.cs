using System.Collections;
using System.Collections.Generic;
using CardsCore;

namespace Tutorials
{
	/// <summary>
	/// The piles of one kind (foundations, cells, tableau, fans or reserves) of a game state.
	/// </summary>
	public class CardGroupList : IEnumerable<CardGroup>
	{
		private readonly List<CardGroup> groups = new List<CardGroup>();
		private readonly int maxGroups;

		public CardGroupList(int maxGroups)
		{
			this.maxGroups = maxGroups;
		}

		/// <summary>Number of piles.</summary>
		public int GetCount()
		{
			return groups.Count;
		}

		public int A() => GetCount();

		/// <summary>Most piles this kind may have.</summary>
		public int a()
		{
			return maxGroups;
		}

		/// <summary>The pile at index i, or null (logged) outside the list.</summary>
		public CardGroup GetAt(int i)
		{
			if (i < 0 || i >= groups.Count)
			{
				Common.Log.e("Bad group num " + i.ToString() + " (" + groups.Count.ToString() + ")");
				return null;
			}
			return groups[i];
		}

		public CardGroup a(int i) => GetAt(i);

		public IEnumerable<CardGroup> Jp => groups;

		public IEnumerator<CardGroup> GetEnumerator()
		{
			return groups.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return groups.GetEnumerator();
		}

		/// <summary>Adds a pile; false when the list is full.</summary>
		public bool Add(CardGroup group)
		{
			if (group == null || groups.Count >= maxGroups)
			{
				Common.Log.e("Cannot add group (" + groups.Count.ToString() + " of " + maxGroups.ToString() + ")");
				return false;
			}
			groups.Add(group);
			return true;
		}

		/// <summary>
		/// Copies another list into this one. With includeGroups the number of piles becomes the
		/// source's (piles are added or dropped); without it the piles stay and only those both
		/// lists have are copied. The flags are passed to CardGroup's copy.
		/// </summary>
		public void A(CardGroupList source, bool includeGroups, bool copyCards, bool copyCounts, bool copyPlace, bool copyLook)
		{
			if (source == null)
			{
				Common.Log.B((Common.Log.LogCategory)null);
				return;
			}
			if (includeGroups)
			{
				while (groups.Count > source.groups.Count)
				{
					groups.RemoveAt(groups.Count - 1);
				}
				while (groups.Count < source.groups.Count)
				{
					groups.Add(new CardGroup(null, source.groups[groups.Count].G()));
				}
			}
			for (int i = 0; i < groups.Count && i < source.groups.Count; i++)
			{
				groups[i].A(source.groups[i], copyCards, copyCounts, copyPlace, copyLook);
			}
		}

		/// <summary>Empties every pile.</summary>
		public void b()
		{
			foreach (CardGroup group in groups)
			{
				group.V();
			}
		}

		/// <summary>Resets every pile (no cards, no place, no id); the piles stay.</summary>
		public void C()
		{
			foreach (CardGroup group in groups)
			{
				group.d(true);
			}
		}

		/// <summary>Drops every pile.</summary>
		public void RemoveAll()
		{
			groups.Clear();
		}
	}
}
