using App.Options;
using App.Pictures;
using Tutorials;

namespace App.Menus
{
	/// <summary>
	/// Friends list page (FRLS): the friends of the signed-in player from the friends service
	/// (an outside service, see cd.RequestSignIn). While no one is signed in the list is empty.
	/// </summary>
	public class cE : FriendsLayout
	{
		private GameSession session;

		public cE(GameSession game, Context context)
			: base(context, "FriendsList", "Friends List", "Refresh", "Sign in")
		{
			session = game;
			Common.Log.B(session != null, "No game.");
		}

		public override void OnNotify(object data)
		{
			RefreshList();
		}

		public void RefreshList()
		{
			bool signedIn = session.bvp(false).Players().b();
			InfoText?.SetText(signedIn ? "The friends service sent no friends." : "Sign in to see your friends.");
			StatusLabel?.SetText(signedIn ? "" : "Not signed in.");
			SecondButton?.SetHidden(signedIn);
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
				RefreshList();
			} else if (item == SecondButton) {
				Yd.A(App.Options.MainMenuScreen.StateFriends, null);
			} else if (MainWindow != null && MainWindow.IsHideButton(item)) {
				Yd.A();
			} else {
				return false;
			}
			return true;
		}
	}
}
