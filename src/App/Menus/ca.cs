using App.Options;
using App.Pictures;
using Tutorials;

namespace App.Menus
{
	/// <summary>
	/// About page (ABOU, the main menu's options button): the game's title and version, the
	/// current player, and the way on to the options and the credits.
	/// </summary>
	public class ca : AboutLayout
	{
		private GameSession session;

		public ca(GameSession game, Context context)
			: base(context)
		{
			session = game;
			Common.Log.B(session != null, "No game.");
		}

		/// <summary>Shown: the title, version and player are filled in.</summary>
		public override void OnNotify(object data)
		{
			if (TitleLabel != null) {
				TitleLabel.SetText(GameConstants.LocalizedTitle());
			}
			if (AboutText != null) {
				string text = "Version " + GameConstants.BuildVersion.ToString("0.00") + " (build " + GameConstants.BuildNumber.ToString() + ")\n\n";
				text += Localizer.A("Main_PlayerName", session.a(false).A(true)) + "\n\n";
				text += "Options: the game, display, sound, card, layout and camera settings.\n";
				text += "Credits: the people who made the game.";
				AboutText.SetText(text);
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
			if (item == OptionsButton) {
				Yd.A(bK.aeK, null);
			} else if (item == CreditsButton) {
				Yd.A(App.Options.MainMenuScreen.StateFinish, null);
			} else if (MainWindow != null && MainWindow.IsHideButton(item)) {
				Yd.A();
			} else {
				return false;
			}
			return true;
		}
	}
}
