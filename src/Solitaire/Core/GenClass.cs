/*
 * Keeps the solitaire game's state consistent: it checks the current game number and its setup,
 * counts and tallies cards to confirm none are missing, clears or empties a GameState, and copies
 * one GameState into another group by group. It also turns pile ids and pile types into readable
 * names, and it declares the data types used for saves, undo snapshots, deals, game setups and
 * selection rules. CopyGameState is the main path: it clears the target, copies the scalar fields,
 * copies each group through the copy helpers (each of which can refresh through eq.k()), then
 * copies the deck state and the deal. ClampReserveGroups, ValidateGame and GetPileName read the
 * shared CurrentGameState and CurrentGame, so their results depend on whichever game is current
 * when they are called.
 */
using System;
using System.Collections.Generic;
using Common;
using Tutorials;
namespace Solitaire.Core {
    public partial class GenClass {
        /// <summary>
        /// Returns true only when both cards are non-null, both have iX set, their iv values are
        /// equal and A accepts their iW values. The checks run in that order, and the first one
        /// that fails returns false.
        /// </summary>
        public bool CanPairCards(CardsCore.Card first, CardsCore.Card second) {
            if (first == null || second == null) {
                Log.B((Log.LogCategory)null);
                return false;
            }
            // A null card is handled above before any member is read, so this line and the lines
            // after it can dereference both cards.
            if (!first.iX || !second.iX) {
                return false;
            }
            if (first.iv != second.iv) {
                return false;
            }
            if (!A(first.iW, second.iW)) {
                return false;
            }
            return true;
        }
        public bool IsCurrentGameValid() {
            // The range check must come before the GameSetups index below, because CurrentGame is
            // -1 after ResetGame and would otherwise throw. For example, with GameCount 10, values
            // 0 to 9 pass and -1 or 10 stop here.
            if (CurrentGame < 0 || CurrentGame >= GameCount) {
                Log.e("Invalid game num " + CurrentGame.ToString() + " (" + GameCount.ToString() + ")");
                return false;
            }
            if (GameSetups[CurrentGame] == null) {
                Log.e("Games are not setup.");
                return false;
            }
            if (StringUtil.A(GameSetups[CurrentGame].FileName)) {
                Log.e("Filename not setup for game num " + CurrentGame.ToString() + " (" + GameCount.ToString() + ")");
                return false;
            }
            // Once the game number, its setup and its file name all pass, the result is the
            // setup's IsSaveable flag. That flag comes from the isSaveable constructor argument
            // being greater than zero.
            return GameSetups[CurrentGame].IsSaveable;
        }
        /// <summary>
        /// Returns how many reserve groups to save. A positive ReservesNumGroupsForSave is clamped
        /// between aKD.A() as the floor and aKD.a() as the ceiling. Zero or a negative value
        /// returns aKD.A() unchanged. For example, with A() 3 and a() 8, a stored 5 gives 5, a
        /// stored 1 gives 3 and a stored 10 gives 8. The floor is tested first, so it wins if A()
        /// exceeds a(). With no argument, CurrentGameState is used.
        /// </summary>
        public int ClampReserveGroups(GameState state = null) {
            if (state != null) {
                if (state.aKb.ReservesNumGroupsForSave > 0) {
                    if (state.aKb.ReservesNumGroupsForSave < state.aKD.A()) {
                        Log.c((Log.LogCategory)null);
                        return state.aKD.A();
                    } else if (state.aKb.ReservesNumGroupsForSave > state.aKD.a()) {
                        Log.c((Log.LogCategory)null);
                        return state.aKD.a();
                    }
                    return state.aKb.ReservesNumGroupsForSave;
                } else {
                    return state.aKD.A();
                }
            } else {
                if (CurrentGameState.aKb.ReservesNumGroupsForSave > 0) {
                    if (CurrentGameState.aKb.ReservesNumGroupsForSave < CurrentGameState.aKD.A()) {
                        Log.c((Log.LogCategory)null);
                        return CurrentGameState.aKD.A();
                    } else if (CurrentGameState.aKb.ReservesNumGroupsForSave > CurrentGameState.aKD.a()) {
                        Log.c((Log.LogCategory)null);
                        return CurrentGameState.aKD.a();
                    }
                    return CurrentGameState.aKb.ReservesNumGroupsForSave;
                } else {
                    return CurrentGameState.aKD.A();
                }
            }
        }
        /// <summary>
        /// Resets every group, list, deck and deal in the state, then sets aKA to 0, aKa and aKB to
        /// false, and aKb to a default GenVars. ValidateGame rejects a state whose aKa is false
        /// ("No init."), so a cleared state fails validation until aKa is set again.
        /// </summary>
        public void ClearGameState(GameState state) {
            if (state == null) {
                Log.e("Invalid parameter.");
                return;
            }
            state.aKC.d(true);
            state.aKc.d(true);
            state.aKD.C();
            state.aKd.C();
            state.aKE.C();
            state.aKe.C();
            state.aKF.C();
            state.aKf.ResetDeal();
            state.aKG.b();
            state.aKA = 0f;
            state.aKa = false;
            state.aKB = false;
            state.aKb = default(GenVars);
        }
        /// <summary>
        /// Calls a different member on each part than ClearGameState does. Empties the groups, the
        /// deal's Cards and the deck's ajy, but leaves aKA, aKa, aKB and aKb untouched.
        /// </summary>
        public void EmptyGameState(GameState state) {
            if (state == null) {
                Log.e("Invalid parameter.");
                return;
            }
            state.aKC.V();
            state.aKc.V();
            state.aKD.b();
            state.aKd.b();
            state.aKE.b();
            state.aKe.b();
            state.aKF.b();
            state.aKf.Cards.A();
            state.aKG.ajy.V();
        }
        /// <summary>
        /// Copies source into target one part at a time. With clearFirst, target is cleared first,
        /// so its scalar fields and groups start from their reset values. refreshView is passed to
        /// every group copy. Returns false, with nothing changed, if either state is null.
        /// </summary>
        public bool CopyGameState(GameState target, in GameState source, bool refreshView = true, bool clearFirst = true) {
            if (source == null || target == null) {
                Log.B((Log.LogCategory)null);
                return false;
            }
            if (clearFirst) {
                ClearGameState(target);
            }
            target.aKA = source.aKA;
            target.aKa = source.aKa;
            target.aKB = source.aKB;
            // The scalar fields are copied before the groups, so aKb in target already matches
            // source while the lists are being copied.
            target.aKb = source.aKb;
            bool includeReserves = true;
            // ClampReserveGroups is called without an argument, so the decision reads
            // CurrentGameState and not source or target. When it gives more than 0, the aKD list
            // is copied with includeGroups set to false.
            if (ClampReserveGroups() > 0) {
                includeReserves = false;
            }
            CopyCardGroup(target.aKC, source.aKC, refreshView);
            CopyCardGroup(target.aKc, source.aKc, refreshView);
            CopyCardGroupList(target.aKD, source.aKD, includeReserves, refreshView);
            CopyCardGroupList(target.aKd, source.aKd, true, refreshView);
            CopyCardGroupList(target.aKE, source.aKE, true, refreshView);
            CopyCardGroupList(target.aKe, source.aKe, true, refreshView);
            CopyCardGroupList(target.aKF, source.aKF, true, refreshView);
            CopyDeckState(target.aKG, source.aKG, refreshView);
            CopyDeal(target.aKf, source.aKf);
            // bp() runs only when the copy went into the very object held as CurrentGameState, not
            // into an equal copy of it. Copies into the backup or scratch states skip it.
            if (ReferenceEquals(target, CurrentGameState)) {
                bp();
            }
            return true;
        }
        /// <summary>
        /// Copies only the four scalar fields, aKA, aKa, aKB and aKb, and leaves every card group
        /// in target as it was.
        /// </summary>
        public bool CopyGameVars(GameState target, GameState source) {
            if (source == null || target == null) {
                Log.B((Log.LogCategory)null);
                return false;
            }
            target.aKA = source.aKA;
            target.aKa = source.aKa;
            target.aKB = source.aKB;
            target.aKb = source.aKb;
            return true;
        }
        public void CopyCardGroupList(CardGroupList target, in CardGroupList source, bool includeGroups, bool refreshView) {
            if (target == null || source == null) {
                Log.B((Log.LogCategory)null);
                return;
            }
            // includeGroups is passed straight through, and the other four options are always
            // true. After the copy, refreshView makes eq.k().A run once for each group in
            // target.Jp.
            target.A(source, includeGroups, true, true, true, true);
            if (refreshView) {
                foreach (CardsCore.CardGroup group in target.Jp) {
                    eq.k().A(group, false);
                }
            }
        }
        public void CopyCardGroup(CardsCore.CardGroup target, in CardsCore.CardGroup source, bool refreshView) {
            if (target == null || source == null) {
                Log.B((Log.LogCategory)null);
                return;
            }
            target.A(source, true, true, true, true);
            if (refreshView) {
                eq.k().A(target, false);
            }
        }
        /// <summary>
        /// Copies ajZ by assignment and copies ajz and ajy through their own A methods. Only ajy is
        /// passed to eq.k() when refreshView is set.
        /// </summary>
        public void CopyDeckState(DeckStateType target, in DeckStateType source, bool refreshView) {
            if (target == null || source == null) {
                Log.B((Log.LogCategory)null);
                return;
            }
            target.ajZ = source.ajZ;
            target.ajz.A(source.ajz);
            target.ajy.A(source.ajy, true, true, true, true);
            if (refreshView) {
                eq.k().A(target.ajy, false);
            }
        }
        /// <summary>
        /// A null on either side returns early; the copy itself is Deal.CopyFrom.
        /// </summary>
        public void CopyDeal(Deal target, in Deal source) {
            if (target == null || source == null) {
                Log.B((Log.LogCategory)null);
                return;
            }
            target.CopyFrom(source);
        }
        /// <summary>
        /// When validation passes, or when it fails and quitOnFailure is false, the result of
        /// ValidateGame is returned unchanged. Only a failure with quitOnFailure set makes the
        /// three calls below, which include passing a fixed title and message to eS.a, and then
        /// returns false.
        /// </summary>
        public bool ValidateGameOrQuit(string context, bool quitOnFailure = false) {
            bool valid = ValidateGame(context);
            if (valid || !quitOnFailure) {
                return valid;
            }
            eq.L().A(GameMenu.GameEventKind.akp);
            eq.bvp(false).C().n();
            eS.a("SORRY!", "Due to an internal problem (cards missing) your game had to be quit.\n\nPlease start a new game.");
            return false;
        }
        /// <summary>
        /// Checks the current state in stages: the aKa flag, then bs(), then a TotalCards of 52,
        /// 104 or 156 (one, two or three decks), then the card count summed over every group and
        /// list. When the deal's Cards group is empty, it also checks a per-card tally. Every
        /// failure returns false after a Log.e call that carries context.
        /// </summary>
        public bool ValidateGame(string context) {
            GameState state = CurrentGameState;
            if (!state.aKa) {
                Log.e("No init.");
                return false;
            }
            // One byte per slot for the 52 indexes built in TallyGroup below. Each slot is
            // expected to reach the deck count, for example 2 for every slot when TotalCards is
            // 104.
            byte[] cardCounts = new byte[52];
            if (!bs()) {
                Log.e("[" + context + "] Not Ok");
                return false;
            }
            int decks;
            if (state.aKb.TotalCards == 52) {
                decks = 1;
            } else if (state.aKb.TotalCards == 104) {
                decks = 2;
            } else if (state.aKb.TotalCards == 156) {
                decks = 3;
            } else {
                Log.e("[" + context + "] Total Cards: " + state.aKb.TotalCards.ToString());
                return false;
            }
            // Adds NumCards from each group a(i) for i from 0 up to A(). The tally helpers below
            // use the same bounds.
            int CountInList(CardGroupList list) {
                int count = 0;
                for (int i = 0; i < list.A(); i++) {
                    count += list.a(i).Jk.NumCards;
                }
                return count;
            }
            int present = state.aKC.Jk.NumCards + state.aKc.Jk.NumCards + state.aKG.ajy.Jk.NumCards;
            present += CountInList(state.aKF);
            present += CountInList(state.aKe);
            present += CountInList(state.aKE);
            present += CountInList(state.aKd);
            present += CountInList(state.aKD);
            int expected = state.aKb.TotalCards;
            // The half-deck and full-deck games allow a second total of 26 or 52 cards. If both
            // game numbers were equal, the full-deck value of 52 would win, because it is assigned
            // last.
            if (CurrentGame == GameNumHalfDeck) {
                expected = 26;
            }
            if (CurrentGame == GameNumFullDeck) {
                expected = 52;
            }
            // The count passes if it matches either TotalCards or the adjusted expected value. For
            // example, with TotalCards 52 in the half-deck game, 26 or 52 cards present both pass,
            // while 40 fails.
            if (present != state.aKb.TotalCards && present != expected) {
                Log.e("[" + context + "] Total Cards Present " + present.ToString() + " != " + expected.ToString() + ".");
                return false;
            }
            // The per-card tally runs only when the deal's Cards group has Length zero; otherwise
            // the total count above is the last check.
            if (state.aKf.Cards.Length == 0) {
                void TallyGroup(CardsCore.CardGroup group) {
                    for (int j = 0; j < group.Jk.NumCards; j++) {
                        // The slot is G() times RanksPerSuit plus f() minus one, so an f() of 1
                        // lands on the first slot of its block.
                        cardCounts[group.A(j).G() * RanksPerSuit + group.A(j).f() - 1]++;
                    }
                }
                void TallyList(CardGroupList list) {
                    for (int i = 0; i < list.A(); i++) {
                        TallyGroup(list.a(i));
                    }
                }
                TallyGroup(state.aKC);
                TallyGroup(state.aKc);
                TallyGroup(state.aKG.ajy);
                TallyList(state.aKF);
                TallyList(state.aKe);
                TallyList(state.aKE);
                TallyList(state.aKd);
                TallyList(state.aKD);
                // Mismatched slots set failed instead of returning at once, so every bad slot gets
                // its own Log.e line before the method returns false.
                bool failed = false;
                for (int i = 0; i < 52; i++) {
                    if (cardCounts[i] == decks) {
                        continue;
                    }
                    // The half-deck and full-deck games accept an absent card (count 0), but any
                    // other count that differs from decks still fails.
                    if ((CurrentGame == GameNumHalfDeck || CurrentGame == GameNumFullDeck) && cardCounts[i] == 0) {
                        continue;
                    }
                    // These six game numbers accept any count, so no card mismatch in them fails
                    // the check.
                    if (CurrentGame == SkipCardCheckGameA || CurrentGame == SkipCardCheckGameB || CurrentGame == SkipCardCheckGameC || CurrentGame == SkipCardCheckGameD || CurrentGame == SkipCardCheckGameE || CurrentGame == SkipCardCheckGameF) {
                        continue;
                    }
                    Log.e("[" + context + "] Card " + i.ToString() + ": " + cardCounts[i].ToString());
                    failed = true;
                }
                if (failed) {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Maps a pile id to a label. Each kind has a base id, which names the whole kind, and ids
        /// just above the base, which are numbered by their offset. For example, 203 with aKE.A()
        /// of 5 gives "Tableau 3", 205 gives "Unknown (205)", and 203 with cardIndex 2 gives
        /// "Tableau 3:2". Deck (400) and Waste (500) match their exact id only.
        /// </summary>
        public string GetPileName(int pileId, int cardIndex = -1) {
            string name = null;
            if (pileId == FoundationBase) {
                name = "Foundation";
            } else if (pileId > FoundationBase && pileId < FoundationBase + CurrentGameState.aKd.A()) {
                name = "Foundation " + (pileId - FoundationBase).ToString();
            } else if (pileId == 100) {
                name = "Cell";
            } else if (pileId > 100 && pileId < 100 + CurrentGameState.aKF.A()) {
                name = "Cell " + (pileId - 100).ToString();
            } else if (pileId == 200) {
                name = "Tableau";
            } else if (pileId > 200 && pileId < 200 + CurrentGameState.aKE.A()) {
                name = "Tableau " + (pileId - 200).ToString();
            } else if (pileId == 300) {
                name = "Fan";
            } else if (pileId > 300 && pileId < 300 + CurrentGameState.aKe.A()) {
                name = "Fan " + (pileId - 300).ToString();
            } else if (pileId == 400) {
                name = "Deck";
            } else if (pileId == 500) {
                name = "Waste";
            } else if (pileId == 600) {
                name = "Reserve";
            } else if (pileId > 600 && pileId < 600 + CurrentGameState.aKD.A()) {
                name = "Reserve " + (pileId - 600).ToString();
            }
            // Only an id outside every branch leaves name null here; such an id is shown as
            // Unknown with the raw number.
            if (StringUtil.A(name)) {
                name = "Unknown (" + pileId.ToString() + ")";
            }
            if (cardIndex >= 0) {
                name = name + ":" + cardIndex.ToString();
            }
            return name;
        }
        /// <summary>
        /// A null pileType gives "Unset". Values outside the seven listed cases give Unknown with
        /// the value's ToString. A cardIndex of 0 or more appends ":" and the index, as GetPileName
        /// does.
        /// </summary>
        public string GetPileTypeName(PileType? pileType, int cardIndex = -1) {
            string name;
            if (!pileType.HasValue) {
                name = "Unset";
            } else {
                switch (pileType.Value) {
                case PileType.aJw:
                    name = "Foundation";
                    break;
                case PileType.aJX:
                    name = "Cell";
                    break;
                case PileType.aJx:
                    name = "Tableau";
                    break;
                case PileType.aJY:
                    name = "Fan";
                    break;
                case PileType.aJy:
                    name = "Deck";
                    break;
                case PileType.aJZ:
                    name = "Waste";
                    break;
                case PileType.aJz:
                    name = "Reserve";
                    break;
                default:
                    name = "Unknown (" + pileType.ToString() + ")";
                    break;
                }
            }
            if (cardIndex >= 0) {
                name = name + ":" + cardIndex.ToString();
            }
            return name;
        }
        /// <summary>
        /// Clears the current, backup and scratch states. It then sets CurrentGame to -1, so
        /// IsCurrentGameValid returns false until a game number is set again. bC() and bJ() run
        /// last, after all of this reset.
        /// </summary>
        public void ResetGame() {
            ClearGameState(CurrentGameState);
            ClearGameState(BackupGameState);
            ClearGameState(ScratchGameState);
            DeckState.ajy.d(true);
            CurrentGame = -1;
            bC();
            bJ();
        }
        private static int[] SavedIndices = { -1, -1, -1 };
        /// <summary>
        /// True only when both the game code matches BL() and the seed matches the current state's
        /// ShuffleSeed. The same code with a different shuffle counts as a different game.
        /// </summary>
        private bool IsSameOngoingGame(OngoingGame game) {
            return game.GameCode == BL() && game.GameSeed == CurrentGameState.aKb.ShuffleSeed;
        }
        private class GroupData {
            public byte[] Bytes;
        }
        private class GroupDataSet {
            public GroupData[] Groups;
        }
        public class OngoingGames {
            public float Version;
            public List<OngoingGame> Games;
        }
        public class OngoingGame {
            public GameCode GameCode;
            public uint GameSeed;
        }
        public class ConfigEntry {
            public string Title;
            public int Number;
            public string Description;
            public string[] Tags;
            public ConfigEntry(string title, int number, string description) {
                Title = title;
                Number = number;
                Description = description;
                Tags = new string[0];
            }
        }
        public class ConfigSection {
            public string Name;
            public string Label;
            public List<ConfigEntry> Entries = new List<ConfigEntry>();
        }
        public partial class GameSetup {
            public string FileName;
            public GameCode Code;
            public GameRules Kind;
            public short TableauCount;
            public short FoundationCount;
            public short CellCount;
            public short WasteCount;
            public bool HasReserves;
            public bool IsSaveable;
            public bool[] ColumnFlags = new bool[4];
            public short[] Rules = new short[16];
            public GameSetup() {
            }
            /// <summary>
            /// Each sbyte flag becomes true only when it is greater than 0, so 0 and negative
            /// values both give false. Rules not passed stay 0.
            /// </summary>
            public GameSetup(string fileName, GameCode code, GameRules kind, short tableauCount, short foundationCount, short cellCount, short wasteCount, sbyte column0, sbyte column1, sbyte column2, sbyte column3, sbyte hasReserves, sbyte isSaveable, short rule0 = 0, short rule1 = 0, short rule2 = 0, short rule3 = 0, short rule4 = 0, short rule5 = 0, short rule6 = 0, short rule7 = 0, short rule8 = 0, short rule9 = 0, short rule10 = 0, short rule11 = 0, short rule12 = 0, short rule13 = 0, short rule14 = 0, short rule15 = 0) {
                FileName = fileName;
                Code = code;
                Kind = kind;
                TableauCount = tableauCount;
                FoundationCount = foundationCount;
                CellCount = cellCount;
                WasteCount = wasteCount;
                ColumnFlags[0] = column0 > 0;
                ColumnFlags[1] = column1 > 0;
                ColumnFlags[2] = column2 > 0;
                ColumnFlags[3] = column3 > 0;
                HasReserves = hasReserves > 0;
                IsSaveable = isSaveable > 0;
                Rules[0] = rule0;
                Rules[1] = rule1;
                Rules[2] = rule2;
                Rules[3] = rule3;
                Rules[4] = rule4;
                Rules[5] = rule5;
                Rules[6] = rule6;
                Rules[7] = rule7;
                Rules[8] = rule8;
                Rules[9] = rule9;
                Rules[10] = rule10;
                Rules[11] = rule11;
                Rules[12] = rule12;
                Rules[13] = rule13;
                Rules[14] = rule14;
                Rules[15] = rule15;
            }
            /// <summary>
            /// After the member copy, ColumnFlags and Rules are replaced by new arrays filled from
            /// source, so this setup never holds source's array objects. A null array in source is
            /// replaced by a fresh default of 4 or 16 entries.
            /// </summary>
            internal void CopyFrom(in GameSetup source) {
                Utility.CopyMembersFrom<GameSetup>(this, source);
                if (source.ColumnFlags != null) {
                    ColumnFlags = new bool[source.ColumnFlags.Length];
                    for (int i = 0; i < source.ColumnFlags.Length; i++) {
                        ColumnFlags[i] = source.ColumnFlags[i];
                    }
                } else {
                    ColumnFlags = new bool[4];
                }
                if (source.Rules != null) {
                    Rules = new short[source.Rules.Length];
                    for (int i = 0; i < source.Rules.Length; i++) {
                        Rules[i] = source.Rules[i];
                    }
                } else {
                    Rules = new short[16];
                }
            }
        }
        private class CardLocation {
            public short PileId;
            public CardGroupList Groups;
            public CardsCore.CardGroup Group;
            public short GroupIndex;
            public short CardIndex;
            public CardsCore.Card Card;
            /// <summary>
            /// Validates the location in steps, and each failed step downgrades it instead of
            /// throwing. A bad group index, or a Group that is not the object at
            /// Groups.a(GroupIndex), clears the group. A card index with no group, or one at or
            /// beyond Group.f(), becomes -1. Card is set only when a valid index remains.
            /// </summary>
            public CardLocation(short pileId, CardGroupList groups, CardsCore.CardGroup group, short groupIndex, short cardIndex) {
                PileId = pileId;
                Groups = groups;
                Group = group;
                GroupIndex = groupIndex;
                CardIndex = cardIndex;
                if (Groups != null) {
                    if (GroupIndex < 0 || GroupIndex >= Groups.A()) {
                        Log.e(string.Format("Bad group num {0}.", GroupIndex));
                        Groups = null;
                        Group = null;
                        GroupIndex = -1;
                    }
                }
                // When the index check above has already cleared Groups, this test is skipped, so
                // a.(-1) is never read.
                if (Groups != null && !ReferenceEquals(Group, Groups.a(GroupIndex))) {
                    Log.e("Bad group.");
                    Groups = null;
                    Group = null;
                    GroupIndex = -1;
                }
                if (Group == null && CardIndex >= 0) {
                    Log.e("No group.");
                    CardIndex = -1;
                }
                if (Group != null && CardIndex >= 0 && CardIndex >= Group.f()) {
                    Log.e(string.Format("Bad card num {0}.", CardIndex));
                    CardIndex = -1;
                }
                if (CardIndex >= 0) {
                    Card = Group.B(CardIndex);
                }
            }
            /// <summary>
            /// Card is included only when the constructor managed to resolve it; otherwise the text
            /// ends with the group.
            /// </summary>
            public override string ToString() {
                if (Card != null) {
                    return string.Format("{0}:{1}:{2} {3}:{4}", PileId, GroupIndex, CardIndex, Group, Card);
                }
                return string.Format("{0}:{1}:{2} {3}", PileId, GroupIndex, CardIndex, Group);
            }
        }
        public class GroupPosition {
            public CardsCore.CardGroup Pile;
            public short Index;
            public short Offset;
        }
        public class GroupSlot {
            public CardsCore.CardGroup Pile;
            public short Index;
            public short Offset;
        }
        /// <summary>
        /// The ProtoMember numbers are the field tags written to save files. Renumbering or reusing
        /// a tag would change how data saved earlier is read back.
        /// </summary>
        [ProtoBuf.ProtoContract]
        private class GenSaveFileData {
            [ProtoBuf.ProtoMember(1)]
            public float FileVersion;
            [ProtoBuf.ProtoMember(2)]
            public GenCompact GenCompact;
            [ProtoBuf.ProtoMember(3)]
            public GenSaveFileUndoData UndoData;
        }
        [ProtoBuf.ProtoContract]
        public class GenSaveFileUndoData {
            [ProtoBuf.ProtoMember(1)]
            public GenUndoDetails[] UndoList;
            [ProtoBuf.ProtoMember(2)]
            public int CurrentUndo;
            /// <summary>
            /// Each undo entry is rebuilt through the GenUndoDetails copy constructor, so this
            /// instance ends up with its own entry objects. A null source list gives a null
            /// UndoList.
            /// </summary>
            public void CopyFrom(GenSaveFileUndoData source) {
                if (source.UndoList != null) {
                    UndoList = new GenUndoDetails[source.UndoList.Length];
                    for (int i = 0; i < UndoList.Length; i++) {
                        UndoList[i] = new GenUndoDetails(source.UndoList[i]);
                    }
                } else {
                    UndoList = null;
                }
                CurrentUndo = source.CurrentUndo;
            }
        }
        /// <summary>
        /// ToString adds the label in square brackets in front of Text only when
        /// StringUtil.a(Label) is true; otherwise Text is returned alone.
        /// </summary>
        public class LabeledText {
            public string Label;
            public string Text;
            public override string ToString() {
                if (StringUtil.a(Label)) {
                    return "[" + Label + "]" + Text;
                }
                return Text;
            }
        }
        [ProtoBuf.ProtoContract]
        public struct GenUndoCard {
            [ProtoBuf.ProtoMember(1)]
            public sbyte Suit;
            [ProtoBuf.ProtoMember(2)]
            public sbyte Rank;
            [ProtoBuf.ProtoMember(3)]
            public bool FaceUp;
            [ProtoBuf.ProtoMember(4)]
            public Engine.SerializableVector3 Pos;
            [ProtoBuf.ProtoMember(5)]
            public short GroupWhere;
            [ProtoBuf.ProtoMember(6)]
            public short GroupPos;
            public GenUndoCard(GenUndoCard other) {
                Suit = other.Suit;
                Rank = other.Rank;
                FaceUp = other.FaceUp;
                Pos = other.Pos;
                GroupWhere = other.GroupWhere;
                GroupPos = other.GroupPos;
            }
        }
        [ProtoBuf.ProtoContract]
        public struct GenUndoCardGroup {
            [ProtoBuf.ProtoMember(1)]
            public short MaxCards;
            [ProtoBuf.ProtoMember(2)]
            public short NumCards;
            [ProtoBuf.ProtoMember(3)]
            public Engine.SerializableVector3 Pos;
            public GenUndoCardGroup(GenUndoCardGroup other) {
                MaxCards = other.MaxCards;
                NumCards = other.NumCards;
                Pos = other.Pos;
            }
        }
        [ProtoBuf.ProtoContract]
        public class GenUndoDetails {
            [ProtoBuf.ProtoMember(1)]
            public short NumFoundations;
            [ProtoBuf.ProtoMember(2)]
            public short NumTableaus;
            [ProtoBuf.ProtoMember(3)]
            public short NumFans;
            [ProtoBuf.ProtoMember(4)]
            public short NumReserves;
            [ProtoBuf.ProtoMember(5)]
            public short NumCells;
            [ProtoBuf.ProtoMember(6)]
            public GenUndoCardGroup Deck;
            [ProtoBuf.ProtoMember(7)]
            public GenUndoCardGroup Waste;
            [ProtoBuf.ProtoMember(8)]
            public GenUndoCardGroup[] Reserves = new GenUndoCardGroup[0];
            [ProtoBuf.ProtoMember(9)]
            public GenUndoCardGroup[] Foundations = new GenUndoCardGroup[0];
            [ProtoBuf.ProtoMember(10)]
            public GenUndoCardGroup[] Tableaus = new GenUndoCardGroup[0];
            [ProtoBuf.ProtoMember(11)]
            public GenUndoCardGroup[] Fans = new GenUndoCardGroup[0];
            [ProtoBuf.ProtoMember(12)]
            public GenUndoCardGroup[] Cells = new GenUndoCardGroup[0];
            [ProtoBuf.ProtoMember(13)]
            public int NumPlays;
            [ProtoBuf.ProtoMember(14)]
            public bool ThisUndoHasNewFaceUp;
            [ProtoBuf.ProtoMember(15)]
            public GenUndoCard[] Cards = new GenUndoCard[0];
            [ProtoBuf.ProtoMember(16)]
            public sbyte CVar1;
            public GenUndoDetails() {
            }
            /// <summary>
            /// Each array is rebuilt entry by entry. When an array in other is null, the array is
            /// left at its field initializer, so the copy holds an empty array and not null.
            /// </summary>
            public GenUndoDetails(GenUndoDetails other) {
                NumFoundations = other.NumFoundations;
                NumTableaus = other.NumTableaus;
                NumFans = other.NumFans;
                NumReserves = other.NumReserves;
                NumCells = other.NumCells;
                Deck = new GenUndoCardGroup(other.Deck);
                Waste = new GenUndoCardGroup(other.Waste);
                if (other.Reserves != null) {
                    Reserves = new GenUndoCardGroup[other.Reserves.Length];
                    for (int i = 0; i < Reserves.Length; i++) {
                        Reserves[i] = new GenUndoCardGroup(other.Reserves[i]);
                    }
                }
                if (other.Foundations != null) {
                    Foundations = new GenUndoCardGroup[other.Foundations.Length];
                    for (int i = 0; i < Foundations.Length; i++) {
                        Foundations[i] = new GenUndoCardGroup(other.Foundations[i]);
                    }
                }
                if (other.Tableaus != null) {
                    Tableaus = new GenUndoCardGroup[other.Tableaus.Length];
                    for (int i = 0; i < Tableaus.Length; i++) {
                        Tableaus[i] = new GenUndoCardGroup(other.Tableaus[i]);
                    }
                }
                if (other.Fans != null) {
                    Fans = new GenUndoCardGroup[other.Fans.Length];
                    for (int i = 0; i < Fans.Length; i++) {
                        Fans[i] = new GenUndoCardGroup(other.Fans[i]);
                    }
                }
                if (other.Cells != null) {
                    Cells = new GenUndoCardGroup[other.Cells.Length];
                    for (int i = 0; i < Cells.Length; i++) {
                        Cells[i] = new GenUndoCardGroup(other.Cells[i]);
                    }
                }
                NumPlays = other.NumPlays;
                ThisUndoHasNewFaceUp = other.ThisUndoHasNewFaceUp;
                if (other.Cards != null) {
                    Cards = new GenUndoCard[other.Cards.Length];
                    for (int i = 0; i < Cards.Length; i++) {
                        Cards[i] = new GenUndoCard(other.Cards[i]);
                    }
                }
                CVar1 = other.CVar1;
            }
        }
        public class SnapshotCardGroup : CardsCore.CardGroup {
            public SnapshotCardGroup() : base((CardsCore.Cards)null, (string)null) {
            }
            public SnapshotCardGroup(CardsCore.Cards cards) : base(cards, (string)null) {
            }
            /// <summary>
            /// compact arrives as a by-value parameter and is then passed by ref to the base
            /// constructor, so changes the base makes to it never reach the caller's value.
            /// </summary>
            public SnapshotCardGroup(CardsCore.Cards cards, CardsCore.CardGroup.Compact compact) : base(cards, ref compact, (string)null) {
            }
        }
        public class WorkingCardGroup : CardsCore.CardGroup {
            public WorkingCardGroup() : base((CardsCore.Cards)null, (string)null) {
            }
            public WorkingCardGroup(CardsCore.Cards cards) : base(cards, (string)null) {
            }
            public WorkingCardGroup(CardsCore.Cards cards, CardsCore.CardGroup.Compact compact) : base(cards, ref compact, (string)null) {
            }
        }
        [ProtoBuf.ProtoContract]
        public class Deal {
            /// <summary>
            /// With OverwriteList set, protobuf-net replaces Place when reading, instead of
            /// appending to the 156-entry array the constructor creates.
            /// </summary>
            [ProtoBuf.ProtoMember(1, OverwriteList = true)]
            public int[] Place;
            [ProtoBuf.ProtoMember(2)]
            public CardsCore.CardFacedBasicGroup Cards;
            [ProtoBuf.ProtoMember(3)]
            public DealType Type;
            [ProtoBuf.ProtoMember(4)]
            public bool FirstCardToFoundation;
            [ProtoBuf.ProtoMember(5)]
            public float Speed;
            public Deal(CardsCore.Cards cards) {
                Cards = new CardsCore.CardFacedBasicGroup(0);
                Place = new int[156];
            }
            public Deal() {
                Cards = new CardsCore.CardFacedBasicGroup(0);
                Place = new int[156];
            }
            /// <summary>
            /// A null source, an empty Place or a null Cards returns early. Place and Cards then
            /// stay null and the other fields keep their defaults.
            /// </summary>
            public Deal(Deal other) {
                if (other == null) {
                    Log.B((Log.LogCategory)null);
                    return;
                }
                if (other.Place.Length == 0 || other.Cards == null) {
                    Log.h(null);
                    return;
                }
                Place = new int[other.Place.Length];
                for (int i = 0; i < other.Place.Length; i++) {
                    Place[i] = other.Place[i];
                }
                Cards = new CardsCore.CardFacedBasicGroup(other.Cards);
                Type = other.Type;
                FirstCardToFoundation = other.FirstCardToFoundation;
                Speed = other.Speed;
            }
            /// <summary>
            /// Place is reallocated only when its length differs from the source's, and otherwise
            /// reused and overwritten. Cards is filled through its own A method instead of being
            /// replaced. The same null and empty checks as the copy constructor leave this deal
            /// unchanged.
            /// </summary>
            public void CopyFrom(Deal other) {
                if (other == null) {
                    Log.B((Log.LogCategory)null);
                    return;
                }
                if (other.Place.Length == 0 || other.Cards == null) {
                    Log.h(null);
                    return;
                }
                if (other.Place.Length != Place.Length) {
                    Place = new int[other.Place.Length];
                }
                for (int i = 0; i < other.Place.Length; i++) {
                    Place[i] = other.Place[i];
                }
                Cards.A(other.Cards);
                Type = other.Type;
                FirstCardToFoundation = other.FirstCardToFoundation;
                Speed = other.Speed;
            }
            /// <summary>
            /// Only Cards and Place are reset. Type, FirstCardToFoundation and Speed keep their
            /// values.
            /// </summary>
            public void ResetDeal() {
                Cards.A();
                Place = new int[156];
            }
        }
        [ProtoBuf.ProtoContract]
        public struct SelectionRule {
            [ProtoBuf.ProtoMember(1)]
            public short CellRule;
            [ProtoBuf.ProtoMember(2)]
            public short FoundationRule;
            [ProtoBuf.ProtoMember(3)]
            public short TableauRule;
            [ProtoBuf.ProtoMember(4)]
            public short TableauSpaceRule;
            [ProtoBuf.ProtoMember(5)]
            public short FanRule;
            [ProtoBuf.ProtoMember(6)]
            public short FanSpaceRule;
            [ProtoBuf.ProtoMember(7)]
            public short DeckRule;
            [ProtoBuf.ProtoMember(8)]
            public short WasteRule;
            [ProtoBuf.ProtoMember(9)]
            public short WasteSpaceRule;
            [ProtoBuf.ProtoMember(10)]
            public short ReserveRule;
            /// <summary>
            /// Compares all ten rule fields and returns false at the first one that differs. The in
            /// modifier passes other as a read-only reference, so the struct is not copied for the
            /// call.
            /// </summary>
            public bool IsSameAs(in SelectionRule other) {
                if (CellRule != other.CellRule) {
                    return false;
                }
                if (FoundationRule != other.FoundationRule) {
                    return false;
                }
                if (TableauRule != other.TableauRule) {
                    return false;
                }
                if (TableauSpaceRule != other.TableauSpaceRule) {
                    return false;
                }
                if (FanRule != other.FanRule) {
                    return false;
                }
                if (FanSpaceRule != other.FanSpaceRule) {
                    return false;
                }
                if (DeckRule != other.DeckRule) {
                    return false;
                }
                if (WasteRule != other.WasteRule) {
                    return false;
                }
                if (WasteSpaceRule != other.WasteSpaceRule) {
                    return false;
                }
                if (ReserveRule != other.ReserveRule) {
                    return false;
                }
                return true;
            }
        }
    }
}
