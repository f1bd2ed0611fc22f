// Stand-in for the online share service and the account it shares as, which cannot be had here.
// The local player counts as signed in, and every share is accepted; it goes nowhere.
namespace ShareService {
	/// <summary>
	/// Hands shares to the share service.
	/// </summary>
	public static class ShareClient {
		/// <summary>
		/// Whether an account is signed in: the local player always is.
		/// </summary>
		public static bool IsSignedIn() {
			return true;
		}

		/// <summary>
		/// Shares the link with the text; the share is accepted.
		/// </summary>
		public static bool Share(string link, string text) {
			return true;
		}
	}
}
