using System;
using App.Menus;
using App.Pictures;
using Common;
using Tutorials;

namespace App.Options
{
	/// <summary>
	/// Share manager: shares a link (a share request of the menus) through the online share
	/// service, and counts the share when the request asks for it, which is what unlocks a game.
	/// The service is outside the game and answered by its stand-in (stubs/ShareService): a share
	/// it refuses reports that it is not reachable, the callback gets false, and nothing is counted.
	/// </summary>
	public class bp
	{
		/// <summary>Name the game gives the online services (ads and shares) for this platform.</summary>
		public static readonly string agW = GameConstants.GameFolderName + "/" + GameConstants.BuildVersion.ToString("0.00") + " (Linux)";

		private MainMenuScreen screens;
		private bQ accounts;
		private cW.bus playerId;
		private bD.bqh kind;
		private float version;
		private FileStore store;
		private string appId;

		public bp(MainMenuScreen screens, bQ accounts, cW.bus playerId, bD.bqh kind, float version, FileStore store, string appId)
		{
			this.screens = screens;
			this.accounts = accounts;
			this.playerId = playerId;
			this.kind = kind;
			this.version = version;
			this.store = store;
			this.appId = appId;
			Log.B(screens != null, "No screens.");
		}

		/// <summary>Checked by the page registry: the manager needs its screens and its store.</summary>
		public bool A()
		{
			if (screens == null || store == null) {
				Log.e("Share manager not set up.");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Shares the request's link; done gets whether the share was made. A share made with bao
		/// set is counted for the share-to-unlock offer.
		/// </summary>
		public void A(cW.buq request, Action<bool> done)
		{
			string message;
			bool shared = RequestShare(request, out message);
			if (shared && request.bao) {
				new ShareCounter(screens.GetOwnerDesktop().GameContext, store).AddShare();
			}
			if (!shared) {
				screens.GetOwnerDesktop().a("Share", message);
			}
			if (done != null) {
				done(shared);
			}
		}

		/// <summary>
		/// Hands the request to the share service as the current player.
		/// </summary>
		private bool RequestShare(cW.buq request, out string message)
		{
			if (request == null) {
				message = "Nothing to share.";
				return false;
			}
			if (!accounts.IsSignedIn()) {
				message = "Sharing is not reachable: no online account is signed in.";
				return false;
			}
			message = "The share service is not reachable.";
			return ShareService.ShareClient.Share(request.bam, request.bap);
		}
	}
}
