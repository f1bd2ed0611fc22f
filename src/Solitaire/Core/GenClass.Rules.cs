using System;
using System.Collections.Generic;
using CardsCore;
using Common;
using Microsoft.Xna.Framework;
using Tutorials;

namespace Solitaire.Core {
    public partial class GenClass {
        // Building rules (SelectionRule values): how a card may go onto the top card of a pile.
        private const short RuleNone = 0;
        private const short RuleDownAltColour = 1;
        private const short RuleDownInSuit = 2;
        private const short RuleDownSameColour = 3;
        private const short RuleUpDownInSuit = 4;
        private const short RuleDownDiffSuit = 5;
        private const short RuleDownAny = 6;
        private const short RuleUpInSuit = 7;
        private const short RuleUpDownAny = 8;
        private const short RuleUpAny = 9;
        /// <summary>One rank up or down, any suit, King and Ace following each other.</summary>
        private const short RuleUpDownWrap = 10;
        /// <summary>Foundations 0-3 up in suit from Ace, 4-7 down in suit from King.</summary>
        private const short RuleSplitFoundations = 13;
        /// <summary>Only a whole suit, King down to Ace (it goes there by itself).</summary>
        private const short RuleWholeSuit = 14;
        /// <summary>Spaces: nothing may enter.</summary>
        private const short RuleNoSpace = 19;
        /// <summary>Any card.</summary>
        private const short RuleAny = 20;
        /// <summary>The game's own rule (pairs, Gaps, Accordion, Clock).</summary>
        private const short RuleCustom = 21;
        /// <summary>Spaces: by the space rank, one card only.</summary>
        private const short RuleSingleSpace = 22;

        // What a click on the deck does (SelectionRule.DeckRule).
        private const short DeckToWaste = 1;
        private const short DeckToTableau = 2;
        private const short DeckToReserves = 3;
        private const short DeckToFoundation = 4;
        private const short DeckRedealFans = 5;
        private const short DeckRedealGaps = 6;

        /// <summary>Speed of the player's moves.</summary>
        private const float MoveSpeed = 0.5f;
        private const int FileVersion = 1;

        private List<GenUndoDetails> undoList = new List<GenUndoDetails>();
        private int currentUndo = -1;
        private bool lastWasUndo;
        private bool replayMode;
        private bool autoPlaying;
        private bool autoPlayAll;
        private uint redealCount;
        /// <summary>Code of the game of the last file read.</summary>
        private GameCode lastLoadedCode;

        // ---- Piles ----

        /// <summary>The pile with this id in the state, or null.</summary>
        public CardGroup GetPile(GameState state, int id) {
            if (id >= 600 && id < 600 + state.aKD.A()) {
                return state.aKD.a(id - 600);
            }
            if (id == 500) {
                return state.aKc;
            }
            if (id == 400) {
                return state.aKC;
            }
            if (id >= 300 && id < 300 + state.aKe.A()) {
                return state.aKe.a(id - 300);
            }
            if (id >= 200 && id < 200 + state.aKE.A()) {
                return state.aKE.a(id - 200);
            }
            if (id >= 100 && id < 100 + state.aKF.A()) {
                return state.aKF.a(id - 100);
            }
            if (id >= FoundationBase && id < FoundationBase + state.aKd.A()) {
                return state.aKd.a(id - FoundationBase);
            }
            return null;
        }

        /// <summary>Kind of a pile id (aJW for none).</summary>
        public static PileType GetPileType(int id) {
            if (id >= 600) {
                return PileType.aJz;
            }
            if (id >= 500) {
                return PileType.aJZ;
            }
            if (id >= 400) {
                return PileType.aJy;
            }
            if (id >= 300) {
                return PileType.aJY;
            }
            if (id >= 200) {
                return PileType.aJx;
            }
            if (id >= 100) {
                return PileType.aJX;
            }
            if (id >= FoundationBase) {
                return PileType.aJw;
            }
            return PileType.aJW;
        }

        /// <summary>Every pile of a state, deck and waste first.</summary>
        private IEnumerable<CardGroup> AllPiles(GameState state) {
            yield return state.aKC;
            yield return state.aKc;
            foreach (CardGroup g in state.aKF) {
                yield return g;
            }
            foreach (CardGroup g in state.aKd) {
                yield return g;
            }
            foreach (CardGroup g in state.aKe) {
                yield return g;
            }
            foreach (CardGroup g in state.aKE) {
                yield return g;
            }
            foreach (CardGroup g in state.aKD) {
                yield return g;
            }
        }

        // ---- Family tests ----

        public bool aR() {
            return GetKind(-1) == GameRules.Pyramid;
        }

        public bool IsPyramidTypeGame() => aR();

        /// <summary>Pyramid-type games and the other games of pairs adding to 13.</summary>
        public bool ar() {
            return aR() || (CurrentGame >= 0 && (CurrentGame == DW || CurrentGame == cp));
        }

        /// <summary>Quilt games: fans and a waste, split foundations, the waste built up or down in suit.</summary>
        public bool ab() {
            return GetKind(-1) == GameRules.CrazyQuilt;
        }

        /// <summary>Klondike games; without variants only Klondike itself.</summary>
        public bool a(bool withVariants) {
            if (GetKind(-1) != GameRules.Klondike) {
                return false;
            }
            return withVariants || BL() == GameCode.KLON;
        }

        /// <summary>
        /// Scorpion games (down in suit, any face-up card moves with the cards on it, Kings to
        /// spaces); with yukon also the Yukon games (alternate colours). The table has no further
        /// Scorpion variants for the other two flags to select.
        /// </summary>
        public bool A(bool yukon, bool withVariants, bool withWaste) {
            GameRules? kind = GetKind(-1);
            if (kind == GameRules.Scorpion) {
                return true;
            }
            return yukon && kind == GameRules.Yukon;
        }

        public bool IsScorpionTypeGame(bool yukon, bool withVariants, bool withWaste) => A(yukon, withVariants, withWaste);

        /// <summary>Klondike played in suit (down in suit, a waste, Kings to spaces). -1: the current game.</summary>
        public bool b(int game = -1) {
            return GetKind(game) == GameRules.SuitKlondike;
        }

        /// <summary>Games with reserves, split foundations and a stock dealt to the tableau. -1: the current game.</summary>
        public bool E(int game = -1) {
            return GetKind(game) == GameRules.Algerian;
        }

        // ---- Rank and suit tests ----

        /// <summary>Both suits have the same colour.</summary>
        public bool A(Cards.Suit first, Cards.Suit second) {
            return ColourOf(first) == ColourOf(second);
        }

        private static int ColourOf(Cards.Suit suit) {
            return (suit == Cards.Suit.Hearts || suit == Cards.Suit.Diamonds) ? 0 : 1;
        }

        private static int RankValue(Cards.Rank rank) {
            return rank == Cards.Rank.AceHigh ? 1 : (int)rank;
        }

        /// <summary>second is one rank below first (King after Ace when ranks wrap).</summary>
        public bool A(Cards.Rank first, Cards.Rank second) {
            int a = RankValue(first);
            int b = RankValue(second);
            if (b == a - 1) {
                return true;
            }
            return CurrentGameState != null && CurrentGameState.aKb.RankWrapped && a == 1 && b == 13;
        }

        /// <summary>second is one rank above first (Ace after King when ranks wrap).</summary>
        public bool a(Cards.Rank first, Cards.Rank second) {
            int a = RankValue(first);
            int b = RankValue(second);
            if (b == a + 1) {
                return true;
            }
            return CurrentGameState != null && CurrentGameState.aKb.RankWrapped && a == 13 && b == 1;
        }

        /// <summary>second is one rank above or below first.</summary>
        public bool B(Cards.Rank first, Cards.Rank second) {
            return A(first, second) || a(first, second);
        }

        /// <summary>One rank apart either way, King and Ace following each other.</summary>
        private static bool IsNextWrapped(Cards.Rank first, Cards.Rank second) {
            int a = RankValue(first);
            int b = RankValue(second);
            int d = Math.Abs(a - b);
            return d == 1 || d == 12;
        }

        /// <summary>True when above may lie on below under the building rule.</summary>
        public bool A(short rule, Card below, Card above, bool log) {
            if (below == null || above == null) {
                if (log) {
                    Log.B((Log.LogCategory)null);
                }
                return false;
            }
            switch (rule) {
            case RuleNone:
            case RuleNoSpace:
            case RuleWholeSuit:
                return false;
            case RuleDownAltColour:
                return !A(below.iv, above.iv) && A(below.iW, above.iW);
            case RuleDownInSuit:
                return below.iv == above.iv && A(below.iW, above.iW);
            case RuleDownSameColour:
                return A(below.iv, above.iv) && A(below.iW, above.iW);
            case RuleUpDownInSuit:
                return below.iv == above.iv && B(below.iW, above.iW);
            case RuleDownDiffSuit:
                return below.iv != above.iv && A(below.iW, above.iW);
            case RuleDownAny:
                return A(below.iW, above.iW);
            case RuleUpInSuit:
                return below.iv == above.iv && a(below.iW, above.iW);
            case RuleUpDownAny:
                return B(below.iW, above.iW);
            case RuleUpAny:
                return a(below.iW, above.iW);
            case RuleUpDownWrap:
                return IsNextWrapped(below.iW, above.iW);
            case RuleAny:
                return true;
            default:
                if (log) {
                    Log.e("Rule " + rule.ToString() + " not supported here.");
                }
                return false;
            }
        }

        // ---- Gaps ----

        /// <summary>Gaps: the column starts a row of 13.</summary>
        public bool A(int column) {
            return column % 13 == 0;
        }

        /// <summary>
        /// Gaps: the card from column fromCol may go into the gap at toCol: a Two at the start of a
        /// row, else the card of the same suit one rank above the card left of the gap.
        /// </summary>
        public bool A(int fromCol, Card card, int toCol, bool log) {
            GameState state = CurrentGameState;
            if (card == null || toCol < 0 || toCol >= state.aKE.A() || fromCol == toCol) {
                return false;
            }
            if (state.aKE.a(toCol).f() != 0) {
                return false;
            }
            if (A(toCol)) {
                return card.iW == Cards.Rank.Two;
            }
            Card left = state.aKE.a(toCol - 1).C(false);
            if (left == null || left.iW == Cards.Rank.King) {
                return false;
            }
            return left.iv == card.iv && (int)card.iW == (int)left.iW + 1;
        }

        // ---- Setting a game up ----

        /// <summary>Makes the piles of the current game in a state and sets its rules.</summary>
        private void SetupGame(GameState state) {
            GameDef def = GetDef(CurrentGame);
            if (def == null) {
                Log.e("Invalid game num " + CurrentGame.ToString());
                return;
            }
            Cards cards = GetCards();
            GameSetup setup = def.Setup;
            GameRules kind = setup.Kind;
            ClearGameState(state);
            state.aKD.RemoveAll();
            state.aKd.RemoveAll();
            state.aKE.RemoveAll();
            state.aKe.RemoveAll();
            state.aKF.RemoveAll();
            state.aKC.d(true);
            state.aKC.B(cards);
            state.aKC.Info.UserData1 = 400;
            state.aKC.C((short)(def.Decks * 52));
            state.aKc.d(true);
            state.aKc.B(cards);
            state.aKc.Info.UserData1 = 500;
            state.aKG.b();
            state.aKG.ajy.Info.UserData1 = 801;
            state.aKG.ajy.Info.Align = CardGroup.AlignType.VertFromTop;
            for (int i = 0; i < setup.FoundationCount; i++) {
                AddPile(state.aKd, cards, "Foundation", FoundationBase + i, CardGroup.AlignType.Stacked, 156);
            }
            for (int i = 0; i < setup.CellCount; i++) {
                AddPile(state.aKF, cards, "Cell", 100 + i, CardGroup.AlignType.Stacked, 1);
            }
            CardGroup.AlignType tableauAlign = CardGroup.AlignType.VertFromTop;
            short tableauMax = 156;
            if (kind == GameRules.Gaps) {
                tableauAlign = CardGroup.AlignType.Stacked;
                tableauMax = 1;
            } else if (kind == GameRules.Accordion || kind == GameRules.Clock) {
                tableauAlign = CardGroup.AlignType.Stacked;
            }
            for (int i = 0; i < setup.TableauCount; i++) {
                AddPile(state.aKE, cards, "Tableau", 200 + i, tableauAlign, tableauMax);
            }
            for (int i = 0; i < def.Fans; i++) {
                AddPile(state.aKe, cards, "Fan", 300 + i, kind == GameRules.CrazyQuilt ? CardGroup.AlignType.Stacked : CardGroup.AlignType.HorzFromLeft, kind == GameRules.CrazyQuilt ? (short)1 : (short)156);
            }
            for (int i = 0; i < def.Reserves; i++) {
                short max = 156;
                CardGroup.AlignType align = CardGroup.AlignType.Stacked;
                if (kind == GameRules.Algerian || kind == GameRules.TriPeaks) {
                    max = 1;
                } else if (kind == GameRules.SirTommy) {
                    align = CardGroup.AlignType.VertFromTop;
                }
                AddPile(state.aKD, cards, "Reserve", 600 + i, align, max);
            }
            state.aKb = MakeVars(def);
            state.aKa = true;
            LayoutPiles(state, def);
        }

        private void AddPile(CardGroupList list, Cards cards, string name, int id, CardGroup.AlignType align, short max) {
            CardGroup group = new CardGroup(cards, name + " " + (id % 100).ToString());
            group.Info.UserData1 = id;
            group.Info.Align = align;
            group.Info.MaxCards = max;
            list.Add(group);
            group.B(cards);
        }

        /// <summary>The variables a game starts with: its rules, what shows and what may be picked up.</summary>
        private GenVars MakeVars(GameDef def) {
            GenVars vars = default(GenVars);
            GameRules kind = def.Setup.Kind;
            vars.TotalCards = (short)(def.Decks * 52);
            vars.FoundationRank = Cards.Rank.AceLow;
            vars.TableauSpaceRank = 0;
            vars.FanSpaceRank = Cards.Rank.Zero;
            vars.ShowDeck = true;
            vars.ShowWaste = def.Setup.WasteCount > 0;
            vars.ShowReserve = (sbyte)(def.Reserves > 0 ? 1 : 0);
            vars.FoundationShowSpaces = 1;
            vars.DrawCount = 1;
            vars.RunRule = RunRuleBuilt;
            vars.CVar1 = 0;
            SelectionRule rule = new SelectionRule();
            rule.FoundationRule = RuleUpInSuit;
            rule.CellRule = RuleAny;
            rule.TableauSpaceRule = RuleAny;
            rule.FanSpaceRule = RuleNoSpace;
            rule.WasteSpaceRule = RuleNoSpace;
            switch (kind) {
            case GameRules.Klondike:
                rule.TableauRule = RuleDownAltColour;
                rule.TableauSpaceRule = 0;
                vars.TableauSpaceRank = 13;
                rule.DeckRule = DeckToWaste;
                vars.CVar1 = -1;
                break;
            case GameRules.SuitKlondike:
                rule.TableauRule = RuleDownInSuit;
                rule.TableauSpaceRule = 0;
                vars.TableauSpaceRank = 13;
                rule.DeckRule = DeckToWaste;
                vars.RunRule = RunRuleAnyFaceUp;
                break;
            case GameRules.SirTommy:
                rule.FoundationRule = RuleUpAny;
                rule.ReserveRule = RuleAny;
                rule.DeckRule = DeckToWaste;
                vars.RunRule = RunRuleTopCard;
                break;
            case GameRules.Algerian:
                rule.FoundationRule = RuleSplitFoundations;
                rule.TableauRule = RuleUpDownInSuit;
                rule.ReserveRule = RuleAny;
                rule.DeckRule = DeckToTableau;
                vars.RunRule = RunRuleTopCard;
                vars.FoundationShowSpaces = 2;
                vars.ShowReserve = 1;
                break;
            case GameRules.Accordion:
                rule.FoundationRule = RuleNone;
                rule.TableauRule = RuleCustom;
                rule.TableauSpaceRule = RuleNoSpace;
                vars.RunRule = RunRuleWholePile;
                vars.ShowDeck = false;
                break;
            case GameRules.Agnes:
                rule.FoundationRule = RuleUpInSuit;
                rule.TableauRule = def.Setup.Code == GameCode.AGSO ? RuleDownSameColour : RuleDownAltColour;
                rule.TableauSpaceRule = 0;
                vars.TableauSpaceRank = -1;
                vars.RankWrapped = true;
                rule.DeckRule = def.Reserves > 0 ? DeckToReserves : DeckToTableau;
                break;
            case GameRules.Alternations:
                rule.TableauRule = RuleDownAny;
                rule.DeckRule = DeckToWaste;
                break;
            case GameRules.Bakers:
                if (def.Setup.Code == GameCode.BADO) {
                    rule.TableauRule = RuleDownAny;
                    rule.TableauSpaceRule = RuleNoSpace;
                    vars.RunRule = RunRuleTopCard;
                } else {
                    rule.TableauRule = RuleDownAltColour;
                }
                vars.ShowDeck = false;
                break;
            case GameRules.FortyThieves:
                rule.TableauRule = RuleDownInSuit;
                rule.DeckRule = DeckToWaste;
                vars.RunRule = RunRuleTopCard;
                vars.CVar1 = (sbyte)(def.Setup.Code == GameCode.FOTE ? 1 : 0);
                break;
            case GameRules.Pyramid:
                rule.FoundationRule = RuleNone;
                rule.ReserveRule = RuleCustom;
                rule.TableauRule = RuleCustom;
                rule.WasteRule = RuleCustom;
                rule.TableauSpaceRule = RuleNoSpace;
                rule.DeckRule = DeckToWaste;
                vars.RunRule = RunRuleTopCard;
                vars.CVar1 = 2;
                vars.ShowDeck = def.Setup.WasteCount > 0;
                break;
            case GameRules.Fans:
                rule.FanRule = RuleDownInSuit;
                rule.DeckRule = DeckRedealFans;
                vars.RunRule = RunRuleTopCard;
                vars.CVar1 = 2;
                break;
            case GameRules.Martha:
                rule.TableauRule = RuleDownAltColour;
                rule.TableauSpaceRule = RuleSingleSpace;
                vars.ShowDeck = false;
                break;
            case GameRules.Spider:
                rule.FoundationRule = RuleWholeSuit;
                rule.TableauRule = RuleDownAny;
                rule.DeckRule = DeckToTableau;
                vars.RunRule = RunRuleSuitRun;
                break;
            case GameRules.CrazyQuilt:
                rule.FoundationRule = RuleSplitFoundations;
                rule.WasteRule = RuleUpDownInSuit;
                rule.FanRule = RuleNone;
                rule.DeckRule = DeckToWaste;
                vars.RunRule = RunRuleTopCard;
                vars.FoundationShowSpaces = 2;
                vars.CVar1 = 1;
                break;
            case GameRules.FreeCell:
                rule.TableauRule = RuleDownAltColour;
                vars.RunRule = RunRuleFreeCell;
                vars.ShowDeck = false;
                break;
            case GameRules.TriPeaks:
                rule.FoundationRule = RuleNone;
                rule.WasteRule = RuleUpDownWrap;
                rule.DeckRule = DeckToWaste;
                vars.RunRule = RunRuleTopCard;
                vars.RankWrapped = true;
                break;
            case GameRules.Golf:
                rule.FoundationRule = RuleUpDownWrap;
                rule.TableauRule = RuleNone;
                rule.TableauSpaceRule = RuleNoSpace;
                rule.DeckRule = DeckToFoundation;
                vars.RunRule = RunRuleTopCard;
                vars.RankWrapped = true;
                break;
            case GameRules.BlackHole:
                rule.FoundationRule = RuleUpDownWrap;
                rule.FanRule = RuleNone;
                vars.RunRule = RunRuleTopCard;
                vars.RankWrapped = true;
                vars.ShowDeck = false;
                break;
            case GameRules.Gaps:
                rule.FoundationRule = RuleNone;
                rule.TableauRule = RuleCustom;
                rule.TableauSpaceRule = RuleCustom;
                rule.DeckRule = DeckRedealGaps;
                vars.RunRule = RunRuleTopCard;
                vars.CVar1 = 2;
                break;
            case GameRules.Clock:
                rule.FoundationRule = RuleCustom;
                rule.TableauRule = RuleNone;
                rule.TableauSpaceRule = RuleNoSpace;
                vars.RunRule = RunRuleTopCard;
                vars.ShowDeck = false;
                vars.ShowWaste = true;
                vars.CVar1 = 12;
                break;
            case GameRules.Scorpion:
                rule.FoundationRule = RuleWholeSuit;
                rule.TableauRule = RuleDownInSuit;
                rule.TableauSpaceRule = 0;
                vars.TableauSpaceRank = 13;
                rule.DeckRule = DeckToTableau;
                vars.RunRule = RunRuleAnyFaceUp;
                break;
            case GameRules.Yukon:
                rule.TableauRule = RuleDownAltColour;
                rule.TableauSpaceRule = 0;
                vars.TableauSpaceRank = 13;
                vars.RunRule = RunRuleAnyFaceUp;
                vars.ShowDeck = false;
                break;
            }
            vars.SelDropRule = rule;
            return vars;
        }

        /// <summary>Places the piles on the table and fits the card camera to them.</summary>
        private void LayoutPiles(GameState state, GameDef def) {
            Cards cards = GetCards();
            float w = cards.CardWidth;
            float h = cards.CardHeight;
            float px = w * 1.2f;
            float py = h * 1.25f;
            GameRules kind = def.Setup.Kind;
            // Top row: deck, waste, cells, then foundations.
            float x = 0f;
            float top = 0f;
            state.aKC.Info.Pos = new Vector3(x, top, 0f);
            if (state.aKb.ShowDeck || kind == GameRules.Fans || kind == GameRules.Gaps) {
                x += px;
            }
            state.aKc.Info.Pos = new Vector3(x, top, 0f);
            if (state.aKb.ShowWaste) {
                state.aKc.Info.Align = (state.aKb.DrawCount > 1) ? CardGroup.AlignType.HorzFromLeft : CardGroup.AlignType.Stacked;
                x += px * (state.aKb.DrawCount > 1 ? 1.5f : 1f);
            }
            for (int i = 0; i < state.aKF.A(); i++) {
                state.aKF.a(i).Info.Pos = new Vector3(x, top, 0f);
                x += px;
            }
            if (kind == GameRules.Clock) {
                // Hours round a clock face; the foundations (face-up cards) sit just inside them.
                float radius = py * 2.2f;
                for (int i = 0; i < 12; i++) {
                    double angle = Math.PI / 2 - (i + 1) * Math.PI / 6;
                    Vector3 pos = new Vector3((float)Math.Cos(angle) * radius, (float)Math.Sin(angle) * radius - radius, 0f);
                    state.aKE.a(i).Info.Pos = pos;
                    state.aKd.a(i).Info.Pos = pos * 0.62f + new Vector3(0f, -radius * 0.38f, 0.1f);
                }
                state.aKE.a(12).Info.Pos = new Vector3(0f, -radius, 0f);
                state.aKc.Info.Pos = new Vector3(px * 4f, -radius, 0f);
                state.aKC.Info.Pos = new Vector3(-px * 4f, -radius, 0f);
                FitView(state);
                return;
            }
            float foundX = x;
            if (state.aKd.A() > 0) {
                int columns = Math.Max(state.aKE.A() > 13 ? 13 : state.aKE.A(), 7);
                float rightmost = (columns - state.aKd.A()) * px;
                if (rightmost > foundX && kind != GameRules.Golf && kind != GameRules.BlackHole) {
                    foundX = rightmost;
                }
            }
            if (kind == GameRules.BlackHole) {
                foundX = px * 3f;
            }
            for (int i = 0; i < state.aKd.A(); i++) {
                Vector3 pos = new Vector3(foundX + i * px, top, 0f);
                if (kind == GameRules.Gaps || kind == GameRules.Accordion || kind == GameRules.Pyramid) {
                    // The discard pile sits at the far right of the top row.
                    pos = new Vector3(px * 12f, top, 0f);
                }
                state.aKd.a(i).Info.Pos = pos;
            }
            float row = top - py;
            // Reserves above the tableau: pyramids and peaks, or a row.
            if (state.aKD.A() > 0) {
                if (kind == GameRules.Pyramid) {
                    int index = 0;
                    for (int r = 0; r < 7; r++) {
                        for (int c = 0; c <= r; c++) {
                            state.aKD.a(index).Info.Pos = new Vector3(px * 3f + (c - r * 0.5f) * px, row - r * h * 0.5f, r * 0.05f);
                            index++;
                        }
                    }
                    row -= h * 0.5f * 6f + py;
                } else if (kind == GameRules.TriPeaks) {
                    int[] rowStart = { 0, 3, 9, 18 };
                    for (int i = 0; i < 28; i++) {
                        int r = (i < 3) ? 0 : (i < 9) ? 1 : (i < 18) ? 2 : 3;
                        int c = i - rowStart[r];
                        float cx;
                        if (r == 0) {
                            cx = 1.5f + c * 3f;
                        } else if (r == 1) {
                            cx = 1f + (c / 2) * 3f + (c % 2);
                        } else if (r == 2) {
                            cx = 0.5f + c;
                        } else {
                            cx = c;
                        }
                        state.aKD.a(i).Info.Pos = new Vector3(cx * px * 0.75f, row - r * h * 0.5f, r * 0.05f);
                    }
                    row -= h * 0.5f * 3f + py;
                    state.aKc.Info.Pos = new Vector3(px * 4f, row, 0f);
                    state.aKC.Info.Pos = new Vector3(px * 2.5f, row, 0f);
                } else {
                    float reserveRow = row;
                    if (state.aKE.A() > 0 && kind != GameRules.Agnes) {
                        reserveRow = row;
                        row -= py;
                    }
                    if (kind == GameRules.Agnes) {
                        // Reserves below the tableau.
                        reserveRow = row - py * 3.2f;
                    }
                    for (int i = 0; i < state.aKD.A(); i++) {
                        state.aKD.a(i).Info.Pos = new Vector3(i * px, reserveRow, 0f);
                    }
                    if (kind == GameRules.SirTommy) {
                        row -= py;
                    }
                }
            }
            // Tableau: rows of at most 13.
            if (state.aKE.A() > 0) {
                int perRow = state.aKE.A() > 13 ? 13 : state.aKE.A();
                float rowStep = (kind == GameRules.Gaps || kind == GameRules.Accordion) ? py : h * 0.5f;
                if (kind == GameRules.Pyramid) {
                    perRow = state.aKE.A();
                }
                for (int i = 0; i < state.aKE.A(); i++) {
                    int r = i / perRow;
                    int c = i % perRow;
                    float offset = (kind == GameRules.Pyramid) ? px * (3f - (perRow - 1) * 0.5f) : 0f;
                    state.aKE.a(i).Info.Pos = new Vector3(offset + c * px, row - r * rowStep, 0f);
                }
            }
            // Fans: a grid (the quilt) or rows of fans.
            if (state.aKe.A() > 0) {
                if (kind == GameRules.CrazyQuilt) {
                    for (int i = 0; i < state.aKe.A(); i++) {
                        state.aKe.a(i).Info.Pos = new Vector3((i % 8) * w * 1.05f, row - (i / 8) * h * 0.55f, 0f);
                    }
                } else {
                    int perRow = 6;
                    float fanWidth = w + cards.FanSpacing * 0.6f * 2f + w * 0.3f;
                    for (int i = 0; i < state.aKe.A(); i++) {
                        state.aKe.a(i).Info.Pos = new Vector3((i % perRow) * fanWidth, row - (i / perRow) * py, 0f);
                    }
                }
            }
            FitView(state);
        }

        /// <summary>Moves the table so it centres on the origin and fits the card camera around it.</summary>
        private void FitView(GameState state) {
            Cards cards = GetCards();
            Vector3 min = new Vector3(float.MaxValue);
            Vector3 max = new Vector3(float.MinValue);
            foreach (CardGroup g in AllPiles(state)) {
                min = Vector3.Min(min, g.Info.Pos);
                max = Vector3.Max(max, g.Info.Pos);
            }
            if (min.X > max.X) {
                return;
            }
            // Room for the fanned tableau below the lowest pile.
            min.Y -= cards.CardHeight * 3f;
            min -= new Vector3(cards.CardWidth, cards.CardHeight, 0f);
            max += new Vector3(cards.CardWidth, cards.CardHeight, 0f);
            Vector3 shift = new Vector3((min.X + max.X) * 0.5f, (min.Y + max.Y) * 0.5f, 0f);
            foreach (CardGroup g in AllPiles(state)) {
                g.Info.Pos -= shift;
                g.Arrange();
            }
            Vector3 centre = Vector3.Zero;
            ViewWidth = max.X - min.X;
            ViewHeight = max.Y - min.Y;
            ArenaWidth = ViewWidth * 0.5f;
            ArenaHeight = ViewHeight * 0.5f;
            cards.FitView(new Vector2(centre.X, centre.Y), ViewWidth, ViewHeight);
        }

        // ---- Dealing ----

        /// <summary>
        /// Starts the current game: sets its piles up and, with newDeal, shuffles a deck from the
        /// seed (a random seed when none is given) and deals it.
        /// </summary>
        public void a(bool newDeal, uint? seed) {
            if (CurrentGame < 0 || CurrentGame >= GameCount) {
                Log.e("Invalid game num " + CurrentGame.ToString());
                return;
            }
            I(false);
            GetCards().f();
            SetupGame(CurrentGameState);
            SetupGame(BackupGameState);
            SetupGame(ScratchGameState);
            ClearUndo();
            if (!newDeal) {
                return;
            }
            uint shuffleSeed;
            if (seed.HasValue && seed.Value != 0u) {
                shuffleSeed = seed.Value;
            } else {
                shuffleSeed = (uint)Utility.RandomInRange(1, int.MaxValue);
            }
            DealNew(CurrentGameState, shuffleSeed);
        }

        /// <summary>The cards of the current game's pack in shuffled order.</summary>
        private List<Card> MakePack(GameDef def, uint seed) {
            List<Card> pack = new List<Card>();
            bool twoSuits = def.Setup.Code == GameCode.SP2S;
            for (int d = 0; d < def.Decks; d++) {
                for (int s = 0; s < 4; s++) {
                    Cards.Suit suit = (Cards.Suit)s;
                    if (twoSuits) {
                        suit = (s % 2 == 0) ? Cards.Suit.Hearts : Cards.Suit.Spades;
                    }
                    for (int r = 1; r <= RanksPerSuit; r++) {
                        pack.Add(new Card(suit, (Cards.Rank)r, false));
                    }
                }
            }
            Shuffle(pack, seed);
            return pack;
        }

        /// <summary>Fisher-Yates with a fixed generator, so a seed always gives the same order.</summary>
        private static void Shuffle(List<Card> pack, uint seed) {
            uint state = seed;
            for (int i = pack.Count - 1; i > 0; i--) {
                state = state * 1664525u + 1013904223u;
                int j = (int)((state >> 8) % (uint)(i + 1));
                Card swap = pack[i];
                pack[i] = pack[j];
                pack[j] = swap;
            }
        }

        /// <summary>One card of a deal plan: the card, its pile and its face.</summary>
        private struct Dealt {
            public Card Card;
            public int Pile;
            public bool FaceUp;
            public Dealt(Card card, int pile, bool faceUp) {
                Card = card;
                Pile = pile;
                FaceUp = faceUp;
            }
        }

        /// <summary>
        /// Shuffles and deals: the deck is filled so that its top card is the first one dealt, the
        /// deal is written to aKf and run through the move controller (or at once without one).
        /// </summary>
        private void DealNew(GameState state, uint seed) {
            GameDef def = GetDef(CurrentGame);
            List<Card> pack = MakePack(def, seed);
            List<Dealt> plan = PlanDeal(state, def, pack);
            state.aKb.ShuffleSeed = seed;
            state.aKb.GameStartedWithSeed = false;
            state.aKb.NumDealtOrig = plan.Count;
            // pack now holds the stock (what was not dealt), bottom first.
            CardGroup deck = state.aKC;
            deck.C((short)(pack.Count + plan.Count));
            int n = 0;
            foreach (Card card in pack) {
                deck.GetSlot(n).CopyFrom(card);
                deck.GetSlot(n).iX = false;
                n++;
            }
            for (int i = plan.Count - 1; i >= 0; i--) {
                deck.GetSlot(n).CopyFrom(plan[i].Card);
                deck.GetSlot(n).iX = false;
                n++;
            }
            deck.c((short)n);
            deck.Arrange();
            state.aKf.ResetDeal();
            for (int i = 0; i < plan.Count; i++) {
                state.aKf.Place[i] = plan[i].Pile;
                state.aKf.Cards.Add(plan[i].Card.iv, plan[i].Card.iW, plan[i].FaceUp);
            }
            state.aKf.Type = DealType.Normal;
            state.aKf.Speed = 1f;
            if (plan.Count > 0) {
                FL = 1;
                Core2.MoveController anim = GetMoveController();
                if (anim != null) {
                    // Keeps the move controller's refresh (score, board) running after each batch.
                    anim.SetCompletedCallback(null);
                    anim.DealCards(false);
                } else {
                    DealNow(state);
                }
                FL = 0;
            }
            state.aKf.ResetDeal();
            AfterDeal(state);
            PushUndo(false);
            RefreshPlayable();
            CheckWin();
        }

        /// <summary>Deals aKf without a move controller, through a card batch.</summary>
        private void DealNow(GameState state) {
            Cards cards = GetCards();
            Deal deal = state.aKf;
            if (!cards.A(deal.Cards.Length, 1, 0.35f, null)) {
                return;
            }
            Dictionary<CardGroup, int> counts = new Dictionary<CardGroup, int>();
            int top = state.aKC.f() - 1;
            for (int i = 0; i < deal.Cards.Length; i++) {
                CardGroup target = GetPile(state, deal.Place[i]);
                if (target == null) {
                    Log.e("Unknown deal place: " + deal.Place[i].ToString());
                    continue;
                }
                if (!counts.ContainsKey(target)) {
                    counts[target] = target.f();
                }
                cards.A(state.aKC, top, target, counts[target], deal.Cards.A(i).FaceUp, false);
                counts[target]++;
                top--;
            }
            cards.b(true);
        }

        /// <summary>What each game deals where; the dealt cards are taken from the pack.</summary>
        private List<Dealt> PlanDeal(GameState state, GameDef def, List<Card> pack) {
            List<Dealt> plan = new List<Dealt>();
            GameRules kind = def.Setup.Kind;
            int tableau = state.aKE.A();
            // Per-pile lists dealt round by round (row by row) at the end.
            List<List<Dealt>> piles = new List<List<Dealt>>();
            int next = 0;
            Func<Card> take = () => pack[next++];
            List<Dealt> first = new List<Dealt>();
            switch (kind) {
            case GameRules.Klondike:
            case GameRules.SuitKlondike:
            case GameRules.Agnes:
                for (int i = 0; i < tableau; i++) {
                    piles.Add(new List<Dealt>());
                    for (int j = 0; j <= i; j++) {
                        piles[i].Add(new Dealt(take(), 200 + i, j == i));
                    }
                }
                break;
            case GameRules.Alternations:
                for (int i = 0; i < tableau; i++) {
                    piles.Add(new List<Dealt>());
                    for (int j = 0; j < 7; j++) {
                        piles[i].Add(new Dealt(take(), 200 + i, j % 2 == 0 || j == 6));
                    }
                }
                break;
            case GameRules.Algerian:
                for (int i = 0; i < tableau; i++) {
                    piles.Add(new List<Dealt>());
                    for (int j = 0; j < 6; j++) {
                        piles[i].Add(new Dealt(take(), 200 + i, true));
                    }
                }
                break;
            case GameRules.Accordion:
            case GameRules.Gaps:
                for (int i = 0; i < tableau; i++) {
                    piles.Add(new List<Dealt>());
                    Card card = take();
                    if (kind == GameRules.Gaps && card.iW == Cards.Rank.AceLow) {
                        first.Add(new Dealt(card, FoundationBase, true));
                    } else {
                        piles[i].Add(new Dealt(card, 200 + i, true));
                    }
                }
                break;
            case GameRules.Bakers:
                for (int i = 0; i < tableau; i++) {
                    piles.Add(new List<Dealt>());
                    List<Dealt> kings = new List<Dealt>();
                    List<Dealt> others = new List<Dealt>();
                    for (int j = 0; j < 4; j++) {
                        Card card = take();
                        bool up = def.Setup.Code == GameCode.BADO || j == 3;
                        if (def.Setup.Code == GameCode.BADO && card.iW == Cards.Rank.King) {
                            kings.Add(new Dealt(card, 200 + i, up));
                        } else {
                            others.Add(new Dealt(card, 200 + i, up));
                        }
                    }
                    piles[i].AddRange(kings);
                    piles[i].AddRange(others);
                    if (def.Setup.Code != GameCode.BADO) {
                        for (int j = 0; j < 4; j++) {
                            Dealt d = piles[i][j];
                            d.FaceUp = j == 3;
                            piles[i][j] = d;
                        }
                    }
                }
                break;
            case GameRules.FortyThieves:
                for (int i = 0; i < tableau; i++) {
                    piles.Add(new List<Dealt>());
                    int count = def.Setup.Code == GameCode.FOTE ? 5 : 4;
                    for (int j = 0; j < count; j++) {
                        piles[i].Add(new Dealt(take(), 200 + i, true));
                    }
                }
                break;
            case GameRules.Pyramid:
                for (int i = 0; i < 28; i++) {
                    piles.Add(new List<Dealt>());
                    piles[i].Add(new Dealt(take(), 600 + i, true));
                }
                for (int i = 0; i < tableau; i++) {
                    piles.Add(new List<Dealt>());
                    for (int j = 0; j < 3; j++) {
                        piles[28 + i].Add(new Dealt(take(), 200 + i, true));
                    }
                }
                break;
            case GameRules.Fans:
                DealFans(state.aKe.A(), piles, take, pack.Count - next);
                break;
            case GameRules.Martha:
                for (int i = pack.Count - 1; i >= 0; i--) {
                    if (pack[i].iW == Cards.Rank.AceLow) {
                        first.Add(new Dealt(pack[i], FoundationBase + first.Count, true));
                        pack.RemoveAt(i);
                    }
                }
                for (int i = 0; i < tableau; i++) {
                    piles.Add(new List<Dealt>());
                    for (int j = 0; j < 4; j++) {
                        piles[i].Add(new Dealt(take(), 200 + i, j % 2 == 1));
                    }
                }
                break;
            case GameRules.Spider:
                for (int i = 0; i < tableau; i++) {
                    piles.Add(new List<Dealt>());
                    int count = i < 4 ? 6 : 5;
                    for (int j = 0; j < count; j++) {
                        piles[i].Add(new Dealt(take(), 200 + i, j == count - 1));
                    }
                }
                break;
            case GameRules.CrazyQuilt:
                for (int i = 0; i < state.aKe.A(); i++) {
                    piles.Add(new List<Dealt>());
                    piles[i].Add(new Dealt(take(), 300 + i, true));
                }
                break;
            case GameRules.FreeCell:
                for (int i = 0; i < pack.Count; i++) {
                    int pile = i % tableau;
                    while (piles.Count <= pile) {
                        piles.Add(new List<Dealt>());
                    }
                    piles[pile].Add(new Dealt(pack[i], 200 + pile, true));
                }
                next = pack.Count;
                break;
            case GameRules.TriPeaks:
                for (int i = 0; i < 28; i++) {
                    piles.Add(new List<Dealt>());
                    piles[i].Add(new Dealt(take(), 600 + i, i >= 18));
                }
                piles.Add(new List<Dealt>());
                piles[28].Add(new Dealt(take(), 500, true));
                break;
            case GameRules.Golf:
                for (int i = 0; i < tableau; i++) {
                    piles.Add(new List<Dealt>());
                    for (int j = 0; j < 5; j++) {
                        piles[i].Add(new Dealt(take(), 200 + i, true));
                    }
                }
                piles.Add(new List<Dealt>());
                piles[tableau].Add(new Dealt(take(), FoundationBase, true));
                break;
            case GameRules.BlackHole:
                for (int i = pack.Count - 1; i >= 0; i--) {
                    if (pack[i].iW == Cards.Rank.AceLow && pack[i].iv == Cards.Suit.Spades) {
                        first.Add(new Dealt(pack[i], FoundationBase, true));
                        pack.RemoveAt(i);
                        break;
                    }
                }
                DealFans(state.aKe.A(), piles, take, pack.Count - next);
                break;
            case GameRules.Clock:
                for (int i = 0; i < tableau; i++) {
                    piles.Add(new List<Dealt>());
                    for (int j = 0; j < 4; j++) {
                        piles[i].Add(new Dealt(take(), 200 + i, false));
                    }
                }
                break;
            case GameRules.Scorpion:
                for (int i = 0; i < tableau; i++) {
                    piles.Add(new List<Dealt>());
                    for (int j = 0; j < 7; j++) {
                        piles[i].Add(new Dealt(take(), 200 + i, !(i < 4 && j < 3)));
                    }
                }
                break;
            case GameRules.Yukon:
                for (int i = 0; i < tableau; i++) {
                    piles.Add(new List<Dealt>());
                    int count = i == 0 ? 1 : i + 5;
                    for (int j = 0; j < count; j++) {
                        piles[i].Add(new Dealt(take(), 200 + i, j >= i));
                    }
                }
                break;
            }
            plan.AddRange(first);
            int rounds = 0;
            foreach (List<Dealt> pile in piles) {
                rounds = Math.Max(rounds, pile.Count);
            }
            for (int r = 0; r < rounds; r++) {
                foreach (List<Dealt> pile in piles) {
                    if (r < pile.Count) {
                        plan.Add(pile[r]);
                    }
                }
            }
            // Agnes: the next card starts the foundations, then a card to each reserve.
            if (kind == GameRules.Agnes) {
                Card baseCard = take();
                plan.Add(new Dealt(baseCard, FoundationBase, true));
                state.aKb.FoundationRank = baseCard.iW;
                for (int i = 0; i < state.aKD.A(); i++) {
                    plan.Add(new Dealt(take(), 600 + i, true));
                }
            }
            pack.RemoveRange(0, next);
            pack.Reverse();
            return plan;
        }

        /// <summary>Fans of three (the last one holds what is left).</summary>
        private static void DealFans(int fans, List<List<Dealt>> piles, Func<Card> take, int available) {
            for (int i = 0; i < fans && available > 0; i++) {
                piles.Add(new List<Dealt>());
                for (int j = 0; j < 3 && available > 0; j++) {
                    piles[i].Add(new Dealt(take(), 300 + i, true));
                    available--;
                }
            }
        }

        /// <summary>What follows a deal: the Clock turns its first card.</summary>
        private void AfterDeal(GameState state) {
            if (GetKind(-1) == GameRules.Clock) {
                state.aKb.CVar1 = 12;
            }
        }

        // ---- Moving cards ----

        private Core2.MoveController GetMoveController() {
            return eq != null ? eq.Q() : null;
        }

        /// <summary>
        /// Moves count cards from the top of from onto to as one batch; the card left on top of
        /// from is turned face up when the game turns uncovered cards. Returns whether a new card
        /// was turned.
        /// </summary>
        private bool MoveCards(CardGroup from, CardGroup to, int count, bool? faceUp, float speed) {
            return MoveCards(from, to, count, faceUp, speed, from);
        }

        /// <summary>As above; uncovered is the pile whose top card may turn (the source of held cards).</summary>
        private bool MoveCards(CardGroup from, CardGroup to, int count, bool? faceUp, float speed, CardGroup uncovered) {
            Cards cards = GetCards();
            GameState state = CurrentGameState;
            int start = from.f() - count;
            if (count <= 0 || start < 0) {
                Log.e("Bad move of " + count.ToString() + " cards.");
                return false;
            }
            int topIndex = (uncovered == from) ? start - 1 : uncovered.f() - 1;
            bool turn = topIndex >= 0 && !uncovered.A(topIndex).iX && TurnsUncovered(uncovered);
            if (!cards.A(count + (turn ? 1 : 0), 1, speed, null)) {
                return false;
            }
            int toCount = to.f();
            for (int i = 0; i < count; i++) {
                cards.A(from, start + i, to, toCount + i, faceUp ?? false, !faceUp.HasValue);
            }
            if (turn) {
                cards.A(uncovered, topIndex, uncovered, topIndex, true, false);
                eq?.O().AddRevealedCards(1);
            }
            Core2.MoveController anim = GetMoveController();
            cards.b(true);
            if (anim != null) {
                anim.RegisterMoveCallbacks(false);
            }
            state.aKb.NumPlays++;
            return turn;
        }

        /// <summary>Piles whose uncovered face-down top card turns face up by itself.</summary>
        private bool TurnsUncovered(CardGroup pile) {
            int id = pile.Info.UserData1;
            if (GetPileType(id) == PileType.aJx) {
                return GetKind(-1) != GameRules.Clock;
            }
            return false;
        }

        /// <summary>After the player's move: turn uncovered cards, clear full suits, autoplay, check the win.</summary>
        private void AfterMove(bool newFaceUp) {
            GameState state = CurrentGameState;
            newFaceUp |= TurnUncoveredReserves(state);
            newFaceUp |= ClearFullSuits(state);
            lastWasUndo = false;
            PushUndo(newFaceUp);
            RefreshPlayable();
            if (!CheckWin()) {
                StartAutoPlay(false);
            }
        }

        /// <summary>TriPeaks: reserve cards no longer covered turn face up.</summary>
        private bool TurnUncoveredReserves(GameState state) {
            if (GetKind(-1) != GameRules.TriPeaks) {
                return false;
            }
            bool turned = false;
            for (int i = 0; i < state.aKD.A(); i++) {
                Card card = state.aKD.a(i).C(false);
                if (card != null && !card.iX && !IsCovered(state, i)) {
                    card.iX = true;
                    turned = true;
                }
            }
            return turned;
        }

        /// <summary>Spider and Scorpion: a full suit King to Ace on a tableau pile goes to a foundation.</summary>
        private bool ClearFullSuits(GameState state) {
            if (state.aKb.SelDropRule.FoundationRule != RuleWholeSuit) {
                return false;
            }
            bool turned = false;
            for (int i = 0; i < state.aKE.A(); i++) {
                CardGroup pile = state.aKE.a(i);
                if (!pile.S()) {
                    continue;
                }
                for (int f = 0; f < state.aKd.A(); f++) {
                    if (state.aKd.a(f).f() == 0) {
                        turned |= MoveCards(pile, state.aKd.a(f), RanksPerSuit, true, 0.2f);
                        state.aKb.NumPlays--;
                        break;
                    }
                }
            }
            return turned;
        }

        // ---- What may be picked up ----

        /// <summary>
        /// Number of cards that may be picked up from pile id starting at card index; 0 when none.
        /// </summary>
        private int CanPickUp(GameState state, int id, int index) {
            CardGroup pile = GetPile(state, id);
            if (pile == null || index < 0 || index >= pile.f()) {
                return 0;
            }
            Card card = pile.A(index);
            if (!card.iX) {
                return 0;
            }
            int count = pile.f() - index;
            PileType type = GetPileType(id);
            GameRules kind = GetKind(-1) ?? GameRules.Klondike;
            switch (type) {
            case PileType.aJy:
            case PileType.aJw:
                return 0;
            case PileType.aJz:
                if (count != 1) {
                    return 0;
                }
                if ((kind == GameRules.Pyramid || kind == GameRules.TriPeaks) && IsCovered(state, id - 600)) {
                    return 0;
                }
                return 1;
            case PileType.aJY:
                if (count != 1) {
                    return 0;
                }
                if (kind == GameRules.CrazyQuilt && !IsQuiltEdge(state, id - 300)) {
                    return 0;
                }
                return 1;
            case PileType.aJX:
            case PileType.aJZ:
                return count == 1 ? 1 : 0;
            case PileType.aJx:
                break;
            default:
                return 0;
            }
            if (kind == GameRules.Clock || kind == GameRules.Golf && count != 1) {
                return 0;
            }
            if (kind == GameRules.Pyramid) {
                return count == 1 ? 1 : 0;
            }
            switch (state.aKb.RunRule) {
            case RunRuleTopCard:
                return count == 1 ? 1 : 0;
            case RunRuleWholePile:
                return index == 0 ? count : 0;
            case RunRuleAnyFaceUp:
                return count;
            case RunRuleSuitRun:
                for (int i = index + 1; i < pile.f(); i++) {
                    if (!A(RuleDownInSuit, pile.A(i - 1), pile.A(i), false)) {
                        return 0;
                    }
                }
                return count;
            default:
                for (int i = index + 1; i < pile.f(); i++) {
                    if (!pile.A(i).iX || !A(state.aKb.SelDropRule.TableauRule, pile.A(i - 1), pile.A(i), false)) {
                        return 0;
                    }
                }
                return count;
            }
        }

        /// <summary>Pyramid and peaks: a reserve card still lies under another.</summary>
        private bool IsCovered(GameState state, int index) {
            GameRules? kind = GetKind(-1);
            List<int> over = new List<int>();
            if (kind == GameRules.Pyramid) {
                int r = 0;
                while ((r + 1) * (r + 2) / 2 <= index) {
                    r++;
                }
                int c = index - r * (r + 1) / 2;
                if (r < 6) {
                    int below = (r + 1) * (r + 2) / 2 + c;
                    over.Add(below);
                    over.Add(below + 1);
                }
            } else if (kind == GameRules.TriPeaks) {
                if (index < 3) {
                    over.Add(3 + index * 2);
                    over.Add(4 + index * 2);
                } else if (index < 9) {
                    int k = index - 3;
                    int start = 9 + (k / 2) * 3 + (k % 2);
                    over.Add(start);
                    over.Add(start + 1);
                } else if (index < 18) {
                    int k = index - 9;
                    over.Add(18 + k);
                    over.Add(19 + k);
                }
            }
            foreach (int i in over) {
                if (i < state.aKD.A() && state.aKD.a(i).f() > 0) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Quilt: a card at the end of its row or column of the 8x8 quilt.</summary>
        private bool IsQuiltEdge(GameState state, int index) {
            int row = index / 8;
            int col = index % 8;
            bool leftFree = true, rightFree = true, upFree = true, downFree = true;
            for (int c = 0; c < col; c++) {
                leftFree &= state.aKe.a(row * 8 + c).f() == 0;
            }
            for (int c = col + 1; c < 8; c++) {
                rightFree &= state.aKe.a(row * 8 + c).f() == 0;
            }
            for (int r = 0; r < row; r++) {
                upFree &= state.aKe.a(r * 8 + col).f() == 0;
            }
            for (int r = row + 1; r < 8; r++) {
                downFree &= state.aKe.a(r * 8 + col).f() == 0;
            }
            return leftFree || rightFree || upFree || downFree;
        }

        /// <summary>FreeCell: most cards that may move as a unit onto the target.</summary>
        private int MaxFreeCellRun(GameState state, CardGroup target) {
            int cells = 0;
            foreach (CardGroup g in state.aKF) {
                if (g.f() == 0) {
                    cells++;
                }
            }
            int spaces = 0;
            foreach (CardGroup g in state.aKE) {
                if (g.f() == 0 && g != target) {
                    spaces++;
                }
            }
            return (cells + 1) << spaces;
        }

        // ---- Where cards may go ----

        /// <summary>
        /// True when count cards, the lowest being card, taken from pile fromId may be put on pile
        /// toId of the state.
        /// </summary>
        private bool CanDrop(GameState state, int fromId, Card card, int count, int toId) {
            CardGroup to = GetPile(state, toId);
            if (to == null || card == null || count <= 0 || fromId == toId) {
                return false;
            }
            Card top = to.C(false);
            SelectionRule rule = state.aKb.SelDropRule;
            GameRules kind = GetKind(-1) ?? GameRules.Klondike;
            PileType type = GetPileType(toId);
            if (kind == GameRules.Gaps) {
                return type == PileType.aJx && count == 1 && A(fromId - 200, card, toId - 200, false);
            }
            if (kind == GameRules.Accordion) {
                return type == PileType.aJx && top != null && IsAccordionTarget(state, fromId - 200, toId - 200) && (top.iv == card.iv || top.iW == card.iW);
            }
            if (kind == GameRules.Pyramid) {
                // A pair adding to 13: the target card must be uncovered too.
                if (top == null || count != 1 || card.n() + top.n() != 13) {
                    return false;
                }
                int index = to.f() - 1;
                return CanPickUp(state, toId, index) == 1;
            }
            if (to.f() + count > to.Info.MaxCards) {
                return false;
            }
            switch (type) {
            case PileType.aJw:
                if (count != 1) {
                    return false;
                }
                return CanFound(state, toId - FoundationBase, card, top);
            case PileType.aJX:
                return count == 1 && top == null && rule.CellRule != RuleNone;
            case PileType.aJx:
                if (top == null) {
                    return CanFillSpace(rule.TableauSpaceRule, state.aKb.TableauSpaceRank, state, card, count);
                }
                if (state.aKb.RunRule == RunRuleFreeCell && count > MaxFreeCellRun(state, to)) {
                    return false;
                }
                return top.iX && A(rule.TableauRule, top, card, false);
            case PileType.aJY:
                if (top == null) {
                    return CanFillSpace(rule.FanSpaceRule, (short)state.aKb.FanSpaceRank, state, card, count);
                }
                return count == 1 && A(rule.FanRule, top, card, false);
            case PileType.aJZ:
                if (count != 1 || top == null || GetPileType(fromId) == PileType.aJy) {
                    return false;
                }
                if (kind == GameRules.CrazyQuilt && GetPileType(fromId) != PileType.aJY) {
                    return false;
                }
                return A(rule.WasteRule, top, card, false);
            case PileType.aJz:
                if (count != 1 || rule.ReserveRule == RuleNone) {
                    return false;
                }
                if (kind == GameRules.SirTommy) {
                    return GetPileType(fromId) == PileType.aJZ;
                }
                return top == null && GetPileType(fromId) == PileType.aJx;
            default:
                return false;
            }
        }

        /// <summary>An empty pile under its space rule and rank.</summary>
        private bool CanFillSpace(short rule, short rank, GameState state, Card card, int count) {
            if (rule == RuleNoSpace || rule == RuleCustom) {
                return false;
            }
            if (rule == RuleSingleSpace && count != 1) {
                return false;
            }
            if (rank == 0 || rule == RuleAny) {
                return rule == RuleAny || rank == 0 || (int)card.iW == rank;
            }
            if (rank == -1) {
                rank = (short)((int)state.aKb.FoundationRank - 1);
                if (rank < 1) {
                    rank = 13;
                }
            }
            return (int)card.iW == rank;
        }

        /// <summary>The card may go on foundation index whose top card is top.</summary>
        private bool CanFound(GameState state, int index, Card card, Card top) {
            GenVars vars = state.aKb;
            short rule = vars.SelDropRule.FoundationRule;
            switch (rule) {
            case RuleUpInSuit:
                if (top == null) {
                    return card.iW == vars.FoundationRank;
                }
                if (vars.RankWrapped && top.iv == card.iv && RankValue(card.iW) == RankValue(top.iW) % 13 + 1) {
                    return card.iW != vars.FoundationRank;
                }
                return top.iv == card.iv && (int)card.iW == (int)top.iW + 1;
            case RuleUpAny:
                if (top == null) {
                    return card.iW == Cards.Rank.AceLow;
                }
                return (int)card.iW == (int)top.iW + 1;
            case RuleSplitFoundations:
                bool up = index < 4;
                if (top == null) {
                    if (card.iW != (up ? Cards.Rank.AceLow : Cards.Rank.King)) {
                        return false;
                    }
                    // One start per suit in each half.
                    int first = up ? 0 : 4;
                    for (int i = first; i < first + 4 && i < state.aKd.A(); i++) {
                        Card other = state.aKd.a(i).C(false);
                        if (other != null && other.iv == card.iv) {
                            return false;
                        }
                    }
                    return true;
                }
                if (top.iv != card.iv) {
                    return false;
                }
                return up ? (int)card.iW == (int)top.iW + 1 : (int)card.iW == (int)top.iW - 1;
            case RuleUpDownWrap:
                return top != null && IsNextWrapped(top.iW, card.iW);
            default:
                return false;
            }
        }

        /// <summary>Accordion: toCol is the first or third pile with cards to the left of fromCol.</summary>
        private bool IsAccordionTarget(GameState state, int fromCol, int toCol) {
            int seen = 0;
            for (int i = fromCol - 1; i >= 0; i--) {
                if (state.aKE.a(i).f() == 0) {
                    continue;
                }
                seen++;
                if (i == toCol) {
                    return seen == 1 || seen == 3;
                }
                if (seen >= 3) {
                    return false;
                }
            }
            return false;
        }

        // ---- Cursor, pick-up and drop ----

        /// <summary>
        /// The selection function (Fc.aKI). Picking up takes the cards from the card under the
        /// cursor (FH, Fh) upwards into the held group; dropping puts the held cards on the pile
        /// under the cursor when the rules allow, else back where they came from. Mode 2 only
        /// tests; while eO is set the held cards are the ones above the source pile's count.
        /// </summary>
        private bool SelectAtCursor(int player, bool pickUp, int mode) {
            GameState state = CurrentGameState;
            bool test = mode == 2;
            if (pickUp) {
                int count = CanPickUp(state, FH, Fh);
                if (count <= 0) {
                    return false;
                }
                if (test) {
                    return true;
                }
                PickUp(state, FH, Fh, count);
                return true;
            }
            if (eO || test) {
                int fromId = state.aKG.ajZ;
                CardGroup from = GetPile(state, fromId);
                Card card;
                int count;
                if (eO && from != null) {
                    card = from.GetSlot(from.f());
                    count = 1;
                } else if (!state.aKG.B()) {
                    card = state.aKG.ajy.A(0);
                    count = state.aKG.ajy.f();
                } else {
                    return false;
                }
                return CanDrop(state, fromId, card, count, FH);
            }
            return Drop(state, FH);
        }

        /// <summary>Tells whether the card at the cursor may be picked up (pile of the given kind).</summary>
        public bool a(int player, bool pickUp, int mode, short pileType) {
            if (pileType != 0 && GetPileType(FH) != (PileType)pileType) {
                return false;
            }
            return SelectAtCursor(player, pickUp, 2);
        }

        /// <summary>Lifts count cards from index of pile id into the held group.</summary>
        private void PickUp(GameState state, int id, int index, int count) {
            CardGroup from = GetPile(state, id);
            DeckStateType held = state.aKG;
            held.b();
            held.ajy.C((short)count);
            for (int i = 0; i < count; i++) {
                Card slot = held.ajy.GetSlot(i);
                slot.CopyFrom(from.A(index + i));
            }
            held.ajy.c((short)count);
            held.ajZ = (short)id;
            held.ajz.CardIndex = (short)index;
            held.ajz.Grab = CursorPos - from.GetSlotPosition(index);
            held.ajy.Info.Pos = from.GetSlotPosition(index);
            held.ajy.Arrange();
            from.c((short)index);
            from.Arrange();
        }

        /// <summary>Puts the held cards on pile id, or back when that is not allowed. True when moved.</summary>
        private bool Drop(GameState state, int id) {
            DeckStateType held = state.aKG;
            if (held.B()) {
                return false;
            }
            int fromId = held.ajZ;
            Card card = held.ajy.A(0);
            int count = held.ajy.f();
            CardGroup from = GetPile(state, fromId);
            CardGroup to = GetPile(state, id);
            bool ok = to != null && CanDrop(state, fromId, card, count, id);
            if (!ok) {
                ReturnHeld(state);
                return false;
            }
            // The held cards fly from the pointer; the top card of their pile may turn.
            GameRules kind = GetKind(-1) ?? GameRules.Klondike;
            bool newFaceUp;
            if (kind == GameRules.Pyramid) {
                newFaceUp = RemovePair(state, held.ajy, to);
            } else {
                newFaceUp = MoveCards(held.ajy, to, count, true, MoveSpeed, from);
            }
            held.b();
            AfterMove(newFaceUp);
            return true;
        }

        /// <summary>Pyramid: both cards of a pair go to the discard pile.</summary>
        private bool RemovePair(GameState state, CardGroup first, CardGroup second) {
            CardGroup discard = state.aKd.a(0);
            Cards cards = GetCards();
            if (!cards.A(2, 2, MoveSpeed, null)) {
                return false;
            }
            cards.A(first, first.f() - 1, discard, discard.f(), true, false);
            cards.A(second, second.f() - 1, discard, discard.f() + 1, true, false);
            cards.b(true);
            state.aKb.NumPlays++;
            return false;
        }

        /// <summary>Held cards go back to where they were picked up.</summary>
        private void ReturnHeld(GameState state) {
            DeckStateType held = state.aKG;
            if (held.B()) {
                return;
            }
            CardGroup from = GetPile(state, held.ajZ);
            if (from == null) {
                Log.e("Lost held cards from " + held.ajZ.ToString());
                held.b();
                return;
            }
            int count = held.ajy.f();
            Cards cards = GetCards();
            if (cards.A(count, count, MoveSpeed, null)) {
                int start = from.f();
                for (int i = 0; i < count; i++) {
                    cards.A(held.ajy, i, from, start + i, held.ajy.A(i).iX, true);
                }
                cards.b(true);
            }
            held.b();
        }

        /// <summary>Puts any held cards back (the board is reset or a move is cancelled).</summary>
        public void I(bool animate) {
            if (CurrentGameState == null || CurrentGameState.aKG.B()) {
                return;
            }
            ReturnHeld(CurrentGameState);
            if (!animate) {
                GetCards().f();
            }
        }

        /// <summary>
        /// Finds the pile and card under the cursor (FH, Fh) and moves held cards with it. The
        /// cursor follows the pointer (PointerX, PointerY on the 640x480 layout) except in a
        /// replay, which places CursorPos itself.
        /// </summary>
        public void UpdateCursor(bool log) {
            GameState state = CurrentGameState;
            Cards cards = GetCards();
            if (!replayMode) {
                CursorPos = cards.ScreenToTable(PointerX / DisplayMetrics.LogicalWidth, PointerY / DisplayMetrics.LogicalHeight);
            }
            float hw = cards.CardWidth * 0.5f;
            float hh = cards.CardHeight * 0.5f;
            short pile = -1;
            short card = -1;
            float bestZ = float.MinValue;
            foreach (CardGroup g in AllPiles(state)) {
                if (g.Info.UserData1 == 400 && !state.aKb.ShowDeck) {
                    continue;
                }
                int count = g.f();
                for (int i = (count > 0 ? count - 1 : 0); i >= 0; i--) {
                    Vector3 pos = (count > 0) ? g.GetSlotPosition(i) : g.Info.Pos;
                    if (Math.Abs(CursorPos.X - pos.X) <= hw && Math.Abs(CursorPos.Y - pos.Y) <= hh) {
                        if (pos.Z >= bestZ) {
                            bestZ = pos.Z;
                            pile = (short)g.Info.UserData1;
                            card = (short)(count > 0 ? i : -1);
                        }
                        break;
                    }
                }
            }
            FH = pile;
            Fh = card;
            if (!state.aKG.B()) {
                state.aKG.ajy.Info.Pos = CursorPos - state.aKG.ajz.Grab;
                state.aKG.ajy.Info.Pos.Z = 5f;
                state.aKG.ajy.Arrange();
            }
            if (log) {
                Log.c("Cursor " + GetPileName(FH, Fh));
            }
        }

        /// <summary>
        /// A pointer button: down (held) picks up the cards under the cursor, up drops them on
        /// the pile under the cursor. A press and release on one pile without a move is a click
        /// (the deck turns, a King is removed, the Clock turns). The secondary button sends the
        /// card under the cursor to a foundation.
        /// </summary>
        public void HandlePress(sbyte mode, bool held, bool secondary, bool tertiary, bool keyboard, ReplayPlayer.MousePressRecord press, bool quiet, bool extra) {
            GameState state = CurrentGameState;
            if (!state.aKa || state.aKB || !Settle()) {
                return;
            }
            UpdateCursor(false);
            if (secondary || tertiary) {
                if (!held) {
                    SendToFoundation(FH, Fh);
                }
                return;
            }
            if (held) {
                pressPile = FH;
                if (state.aKG.B()) {
                    Fc.aKI(0, true, 0);
                }
                return;
            }
            if (!state.aKG.B()) {
                int fromId = state.aKG.ajZ;
                if (FH == fromId || FH < 0) {
                    ReturnHeld(state);
                    if (FH == fromId && pressPile == FH) {
                        Click(FH, Fh);
                    }
                    return;
                }
                Fc.aKI(0, false, 0);
                return;
            }
            if (pressPile == FH) {
                Click(FH, Fh);
            }
        }

        private short pressPile = -1;

        /// <summary>
        /// Lets the player act while cards still fly: the flying cards land at once. False while
        /// the computer is moving cards itself (FL set), when the player must wait.
        /// </summary>
        private bool Settle() {
            if (FL != 0) {
                return false;
            }
            if (CurrentGameState.aKG.B() && GetCards().H()) {
                GetCards().f();
            }
            return true;
        }

        /// <summary>
        /// A select (keyboard, pad or a double click) at PointerX/PointerY already turned into the
        /// cursor: a double select sends the card to a foundation, a single one clicks it.
        /// </summary>
        public void HandleSelect(sbyte kind, bool isDouble, bool shift, int count, bool quiet, object data) {
            GameState state = CurrentGameState;
            if (!state.aKa || state.aKB || !state.aKG.B() || !Settle()) {
                return;
            }
            UpdateCursor(false);
            if (isDouble) {
                SendToFoundation(FH, Fh);
            } else {
                Click(FH, Fh);
            }
        }

        /// <summary>A click on a pile: the deck acts, a King is removed, the Clock turns.</summary>
        private void Click(int id, int index) {
            GameState state = CurrentGameState;
            GameRules kind = GetKind(-1) ?? GameRules.Klondike;
            if (kind == GameRules.Clock) {
                TurnClock(state);
                return;
            }
            if (id == 400) {
                ClickDeck(state);
                return;
            }
            if (kind == GameRules.Pyramid && id >= 0) {
                CardGroup pile = GetPile(state, id);
                Card top = pile != null ? pile.C(false) : null;
                if (top != null && top.iW == Cards.Rank.King && index == pile.f() - 1 && CanPickUp(state, id, index) == 1) {
                    MoveCards(pile, state.aKd.a(0), 1, true, MoveSpeed);
                    AfterMove(false);
                }
            }
        }

        /// <summary>The deck's action for the game (turn to waste, deal, redeal).</summary>
        private void ClickDeck(GameState state) {
            SelectionRule rule = state.aKb.SelDropRule;
            CardGroup deck = state.aKC;
            bool newFaceUp = false;
            switch (rule.DeckRule) {
            case DeckToWaste:
                if (deck.f() > 0) {
                    int n = Math.Min(Math.Max((int)state.aKb.DrawCount, 1), deck.f());
                    MoveCardsTurned(deck, state.aKc, n, true);
                } else if (state.aKc.f() > 0 && state.aKb.CVar1 != 0) {
                    MoveCardsTurned(state.aKc, deck, state.aKc.f(), false);
                    if (state.aKb.CVar1 > 0) {
                        state.aKb.CVar1--;
                    }
                    state.aKb.NumUnusedMoves++;
                } else {
                    return;
                }
                break;
            case DeckToTableau:
            case DeckToReserves:
            case DeckToFoundation:
                if (deck.f() == 0) {
                    return;
                }
                CardGroupList targets = rule.DeckRule == DeckToReserves ? state.aKD : state.aKE;
                if (GetKind(-1) == GameRules.Spider) {
                    foreach (CardGroup g in state.aKE) {
                        if (g.f() == 0) {
                            eS.a(null, "A card must be in every tableau pile before dealing.");
                            return;
                        }
                    }
                }
                int count = rule.DeckRule == DeckToFoundation ? 1 : Math.Min(targets.A(), deck.f());
                Cards cards = GetCards();
                if (!cards.A(count, 1, 0.35f, null)) {
                    return;
                }
                for (int i = 0; i < count; i++) {
                    CardGroup target = rule.DeckRule == DeckToFoundation ? state.aKd.a(0) : targets.a(i);
                    cards.A(deck, deck.f() - 1 - i, target, target.f(), true, false);
                }
                cards.b(true);
                GetMoveController()?.RegisterMoveCallbacks(true);
                state.aKb.NumPlays++;
                break;
            case DeckRedealFans:
            case DeckRedealGaps:
                if (state.aKb.CVar1 <= 0) {
                    return;
                }
                state.aKb.CVar1--;
                redealCount++;
                if (rule.DeckRule == DeckRedealFans) {
                    RedealFans(state);
                } else {
                    RedealGaps(state);
                }
                state.aKb.NumPlays++;
                break;
            default:
                return;
            }
            AfterMove(newFaceUp);
        }

        /// <summary>Turns count cards over from one pile onto another (the packet turned as a whole).</summary>
        private void MoveCardsTurned(CardGroup from, CardGroup to, int count, bool faceUp) {
            Cards cards = GetCards();
            cards.A(count, 1, 1, from, to, faceUp, 0.35f, null, false);
            GetMoveController()?.RegisterMoveCallbacks(false);
            CurrentGameState.aKb.NumPlays++;
        }

        /// <summary>La Belle Lucie: the fans are gathered, shuffled and dealt again in threes.</summary>
        private void RedealFans(GameState state) {
            GetCards().f();
            List<Card> pack = new List<Card>();
            foreach (CardGroup g in state.aKe) {
                for (int i = 0; i < g.f(); i++) {
                    Card copy = new Card();
                    copy.CopyFrom(g.A(i));
                    pack.Add(copy);
                }
                g.V();
            }
            Shuffle(pack, state.aKb.ShuffleSeed + redealCount * 7919u);
            int next = 0;
            for (int i = 0; i < state.aKe.A() && next < pack.Count; i++) {
                CardGroup g = state.aKe.a(i);
                for (int j = 0; j < 3 && next < pack.Count; j++) {
                    g.GetSlot(j).CopyFrom(pack[next++]);
                    g.GetSlot(j).iX = true;
                    g.c((short)(j + 1));
                }
                g.Arrange();
            }
        }

        /// <summary>Gaps: cards not in order from the start of their row are shuffled and dealt again, one gap after each ordered run.</summary>
        private void RedealGaps(GameState state) {
            GetCards().f();
            List<Card> pack = new List<Card>();
            List<int> free = new List<int>();
            for (int row = 0; row < 4; row++) {
                int start = row * 13;
                int ordered = 0;
                Card first = state.aKE.a(start).C(false);
                while (ordered < 12) {
                    Card card = state.aKE.a(start + ordered).C(false);
                    if (card == null || first == null || card.iv != first.iv || (int)card.iW != ordered + 2) {
                        break;
                    }
                    ordered++;
                }
                for (int c = ordered; c < 13; c++) {
                    CardGroup g = state.aKE.a(start + c);
                    if (g.f() > 0) {
                        Card copy = new Card();
                        copy.CopyFrom(g.A(0));
                        pack.Add(copy);
                        g.V();
                    }
                    if (c > ordered) {
                        free.Add(start + c);
                    }
                }
            }
            Shuffle(pack, state.aKb.ShuffleSeed + redealCount * 7919u);
            for (int i = 0; i < pack.Count && i < free.Count; i++) {
                CardGroup g = state.aKE.a(free[i]);
                g.GetSlot(0).CopyFrom(pack[i]);
                g.GetSlot(0).iX = true;
                g.c(1);
                g.Arrange();
            }
        }

        /// <summary>Clock: the top face-down card of the current hour goes face up to the hour of its rank.</summary>
        private void TurnClock(GameState state) {
            int hour = state.aKb.CVar1;
            if (hour < 0 || hour >= state.aKE.A()) {
                return;
            }
            CardGroup pile = state.aKE.a(hour);
            if (pile.f() == 0) {
                return;
            }
            Card card = pile.C(true);
            int rank = (int)card.iW;
            CardGroup target = rank == 13 ? (CardGroup)state.aKc : state.aKd.a(rank - 1);
            MoveCards(pile, target, 1, true, MoveSpeed);
            state.aKb.CVar1 = (sbyte)(rank - 1);
            AfterMove(true);
            if (!state.aKB && state.aKc.f() >= 4) {
                // The fourth King ends the game: nothing more can be turned.
                state.aKb.CVar1 = -1;
            }
        }

        /// <summary>The card under the cursor goes to a foundation that takes it.</summary>
        private bool SendToFoundation(int id, int index) {
            GameState state = CurrentGameState;
            if (id < 0) {
                return false;
            }
            CardGroup pile = GetPile(state, id);
            if (pile == null || pile.f() == 0 || index != pile.f() - 1 || CanPickUp(state, id, index) != 1) {
                return false;
            }
            Card card = pile.C(true);
            for (int i = 0; i < state.aKd.A(); i++) {
                if (CanDrop(state, id, card, 1, FoundationBase + i)) {
                    bool newFaceUp = MoveCards(pile, state.aKd.a(i), 1, true, MoveSpeed);
                    AfterMove(newFaceUp);
                    return true;
                }
            }
            return false;
        }

        // ---- Autoplay ----

        /// <summary>Autoplay command: every card that can go to a foundation goes there, one after another.</summary>
        public void bQ() {
            StartAutoPlay(true);
        }

        /// <summary>Autoplay by the game's autoplay level, after a deal or a move.</summary>
        public void Ba() {
            StartAutoPlay(false);
        }

        private void StartAutoPlay(bool all) {
            if (autoPlaying) {
                autoPlayAll |= all;
                return;
            }
            if (!all && AutoplayLevel() <= 0) {
                return;
            }
            autoPlaying = true;
            autoPlayAll = all;
            GetCards().A(new Cards.IndexAction(AutoPlayStep));
        }

        private int AutoplayLevel() {
            if (eq == null || replayMode) {
                return 0;
            }
            UserOptionsManager options = eq.B(true);
            if (options == null || options.GetCurrentGameOptions() == null || options.GetCurrentGameOptions().GameOptions == null) {
                return 0;
            }
            return options.GetCurrentGameOptions().GameOptions.AutoplayLevel;
        }

        /// <summary>One autoplay move; the next runs when the cards are still again.</summary>
        private void AutoPlayStep(int unused) {
            GameState state = CurrentGameState;
            if (!state.aKa || state.aKB || !state.aKG.B()) {
                autoPlaying = false;
                return;
            }
            int level = autoPlayAll ? 3 : AutoplayLevel();
            foreach (CardGroup pile in AllPiles(state)) {
                int id = pile.Info.UserData1;
                if (pile.f() == 0 || GetPileType(id) == PileType.aJw || GetPileType(id) == PileType.aJy) {
                    continue;
                }
                Card card = pile.C(false);
                if (CanPickUp(state, id, pile.f() - 1) != 1 || !IsAutoCard(state, card, level)) {
                    continue;
                }
                for (int i = 0; i < state.aKd.A(); i++) {
                    if (CanDrop(state, id, card, 1, FoundationBase + i)) {
                        FL = 1;
                        bool newFaceUp = MoveCards(pile, state.aKd.a(i), 1, true, MoveSpeed);
                        TurnUncoveredReserves(state);
                        lastWasUndo = false;
                        PushUndo(newFaceUp);
                        RefreshPlayable();
                        FL = 0;
                        if (CheckWin()) {
                            autoPlaying = false;
                            return;
                        }
                        GetCards().A(new Cards.IndexAction(AutoPlayStep));
                        return;
                    }
                }
            }
            autoPlaying = false;
        }

        /// <summary>Autoplay levels: 1 Aces and Twos, 2 cards no longer needed on the table, 3 every card.</summary>
        private bool IsAutoCard(GameState state, Card card, int level) {
            if (level >= 3) {
                return true;
            }
            if (level <= 0) {
                return false;
            }
            if (card.iW == Cards.Rank.AceLow || card.iW == Cards.Rank.Two) {
                return true;
            }
            if (level == 1) {
                return false;
            }
            // Safe: every foundation of the other colour is at most one rank lower.
            int lowest = 13;
            int found = 0;
            foreach (CardGroup g in state.aKd) {
                Card top = g.C(false);
                if (top != null && ColourOf(top.iv) != ColourOf(card.iv)) {
                    lowest = Math.Min(lowest, (int)top.iW);
                    found++;
                }
            }
            return found >= 2 && (int)card.iW <= lowest + 1;
        }

        /// <summary>Hint: the hint planner shows the best moves; the game stays what it is.</summary>
        public void bq() {
            if (eq == null || eq.m() == null) {
                return;
            }
            if (eq.M().IsActive()) {
                eq.m().C();
            } else if (eq.m().a()) {
                eq.M().ShowHints();
            }
        }

        /// <summary>Rebuilds Fl, the cards that can be picked up and put somewhere now.</summary>
        private void RefreshPlayable() {
            Fl.Clear();
            GameState state = CurrentGameState;
            if (!state.aKa) {
                return;
            }
            foreach (CardGroup pile in AllPiles(state)) {
                int id = pile.Info.UserData1;
                if (id == 400) {
                    if (pile.f() > 0 && state.aKb.SelDropRule.DeckRule != RuleNone) {
                        Fl.Add(pile.C(false));
                    }
                    continue;
                }
                for (int i = 0; i < pile.f(); i++) {
                    int count = CanPickUp(state, id, i);
                    if (count <= 0) {
                        continue;
                    }
                    foreach (CardGroup target in AllPiles(state)) {
                        if (CanDrop(state, id, pile.A(i), count, target.Info.UserData1)) {
                            Fl.Add(pile.A(i));
                            break;
                        }
                    }
                }
            }
            // In assisted play the hints follow the board.
            if (eq != null && eq.M() != null && eq.M().IsActive()) {
                eq.m().C();
            }
        }

        // ---- Winning ----

        /// <summary>True when the state's game is won.</summary>
        public bool IsWon(GameState state) {
            if (!state.aKa) {
                return false;
            }
            GameRules kind = GetKind(-1) ?? GameRules.Klondike;
            switch (kind) {
            case GameRules.Pyramid:
            case GameRules.TriPeaks:
                foreach (CardGroup g in state.aKD) {
                    if (g.f() > 0) {
                        return false;
                    }
                }
                foreach (CardGroup g in state.aKE) {
                    if (g.f() > 0) {
                        return false;
                    }
                }
                return true;
            case GameRules.Golf:
                foreach (CardGroup g in state.aKE) {
                    if (g.f() > 0) {
                        return false;
                    }
                }
                return true;
            case GameRules.Accordion:
                int withCards = 0;
                foreach (CardGroup g in state.aKE) {
                    if (g.f() > 0) {
                        withCards++;
                    }
                }
                return withCards == 1;
            case GameRules.Gaps:
                for (int row = 0; row < 4; row++) {
                    Card first = state.aKE.a(row * 13).C(false);
                    for (int c = 0; c < 12; c++) {
                        Card card = state.aKE.a(row * 13 + c).C(false);
                        if (card == null || first == null || card.iv != first.iv || (int)card.iW != c + 2) {
                            return false;
                        }
                    }
                }
                return true;
            case GameRules.Clock:
                foreach (CardGroup g in state.aKE) {
                    if (g.f() > 0) {
                        return false;
                    }
                }
                return true;
            default:
                int found = 0;
                foreach (CardGroup g in state.aKd) {
                    found += g.f();
                }
                return found == state.aKb.TotalCards;
            }
        }

        /// <summary>Sets the game over when won: the score is taken, then the win and the game-over page are shown.</summary>
        private bool CheckWin() {
            GameState state = CurrentGameState;
            if (state.aKB || !IsWon(state)) {
                return false;
            }
            // The last card lands now, so the score counts it.
            GetCards().f();
            if (eq != null && eq.N() != null) {
                eq.N().RecalculateScore();
            }
            state.aKB = true;
            autoPlaying = false;
            if (eq == null || replayMode) {
                return true;
            }
            eq.n().RecordGame(true, false, eq.B(false).F().GameScore);
            if (state.aKb.TutorialGame) {
                eq.m()?.ShowWon();
            } else if (eq.q() != null) {
                eq.q().StartWin(FQ);
                // The time stops, the hints end, and the game-over page shows the recorded game
                // and its score over the win animation.
                eq.l().Freeze();
                eq.M().C();
                eq.D(false).A(App.Options.MainMenuScreen.StateGameOver, null);
            }
            return true;
        }

        // ---- Undo ----

        /// <summary>The snapshot of a state for undo.</summary>
        private GenUndoDetails MakeUndo(GameState state, bool newFaceUp) {
            GenUndoDetails undo = new GenUndoDetails();
            undo.NumFoundations = (short)state.aKd.A();
            undo.NumTableaus = (short)state.aKE.A();
            undo.NumFans = (short)state.aKe.A();
            undo.NumReserves = (short)state.aKD.A();
            undo.NumCells = (short)state.aKF.A();
            undo.Deck = UndoGroup(state.aKC);
            undo.Waste = UndoGroup(state.aKc);
            undo.Reserves = UndoGroups(state.aKD);
            undo.Foundations = UndoGroups(state.aKd);
            undo.Tableaus = UndoGroups(state.aKE);
            undo.Fans = UndoGroups(state.aKe);
            undo.Cells = UndoGroups(state.aKF);
            undo.NumPlays = state.aKb.NumPlays;
            undo.ThisUndoHasNewFaceUp = newFaceUp;
            undo.CVar1 = state.aKb.CVar1;
            List<GenUndoCard> list = new List<GenUndoCard>();
            foreach (CardGroup g in AllPiles(state)) {
                for (int i = 0; i < g.f(); i++) {
                    Card card = g.A(i);
                    GenUndoCard saved = new GenUndoCard();
                    saved.Suit = (sbyte)card.iv;
                    saved.Rank = (sbyte)card.iW;
                    saved.FaceUp = card.iX;
                    saved.Pos = card.Offset;
                    saved.GroupWhere = (short)g.Info.UserData1;
                    saved.GroupPos = (short)i;
                    list.Add(saved);
                }
            }
            undo.Cards = list.ToArray();
            return undo;
        }

        private static GenUndoCardGroup UndoGroup(CardGroup g) {
            GenUndoCardGroup saved = new GenUndoCardGroup();
            saved.MaxCards = g.Info.MaxCards;
            saved.NumCards = g.f();
            saved.Pos = g.Info.Pos;
            return saved;
        }

        private static GenUndoCardGroup[] UndoGroups(CardGroupList list) {
            GenUndoCardGroup[] groups = new GenUndoCardGroup[list.A()];
            for (int i = 0; i < groups.Length; i++) {
                groups[i] = UndoGroup(list.a(i));
            }
            return groups;
        }

        /// <summary>Puts a snapshot back into a state with the same piles.</summary>
        private void RestoreUndo(GameState state, GenUndoDetails undo) {
            GetCards().f();
            foreach (CardGroup g in AllPiles(state)) {
                g.V();
            }
            foreach (GenUndoCard saved in undo.Cards) {
                CardGroup g = GetPile(state, saved.GroupWhere);
                if (g == null) {
                    Log.e("Bad undo pile " + saved.GroupWhere.ToString());
                    continue;
                }
                Card card = g.GetSlot(saved.GroupPos);
                card.iv = (Cards.Suit)saved.Suit;
                card.iW = (Cards.Rank)saved.Rank;
                card.iX = saved.FaceUp;
                card.IsMoving = false;
                if (g.f() <= saved.GroupPos) {
                    g.c((short)(saved.GroupPos + 1));
                }
            }
            foreach (CardGroup g in AllPiles(state)) {
                g.Arrange();
            }
            state.aKb.NumPlays = undo.NumPlays;
            state.aKb.CVar1 = undo.CVar1;
        }

        /// <summary>Records the current state as the newest undo step (later redo steps are dropped).</summary>
        private void PushUndo(bool newFaceUp) {
            if (currentUndo < undoList.Count - 1) {
                undoList.RemoveRange(currentUndo + 1, undoList.Count - currentUndo - 1);
            }
            undoList.Add(MakeUndo(CurrentGameState, newFaceUp));
            currentUndo = undoList.Count - 1;
        }

        private void ClearUndo() {
            undoList.Clear();
            currentUndo = -1;
            lastWasUndo = false;
        }

        public void bC() => ClearUndo();

        /// <summary>
        /// Whether an undo is allowed now. isSingleUndo is set when the player allows one undo
        /// only (that one is then used up until the next move).
        /// </summary>
        public bool A(out bool isSingleUndo) {
            int level = 2;
            if (eq != null && eq.b(true) != null) {
                level = eq.b(true).Misc.UndoLevel;
            }
            isSingleUndo = level == 1;
            if (level <= 0 || currentUndo <= 0) {
                return false;
            }
            if (level == 1 && lastWasUndo) {
                return false;
            }
            return true;
        }

        /// <summary>Undoes the last move when allowed. An undo of a move that turned a card is a cheat undo.</summary>
        public void bG() {
            bool single;
            if (!A(out single) || Br()) {
                return;
            }
            GameState state = CurrentGameState;
            GenUndoDetails undone = undoList[currentUndo];
            currentUndo--;
            RestoreUndo(state, undoList[currentUndo]);
            if (undone.ThisUndoHasNewFaceUp) {
                state.aKb.UndoNumCheats++;
            } else {
                state.aKb.UndoNumNormals++;
            }
            lastWasUndo = true;
            RefreshPlayable();
        }

        /// <summary>Redoes an undone move.</summary>
        public void bg() {
            if (Br() || currentUndo < 0 || currentUndo >= undoList.Count - 1) {
                return;
            }
            currentUndo++;
            RestoreUndo(CurrentGameState, undoList[currentUndo]);
            RefreshPlayable();
        }

        // ---- State checks and per-frame work ----

        /// <summary>Cards are moving, held, or the computer is moving them.</summary>
        public bool Br() {
            return GetCards().H() || FL != 0 || autoPlaying || (CurrentGameState != null && !CurrentGameState.aKG.B());
        }

        /// <summary>The current state is sound: no pile holds more cards than slots, nothing left half held.</summary>
        public bool bs() {
            GameState state = CurrentGameState;
            foreach (CardGroup g in AllPiles(state)) {
                if (g.f() < 0 || g.f() > g.R()) {
                    Log.e("Bad pile " + g.ToString());
                    return false;
                }
            }
            if (!state.aKG.B() && GetPile(state, state.aKG.ajZ) == null) {
                Log.e("Held cards without a pile.");
                return false;
            }
            return true;
        }

        /// <summary>After a state was copied into the current one: lay its cards out and refresh.</summary>
        public void bp() {
            foreach (CardGroup g in AllPiles(CurrentGameState)) {
                g.Arrange();
            }
            RefreshPlayable();
        }

        /// <summary>Clears the cursor and the held cards (the game is reset).</summary>
        public void bJ() {
            FH = -1;
            Fh = -1;
            eO = false;
            autoPlaying = false;
            Fl.Clear();
        }

        /// <summary>Re-places every pile of the current game (space pictures) and lays the cards out.</summary>
        public void BU() {
            foreach (CardGroup g in AllPiles(CurrentGameState)) {
                g.Arrange();
                if (eq != null && eq.k() != null) {
                    eq.k().PlaceGroup(g, false);
                }
            }
        }

        /// <summary>Per frame: the cards move (through the move controller) and autoplay goes on.</summary>
        public void Update() {
            Core2.MoveController anim = GetMoveController();
            if (anim != null) {
                anim.ProcessAutoPlayDelay();
            } else {
                GetCards().G();
            }
        }

        public void bP() => Update();

        /// <summary>On entering the game page: held cards go back and moves end.</summary>
        public void bu() {
            I(false);
            GetCards().f();
        }

        /// <summary>Sets the current game's piles up (no deal) when they are not.</summary>
        public void g(bool place) {
            if (CurrentGame < 0 || CurrentGame >= GameCount) {
                return;
            }
            if (!CurrentGameState.aKa) {
                a(false, null);
            }
            if (place) {
                BU();
            }
        }

        /// <summary>A new game begins: its undo steps start afresh.</summary>
        public void bA() {
            ClearUndo();
            if (CurrentGameState.aKa) {
                PushUndo(false);
            }
            CurrentGameState.aKb.UndoNumCheats = 0;
            CurrentGameState.aKb.UndoNumNormals = 0;
            CurrentGameState.aKb.NumUnusedMoves = 0;
        }

        /// <summary>Back to the menu with a result: the table as it ends is saved as the game's layout (ajW), which the menu shows.</summary>
        public void Bz() {
            I(false);
            GetCards().f();
            if (CurrentGame >= 0 && CurrentGameState.aKa) {
                A(A(bcm.ajW, true), CurrentGameState, false);
            }
        }

        /// <summary>Back to the menu: the game in progress is saved (a won game's save is deleted).</summary>
        public void By() {
            I(false);
            GetCards().f();
            e(true);
        }

        /// <summary>Back to the menu: cursor and autoplay are cleared.</summary>
        public void BB() {
            bJ();
        }

        /// <summary>The player's games options were reset: every saved game of the player is deleted.</summary>
        public void ba() {
            for (int i = 0; i < GameCount; i++) {
                string path = GetSavePath(i, bcm.ajv, false);
                if (path != null && FileStorage.FileExists(path, false)) {
                    FileStorage.DeleteFile(path, false);
                }
            }
        }

        /// <summary>A normal game: not a tutorial and not a replay.</summary>
        public bool bo() {
            return !replayMode && !CurrentGameState.aKb.TutorialGame;
        }

        public void SetReplayMode(bool on) {
            replayMode = on;
        }

        public void ClearReplayMode() {
            replayMode = false;
        }

        /// <summary>Draws every pile of the current game and the held cards (between the cards' begin and end render).</summary>
        public void DrawPiles() {
            Cards cards = GetCards();
            GameState state = CurrentGameState;
            if (!state.aKa) {
                return;
            }
            if (state.aKb.ShowDeck) {
                cards.A(state.aKC);
            }
            if (state.aKb.ShowWaste) {
                cards.A(state.aKc);
            }
            foreach (CardGroup g in state.aKF) {
                cards.A(g);
            }
            foreach (CardGroup g in state.aKd) {
                cards.A(g);
            }
            foreach (CardGroup g in state.aKe) {
                cards.A(g);
            }
            foreach (CardGroup g in state.aKE) {
                cards.A(g);
            }
            if (state.aKb.ShowReserve > 0) {
                foreach (CardGroup g in state.aKD) {
                    cards.A(g);
                }
            }
            cards.A(state.aKG.ajy);
        }

        /// <summary>Frees the table's pictures used while the win shows.</summary>
        public void FreeOverlays() {
            if (eq != null && eq.k() != null) {
                eq.k().ReleaseSpaces();
            }
        }

        // ---- Bonus providers (scoring) ----

        /// <summary>Shorter tableau: 10 for each tableau pile emptied.</summary>
        public int x() {
            int bonus = 0;
            foreach (CardGroup g in CurrentGameState.aKE) {
                if (g.f() == 0) {
                    bonus += 10;
                }
            }
            return bonus;
        }

        /// <summary>Every card removed from the table: +50.</summary>
        public int M() {
            return RemovedCards() * 50;
        }

        /// <summary>Every card removed from the reserves: +50.</summary>
        public int z() {
            int left = 0;
            foreach (CardGroup g in CurrentGameState.aKD) {
                left += g.f();
            }
            return Math.Max(0, CurrentGameState.aKb.TotalCards - left - CurrentGameState.aKC.f()) * 50;
        }

        /// <summary>Poker hands (the table has no poker game): none.</summary>
        public int ap() {
            return 0;
        }

        /// <summary>TriPeaks: +50 for every peak card moved to the waste.</summary>
        public int aT() {
            int left = 0;
            foreach (CardGroup g in CurrentGameState.aKD) {
                left += g.f();
            }
            return (CurrentGameState.aKD.A() - left) * 50;
        }

        /// <summary>Clock: +100 for every hour completed (all four cards face up).</summary>
        public int af() {
            int bonus = 0;
            foreach (CardGroup g in CurrentGameState.aKd) {
                if (g.f() == 4) {
                    bonus += 100;
                }
            }
            return bonus;
        }

        private int RemovedCards() {
            int found = 0;
            foreach (CardGroup g in CurrentGameState.aKd) {
                found += g.f();
            }
            return found;
        }

        // ---- Saved games ----

        private string GetSavePath(int game, bcm kind, bool create) {
            string name = GetGameFileName(game);
            if (name == null) {
                return null;
            }
            switch (kind) {
            case bcm.ajv:
                // A saved game belongs to its player, as the player's game options do.
                App.Options.UserProfile user = eq != null ? eq.GetApp(true) : null;
                return user != null ? user.afV.A(GetFolder("Games", create), name + ".sav", create, false) : GetFolder("Games", create) + "/" + name + ".sav";
            case bcm.ajW:
                return GetFolder("Layouts", create) + "/" + name + ".lay";
            case bcm.ajX:
                return Platform2.AssetsFolder + "/Solitaire/Layouts/" + name + ".lay";
            default:
                return GetFolder("Layouts", create) + "/" + name + ".def";
            }
        }

        private string GetFolder(string sub, bool create) {
            if (eq != null && eq.e() != null) {
                return eq.e().a(sub, create);
            }
            if (create) {
                FileStorage.CreateDirectory(sub, false);
            }
            return sub;
        }

        /// <summary>The file of a kind for the current game.</summary>
        public LabeledText A(bcm kind, bool create) {
            LabeledText file = new LabeledText();
            file.Label = kind == bcm.ajX ? null : (kind == bcm.ajv ? "Games" : "Layouts");
            file.Text = GetSavePath(CurrentGame, kind, create);
            return file;
        }

        /// <summary>Writes a state (and, with withUndo, the undo steps) to a file.</summary>
        public bool A(LabeledText file, GameState state, bool withUndo) {
            if (file == null || StringUtil.A(file.Text) || state == null) {
                Log.B((Log.LogCategory)null);
                return false;
            }
            GenSaveFileData data = new GenSaveFileData();
            data.FileVersion = FileVersion;
            data.GenCompact = ToCompact(state);
            if (withUndo) {
                data.UndoData = new GenSaveFileUndoData();
                data.UndoData.UndoList = undoList.ToArray();
                data.UndoData.CurrentUndo = currentUndo;
            }
            byte[] bytes = Utility.SerializeToBytes(data);
            if (bytes == null) {
                return false;
            }
            return FileStorage.WriteAllBytes(file.Text, bytes);
        }

        /// <summary>
        /// Reads a state from a file into a new state (on cards, or the game's cards); with
        /// withUndo its undo steps become the game's. Null when it cannot be read.
        /// </summary>
        public GameState A(LabeledText file, bool withUndo, Cards cards, bool quiet, out bool loaded) {
            loaded = false;
            if (file == null || StringUtil.A(file.Text) || !FileStorage.FileExists(file.Text, !quiet)) {
                return null;
            }
            byte[] bytes = FileStorage.ReadAllBytes(file.Text);
            if (bytes == null || bytes.Length == 0) {
                return null;
            }
            GenSaveFileData data = Utility.DeserializeFromBytes<GenSaveFileData>(bytes);
            if (data == null || data.GenCompact == null || (int)data.FileVersion != FileVersion) {
                Log.e("Bad saved game " + file.ToString());
                return null;
            }
            GameState state = new GameState(cards ?? GetCards());
            FromCompact(state, data.GenCompact, cards ?? GetCards());
            lastLoadedCode = data.GenCompact.Code;
            if (withUndo && data.UndoData != null && data.UndoData.UndoList != null) {
                undoList = new List<GenUndoDetails>(data.UndoData.UndoList);
                currentUndo = Math.Min(data.UndoData.CurrentUndo, undoList.Count - 1);
            }
            loaded = true;
            return state;
        }

        private GenCompact ToCompact(GameState state) {
            GenCompact compact = new GenCompact();
            compact.Code = BL();
            compact.Vars = state.aKb;
            compact.Time = state.aKA;
            compact.IsOver = state.aKB;
            compact.Deck = state.aKC.ToCompact();
            compact.Waste = state.aKc.ToCompact();
            compact.Reserves = ToCompacts(state.aKD);
            compact.Foundations = ToCompacts(state.aKd);
            compact.Tableaus = ToCompacts(state.aKE);
            compact.Fans = ToCompacts(state.aKe);
            compact.Cells = ToCompacts(state.aKF);
            compact.Deal = state.aKf;
            return compact;
        }

        private static CardGroup.Compact[] ToCompacts(CardGroupList list) {
            CardGroup.Compact[] compacts = new CardGroup.Compact[list.A()];
            for (int i = 0; i < compacts.Length; i++) {
                compacts[i] = list.a(i).ToCompact();
            }
            return compacts;
        }

        private void FromCompact(GameState state, GenCompact compact, Cards cards) {
            state.aKb = compact.Vars;
            state.aKA = compact.Time;
            state.aKB = compact.IsOver;
            state.aKC.FromCompact(ref compact.Deck);
            state.aKc.FromCompact(ref compact.Waste);
            FromCompacts(state.aKD, compact.Reserves, cards);
            FromCompacts(state.aKd, compact.Foundations, cards);
            FromCompacts(state.aKE, compact.Tableaus, cards);
            FromCompacts(state.aKe, compact.Fans, cards);
            FromCompacts(state.aKF, compact.Cells, cards);
            if (compact.Deal != null) {
                state.aKf.CopyFrom(compact.Deal);
            }
            state.aKa = true;
        }

        private static void FromCompacts(CardGroupList list, CardGroup.Compact[] compacts, Cards cards) {
            list.RemoveAll();
            if (compacts == null) {
                return;
            }
            for (int i = 0; i < compacts.Length; i++) {
                list.Add(new CardGroup(cards, ref compacts[i], null));
            }
        }

        /// <summary>The saved game of the current game matches it (code and seed).</summary>
        private bool SavedGameExists() {
            LabeledText file = A(bcm.ajv, false);
            return file.Text != null && FileStorage.FileExists(file.Text, false);
        }

        /// <summary>
        /// Saves the game in progress (save) — a won or unplayed game's save is deleted — or
        /// loads the current game's saved game into the current state (not save). True on success.
        /// </summary>
        public bool e(bool save) {
            if (CurrentGame < 0 || CurrentGame >= GameCount) {
                return false;
            }
            LabeledText file = A(bcm.ajv, save);
            if (save) {
                GameState state = CurrentGameState;
                if (!state.aKa || state.aKB || state.aKb.NumPlays <= 0 || state.aKb.TutorialGame || replayMode) {
                    if (state.aKa && !state.aKb.TutorialGame && !replayMode && FileStorage.FileExists(file.Text, false)) {
                        FileStorage.DeleteFile(file.Text, false);
                    }
                    return false;
                }
                I(false);
                GetCards().f();
                return A(file, state, true);
            }
            bool loaded;
            List<GenUndoDetails> keptUndo = undoList;
            int keptCurrent = currentUndo;
            GameState saved = A(file, true, null, true, out loaded);
            if (!loaded || saved == null) {
                return false;
            }
            if (saved.aKB || lastLoadedCode != BL()) {
                undoList = keptUndo;
                currentUndo = keptCurrent;
                return false;
            }
            List<GenUndoDetails> loadedUndo = undoList;
            int loadedCurrent = currentUndo;
            SetupGame(CurrentGameState);
            SetupGame(BackupGameState);
            SetupGame(ScratchGameState);
            CopyGameState(CurrentGameState, saved, eq != null, false);
            CurrentGameState.aKa = true;
            foreach (CardGroup g in AllPiles(CurrentGameState)) {
                g.Arrange();
            }
            LayoutPiles(CurrentGameState, GetDef(CurrentGame));
            undoList = loadedUndo;
            currentUndo = loadedCurrent;
            if (undoList.Count == 0) {
                PushUndo(false);
            }
            RefreshPlayable();
            return true;
        }

        /// <summary>A content or layout file can be read as a state of the current game.</summary>
        public bool e(string path) {
            LabeledText file = new LabeledText();
            file.Text = path;
            bool loaded;
            List<GenUndoDetails> keptUndo = undoList;
            int keptCurrent = currentUndo;
            GameState state = A(file, false, null, true, out loaded);
            undoList = keptUndo;
            currentUndo = keptCurrent;
            return loaded && state != null && state.aKE.A() <= 52 && state.aKD.A() <= 28 && state.aKd.A() <= 12 && state.aKe.A() <= 64 && state.aKF.A() <= 11;
        }

        /// <summary>
        /// A game can be continued: the current game is in progress (tutorial games only with
        /// includeTutorial), or, with includeSaved, a saved game of it exists.
        /// </summary>
        public bool a(bool includeTutorial, bool includeSaved) {
            GameState state = CurrentGameState;
            bool inProgress = state != null && state.aKa && !state.aKB && state.aKb.NumPlays > 0 && (includeTutorial || !state.aKb.TutorialGame);
            if (!inProgress && includeSaved && CurrentGame >= 0 && CurrentGame < GameCount) {
                inProgress = SavedGameExists();
            }
            return inProgress;
        }

        /// <summary>The deal number of the current game; without any, only for a game started from a number.</summary>
        public uint? F(bool any) {
            GameState state = CurrentGameState;
            if (state == null || !state.aKa || state.aKb.ShuffleSeed == 0u) {
                return null;
            }
            if (!any && !state.aKb.GameStartedWithSeed) {
                return null;
            }
            return state.aKb.ShuffleSeed;
        }
    }
}
