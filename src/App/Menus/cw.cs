using App.Options;
using App.Pictures;
using Tutorials;

namespace App.Menus
{
	/// <summary>
	/// Other games page (GADS): shows the ads service's page of other games. The page is an
	/// outside service (see bD.Show): while it is not reachable, the page says so and shows
	/// its address.
	/// </summary>
	public class cw : AdsLayout
	{
		private GameBoard board;
		private bD browser;
		private bool loaded;

		public cw(GameBoard board, WindowInput input, Context context)
			: base(input, context)
		{
			this.board = board;
		}

		/// <summary>The page to show.</summary>
		public void A(bD adBrowser)
		{
			browser = adBrowser;
		}

		/// <summary>Clears what an earlier opening showed.</summary>
		public void B()
		{
			StatusText?.SetText(" ");
			LinkLabel?.SetText("");
		}

		/// <summary>Whether the page has been shown; false shows it again on the next update.</summary>
		public void A(bool isLoaded)
		{
			loaded = isLoaded;
		}

		/// <summary>Per frame while open: shows the page once; false when there is no page.</summary>
		public bool b()
		{
			if (browser == null) {
				return false;
			}
			if (loaded) {
				return true;
			}
			loaded = true;
			string message;
			if (!browser.Show(out message)) {
				StatusText?.SetText(message);
			}
			LinkLabel?.SetText(browser.c() ?? "");
			return true;
		}

		/// <summary>Render pass while open: the page's window draws everything it shows.</summary>
		public void C()
		{
		}

		public override void OnNotify(object data)
		{
			loaded = false;
		}

		public override void OnUpdate()
		{
		}

		public override void OnPageEvent(Message message)
		{
		}

		public override bool OnWidgetEvent(MenuItem item, MenuItem.ChangeRecord change)
		{
			if (MainWindow != null && MainWindow.IsHideButton(item)) {
				Yd.A();
				return true;
			}
			return false;
		}
	}
}
