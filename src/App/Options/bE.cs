using App.Pictures;
using Common;

namespace App.Options
{
	/// <summary>
	/// The "go online" dialog: tells the player about the game's online page and opens it.
	/// Opening a web page is an outside service: while none answers, the dialog says the page is
	/// not reachable.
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

		/// <summary>Outside service seam: no web browser answers here.</summary>
		private static bool OpenLink(string link)
		{
			return false;
		}
	}
}
