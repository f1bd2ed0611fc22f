using System.Collections.Generic;
using System.Reflection;
using App.Menus;
using App.Options;
using App.Pictures;
using Common;
using Tutorials;
using Xunit;

namespace Game.Tests {
	/// <summary>
	/// The session, the page registry, the languages, and the options, player, camera and deck
	/// pages, driven through their own handlers as the windows drive them.
	/// </summary>
	[Collection("Game")]
	public class PagesTests {
		private readonly GameFixture fixture;
		private readonly GameSession session;
		private readonly App.Options.MainMenuScreen screens;
		private readonly Desktop desktop;

		public PagesTests(GameFixture fixture) {
			this.fixture = fixture;
			session = fixture.Session;
			screens = session.bvp();
			desktop = screens.GetOwnerDesktop();
		}

		private void Open(CacheKey key) {
			desktop.A(key, null);
			fixture.Frames(2);
			Assert.Equal(key, desktop.h());
		}

		private void BackToMainMenu() {
			desktop.A(App.Options.MainMenuScreen.StateMain, null);
			fixture.Frames(2);
			Assert.Equal(GameSession.GameState.MainMenu, session.GetState());
		}

		private static MenuItem.ChangeRecord Change(MenuItem item) {
			return new MenuItem.ChangeRecord { Bed = item };
		}

		[Fact]
		public void SessionBuildsItsPartsAndTheRegistryRegistersEveryStateKey() {
			object[] parts = { session.K(), session.B(), session.a(), session.h(), session.o(), session.Y(), session.g(), session.H(),
				session.L(), session.M(), session.m(), session.R(), session.N(), session.l(), session.Q(), session.q(), session.P(),
				session.r(), session.n(), session.s(), session.k(), session.F(), session.D(false), screens };
			Assert.All(parts, Assert.NotNull);
			foreach (FieldInfo field in typeof(App.Options.MainMenuScreen).GetFields(BindingFlags.Public | BindingFlags.Static)) {
				if (field.FieldType == typeof(CacheKey) && field.Name != "StateNone" && field.Name != "StateGame" && field.Name != "StateDesign") {
					Assert.True(screens.HasPage((CacheKey)field.GetValue(null)), field.Name);
				}
			}
			CacheKey[] managerKeys = { bK.aeK, bK.aek, bK.ael, bK.aem, bK.aeM, bK.aeN, bK.aeO, bk.aFb, bk.aFB, CountryFlags.CacheKey, bn.aGI, bn.aGi };
			Assert.All(managerKeys, key => Assert.True(screens.HasPage(key), key.ToString()));
		}

		[Fact]
		public void AGlossaryEntryOpensOnTheScreen() {
			screens.Options().ShowGlossaryEntry(0);
			Engine.Dimension dialog = desktop.Screen.GetDialogWindow().Bounds;
			Assert.True(dialog.Y >= 0f && dialog.Y + dialog.H <= 480f, dialog.ToString());
			desktop.Screen.CloseDialog(WindowInput.DialogChoice.Cancel, false);
		}

		[Fact]
		public void TheFrenchTextsShowAndFallBackToEnglishKeyByKey() {
			int english = Localizer.i();
			int french = english == 0 ? 1 : 0;
			Assert.Equal(2, Localizer.G());
			Assert.Equal("French", Localizer.A(french));
			Localizer.C(french);
			try {
				Assert.Equal("Options générales", Localizer.D("Options_MainTitle").GetText());
				Assert.Equal("New game", Localizer.D("Keys_NewGame").GetText());
			} finally {
				Localizer.C(english);
			}
		}

		[Fact]
		public void LocalizerFindsKeysFormatsArgumentsAndReadsLists() {
			Assert.Equal("Player: Ann", Localizer.A("Main_PlayerName", "Ann"));
			Assert.Equal("On", Localizer.B("Common_OffOnList", 1).GetText());
			Assert.Equal("No_Such_Key", Localizer.D("No_Such_Key").GetText());
			Assert.Equal("fallback", Localizer.B("No_Such_Key", "fallback", false).GetText());
		}

		[Theory]
		[InlineData("aSj", "ABOU")]
		[InlineData("aru", "FINF")]
		[InlineData("aSG", "VIDS")]
		[InlineData("aSg", "AWAR")]
		[InlineData("aSf", "GMSo")]
		[InlineData("aSJ", "USRd")]
		public void MainMenuButtonsOpenTheirPages(string button, string key) {
			App.Menus.MainMenuScreen menu = screens.PageCache();
			menu.A((MenuItem)typeof(App.Menus.MainMenuScreen).GetField(button).GetValue(menu), null);
			fixture.Frames(2);
			Assert.Equal(key, desktop.h().ToString());
			if (key == "USRd") {
				// Back (Escape) from the player menus: the same player plays on.
				session.D(false).HandleCommand(InputCommand.Back);
				fixture.Frames(2);
				Assert.True(session.a().afZ);
			}
			BackToMainMenu();
		}

		[Theory]
		[InlineData("P", "PAUS")]
		[InlineData("O", "GMSo")]
		[InlineData("menu button", "INGM")]
		public void GameKeysAndTheMenuButtonOpenTheInGamePages(string input, string key) {
			App.Menus.MainMenuScreen menu = screens.PageCache();
			menu.A(menu.aSd, null);
			// The menus take no presses for 0.15 s after they close.
			fixture.Frames(20);
			Assert.Equal(GameSession.GameState.Playing, session.GetState());
			Actor.State move = new Actor.State { Kind = Actor.StateKind.Located, Position = new Microsoft.Xna.Framework.Vector2(1275f, 5f) };
			session.A(ref move);
			Actor.State state = input.Length == 1
				? new Actor.State { Kind = Actor.StateKind.Kill, Target = (InputCommand)input[0] }
				: new Actor.State { Kind = Actor.StateKind.Bullet, Dashing = true, Position = new Microsoft.Xna.Framework.Vector2(1275f, 5f) };
			session.A(ref state);
			fixture.Frames(2);
			Assert.Equal(key, desktop.h().ToString());
			session.L().ReturnToMenu(GameMenu.GameEventKind.SettingChanged);
			fixture.Frames(2);
			Assert.Equal(GameSession.GameState.MainMenu, session.GetState());
		}

		[Fact]
		public void OptionChangedOnTheGeneralPageIsSavedAndLoadedBack() {
			Open(App.Options.MainMenuScreen.StateGeneralOptions);
			SettingsScreen page = screens.settingsScreen;
			sbyte old = session.b().Misc.UndoLevel;
			sbyte changed = (sbyte)(old == 0 ? 1 : 0);
			page.UndoValue.A(changed, 1);
			Assert.Equal(changed, session.b().Misc.UndoLevel);
			session.A(false, false);
			session.b().Misc.UndoLevel = old;
			session.B().LoadAll(false, false);
			Assert.Equal(changed, session.b().Misc.UndoLevel);
			session.b().Misc.UndoLevel = old;
			BackToMainMenu();
		}

		[Fact]
		public void TheGameNamesQuestionOffersTheLanguageThenEnglishAndTheFirstPicksNativeNames() {
			int english = Localizer.i();
			UserOptionsManager.MiscOptions misc = session.b().Misc;
			Localizer.C(english == 0 ? 1 : 0);
			try {
				misc.ShowedGameNamesNativeOrEnglishPopup = false;
				misc.ShowGameNamesInEnglish = true;
				Open(bK.aeK);
				BackToMainMenu();
				List<MenuItem> items = desktop.Screen.GetDialogWindow().GetFirstGroup().Items;
				Assert.Equal(new[] { "Français", Localizer.D("General_EnglishLanguage").GetText() }, new[] { items[1].Text, items[2].Text });
				desktop.Screen.CloseDialog(WindowInput.DialogChoice.Yes, true);
				Assert.False(misc.ShowGameNamesInEnglish);
			} finally {
				Localizer.C(english);
				misc.ShowGameNamesInEnglish = true;
			}
		}

		[Fact]
		public void ControllerOptionChangedOnItsPageIsSavedWithTheDeviceSettingsAndLoadedBack() {
			Open(bK.aeN);
			ControllerOptionsPanel page = (ControllerOptionsPanel)screens.GetPage(bK.aeN);
			GamePadCursor cursor = session.t();
			sbyte old = cursor.GetSettings().CursorSize;
			page.cursorSizeToggle.b(old == 1 ? 2 : 1);
			page.A(page.cursorSizeToggle, Change(page.cursorSizeToggle));
			sbyte changed = cursor.GetSettings().CursorSize;
			Assert.NotEqual(old, changed);
			session.A(false, false);
			cursor.SetCursorSize(old);
			Assert.True(session.A().b());
			Assert.Equal(changed, cursor.GetSettings().CursorSize);
			cursor.SetCursorSize(old);
			BackToMainMenu();
		}

		[Fact]
		public void NewPlayerIsMadeWithTheNameAndTheCountryPicked() {
			string start = session.a().A(true);
			Open(bk.aFb);
			PlayersPage players = screens.Menu().aFH;
			players.NameEdit.SetText("Tester");
			players.A(players.CountryButton, null);
			fixture.Frames(2);
			CountrySelectPanel countries = (CountrySelectPanel)screens.GetPage(CountryFlags.CacheKey);
			countries.BPZ.A(0, 0, 0);
			countries.A(countries.BPy, Change(countries.BPy));
			fixture.Frames(2);
			Assert.Equal(bk.aFb, desktop.h());
			players.A(players.CreateButton, null);
			fixture.Frames(2);
			Assert.Equal("Tester", session.a().A(true));
			Assert.Equal(session.F().aEx.countries[0].Code, session.a().afX);
			Assert.Equal(App.Options.MainMenuScreen.StateMain, desktop.h());
			screens.Menu().Play(start, null, desktop);
			fixture.Frames(2);
			Assert.Equal(start, session.a().A(true));
		}

		[Fact]
		public void CameraEditorChoosesAViewMovesItAndRestoresItsPreset() {
			CameraRig rig = session.o();
			short old = rig.aEe.Current;
			Open(bK.aeK);
			screens.Settings().OpenPage(bK.aek, desktop);
			fixture.Frames(2);
			CameraEditorPanel editor = (CameraEditorPanel)screens.GetPage(bK.aek);
			editor.CurrentLabel.A(old == 3 ? 4 : 3, 1);
			Assert.NotEqual(old, rig.aEe.Current);
			Assert.Same(rig.aEe.Cams[rig.aEe.Current], rig.C());
			var preset = rig.aEd;
			editor.DistanceBox.A(rig.C().Distance + 20f, true);
			Assert.NotEqual(preset, rig.aEd);
			editor.A(editor.RestoreButton, Change(editor.RestoreButton));
			Assert.Equal(preset, rig.aEd);
			rig.aEe.Current = old;
			BackToMainMenu();
		}

		[Fact]
		public void DeckChosenOnTheCardsPageBecomesTheCurrentDeck() {
			bO decks = session.h();
			decks.aGU.CurDeckNameDesktop = "Other";
			Open(bn.aGI);
			DeckOptionsPanel page = (DeckOptionsPanel)screens.GetPage(bn.aGI);
			page.DeckButton.A(0, 0, 0);
			page.A(page.LoadButton, null);
			Assert.Equal(bO.DefaultDeckName, decks.aGU.CurDeckNameDesktop);
			BackToMainMenu();
		}
	}
}
