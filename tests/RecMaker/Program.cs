// A small tool, kept out of the program, that records a tutorial video (.rec) from a real deal:
// it starts the game hidden, deals the game with the seed, and plays the hint planner's best
// move again and again through the replay player's own pointer events, writing each event.
// Run: cd tests/RecMaker && ALSOFT_DRIVERS=null xvfb-run -a dotnet run -- KLON 7 40 ../../src/Assets/Solitaire/Videos/Tutorials/KLON.rec
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using App.Options;
using Common;
using Solitaire.Core;
using Tutorials;

static class Program {
	static GameBoard board;
	static GameSession session;
	static GenClass gen;
	static readonly List<byte[]> events = new List<byte[]>();
	static int recordedTime;

	static int Main(string[] args) {
		string code = args[0];
		uint seed = uint.Parse(args[1]);
		int maxMoves = int.Parse(args[2]);
		string output = Path.GetFullPath(args[3]);
		string data = Path.Combine(Path.GetTempPath(), "recmaker-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", data);
		Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
		Environment.CurrentDirectory = AppContext.BaseDirectory;
		board = new GameBoard(false, null, "RecMaker", Path.Combine(data, "Game"), false, new GameContext.bip(1280, 720), "", false);
		board.RunOneFrame();
		session = (GameSession)typeof(GameBoard).GetField("game", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(board);
		gen = session.K();
		ReplayPlayer player = session.R();
		Dictionary<string, string> keys = ReadKeys("Assets/Solitaire/Texts/English.txt");

		// As the player does it: replay mode, the game, the seed; then the StartGame event deals.
		int game = gen.FindGame(code, true);
		gen.SetReplayMode(true);
		gen.SelectGame(game);
		session.bvp().PageCache().StartGameSession(false, seed, false, game);
		// The game page may first deal its layout snapshot (seed 1): that is over before the
		// recording starts.
		for (int n = 0; n < 100; n++) {
			board.A(20);
		}
		Add(1, 10, null);
		session.bvp().PageCache().ApplyGameStart(game, false, seed);
		session.M().A((sbyte)2);
		Settle();
		if (gen.CurrentGameState.aKb.ShuffleSeed != seed) {
			throw new Exception("Dealt " + gen.CurrentGameState.aKb.ShuffleSeed + ", not " + seed);
		}
		Console.WriteLine("Start state: " + Signature(gen.CurrentGameState));

		string lastText = null;
		for (int move = 0; move < maxMoves; move++) {
			List<TutorialPlanner.MoveHint> hints = Hints();
			if (hints.Count == 0) {
				break;
			}
			TutorialPlanner.MoveHint hint = hints[0];
			Console.WriteLine("Move " + move + ": pile " + hint.FromGroup?.Info.UserData1 + " card " + hint.FromPos + " to pile " + hint.ToGroup.Info.UserData1);
			string text = hint.Step.Tokens[0] != null && keys.ContainsKey(hint.Step.Tokens[0].GetText()) ? keys[hint.Step.Tokens[0].GetText()] : null;
			if (text != null && text != lastText) {
				Add(6, 20, Utility.StringToFixedBytes(text, ReplayPlayer.TextFieldLength, true));
				lastText = text;
			}
			string before = Signature(gen.CurrentGameState);
			if (hint.FromGroup != null) {
				ReplayPlayer.MoveTarget from = Aim(hint.FromGroup.Info.UserData1, hint.FromPos);
				Press(player, from, true, 60);
				ReplayPlayer.MoveTarget to = Aim(hint.ToGroup.Info.UserData1, hint.ToGroup.f() > 0 ? hint.ToGroup.f() - 1 : -1);
				Press(player, to, false, 50);
			} else {
				ReplayPlayer.MoveTarget deck = Aim(hint.ToGroup.Info.UserData1, hint.ToGroup.f() > 0 ? hint.ToGroup.f() - 1 : -1);
				Press(player, deck, true, 60);
				Press(player, deck, false, 10);
			}
			Settle();
			if (Signature(gen.CurrentGameState) == before) {
				throw new Exception("The game refused the hint's move.");
			}
		}
		Add(2, 150, null);
		Console.WriteLine("End state: " + Signature(gen.CurrentGameState));

		ReplayPlayer.RecordingHeader header = default(ReplayPlayer.RecordingHeader);
		header.Version = 7f;
		header.RecordedLength = (uint)recordedTime;
		header.SetPlayerName("Tutorial");
		header.SetShortCode("SOL");
		header.GameType = 87;
		header.SetDescription(gen.GetGameName(game));
		header.SetNotes("Recorded from the hint planner's moves.");
		header.SetGameCode(code);
		header.Seed = seed;
		header.AutoplayLevel = -1;
		header.StateCount = events.Count;
		header.CardAlign = session.GetSettings(false).Misc.CardAlign;
		header.CardSpacing = session.GetSettings(false).Misc.CardSpacing;
		header.LockFourCols = (Engine.BoolOneByte)(byte)(session.GetProfile().Settings.LockFourCols ? 1 : 0);
		header.SetExtra(null);
		using (FileStream file = File.Create(output)) {
			byte[] bytes = Utility.StructToBytes(header);
			file.Write(bytes, 0, bytes.Length);
			foreach (byte[] e in events) {
				file.Write(e, 0, e.Length);
			}
		}
		string gameCode;
		Console.WriteLine("Events " + events.Count + ", valid " + player.ValidateFile(output, out gameCode) + ": " + output);
		board.Dispose();
		return 0;
	}

	/// <summary>Language-file texts back to their keys.</summary>
	static Dictionary<string, string> ReadKeys(string path) {
		Dictionary<string, string> keys = new Dictionary<string, string>();
		foreach (string line in File.ReadAllLines(path)) {
			int eq = line.IndexOf('=');
			if (eq > 0 && !line.StartsWith("#") && !line.StartsWith("@")) {
				keys[line.Substring(eq + 1)] = line.Substring(0, eq);
			}
		}
		return keys;
	}

	static List<TutorialPlanner.MoveHint> Hints() {
		System.Collections.IList moves = (System.Collections.IList)typeof(TutorialPlanner).GetField("moves", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(session.m());
		List<TutorialPlanner.MoveHint> list = new List<TutorialPlanner.MoveHint>();
		foreach (TutorialPlanner.MoveHint h in moves) {
			list.Add(h);
		}
		return list;
	}

	static void Settle() {
		for (int n = 0; n < 2000 && (session.Q().d() || gen.Br() || session.M().State != TutorialManager.TutorialState.Completed); n++) {
			board.A(20);
		}
		board.A(20);
	}

	/// <summary>The replay player's group number of a pile id.</summary>
	static byte Group(int pile) {
		if (pile == 400) return 1;
		if (pile == 500) return 2;
		if (pile >= 600) return (byte)(220 + pile - 600);
		if (pile >= 300) return (byte)(40 + pile - 300);
		if (pile >= 200) return (byte)(150 + pile - 200);
		if (pile >= 100) return (byte)(60 + pile - 100);
		return (byte)pile;
	}

	/// <summary>A pointer target the game's own cursor finds on card index of the pile (-1: the empty pile).</summary>
	static ReplayPlayer.MoveTarget Aim(int pile, int index) {
		ReplayPlayer.MoveTarget target = new ReplayPlayer.MoveTarget { GroupId = Group(pile), CardIndex = index < 0 ? byte.MaxValue : (byte)index };
		foreach (short y in new short[] { 0, 300, 450, -300 }) {
			target.OffsetY = y;
			session.R().ApplyMouseMove(new ReplayPlayer.MouseMoveRecord { Move = target });
			if (gen.FH == pile && gen.Fh == index) {
				return target;
			}
		}
		throw new Exception("The cursor does not find card " + index + " of pile " + pile);
	}

	static void Press(ReplayPlayer player, ReplayPlayer.MoveTarget target, bool down, int delay) {
		ReplayPlayer.MouseMoveRecord move = new ReplayPlayer.MouseMoveRecord { Move = target };
		Add(3, delay, Utility.StructToBytes(move));
		player.ApplyMouseMove(move);
		ReplayPlayer.MousePressRecord press = new ReplayPlayer.MousePressRecord { Target = target, IsHeld = (Engine.BoolOneByte)(byte)(down ? 1 : 0), ScaleX = 100, ScaleY = 100 };
		Add(4, 20, Utility.StructToBytes(press));
		player.ApplyMousePress(in press);
	}

	/// <summary>One event: the 4-byte state header (kind, pad, delay in hundredths) and its payload.</summary>
	static void Add(sbyte kind, int delay, byte[] payload) {
		byte[] e = new byte[4 + (payload != null ? payload.Length : 0)];
		e[0] = (byte)kind;
		BitConverter.GetBytes((ushort)delay).CopyTo(e, 2);
		if (payload != null) {
			payload.CopyTo(e, 4);
		}
		events.Add(e);
		recordedTime += delay;
	}

	/// <summary>Each pile's cards, bottom to top: rank, suit and + for face up.</summary>
	public static string Signature(GenClass.GameState state) {
		StringBuilder s = new StringBuilder();
		Append(s, state.aKC);
		Append(s, state.aKc);
		foreach (CardGroupList list in new CardGroupList[] { state.aKd, state.aKE, state.aKF, state.aKe, state.aKD }) {
			foreach (CardsCore.CardGroup g in list) {
				Append(s, g);
			}
		}
		return s.ToString();
	}

	static void Append(StringBuilder s, CardsCore.CardGroup g) {
		s.Append(g.Info.UserData1).Append(':');
		for (int i = 0; i < g.f(); i++) {
			s.Append((int)g.A(i).iW).Append("HSDC"[(int)g.A(i).iv % 4]).Append(g.A(i).iX ? "+" : "-").Append(' ');
		}
		s.Append('|');
	}
}
