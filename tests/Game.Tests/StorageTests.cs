using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using App.Pictures;
using Common;
using Tutorials;
using Xunit;

namespace Game.Tests {
	public class StorageTests {
		[Fact]
		public void PackedDataComesBackOnlyWithItsKey() {
			byte[] data = Encoding.UTF8.GetBytes("scores and awards");
			byte[] packed = DataPacker.EncryptDeflated("key one", data);
			Assert.Equal(data, DataPacker.DecryptBytes("key one", packed));
			Assert.NotEqual(data, DataPacker.DecryptBytes("key two", packed));
			Assert.Equal("text", DataPacker.DecryptText("key one", DataPacker.EncryptText("key one", "text")));
			Assert.Null(DataPacker.DecryptToText("key two", DataPacker.EncryptToString("key one", Encoding.UTF8.GetBytes("text\0"))));

			string path = Path.Combine(Path.GetTempPath(), "model-store-" + Guid.NewGuid().ToString("N"));
			List<int> levels = new List<int> { 3, 1, 4 };
			Assert.True(new FileStore("key one", true).B(path, levels));
			Assert.Equal(levels, new FileStore("key one", true).A<List<int>>(path, out bool ok));
			Assert.True(ok);
			new FileStore("key two", true).A<List<int>>(path, out ok);
			Assert.False(ok);
			File.Delete(path);
		}

		[Fact]
		public void MessagesWrittenByPacketWriterReadBackWithTheirSizes() {
			Messages.ExtendedUserProfile sent = new Messages.ExtendedUserProfile {
				PlatformKind = Messages.Platform2.Variant8, Session = 7, Level = 3, PlatformCode = 87, Seed = 123456789u,
				UserId = 42, Rank = 5, Points = -12, Wins = 9, Losses = 4, Stat4 = -1, Identity = new CalendarDate(2024, 2, 29), IsPremium = true
			};
			sent.SetName("Player");
			sent.SetCountryCode("GB");
			byte[] bytes = sent.ToBytes();
			Assert.Equal(93, bytes.Length);
			Messages.ExtendedUserProfile got = Serializer.Deserialize<Messages.ExtendedUserProfile>(bytes, Messages.ExtendedUserProfile.Read, out bool invalid);
			Assert.False(invalid);
			Assert.True(got.Validate());
			Assert.Equal(sent.ToString(), got.ToString());
			Assert.Equal(sent.Identity, got.Identity);
			Assert.True(got.IsPremium);

			// A score list: the header's count, then that many profiles, as ScoreClient checks it.
			AssemblyMarker.PacketWriter list = new AssemblyMarker.PacketWriter(Messages.TimeReply.HeaderSize() + 2 * Messages.UserProfile.Size());
			list.A((byte)Messages.Platform2.Variant6);
			list.A(2u);
			for (ushort id = 1; id <= 2; id++) {
				Messages.UserProfile profile = new Messages.UserProfile { UserId = id, Identity = new CalendarDate(2023, 12, 31), Major = -id };
				profile.SetName("P" + id);
				profile.Write(list);
			}
			byte[] reply = list.A();
			Assert.Equal(5 + 2 * 78, reply.Length);
			AssemblyMarker.PacketReader reader = new Serializer.ByteReader(reply);
			Messages.TimeReply header = new Messages.TimeReply();
			Messages.TimeReply.Read(reader, ref header);
			Assert.Equal(2u, header.Timestamp);
			Messages.UserProfile second = new Messages.UserProfile();
			Messages.UserProfile.Read(reader, ref second);
			Messages.UserProfile.Read(reader, ref second);
			Assert.True(reader.IsAtEnd());
			Assert.Equal("P2", second.GetName());
			Assert.Equal(-2, second.Major);
			Assert.Equal(new CalendarDate(2023, 12, 31), second.Identity);

			Messages.NameRecord name = new Messages.NameRecord { Major = 2 };
			name.SetText("Too low");
			byte[] nameBytes = name.ToBytes();
			Assert.Equal(515, nameBytes.Length);
			Assert.Equal("(2): Too low", Serializer.Deserialize<Messages.NameRecord>(nameBytes, Messages.NameRecord.Read, out invalid).ToString());
			Assert.False(invalid);
			Serializer.Deserialize<Messages.NameRecord>(nameBytes.AsSpan(0, 514).ToArray(), Messages.NameRecord.Read, out invalid);
			Assert.True(invalid);
		}
	}

	[Collection("Game")]
	public class StorageSessionTests {
		private readonly GameFixture fixture;

		public StorageSessionTests(GameFixture fixture) {
			this.fixture = fixture;
		}

		[Fact]
		public void DataStoreSavesAndLoads() {
			byte[] data = { 1, 2, 3, 250, 0, 7 };
			Assert.True(DataStore.SaveData("store key", "deck", "save", data, true));
			Assert.Equal(data, DataStore.LoadData("store key", "deck", "save", true, true));
			Assert.NotEqual(data, DataStore.LoadData("other key", "deck", "save", true, true));
			Assert.Null(DataStore.LoadData("store key", "deck", "save", true, false));
		}

		[Fact]
		public void DailyStatsRecordIsFifteenBytesReadBackAndBadFilesAreRefused() {
			GameSession session = fixture.Session;
			Solitaire.Core.GenClass gen = session.K();
			Solitaire.Core.GenClass.GenVars saved = gen.CurrentGameState.aKb;
			gen.CurrentGameState.aKb.NumPlays = 8;
			gen.CurrentGameState.aKb.AddedToStats = 0;
			gen.CurrentGameState.aKb.TutorialGame = false;
			try {
				// An abandoned game past the play limit is recorded: header 7.5, one 15-byte day record.
				session.n().RecordGame(false, true);
				string file = Directory.GetFiles(fixture.DataFolder, "*.stn", SearchOption.AllDirectories)[0];
				byte[] bytes = File.ReadAllBytes(file);
				Assert.Equal(4 + 15, bytes.Length);
				Assert.Equal(7.5f, BitConverter.ToSingle(bytes, 0));
				CalendarDate today = CalendarDate.FromNow();
				Assert.Equal(today.Year, BitConverter.ToInt32(bytes, 4));
				Assert.Equal(new byte[] { (byte)today.Month, (byte)today.Day, 0 }, bytes[8..11]);
				Assert.Equal((uint)new CacheKey(gen.GetGameFileName(gen.CurrentGame)), BitConverter.ToUInt32(bytes, 15));

				// A record of two days ago makes three days of tallies (entry 0 is today).
				byte[] old = bytes[4..19];
				BitConverter.GetBytes(today.a(-2).Year).CopyTo(old, 0);
				old[4] = (byte)today.a(-2).Month;
				old[5] = (byte)today.a(-2).Day;
				old[6] = 1;
				File.WriteAllBytes(file, Concat(bytes, old));
				Assert.Equal(2, session.n().LoadStats());

				// A truncated record spoils the file: nothing is read.
				File.WriteAllBytes(file, Concat(bytes, old[..7]));
				Assert.Equal(0, session.n().LoadStats());

				// A file of another version is deleted and started again by the next record.
				BitConverter.GetBytes(7.4f).CopyTo(bytes, 0);
				File.WriteAllBytes(file, Concat(bytes, old));
				Assert.Equal(0, session.n().LoadStats());
				gen.CurrentGameState.aKb.AddedToStats = 0;
				session.n().RecordGame(false, true);
				Assert.Equal(19, new FileInfo(file).Length);
				Assert.Equal(7.5f, BitConverter.ToSingle(File.ReadAllBytes(file), 0));
			} finally {
				session.n().ResetStats();
				gen.CurrentGameState.aKb = saved;
			}
		}

		private static byte[] Concat(byte[] a, byte[] b) {
			byte[] all = new byte[a.Length + b.Length];
			a.CopyTo(all, 0);
			b.CopyTo(all, a.Length);
			return all;
		}
	}
}
