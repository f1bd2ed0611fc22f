using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using App.CameraWindows;
using App.Pictures;
using Common;
using Tutorials;

namespace App.Options {
	/// <summary>
	/// One world score list (a category, a set number and a date range) fetched from the score
	/// server. The last list received is kept in a saved file, so it can be shown without a
	/// connection; downloads run in the background and are collected by PollDownload.
	/// </summary>
	public class HighScoreTable {
		#region Types

		/// <summary>
		/// Sent to the server as a byte.
		/// </summary>
		public enum ScoreCategory : byte {
			Yearly = 0
		}

		/// <summary>
		/// Sent to the server as a byte. All is 0; each later range is narrower than the one before.
		/// </summary>
		public enum Range : byte {
			All = 0,
			Year = 1,
			Month = 2,
			Week = 3,
			Day = 4
		}

		/// <summary>
		/// The server's verdict on a submitted score (the Major byte of its reply).
		/// </summary>
		public enum SubmitResult : byte {
			Unset = 0,
			TooLow = 1,
			AddedNew = 2,
			OldVersion = 3
		}

		/// <summary>
		/// With query true, only asks whether progress can be shown; otherwise shows the title and
		/// message (as an error when isError is true) and the progress, when it has a value.
		/// </summary>
		public delegate bool ScoreProgressCallback(bool query, bool isError, string title, string message, double? progress);

		/// <summary>
		/// One score. Local lists use the flags (submitted, seeded start, highlight, speed + 1);
		/// Bonus holds the game time in tenths of a second and Time the shuffle seed.
		/// </summary>
		public class ScoreEntry {
			public ushort UserId;
			public int Score;
			public int Bonus;
			public uint Time;
			public uint Extra;
			public sbyte Flag1;
			public sbyte Flag2;
			public sbyte Flag3;
			public sbyte Flag4;
			public CalendarDate Date;
			public string Name;
			public string CountryCode;
			public string FacebookId;
			public uint SetNumber;
			public char Code;
		}

		/// <summary>
		/// What a background fetch brings back; read on the game's thread by PollDownload.
		/// </summary>
		private class DownloadResult {
			public Messages.UserProfile[] Profiles;
			public ushort? ServerVersion;
			public string Message;
			public string Error;
		}

		/// <summary>
		/// The saved file of the last list received.
		/// </summary>
		private class SavedScoresData {
			public ushort Version;
			public ScoreCategory Category;
			public uint SetNumber;
			public Range ScoreRange;
			public List<ScoreEntry> Scores;
		}

		#endregion

		#region Private Variables

		/// <summary>
		/// Indexed by (int)Range.
		/// </summary>
		public static readonly string[] RangeLabels = new string[] { "All-Time", "Yearly", "Monthly", "Weekly", "Daily" };

		private const string SavedFileExtension = ".wsc";
		private const string ProgressTitle = "World Scores";

		private string folder = null;
		private FileStore store = null;
		private bool logDetails = false;

		private bool setUp = false;
		private ScoreCategory category;
		private ushort fileVersion;
		private ushort maxFileScores;
		private ushort serverVersion;
		private ushort maxServerScores;
		private uint setNumber;
		private Range range;
		private string serverUrl = null;
		private bool updateAutomatically = false;
		private uint refreshSecs;

		private List<ScoreEntry> scores = new List<ScoreEntry>();
		private Task<DownloadResult> download = null;
		private DateTime? lastDownloadTime = null;

		#endregion

		public HighScoreTable(string folder, FileStore store, bool logDetails) {
			this.folder = folder;
			this.store = store;
			this.logDetails = logDetails;
		}

		public int RangeCount {
			get { return RangeLabels.Length; }
		}

		#region Set Up

		/// <summary>
		/// Chooses the list: category, set number and range. The two version/count pairs are for the
		/// saved file and for the server. A null url means the score server setting
		/// (ScoreBaseClient.GetServerUrl). With updateAutomatically, Refresh downloads the list again
		/// once it is refreshSecs old. The saved list, if any, is loaded.
		/// </summary>
		public bool Setup(ScoreCategory category, ushort fileVersion, ushort maxFileScores, ushort serverVersion, ushort maxServerScores, uint setNumber, Range range, string url, bool updateAutomatically, uint refreshSecs) {
			if (setUp) {
				Log.d("Setup called twice.");
				Reset();
			}
			if (setNumber == 0u || maxFileScores == 0 || maxServerScores == 0) {
				Log.e(string.Format("Bad setup (set {0}, max {1}/{2}).", setNumber, maxFileScores, maxServerScores));
				return false;
			}
			if (StringUtil.IsNullOrEmpty(folder)) {
				Log.e("No scores folder.");
				return false;
			}
			this.category = category;
			this.fileVersion = fileVersion;
			this.maxFileScores = maxFileScores;
			this.serverVersion = serverVersion;
			this.maxServerScores = maxServerScores;
			this.setNumber = setNumber;
			this.range = range;
			this.serverUrl = StringUtil.HasText(url) ? url : ScoreBaseClient.GetServerUrl();
			this.updateAutomatically = updateAutomatically;
			this.refreshSecs = refreshSecs;
			setUp = true;
			LoadSavedFile();
			return true;
		}

		/// <summary>
		/// Forgets the list and any download still running (its result is dropped).
		/// </summary>
		public void Reset() {
			setUp = false;
			download = null;
			lastDownloadTime = null;
			scores.Clear();
		}

		public bool IsSetUp() {
			return setUp;
		}

		/// <summary>
		/// True while a download has been started and PollDownload has not collected it yet.
		/// </summary>
		public bool IsUpdating() {
			return setUp && download != null;
		}

		#endregion

		#region Scores

		public int ScoreCount() {
			return scores.Count;
		}

		public ScoreEntry GetScore(int index) {
			if (index < 0 || index >= scores.Count) {
				Log.e("Bad score index " + index.ToString());
				return null;
			}
			return scores[index];
		}

		/// <summary>
		/// The list itself, or a copy of it when copy is true.
		/// </summary>
		public List<ScoreEntry> GetScores(bool copy) {
			if (copy) {
				return new List<ScoreEntry>(scores);
			}
			return scores;
		}

		/// <summary>
		/// A score worth keeping or sending: a date from 2000 on, a user id, a name of 1-32 and a
		/// country code of 1-3 characters, a set number and no negative points. A zero score passes
		/// (callers refuse it themselves).
		/// </summary>
		public static bool ValidateScore(ref ScoreEntry entry, bool logProblems) {
			string problem = null;
			if (entry == null) {
				problem = "no entry";
			}
			else if (!entry.Date.IsValid(2000, false)) {
				problem = "date " + entry.Date.ToString();
			}
			else if (entry.UserId == 0) {
				problem = "no user id";
			}
			else if (StringUtil.IsNullOrEmpty(entry.Name) || entry.Name.Length > 32) {
				problem = "name";
			}
			else if (StringUtil.IsNullOrEmpty(entry.CountryCode) || entry.CountryCode.Length > 3) {
				problem = "country code";
			}
			else if (entry.SetNumber == 0u) {
				problem = "no set number";
			}
			else if (entry.Score < 0) {
				problem = "points " + entry.Score.ToString();
			}
			if (problem != null) {
				if (logProblems) {
					Log.e("Invalid score: " + problem + ".");
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Where date lies from today's point of view: the same day, within the last seven days,
		/// the same month and the same year. A date after today is in no week.
		/// </summary>
		public static void CompareDates(ref CalendarDate today, ref CalendarDate date, out bool sameDay, out bool sameWeek, out bool sameMonth, out bool sameYear) {
			sameYear = today.Year == date.Year;
			sameMonth = sameYear && today.Month == date.Month;
			sameDay = sameMonth && today.Day == date.Day;
			sameWeek = false;
			try {
				double days = (new DateTime(today.Year, today.Month, today.Day) - new DateTime(date.Year, date.Month, date.Day)).TotalDays;
				sameWeek = days >= 0.0 && days < 7.0;
			}
			catch (ArgumentOutOfRangeException) {
				// An empty or impossible date is in no week.
			}
		}

		/// <summary>
		/// Whether an entry's date belongs to a range, seen from today.
		/// </summary>
		private static bool IsInRange(Range range, ref CalendarDate today, ref CalendarDate date) {
			bool day;
			bool week;
			bool month;
			bool year;
			CompareDates(ref today, ref date, out day, out week, out month, out year);
			switch (range) {
				case Range.All:
					return true;
				case Range.Year:
					return year;
				case Range.Month:
					return month;
				case Range.Week:
					return week;
				case Range.Day:
					return day;
			}
			return false;
		}

		/// <summary>
		/// Higher points first; on equal points the shorter game time, then the earlier date.
		/// </summary>
		private static int CompareScores(ScoreEntry first, ScoreEntry second) {
			if (first.Score != second.Score) {
				return second.Score.CompareTo(first.Score);
			}
			if (first.Bonus != second.Bonus) {
				return first.Bonus.CompareTo(second.Bonus);
			}
			if (first.Date < second.Date) {
				return -1;
			}
			if (first.Date > second.Date) {
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Keeps the entries of this set and range that are valid, sorted, and at most max of them.
		/// </summary>
		private void SortAndPrune(List<ScoreEntry> list, int max) {
			CalendarDate today = CalendarDate.FromNow();
			for (int i = 0; i < list.Count; i++) {
				ScoreEntry entry = list[i];
				if (entry == null || entry.SetNumber != setNumber || !ValidateScore(ref entry, logDetails) || !IsInRange(range, ref today, ref entry.Date)) {
					list.RemoveAt(i);
					i--;
				}
			}
			list.Sort(new Comparison<ScoreEntry>(CompareScores));
			if (list.Count > max) {
				list.RemoveRange(max, list.Count - max);
			}
		}

		private static bool IsSameScore(ScoreEntry first, ScoreEntry second) {
			return first.UserId == second.UserId && first.Score == second.Score && first.Bonus == second.Bonus && first.SetNumber == second.SetNumber && first.Date.A(second.Date) && StringUtil.AreEqual(first.Name, second.Name) && StringUtil.AreEqual(first.CountryCode, second.CountryCode);
		}

		#endregion

		#region Saved File

		private string GetSavedFilePath() {
			return folder + "/W" + ((byte)category).ToString() + "_" + setNumber.ToString() + "_" + ((byte)range).ToString() + SavedFileExtension;
		}

		/// <summary>
		/// Loads the last list received. A file that cannot be read, or has another version or list,
		/// is deleted. Returns true when the file was read.
		/// </summary>
		private bool LoadSavedFile() {
			scores.Clear();
			string path = GetSavedFilePath();
			if (!FileStorage.FileExists(path, false)) {
				return false;
			}
			if (store == null) {
				Log.e("No store.");
				return false;
			}
			bool ok;
			SavedScoresData data = store.A<SavedScoresData>(path, out ok);
			if (!ok || data == null) {
				Log.e("Could not read " + path);
				FileStorage.DeleteFile(path, true);
				return false;
			}
			if (data.Version != fileVersion || data.Category != category || data.SetNumber != setNumber || data.ScoreRange != range) {
				Log.e(string.Format("Saved scores {0}/{1}/{2}/{3} are not {4}/{5}/{6}/{7}.", data.Version, data.Category, data.SetNumber, data.ScoreRange, fileVersion, category, setNumber, range));
				FileStorage.DeleteFile(path, true);
				return false;
			}
			if (data.Scores != null) {
				scores.AddRange(data.Scores);
			}
			SortAndPrune(scores, maxFileScores);
			if (logDetails) {
				Log.Info("Loaded " + scores.Count.ToString() + " saved world score(s).");
			}
			return true;
		}

		private bool SaveFile() {
			if (store == null) {
				Log.e("No store.");
				return false;
			}
			SavedScoresData data = new SavedScoresData();
			data.Version = fileVersion;
			data.Category = category;
			data.SetNumber = setNumber;
			data.ScoreRange = range;
			data.Scores = scores;
			if (!store.B(GetSavedFilePath(), data)) {
				Log.e("Could not save world scores.");
				return false;
			}
			return true;
		}

		public void DeleteSavedFile() {
			if (!setUp) {
				Log.e("Not set up.");
				return;
			}
			string path = GetSavedFilePath();
			if (FileStorage.FileExists(path, false)) {
				FileStorage.DeleteFile(path, true);
			}
		}

		#endregion

		#region Online

		/// <summary>
		/// Reloads the saved list and, when the list updates itself (or force is true) and the last
		/// download is at least refreshSecs old, starts a new download. Returns 1 when the reloaded
		/// list holds scores, 0 when it holds none or a download is still running, -1 on failure.
		/// </summary>
		public sbyte Refresh(uint setNum, bool force) {
			if (!setUp) {
				Log.e("Not set up.");
				return -1;
			}
			if (setNum != setNumber) {
				Log.e(string.Format("Set {0} is not the table's set {1}.", setNum, setNumber));
				return -1;
			}
			if (download != null) {
				return 0;
			}
			LoadSavedFile();
			if ((force || updateAutomatically) && (!lastDownloadTime.HasValue || (DateTime.UtcNow - lastDownloadTime.Value).TotalSeconds >= refreshSecs)) {
				StartDownload();
			}
			return (sbyte)(scores.Count > 0 ? 1 : 0);
		}

		/// <summary>
		/// Starts fetching the list from the server in the background; PollDownload collects it.
		/// </summary>
		public bool StartDownload() {
			if (!setUp) {
				Log.e("Not set up.");
				return false;
			}
			if (download != null) {
				return true;
			}
			string url = serverUrl;
			ScoreCategory fetchCategory = category;
			ushort count = maxServerScores;
			ushort version = serverVersion;
			uint set = setNumber;
			Range fetchRange = range;
			lastDownloadTime = DateTime.UtcNow;
			download = Task.Run(() => {
				DownloadResult result = new DownloadResult();
				try {
					ScoreClient client = new ScoreClient(url, fetchCategory);
					// The set number travels in the request's score field; round 0 is the first
					// page of the list.
					result.Profiles = client.FetchScores(count, version, set, fetchRange, 0, out result.ServerVersion, out result.Message, out result.Error);
				}
				catch (Exception ex) {
					Log.A(ex, "FetchScores");
					result.Error = "A problem occurred downloading the scores.";
				}
				return result;
			});
			return true;
		}

		/// <summary>
		/// Collects a finished download. Returns 1 when a new list was received (and saved), 0 while
		/// nothing has arrived, -1 when the download failed. message is the server's message or the
		/// error; oldVersion is true when the server wants a newer game.
		/// </summary>
		public sbyte PollDownload(uint setNum, out DataDownloader.DownloadState state, out string message, out bool oldVersion) {
			state = DataDownloader.DownloadState.Idle;
			message = null;
			oldVersion = false;
			if (!setUp) {
				Log.e("Not set up.");
				state = DataDownloader.DownloadState.Failed;
				return -1;
			}
			if (setNum != setNumber) {
				Log.e(string.Format("Set {0} is not the table's set {1}.", setNum, setNumber));
				state = DataDownloader.DownloadState.Failed;
				return -1;
			}
			if (download == null) {
				return 0;
			}
			if (!download.IsCompleted) {
				state = DataDownloader.DownloadState.Downloading;
				return 0;
			}
			DownloadResult result = download.Result;
			download = null;
			if (result.ServerVersion.HasValue) {
				Log.e("The server needs version " + result.ServerVersion.Value.ToString() + ".");
				oldVersion = true;
				state = DataDownloader.DownloadState.Failed;
				return -1;
			}
			if (result.Profiles == null) {
				if (StringUtil.HasText(result.Error)) {
					state = DataDownloader.DownloadState.Failed;
					message = result.Error;
					return -1;
				}
				if (StringUtil.HasText(result.Message)) {
					state = DataDownloader.DownloadState.Completed;
					message = result.Message;
					return 0;
				}
				state = DataDownloader.DownloadState.Failed;
				message = "No scores were received from the server.";
				return -1;
			}
			List<ScoreEntry> list = new List<ScoreEntry>(result.Profiles.Length);
			for (int i = 0; i < result.Profiles.Length; i++) {
				list.Add(ToScoreEntry(ref result.Profiles[i]));
			}
			SortAndPrune(list, maxFileScores);
			scores = list;
			SaveFile();
			state = DataDownloader.DownloadState.Completed;
			if (logDetails) {
				Log.Info("Downloaded " + scores.Count.ToString() + " world score(s).");
			}
			return 1;
		}

		private ScoreEntry ToScoreEntry(ref Messages.UserProfile profile) {
			ScoreEntry entry = new ScoreEntry();
			entry.UserId = profile.UserId;
			entry.Name = profile.GetName();
			entry.CountryCode = profile.GetCountryCode();
			entry.Code = (char)profile.PlatformCode;
			entry.Date = profile.Identity;
			entry.Score = profile.Major;
			entry.Bonus = profile.Minor;
			entry.Time = profile.Build;
			entry.Extra = profile.Revision;
			entry.FacebookId = profile.GetExtra();
			entry.SetNumber = setNumber;
			return entry;
		}

		/// <summary>
		/// Sends one score to the server and waits for its verdict, showing progress and the outcome
		/// through progress. minScore receives the lowest score a full list needs: the server's
		/// figure for TooLow, otherwise the lowest of this list when it is full, else 0. A score the
		/// server added is put into this list too.
		/// </summary>
		public SubmitResult SubmitScore(ScoreCategory category, ushort maxScores, ushort version, uint setNum, ScoreEntry entry, ScoreProgressCallback progress, WindowInput window, out int minScore) {
			minScore = 0;
			if (!ValidateScore(ref entry, true)) {
				return SubmitResult.Unset;
			}
			bool showProgress = progress != null && window != null && progress(true, false, null, null, null);
			if (showProgress) {
				progress(false, false, ProgressTitle, "Sending your score...", 0.0);
			}
			string url = setUp ? serverUrl : ScoreBaseClient.GetServerUrl();
			ushort? neededVersion = null;
			string message = null;
			string error = null;
			SubmitResult result = SubmitResult.Unset;
			bool answered;
			try {
				ScoreClient client = new ScoreClient(url, category);
				answered = client.SubmitScore(maxScores, version, false, setNum, entry, out neededVersion, out message, out error, out result, out minScore);
			}
			catch (Exception ex) {
				Log.A(ex, "SubmitScore");
				answered = false;
				error = "A problem occurred sending the score.";
			}
			if (!answered) {
				if (neededVersion.HasValue) {
					result = SubmitResult.OldVersion;
					error = "A newer version of the game is needed to submit scores.";
				}
				if (showProgress) {
					if (StringUtil.HasText(error)) {
						progress(false, true, ProgressTitle, error, null);
					}
					else {
						progress(false, false, ProgressTitle, StringUtil.HasText(message) ? message : "The score was not submitted.", null);
					}
				}
				return result;
			}
			if (result == SubmitResult.AddedNew && setUp && setNum == setNumber && category == this.category) {
				// A download started before the score was added would bring back a list without it.
				download = null;
				scores.Add(entry);
				SortAndPrune(scores, maxFileScores);
				SaveFile();
			}
			if (result != SubmitResult.TooLow) {
				minScore = (scores.Count >= maxScores && scores.Count > 0) ? scores[scores.Count - 1].Score : 0;
			}
			if (showProgress) {
				switch (result) {
					case SubmitResult.AddedNew:
						progress(false, false, ProgressTitle, "Your score was added to the world scores.", 1.0);
						break;
					case SubmitResult.TooLow:
						progress(false, false, ProgressTitle, "Your score is below the lowest world score (" + minScore.ToString() + ").", 1.0);
						break;
					case SubmitResult.OldVersion:
						progress(false, true, ProgressTitle, "A newer version of the game is needed to submit scores.", null);
						break;
					default:
						progress(false, true, ProgressTitle, "The score was not added (" + result.ToString() + ").", null);
						break;
				}
			}
			return result;
		}

		/// <summary>
		/// Asks the server to remove a score of this list (a query message) and removes it from the
		/// list and its saved file. Returns false when the server did not answer.
		/// </summary>
		public bool DeleteScore(ushort maxScores, ushort version, ScoreEntry entry) {
			if (!setUp || entry == null) {
				Log.e("Not set up or no score.");
				return false;
			}
			ushort? neededVersion;
			string message;
			string error;
			byte code;
			bool answered;
			try {
				ScoreClient client = new ScoreClient(serverUrl, category);
				answered = client.SubmitQuery(maxScores, version, false, setNumber, entry, out neededVersion, out message, out error, out code);
			}
			catch (Exception ex) {
				Log.A(ex, "DeleteScore");
				return false;
			}
			if (!answered) {
				Log.e("Score not deleted: " + (error ?? message ?? (neededVersion.HasValue ? "old version" : "no reply")));
				return false;
			}
			if (logDetails) {
				Log.Info("Delete reply code " + code.ToString());
			}
			int before = scores.Count;
			scores.RemoveAll(s => IsSameScore(s, entry));
			if (scores.Count != before) {
				SaveFile();
			}
			return true;
		}

		#endregion
	}
}
