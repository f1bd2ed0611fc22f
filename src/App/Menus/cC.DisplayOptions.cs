using App.Options;
using App.Pictures;
using Tutorials;

namespace App.Menus
{
	/// <summary>
	/// Display options page (DISo, registered through the options manager): whether the score,
	/// the time and the clock are shown while playing, whether the menu button hides, and the
	/// opacity of the score and time. The changes go straight into the user's options, which the
	/// options manager saves.
	/// </summary>
	public class cC : DisplayOptionsLayout
	{
		private GameSession session;

		public cC(GameSession game, WindowInput input, Context context)
			: base(input, context)
		{
			session = game;
			Common.Log.B(session != null, "No game.");
		}

		/// <summary>Shown: the controls are set from the options.</summary>
		public override void OnNotify(object data)
		{
			UserOptionsManager.MiscOptions misc = session.b(false).Misc;
			if (ShowScoreValue != null) {
				ShowScoreValue.a(2, "Common_OffOnList");
				ShowScoreValue.SetValue(misc.ShowScore, OnShowScoreChanged, false);
			}
			if (ShowTimeValue != null) {
				ShowTimeValue.a(2, "Common_OffOnList");
				ShowTimeValue.SetValue(misc.ShowTime, OnShowTimeChanged, false);
			}
			if (ShowClockValue != null) {
				ShowClockValue.a(2, "Common_OffOnList");
				ShowClockValue.SetValue(misc.ShowClock, OnShowClockChanged, false);
			}
			if (HideMenuValue != null) {
				HideMenuValue.a(2, "Common_OffOnList");
				HideMenuValue.SetValue(misc.HideMenuButton, OnHideMenuChanged, false);
			}
			if (BlendSlider != null) {
				BlendSlider.SetRange(0.1f, 1.0f, 0.1f, 0.05f);
				BlendSlider.SetValue(misc.ScoreTimeBlend, false);
			}
		}

		/// <summary>Shade of the in-game menu and bars, from the overall brightness (percent).</summary>
		public float B()
		{
			return session.b(false).Misc.OverallBrightnessMobile / 100f;
		}

		/// <summary>
		/// Applies the display options when a game starts: the values are kept in range and the
		/// score labels are made again.
		/// </summary>
		public void D()
		{
			UserOptionsManager.MiscOptions misc = session.b(false).Misc;
			if (misc.ScoreTimeBlend < 0.1f || misc.ScoreTimeBlend > 1.0f) {
				misc.ScoreTimeBlend = 0.5f;
			}
			if (misc.OverallBrightnessMobile < 10 || misc.OverallBrightnessMobile > 100) {
				misc.OverallBrightnessMobile = 100;
			}
			session.P().LoadLabels();
		}

		private void OnShowScoreChanged(MenuItem item)
		{
			session.b(false).Misc.ShowScore = item.Bf();
		}

		private void OnShowTimeChanged(MenuItem item)
		{
			session.b(false).Misc.ShowTime = item.Bf();
		}

		private void OnShowClockChanged(MenuItem item)
		{
			session.b(false).Misc.ShowClock = item.Bf();
		}

		private void OnHideMenuChanged(MenuItem item)
		{
			session.b(false).Misc.HideMenuButton = item.Bf();
		}

		public override void OnUpdate()
		{
		}

		public override void OnPageEvent(Message message)
		{
		}

		public override bool OnWidgetEvent(MenuItem item, MenuItem.ChangeRecord change)
		{
			if (BlendSlider != null && item == BlendSlider) {
				session.b(false).Misc.ScoreTimeBlend = BlendSlider.GetValue();
			} else if (MainWindow != null && MainWindow.IsHideButton(item)) {
				Yd.A();
			} else {
				return false;
			}
			return true;
		}
	}
}
