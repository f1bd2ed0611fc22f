/*
 * Runs a solitaire main menu: it lays out the menu buttons for each platform and orientation,
 * turns clicks into actions, and starts, resumes or restarts games through the session. Clicks
 * that change screens or start play are stored in pendingCommand by OnButtonClicked and run on the
 * next OnUpdate. When nothing is queued, OnUpdate either fires a delayed games-panel selection or
 * advances the menu animation: the pulsing go-online button, the new badge and the start-button
 * pulse. OnEnter re-reads the game collection, checks share-to-unlock progress and calls
 * RefreshLayout, which rebuilds the panels and recomputes sizes. Starting play goes TryStartGame,
 * BeginNewGame, StartGameSession, then ApplyGameStart, with the game index taken from the
 * games-panel code saved in the session settings.
 */
using Tutorials;
using Common;
using App.Pictures;
using System;
using System.Collections.Generic;

namespace App.Menus
{
	/// <summary>
	/// Menu screen state is split between the session's settings objects, which persist choices
	/// such as McType, tip number and click counters, and the private fields at the end of the
	/// class, which hold animation and pending-request state for this instance only.
	/// </summary>
	public class MainMenuScreen : App.CameraWindows.CA
	{
		/// <summary>
		/// Commands queued by a click and run once by OnUpdate. None is 0, and OnUpdate tests
		/// "greater than None", so every other value counts as pending.
		/// </summary>
		public enum ButtonCommand
		{
			None = 0, StartGame, ContinueGame, ShowPlayer, OpenGamesMenu, ShowMoreMenu, GoOnline, ShowAds
		}

		/// <summary>
		/// The constructor only seeds state; widgets are sized later by RefreshLayout. pulseAngle
		/// starts at pi. shownGoOnlineFrame is -1, while goOnlineFrame is only ever 0 or 1, so the
		/// first animation tick always applies a go-online texture.
		/// </summary>
		public MainMenuScreen (GameSession gameSession, WindowInput input, Context context) : base (input, context)
		{
			session = gameSession;
			games = session.K ();
			Common.Log.B (games != null, "No gen.");

			pendingCommand = ButtonCommand.None;

			// -1 means no saved scroll position; LayoutGamePanel restores the scroll only when
			// this is 0 or more.
			gamesPanelScroll = -1;

			counter = new Engine.IntHolder (0);

			pulseHistory [0] = 0f;
			pulseHistory [1] = 0f;
			pulseAngle = (float)Math.PI;
			goOnlineFrame = 0;
			shownGoOnlineFrame = -1;
			firstRefresh = true;
			startedOnce = false;
		}

		public override void OnEnter (object data)
		{
			// The collection is fetched again on every entry rather than kept from the
			// constructor, and it is asserted non-null before its members are used.
			games = session.K ();
			Common.Log.B (games != null, "No genp.");
			// An out-of-range current game, either below 0 or at or above GameCount, is reset to
			// index 0 before anything reads it.
			if (games.CurrentGame < 0 || games.CurrentGame >= games.GameCount) {
				games.o (0);
			}

			// The share-date bookkeeping is updated before the unlock check and the layout, so the
			// badge decision in RefreshLayout sees the new ClickedShareButton value.
			UpdateShareButtonState ();

			bool unlocked = false;
			// This check runs only after OnShareConfirmed has sent a share request and while the
			// game is still locked. When ShareCounter.a() reports 2 or more, the unlock flag is
			// stored and games.BK() is called. With a count of 1 the game stays locked, and the
			// check repeats on the next entry.
			if (shareRequested && !(bool)session.C ().AlgerianPatienceUnlocked) {
				var shares = new App.Options.ShareCounter (arR, session.e ().akU);
				if (shares.a () >= 2) {
					unlocked = true;
					session.C ().AlgerianPatienceUnlocked = (Engine.BoolOneByte)true;
					games.BK ();
				}
			}

			// The layout refresh with button arrangement runs before any popup, so popups appear
			// over the rebuilt menu.
			OnPrepare ();

			this.RefreshLayout (true);

			// The unlock notice is shown only in the same entry that set the flag. If Yd.af() is
			// true, Yd.ak() is called before the notice is shown.
			if (unlocked) {
				if (Yd.af ()) {
					Yd.ak ();
				}

				Yd.B ("Algerian patience has been unlocked!");
			}

			// This prompt is offered once at most. The flag is stored before the dialog appears,
			// so dismissing it does not bring it back. It is skipped while Yd.af() is true or
			// Localizer.C() is true.
			if (!session.b ().Misc.ShowedGameNamesNativeOrEnglishPopup && !Tutorials.Localizer.C () && !Yd.af ()) {
				session.b ().Misc.ShowedGameNamesNativeOrEnglishPopup = true;

				string message = Tutorials.Localizer.A ("General_GameNamesMsg", Tutorials.Localizer.H ());
				// An empty or missing localised message skips the dialog entirely. A trailing full
				// stop is turned into a colon, so "Choose." becomes "Choose:".
				if (StringUtil.a (message)) {
					if (message.EndsWith (".")) {
						message = message.Substring (0, message.Length - 1) + ":";
					}
					Yd.A (Tutorials.Localizer.H (), Tutorials.Localizer.B ("General_EnglishLanguage", "English", false)?.GetText ());

					// The answer is applied by OnGameNamesChoice, which refreshes the layout only
					// if the choice changed.
					Yd.b (null, message, OnGameNamesChoice);
				}
			}

			if (arZ != null) {
				arZ.ae ();
			}
		}

		/// <summary>
		/// Rebuilds the whole menu. Each optional widget gets ae(), the selected game and list are
		/// restored, the go-online button and its neighbours are resized, buttons are optionally
		/// arranged per platform, and the animation state is reset. Both OnEnter and
		/// OnGameNamesChoice call it with true.
		/// </summary>
		public void RefreshLayout (bool arrangeButtons)
		{
			// A click queued before the refresh is dropped, so a command does not run against
			// widgets that are about to change.
			pendingCommand = ButtonCommand.None;

			session.g ().ai ();

			// These three are updated only as a set; arW is additionally optional inside that set.
			if (arw != null && arx != null && arX != null) {
				arw.ae ();
				arx.ae ();
				arX.ae ();
				if (arW != null) {
					arW.ae ();
				}
			}

			if (aSB != null) {
				aSB.ae ();
			}
			if (aSa != null) {
				aSa.ae ();
			}
			if (aSb != null) {
				aSb.ae ();

				// The label key is applied to aSi only when aSb exists.
				aSi.C ("Main_OtherGames");
			}

			arR.a (GameConstants.LocalizedTitle ());

			if (arY != null) {
				if (arY != null) {
					arY.ae ();
				}
				if (arU != null) {
					arU.ae ();
				}
				if (arV != null) {
					arV.ae ();
				}
				if (arv != null) {
					arv.ae ();
				}
			}

			if (aSC != null) {
				aSC.ae ();
			}

			// The game selection is applied before RefreshGameList, so the list label is built
			// from the restored current game.
			ApplyGameSelection ();

			if (!IsAdOpen ()) {
				RefreshGameList (arrangeButtons);
			}

			ShowNewBadge ();

			if (ars != null) {
				// On phones the go-online button gets a fixed width of 380 when arR.al() is true,
				// else 320, scaled by arR.QB.tq and re-centred on its old X centre. For example,
				// 320 times 1.5 gives 480; with centre 600 the new X is 360.
				if (Platform2.IsPhoneDetected ()) {
					Engine.Dimension t;

					float width;
					if (arR.al ()) {
						width = 380.0f;
					} else {
						width = 320.0f;
					}

					t = ars.s ();
					float centreX = t.baX;
					t.W = width * arR.QB.tq;
					t.X = centreX - t.W / 2.0f;
					ars.a (ref t);
				}

				// On desktop the height is fixed at 35 around the old vertical centre. For
				// example, centre 100 gives Y 82.5.
				if (Platform2.IsDesktopOrUnset ()) {
					Engine.Dimension t;

					t = ars.s ();
					float centreY = t.bax;
					t.H = 35.0f;
					t.Y = centreY - t.H / 2.0f;
					ars.a (ref t);
				}

				ars.bT ();

				ManagedTexture texture = session.bvp ().Menu ().B ().c ();
				// The texture is applied only when it is actually loaded, so an unloaded texture
				// leaves the current look.
				if (texture != null && texture.HasTexture ()) {
					ars.SetTexture (texture, 0);
				}
			}

			// arU takes art's rectangle with its height stretched down to 10 units above arV's
			// top. For example, art.Y 100 and arV.Y 500 give a height of 390.
			if (arU != null && art != null && arV != null) {
				Engine.Dimension t;

				t = art.s ();
				t.H = arV.s ().Y - 10.0f - t.Y;
				arU.a (ref t);

				arU.bs ();
			}

			if (aSD != null) {
				// Four entries are set up, matching the McType values 0 to 3 handled by the
				// switches below. The current McType is preselected, and OnMenuTypeSelected stores
				// later choices.
				aSD.a (4, "Main_TypeList");

				aSD.SetValue<sbyte> (session.b ().Menus.McType, OnMenuTypeSelected, false);
			}

			if (aSJ != null) {
				// On these compact layouts only the bare player name is shown; elsewhere the name
				// is wrapped in the localised "Main_PlayerName" format.
				if ((Platform2.IsTabletDetected () && arR.al () && aSI != null) || (Platform2.IsPhoneDetected () && arR.al ()) || Platform2.IsWindowsPhone ()) {
					aSJ.A (session.a ().A (true));
					aSJ.b (null);
				} else {
					string playerName = Tutorials.Localizer.A ("Main_PlayerName", session.a ().A (true));
					aSJ.A (playerName);
					aSJ.b (null);
				}
			}

			if (Platform2.IsWindowsPhone ()) {
				if (aSi != null) {
					aSi.ae ();
				}
				if (!Platform2.IsDesktopOrUnset ()) {
					Common.Log.e ("Buttons not updated for hiding other games button.");
				}
			}

			// session.w() is the same condition under which ShowMoreMenu offers "Share". When it
			// is false, the share button aSH gets ae().
			if (!session.w ()) {
				if (aSH != null) {
					aSH.ae ();
				}
			}

			if (arrangeButtons) {
				// On desktop the visible items are collected from aSf through aSK inclusive along
				// the sibling chain. If aSK is never reached, the walk stops when GetNext returns
				// null. The collected items are distributed, then centred, with LayoutFactor
				// passed in between.
				if (Platform2.IsDesktopOrUnset ()) {
					MenuItem item = aSf;
					List<MenuItem> visible = new List<MenuItem> ();
					while (item != null) {
						if (item.l ()) {
							visible.Add (item);
						}
						if (item == aSK) {
							item = null;
						} else {
							item = item.GetNext ();
						}
					}

					if (visible.Count > 0 && aSf != null && aSf.o () != null) {
						MenuItem.A (visible);
						aSf.o ().DistributeButtons (visible, true, false);
						MenuItem.A (visible, LayoutFactor);
						aSf.o ().AlignButtonsCenter (visible, true, false);
					}

					// The three game-start buttons are passed to MenuItem.A as their own group,
					// separate from the distributed run.
					MenuItem.A (new List<MenuItem> () { aSd, aSE, aSe });
				} else if (!Platform2.IsPhoneDetected () && Platform2.IsTabletDetected ()) {
					if (!session.w ()) {
						Common.Log.D (null);
					}

					MenuItem.A (new List<MenuItem> () { aSG, aSg, aSf });
					MenuItem.A (new List<MenuItem> () { aSH, aSh, aSI, aSj });
				}
			}

			arR.Qb.aR ();

			// On the first refresh the go-online pulse restarts at pi with a random starting frame
			// of RandomBelow(2). Later refreshes only reset shownGoOnlineFrame to -1, which forces
			// the current frame's texture to be applied again on the next animation tick.
			if (firstRefresh) {
				pulseAngle = (float)Math.PI;
				goOnlineFrame = Utility.RandomBelow (2);
				pulseHistory [0] = 0f;
				pulseHistory [1] = 0f;
				firstRefresh = false;
			} else {
				shownGoOnlineFrame = -1;
			}

			UpdateMenuAnimation ();

			// When the byte-array check fails, the start button is tinted red; TryStartGame makes
			// the same check and shows a message instead of starting.
			if (!Utility.CheckByteArrayAllowed (true)) {
				if (aSd != null) {
					Engine.ColourRGB? colour = Engine.Colour.Red;
					aSd.a (ref colour);
				}
			}
		}

		/// <summary>
		/// Shrinks oversized buttons for the mobile layout, then stacks the phone or tablet rows.
		/// It returns early off mobile or when arR.al() is false. With a QB.tr factor of 1 or more,
		/// only the gameplay rows are aligned.
		/// </summary>
		public void LayoutButtons ()
		{
			if (!Platform2.IsMobileDetected ()) {
				return;
			}

			if (!arR.al ()) {
				return;
			}

			if (arR.QB.tr >= 1.0f) {
				AlignGameplayButtons ();
				return;
			}

			// The base target height is Yd.k().BHP scaled by the same factor; each button may
			// scale it further.
			float height = Yd.k ().BHP * arR.QB.tr;

			GameplayScreen gameplay = session.bvp ().Help ();
			// The gameplay screen's buttons are part of the list below, so without them nothing is
			// laid out.
			if (gameplay == null || gameplay.TutorialButton == null) {
				Common.Log.c (null);
				return;
			}

			if (!session.w ()) {
				Common.Log.D (null);
			}

			// Anchor decides which edge stays fixed when a height changes. With aZF the top stays,
			// with aZe the vertical centre (bax) stays, and any other anchor keeps the bottom
			// (baw). A ScaleFactor left at 0 means no extra scaling.
			List<ButtonBinding> bindings = new List<ButtonBinding> {
				new ButtonBinding () { Button = aru, Anchor = FontFace.RenderAlign.aZe },
				new ButtonBinding () { Button = arV, Anchor = FontFace.RenderAlign.aZF },
				new ButtonBinding () { Button = arv, Anchor = FontFace.RenderAlign.aZF },
				new ButtonBinding () { Button = arx, Anchor = FontFace.RenderAlign.aZe },
				new ButtonBinding () { Button = arz, Anchor = FontFace.RenderAlign.aZE, ScaleFactor = 1.25f },
				new ButtonBinding () { Button = arY, Anchor = FontFace.RenderAlign.aZE, ScaleFactor = 1.25f },
				new ButtonBinding () { Button = aSa, Anchor = FontFace.RenderAlign.aZe },
				new ButtonBinding () { Button = aSB, Anchor = FontFace.RenderAlign.aZe },
				new ButtonBinding () { Button = aSb, Anchor = FontFace.RenderAlign.aZe },
				new ButtonBinding () { Button = aSd, Anchor = FontFace.RenderAlign.aZF, ScaleFactor = 1.0f },
				new ButtonBinding () { Button = aSE, Anchor = FontFace.RenderAlign.aZe, ScaleFactor = 1.0f },
				new ButtonBinding () { Button = aSe, Anchor = FontFace.RenderAlign.aZE, ScaleFactor = 0.7f },
				new ButtonBinding () { Button = ars, Anchor = FontFace.RenderAlign.aZE, ScaleFactor = 1.25f },
				new ButtonBinding () { Button = aSL, Anchor = FontFace.RenderAlign.aZE },
				new ButtonBinding () { Button = aSf, Anchor = FontFace.RenderAlign.aZE },
				new ButtonBinding () { Button = aSG, Anchor = FontFace.RenderAlign.aZE },
				new ButtonBinding () { Button = aSH, Anchor = FontFace.RenderAlign.aZE },
				new ButtonBinding () { Button = aSh, Anchor = FontFace.RenderAlign.aZE },
				new ButtonBinding () { Button = aSI, Anchor = FontFace.RenderAlign.aZE },
				new ButtonBinding () { Button = aSJ, Anchor = FontFace.RenderAlign.aZE },
				new ButtonBinding () { Button = aSi, Anchor = FontFace.RenderAlign.aZe },
				new ButtonBinding () { Button = aSj, Anchor = FontFace.RenderAlign.aZe },
				new ButtonBinding () { Button = aSK, Anchor = FontFace.RenderAlign.aZe },
				new ButtonBinding () { Button = gameplay.TutorialButton, Anchor = FontFace.RenderAlign.aZe },
				new ButtonBinding () { Button = gameplay.HelpButton, Anchor = FontFace.RenderAlign.aZe },
				new ButtonBinding () { Button = gameplay.RulesButton, Anchor = FontFace.RenderAlign.aZe }
			};

			foreach (var binding in bindings) {
				MenuItem button = binding.Button;
				FontFace.RenderAlign anchor = binding.Anchor;

				// On tablets aSj is bottom-anchored, aSJ is centre-anchored, and arY is skipped
				// entirely by nulling it.
				if (button == aSj && Platform2.IsTabletDetected ()) {
					anchor = FontFace.RenderAlign.aZE;
				}
				if (button == arY && Platform2.IsTabletDetected ()) {
					button = null;
				}
				if (button == aSJ && Platform2.IsTabletDetected ()) {
					anchor = FontFace.RenderAlign.aZe;
				}

				float scaled = height;
				// Factors at or below 0.1, including the default 0, are ignored. With a height of
				// 40, a factor of 1.25 gives 50 and 0.7 gives 28.
				if (binding.ScaleFactor > 0.1f) {
					scaled *= binding.ScaleFactor;
				}

				// Only buttons whose V() exceeds the unscaled height are changed, and they are
				// then given the scaled height.
				if (button != null && button.V () > height) {
					var start = button.s ();

					if (anchor == FontFace.RenderAlign.aZF) {
						start.H = scaled;
					} else if (anchor == FontFace.RenderAlign.aZe) {
						float cur = start.bax;
						start.H = scaled;
						start.Y = cur - scaled / 2.0f;
					} else {
						float cur = start.baw;
						start.H = scaled;
						start.Y = cur - scaled;
					}

					button.a (ref start);
				}
			}

			// The phone stack is built from top to bottom. Each call reads edges that an earlier
			// call has just set, so the order of these lines matters.
			if (Platform2.IsPhoneDetected ()) {
				aSk.SetBottomEdge (aSL.s ().baw + 8.0f);

				ary.SetTopKeepingBottom (aSk.s ().baw + 4.0f);

				float top = ary.s ().Top + 7.0f;
				arY.SetTop (top);
				arz.SetTop (top);
				aSc.SetTopKeepingBottom (arz.W ());
				aSc.SetBottomEdge (ary.W () - 7.0f);

				ars.AlignMiddleYTo (aSk, 0f);

				art.SetTop (top + 3.0f);

				gameplay.TutorialButton.SetTop (arz.W () + 5.0f);
				float rowTop = gameplay.TutorialButton.s ().baw + 6.0f;
				gameplay.HelpButton.SetTop (rowTop);
				gameplay.RulesButton.SetTop (rowTop);

				// aSE is placed 5 above aSe first, and aSd 5 above the new position of aSE;
				// swapping these lines would use a stale top.
				aSE.SetBottom (aSe.U () - 5.0f);
				aSd.SetBottom (aSE.U () - 5.0f);
			} else if (Platform2.IsTabletDetected ()) {
				aSd.SetBottom (aSE.U () - 7.0f);
				aSe.SetTop (aSE.W () + 7.0f);
			}

			AlignGameplayButtons ();
		}

		/// <summary>
		/// Evens out the vertical spacing of the gameplay rows on mobile with arR.al() true. It
		/// averages three gaps (RulesButton to first row, middle to last row, last row to aSd) and
		/// shifts rows so two of them use that average. For example, gaps 6, 9 and 12 give 9.
		/// </summary>
		private void AlignGameplayButtons ()
		{
			if (!Platform2.IsMobileDetected ()) {
				return;
			}

			if (!arR.al ()) {
				return;
			}

			GameplayScreen gameplay = session.bvp ().Help ();
			if (gameplay == null || gameplay.TutorialButton == null) {
				Common.Log.c (null);
				return;
			}

			MenuItem first;
			MenuItem middle;
			MenuItem last;
			if (Platform2.IsPhoneDetected ()) {
				first = gameplay.PhoneFirstRow;
				middle = gameplay.PhoneMiddleRow;
				last = gameplay.PhoneLastRow;
			} else {
				first = gameplay.TabletFirstRow;
				middle = gameplay.TabletMiddleRow;
				last = gameplay.TabletLastRow;
			}

			float topGap = gameplay.RulesButton.GapBetween (first);
			float middleGap = middle.GapBetween (last);
			float bottomGap = last.GapBetween (aSd);
			float gap = (topGap + middleGap + bottomGap) / 3.0f;

			// W() is a bottom edge and U() a top edge, as elsewhere in this class. For example,
			// RulesButton bottom 200, gap 9 and first-row top 205 give a shift of 4.
			float firstShift = gameplay.RulesButton.W () + gap - first.U ();
			if (firstShift != 0.0f) {
				// The whole run from first up to and including TableauMarker is moved by the same amount, so
				// the spacing inside the group is kept.
				for (MenuItem item = first; item != gameplay.TableauMarker.GetNext (); item = item.GetNext ()) {
					item.C (item.U () + firstShift);
				}
			}

			// The last-row shift is applied to both row variants and to DealNumber, so the phone
			// and tablet rows stay in step; PhoneLastRow may be null.
			float lastShift = middle.W () + gap - last.U ();
			if (lastShift != 0.0f) {
				if (gameplay.PhoneLastRow != null) {
					gameplay.PhoneLastRow.C (gameplay.PhoneLastRow.U () + lastShift);
				}
				gameplay.DealNumber.C (gameplay.DealNumber.U () + lastShift);
				gameplay.TabletLastRow.C (gameplay.TabletLastRow.U () + lastShift);
			}
		}

		/// <summary>
		/// Clicks that switch screens or start play are only queued in pendingCommand for OnUpdate.
		/// Lighter actions run at once. Any other item goes to the sub-screen chosen by McType, and
		/// its result is returned. Every other path, including an McType outside 0 to 3, returns
		/// true.
		/// </summary>
		public override bool OnButtonClicked (MenuItem item, MenuItem.ChangeRecord change)
		{
			if (item == aSJ) {
				pendingCommand = ButtonCommand.ShowPlayer;
			}
			else if (item == aSD)
			{
				RebuildMenuPanel();
			}
			else if (item == art)
			{
				ScheduleDeferredAction();
			}
			else if (item == aSd)
			{
				pendingCommand = ButtonCommand.StartGame;
			}
			else if (item == aSE)
			{
				pendingCommand = ButtonCommand.ContinueGame;
			}
			else if (item == aSe)
			{
				OpenNewGame();
			}
			else if (item == aSj)
			{
				OpenOptions();
			}
			else if (item == aSf)
			{
				pendingCommand = ButtonCommand.OpenGamesMenu;
			}
			else if (item == aSL)
			{
				pendingCommand = ButtonCommand.ShowMoreMenu;
			}
			else if (item == aSG)
			{
				OpenVideos();
			}
			else if (item == aSg)
			{
				OpenAwards();
			}
			else if (item == aSI)
			{
				OpenDlcStore();
			}
			else if (item == aru)
			{
				OpenCredits();
			}
			else if (item == ars)
			{
				pendingCommand = ButtonCommand.GoOnline;
			}
			else if (item == aSh)
			{
				NextTip();
			}
			else if (item == aSH)
			{
				PromptShareUnlock();
			}
			else if (item == aSi)
			{
				OpenGameAds();
			}
			else if (item == aSK)
			{
				pendingCommand = ButtonCommand.ShowAds;
			}
			else
			{
				switch (session.b().Menus.McType) {
				case 0:
					return session.bvp().Help().HandleButton (item, change);
				case 1:
					return session.bvp().Options().A (item, change);
				case 2:
					return session.bvp().Scores().A (item, change);
				case 3:
					return session.bvp().Statistics().A(item, change);
				}
			}

			return true;
		}

		public void ShowNewBadge ()
		{
			// B().C() is always called first, even when no badge is created.
			session.bvp ().Menu ().B ().C ();

			// The badge is loaded only for a present player with afZ set, when at least one
			// condition holds. These are: BNy; a never-clicked video, tips or games button
			// (counter below 0); a visible DLC button once afx reaches 30 while ClickedDlcButton
			// is below 2; or a pending share unlock. The sheet is reloaded from file on each call
			// that passes.
			if (session.a (true) != null && session.a ().afZ) {
				var awards = session.A ().aej;
				var options = session.b ();
				if ((awards?.BNy ?? false) || options.ClickedVideoButton < 0 || options.ClickedTipsButton < 0 ||
					options.ClickedGamesButton < 0 ||
					(aSI != null && aSI.l () && session.a ().afx >= 30 &&
					options.ClickedDlcButton < 2) || IsShareUnlockPending ()) {
					newBadge = new PictureSheet (arR);
					newBadge.LoadFromFile (null, "Content/Common/Misc/New.ttx", false);
					newBadge.CreateGraphics ();
				}
			}
		}

		/// <summary>
		/// Clearing the sheet stops UpdateMenuAnimation and OnNavigate from updating or drawing it.
		/// </summary>
		public void HideNewBadge ()
		{
			newBadge = null;
			session.bvp ().Menu ().B ().d ();
		}

		/// <summary>
		/// Tracks when the share offer expires while ClickedShareButton is 1 or less. Below 20 afx
		/// the date is cleared. At 20 or more, the first call sets a date four days ahead, and a
		/// later call on or after that date sets ClickedShareButton to 2. For example, reaching 20
		/// on day D ends the offer from D plus 4.
		/// </summary>
		private void UpdateShareButtonState ()
		{
			if (session.b ().ClickedShareButton <= 1) {
				if (session.a ().afx < 20) {
					session.b ().ClickedShareButtonDate = null;
				} else {
					if (!session.b ().ClickedShareButtonDate.HasValue) {
						session.b ().ClickedShareButtonDate = DateTime.Now.AddDays (4);
					} else if (DateTime.Now >= session.b ().ClickedShareButtonDate.Value) {
						session.b ().ClickedShareButton = 2;
					}
				}
			}
		}

		/// <summary>
		/// The share unlock is pending only while the offer has not expired, afx is at least 20,
		/// the game is still locked, and the offer has not been shown by this instance
		/// (shareUnlockOffered is set only in PromptShareUnlock).
		/// </summary>
		private bool IsShareUnlockPending ()
		{
			if (session.b ().ClickedShareButton > 1) {
				return false;
			}
			if (session.a ().afx < 20) {
				return false;
			}
			if ((bool)session.C ().AlgerianPatienceUnlocked) {
				return false;
			}
			if (shareUnlockOffered) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Selects the game saved for the games panel, then lays the panel out again with that
		/// selection.
		/// </summary>
		public void ApplyGameSelection ()
		{
			games.o (GetStartGameIndex ());
			LayoutGamePanel ();
		}

		public override void OnUpdate ()
		{
			// Each case clears pendingCommand before acting, so a click queued during the action
			// is kept for the next update.
			if (pendingCommand > ButtonCommand.None) {
				switch (pendingCommand) {
				case ButtonCommand.StartGame:
					pendingCommand = ButtonCommand.None;
					TryStartGame (true);
					break;
				case ButtonCommand.ContinueGame:
					pendingCommand = ButtonCommand.None;
					ResumeGame ();
					break;
				case ButtonCommand.ShowPlayer:
					pendingCommand = ButtonCommand.None;
					OpenUserMenus ();
					break;
				case ButtonCommand.OpenGamesMenu:
					pendingCommand = ButtonCommand.None;
					OpenGamesList ();
					break;
				case ButtonCommand.ShowMoreMenu:
					pendingCommand = ButtonCommand.None;
					ShowMoreMenu ();
					break;
				case ButtonCommand.GoOnline:
					pendingCommand = ButtonCommand.None;
					GoOnline ();
					break;
				case ButtonCommand.ShowAds:
					pendingCommand = ButtonCommand.None;
					ExitGame ();
					break;
				default:
					Common.Log.e ("Unknown button command " + pendingCommand.ToString ());
					break;
				}
			} else {
				// A deferred panel selection takes priority over the animation. The animation does
				// not advance on a tick that runs a command or still waits for the deferred time.
				if (deferredActionTime != null) {
					// Strictly later than the stored time, so even a zero delay from
					// ScheduleDeferredAction fires on a later tick.
					if (DateTime.Now > deferredActionTime.Value) {
						deferredActionTime = null;
						ApplyGamesPanelSelection ();
					}
				} else {
					UpdateMenuAnimation ();
				}
			}
		}

		/// <summary>
		/// Per-tick menu work. It updates the sub-screen for McType, advances the badge animation,
		/// runs the go-online pulse, and pulses the start button until a game has been started. It
		/// is also called once at the end of RefreshLayout.
		/// </summary>
		public void UpdateMenuAnimation ()
		{
			App.Options.MainMenuScreen screens = session.bvp ();

			switch (session.b ().Menus.McType) {
			case 0:
				screens.Help ().OnLeave ();
				break;
			case 1:
				screens.Options ().a ();
				break;
			case 2:
				screens.Scores ().a ();
				break;
			case 3:
				screens.Statistics ().a ();
				break;
			}

			if (newBadge != null) {
				newBadge.UpdateAnimation (1f);
			}

			if (ars != null) {
				float phase;

				// FloatCompare.A advances pulseAngle by reference using the rate arR.QL times 2
				// divided by LayoutFactor, and returns the phase for this tick.
				phase = FloatCompare.A (ref pulseAngle, (float)arR.QL * 2f / LayoutFactor, out bool fast);
				// pulseHistory[0] is the last phase and [1] the one before. The frame flips when
				// the phase was falling and now rises, which is a trough, so the frame changes
				// once per pulse while the button is faintest.
				if (pulseHistory [1] > pulseHistory [0] && phase > pulseHistory [0]) {
					goOnlineFrame = 1 - goOnlineFrame;
				}

				// The alpha is the phase times 15, capped at 1. A phase of 0.03 gives 0.45 and 0.1
				// gives 1, so the button dims only close to the trough.
				float alpha = phase * LayoutFactor;
				if (alpha > 1f) {
					alpha = 1f;
				}

				// Textures are set only when the frame changes. Frame 0 uses the plain texture
				// with no insets, and frame 1 uses a picture with 10-unit left and right insets.
				if (goOnlineFrame != shownGoOnlineFrame) {
					if (goOnlineFrame == 0) {
						ars.SetTexture (session.bvp ().Menu ().B ().c (), 0);
						ars.SetPictureInsets (0f, 0f, 0f, 0f);
					}
					else
					{
						ars.SetPicture (session.bvp ().Menu ().B ().D (), true, 0.5f);
						ars.SetPictureInsets (10f, 0f, 10f, 0f);
					}
					shownGoOnlineFrame = goOnlineFrame;
				}

				ars.e (alpha);

				pulseHistory [1] = pulseHistory [0];
				pulseHistory [0] = phase;

				if (Platform2.IsDesktopOrUnset ()) {
					// On desktop, command PQ opens the games list, except when the active button
					// is of kind BEd or BEA.
					if (arR.A (InputCommand.PQ)) {
						MenuItem active = ars.o ().GetActiveButton (false);
						if (active == null || (active.Kind != MenuItem.MenuItemKind.BEd && active.Kind != MenuItem.MenuItemKind.BEA)) {
							OpenGamesList ();
						}
					}
				}
			}

			// The pulse object is created once, on the first tick that needs it, and reused after
			// that.
			if (!session.b ().Misc.StartedAGame && aSd != null && aSd.l () && aSd.k ()) {
				if (startPulse == null) {
					startPulse = new FloatCompare.D (arR, 10.0f, 0.6f, 0.4f, 0f);
				}
				aSd.e (startPulse.A ());
			}
		}

		/// <summary>
		/// Does nothing without aSD. Otherwise it selects the entry, stores the type and rebuilds
		/// the panel for it.
		/// </summary>
		public void SetMenuType (int menuType)
		{
			if (aSD == null) {
				return;
			}

			aSD.b (menuType);
			// Set without a change report, so the panel's type is kept here as the choice does.
			session.b ().Menus.McType = (sbyte)menuType;
			RebuildMenuPanel ();
		}

		/// <summary>
		/// Rebuilds the lower part of the menu panel. The last fixed button is aSK, else aSj, else
		/// aSf. Every item after it in the panel's first group is removed, and the chosen
		/// sub-screen then fills the panel. Each builder call is bracketed by A() and A(null) on
		/// the same screen.
		/// </summary>
		public void RebuildMenuPanel ()
		{
			var screens = session.bvp ();

			MenuItem last;
			if (aSK != null) {
				last = aSK;
			} else if (aSj != null) {
				last = aSj;
			} else {
				last = aSf;
			}
			if (last == null) {
				return;
			}

			Window panel = last.o ();
			if (panel == null) {
				return;
			}

			MenuItem item = panel.GetFirstGroup ().I ();
			if (item == null) {
				return;
			}
			// The walk starts at the group's I() item and removes each item behind the one it
			// steps back to, stopping at the fixed button. If that button is not in the group,
			// everything but the first item is removed.
			while (item.GetPrevious () != null && item != last) {
				item = item.GetPrevious ();
				panel.GetFirstGroup ().a (item.GetNext ());
			}

			// Mobile always uses McType 0, and picks one of four Help builders by tablet or phone
			// and by arR.al().
			if (Platform2.IsMobileDetected ()) {
				session.b ().Menus.McType = 0;
				if (Platform2.IsTabletDetected ()) {
					if (arR.al ()) {
						((EventListener)screens.Help ()).A ();
						screens.Help ().b (panel);
						((EventListener)screens.Help ()).A ((object)null);
					} else {
						((EventListener)screens.Help ()).A ();
						screens.Help ().C (panel);
						((EventListener)screens.Help ()).A ((object)null);
					}
				} else {
					if (arR.al ()) {
						((EventListener)screens.Help ()).A ();
						screens.Help ().a (panel);
						((EventListener)screens.Help ()).A ((object)null);
					} else {
						((EventListener)screens.Help ()).A ();
						screens.Help ().B (panel);
						((EventListener)screens.Help ()).A ((object)null);
					}
				}
			} else {
				switch (session.b ().Menus.McType) {
				case 0:
					((EventListener)screens.Help ()).A ();
					((App.Options.bx)screens.Help ()).A (panel);
					((EventListener)screens.Help ()).A ((object)null);
					break;
				case 1:
					((EventListener)screens.Options ()).A ();
					screens.Options ().A (panel);
					((EventListener)screens.Options ()).A ((object)null);
					break;
				case 2:
					((EventListener)screens.Scores ()).A ();
					screens.Scores ().A (panel);
					((EventListener)screens.Scores ()).A ((object)null);
					break;
				case 3:
					((EventListener)screens.Statistics ()).A ();
					screens.Statistics ().A (panel);
					((EventListener)screens.Statistics ()).A ((object)null);
					break;
				}
			}
		}

		public void OpenUserMenus ()
		{
			((EventListener)this).A ();
			// AlwaysLoadLastUser is cleared before the session calls and the state change to
			// UserMenus.
			session.A ().aeJ.AlwaysLoadLastUser = false;
			session.ae ();
			session.ac ();

			session.A (GameSession.GameState.UserMenus);

			if (Platform2.IsMobileDetected ()) {
				Yd.A (App.Options.bk.aFB, "");
			} else {
				Yd.A (App.Options.bk.aFb, null);
			}
		}

		/// <summary>
		/// Resolves the games-panel game to an index. It tries the saved code first. If the code is
		/// Unknown or does not resolve within range, it logs only when a real code was stored,
		/// saves games.BL() in its place and tries again. Index 0 is the last fallback, with a log
		/// entry.
		/// </summary>
		public int GetStartGameIndex ()
		{
			var misc = session.b ().Misc;

			int index = -1;
			if (misc.GamesPanelGameCode != Solitaire.Core.GenClass.GameCode.Unknown) {
				index = games.B (misc.GamesPanelGameCode, true);
			}
			if (index < 0 || index >= games.GameCount) {
				if (misc.GamesPanelGameCode != Solitaire.Core.GenClass.GameCode.Unknown) {
					Common.Log.e ("Misc games panel pos has a bad value of " +
					misc.GamesPanelGameCode.ToString () + ".");
				}

				// The replacement code is written back to the settings, so the next call finds it
				// directly.
				misc.GamesPanelGameCode = games.BL ();
				index = games.B (misc.GamesPanelGameCode, true);
			}
			if (index < 0 || index >= games.GameCount) {
				Common.Log.e ("Invalid game num " + index.ToString ());
				index = 0;
			}

			return index;
		}

		/// <summary>
		/// Labels arz with the current game's name. Optionally it rebuilds the panel. It then
		/// passes whether a game can be continued to both aSE and aSe.
		/// </summary>
		public void RefreshGameList (bool rebuildPanel)
		{
			if (arz != null) {
				arz.B (games.A (games.CurrentGame, false, true));
			}

			if (rebuildPanel) {
				RebuildMenuPanel ();
			}

			bool canContinue = games.a (false, true);
			if (aSE != null) {
				aSE.A (canContinue);
			}
			if (aSe != null) {
				aSe.A (canContinue);
			}
		}

		/// <summary>
		/// The three name getters differ only in the arguments given to games.A. GetGameNameByIndex
		/// first maps the session's saved game code at that position to a collection index.
		/// </summary>
		public string GetGameName (int index, MenuItem item = null)
		{
			return games.A (index, true, true);
		}

		public string GetGameNameNative (int index, MenuItem item = null)
		{
			return games.A (index, true, false);
		}

		public string GetGameNameByIndex (int index, MenuItem item = null)
		{
			return GetGameName (games.A (session.c ().GameCodes [index], true));
		}

		public bool IsAdOpen ()
		{
			return false;
		}

		public void OnPrepare ()
		{
		}

		public void OnRelease ()
		{
		}

		/// <summary>
		/// string.CompareTo compares by the current culture; null in first throws.
		/// </summary>
		static int CompareNames (string first, string second)
		{
			return first.CompareTo (second);
		}

		/// <summary>
		/// Acts only on choice BHE with a picker holding at least one selection. Each selected
		/// index that is in range and not yet saved adds its game code, unless the saved code list
		/// already has GameCount entries. The last added code becomes the current game; if none was
		/// added, the code stays null.
		/// </summary>
		public void OnGamePickerClosed (WindowInput.DialogChoice choice)
		{
			if (choice != WindowInput.DialogChoice.BHE) {
				return;
			}

			MenuItem picker = Yd.aD ();
			if (picker == null) {
				return;
			}
			if (picker.bB () < 1) {
				return;
			}

			string code = null;
			for (int i = 0; i < picker.bB (); i++) {
				int gameIndex = picker.E (i);
				if (gameIndex < 0 || gameIndex >= games.GameCount) {
					continue;
				}
				if (session.c ().GameCodes.Count >= games.GameCount) {
					continue;
				}

				bool found = false;
				for (int j = 0; j < session.c ().GameCodes.Count; j++) {
					if (StringUtil.A (session.c ().GameCodes [j], games.GameSetups [gameIndex].ajI.ToString ())) {
						found = true;
					}
				}
				if (!found) {
					code = games.GameSetups [gameIndex].ajI.ToString ();
					session.c ().GameCodes.Add (code);
				}
			}

			OnGameCodesChanged ();

			games.o (games.A (code, true));

			ApplyGameSelection ();
			LayoutGamePanel ();

			IsAdOpen ();
		}

		public void OnAttach ()
		{
		}

		public void OnDetach ()
		{
		}

		public void OnGameCodesChanged ()
		{
		}

		/// <summary>
		/// A click on art is applied after 0.3 seconds when Yd.S() is true. Otherwise it is applied
		/// on the next OnUpdate that has no queued command.
		/// </summary>
		public void ScheduleDeferredAction ()
		{
			if (Yd.S ()) {
				deferredActionTime = DateTime.Now.AddSeconds (0.3);
			} else {
				deferredActionTime = DateTime.Now;
			}
		}

		/// <summary>
		/// Stores the game under art's current selection as the panel code, keeps art's scroll so
		/// LayoutGamePanel can restore it, reselects that game and refreshes the list.
		/// </summary>
		void ApplyGamesPanelSelection ()
		{
			if (art == null) {
				return;
			}

			session.b ().Misc.GamesPanelGameCode = session.K ().i (art.bA ());

			gamesPanelScroll = (int)art.bc ();
			games.o (GetStartGameIndex ());

			ResumeAfterGame ();
		}

		public void ResumeAfterGame ()
		{
			RefreshGameList (true);

			// On desktop, when session.g().N() differs from session.k().A() and the latter is
			// false, session.H() gets A(false, 0, true) and then A(-1).
			if (Platform2.IsDesktopOrUnset () && session.g ().N () != session.k ().A () && !session.k ().A ()) {
				session.H ().A (false, 0, true);
				session.H ().A (-1);
			}

			// While the help state is showing, the screen switches to main and back to help,
			// entering the help state again.
			if (Yd.h () == App.Options.MainMenuScreen.StateHelp) {
				Yd.A (App.Options.MainMenuScreen.StateMain, null);
				Yd.A (App.Options.MainMenuScreen.StateHelp, null);
			}
		}

		/// <summary>
		/// Sizes the games list art and its frame aSl. Each game takes 40 units (60 on a phone with
		/// arR.al() false). The list starts at arY's top and is clamped to 10 above the first
		/// visible of arW, arw or else aru. For example, 12 games make 480; with Y 100 and a limit
		/// of 490, the height becomes 390.
		/// </summary>
		public void LayoutGamePanel ()
		{
			if (art == null) {
				return;
			}

			int NumDisplayedGameButtons = -3;
			if (Platform2.IsMobileDetected ()) {
				NumDisplayedGameButtons = -1;
			}

			if (art != null) {
				float start = 40.0f;
				if (Platform2.IsPhoneDetected ()) {
					if (arR.al ()) {
						start = 40f;
					} else {
						start = 60f;
					}
				}

				Engine.Dimension t;
				t = art.s ();
				t.H = games.GameCount * start;

				if (arY != null) {
					t.Y = arY.s ().Y;
				}

				float end = aru.s ().Y;
				if (arW != null && arW.l ()) {
					end = arW.s ().Y;
				} else if (arw != null && arw.l ()) {
					end = arw.s ().Y;
				}
				end -= 10.0f;

				if (t.Y + t.H >= end) {
					t.H = end - t.Y;
				}

				art.a (ref t);

				// The frame extends 4 above and 5 below the list. When arz exists, both are moved
				// so the frame starts at arz and the list starts 4 below it.
				if (aSl != null && aSl.l ()) {
					float topPad = 4.0f;
					float bottomPad = 5f;

					Engine.Dimension v = aSl.s ();
					v.Y = t.Y - topPad;
					v.H = t.H + topPad + bottomPad;
					aSl.a (ref v);

					if (arz != null) {
						v = aSl.s ();
						v.Y = arz.s ().Y;
						aSl.a (ref v);

						t = art.s ();
						t.Y = arz.s ().Y + topPad;
						art.a (ref t);
					}
				}

				// Up to 10 games get one button each. Longer lists pass -3 on desktop or -1 on
				// mobile as the displayed count.
				if (games.GameCount <= 10) {
					art.A (games.GameCount, games.GameCount, GetGameName);
				} else {
					art.A (games.GameCount, NumDisplayedGameButtons, GetGameName);
				}

				art.A (games.CurrentGame);
			}

			if (gamesPanelScroll >= 0) {
				art.h (gamesPanelScroll);
			}
		}

		/// <summary>
		/// Marks that a game was started, which ends the start-button pulse. It refuses with a
		/// message when the byte-array check fails. On a first play of a game with M().K() nonzero
		/// and m().a() false, it asks first; otherwise it starts at once. fromButton is not read.
		/// </summary>
		public void TryStartGame (bool fromButton = true)
		{
			session.b ().Misc.StartedAGame = true;

			if (!Utility.CheckByteArrayAllowed (false)) {
				Yd.B ("This game is not configured for release.\n\n" +
				 "Please contact the developer.");
			} else if (session.B().F ().GameOptions.NumPlays == 0 &&
			 (!session.m ().a ()) && session.M ().K () != 0) {
				Yd.b (null, Tutorials.Localizer.D ("Main_LearnGamePrompt")?.GetText (), OnStartConfirmed);
			} else {
				BeginNewGame ();
			}
		}

		/// <summary>
		/// NumPlays is raised from 0 to 1 whatever the answer, so the learn prompt is not repeated
		/// for that game. BHE calls session.M().L(); any other answer starts a normal game.
		/// </summary>
		public void OnStartConfirmed (WindowInput.DialogChoice choice)
		{
			if (session.B().F ().GameOptions.NumPlays == 0) {
				session.B().F ().GameOptions.NumPlays = 1;
			}

			if (choice != WindowInput.DialogChoice.BHE) {
				BeginNewGame ();
				return;
			}

			session.M ().L ();
		}

		/// <summary>
		/// A fresh deal: it prepares state, opens the game through StartGameSession without
		/// resuming and with seed 0, then starts the session parts and clears GameStartedWithSeed.
		/// </summary>
		public void BeginNewGame ()
		{
			session.bvp ().Menu ().aFH.E ();

			session.R ().d (false);
			PrepareGameState ();
			StartGameSession (false, 0u);

			session.l ().Start ();
			session.N ().a ();
			session.M ().c ();

			games.CurrentGameState.aKb.GameStartedWithSeed = false;
		}

		public void PrepareGameState ()
		{
			session.R ().d (false);

			if (games.a (false, false) && games.e (true) && !games.CurrentGameState.aKB) {
				session.n ().A (false, true);
			}

			session.B().E ();
		}

		/// <summary>
		/// Seed 0 is ignored. The game index is passed explicitly because StartGameSession zeroes
		/// the seed whenever no index is given.
		/// </summary>
		public void ContinueSeededGame (uint seed)
		{
			if (seed == 0u) {
				return;
			}

			if (games.bo () && games.a (false, true) && games.e (true) &&
			 (!games.CurrentGameState.aKB)) {
				session.n ().A (false, true);
			}

			session.B().E ();
			StartGameSession (false, seed, true, GetStartGameIndex ());

			session.l ().Start ();
			session.N ().a ();
			session.M ().c ();

			games.CurrentGameState.aKb.GameStartedWithSeed = true;
		}

		/// <summary>
		/// Reopens the saved game with resume true; it uses Restart where a new game uses Start.
		/// </summary>
		public void ResumeGame ()
		{
			session.bvp ().Menu ().aFH.E ();

			StartGameSession (true, 0u);

			session.l ().Restart ();
			session.N ().B ();
		}

		public void OpenNewGame ()
		{
			StartNewGame ((sbyte)1);
		}

		/// <summary>
		/// refresh 1 always refreshes the game list. A negative value refreshes only when Yd.n() is
		/// true and the main state is showing. 0 and values above 1 never refresh.
		/// </summary>
		public void StartNewGame (sbyte refresh = -1)
		{
			session.l ().Restart ();
			session.N ().B ();

			if (!session.M ().b ()) {
				session.n ().A (false, true);
			}

			session.B().E ();

			// Play count and game state are reset before the session parts are restarted.
			games.CurrentGameState.aKb.NumPlays = 0;
			games.e (true);

			session.l ().Start ();
			session.N ().a ();
			session.M ().c ();

			games.bA ();
			games.g (true);

			if (refresh == 1 || (refresh < 0 && Yd.n () &&
			((Context)session.bvp ()).f () == App.Options.MainMenuScreen.StateMain)) {
				RefreshGameList (true);
				if (session.b ().Menus.McType == 2) {
					((EventListener)session.bvp ().Scores ()).A ((object)null);
				}
			}

			session.N ().Hj = -1;
		}

		/// <summary>
		/// Shared start path for new, seeded and resumed games. Without a requested index it uses
		/// GetStartGameIndex and forces the seed to 0. When K().bo() is false, the current game is
		/// used instead of either.
		/// </summary>
		public void StartGameSession (bool resume, uint seed, bool switchScreen = true, int requestedGame = -1)
		{
			int gameIndex;
			if (requestedGame < 0) {
				gameIndex = GetStartGameIndex ();
			} else {
				gameIndex = requestedGame;
			}
			if (requestedGame < 0) {
				seed = 0u;
			}

			// Mobile switches to the in-game state; other platforms call Yd.A with -1.
			if (switchScreen) {
				if (Platform2.IsMobileDetected ()) {
					Yd.A (App.Options.MainMenuScreen.StateInGame, null);
				} else {
					Yd.A ((sbyte)-1);
				}
			}

			if (!session.K ().bo ()) {
				gameIndex = games.CurrentGame;
			}
			ApplyGameStart (gameIndex, resume, seed);

			session.P ().a (true);

			if (session.K ().bo () && !Yd.H () && !startedOnce) {
				startedOnce = true;
			}

			session.r ().A ((sbyte)0);

			session.bvp ().Help ().ComputeAutoplayOptions ();

			session.h ().d ();

			if (Platform2.IsMobileDetected ()) {
				session.bvp ().Credits ().d ();
				session.bvp ().Sounds ().D ();
			}

			session.Q ().J ();

			// A resumed tutorial game calls session.M().A(2) unless M().b() is already true.
			if (resume && games.CurrentGameState.aKb.TutorialGame && !session.M ().b ()) {
				session.M ().A ((sbyte)2);
			}

			session.N ().Hj = -1;

			session.bvp ().Help ().ReleaseLayout ();
		}

		/// <summary>
		/// Sets the Playing state and the game, then deals. With resume, games.e(false) reports
		/// whether a saved game was restored. If it was not, a new deal is made with the given
		/// seed, or with null when the seed is 0. The game is validated last.
		/// </summary>
		public void ApplyGameStart (int gameIndex, bool resume, uint seed)
		{
			session.A (GameSession.GameState.Playing);
			if (session.o () != null) {
				session.o ().a (-1);
			}

			session.F (false);

			session.p ().E ();

			if (Platform2.IsEditor ()) {
				session.y ();
			}

			games.o (gameIndex);

			if (Platform2.IsMobileDetected ()) {
				if (arR.Qb != null && arR.Qb.T ()) {
					Common.Log.e ("Lighting was on.");
					arR.Qb.U ();
				}
			}

			bool resumed = false;
			if (resume) {
				games.a (false, null);
				resumed = games.e (false);
			}

			if (!resumed) {
				if (seed == 0) {
					games.a (true, null);
				} else {
					games.a (true, seed);
				}
			}

			if (games.bo () && (!session.M ().b ()) && (!session.R ().I ())) {
				games.Ba ();
			}

			if (Platform2.IsMobileDetected ()) {
				session.bvp ().Sounds ().D ();
			}

			games.ValidateGameOrQuit ("main menu start game", true);
		}

		public void OpenOptions ()
		{
			Yd.A (App.Options.MainMenuScreen.StateAbout, null);
		}

		public void OpenGamesList ()
		{
			Yd.A (App.Options.bK.aeK, null);
		}

		/// <summary>
		/// Builds the desktop "more" menu. "Share" appears only when session.w() is true, and
		/// "Exit" appears everywhere except Tizen.
		/// </summary>
		public void ShowMoreMenu ()
		{
			var items = new List<WindowInput.bnd> ();
			items.Add (new WindowInput.bnd ("Awards", OnAwardsMenuItem));
			items.Add (new WindowInput.bnd ("Videos", OnVideosMenuItem));
			items.Add (new WindowInput.bnd ("Tips", OnTipsMenuItem));
			items.Add (new WindowInput.bnd ("DLC", OnDlcMenuItem));
			if (session.w ()) {
				items.Add (new WindowInput.bnd ("Share", OnShareMenuItem));
			}
			items.Add (new WindowInput.bnd ("Other Games", OnOtherGamesMenuItem));
			items.Add (new WindowInput.bnd ("Player: " + session.a ().A (true), OnPlayerMenuItem));
			items.Add (new WindowInput.bnd ("About", OnAboutMenuItem));
			if (!Platform2.IsTizen ()) {
				items.Add (new WindowInput.bnd ("Exit", OnExitMenuItem));
			}
			Yd.A (items);

			// The menu opens at aSL's position only when it would end above 480. For example, a
			// height of 300 at Y 150 reaches 450 and fits; at Y 200 only X is taken and the menu
			// keeps its own Y.
			if (Yd.aM () != null) {
				Microsoft.Xna.Framework.Vector2 position = aSL.y ();
				if (Yd.aM ().GetBoundsCopy ().H + position.Y < 480f) {
					Yd.aM ().SetPositionVector (aSL.y ());
				} else {
					Yd.aM ().SetPosition (aSL.y ().X, Yd.aM ().GetBoundsCopy ().Y);
				}
			}
		}

		public void OpenProfile ()
		{
			Yd.A (App.Options.bn.aGI, null);
		}

		public void OpenDlcStore ()
		{
			// A value of 2 ends the DLC badge condition, which requires a value below 2.
			session.b ().ClickedDlcButton = 2;

			Yd.A (App.Options.MainMenuScreen.StateDlcOverview, null);
		}

		public void OpenVideos ()
		{
			Yd.A (App.Options.MainMenuScreen.StateVideos, null);
		}

		public void OpenAwards ()
		{
			((Context)session.bvp ()).A (App.Options.MainMenuScreen.StateAwards, (object)null);
		}

		/// <summary>
		/// When already unlocked, the share runs directly without a prompt. Otherwise the offer is
		/// marked as shown, which ends IsShareUnlockPending for this instance. The message
		/// recommends sharing when ShareCounter.A() is 0, and asks for verification otherwise.
		/// </summary>
		public void PromptShareUnlock ()
		{
			if ((bool)session.C ().AlgerianPatienceUnlocked) {
				OnShareConfirmed (WindowInput.DialogChoice.BHE);
			} else {
				shareUnlockOffered = true;

				string message;
				string gameName = "'" + Tutorials.Localizer.D ("GN_AlgerianPatience")?.GetText () + "'";
				var shares = new App.Options.ShareCounter (arR, session.e ().akU);
				if (shares.A () == 0) {
					message = Tutorials.Localizer.A ("Recommend_ShareUnlockRecommend", gameName, GameConstants.LocalizedTitle ());
				} else {
					message = Tutorials.Localizer.A ("Recommend_ShareUnlockVerify", gameName);
				}
				Yd.B (null, message, OnShareConfirmed);
			}
		}

		/// <summary>
		/// Runs only on BHE. An already unlocked game sends the request with baP 0 and no bap text.
		/// shareRequested makes the next OnEnter count the shares.
		/// </summary>
		void OnShareConfirmed (WindowInput.DialogChoice choice)
		{
			if (choice != WindowInput.DialogChoice.BHE) {
				return;
			}

			EnsureAdBrowser ();

			var request = new cW.buq () {
				bam = adBrowser.c (), ban = true, bao = true, baP = 2, bap = "unlock Algerian Patience"
			};
			if ((bool)session.C ().AlgerianPatienceUnlocked) {
				request.baP = 0;
				request.bap = null;
			}
			shareRequested = true;
			session.bvp ().Mouse ().A (request, OnShareFinished);
		}

		/// <summary>
		/// Handles only message Yc while the session is in the main menu state. It forwards to the
		/// Help or Statistics screen by McType. It then draws the new badge on the first button
		/// whose condition holds, in this order: BNy on aSj, share on aSH, videos on aSG, tips on
		/// aSh, games on aSi, DLC on aSI.
		/// </summary>
		public override void OnNavigate (Message message)
		{
			if (message != Message.Yc) {
				return;
			}

			if (session.v () != GameSession.GameState.MainMenu) {
				return;
			}

			App.Options.MainMenuScreen screens = session.bvp();
			if (session.b ().Menus.McType == 0)
			{
				((EventListener)screens.Help()).A(message);
			}
			else if (session.b ().Menus.McType == 3)
			{
				((EventListener)screens.Statistics()).A(message);
			}

			if (newBadge != null && newBadge.IsGraphicsCreated ()) {
				var awards = session.A ().aej;
				var options = session.b ();

				bool positioned = false;
				if (awards?.BNy ?? false) {
					PositionTipPopup (aSj);
					positioned = true;
				}
				if (!positioned && IsShareUnlockPending ()) {
					PositionTipPopup (aSH);
					positioned = true;
				}
				if (!positioned && options.ClickedVideoButton < 0) {
					PositionTipPopup (aSG);
					positioned = true;
				}
				if (!positioned && options.ClickedTipsButton < 0) {
					PositionTipPopup (aSh);
					positioned = true;
				}
				if (!positioned && options.ClickedGamesButton < 0) {
					PositionTipPopup (aSi);
					positioned = true;
				}
				// Unlike ShowNewBadge, aSI visibility is not checked here; PositionTipPopup
				// returns for a hidden item.
				if (!positioned && session.a ().afx >= 30 && options.ClickedDlcButton < 2) {
					PositionTipPopup (aSI);
					positioned = true;
				}
			}
		}

		/// <summary>
		/// Draws the badge at the top-right corner of a visible item. The size index from Yd.B()
		/// selects from the five-entry badge arrays, so it must be 0 to 4. For example, with size 0
		/// and an item at X 100, W 80, Y 50, the badge gets X about 153.3, W 40, Y 38 and H 30
		/// before width scaling.
		/// </summary>
		public void PositionTipPopup(MenuItem item)
		{
			if (newBadge == null)
			{
				return;
			}
			if (item == null || !item.l ())
			{
				return;
			}

			// On desktop the draw is wrapped in arR.Qb.f(true) before and aK() after.
			if (!Platform2.IsMobileDetected ()) {
				arR.Qb.f (true);
			}

			int size = (int)Yd.B();
			Engine.Dimension t = item.x();
			t.X += t.W - badgeWidths[size] / badgeWidthDivisors[size];
			t.W = badgeWidths[size];
			t.Y -= badgeHeights[size] / badgeHeightDivisors[size];
			t.H = badgeHeights[size];
			float centreX = t.baX;
			// The width is scaled by arR.QB.tQ around the badge's centre. With the example above
			// and tQ 1.5, W becomes 60 and X about 143.3.
			t.W *= arR.QB.tQ;
			t.X = centreX - t.W / 2.0f;
			newBadge.SetDrawArea (ref t);
			newBadge.DrawAll ();

			if (!Platform2.IsMobileDetected()) {
				arR.Qb.aK ();
			}
		}

		/// <summary>
		/// Nine general tips, plus 4 desktop or 3 mobile tips, plus one device-mode tip on touch
		/// devices. This gives 13 or 14 on desktop and 12 or 13 on mobile.
		/// </summary>
		public int GetTipCount ()
		{
			int count;

			count = 9; // General tips.

			if (Platform2.IsDesktopOrUnset ()) { // Desktop tips.
				count += 4;
			} else { // Mobile tips.
				count += 3;
			}

			if (Platform2.IsTouchDevice ()) {
				count += 1;
			}

			return count;
		}

		/// <summary>
		/// Maps a tip index to its title; out-of-range numbers fall back to tip 0 with a log entry.
		/// The device-mode tip is always the last index, 13 on desktop or 12 on mobile. An index
		/// that matches no branch returns empty text.
		/// </summary>
		LocalizedText GetTipTitle (int tipNum)
		{
			if (tipNum < 0 || tipNum >= GetTipCount()) {
				Common.Log.e ("Bad tip num " + tipNum.ToString () + " (" + GetTipCount().ToString () + ").");
				tipNum = 0;
			}

			// General tips.
			if (tipNum == 0) {
				return Tutorials.Localizer.D ("Tips_Title_GameSpeeds");
			}
			if (tipNum == 1) {
				return Tutorials.Localizer.D ("Tips_Title_ColoredDecks");
			}
			if (tipNum == 2) {
				return Tutorials.Localizer.D ("Tips_Title_Tutorials");
			}
			if (tipNum == 3) {
				return Tutorials.Localizer.D ("Tips_Title_Backgrounds");
			}
			if (tipNum == 4) {
				return Tutorials.Localizer.D ("Tips_Title_Startup");
			}
			if (tipNum == 5) {
				return Tutorials.Localizer.D ("Tips_Title_Alignment");
			}
			if (tipNum == 6) {
				return Tutorials.Localizer.D ("Tips_Title_CardBacks");
			}
			if (tipNum == 7) {
				return Tutorials.Localizer.D ("Tips_Title_WhatsNew");
			}
			if (tipNum == 8) {
				return Tutorials.Localizer.D ("Tips_Title_Platforms");
			}

			if (Platform2.IsDesktopOrUnset ()) { // Desktop tips.
				if (tipNum == 9) {
					return Tutorials.Localizer.D ("Tips_Title_Cameras_Desktop");
				}
				if (tipNum == 10) {
					return Tutorials.Localizer.D ("Tips_Title_CreateDecks_Desktop");
				}
				if (tipNum == 11) {
					return Tutorials.Localizer.D ("Tips_Title_Modes_Desktop");
				}
				if (tipNum == 12) {
					return Tutorials.Localizer.D ("Tips_Title_Keys_Desktop");
				}
			} else { // Mobile tips.
				if (tipNum == 9) {
					return Tutorials.Localizer.D ("Tips_Title_Rotation_Mobile");
				}
				if (tipNum == 10) {
					return Tutorials.Localizer.D ("Tips_Title_ScreenSize_Mobile");
				}
				if (tipNum == 11) {
					return Tutorials.Localizer.D ("Tips_Title_Brightness_Mobile");
				}
			}

			if (Platform2.IsTouchDevice ()) {
				int deviceModeTip;
				if (Platform2.IsDesktopOrUnset ()) { // Desktop tips.
					deviceModeTip = 13;
				} else { // Mobile tips.
					deviceModeTip = 12;
				}
				if (tipNum == deviceModeTip) {
					return Tutorials.Localizer.D ("Tips_Title_DeviceMode");
				}
			}

			Common.Log.e ("Unsupported num " + tipNum.ToString () + ".");
			return new LocalizedText ("");
		}

		/// <summary>
		/// Uses the same index map as GetTipTitle. Tips 3 and 6 keep one title but have separate
		/// desktop and mobile texts.
		/// </summary>
		LocalizedText GetTipText (int tipNum)
		{
			if (tipNum < 0 || tipNum >= GetTipCount ()) {
				Common.Log.e ("Bad tip num " + tipNum.ToString () + " (" + GetTipCount().ToString () + ").");
				tipNum = 0;
			}

			// General tips.
			if (tipNum == 0) {
				return Tutorials.Localizer.D ("Tips_GameSpeeds");
			}
			if (tipNum == 1) {
				return Tutorials.Localizer.D ("Tips_ColoredDecks");
			}
			if (tipNum == 2) {
				return Tutorials.Localizer.D ("Tips_Tutorials");
			}
			if (tipNum == 3) {
				if (Platform2.IsDesktopOrUnset ()) { // Desktop tips.
					return Tutorials.Localizer.D ("Tips_Backgrounds_Desktop");
				} else { // Mobile tips.
					return Tutorials.Localizer.D ("Tips_Backgrounds_Mobile");
				}
			}
			if (tipNum == 4) {
				return Tutorials.Localizer.D ("Tips_Startup");
			}
			if (tipNum == 5) {
				return Tutorials.Localizer.D ("Tips_Alignment");
			}
			if (tipNum == 6) {
				if (Platform2.IsDesktopOrUnset ()) { // Desktop tips.
					return Tutorials.Localizer.D ("Tips_CardBacks_Desktop");
				} else { // Mobile tips.
					return Tutorials.Localizer.D ("Tips_CardBacks_Mobile");
				}
			}
			if (tipNum == 7) {
				return Tutorials.Localizer.D ("Tips_WhatsNew");
			}
			if (tipNum == 8) {
				return Tutorials.Localizer.D ("Tips_Platforms");
			}

			if (Platform2.IsDesktopOrUnset ()) { // Desktop tips.
				if (tipNum == 9) {
					return Tutorials.Localizer.D ("Tips_Cameras_Desktop");
				}
				if (tipNum == 10) {
					return Tutorials.Localizer.D ("Tips_CreateDecks_Desktop");
				}
				if (tipNum == 11) {
					return Tutorials.Localizer.D ("Tips_Modes_Desktop");
				}
				if (tipNum == 12) {
					return Tutorials.Localizer.D ("Tips_Keys_Desktop");
				}
			} else { // Mobile tips.
				if (tipNum == 9) {
					return Tutorials.Localizer.D ("Tips_Rotation_Mobile");
				}
				if (tipNum == 10) {
					return Tutorials.Localizer.D ("Tips_ScreenSize_Mobile");
				}
				if (tipNum == 11) {
					return Tutorials.Localizer.D ("Tips_Brightness_Mobile");
				}
			}

			if (Platform2.IsTouchDevice ()) {
				int deviceModeTip;
				if (Platform2.IsDesktopOrUnset ()) { // Desktop tips.
					deviceModeTip = 13;
				} else { // Mobile tips.
					deviceModeTip = 12;
				}
				if (tipNum == deviceModeTip) {
					return Tutorials.Localizer.D ("Tips_DeviceMode");
				}
			}

			Common.Log.e ("Unsupported num " + tipNum.ToString () + ".");
			return new LocalizedText ("");
		}

		/// <summary>
		/// Ignored while Yd.af() is true. Otherwise it advances and wraps to 0 past the last tip,
		/// so on mobile without touch, tip 11 goes to 0.
		/// </summary>
		public void NextTip ()
		{
			if (Yd.af ()) {
				return;
			}

			session.b ().CurrentTipNum++;

			if (session.b ().CurrentTipNum >= GetTipCount ()) {
				session.b ().CurrentTipNum = 0;
			}

			ShowTipDialog ();
		}

		/// <summary>
		/// BHE steps back and wraps to the last tip, and BHF steps forward and wraps to 0. Any
		/// other choice leaves the tip number as it is and shows no further dialog.
		/// </summary>
		public void OnTipDialogResult (WindowInput.DialogChoice choice)
		{
			if (choice == WindowInput.DialogChoice.BHE) {
				session.b ().CurrentTipNum--;
				if (session.b ().CurrentTipNum < 0) {
					session.b ().CurrentTipNum = GetTipCount () - 1;
				}

				ShowTipDialog ();
			} else if (choice == WindowInput.DialogChoice.BHF) {
				session.b ().CurrentTipNum++;
				if (session.b ().CurrentTipNum >= GetTipCount ()) {
					session.b ().CurrentTipNum = 0;
				}

				ShowTipDialog ();
			}
		}

		public void ShowTipDialog ()
		{
			Yd.a (Tutorials.Localizer.D ("Common_PreviousShort")?.GetText (),
			Tutorials.Localizer.D ("Common_NextShort")?.GetText (),
			Tutorials.Localizer.D ("Common_ButtonDone")?.GetText ());

			// The dialog size is chosen by layout: 640 by 430 on phones, 520 by 220 on tablets
			// with arR.al() true, 420 by 350 on tablets with arR.aM() true, otherwise 480 by 240.
			if (Platform2.IsPhoneDetected ()) {
				Yd.C (640f, 430f);
			} else if (Platform2.IsTabletDetected () && arR.al ()) {
				Yd.C (520f, 220f);
			} else if (Platform2.IsTabletDetected () && arR.aM ()) {
				Yd.C (420f, 350f);
			} else {
				Yd.C (480f, 240f);
			}
			Yd.C (GetTipTitle (session.b ().CurrentTipNum)?.GetText (), GetTipText (session.b ().CurrentTipNum)?.GetText (), OnTipDialogResult);
			Yd.ab ().aG ();
			Yd.q ();
		}

		/// <summary>
		/// Prepares the shared ad browser, hands it to the ads screen and loads the page for the
		/// current player, then switches to the ads state. A games counter below 0 is set to 0,
		/// which ends the games badge condition.
		/// </summary>
		public void OpenGameAds ()
		{
			EnsureAdBrowser ();
			adBrowser.A ();

			var adsScreen = session.bvp ().Friends ();
			Common.Log.B (adsScreen != null, "No game ads CC.");
			adsScreen.A (adBrowser);
			adsScreen.B ();
			adsScreen.A (false);
			adBrowser.A ("https://games.example/solitaire/iga/", "Solitaire_Linux",
			 (session.a ()).A (true));

			if (session.b ().ClickedGamesButton < 0) {
				session.b ().ClickedGamesButton = 0;
				Common.Log.e ("There is no new ad.");
			}
			// The ad-number holder is created once and then kept in the settings, so the browser
			// continues from the stored number.
			if (session.b ().Misc.GameAdNum == null) {
				session.b ().Misc.GameAdNum = new Engine.IntHolder (0);
			}
			adBrowser.A (session.b ().Misc.GameAdNum);

			Yd.A (App.Options.MainMenuScreen.StateAds, null);
		}

		/// <summary>
		/// Creates the browser on first use only. OnShareConfirmed, OpenGameAds and GetAdBrowser
		/// all share this instance.
		/// </summary>
		void EnsureAdBrowser ()
		{
			if (adBrowser != null) {
				return;
			}

			bool show = true;

			adBrowser = new App.Options.bD (arR, App.Options.bD.bqh.BmC, show, App.Options.bp.agW);
		}

		public App.Options.bD GetAdBrowser ()
		{
			EnsureAdBrowser ();
			return adBrowser;
		}

		void GoOnline ()
		{
			session.A (true, false);

			App.Options.bE.A (arR, Yd, Tutorials.Localizer.D ("Misc_GoOnline")?.GetText (), null, App.Options.bE.bqt.Bmx, App.Options.bE.bqu.BmZ);
		}

		public void ExitGame ()
		{
			FloatCompare.A (arR);
		}

		public void OpenCredits ()
		{
			Yd.A (App.Options.MainMenuScreen.StateFinish, null);
		}

		/// <summary>
		/// The scale is 1.2 only on mobile with arR.al() true, and 1 otherwise.
		/// </summary>
		float GetMenuScale ()
		{
			if (!Platform2.IsMobileDetected ()) {
				return 1f;
			}
			if (!arR.al ()) {
				return 1f;
			}

			return 1.2f;
		}

		/// <summary>
		/// BHE chooses native names and any other answer chooses English. Names are rebuilt and the
		/// layout refreshed only when the setting actually changes.
		/// </summary>
		void OnGameNamesChoice (WindowInput.DialogChoice choice)
		{
			bool wasEnglish = session.b ().Misc.ShowGameNamesInEnglish;
			if (choice == WindowInput.DialogChoice.BHE) {
				session.b ().Misc.ShowGameNamesInEnglish = false;
			} else {
				session.b ().Misc.ShowGameNamesInEnglish = true;
			}

			if (session.b ().Misc.ShowGameNamesInEnglish != wasEnglish) {
				games.BK ();
				RefreshLayout (true);
			}
		}

		/// <summary>
		/// Stores the selected entry's index as the new menu type; the panel is rebuilt when aSD's
		/// click reaches OnButtonClicked.
		/// </summary>
		void OnMenuTypeSelected (MenuItem item)
		{
			session.b ().Menus.McType = (sbyte)item.BF ();
		}

		/// <summary>
		/// Each "more" menu handler calls Yd.ak() before running the same action as the matching
		/// button.
		/// </summary>
		void OnAwardsMenuItem ()
		{
			Yd.ak ();
			OpenAwards ();
		}

		void OnVideosMenuItem ()
		{
			Yd.ak ();
			OpenVideos ();
		}

		void OnTipsMenuItem ()
		{
			Yd.ak ();
			NextTip ();
		}

		void OnDlcMenuItem ()
		{
			Yd.ak ();
			OpenDlcStore ();
		}

		void OnShareMenuItem ()
		{
			Yd.ak ();
			PromptShareUnlock ();
		}

		void OnOtherGamesMenuItem ()
		{
			Yd.ak ();
			OpenGameAds ();
		}

		void OnPlayerMenuItem ()
		{
			Yd.ak ();
			OpenUserMenus ();
		}

		void OnAboutMenuItem ()
		{
			Yd.ak ();
			OpenOptions ();
		}

		void OnExitMenuItem()
		{
			Yd.ak ();
			ExitGame ();
		}

		void OnShareFinished (bool success)
		{
			session.O ().a (true);
			// Back from the share service the menu is entered again, which checks the unlock.
			((EventListener)this).A ((object)null);
		}

		// Names other classes call these under.
		public void A (int menuType) => SetMenuType (menuType);
		public void A (sbyte refresh) => StartNewGame (refresh);
		public void A (uint seed) => ContinueSeededGame (seed);
		public void A (int gameIndex, bool resume, uint seed) => ApplyGameStart (gameIndex, resume, seed);
		public void B (bool fromButton) => TryStartGame (fromButton);
		public void b () => HideNewBadge ();
		public void N () => OpenNewGame ();
		public void n () => ResumeAfterGame ();
		public bool IsWebBrowserControlVisible () => IsAdOpen ();

		/// <summary>
		/// Set once in the constructor; every settings lookup in the class goes through it.
		/// </summary>
		GameSession session;

		/// <summary>
		/// Re-read in OnEnter, so it always reflects the session's current collection after entry.
		/// </summary>
		Solitaire.Core.GenClass games;

		int gamesPanelScroll;

		Engine.IntHolder counter;

		/// <summary>
		/// [0] holds the latest pulse phase and [1] the previous one; together they detect the
		/// trough in UpdateMenuAnimation.
		/// </summary>
		float[] pulseHistory = new float[2];

		float pulseAngle;

		/// <summary>
		/// goOnlineFrame is 0 or 1. shownGoOnlineFrame is the frame last applied, or -1 to force
		/// the next one to be applied.
		/// </summary>
		int goOnlineFrame;
		int shownGoOnlineFrame;

		PictureSheet newBadge;

		FloatCompare.D startPulse;

		/// <summary>
		/// firstRefresh makes only the first RefreshLayout randomise the go-online frame.
		/// </summary>
		bool firstRefresh;
		bool startedOnce;

		/// <summary>
		/// At most one command is pending; a later click before OnUpdate replaces an earlier one.
		/// </summary>
		ButtonCommand pendingCommand;
		bool shareUnlockOffered;
		/// <summary>
		/// Set when a share request is sent; OnEnter checks for an unlock only while it is true.
		/// </summary>
		bool shareRequested;

		App.Options.bD adBrowser;

		/// <summary>
		/// Badge size tables indexed by Yd.B(). All four arrays have five entries, and each badge
		/// divisor is paired with the size at the same index.
		/// </summary>
		readonly float[] badgeWidths = new float[]{40.0f, 90.0f, 60.0f, 60.0f, 50.0f};
		/// <summary>
		/// Used as the pulse rate divisor, the alpha multiplier and the spacing argument passed to
		/// MenuItem.A when buttons are arranged.
		/// </summary>
		const float LayoutFactor = 15.0f;
		/// <summary>
		/// Same value as the 30 compared with afx for the DLC badge in ShowNewBadge and OnNavigate.
		/// </summary>
		const int DlcMinPlays = 30;
		readonly float[] badgeWidthDivisors = new float[]{1.5f, 1.2f, 1.2f, 1.2f, 1.5f};
		readonly float[] badgeHeights = new float[]{30.0f, 50.0f, 70.0f, 35.0f, 50.0f};
		readonly float[] badgeHeightDivisors = new float[]{2.5f, 2.5f, 3.2f, 2.5f, 2.5f};
		/// <summary>
		/// Same value as the 20 compared with afx in UpdateShareButtonState and
		/// IsShareUnlockPending.
		/// </summary>
		const int ShareMinPlays = 20;

		/// <summary>
		/// Null when no games-panel selection is waiting; otherwise the time after which OnUpdate
		/// applies it.
		/// </summary>
		DateTime? deferredActionTime;

		GameSession GetSession ()
		{
			return session;
		}

		/// <summary>
		/// One entry of the LayoutButtons table: the button, which edge stays fixed, and an
		/// optional height factor that is ignored at 0.1 or below.
		/// </summary>
		private class ButtonBinding
		{
			public MenuItem Button;
			public FontFace.RenderAlign Anchor;
			public float ScaleFactor;
		}
	}
}
