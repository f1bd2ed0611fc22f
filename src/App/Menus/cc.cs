using App.Options;
using App.Pictures;
using Tutorials;

namespace App.Menus
{
	/// <summary>
	/// DLC catalog page (DLCC): the card decks pack for sale. Buying is the session's unlock (G),
	/// which asks the store; while it answers not paid, UnlockHandler shows its purchase error and
	/// nothing is unlocked.
	/// </summary>
	public class cc : DlcLayout
	{
		private GameSession session;

		public cc(GameSession game, Context context)
			: base(context, "DlcCatalog", "Card Decks Catalog", "Buy")
		{
			session = game;
			Common.Log.B(session != null, "No game.");
		}

		public override void OnNotify(object data)
		{
			bool owned = (bool)session.C().HasDecksDLC;
			if (InfoText != null) {
				InfoText.SetText("Card Decks Pack\n\n"
					+ "Card decks and card backs for every game, chosen on the cards page of the options.");
			}
			if (StatusLabel != null) {
				StatusLabel.SetText(owned ? "You have the card decks pack." : "Not bought.");
			}
			if (FirstButton != null) {
				FirstButton.A(!owned);
			}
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
				session.G(true);
				OnNotify(null);
			} else if (item == RestoreButton) {
				string message;
				if (!cD.RequestStore("restore", out message)) {
					Yd.a("Card Decks Pack", message);
				} else {
					session.C().HasDecksDLC = (Engine.BoolOneByte)true;
				}
				OnNotify(null);
			} else if (MainWindow != null && MainWindow.IsHideButton(item)) {
				Yd.A();
			} else {
				return false;
			}
			return true;
		}
	}
}
