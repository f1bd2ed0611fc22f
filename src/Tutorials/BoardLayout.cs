/*
 * Connects a game session's card engine to the textures and space types that draw empty card
 * spaces, such as tableau, foundation, cell, fan, stock, waste and reserve, plus one main board
 * texture. Rebuild registers RunLoadStage as the resource loader's callback and PlaceGroup as the
 * engine's group action, then lays out the board. RunLoadStage loads one resource per numbered
 * stage and calls ApplyRank, which assigns ranks per space kind and re-places groups. On mobile,
 * each group gets a CardSpaceType from the space-type fields. On other platforms, each group gets
 * one of the shared textures. The remembered tableau rank carries between calls.
 */
using Game = Tutorials.GameSession;
using Common;

namespace Tutorials
{
	public class BoardLayout
	{
		// Private Fields

		private App.Options.GameBoard program;

		private Game game;
		private Solitaire.Core.GenClass gen;
		private CardsCore.Cards cards;
		private App.Options.CardResources loadCards;
		/// <summary>
		/// Space types used only on the mobile path; they stay None until load stage 3 sets them to
		/// Blank, and later ApplySpaceType calls replace them.
		/// </summary>
		private CardsCore.Cards.CardSpaceType cellSpaceType;
		private CardsCore.Cards.CardSpaceType wasteSpaceType;
		private CardsCore.Cards.CardSpaceType foundationSpaceType;
		private CardsCore.Cards.CardSpaceType foundationSpaceType2;
		private CardsCore.Cards.CardSpaceType fanSpaceType;
		private CardsCore.Cards.CardSpaceType deckSpaceType;
		private CardsCore.Cards.CardSpaceType tableauSpaceType;
		private CardsCore.Cards.CardSpaceType reserveSpaceType;

		/// <summary>
		/// Textures used on the desktop path; PlaceGroup hands these same instances to many groups,
		/// so reloading one changes every group that uses it.
		/// </summary>
		private App.Pictures.ManagedTexture cellSpace;
		private App.Pictures.ManagedTexture foundationSpace;
		private App.Pictures.ManagedTexture tableauSpace;
		private App.Pictures.ManagedTexture foundationSpace2;
		private App.Pictures.ManagedTexture fanSpace;
		private App.Pictures.ManagedTexture deckSpace;
		private App.Pictures.ManagedTexture wasteSpace;
		private App.Pictures.ManagedTexture reserveSpace;
		/// <summary>
		/// The board texture; it is rendered in RefreshPlayableMoves on every platform and reloaded
		/// in load stage 2.
		/// </summary>
		public App.Pictures.ManagedTexture MainSpace;

		/// <summary>
		/// The last rank given to ApplyRank; -1 means none yet, and ApplyRank falls back to it when
		/// called with a negative rank.
		/// </summary>
		private short lastTableauCardRank = -1;

		// Constructors

		internal BoardLayout(Game o_Game)
		{
			game = o_Game;

			// Every dependency fetched from the session is checked in turn, so a missing one is
			// reported by its own message.
			Common.Log.B(game != null, "No " + "game" + ".");

			program = o_Game.e();

			Common.Log.B(this.program != null, "No " + "program" + ".");

			gen = o_Game.K();

			Common.Log.B(this.gen != null, "No " + "gen" + ".");

			cards = o_Game.g();

			Common.Log.B(this.cards != null, "No " + "cards" + ".");

			loadCards = o_Game.H();

			Common.Log.B(this.loadCards != null, "No " + "loadCards" + ".");

			// Starting values that ArrangeBoard later overwrites through out arguments.
			this.gen.FQ = 60.0f;
			this.gen.Fq = 60.0f;

			this.lastTableauCardRank = -1;

			// No space types are chosen until the card spaces load; PlaceGroup copies whatever
			// these hold at the time.
			this.cellSpaceType = CardsCore.Cards.CardSpaceType.None;
			this.wasteSpaceType = CardsCore.Cards.CardSpaceType.None;
			this.foundationSpaceType = CardsCore.Cards.CardSpaceType.None;
			this.foundationSpaceType2 = CardsCore.Cards.CardSpaceType.None;
			this.fanSpaceType = CardsCore.Cards.CardSpaceType.None;
			this.deckSpaceType = CardsCore.Cards.CardSpaceType.None;
			this.tableauSpaceType = CardsCore.Cards.CardSpaceType.None;
			this.reserveSpaceType = CardsCore.Cards.CardSpaceType.None;

			// Textures are created empty here and filled only by RunLoadStage or ApplySpaceType.
			this.cellSpace = new App.Pictures.ManagedTexture(this.program);
			this.foundationSpace = new App.Pictures.ManagedTexture(this.program);
			this.tableauSpace = new App.Pictures.ManagedTexture(this.program);
			this.foundationSpace2 = new App.Pictures.ManagedTexture(this.program);
			this.fanSpace = new App.Pictures.ManagedTexture(this.program);
			this.deckSpace = new App.Pictures.ManagedTexture(this.program);
			this.wasteSpace = new App.Pictures.ManagedTexture(this.program);
			this.reserveSpace = new App.Pictures.ManagedTexture(this.program);
			this.MainSpace = new App.Pictures.ManagedTexture(this.program);
		}

		// Public Methods

		public void Rebuild(Common.GameContext.Layout o_Layout = Common.GameContext.Layout.Unset)
		{
			// Without a session, or when the session's a(false) result is null or its afZ flag is
			// off, nothing is registered or laid out.
			if (this.game == null ||
				this.game.a(false) == null ||
				this.game.a(false).afZ == false)
			{
				Common.Log.h(null);
				return;
			}

			// From here on the resource loader calls back into RunLoadStage with stage numbers.
			this.loadCards.A(new App.Options.CardResources.CardsLoadedCallback(this.RunLoadStage), o_Layout);

			// PlaceGroup must be registered before layout so that groups the engine handles get
			// spaces mapped.
			this.cards.A(new CardsCore.Cards.GroupAction(this.PlaceGroup));

			// Mobile devices use 2.0 and all others 2.5.
			if (Platform2.IsMobileDetected() == true)
			{
				this.cards.B(2.0f);
			}
			else
			{
				this.cards.B(2.5f);
			}

			// Zero sizes are passed the same way RunLoadStage does.
			this.ArrangeBoard(0.0f, 0.0f, o_Layout);

			App.Options.bL player = this.game.Y();
			if (player != null)
			{
				player.A(this.game.F().aEW.aeJ.BoardTexQuality);
			}

			return;
		}

		public void ArrangeBoard(float o_ViewportWidth, float o_ViewportHeight,
			Common.GameContext.Layout o_Layout = Common.GameContext.Layout.Unset)
		{
			// The loader is given the viewport and layout first, before the spaces are registered
			// with the engine.
			this.loadCards.A(o_ViewportWidth, o_ViewportHeight, o_Layout);

			// The separate space textures are registered only on desktop; on mobile the groups
			// carry CardSpaceType values instead.
			if (Platform2.IsDesktopOrUnset() == true)
			{
				this.cards.A(this.cellSpace, false, true);
				this.cards.A(this.foundationSpace, false, true);
				this.cards.A(this.foundationSpace2, false, true);
				this.cards.A(this.tableauSpace, false, true);
				this.cards.A(this.fanSpace, false, true);
				this.cards.A(this.deckSpace, false, true);
				this.cards.A(this.wasteSpace, false, true);
				this.cards.A(this.reserveSpace, false, true);
			}
			// The main texture is registered on every platform, with false for the third argument,
			// unlike the other textures.
			this.cards.A(this.MainSpace, false, false);

			// The session writes three values straight into gen through out arguments.
			this.game.F().A(this.game.Y(), this.game.o(),
				out this.gen.FQ, out this.gen.Fq, out this.gen.FR);

			// The two derived values are halves of the first two, for example 60 gives 30.
			this.gen.Fr = this.gen.FQ * 0.5f;
			this.gen.FS = this.gen.Fq * 0.5f;

			// The loader's aGZ is subtracted from the third value before it reaches the engine.
			this.cards.A(true, (this.gen.FR - this.loadCards.aGZ));
			// RefreshPlayableMoves is re-registered as the card action on every arrange.
			this.cards.A(new CardsCore.Cards.CardAction(this.RefreshPlayableMoves));

			return;
		}

		public bool IsFourColumnsLocked()
		{
			// True only when the settings exist, LockFourCols is set and the current game is
			// valid; a null settings object gives false.
			var settings = this.game.h();
			if (settings != null && settings.aGU.LockFourCols == true &&
				this.gen.IsCurrentGameValid() == true)
			{
				return true;
			}
			return false;
		}

		public bool RunLoadStage(int o_WhatToLoad)
		{
			// Every stage starts by re-arranging the board with zero sizes, even when the stage
			// later fails.
			this.ArrangeBoard(0.0f, 0.0f, Common.GameContext.Layout.Unset);

			// The checks below are separate ifs, so a call runs only the branch whose number
			// matches; unknown numbers just re-arrange and return true.
			if (o_WhatToLoad == 0)
			{
				if (Platform2.IsDesktopOrUnset() == true)
				{
					App.Options.bL player = this.game.Y();
					if (player != null)
					{
						player.a();
					}
				}

				App.Options.bL player2 = this.game.Y();
				if (player2 != null)
				{
					player2.G();
				}
			}

			// Stage 1 is the only stage that takes the settings object, and it stops the sequence
			// with false when the loader rejects it.
			if (o_WhatToLoad == 1)
			{
				if (this.loadCards.a(this.game.h()) == false)
				{
					return false;
				}
			}

			if (o_WhatToLoad == 2)
			{
				// The old texture is released before loading; if the load fails the method returns
				// false and MainSpace stays empty.
				this.MainSpace.Release();

				if (Platform2.IsMobileDetected() == true)
				{
					if (this.MainSpace.LoadTexture(App.Options.CardResources.agq, true,
						App.Pictures.ManagedTexture.AlphaType.FileAlpha) == false)
					{
						return false;
					}
				}
				else
				{
					if (this.MainSpace.LoadTexture(App.Options.CardResources.agQ, true,
						App.Pictures.ManagedTexture.AlphaType.Threshold) == false)
					{
						return false;
					}
				}
				this.cards.A(this.MainSpace, false, false);
			}

			// On mobile one engine call loads all spaces, so every type starts as Blank before
			// ApplyRank assigns ranks.
			if (o_WhatToLoad == 3 && Platform2.IsMobileDetected() == true)
			{
				if (this.cards.ab() == false)
				{
					Common.Log.e("Could not load card spaces");

					return false;
				}

				this.cellSpaceType = CardsCore.Cards.CardSpaceType.Blank;
				this.foundationSpaceType = CardsCore.Cards.CardSpaceType.Blank;
				this.foundationSpaceType2 = CardsCore.Cards.CardSpaceType.Blank;
				this.tableauSpaceType = CardsCore.Cards.CardSpaceType.Blank;
				this.fanSpaceType = CardsCore.Cards.CardSpaceType.Blank;
				this.deckSpaceType = CardsCore.Cards.CardSpaceType.Blank;
				this.wasteSpaceType = CardsCore.Cards.CardSpaceType.Blank;
				this.reserveSpaceType = CardsCore.Cards.CardSpaceType.Blank;

				// -1 makes ApplyRank reuse the last remembered rank.
				this.ApplyRank((short)-1);
			}
			else if (o_WhatToLoad == 3 && Platform2.IsDesktopOrUnset() == true)
			{
				// On desktop each space texture has its own stage and its own failure message.
				if (this.cards.A(-1, this.cellSpace) == false)
				{
					Common.Log.e("Could not load cell space");

					return false;
				}

				this.ApplyRank((short)-1);
			}

			if (o_WhatToLoad == 4 && Platform2.IsDesktopOrUnset() == true)
			{
				// Both foundation textures load in one stage; a failure on the first skips the
				// second.
				if (this.cards.A(-1, this.foundationSpace) == false)
				{
					Common.Log.e("Could not load foundation space");

					return false;
				}

				if (this.cards.A(-1, this.foundationSpace2) == false)
				{
					Common.Log.e("Could not load foundation space 2");

					return false;
				}

				this.ApplyRank((short)-1);
			}

			if (o_WhatToLoad == 5 && Platform2.IsDesktopOrUnset() == true)
			{
				if (this.cards.A(-1, this.tableauSpace) == false)
				{
					Common.Log.e("Could not load tableau space");

					return false;
				}

				this.ApplyRank((short)-1);
			}

			if (o_WhatToLoad == 6 && Platform2.IsDesktopOrUnset() == true)
			{
				if (this.cards.A(-1, this.fanSpace) == false)
				{
					Common.Log.e("Could not load fan space");

					return false;
				}

				this.ApplyRank((short)-1);
			}

			if (o_WhatToLoad == 7 && Platform2.IsDesktopOrUnset() == true)
			{
				if (this.cards.A(-1, this.deckSpace) == false)
				{
					Common.Log.e("Could not load deck space");

					return false;
				}

				this.ApplyRank((short)-1);
			}

			if (o_WhatToLoad == 8 && Platform2.IsDesktopOrUnset() == true)
			{
				if (this.cards.A(-1, this.wasteSpace) == false)
				{
					Common.Log.e("Could not load waste space");

					return false;
				}

				this.ApplyRank((short)-1);
			}

			if (o_WhatToLoad == 69 && Platform2.IsDesktopOrUnset() == true)
			{
				if (this.cards.A(-1, this.reserveSpace) == false)
				{
					Common.Log.e("Could not load reserve space");

					return false;
				}

				this.ApplyRank((short)-1);
			}

			return true;
		}

		/// <summary>
		/// This one-argument form matches the engine's group action used in Rebuild; a call with a
		/// single argument binds here, not to the optional-parameter overload.
		/// </summary>
		public void PlaceGroup(CardsCore.CardGroup o_CardGroup)
		{
			// Call the other one so it goes thru properly.
			this.PlaceGroup(o_CardGroup, false);
		}

		/// <summary>
		/// UserData1 ids select the space: 10.. foundations, 100.. cells, 200.. tableau, 300..
		/// fans, 400 stock, 500 waste, 600.. reserves. Ranged kinds are bounded by the current game
		/// state's group counts.
		/// </summary>
		public void PlaceGroup(CardsCore.CardGroup o_CardGroup, bool o_AssignCardSet = false)
		{
			if (o_CardGroup == null)
			{
				return;
			}

			// Only when asked, the group is first bound to this board's card set.
			if (o_AssignCardSet == true)
			{
				o_CardGroup.B(this.cards);
			}

			// Map group layouts to the real spaces we created above.
			if (Platform2.IsMobileDetected() == true)
			{
				// Tableau
				if (o_CardGroup.Jk.UserData1 >= 200 &&
					o_CardGroup.Jk.UserData1 <
					(200 + this.gen.CurrentGameState.aKE.A()))
				{
					// Tableau ids start at 200, so with ten tableau groups ids 200 to 209 match;
					// id 210 falls through to the later checks.
					o_CardGroup.Jk.CardSpaceType = this.tableauSpaceType;

					return;
				}

				// Fans
				if (o_CardGroup.Jk.UserData1 >= 300 &&
					o_CardGroup.Jk.UserData1 <
					(300 + this.gen.CurrentGameState.aKe.A()))
				{
					o_CardGroup.Jk.CardSpaceType = this.fanSpaceType;

					return;
				}

				// Foundations
				if (o_CardGroup.Jk.UserData1 >= 10 &&
					o_CardGroup.Jk.UserData1 <
					(10 + this.gen.CurrentGameState.aKd.A()))
				{
					// When FoundationShowSpaces is 2, the foundation ids split at 14. For example,
					// with eight foundations, ids 10 to 13 use the first space and 14 to 17 the
					// second.
					if (this.gen.CurrentGameState.aKb.FoundationShowSpaces == 2)
					{
						if (o_CardGroup.Jk.UserData1 < 14)
						{
							o_CardGroup.Jk.CardSpaceType = this.foundationSpaceType;
						}
						else
						{
							o_CardGroup.Jk.CardSpaceType = this.foundationSpaceType2;
						}
					}
					else
					{
						o_CardGroup.Jk.CardSpaceType = this.foundationSpaceType;
					}

					return;
				}

				// Cells
				if (o_CardGroup.Jk.UserData1 >= 100 &&
					o_CardGroup.Jk.UserData1 <
					(100 + this.gen.CurrentGameState.aKF.A()))
				{
					o_CardGroup.Jk.CardSpaceType = this.cellSpaceType;

					return;
				}

				// Stock
				if (o_CardGroup.Jk.UserData1 == 400)
				{
					o_CardGroup.Jk.CardSpaceType = this.deckSpaceType;

					return;
				}

				// Waste
				if (o_CardGroup.Jk.UserData1 == 500)
				{
					o_CardGroup.Jk.CardSpaceType = this.wasteSpaceType;
					return;
				}

				// Reserves
				if (o_CardGroup.Jk.UserData1 >= 600 &&
					o_CardGroup.Jk.UserData1 <
					(600 + this.gen.ClampReserveGroups(null)))
				{
					o_CardGroup.Jk.CardSpaceType = this.reserveSpaceType;
					return;
				}

				// Group 801 never reaches the logging.
				if (o_CardGroup.Jk.UserData1 != 801)
				{
					// Only log troubles with non-empty groups; they cause
					// too much noise otherwise.
					if (o_CardGroup.R() > 0 && Common.StringUtil.A(o_CardGroup.G(),
						"CardGroupForMenus") == false)
					{
						// Found a card group that does not match all tableau,
						// stockpile etc. card group numbers above.
						if (o_CardGroup.f() > 0)
						{
							// Whether f() is positive picks which log call records the group.
							Common.Log.e("Unexpected group " +
								o_CardGroup.Jk.UserData1.ToString() + " (" +
								o_CardGroup.G() + ")");
						}
						else
						{
							Common.Log.d("Unexpected (empty) group " +
								o_CardGroup.Jk.UserData1.ToString() + " (" +
								o_CardGroup.G() + ")");
						}
					}
				}
			}
			else
			{
				// Tableau
				if (o_CardGroup.Jk.UserData1 >= 200 &&
					o_CardGroup.Jk.UserData1 <
					(200 + this.gen.CurrentGameState.aKE.A()))
				{
					// Desktop mirrors the mobile order but assigns a shared texture instead of a
					// space type.
					o_CardGroup.Jl = this.tableauSpace;

					return;
				}

				// Fans
				if (o_CardGroup.Jk.UserData1 >= 300 &&
					o_CardGroup.Jk.UserData1 <
					(300 + this.gen.CurrentGameState.aKe.A()))
				{
					o_CardGroup.Jl = this.fanSpace;
					return;
				}

				// Foundations
				if (o_CardGroup.Jk.UserData1 >= 10 &&
					o_CardGroup.Jk.UserData1 <
					(10 + this.gen.CurrentGameState.aKd.A()))
				{
					// The same split as on mobile: ids below 14 get the first foundation texture.
					if (this.gen.CurrentGameState.aKb.FoundationShowSpaces == 2)
					{
						if (o_CardGroup.Jk.UserData1 < 14)
						{
							o_CardGroup.Jl = this.foundationSpace;
						}
						else
						{
							o_CardGroup.Jl = this.foundationSpace2;
						}
					}
					else
					{
						o_CardGroup.Jl = this.foundationSpace;
					}

					return;
				}

				// Cells
				if (o_CardGroup.Jk.UserData1 >= 100 &&
					o_CardGroup.Jk.UserData1 <
					(100 + this.gen.CurrentGameState.aKF.A()))
				{
					o_CardGroup.Jl = this.cellSpace;

					return;
				}

				// Stock
				if (o_CardGroup.Jk.UserData1 == 400)
				{
					o_CardGroup.Jl = this.deckSpace;

					return;
				}

				// Waste
				if (o_CardGroup.Jk.UserData1 == 500)
				{
					o_CardGroup.Jl = this.wasteSpace;

					return;
				}

				// Reserves
				if (o_CardGroup.Jk.UserData1 >= 600 &&
					o_CardGroup.Jk.UserData1 <
					(600 + this.gen.ClampReserveGroups(null)))
				{
					o_CardGroup.Jl = this.reserveSpace;

					return;
				}

				// Reserves, fixed upper bound
				if (o_CardGroup.Jk.UserData1 >= 600 &&
					o_CardGroup.Jk.UserData1 < 628)
				{
					// This range catches reserve ids up to 627 that exceed the clamped reserve
					// count; for example, with four clamped groups, id 610 fails the check above
					// and lands here.
					o_CardGroup.Jl = this.reserveSpace;

					return;
				}

				// Desktop logs any non-801 group for which R() is positive, with no name check.
				if (o_CardGroup.Jk.UserData1 != 801)
				{
					// Found a card group that does not match all tableau,
					// stockpile etc. card group numbers above.
					if (o_CardGroup.R() > 0)
					{
						Common.Log.C("Unexpected group: " + o_CardGroup.Jk.UserData1);
					}
				}
			}
			return;
		}

		public void ApplyRank(short o_TableauCardRank)
		{
			// A negative rank reuses the remembered one; at start that is -1, so -1 passes on to
			// the steps below.
			if (o_TableauCardRank < 0)
			{
				o_TableauCardRank = this.lastTableauCardRank;
			}

			// The rank is applied to type 10, the first foundation space, only.
			this.ApplySpaceType(o_TableauCardRank, (short)10);

			this.LayoutSpaces(o_TableauCardRank);

			// The rank is stored after use, so the next negative call repeats it.
			this.lastTableauCardRank = o_TableauCardRank;

			return;
		}

		public void LayoutSpaces(short o_TableauCardRank)
		{
			// A nonzero TableauSpaceRank of -1 means one below the given card rank, and 0 after
			// that becomes 13. For example, card rank 1 gives 0, which becomes 13; card rank 5
			// gives 4. With card rank -1 the result is -2, which stays below 1.
			if (this.gen.CurrentGameState.aKb.TableauSpaceRank != 0)
			{
				short rank = this.gen.CurrentGameState.aKb.TableauSpaceRank;
				if (rank == -1)
				{
					rank = (short)(o_TableauCardRank - 1);
				}
				if (rank == 0)
				{
					rank = 13;
				}

				this.ApplySpaceType(rank, (short)200);
			}
			else
			{
				// A zero setting passes rank 0, which makes a Blank type on mobile and the rank-2
				// fallback on desktop.
				this.ApplySpaceType((short)0, (short)200);
			}

			// Fans follow the same rules as the tableau, using FanSpaceRank and type 300.
			if ((int)this.gen.CurrentGameState.aKb.FanSpaceRank != 0)
			{
				short rank = (short)this.gen.CurrentGameState.aKb.FanSpaceRank;
				if (rank == -1)
				{
					rank = (short)(o_TableauCardRank - 1);
				}
				if (rank == 0)
				{
					rank = 13;
				}

				this.ApplySpaceType(rank, (short)300);
			}
			else
			{
				this.ApplySpaceType((short)0, (short)300);
			}
			return;
		}

		public void ApplySpaceType(short o_Rank, short o_Type)
		{
			// On mobile the rank becomes a stored space type, and the matching groups are
			// re-placed so they pick it up.
			if (Platform2.IsMobileDetected() == true)
			{
				CardsCore.Cards.CardSpaceType cardSpace =
					CardsCore.Cards.CardSpaceType.Blank;

				// Ranks below 1 keep the Blank space; others are converted through the resource
				// table into a space type.
				if (o_Rank >= 1)
				{
					cardSpace = (CardsCore.Cards.CardSpaceType)
								App.Options.CardResources.A((CardsCore.Cards.Rank)o_Rank);
				}

				if (o_Type == 10)
				{
					this.foundationSpaceType = cardSpace;
				}
				else if (o_Type == 11)
				{
					this.foundationSpaceType2 = cardSpace;
				}
				else if (o_Type == 100)
				{
					this.cellSpaceType = cardSpace;
				}
				else if (o_Type == 200)
				{
					this.tableauSpaceType = cardSpace;
				}
				else if (o_Type == 300)
				{
					this.fanSpaceType = cardSpace;
				}
				else if (o_Type == 600)
				{
					this.reserveSpaceType = cardSpace;
				}
				else if (o_Type == 400)
				{
					this.deckSpaceType = cardSpace;
				}
				else if (o_Type == 500)
				{
					this.wasteSpaceType = cardSpace;
				}

				// Types 10 and 11 both re-place every foundation group, since PlaceGroup picks
				// between the two foundation fields by id.
				if (o_Type == 10 || o_Type == 11)
				{
					int i;
					for (i = 0; i < this.gen.CurrentGameState.aKd.A(); i++)
					{
						this.PlaceGroup(this.gen.CurrentGameState.aKd.a(i));
					}
				}
				else if (o_Type == 100)
				{
					int i;
					for (i = 0; i < this.gen.CurrentGameState.aKF.A(); i++)
					{
						this.PlaceGroup(this.gen.CurrentGameState.aKF.a(i));
					}
				}
				else if (o_Type == 200)
				{
					int i;
					for (i = 0; i < this.gen.CurrentGameState.aKE.A(); i++)
					{
						this.PlaceGroup(this.gen.CurrentGameState.aKE.a(i));
					}
				}
				else if (o_Type == 300)
				{
					int i;
					for (i = 0; i < this.gen.CurrentGameState.aKe.A(); i++)
					{
						this.PlaceGroup(this.gen.CurrentGameState.aKe.a(i));
					}
				}
				else if (o_Type == 600)
				{
					int i;
					// Reserve groups are counted with the clamped count, the same bound PlaceGroup
					// uses for its ranged reserve check.
					for (i = 0; i < this.gen.ClampReserveGroups(null); i++)
					{
						this.PlaceGroup(this.gen.CurrentGameState.aKD.a(i));
					}
				}
				else if (o_Type == 400)
				{
					this.PlaceGroup(this.gen.CurrentGameState.aKC);
				}
				else if (o_Type == 500)
				{
					this.PlaceGroup(this.gen.CurrentGameState.aKc);
				}
			}
			else
			{
				// On desktop the rank selects an image loaded straight into the space texture.
				// Ranks below 1 load rank 2, and the extra flag tells the engine to skip its
				// validity step.
				bool skipsValidityComputations = false;
				if (o_Rank < 1)
				{
					o_Rank = 2;
					skipsValidityComputations = true;
				}

				if (o_Type == 10)
				{
					this.cards.A(-1, this.foundationSpace, App.Options.CardResources.A((CardsCore.Cards.Rank)o_Rank),
						skipsValidityComputations);
				}
				else if (o_Type == 11)
				{
					this.cards.A(-1, this.foundationSpace2, App.Options.CardResources.A((CardsCore.Cards.Rank)o_Rank),
						skipsValidityComputations);
				}
				else if (o_Type == 200)
				{
					this.cards.A(-1, this.tableauSpace, App.Options.CardResources.A((CardsCore.Cards.Rank)o_Rank),
						skipsValidityComputations);
				}
				else if (o_Type == 300)
				{
					this.cards.A(-1, this.fanSpace, App.Options.CardResources.A((CardsCore.Cards.Rank)o_Rank),
						skipsValidityComputations);
				}
				else if (o_Type == 500)
				{
					// Waste always uses Rank.Zero, whatever rank was passed.
					this.cards.A(-1, this.wasteSpace, CardsCore.Cards.Rank.Zero,
						skipsValidityComputations);
				}
				else
				{
					// Any other type is only logged, and its texture keeps whatever RunLoadStage
					// loaded.
					Common.Log.e("Unsupported type: " + o_Type.ToString());
				}
			}
			return;
		}

		public void ApplySpaceType(CardsCore.Cards.Rank o_Rank, short o_Type)
		{
			// The enum is cast to short, so both overloads share one path.
			this.ApplySpaceType((short)o_Rank, o_Type);

			return;
		}

		public void SetDeckType(sbyte o_DeckType)
		{
			// Deck type 1 selects Custom2, 2 selects Custom1, and any other value selects Blank.
			if (Platform2.IsMobileDetected() == true)
			{
				if (o_DeckType == 1)
				{
					this.deckSpaceType = CardsCore.Cards.CardSpaceType.Custom2;
				}
				else if (o_DeckType == 2)
				{
					this.deckSpaceType = CardsCore.Cards.CardSpaceType.Custom1;
				}
				else
				{
					this.deckSpaceType = CardsCore.Cards.CardSpaceType.Blank;
				}

				// Group aKC is re-placed so it takes up the new deck space type.
				this.PlaceGroup(this.gen.CurrentGameState.aKC);
			}
			else
			{
				// The image path is built from a resource folder, and the file is loaded into the
				// deck texture.
				string image = "";

				if (o_DeckType == 1)
				{
					image = App.Options.CardResources.agG + "/Special1.png";
				}
				else if (o_DeckType == 2)
				{
					image = App.Options.CardResources.agG + "/X.png";
				}
				else
				{
					image = App.Options.CardResources.agF + "/Blank.png";
				}

				this.cards.A(-1, true, this.deckSpace, image);
			}

			// The deck type is stored in the game state on both platforms.
			this.gen.CurrentGameState.aKb.DeckSpaceType = o_DeckType;

			return;
		}

		public void RefreshPlayableMoves(CardsCore.Card o_LastCardDropped)
		{
			// Desktop skips the refresh when ShowPlayableMoves is off; mobile always refreshes.
			if (Platform2.IsDesktopOrUnset() == true)
			{
				if (this.game.b(false).Misc.ShowPlayableMoves == false)
				{
					return;
				}
			}

			// cards.aK and cards.aj bracket every Qb call and the render below.
			this.cards.aK();

			if (Platform2.IsDesktopOrUnset() == true)
			{
				this.program.Qb.U();
			}

			if (Platform2.IsMobileDetected() == true)
			{
				this.program.Qb.k();
			}
			else
			{
				this.program.Qb.a(ContentLoader.BlendMode.aZz);
			}

			// MainSpace is rendered between Qb.d(false) and Qb.o().
			this.program.Qb.d(false);
			this.MainSpace.Render();
			this.program.Qb.o();

			if (Platform2.IsDesktopOrUnset() == true)
			{
				this.program.Qb.t();
			}

			this.cards.aj();
		}

		public void ReleaseSpaces()
		{
			// The loader's resources and all nine textures are released; RunLoadStage can load
			// them again.
			this.loadCards.c();
			this.cellSpace.Release();
			this.foundationSpace.Release();
			this.foundationSpace2.Release();
			this.tableauSpace.Release();
			this.fanSpace.Release();
			this.deckSpace.Release();
			this.wasteSpace.Release();
			this.reserveSpace.Release();
			this.MainSpace.Release();

			return;
		}

		// Names the callers use.
		public bool A() => this.IsFourColumnsLocked();

		/// <summary>
		/// Short names forward one-to-one to the named methods above.
		/// </summary>
		public void A(CardsCore.CardGroup o_CardGroup, bool o_AssignCardSet) => this.PlaceGroup(o_CardGroup, o_AssignCardSet);

		public void A(short o_Rank, short o_Type) => this.ApplySpaceType(o_Rank, o_Type);

		public void A(CardsCore.Cards.Rank o_Rank, short o_Type) => this.ApplySpaceType(o_Rank, o_Type);

		public void A(sbyte o_DeckType) => this.SetDeckType(o_DeckType);
	}
}
