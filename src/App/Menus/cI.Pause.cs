using App.Options;
using App.Pictures;
using Tutorials;

namespace App.Menus
{
	/// <summary>
	/// Pause page (PAUS): the game clock stays paused while it is open; resume closes it and
	/// restarts the clock, main menu leaves the game.
	/// </summary>
	public class cI : PauseLayout
	{
		private GameSession session;

		public cI(GameSession game, Context context)
			: base(context)
		{
			session = game;
			Common.Log.B(session != null, "No game.");
		}

		public override void OnNotify(object data)
		{
		}

		public override void OnUpdate()
		{
		}

		public override void OnPageEvent(Message message)
		{
		}

		public override bool OnWidgetEvent(MenuItem item, MenuItem.ChangeRecord change)
		{
			if (item == ResumeButton) {
				Yd.A();
				session.l().Resume();
			} else if (item == MenuButton) {
				session.L().ReturnToMenu(GameMenu.GameEventKind.SettingChanged);
			} else {
				return false;
			}
			return true;
		}
	}
}
