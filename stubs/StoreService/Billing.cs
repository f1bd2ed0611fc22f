// Stand-in for the platform store (billing), which cannot be had here. It answers "not paid" for
// every item; only a test's own call to SetPaid marks an item paid.
using System.Collections.Generic;

namespace StoreService {
	/// <summary>
	/// What the store answers about the game's items.
	/// </summary>
	public static class Billing {
		private static readonly HashSet<string> paid = new HashSet<string>();

		/// <summary>
		/// Whether the item is paid: false unless a test set it.
		/// </summary>
		public static bool IsPaid(string item) {
			lock (paid) {
				return paid.Contains(item);
			}
		}

		/// <summary>
		/// For tests only: marks the item paid or not paid.
		/// </summary>
		public static void SetPaid(string item, bool isPaid) {
			lock (paid) {
				if (isPaid) {
					paid.Add(item);
				} else {
					paid.Remove(item);
				}
			}
		}
	}
}
