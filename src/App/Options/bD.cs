using System;
using System.Net.Http;
using Common;
using Engine;

namespace App.Options
{
	/// <summary>
	/// The "other games" page of the ads service: builds its address from the service address,
	/// the platform and the player, and keeps the number of the ad shown. Showing a web page is
	/// an outside service: while no browser answers, the page is not reachable and only its
	/// address is kept (it is also the link a share sends). The page is asked of the ads service
	/// at the address the setting names on this machine, never of the host the code names.
	/// </summary>
	public class bD
	{
		/// <summary>Kind of page.</summary>
		public enum bqh
		{
			BmC
		}

		/// <summary>Environment variable holding the ads service address, e.g. http://127.0.0.1:2992/.</summary>
		public const string ServerUrlVariable = "SOLITAIRE_AD_SERVER";

		private const string DefaultServerUrl = "http://127.0.0.1:2992/";

		private static readonly HttpClient http = new HttpClient() { Timeout = TimeSpan.FromSeconds(5) };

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

		/// <summary>The ads service setting: the environment variable, or this machine.</summary>
		public static string GetServerUrl()
		{
			string url = Environment.GetEnvironmentVariable(ServerUrlVariable);
			return StringUtil.HasText(url) ? url : DefaultServerUrl;
		}

		/// <summary>
		/// Asks the ads service for the path and query of the link (its root when there is none);
		/// null when no service answers.
		/// </summary>
		public static string Fetch(string link)
		{
			try {
				Uri uri = new Uri(new Uri(GetServerUrl()), link == null ? "" : new Uri(link).PathAndQuery.TrimStart('/'));
				return http.GetStringAsync(uri).GetAwaiter().GetResult();
			} catch (Exception ex) {
				Log.Info("No ad service answers at " + GetServerUrl() + ": " + ex.Message);
				return null;
			}
		}

		/// <summary>Shows the page: a blank page when the ads service answers.</summary>
		public bool Show(out string message)
		{
			message = "No ad service is reachable at " + GetServerUrl() + ".";
			return Fetch(address) != null;
		}
	}
}
