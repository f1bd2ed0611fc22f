using App.Pictures;
using Common;

namespace App.Options
{
	/// <summary>
	/// The "go online" dialog: tells the player about the game's online page and opens it.
	/// The page is asked of the local stand-in of the online service (bD.Fetch): while none
	/// answers, the dialog says the page is not reachable.
	/// </summary>
	public static class bE
	{
		/// <summary>Kind of dialog.</summary>
		public enum bqt
		{
			Bmx
		}

		/// <summary>Buttons of the dialog.</summary>
		public enum bqu
		{
			BmZ
		}

		/// <summary>Shows the dialog with the text, and opens the link when one is given.</summary>
		public static void A(GameContext context, Desktop desktop, string text, string link, bqt kind, bqu buttons)
		{
			if (desktop == null) {
				Log.e("No desktop.");
				return;
			}
			string message = text ?? "";
			if (!OpenLink(link)) {
				message += "\n\nThe online page is not reachable.";
			}
			desktop.a("Online", message);
		}

		/// <summary>Asks the online service on this machine for the page.</summary>
		private static bool OpenLink(string link)
		{
			return bD.Fetch(link) != null;
		}
	}
}
