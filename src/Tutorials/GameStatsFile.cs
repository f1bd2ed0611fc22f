/*
 * Keeps a per-profile binary log of finished games in which each entry names its game as text. The
 * file is a 16-byte header (float version plus 12 reserved bytes) followed by fixed 80-byte
 * GameEntry records. Record appends entries, LoadTallies and CountDaysSinceFirst scan entries of
 * the current game, CompactFile drops them, and ReadEntries returns every entry. The header must
 * be the first thing read or written on an opened file. Names are stored wrapped in underscores by
 * _GetGameName, and every lookup compares against that wrapped form.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Tutorials
{
	using Common;

	internal class GameStatsFile
	{
		public const string FileKey = "sta";

		const float cVersion = 4.3f;

		const int cGameNameSize = 68;

		/// <summary>
		/// Twelve fixed bytes of GameEntry (4 + 1 + 1 + 1 + 1 + 4) plus the 68-byte name field,
		/// giving 80; entry reads and writes abort if the marshalled size differs.
		/// </summary>
		const int cStructSize = cGameNameSize + 12;

		/// <summary>
		/// Packed to 16 bytes; _GetStatsVersion refuses any other marshalled size.
		/// </summary>
		[StructLayout (LayoutKind.Sequential, Pack = 1)]
		private struct GameFileHeader
		{
			public float Version; // 4 bytes;

			[MarshalAs (UnmanagedType.ByValArray, SizeConst = 12)]
			public byte[] Reserved; // 12 bytes.
		}

		/// <summary>
		/// Packed with no padding; the name occupies the fixed 68-byte array after the time field.
		/// </summary>
		[StructLayout (LayoutKind.Sequential, Pack = 1)]
		internal struct GameEntry
		{
			public int Year; // 4 bytes.
			public sbyte Month; // 1 byte.
			public sbyte DayOfMonth; // 1 byte.
			public sbyte Flag; // 1 byte.
			public sbyte Reserved; // 1 byte.
			public int Time; // 4 bytes.

			[MarshalAs (UnmanagedType.ByValArray, SizeConst = cGameNameSize)]
			public byte[] NameBytes; // 68 bytes.

			public string GetName()
			{
				return Utility.NullTerminatedToString(NameBytes);
			}

			public void SetName(string name)
			{
				NameBytes = Utility.StringToFixedBytes (name, cGameNameSize, true);
			}

			/// <summary>
			/// Requires a valid date from Year, Month and DayOfMonth, Flag of 0 or 1, a
			/// non-negative Time, and a non-empty name of at most cGameNameSize characters.
			/// </summary>
			public bool IsValid()
			{
				CalendarDate date = new CalendarDate (Year, Month, DayOfMonth);
				if (!date.IsValid (0, false)) {
					return false;
				}

				if (Flag < 0 || Flag > 1 || Time < 0) {
					return false;
				}

				string gName = GetName ();
				if (StringUtil.IsNullOrEmpty(gName) || gName.Length > cGameNameSize) {
					return false;
				}

				return true;
			}
		}

		private GameSession mData;

		internal GameStatsFile (GameSession data)
		{
			mData = data;
		}

		internal void Touch ()
		{
 
		}

		/// <summary>
		/// Returns null when no profile is loaded; callers then return early.
		/// </summary>
		private string GetPath(bool readOnly)
		{
			if (!mData.profile ().loaded) {
				Log.DevError ("User not loaded");
				return null;
			}

			return mData.profile ().saFolder.GetFilePath (mData.profile ().MSI(), FileKey, readOnly, true);
		}

		/// <summary>
		/// Returns true only for an existing file whose header reads and holds cVersion; a file
		/// with a bad header is deleted, so the next Record starts a fresh one.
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

			GameFileHeader? statsVersion = _GetStatsVersion (old);

			if (statsVersion == null) {
				Log.DevError ("Could not get version (deleting).");
				old.Close ();
				FileStorage.DeleteFile (file, true);
				return false;
			}

			// Close the file as this method can be called ad hoc. We neeed the next call to find it closed.
			old.Close ();

			return true;
		}

		/// <summary>
		/// Must be the first read on a newly opened stream. Returns null on a size mismatch, a
		/// failed read (the stream is then also closed) or a different version.
		/// </summary>
		private GameFileHeader? _GetStatsVersion(FileStorage old)
		{
			GameFileHeader vStruct = new GameFileHeader ();

			int? size = Utility.GetStructSize (vStruct);
			{
				int expected = 16;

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

		private bool _WriteVersion(FileStorage old)
		{
			GameFileHeader vStruct = new GameFileHeader ();
			vStruct.Version = cVersion;

			if (!mData.Bin.binaryWriter.Write (old, vStruct)) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// A null result with reachedEnd false means the size check, the read or IsValid failed
		/// rather than the file ending.
		/// </summary>
		private GameEntry? _GetStatsLine(FileStorage old, out bool reachedEnd)
		{
			if (old.AtEnd ()) {

				reachedEnd = true;
				return null;
			}

			reachedEnd = false;

			GameEntry sStruct = new GameEntry ();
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
		/// An invalid entry is not written, and the method returns false.
		/// </summary>
		private bool _WriteStatsLine(FileStorage old, ref GameEntry line)
		{
			GameEntry sl = line;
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
		/// gameId is not used; the entry is keyed by the wrapped name from _GetGameName, and Time
		/// is GameTimeDeciSecs times ten.
		/// </summary>
		internal bool Record(CalendarDate date, bool success, int gameId)
		{
			GameEntry sStruct = new GameEntry ();
			sStruct.Year = date.Year;
			sStruct.Month = date.Month;
			sStruct.DayOfMonth = date.Day;
			sStruct.Flag = (sbyte)(success ? 1 : 0);
			sStruct.Time = mData.play ().Current ().GameTimeDeciSecs * 10;
			sStruct.SetName (_GetGameName());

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

			// Deletes a file with a bad header before the existence check, so a new file with a
			// fresh header is created below.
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

			// Only a new file gets the header; existing files already start with one.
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

			old.Close();

			return true;
		}

		internal void DeleteFile()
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
		/// Removes the current game's entries by renaming the log to .tmp, copying the other
		/// entries into a recreated log and deleting the .tmp file. A failed open of the temp file
		/// undoes the rename; a line that fails to read stops the copy, and later entries are lost
		/// with the temp file.
		/// </summary>
		internal void CompactFile()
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

				bool cont = true;
				while (cont) {
					bool reachedEnd;
					GameEntry? stats = _GetStatsLine (ftmp, out reachedEnd);
					if (!stats.HasValue) {
						Log.DevError ("Internal Error 2");
						break;
					}

					// Both sides are in the underscore-wrapped form, so a stored "_chess_" matches
					// only while the current game name is "chess".
					if (!StringUtil.AreEqual (stats.Value.GetName (), _GetGameName ())) {
						GameEntry sl = stats.Value;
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
		/// Adds each current-game entry to db[k], where k is its age in days (0 for today), up to
		/// db.Count - 1. It returns db.Count - 1, or 0 if the file is missing, its header is bad or
		/// an entry fails; tallies already added are kept.
		/// </summary>
		internal int LoadTallies(List<GameStatistics.StatsEntry> db)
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

			string gameName = _GetGameName ();

			while (!old.AtEnd ()) {
				bool reachedEnd;
				GameEntry? stats = _GetStatsLine (old, out reachedEnd);
				if (!stats.HasValue) {
					if (reachedEnd) {
						Log.InternalError (null);
					}

					old.Close ();
					return 0;
				}

				if (StringUtil.AreEqual (stats.Value.GetName (), gameName)) {
					int found = -1;
					CalendarDate ago = CalendarDate.FromNow();

					if (stats.Value.Year == ago.Year && stats.Value.Month == ago.Month && stats.Value.DayOfMonth == ago.Day) {
						found = 0;
					} else if (db.Count > 0) {
						// With db.Count 5 and an entry from two days ago, pass 0 reaches yesterday
						// and pass 1 matches, so found is 2; setting dayIndex to db.Count ends the
						// loop.
						for (int dayIndex = 0; dayIndex < db.Count - 1; dayIndex++) {
							ago = ago.OneDayLocalPast ();
							if (stats.Value.Year == ago.Year && stats.Value.Month == ago.Month && stats.Value.DayOfMonth == ago.Day) {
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
		/// Counts calendar days from the current game's earliest entry through today, inclusive;
		/// lastLocalDate gets that date only on success and otherwise stays today.
		/// </summary>
		internal int CountDaysSinceFirst(out CalendarDate lastLocalDate)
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

			GameFileHeader? statsVersion = _GetStatsVersion (old);
			if (!statsVersion.HasValue) {
				old.Close ();
				return 0;
			}

			CalendarDate lastAGDate = CalendarDate.FromNow ();
			bool gameNameFound = false;

			while (!old.AtEnd ()) {
				bool reachedEnd;
				GameEntry? stats = _GetStatsLine (old, out reachedEnd);
				if (!stats.HasValue) {
					Log.InternalError (null);
					old.Close ();
					return 0;
				}

				if (StringUtil.AreEqual (stats.Value.GetName (), _GetGameName ())) {
					// Compares year, then month, then day; starting from today, only dates before
					// today can replace it. For example, 2019-12-31 beats 2020-01-01 on year
					// alone.
					if (stats.Value.Year < lastAGDate.Year || (stats.Value.Year == lastAGDate.Year && (stats.Value.Month < lastAGDate.Month || (stats.Value.Month == lastAGDate.Month && stats.Value.DayOfMonth < lastAGDate.Day)))) {
						lastAGDate.Year = stats.Value.Year;
						lastAGDate.Month = stats.Value.Month;
						lastAGDate.Day = stats.Value.DayOfMonth;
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

			CalendarDate dateIter = CalendarDate.FromNow();

			if (lastAGDate.Year == dateIter.Year && lastAGDate.Month == dateIter.Month && lastAGDate.Day == dateIter.Day) {
				return 1;
			}

			// Today counts as 1, and each step back adds one until the earliest date is met: two
			// days ago yields 3. Hitting the 50000 cap without a match returns 0.
			int gameCount = 1;

			do {
				dateIter = dateIter.OneDayLocalPast ();
				gameCount++;

				if (dateIter.Day == lastAGDate.Day && dateIter.Month == lastAGDate.Month && dateIter.Year == lastAGDate.Year) {
					break;
				}
			} while (gameCount < 50000);

			if (gameCount >= 50000) {
				Log.DevError ("Could not get previous day count [ today: " + CalendarDate.FromNow ().ToString () + "  first: " + lastAGDate.ToString () + " ].");
				return 0;
			}

			lastLocalDate = lastAGDate;

			return gameCount;
		}

		/// <summary>
		/// Wraps the name in underscores, "_name_"; an empty name yields "_?_" so entries still get
		/// a non-empty name that passes IsValid.
		/// </summary>
		private string _GetGameName ()
		{
			string name = mData.game().GetSaName_Unsafe (mData.game().currentGameIndex);
			if (StringUtil.IsNullOrEmpty (name)) {
				Log.DevError ("No game name.");
				return "_?_";
			}

			return "_" + name + "_";
		}

		/// <summary>
		/// Returns every entry in file order. It returns null when the path is missing, the header
		/// is bad, any entry fails to read, or the file holds no entries.
		/// </summary>
		internal List<GameEntry> ReadEntries ()
		{
			string file = GetPath (false);
			if (StringUtil.IsNullOrEmpty (file)) {
				return null;
			}

			if (!FileStorage.FileExists (file)) {
				return null;
			}

			FileStorage old = new FileStorage ();

			if (!old.OpenReadOnly (file, true)) {
				return null;
			}

			GameFileHeader? statsVersion = _GetStatsVersion (old);
			if (!statsVersion.HasValue) {
				old.Close ();
				return null;
			}

			List<GameEntry> res = new List<GameEntry> ();

			while (!old.AtEnd ())	
			{
				bool reachedEnd;
				GameEntry? stats = _GetStatsLine (old, out reachedEnd);
				if (!stats.HasValue) {
					Log.InternalError (null);
					old.Close ();
					return null;
				}

				res.Add (stats.Value);
			}

			old.Close ();

			if (res.Count == 0) {
				return null;
			}

			return res;
		}

		/// <summary>
		/// Renames the log to a ".old" file, first deleting any previous ".old" copy so the move
		/// can replace it.
		/// </summary>
		internal void BackupFile()
		{
			string src = GetPath (false);
			string dst = src + ".old";

			if (FileStorage.FileExists (dst)) {
				FileStorage.DeleteFile (dst, true);
			}

			FileStorage.MoveFile (src, dst);
		}

		internal void Flush()
		{

		}
	}
}
