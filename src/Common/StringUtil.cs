using System;

namespace Common {
	/// <summary>
	/// Null-safe string tests. A null string counts as empty and never equals a non-null one.
	/// </summary>
	public static class StringUtil {
		public static bool IsNullOrEmpty(string s) {
			return string.IsNullOrEmpty(s);
		}

		public static bool A(string s) => IsNullOrEmpty(s);
		public static bool IsEmpty(string s) => IsNullOrEmpty(s);

		public static bool HasText(string s) {
			return !string.IsNullOrEmpty(s);
		}

		public static bool a(string s) => HasText(s);
		public static bool HasValue(string s) => HasText(s);
		public static bool HasContent(string s) => HasText(s);
		public static bool IsNotEmpty(string s) => HasText(s);
		public static bool IsValid(string s) => HasText(s);

		/// <summary>
		/// Exact (ordinal) comparison; two nulls are equal.
		/// </summary>
		public static bool AreEqual(string s1, string s2) {
			return string.Equals(s1, s2, StringComparison.Ordinal);
		}

		public static bool A(string s1, string s2) => AreEqual(s1, s2);
		public static bool Equal(string s1, string s2) => AreEqual(s1, s2);
		public static bool Same(string s1, string s2) => AreEqual(s1, s2);

		public static bool EqualNoCase(string s1, string s2) {
			return string.Equals(s1, s2, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// True when part occurs in s, ignoring case. False when either is null.
		/// </summary>
		public static bool ContainsNoCase(string s, string part) {
			if (s == null || part == null)
				return false;
			return s.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
		}

		public static bool a(string s, string part) => ContainsNoCase(s, part);

		/// <summary>
		/// Index of part in s, or -1 (also when either is null).
		/// </summary>
		public static int IndexOf(string s, string part) {
			if (s == null || part == null)
				return -1;
			return s.IndexOf(part, StringComparison.Ordinal);
		}

		public static int b(string s, string part) => IndexOf(s, part);

		/// <summary>
		/// True when s has at least one letter and no lower-case letters.
		/// </summary>
		public static bool IsUpperCase(string s) {
			if (s == null)
				return false;
			bool anyLetter = false;
			foreach (char ch in s) {
				if (char.IsLower(ch))
					return false;
				if (char.IsLetter(ch))
					anyLetter = true;
			}
			return anyLetter;
		}
	}
}
