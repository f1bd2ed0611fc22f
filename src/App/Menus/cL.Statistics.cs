using App.Options;
using App.Pictures;
using Solitaire.Core;
using Tutorials;

namespace App.Menus
{
	/// <summary>
	/// Statistics page (STAT, and the main menu's statistics panel): the games played and won of
	/// the current game today, in the last 7 and 30 days, and in all.
	/// </summary>
	public class cL : StatisticsLayout
	{
		private GameSession session;

		public cL(GameSession game, Context context)
			: base(context)
		{
			session = game;
			Common.Log.B(session != null, "No game.");
		}

		/// <summary>Shown: the statistics are read again.</summary>
		public override void OnNotify(object data)
		{
			SelectItems(App.Options.MainMenuScreen.StateStats);
			GenClass gen = session.K();
			if (GameLabel != null) {
				GameLabel.SetText(gen.BM());
			}
			if (StatsText != null) {
				StatsText.SetText(GetStatisticsText(gen.CurrentGame));
			}
		}

		/// <summary>
		/// The daily tallies count every recorded game in their first total and the won games in
		/// the second (GameStatistics.StatsEntry.Add); entry 0 is today.
		/// </summary>
		public string GetStatisticsText(int gameIndex)
		{
			GameStatistics stats = session.n();
			stats.LoadStats();
			string text = "";
			text += GetLine(stats, gameIndex, 0, "Today");
			text += GetLine(stats, gameIndex, 6, "Last 7 days");
			text += GetLine(stats, gameIndex, 29, "Last 30 days");
			text += GetLine(stats, gameIndex, -1, "All");
			return text;
		}

		private string GetLine(GameStatistics stats, int gameIndex, int lastDay, string title)
		{
			int won;
			int lost;
			stats.GetTotals(gameIndex, lastDay, out won, out lost);
			int played = won + lost;
			string line = title + ": played " + played.ToString() + ", won " + won.ToString();
			if (played > 0) {
				line += " (" + (won * 100 / played).ToString() + "%)";
			}
			return line + "\n";
		}

		public override void OnUpdate()
		{
		}

		public override void OnPageEvent(Message message)
		{
		}

		/// <summary>The window's back button returns to the previous page.</summary>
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
