using App.Options;
using App.Pictures;
using Tutorials;

namespace App.Menus
{
	/// <summary>
	/// Replay player page (PLYR): shows the recording the replay player plays in its panel, with
	/// the tutorial hint and the subtitles, and pauses, changes the speed, seeks, restarts or stops
	/// it. Stopping returns to the menu the recording was started from.
	/// </summary>
	public class ci : PlayerLayout
	{
		private GameSession session;

		public ci(GameSession game, Context context)
			: base(context)
		{
			session = game;
			Common.Log.B(session != null, "No game.");
		}

		/// <summary>Shown: the replay player is given the panels.</summary>
		public override void OnNotify(object data)
		{
			session.R().SetPanels(HintPanel, VideoPanel);
			session.R().ShowTutorialHint();
			RefreshButtons();
		}

		public void RefreshButtons()
		{
			if (PauseButton != null) {
				PauseButton.SetText(session.R().IsPaused() ? "Play" : "Pause");
			}
			if (SpeedLabel != null) {
				SpeedLabel.SetText("Speed " + session.R().GetSpeed().ToString());
			}
		}

		/// <summary>Closes the page when it is the open one.</summary>
		public void Close()
		{
			if (Yd != null && Yd.n() && Yd.h() == App.Options.MainMenuScreen.StatePlayer) {
				Yd.A();
			}
		}

		public override void OnUpdate()
		{
		}

		/// <summary>
		/// The draw pass: the recorded game in the video panel, with the replay pointer and the
		/// cards in flight, then the subtitle over it.
		/// </summary>
		public override void OnPageEvent(Message message)
		{
			if (message != Message.Yc || !session.R().IsPlaying()) {
				return;
			}
			session.R().SetViewport();
			session.g().BeginRender();
			session.K().DrawPiles();
			session.Q().FinishAutoPlay();
			session.g().EndRender();
			session.R().ReleaseViewport();
			session.R().DrawSubtitle();
		}

		public override bool OnWidgetEvent(MenuItem item, MenuItem.ChangeRecord change)
		{
			if (item == PauseButton) {
				session.R().TogglePause();
			} else if (item == SlowerButton) {
				session.R().ChangeSpeed(-1);
			} else if (item == FasterButton) {
				session.R().ChangeSpeed(1);
			} else if (item == BackButton) {
				session.R().SkipAnim(-1);
			} else if (item == AheadButton) {
				session.R().SkipAnim(1);
			} else if (item == RestartButton) {
				session.R().RestartPlayback();
			} else if (item == StopButton) {
				session.L().ReturnToMenu(GameMenu.GameEventKind.ExitNotTutorial);
				return true;
			} else {
				return false;
			}
			RefreshButtons();
			return true;
		}
	}
}
