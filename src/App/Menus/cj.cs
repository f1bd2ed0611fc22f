using System.Collections.Generic;
using App.Options;
using App.Pictures;
using Tutorials;

namespace App.Menus
{
	/// <summary>
	/// High scores page (SCOR, and the main menu's scores panel): the local scores of the current
	/// game and speed in the chosen date range, or the world scores downloaded from the score
	/// server, with a status line for the server's messages.
	/// </summary>
	public class cj : ScoresLayout
	{
		/// <summary>Lines listed at most.</summary>
		private const int MaxLines = 20;

		/// <summary>The status line while a download runs.</summary>
		private const string DownloadingText = "Downloading scores...";

		private GameSession session;
		private bool downloading;

		public cj(GameSession game, Context context)
			: base(context)
		{
			session = game;
			Common.Log.B(session != null, "No game.");
		}

		/// <summary>Shown: the choices are set from the options and the list is filled.</summary>
		public override void OnNotify(object data)
		{
			SelectItems(App.Options.MainMenuScreen.StateScores);
			UserOptionsManager.ScoresOptions options = session.b(false).Scores;
			if (WhichChoice != null) {
				WhichChoice.SetStrings(2, new string[] { "Local", "World" });
				WhichChoice.SetValue((sbyte)(options.Which == UserOptionsManager.ScoresWhich.World ? 1 : 0), OnWhichChanged, false);
			}
			if (RangeChoice != null) {
				RangeChoice.SetStrings(HighScoreTable.RangeLabels.Length, HighScoreTable.RangeLabels);
				RangeChoice.SetValue((sbyte)options.Range, OnRangeChanged, false);
			}
			if (options.Which == UserOptionsManager.ScoresWhich.World) {
				// The saved list shows at once; with "Update world scores" on, a new one is fetched.
				session.N().CloseScoreTable();
				session.N().LoadScores();
				downloading = true;
			}
			session.N().LoadScoreFile();
			RefreshList();
		}

		/// <summary>The local scores changed: the list is filled again.</summary>
		public void b()
		{
			RefreshList();
		}

		/// <summary>Shows the world scores; download also fetches them from the server again.</summary>
		public void A(bool download)
		{
			session.b(false).Scores.Which = UserOptionsManager.ScoresWhich.World;
			if (WhichChoice != null) {
				WhichChoice.SetValue((sbyte)1, OnWhichChanged, false);
			}
			if (download) {
				StartDownload();
			}
			RefreshList();
		}

		/// <summary>Shows a message of the score server on the status line.</summary>
		public void A(string message, bool error)
		{
			if (StatusLabel == null) {
				return;
			}
			StatusLabel.SetText(error ? "Error: " + message : message);
		}

		/// <summary>Submits the best local score of the game to the world scores.</summary>
		public void d()
		{
			session.N().SubmitBestScore();
			A(false);
		}

		private void StartDownload()
		{
			session.N().LoadScores();
			downloading = session.N().SyncScores();
			A(downloading ? DownloadingText : "The score server is not reachable.", !downloading);
		}

		/// <summary>Fills the list from the local or the world scores.</summary>
		public void RefreshList()
		{
			if (ScoresText == null) {
				return;
			}
			UserOptionsManager.ScoresOptions options = session.b(false).Scores;
			List<HighScoreTable.ScoreEntry> scores;
			if (options.Which == UserOptionsManager.ScoresWhich.World) {
				scores = session.N().GetScoreList();
			} else {
				session.N().FilterScoresByRange(options.Range, false, session.b(false).GameSpeed, false);
				scores = session.N().filteredScores;
			}
			if (scores == null || scores.Count == 0) {
				ScoresText.SetText("No scores yet.");
				return;
			}
			string text = "";
			for (int i = 0; i < scores.Count && i < MaxLines; i++) {
				HighScoreTable.ScoreEntry entry = scores[i];
				text += (i + 1).ToString() + ". " + entry.Name + "   " + entry.Score.ToString() + "   " + entry.Date.ToString() + "\n";
			}
			ScoresText.SetText(text);
		}

		private void OnWhichChanged(MenuItem item)
		{
			bool world = item.BG() == 1;
			session.b(false).Scores.Which = world ? UserOptionsManager.ScoresWhich.World : UserOptionsManager.ScoresWhich.Local;
			if (world) {
				StartDownload();
			}
			RefreshList();
		}

		private void OnRangeChanged(MenuItem item)
		{
			session.b(false).Scores.Range = (HighScoreTable.Range)item.BG();
			session.N().CloseScoreTable();
			if (session.b(false).Scores.Which == UserOptionsManager.ScoresWhich.World) {
				StartDownload();
			}
			RefreshList();
		}

		/// <summary>Polls a running download; the list is filled again when it ends.</summary>
		public override void OnUpdate()
		{
			if (!downloading) {
				return;
			}
			if (!session.N().IsScoreTableReady() || session.N().ReadScoreTable() != 0) {
				downloading = false;
				// The download ended: its status goes, unless the server left a message there.
				if (StatusLabel != null && StatusLabel.Text == DownloadingText) {
					A("", false);
				}
				RefreshList();
			}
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
