using App.Options;
using App.Pictures;
using Tutorials;

namespace App.Menus
{
	/// <summary>
	/// Friends page (FRND): signing in to the online friends service, whose id goes with the
	/// scores the player submits, and the way on to the friends list. The service is outside the
	/// game: while none answers, signing in reports it is not reachable and no one is signed in.
	/// </summary>
	public class cd : FriendsLayout
	{
		private GameSession session;

		/// <summary>Id the friends service gave the signed-in player; null when no one is signed in.</summary>
		private string userId;

		/// <summary>The sign-in state last shown on the status line.</summary>
		private bool? shownSignedIn;

		public cd(GameSession game, Context context)
			: base(context, "Friends", "Friends", "Sign in", "Friends list")
		{
			session = game;
			Common.Log.B(session != null, "No game.");
		}

		/// <summary>True when a player is signed in to the friends service.</summary>
		public bool b()
		{
			return userId != null;
		}

		/// <summary>Id of the signed-in player, sent with submitted scores.</summary>
		public string c()
		{
			return userId;
		}

		public override void OnNotify(object data)
		{
			if (session.b(false).ClickedFriendsButton < 0) {
				session.b(false).ClickedFriendsButton = 0;
			}
			if (InfoText != null) {
				InfoText.SetText("Sign in to see how your friends score in each game.");
			}
			shownSignedIn = null;
			D();
		}

		/// <summary>Per frame while shown: the status line follows the sign-in.</summary>
		public void D()
		{
			if (shownSignedIn == b()) {
				return;
			}
			shownSignedIn = b();
			StatusLabel?.SetText(b() ? "Signed in." : "Not signed in.");
			SecondButton?.A(b());
		}

		/// <summary>Render pass of every frame: the page's window draws everything it shows.</summary>
		public void d()
		{
		}

		/// <summary>Outside service seam: no friends service answers here.</summary>
		public static bool RequestSignIn(out string id, out string message)
		{
			id = null;
			message = "The friends service is not reachable.";
			return false;
		}

		public override void OnUpdate()
		{
		}

		public override void OnPageEvent(Message message)
		{
		}

		public override bool OnWidgetEvent(MenuItem item, MenuItem.ChangeRecord change)
		{
			if (item == FirstButton) {
				string id;
				string message;
				if (RequestSignIn(out id, out message)) {
					userId = id;
				} else {
					Yd.a("Friends", message);
				}
			} else if (item == SecondButton) {
				Yd.A(App.Options.MainMenuScreen.StateFriendsList, null);
			} else if (MainWindow != null && MainWindow.IsHideButton(item)) {
				Yd.A();
			} else {
				return false;
			}
			return true;
		}
	}
}
