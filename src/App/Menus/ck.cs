using App.Options;
using App.Pictures;
using Tutorials;

namespace App.Menus
{
	/// <summary>
	/// Status bar of phones and tablets (not a page of its own: the mobile hud draws it): the
	/// score and the time of the game, which the score manager and the game clock hand it.
	/// </summary>
	public class ck : StatusBarLayout
	{
		private GameSession session;

		private LocalizedText scoreText;
		private LocalizedText timeText;

		public ck(GameSession game, Context context)
			: base(context)
		{
			session = game;
			Common.Log.B(session != null, "No game.");
		}

		/// <summary>The menu style changed: the score and time show as the options say.</summary>
		public void b()
		{
			UserOptionsManager.MiscOptions misc = session.b(false).Misc;
			ScoreLabel?.SetHidden(!misc.ShowScore);
			TimeLabel?.SetHidden(!misc.ShowTime);
		}

		/// <summary>Drawn after the bar: the texts handed in since the last frame are shown.</summary>
		public void C()
		{
			if (scoreText != null && ScoreLabel != null) {
				ScoreLabel.SetText(scoreText.GetText());
				scoreText = null;
			}
			if (timeText != null && TimeLabel != null) {
				TimeLabel.SetText(timeText.GetText());
				timeText = null;
			}
		}

		/// <summary>The score text changed.</summary>
		public void b(LocalizedText text)
		{
			scoreText = text;
		}

		/// <summary>The time text changed.</summary>
		public void A(LocalizedText text)
		{
			timeText = text;
		}

		public override void OnNotify(object data)
		{
			b();
		}

		public override void OnUpdate()
		{
		}

		public override void OnPageEvent(Message message)
		{
		}

		public override bool OnWidgetEvent(MenuItem item, MenuItem.ChangeRecord change)
		{
			return false;
		}
	}
}
