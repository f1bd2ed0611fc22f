using App.Options;
using App.Pictures;
using Tutorials;

namespace App.Menus
{
	/// <summary>
	/// DLC overview page (DLCO, the main menu's DLC button): what the card decks pack holds and
	/// whether this player has it, the way on to the catalog, and a restore of an earlier
	/// purchase. The store is an outside service, answered by its stand-in (stubs/StoreService):
	/// while it answers not paid, the pack stays locked.
	/// </summary>
	public class cD : DlcLayout
	{
		private GameSession session;

		/// <summary>The ownership last shown on the status line.</summary>
		private bool? shownOwned;

		public cD(GameSession game, Context context)
			: base(context, "DlcOverview", "Card Decks Pack", "Catalog")
		{
			session = game;
			Common.Log.B(session != null, "No game.");
		}

		public override void OnNotify(object data)
		{
			if (InfoText != null) {
				InfoText.SetText("The card decks pack adds card decks and card backs to every game.\n\n"
					+ "See the catalog for the decks, or restore the pack if you bought it before.");
			}
			A(true);
		}

		/// <summary>Per frame while shown: the status line follows the ownership; force sets it again.</summary>
		public void A(bool force)
		{
			bool owned = (bool)session.C().HasDecksDLC;
			if (!force && shownOwned == owned) {
				return;
			}
			shownOwned = owned;
			if (StatusLabel != null) {
				StatusLabel.SetText(owned ? "You have the card decks pack." : "You do not have the card decks pack yet.");
			}
		}

		/// <summary>Render pass of every frame: the page's window draws everything it shows.</summary>
		public void b()
		{
		}

		/// <summary>The store's name of the card decks pack.</summary>
		public const string DecksPackItem = "CardDecksPack";

		/// <summary>
		/// Asks the store whether the pack is paid (for a buy or a restore); message says why not.
		/// </summary>
		public static bool RequestStore(string request, out string message)
		{
			message = "The store answers that the card decks pack is not paid.";
			return StoreService.Billing.IsPaid(DecksPackItem);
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
				Yd.A(App.Options.MainMenuScreen.StateDlcCatalog, null);
			} else if (item == RestoreButton) {
				string message;
				if (!RequestStore("restore", out message)) {
					Yd.a("Card Decks Pack", message);
				} else {
					session.C().HasDecksDLC = (Engine.BoolOneByte)true;
				}
				A(true);
			} else if (MainWindow != null && MainWindow.IsHideButton(item)) {
				Yd.A();
			} else {
				return false;
			}
			return true;
		}
	}
}
