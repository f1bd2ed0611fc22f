using App.Pictures;
using Common;

namespace App.Options
{
	/// <summary>
	/// Generated layout of the phone and tablet status bar: the collection Bvj with the bar
	/// window BvK, which shows the score and the time.
	/// </summary>
	public class StatusBarLayout : EventListener
	{
		public GameContext Screen;

		public Collection Bvj;
		public Window BvK;

		public MenuItem ScoreLabel;
		public MenuItem TimeLabel;

		public StatusBarLayout(Context context)
			: base(context)
		{
			Screen = null;
			this.ClearControls();
			if (context != null) {
				this.Bind(context);
				OwnerDesktop = context.GetOwnerDesktop();
			}
			if (OwnerDesktop != null) {
				Screen = OwnerDesktop.GameContext;
			}
		}

		/// <summary>Makes the bar on the input's default desktop.</summary>
		public override bool Initialize(WindowInput input)
		{
			if (input == null) {
				Log.Error("No mwinp");
				return false;
			}
			Bvj = PageLayout.AddCollection(input, input.GetDefaultDesktop(), "StatusBar");
			if (Bvj == null) {
				return false;
			}
			BvK = PageLayout.AddWindow(Bvj, "MainWin", null, null, false, 640, 30);
			if (BvK == null) {
				return false;
			}
			if (!this.AddButtons(BvK)) {
				Log.Error("Could not add buttons to window");
			}
			BvK.SetStateHandler(this);
			return true;
		}

		public bool AddButtons(Window window)
		{
			bool ok = true;
			ScoreLabel = PageLayout.AddItem(window, "Score", MenuItem.MenuItemKind.Display, "", null, 10, 2, 300, 26, ref ok);
			TimeLabel = PageLayout.AddItem(window, "Time", MenuItem.MenuItemKind.Display, "", null, 330, 2, 300, 26, ref ok);
			return ok;
		}

		/// <summary>Drops the references; the items stay in their window.</summary>
		public override void ClearControls()
		{
			Bvj = null;
			BvK = null;
			ScoreLabel = null;
			TimeLabel = null;
		}
	}
}
