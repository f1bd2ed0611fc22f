using App.Options;
using App.Pictures;
using Tutorials;

namespace App.Menus
{
	/// <summary>
	/// In-game menu (INGM): opened from play, it resumes, deals a new game, undoes, hints, shows
	/// the rules or the high scores, opens the game options or returns to the main menu. On phones
	/// and tablets the mobile hud draws it over the board with the menu's fade.
	/// </summary>
	public class cH : InGameLayout
	{
		private GameSession session;

		public cH(GameSession game, Context context)
			: base(context)
		{
			session = game;
			Common.Log.B(session != null, "No game.");
		}

		public override void OnNotify(object data)
		{
			d();
		}

		/// <summary>Sets the buttons for the game being played.</summary>
		public void d()
		{
			if (UndoButton != null) {
				UndoButton.A(session.v() == GameSession.GameState.Playing);
			}
			if (NewGameButton != null) {
				NewGameButton.A(session.v() == GameSession.GameState.Playing);
			}
		}

		/// <summary>The menu style changed: the buttons are set again.</summary>
		public void D()
		{
			d();
		}

		/// <summary>Fades the menu window.</summary>
		public void A(float alpha)
		{
			if (arj != null) {
				arj.SetOverrideAlpha(alpha);
			}
		}

		/// <summary>Leaving the game: closes the menu when it is the open page.</summary>
		public void A(bool close, object data, bool animate)
		{
			if (close && Yd != null && Yd.n() && Yd.h() == App.Options.MainMenuScreen.StateInGame) {
				Yd.A();
			}
		}

		/// <summary>Opens the pause page from the menu.</summary>
		public void J()
		{
			Yd.A(App.Options.MainMenuScreen.StatePause, null);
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
			} else if (item == NewGameButton) {
				session.L().NewGame();
			} else if (item == UndoButton) {
				Yd.A();
				session.L().Undo();
			} else if (item == HintButton) {
				Yd.A();
				session.K().bq();
			} else if (item == RulesButton) {
				session.L().ShowHelp();
			} else if (item == ScoresButton) {
				session.L().ShowScores();
			} else if (item == OptionsButton) {
				session.L().ShowGameOptions();
			} else if (item == MenuButton) {
				session.L().ReturnToMenu(GameMenu.GameEventKind.SettingChanged);
			} else {
				return false;
			}
			return true;
		}
	}
}
