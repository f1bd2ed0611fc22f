/*
 * Keeps a per-profile binary log of finished games and answers questions from it: a 4-byte float
 * version header, then fixed 15-byte DayEntry records, one appended per Record call. Record and
 * UpgradeFromNameFiles write the file. LoadTallies and CountDaysSinceFirst scan it for entries
 * whose GameId matches the current game, and CompactFile rewrites it without that game's entries.
 * Every reader reads the header first through _GetStatsVersion, then pulls entries with
 * _GetStatsLine until the stream reports its end, so the header must be written before any entry.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Tutorials {
	using Common;

	internal class DailyStatsFile {
		/// <summary>
		/// Packed with no padding, so its marshalled size is exactly the 4-byte float that
		/// _GetStatsVersion checks for.
		/// </summary>
		[StructLayout (LayoutKind.Sequential, Pack = 1)]
		private struct DayFileHeader {
			public float Version; // 4 bytes.
		}

		/// <summary>
		/// Packed with no padding; its marshalled size must equal cStructSize, or reads and writes
		/// of entries are refused.
		/// </summary>
		[StructLayout (LayoutKind.Sequential, Pack = 1)]
		private struct DayEntry {
			public CalendarDate Day;

			public sbyte Flag; // 1 byte;

			public int Time; // 4 bytes.

			public CacheKey GameId;

			/// <summary>
			/// An entry passes only when its day is valid, Flag is 0 or 1, Time is not negative and
			/// GameId passes CacheKey.IsValid; both reading and writing reject entries that fail.
			/// </summary>
			public bool IsValid()
			{
				if (Day.IsValid(0, false)) {

					if (Flag < 0 || Flag > 1 || Time < 0) {
						return false;
					}

					if (!CacheKey.IsValid((uint)GameId, false)) {
						return false;
					}

					return true;
				}

				return false;
			}
		}

		public const string FileKey = "stn";

		/// <summary>
		/// Readers refuse a file whose header holds any other value, and ValidateFile deletes it.
		/// </summary>
		private const float cVersion = 7.5f;

		private const int cStructSize = 15;

		private GameSession mData;

		internal DailyStatsFile (GameSession data)
		{
			mData = data;
		}

		/// <summary>
		/// Returns null when no profile is loaded; every caller treats a null or empty path as
		/// nothing to do and returns early.
		/// </summary>
		private String GetPath (bool readOnly)
		{
			if (!mData.profile ().loaded) {
				Log.DevError ("User not loaded");
				return null;
			}

			return mData.profile ().saFolder.GetFilePath (mData.profile ().MSI (), FileKey, readOnly, false);
		}

		internal void Touch ()
		{

		}

		/// <summary>
		/// Returns true only when the file exists, opens and its header holds cVersion. A file with
		/// an unreadable or different header is deleted here, so Record, which calls this first,
		/// then starts a fresh file instead of appending to a bad one.
		/// </summary>
		internal bool ValidateFile ()
		{
			string file = GetPath (false);
			if (StringUtil.IsNullOrEmpty (file)) {
				return false;
			}

			if (!FileStorage.FileExists (file)) {
				return false;
			}

			FileStorage old = new FileStorage ();

			if (!old.Open (file, true)) {
				return false;
			}

			DayFileHeader? statsVersion = _GetStatsVersion (old);

			if (statsVersion == null) {
				Log.DevError ("Could not get version (deleting).");
				old.Close ();
				FileStorage.DeleteFile (file, true);
				return false;
			}

			// Close the file as this method can be called ad hoc. We need the next call to find it closed.
			old.Close ();

			return true;
		}

		/// <summary>
		/// Reads from the current stream position, so it must be the first read on a freshly opened
		/// file. Returns null on a size mismatch, on a failed read (which also closes the stream)
		/// or on a version other than cVersion.
		/// </summary>
		private DayFileHeader? _GetStatsVersion (FileStorage old)
		{
			DayFileHeader vStruct = new DayFileHeader ();

			int? size = Utility.GetStructSize (vStruct);
			{
				int expected = 4;

				if (size != expected) {
					Log.DevError ("Bad statsVersionSize of " + size);
					return null;
				}
			}

			if (!mData.Bin.binaryWriter.Read (old, ref vStruct)) {
				Log.DevError ("Could not read version.");
				old.Close ();
				return null;
			}

			if (!FloatCompare.AreEqual (vStruct.Version, cVersion)) {
				Log.DevError ("Incorrect version in file: " + vStruct.Version);
				return null;
			}

			return vStruct;
		}

		private bool _WriteVersion (FileStorage old)
		{
			DayFileHeader vStruct = new DayFileHeader ();
			vStruct.Version = cVersion;

			if (!mData.Bin.binaryWriter.Write (old, vStruct)) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// reachedEnd is true only when the stream was already at its end; a null result with
		/// reachedEnd false means the size check, the read or IsValid failed.
		/// </summary>
		private DayEntry? _GetStatsLine (FileStorage old, out bool reachedEnd)
		{
			if (old.AtEnd ()) {

				reachedEnd = true;
				return null;
			}

			reachedEnd = false;

			DayEntry sStruct = new DayEntry ();
			int? size = Utility.GetStructSize (sStruct);
			{
				int expected = cStructSize;

				if (size != expected) {
					Log.DevError ("Struct size is " + size + ", not " + expected + ".");
					return null;
				}
			}

			if (!mData.Bin.binaryWriter.Read (old, ref sStruct)) {
				Log.DevError ("Could not read stats line.");
				old.Close ();
				return null;
			}

			if (!sStruct.IsValid ()) {
				Log.DevError ("Stats line is not ok.");
				return null;
			}

			return sStruct;
		}

		/// <summary>
		/// An invalid entry is never written; false is returned instead.
		/// </summary>
		private bool _WriteStatsLine (FileStorage old, ref DayEntry line)
		{
			DayEntry sl = line;

			if (!sl.IsValid ()) {
				Log.DevError ("Line is not valid.");
				return false;
			}

			if (!mData.Bin.binaryWriter.Write (old, line)) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// gameId is not used; the entry's GameId comes from the current game's name.
		/// </summary>
		internal bool Record (CalendarDate agDate, bool success, int gameId)
		{
			DayEntry sStruct = new DayEntry ();
			sStruct.Day = agDate;

			sStruct.Flag = (sbyte)(success ? 1 : 0);
			// Time is GameTimeDeciSecs times ten, e.g. 25 becomes 250.
			sStruct.Time = mData.play ().Current ().GameTimeDeciSecs * 10;

			sStruct.GameId = _GetGameName ();

			int? size = Utility.GetStructSize (sStruct);
			{
				int expected = cStructSize;

				if (size != expected) {
					Log.DevError ("Struct size is " + size + ", not " + expected + ".");
					return false;
				}
			}

			string file = GetPath (true);
			if (StringUtil.IsNullOrEmpty (file)) {
				return false;
			}

			FileStorage old = new FileStorage ();

			bool isNew = false;

			// Runs before the existence check, so a file with a bad header is deleted and replaced
			// by a new one with a fresh header.
			ValidateFile ();

			if (FileStorage.FileExists (file)) {
				old.OpenAppend (file);
			} else {
				old.OpenNew (file);
				isNew = true;
			}

			if (!old.CanWrite ()) {
				Log.DevError ("Could not open stats file");
				return false;
			}

			// Only a newly created file gets the header; appending one to an existing file would
			// put it among the entries.
			if (isNew) {
				if (!_WriteVersion (old)) {
					old.Close ();
					return false;
				}
			}

			if (!_WriteStatsLine (old, ref sStruct)) {
				old.Close ();
				return false;
			}

			old.Close ();

			return true;
		}

		internal void DeleteFile ()
		{
			string file = GetPath (false);
			if (StringUtil.IsNullOrEmpty (file)) {
				return;
			}

			if (FileStorage.FileExists (file)) {
				FileStorage.DeleteFile (file, true);
			}
		}

		/// <summary>
		/// Drops every entry of the current game: the log is renamed to a .tmp file, its other
		/// entries are copied into a recreated log, and the .tmp file is deleted. If the temp file
		/// cannot be opened, the rename is undone.
		/// </summary>
		internal void CompactFile ()
		{
			string src = GetPath (false);
			if (StringUtil.IsNullOrEmpty (src)) {
				return;
			}

			if (!FileStorage.FileExists (src)) {
				return;
			}

			string tmp = src + ".tmp";

			// Delete old temp file if crashed on previous try.
			if (FileStorage.FileExists (tmp)) {
				FileStorage.DeleteFile (tmp, true);
			}

			// Move old file to temp file.
			if (!FileStorage.MoveFile (src, tmp)) {
				Log.DevError ("Could not move file <" + src + "> to <" + tmp + ">");
				return;
			}

			FileStorage ftmp = new FileStorage ();
			if (!ftmp.OpenReadOnly (tmp, true)) {
				Log.DevError ("Could not open file <" + tmp + ">");
				FileStorage.MoveFile (tmp, src);
				return;
			}

			// Note: We cannot copy to src, because FileStorage has not ability to Seek() in the src file 
			// to update the header (version).

			FileStorage fsrc = new FileStorage ();
			if (!fsrc.OpenNew (src)) {
				Log.DevError ("Could not open file <" + src + ">");
				ftmp.Close ();
				FileStorage.DeleteFile (tmp, true);
				return;
			}

			if (!_GetStatsVersion (ftmp).HasValue) {
				Log.InternalError (null);
			} else if (_WriteVersion (fsrc)) {
				CacheKey gameName = _GetGameName ();

				bool cont = true;
				while (cont) {
					bool reachedEnd;
					// A line that fails to read or validate stops the copy, and entries after it
					// are not carried over.
					DayEntry? stats = _GetStatsLine (ftmp, out reachedEnd);
					if (!stats.HasValue) {
						Log.DevError ("Internal Error 2");
						break;
					}

					if (stats.Value.GameId != gameName) {
						DayEntry sl = stats.Value;
						if (!_WriteStatsLine (fsrc, ref sl)) {
							break;
						}
					}

					if (ftmp.AtEnd ()) {
						cont = false;
					}
				}
			}

			fsrc.Close ();
			ftmp.Close ();

			FileStorage.DeleteFile (tmp, true);
		}

		/// <summary>
		/// Adds each current-game entry to db by age: db[0] is today and db[k] is k days ago, up to
		/// db.Count - 1. Returns db.Count - 1, or 0 when the file is missing, has a bad header or
		/// holds an unreadable entry; tallies already added stay in db.
		/// </summary>
		public int LoadTallies (List<GameStatistics.StatsEntry> db)
		{
			string file = GetPath (false);
			if (StringUtil.IsNullOrEmpty (file)) {
				return 0;
			}

			if (!FileStorage.FileExists (file)) {
				return 0;
			}

			FileStorage old = new FileStorage ();

			if (!old.OpenReadOnly (file, true)) {
				return 0;
			}

			if (!_GetStatsVersion (old).HasValue) {
				old.Close ();
				return 0;
			}

			CacheKey gameName = _GetGameName ();

			while (!old.AtEnd ()) {
				bool reachedEnd;
				DayEntry? stats = _GetStatsLine (old, out reachedEnd);
				if (!stats.HasValue) {
					if (reachedEnd) {
						Log.InternalError (null);
					}

					old.Close ();
					return 0;
				}

				if (stats.Value.GameId == gameName) {
					int found = -1;
					CalendarDate ago = CalendarDate.FromNow ();

					if (stats.Value.Day == ago) {
						found = 0;
					} else if (db.Count > 0) {
						// Steps ago back one day per pass and ends on the first match by pushing
						// dayIndex past the bound. With db.Count 7 and an entry three days old,
						// passes 0, 1 and 2 reach one, two and three days ago, so found is 3.
						for (int dayIndex = 0; dayIndex < db.Count - 1; dayIndex++) {
							ago = ago.OneDayLocalPast ();

							if (stats.Value.Day == ago) {
								found = dayIndex + 1;
								dayIndex = db.Count;
							}
						}
					}

					if (found >= 0 && found < db.Count) {
						db [found].Add (stats.Value.Flag == 1, stats.Value.Time);
					} else {
						Log.DevError ("Could not find date");
					}
				}
			}

			old.Close ();

			return db.Count - 1;
		}

		/// <summary>
		/// Returns the number of calendar days from the current game's earliest entry through
		/// today, inclusive, and sets lastLocalDate to that date. It returns 0, leaving
		/// lastLocalDate at today, when no entry matches or the file cannot be read.
		/// </summary>
		internal int CountDaysSinceFirst (out CalendarDate lastLocalDate)
		{
			lastLocalDate = CalendarDate.FromNow ();

			string file = GetPath (false);
			if (StringUtil.IsNullOrEmpty (file)) {
				return 0;
			}

			if (!FileStorage.FileExists (file)) {
				return 0;
			}

			FileStorage old = new FileStorage ();

			if (!old.OpenReadOnly (file, true)) {
				return 0;
			}

			DayFileHeader? statsVersion = _GetStatsVersion (old);
			if (!statsVersion.HasValue) {
				old.Close ();
				return 0;
			}

			CacheKey gameName = _GetGameName ();
			// Starting at today means entries dated after today never become the earliest.
			CalendarDate lastAGDate = CalendarDate.FromNow ();
			bool gameNameFound = false;

			while (!old.AtEnd ()) {
				bool reachedEnd;
				DayEntry? stats = _GetStatsLine (old, out reachedEnd);
				if (!stats.HasValue) {
					Log.InternalError (null);
					old.Close ();
					return 0;
				}

				if (stats.Value.GameId == gameName) {
					if (stats.Value.Day < lastAGDate) {
						lastAGDate = stats.Value.Day;
					}

					gameNameFound = true;
				}
			}

			old.Close ();


			// If not game name found, then return zero games.
			if (!gameNameFound) {
				return 0;
			}

			// If game name was found, then find date of first game.
			// Then check each date including today.

			CalendarDate dateIter = CalendarDate.FromNow ();

			if (lastAGDate == dateIter) {
				return 1;
			}

			// Today counts as 1, and each step back adds one: an earliest entry three days ago is
			// reached at counts 2, 3 and 4, giving 4. The 50000 cap ends the walk if the date is
			// never met, and that case returns 0.
			int gameCount = 1;

			do {
				dateIter = dateIter.OneDayLocalPast ();
                gameCount++;
			} while (dateIter != lastAGDate && gameCount < 50000);

			if (gameCount >= 50000) {
				Log.DevError ("Could not get previous day count [ today: " + CalendarDate.FromNow ().ToString () + "  first: " + lastAGDate.ToString () + " ].");
				return 0;
			}

			lastLocalDate = lastAGDate;

			return gameCount;
		}

		private CacheKey _GetGameName ()
		{
			return new CacheKey (mData.game ().GetGameName_Unsafe ());
		}

		/// <summary>
		/// Rebuilds this log from entries in the name-based format, replacing any existing file.
		/// Only names wrapped in underscores are converted: the underscores are stripped, the game
		/// is found with FindMatch, and the entry is written under a CacheKey of that game's name.
		/// Unmatched entries and failed writes are skipped; the result is true once the header is
		/// written.
		/// </summary>
		internal bool UpgradeFromNameFiles (List<GameStatsFile.GameEntry> lines)
		{
			if (lines == null || lines.Count == 0) {
				Log.Wrong (null);
				return false;
			}

			string file = GetPath (true);
			if (StringUtil.IsNullOrEmpty (file)) {
				return false;
			}

			if (FileStorage.FileExists (file)) {
				Log.DevError ("File exists: " + file + ". Deleting...");
				FileStorage.DeleteFile (file, true);
			}

			FileStorage old = new FileStorage ();

			if (!old.OpenNew (file)) {
				return false;
			}

			if (!_WriteVersion (old)) {
				old.Close ();
				FileStorage.DeleteFile (file, true);
				return false;
			}

			foreach (GameStatsFile.GameEntry g in lines) {
				string nm = g.GetName ();
				// Length > 2 needs at least one character between the underscores, so "_a_" gives
				// "a" while "__" is rejected.
				if (nm.Length > 2 && nm [0] == '_' && nm [nm.Length - 1] == '_') {
					nm = nm.Substring (1, nm.Length - 2);
					int gameIndex = mData.game ().FindMatch (nm);
					if (gameIndex >= 0) {
						string name = mData.game ().GetName_Unsafe (gameIndex);
						if (StringUtil.IsValid (name)) {
							DayEntry sStruct = new DayEntry();
							sStruct.Day = new CalendarDate(g.Year, g.Month, g.DayOfMonth);
							sStruct.Flag = g.Flag;
							sStruct.Time = g.Time;
							sStruct.GameId = new CacheKey(name);
							_WriteStatsLine(old, ref sStruct);
						}
					}
				} else {
					Log.DevError ("Invalid game name: " + nm);
				}
			}

			old.Close ();
			return true;
		}

		internal void Flush ()
		{
 
		}
	}
}
