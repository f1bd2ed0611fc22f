using Common;
using Engine;

namespace App.Options
{
	/// <summary>
	/// The "other games" page of the ads service: builds its address from the service address,
	/// the platform and the player, and keeps the number of the ad shown. Showing a web page is
	/// an outside service: while no browser answers, the page is not reachable and only its
	/// address is kept (it is also the link a share sends).
	/// </summary>
	public class bD
	{
		/// <summary>Kind of page.</summary>
		public enum bqh
		{
			BmC
		}

		private GameContext context;
		private bqh kind;
		private bool show;
		private string userAgent;
		private string address;
		private IntHolder adNumber;

		public bD(GameContext context, bqh kind, bool show, string userAgent)
		{
			this.context = context;
			this.kind = kind;
			this.show = show;
			this.userAgent = userAgent;
		}

		/// <summary>Forgets the page of an earlier opening.</summary>
		public void A()
		{
			address = null;
			adNumber = null;
		}

		/// <summary>Sets the page: the service address with the platform and the player.</summary>
		public void A(string url, string platform, string player)
		{
			address = url + "?platform=" + System.Uri.EscapeDataString(platform ?? "") + "&player=" + System.Uri.EscapeDataString(player ?? "");
		}

		/// <summary>Number of the ad to show; the page moves it on after each showing.</summary>
		public void A(IntHolder number)
		{
			adNumber = number;
		}

		/// <summary>The page's address.</summary>
		public string c()
		{
			return address;
		}

		/// <summary>
		/// Outside service seam: shows the page in a web browser. No browser answers here, so
		/// the page is not reachable.
		/// </summary>
		public bool Show(out string message)
		{
			message = "The page is not reachable here.";
			return false;
		}
	}
}
