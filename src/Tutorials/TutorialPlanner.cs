/*
 * Builds per-game lists of tutorial steps, turns them into scored move hints for the current deal,
 * and animates and draws those hints as arrows under a text banner. BuildSteps fills
 * stepLists[gen.CurrentGame] either from a versioned .tut file or from hard-coded AddStep calls
 * picked by game checks. Each PlayStep pairs up to three localized texts with source and target
 * pile types, a priority and a DropRule. PrepareMoves then calls CollectMoves, which tries every
 * candidate card against every target for each step, scores each pairing with ScoreMove and keeps
 * only the highest-scoring moves in the shared moves list. UpdateHints advances the fade and text
 * timers, and DrawHintBanner renders the arrows (geometry from BuildArrowPath, drawn by DrawArrow)
 * and the current text, so BuildSteps must run before PrepareMoves.
 */
using System;
using System.Collections.Generic;

namespace Tutorials
{
	using App.Pictures;
	using Common;

	/// <summary>
	/// Keeps the step lists, the current hint list and the fade and text timers as instance state.
	/// Every public method works on whichever game gen.CurrentGame names at call time, so changing
	/// games between BuildSteps and PrepareMoves makes PrepareMoves read a different, possibly
	/// empty, step list.
	/// </summary>
	public class TutorialPlanner
	{
		/// <summary>
		/// Version a tutorial file must declare; LoadStepsFromFile refuses any other value and then
		/// adds no steps.
		/// </summary>
		public const int ExpectedVersion = 700;

		/// <summary>
		/// Upper bound on hints: CollectMoves stops adding scored moves at this count, and
		/// BuildArrowPath leaves the geometry empty once one more hint would exceed it.
		/// </summary>
		public const int MaxHints = 52;

		/// <summary>
		/// Size of each MoveHint.ArrowSegments array; BuildArrowPath caps SegmentCount at 29
		/// because it writes SegmentCount + 1 points, so the highest index it writes is 29.
		/// </summary>
		public const int ArrowPointCount = 30;

		private GameSession game;

		private Solitaire.Core.GenClass gen;

		private Solitaire.Core.GenClass.GameState gameState;

		/// <summary>
		/// One StepList per game number, indexed by gen.CurrentGame; InitStepLists recreates them
		/// all, so only the game most recently built holds steps.
		/// </summary>
		private StepList[] stepLists;

		/// <summary>
		/// Index into moves of the hint shown alone when arrowsTogether is false; PrepareMoves
		/// clamps it into range and UpdateHints wraps it back to 0.
		/// </summary>
		private int curMove = 0;

		/// <summary>
		/// When true, DrawHintBanner draws every hint's arrow at once in cycling colours; when
		/// false it draws one hint in white and UpdateHints rotates through the list.
		/// </summary>
		private bool arrowsTogether = false;

		/// <summary>
		/// game.e().QK value at which UpdateHints next moves the fade state machine on.
		/// </summary>
		private double nextFadeTime = 0.0;

		/// <summary>
		/// Arrow opacity from 0 to 1; DrawArrow multiplies it by 0.3, or by 0.225 when eight or
		/// more arrows are drawn together.
		/// </summary>
		private float arrowAlpha = 0.0f;

		/// <summary>
		/// Fade state: 1 fades in, -1 fades out, 0 holds, 99 waits for nextFadeTime before fading
		/// in again.
		/// </summary>
		private sbyte fadeState = 0;

		/// <summary>
		/// Which of the current step's three Tokens the banner shows, from 0 to 2.
		/// </summary>
		private int tokenIndex = 0;

		/// <summary>
		/// QK value at which tokenIndex next advances; set 3 units ahead whenever the text cycle
		/// restarts.
		/// </summary>
		private double nextTokenTime = 0.0;

		private const double HintFadeDelay = 1.0;

		/// <summary>
		/// Multiplied by the move-count factor to give the wait between one hint fading out and the
		/// next fading in.
		/// </summary>
		private const double HintSwitchDelay = 0.4;

		private const double FadeInRate = 6.0;

		private const double FadeOutRate = 8.0;

		private const float DeckArrowOffsetX = 0.3f;

		private const float DeckArrowOffsetY = 0.8f;

		private const float StockArrowOffsetX = 0.3f;

		private const float StockArrowOffsetY = 0.8f;

		private const double TokenCycleSeconds = 3.0;

		/// <summary>
		/// No suit, colour or rank test; it scores only its FlatBonus of 1 plus the step priority,
		/// so any move passing the structural checks in CollectMoves and ScoreMove qualifies.
		/// BuildSteps sets EmptySpaceRule or KeepOrder on a local copy for single steps.
		/// </summary>
		private DropRule anyMoveRule = new DropRule(0, 0f, 0, 0f, 0, 0f, 0, 0f, 0, 0, 0f, 0, 0, 0, 0, 0, 0, 0, 0, 0f, 1f);

		private DropRule sameSuitMinusRule = new DropRule(0, 0f, 2, 1f, 0, 0f, 0, 0f, -1, 0, 1f, -1, 0, 0, 0, 0, 0, 0, 0, 0f, 0f);

		/// <summary>
		/// Same suit required (+20) and a rank direction of +1 (+20), with EmptySpaceRule -1 so the
		/// target must hold a card; 40 points before priority.
		/// </summary>
		private DropRule sameSuitPlusRule = new DropRule(0, 0f, 2, 1f, 0, 0f, 0, 0f, 1, 0, 1f, -1, 0, 0, 0, 0, 0, 0, 0, 0f, 0f);

		/// <summary>
		/// Same suit required (+20), RankStepRule 3 accepts a direction of +1 or -1 (+20), target
		/// must hold a card.
		/// </summary>
		private DropRule sameSuitEitherRule = new DropRule(0, 0f, 2, 1f, 0, 0f, 0, 0f, 3, 0, 1f, -1, 0, 0, 0, 0, 0, 0, 0, 0f, 0f);

		/// <summary>
		/// StackMode 2 limits the source to its top card; same suit and rank direction -1 each add
		/// 20; EmptySpaceRule -2 allows an empty target only when the card's iW equals the computed
		/// spaceRank.
		/// </summary>
		private DropRule foundationMinusRule = new DropRule(2, 1f, 2, 1f, 0, 0f, 0, 0f, -1, 0, 1f, -2, 0, 0, 0, 0, 0, 0, 0, 0f, 0f);

		/// <summary>
		/// Like foundationMinusRule but with EmptySpaceRule -1, so an empty target is always
		/// refused.
		/// </summary>
		private DropRule suitRankMinusRule = new DropRule(2, 1f, 2, 1f, 0, 0f, 0, 0f, -1, 0, 1f, -1, 0, 0, 0, 0, 0, 0, 0, 0f, 0f);

		/// <summary>
		/// Mirror of foundationMinusRule with a rank direction of +1.
		/// </summary>
		private DropRule foundationPlusRule = new DropRule(2, 1f, 2, 1f, 0, 0f, 0, 0f, 1, 0, 1f, -2, 0, 0, 0, 0, 0, 0, 0, 0f, 0f);

		/// <summary>
		/// Mirror of suitRankMinusRule with a rank direction of +1.
		/// </summary>
		private DropRule suitRankPlusRule = new DropRule(2, 1f, 2, 1f, 0, 0f, 0, 0f, 1, 0, 1f, -1, 0, 0, 0, 0, 0, 0, 0, 0f, 0f);

		private DropRule rankPlusRule = new DropRule(0, 0f, 0, 0f, 0, 0f, 0, 0f, 1, 0, 1f, -1, 0, 0, 0, 0, 0, 0, 0, 0f, 0f);

		private DropRule suitWeightedPlusRule = new DropRule(0, 0f, 1, 4f, 0, 0f, 0, 0f, 1, 0, 8f, -1, 0, 0, 0, 0, 0, 0, 0, 0f, 0f);

		private DropRule rankMinusRule = new DropRule(0, 0f, 0, 0f, 0, 0f, 0, 0f, -1, 0, 1f, -1, 0, 0, 0, 0, 0, 0, 0, 0f, 0f);

		/// <summary>
		/// StackMode 2, no suit test, RankStepRule 3 with RankWrapAllowed, so a Rank.King and an
		/// Ace count as adjacent in either order; the target must hold a card.
		/// </summary>
		private DropRule wrapEitherRule = new DropRule(2, 1f, 0, 0f, 0, 0f, 0, 0f, 3, 1, 1f, -1, 0, 0, 0, 0, 0, 0, 0, 0f, 0f);

		private DropRule sameColourPlusRule = new DropRule(0, 0f, 0, 0f, 2, 1f, 0, 0f, 1, 0, 1f, -1, 0, 0, 0, 0, 0, 0, 0, 0f, 0f);

		/// <summary>
		/// ColourRule -2 refuses the pairing when gen.A reports the two iv values as matching
		/// colours and adds 20 otherwise; a rank direction of +1 adds another 20.
		/// </summary>
		private DropRule diffColourPlusRule = new DropRule(0, 0f, 0, 0f, -2, 1f, 0, 0f, 1, 0, 1f, -1, 0, 0, 0, 0, 0, 0, 0, 0f, 0f);

		private DropRule diffColourMinusRule = new DropRule(0, 0f, 0, 0f, -2, 1f, 0, 0f, -1, 0, 1f, -1, 0, 0, 0, 0, 0, 0, 0, 0f, 0f);

		/// <summary>
		/// RequireUnlocked 1 keeps this rule out of the card loop in CollectMoves, so it acts only
		/// in the stock loop, where an empty aJy source can also give a redeal hint. FlatBonus 1 at
		/// priority 0 scores 1.
		/// </summary>
		private DropRule deckRule = new DropRule(0, 0f, 0, 0f, 0, 0f, 0, 0f, 0, 0, 0f, 0, 0, 0, 0, 0, 0, 1, 0, 0f, 1f);

		/// <summary>
		/// EmptySpaceRule 1 requires an empty target and RequiredRank 13 requires fromCard.E() to
		/// equal 13; FlatBonus 1 keeps the score above zero.
		/// </summary>
		private DropRule kingToSpaceRule = new DropRule(0, 0f, 0, 0f, 0, 0f, 0, 0f, 0, 0, 0f, 1, 0, 13, 0, 0, 0, 0, 0, 0f, 1f);

		/// <summary>
		/// Empty target only, any card; FlatBonus 1 gives the score.
		/// </summary>
		private DropRule anyToSpaceRule = new DropRule(0, 0f, 0, 0f, 0, 0f, 0, 0f, 0, 0, 0f, 1, 0, 0, 0, 0, 0, 0, 0, 0f, 1f);

		/// <summary>
		/// Empty target only, with StackMode 2 limiting the source to its top card.
		/// </summary>
		private DropRule stackToSpaceRule = new DropRule(2, 1f, 0, 0f, 0, 0f, 0, 0f, 0, 0, 0f, 1, 0, 0, 0, 0, 0, 0, 0, 0f, 1f);

		/// <summary>
		/// SpecialRule 1 with SpecialWeight 1; ScoreMove reads it per game: n() values summing to
		/// 13 under gen.ar(), row placement for gen.cO, n() values summing to 14 for gen.cl.
		/// </summary>
		private DropRule special1Rule = new DropRule(0, 0f, 0, 0f, 0, 0f, 0, 0f, 0, 0, 0f, 0, 0, 0, 0, 0, 0, 0, 1, 1f, 0f);

		/// <summary>
		/// SpecialRule 2: a lone Rank.King under gen.ar(), any card but Rank.Two for gen.cO.
		/// </summary>
		private DropRule special2Rule = new DropRule(0, 0f, 0, 0f, 0, 0f, 0, 0f, 0, 0, 0f, 0, 0, 0, 0, 0, 0, 0, 2, 1f, 0f);

		/// <summary>
		/// SpecialRule 3: only Rank.Two cards for gen.cO; refused under gen.ar().
		/// </summary>
		private DropRule special3Rule = new DropRule(0, 0f, 0, 0f, 0, 0f, 0, 0f, 0, 0, 0f, 0, 0, 0, 0, 0, 0, 0, 3, 1f, 0f);

		/// <summary>
		/// Hints for the current deal; CollectMoves appends and prunes them, and the timing and
		/// drawing code index into them through curMove.
		/// </summary>
		private List<MoveHint> moves = new List<MoveHint>();

		/// <summary>
		/// Stores the session and captures gen.CurrentGameState once into gameState. Pile groups
		/// are read through this stored reference while some checks read gen.CurrentGameState
		/// afresh, so if gen later switched to another state object the two kinds of read would
		/// disagree.
		/// </summary>
		public TutorialPlanner(GameSession aGame)
		{
			game = aGame;
			Log.B(game != null, "No game.");
			gen = aGame.K();
			Log.B(gen != null, "No gen.");
			gameState = gen.CurrentGameState;
			InitStepLists();
		}

		/// <summary>
		/// Discards all step lists and allocates 123 empty ones; AddStep, HasSteps and CollectMoves
		/// index this array by gen.CurrentGame.
		/// </summary>
		private void InitStepLists()
		{
			stepLists = new StepList[123];
			for (int i = 0; i < 123; i++)
			{
				stepLists[i] = new StepList();
			}
		}

		public bool a() => HasPendingTutorial();

		/// <summary>
		/// True when the current game has a tutorial: a file-backed code from GetTutorialCode, or
		/// any of the same game checks BuildSteps uses to pick its hard-coded branches. A negative
		/// gen.CurrentGame means no game is set up and gives false.
		/// </summary>
		public bool HasPendingTutorial()
		{
			if (gen.CurrentGame < 0)
			{
				return false;
			}
			if (GetTutorialCode(gen.BL()).HasValue)
			{
				return true;
			}
			if (gen.b(-1))
			{
				return true;
			}
			if (gen.CurrentGame == gen.CW)
			{
				return true;
			}
			if (gen.ab())
			{
				return true;
			}
			if (gen.CurrentGame == gen.cf)
			{
				return true;
			}
			if (gen.CurrentGame == gen.cl)
			{
				return true;
			}
			if (gen.CurrentGame == gen.cO)
			{
				return true;
			}
			if (gen.CurrentGame == gen.cQ)
			{
				return true;
			}
			if (gen.a(true))
			{
				return true;
			}
			if (gen.aR() || gen.CurrentGame == gen.DW)
			{
				return true;
			}
			if (gen.A(true, false, false))
			{
				return true;
			}
			if (gen.E(-1))
			{
				return true;
			}
			if (gen.CurrentGame == gen.Dv)
			{
				return true;
			}
			if (gen.CurrentGame == gen.Dw)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Maps a game code to the code whose tutorial file it uses: SPIR shares ACCO's file, and
		/// BRKW, INCH and UNLI share ALTE's. Codes not listed return null, which sends BuildSteps
		/// to its hard-coded branches.
		/// </summary>
		private Solitaire.Core.GenClass.GameCode? GetTutorialCode(Solitaire.Core.GenClass.GameCode code)
		{
			if (code == Solitaire.Core.GenClass.GameCode.ACCO)
			{
				return Solitaire.Core.GenClass.GameCode.ACCO;
			}
			if (code == Solitaire.Core.GenClass.GameCode.SPIR)
			{
				return Solitaire.Core.GenClass.GameCode.ACCO;
			}
			if (code == Solitaire.Core.GenClass.GameCode.AGBE)
			{
				return Solitaire.Core.GenClass.GameCode.AGBE;
			}
			if (code == Solitaire.Core.GenClass.GameCode.AGSO)
			{
				return Solitaire.Core.GenClass.GameCode.AGBE;
			}
			if (code == Solitaire.Core.GenClass.GameCode.ALTE)
			{
				return Solitaire.Core.GenClass.GameCode.ALTE;
			}
			if (code == Solitaire.Core.GenClass.GameCode.BRKW)
			{
				return Solitaire.Core.GenClass.GameCode.ALTE;
			}
			if (code == Solitaire.Core.GenClass.GameCode.INCH)
			{
				return Solitaire.Core.GenClass.GameCode.ALTE;
			}
			if (code == Solitaire.Core.GenClass.GameCode.UNLI)
			{
				return Solitaire.Core.GenClass.GameCode.ALTE;
			}
			if (code == Solitaire.Core.GenClass.GameCode.BADO)
			{
				return Solitaire.Core.GenClass.GameCode.BADO;
			}
			if (code == Solitaire.Core.GenClass.GameCode.CAIS)
			{
				return Solitaire.Core.GenClass.GameCode.BADO;
			}
			if (code == Solitaire.Core.GenClass.GameCode.FOTH)
			{
				return Solitaire.Core.GenClass.GameCode.FOTH;
			}
			if (code == Solitaire.Core.GenClass.GameCode.FOTE)
			{
				return Solitaire.Core.GenClass.GameCode.FOTH;
			}
			if (code == Solitaire.Core.GenClass.GameCode.GIZA)
			{
				return Solitaire.Core.GenClass.GameCode.GIZA;
			}
			if (code == Solitaire.Core.GenClass.GameCode.LBLU)
			{
				return Solitaire.Core.GenClass.GameCode.LBLU;
			}
			if (code == Solitaire.Core.GenClass.GameCode.MART)
			{
				return Solitaire.Core.GenClass.GameCode.MART;
			}
			if (code == Solitaire.Core.GenClass.GameCode.MOCA)
			{
				return Solitaire.Core.GenClass.GameCode.MOCA;
			}
			if (code == Solitaire.Core.GenClass.GameCode.NUTE)
			{
				return Solitaire.Core.GenClass.GameCode.NUTE;
			}
			return null;
		}

		public bool CanShowHints()
		{
			return true;
		}

		public bool B() => CanShowHints();

		public void ResetHints()
		{
		}

		public void b() => ResetHints();

		public void C() => RefreshAndBuild();

		/// <summary>
		/// Rebuilds the current game's steps and recomputes hints only when HasSteps then passes;
		/// otherwise the moves list that ClearMoves emptied stays empty.
		/// </summary>
		public void RefreshAndBuild()
		{
			BuildSteps();
			if (!HasSteps())
			{
				return;
			}
			PrepareMoves();
		}

		/// <summary>
		/// Clears all steps and hints, then adds steps for the current game through the first
		/// matching branch. Each rule is first copied into a local: DropRule is a struct and
		/// AddStep stores it by value, so setting KeepOrder or StackMode on a local and restoring
		/// it affects only the steps added in between and never the shared fields. arrowsTogether
		/// is reset here and set by most branches.
		/// </summary>
		public void BuildSteps()
		{
			ClearMoves();
			DropRule anyMove = anyMoveRule;
			DropRule special1 = special1Rule;
			DropRule special2 = special2Rule;
			DropRule special3 = special3Rule;
			DropRule deck = deckRule;
			DropRule sameSuitPlus = sameSuitPlusRule;
			DropRule sameSuitEither = sameSuitEitherRule;
			DropRule foundationMinus = foundationMinusRule;
			DropRule suitRankMinus = suitRankMinusRule;
			DropRule foundationPlus = foundationPlusRule;
			DropRule suitRankPlus = suitRankPlusRule;
			DropRule wrapEither = wrapEitherRule;
			DropRule diffColourPlus = diffColourPlusRule;
			DropRule kingToSpace = kingToSpaceRule;
			DropRule anyToSpace = anyToSpaceRule;
			DropRule stackToSpace = stackToSpaceRule;
			arrowsTogether = false;
			if (gen.CurrentGame < 0)
			{
				Log.e("Game not setup");
				return;
			}
			// A file-backed tutorial replaces all hard-coded branches; the file also decides
			// arrowsTogether.
			Solitaire.Core.GenClass.GameCode? gameCode = GetTutorialCode(gen.BL());
			if (gameCode.HasValue)
			{
				LoadStepsFromFile(gameCode.Value);
				return;
			}
			if (gen.CurrentGame == gen.CW)
			{
				AddStep("Tutorials_MatchCardsOneRankHigherLower", null, null, Solitaire.Core.GenClass.PileType.aJY, Solitaire.Core.GenClass.PileType.aJw, 3, wrapEither);
				arrowsTogether = true;
				return;
			}
			if (gen.ab())
			{
				AddStep("Tutorials_FirstFourFoundationsUpInSuit", null, null, Solitaire.Core.GenClass.PileType.aJY, Solitaire.Core.GenClass.PileType.aJw, 16, foundationMinus);
				AddStep("Tutorials_LastFourFoundationsDownInSuit", null, null, Solitaire.Core.GenClass.PileType.aJY, Solitaire.Core.GenClass.PileType.aJw, 15, foundationPlus);
				AddStep("Tutorials_FirstFourFoundationsUpInSuit", null, null, Solitaire.Core.GenClass.PileType.aJZ, Solitaire.Core.GenClass.PileType.aJw, 14, foundationMinus);
				AddStep("Tutorials_LastFourFoundationsDownInSuit", null, null, Solitaire.Core.GenClass.PileType.aJZ, Solitaire.Core.GenClass.PileType.aJw, 13, foundationPlus);
				AddStep("Rule_BuildUpOrDownInSuit", null, null, Solitaire.Core.GenClass.PileType.aJY, Solitaire.Core.GenClass.PileType.aJZ, 5, suitRankPlus);
				AddStep("Rule_BuildUpOrDownInSuit", null, null, Solitaire.Core.GenClass.PileType.aJY, Solitaire.Core.GenClass.PileType.aJZ, 5, suitRankMinus);
				AddStep("Tutorials_AdvanceDeck", null, null, Solitaire.Core.GenClass.PileType.aJy, null, 1, anyMove);
				AddStep("Tutorials_TurnOverDeck", null, null, Solitaire.Core.GenClass.PileType.aJy, null, 0, deck);
				arrowsTogether = true;
				return;
			}
			if (gen.CurrentGame == gen.cO)
			{
				AddStep("Tutorials_GapsCardMoveA", null, null, Solitaire.Core.GenClass.PileType.aJx, Solitaire.Core.GenClass.PileType.aJx, 2, special1);
				// Phone layout uses a step with three texts, the click hint third; other platforms
				// put the click hint second.
				if (Platform2.IsPhoneDetected())
				{
					AddStep("Tutorials_GapsCardMoveB1", "Tutorials_GapsCardMoveB2", "Tutorials_ClickToMoveCard", Solitaire.Core.GenClass.PileType.aJx, Solitaire.Core.GenClass.PileType.aJx, 1, special2);
				}
				else
				{
					AddStep("Tutorials_GapsCardMoveB", "Tutorials_ClickToMoveCard", null, Solitaire.Core.GenClass.PileType.aJx, Solitaire.Core.GenClass.PileType.aJx, 1, special2);
				}
				AddStep("Tutorials_GapsCardMoveC", null, null, Solitaire.Core.GenClass.PileType.aJx, Solitaire.Core.GenClass.PileType.aJx, 3, special3);
				AddStep("Tutorials_GapsRedeal", null, null, Solitaire.Core.GenClass.PileType.aJy, null, 0, deck);
				arrowsTogether = true;
				return;
			}
			if (gen.aR() || gen.CurrentGame == gen.DW)
			{
				AddStep("Tutorials_CombineRanks13", null, null, Solitaire.Core.GenClass.PileType.aJz, Solitaire.Core.GenClass.PileType.aJz, 5, special1);
				AddStep("Tutorials_ClickToRemoveKing", null, null, Solitaire.Core.GenClass.PileType.aJz, null, 4, special2);
				// For gen.Dd, aJy gets its own combine step at priority 3 and remove step at
				// priority 2, matching the aJZ steps.
				if (gen.CurrentGame == gen.Dd)
				{
					AddStep("Tutorials_CombineRanks13", null, null, Solitaire.Core.GenClass.PileType.aJy, Solitaire.Core.GenClass.PileType.aJz, 3, special1);
				}
				AddStep("Tutorials_CombineRanks13", null, null, Solitaire.Core.GenClass.PileType.aJZ, Solitaire.Core.GenClass.PileType.aJz, 3, special1);
				if (gen.CurrentGame == gen.Dd)
				{
					AddStep("Tutorials_ClickToRemoveKing", null, null, Solitaire.Core.GenClass.PileType.aJy, null, 2, special2);
				}
				AddStep("Tutorials_ClickToRemoveKing", null, null, Solitaire.Core.GenClass.PileType.aJZ, null, 2, special2);
				AddStep("Tutorials_AdvanceDeck", null, null, Solitaire.Core.GenClass.PileType.aJy, null, 1, anyMove);
				AddStep("Tutorials_TurnOverDeck", null, null, Solitaire.Core.GenClass.PileType.aJy, null, 0, deck);
				arrowsTogether = true;
				return;
			}
			if (gen.A(true, false, false))
			{
				// gen.A(false, false, false) picks the same-suit variant, else different colours.
				// KeepOrder 1 on the local copy narrows the source range in CollectMoves to the
				// top card for this one step.
				if (gen.A(false, false, false))
				{
					sameSuitPlus.KeepOrder = 1;
					AddStep("Tutorials_MoveToSameSuitUpHigher", null, null, Solitaire.Core.GenClass.PileType.aJx, Solitaire.Core.GenClass.PileType.aJx, 5, sameSuitPlus);
					sameSuitPlus.KeepOrder = 0;
				}
				else
				{
					diffColourPlus.KeepOrder = 1;
					AddStep("Tutorials_MoveToDiffColourHigher", null, null, Solitaire.Core.GenClass.PileType.aJx, Solitaire.Core.GenClass.PileType.aJx, 5, diffColourPlus);
					diffColourPlus.KeepOrder = 0;
				}
				// These games accept any card or group in a space, expressed by setting
				// EmptySpaceRule 1 on anyMove for one step; the rest use kingToSpace.
				if (gen.CurrentGame == gen.DY || gen.CurrentGame == gen.Dg || gen.CurrentGame == gen.Dh || gen.CurrentGame == gen.cb || gen.CurrentGame == gen.ci)
				{
					anyMove.EmptySpaceRule = 1;
					anyMove.KeepOrder = 1;
					AddStep("Rule_SpacesFilledWithAnyCardOrGroup", null, null, Solitaire.Core.GenClass.PileType.aJx, Solitaire.Core.GenClass.PileType.aJx, 4, anyMove);
					anyMove.EmptySpaceRule = 0;
					anyMove.KeepOrder = 0;
				}
				else
				{
					AddStep("Tutorials_MoveKingsToSpaces", null, null, Solitaire.Core.GenClass.PileType.aJx, Solitaire.Core.GenClass.PileType.aJx, 4, kingToSpace);
				}
				if (gen.A(false, false, false))
				{
					AddStep("Tutorials_ClickDealCardsToTableau", null, null, Solitaire.Core.GenClass.PileType.aJy, null, 3, anyMove);
				}
				else
				{
					AddStep("Tutorials_MoveToDiffColourHigher", null, null, Solitaire.Core.GenClass.PileType.aJZ, Solitaire.Core.GenClass.PileType.aJx, 3, diffColourPlus);
					if (gen.CurrentGame == gen.cb)
					{
						AddStep("Rule_SpacesFilledWithAnyCardOrGroup", null, null, Solitaire.Core.GenClass.PileType.aJZ, Solitaire.Core.GenClass.PileType.aJx, 2, anyToSpace);
					}
					else
					{
						AddStep("Tutorials_MoveKingsToSpaces", null, null, Solitaire.Core.GenClass.PileType.aJZ, Solitaire.Core.GenClass.PileType.aJx, 2, kingToSpace);
					}
					AddStep("Tutorials_TurnOverDeck", null, null, Solitaire.Core.GenClass.PileType.aJy, null, 2, deck);
				}
				arrowsTogether = true;
				return;
			}
			if (gen.CurrentGame == gen.Dw)
			{
				AddStep("Tutorials_FirstFourFoundationsUpInSuit", "Tutorials_SpacesFilledAutoFromStock", null, Solitaire.Core.GenClass.PileType.aJz, Solitaire.Core.GenClass.PileType.aJw, 4, foundationMinus);
				AddStep("Tutorials_LastFourFoundationsDownInSuit", "Tutorials_SpacesFilledAutoFromStock", null, Solitaire.Core.GenClass.PileType.aJz, Solitaire.Core.GenClass.PileType.aJw, 3, foundationPlus);
				anyMove.EmptySpaceRule = 1;
				AddStep("Rule_SpacesFilledWithAnyCard", null, null, Solitaire.Core.GenClass.PileType.aJz, Solitaire.Core.GenClass.PileType.aJz, 2, anyMove);
				anyMove.EmptySpaceRule = 0;
				AddStep("Rule_ClickDeal1CardEachTabPile", null, null, Solitaire.Core.GenClass.PileType.aJy, null, 1, anyMove);
				arrowsTogether = true;
				return;
			}
			if (gen.CurrentGame == gen.Dv)
			{
				AddStep("Tutorials_MatchCardsOneRankHigherLower", null, null, Solitaire.Core.GenClass.PileType.aJz, Solitaire.Core.GenClass.PileType.aJZ, 3, wrapEither);
				AddStep("Tutorials_AdvanceDeck", null, null, Solitaire.Core.GenClass.PileType.aJy, null, 1, anyMove);
				arrowsTogether = true;
				return;
			}
			if (gen.CurrentGame == gen.cQ)
			{
				AddStep("Tutorials_MatchCardsOneRankHigherLower", null, null, Solitaire.Core.GenClass.PileType.aJx, Solitaire.Core.GenClass.PileType.aJw, 3, wrapEither);
				AddStep("Tutorials_AdvanceDeck", null, null, Solitaire.Core.GenClass.PileType.aJy, null, 1, anyMove);
				arrowsTogether = true;
				return;
			}
			if (gen.a(true))
			{
				AddStep("Tutorials_MoveToDiffColourHigher", null, null, Solitaire.Core.GenClass.PileType.aJx, Solitaire.Core.GenClass.PileType.aJx, 7, diffColourPlus);
				AddStep("Tutorials_MoveToDiffColourHigher", null, null, Solitaire.Core.GenClass.PileType.aJZ, Solitaire.Core.GenClass.PileType.aJx, 6, diffColourPlus);
				if (gen.CurrentGame == gen.cu)
				{
					AddStep("Rule_SpacesFilledWithAnyCardOrGroup", null, null, Solitaire.Core.GenClass.PileType.aJx, Solitaire.Core.GenClass.PileType.aJx, 5, anyToSpace);
					AddStep("Rule_SpacesFilledWithAnyCardOrGroup", null, null, Solitaire.Core.GenClass.PileType.aJZ, Solitaire.Core.GenClass.PileType.aJx, 4, anyToSpace);
				}
				else
				{
					AddStep("Tutorials_MoveKingsToSpaces", null, null, Solitaire.Core.GenClass.PileType.aJZ, Solitaire.Core.GenClass.PileType.aJx, 5, kingToSpace);
					AddStep("Tutorials_MoveKingsToSpaces", null, null, Solitaire.Core.GenClass.PileType.aJx, Solitaire.Core.GenClass.PileType.aJx, 4, kingToSpace);
				}
				AddStep("Tutorials_FoundationsUpInSuit", null, null, Solitaire.Core.GenClass.PileType.aJZ, Solitaire.Core.GenClass.PileType.aJw, 3, foundationMinus);
				AddStep("Tutorials_FoundationsUpInSuit", null, null, Solitaire.Core.GenClass.PileType.aJx, Solitaire.Core.GenClass.PileType.aJw, 2, foundationMinus);
				AddStep("Tutorials_AdvanceDeck", null, null, Solitaire.Core.GenClass.PileType.aJy, null, 1, anyMove);
				if (gen.CurrentGame != gen.cW)
				{
					AddStep("Tutorials_TurnOverDeck", null, null, Solitaire.Core.GenClass.PileType.aJy, null, 0, deck);
				}
				arrowsTogether = true;
				return;
			}
			// This branch leaves arrowsTogether false, so its hints are shown one at a time.
			if (gen.b(-1))
			{
				sameSuitPlus.KeepOrder = 1;
				AddStep("Tutorials_BuildDownSuit", null, null, Solitaire.Core.GenClass.PileType.aJx, Solitaire.Core.GenClass.PileType.aJx, 7, sameSuitPlus);
				sameSuitPlus.KeepOrder = 0;
				AddStep("Tutorials_BuildDownSuit", null, null, Solitaire.Core.GenClass.PileType.aJZ, Solitaire.Core.GenClass.PileType.aJx, 6, sameSuitPlus);
				kingToSpace.KeepOrder = 1;
				AddStep("Tutorials_MoveKingsToSpaces", null, null, Solitaire.Core.GenClass.PileType.aJZ, Solitaire.Core.GenClass.PileType.aJx, 5, kingToSpace);
				AddStep("Tutorials_MoveKingsToSpaces", null, null, Solitaire.Core.GenClass.PileType.aJx, Solitaire.Core.GenClass.PileType.aJx, 4, kingToSpace);
				kingToSpace.KeepOrder = 0;
				AddStep("Tutorials_FoundationsUpInSuit", null, null, Solitaire.Core.GenClass.PileType.aJZ, Solitaire.Core.GenClass.PileType.aJw, 3, foundationMinus);
				AddStep("Tutorials_FoundationsUpInSuit", null, null, Solitaire.Core.GenClass.PileType.aJx, Solitaire.Core.GenClass.PileType.aJw, 2, foundationMinus);
				AddStep("Tutorials_AdvanceDeck", null, null, Solitaire.Core.GenClass.PileType.aJy, null, 1, anyMove);
				if (gen.CurrentGame == gen.Ct)
				{
					AddStep("Tutorials_TurnOverDeck", null, null, Solitaire.Core.GenClass.PileType.aJy, null, 0, deck);
					return;
				}
			}
			else
			{
				if (gen.CurrentGame == gen.cf)
				{
					// StackMode 2 limits sources to the top card and also lifts the same-pile
					// check in CollectMoves.
					sameSuitPlus.StackMode = 2;
					AddStep("Tutorials_BuildDownSuit", null, null, Solitaire.Core.GenClass.PileType.aJx, Solitaire.Core.GenClass.PileType.aJx, 4, sameSuitPlus);
					sameSuitPlus.StackMode = 0;
					AddStep("Tutorials_FoundationsUpInSuit", null, null, Solitaire.Core.GenClass.PileType.aJx, Solitaire.Core.GenClass.PileType.aJw, 3, foundationMinus);
					AddStep("Tutorials_ShuffleAndRedeal", null, null, Solitaire.Core.GenClass.PileType.aJy, null, 0, deck);
					arrowsTogether = true;
					return;
				}
				if (gen.CurrentGame == gen.cl)
				{
					special1.StackMode = 2;
					AddStep("Tutorials_CombineRanks14", null, null, Solitaire.Core.GenClass.PileType.aJY, Solitaire.Core.GenClass.PileType.aJY, 5, special1);
					special1.StackMode = 0;
					return;
				}
				if (gen.E(-1))
				{
					AddStep("Tutorials_FirstFourFoundationsUpInSuit", null, null, Solitaire.Core.GenClass.PileType.aJz, Solitaire.Core.GenClass.PileType.aJw, 20, foundationMinus);
					AddStep("Tutorials_LastFourFoundationsDownInSuit", null, null, Solitaire.Core.GenClass.PileType.aJz, Solitaire.Core.GenClass.PileType.aJw, 19, foundationPlus);
					AddStep("Tutorials_FirstFourFoundationsUpInSuit", null, null, Solitaire.Core.GenClass.PileType.aJx, Solitaire.Core.GenClass.PileType.aJw, 15, foundationMinus);
					AddStep("Tutorials_LastFourFoundationsDownInSuit", null, null, Solitaire.Core.GenClass.PileType.aJx, Solitaire.Core.GenClass.PileType.aJw, 14, foundationPlus);
					if (gen.CurrentGame == gen.cC)
					{
						sameSuitEither.StackMode = 2;
						AddStep("Tutorials_MoveToSameSuitUpHigherOrLower", null, null, Solitaire.Core.GenClass.PileType.aJz, Solitaire.Core.GenClass.PileType.aJx, 10, sameSuitEither);
						AddStep("Tutorials_MoveToSameSuitUpHigherOrLower", null, null, Solitaire.Core.GenClass.PileType.aJx, Solitaire.Core.GenClass.PileType.aJx, 6, sameSuitEither);
						sameSuitEither.StackMode = 0;
					}
					// gen.cC raises the deal step's priority from 1 to 3, which is 300 points
					// instead of 100 in ScoreMove.
					sbyte priority = 1;
					if (gen.CurrentGame == gen.cC)
					{
						priority = 3;
					}
					AddStep("Tutorials_ClickDealCardsToTableau", null, null, Solitaire.Core.GenClass.PileType.aJy, null, priority, anyMove);
					AddStep("Tutorials_MoveACardToASpace", null, null, Solitaire.Core.GenClass.PileType.aJx, Solitaire.Core.GenClass.PileType.aJz, 2, stackToSpace);
					arrowsTogether = true;
				}
			}
		}

		/// <summary>
		/// Returns a localization key for a numbered message only for gen.Dk, at indices 0, 1, 2, 7
		/// and 8; other indices and other games return null, calling Log.e when logMissing is set.
		/// </summary>
		public string GetTokenText(int index, bool logMissing)
		{
			if (gen.CurrentGame < 0)
			{
				Log.e("Game not setup");
				return null;
			}
			if (gen.CurrentGame == gen.Dk)
			{
				switch (index)
				{
				case 0:
					return "Tutorials_MoveToSameSuitUpHigherWhenPossible";
				case 1:
					return "Tutorials_MoveToUpHigher";
				case 2:
					return "Tutorials_ClickDealCardsToTableau";
				case 7:
					return "Tutorials_NoMorePlaysAvailable";
				case 8:
					return "Tutorials_GameCompleted";
				default:
					if (logMissing)
					{
						Log.e("No text " + index.ToString() + " for current game");
					}
					return null;
				}
			}
			if (logMissing)
			{
				Log.e("No tokens for current game");
			}
			return null;
		}

		/// <summary>
		/// Appends one PlayStep to the current game's list. Each of the three keys is looked up
		/// with Localizer.D and kept only when StringUtil.a accepts its text, otherwise that slot
		/// stays null. The rule is copied by value, so later edits to the caller's DropRule do not
		/// reach the stored step. An out-of-range game number or missing list adds nothing.
		/// </summary>
		public void AddStep(string token1, string token2, string token3, Solitaire.Core.GenClass.PileType fromPile, Solitaire.Core.GenClass.PileType? toPile, sbyte priority, DropRule rule)
		{
			int gameNum = gen.CurrentGame;
			if (gameNum < 0 || gameNum >= gen.GameCount)
			{
				Log.c((Log.LogCategory)null);
				return;
			}
			StepList stepList = stepLists[gameNum];
			if (stepList == null || stepList.Steps == null)
			{
				Log.c((Log.LogCategory)null);
				return;
			}
			PlayStep step = new PlayStep();
			for (int i = 0; i < 3; i++)
			{
				string token;
				if (i == 0)
				{
					token = token1;
				}
				else if (i == 1)
				{
					token = token2;
				}
				else
				{
					token = token3;
				}
				step.Tokens[i] = null;
				string text = null;
				if (token != null)
				{
					LocalizedText localized = Localizer.D(token);
					text = ((localized != null) ? localized.GetText() : null);
				}
				if (text != null && StringUtil.a(text))
				{
					step.Tokens[i] = new LocalizedText(text);
					// On mobile the first occurrence of the click word followed by a space is
					// replaced with the tap word and a space; if those texts were "Click" and
					// "Tap", "Click the deck" would become "Tap the deck". Requiring the space
					// keeps longer words starting with the click word from matching.
					if (Platform2.IsMobileDetected())
					{
						string clickText = Localizer.D("Misc_ClickAction")?.GetText();
						string tapText = Localizer.D("Misc_TapAction")?.GetText();
						if (StringUtil.a(clickText) && StringUtil.a(tapText))
						{
							clickText += " ";
							tapText += " ";
							int pos = text.IndexOf(clickText);
							if (pos >= 0)
							{
								string replaced = text.Substring(0, pos) + tapText + text.Substring(pos + clickText.Length);
								step.Tokens[i].ReplaceText(replaced);
							}
						}
					}
				}
			}
			step.FromPile = fromPile;
			step.ToPile = toPile;
			step.Priority2 = priority;
			step.Rule = rule;
			stepList.Steps.Add(step);
		}

		/// <summary>
		/// True only for a valid game number, a true game.M().IsActive() and a non-empty step list;
		/// PrepareMoves, RefreshHintCards and RefreshAndBuild all depend on it.
		/// </summary>
		public bool HasSteps()
		{
			if (gen.CurrentGame < 0 || gen.CurrentGame >= gen.GameCount)
			{
				Log.e("Invalid game num " + gen.CurrentGame.ToString());
				return false;
			}
			if (!game.M().IsActive() || stepLists[gen.CurrentGame] == null)
			{
				return false;
			}
			if (stepLists[gen.CurrentGame].Steps == null || stepLists[gen.CurrentGame].Steps.Count <= 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Resets the hint list, cursor and text timer before any early return, so old hints vanish
		/// even when none are collected. Collection happens only when gen.Fl is non-empty and
		/// aKG.ajy holds no cards.
		/// </summary>
		public void PrepareMoves()
		{
			if (!HasSteps())
			{
				return;
			}
			moves.Clear();
			curMove = 0;
			tokenIndex = 0;
			nextTokenTime = game.e().QK + 3.0;
			if (gen.Fl.Count == 0)
			{
				return;
			}
			if (gameState.aKG.ajy.Jk.NumCards != 0)
			{
				return;
			}
			CollectMoves();
			// More hints give a shorter delay: with 3 moves the factor is (53 - 3) / 53, about
			// 0.943, so nextFadeTime is about 0.94 QK units ahead; at 52 moves it is 1/53.
			double factor = (53 - moves.Count) / 53.0;
			nextFadeTime = game.e().QK + 1.0 * factor;
			arrowAlpha = 0f;
			// State 1 starts the fade-in on the next UpdateHints at once; nextFadeTime instead
			// decides when, once fully visible, the arrow may fade out to move to the next hint.
			fadeState = 1;
			// With no moves the clamp leaves curMove at 0.
			if (curMove >= moves.Count)
			{
				curMove = moves.Count - 1;
			}
			if (curMove < 0)
			{
				curMove = 0;
			}
		}

		/// <summary>
		/// Appends scored hints for every step of the current game, then keeps only those tied for
		/// the highest score, removing this call's additions and returning false when that score is
		/// 0. The first loop pairs each eligible source card with each target group; the second
		/// adds stock and special-removal hints for steps whose ToPile is absent or aJW. One
		/// SelectionState is shared, so the complete-stack scan in MatchesRuleFilters runs at most
		/// once per call.
		/// </summary>
		public bool CollectMoves()
		{
			int startCount = moves.Count;
			StepList stepList = stepLists[gen.CurrentGame];
			if (stepList == null || stepList.Steps == null)
			{
				Log.e("TP not ok.");
				return false;
			}
			SelectionState selection = new SelectionState();
			float best = -1f;
			for (int i = 0; i < stepList.Steps.Count; i++)
			{
				PlayStep step = stepList.Steps[i];
				// Steps with RequireUnlocked set, such as deckRule, are left to the second loop.
				if (step.Rule.RequireUnlocked == 0 && MatchesRuleFilters(step, ref selection))
				{
					int fromCount = 0;
					CardGroupList fromList = null;
					CardsCore.CardGroup fromSingle = null;
					int toCount = 0;
					CardGroupList toList = null;
					CardsCore.CardGroup toSingle = null;
					// List-backed pile types iterate over every group, aJy and aJZ are single
					// groups, and any other type leaves fromCount 0 so the step yields nothing
					// here.
					if (step.FromPile == Solitaire.Core.GenClass.PileType.aJx)
					{
						fromCount = gameState.aKE.A();
						fromList = gameState.aKE;
					}
					else if (step.FromPile == Solitaire.Core.GenClass.PileType.aJY)
					{
						fromCount = gameState.aKe.A();
						fromList = gameState.aKe;
					}
					else if (step.FromPile == Solitaire.Core.GenClass.PileType.aJy)
					{
						fromCount = 1;
						fromSingle = gameState.aKC;
					}
					else if (step.FromPile == Solitaire.Core.GenClass.PileType.aJZ)
					{
						fromCount = 1;
						fromSingle = gameState.aKc;
					}
					else if (step.FromPile == Solitaire.Core.GenClass.PileType.aJX)
					{
						fromCount = gameState.aKF.A();
						fromList = gameState.aKF;
					}
					else if (step.FromPile == Solitaire.Core.GenClass.PileType.aJz)
					{
						fromCount = gameState.aKD.A();
						fromList = gameState.aKD;
					}
					// Targets resolve the same way; a null ToPile leaves toCount 0, so a step
					// without a target adds no card-to-card hints.
					if (step.ToPile == Solitaire.Core.GenClass.PileType.aJw)
					{
						toCount = gameState.aKd.A();
						toList = gameState.aKd;
					}
					else if (step.ToPile == Solitaire.Core.GenClass.PileType.aJx)
					{
						toCount = gameState.aKE.A();
						toList = gameState.aKE;
					}
					else if (step.ToPile == Solitaire.Core.GenClass.PileType.aJY)
					{
						toCount = gameState.aKe.A();
						toList = gameState.aKe;
					}
					else if (step.ToPile == Solitaire.Core.GenClass.PileType.aJz)
					{
						toCount = gameState.aKD.A();
						toList = gameState.aKD;
					}
					else if (step.ToPile == Solitaire.Core.GenClass.PileType.aJZ)
					{
						toCount = 1;
						toSingle = gameState.aKc;
					}
					for (int fromIndex = 0; fromIndex < fromCount; fromIndex++)
					{
						CardsCore.CardGroup fromGroup;
						if (fromSingle != null)
						{
							fromGroup = fromSingle;
						}
						else if (fromList != null)
						{
							fromGroup = fromList.a(fromIndex);
						}
						else
						{
							Log.c((Log.LogCategory)null);
							return false;
						}
						// The card range first..last starts as the whole group.
						int first = 0;
						int last = fromGroup.Jk.NumCards - 1;
						if (!step.Rule.LockedTarget)
						{
							// Stacked groups, StackMode 2 and KeepOrder each limit the source to
							// the top card.
							if (fromGroup.Jk.Align == CardsCore.CardGroup.AlignType.Stacked || step.Rule.StackMode == 2)
							{
								first = fromGroup.Jk.NumCards - 1;
								if (first < 0)
								{
									first = 0;
								}
							}
							else if (step.Rule.KeepOrder != 0)
							{
								first = fromGroup.Jk.NumCards - 1;
								if (first < 0)
								{
									first = 0;
								}
							}
							else if (fromGroup.Jk.NumCards > 0)
							{
								first = fromGroup.Jk.NumCards - 1;
								for (int j = fromGroup.Jk.NumCards - 1; j >= 0; j--)
								{
									if (fromGroup.A(j).iX)
									{
										first = j;
									}
									else
									{
										j = -1;
									}
								}
								last = first;
							}
						}
						// For these games a non-stacked source is scanned from the bottom instead:
						// first becomes one past the highest card without iX at or below last,
						// overriding the choice above. With positions 0 and 1 lacking iX and last
						// at 4, first becomes 2.
						if (gen.A(true, false, true) || gen.b(-1))
						{
							if (fromGroup != null && fromGroup.Jk.Align != CardsCore.CardGroup.AlignType.Stacked)
							{
								first = 0;
								for (int j = first; j <= last; j++)
								{
									if (!fromGroup.A(j).iX)
									{
										first = j + 1;
									}
								}
							}
						}
						for (int k = first; k <= last; k++)
						{
							if (k < 0 || k >= fromGroup.Jk.NumCards)
							{
								continue;
							}
							// gen.FH and gen.Fh are shared fields; they hold the encoded source
							// (pile type value plus group index, and card position) only for the
							// gen.a call and are restored straight after, so the game's own values
							// are unchanged whether or not the card qualifies.
							short savedPile = gen.FH;
							short savedCard = gen.Fh;
							gen.FH = (short)((int)step.FromPile + fromIndex);
							gen.Fh = (short)k;
							bool canSelect = gen.a(0, true, 1, (short)step.FromPile);
							gen.FH = savedPile;
							gen.Fh = savedCard;
							if (!canSelect)
							{
								continue;
							}
							CardsCore.Card fromCard = fromGroup.A(k);
							for (int l = 0; l < toCount; l++)
							{
								CardsCore.CardGroup toGroup;
								if (toSingle != null)
								{
									toGroup = toSingle;
								}
								else if (toList != null)
								{
									toGroup = toList.a(l);
								}
								else
								{
									Log.c((Log.LogCategory)null);
									return false;
								}
								CardsCore.Card toCard = toGroup.C(false);
								bool ok = true;
								// In this loop a move back into the same group is never offered
								// for VertFromTop or Stacked groups.
								if (fromGroup == toGroup && (fromGroup.A() == CardsCore.CardGroup.AlignType.VertFromTop || fromGroup.A() == CardsCore.CardGroup.AlignType.Stacked))
								{
									ok = false;
								}
								// Within one pile type, a card already lying on a card that gen.A
								// accepts under the pile's drop rule is not offered, since it
								// already follows that card; AllowSelfMove or StackMode 2 skip
								// this check.
								if (ok && !step.Rule.AllowSelfMove && step.Rule.StackMode != 2)
								{
									if (step.FromPile == step.ToPile && k > 0 && fromCard != null && fromGroup.A() != CardsCore.CardGroup.AlignType.Stacked)
									{
										CardsCore.Card prevCard = fromGroup.A(k - 1);
										if (prevCard != null && prevCard.iX && fromCard.iX)
										{
											bool builds = false;
											if (step.FromPile == Solitaire.Core.GenClass.PileType.aJx)
											{
												builds = gen.A(gen.CurrentGameState.aKb.SelDropRule.TableauRule, prevCard, fromCard, true);
											}
											else if (step.FromPile == Solitaire.Core.GenClass.PileType.aJY)
											{
												if (gen.CurrentGameState.aKb.SelDropRule.FanRule != 21)
												{
													builds = gen.A(gen.CurrentGameState.aKb.SelDropRule.FanRule, prevCard, fromCard, true);
												}
											}
											else
											{
												Log.e("Not supported for FromWhere " + step.FromPile.ToString() + ".");
											}
											if (builds)
											{
												ok = false;
											}
										}
										// In these games a card whose d() matches the card below
										// and whose E() is one less counts as already placed too.
										if (ok && (gen.CurrentGame == gen.cI || gen.CurrentGame == gen.ci || gen.CurrentGame == gen.cm || gen.CurrentGame == gen.cN) && prevCard != null && prevCard.d() == fromCard.d() && (int)prevCard.E() == (int)fromCard.E() + 1)
										{
											ok = false;
										}
										if (ok && (gen.CurrentGame == gen.cB || gen.CurrentGame == gen.cb) && prevCard != null && prevCard.F() != fromCard.F() && (int)prevCard.E() == (int)fromCard.E() + 1)
										{
											ok = false;
										}
										if (ok && gen.CurrentGame == gen.cC)
										{
											if (step.ToPile == step.FromPile && prevCard != null && prevCard.d() == fromCard.d() && ((int)prevCard.E() == (int)fromCard.E() + 1 || (int)prevCard.E() == (int)fromCard.E() - 1))
											{
												ok = false;
											}
										}
									}
								}
								// In gen.E(-1) games empty targets fill in order: an empty aJz
								// slot l > 0 is refused while any lower slot reports f() of 0. For
								// aJw the slots form two groups of four and only lower slots in
								// the same group are checked, so for l = 6 that is slots 4 and 5.
								if (ok && gen.E(-1))
								{
									if (toCard == null && step.ToPile == Solitaire.Core.GenClass.PileType.aJz && l > 0)
									{
										for (int slot = 0; slot < l; slot++)
										{
											if (slot < gen.CurrentGameState.aKD.A() && gen.CurrentGameState.aKD.a(slot).f() == 0)
											{
												ok = false;
												slot = l;
											}
										}
									}
									if (toCard == null && step.ToPile == Solitaire.Core.GenClass.PileType.aJw && ((l > 0 && l < 4) || (l > 4 && l < 8)))
									{
										int firstSlot = 0;
										if (l >= 4)
										{
											firstSlot = 4;
										}
										for (int slot = firstSlot; slot < l; slot++)
										{
											if (slot < gen.CurrentGameState.aKd.A() && gen.CurrentGameState.aKd.a(slot).f() == 0)
											{
												ok = false;
												slot = l;
											}
										}
									}
								}
								if (ok && fromGroup != null && toGroup != null && fromCard != null && fromCard != toCard)
								{
									// With an occupied target and aKG.B() true, the game's aKI
									// callback is asked twice: once with FH and Fh set to the
									// source, then with them set to the target's last position
									// while fromGroup.c(k) temporarily changes the source. ajZ,
									// FH, Fh, eO and the source group (put back with the value f()
									// returned) are all restored afterwards.
									Solitaire.Core.GenClass.GameState current = gen.CurrentGameState;
									float score;
									if (toCard != null)
									{
										if (current.aKG.B())
										{
											if (gen.Fc.aKI != null)
											{
												short savedSelection = current.aKG.ajZ;
												short savedPile2 = gen.FH;
												short savedCard2 = gen.Fh;
												current.aKG.ajZ = (short)((int)step.FromPile + fromIndex);
												gen.FH = current.aKG.ajZ;
												gen.Fh = (short)k;
												if (!gen.Fc.aKI(0, true, 2))
												{
													ok = false;
												}
												if (ok)
												{
													gen.eO = true;
													short savedCount = fromGroup.f();
													fromGroup.c((short)k);
													gen.FH = (short)((int)step.ToPile.Value + l);
													gen.Fh = (short)(toGroup.f() - 1);
													if (!gen.Fc.aKI(0, false, 2))
													{
														ok = false;
													}
													fromGroup.c(savedCount);
													gen.eO = false;
												}
												current.aKG.ajZ = savedSelection;
												gen.FH = savedPile2;
												gen.Fh = savedCard2;
											}
											else
											{
												Log.e("No sel func set.");
											}
										}
										else
										{
											Log.e("Selection is not empty.");
										}
									}
									score = 0f;
									if (ok)
									{
										// ScoreMove returns 0 to reject; it also re-checks that
										// the cards still sit at the stored positions.
										score = ScoreMove(true, i, step, fromGroup, fromIndex, k, fromCard, toGroup, l, toGroup.Jk.NumCards - 1, toCard);
									}
									if (score > 0f && moves.Count < MaxHints)
									{
										MoveHint hint = new MoveHint();
										bool duplicate = false;
										// A hint is dropped when an existing one is its exact
										// reverse, with this move's target as its source and this
										// source as its target, so both directions between two
										// cards are not shown.
										for (int n = 0; n < moves.Count; n++)
										{
											MoveHint other = moves[n];
											if (other.FromGroup == toGroup && other.FromCard == toCard && other.ToGroup == fromGroup && other.ToCard == fromCard)
											{
												duplicate = true;
											}
										}
										if (!duplicate)
										{
											hint.Step = step;
											hint.FromGroup = fromGroup;
											hint.FromCard = fromCard;
											hint.FromIndex = fromIndex;
											hint.FromPos = k;
											hint.ToGroup = toGroup;
											hint.ToCard = toCard;
											hint.ToIndex = l;
											hint.ToPos = toGroup.Jk.NumCards - 1;
											hint.Score = score;
											// IsLastCard marks a move of the group's top card;
											// BuildArrowPath shifts the start of any other card's
											// arrow by a quarter of aGZ in Y.
											hint.IsLastCard = k == fromGroup.Jk.NumCards - 1;
											// The arrow ends at the target card, or at the group
											// position when the target is empty.
											if (toCard != null)
											{
												Microsoft.Xna.Framework.Vector3 startPos = fromCard.o();
												Microsoft.Xna.Framework.Vector3 endPos = toCard.o();
												BuildArrowPath(ref startPos, ref endPos, ref hint);
											}
											else
											{
												Microsoft.Xna.Framework.Vector3 startPos2 = fromCard.o();
												BuildArrowPath(ref startPos2, ref toGroup.Jk.Pos, ref hint);
											}
											moves.Add(hint);
										}
									}
								}
							}
						}
					}
				}
			}
			// Second pass: steps whose ToPile is absent or aJW produce hints that point at a
			// single group with no source card.
			for (int s = 0; s < stepList.Steps.Count; s++)
			{
				PlayStep deckStep = stepList.Steps[s];
				if (deckStep.ToPile.HasValue && deckStep.ToPile != Solitaire.Core.GenClass.PileType.aJW)
				{
					continue;
				}
				if (!MatchesRuleFilters(deckStep, ref selection))
				{
					continue;
				}
				CardsCore.CardGroup target = null;
				int targetIndex = -1;
				// Special-rule steps under gen.ar() look for a group whose C(true) card is
				// Rank.King: the aKC group only for gen.Dd, the aKc group, the first such aKD
				// group, or for gen.cp the first such aKE group. target ends null when none
				// qualifies.
				if (deckStep.Rule.SpecialRule != 0)
				{
					if (gen.ar())
					{
						if (gen.CurrentGame == gen.Dd && deckStep.FromPile == Solitaire.Core.GenClass.PileType.aJy)
						{
							target = gameState.aKC;
							targetIndex = 0;
							if (target.C(false) == null || target.C(true).iW != CardsCore.Cards.Rank.King)
							{
								target = null;
							}
						}
						else if (deckStep.FromPile == Solitaire.Core.GenClass.PileType.aJZ)
						{
							target = gameState.aKc;
							targetIndex = 0;
							if (target.C(false) == null || target.C(true).iW != CardsCore.Cards.Rank.King)
							{
								target = null;
							}
						}
						else if (deckStep.FromPile == Solitaire.Core.GenClass.PileType.aJz)
						{
							bool foundKing = false;
							for (int g = 0; g < gameState.aKD.A(); g++)
							{
								target = gameState.aKD.a(g);
								targetIndex = g;
								if (target.C(false) != null && target.C(true).iW == CardsCore.Cards.Rank.King)
								{
									foundKing = true;
									g = gameState.aKD.A();
								}
							}
							if (!foundKing)
							{
								target = null;
							}
						}
						else if (gen.CurrentGame == gen.cp && deckStep.FromPile == Solitaire.Core.GenClass.PileType.aJx)
						{
							bool foundKing2 = false;
							for (int g = 0; g < gameState.aKE.A(); g++)
							{
								target = gameState.aKE.a(g);
								targetIndex = g;
								if (target.C(false) != null && target.C(true).iW == CardsCore.Cards.Rank.King)
								{
									foundKing2 = true;
									g = gameState.aKE.A();
								}
							}
							if (!foundKing2)
							{
								target = null;
							}
						}
					}
				}
				else if (deckStep.FromPile == Solitaire.Core.GenClass.PileType.aJy)
				{
					target = gameState.aKC;
					targetIndex = 0;
				}
				else
				{
					Log.e("Unexpected from where [" + deckStep.FromPile.ToString() + "]");
				}
				// A non-empty target gives a hint whose arrow runs from the group position moved
				// by +0.3 × aGy in X and -0.8 × aGZ in Y back to the group position; its score is
				// filled in by the pruning pass.
				if (target != null && target.Jk.NumCards > 0)
				{
					MoveHint deckHint = new MoveHint
					{
						Step = deckStep,
						FromGroup = null,
						FromCard = null,
						FromIndex = -1,
						FromPos = -1,
						ToGroup = target,
						ToCard = target.C(true),
						ToIndex = targetIndex,
						ToPos = target.Jk.NumCards - 1,
						Score = 0f,
						IsLastCard = true
					};
					Microsoft.Xna.Framework.Vector3 pos = target.Jk.Pos;
					pos.X += game.H().aGy * 0.3f;
					pos.Y -= game.H().aGZ * 0.8f;
					BuildArrowPath(ref pos, ref target.Jk.Pos, ref deckHint);
					moves.Add(deckHint);
				}
				else
				{
					// An empty target gives a redeal hint only for an aJy step with
					// RequireUnlocked set, such as deckRule.
					if (target == null || target.Jk.NumCards > 0 || deckStep.Rule.RequireUnlocked == 0 || deckStep.FromPile != Solitaire.Core.GenClass.PileType.aJy)
					{
						continue;
					}
					bool canRedeal = true;
					// For these game families no redeal is offered once aKC and aKc both report
					// f() of 0 or less; for the listed games, or with SkipDropCheck, none is
					// offered while aKb.CVar1 is 0 or less.
					if (gen.a(true) || gen.b(-1) || gen.ab())
					{
						if (gameState.aKC.f() <= 0 && gameState.aKc.f() <= 0)
						{
							canRedeal = false;
						}
					}
					if ((deckStep.Rule.SkipDropCheck || gen.aR() || gen.ab() || gen.CurrentGame == gen.cO || gen.CurrentGame == gen.cl) && gameState.aKb.CVar1 <= 0)
					{
						canRedeal = false;
					}
					if (canRedeal)
					{
						MoveHint redealHint = new MoveHint
						{
							Step = deckStep,
							FromGroup = null,
							FromCard = null,
							FromIndex = -1,
							FromPos = -1,
							ToGroup = target,
							ToCard = target.C(false),
							ToIndex = targetIndex,
							ToPos = target.Jk.NumCards - 1,
							Score = 0f,
							IsLastCard = true
						};
						Microsoft.Xna.Framework.Vector3 pos2 = target.Jk.Pos;
						pos2.X += game.H().aGy * 0.3f;
						pos2.Y -= game.H().aGZ * 0.8f;
						BuildArrowPath(ref pos2, ref target.Jk.Pos, ref redealHint);
						moves.Add(redealHint);
					}
				}
			}
			// Pruning: pass 1 finds the highest score among this call's hints, rescoring any still
			// at 0 such as stock hints; pass 2 removes the first hint below it and restarts at
			// pass 0, which only rescores. The loop ends when a pass 2 removes nothing, leaving
			// only hints tied for best; scores 340, 401 and 101 leave just the 401 hint.
			best = -1f;
			if (moves.Count - startCount > 0)
			{
				best = 0f;
				for (int pass = 1; pass < 3; pass++)
				{
					if (pass == 0 || pass == 1)
					{
						best = -99999f;
					}
					for (int p = startCount; p < moves.Count; p++)
					{
						MoveHint hint = moves[p];
						CardsCore.Card fromCard = hint.FromCard;
						CardsCore.Card toCard = hint.ToCard;
						float score = hint.Score;
						if (score == 0f)
						{
							score = ScoreMove(true, p, hint.Step, hint.FromGroup, hint.FromIndex, hint.FromPos, fromCard, hint.ToGroup, hint.ToIndex, hint.ToPos, toCard);
						}
						hint.Score = score;
						if (pass == 1 && score >= best)
						{
							best = score;
						}
						if (pass == 2 && score < best)
						{
							moves.RemoveAt(p);
							// Setting pass to -1 and p past the end makes the loop increment
							// restart at pass 0, since the removal shifted the later indices.
							pass = -1;
							p = moves.Count;
						}
					}
				}
			}
			// A best score of 0 leaves nothing worth showing, so this call's hints are removed.
			if (best == 0f)
			{
				while (moves.Count > startCount)
				{
					moves.RemoveAt(moves.Count - 1);
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Applies a step's optional filters before any card is looked at. With
		/// RequireNoCompleteStack set the step passes only when some aKE group's S() is true; that
		/// scan runs once and is cached in selection. RequiredTokens needs at least one entry that
		/// StringUtil.A matches against gen.Bl(), and any matching ForbiddenTokens entry rejects
		/// the step.
		/// </summary>
		private bool MatchesRuleFilters(PlayStep step, ref SelectionState selection)
		{
			if (step.Rule.RequireNoCompleteStack)
			{
				if (!selection.AnyStackComplete.HasValue)
				{
					selection.AnyStackComplete = false;
					foreach (CardsCore.CardGroup item in gen.CurrentGameState.aKE)
					{
						if (item.S())
						{
							selection.AnyStackComplete = true;
							break;
						}
					}
				}
				if (selection.AnyStackComplete == false)
				{
					return false;
				}
			}
			if (step.Rule.RequiredTokens != null || step.Rule.ForbiddenTokens != null)
			{
				string text = gen.Bl();
				if (step.Rule.RequiredTokens != null)
				{
					bool found = false;
					foreach (string token in step.Rule.RequiredTokens)
					{
						if (StringUtil.A(token, text))
						{
							found = true;
							break;
						}
					}
					if (!found)
					{
						return false;
					}
				}
				if (step.Rule.ForbiddenTokens == null)
				{
					return true;
				}
				foreach (string token in step.Rule.ForbiddenTokens)
				{
					if (StringUtil.A(token, text))
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Returns a positive score when a move satisfies the step's DropRule, or 0 to reject it.
		/// Checks run in sequence on one ok flag: each satisfied rule adds its weight × 20,
		/// Priority2 adds 100 per point and FlatBonus is added as is, and a move earning nothing is
		/// rejected. Example: foundationMinusRule at priority 3 on a same-suit pairing with
		/// direction -1 scores 20 + 20 + 300 = 340.
		/// </summary>
		public float ScoreMove(bool strict, int stepIndex, PlayStep step, CardsCore.CardGroup fromGroup, int fromIndex, int fromPos, CardsCore.Card fromCard, CardsCore.CardGroup toGroup, int toIndex, int toPos, CardsCore.Card toCard)
		{
			// A card in an empty group counts as no card; a redeal hint's target card becomes null
			// here.
			if (fromCard != null && fromGroup != null && fromGroup.Jk.NumCards <= 0)
			{
				fromCard = null;
			}
			if (toCard != null && toGroup != null && toGroup.Jk.NumCards <= 0)
			{
				toCard = null;
			}
			if (step == null || toGroup == null)
			{
				return 0f;
			}
			if (fromCard != null && toCard == fromCard)
			{
				if (strict)
				{
					Log.c((Log.LogCategory)null);
				}
				return 0f;
			}
			// Both cards must still sit at the stored positions, otherwise the move scores 0.
			if (fromCard != null && (fromGroup == null || fromCard != fromGroup.A(fromPos)))
			{
				Log.e("Invalid from card");
				return 0f;
			}
			if (toCard != null && (toGroup == null || toCard != toGroup.A(toPos)))
			{
				Log.e("Invalid to card");
				return 0f;
			}
			DropRule rule = step.Rule;
			bool ok = true;
			float score = 0f;
			if (ok && fromCard != null && toGroup != null && toGroup.Jk.NumCards >= toGroup.Jk.MaxCards)
			{
				ok = false;
			}
			// RequiredRank applies only to empty targets and compares against fromCard.E().
			if (ok && fromCard != null && toCard == null && rule.RequiredRank > 0 && (int)fromCard.E() != rule.RequiredRank)
			{
				ok = false;
			}
			// In strict mode, moving a group's bottom card (position 0) to an empty target is
			// allowed only from aJZ or aJy or into aJw, and never within one pile type; a
			// SpecialRule or SkipSingleCheck lifts this.
			if (strict && ok && fromCard != null && toCard == null && fromPos == 0 && rule.SpecialRule == 0 && !step.Rule.SkipSingleCheck)
			{
				bool fromDeckOrToFoundation = step.FromPile == Solitaire.Core.GenClass.PileType.aJZ || step.FromPile == Solitaire.Core.GenClass.PileType.aJy || step.ToPile == Solitaire.Core.GenClass.PileType.aJw;
				if (!fromDeckOrToFoundation || step.FromPile == step.ToPile)
				{
					ok = false;
				}
			}
			// A Stacked target accepts only the source group's C(true) card.
			if (ok && fromCard != null && fromGroup != null && toGroup != null && toGroup.A() == CardsCore.CardGroup.AlignType.Stacked && fromCard != fromGroup.C(true))
			{
				ok = false;
			}
			// spaceRank, when non-zero, is the iW value a card needs to enter an empty target; a
			// space rule of 19 refuses empty targets outright.
			int spaceRank = 0;
			if (ok && fromCard != null && toCard == null)
			{
				short spaceRule = 0;
				if (step.ToPile == Solitaire.Core.GenClass.PileType.aJx)
				{
					spaceRule = gameState.aKb.SelDropRule.TableauSpaceRule;
				}
				else if (step.ToPile == Solitaire.Core.GenClass.PileType.aJY)
				{
					spaceRule = gameState.aKb.SelDropRule.FanSpaceRule;
				}
				if (spaceRule == 19)
				{
					ok = false;
				}
				else
				{
					if (step.ToPile == Solitaire.Core.GenClass.PileType.aJx)
					{
						spaceRank = gameState.aKb.TableauSpaceRank;
					}
					else if (step.ToPile == Solitaire.Core.GenClass.PileType.aJY)
					{
						spaceRank = (int)gameState.aKb.FanSpaceRank;
					}
					else if (step.ToPile == Solitaire.Core.GenClass.PileType.aJw)
					{
						spaceRank = (int)gameState.aKb.FoundationRank;
					}
					// With FoundationRule 13 the foundations split into slots 0-3, which take
					// spaceRank 1 and refuse positive rank steps, and slots 4-7, which take 13 and
					// refuse negative ones. When all eight exist, a card is refused if a non-empty
					// slot in its group of four already shows a card with the same d().
					if (step.ToPile == Solitaire.Core.GenClass.PileType.aJw && gameState.aKb.SelDropRule.FoundationRule == 13)
					{
						if (toIndex >= 0 && toIndex < 4)
						{
							spaceRank = 1;
							if (step.Rule.RankStepRule > 0)
							{
								ok = false;
							}
						}
						else if (toIndex >= 4 && toIndex < 8)
						{
							spaceRank = 13;
							if (step.Rule.RankStepRule < 0)
							{
								ok = false;
							}
						}
						if (ok && gameState.aKd.A() == 8 && fromCard != null && toIndex >= 0 && toIndex < 8)
						{
							int firstSlot = 0;
							if (toIndex >= 4)
							{
								firstSlot = 4;
							}
							for (int i = firstSlot; i < firstSlot + 4; i++)
							{
								if (gameState.aKd.a(i).f() > 0 && gameState.aKd.a(i).C(true).d() == fromCard.d())
								{
									i = 8;
									ok = false;
								}
							}
						}
					}
					// spaceRank -1 is derived from FoundationRank: one less, wrapping below 1 to
					// 13, so FoundationRank 1 gives 13 and 5 gives 4.
					if (ok && spaceRank != 0)
					{
						if (spaceRank == -1)
						{
							spaceRank = (int)gameState.aKb.FoundationRank - 1;
							if (spaceRank < 1)
							{
								spaceRank = 13;
							}
						}
						if ((int)fromCard.iW != spaceRank)
						{
							ok = false;
						}
					}
				}
			}
			// Suit, colour and same-rank tests share one pattern: 2 requires a match, -2 forbids
			// one, and a positive rule with a match or a negative rule without one adds weight ×
			// 20. Values 1 and -1 only score and never reject.
			if (ok && fromCard != null && toCard != null && rule.SuitRule != 0)
			{
				bool sameSuit = toCard.iv == fromCard.iv;
				if (rule.SuitRule == 2 && !sameSuit)
				{
					ok = false;
				}
				if (rule.SuitRule == -2 && sameSuit)
				{
					ok = false;
				}
				if (ok && ((rule.SuitRule > 0 && sameSuit) || (rule.SuitRule < 0 && !sameSuit)))
				{
					score += rule.SuitWeight * 20f;
				}
			}
			if (ok && fromCard != null && toCard != null && rule.ColourRule != 0)
			{
				bool sameColour = gen.A(toCard.iv, fromCard.iv);
				if (rule.ColourRule == 2 && !sameColour)
				{
					ok = false;
				}
				if (rule.ColourRule == -2 && sameColour)
				{
					ok = false;
				}
				if (ok && ((rule.ColourRule > 0 && sameColour) || (rule.ColourRule < 0 && !sameColour)))
				{
					score += rule.ColourWeight * 20f;
				}
			}
			if (ok && fromCard != null && toCard != null && rule.RankSameRule != 0)
			{
				bool sameRank = toCard.iW == fromCard.iW;
				if (rule.RankSameRule == 2 && !sameRank)
				{
					ok = false;
				}
				if (rule.RankSameRule == -2 && sameRank)
				{
					ok = false;
				}
				if (ok && ((rule.RankSameRule > 0 && sameRank) || (rule.RankSameRule < 0 && !sameRank)))
				{
					score += rule.RankSameWeight * 20f;
				}
			}
			if (ok && fromCard != null && toCard != null && rule.RankStepRule != 0)
			{
				// direction is 1 when gen.a(from, to) holds, -1 when gen.A does, else 0; with
				// RankWrapAllowed, a King on an Ace gives 1 and an Ace on a King gives -1.
				sbyte direction = 0;
				if (gen.a(fromCard.iW, toCard.iW))
				{
					direction = 1;
				}
				else if (gen.A(fromCard.iW, toCard.iW))
				{
					direction = -1;
				}
				// A mismatch between the game's RankWrapped and the rule only calls Log.e; scoring
				// carries on.
				if (gen.CurrentGameState.aKb.RankWrapped != rule.RankWrapAllowed)
				{
					Log.e("(Ranks wrapped problem)");
				}
				if (rule.RankWrapAllowed)
				{
					if ((toCard.iW == CardsCore.Cards.Rank.AceLow || toCard.iW == CardsCore.Cards.Rank.AceHigh) && fromCard.iW == CardsCore.Cards.Rank.King)
					{
						direction = 1;
					}
					if ((fromCard.iW == CardsCore.Cards.Rank.AceLow || fromCard.iW == CardsCore.Cards.Rank.AceHigh) && toCard.iW == CardsCore.Cards.Rank.King)
					{
						direction = -1;
					}
				}
				// RankStepRule 3 accepts either direction; otherwise the rule's sign must match
				// direction.
				if (rule.RankStepRule == 3)
				{
					if (direction != 1 && direction != -1)
					{
						ok = false;
					}
				}
				else
				{
					if (rule.RankStepRule > 0 && direction != 1)
					{
						ok = false;
					}
					if (rule.RankStepRule < 0 && direction != -1)
					{
						ok = false;
					}
				}
				// For these games foundations split by direction: positive steps go only to slots
				// 4 and up, negative ones only to slots 0-3.
				if (ok && (gen.CurrentGame == gen.Dw || gen.ab() || gen.E(-1)))
				{
					if (step.ToPile == Solitaire.Core.GenClass.PileType.aJw)
					{
						if (rule.RankStepRule > 0 && toIndex < 4)
						{
							ok = false;
						}
						if (rule.RankStepRule < 0 && toIndex >= 4)
						{
							ok = false;
						}
					}
				}
				if (ok)
				{
					if (rule.RankStepRule == 3)
					{
						if (direction != 0)
						{
							score += rule.RankStepWeight * 20f;
						}
					}
					else
					{
						if (rule.RankStepRule > 0 && direction > 0)
						{
							score += rule.RankStepWeight * 20f;
						}
						if (rule.RankStepRule < 0 && direction < 0)
						{
							score += rule.RankStepWeight * 20f;
						}
					}
					// RankStepRule 2 and -2 add a rank bonus: with toCard.iW cast to 5, rule 2
					// adds 5 and rule -2 adds 14 - 5 = 9.
					if (rule.RankStepRule == 2 && direction > 0)
					{
						score += (int)toCard.iW;
					}
					if (rule.RankStepRule == -2 && direction < 0)
					{
						score += 14 - (int)toCard.iW;
					}
				}
			}
			// EmptySpaceRule above 0 needs an empty target; below 0 needs an occupied one, except
			// -2 which also takes an empty target when the card's iW equals spaceRank.
			if (ok && rule.EmptySpaceRule != 0)
			{
				if (rule.EmptySpaceRule > 0 && toCard != null)
				{
					ok = false;
				}
				if (rule.EmptySpaceRule < 0 && toCard == null && (rule.EmptySpaceRule != -2 || (int)fromCard.iW != spaceRank))
				{
					ok = false;
				}
			}
			// SpecialRule depends on the game: under gen.ar() rule 1 pairs cards whose n() values
			// sum to 13 and rule 2 takes a lone Rank.King on either side; for gen.cO the card must
			// go to an empty target accepted by gen.A; for gen.cl rule 1 pairs n() sums of 14. Any
			// other game or rule number rejects.
			if (ok && rule.SpecialRule != 0)
			{
				float specialScale = 1f;
				if (gen.ar())
				{
					if (rule.SpecialRule == 1)
					{
						if (fromCard == null || toCard == null || fromCard.n() + toCard.n() != 13)
						{
							ok = false;
						}
					}
					else if (rule.SpecialRule == 2)
					{
						if ((toCard != null || fromCard == null || fromCard.iW != CardsCore.Cards.Rank.King) && (fromCard != null || toCard == null || toCard.iW != CardsCore.Cards.Rank.King))
						{
							ok = false;
						}
					}
					else
					{
						ok = false;
					}
				}
				else if (gen.CurrentGame == gen.cO)
				{
					if (fromCard == null || toCard != null)
					{
						ok = false;
					}
					else
					{
						if (!gen.A(fromIndex, fromCard, toIndex, true))
						{
							ok = false;
						}
						// Rule 1 for gen.cO treats aKE as rows of 13: with toIndex 17 the row
						// starts at 13, a card with iW 6 must go to 13 + 6 - 2 = 17, the left
						// neighbour must be a single same-iv card with iW 5, and slots 13 to 16
						// must hold single same-iv cards with iW 2 to 5. toIndex 0, or
						// gen.A(toIndex) true, refuses.
						if (ok && rule.SpecialRule == 1)
						{
							if (toIndex > 0 && !gen.A(toIndex) && fromCard != null)
							{
								CardsCore.CardGroup leftGroup = gameState.aKE.a(toIndex - 1);
								if (leftGroup.Jk.NumCards != 1)
								{
									ok = false;
								}
								if (ok && leftGroup.A(0).iv != fromCard.iv)
								{
									ok = false;
								}
								if (ok && (int)leftGroup.A(0).iW != (int)fromCard.iW - 1)
								{
									ok = false;
								}
								int rowStart = toIndex / 13 * 13;
								if (toIndex != rowStart + (int)fromCard.iW - 2)
								{
									ok = false;
								}
								for (int j = rowStart; j < toIndex; j++)
								{
									if (gameState.aKE.a(j).Jk.NumCards != 1 || gameState.aKE.a(j).A(0).iv != fromCard.iv || (int)gameState.aKE.a(j).A(0).iW != j - rowStart + 2)
									{
										ok = false;
									}
								}
								// Also refused when the source's left neighbour is a single
								// Rank.King, unless fromIndex is 0 or gen.A(fromIndex) holds.
								if (fromIndex > 0 && !gen.A(fromIndex) && gameState.aKE.a(fromIndex - 1).Jk.NumCards == 1 && gameState.aKE.a(fromIndex - 1).A(0).iW == CardsCore.Cards.Rank.King)
								{
									ok = false;
								}
							}
							else
							{
								ok = false;
							}
						}
						// Rule 2 covers every card except Rank.Two, rule 3 only Rank.Two.
						if (ok && rule.SpecialRule == 2 && fromCard.iW == CardsCore.Cards.Rank.Two)
						{
							ok = false;
						}
						if (ok && rule.SpecialRule == 3 && fromCard.iW != CardsCore.Cards.Rank.Two)
						{
							ok = false;
						}
					}
				}
				else if (gen.CurrentGame == gen.cl)
				{
					if (rule.SpecialRule == 1)
					{
						if (fromCard == null || toCard == null || fromCard.n() + toCard.n() != 14)
						{
							ok = false;
						}
					}
					else
					{
						ok = false;
					}
				}
				else
				{
					ok = false;
				}
				if (ok)
				{
					score += rule.SpecialWeight * specialScale;
				}
			}
			// Each priority point adds 100, outweighing the 20-point rule bonuses, so priority
			// decides which hints survive pruning.
			if (ok && step.Priority2 != 0)
			{
				score += step.Priority2 * 100;
			}
			if (ok && rule.FlatBonus != 0f)
			{
				score += rule.FlatBonus;
			}
			// FirstSlotBonus applies when the card is at position 0 and lands on a card;
			// PreviousFaceUpBonus when the card below the moving one has iX false.
			if (ok && toCard != null && rule.FirstSlotBonus != 0 && fromPos == 0)
			{
				score += rule.FirstSlotBonus * 20;
			}
			if (ok && fromGroup != null && fromPos > 0 && rule.PreviousFaceUpBonus != 0 && !fromGroup.A(fromPos - 1).iX)
			{
				score += rule.PreviousFaceUpBonus * 20;
			}
			if (score == 0f)
			{
				ok = false;
			}
			if (!ok)
			{
				score = 0f;
			}
			return score;
		}

		public void e() => UpdateHints();

		/// <summary>
		/// Advances the hint animation from game.e().QK and QL: the fade state machine, rotation to
		/// the next hint in one-at-a-time mode, and the three-text cycle. Then, once the tutorial
		/// state is Completed, game.Q().d() is false, aKG.ajy is empty and no hints remain, it
		/// switches to ChoosingMode and shows the play-over popup.
		/// </summary>
		public void UpdateHints()
		{
			if (moves.Count > 0)
			{
				// More hints shrink the factor, which shortens the waits and speeds up the fades.
				double factor = (53 - moves.Count) / 53.0;
				if (fadeState == 99)
				{
					if (game.e().QK >= nextFadeTime)
					{
						nextFadeTime = game.e().QK + 1.0 * factor;
						fadeState = 1;
					}
				}
				else if (fadeState != 0)
				{
					if (fadeState > 0)
					{
						// Fade-in adds 6 × QL / factor per call: with factor 0.943 and QL 0.1,
						// opacity rises by about 0.64; fade-out uses 8 instead of 6.
						arrowAlpha += (float)(6.0 * game.e().QL / factor);
						if (arrowAlpha >= 1f)
						{
							arrowAlpha = 1f;
							fadeState = 0;
						}
					}
					else
					{
						arrowAlpha -= (float)(8.0 * game.e().QL / factor);
						if (arrowAlpha <= 0f)
						{
							arrowAlpha = 0f;
							fadeState = 0;
						}
					}
				}
				else if (!arrowsTogether && game.e().QK >= nextFadeTime && moves.Count > 1)
				{
					if (arrowAlpha > 0f)
					{
						fadeState = -1;
					}
					else
					{
						curMove++;
						if (curMove >= moves.Count)
						{
							curMove = 0;
						}
						nextFadeTime = game.e().QK + HintSwitchDelay * factor;
						tokenIndex = 0;
						nextTokenTime = game.e().QK + 3.0;
						fadeState = 99;
					}
				}
				// Every 3 QK units the banner moves to the next of the step's three Tokens, going
				// back to 0 after index 2 or when TextExtensions.IsEmptyText reports the next one
				// empty.
				if (game.e().QK >= nextTokenTime && moves[curMove].Step != null)
				{
					if (tokenIndex < 2)
					{
						tokenIndex++;
						if (TextExtensions.IsEmptyText(moves[curMove].Step.Tokens[tokenIndex]))
						{
							tokenIndex = 0;
						}
					}
					else
					{
						tokenIndex = 0;
					}
					nextTokenTime = game.e().QK + 3.0;
				}
			}
			if (game.M().State == TutorialManager.TutorialState.Completed && !game.Q().d() && gameState.aKG.ajy.Jk.NumCards == 0 && moves.Count == 0)
			{
				game.M().State = TutorialManager.TutorialState.ChoosingMode;
				game.M().ShowPopup(Localizer.D("Tutorials_PlayOver"), 1, 1, TutorialManager.PopupAlignment.Center, -1);
			}
		}

		public void F() => ShowWon();

		/// <summary>
		/// Same popup call as the play-over case in UpdateHints, with the game-won text.
		/// </summary>
		public void ShowWon()
		{
			game.M().State = TutorialManager.TutorialState.ChoosingMode;
			game.M().ShowPopup(Localizer.D("Tutorials_GameWon"), 1, 1, TutorialManager.PopupAlignment.Center, -1);
		}

		public void f() => DrawHintBanner();

		/// <summary>
		/// Draws the hint arrows and a banner with the current text, or a no-more-plays banner when
		/// the list is empty. Nothing is drawn while the tutorial is inactive, aKG.ajy holds cards,
		/// game.Q().d() or aKB is true, or the game is restarting or paused. In together mode the
		/// text comes from the first hint's step, otherwise from curMove's.
		/// </summary>
		public void DrawHintBanner()
		{
			if (!game.M().IsActive() || gameState.aKG.ajy.Jk.NumCards != 0 || game.Q().d() || gameState.aKB || game.l().IsRestarting() || game.l().IsPaused())
			{
				return;
			}
			// Banner is 440 wide at x 100 on desktop and the full 640 wide on mobile; on phones
			// with game.e().aM() true it moves up to y 440 and grows to 40 high. The text sits at
			// the banner's vertical centre, shifted by textOffset.
			Engine.Dimension dimension = new Engine.Dimension(100f, 450f, 440f, 30f);
			float textOffset = 0f;
			if (Platform2.IsMobileDetected())
			{
				dimension = new Engine.Dimension(0f, 450f, 640f, 30f);
				textOffset = -2f;
				if (Platform2.IsPhoneDetected() && game.e().aM())
				{
					dimension.Y = 440f;
					dimension.H = 40f;
				}
			}
			if (moves.Count > 0)
			{
				if (curMove >= moves.Count)
				{
					Log.e("Bad _curMove.");
					curMove = 0;
				}
				int first;
				int last;
				if (arrowsTogether)
				{
					first = 0;
					last = moves.Count - 1;
				}
				else
				{
					first = curMove;
					last = curMove;
				}
				// Arrow drawing is bracketed by Qb.k() and Qb.L(), with Qb.U() and Qb.t() added on
				// desktop or unset platforms.
				game.e().Qb.k();
				if (Platform2.IsDesktopOrUnset())
				{
					game.e().Qb.U();
				}
				for (int i = first; i <= last; i++)
				{
					DrawArrow(i);
				}
				if (Platform2.IsDesktopOrUnset())
				{
					game.e().Qb.t();
				}
				game.e().Qb.L();
				if (first < 0 || first >= moves.Count)
				{
					Log.e(string.Format("Bad start value {0} ({1}).", first, moves.Count));
					return;
				}
				MoveHint hint = moves[first];
				if (hint.Step != null)
				{
					// Qb.aK() runs after the text only when Qb.g(true) returned true.
					bool wasActive = game.e().Qb.g(true);
					game.e().Qb.k();
					game.M().DrawPanel(ref dimension, 1f);
					game.e().Qb.L();
					if (TextExtensions.HasText(hint.Step.Tokens[tokenIndex]))
					{
						game.j().a(1);
						game.j().A(1f, 1f, 1f, 0.8f);
						// FocusCamera gets the text and the banner width less 10; the text is then
						// placed at x 320 on the banner's vertical centre.
						game.M().FocusCamera(hint.Step.Tokens[tokenIndex], dimension.W - 10f);
						game.j().A(320f, dimension.Y + dimension.H / 2f + textOffset, hint.Step.Tokens[tokenIndex], false);
						game.j().h();
					}
					if (wasActive)
					{
						game.e().Qb.aK();
					}
				}
			}
			else
			{
				if (moves.Count != 0)
				{
					return;
				}
				bool wasActive2 = game.e().Qb.g(true);
				game.e().Qb.k();
				game.M().DrawPanel(ref dimension, 1f);
				game.e().Qb.L();
				game.j().a(1);
				LocalizedText text = Localizer.D("Tutorials_NoMorePlaysAvailable");
				game.j().A(1f, 1f, 1f, 0.8f);
				game.M().FocusCamera(text, dimension.W - 10f);
				game.j().A(320f, dimension.Y + dimension.H / 2f + textOffset, text, false);
				game.j().h();
				if (wasActive2)
				{
					game.e().Qb.aK();
				}
			}
		}

		/// <summary>
		/// Fills a hint's arrow geometry between two points. It sets ArrowLength and, when
		/// positive, ArrowMatrix for the straight arrow; arrows long and wide enough also get a
		/// curved path of SegmentCount points in ArrowSegments, which DrawArrow uses instead. When
		/// the list already holds MaxHints entries it returns at once, leaving ArrowLength 0 so
		/// DrawArrow skips the hint.
		/// </summary>
		public void BuildArrowPath(ref Microsoft.Xna.Framework.Vector3 startPos, ref Microsoft.Xna.Framework.Vector3 endPos, ref MoveHint hint)
		{
			if (moves.Count + 1 > MaxHints)
			{
				return;
			}
			if (hint == null)
			{
				return;
			}
			Microsoft.Xna.Framework.Vector3 start = startPos;
			// Arrows from a card other than the group's top start a quarter of aGZ further along
			// Y.
			if (!hint.IsLastCard)
			{
				start.Y += game.H().aGZ / 4f;
			}
			Microsoft.Xna.Framework.Matrix rotation = Microsoft.Xna.Framework.Matrix.CreateRotationZ(Interpolation.a(start.X, start.Y, endPos.X, endPos.Y));
			hint.ArrowLength = Interpolation.A(start.X, start.Y, endPos.X, endPos.Y);
			if (hint.ArrowLength <= 0f)
			{
				hint.ArrowMatrix = Microsoft.Xna.Framework.Matrix.Identity;
				Log.e("Start pos = end pos");
				hint.SegmentCount = 0;
				return;
			}
			// Matrix chain: scale the unit arrow by ArrowLength in X and 3 in Y, shift it by half
			// the length so its -0.5 end sits at the origin, rotate by Interpolation.a of the two
			// points, then translate to start; XNA's Matrix.Multiply(a, b) applies a before b.
			Microsoft.Xna.Framework.Matrix scale = Microsoft.Xna.Framework.Matrix.CreateTranslation(hint.ArrowLength / 2f, 0f, 0f);
			scale = Microsoft.Xna.Framework.Matrix.Multiply(Microsoft.Xna.Framework.Matrix.CreateScale(hint.ArrowLength, 3f, 1f), scale);
			hint.ArrowMatrix = Microsoft.Xna.Framework.Matrix.CreateTranslation(start);
			hint.ArrowMatrix = Microsoft.Xna.Framework.Matrix.Multiply(rotation, hint.ArrowMatrix);
			hint.ArrowMatrix = Microsoft.Xna.Framework.Matrix.Multiply(scale, hint.ArrowMatrix);
			float curve = 1f;
			// One segment per unit of length, capped at 29 so the SegmentCount + 1 points fit the
			// 30-entry array. Fewer than 7 segments, or Interpolation.A of the X difference under
			// one aGy, drops the curve and DrawArrow falls back to the straight form.
			hint.SegmentCount = (int)(hint.ArrowLength / curve);
			if (hint.SegmentCount > 29)
			{
				hint.SegmentCount = 29;
			}
			if (hint.SegmentCount < 7 || Interpolation.A(endPos.X - start.X) < game.H().aGy)
			{
				hint.SegmentCount = 0;
			}
			if (hint.SegmentCount <= 1)
			{
				return;
			}
			float segments = hint.SegmentCount - 1;
			float dx = endPos.X - start.X;
			float dy = endPos.Y - start.Y;
			// Points follow the straight line plus a sideways bump of 0.3 × ArrowLength × sin(i·π
			// / (SegmentCount - 1)), zero at both ends and largest mid-way: for length 20 and 20
			// segments it peaks near 6 around i = 9 or 10. The extra point at i = SegmentCount
			// lies just past the end and only gives the direction for the last drawn point.
			for (int i = 0; i < hint.SegmentCount + 1; i++)
			{
				float t = (float)i / segments;
				float angle = (float)i * (float)Math.PI / segments;
				float bulge = 0.3f * hint.ArrowLength;
				float offset = curve * bulge * (float)Math.Sin(angle);
				hint.ArrowSegments[i].Ends[0].X = dx * t + start.X;
				hint.ArrowSegments[i].Ends[0].Y = dy * t + start.Y + offset;
			}
			float width = GetArrowWidth(1f);
			// Each point is turned into two edge points offset by GetArrowWidth at a right angle
			// to the step towards the next point (Interpolation.C of the step plus π/2).
			// Increasing j matters: point j + 1 is read before it is overwritten, so every
			// direction is taken from centreline points.
			for (int j = 0; j < hint.SegmentCount; j++)
			{
				float x = hint.ArrowSegments[j].Ends[0].X;
				float y = hint.ArrowSegments[j].Ends[0].Y;
				float nextX = hint.ArrowSegments[j + 1].Ends[0].X;
				float nextY = hint.ArrowSegments[j + 1].Ends[0].Y;
				float stepX = nextX - x;
				float stepY = nextY - y;
				float f = Interpolation.C(stepX, stepY) + (float)Math.PI / 2f;
				hint.ArrowSegments[j].Ends[0].X = x + width * (float)Math.Cos(f);
				hint.ArrowSegments[j].Ends[0].Y = y + width * (float)Math.Sin(f);
				hint.ArrowSegments[j].Ends[1].X = x - width * (float)Math.Cos(f);
				hint.ArrowSegments[j].Ends[1].Y = y - width * (float)Math.Sin(f);
			}
		}

		/// <summary>
		/// Edge offset from the arrow's centreline: 3.4 on phones, or 2 when game.Bz.al() holds;
		/// elsewhere 1.6, or 1 on tablets with al(). DrawArrow uses 0.625 of it as the straight
		/// arrow's height.
		/// </summary>
		private float GetArrowWidth(float scale = 1f)
		{
			float width;
			if (Platform2.IsPhoneDetected())
			{
				width = ((!game.Bz.al()) ? 3.4f : 2f);
			}
			else
			{
				width = ((!Platform2.IsTabletDetected() || !game.Bz.al()) ? 1.6f : 1f);
			}
			return width * scale;
		}

		/// <summary>
		/// Draws one hint's arrow, skipping bad indices and hints with no length. Curved hints
		/// become one textured quad per pair of adjacent points; straight ones three rectangles
		/// (tail, body, head) in the unit space of ArrowMatrix.
		/// </summary>
		public void DrawArrow(int index)
		{
			if (index < 0 || index >= moves.Count || moves[index].ArrowLength <= 0f)
			{
				return;
			}
			MoveHint hint = moves[index];
			float alphaScale = 0.3f;
			// Opacity is arrowAlpha × 0.3, reduced to × 0.225 when eight or more arrows are drawn
			// together.
			if (arrowsTogether && moves.Count >= 8)
			{
				alphaScale *= 0.75f;
			}
			Engine.ColourRGB[] colours = new Engine.ColourRGB[4]
			{
				Engine.Colour.BlueA,
				Engine.Colour.YellowA,
				Engine.Colour.GreenA,
				Engine.Colour.WineA
			};
			Engine.ColourRGB colourRGB;
			Engine.ColourRGBA colourRGBA;
			// Together mode cycles four colours by index, so hints 0 and 4 share a colour;
			// one-at-a-time mode uses white.
			if (arrowsTogether)
			{
				int colourIndex = index % 4;
				colourRGBA = new Engine.ColourRGBA(ref colours[colourIndex], 1f);
			}
			else
			{
				colourRGB = Engine.Colour.White;
				colourRGBA = new Engine.ColourRGBA(ref colourRGB, 1f);
			}
			colourRGBA.bvy = arrowAlpha * alphaScale;
			if (hint.SegmentCount > 1)
			{
				Microsoft.Xna.Framework.Color colour = ColourConverter.A(colourRGBA);
				game.e().Qb.an();
				// Quads run from i = 0 to SegmentCount - 2, joining point i to i + 1. The texture
				// is split in U: the first quad uses 0-0.125, middle quads 0.125-0.25 and the last
				// quad 0.25-0.5, all within V 0.5-0.75.
				for (int i = 0; i < hint.SegmentCount - 1; i++)
				{
					ManagedTexture.VertexData vertexData = new ManagedTexture.VertexData
					{
						Positions = new Microsoft.Xna.Framework.Vector3[4]
						{
							new Microsoft.Xna.Framework.Vector3(hint.ArrowSegments[i].Ends[0].X, hint.ArrowSegments[i].Ends[0].Y, 0f),
							new Microsoft.Xna.Framework.Vector3(hint.ArrowSegments[i].Ends[1].X, hint.ArrowSegments[i].Ends[1].Y, 0f),
							new Microsoft.Xna.Framework.Vector3(hint.ArrowSegments[i + 1].Ends[0].X, hint.ArrowSegments[i + 1].Ends[0].Y, 0f),
							new Microsoft.Xna.Framework.Vector3(hint.ArrowSegments[i + 1].Ends[1].X, hint.ArrowSegments[i + 1].Ends[1].Y, 0f)
						},
						Uvs = new Microsoft.Xna.Framework.Vector2[4]
						{
							new Microsoft.Xna.Framework.Vector2(0.125f, 0.5f),
							new Microsoft.Xna.Framework.Vector2(0.125f, 0.75f),
							new Microsoft.Xna.Framework.Vector2(0.25f, 0.5f),
							new Microsoft.Xna.Framework.Vector2(0.25f, 0.75f)
						},
						Colour = colour
					};
					if (i == 0)
					{
						vertexData.Uvs[0].X = 0f;
						vertexData.Uvs[1].X = 0f;
						vertexData.Uvs[2].X = 0.125f;
						vertexData.Uvs[3].X = 0.125f;
					}
					else if (i == hint.SegmentCount - 2)
					{
						vertexData.Uvs[0].X = 0.25f;
						vertexData.Uvs[1].X = 0.25f;
						vertexData.Uvs[2].X = 0.5f;
						vertexData.Uvs[3].X = 0.5f;
					}
					game.M().Overlay.SetVertexData(vertexData);
				}
				return;
			}
			// Straight form: tail and head are 3 units each and the body fills the rest, as
			// fractions of ArrowLength laid out from x -0.5. For length 20: tail -0.5 to -0.35,
			// body to 0.35, head to 0.5. A length of 6 or less gives no body.
			float endLength = 3f;
			float headLength = 3f;
			float bodyLength = hint.ArrowLength - endLength - endLength;
			float tailPart = endLength / hint.ArrowLength;
			float bodyPart = bodyLength / hint.ArrowLength;
			float headPart = headLength / hint.ArrowLength;
			float tailX = -0.5f;
			float bodyX = tailX + tailPart;
			float headX = bodyX + bodyPart;
			game.e().Qb.B(ref hint.ArrowMatrix);
			game.M().Overlay.SetTint(ref colourRGBA);
			float height = GetArrowWidth(0.625f);
			float halfHeight = height / 2f;
			game.M().Overlay.SetBounds(tailX, 0f - halfHeight, tailPart, height);
			game.M().Overlay.DrawRect(0f, 0.5f, 0.125f, 0.75f, false);
			if (bodyPart > 0f)
			{
				game.M().Overlay.SetBounds(bodyX, 0f - halfHeight, bodyPart, height);
				game.M().Overlay.DrawRect(0.125f, 0.5f, 0.25f, 0.75f, false);
			}
			game.M().Overlay.SetBounds(headX, 0f - halfHeight, headPart, height);
			game.M().Overlay.DrawRect(0.25f, 0.5f, 0.499f, 0.75f, false);
			game.M().Overlay.RefreshUv();
		}

		/// <summary>
		/// Re-reads each hint's source and target cards from their stored groups and positions with
		/// A(pos, true), so hints follow the groups' current contents. A position outside 0 to
		/// MaxCards - 1 clears that card; a hint whose card is already null keeps it null.
		/// </summary>
		public void RefreshHintCards()
		{
			if (!HasSteps())
			{
				return;
			}
			for (int i = 0; i < moves.Count; i++)
			{
				MoveHint hint = moves[i];
				if (hint.FromGroup != null && hint.FromCard != null)
				{
					if (hint.FromGroup != null && hint.FromPos >= 0 && hint.FromPos < hint.FromGroup.Jk.MaxCards)
					{
						hint.FromCard = hint.FromGroup.A(hint.FromPos, true);
					}
					else
					{
						Log.e("From card error [" + i.ToString() + "]");
						hint.FromCard = null;
					}
				}
				if (hint.ToGroup != null && hint.ToCard != null)
				{
					if (hint.ToGroup != null && hint.ToPos >= 0 && hint.ToPos < hint.ToGroup.Jk.MaxCards)
					{
						hint.ToCard = hint.ToGroup.A(hint.ToPos, true);
					}
					else
					{
						Log.e("From card error [" + i.ToString() + "]");
						hint.ToCard = null;
					}
				}
			}
		}

		/// <summary>
		/// Empties the hint list and rebuilds every step list empty; BuildSteps calls it first.
		/// </summary>
		public void ClearMoves()
		{
			moves.Clear();
			curMove = 0;
			InitStepLists();
		}

		/// <summary>
		/// Adds the steps stored in the tutorial file for code. The TutPlayFileData from
		/// FileStorage.d must exist, declare version 700 and carry Parts, or no steps are added and
		/// false is returned. From and To are parsed as PileType names: a failed parse leaves the
		/// enum's default value, and ToPile always ends up set because a non-nullable value is
		/// passed. arrowsTogether is true only when the file holds 1.
		/// </summary>
		private bool LoadStepsFromFile(Solitaire.Core.GenClass.GameCode code)
		{
			TutPlayFileData tutPlayFileData = FileStorage.d<TutPlayFileData>(GetTutorialFilePath(code), true);
			if (tutPlayFileData == null)
			{
				Log.e("Could not load file: " + code.ToString());
				return false;
			}
			if (tutPlayFileData.Version != ExpectedVersion)
			{
				Log.e("Unexpected version " + tutPlayFileData.Version.ToString() + " in file: " + code.ToString());
				return false;
			}
			if (tutPlayFileData.Parts == null)
			{
				Log.e("Bad data in file: " + code.ToString());
				return false;
			}
			foreach (TutPlayFileData.PlayPartData playPartData in tutPlayFileData.Parts)
			{
				Enum.TryParse<Solitaire.Core.GenClass.PileType>(playPartData.From, out var fromPile);
				Enum.TryParse<Solitaire.Core.GenClass.PileType>(playPartData.To, out var toPile);
				AddStep(playPartData.Token1, playPartData.Token2, playPartData.Token3, fromPile, toPile, playPartData.Priority, playPartData.Details);
			}
			arrowsTogether = tutPlayFileData.ArrowsTogether == 1;
			return true;
		}

		/// <summary>
		/// Code ALTE gives AssetsFolder + "/Solitaire/Tutorials/ALTE.tut".
		/// </summary>
		private string GetTutorialFilePath(Solitaire.Core.GenClass.GameCode code)
		{
			return Platform2.AssetsFolder + "/Solitaire/Tutorials/" + code.ToString() + ".tut";
		}

		/// <summary>
		/// Two edge points of the curved arrow at one position; BuildArrowPath first puts the
		/// centreline point in Ends[0], then replaces it.
		/// </summary>
		public class ArrowSegment
		{
			public Microsoft.Xna.Framework.Vector2[] Ends = new Microsoft.Xna.Framework.Vector2[2];
		}

		/// <summary>
		/// One suggested move. Stock hints have null FromGroup and FromCard and -1 for FromIndex
		/// and FromPos. Index fields number the group within its pile type; Pos fields are card
		/// positions, ToPos being the target's last position when collected.
		/// </summary>
		public class MoveHint
		{
			public CardsCore.CardGroup FromGroup;

			public CardsCore.Card FromCard;

			public int FromIndex;

			public int FromPos;

			public CardsCore.CardGroup ToGroup;

			public CardsCore.Card ToCard;

			public int ToIndex;

			public int ToPos;

			/// <summary>
			/// ScoreMove result; 0 marks a hint not yet scored, which the pruning pass in
			/// CollectMoves rescores.
			/// </summary>
			public float Score;

			public bool IsLastCard;

			public float ArrowLength;

			/// <summary>
			/// 0 or 1 makes DrawArrow use the straight form through ArrowMatrix.
			/// </summary>
			public int SegmentCount;

			/// <summary>
			/// Filled with ArrowPointCount instances in the constructor, so BuildArrowPath writes
			/// into them without null checks.
			/// </summary>
			public ArrowSegment[] ArrowSegments = new ArrowSegment[ArrowPointCount];

			public Microsoft.Xna.Framework.Matrix ArrowMatrix;

			public PlayStep Step;

			public MoveHint()
			{
				for (int i = 0; i < ArrowPointCount; i++)
				{
					ArrowSegments[i] = new ArrowSegment();
				}
			}
		}

		/// <summary>
		/// Cache for one CollectMoves call: null until MatchesRuleFilters first scans aKE, then
		/// that scan's result.
		/// </summary>
		private class SelectionState
		{
			public bool? AnyStackComplete;
		}

		/// <summary>
		/// Parameters of one step, read by ScoreMove, CollectMoves and MatchesRuleFilters. As a
		/// struct it is copied on assignment and when passed; its token arrays are shared between
		/// copies.
		/// </summary>
		public struct DropRule
		{
			/// <summary>
			/// 2 limits the source to its top card and skips the same-pile check in CollectMoves.
			/// </summary>
			public sbyte StackMode;

			public float StackWeight;

			public sbyte SuitRule;

			public float SuitWeight;

			public sbyte ColourRule;

			public float ColourWeight;

			public sbyte RankSameRule;

			public float RankSameWeight;

			/// <summary>
			/// +1 or -1 require that direction, 3 accepts either, and 2 or -2 also add a rank
			/// bonus.
			/// </summary>
			public sbyte RankStepRule;

			public bool RankWrapAllowed;

			public float RankStepWeight;

			/// <summary>
			/// 1 needs an empty target; -1 an occupied one; -2 an occupied one, or an empty one
			/// when the card's iW equals spaceRank.
			/// </summary>
			public sbyte EmptySpaceRule;

			public sbyte SpareFlag;

			/// <summary>
			/// Non-zero requires fromCard.E() to equal it when the target is empty.
			/// </summary>
			public sbyte RequiredRank;

			/// <summary>
			/// Non-zero narrows the CollectMoves source range to the top card.
			/// </summary>
			public sbyte KeepOrder;

			public sbyte PreviousFaceUpBonus;

			public sbyte FirstSlotBonus;

			/// <summary>
			/// Non-zero moves the step from the card loop to the stock loop of CollectMoves.
			/// </summary>
			public sbyte RequireUnlocked;

			public sbyte SpecialRule;

			public float SpecialWeight;

			public float FlatBonus;

			public string[] RequiredTokens;

			public string[] ForbiddenTokens;

			public bool SkipDropCheck;

			public bool AllowSelfMove;

			public bool RequireNoCompleteStack;

			public bool LockedTarget;

			public bool SkipSingleCheck;

			/// <summary>
			/// Parameters map to the fields in order, and rankWrap &gt; 0 sets RankWrapAllowed. The
			/// boolean flags and token arrays start false and null and can only be set after
			/// construction.
			/// </summary>
			public DropRule(sbyte stackMode, float stackWeight, sbyte suitRule, float suitWeight, sbyte colourRule, float colourWeight, sbyte rankSameRule, float rankSameWeight, sbyte rankStepRule, sbyte rankWrap, float rankStepWeight, sbyte emptySpaceRule, sbyte spareFlag, sbyte requiredRank, sbyte keepOrder, sbyte previousFaceUpBonus, sbyte firstSlotBonus, sbyte requireUnlocked, sbyte specialRule, float specialWeight, float flatBonus)
			{
				StackMode = stackMode;
				StackWeight = stackWeight;
				SuitRule = suitRule;
				SuitWeight = suitWeight;
				ColourRule = colourRule;
				ColourWeight = colourWeight;
				RankSameRule = rankSameRule;
				RankSameWeight = rankSameWeight;
				RankStepRule = rankStepRule;
				RankWrapAllowed = rankWrap > 0;
				RankStepWeight = rankStepWeight;
				EmptySpaceRule = emptySpaceRule;
				SpareFlag = spareFlag;
				RequiredRank = requiredRank;
				KeepOrder = keepOrder;
				PreviousFaceUpBonus = previousFaceUpBonus;
				FirstSlotBonus = firstSlotBonus;
				RequireUnlocked = requireUnlocked;
				SpecialRule = specialRule;
				SpecialWeight = specialWeight;
				FlatBonus = flatBonus;
				SkipDropCheck = false;
				AllowSelfMove = false;
				RequireNoCompleteStack = false;
				LockedTarget = false;
				RequiredTokens = null;
				ForbiddenTokens = null;
				SkipSingleCheck = false;
			}
		}

		/// <summary>
		/// Tokens hold up to three texts the banner shows in turn; Priority2 adds 100 per point in
		/// ScoreMove, and ToPile null means the step has no target pile.
		/// </summary>
		public class PlayStep
		{
			public LocalizedText[] Tokens = new LocalizedText[3];

			public Solitaire.Core.GenClass.PileType FromPile;

			public Solitaire.Core.GenClass.PileType? ToPile;

			public sbyte Priority2;

			public DropRule Rule;
		}

		public class StepList
		{
			public List<PlayStep> Steps;

			public StepList()
			{
				Steps = new List<PlayStep>();
			}
		}

		/// <summary>
		/// Layout of a tutorial file: Version must equal ExpectedVersion, ArrowsTogether 1 turns on
		/// together mode, and each part becomes one AddStep call with its From and To pile names
		/// and DropRule.
		/// </summary>
		private class TutPlayFileData
		{
			public int Version;

			public sbyte ArrowsTogether;

			public PlayPartData[] Parts;

			public class PlayPartData
			{
				public string Token1;

				public string Token2;

				public string Token3;

				public string From;

				public string To;

				public sbyte Priority;

				public DropRule Details;
			}
		}
	}
}
