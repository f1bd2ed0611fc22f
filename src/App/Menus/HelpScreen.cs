using App.Options;
using App.Pictures;
using Common;
using Engine;
using Solitaire.Core;
using Tutorials;

namespace App.Menus
{
	/// <summary>Menu-less window for help.</summary>
	public class HelpScreen : bZ
	{
		/// <summary>Reference to the game.</summary>
		private GameSession session;

		/// <summary>Game controller.</summary>
		private GenClass gen;

		/// <summary>The number of glossary buttons to display.</summary>
		private int glossaryCount;

		/// <summary>The height taken by the rows of glossary buttons.</summary>
		private int glossaryHeight;

		/// <summary>Game number to display text and rules for.
		/// <para/>
		/// This is only used by detail help, and only by detail help on main menu.</summary>
		private int selectedGame = -1;

		/// <summary>The rules text.</summary>
		private string rulesText = "\n<1<GAME OBJECTIVE\nThe object of the game is to do some things.\n\n<2<RULES1\nThis is a rule.";

		/// <summary>Text keys of the glossary entries, indexed by entry number.</summary>
		private readonly string[] glossaryKeys = new string[]
		{
			"Help_GlossaryTitleList",
			"Help_GlossaryTextFoundation",
			"Help_GlossaryTextCell",
			"Help_GlossaryTextTableau",
			"Help_GlossaryTextFan",
			"Help_GlossaryTextStock",
			"Help_GlossaryTextWaste",
			"Help_GlossaryTextReserve",
			"Help_GlossaryTextUpInSuit",
			"Help_GlossaryTextUpBySameColour",
			"Help_GlossaryTextUpByAltColour",
			"Help_GlossaryTextDownByAltColour",
			"Help_GlossaryTextDownInSuit",
			"Help_GlossaryTextDownBySameColour",
			"Help_GlossaryTextDownByDifferentSuit",
			"Help_GlossaryTextUpAnySuit",
			"Help_GlossaryTextDownAnySuit",
			"Help_GlossaryTextUpOrDownAnySuit",
			"Help_GlossaryTextUpOrDownInSuit"
		};

		/// <summary>Stores the game and passes everything onto the base constructor.</summary>
		public HelpScreen(GameSession game, WindowInput eng, Context soundEngine)
			: base(eng, soundEngine)
		{
			session = game;
			Log.B(session != null, "No game.");
			gen = session.K();
			Log.B(gen != null, "No gen.");
		}

		/// <summary>Sets the game to display help for.</summary>
		public void SetSelectedGame(int i)
		{
			selectedGame = i;
		}

		#region Main code.

		/// <summary>Sets up the help text and the buttons of the window.</summary>
		public override void RefreshHelp(object unused = null)
		{
			// Colour slots 1 and 2 pair with the "<1<" and "<2<" markers that BuildRulesText puts
			// in the rules text.
			RulesTextBox.A(Colour.White1, 1f);
			RulesTextBox.A(1, Colour.YellowA1, 1f, 0f);
			RulesTextBox.A(2, Colour.CobaltB1, 1f, 0f);
			// The text must be rebuilt before RulesTextBox.A(rulesText), or the previous game's rules would
			// show.
			BuildRulesText();
			RulesTextBox.A(rulesText);
			(RulesTextBox as App.CameraWindows.ScrollingTextPanel)?.SetWrappedText(rulesText);
			if (TutorialButton != null)
			{
				bool mainMenu = session.M().A(true);
				if (TutorialButton.o().GetExtraButton() != null)
				{
					// The tutorial button is enabled only for the current game (selectedGame < 0)
					// and when mainMenu is true, the same rule StartTutorial applies.
					TutorialButton.o().GetExtraButton().A(selectedGame < 0 & mainMenu);
				}
				else
				{
					TutorialButton.A(selectedGame < 0 & mainMenu);
				}
			}

			// On desktop at the main menu, the header, text and close button get ae() and are not
			// filled with the game name.
			if (!Platform2.IsMobileDetected() && session.v() == GameSession.GameState.MainMenu)
			{
				HeaderLabel.ae();                                               // The message header text.
				RulesForLabel.ae();                                               // The message text.
				CloseButton.ae();                                               // The close button.
			}
			else
			{
				CloseButton.o().SetFocusedButton(CloseButton);
				string s;
				// -1 means the game being played. Any other value names a game chosen from the
				// main menu.
				if (selectedGame < 0)
				{
					s = gen.BM();
				}
				else
				{
					s = gen.k(selectedGame);
				}

				string concat;
				// On phones with aRw.al(), the bare game name is shown without the "rules for"
				// wording.
				if (Platform2.IsPhoneDetected() && aRw.al())
				{
					concat = s;
				}
				else
				{
					concat = Localizer.A("Help_RulesForGame", s);
				}
				RulesForLabel.B(concat);
				if (RulesForLabel.o() != null)
				{
					RulesForLabel.o().ApplyTitleSource(concat);
				}

				if (RulesForLabel.o() != null)
				{
					RulesForLabel.o().AlignGroupsCenter(true, true);
				}
			}
			aRX?.A(OnInputCommand, true);
		}
		#endregion

		public override void OnExit()
		{
		}

		public override void HandleEvent(Message md)
		{
		}

		/// <summary>Handles clicks.</summary>
		public override bool HandleControlClick(MenuItem item, MenuItem.ChangeRecord change)
		{
			if (item == CloseButton)
			{
				StartPlaying();
			}
			else if (item?.aI() ?? false)
			{
				StartPlaying();
			}
			else if (item == GlossaryButton1)
			{
				ShowGlossaryEntry(0);
			}
			else if (item == GlossaryButton2)
			{
				ShowGlossaryEntry(1);
			}
			else if (item == GlossaryButton3)
			{
				ShowGlossaryEntry(2);
			}
			else if (item == GlossaryButton4)
			{
				ShowGlossaryEntry(3);
			}
			else if (item == GlossaryButton5)
			{
				ShowGlossaryEntry(4);
			}
			else if (item == GlossaryButton6)
			{
				ShowGlossaryEntry(5);
			}
			else if (item == GlossaryButton7)
			{
				ShowGlossaryEntry(6);
			}
			else if (item == GlossaryButton8)
			{
				ShowGlossaryEntry(7);
			}
			else if (item == GlossaryButton9)
			{
				ShowGlossaryEntry(8);
			}
			else if (item == GlossaryButton10)
			{
				ShowGlossaryEntry(9);
			}
			else if (item == GlossaryButton11)
			{
				ShowGlossaryEntry(10);
			}
			else if (item == GlossaryButton12)
			{
				ShowGlossaryEntry(11);
			}
			else if (item == GlossaryButton13)
			{
				ShowGlossaryEntry(12);
			}
			else if (item == GlossaryButton14)
			{
				ShowGlossaryEntry(13);
			}
			else if (item == GlossaryButton15)
			{
				ShowGlossaryEntry(14);
			}
			else if (item == GlossaryButton16)
			{
				ShowGlossaryEntry(15);
			}
			else if (item == TutorialButton)
			{
				// Start the tutorial.
				StartTutorial();
			}
			else if (item?.ai() ?? false)
			{
				// Start the tutorial.
				StartTutorial();
			}
			else return false;
			return true;
		}

		/// <summary>Builds the rules text and lays out the glossary buttons.</summary>
		public void BuildRulesText()
		{
			GenClass.GameSetup setup;
			// ShowGlossaryEntry picks the setup the same way. The two must agree, or a button
			// would open another game's entry.
			if (selectedGame < 0)
			{
				setup = gen.GameSetups[gen.CurrentGame];
			}
			else
			{
				setup = gen.ep[selectedGame];
			}
			rulesText = "";
			rulesText += "<1<";
			rulesText += Localizer.D("Help_Object");
			rulesText += "\n";
			if (selectedGame < 0)
			{
				rulesText += gen.A(GenClass.bce.ajb, gen.CurrentGame, 0);
			}
			else
			{
				rulesText += gen.A(GenClass.bce.ajb, selectedGame, -1, false);
			}
			// Up to 8 extra rule sections are added, each with a heading. Sections with an empty
			// heading are skipped.
			for (int i = 0; i < 8; i++)
			{
				string s = gen.A(GenClass.bce.ajC, selectedGame, i);
				if (s != null && s.Length > 0)
				{
					rulesText += "\n\n";
					rulesText += "<1<";
					rulesText += s;
					rulesText += "\n";
					rulesText += gen.A(GenClass.bce.ajc, selectedGame, i);
				}
			}

			if (!Platform2.IsMobileDetected())
			{
				// Set up the buttons that display glossary entries.
				glossaryCount = 0;
				// The count reaches the last non-zero rule, so zeros in between still get buttons.
				// For example, Rules {3,0,5,0,...} gives glossaryCount 3.
				for (int i = 0; i < 16; i++)
				{
					if (setup.Rules[i] != 0)
						glossaryCount = i + 1;
				}

				float textLeft = RulesTextBox.t();
				float textWidth = RulesTextBox.u();
				int left = (int) textLeft;
				int right = (int) (textLeft + textWidth);
				int x = left;
				int limit = right;

				// Keep the rows clear of the tutorial button.
				if (TutorialButton != null && TutorialButton.t() - 5 < limit)
				{
					limit = (int) TutorialButton.t() - 5;
				}

				// Find how high each row is.
				float rowTop = GlossaryButton1.U();
				float buttonHeight = GlossaryButton1.V();
				int top = (int) rowTop;
				int bottom = (int) (rowTop + buttonHeight);
				int y = top;
				int rowHeight = bottom - top;
				glossaryHeight = rowHeight;

				// No glossary entries means no rows, which later moves the buttons down twice.
				int rows = 1;
				if (glossaryCount == 0)
				{
					rows = 0;
				}

				// Set up each glossary button in turn.
				MenuItem item = GlossaryButton1;
				// There are exactly 16 buttons, chained from GlossaryButton1 through GetNext. If the
				// chain is short, the method stops before growing the text.
				if (item == null) return;
				for (int i = 0; i < 16; i++)
				{
					if (i < glossaryCount)
					{
						// Update text.
						int entry = setup.Rules[i];
						item.A(Localizer.B("Help_GlossaryTitleList", entry));

						// Figure out width.
						int width = (int) item.MeasureText();

						// See if we need another row.
						if (x + width + 8 > limit)
						{
							x = left;
							y += rowHeight + 2;
							glossaryHeight += rowHeight + 2;
							rows++;
						}

						// Position.
						float itemX = x;
						float itemY = y;
						float itemW = width + 8;
						float itemH = rowHeight;
						item.A(itemX, itemY, itemW, itemH);

						x += width + 8 + 6;
					}
					else
					{
						// Hide the buttons that aren't going to be used.
						item.B(false);
					}
					item = item.GetNext();
					if (item == null && i < 15) return;
				}

				// With at most one row, grow the text and move the buttons down.
				if (rows < 2)
				{
					Engine.Dimension groupR = TextBackground.s();
					Engine.Dimension textR = RulesTextBox.s();
					float dx = textR.X - groupR.X;
					float dy = textR.Y - groupR.Y;
					float dw = textR.W - groupR.W;
					float dh = textR.H - groupR.H;

					textR.H += glossaryHeight;
					RulesTextBox.a(ref textR);

					MenuItem group = TextBackground;
					Engine.Dimension newGroupR = new Engine.Dimension(textR.X - dx, textR.Y - dy, textR.W - dw, textR.H - dh);
					group.a(ref newGroupR);

					item = GlossaryButton1;
					if (item == null) return;
					for (int i = 0; i < glossaryCount; i++)
					{
						// Move the buttons down.
						textR = item.s();
						textR.Y += glossaryHeight;
						if (rows < 1) textR.Y += glossaryHeight; // Move one more if there's no text.
						item.a(ref textR);
						item.AlignBottomEdgeTo(TutorialButton, 0);

						item = item.GetNext();
						if (item == null) return;
					}
				}
			}
		}

		/// <summary>Displays a glossary item when one of the glossary buttons is clicked.</summary>
		public void ShowGlossaryEntry(int i)
		{
			GenClass.GameSetup setup;
			if (selectedGame < 0)
			{
				setup = gen.GameSetups[gen.CurrentGame];
			}
			else
			{
				setup = gen.ep[selectedGame];
			}

			// Each rule value indexes both the title list and glossaryKeys, so it must be below
			// 19. Index 0 gives the title list key itself.
			int entry = setup.Rules[i];

			// The 400 setting applies only to this message and is reset by the -2 call afterwards.
			Yd.B(-1, 400, -1, -1);
			Yd.A(Localizer.B("Help_GlossaryTitleList", entry), Localizer.D(glossaryKeys[entry]));
			Yd.B(-1, -2, -1, -1);
		}

		/// <summary>Starts the tutorial game.</summary>
		public void StartTutorial()
		{
			// Tutorials start only from help for the current game, not for a game chosen on the
			// main menu.
			if (selectedGame >= 0) return;
			if (session.v() != GameSession.GameState.MainMenu && !session.K().bo())
			{
				Log.e("Not going to tutorials as not normal game (state: " + session.v().ToString() + ").");
				return;
			}

			// If a game is in progress, ask before starting the tutorial.
			if (!session.m().a() && session.M().K() != 0)
			{
				StartPlaying();
				if (session.v() != GameSession.GameState.MainMenu && !session.L().A(GameMenu.GameEventKind.akl)) return;
				session.M().L();
			}
			else 
			{
				// If at main menu, deal a new tutorial game.
				// Otherwise, close this window first.
				if (session.v() == GameSession.GameState.MainMenu)
				{
					// gen.a(true, true) decides whether the tutorial deal uses N() or B(true).
					if (gen.a(true, true))
					{
						session.bvp(false).C().N();
					}
					else
					{
						session.bvp(false).C().B(true);
					}
					// The tutorial flag is set after the deal, so the new game state receives it.
					gen.CurrentGameState.aKb.TutorialGame = true;
					session.M().A(2);
				}
				else 
				{
					StartPlaying();
					gen.CurrentGameState.aKb.TutorialGame = true;
					session.M().A(2);
				}
			}
		}
		#region StartPlaying

		/// <summary>Closes this window.</summary>
		public void StartPlaying()
		{
			Log.B(session != null, "No game");

			// Close the window.
			if (selectedGame >= 0)
			{
				// Closing returns the window to showing the current game.
				selectedGame = -1;
			}

			// In these states, backing out of the screen is enough, and the game state is not set
			// to Playing.
			if (Platform2.IsMobileDetected() && session.D(false).h() == App.Options.MainMenuScreen.StateHelp && session.v() == GameSession.GameState.MainMenu)
			{
				session.D(false).A();
				return;
			}

			if (session.v() == GameSession.GameState.MainMenu && ((Context)session.bvp(false)).h())
			{
				CacheKey any = ((Context)session.bvp(false)).f();
				if (any == App.Options.MainMenuScreen.StateAbout || any == bK.aeK || any == App.Options.MainMenuScreen.StatePause || any == App.Options.MainMenuScreen.StateHelp || any == bK.aeN || any == bK.aeO
					|| any == App.Options.MainMenuScreen.StateFinish || any == App.Options.MainMenuScreen.StateVideos || any == bn.aGI || any == bn.aGi || any == bn.aGJ
					|| any == bn.aGj || any == bK.aeM)
				{
					session.D(false).A();
					return;
				}
			}

			if (Platform2.IsPhoneDetected())
			{
				CacheKey any = ((Context)session.bvp(false)).f();
				if (any == bK.aeN || any == bK.aeM || any == bn.aGI)
				{
					session.D(false).A();
					return;
				}
			}

			if (Platform2.IsMobileDetected())
			{
				if (session.D(false).n())
				{
					if (session.D(false).h() == App.Options.MainMenuScreen.StateInGame)
					{
						session.D(false).A(-1);
					}
					else
					{
						session.D(false).A(App.Options.MainMenuScreen.StateInGame, null);
					}
				}
			}
			else
			{
				session.bvp(false).a(1);
			}

			if (Platform2.IsMobileDetected())
			{
				session.bvp(false).G().D();
			}

			session.ag();
			session.l().Resume();

			// Set up game state to playing.
			session.r().A(0);
			session.A(GameSession.GameState.Playing);
		}

		private bool OnInputCommand(InputCommand command)
		{
			// The oK command closes help only when message state StateHelp is active.
			if (command == InputCommand.oK && Yd.A(App.Options.MainMenuScreen.StateHelp, false))
			{
				StartPlaying();
				return true;
			}
			return false;
		}
		#endregion
	}
}
