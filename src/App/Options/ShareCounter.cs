using System;
using System.Collections.Generic;
using Common;

namespace App.Options {
	/// <summary>
	/// The shares the player has made, kept in one file of the game's store. The share-to-unlock
	/// offer reads the count: none yet asks for a first share, two or more unlock the game.
	/// </summary>
	public class ShareCounter {
		public const string FileName = "Shares.dat";

		/// <summary>
		/// The stored record: the time of each share.
		/// </summary>
		public class ShareRecord {
			public List<DateTime> Shares = new List<DateTime>();
		}

		private readonly GameContext context;
		private readonly FileStore store;

		public ShareCounter(GameContext context, FileStore store) {
			this.context = context;
			this.store = store;
			Log.B(store != null, "No store.");
		}

		/// <summary>
		/// Number of shares made; 0 when none are stored or the file cannot be read.
		/// </summary>
		public int CountShares() {
			ShareRecord record = Load();
			return record != null ? record.Shares.Count : 0;
		}

		public int A() => CountShares();

		public int a() => CountShares();

		/// <summary>
		/// Stores one more share, made now.
		/// </summary>
		public bool AddShare() {
			if (store == null) {
				return false;
			}
			ShareRecord record = Load() ?? new ShareRecord();
			record.Shares.Add(DateTime.Now);
			return store.Serialize<ShareRecord>(null, GetPath(), record);
		}

		private ShareRecord Load() {
			string path = GetPath();
			if (store == null || !Tutorials.FileStorage.FileExists(path)) {
				return null;
			}
			bool ok;
			ShareRecord record = store.DeserializeObjectX<ShareRecord>(null, path, out ok);
			if (!ok || record == null || record.Shares == null) {
				Log.e("Could not read the shares.");
				return null;
			}
			return record;
		}

		private static string GetPath() {
			return GameContext.A(GameContext.FolderKind.azW, FileName);
		}
	}
}
