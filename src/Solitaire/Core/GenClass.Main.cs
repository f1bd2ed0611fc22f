using System;
using System.Collections.Generic;
using CardsCore;
using Common;
using Microsoft.Xna.Framework;
using Tutorials;

namespace Solitaire.Core {
    /// <summary>
    /// The solitaire games: the game table, the game states and their piles, dealing, the rules
    /// that say which card may go where, undo, win detection and saved games. This half holds the
    /// types, the table and the lookups; GenClass.Rules.cs holds the play.
    /// </summary>
    public partial class GenClass {
        /// <summary>
        /// The four-letter code of each game. The numbers are stored in option files and must not
        /// change; the names name the .tut files and are stored as text too.
        /// </summary>
        public enum GameCode {
            Unknown = 0,
            KLON,
            TWEN,
            SIRT,
            ALGP,
            ACCO,
            SPIR,
            AGBE,
            AGSO,
            ALTE,
            BRKW,
            INCH,
            UNLI,
            BADO,
            CAIS,
            FOTH,
            FOTE,
            GIZA,
            LBLU,
            MART,
            MOCA,
            NUTE,
            SP2S,
            CRQU,
            SPID,
            FREE,
            PYRA,
            TRIP,
            GOLF,
            BLHO,
            GAPS,
            CLOC,
            SCOR,
            YUKO
        }
        /// <summary>
        /// Pile kinds; each value is the first pile id of its kind. aJW is no pile (a click step).
        /// </summary>
        public enum PileType {
            aJW = 0,
            aJw = 10,
            aJX = 100,
            aJx = 200,
            aJY = 300,
            aJy = 400,
            aJZ = 500,
            aJz = 600
        }
        /// <summary>The family of a game; the family tests and the rules read it.</summary>
        public enum GameRules {
            Klondike,
            SuitKlondike,
            SirTommy,
            Algerian,
            Accordion,
            Agnes,
            Alternations,
            Bakers,
            FortyThieves,
            Pyramid,
            Fans,
            Martha,
            Spider,
            CrazyQuilt,
            FreeCell,
            TriPeaks,
            Golf,
            BlackHole,
            Gaps,
            Clock,
            Scorpion,
            Yukon
        }
        public enum DealType {
            Normal = 0,
            /// <summary>The last card dealt to each tableau pile turns face up.</summary>
            Klondike,
            /// <summary>As Klondike, the turned cards drawn half transparent while dealt.</summary>
            LastCardsFaceUp
        }
        /// <summary>File kinds of A(bcm, bool).</summary>
        public enum bcm {
            /// <summary>The saved game of the current game.</summary>
            ajv,
            /// <summary>The user's saved table layout of the current game.</summary>
            ajW,
            /// <summary>The shipped snapshot of the current game's table.</summary>
            ajX,
            /// <summary>The default table layout, made from a deal when no snapshot ships.</summary>
            ajw
        }
        /// <summary>Rules texts of A(bce, ...).</summary>
        public enum bce {
            /// <summary>The object of the game.</summary>
            ajb,
            /// <summary>Heading of rule section i.</summary>
            ajC,
            /// <summary>Text of rule section i.</summary>
            ajc
        }
        public delegate void CompletionCallback(int p0, int p1, int p2);
        /// <summary>The pick-up/drop function: (player, pick up or drop, mode 2 = only test).</summary>
        public delegate bool SelectFunc(int player, bool pickUp, int mode);
        /// <summary>Holder of the selection function (Fc).</summary>
        public class SelectionFuncs {
            public SelectFunc aKI;
        }

        /// <summary>The variables of one game state. Saved with the game.</summary>
        [ProtoBuf.ProtoContract]
        public struct GenVars {
            /// <summary>52, 104 or 156.</summary>
            [ProtoBuf.ProtoMember(1)]
            public short TotalCards;
            [ProtoBuf.ProtoMember(2)]
            public uint ShuffleSeed;
            [ProtoBuf.ProtoMember(3)]
            public int ReservesNumGroupsForSave;
            [ProtoBuf.ProtoMember(4)]
            public bool GameStartedWithSeed;
            /// <summary>Moves made.</summary>
            [ProtoBuf.ProtoMember(5)]
            public int NumPlays;
            [ProtoBuf.ProtoMember(6)]
            public bool ScoreProblem;
            [ProtoBuf.ProtoMember(7)]
            public bool TutorialGame;
            /// <summary>0 not in the statistics, 1 counted as started, 2 counted as lost until finished.</summary>
            [ProtoBuf.ProtoMember(8)]
            public sbyte AddedToStats;
            [ProtoBuf.ProtoMember(9)]
            public SelectionRule SelDropRule;
            /// <summary>Redeals left (negative: no limit). Clock: the pile to turn next.</summary>
            [ProtoBuf.ProtoMember(10)]
            public sbyte CVar1;
            /// <summary>Rank a foundation starts with.</summary>
            [ProtoBuf.ProtoMember(11)]
            public Cards.Rank FoundationRank;
            /// <summary>Rank an empty tableau pile takes: 0 any, -1 one below FoundationRank.</summary>
            [ProtoBuf.ProtoMember(12)]
            public short TableauSpaceRank;
            [ProtoBuf.ProtoMember(13)]
            public Cards.Rank FanSpaceRank;
            [ProtoBuf.ProtoMember(14)]
            public sbyte DeckSpaceType;
            [ProtoBuf.ProtoMember(15)]
            public bool ShowWaste;
            [ProtoBuf.ProtoMember(16)]
            public bool ShowDeck;
            [ProtoBuf.ProtoMember(17)]
            public sbyte ShowReserve;
            /// <summary>2: foundations 10-13 and 14 on show different spaces.</summary>
            [ProtoBuf.ProtoMember(18)]
            public sbyte FoundationShowSpaces;
            /// <summary>King and Ace follow each other.</summary>
            [ProtoBuf.ProtoMember(19)]
            public bool RankWrapped;
            /// <summary>Cards dealt to the table at the start.</summary>
            [ProtoBuf.ProtoMember(20)]
            public int NumDealtOrig;
            /// <summary>Deck turns that led to no move.</summary>
            [ProtoBuf.ProtoMember(21)]
            public int NumUnusedMoves;
            [ProtoBuf.ProtoMember(22)]
            public int UndoNumCheats;
            [ProtoBuf.ProtoMember(23)]
            public int UndoNumNormals;
            /// <summary>Cards turned from the deck each click.</summary>
            [ProtoBuf.ProtoMember(24)]
            public sbyte DrawCount;
            /// <summary>What may be picked up from a pile: see RunRuleTopCard and the others.</summary>
            [ProtoBuf.ProtoMember(25)]
            public sbyte RunRule;
        }

        /// <summary>The cards held (picked up) and where they came from.</summary>
        public class DeckStateType {
            /// <summary>Cards held.</summary>
            public CardGroup ajy;
            /// <summary>Id of the pile they came from, -1 none.</summary>
            public short ajZ = -1;
            public HeldPlace ajz = new HeldPlace();
            public DeckStateType(Cards cards) {
                ajy = new CardGroup(cards, "Held");
                ajy.Info.Align = CardGroup.AlignType.VertFromTop;
                ajy.Info.UserData1 = 801;
            }
            /// <summary>Nothing is held.</summary>
            public bool B() {
                return ajy.f() == 0;
            }
            public void b() {
                ajy.V();
                ajZ = -1;
                ajz.A(new HeldPlace());
            }
        }
        /// <summary>Where held cards were picked up.</summary>
        public class HeldPlace {
            /// <summary>Index in the source pile of the lowest held card.</summary>
            public short CardIndex = -1;
            /// <summary>Pointer position minus the pile position when picked up.</summary>
            public Vector3 Grab;
            public void A(HeldPlace other) {
                CardIndex = other.CardIndex;
                Grab = other.Grab;
            }
        }

        /// <summary>A game position: the piles and the game variables.</summary>
        public class GameState {
            /// <summary>Seconds the game has been played.</summary>
            public float aKA;
            /// <summary>Set up (piles made for the current game).</summary>
            public bool aKa;
            /// <summary>Won (game over).</summary>
            public bool aKB;
            public GenVars aKb;
            /// <summary>Deck (stock).</summary>
            public SnapshotCardGroup aKC;
            /// <summary>Waste.</summary>
            public WorkingCardGroup aKc;
            /// <summary>Reserves.</summary>
            public CardGroupList aKD;
            /// <summary>Foundations.</summary>
            public CardGroupList aKd;
            /// <summary>Tableau.</summary>
            public CardGroupList aKE;
            /// <summary>Fans.</summary>
            public CardGroupList aKe;
            /// <summary>Cells.</summary>
            public CardGroupList aKF;
            /// <summary>The deal: where each dealt card goes.</summary>
            public Deal aKf;
            /// <summary>Held cards.</summary>
            public DeckStateType aKG;

            public GameState(Cards cards) {
                aKC = new SnapshotCardGroup(cards);
                aKc = new WorkingCardGroup(cards);
                aKD = new CardGroupList(28);
                aKd = new CardGroupList(12);
                aKE = new CardGroupList(52);
                aKe = new CardGroupList(64);
                aKF = new CardGroupList(11);
                aKf = new Deal(cards);
                aKG = new DeckStateType(cards);
            }

            public bool IsOver {
                get { return aKB; }
                set { aKB = value; }
            }
            public bool IsOverview => aKB;
            public GenVars DeckSettings => aKb;
            public GenVars Deck => aKb;
            public SnapshotCardGroup TotalCards => aKC;
            public WorkingCardGroup OpenCards => aKc;
            public CardGroupList Columns => aKd;
            public CardGroupList Foundations => aKe;
            public CardGroupList Deposits => aKF;
            public CardGroupList Piles => aKE;
            public CardGroupList Reserves => aKD;
        }

        /// <summary>A game state in its save form.</summary>
        [ProtoBuf.ProtoContract]
        public class GenCompact {
            [ProtoBuf.ProtoMember(1)]
            public GameCode Code;
            [ProtoBuf.ProtoMember(2)]
            public GenVars Vars;
            [ProtoBuf.ProtoMember(3)]
            public float Time;
            [ProtoBuf.ProtoMember(4)]
            public bool IsOver;
            [ProtoBuf.ProtoMember(5)]
            public CardGroup.Compact Deck;
            [ProtoBuf.ProtoMember(6)]
            public CardGroup.Compact Waste;
            [ProtoBuf.ProtoMember(7, OverwriteList = true)]
            public CardGroup.Compact[] Reserves;
            [ProtoBuf.ProtoMember(8, OverwriteList = true)]
            public CardGroup.Compact[] Foundations;
            [ProtoBuf.ProtoMember(9, OverwriteList = true)]
            public CardGroup.Compact[] Tableaus;
            [ProtoBuf.ProtoMember(10, OverwriteList = true)]
            public CardGroup.Compact[] Fans;
            [ProtoBuf.ProtoMember(11, OverwriteList = true)]
            public CardGroup.Compact[] Cells;
            [ProtoBuf.ProtoMember(12)]
            public Deal Deal;
        }

        public partial class GameSetup {
            public GameCode ajI => Code;
            public bool[] ajL => ColumnFlags;
        }

        // What RunRule lets a player pick up.
        /// <summary>Only the top card.</summary>
        private const sbyte RunRuleTopCard = 0;
        /// <summary>A face-up run built by the pile's rule (FreeCell: as many as cells and spaces allow).</summary>
        private const sbyte RunRuleBuilt = 1;
        /// <summary>Any face-up card with the cards on it.</summary>
        private const sbyte RunRuleAnyFaceUp = 2;
        /// <summary>A face-up run down in suit.</summary>
        private const sbyte RunRuleSuitRun = 3;
        /// <summary>The whole pile.</summary>
        private const sbyte RunRuleWholePile = 4;
        /// <summary>A built run limited by free cells and spaces.</summary>
        private const sbyte RunRuleFreeCell = 5;

        public const int FoundationBase = 10;
        public const int RanksPerSuit = 13;
        /// <summary>Game number of a game the table does not have.</summary>
        private const int NoGame = -100;

        /// <summary>Index of the game being played, -1 none.</summary>
        public int CurrentGame = -1;
        public int GameCount;
        /// <summary>The games offered (locked games left out).</summary>
        public GameSetup[] GameSetups = new GameSetup[0];
        public GameSetup[] ep => GameSetups;
        public GameState CurrentGameState;
        public GameState BackupGameState;
        public GameState ScratchGameState;
        public GameState FB => CurrentGameState;
        public DeckStateType DeckState => CurrentGameState.aKG;
        public int currentGameIndex => CurrentGame;
        public int Fs => GameCount;

        // Game numbers of the games the code treats specially; NoGame where the table has none.
        public int CQ = NoGame, CR = NoGame, CS = NoGame, CU = NoGame, CV = NoGame, CW = NoGame, CZ = NoGame, Cq = NoGame, Cr = NoGame, Ct = NoGame, Cu = NoGame, Cw = NoGame;
        public int DA = NoGame, DB = NoGame, DC = NoGame, DD = NoGame, DJ = NoGame, DN = NoGame, DQ = NoGame, DW = NoGame, DY = NoGame, DZ = NoGame;
        public int Da = NoGame, Db = NoGame, Dc = NoGame, Dd = NoGame, Dg = NoGame, Dh = NoGame, Di = NoGame, Dj = NoGame, Dk = NoGame, Dn = NoGame, Dp = NoGame, Dq = NoGame, Dr = NoGame, Ds = NoGame, Dt = NoGame, Du = NoGame, Dv = NoGame, Dw = NoGame, Dx = NoGame, Dy = NoGame;
        public int cB = NoGame, cC = NoGame, cD = NoGame, cG = NoGame, cH = NoGame, cI = NoGame, cJ = NoGame, cM = NoGame, cN = NoGame, cO = NoGame, cQ = NoGame, cR = NoGame, cS = NoGame, cT = NoGame, cU = NoGame, cW = NoGame, cZ = NoGame;
        public int cb = NoGame, cc = NoGame, cd = NoGame, cf = NoGame, cg = NoGame, ch = NoGame, ci = NoGame, cj = NoGame, cl = NoGame, cm = NoGame, cn = NoGame, cp = NoGame, cq = NoGame, cr = NoGame, ct = NoGame, cu = NoGame, cv = NoGame, cw = NoGame, cy = NoGame, cz = NoGame;
        public int SkipCardCheckGameA = NoGame, SkipCardCheckGameB = NoGame, SkipCardCheckGameC = NoGame, SkipCardCheckGameD = NoGame, SkipCardCheckGameE = NoGame, SkipCardCheckGameF = NoGame;
        public int GameNumHalfDeck = NoGame, GameNumFullDeck = NoGame;

        // Table view, set by the board layout and the replay player.
        /// <summary>Width and height of the table view, and the lowest y a card may reach.</summary>
        public float FQ = 60f, Fq = 60f, FR = 30f;
        /// <summary>Half of FQ and Fq.</summary>
        public float Fr = 30f, FS = 30f;
        public float ArenaWidth = 30f, ArenaHeight = 30f, ViewWidth = 60f, ViewHeight = 60f;
        /// <summary>Pointer shift and scale of a recorded press.</summary>
        public float PointerX, PointerY, PointerScaleX, PointerScaleY;
        /// <summary>Pointer on the table.</summary>
        public Vector3 CursorPos;

        /// <summary>Pile id and card index under the cursor.</summary>
        public short FH = -1, Fh = -1;
        /// <summary>Set while a hint probes a drop with a shortened source pile.</summary>
        public bool eO;
        public SelectionFuncs Fc = new SelectionFuncs();
        /// <summary>Cards that can be picked up now (rebuilt after every move).</summary>
        public List<Card> Fl = new List<Card>();
        /// <summary>Non-zero while the computer moves cards on its own (deal, autoplay); the score waits.</summary>
        public int FL;

        private GameSession eq;
        private App.Pictures.WindowInput eS => eq.D(false);
        private Cards ownCards;

        /// <summary>One game of the table, with what the table's glossary and rules texts need.</summary>
        private class GameDef {
            public GameSetup Setup;
            public string Name;
            public short Decks;
            public short Fans;
            public short Reserves;
            public string ObjectText;
            public string[] RuleTexts;
        }
        private List<GameDef> table = new List<GameDef>();
        private GameDef[] offered = new GameDef[0];

        public GenClass(GameSession game) {
            eq = game;
            Fc.aKI = SelectAtCursor;
            BuildTable();
            BK();
            CurrentGameState = new GameState(GetCards());
            BackupGameState = new GameState(GetCards());
            ScratchGameState = new GameState(GetCards());
        }

        /// <summary>The card engine: the session's, or an own one when there is no session.</summary>
        private Cards GetCards() {
            Cards cards = null;
            if (eq != null) {
                cards = eq.g();
            }
            if (cards == null) {
                if (ownCards == null) {
                    ownCards = new Cards(null);
                }
                cards = ownCards;
            }
            return cards;
        }

        // ---- The game table ----

        private const sbyte No = 0, Yes = 1;
        // Glossary entries (HelpScreen): 1-7 piles, 8-18 building rules.
        private const short GFoundation = 1, GCell = 2, GTableau = 3, GFan = 4, GStock = 5, GWaste = 6, GReserve = 7;
        private const short GUpInSuit = 8, GDownAltColour = 11, GDownInSuit = 12, GDownSameColour = 13, GUpAny = 15, GDownAny = 16, GUpDownAny = 17, GUpDownInSuit = 18;

        private GameDef Add(GameCode code, string name, GameRules kind, short decks, short tableau, short foundations, short cells, short waste, short fans, short reserves, bool autoplay, string objectText, string[] ruleTexts, params short[] glossary) {
            short[] rules = new short[16];
            for (int i = 0; i < glossary.Length && i < 16; i++) {
                rules[i] = glossary[i];
            }
            sbyte ap = autoplay ? Yes : No;
            GameDef def = new GameDef();
            def.Setup = new GameSetup(code.ToString(), code, kind, tableau, foundations, cells, waste, ap, ap, ap, ap, reserves > 0 ? Yes : No, Yes,
                rules[0], rules[1], rules[2], rules[3], rules[4], rules[5], rules[6], rules[7], rules[8], rules[9], rules[10], rules[11], rules[12], rules[13], rules[14], rules[15]);
            def.Name = name;
            def.Decks = decks;
            def.Fans = fans;
            def.Reserves = reserves;
            def.ObjectText = objectText;
            def.RuleTexts = ruleTexts;
            table.Add(def);
            return def;
        }

        private static string[] Texts(params string[] texts) {
            return texts;
        }

        /// <summary>The games, their piles and their rules texts (heading, text pairs).</summary>
        private void BuildTable() {
            const string allToFoundations = "Move all the cards to the foundations.";
            string[] klondike = Texts(
                "Foundations", "Build the foundations up in suit from Ace to King.",
                "Tableau", "Build the tableau down in alternating colours. A built group may be moved as a unit. Only a King fills a space. A face-down card is turned over when it is uncovered.",
                "Stock", "Click the stock to turn a card onto the waste. When the stock is empty, click it to turn the waste over.");
            Add(GameCode.KLON, "Klondike", GameRules.Klondike, 1, 7, 4, 0, 1, 0, 0, true, allToFoundations, klondike, GFoundation, GTableau, GStock, GWaste, GUpInSuit, GDownAltColour);
            Add(GameCode.TWEN, "Twenty", GameRules.Klondike, 1, 7, 4, 0, 1, 0, 0, true, allToFoundations, klondike, GFoundation, GTableau, GStock, GWaste, GUpInSuit, GDownAltColour);
            Add(GameCode.SIRT, "Sir Tommy", GameRules.SirTommy, 1, 0, 4, 0, 1, 0, 4, true, allToFoundations, Texts(
                "Foundations", "Build the foundations up from Ace to King regardless of suit.",
                "Reserves", "Turn cards from the stock to the waste and place them on any of the four reserves. Only the top card of a reserve may be played, to a foundation.",
                "Stock", "The stock is gone through once."), GFoundation, GReserve, GStock, GWaste, GUpAny);
            Add(GameCode.ALGP, "Algerian Patience", GameRules.Algerian, 2, 8, 8, 0, 0, 0, 8, true, allToFoundations, Texts(
                "Foundations", "Four foundations build up in suit from Ace, four build down in suit from King.",
                "Tableau", "Build the tableau up or down in suit. Only the top card of a pile may be moved.",
                "Reserves", "Each reserve holds one card.",
                "Stock", "Click the stock to deal a card to each tableau pile."), GFoundation, GTableau, GReserve, GStock, GUpInSuit, GUpDownInSuit);
            string[] accordion = Texts(
                "Piles", "Move a pile onto the pile next to it on the left, or onto the third pile to the left, when their top cards have the same suit or the same rank.");
            Add(GameCode.ACCO, "Accordion", GameRules.Accordion, 1, 52, 1, 0, 0, 0, 0, false, "Gather all the cards into one pile.", accordion, GTableau);
            Add(GameCode.SPIR, "Spiral", GameRules.Accordion, 1, 52, 1, 0, 0, 0, 0, false, "Gather all the cards into one pile.", accordion, GTableau);
            Add(GameCode.AGBE, "Agnes Bernauer", GameRules.Agnes, 1, 7, 4, 0, 0, 0, 7, true, allToFoundations, Texts(
                "Foundations", "The first foundation card sets the starting rank of all foundations. Build them up in suit, King following Ace.",
                "Tableau", "Build the tableau down in alternating colours, Ace following King. A space takes a card one rank below the foundation's starting rank.",
                "Reserves", "Click the stock to deal a card to each reserve. Reserve cards are played to the tableau or the foundations."), GFoundation, GTableau, GReserve, GStock, GUpInSuit, GDownAltColour);
            Add(GameCode.AGSO, "Agnes Sorel", GameRules.Agnes, 1, 7, 4, 0, 0, 0, 0, true, allToFoundations, Texts(
                "Foundations", "The first foundation card sets the starting rank of all foundations. Build them up in suit, King following Ace.",
                "Tableau", "Build the tableau down in the same colour, Ace following King. A space takes a card one rank below the foundation's starting rank.",
                "Stock", "Click the stock to deal a card to each tableau pile."), GFoundation, GTableau, GStock, GUpInSuit, GDownSameColour);
            string[] alternations = Texts(
                "Foundations", "Build the foundations up in suit from Ace to King.",
                "Tableau", "Build the tableau down regardless of suit. A built group may be moved as a unit. Any card or group fills a space.",
                "Stock", "Turn cards from the stock to the waste one at a time. The stock is gone through once.");
            Add(GameCode.ALTE, "Alternations", GameRules.Alternations, 2, 7, 8, 0, 1, 0, 0, true, allToFoundations, alternations, GFoundation, GTableau, GStock, GWaste, GUpInSuit, GDownAny);
            Add(GameCode.BRKW, "Breakwater", GameRules.Alternations, 2, 7, 8, 0, 1, 0, 0, true, allToFoundations, alternations, GFoundation, GTableau, GStock, GWaste, GUpInSuit, GDownAny);
            Add(GameCode.INCH, "Inchworm", GameRules.Alternations, 2, 7, 8, 0, 1, 0, 0, true, allToFoundations, alternations, GFoundation, GTableau, GStock, GWaste, GUpInSuit, GDownAny);
            Add(GameCode.UNLI, "Unlimited", GameRules.Alternations, 2, 7, 8, 0, 1, 0, 0, true, allToFoundations, alternations, GFoundation, GTableau, GStock, GWaste, GUpInSuit, GDownAny);
            Add(GameCode.BADO, "Baker's Dozen", GameRules.Bakers, 1, 13, 4, 0, 0, 0, 0, true, allToFoundations, Texts(
                "Foundations", "Build the foundations up in suit from Ace to King.",
                "Tableau", "Kings are dealt to the bottom of their piles. Build the tableau down regardless of suit, one card at a time. Spaces are not filled."), GFoundation, GTableau, GUpInSuit, GDownAny);
            Add(GameCode.CAIS, "Castles in Spain", GameRules.Bakers, 1, 13, 4, 0, 0, 0, 0, true, allToFoundations, Texts(
                "Foundations", "Build the foundations up in suit from Ace to King.",
                "Tableau", "Build the tableau down in alternating colours. A built group may be moved as a unit. Any card or group fills a space."), GFoundation, GTableau, GUpInSuit, GDownAltColour);
            Add(GameCode.FOTH, "Forty Thieves", GameRules.FortyThieves, 2, 10, 8, 0, 1, 0, 0, true, allToFoundations, Texts(
                "Foundations", "Build the foundations up in suit from Ace to King.",
                "Tableau", "Build the tableau down in suit, one card at a time. Any card fills a space.",
                "Stock", "Turn cards from the stock to the waste one at a time. The stock is gone through once."), GFoundation, GTableau, GStock, GWaste, GUpInSuit, GDownInSuit);
            Add(GameCode.FOTE, "Forty and Eight", GameRules.FortyThieves, 2, 8, 8, 0, 1, 0, 0, true, allToFoundations, Texts(
                "Foundations", "Build the foundations up in suit from Ace to King.",
                "Tableau", "Build the tableau down in suit, one card at a time. Any card fills a space.",
                "Stock", "Turn cards from the stock to the waste one at a time. The waste may be turned over once."), GFoundation, GTableau, GStock, GWaste, GUpInSuit, GDownInSuit);
            string[] pyramid = Texts(
                "Pairs", "Remove two uncovered cards that add up to 13 (Jack 11, Queen 12). A King is removed on its own.");
            Add(GameCode.GIZA, "Giza", GameRules.Pyramid, 1, 8, 1, 0, 0, 0, 28, false, "Remove all the cards.", pyramid, GReserve, GTableau);
            Add(GameCode.LBLU, "La Belle Lucie", GameRules.Fans, 1, 0, 4, 0, 0, 18, 0, true, allToFoundations, Texts(
                "Foundations", "Build the foundations up in suit from Ace to King.",
                "Fans", "Build the fans down in suit, one card at a time. Spaces are not filled.",
                "Redeals", "Click the stock space to gather, shuffle and redeal the fans in threes. Two redeals are allowed."), GFoundation, GFan, GUpInSuit, GDownInSuit);
            Add(GameCode.MART, "Martha", GameRules.Martha, 1, 12, 4, 0, 0, 0, 0, true, allToFoundations, Texts(
                "Foundations", "The Aces start the foundations. Build them up in suit to King.",
                "Tableau", "Build the tableau down in alternating colours. A built group may be moved as a unit. A space takes one card only."), GFoundation, GTableau, GUpInSuit, GDownAltColour);
            Add(GameCode.MOCA, "Moccasin", GameRules.Klondike, 1, 7, 4, 0, 1, 0, 0, true, allToFoundations, klondike, GFoundation, GTableau, GStock, GWaste, GUpInSuit, GDownAltColour);
            Add(GameCode.NUTE, "Nutmeg", GameRules.Klondike, 1, 7, 4, 0, 1, 0, 0, true, allToFoundations, klondike, GFoundation, GTableau, GStock, GWaste, GUpInSuit, GDownAltColour);
            string[] spider = Texts(
                "Tableau", "Build the tableau down regardless of suit. A group down in one suit may be moved as a unit. Any card or group fills a space.",
                "Foundations", "A full suit from King down to Ace goes to a foundation by itself.",
                "Stock", "Click the stock to deal a card to each tableau pile. No pile may be empty then.");
            Add(GameCode.SP2S, "Spider Two Suits", GameRules.Spider, 2, 10, 8, 0, 0, 0, 0, false, "Build eight full suits, King to Ace.", spider, GTableau, GFoundation, GStock, GDownAny);
            Add(GameCode.CRQU, "Crazy Quilt", GameRules.CrazyQuilt, 2, 0, 8, 0, 1, 64, 0, true, allToFoundations, Texts(
                "Foundations", "Four foundations build up in suit from Ace, four build down in suit from King.",
                "Quilt", "A quilt card may be played when it is at the edge of the quilt.",
                "Waste", "Quilt cards may be built on the waste up or down in suit. The waste may be turned over once."), GFoundation, GFan, GStock, GWaste, GUpInSuit, GUpDownInSuit);
            Add(GameCode.SPID, "Spider", GameRules.Spider, 2, 10, 8, 0, 0, 0, 0, false, "Build eight full suits, King to Ace.", spider, GTableau, GFoundation, GStock, GDownAny);
            Add(GameCode.FREE, "FreeCell", GameRules.FreeCell, 1, 8, 4, 4, 0, 0, 0, true, allToFoundations, Texts(
                "Foundations", "Build the foundations up in suit from Ace to King.",
                "Tableau", "Build the tableau down in alternating colours. Groups may be moved as far as free cells and spaces allow. Any card fills a space.",
                "Cells", "Each cell holds one card."), GFoundation, GCell, GTableau, GUpInSuit, GDownAltColour);
            Add(GameCode.PYRA, "Pyramid", GameRules.Pyramid, 1, 0, 1, 0, 1, 0, 28, false, "Remove all the pyramid cards.", Texts(
                "Pairs", "Remove two uncovered cards that add up to 13 (Jack 11, Queen 12). A King is removed on its own.",
                "Stock", "Turn cards from the stock to the waste; the top waste card may be paired. The waste may be turned over twice."), GReserve, GStock, GWaste);
            Add(GameCode.TRIP, "TriPeaks", GameRules.TriPeaks, 1, 0, 0, 0, 1, 0, 28, false, "Move all the peak cards to the waste.", Texts(
                "Waste", "Move an uncovered card onto the waste when it is one rank above or below the waste card, King and Ace following each other.",
                "Stock", "Click the stock to turn a new waste card."), GReserve, GStock, GWaste, GUpDownAny);
            Add(GameCode.GOLF, "Golf", GameRules.Golf, 1, 7, 1, 0, 0, 0, 0, false, "Move all the tableau cards to the foundation.", Texts(
                "Foundation", "Move the top card of a tableau pile to the foundation when it is one rank above or below the foundation card, King and Ace following each other.",
                "Stock", "Click the stock to turn a card onto the foundation."), GFoundation, GTableau, GStock, GUpDownAny);
            Add(GameCode.BLHO, "Black Hole", GameRules.BlackHole, 1, 0, 1, 0, 0, 17, 0, false, "Move all the cards into the black hole.", Texts(
                "Black Hole", "The Ace of Spades starts the black hole. Move a top fan card onto it when it is one rank above or below, King and Ace following each other."), GFoundation, GFan, GUpDownAny);
            Add(GameCode.GAPS, "Gaps", GameRules.Gaps, 1, 52, 1, 0, 0, 0, 0, false, "Order each row from Two to King in one suit.", Texts(
                "Gaps", "The Aces are removed. A gap takes the card of the same suit one rank above the card on its left. A gap at the start of a row takes any Two. Nothing goes after a King.",
                "Redeals", "Click the stock space to gather the cards that are out of order, shuffle and redeal them. Two redeals are allowed."), GTableau);
            Add(GameCode.CLOC, "Clock", GameRules.Clock, 1, 13, 12, 0, 1, 0, 0, false, "Turn all the cards face up before the fourth King.", Texts(
                "Clock", "Click the pile to turn its top card. Each card goes face up to the hour of its rank, Kings to the centre, and the next card is turned from that hour."), GTableau, GFoundation);
            Add(GameCode.SCOR, "Scorpion", GameRules.Scorpion, 1, 7, 4, 0, 0, 0, 0, false, "Build four full suits, King to Ace.", Texts(
                "Tableau", "Build the tableau down in suit. Any face-up card may be moved with the cards on it. Only a King fills a space.",
                "Foundations", "A full suit from King down to Ace goes to a foundation by itself.",
                "Stock", "Click the stock to deal the last three cards to the first three piles."), GTableau, GFoundation, GStock, GDownInSuit);
            Add(GameCode.YUKO, "Yukon", GameRules.Yukon, 1, 7, 4, 0, 0, 0, 0, true, allToFoundations, Texts(
                "Foundations", "Build the foundations up in suit from Ace to King.",
                "Tableau", "Build the tableau down in alternating colours. Any face-up card may be moved with the cards on it. Only a King fills a space."), GFoundation, GTableau, GUpInSuit, GDownAltColour);
        }

        /// <summary>
        /// Rebuilds the list of offered games: every game of the table, Algerian Patience only once
        /// it is unlocked. The game-number fields follow; the current game is kept when offered.
        /// </summary>
        public void BK() {
            GameCode current = BL();
            bool algerianUnlocked = false;
            if (eq != null && eq.C() != null) {
                algerianUnlocked = (bool)eq.C().AlgerianPatienceUnlocked;
            }
            List<GameDef> games = new List<GameDef>();
            foreach (GameDef def in table) {
                if (def.Setup.Code == GameCode.ALGP && !algerianUnlocked) {
                    continue;
                }
                games.Add(def);
            }
            offered = games.ToArray();
            GameCount = offered.Length;
            GameSetups = new GameSetup[GameCount];
            for (int i = 0; i < GameCount; i++) {
                GameSetups[i] = offered[i].Setup;
            }
            CQ = CR = CS = CU = CV = CW = CZ = Cq = Cr = Ct = Cu = Cw = NoGame;
            DA = DB = DC = DD = DJ = DN = DQ = DW = DY = DZ = NoGame;
            Da = Db = Dc = Dd = Dg = Dh = Di = Dj = Dk = Dn = Dp = Dq = Dr = Ds = Dt = Du = Dv = Dw = Dx = Dy = NoGame;
            cB = cC = cD = cG = cH = cI = cJ = cM = cN = cO = cQ = cR = cS = cT = cU = cW = cZ = NoGame;
            cb = cc = cd = cf = cg = ch = ci = cj = cl = cm = cn = cp = cq = cr = ct = cu = cv = cw = cy = cz = NoGame;
            SkipCardCheckGameA = SkipCardCheckGameB = SkipCardCheckGameC = SkipCardCheckGameD = SkipCardCheckGameE = SkipCardCheckGameF = NoGame;
            GameNumHalfDeck = GameNumFullDeck = NoGame;
            // The games of the table that the code names by number.
            CR = FieldGame(GameCode.KLON);
            CU = FieldGame(GameCode.BADO);
            cB = FieldGame(GameCode.CAIS);
            Cu = FieldGame(GameCode.FOTH);
            cM = FieldGame(GameCode.FOTE);
            cf = FieldGame(GameCode.LBLU);
            Cw = FieldGame(GameCode.MART);
            SkipCardCheckGameA = FieldGame(GameCode.SP2S);
            Dk = FieldGame(GameCode.SPID);
            Dr = FieldGame(GameCode.FREE);
            Dv = FieldGame(GameCode.TRIP);
            cQ = FieldGame(GameCode.GOLF);
            CW = FieldGame(GameCode.BLHO);
            cO = FieldGame(GameCode.GAPS);
            cc = FieldGame(GameCode.CLOC);
            if (current != GameCode.Unknown) {
                CurrentGame = B(current, false);
            }
        }

        /// <summary>Game number of a game for a game-number field; NoGame when not offered.</summary>
        private int FieldGame(GameCode code) {
            int index = B(code, false);
            return index >= 0 ? index : NoGame;
        }

        // ---- Names and codes ----

        /// <summary>Index of the game with this code, -1 (logged when log) when not offered.</summary>
        public int B(GameCode code, bool log = true) {
            for (int i = 0; i < GameCount; i++) {
                if (GameSetups[i].Code == code) {
                    return i;
                }
            }
            if (log) {
                Log.e("Game not found: " + code.ToString());
            }
            return -1;
        }

        /// <summary>Index of the game whose code or file name is given, -1 when none.</summary>
        public int FindGame(string codeOrFile, bool log) {
            if (!StringUtil.A(codeOrFile)) {
                for (int i = 0; i < GameCount; i++) {
                    if (GameSetups[i].Code.ToString() == codeOrFile || GameSetups[i].FileName == codeOrFile) {
                        return i;
                    }
                }
            }
            if (log) {
                Log.e("Game not found: " + codeOrFile);
            }
            return -1;
        }

        public int A(string codeOrFile, bool log) => FindGame(codeOrFile, log);
        public int b(string codeOrFile) => FindGame(codeOrFile, true);
        public int IndexOfGame(string codeOrFile) => FindGame(codeOrFile, false);
        public int FindIndex(string codeOrFile) => FindGame(codeOrFile, false);
        public int FindMatch(string codeOrFile) => FindGame(codeOrFile, false);

        /// <summary>Index of a game with a saved-game name (its file name or code), -1 when none.</summary>
        public int FindSavedIndex(string name, bool log) {
            return FindGame(name, log);
        }

        /// <summary>The name of the game with this code or file name.</summary>
        public string GetDescription(string codeOrFile) {
            int index = FindGame(codeOrFile, false);
            if (index < 0) {
                return codeOrFile;
            }
            return GetGameName(index);
        }

        /// <summary>Makes the game at index the current one (no deal).</summary>
        public void SelectGame(int index) {
            if (index < 0 || index >= GameCount) {
                Log.e("Invalid game num " + index.ToString() + " (" + GameCount.ToString() + ")");
                return;
            }
            if (index != CurrentGame) {
                CurrentGame = index;
                ClearGameState(CurrentGameState);
                ClearGameState(BackupGameState);
                ClearGameState(ScratchGameState);
                ClearUndo();
            }
        }

        public void o(int index) => SelectGame(index);

        /// <summary>The name of a game in the player's language.</summary>
        public string GetGameName(int index) {
            return A(index, true, true);
        }

        public string k(int index) => GetGameName(index);

        /// <summary>
        /// The name of a game; localized gives the player's language (unless English names are
        /// chosen), else the English name. Null (logged when log) for a bad index.
        /// </summary>
        public string A(int index, bool log, bool localized) {
            if (index < 0 || index >= GameCount) {
                if (log) {
                    Log.e("Invalid game num " + index.ToString());
                }
                return null;
            }
            string english = offered[index].Name;
            if (!localized) {
                return english;
            }
            if (eq != null && eq.b(true) != null && eq.b(true).Misc.ShowGameNamesInEnglish) {
                return english;
            }
            LocalizedText text = Localizer.B("GameName_" + GameSetups[index].Code.ToString(), english, false);
            return text != null ? text.GetText() : english;
        }

        /// <summary>Name of the current game.</summary>
        public string BM() {
            return GetGameName(CurrentGame);
        }

        public string GetName() => BM();

        /// <summary>Code of the game at index, null for a bad index.</summary>
        public GameCode? GetGameCode(int index) {
            if (index < 0 || index >= GameCount) {
                return null;
            }
            return GameSetups[index].Code;
        }

        public GameCode? l(int index) => GetGameCode(index);

        /// <summary>Code of the game at index, Unknown for a bad index.</summary>
        public GameCode i(int index) {
            GameCode? code = GetGameCode(index);
            return code.HasValue ? code.Value : GameCode.Unknown;
        }

        /// <summary>Code of the current game.</summary>
        public GameCode BL() {
            return i(CurrentGame);
        }

        /// <summary>Code of the current game as text.</summary>
        public string Bl() {
            return BL().ToString();
        }

        /// <summary>File name of a game: scores, recordings and saved games use it.</summary>
        public string GetGameFileName(int index) {
            if (index < 0 || index >= GameCount) {
                Log.e("Invalid game num " + index.ToString());
                return null;
            }
            return GameSetups[index].FileName;
        }

        public string O(int index) => GetGameFileName(index);
        public string GetSaName_Unsafe(int index) => GetGameFileName(index);
        public string GetName_Unsafe(int index) => GetGameFileName(index);
        public string GetGameName_Unsafe() => GetGameFileName(CurrentGame);

        /// <summary>The code a recording of the game is kept under.</summary>
        public string L(int index) {
            return GetGameCode(index)?.ToString();
        }

        /// <summary>The game whose tutorial a game shares (the game itself when it has its own).</summary>
        public int m(int index) {
            GameCode code = i(index);
            GameCode shared = code;
            if (code == GameCode.SPIR) {
                shared = GameCode.ACCO;
            } else if (code == GameCode.AGSO) {
                shared = GameCode.AGBE;
            } else if (code == GameCode.BRKW || code == GameCode.INCH || code == GameCode.UNLI) {
                shared = GameCode.ALTE;
            } else if (code == GameCode.CAIS) {
                shared = GameCode.BADO;
            } else if (code == GameCode.FOTE) {
                shared = GameCode.FOTH;
            }
            int found = B(shared, false);
            return found >= 0 ? found : index;
        }

        private GameDef GetDef(int game) {
            if (game < 0 || game >= GameCount) {
                return null;
            }
            return offered[game];
        }

        private GameRules? GetKind(int game) {
            if (game == -1) {
                game = CurrentGame;
            }
            GameDef def = GetDef(game);
            if (def == null) {
                return null;
            }
            return def.Setup.Kind;
        }

        /// <summary>
        /// Rules text of a game (-1: the current game): the object, or the heading or text of rule
        /// section i (null past the last). Each text can be given in the language file under
        /// Rules_CODE_Object, Rules_CODE_HeadN and Rules_CODE_TextN.
        /// </summary>
        public string A(bce kind, int game, int section, bool localized = true) {
            if (game < 0) {
                game = CurrentGame;
            }
            GameDef def = GetDef(game);
            if (def == null) {
                Log.e("Invalid game num " + game.ToString());
                return null;
            }
            string key = "Rules_" + def.Setup.Code.ToString() + "_";
            string text;
            if (kind == bce.ajb) {
                key += "Object";
                text = def.ObjectText;
            } else {
                if (section < 0 || section * 2 + 1 >= def.RuleTexts.Length) {
                    return null;
                }
                if (kind == bce.ajC) {
                    key += "Head" + section.ToString();
                    text = def.RuleTexts[section * 2];
                } else {
                    key += "Text" + section.ToString();
                    text = def.RuleTexts[section * 2 + 1];
                }
            }
            if (!localized) {
                return text;
            }
            LocalizedText found = Localizer.B(key, text, false);
            return found != null ? found.GetText() : text;
        }
    }
}
