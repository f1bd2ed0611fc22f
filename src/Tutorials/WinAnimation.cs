/*
 * Runs the celebration shown after a game is won. StartWin picks one of eight card animations at
 * random, registers that variant's placement and per-frame callbacks with the card system, builds
 * the win message and loads a scrolling, tinted background. After that, UpdateWin advances the two
 * letter sequences and the colour phase that drives the fade out, the fade in and the timed
 * stages, and Draw renders the background, the animated cards, the message and the fader. The
 * animators share animState, the tween helpers and the CardAnimation fields of deck 0, and each
 * gives those fields its own meaning. Stop is passed as the end callback; it stops the cards,
 * unloads the screen and sets colAnimType back to -1, which turns UpdateWin and Draw into no-ops.
 */
using Game = Tutorials.GameSession;
using System;
using Microsoft.Xna.Framework;
using Solitaire.Core;
using CardsCore;
using Core2;
using Engine;
using Common;
using App.Options;
using App.Pictures;

namespace Tutorials {
    /// <summary>
    /// A session owns one instance. The uStart, vStart, uEnd, vEnd, uSpeed and vSpeed fields at the
    /// end are static, so every instance shares the background scroll position and it carries over
    /// from one win to the next.
    /// </summary>
    public class WinAnimation {
        #region Private Member Variables
        /// <summary>
        /// The board is also cast to GameContext. It supplies FrameTime and GameTime to every
        /// animator, the orientation index used to pick message sizes and origins, and the Reset
        /// that Stop calls last.
        /// </summary>
        private GameBoard base2d;
        private Game game;
        private GenClass gen;
        private CardsCore.Cards cards;
        /// <summary>
        /// Most animators switch IsAutoPlaying on, either in StartWin or in their own first call.
        /// Stop switches it off.
        /// </summary>
        private MoveController anim;
        /// <summary>
        /// Draw feeds this fader with colTransition, but only while colPhase is 0 or 1.
        /// </summary>
        private FadeController fader;
        /// <summary>
        /// This stage counter is shared by whichever animator StartWin chose, and each animator
        /// gives the values its own meaning. StartWin sets it to 0, so every animator runs its own
        /// start-up branch on its first call.
        /// </summary>
        private int animState;
        /// <summary>
        /// Used by the cascade only. tLastCol holds the per-second phase rates of the X, Y and Z
        /// bob, and tDeltaCol is how fast those rates drift. Both are rolled when the cascade
        /// starts.
        /// </summary>
        private Vector3 tLastCol;
        private Vector3 tDeltaCol;
        /// <summary>
        /// Used by the cascade only. tLastRot.Y and tLastRot.Z are the per-second turn rates added
        /// to each card's AnchorPoint in the final bobbing stage.
        /// </summary>
        private Vector3 tLastRot;
        private Vector3 tDeltaRot;
        /// <summary>
        /// Set only when LoadWinScreen gets all the way through, so a failed texture load leaves it
        /// false and a later call tries again.
        /// </summary>
        private bool isLoaded;
        /// <summary>
        /// The tiled background texture that LoadWinScreen loads and UnloadWinScreen releases.
        /// </summary>
        private ManagedTexture hiddenSprite;
        /// <summary>
        /// Eight triangles that cover a 2x2 grid of quads, textured with hiddenSprite. Draw returns
        /// early while this is null, so nothing is drawn before LoadWinScreen succeeds.
        /// </summary>
        private TriangleBuffer imgOverlay;
        /// <summary>
        /// Index of the letter sequence currently playing (0 or 1). The value -1 means none, and
        /// UpdateWin and Draw then leave the letters alone.
        /// </summary>
        private sbyte scState;
        /// <summary>
        /// Colour phase: 0 fades the fader down, 1 fades it back up, and 2 to 19 are four-second
        /// stages that wrap back to 2. Draw shows the background and text only from phase 1 on.
        /// </summary>
        private sbyte colPhase;
        /// <summary>
        /// The fader value, which runs from 1 down to 0 in phase 0 and back up to 1 in phase 1.
        /// </summary>
        private float colTransition;
        /// <summary>
        /// Fraction of the current four-second stage that has passed, clamped to 0..1.
        /// </summary>
        private float colProgress;
        /// <summary>
        /// Which animation is running, from 0 to 7. The value -1 means idle, and UpdateWin, Draw,
        /// CanAnimateCards and IsSettled all test for it.
        /// </summary>
        private int colAnimType;
        /// <summary>
        /// The arenaDist given to StartWin. PlaceCardOnDeck copies it into each card's Alpha.
        /// </summary>
        private float startAlpha;
        private bool useOverlays;
        /// <summary>
        /// Becomes true once colPhase moves past 5. With GameOverShowText set to 2, Draw then stops
        /// drawing the message.
        /// </summary>
        private bool winMsgDone;
        private int colMessageID;
        /// <summary>
        /// winMsg1 always holds text after generateMessage. winMsg2 holds text only when the
        /// message was split over two lines.
        /// </summary>
        private string winMsg1;
        private string winMsg2;
        /// <summary>
        /// Scale from 0 to 1 applied to the second letter sequence so that a long game name still
        /// fits.
        /// </summary>
        private float winScale;
        /// <summary>
        /// Fountain state: the rotating base angle, the oscillating amplitude, the flip rotation in
        /// rotation.X and the turn direction.
        /// </summary>
        private WaveState fountainWave;
        /// <summary>
        /// Scatter timer: the time the drift began, then the time the drift ends.
        /// </summary>
        private double scatterTime;
        /// <summary>
        /// Fan tweens. fanTweenA sweeps the Pivot X and Y angles across the deck, and fanTweenB
        /// sweeps the Pivot Z tilt.
        /// </summary>
        private TweenState fanTweenA;
        private TweenState fanTweenB;
        private SpinState fanSpin;
        /// <summary>
        /// Reset by the ripple start-up.
        /// </summary>
        private TweenState rippleTweenA;
        private TweenState rippleTweenB;
        /// <summary>
        /// Shuffle state: the leader's movement mode and how many direction changes are allowed
        /// before every card's parameters are rerolled.
        /// </summary>
        private ShuffleState shuffleState;
        private TweenState shuffleTweenA;
        private TweenState shuffleTweenB;
        /// <summary>
        /// Phases passed by reference to FloatCompare.Oscillate for the shuffle leader in mode 1.
        /// They keep their values across rerolls.
        /// </summary>
        private float shufflePhaseX;
        private float shufflePhaseY;
        /// <summary>
        /// shufflePhaseX from the previous call. When the phase comes out lower than this, the
        /// leader counts it as a wrap.
        /// </summary>
        private float shuffleLastPhase;
        /// <summary>
        /// Time the current colour stage began. UpdateWin sets it on entering phase 2 and on each
        /// stage change.
        /// </summary>
        private double stageTime;
        /// <summary>
        /// The two letter sequences: index 0 shows the congratulations line and index 1 the
        /// game-completed text. UpdateWin plays them in turn.
        /// </summary>
        private TweenSequence[] seqLetters = new TweenSequence[2];
        /// <summary>
        /// The nine tint colours for the background triangle corners. Draw recomputes every channel
        /// each frame.
        /// </summary>
        private ColourRGBA[] colour = new ColourRGBA[9];
        /// <summary>
        /// Per-colour, per-channel oscillator phases and rates, randomised by StartWin and advanced
        /// in Draw.
        /// </summary>
        private Vector3[] colourPhase = new Vector3[9];
        private Vector3[] colourRate = new Vector3[9];
        /// <summary>
        /// Shared by every card in the wave variant. StartWin does not reset these four fields, so
        /// they keep their values from one win to the next.
        /// </summary>
        private float waveSpeed = 1f;
        private float spinSpeed = 1f;
        private float waveSpeedDir = 1f;
        private float spinSpeedDir = 1f;
        #endregion

        /// <summary>
        /// Asserts each dependency, then leaves the object idle. colAnimType is -1, so UpdateWin
        /// and Draw do nothing, scState is -1, so no letter sequence runs, and all nine colours are
        /// white until Draw first recolours them.
        /// </summary>
        internal WinAnimation(Game agame) {
            this.game = agame;
            Common.Log.Assert(this.game != null, "No game.");
            this.gen = agame.GetGenClass();
            Common.Log.Assert(this.gen != null, "No gen.");
            this.cards = agame.GetCards();
            Common.Log.Assert(this.cards != null, "No cards.");
            this.anim = agame.GetMoveController();
            Common.Log.Assert(this.anim != null, "No anim.");
            this.base2d = this.game.GetBoard();

            this.fader = new FadeController(this.base2d);
            this.hiddenSprite = null;
            this.imgOverlay = null;
            this.seqLetters[0] = null;
            this.seqLetters[1] = null;
            this.scState = -1;
            this.animState = 0;
            this.tLastCol = new Vector3(0f, 0f, 0f);
            this.tDeltaCol = new Vector3(0f, 0f, 0f);
            this.tLastRot = new Vector3(0f, 0f, 0f);
            this.tDeltaRot = new Vector3(0f, 0f, 0f);
            this.isLoaded = false;
            this.colPhase = 0;
            this.colTransition = 1.0f;
            this.colProgress = 0.0f;
            this.colAnimType = -1;
            this.startAlpha = 0f;
            this.useOverlays = false;
            // The colours start white. Draw overwrites them before the background is first drawn,
            // because that only happens once colPhase reaches 1.
            for (int i = 0; i < 9; i++) {
                this.colour[i] = new ColourRGBA(1.0f, 1.0f, 1.0f, 1.0f);
            }
            this.winMsgDone = false;
            this.colMessageID = -1;
            this.winMsg1 = null;
            this.winMsg2 = null;
            this.winScale = 1.0f;
        }
        /// <summary>
        /// arenaDist becomes startAlpha, which every card then carries as its Alpha. The wave
        /// variant multiplies its time step by that Alpha, so this argument also sets the wave's
        /// speed.
        /// </summary>
        public void StartWin(float arenaDist) {
            // Each colour channel gets a random start phase in [0, 2π) and a random rate between
            // 0.1 and 0.3. This keeps the nine background tints out of step with one another.
            for (int gz = 0; gz < 9; ++gz) {
                this.colourPhase[gz].X = FloatCompare.RandomTo(MathHelper.TwoPi, false);
                this.colourPhase[gz].Y = FloatCompare.RandomTo(MathHelper.TwoPi, false);
                this.colourPhase[gz].Z = FloatCompare.RandomTo(MathHelper.TwoPi, false);
                this.colourRate[gz].X = FloatCompare.RandomRange(0.1f, 0.3f, true);
                this.colourRate[gz].Y = FloatCompare.RandomRange(0.1f, 0.3f, true);
                this.colourRate[gz].Z = FloatCompare.RandomRange(0.1f, 0.3f, true);
            }
            this.colPhase = 0;
            this.colTransition = 1.0f;
            this.colProgress = 0.0f;
            this.winMsgDone = false;
            // RandomBelow(8) chooses the variant. Values 0 to 6 have their own branch, and any
            // other value falls to the final shuffle branch.
            this.colAnimType = Utility.RandomBelow(8);
            this.startAlpha = arenaDist;
            // The wave variant passes both its placement method and its per-card animator as
            // CardUpdateAction callbacks and leaves the IndexAction slots null. Every other branch
            // passes its animator as an IndexAction and leaves the fourth argument null. All
            // branches pass 52 cards and give Stop as the slot callback.
            if (this.colAnimType == 0) {
                this.game.GetCards().SetupAnimations(
                    52, arenaDist,
                    (CardsCore.Cards.IndexAction)null,
                    (CardsCore.Cards.IndexAction)null,
                    new CardsCore.Cards.CardUpdateAction(this.PlaceCardAlternate),
                    new CardsCore.Cards.CardUpdateAction(this.AnimateCardWave),
                    new CardsCore.Cards.SlotCallback(this.Stop),
                    true
                );
                this.anim.IsAutoPlaying = true;
            } else if (this.colAnimType == 1) {
                // The cascade branch does not touch IsAutoPlaying here. AnimateCardCascade sets it
                // itself once its shrink stage is over.
                this.game.GetCards().SetupAnimations(
                    52, arenaDist,
                    (CardsCore.Cards.IndexAction)null,
                    new CardsCore.Cards.IndexAction(this.AnimateCardCascade),
                    new CardsCore.Cards.CardUpdateAction(this.PlaceCardWave),
                    (CardsCore.Cards.CardUpdateAction)null,
                    new CardsCore.Cards.SlotCallback(this.Stop),
                    true
                );
            } else if (this.colAnimType == 2) {
                this.game.GetCards().SetupAnimations(
                    52, arenaDist,
                    (CardsCore.Cards.IndexAction)null,
                    new CardsCore.Cards.IndexAction(this.AnimateCardOrbit),
                    new CardsCore.Cards.CardUpdateAction(this.PlaceCardFan),
                    (CardsCore.Cards.CardUpdateAction)null,
                    new CardsCore.Cards.SlotCallback(this.Stop),
                    true
                );
                this.anim.IsAutoPlaying = true;
            } else if (this.colAnimType == 3) {
                this.game.GetCards().SetupAnimations(
                    52, arenaDist,
                    (CardsCore.Cards.IndexAction)null,
                    new CardsCore.Cards.IndexAction(this.AnimateCardFountain),
                    new CardsCore.Cards.CardUpdateAction(this.PlaceCardSpiral),
                    (CardsCore.Cards.CardUpdateAction)null,
                    new CardsCore.Cards.SlotCallback(this.Stop),
                    true
                );
                this.anim.IsAutoPlaying = true;
            } else if (this.colAnimType == 4) {
                this.game.GetCards().SetupAnimations(
                    52, arenaDist,
                    (CardsCore.Cards.IndexAction)null,
                    new CardsCore.Cards.IndexAction(this.AnimateCardScatter),
                    new CardsCore.Cards.CardUpdateAction(this.PlaceCardFountain),
                    (CardsCore.Cards.CardUpdateAction)null,
                    new CardsCore.Cards.SlotCallback(this.Stop),
                    true
                );
                this.anim.IsAutoPlaying = true;
            } else if (this.colAnimType == 5) {
                this.game.GetCards().SetupAnimations(
                    52, arenaDist,
                    (CardsCore.Cards.IndexAction)null,
                    new CardsCore.Cards.IndexAction(this.AnimateCardFan),
                    new CardsCore.Cards.CardUpdateAction(this.PlaceCardScatter),
                    (CardsCore.Cards.CardUpdateAction)null,
                    new CardsCore.Cards.SlotCallback(this.Stop),
                    true
                );
                this.anim.IsAutoPlaying = true;
            } else if (this.colAnimType == 6) {
                this.game.GetCards().SetupAnimations(
                    52, arenaDist,
                    (CardsCore.Cards.IndexAction)null,
                    new CardsCore.Cards.IndexAction(this.AnimateCardRipple),
                    new CardsCore.Cards.CardUpdateAction(this.PlaceCardRipple),
                    (CardsCore.Cards.CardUpdateAction)null,
                    new CardsCore.Cards.SlotCallback(this.Stop),
                    true
                );
                this.anim.IsAutoPlaying = true;
            } else {
                this.game.GetCards().SetupAnimations(
                    52, arenaDist,
                    (CardsCore.Cards.IndexAction)null,
                    new CardsCore.Cards.IndexAction(this.AnimateCardShuffle),
                    new CardsCore.Cards.CardUpdateAction(this.PlaceCardShuffle),
                    (CardsCore.Cards.CardUpdateAction)null,
                    new CardsCore.Cards.SlotCallback(this.Stop),
                    true
                );
                this.anim.IsAutoPlaying = true;
            }
            // Set after the setup so the chosen animator starts in its own state 0 branch on its
            // first call.
            this.animState = 0;
            colMessageID = Localizer.GetId("Game_Congratulations");
            // The order matters. generateMessage must run before LoadWinScreen, because
            // LoadWinScreen calls BuildSequences, which reads winMsg1, winMsg2 and winScale.
            // LoadWinScreen also needs colAnimType set, because CanAnimateCards checks it.
            this.generateMessage(false);
            this.LoadWinScreen();
            this.game.SetWinScreen(new bool?(true));
        }
        /// <summary>
        /// Builds the game-completed text and the scale for the second letter sequence. The screen
        /// orientation picks two length limits. If the formatted one-line text reaches the first
        /// limit, the text is split into the game name and a second localized line.
        /// </summary>
        private void generateMessage(bool skip = false) {
            this.winMsg2 = null;
            // gg starts at -1, so it always ends up as gen.CurrentGame.
            int gg = -1;
            if (gg < 0) {
                gg = this.gen.CurrentGame;
            }
            this.winMsg1 = Localizer.Format(
                "Game_GameCompleted",
                    this.gen.GetGameName(gg)
            );
            // Both tables are indexed by the orientation value, so that value must be between 0
            // and 4.
            int[] WMMaxMsg1Line = new int[] { 50, 25, 35, 30, 40 };
            int[] WMMaxMsg2Line = new int[] { 35, 15, 25, 20, 30 };
            int m1Maxl = WMMaxMsg1Line[(int)((GameContext)this.base2d).GetOrientation(
                GameContext.Layout.Unset)];
            int m2Maxl = WMMaxMsg2Line[(int)((GameContext)this.base2d).GetOrientation(
                GameContext.Layout.Unset)];
            int longestLine;
            // When the text is split, longestLine is the longer of the two new lines. Otherwise it
            // is the length of the single line.
            if (this.winMsg1.Length >= m1Maxl) {
                this.winMsg1 = this.gen.GetGameName(gg);
                this.winMsg2 = Localizer.Get("Game_GameCompleted2").GetText();
                longestLine = Math.Max(this.winMsg1.Length, this.winMsg2.Length);
            } else {
                longestLine = this.winMsg1.Length;
            }
            // winScale is m2Maxl divided by the larger of longestLine and m2Maxl. It is therefore
            // 1 for short text and shrinks in proportion beyond the limit. Example: with m2Maxl
            // 35, a 70-character line gives 35 / 70 = 0.5 and a 20-character line gives 1.
            this.winScale = 1.0f / ((float)Math.Max(longestLine, m2Maxl)
                / (float)m2Maxl);
            Common.Log.Info($"L: {longestLine.ToString()}, ML: {m2Maxl.ToString()}"
                + $" => TW: {this.winScale.ToString()}");
            // Text is converted with ToUpper only when StringUtil.IsUpperCase accepts it.
            if (StringUtil.IsUpperCase(this.winMsg1)) {
                this.winMsg1 = this.winMsg1.ToUpper();
            }
            if (StringUtil.IsUpperCase(this.winMsg2)) {
                this.winMsg2 = this.winMsg2.ToUpper();
            }
        }
        /// <summary>
        /// With forceCreate false, it creates fresh sequences and restarts from the first one. With
        /// forceCreate true, as UpdateWin uses on wrap-around, it reuses the existing objects, so
        /// they must already exist. In both cases the fonts, sizes, messages and step lists are set
        /// again, with a freshly rolled logo colour.
        /// </summary>
        public void BuildSequences(bool forceCreate) {
            if (forceCreate == false) {
                this.scState = 0;
                this.seqLetters[0] = new TweenSequence(this.base2d);
                this.seqLetters[1] = new TweenSequence(this.base2d);
            }
            // One character-size origin per orientation, so the orientation value must again be
            // between 0 and 4.
            Vector2[] winOrigin = new Vector2[] {
                new Vector2(0.18f, 0.36f),
                new Vector2(0.33f, 0.25f),
                new Vector2(0.22f, 0.35f),
                new Vector2(0.3f, 0.28f),
                new Vector2(0.17f, 0.31f)
            };
            Vector2 origin = winOrigin[(int)(
                (GameContext)this.base2d).GetOrientation(
                    GameContext.Layout.Unset)];
            Vector2 scale = new Vector2(1.0f, 1.0f);
            float charSpacing = 1.0f;
            // The first sequence uses the orientation size unchanged. The second is 10% larger and
            // then multiplied by winScale. Example: origin (0.18, 0.36) with winScale 0.5 gives
            // (0.099, 0.198).
            for (int i = 0; i < 2; ++i) {
                this.seqLetters[i].SetFont(this.game.GetFont());
                if (i == 0)
                    this.seqLetters[i].SetCharSize(
                        origin.X * scale.X,
                        origin.Y * scale.Y,
                        charSpacing);
                else
                    this.seqLetters[i].SetCharSize(
                        origin.X * 1.1f * this.winScale * scale.X,
                        origin.Y * 1.1f * this.winScale * scale.Y,
                        charSpacing);
                this.seqLetters[i].Start(0.0f, 21.0f, 0.0f);
            }
            this.seqLetters[0].SetMessage(
                Localizer.Get("Game_Congratulations")?.GetText());
            // With no second line, the game line is used alone. Otherwise the two lines are joined
            // with a newline into one message.
            if (StringUtil.IsNullOrEmpty(this.winMsg2))
                this.seqLetters[1].SetMessage(this.winMsg1);
            else {
                string winMsg3 = "";
                if (winMsg3 != null) {
                    winMsg3 = this.winMsg1;
                    winMsg3 += "\n";
                    winMsg3 += this.winMsg2;
                    this.seqLetters[1].SetMessage(winMsg3, false);
                    winMsg3 = null;
                }
            }
            // Each logo colour channel is a random value from 0.6 to 1.0. The colour cycles of
            // both sequences use it.
            float[] fLightColLogo = new float[3];
            for (int i = 0; i < 3; ++i)
                fLightColLogo[i] = FloatCompare.RandomRange(0.6f, 1.0f, false);
            // OverallBrightnessMobile works as a percentage. For example, 80 scales each channel
            // by 0.8.
            if (Platform2.IsMobileDetected()) {
                for (int i = 0; i < 3; ++i)
                    fLightColLogo[i] *= (this.game.GetSettings(false).Misc.OverallBrightnessMobile / 100f);
            }
            // Both multipliers are 1.0, so the delays below are in plain seconds as written.
            double sppeedMult = 1.0;
            double delayMult = 1.0;
            // Step list for the congratulations sequence, in this order: a transparent white
            // colour step, a pause, a white-to-logo colour cycle, a second pause, an 8-second
            // delay, a 0.5 fade-out and a final 5-second delay.
            TweenSequence let = this.seqLetters[0];
            let.Reset();
            ColourRGB white = Colour.White;
            let.AddColour(new ColourRGBA(ref white, 0.0f))
                .Translate(0.0, 3.0 * delayMult, 0.0);
            let.AddPause(0.2f, false)
                .WaitForNext(true);
            white = Colour.White;
            let.AddColourCycle(
                new ColourRGBA(ref white, 1.0f),
                new ColourRGBA(
                    fLightColLogo[0],
                    fLightColLogo[1],
                    fLightColLogo[2],
                    1.0f),
                0.1f,
                0.1f,
                0.1f
            );
            let.AddPause(0.2f, 0.5f)
                .Translate(
                    0.0,
                    1.0,
                    0.0
                );
            let.AddDelay(8.0 * sppeedMult);
            let.AddFadeOut(0.5f, false)
                .WaitForNext(true);
            let.AddDelay(5.0 * delayMult).WaitForNext(true);
            // Step list for the game-completed sequence, in this order: the same colour cycle, a
            // pause, a 3-second delay, two gradient steps separated by a 6-second delay, a
            // 5-second delay, a fade-out and a final 15-second delay.
            TweenSequence letSub2 = this.seqLetters[1];
            letSub2.Reset();
            white = Colour.White;
            letSub2.AddColourCycle(
                new ColourRGBA(ref white, 1.0f),
                new ColourRGBA(
                    fLightColLogo[0],
                    fLightColLogo[1],
                    fLightColLogo[2],
                    1.0f),
                0.1f, 0.1f, 0.1f
            );
            letSub2.AddPause(0.2f, false);
            letSub2.AddDelay(3.0 * delayMult);
            TweenStep fade = letSub2.AddGradient(
                (sbyte)0, (sbyte)1, 0.7f, 0.2f);
            fade.Translate(0.0, 1.0, 0.0);
            fade.WaitForNext(true);
            letSub2.AddDelay(
                6.0 * sppeedMult)
                .WaitForNext(true);
            TweenStep fade2 = letSub2.AddGradient(
                (sbyte)0, (sbyte)1, 0.4f, 0.2f);
            fade2.Translate(0.0, 1.0, 0.0);
            fade2.WaitForNext(true);
            letSub2.AddDelay(5.0 * sppeedMult);
            letSub2.AddFadeOut(0.5f, false).WaitForNext(true);
            letSub2.AddDelay(15.0 * delayMult).WaitForNext(true);
        }
        /// <summary>
        /// Rebuilds both sequences from new and shows the first one again.
        /// </summary>
        public void RestartSequences() {
            this.BuildSequences(false);
        }
        /// <summary>
        /// Sets every card's starting pose: fixed Tilt, zero AnchorPoint, face up, Alpha equal to
        /// startAlpha and scale equal to the layout's CardScale. It also assigns the card's face
        /// from its index, so each index from 0 to 51 maps to a distinct suit and rank.
        /// </summary>
        public void PlaceCardOnDeck(int cno, ref CardsCore.Cards.CardAnimation layout) {
            layout.Tilt.X = 0.0f;
            layout.Tilt.Y = 80.0f;
            layout.Tilt.Z = -100.0f;
            layout.AnchorPoint.X = 0.0f;
            layout.AnchorPoint.Y = 0.0f;
            layout.AnchorPoint.Z = 0.0f;
            layout.IsFaceUp = true;
            layout.Alpha = this.startAlpha;
            layout.TargetPoint = this.game.GetLayout().CardScale;
            // Suits come in blocks of 13. Index 0 to 12 gives 3 + 1 = 4, which wraps to suit 0.
            // Index 13 to 25 gives suit 3, 26 to 38 gives suit 2, and 39 to 51 gives suit 1. An
            // index of 52 or more would give a negative suit.
            int cSuit = 3 - cno / 13;
            cSuit++;
            if (cSuit == 4) {
                cSuit = 0;
            }
            // Within each block the rank counts down. Index 0 gives 14 - 1 = 13 and index 12 gives
            // 14 - 13 = 1.
            int cTurn = 14 - (cno % 13 + 1);
            layout.TopCard.SetType(cSuit, cTurn);
            layout.TopCard.IsGraphicOnly = true;
        }
        /// <summary>
        /// Every PlaceCard* method in this class only delegates to PlaceCardOnDeck, so all variants
        /// start from the same pose and card order.
        /// </summary>
        public void PlaceCardAlternate(int cno, ref CardsCore.Cards.CardAnimation layout) {
            this.PlaceCardOnDeck(cno, ref layout);
        }
        /// <summary>
        /// Per-card update for the wave variant, run in stages kept in the card's CardIndex. Stage
        /// 0 sets up the card's orbit, 1 waits for the previous card and plays its sound, 2 lifts
        /// it, 3 blends it into the moving orbit and 4 follows the orbit exactly. Velocity is the
        /// orbit position that Tilt chases, Offset the rotation that AnchorPoint chases, and Pivot
        /// holds the orbit radii (X, Y) and angle (Z).
        /// </summary>
        public void AnimateCardWave(int cno, ref CardsCore.Cards.CardAnimation layout) {
            // The step scales with the card's Alpha, which came from arenaDist. Example: Alpha 1
            // at FrameTime 0.016 gives 0.048 per call.
            float timeDelta = layout.Alpha * this.base2d.FrameTime * 3.0f;
            Vector3 scaleOrgPoU = new Vector3(0.8f, 0.8f, 0.8f);
            float cardDepth = CardResources.CardThickness * 0.5f * scaleOrgPoU.Y;
            if (layout.CardIndex == 0) {
                // fr places the card on its ring. Example: with a 52-card deck, card 5 gets fr =
                // 5/52 ≈ 0.096, so both its orbit angle and its Offset.Z start at about 1.21
                // radians. Card 31 gets the same fr, because the index is taken modulo 26.
                float fr = (float)(cno % 26) / (float)this.game.GetCards().Decks[0].Count();
                layout.Pivot.X = 16.0f;
                layout.Pivot.Y = 16.0f;
                layout.Pivot.Z = fr * 2 * MathHelper.TwoPi;
                layout.Spin = 0.8f;
                layout.Friction = 1.2f;
                layout.Velocity.Z = cardDepth;
                layout.Offset.Y = 0.0f;
                layout.Offset.Z = fr * MathHelper.Pi * 4;
                // The first 26 cards form a second ring. It is turned half a turn in Offset.Y, its
                // X radius is mirrored, both radii are 1.5 times larger, and it moves at its own
                // Spin and Friction.
                if (cno < 26) {
                    layout.Offset.Y += MathHelper.Pi;
                    layout.Pivot.X = -layout.Pivot.X * 1.5f;
                    layout.Pivot.Y = layout.Pivot.Y * 1.5f;
                    layout.Spin = 0.5f;
                    layout.Friction = 2.5f;
                }
                // The first 13 cards also get half a turn added to Offset.Z, wrapped once so the
                // value stays within 2π.
                if (cno < 13) {
                    layout.Offset.Z += MathHelper.Pi;
                    if (layout.Offset.Z > MathHelper.TwoPi) {
                        layout.Offset.Z -= MathHelper.TwoPi;
                    }
                }
                layout.CardIndex = 1;
            } else if (layout.CardIndex == 1) {
                // A card leaves stage 1 only after the card before it has reached stage 2, so the
                // cards start one after another. Card 0 goes straight through with Weight 1.
                if ((cno == 0) || (this.game.GetCards().Decks[0].CardArray[cno - 1].CardIndex >= 2)) {
                    layout.Weight += timeDelta * 3.0f;
                    if (cno == 0 || layout.Weight >= 1.0f) {
                        layout.CardIndex = 2;
                        layout.Weight = 1.0f;
                        // The effect index is SuitValue - 1, so a card whose SuitValue is 0 plays
                        // nothing.
                        if ((this.game.GetSettings(false).Sounds.CardSoundsOn) && (layout.SuitValue != 0)) {
                            this.game.GetSound().PlayEffect(layout.SuitValue - 1);
                        }
                    }
                }
            } else if (layout.CardIndex == 2) {
                // Velocity.Z is blended toward four card thicknesses by the fraction Weight - 1,
                // which grows from 0 to 1 during this stage, and Tilt.Z follows it. At Weight 2,
                // Velocity.Z drops back to one thickness for the orbit.
                layout.Velocity.Z = (cardDepth * 4.0f - layout.Velocity.Z) * (layout.Weight - 1.0f) + layout.Velocity.Z;
                layout.Tilt.Z = layout.Velocity.Z;
                layout.Weight += timeDelta * 4.0f;
                if (layout.Weight >= 2.0f) {
                    layout.Velocity.Z = cardDepth;
                    layout.CardIndex = 3;
                }
            } else if (layout.CardIndex == 3) {
                // Any rotation more than half a turn above its target is first moved down by 2π,
                // so the blend turns the shorter way. A rotation that is more than half a turn
                // below is left as it is.
                if (Interpolation.Abs(layout.AnchorPoint.X - MathHelper.TwoPi - layout.Offset.X) <
                    Interpolation.Abs(layout.AnchorPoint.X - layout.Offset.X)) {
                    layout.AnchorPoint.X -= MathHelper.TwoPi;
                }
                if (Interpolation.Abs(layout.AnchorPoint.Y - MathHelper.TwoPi - layout.Offset.Y) <
                    Interpolation.Abs(layout.AnchorPoint.Y - layout.Offset.Y)) {
                    layout.AnchorPoint.Y -= MathHelper.TwoPi;
                }
                if (Interpolation.Abs(layout.AnchorPoint.Z - MathHelper.TwoPi - layout.Offset.Z) <
                    Interpolation.Abs(layout.AnchorPoint.Z - layout.Offset.Z)) {
                    layout.AnchorPoint.Z -= MathHelper.TwoPi;
                }
                // Each call blends Tilt toward Velocity and AnchorPoint toward Offset by Weight -
                // 2. That fraction starts near 0, and Weight only grows by 0.01 times the step per
                // call, so the card eases into the moving orbit slowly.
                layout.Tilt.X = ((layout.Velocity.X - layout.Tilt.X)
                    * (layout.Weight - 2.0f)) + layout.Tilt.X;
                layout.Tilt.Y = ((layout.Velocity.Y - layout.Tilt.Y)
                    * (layout.Weight - 2.0f)) + layout.Tilt.Y;
                layout.Tilt.Z = ((layout.Velocity.Z - layout.Tilt.Z)
                    * (layout.Weight - 2.0f)) + layout.Tilt.Z;
                layout.AnchorPoint.X = ((layout.Offset.X - layout.AnchorPoint.X)
                    * (layout.Weight - 2.0f)) + layout.AnchorPoint.X;
                layout.AnchorPoint.Y = ((layout.Offset.Y - layout.AnchorPoint.Y)
                    * (layout.Weight - 2.0f)) + layout.AnchorPoint.Y;
                layout.AnchorPoint.Z = ((layout.Offset.Z - layout.AnchorPoint.Z)
                    * (layout.Weight - 2.0f)) + layout.AnchorPoint.Z;
                layout.Weight = layout.Weight + (0.01f * timeDelta);
                if (layout.Weight >= 3.0f) {
                    layout.CardIndex = 4;
                }
                // All three scale axes move toward 0.8 at 1.1 times the step, from above or below,
                // and are clamped so they land on it exactly.
                if (layout.TargetPoint.X < scaleOrgPoU.X) {
                    layout.TargetPoint.X += timeDelta * 1.1f;
                    if (layout.TargetPoint.X > scaleOrgPoU.X) {
                        layout.TargetPoint.X = scaleOrgPoU.X;
                    }
                } else if (layout.TargetPoint.X > scaleOrgPoU.X) {
                    layout.TargetPoint.X -= timeDelta * 1.1f;
                    if (layout.TargetPoint.X < scaleOrgPoU.X) {
                        layout.TargetPoint.X = scaleOrgPoU.X;
                    }
                }
                if (layout.TargetPoint.Y < scaleOrgPoU.Y) {
                    layout.TargetPoint.Y += timeDelta * 1.1f;
                    if (layout.TargetPoint.Y > scaleOrgPoU.Y) {
                        layout.TargetPoint.Y = scaleOrgPoU.Y;
                    }
                } else if (layout.TargetPoint.Y > scaleOrgPoU.Y) {
                    layout.TargetPoint.Y -= timeDelta * 1.1f;
                    if (layout.TargetPoint.Y < scaleOrgPoU.Y) {
                        layout.TargetPoint.Y = scaleOrgPoU.Y;
                    }
                }
                if (layout.TargetPoint.Z < scaleOrgPoU.Z) {
                    layout.TargetPoint.Z += timeDelta * 1.1f;
                    if (layout.TargetPoint.Z > scaleOrgPoU.Z) {
                        layout.TargetPoint.Z = scaleOrgPoU.Z;
                    }
                } else if (layout.TargetPoint.Z > scaleOrgPoU.Z) {
                    layout.TargetPoint.Z -= timeDelta * 1.1f;
                    if (layout.TargetPoint.Z < scaleOrgPoU.Z) {
                        layout.TargetPoint.Z = scaleOrgPoU.Z;
                    }
                }
            } else {
                // In the final stage the scale keeps easing toward 0.8, and the card sits exactly
                // on its moving orbit and rotation.
                if (layout.TargetPoint.X < scaleOrgPoU.X) {
                    layout.TargetPoint.X += timeDelta * 1.1f;
                    if (layout.TargetPoint.X > scaleOrgPoU.X) {
                        layout.TargetPoint.X = scaleOrgPoU.X;
                    }
                } else if (layout.TargetPoint.X > scaleOrgPoU.X) {
                    layout.TargetPoint.X -= timeDelta * 1.1f;
                    if (layout.TargetPoint.X < scaleOrgPoU.X) {
                        layout.TargetPoint.X = scaleOrgPoU.X;
                    }
                }
                if (layout.TargetPoint.Y < scaleOrgPoU.Y) {
                    layout.TargetPoint.Y += timeDelta * 1.1f;
                    if (layout.TargetPoint.Y > scaleOrgPoU.Y) {
                        layout.TargetPoint.Y = scaleOrgPoU.Y;
                    }
                } else if (layout.TargetPoint.Y > scaleOrgPoU.Y) {
                    layout.TargetPoint.Y -= timeDelta * 1.1f;
                    if (layout.TargetPoint.Y < scaleOrgPoU.Y) {
                        layout.TargetPoint.Y = scaleOrgPoU.Y;
                    }
                }
                if (layout.TargetPoint.Z < scaleOrgPoU.Z) {
                    layout.TargetPoint.Z += timeDelta * 1.1f;
                    if (layout.TargetPoint.Z > scaleOrgPoU.Z) {
                        layout.TargetPoint.Z = scaleOrgPoU.Z;
                    }
                } else if (layout.TargetPoint.Z > scaleOrgPoU.Z) {
                    layout.TargetPoint.Z -= timeDelta * 1.1f;
                    if (layout.TargetPoint.Z < scaleOrgPoU.Z) {
                        layout.TargetPoint.Z = scaleOrgPoU.Z;
                    }
                }
                layout.Tilt = layout.Velocity;
                layout.AnchorPoint = layout.Offset;
            }
            // The orbit position is an ellipse with radii Pivot.X and Pivot.Y at angle Pivot.Z.
            // Example: Pivot (16, 16) at Pivot.Z = π/2 gives (16, 0).
            layout.Velocity.X = layout.Pivot.X * (float)Math.Sin((double)layout.Pivot.Z);
            layout.Velocity.Y = layout.Pivot.Y * (float)Math.Cos((double)layout.Pivot.Z);
            // waveSpeed and spinSpeed are shared by all cards and advance on every card's call, so
            // they change faster the more cards are updated. waveSpeed swings between about -10
            // and 10, and runs every orbit backwards while it is negative. spinSpeed swings
            // between about 0.1 and 2.
            if (waveSpeedDir > 0.0f && waveSpeed > 10.0f) {
                waveSpeedDir = -waveSpeedDir;
            } else if (waveSpeedDir < 0.0f && waveSpeed < -10.0f) {
                waveSpeedDir = -waveSpeedDir;
            }
            if (spinSpeedDir > 0.0f && spinSpeed > 2.0f) {
                spinSpeedDir = -spinSpeedDir;
            } else if (spinSpeedDir < 0.0f && spinSpeed < 0.1f) {
                spinSpeedDir = -spinSpeedDir;
            }
            waveSpeed = waveSpeed + 0.02f * waveSpeedDir * this.base2d.FrameTime;
            spinSpeed = spinSpeed + 0.007f * spinSpeedDir * this.base2d.FrameTime;
            // The orbit angle advances and is wrapped once into [0, 2π).
            layout.Pivot.Z = layout.Pivot.Z + (layout.Spin * 0.2f * timeDelta * waveSpeed);
            if (layout.Pivot.Z >= MathHelper.TwoPi) {
                layout.Pivot.Z -= MathHelper.TwoPi;
            } else if (layout.Pivot.Z < 0.0f) {
                layout.Pivot.Z += MathHelper.TwoPi;
            }
            // Offset.Y turns at Friction × 15 degrees per unit of step, scaled by spinSpeed and
            // converted to radians, and is wrapped once into [0, 2π).
            layout.Offset.Y = layout.Offset.Y + (layout.Friction * 15.0f * timeDelta * spinSpeed * 0.017453292f);
            if (layout.Offset.Y >= MathHelper.TwoPi) {
                layout.Offset.Y -= MathHelper.TwoPi;
            } else if (layout.Offset.Y < 0.0f) {
                layout.Offset.Y += MathHelper.TwoPi;
            }
        }
        public void PlaceCardWave(int cno, ref CardsCore.Cards.CardAnimation layout) {
            this.PlaceCardOnDeck(cno, ref layout);
        }
        /// <summary>
        /// Whole-deck animator for the cascade. animState 0 rolls the motion rates and stacks every
        /// card on one pile position, 1 shrinks the cards and 2 grows them back. From state 2 on,
        /// each card's own CardIndex stage moves it off the pile, onto its table position and into
        /// a bobbing drift.
        /// </summary>
        public void AnimateCardCascade(int phase) {
            int i;
            // With fewer than 52 cards in the game, the count is still treated as one deck, so the
            // pile height below never collapses to zero.
            int numOfDecks = this.gen.CurrentGameState.DeckSettings.TotalCards / 52;
            if (numOfDecks < 1) {
                numOfDecks = 1;
            }
            if (this.animState == 0) {
                // The X and Y bob rates start between 0.2 and 2 and the Z rate between 2.5 and 4.
                // Their drift rates are between 0.03 and 0.2 per second.
                VectorUtil.Set(ref this.tLastCol,
                    FloatCompare.RandomRange(0.2f, 2.0f, true),
                    FloatCompare.RandomRange(0.2f, 2.0f, true),
                    FloatCompare.RandomRange(2.5f, 4.0f, true)
                );
                VectorUtil.Set(ref this.tDeltaCol,
                    FloatCompare.RandomRange(0.03f, 0.2f, true),
                    FloatCompare.RandomRange(0.03f, 0.2f, true),
                    FloatCompare.RandomRange(0.03f, 0.2f, true)
                );
                VectorUtil.Set(ref this.tLastRot,
                    0.0f,
                    FloatCompare.RandomRange(30.0f, 70.0f, true) * 0.017453292f,
                    FloatCompare.RandomRange(90.0f, 160.0f, true) * 0.017453292f
                );
                VectorUtil.Set(ref this.tDeltaRot,
                    FloatCompare.RandomRange(4.0f, 20.0f, true) * 0.017453292f,
                    FloatCompare.RandomRange(4.0f, 20.0f, true) * 0.017453292f,
                    FloatCompare.RandomRange(4.0f, 20.0f, true) * 0.017453292f
                );
                FloatCompare.RandomRange(15.0f, 80.0f, true);
                FloatCompare.RandomRange(30.0f, 180.0f, true);
                for (i = 0; i < this.game.GetCards().Decks[0].Count(); ++i) {
                    CardsCore.Cards.CardAnimation layout = this.game.GetCards().Decks[0].CardArray[i];
                    // Every card starts at the position of gen.CurrentGameState.aKC.Jk, raised by
                    // one card depth for each card in the game. Timestamp marks the start of the
                    // staggered release.
                    layout.Tilt.X = this.gen.CurrentGameState.aKC.Jk.Pos.X;
                    layout.Tilt.Y = this.gen.CurrentGameState.aKC.Jk.Pos.Y;
                    layout.Tilt.Z = this.gen.CurrentGameState.aKC.Jk.Pos.Z + (this.game.GetLayout().CardDepth * this.gen.CurrentGameState.DeckSettings.TotalCards);
                    layout.Timestamp = this.base2d.GameTime;
                }
                this.animState = 1;
                return;
            }
            if (this.animState == 1) {
                for (i = 0; i < this.game.GetCards().Decks[0].Count(); ++i) {
                    CardsCore.Cards.CardAnimation layout = this.game.GetCards().Decks[0].CardArray[i];
                    // The scale shrinks by 1000 per second. Example: at FrameTime 0.016 each call
                    // subtracts 16, so a scale of 1 is clamped to 0 at once. The first card whose
                    // X reaches 0 moves the cascade to state 2.
                    layout.TargetPoint.X = layout.TargetPoint.X - (1000.0f * this.base2d.FrameTime);
                    layout.TargetPoint.Y = layout.TargetPoint.Y - (1000.0f * this.base2d.FrameTime);
                    layout.TargetPoint.Z = layout.TargetPoint.Z - (1000.0f * this.base2d.FrameTime);
                    if (layout.TargetPoint.X < 0.0f) {
                        layout.TargetPoint.X = 0.0f;
                        this.animState = 2;
                    }
                    if (layout.TargetPoint.Y < 0.0f) {
                        layout.TargetPoint.Y = 0.0f;
                    }
                    if (layout.TargetPoint.Z < 0.0f) {
                        layout.TargetPoint.Z = 0.0f;
                    }
                }
                return;
            }
            if (this.animState == 2) {
                for (i = 0; i < this.game.GetCards().Decks[0].Count(); ++i) {
                    CardsCore.Cards.CardAnimation layout = this.game.GetCards().Decks[0].CardArray[i];
                    // The scale grows by 0.1 per second, so it takes about ten seconds to return
                    // to 1. During this state every card's Tilt is reset to (0, 0, CardRotation)
                    // at the start of each call, before the per-card stages below run.
                    layout.TargetPoint.X = layout.TargetPoint.X + (0.1f * this.base2d.FrameTime);
                    layout.TargetPoint.Y = layout.TargetPoint.Y + (0.1f * this.base2d.FrameTime);
                    layout.TargetPoint.Z = layout.TargetPoint.Z + (0.1f * this.base2d.FrameTime);
                    if (layout.TargetPoint.X > 1.0f) {
                        layout.TargetPoint.X = 1.0f;
                        this.animState = 3;
                    }
                    if (layout.TargetPoint.Y > 1.0f) {
                        layout.TargetPoint.Y = 1.0f;
                    }
                    if (layout.TargetPoint.Z > 1.0f) {
                        layout.TargetPoint.Z = 1.0f;
                    }
                    layout.Tilt = new Vector3(0, 0, this.game.GetLayout().CardRotation);
                }
                this.anim.IsAutoPlaying = true;
            } else {
                this.anim.IsAutoPlaying = true;
            }
            for (i = 0; i < this.game.GetCards().Decks[0].Count(); ++i) {
                CardsCore.Cards.CardAnimation layout = this.game.GetCards().Decks[0].CardArray[i];
                if (layout.CardIndex == 0) {
                    // Card i is released (52 - i) × 0.09 seconds after the start, so the last card
                    // goes first at 0.09 s and card 0 goes last at 4.68 s.
                    if (this.base2d.GameTime > layout.Timestamp + ((52 - i) * 0.09)) {
                        layout.CardIndex = 1;
                        layout.Timestamp = this.base2d.GameTime;
                        // When card i is released, every card below it is set to the pile height
                        // of i cards, so the remaining pile drops as it shrinks.
                        for (int j = i - 1; j >= 0; j--) {
                            this.game.GetCards().Decks[0].CardArray[j].Tilt.Z =
                                this.gen.CurrentGameState.aKC.Jk.Pos.Z +
                                (this.game.GetLayout().CardDepth * i * numOfDecks);
                        }
                    }
                } else if (layout.CardIndex == 1) {
                    // The target is the table origin at the layout's CardRotation.
                    layout.CardIndex = 2;
                    layout.Offset = new Vector3(0, 0, this.game.GetLayout().CardRotation);
                } else if (layout.CardIndex == 2) {
                    // Each call moves the card a tenth of the remaining distance, so it slows as
                    // it nears the target. The card moves on once both its X and Y steps are below
                    // 0.2, which means under 2 units remain. Example: from 100 away the steps are
                    // 10, 9, 8.1 and so on.
                    float xCur = layout.Offset.X - layout.Tilt.X;
                    float yCur = layout.Offset.Y - layout.Tilt.Y;
                    float zCur = layout.Offset.Z - layout.Tilt.Z;
                    xCur /= 10.0f;
                    layout.Tilt.X += xCur;
                    yCur /= 10.0f;
                    layout.Tilt.Y += yCur;
                    zCur /= 10.0f;
                    layout.Tilt.Z += zCur;
                    if ((Interpolation.Abs(xCur) < 0.2f) && (Interpolation.Abs(yCur) < 0.2f)) {
                        layout.CardIndex = 3;
                    }
                } else if (layout.CardIndex == 3) {
                    // Velocity keeps the settled position as the centre of the bob. Gravity starts
                    // at 4.712389, where the sine is -1, so the Z formula below starts at exactly
                    // Velocity.Z and the card does not jump.
                    layout.Spin = 0.0f;
                    layout.Friction = 0.0f;
                    layout.Gravity = 4.712389f;
                    layout.CardIndex = 4;
                    layout.Velocity = layout.Tilt;
                } else if (layout.CardIndex == 4) {
                    // Three independent phases move the card by up to half the arena width in X,
                    // 0.525 of the arena height in Y and 16 either side of a raised Z. The card
                    // also turns at the tLastRot rates.
                    layout.Spin = layout.Spin + (this.tLastCol.X * this.base2d.FrameTime);
                    layout.Friction = layout.Friction + (this.tLastCol.Y * this.base2d.FrameTime);
                    layout.Gravity = layout.Gravity + (this.tLastCol.Z * this.base2d.FrameTime);
                    layout.Tilt.X = ((float)Math.Sin((double)layout.Spin) * this.gen.ArenaWidth * 0.5f) + layout.Velocity.X;
                    layout.Tilt.Y = ((float)Math.Sin((double)layout.Friction) * this.gen.ArenaHeight * 0.525f) + layout.Velocity.Y;
                    layout.Tilt.Z = ((float)Math.Sin((double)layout.Gravity) * 16.0f) + layout.Velocity.Z + 16.0f;
                    layout.AnchorPoint.Y = layout.AnchorPoint.Y + (this.tLastRot.Y * this.base2d.FrameTime);
                    layout.AnchorPoint.Z = layout.AnchorPoint.Z + (this.tLastRot.Z * this.base2d.FrameTime);
                }
            }
            // Each bob rate drifts and reverses when it passes ±1.5 (X and Y) or ±2 (Z). A rate
            // may go negative, which runs that phase backwards.
            this.tLastCol.X = this.tLastCol.X + (this.tDeltaCol.X * this.base2d.FrameTime);
            this.tLastCol.Y = this.tLastCol.Y + (this.tDeltaCol.Y * this.base2d.FrameTime);
            this.tLastCol.Z = this.tLastCol.Z + (this.tDeltaCol.Z * this.base2d.FrameTime);
            if (((this.tDeltaCol.X > 0.0f) && (this.tLastCol.X > 1.5f)) ||
                ((this.tDeltaCol.X < 0.0f) && (this.tLastCol.X < -1.5f))) {
                this.tDeltaCol.X = -this.tDeltaCol.X;
            }
            if (((this.tDeltaCol.Y > 0.0f) && (this.tLastCol.Y > 1.5f)) ||
                ((this.tDeltaCol.Y < 0.0f) && (this.tLastCol.Y < -1.5f))) {
                this.tDeltaCol.Y = -this.tDeltaCol.Y;
            }
            if (((this.tDeltaCol.Z > 0.0f) && (this.tLastCol.Z > 2.0f)) ||
                ((this.tDeltaCol.Z < 0.0f) && (this.tLastCol.Z < -2.0f))) {
                this.tDeltaCol.Z = -this.tDeltaCol.Z;
            }
        }
        public void PlaceCardFan(int cno, ref CardsCore.Cards.CardAnimation layout) {
            this.PlaceCardOnDeck(cno, ref layout);
        }
        /// <summary>
        /// Cards fall through a depth range from 300 to 0, shrinking as they fall and turning at
        /// their own rate. The deck array is kept sorted from lowest to highest, and the card that
        /// reaches the bottom is moved to the back.
        /// </summary>
        public void AnimateCardOrbit(int phase) {
            CardsCore.Cards.CardBatch deck = this.game.GetCards().Decks[0];
            for (int i = 0; i < deck.Count(); ++i) {
                CardsCore.Cards.CardAnimation layout = deck.CardArray[i];
                if (layout.CardIndex == 0) {
                    // The cards start spread evenly from 150 upward. Example: with 52 cards they
                    // are about 5.77 apart, so card 51 starts near 444.
                    layout.Tilt.Z = 150.0f + (i * (300.0f / deck.Count()));
                    layout.Offset = new Vector3(0.0f, 0.0f, 0.0f);
                    layout.CardIndex = 1;
                }
                if (layout.CardIndex == 1) {
                    // Stage 1 gives the card a random small X and Y position (2 to 3% of the
                    // view), a turn rate of up to 30 degrees per second and a random starting
                    // angle. It runs in the same call as stage 0, because this check is not an
                    // else-branch.
                    layout.Tilt.X = FloatCompare.RandomRange(this.gen.ViewWidth * 0.02f, this.gen.ViewWidth * 0.03f, true);
                    layout.Tilt.Y = FloatCompare.RandomRange(this.gen.ViewHeight * 0.02f, this.gen.ViewHeight * 0.03f, true);
                    layout.Spin = FloatCompare.RandomRange(0.0f, 30.0f, true) * 0.017453292f;
                    layout.AnchorPoint.Z = FloatCompare.RandomTo(360.0f, false) * 0.017453292f;
                    layout.CardIndex = 2;
                } else if (layout.CardIndex == 2) {
                    // The scale follows depth. Tilt.Z 300 gives 0.9 and 150 gives 0.45.
                    float coord = 0.9f * layout.Tilt.Z / 300.0f;
                    layout.TargetPoint = new Vector3(coord, coord, coord);
                    layout.Tilt.Z = layout.Tilt.Z - (10.0f * this.base2d.FrameTime);
                    layout.AnchorPoint.Z = layout.AnchorPoint.Z + (layout.Spin * this.base2d.FrameTime);
                    // A card that reaches 0 moves back up by 300. Because the array is sorted by
                    // depth, only slot 0 can get there first. Slot 0 is reset to stage 1, saved to
                    // temp, every later slot is copied one position down, and temp goes into the
                    // last slot.
                    if (layout.Tilt.Z <= layout.Offset.Z) {
                        layout.Tilt.Z = layout.Tilt.Z + 300.0f;
                        if (i == 0) {
                            layout.CardIndex = 1;
                            CardsCore.Cards.CardAnimation temp = new CardsCore.Cards.CardAnimation();
                            Utility.CopyMembersFrom<CardsCore.Cards.CardAnimation>(temp, deck.CardArray[0]);
                            for (int j = 1; j < deck.Count(); ++j) {
                                Utility.CopyMembersFrom<CardsCore.Cards.CardAnimation>(deck.CardArray[j - 1], deck.CardArray[j]);
                            }
                            Utility.CopyMembersFrom<CardsCore.Cards.CardAnimation>(deck.CardArray[deck.Count() - 1], temp);
                            // Setting i to -1 restarts the loop from slot 0, because the array has
                            // just shifted. The moved card is re-rolled when the loop reaches the
                            // last slot in stage 1.
                            i = -1;
                        } else {
                            // Any other slot reaching the bottom means the array is out of order,
                            // and this is logged as a failure.
                            Common.Log.Fail((Common.Log.LogCategory)null);
                        }
                    }
                }
            }
        }
        public void PlaceCardSpiral(int cno, ref CardsCore.Cards.CardAnimation layout) {
            this.PlaceCardOnDeck(cno, ref layout);
        }
        /// <summary>
        /// Arranges the deck on a turning spiral whose spread oscillates. Each time the oscillation
        /// completes a cycle, the card faces are reassigned, new rates are rolled and the deck may
        /// flip over.
        /// </summary>
        public void AnimateCardFountain(int phase) {
            if (this.game.GetCards().Decks[0].Count() < 1) {
                return;
            }
            bool moveDir;
            if (this.animState == 0) {
                fountainWave = default(WaveState);
                for (int i = 0; i < this.game.GetCards().Decks[0].Count(); ++i) {
                    CardsCore.Cards.CardAnimation layout = this.game.GetCards().Decks[0].CardArray[i];
                    layout.Tilt.X = 0.0f;
                    layout.Tilt.Y = 0.0f;
                    layout.Tilt.Z = 0.0f;
                    layout.AnchorPoint.X = 0.0f;
                    fountainWave.rotation.X = 0.0f;
                    // Spin is each card's place along the spiral and never reaches 0 or 1.
                    // Example: with 52 cards it runs from 1/54 to 52/54.
                    layout.Spin = (float)(i + 1) / (float)(this.game.GetCards().Decks[0].Count() + 2);
                }
                this.anim.IsAutoPlaying = true;
            }
            // The spread comes from FloatCompare.Oscillate, which advances wavePhase by reference,
            // scaled by amplitudeScale.
            fountainWave.angle += fountainWave.angleRate * this.base2d.FrameTime;
            fountainWave.amplitude = FloatCompare.Oscillate(ref fountainWave.wavePhase, fountainWave.amplitudeRate * this.base2d.FrameTime, out moveDir)
                * fountainWave.amplitudeScale;
            // The first call, and every call after wavePhase reaches 2π, reassigns faces and rolls
            // new parameters.
            if ((this.animState == 0) || (fountainWave.wavePhase >= MathHelper.TwoPi)) {
                bool horPos = Utility.RandomBool();
                for (int i = 0; i < this.game.GetCards().Decks[0].Count(); ++i) {
                    CardsCore.Cards.CardAnimation layout = this.game.GetCards().Decks[0].CardArray[i];
                    // A random choice between two face orders. The first is the same suit-block
                    // order as PlaceCardOnDeck. The second interleaves suits.
                    if (horPos) {
                        int cSuit = 3 - i / 13;
                        cSuit++;
                        if (cSuit == 4) {
                            cSuit = 0;
                        }
                        int cTurn = 14 - (i % 13 + 1);
                        layout.TopCard.SetType(cSuit, cTurn);
                    } else {
                        // In the interleaved order, index 0, 1, 2 and 3 get suits 2, 3, 0 and 1 at
                        // rank 13, index 4 gets suit 2 at rank 12, and so on down to rank 1 for
                        // index 48 to 51.
                        int cSuit = i % 4 + 2;
                        if (cSuit >= 4) {
                            cSuit -= 4;
                        }
                        int cTurn = 13 - i / 4;
                        layout.TopCard.SetType(cSuit, cTurn);
                    }
                }
                if (fountainWave.wavePhase >= MathHelper.TwoPi) {
                    fountainWave.wavePhase -= MathHelper.TwoPi;
                }
                // Phase rate from 0.1 to 0.2, spread scale from 3 to 9, and a base turn rate of up
                // to 2 degrees per second, which may be negative.
                fountainWave.amplitudeRate = FloatCompare.RandomRange(0.1f, 0.2f, false);
                fountainWave.amplitudeScale = FloatCompare.RandomRange(3.0f, 9.0f, false);
                fountainWave.amplitude = FloatCompare.Oscillate(ref fountainWave.wavePhase, fountainWave.amplitudeRate * this.base2d.FrameTime) * fountainWave.amplitudeScale;
                fountainWave.angleRate = FloatCompare.RandomRange(0.0f, 2.0f, true) * 0.017453292f;

                // The first cycle always uses direction 0. Later cycles roll 0 or 1.
                if (this.animState == 0) {
                    fountainWave.direction = 0;
                } else {
                    fountainWave.direction = (sbyte)(1 - (Utility.RandomChance(2) ? 1 : 0));
                }
                this.animState = 1;
            }
            // rotation.X eases toward π while the direction is non-zero and back toward 0
            // otherwise, at 0.34906584 radians per second. A full flip therefore takes about 9
            // seconds.
            if ((fountainWave.direction != 0) && (fountainWave.rotation.X < MathHelper.Pi)) {
                fountainWave.rotation.X += 0.34906584f * this.base2d.FrameTime;
                if (fountainWave.rotation.X > MathHelper.Pi) {
                    fountainWave.rotation.X = MathHelper.Pi;
                }
            }
            if ((fountainWave.direction == 0) && (fountainWave.rotation.X > 0)) {
                fountainWave.rotation.X -= 0.34906584f * this.base2d.FrameTime;
                if (fountainWave.rotation.X < 0.0f) {
                    fountainWave.rotation.X = 0.0f;
                }
            }
            // Each card's position is a sine/cosine pair at the base angle plus its Spin share of
            // the amplitude-scaled turn. The radius grows with Spin, from about half up to 1.5
            // times a tenth of the free arena space, times the amplitude.
            for (int i = 0; i < this.game.GetCards().Decks[0].Count(); ++i) {
                CardsCore.Cards.CardAnimation data = this.game.GetCards().Decks[0].CardArray[i];
                float gridH = this.gen.ArenaWidth - this.game.GetLayout().CardWidth;
                float gridV = this.gen.ArenaHeight - this.game.GetLayout().CardHeight;
                data.Tilt.X = (float)Math.Sin((double)(fountainWave.angle + data.Spin * MathHelper.TwoPi * fountainWave.amplitude))
                    * gridH * fountainWave.amplitude * 0.1f
                    * (data.Spin + 0.5f);
                data.Tilt.Y = (float)Math.Cos((double)(fountainWave.angle + data.Spin * MathHelper.TwoPi * fountainWave.amplitude))
                    * gridV * fountainWave.amplitude * 0.1f
                    * (data.Spin + 0.5f);
                // The card turns with the spiral one way or the other, depending on the direction.
                if (fountainWave.direction != 0) {
                    data.AnchorPoint.Z = fountainWave.rotation.Z + MathHelper.TwoPi * data.Spin * fountainWave.amplitude;
                } else {
                    data.AnchorPoint.Z = fountainWave.rotation.Z - MathHelper.TwoPi * data.Spin * fountainWave.amplitude;
                }
                data.AnchorPoint.X = fountainWave.rotation.X;
            }
        }
        public void PlaceCardFountain(int cno, ref CardsCore.Cards.CardAnimation layout) {
            this.PlaceCardOnDeck(cno, ref layout);
        }
        /// <summary>
        /// Scatter loop. State 0 rolls speeds for every card, 1 sets the drift duration, 2 lets the
        /// cards drift and bounce inside the arena, and 3 draws them back to the origin. After that
        /// it starts again from state 0 with new speeds.
        /// </summary>
        public void AnimateCardScatter(int phase) {
            int i;
            Vector3 origin = Vector3.Zero;
            switch (this.animState) {
            default:
                return;
            case 0:
                for (i = 0; i < this.game.GetCards().Decks[0].Count(); ++i) {
                    CardsCore.Cards.CardAnimation layout = this.game.GetCards().Decks[0].CardArray[i];
                    layout.Tilt.X = 0.0f;
                    layout.Tilt.Y = 0.0f;
                    layout.Tilt.Z = 0.0f;
                    // Spin and Friction are the X and Y speeds, and Bounce and Drag are the Z and
                    // Y turn rates in degrees per second. The true flag is passed for each roll.
                    layout.Spin = FloatCompare.RandomRange(2.0f, 10.0f, true);
                    layout.Friction = FloatCompare.RandomRange(2.0f, 10.0f, true);
                    layout.Gravity = FloatCompare.RandomRange(2.0f, 10.0f, true);
                    layout.Bounce = FloatCompare.RandomRange(10.0f, 100.0f, true);
                    layout.Drag = FloatCompare.RandomRange(10.0f, 100.0f, true);
                }
                this.anim.IsAutoPlaying = true;
                this.animState = 1;
                scatterTime = this.base2d.GameTime;
                return;
            case 1:
                // scatterTime was set to the current time in state 0, so this check passes on the
                // next call.
                if (this.base2d.GameTime >= scatterTime) {
                    this.animState = 2;
                    // The drift lasts 15 seconds plus a random number of seconds from
                    // RandomBelow(30).
                    scatterTime = this.base2d.GameTime + 15.0 + Utility.RandomBelow(30);
                    return;
                }
                break;
            case 2:
                for (i = this.game.GetCards().Decks[0].Count() - 1; i >= 0; i--) {
                    CardsCore.Cards.CardAnimation layout = this.game.GetCards().Decks[0].CardArray[i];
                    // A card reverses an axis once it reaches the arena width or height on either
                    // side of the origin.
                    layout.Tilt.X -= layout.Spin * this.base2d.FrameTime;
                    layout.Tilt.Y -= layout.Friction * this.base2d.FrameTime;
                    if ((layout.Tilt.X > 0.0f && layout.Tilt.X >= this.gen.ArenaWidth) ||
                        (layout.Tilt.X < 0.0f && layout.Tilt.X <= -this.gen.ArenaWidth)) {
                        layout.Spin = -layout.Spin;
                    }
                    if ((layout.Tilt.Y > 0.0f && layout.Tilt.Y >= this.gen.ArenaHeight) ||
                        (layout.Tilt.Y < 0.0f && layout.Tilt.Y <= -this.gen.ArenaHeight)) {
                        layout.Friction = -layout.Friction;
                    }
                    // The turn rates are converted from degrees to radians and the angles are
                    // wrapped by Interpolation.WrapAngle.
                    layout.AnchorPoint.Z += layout.Bounce * 0.017453292f * this.base2d.FrameTime;
                    layout.AnchorPoint.Y += layout.Drag * 0.017453292f * this.base2d.FrameTime;
                    Interpolation.WrapAngle(ref layout.AnchorPoint.Y);
                    Interpolation.WrapAngle(ref layout.AnchorPoint.Z);
                }
                if (this.base2d.GameTime >= scatterTime) {
                    this.animState = 3;
                    return;
                }
                break;
            case 3:
                bool allHome = true;
                for (i = this.game.GetCards().Decks[0].Count() - 1; i >= 0; i--) {
                    CardsCore.Cards.CardAnimation layout = this.game.GetCards().Decks[0].CardArray[i];
                    float remaining;
                    // Position returns at 15 units per second and rotation at π/2 radians per
                    // second. Any card still moving keeps allHome false.
                    if (!FloatCompare.MoveTowards(ref layout.Tilt, ref origin, 15.0f * this.base2d.FrameTime, out remaining)) {
                        allHome = false;
                    }
                    if (!FloatCompare.MoveTowards(ref layout.AnchorPoint, ref origin, MathHelper.PiOver2 * this.base2d.FrameTime, out remaining)) {
                        allHome = false;
                    }
                }
                // Only when every card is home does the loop go back to state 0, with new speeds.
                if (allHome) {
                    this.animState = 0;
                }
                break;
            }
        }
        public void PlaceCardScatter(int cno, ref CardsCore.Cards.CardAnimation layout) {
            this.PlaceCardOnDeck(cno, ref layout);
        }
        /// <summary>
        /// Fan animator. Each card's Spin is its place in the fan, fanTweenA and fanTweenB sweep
        /// waves of angle changes along the fan, and the oscillators in fanSpin drive an orbital
        /// sway of the card Offsets. Each call, Tilt eases toward Offset, and AnchorPoint copies
        /// Pivot.
        /// </summary>
        public void AnimateCardFan(int phase) {
            if (this.game.GetCards().Decks[0].Count() < 1) {
                return;
            }
            if (this.animState == 0) {
                fanSpin = default(SpinState);
                for (int i = 0; i < this.game.GetCards().Decks[0].Count(); ++i) {
                    CardsCore.Cards.CardAnimation layout = this.game.GetCards().Decks[0].CardArray[i];
                    layout.Tilt.X = 0.0f;
                    layout.Tilt.Y = 0.0f;
                    layout.Tilt.Z = 0.0f;
                    layout.Offset.X = 0.0f;
                    layout.Offset.Y = 0.0f;
                    layout.Offset.Z = 0.0f;
                    layout.AnchorPoint.X = MathHelper.Pi;
                    layout.AnchorPoint.Y = 0.0f;
                    layout.AnchorPoint.Z = 0.0f;
                    layout.Pivot.X = MathHelper.Pi;
                    layout.Pivot.Y = 0.0f;
                    layout.Pivot.Z = 0.0f;
                    // Spin runs down the deck. Example: with 52 cards, card 0 gets 51/52 and card
                    // 51 gets 0.
                    layout.Spin = (float)(this.game.GetCards().Decks[0].Count() - 1 - i) / (float)this.game.GetCards().Decks[0].Count();
                }
                // The first sweeps wait up to 2.5 and 5 seconds.
                this.ResetTween(ref fanTweenA, new double?(FloatCompare.RandomTo(2.5, false)), 0);
                this.ResetTween(ref fanTweenB, new double?(FloatCompare.RandomTo(5.0, false)), 0);
                this.anim.IsAutoPlaying = true;
            }
            // On the first call spinPhase is 0, so subtracting π leaves it at -π. Later rerolls
            // happen each time the phase reaches π.
            if (this.animState == 0 || fanSpin.spinPhase >= MathHelper.Pi) {
                fanSpin.spinPhase -= MathHelper.Pi;
                fanSpin.spinRate = FloatCompare.RandomRange(0.2f, 0.5f, false);
                fanSpin.orbitRateTarget = FloatCompare.RandomRange(0.1f, 1.0f, true) * 0.017453292f;
                fanSpin.mode = (sbyte)Utility.RandomBelow(4);
                CardsCore.Cards.CardBatch deck = this.game.GetCards().Decks[0];
                // Mode 4 pulls every card back toward the centre. It is forced when the first or
                // last card has left the arena, and also whenever FloatCompare.OneIn(8) returns
                // false. Only otherwise does the random mode 0 to 3 stand.
                if (Interpolation.Abs(deck.CardArray[0].Offset.X) > this.gen.ArenaWidth ||
                    Interpolation.Abs(deck.CardArray[0].Offset.Y) > this.gen.ArenaHeight ||
                    Interpolation.Abs(deck.CardArray[deck.Count() - 1].Offset.X) > this.gen.ArenaWidth ||
                    Interpolation.Abs(deck.CardArray[deck.Count() - 1].Offset.Y) > this.gen.ArenaHeight ||
                    !FloatCompare.OneIn(8)) {
                    fanSpin.mode = 4;
                    fanSpin.spinRate = 0.4f;
                }
                fanSpin.spinScale = FloatCompare.RandomRange(0.003f, 0.006f, true);
                fanSpin.spinAccumulator += fanSpin.spinScale;
            }
            // Tilt oscillator reroll: a phase rate from 0.03 to 0.5 and a tilt size from 100 to
            // 1000.
            if (this.animState == 0 || fanSpin.tiltPhase >= MathHelper.Pi) {
                fanSpin.tiltPhase -= MathHelper.Pi;
                fanSpin.tiltPhaseRate = FloatCompare.RandomRange(0.03f, 0.5f, false);
                fanSpin.tiltScale = FloatCompare.RandomRange(100.0f, 1000.0f, false);
            }
            // While tween A runs, each card's offset is the tween value minus its Spin, clamped to
            // ±1. Because the value climbs from -2.1 past 2.1, the change passes along the fan
            // card by card.
            if (this.IsTweenActive(in fanTweenA)) {
                this.AdvanceTween(ref fanTweenA);
                for (int i = 0; i < this.game.GetCards().Decks[0].Count(); ++i) {
                    CardsCore.Cards.CardAnimation layout = this.game.GetCards().Decks[0].CardArray[i];
                    float offset = this.GetTweenOffset(in fanTweenA, layout.Spin);
                    // The phase picks the axis and the arc. Phases 0 and 1 sweep Pivot.X through
                    // 180–360 and 0–180 degrees, and phases 2 and 3 sweep Pivot.Y through 0–180
                    // and 180–360. Example: phase 0, offset -0.5 gives 225 degrees.
                    if (fanTweenA.phase == 0) {
                        layout.Pivot.X = (270.0f + offset * 90.0f) * 0.017453292f;
                    } else if (fanTweenA.phase == 1) {
                        layout.Pivot.X = (90.0f + offset * 90.0f) * 0.017453292f;
                    } else if (fanTweenA.phase == 2) {
                        layout.Pivot.Y = (90.0f + offset * 90.0f) * 0.017453292f;
                    } else {
                        layout.Pivot.Y = (270.0f + offset * 90.0f) * 0.017453292f;
                    }
                }
                // When a sweep ends, the phase advances modulo 4 and the next sweep waits up to 25
                // seconds.
                if (fanTweenA.currentValue > 2.1f) {
                    fanTweenA.phase++;
                    if (fanTweenA.phase >= 4) {
                        fanTweenA.phase = 0;
                    }
                    this.ResetTween(ref fanTweenA, new double?(FloatCompare.RandomTo(25.0, false)), fanTweenA.phase);
                }
            } else if (this.IsTweenDue(in fanTweenA)) {
                // A due tween starts at -2.1 and climbs at 0.02 to 0.3 per second.
                this.StartTween(ref fanTweenA, -2.1f, FloatCompare.RandomRange(0.02f, 0.3f, false));
            }
            // Tween B works the same way but uses a ±2.0 range, waits up to 1 second between
            // sweeps and has only two phases.
            if (this.IsTweenActive(in fanTweenB)) {
                this.AdvanceTween(ref fanTweenB);
                if (fanTweenB.currentValue > 2.0f) {
                    fanTweenB.phase++;
                    if (fanTweenB.phase >= 2) {
                        fanTweenB.phase = 0;
                    }
                    this.ResetTween(ref fanTweenB, new double?(FloatCompare.RandomTo(1.0, false)), fanTweenB.phase);
                }
            } else if (this.IsTweenDue(in fanTweenB)) {
                this.StartTween(ref fanTweenB, -2.0f, FloatCompare.RandomRange(0.1f, 0.3f, false));
            }
            for (int i = 0; i < this.game.GetCards().Decks[0].Count(); ++i) {
                CardsCore.Cards.CardAnimation layout = this.game.GetCards().Decks[0].CardArray[i];
                float offset = this.GetTweenOffset(in fanTweenB, layout.Spin);
                // Pivot.Z is -cos(offset × π) times the current tilt, in degrees converted to
                // radians. An idle tween gives offset -1 and so +tilt, while offset 0 gives -tilt,
                // so each sweep rocks the cards over and back.
                layout.Pivot.Z = -(float)Math.Cos((double)(offset * MathHelper.Pi)) * fanSpin.tilt * 0.017453292f;
            }
            if (this.animState == 0) {
                this.animState = 1;
            }
            // swayRate and tiltRate are FloatCompare.Oscillate outputs scaled by their rolled
            // sizes.
            fanSpin.swayRate = FloatCompare.Oscillate(ref fanSpin.spinPhase, fanSpin.spinRate * this.base2d.FrameTime) * fanSpin.spinScale;
            fanSpin.tiltRate = FloatCompare.Oscillate(ref fanSpin.tiltPhase, fanSpin.tiltPhaseRate * this.base2d.FrameTime) * fanSpin.tiltScale;
            // The orbit rate and sway amount ease toward their targets by a fraction of 0.17453292
            // per second. The tilt steps toward tiltRate by at most 30 per second.
            this.Lerp(ref fanSpin.orbitRate, fanSpin.orbitRateTarget, 0.17453292f * this.base2d.FrameTime);
            this.Lerp(ref fanSpin.swayAmount, fanSpin.swayRate, 0.17453292f * this.base2d.FrameTime);
            this.StepTowards(ref fanSpin.tilt, fanSpin.tiltRate, 30.0f * this.base2d.FrameTime);
            // The orbit angle is kept in [0, 2π), whichever way it turns.
            fanSpin.orbitAngle += fanSpin.orbitRate * this.base2d.FrameTime;
            if (fanSpin.orbitAngle < 0.0f) {
                fanSpin.orbitAngle += MathHelper.TwoPi;
            }
            if (fanSpin.orbitAngle >= MathHelper.TwoPi) {
                fanSpin.orbitAngle -= MathHelper.TwoPi;
            }
            for (int i = 0; i < this.game.GetCards().Decks[0].Count(); ++i) {
                CardsCore.Cards.CardAnimation layout = this.game.GetCards().Decks[0].CardArray[i];
                // Each card's sway angle is the shared orbit angle plus its Spin share of half a
                // turn, so the whole fan sways as one phased curve.
                float angle = fanSpin.orbitAngle + layout.Spin * MathHelper.Pi;
                float sx = (float)Math.Sin((double)angle) * fanSpin.swayAmount;
                float cy = (float)Math.Cos((double)angle) * fanSpin.swayAmount;
                float step = 100.0f * this.base2d.FrameTime;
                // Modes 0 to 3 add differently combined sine and cosine pushes to Offset, scaled
                // by card size and 100 per second.
                switch (fanSpin.mode) {
                case 0:
                    layout.Offset.X += sx * this.game.GetLayout().CardWidth * step;
                    layout.Offset.Y += cy * this.game.GetLayout().CardHeight * step;
                    break;
                case 1:
                    layout.Offset.X += cy * this.game.GetLayout().CardWidth * step;
                    layout.Offset.Y += sx * this.game.GetLayout().CardHeight * step;
                    break;
                case 2:
                    layout.Offset.X += sx * cy * 1000.0f * this.game.GetLayout().CardWidth * step;
                    layout.Offset.Y += cy * this.game.GetLayout().CardHeight * step;
                    break;
                case 3:
                    layout.Offset.X += (sx + cy) * 0.5f * this.game.GetLayout().CardWidth * step;
                    layout.Offset.Y += cy * this.game.GetLayout().CardHeight * step;
                    break;
                // Mode 4 moves each Offset toward 0 by its own size times FrameTime, so it shrinks
                // by about that fraction each call and slows as it nears the centre.
                case 4:
                    this.StepTowards(ref layout.Offset.X, 0.0f, 1.0f * this.base2d.FrameTime * Interpolation.Abs(layout.Offset.X));
                    this.StepTowards(ref layout.Offset.Y, 0.0f, 1.0f * this.base2d.FrameTime * Interpolation.Abs(layout.Offset.Y));
                    break;
                }
            }
            for (int i = 0; i < this.game.GetCards().Decks[0].Count(); ++i) {
                CardsCore.Cards.CardAnimation layout = this.game.GetCards().Decks[0].CardArray[i];
                // Tilt moves 30% of the way to Offset on every call, whatever the frame time.
                this.Lerp(ref layout.Tilt, in layout.Offset, 0.3f);
                layout.AnchorPoint = layout.Pivot;
            }
        }
        public void PlaceCardRipple(int cno, ref CardsCore.Cards.CardAnimation layout) {
            this.PlaceCardOnDeck(cno, ref layout);
        }
        /// <summary>
        /// Ripple animator. Cards 12 and 51 wander inside the arena as two centres. Every other
        /// card is pushed away from the nearby centres, pulled weakly toward the origin, and turned
        /// according to how close it is to the nearer centre.
        /// </summary>
        public void AnimateCardRipple(int phase) {
            if (this.game.GetCards().Decks[0].Count() < 1) {
                return;
            }
            if (this.animState == 0) {
                for (int i = 0; i < this.game.GetCards().Decks[0].Count(); ++i) {
                    CardsCore.Cards.CardAnimation layout = this.game.GetCards().Decks[0].CardArray[i];
                    layout.Tilt.X = 0.0f;
                    layout.Tilt.Y = 0.0f;
                    layout.Tilt.Z = 0.0f;
                    layout.Offset.X = 0.0f;
                    layout.Offset.Y = 0.0f;
                    layout.Offset.Z = 0.0f;
                    layout.AnchorPoint.X = 0.0f;
                    layout.AnchorPoint.Y = 0.0f;
                    layout.AnchorPoint.Z = 0.0f;
                    layout.Pivot.X = 0.0f;
                    layout.Pivot.Y = 0.0f;
                    layout.Pivot.Z = 0.0f;
                    layout.Spin = FloatCompare.RandomRange(4.0f, 10.0f, true);
                    layout.Friction = FloatCompare.RandomRange(4.0f, 10.0f, true);
                    // Gravity weights every push. It is i % 13 / 13 plus 0.2 plus 0.2 for each
                    // index step away from 26. Example: card 0 gets 0 + 0.2 + 5.2 = 5.4, and card
                    // 26 gets 0.2.
                    layout.Gravity = i % 13 / 13f;
                    layout.Gravity = layout.Gravity + (0.2f + Interpolation.Abs(i - 26) * 0.2f);
                }
                this.ResetTween(ref rippleTweenA, new double?(FloatCompare.RandomTo(2.5, false)), 0);
                this.ResetTween(ref rippleTweenB, new double?(FloatCompare.RandomTo(5.0, false)), 0);
                this.anim.IsAutoPlaying = true;
                this.animState = 1;
            } else if (this.animState == 1) {
                for (int i = 0; i < this.game.GetCards().Decks[0].Count(); ++i) {
                    CardsCore.Cards.CardAnimation layout = this.game.GetCards().Decks[0].CardArray[i];
                    // The two centre cards move at their own X and Y speeds. On crossing the arena
                    // edge they reverse with a new random speed from 4 to 10.
                    if ((i == 12) || (i == 51)) {
                        layout.Offset.X += layout.Spin * this.base2d.FrameTime;
                        layout.Offset.Y += layout.Friction * this.base2d.FrameTime;
                        if ((layout.Spin > 0.0f) && (layout.Offset.X > this.gen.ArenaWidth)) {
                            layout.Spin = -FloatCompare.RandomRange(4.0f, 10.0f, false);
                        } else if ((layout.Spin < 0.0f) && (layout.Offset.X < -this.gen.ArenaWidth)) {
                            layout.Spin = FloatCompare.RandomRange(4.0f, 10.0f, false);
                        }
                        if ((layout.Friction > 0.0f) && (layout.Offset.Y > this.gen.ArenaHeight)) {
                            layout.Friction = -FloatCompare.RandomRange(4.0f, 10.0f, false);
                        } else if ((layout.Friction < 0.0f) && (layout.Offset.Y < -this.gen.ArenaHeight)) {
                            layout.Friction = FloatCompare.RandomRange(4.0f, 10.0f, false);
                        }
                    }
                    // Three influences are applied in turn. j = 0 and 1 use the two centre cards,
                    // and j = 2 uses the card's own distance from the origin.
                    float[] len = new float[3];
                    for (int j = 0; j < 3; ++j) {
                        float x, y, gps, len2, speed;
                        if (j < 2) {
                            int[] center = new int[2] { 12, 51 };
                            CardsCore.Cards.CardAnimation target = this.game.GetCards().Decks[0].CardArray[center[j]];
                            // x and y run from the centre card to this card, and the speed is
                            // positive, so the push moves the card away from that centre.
                            x = layout.Offset.X - target.Tilt.X;
                            y = layout.Offset.Y - target.Tilt.Y;
                            speed = 0.03f * layout.Gravity;
                            gps = (float)Math.Sqrt((double)((x * x) + (y * y)));
                            // The push strength is the arena height minus the distance, clamped at
                            // 0, so a centre farther away than the arena height has no effect.
                            // That clamped value is what ends up in len[j].
                            gps = this.gen.ArenaHeight - gps;
                            len[j] = gps;
                            if (gps < 0) {
                                gps = 0;
                            }
                            // Cards 0–12 and 26–38 count as centre A (card 12) and get only 1% of
                            // its push. The other cards get 1% of the push from card 51.
                            bool centerA = false;
                            if ((i <= 12) ||
                                ((i > 25) && (i <= 38))) {
                                centerA = true;
                            }
                            if (((j == 0) && centerA) ||
                                ((j == 1) && (!centerA))) {
                                speed = speed * 0.01f;
                            }
                            if ((i == 12) || (i == 51)) {
                                speed = speed * 0.1f;
                            }
                        } else {
                            // The origin influence uses a negative speed, so the card is pulled
                            // inward, and the pull grows with both its offset and its distance.
                            x = layout.Tilt.X;
                            y = layout.Tilt.Y;
                            speed = -0.0004f * layout.Gravity;
                            gps = (float)Math.Sqrt((double)((x * x) + (y * y)));
                        }
                        len[j] = gps;
                        // The centre cards are never pushed. Their speed is forced to 0 for all
                        // three influences.
                        if ((i == 12) || (i == 51)) {
                            speed = 0;
                        }
                        // Example: at FrameTime 0.016 with strength 50, len2 is 22 × 0.016 × 50 =
                        // 17.6, which is then multiplied by the offset component and the speed.
                        len2 = 22.0f * this.base2d.FrameTime * gps;
                        if (x != 0) {
                            layout.Offset.X += x * len2 * speed;
                        }
                        if (y != 0) {
                            layout.Offset.Y += y * len2 * speed;
                        }
                    }
                    switch (i) {
                        case 12: {
                                break;
                            }
                        case 51: {
                                break;
                            }
                        default: {
                                float wave = 0.0f;
                                float gps;
                                // The larger remaining strength decides the turn. When it is above
                                // 10, the card turns one way for centre 51 and the other way for
                                // centre 12, faster the closer it is. On a tie the card turns the
                                // way it would for centre 51.
                                if (len[1] > len[0]) {
                                    gps = len[1];
                                } else {
                                    gps = len[0];
                                }
                                wave = gps * 0.1f;
                                if (gps > 10.0f) {
                                    if (gps == len[1]) {
                                        layout.Pivot.Z = layout.Pivot.Z + (wave * 57.29578f * this.base2d.FrameTime);
                                    } else {
                                        layout.Pivot.Z = layout.Pivot.Z - (wave * 57.29578f * this.base2d.FrameTime);
                                    }
                                } else {
                                    // Out of range of both centres, Pivot.Z falls back toward 0 at
                                    // 1.7453293 per second and stops exactly at 0.
                                    float degreeAdj = 1.7453293f * this.base2d.FrameTime;
                                    if (layout.Pivot.Z > 0) {
                                        layout.Pivot.Z = layout.Pivot.Z - degreeAdj;
                                        if (layout.Pivot.Z < 0) {
                                            layout.Pivot.Z = 0;
                                        }
                                    }
                                    if (layout.Pivot.Z < 0) {
                                        layout.Pivot.Z = layout.Pivot.Z + degreeAdj;
                                        if (layout.Pivot.Z > 0) {
                                            layout.Pivot.Z = 0;
                                        }
                                    }
                                }
                                break;
                            }
                    }
                    layout.Offset.Z = 0;
                }
            }
            for (int i = 0; i < this.game.GetCards().Decks[0].Count(); ++i) {
                CardsCore.Cards.CardAnimation layout = this.game.GetCards().Decks[0].CardArray[i];
                // Tilt follows Offset by a FrameTime fraction per call, and AnchorPoint follows
                // Pivot far more slowly.
                this.Lerp(ref layout.Tilt, in layout.Offset, 1.0f * this.base2d.FrameTime);
                this.Lerp(ref layout.AnchorPoint, in layout.Pivot, 0.0034906585f * this.base2d.FrameTime);
            }
        }
        public void PlaceCardShuffle(int cno, ref CardsCore.Cards.CardAnimation layout) {
            this.PlaceCardOnDeck(cno, ref layout);
        }
        /// <summary>
        /// Shuffle animator. The last card in the deck leads. It either bounces across the view or
        /// follows two oscillators. Every other card chases the card after it, which forms a
        /// trailing chain. After a rolled number of direction changes the parameters are rerolled
        /// and the current positions are kept.
        /// </summary>
        public void AnimateCardShuffle(int phase) {
            if (this.game.GetCards().Decks[0].Count() < 1) {
                return;
            }
            if ((this.animState == 0) || (this.animState == 2)) {
                // The leader mode is 0 or 1, and the change limit is 10 plus RandomBelow(30).
                shuffleState = new ShuffleState() {
                    mode = (sbyte)Utility.RandomBelow(2),
                    switchCount = 0,
                    switchLimit = Utility.RandomBelow(30) + 10
                };
                for (int i = 0; i < this.game.GetCards().Decks[0].Count(); ++i) {
                    CardsCore.Cards.CardAnimation layout = this.game.GetCards().Decks[0].CardArray[i];
                    if (this.animState == 0) {
                        layout.Tilt.X = 0.0f;
                        layout.Tilt.Y = 0.0f;
                        layout.Tilt.Z = 0.0f;
                        layout.Offset.X = 0.0f;
                        layout.Offset.Y = 0.0f;
                        layout.Offset.Z = 0.0f;
                        layout.AnchorPoint.X = 0.0f;
                        layout.AnchorPoint.Y = 0.0f;
                        layout.AnchorPoint.Z = 0.0f;
                        layout.Pivot.X = 0.0f;
                        layout.Pivot.Y = 0.0f;
                        layout.Pivot.Z = 0.0f;
                        // Each of these four signs becomes -1 or +1. They are set only on the very
                        // first start, so a reroll from state 2 keeps each card's current
                        // directions.
                        layout.Flags = (sbyte)((Utility.RandomBelow(2) * 2) - 1);
                        layout.Mode = (sbyte)((Utility.RandomBelow(2) * 2) - 1);
                        layout.State = (sbyte)((Utility.RandomBelow(2) * 2) - 1);
                        layout.Phase = (sbyte)((Utility.RandomBelow(2) * 2) - 1);
                    }
                    // Speeds and oscillator rates are rerolled on every start, including a reroll.
                    // Thickness 0.9 sets how far each follower lags behind the card it chases.
                    layout.Spin = FloatCompare.RandomRange(12.0f, 30.0f, false);
                    layout.Friction = FloatCompare.RandomRange(10.0f, 20.0f, false);
                    layout.Gravity = FloatCompare.RandomRange(0.05f, 0.8f, false);
                    layout.Bounce = FloatCompare.RandomRange(0.02f, 0.5f, false);
                    layout.Thickness = 0.9f;
                }
                this.ResetTween(ref shuffleTweenA, new double?(FloatCompare.RandomTo(2.5, false)), 0);
                this.ResetTween(ref shuffleTweenB, new double?(FloatCompare.RandomTo(5.0, false)), 0);
                this.anim.IsAutoPlaying = true;
                this.animState = 1;
            } else if (this.animState == 1) {
                for (int i = 0; i < this.game.GetCards().Decks[0].Count(); ++i) {
                    CardsCore.Cards.CardAnimation layout = this.game.GetCards().Decks[0].CardArray[i];
                    if (i == (this.game.GetCards().Decks[0].Count() - 1)) {
                        if (shuffleState.mode == 0) {
                            // In mode 0 the leader moves by its X and Y speeds in the Flags and
                            // Mode directions. Each time it passes the limit it reverses, rerolls
                            // its turn directions and counts one change.
                            layout.Offset.X += layout.Spin * layout.Flags * this.base2d.FrameTime;
                            if (((layout.Flags > 0) && (layout.Tilt.X > this.gen.ViewWidth / 2.0f)) ||
                                ((layout.Flags < 0) && (layout.Tilt.X < -this.gen.ViewWidth / 2.0f))) {
                                layout.Flags = (sbyte)(-layout.Flags);
                                // State becomes -1 or 0 and Phase becomes -1, 0 or 1, so the
                                // leader can stop turning on an axis.
                                layout.State = (sbyte)(Utility.RandomBelow(2) - 1);
                                layout.Phase = (sbyte)(Utility.RandomBelow(3) - 1);
                                shuffleState.switchCount = shuffleState.switchCount + 1;
                            }
                            layout.Offset.Y += layout.Friction * layout.Mode * this.base2d.FrameTime;
                            if (((layout.Mode > 0) && (layout.Tilt.Y > this.gen.ViewWidth / 2.0f)) ||
                                ((layout.Mode < 0) && (layout.Tilt.Y < -this.gen.ViewWidth / 2.0f))) {
                                layout.Mode = (sbyte)(-layout.Mode);
                                layout.State = (sbyte)(Utility.RandomBelow(2) - 1);
                                layout.Phase = (sbyte)(Utility.RandomBelow(3) - 1);
                                shuffleState.switchCount = shuffleState.switchCount + 1;
                            }
                        } else {
                            // In mode 1 the leader's position comes straight from two oscillators
                            // mapped across the view and centred on 0. Tilt is set at once as
                            // well, so the final lerp leaves it in place.
                            layout.Offset.X = (FloatCompare.Oscillate(ref shufflePhaseX, layout.Gravity * this.base2d.FrameTime)
                                * this.gen.ViewWidth) - (this.gen.ViewWidth * 0.5f);
                            layout.Tilt.X = layout.Offset.X;
                            layout.Offset.Y = (FloatCompare.Oscillate(ref shufflePhaseY, layout.Bounce * this.base2d.FrameTime)
                                * this.gen.ViewHeight) - (this.gen.ViewHeight * 0.5f);
                            layout.Tilt.Y = layout.Offset.Y;
                            // A drop in shufflePhaseX from one call to the next is taken as a
                            // wrap. It rerolls the turn directions and counts as four changes.
                            if (shufflePhaseX < shuffleLastPhase) {
                                layout.State = (sbyte)(Utility.RandomBelow(2) - 1);
                                layout.Phase = (sbyte)(Utility.RandomBelow(3) - 1);
                                shuffleState.switchCount = shuffleState.switchCount + 4;
                            }
                            shuffleLastPhase = shufflePhaseX;
                        }
                        // Passing the limit sets state 2, so the next call rerolls speeds while
                        // keeping positions.
                        if (shuffleState.switchCount > shuffleState.switchLimit) {
                            this.animState = 2;
                        }
                        // The leader turns at 30 degrees per second times its State and Phase
                        // signs, with each angle kept within [0, 2π].
                        layout.AnchorPoint.X += 30.0f * layout.State * this.base2d.FrameTime * 0.017453292f;
                        if (layout.AnchorPoint.X > MathHelper.TwoPi) {
                            layout.AnchorPoint.X -= MathHelper.TwoPi;
                        }
                        if (layout.AnchorPoint.X < 0) {
                            layout.AnchorPoint.X += MathHelper.TwoPi;
                        }
                        layout.AnchorPoint.Z += 30.0f * layout.Phase * this.base2d.FrameTime * 0.017453292f;
                        if (layout.AnchorPoint.Z > MathHelper.TwoPi) {
                            layout.AnchorPoint.Z -= MathHelper.TwoPi;
                        }
                        if (layout.AnchorPoint.Z < 0) {
                            layout.AnchorPoint.Z += MathHelper.TwoPi;
                        }
                    } else {
                        // A follower aims almost exactly at the next card, held back by a small
                        // share of the gap. Example: Thickness 0.9 at FrameTime 0.016 gives a
                        // share of 0.00144, so a gap of 100 leaves the target 0.144 short of the
                        // next card.
                        CardsCore.Cards.CardAnimation target = this.game.GetCards().Decks[0].CardArray[i + 1];
                        float addX = target.Tilt.X - layout.Tilt.X;
                        addX *= layout.Thickness;
                        float x = target.Tilt.X - (addX * this.base2d.FrameTime * 0.1f);
                        float addY = target.Tilt.Y - layout.Tilt.Y;
                        addY *= layout.Thickness;
                        float y = target.Tilt.Y - (addY * this.base2d.FrameTime * 0.1f);
                        layout.Offset.X = x;
                        layout.Offset.Y = y;
                        float addRotX = target.AnchorPoint.X - layout.AnchorPoint.X;
                        addRotX = (addRotX * layout.Thickness);
                        float newRotX = target.AnchorPoint.X - (addRotX * this.base2d.FrameTime * 0.1f);
                        float addRotZ = target.AnchorPoint.Z - layout.AnchorPoint.Z;
                        addRotZ = (addRotZ * layout.Thickness);
                        float newRotZ = target.AnchorPoint.Z - (addRotZ * this.base2d.FrameTime * 0.1f);
                        layout.Pivot.X = newRotX;
                        layout.Pivot.Z = newRotZ;
                    }
                }
            }
            // Every card eases its Tilt toward its Offset. Rotation is eased only for the
            // followers, because the leader turns its AnchorPoint directly.
            for (int i = 0; i < this.game.GetCards().Decks[0].Count(); ++i) {
                CardsCore.Cards.CardAnimation layout = this.game.GetCards().Decks[0].CardArray[i];
                this.Lerp(ref layout.Tilt, in layout.Offset, 10.0f * this.base2d.FrameTime);
                if (i != (this.game.GetCards().Decks[0].Count() - 1)) {
                    this.Lerp(ref layout.AnchorPoint, in layout.Pivot, 5.0f * this.base2d.FrameTime);
                }
            }
        }
        /// <summary>
        /// Returns false when no animation is running. Otherwise it advances the active letter
        /// sequence and the colour phase, then returns true.
        /// </summary>
        public bool UpdateWin() {
            if (this.colAnimType < 0) {
                return false;
            }
            // When a sequence finishes, the other one starts. Coming back to the first rebuilds
            // both in place with a new colour. The new sequence is updated straight away so no
            // frame goes without one.
            if (this.scState >= 0 && this.seqLetters[this.scState] != null) {
                this.seqLetters[this.scState].Update();
                if (this.seqLetters[this.scState].IsFinished()) {
                    this.scState++;
                    if (this.scState >= 2) {
                        this.scState = 0;
                    }
                    if (this.scState == 0) {
                        this.BuildSequences(true);
                    }
                    this.seqLetters[this.scState].Update();
                }
            }
            // The fader value falls from 1 at 0.6 per second, which takes about 1.7 seconds. At 0
            // the HUD colour is set to white and the fade back in begins.
            if (this.colPhase == 0) {
                this.colTransition -= 0.6f * this.base2d.FrameTime;
                if (this.colTransition <= 0.0f) {
                    this.colTransition = 0.0f;
                    this.colPhase = 1;
                    this.game.GetHud().SetColour(1.0f, 1.0f, 1.0f);
                }
            } else if (this.colPhase == 1) {
                // The fader value rises at 0.3 per second, so the fade back in takes about 3.3
                // seconds. After it, the timed stages begin.
                this.colTransition += 0.3f * this.base2d.FrameTime;
                if (this.colTransition >= 1.0f) {
                    this.colTransition = 1.0f;
                    this.colPhase = 2;
                    stageTime = this.base2d.GameTime;
                }
            } else if (this.colPhase >= 2) {
                // Each stage lasts just over 4 seconds. colPhase counts 2 to 19 and then wraps
                // back to 2.
                if (this.base2d.GameTime > (stageTime + 4.0)) {
                    stageTime = this.base2d.GameTime;
                    this.colPhase++;
                    if (this.colPhase >= 20) {
                        this.colPhase = 2;
                    }
                }
                this.colProgress = (float)(this.base2d.GameTime - stageTime) / 4.0f;
                if (this.colProgress > 1.0f) {
                    this.colProgress = 1.0f;
                }
                // The progress is 0 only on the call that starts a new stage. Example: starting
                // from phase 2, the fourth change, about 16 seconds in, reaches phase 6 and marks
                // the message as done.
                if (this.colProgress <= 0) {
                    if (this.colPhase > 5)
                        this.winMsgDone = true;
                    this.colProgress = 0.0f;
                }
            }
            return true;
        }
        /// <summary>
        /// Loads once and only while an animation is running. It loads the background texture, lays
        /// out the overlay triangles and builds the letter sequences.
        /// </summary>
        public void LoadWinScreen() {
            if (this.isLoaded) {
                return;
            }
            if (!this.CanAnimateCards()) {
                return;
            }
            this.hiddenSprite = new ManagedTexture(this.base2d, null, false);
            // On failure the error is logged and the method returns with isLoaded still false. The
            // overlay stays null, so Draw draws nothing.
            if (!this.hiddenSprite.LoadTexture("Content/Solitaire/Misc/Win.jpg",
                   false, ManagedTexture.AlphaType.Default)) {
                Common.Log.Error("Could not load <Content/Solitaire/Misc/Win.jpg>");
                return;
            }
            this.hiddenSprite.SetBounds(0f, 0f, 640f, 480f);
            // Eight triangles, two for each quarter of the square from -1 to 1, make a 2x2 grid of
            // quads. Every quad starts with the full texture.
            this.imgOverlay = new TriangleBuffer(
                this.base2d, TriangleBuffer.VertexKind.PositionColorTexture,
                9, this.hiddenSprite);
            this.imgOverlay.SetTriangleVertexCoords(0, -1, 0, 0, -1, 1, 0, 0, 1, 0);
            this.imgOverlay.SetTriangleVertexCoords(1, -1, 0, 0, 0, 1, 0, 0, 0, 0);
            this.imgOverlay.SetTriangleVertexCoords(2, 0, 0, 0, 0, 1, 0, 1, 1, 0);
            this.imgOverlay.SetTriangleVertexCoords(3, 0, 0, 0, 1, 1, 0, 1, 0, 0);
            this.imgOverlay.SetTriangleVertexCoords(4, -1, -1, 0, -1, 0, 0, 0, 0, 0);
            this.imgOverlay.SetTriangleVertexCoords(5, -1, -1, 0, 0, 0, 0, 0, -1, 0);
            this.imgOverlay.SetTriangleVertexCoords(6, 0, -1, 0, 0, 0, 0, 1, 0, 0);
            this.imgOverlay.SetTriangleVertexCoords(7, 0, -1, 0, 1, 0, 0, 1, -1, 0);
            this.imgOverlay.SetTriangleTexCoordsFloat(0, 0.0f, 0.0f, 0.0f, 1, 1, 1);
            this.imgOverlay.SetTriangleTexCoordsFloat(1, 0, 0, 1, 1, 1, 0);
            this.imgOverlay.SetTriangleTexCoordsFloat(2, 0, 0, 0, 1, 1, 1);
            this.imgOverlay.SetTriangleTexCoordsFloat(3, 0, 0, 1, 1, 1, 0);
            this.imgOverlay.SetTriangleTexCoordsFloat(4, 0, 0, 0, 1, 1, 1);
            this.imgOverlay.SetTriangleTexCoordsFloat(5, 0, 0, 1, 1, 1, 0);
            this.imgOverlay.SetTriangleTexCoordsFloat(6, 0, 0, 0, 1, 1, 1);
            this.imgOverlay.SetTriangleTexCoordsFloat(7, 0, 0, 1, 1, 1, 0);
            // The sequences are built only after the overlay exists, so UpdateWin never meets a
            // half-loaded screen with sequences but no background.
            this.BuildSequences(false);

            this.isLoaded = true;
        }
        /// <summary>
        /// Clears everything LoadWinScreen made. Setting scState to -1 stops the letter handling in
        /// UpdateWin and in Draw.
        /// </summary>
        public void UnloadWinScreen() {
            if (!this.isLoaded) {
                return;
            }
            this.imgOverlay = null;
            if (this.hiddenSprite != null) {
                this.hiddenSprite.Release();
                this.hiddenSprite = null;
            }
            this.seqLetters[0] = null;
            this.seqLetters[1] = null;
            this.scState = -1;
            this.isLoaded = false;
        }
        /// <summary>
        /// Draws one frame of the win screen. It scrolls and tints the background, draws the cards,
        /// the message and the fader according to colPhase, and then restores the shared scroll
        /// position.
        /// </summary>
        public void Draw() {
            if (this.colAnimType < 0) {
                return;
            }
            if (this.imgOverlay == null) {
                return;
            }
            // On mobile, the lights are turned all on during the first fade and dimmed after it.
            if (Platform2.IsMobileDetected()) {
                if (this.colPhase == 0) {
                    this.game.GetBackdrop().TurnAllLightsOn();
                } else {
                    this.game.GetBackdrop().DimLights();
                }
            }
            // The scroll moves by 0.06 × uSpeed and 0.07 × vSpeed per second. It is wrapped once
            // after passing 1.
            uStart += uSpeed * 0.06f * this.base2d.FrameTime;
            vStart += vSpeed * 0.07f * this.base2d.FrameTime;
            if (uStart > 1.0f) {
                uStart--;
            }
            if (vStart > 1.0f) {
                vStart--;
            }
            // The window spans 3 texture units on each axis from the scroll start.
            uEnd = uStart + 3.0f;
            vEnd = vStart + 3.0f;
            // Mobile draws the window mirrored; the scroll position is put back at the end.
            float scrollU = uStart, scrollV = vStart;

            // Example: uStart 0.2 becomes 0.8, and uEnd 3.2 becomes -2.2.
            if (Platform2.IsMobileDetected()) {
                vStart = 1.0f - vStart;
                vEnd = 1.0f - vEnd;
                uStart = 1.0f - uStart;
                uEnd = 1.0f - uEnd;
            }
            // Each channel of each of the nine colours is its own oscillator output × 0.5 + 0.2.
            // On mobile it is also scaled by the brightness percentage.
            for (int i = 0; i < 9; ++i) {
                for (int j = 0; j < 3; ++j) {
                    float tempBrightness;
                    if (j == 0) {
                        tempBrightness = FloatCompare.Oscillate(
                            ref this.colourPhase[i].X, this.base2d.FrameTime * this.colourRate[i].X
                        ) * 0.5f + 0.2f;
                    } else if (j == 1) {
                        tempBrightness = FloatCompare.Oscillate(
                            ref this.colourPhase[i].Y, this.base2d.FrameTime * this.colourRate[i].Y
                        ) * 0.5f + 0.2f;
                    } else {
                        tempBrightness = FloatCompare.Oscillate(
                            ref this.colourPhase[i].Z, this.base2d.FrameTime * this.colourRate[i].Z
                        ) * 0.5f + 0.2f;
                    }
                    if (Platform2.IsMobileDetected()) {
                        tempBrightness *= (this.game.GetSettings(false).Misc.OverallBrightnessMobile / 100f);
                    }
                    if (j == 0) {
                        this.colour[i].R = tempBrightness;
                    } else if (j == 1) {
                        this.colour[i].G = tempBrightness;
                    } else {
                        this.colour[i].B = tempBrightness;
                    }
                }
            }
            // From phase 1 on, the background is drawn. All eight triangles share the same
            // scrolled window, and the nine colours are spread over their corners.
            if (this.colPhase >= 1) {
                this.base2d.Graphics.SetCullClockwise(true);
                this.imgOverlay.SetTriangleTexCoordsFloat(
                    0, uStart, vStart,
                    uStart, vEnd,
                    uEnd, vEnd
                );
                this.imgOverlay.SetTriangleTexCoordsFloat(
                    1, uStart, vStart,
                    uEnd, vEnd,
                    uEnd, vStart);
                this.imgOverlay.SetTriangleTexCoordsFloat(
                    2, uStart, vStart,
                    uStart, vEnd,
                    uEnd, vEnd);
                this.imgOverlay.SetTriangleTexCoordsFloat(
                    3, uStart, vStart,
                    uEnd, vEnd,
                    uEnd, vStart);
                this.imgOverlay.SetTriangleTexCoordsFloat(
                    4, uStart, vStart,
                    uStart, vEnd,
                    uEnd, vEnd);
                this.imgOverlay.SetTriangleTexCoordsFloat(
                    5, uStart, vStart,
                    uEnd, vEnd,
                    uEnd, vStart);
                this.imgOverlay.SetTriangleTexCoordsFloat(
                    6, uStart, vStart,
                    uStart, vEnd,
                    uEnd, vEnd);
                this.imgOverlay.SetTriangleTexCoordsFloat(
                    7, uStart, vStart,
                    uEnd, vEnd,
                    uEnd, vStart);
                this.imgOverlay.SetVertexColor(0, (sbyte)0,
                    ref this.colour[7]);
                this.imgOverlay.SetVertexColor(0, (sbyte)2,
                    ref this.colour[0]);
                this.imgOverlay.SetVertexColor(0, (sbyte)1,
                    ref this.colour[1]);
                this.imgOverlay.SetVertexColor(1, (sbyte)0,
                    ref this.colour[7]);
                this.imgOverlay.SetVertexColor(1, (sbyte)2,
                    ref this.colour[1]);
                this.imgOverlay.SetVertexColor(1, (sbyte)1,
                    ref this.colour[8]);
                this.imgOverlay.SetVertexColor(2, (sbyte)0,
                    ref this.colour[8]);
                this.imgOverlay.SetVertexColor(2, (sbyte)2,
                    ref this.colour[1]);
                this.imgOverlay.SetVertexColor(2, (sbyte)1,
                    ref this.colour[2]);
                this.imgOverlay.SetVertexColor(3, (sbyte)0,
                    ref this.colour[8]);
                this.imgOverlay.SetVertexColor(3, (sbyte)2,
                    ref this.colour[2]);
                this.imgOverlay.SetVertexColor(3, (sbyte)1,
                    ref this.colour[3]);
                this.imgOverlay.SetVertexColor(4, (sbyte)0,
                    ref this.colour[6]);
                this.imgOverlay.SetVertexColor(4, (sbyte)2,
                    ref this.colour[7]);
                this.imgOverlay.SetVertexColor(4, (sbyte)1,
                    ref this.colour[8]);
                this.imgOverlay.SetVertexColor(5, (sbyte)0,
                    ref this.colour[6]);
                this.imgOverlay.SetVertexColor(5, (sbyte)2,
                    ref this.colour[8]);
                this.imgOverlay.SetVertexColor(5, (sbyte)1,
                    ref this.colour[5]);
                this.imgOverlay.SetVertexColor(6, (sbyte)0,
                    ref this.colour[5]);
                this.imgOverlay.SetVertexColor(6, (sbyte)2,
                    ref this.colour[8]);
                this.imgOverlay.SetVertexColor(6, (sbyte)1,
                    ref this.colour[3]);
                this.imgOverlay.SetVertexColor(7, (sbyte)0,
                    ref this.colour[5]);
                this.imgOverlay.SetVertexColor(7, (sbyte)2,
                    ref this.colour[3]);
                this.imgOverlay.SetVertexColor(7, (sbyte)1,
                    ref this.colour[4]);
                this.imgOverlay.Draw();
                this.base2d.Graphics.EndRenderTarget();
            }
            // During the first fade, the piles are drawn between the board's P().A(true) and
            // P().C() calls. On mobile the background is also drawn through a render target.
            if (this.colPhase == 0) {
                this.game.P().A(true);
                this.game.GetCards().BeginRender();
                this.gen.DrawPiles();
                this.game.GetCards().EndRender();
                this.game.P().C();
                if (Platform2.IsMobileDetected()) {
                    bool retCode =
                           this.base2d.Graphics.BeginRenderTarget(true);
                    this.base2d.Graphics.Clear();
                    this.game.GetBackdrop().RenderBackground();
                    this.base2d.Graphics.RestoreState();
                    // EndRenderTarget is called only if BeginRenderTarget returned true.
                    // DrawRenderTarget runs either way.
                    if (retCode) {
                        this.base2d.Graphics.EndRenderTarget();
                    }
                    this.base2d.Graphics.DrawRenderTarget();
                }
            } else {
                // After the first fade the cards are drawn through the move controller's
                // FinishAutoPlay.
                this.game.GetCards().BeginRender();
                this.game.GetMoveController().FinishAutoPlay();
                this.game.GetCards().EndRender();
            }
            // A GameOverShowText of 1 always shows the message. A value of 2 shows it until
            // winMsgDone is set.
            if (this.game.GetSettings(false).Misc.GameOverShowText == 1 ||
                (this.game.GetSettings(false).Misc.GameOverShowText == 2
                    && !this.winMsgDone)) {
                if ((this.colPhase >= 1) && (this.scState >= 0)) {
                    if (this.seqLetters[this.scState] != null) {
                        this.seqLetters[this.scState].Draw();
                    }
                    this.game.ShowMainText(false);
                }
            }
            // The fader is fed only during the two fade phases, so it keeps its final value of 1
            // afterwards.
            if (this.colPhase <= 1) {
                this.fader.SetValue(this.colTransition);
            }
            // The saved scroll values are put back, so the mobile mirror never builds up in the
            // shared statics.
            uStart = scrollU;
            vStart = scrollV;
        }
        /// <summary>
        /// True only while the card system reports running and a variant is chosen.
        /// </summary>
        public bool CanAnimateCards() {
            if (this.game.GetCards().IsRunning() && this.colAnimType >= 0) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Settled means both fades are done (colPhase 2 or more) and the animation is still
        /// running.
        /// </summary>
        public bool IsSettled() {
            if (this.game.GetCards().IsRunning() && this.colAnimType >= 0
                && this.colPhase >= 2) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns true whenever the current game state is not in overview, and during the first
        /// fade otherwise.
        /// </summary>
        public bool IsPausedForDeal() {
            if (!this.gen.CurrentGameState.IsOverview) {
                return true;
            }
            if (this.colPhase == 0) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// For each pass, swaps card faces between slot k and slot k + head, for k from 0 up to the
        /// end. Example: with 5 cards and head 2, the swaps are (0,2), (1,3) and (2,4), which turns
        /// a,b,c,d,e into c,d,e,b,a. A head of 0 swaps each card with itself.
        /// </summary>
        public void ShuffleDeck(int times) {
            if (this.game.GetCards().Decks[0].Count() < 2) {
                return;
            }
            for (int i = 0; i < times; ++i) {
                int first;
                int head = Utility.RandomBelow(this.game.GetCards().Decks[0].Count() - 1);
                int tail = this.game.GetCards().Decks[0].Count() - head;
                if (tail == 0) {
                    tail = 1;
                }
                for (first = 0; first < tail; ++first) {
                    if (first + head >= this.game.GetCards().Decks[0].Count()) {
                        Common.Log.Fail((Common.Log.LogCategory)null);
                        return;
                    }
                    CardsCore.Cards.SwapCards(this.game.GetCards().Decks[0].CardArray[first + head].TopCard,
                        this.game.GetCards().Decks[0].CardArray[first].TopCard, false);
                }
            }
        }
        /// <summary>
        /// Ends the win. It stops the cards and auto-play, stops the music, unloads the screen,
        /// clears the session's win-screen flag and resets the board. Setting colAnimType to -1
        /// makes UpdateWin and Draw return at once.
        /// </summary>
        public void Stop(int gameNo) {
            if (this.game.GetCards().IsRunning())
            {
                this.game.GetCards().Stop(false);
            }
            this.anim.IsAutoPlaying = false;
            if (this.useOverlays)
            {
                this.gen.FreeOverlays();
                this.useOverlays = false;
            }
            this.colAnimType = -1;
            this.game.GetSound().StopMusic(false);
            this.UnloadWinScreen();
            this.game.SetWinScreen(new bool?(false));
            ((GameContext)this.base2d).Reset();
        }
        /// <summary>
        /// Stops the tween and schedules it. A wait makes it due that many seconds from now. A null
        /// wait sets dueTime to 0, which IsTweenDue treats as never due.
        /// </summary>
        private void ResetTween(ref TweenState trav, System.Nullable<double> wait, int phase) {
            trav.isActive = false;
            trav.rate = 0.0f;
            trav.currentValue = 0.0f;
            trav.phase = phase;
            if (wait.HasValue) {
                trav.dueTime = this.base2d.GameTime + wait.Value;
            } else {
                trav.dueTime = 0.0;
            }
        }
        /// <summary>
        /// A dueTime of 0 is never due. An active tween always counts as due. Otherwise the tween
        /// is due once the current time has passed dueTime.
        /// </summary>
        private bool IsTweenDue(in TweenState trav) {
            if (trav.dueTime == 0.0) {
                return false;
            }
            if (trav.isActive) {
                return true;
            }
            if (this.base2d.GameTime > trav.dueTime) {
                return true;
            }
            return false;
        }
        private bool IsTweenActive(in TweenState trav) {
            if (trav.isActive) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Starts the tween at its low end. It climbs until the caller sees it pass its threshold.
        /// </summary>
        private void StartTween(ref TweenState trav, float value, float rate) {
            trav.currentValue = value;
            trav.rate = rate;
            trav.isActive = true;
        }
        /// <summary>
        /// The value climbs by rate per second, and does so only while the tween is active.
        /// </summary>
        private void AdvanceTween(ref TweenState trav) {
            if (!trav.isActive) {
                return;
            }
            trav.currentValue = trav.currentValue + (trav.rate * this.base2d.FrameTime);
        }
        /// <summary>
        /// Returns where the sweep stands for one card: the tween value minus the card's position,
        /// clamped to ±1. An idle tween gives -1. Example: value 0.3 with position 0.8 gives -0.5.
        /// </summary>
        private float GetTweenOffset(in TweenState trav, float pos) {
            if (!trav.isActive) {
                return -1.0f;
            }
            float ret = trav.currentValue - pos;
            if (ret < -1.0f) {
                ret = -1.0f;
            }
            if (ret > 1.0f) {
                ret = 1.0f;
            }
            return ret;
        }
        /// <summary>
        /// Moves a fraction speed of the remaining gap. A speed of 1 lands exactly on the target,
        /// and a speed above 1 overshoots.
        /// </summary>
        private void Lerp(ref float current, float target, float speed) {
            float temp = target - current;
            temp *= speed;
            current = current + temp;
        }
        /// <summary>
        /// Moves by a fixed step and clamps so it never passes the target. A value already on the
        /// target is left alone.
        /// </summary>
        private void StepTowards(ref float current, float target, float speed) {
            if (current < target) {
                current = current + speed;
                if (current > target) {
                    current = target;
                }
            } else if (current > target) {
                current = current - speed;
                if (current < target) {
                    current = target;
                }
            }
        }
        /// <summary>
        /// The Vector3 form moves each axis by the same fraction of its own gap.
        /// </summary>
        private void Lerp(ref Vector3 current, in Vector3 dest, float speed) {
            Vector3 temp = dest - current;
            temp *= speed;
            current = current + temp;
        }
        /// <summary>
        /// The background scroll window is static, so every instance shares it. Draw changes it
        /// while drawing and restores it at the end.
        /// </summary>
        private static float uStart = 0.0f;
        private static float vStart = 0.0f;
        private static float uEnd = 3.0f;
        private static float vEnd = 3.0f;
        /// <summary>
        /// Scroll speed factors. Draw multiplies them by 0.06 and 0.07 per second.
        /// </summary>
        private static float uSpeed = 1.0f;
        private static float vSpeed = 1.0f;

        /// <summary>
        /// A sweep value that climbs at rate while isActive is set. dueTime is when it may next
        /// start (0 means never), and phase is a caller-defined counter.
        /// </summary>
        public struct TweenState {
            public bool isActive;
            public float currentValue;
            public float rate;
            public double dueTime;
            public int phase;
        }
        /// <summary>
        /// Fan oscillator state. Each phase/rate/scale group feeds FloatCompare.Oscillate, and mode
        /// picks how the sway moves the card Offsets.
        /// </summary>
        private struct SpinState {
            public float swayAmount;
            public float swayRate;
            public float spinPhase;
            public float spinRate;
            public float spinScale;
            public float spinAccumulator;
            public float tilt;
            public float tiltRate;
            public float tiltPhase;
            public float tiltPhaseRate;
            public float tiltScale;
            public float orbitAngle;
            public float orbitRate;
            public float orbitRateTarget;
            public sbyte mode;
        }
        /// <summary>
        /// Fountain state. StartWin does not reset it; the fountain's own start-up branch sets it
        /// back to default.
        /// </summary>
        private struct WaveState {
            public float angle;
            public float angleRate;
            public Vector3 rotation;
            public float amplitude;
            public float wavePhase;
            public float amplitudeRate;
            public float amplitudeScale;
            public sbyte direction;
        }
        /// <summary>
        /// Shuffle reroll state. switchCount grows with each direction change, and the shuffle
        /// rerolls once it passes switchLimit.
        /// </summary>
        private struct ShuffleState {
            public sbyte mode;
            public int switchCount;
            public int switchLimit;
        }

        // Names the callers use.
        public bool a() => UpdateWin();
        /// <summary>
        /// bvn forwards to CanAnimateCards, D to IsSettled and E to Stop.
        /// </summary>
        public bool bvn() => CanAnimateCards();
        public bool D() => IsSettled();
        public void E(int gameNo) => Stop(gameNo);
    }
}
