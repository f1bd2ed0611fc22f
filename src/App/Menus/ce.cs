using App.Options;
using App.Pictures;
using Tutorials;

namespace App.Menus
{
	/// <summary>
	/// Credits page (FINF, from the main menu's credits button). Leaving to the menu while it is
	/// open only closes it.
	/// </summary>
	public class ce : CreditsLayout
	{
		private GameSession session;

		public ce(GameSession game, Context context)
			: base(context)
		{
			session = game;
			Common.Log.B(session != null, "No game.");
		}

		public override void OnNotify(object data)
		{
			if (CreditsText == null) {
				return;
			}
			CreditsText.SetText(GameConstants.LocalizedTitle() + "\n"
				+ "Version " + GameConstants.BuildVersion.ToString("0.00") + "\n\n"
				+ "Runs on MonoGame (DesktopGL).\n"
				+ "Text drawn with FontStashSharp and the DejaVu fonts.\n"
				+ "Data read and written with Newtonsoft.Json, protobuf-net and DotNetZip.");
		}

		/// <summary>Closes the credits.</summary>
		public void G()
		{
			Yd.A();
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
				G();
				return true;
			}
			return false;
		}
	}
}
