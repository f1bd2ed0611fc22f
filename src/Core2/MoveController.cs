/*
 * Drives card movement for one game session: the constructor takes the session's GenClass, its
 * current GameState and its Cards object, and hands OnCardMoved to Cards.A as a CardMoveAction.
 * The Move methods other than MoveCardGroup check the pile indices they take against the group
 * lists in State and against the source's Jk.NumCards. On a bad request they log "Parameter Error"
 * and return; otherwise they pass source, target, count and speed to a Cards.A overload and then
 * call RegisterMoveCallbacks. DealCards, the DealDeckTo methods, SpreadFreeCellsToTableau and the
 * column, tableau and foundation Gather methods call Cards.A once with the total count, then once
 * per card with an explicit target index, then Cards.b(true). RegisterMoveCallbacks attaches
 * pickers built from SoundPlayer ranges and stamps MoveTime, while SilentCount (shared by
 * OnCardMoved, SetSkipCount and ConsumeSkip) and the WaitForInput/ResumeCPU pair (used by
 * ProcessAutoPlayDelay) carry state between calls.
 */
using Microsoft.Xna.Framework;
using CardsCore;
using Solitaire.Core;
using System;
using Tutorials;
using Game = Tutorials.GameSession;
using Utility = Tutorials.Utility;

namespace Core2
{
    /// <summary>
    /// Moves cards between the piles of the current game.
    /// </summary>
    public class MoveController
    {
        /// <summary>
        /// Session that every other dependency is read from; set only in the constructor.
        /// </summary>
        private Game Game;
        private GenClass Gen;
        /// <summary>
        /// Read once from Gen.CurrentGameState in the constructor and never reassigned here, so
        /// every method that uses State works on that object, while AutoPlayMove reads
        /// Gen.CurrentGameState directly.
        /// </summary>
        private GenClass.GameState State;
        private Cards Cards;
        /// <summary>
        /// While false, OnCardMoved returns before any sound or effect; starts true and is flipped
        /// only by EnableMoves and DisableMoves.
        /// </summary>
        private bool EnableListeners;
        /// <summary>
        /// Fixed at 1.3 and applied only to moves that land in an aKd group (except
        /// ShiftColumnWithinColumns and the 13-card path), so Speed_ 0.5 becomes 0.65.
        /// </summary>
        private float SpeedMult;
        /// <summary>
        /// Number of ProcessAutoPlayDelay calls that still only push ResumeCPU forward; ResetDelay
        /// sets it to 3, and it is decremented only while above zero, so it stays at 0 or above.
        /// </summary>
        private short WaitForInput;
        /// <summary>
        /// Earliest time ProcessAutoPlayDelay may go on; null when no wait is pending.
        /// </summary>
        private DateTime? ResumeCPU;
        /// <summary>
        /// Count of card notifications OnCardMoved lets pass without a sound; each swallowed
        /// notification takes one off, SetSkipCount sets it and StartRound clears it.
        /// </summary>
        private int SilentCount;
        /// <summary>
        /// Called with three zeros by RaiseCompleted; RaiseCompleted itself stays hooked into
        /// kk[0].aup even when this is null.
        /// </summary>
        private GenClass.CompletionCallback CompletedCallback;
        /// <summary>
        /// Called with three zeros by RaiseDealt, which SetDealtCallback installs in kk[0].auQ only
        /// while this is non-null.
        /// </summary>
        private GenClass.CompletionCallback DealtCallback;

        /// <summary>
        /// Public flag: when true, FinishAutoPlay wraps Game.g().g() in calls to Game.o().a;
        /// ResetBoard sets it back to false.
        /// </summary>
        public bool IsAutoPlaying;
        /// <summary>
        /// Holds Game.Bz.QK as read by the last RegisterMoveCallbacks or RegisterCallbacks call;
        /// ClearMoveTime empties it and HasMoveTime reports whether it is set.
        /// </summary>
        private double? MoveTime;

        public void EnableMoves()
        {
            EnableListeners = true;
        }

        public void DisableMoves()
        {
            EnableListeners = false;
        }

        /// <summary>
        /// The Common.Log.B checks sit just before the next read through each value, so Gen and
        /// State come after the Game check and the OnCardMoved registration comes after the Cards
        /// check. All other fields are given their starting values here: listeners on, no
        /// callbacks, no pending delay and no skipped sounds.
        /// </summary>
        internal MoveController(Game Game_)
        {
            Game = Game_;
            Common.Log.B(Game != null, "No game.");
            Gen = Game_.K();
            Common.Log.B(Gen != null, "No gen.");
            State = Gen.CurrentGameState;
            Cards = Game_.g();
            Common.Log.B(Cards != null, "No cards.");
            Cards.A(new Cards.CardMoveAction(OnCardMoved));
            IsAutoPlaying = false;
            EnableListeners = true;
            SpeedMult = 1.3f;
            WaitForInput = 0;
            ResumeCPU = null;
            SilentCount = 0;
            CompletedCallback = null;
            DealtCallback = null;
        }

        /// <summary>
        /// Steps run in a fixed order: undo first, then hand ResetBoard to Game.g().A as an
        /// IndexAction, then EndMoveSession, and only then clear SilentCount so no earlier skip
        /// count carries into the round.
        /// </summary>
        public void StartRound()
        {
            UndoLastMove();
            Game.g().A(new Cards.IndexAction(ResetBoard));
            EndMoveSession();
            SilentCount = 0;
        }

        /// <summary>
        /// Returns without effect when Game.B(true) is null; otherwise calls C on Game.B(false) and
        /// passes that object's gq to Game.g().A.
        /// </summary>
        public void UndoLastMove()
        {
            if (Game.B(true) == null)
                return;

            Game.B(false).C();
            Game.g().A(Game.B(false).gq);
        }

        /// <summary>
        /// Forwards to UndoLastMove.
        /// </summary>
        public void b() => UndoLastMove();

        /// <summary>
        /// Will do nothing if cards are still moving.
        /// </summary>
        public void ResetBoard(int Mode)
        {
            if (Game.g().H())
                return;

            SetCompletedCallback(null);
            SetDealtCallback(null);
            Gen.I(false);
            IsAutoPlaying = false;
            Game.N().b();
            Gen.BU();
        }

        /// <summary>
        /// Same as ResetBoard with Mode 0.
        /// </summary>
        public void Reset() => ResetBoard(0);

        /// <summary>
        /// The flag is inverted before it reaches Game.g().C, so Locked true passes false; the call
        /// sits between Gen.bs() and the Game.N().b(), Gen.BU() pair.
        /// </summary>
        public void SetCardsLocked(bool Locked)
        {
            Gen.bs();
            Game.g().C(!Locked);
            Game.N().b();
            Gen.BU();
        }

        /// <summary>
        /// Only forwards to Game.g().f(); StartRound calls it after handing ResetBoard to
        /// Game.g().A.
        /// </summary>
        public void EndMoveSession()
        {
            Game.g().f();
        }

        /// <summary>
        /// Forwards to EndMoveSession.
        /// </summary>
        public void bvm() => EndMoveSession();

        /// <summary>
        /// Game.R().C(true) runs on every call, even a waiting one. After ResetDelay, calls one to
        /// three each set ResumeCPU to now plus 0.2 s, take one off WaitForInput and return. Later
        /// calls return until that time has passed, then clear ResumeCPU and go on to Game.g().G()
        /// and Game.q().a(). With no pending delay the method goes straight on.
        /// </summary>
        public void ProcessAutoPlayDelay()
        {
            Game.R().C(true);
            if (ResumeCPU.HasValue || WaitForInput != 0)
            {
                if (WaitForInput > 0)
                {
                    ResumeCPU = DateTime.Now.AddSeconds(0.2);
                    WaitForInput--;
                    return;
                }
                // Reached only when WaitForInput is 0, so the wait ends once the clock passes the
                // ResumeCPU set by the last counted call; ResumeCPU is cleared before continuing,
                // so the next call goes straight on.
                if (!ResumeCPU.HasValue || DateTime.Now < ResumeCPU.Value)
                    return;
                else
                    ResumeCPU = null;
            }
            Game.g().G();
            Game.q().a();
        }

        /// <summary>
        /// Game.R().g() runs whatever the flag is. IsAutoPlaying is read again after Game.g().g(),
        /// so the a(11) and a(-1) calls pair up only when that flag holds the same value before and
        /// after.
        /// </summary>
        public void FinishAutoPlay()
        {
            Game.R().g();
            if (IsAutoPlaying)
                Game.o().a(11);
            Game.g().g();
            if (IsAutoPlaying)
                Game.o().a(-1);
        }

        /// <summary>
        /// Is there an animation in progress?
        /// </summary>
        public bool IsBusy()
        {
            return Game.g().H();
        }

        public bool d() => IsBusy();

        /// <summary>
        /// True only while Game.g().H() reports activity and kk[0].aur is nonzero; DealCards writes
        /// 1 there for a Cpu deal and 0 otherwise, so a player deal never makes this true.
        /// </summary>
        public bool IsAwaitingDealResult()
        {
            if (Game.g().H() && Game.g().kk[0].aur != 0)
            {
                return true;
            }
            return false;
        }

        public void RaiseCompleted(int I)
        {
            Game.N().b();
            if (CompletedCallback == null)
                return;

            CompletedCallback(0, 0, 0);
            Game.N().b();
        }

        /// <summary>
        /// Both branches put RaiseCompleted into kk[0].aup; null only clears the stored delegate.
        /// So after any earlier call here aup is already filled, and a later non-null call logs the
        /// overwrite warning unless other code has emptied aup.
        /// </summary>
        public void SetCompletedCallback(GenClass.CompletionCallback P)
        {
            if (P == null)
            {
                CompletedCallback = null;
                Game.g().kk[0].aup = new Cards.SlotCallback(RaiseCompleted);
                return;
            }
            if (Game.g().kk[0].aup != null)
            {
                Common.Log.e("Callback already specified - overwriting");
            }
            CompletedCallback = P;
            Game.g().kk[0].aup = new Cards.SlotCallback(RaiseCompleted);
        }

        /// <summary>
        /// Unlike SetCompletedCallback, null here empties kk[0].auQ as well as the field, so the
        /// next non-null call logs no warning unless something else refilled auQ.
        /// </summary>
        public void SetDealtCallback(GenClass.CompletionCallback P)
        {
            if (P == null)
            {
                DealtCallback = null;
                Game.g().kk[0].auQ = null;
                return;
            }
            if (Game.g().kk[0].auQ != null)
            {
                Common.Log.e("Callback already specified - overwriting");
            }
            DealtCallback = P;
            Game.g().kk[0].auQ = new Cards.IndexAction(RaiseDealt);
        }

        private void RaiseDealt(int I)
        {
            if (DealtCallback != null)
            {
                DealtCallback(0, 0, 0);
            }
        }

        /// <summary>
        /// Reports Game.g().i() directly.
        /// </summary>
        public bool IsCallbackQueued()
        {
            return Game.g().i();
        }

        /// <summary>
        /// Deal cards from the deck to the places given by the current deal.
        /// </summary>
        public void DealCards(bool Cpu)
        {
            GenClass.SnapshotCardGroup Deck;
            GenClass.Deal DealData;
            float Speed;
            if (Platform2.IsMobileDetected())
            {
                Speed = 0.25f;
            }
            else
            {
                Speed = 0.35f;
            }
            if (!State.aKa)
                return;

            if (State.aKf.Speed != 0f)
            {
                Speed *= State.aKf.Speed;
            }
            DealData = State.aKf;
            Deck = State.aKC;

            if (DealData.Cards.Length <= 0)
                return;

            // The current state is copied to the backup before dealing and copied back from it
            // once the moves are queued, so the queued moves change the piles when the batch runs.
            Gen.CopyGameState(Gen.BackupGameState, ref Gen.CurrentGameState, true, true);

            // A false result ends the deal here, after the copy into BackupGameState and before
            // the copy back.
            if (!Cards.A(DealData.Cards.Length, 1, Speed, null))
                return;

            // Each card comes from the deck's current last index p, and the deck count drops after
            // each placed card, so cards leave from the end of the deck. The target index is the
            // group's count before the post-increment: a group holding 4 cards gets the card at
            // index 4 and then reports 5.
            for (int I = 0; I < DealData.Cards.Length; I++)
            {
                int p = Deck.Jk.NumCards - 1;
                bool CardFaceUp = DealData.Cards.A(I).FaceUp;

                // Place codes are tried in a fixed order: 200 plus an aKE index, 300 plus aKe, 600
                // plus aKD, 100 plus aKF, exactly 500 for aKc, then 10 plus aKd. The first
                // matching range wins, so 203 goes to State.aKE.a(3) when aKE has more than 3
                // groups, and 12 goes to State.aKd.a(2).
                if (DealData.Place[I] >= 200 && DealData.Place[I] < (200 + State.aKE.A()))
                {
                    CardGroup g = State.aKE.a(DealData.Place[I] - 200);
                    Cards.A(Deck, p, g, g.Jk.NumCards++, CardFaceUp, false);
                    Deck.Jk.NumCards--;
                }
                else if (DealData.Place[I] >= 300 && DealData.Place[I] < (300 + State.aKe.A()))
                {
                    CardGroup g = State.aKe.a(DealData.Place[I] - 300);
                    Cards.A(Deck, p, g, g.Jk.NumCards++, CardFaceUp, false);
                    Deck.Jk.NumCards--;
                }
                else if (DealData.Place[I] >= 600 && DealData.Place[I] < (600 + State.aKD.A()))
                {
                    CardGroup g = State.aKD.a(DealData.Place[I] - 600);
                    Cards.A(Deck, p, g, g.Jk.NumCards++, CardFaceUp, false);
                    Deck.Jk.NumCards--;
                }
                else if (DealData.Place[I] >= 100 && DealData.Place[I] < (100 + State.aKF.A()))
                {
                    CardGroup g = State.aKF.a(DealData.Place[I] - 100);
                    Cards.A(Deck, p, g, g.Jk.NumCards++, CardFaceUp, false);
                    Deck.Jk.NumCards--;
                }
                else if (DealData.Place[I] == 500)
                {
                    // aKc is a single group, so it has one code, 500, and no index offset.
                    GenClass.WorkingCardGroup a = State.aKc;
                    Cards.A(Deck, p, a, a.Jk.NumCards++, CardFaceUp, false);
                    Deck.Jk.NumCards--;
                }
                else if (DealData.Place[I] >= 10 && DealData.Place[I] < (10 + State.aKd.A()))
                {
                    CardGroup g = State.aKd.a(DealData.Place[I] - 10);
                    Cards.A(Deck, p, g, g.Jk.NumCards++, CardFaceUp, false);
                    Deck.Jk.NumCards--;
                }
                else
                {
                    // An unmatched place is only logged; the deck count is not lowered, so the
                    // next card is taken from the same index p.
                    Common.Log.e("Unknown deal place: " + DealData.Place[I]);
                }
            }

            // For these two deal types, each aKE group is matched against kk[0].auI. Index is
            // overwritten on every match, so the entry with the highest position that targets the
            // group is the one whose SourceCard.iX is set. LastCardsFaceUp also sets that entry's
            // Alpha to 0.5.
            if (DealData.Type == GenClass.DealType.LastCardsFaceUp ||
                DealData.Type == GenClass.DealType.Klondike)
            {
                for (int I = 0; I < State.aKE.A(); I++)
                {
                    int Index = -1;
                    for (int o = 0; o < Game.g().kk[0].A(); o++)
                    {
                        if (Game.g().kk[0].auI[o].TargetGroup == State.aKE.a(I))
                        {
                            Index = o;
                        }
                    }
                    if (Index >= 0)
                    {
                        Game.g().kk[0].auI[Index].SourceCard.iX = true;
                        if (DealData.Type == GenClass.DealType.LastCardsFaceUp)
                        {
                            Game.g().kk[0].auI[Index].Alpha = 0.5f;
                        }
                    }
                }
            }
            Gen.CopyGameState(Gen.CurrentGameState, ref Gen.BackupGameState, true, true);

            // If Cards.b(true) reports false, no sound pickers are attached and kk[0].aur keeps
            // its old value.
            if (!Cards.b(true))
                return;

            // Dealing passes true, so the dealing pair of pickers is attached instead of the
            // pickup pair used by ordinary moves.
            RegisterMoveCallbacks(true);
            Game.g().kk[0].aur = Cpu ? 1 : 0;
        }

        /// <summary>
        /// Refuses, with a log, when the deck holds fewer than Cards_ cards. The FaceUp flag
        /// follows State.aKc.A(0).B() when State.aKc.f() is positive and is true otherwise.
        /// Override is passed on as given.
        /// </summary>
        public void DealFromDeck(int Cards_, float Override)
        {
            GenClass.SnapshotCardGroup Deck = State.aKC;
            if (Deck.Jk.NumCards < Cards_)
            {
                Common.Log.e("Not enough cards in deck");
                return;
            }

            bool FaceUp;
            if (State.aKc.f() > 0)
            {
                FaceUp = State.aKc.A(0).B();
            }
            else
            {
                FaceUp = true;
            }

            Cards.A(Cards_, 1, 0, Deck, State.aKc, FaceUp, Override, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// The checks cover both indices and the source size; a Cards_ of zero or below passes the
        /// size check.
        /// </summary>
        public void MoveTableauToColumn(int Cards_, int Tableau_, int Column_, float Speed_, bool Descend = true)
        {
            if (Tableau_ < 0 || Tableau_ >= State.aKE.A() ||
                Column_ < 0 || Column_ >= State.aKd.A() ||
                State.aKE.a(Tableau_).Jk.NumCards < Cards_)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            // A 13-card move takes a different Cards.A overload that gets the starting index and a
            // fixed 0.2 speed, so Speed_ and SpeedMult are not used; from a pile of 20 the start
            // index is 20 − 13 = 7.
            if (Cards_ == 13)
            {
                Cards.A(Cards_, 1, true, 1, State.aKE.a(Tableau_), State.aKd.a(Column_), State.aKE.a(Tableau_).Jk.NumCards - Cards_, Descend, 0.2f, null, false);
            }
            else
            {
                Cards.A(Cards_, 1, 0, State.aKE.a(Tableau_), State.aKd.a(Column_), Descend, Speed_ * SpeedMult, null, false);
            }
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Always one card; the source must hold at least one.
        /// </summary>
        public void MoveTableauToFreeCell(int Tableau_, int FreeCell_, float Speed_)
        {
            if (Tableau_ < 0 || Tableau_ >= State.aKE.A() ||
                FreeCell_ < 0 || FreeCell_ >= State.aKF.A() ||
                State.aKE.a(Tableau_).Jk.NumCards < 1)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            Cards.A(1, 1, 0, State.aKE.a(Tableau_), State.aKF.a(FreeCell_), true, Speed_, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// One card from the given aKE group into the single aKc group.
        /// </summary>
        public void MoveTableauToReserve(int Tableau_, float Speed_)
        {
            if (Tableau_ < 0 || Tableau_ >= State.aKE.A() ||
                State.aKE.a(Tableau_).Jk.NumCards < 1)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            Cards.A(1, 1, 0, State.aKE.a(Tableau_), State.aKc, true, Speed_, null, false);
            RegisterMoveCallbacks(false);
        }

        public void MoveTableauToStack(int Cards_, int Tableau_, int Stack_, float Speed_, bool Descend)
        {
            if (Tableau_ < 0 || Tableau_ >= State.aKE.A() ||
                Stack_ < 0 || Stack_ >= State.aKD.A() ||
                State.aKE.a(Tableau_).Jk.NumCards < Cards_)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            // The second argument to Cards.A is 1 normally and Cards_ when Descend is set, so
            // Descend with 5 cards passes (5, 5, …) instead of (5, 1, …).
            int c = 1;
            if (Descend)
            {
                c = Cards_;
            }
            Cards.A(Cards_, c, 0, State.aKE.a(Tableau_), State.aKD.a(Stack_), true, Speed_, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Descend is nullable and passed through unchanged; with the default null, Cards.A gets
        /// null in that position.
        /// </summary>
        public void MoveFoundationToColumn(int Cards_, int Foundation_, int Column_, float Speed_, bool? Descend = null)
        {
            if (Foundation_ < 0 || Foundation_ >= State.aKe.A() ||
                Column_ < 0 || Column_ >= State.aKd.A() ||
                State.aKe.a(Foundation_).Jk.NumCards < Cards_)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            Cards.A(Cards_, 1, 0, State.aKe.a(Foundation_), State.aKd.a(Column_), Descend, Speed_ * SpeedMult, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Passes null where the tableau-to-free-cell move passes true.
        /// </summary>
        public void MoveFoundationToFreeCell(int Foundation_, int FreeCell_, float Speed_)
        {
            if (Foundation_ < 0 || Foundation_ >= State.aKe.A() ||
                FreeCell_ < 0 || FreeCell_ >= State.aKF.A() ||
                State.aKe.a(Foundation_).Jk.NumCards < 1)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            Cards.A(1, 1, 0, State.aKe.a(Foundation_), State.aKF.a(FreeCell_), null, Speed_, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// One card from the aKe group into aKc, with null in the Descend position.
        /// </summary>
        public void MoveFoundationToReserve(int Foundation_, float Speed_)
        {
            if (Foundation_ < 0 || Foundation_ >= State.aKe.A() ||
                State.aKe.a(Foundation_).Jk.NumCards < 1)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            Cards.A(1, 1, 0, State.aKe.a(Foundation_), State.aKc, null, Speed_, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Speed_ is scaled by SpeedMult because the target is an aKd group.
        /// </summary>
        public void MoveFreeCellToColumn(int Cards_, int FreeCell_, int Column_, float Speed_)
        {
            if (FreeCell_ < 0 || FreeCell_ >= State.aKF.A() ||
                Column_ < 0 || Column_ >= State.aKd.A() ||
                State.aKF.a(FreeCell_).Jk.NumCards < Cards_)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            Cards.A(Cards_, 1, 0, State.aKF.a(FreeCell_), State.aKd.a(Column_), null, Speed_ * SpeedMult, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Same checks as MoveFreeCellToColumn, but the target is an aKE group and Speed_ is not
        /// scaled.
        /// </summary>
        public void MoveFreeCellToTableau(int Cards_, int FreeCell_, int Tableau_, float Speed_)
        {
            if (FreeCell_ < 0 || FreeCell_ >= State.aKF.A() ||
                Tableau_ < 0 || Tableau_ >= State.aKE.A() ||
                State.aKF.a(FreeCell_).Jk.NumCards < Cards_)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            Cards.A(Cards_, 1, 0, State.aKF.a(FreeCell_), State.aKE.a(Tableau_), null, Speed_, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Move many cards one by one from the free cells to the tableau.
        /// </summary>
        public void SpreadFreeCellsToTableau(int Cards_, int Start, int Dest, bool Cycle, bool BackMove, bool CyclePile, float Speed_)
        {
            if (Start < 0 || Start >= State.aKF.A() ||
                Dest < 0 || Dest >= State.aKE.A() ||
                (CyclePile && State.aKF.A() != State.aKE.A()))
            {
                Common.Log.e("Parameter Error");
                return;
            }
            // Target counts are copied before the loop and advanced in Pile, since this loop never
            // changes a group's Jk.NumCards. Two cards sent to a pile of 6 therefore get indices 6
            // and 7.
            int[] Pile = new int[State.aKE.A()];
            for (int I = 0; I < State.aKE.A(); I++)
            {
                Pile[I] = State.aKE.a(I).Jk.NumCards;
            }

            Cards.A(Cards_, 1, Speed_, null);
            for (int I = 0; I < Cards_; I++)
            {
                if (CyclePile)
                {
                    Dest = Start;
                }
                CardGroup a = State.aKF.a(Start);
                CardGroup b = State.aKE.a(Dest);
                // The source index is a.Jk.NumCards − 1, which this loop never lowers, so without
                // Cycle every card names the same source index.
                Cards.A(a, a.Jk.NumCards - 1, b, Pile[Dest]++, true, false);
                // BackMove steps Dest forward one pile per card and wraps to 0 past the last aKE
                // group.
                if (BackMove)
                {
                    Dest++;
                    if (Dest >= State.aKE.A())
                    {
                        Dest = 0;
                    }
                }
                // Cycle moves Start to the next free cell with a nonzero Jk.NumCards, wrapping at
                // the end. It gives up after aKF.A() + 1 steps, so with 4 cells, Start 3, cell 0
                // empty and cell 1 filled, Start becomes 1 after two steps.
                if (Cycle)
                {
                    int p = 0;
                    do
                    {
                        Start++;
                        if (Start >= State.aKF.A())
                        {
                            Start = 0;
                        }
                        p++;
                    }
                    while (State.aKF.a(Start).Jk.NumCards == 0 && p <= State.aKF.A());
                }
            }
            // The result of Cards.b(true) is not checked here, unlike in DealCards.
            Cards.b(true);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Free cell to aKD group, with null in the Descend position and no SpeedMult.
        /// </summary>
        public void MoveFreeCellToStack(int Cards_, int FreeCell_, int Stack_, float Speed_)
        {
            if (FreeCell_ < 0 || FreeCell_ >= State.aKF.A() ||
                Stack_ < 0 || Stack_ >= State.aKD.A() ||
                State.aKF.a(FreeCell_).Jk.NumCards < Cards_)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            Cards.A(Cards_, 1, 0, State.aKF.a(FreeCell_), State.aKD.a(Stack_), null, Speed_, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Column to aKE group; Speed_ is passed unscaled.
        /// </summary>
        public void MoveColumnToTableau(int Cards_, int Column_, int Tableau_, float Speed_)
        {
            if (Column_ < 0 || Column_ >= State.aKd.A() ||
                Tableau_ < 0 || Tableau_ >= State.aKE.A() ||
                State.aKd.a(Column_).Jk.NumCards < Cards_)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            Cards.A(Cards_, 1, 0, State.aKd.a(Column_), State.aKE.a(Tableau_), null, Speed_, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Column to aKe group with the usual index and size checks.
        /// </summary>
        public void MoveColumnToFoundation(int Cards_, int Column_, int Foundation_, float Speed_)
        {
            if (Column_ < 0 || Column_ >= State.aKd.A() ||
                Foundation_ < 0 || Foundation_ >= State.aKe.A() ||
                State.aKd.a(Column_).Jk.NumCards < Cards_)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            Cards.A(Cards_, 1, 0, State.aKd.a(Column_), State.aKe.a(Foundation_), null, Speed_, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Column to aKD group with the usual index and size checks.
        /// </summary>
        public void MoveColumnToStack(int Cards_, int Column_, int Stack_, float Speed_)
        {
            if (Column_ < 0 || Column_ >= State.aKd.A() ||
                Stack_ < 0 || Stack_ >= State.aKD.A() ||
                State.aKd.a(Column_).Jk.NumCards < Cards_)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            Cards.A(Cards_, 1, 0, State.aKd.a(Column_), State.aKD.a(Stack_), null, Speed_, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Start and Dest may be the same group; no check here forbids it, unlike
        /// ShiftStackWithinStacks.
        /// </summary>
        public void ShiftColumnWithinColumns(int Cards_, int Start, int Dest, float Speed_)
        {
            if (Start < 0 || Start >= State.aKd.A() ||
                Dest < 0 || Dest >= State.aKd.A() ||
                State.aKd.a(Start).Jk.NumCards < Cards_)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            Cards.A(Cards_, 1, 0, State.aKd.a(Start), State.aKd.a(Dest), null, Speed_, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// The only index checked is Column_, because aKc is a single group; the size check is
        /// against aKc.
        /// </summary>
        public void MoveReserveToColumn(int Cards_, int Column_, float Speed_)
        {
            if (Column_ < 0 || Column_ >= State.aKd.A() ||
                State.aKc.Jk.NumCards < Cards_)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            Cards.A(Cards_, 1, 0, State.aKc, State.aKd.a(Column_), null, Speed_ * SpeedMult, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Reserve to aKD group, unscaled speed.
        /// </summary>
        public void MoveReserveToStack(int Cards_, int Stack_, float Speed_)
        {
            if (Stack_ < 0 || Stack_ >= State.aKD.A() ||
                State.aKc.Jk.NumCards < Cards_)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            Cards.A(Cards_, 1, 0, State.aKc, State.aKD.a(Stack_), null, Speed_, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Deck to column with true in the Descend position and SpeedMult applied.
        /// </summary>
        public void MoveDeckToColumn(int Cards_, int Column_, float Speed_)
        {
            if (Column_ < 0 || Column_ >= State.aKd.A() ||
                State.aKC.Jk.NumCards < Cards_)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            Cards.A(Cards_, 1, 0, State.aKC, State.aKd.a(Column_), true, Speed_ * SpeedMult, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Deal cards from the deck onto the tableau, moving on to the next pile after every Step cards.
        /// </summary>
        public void DealDeckToTableau(int Cards_, int Dest, short Step, float Speed_)
        {
            GenClass.SnapshotCardGroup Deck = State.aKC;
            if (Deck.Jk.NumCards < 1)
                return;

            if (Cards_ > Deck.Jk.NumCards)
            {
                Cards_ = Deck.Jk.NumCards;
            }
            if (Dest < 0 || Dest >= State.aKE.A() ||
                State.aKC.Jk.NumCards < Cards_)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            int[] Pile = new int[State.aKE.A()];
            for (int I = 0; I < State.aKE.A(); I++)
            {
                Pile[I] = State.aKE.a(I).Jk.NumCards;
            }

            Cards.A(Cards_, 1, Speed_, null);
            for (int I = 0; I < Cards_; I++)
            {
                Cards.A(State.aKC, State.aKC.Jk.NumCards - 1 - I, State.aKE.a(Dest), Pile[Dest]++, true, false);
                // Dest moves on after every Step cards: with Step 3 it moves after I = 2, 5, 8.
                // Step 0 keeps every card on Dest. A negative Step never moves it, since I % Step
                // stays at or above 0 and never equals Step − 1.
                if (Step != 0 && I % Step == Step - 1)
                {
                    Dest++;
                    if (Dest >= State.aKE.A())
                    {
                        Dest = 0;
                    }
                }
            }
            Cards.b(true);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Increment spreads cards one per foundation with wraparound, so with 4 foundations and
        /// Dest 2 the targets run 2, 3, 0, 1, 2. Without it every card goes to Dest.
        /// </summary>
        public void DealDeckToFoundation(int Cards_, int Dest, bool Increment, float Speed_)
        {
            GenClass.SnapshotCardGroup Deck = State.aKC;
            if (Deck.Jk.NumCards < 1)
                return;

            if (Cards_ > Deck.Jk.NumCards)
            {
                Cards_ = Deck.Jk.NumCards;
            }
            if (Dest < 0 || Dest >= State.aKe.A() ||
                State.aKC.Jk.NumCards < Cards_)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            int[] Pile = new int[State.aKe.A()];
            for (int I = 0; I < State.aKe.A(); I++)
            {
                Pile[I] = State.aKe.a(I).Jk.NumCards;
            }

            Cards.A(Cards_, 1, Speed_, null);
            for (int I = 0; I < Cards_; I++)
            {
                Cards.A(State.aKC, State.aKC.Jk.NumCards - 1 - I, State.aKe.a(Dest), Pile[Dest]++, true, false);
                if (Increment)
                {
                    Dest++;
                    if (Dest >= State.aKe.A())
                    {
                        Dest = 0;
                    }
                }
            }
            Cards.b(true);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Same stepping rule as DealDeckToTableau, with an int Step; only Dest is checked, after
        /// Cards_ has been clamped to the deck size.
        /// </summary>
        public void DealDeckToStack(int Cards_, int Dest, int Step, float Speed_)
        {
            GenClass.SnapshotCardGroup Deck = State.aKC;
            if (Deck.Jk.NumCards <= 0)
                return;

            if (Cards_ > State.aKC.Jk.NumCards)
            {
                Cards_ = Deck.Jk.NumCards;
            }
            if (Dest < 0 || Dest >= State.aKD.A())
            {
                Common.Log.e("Parameter Error");
                return;
            }
            int[] Pile = new int[State.aKD.A()];
            for (int I = 0; I < State.aKD.A(); I++)
            {
                Pile[I] = State.aKD.a(I).Jk.NumCards;
            }

            Cards.A(Cards_, 1, Speed_, null);
            for (int I = 0; I < Cards_; I++)
            {
                Cards.A(State.aKC, State.aKC.Jk.NumCards - 1 - I, State.aKD.a(Dest), Pile[Dest]++, true, false);
                if (Step != 0 && I % Step == Step - 1)
                {
                    Dest++;
                    if (Dest >= State.aKD.A())
                    {
                        Dest = 0;
                    }
                }
            }
            Cards.b(true);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Same pattern as DealDeckToFoundation over the aKF groups, with Increment giving one card
        /// per cell and wrapping.
        /// </summary>
        public void DealDeckToFreeCells(int Cards_, int Dest, bool Increment, float Speed_)
        {
            GenClass.SnapshotCardGroup Deck = State.aKC;
            if (Deck.Jk.NumCards < 1)
                return;

            if (Cards_ > Deck.Jk.NumCards)
            {
                Cards_ = Deck.Jk.NumCards;
            }
            if (Dest < 0 || Dest >= State.aKF.A() ||
                State.aKC.Jk.NumCards < Cards_)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            int[] Pile = new int[State.aKF.A()];
            for (int I = 0; I < State.aKF.A(); I++)
            {
                Pile[I] = State.aKF.a(I).Jk.NumCards;
            }

            Cards.A(Cards_, 1, Speed_, null);
            for (int I = 0; I < Cards_; I++)
            {
                Cards.A(State.aKC, State.aKC.Jk.NumCards - 1 - I, State.aKF.a(Dest), Pile[Dest]++, true, false);
                if (Increment)
                {
                    Dest++;
                    if (Dest >= State.aKF.A())
                    {
                        Dest = 0;
                    }
                }
            }
            Cards.b(true);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Stack to column with true in the Descend position and SpeedMult applied.
        /// </summary>
        public void MoveStackToColumn(int Cards_, int Stack_, int Column_, float Speed_)
        {
            CardGroup c = State.aKD.a(Stack_);
            if (Stack_ < 0 || Stack_ >= State.aKD.A() ||
                Column_ < 0 || Column_ >= State.aKd.A() ||
                c.Jk.NumCards < Cards_)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            Cards.A(Cards_, 1, 0, State.aKD.a(Stack_), State.aKd.a(Column_), true, Speed_ * SpeedMult, null, false);
            RegisterMoveCallbacks(false);
        }

        public void MoveStackToTableau(int Cards_, int Stack_, int Tableau_, float Speed_, bool Descend)
        {
            CardGroup c = State.aKD.a(Stack_);
            if (Stack_ < 0 || Stack_ >= State.aKD.A() ||
                Tableau_ < 0 || Tableau_ >= State.aKE.A() ||
                c.Jk.NumCards < Cards_)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            // As in MoveTableauToStack, Descend changes the second Cards.A argument from 1 to
            // Cards_.
            int O = 1;
            if (Descend)
            {
                O = Cards_;
            }
            Cards.A(Cards_, O, 0, State.aKD.a(Stack_), State.aKE.a(Tableau_), null, Speed_, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Stack to aKe group with true in the Descend position.
        /// </summary>
        public void MoveStackToFoundation(int Cards_, int Stack_, int Foundation_, float Speed_)
        {
            CardGroup c = State.aKD.a(Stack_);
            if (Stack_ < 0 || Stack_ >= State.aKD.A() ||
                Foundation_ < 0 || Foundation_ >= State.aKe.A() ||
                c.Jk.NumCards < Cards_)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            Cards.A(Cards_, 1, 0, State.aKD.a(Stack_), State.aKe.a(Foundation_), true, Speed_, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Stack to aKF group; any card count the stack holds is allowed.
        /// </summary>
        public void MoveStackToFreeCell(int Cards_, int Stack_, int FreeCell_, float Speed_)
        {
            CardGroup c = State.aKD.a(Stack_);
            if (Stack_ < 0 || Stack_ >= State.aKD.A() ||
                FreeCell_ < 0 || FreeCell_ >= State.aKF.A() ||
                c.Jk.NumCards < Cards_)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            Cards.A(Cards_, 1, 0, State.aKD.a(Stack_), State.aKF.a(FreeCell_), true, Speed_, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Equal Start and Dest is rejected with its own log message before the other checks.
        /// </summary>
        public void ShiftStackWithinStacks(int Cards_, int Start, int Dest, float Speed_)
        {
            if (Start == Dest)
            {
                Common.Log.e("Reserves are the same: " + Start);
                return;
            }
            CardGroup c = State.aKD.a(Start);
            if (Start < 0 || Start >= State.aKD.A() ||
                Dest < 0 || Dest >= State.aKD.A() ||
                c.Jk.NumCards < Cards_)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            Cards.A(Cards_, 1, 0, State.aKD.a(Start), State.aKD.a(Dest), true, Speed_, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Stack into the single aKc group with true in the Descend position.
        /// </summary>
        public void MoveStackToReserve(int Cards_, int Stack_, float Speed_)
        {
            CardGroup c = State.aKD.a(Stack_);
            if (Stack_ < 0 || Stack_ >= State.aKD.A() ||
                c.Jk.NumCards < Cards_)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            Cards.A(Cards_, 1, 0, State.aKD.a(Stack_), State.aKc, true, Speed_, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Reserve to aKE group with true in the Descend position.
        /// </summary>
        public void MoveReserveToTableau(int Cards_, int Tableau_, float Speed_)
        {
            if (Tableau_ < 0 || Tableau_ >= State.aKE.A() ||
                State.aKc.Jk.NumCards < Cards_)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            Cards.A(Cards_, 1, 0, State.aKc, State.aKE.a(Tableau_), true, Speed_, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Reserve to aKe group with true in the Descend position.
        /// </summary>
        public void MoveReserveToFoundation(int Cards_, int Foundation_, float Speed_)
        {
            if (Foundation_ < 0 || Foundation_ >= State.aKe.A() ||
                State.aKc.Jk.NumCards < Cards_)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            Cards.A(Cards_, 1, 0, State.aKc, State.aKe.a(Foundation_), true, Speed_, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Only the reserve size is checked, since both groups are single.
        /// </summary>
        public void MoveReserveToDeck(int Cards_, bool Descend, float Speed_)
        {
            if (State.aKc.Jk.NumCards < Cards_)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            int O = 1;
            if (Descend)
            {
                O = Cards_;
            }
            // Direction is 0 when the reserve's first card has the same iX as the deck's
            // State.aKC.A(0, true), with false standing in for that card when it is null;
            // otherwise 1. With an empty-deck null and a reserve card whose iX is false, Direction
            // is 0. The same deck value is passed as the flag argument.
            sbyte Direction = 1;
            if (State.aKc.A(0).iX == (State.aKC.A(0, true)?.iX ?? false))
            {
                Direction = 0;
            }
            Cards.A(Cards_, O, Direction, State.aKc, State.aKC, (State.aKC.A(0, true)?.iX ?? false), Speed_, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Passes Cards_ as both of the first two arguments, where ShiftColumnWithinColumns passes
        /// Cards_ and 1.
        /// </summary>
        public void MoveTableauWithinTableau(int Cards_, int Start, int Dest, float Speed_)
        {
            if (Start < 0 || Start >= State.aKE.A() ||
                Dest < 0 || Dest >= State.aKE.A() ||
                State.aKE.a(Start).Jk.NumCards < Cards_)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            Cards.A(Cards_, Cards_, 0, State.aKE.a(Start), State.aKE.a(Dest), true, Speed_, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Foundation to foundation with Cards_ and 1 as the first arguments.
        /// </summary>
        public void MoveFoundationWithinFoundations(int Cards_, int Start, int Dest, float Speed_)
        {
            if (Start < 0 || Start >= State.aKe.A() ||
                Dest < 0 || Dest >= State.aKe.A() ||
                State.aKe.a(Start).Jk.NumCards < Cards_)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            Cards.A(Cards_, 1, 0, State.aKe.a(Start), State.aKe.a(Dest), true, Speed_, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Source and target are the same group, and the flag passed is the inverse of Reverse.
        /// </summary>
        public void AutoMoveTableauPile(int Tableau_, float Speed_, bool Reverse)
        {
            if (Tableau_ < 0 || Tableau_ >= State.aKE.A() ||
                State.aKE.a(Tableau_).Jk.NumCards < 1)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            Cards.A(State.aKE.a(Tableau_), State.aKE.a(Tableau_), !Reverse, Speed_, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Same as AutoMoveTableauPile on an aKe group.
        /// </summary>
        public void AutoMoveFoundationPile(int Foundation_, float Speed_, bool Reverse)
        {
            if (Foundation_ < 0 || Foundation_ >= State.aKe.A() ||
                State.aKe.a(Foundation_).Jk.NumCards < 1)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            Cards.A(State.aKe.a(Foundation_), State.aKe.a(Foundation_), !Reverse, Speed_, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Same as AutoMoveTableauPile on an aKD group.
        /// </summary>
        public void AutoMoveStackPile(int Stack_, float Speed_, bool Reverse)
        {
            if (Stack_ < 0 || Stack_ >= State.aKD.A() ||
                State.aKD.a(Stack_).Jk.NumCards < 1)
            {
                Common.Log.e("Parameter Error");
                return;
            }
            Cards.A(State.aKD.a(Stack_), State.aKD.a(Stack_), !Reverse, Speed_, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// No checks at all; the arguments go straight to Cards.A.
        /// </summary>
        public void MoveCardGroup(CardGroup Arrange_, short ArrangeA_, short Arrange_id_, float Speed_)
        {
            Cards.A(Arrange_, ArrangeA_, Arrange_id_, Speed_, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Gathers the cards back into the deck in the way the current game needs.
        /// </summary>
        public void AutoPlayMove(int Mode, float Speed_)
        {
            if (Gen.CurrentGameState.aKC.R() != Gen.CurrentGameState.aKb.TotalCards)
            {
                Gen.CurrentGameState.aKC.C(Gen.CurrentGameState.aKb.TotalCards);
            }

            if (!CanAutoPlay())
            {
                Common.Log.c(null);
                return;
            }
            if (Gen.CurrentGame == Gen.CV
                || Gen.CurrentGame == Gen.GameNumHalfDeck
                || Gen.CurrentGame == Gen.GameNumFullDeck
                || Gen.CurrentGame == Gen.cZ)
            {
                GatherStackToDeck(0, Speed_ * 4f);
            }
            else if (Gen.CurrentGame == Gen.cO
                || Gen.CurrentGame == Gen.cG
                || Gen.CurrentGame == Gen.cg
                || Gen.CurrentGame == Gen.Dj
                || Gen.CurrentGame == Gen.DJ
                || Gen.CurrentGame == Gen.Dq
                || Gen.CurrentGame == Gen.CQ)
            {
                GatherTableauToDeck(Speed_ / 2f);
            }
            else if (Gen.CurrentGame == Gen.Dv)
            {
                GatherReserveToDeck(Speed_ * 4f);
            }
            else
            {
                GatherColumnsToDeck(Speed_);
            }
        }

        /// <summary>
        /// False only for Gen.Dc and Gen.DD; every other game value returns true.
        /// </summary>
        public bool CanAutoPlay()
        {
            if (Gen.CurrentGame == Gen.Dc
                || Gen.CurrentGame == Gen.DD)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Counts every card in the aKd groups first. Zero is logged and returns, and State.aKC.C
        /// is called when State.aKC.R() is below the total.
        /// </summary>
        public void GatherColumnsToDeck(float Speed_)
        {
            // The number of cards to move
            int Cards_ = 0;
            for (int I = 0; I < State.aKd.A(); I++)
            {
                Cards_ += State.aKd.a(I).Jk.NumCards;
            }

            if (Cards_ == 0)
            {
                Common.Log.e("No cards to move.");
                return;
            }

            if (State.aKC.R() < Cards_)
            {
                State.aKC.C((short)Cards_);
            }

            Cards.A(Cards_, 1, Speed_, null);

            int Dealt_ = 0;
            for (int i = 0; i < State.aKd.A(); i++)
            {
                CardGroup Pile = State.aKd.a(i);
                for (int j = 0; j < Pile.Jk.NumCards; j++)
                {
                    // Each pile is read from its end (index NumCards − 1 − j), and targets are
                    // numbered after the deck's current count plus Dealt_. With 5 cards in the
                    // deck and 3 in the first column, those cards go to indices 5, 6 and 7. The
                    // flag follows the deck's first card iX, or false when that card is null.
                    Cards.A(Pile, Pile.Jk.NumCards - 1 - j, State.aKC, State.aKC.Jk.NumCards + Dealt_, (State.aKC.A(0, true)?.iX ?? false), false);
                    Dealt_++;
                }
            }
            Cards.b(true);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Has no zero-count return and no State.aKC.R() adjustment, so an empty tableau still goes
        /// through Cards.A with a count of 0 and Cards.b(true).
        /// </summary>
        public void GatherTableauToDeck(float Speed_)
        {
            // The number of cards to move
            int Cards_ = 0;
            for (int I = 0; I < State.aKE.A(); I++)
            {
                Cards_ += State.aKE.a(I).Jk.NumCards;
            }

            Cards.A(Cards_, 1, Speed_, null);

            int Dealt_ = 0;
            for (int i = 0; i < State.aKE.A(); i++)
            {
                CardGroup Pile = State.aKE.a(i);
                for (int j = 0; j < Pile.Jk.NumCards; j++)
                {
                    Cards.A(Pile, Pile.Jk.NumCards - 1 - j, State.aKC, State.aKC.Jk.NumCards + Dealt_, (State.aKC.A(0, true)?.iX ?? false), false);
                    Dealt_++;
                }
            }
            Cards.b(true);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Has the State.aKC.R() adjustment but no zero-count return.
        /// </summary>
        public void GatherFoundationsToDeck(float Speed_)
        {
            // The number of cards to move
            int Cards_ = 0;
            for (int I = 0; I < State.aKe.A(); I++)
            {
                Cards_ += State.aKe.a(I).Jk.NumCards;
            }

            if (State.aKC.R() < Cards_)
            {
                State.aKC.C((short)Cards_);
            }

            Cards.A(Cards_, 1, Speed_, null);

            int Dealt_ = 0;
            for (int i = 0; i < State.aKe.A(); i++)
            {
                CardGroup Pile = State.aKe.a(i);
                for (int j = 0; j < Pile.Jk.NumCards; j++)
                {
                    Cards.A(Pile, Pile.Jk.NumCards - 1 - j, State.aKC, State.aKC.Jk.NumCards + Dealt_, (State.aKC.A(0, true)?.iX ?? false), false);
                    Dealt_++;
                }
            }
            Cards.b(true);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Moves the whole stack in one Cards.A call, with no per-card indices, after making sure
        /// State.aKC.R() covers its card count.
        /// </summary>
        public void GatherStackToDeck(int Stack_, float Speed_)
        {
            CardGroup a = State.aKD.a(Stack_);
            if (Stack_ < 0 || Stack_ >= State.aKD.A())
            {
                Common.Log.e("Parameter Error");
                return;
            }
            if (State.aKC.R() < a.Jk.NumCards)
            {
                State.aKC.C(a.Jk.NumCards);
            }

            Cards.A(a.Jk.NumCards, 1, 0, a, State.aKC, (State.aKC.A(0, true)?.iX ?? false), Speed_, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Like GatherStackToDeck but for the single aKc group, so no index is checked.
        /// </summary>
        public void GatherReserveToDeck(float Speed_)
        {
            GenClass.WorkingCardGroup a = State.aKc;
            if (State.aKC.R() < a.Jk.NumCards)
            {
                State.aKC.C(a.Jk.NumCards);
            }

            Cards.A(a.Jk.NumCards, 1, 0, a, State.aKC, (State.aKC.A(0, true)?.iX ?? false), Speed_, null, false);
            RegisterMoveCallbacks(false);
        }

        /// <summary>
        /// Dealing attaches the (drop, deal) pickers and ordinary moves the (pickup, drop) pickers.
        /// Every path then records MoveTime, so it reflects the last move set up here.
        /// </summary>
        public void RegisterMoveCallbacks(bool Dealing)
        {
            if (Dealing)
            {
                Cards.A(new Cards.CardComparer(ComputeRandomLimitThree), new Cards.CardComparer(ComputeRandomLimitOne));
            }
            else
            {
                Cards.A(new Cards.CardComparer(ComputeRandomLimitTwo), new Cards.CardComparer(ComputeRandomLimitThree));
            }
            RecordMoveTime();
        }

        /// <summary>
        /// Left fills the first slot with the pickup picker and Right the second with the drop
        /// picker; an unset side gets null, and MoveTime is recorded in every case.
        /// </summary>
        public void RegisterCallbacks(bool Left, bool Right)
        {
            if (Left && Right)
            {
                Cards.A(new Cards.CardComparer(ComputeRandomLimitTwo), new Cards.CardComparer(ComputeRandomLimitThree));
            }
            else if (Left)
            {
                Cards.A(new Cards.CardComparer(ComputeRandomLimitTwo), null);
            }
            else if (Right)
            {
                Cards.A(null, new Cards.CardComparer(ComputeRandomLimitThree));
            }
            else
            {
                Cards.A(null, null);
            }
            RecordMoveTime();
        }

        private void RecordMoveTime()
        {
            MoveTime = Game.Bz.QK;
        }

        public void ClearMoveTime()
        {
            MoveTime = null;
        }

        public bool HasMoveTime()
        {
            return MoveTime.HasValue;
        }

        /// <summary>
        /// Adds Utility.RandomBelow(SoundPlayer.DealCount) to SoundPlayer.DealStart; the overload
        /// below ignores its arguments, so whichever form matches Cards.CardComparer yields the
        /// same value.
        /// </summary>
        public int ComputeRandomLimitOne()
        {
            int g = Utility.RandomBelow(SoundPlayer.DealCount);
            return SoundPlayer.DealStart + g;
        }

        public int ComputeRandomLimitOne(in Cards.CardAnimation a, int I)
        {
            return ComputeRandomLimitOne();
        }

        /// <summary>
        /// Same construction over SoundPlayer.CardPickupStart and CardPickupCount.
        /// </summary>
        public int ComputeRandomLimitTwo()
        {
            int g = Utility.RandomBelow(SoundPlayer.CardPickupCount);
            return SoundPlayer.CardPickupStart + g;
        }

        public int ComputeRandomLimitTwo(in Cards.CardAnimation a, int I)
        {
            return ComputeRandomLimitTwo();
        }

        /// <summary>
        /// Same construction over SoundPlayer.CardDropStart and CardDropCount.
        /// </summary>
        public int ComputeRandomLimitThree()
        {
            int g = Utility.RandomBelow(SoundPlayer.CardDropCount);
            return SoundPlayer.CardDropStart + g;
        }

        public int ComputeRandomLimitThree(in Cards.CardAnimation a, int I)
        {
            return ComputeRandomLimitThree();
        }

        /// <summary>
        /// Checks kk[0].aup directly. Any SetCompletedCallback call, null included, leaves
        /// RaiseCompleted there, so this stays true afterwards.
        /// </summary>
        public bool HasCompletedCallback()
        {
            if (Game.g().kk[0].aup != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Plays the sound and effects for a card that starts or finishes a move.
        /// </summary>
        public void OnCardMoved(int SoundId, Cards.CardSlot Slot, Cards.CardAnimation a, bool Finished)
        {
            if (!EnableListeners)
                return;

            if (a == null || SoundId < 0)
            {
                Common.Log.c(null);
                return;
            }
            if (a.FromGroup == null || a.SortOrder < 0 || a.Depth < 0)
            {
                Common.Log.e("Invalid groups or cards. [" + a.SortOrder + ", " + a.Depth + "]");
                return;
            }
            if (!Finished)
            {
                if (Gen.CurrentGame == Gen.Cq || Gen.CurrentGame == Gen.cQ)
                {
                    if (SilentCount > 0)
                    {
                        SilentCount -= 1;
                        return;
                    }
                    Game.s().A(SoundId);
                    return;
                }

                // Enter is set when the target is any aKd group and cleared again when the source
                // is also one, so moves between two aKd groups are not treated as entries.
                bool Enter = false;
                for (int I = 0; I < State.aKd.A(); I++)
                {
                    if (a.TargetGroup != null && a.TargetGroup == State.aKd.a(I))
                    {
                        Enter = true;
                    }
                }
                if (Enter)
                {
                    for (int I = 0; I < State.aKd.A(); I++)
                    {
                        if (a.FromGroup == State.aKd.a(I))
                        {
                            Enter = false;
                        }
                    }
                }
                if (Enter)
                {
                    if (SilentCount <= 0)
                    {
                        // FoundationEffects 2 and 3 pass a.CurrentCard.iW to Game.s().A instead of
                        // SoundId; 1 and 3 take the stars branch below, so 3 does both and 0 does
                        // neither.
                        if (Game.b(false).Misc.FoundationEffects == 2 || Game.b(false).Misc.FoundationEffects == 3)
                        {
                            Game.s().A(a.CurrentCard.iW);
                        }
                        else
                        {
                            Game.s().A(SoundId);
                        }
                    }
                    else
                    {
                        SilentCount -= 1;
                    }
                    // Show some stars
                    if (Game.b(false).Misc.FoundationEffects == 1 || Game.b(false).Misc.FoundationEffects == 3)
                    {
                        float Scale = 1.4f;
                        // The size is Game.bE.aGy and aGZ each scaled by 1.4, so 50 becomes 70.
                        // The position is the target group's Jk.Pos plus the card's iy offset when
                        // the target is known, and the card's iy alone otherwise.
                        Vector3 Aa = new Vector3(Game.bE.aGy * Scale, Game.bE.aGZ * Scale, 1f);
                        Vector3? Size = Aa;
                        if (a.TargetGroup != null)
                        {
                            Vector3 B_ = new Vector3(a.TargetGroup.Jk.Pos.X + a.SourceCard.iy.X, a.TargetGroup.Jk.Pos.Y + a.SourceCard.iy.Y,
                                a.TargetGroup.Jk.Pos.Z + a.SourceCard.iy.Z);
                            Game.p().A(ref B_, ref Size);
                            return;
                        }
                        Game.p().A(ref a.SourceCard.iy, ref Size);
                    }
                    return;
                }
            }
            // Reached for finished notifications and for starts that are not entries; one pending
            // skip swallows the notification before any sound.
            if (SilentCount > 0)
            {
                SilentCount -= 1;
                return;
            }
            // A card whose source and target are the same group and whose SortOrder equals Depth
            // gets no sound when it starts and a random CardTurn sound when it finishes.
            if (a.FromGroup == a.TargetGroup && a.SortOrder == a.Depth)
            {
                if (Finished)
                {
                    Game.s().A(SoundPlayer.CardTurnStart + Utility.RandomBelow(SoundPlayer.CardTurnCount));
                }
                return;
            }
            Game.s().A(SoundId);
        }

        /// <summary>
        /// Overwrites any remaining count; zero or below turns skipping off, since every decrement
        /// is guarded by a positive check.
        /// </summary>
        public void SetSkipCount(int Count)
        {
            SilentCount = Count;
        }

        /// <summary>
        /// Returns true while a skip is pending and takes one off only when Consume is true, so
        /// passing false just reports.
        /// </summary>
        public bool ConsumeSkip(bool Consume)
        {
            if (SilentCount > 0)
            {
                if (Consume)
                {
                    SilentCount -= 1;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Three calls of ProcessAutoPlayDelay then each push ResumeCPU 0.2 s ahead, so it goes on
        /// about 0.2 s after the third of them.
        /// </summary>
        public void ResetDelay()
        {
            WaitForInput = 3;
        }

        /// <summary>
        /// Forwards to ResetDelay.
        /// </summary>
        public void J() => ResetDelay();
    }
}
