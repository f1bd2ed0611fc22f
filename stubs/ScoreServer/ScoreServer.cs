// Stand-in for the game's online score server (not the real one), for running and testing the
// world scores on this machine. It listens on 127.0.0.1 only, keeps the submitted scores in
// memory, and answers the game's score messages (Tutorials.Messages, little-endian, one HTTP POST
// per request) with the game's own message structs and byte reader/writer:
//   5 fetch   -> 6 the stored list of the category, set number and date range, best first
//   8 submit  -> 9 AddedNew, or TooLow with the lowest score when the list is full
//   10 query  -> 11 with 1 when the score was found and removed, else 0
//   a client version below --min-version -> 4 version reply; a bad request -> 3 error reply.
// Start: dotnet run --project stubs/ScoreServer -- [--port 2991] [--max 100] [--min-version 0]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using App.Options;
using Common;
using Tutorials;

namespace ScoreServer {
	public class Server : IDisposable {
		private class Entry {
			public HighScoreTable.ScoreCategory Category;
			public uint SetNumber;
			public Messages.UserProfile Profile;
		}

		private readonly HttpListener listener = new HttpListener();
		private readonly List<Entry> entries = new List<Entry>();
		private readonly int maxScores;
		private readonly ushort minVersion;
		private Thread thread;

		public Server(int port, int maxScores, ushort minVersion) {
			this.maxScores = maxScores;
			this.minVersion = minVersion;
			listener.Prefixes.Add("http://127.0.0.1:" + port.ToString() + "/");
		}

		public void Start() {
			listener.Start();
			thread = new Thread(Serve) { IsBackground = true };
			thread.Start();
		}

		public void Dispose() {
			listener.Close();
		}

		private void Serve() {
			while (listener.IsListening) {
				HttpListenerContext context;
				try {
					context = listener.GetContext();
				} catch (Exception) {
					return;
				}
				try {
					MemoryStream body = new MemoryStream();
					context.Request.InputStream.CopyTo(body);
					byte[] reply = Answer(body.ToArray());
					context.Response.ContentType = "application/octet-stream";
					context.Response.OutputStream.Write(reply, 0, reply.Length);
				} catch (Exception ex) {
					Console.WriteLine("Request failed: " + ex.Message);
					context.Response.StatusCode = 500;
				}
				context.Response.Close();
			}
		}

		/// <summary>
		/// The reply to one request message.
		/// </summary>
		public byte[] Answer(byte[] request) {
			Messages.Platform2 kind = request.Length > 0 ? (Messages.Platform2)request[0] : Messages.Platform2.Variant0;
			bool invalid = true;
			lock (entries) {
				if (kind == Messages.Platform2.Variant5) {
					Messages.GameInfo fetch = Serializer.Deserialize<Messages.GameInfo>(request, Messages.GameInfo.Read, out invalid);
					if (!invalid) {
						return fetch.GroupVersion < minVersion ? Version() : List(fetch);
					}
				} else if (kind == Messages.Platform2.Variant8 || kind == Messages.Platform2.Variant10) {
					Messages.ExtendedUserProfile score = Serializer.Deserialize<Messages.ExtendedUserProfile>(request, Messages.ExtendedUserProfile.Read, out invalid);
					if (!invalid && score.Level < minVersion) {
						return Version();
					}
					if (!invalid && score.Validate()) {
						return kind == Messages.Platform2.Variant8 ? Submit(score) : Remove(score);
					}
				}
			}
			Console.WriteLine("Refused a message of kind " + ((int)kind).ToString() + ".");
			Messages.ErrorReply error = new Messages.ErrorReply() { PlatformKind = Messages.Platform2.Variant3, Major = 1 };
			error.SetText(invalid ? "Unknown or unreadable message." : "Invalid score.");
			return error.ToBytes();
		}

		private byte[] Version() {
			return new Messages.VersionReply() { PlatformKind = Messages.Platform2.Variant4, ServerVersion = minVersion, ReleaseVersion = minVersion }.ToBytes();
		}

		/// <summary>
		/// The scores of a category and set number (within a range when one is given), best
		/// first: higher score, then shorter time, then the earlier date.
		/// </summary>
		private List<Entry> Select(HighScoreTable.ScoreCategory category, uint setNumber, HighScoreTable.Range range) {
			CalendarDate today = CalendarDate.FromNow();
			List<Entry> list = entries.FindAll(e => {
				HighScoreTable.CompareDates(ref today, ref e.Profile.Identity, out bool day, out bool week, out bool month, out bool year);
				bool inRange = range == HighScoreTable.Range.All || (range == HighScoreTable.Range.Year && year) || (range == HighScoreTable.Range.Month && month) || (range == HighScoreTable.Range.Week && week) || (range == HighScoreTable.Range.Day && day);
				return e.Category == category && e.SetNumber == setNumber && inRange;
			});
			list.Sort((a, b) => a.Profile.Major != b.Profile.Major ? b.Profile.Major.CompareTo(a.Profile.Major) : a.Profile.Minor != b.Profile.Minor ? a.Profile.Minor.CompareTo(b.Profile.Minor) : a.Profile.Identity.B().CompareTo(b.Profile.Identity.B()));
			return list;
		}

		private byte[] List(Messages.GameInfo fetch) {
			// The set number travels in the request's score field and the wanted count in Group.
			List<Entry> list = Select(fetch.GroupCode, fetch.Score, fetch.ScoreRange);
			int count = Math.Min(list.Count, Math.Min(fetch.Group, maxScores));
			AssemblyMarker.PacketWriter writer = new AssemblyMarker.PacketWriter(Messages.TimeReply.HeaderSize() + count * Messages.UserProfile.Size());
			writer.A((byte)Messages.Platform2.Variant6);
			writer.A((uint)count);
			for (int i = 0; i < count; i++) {
				list[i].Profile.Write(writer);
			}
			Console.WriteLine("Sent " + count.ToString() + " score(s) of set " + fetch.Score.ToString() + ", " + fetch.ScoreRange.ToString() + ".");
			return writer.A();
		}

		private static Messages.UserProfile ToProfile(ref Messages.ExtendedUserProfile score) {
			return new Messages.UserProfile() {
				UserId = score.UserId, NameBytes = score.NameBytes, CountryBytes = score.CountryBytes, PlatformCode = score.PlatformCode,
				Identity = score.Identity, Major = score.Rank, Minor = score.Points, Build = score.Wins, Revision = score.Losses, ExtraBytes = score.ExtraBytes
			};
		}

		private static byte[] Result(Messages.Platform2 kind, byte major, string text) {
			Messages.NameRecord reply = new Messages.NameRecord() { PlatformKind = kind, Major = major };
			reply.SetText(text);
			return reply.ToBytes();
		}

		/// <summary>
		/// Adds a score; a full list (all dates) takes only a score above its lowest, which then
		/// drops out.
		/// </summary>
		private byte[] Submit(Messages.ExtendedUserProfile score) {
			List<Entry> list = Select(score.GroupCode, score.Seed, HighScoreTable.Range.All);
			if (list.Count >= maxScores && score.Rank <= list[list.Count - 1].Profile.Major) {
				Console.WriteLine("Score " + score.Rank.ToString() + " is too low.");
				return Result(Messages.Platform2.Variant9, (byte)HighScoreTable.SubmitResult.TooLow, list[list.Count - 1].Profile.Major.ToString());
			}
			if (list.Count >= maxScores) {
				entries.Remove(list[list.Count - 1]);
			}
			entries.Add(new Entry() { Category = score.GroupCode, SetNumber = score.Seed, Profile = ToProfile(ref score) });
			Console.WriteLine("Added " + score.ToString());
			return Result(Messages.Platform2.Variant9, (byte)HighScoreTable.SubmitResult.AddedNew, null);
		}

		private byte[] Remove(Messages.ExtendedUserProfile score) {
			Messages.UserProfile profile = ToProfile(ref score);
			int removed = entries.RemoveAll(e => e.Category == score.GroupCode && e.SetNumber == score.Seed && e.Profile.UserId == profile.UserId && e.Profile.Major == profile.Major && e.Profile.Identity.B() == profile.Identity.B() && e.Profile.GetName() == profile.GetName());
			return Result(Messages.Platform2.Variant11, (byte)(removed > 0 ? 1 : 0), null);
		}

		public static void Main(string[] args) {
			int port = 2991;
			int max = ScoreManager.MaxScores;
			ushort version = 0;
			for (int i = 0; i + 1 < args.Length; i += 2) {
				if (args[i] == "--port") {
					port = int.Parse(args[i + 1]);
				} else if (args[i] == "--max") {
					max = int.Parse(args[i + 1]);
				} else if (args[i] == "--min-version") {
					version = ushort.Parse(args[i + 1]);
				}
			}
			using (Server server = new Server(port, max, version)) {
				server.Start();
				Console.WriteLine("Score server stand-in on http://127.0.0.1:" + port.ToString() + "/ (Ctrl+C stops it).");
				Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
