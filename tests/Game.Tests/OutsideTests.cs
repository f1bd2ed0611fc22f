using System;
using System.IO;
using System.Reflection;
using System.Text;
using App.Pictures;
using Common;
using Xunit;

namespace Game.Tests {
	/// <summary>
	/// The pages that talk to outside services, through their stand-ins, and the old user file.
	/// </summary>
	[Collection("Game")]
	public class OutsideTests {
		private readonly GameFixture fixture;
		private readonly App.Options.MainMenuScreen screens;
		private readonly WindowInput input;

		public OutsideTests(GameFixture fixture) {
			this.fixture = fixture;
			screens = fixture.Session.bvp();
			input = screens.GetOwnerDesktop().Screen;
		}

		[Fact]
		public void TwoSharesUnlockAlgerianPatience() {
			App.Menus.MainMenuScreen menu = screens.PageCache();
			for (int share = 1; share <= 2; share++) {
				Assert.False((bool)fixture.Session.C().AlgerianPatienceUnlocked);
				menu.PromptShareUnlock();
				input.CloseDialog(WindowInput.DialogChoice.Yes, true);
			}
			// The second share unlocks the game at once, with its pop-up.
			Assert.True((bool)fixture.Session.C().AlgerianPatienceUnlocked);
			Assert.True(input.IsDialogOpen());
			// Its table starts from the layout shipped for it.
			Solitaire.Core.GenClass gen = fixture.Session.K();
			int current = gen.CurrentGame;
			gen.SelectGame(gen.FindGame("ALGP", true));
			Assert.True(gen.e(gen.A(Solitaire.Core.GenClass.bcm.ajX, false).Text));
			gen.SelectGame(current);
			// A new player's share award counts the shares made.
			input.CloseDialog(WindowInput.DialogChoice.Cancel, false);
			string start = fixture.Session.a().A(true);
			screens.Menu().Play("Sharer", "FR", screens.GetOwnerDesktop());
			AwardManager awards = (AwardManager)typeof(App.Menus.cY).GetField("awards", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screens.Deck());
			Assert.Equal(2, awards.GetTaskById(new Tutorials.CacheKey("Shar")).Amount);
			screens.Menu().Play(start, null, screens.GetOwnerDesktop());

			fixture.Session.C().AlgerianPatienceUnlocked = (Engine.BoolOneByte)false;
			fixture.Session.K().BK();
			File.Delete(GameContext.A(GameContext.FolderKind.azW, App.Options.ShareCounter.FileName));
		}

		[Fact]
		public void UnpaidStoreKeepsTheDecksPackLocked() {
			screens.PageCache().OpenDlcStore();
			screens.DlcOverview().OnWidgetEvent(screens.DlcOverview().FirstButton, null);
			fixture.Frames(2);
			App.Menus.cc catalog = screens.DlcCatalog();
			catalog.OnWidgetEvent(catalog.FirstButton, null);
			Assert.True(input.IsDialogOpen());
			Assert.False((bool)fixture.Session.C().HasDecksDLC);
			input.CloseDialog(WindowInput.DialogChoice.Cancel, false);

			StoreService.Billing.SetPaid(App.Menus.cD.DecksPackItem, true);
			catalog.OnWidgetEvent(catalog.RestoreButton, null);
			StoreService.Billing.SetPaid(App.Menus.cD.DecksPackItem, false);
			Assert.True((bool)fixture.Session.C().HasDecksDLC);

			fixture.Session.C().HasDecksDLC = (Engine.BoolOneByte)false;
			screens.a(2);
			fixture.Frames(2);
		}

		[Fact]
		public void OldUserFileConvertsIntoAPlayer() {
			// The old layout: 10804-byte header and 16 more bytes, encrypted by the game's store.
			byte[] data = new byte[10820];
			BitConverter.GetBytes(4.3f).CopyTo(data, 0);
			BitConverter.GetBytes(10804u).CopyTo(data, 4);
			Encoding.ASCII.GetBytes("Legacy").CopyTo(data, 8);
			data[108 + 10603] = 37;	// GameMusicVol100
			Encoding.ASCII.GetBytes("4300").CopyTo(data, 108 + 10617);
			FileStore store = fixture.Board.akU;
			FileStore.A((string)typeof(FileStore).GetField("key", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(store), data);
			string folder = GameContext.A(GameContext.FolderKind.azW, App.Options.UserProfile.UsersFolder);
			Directory.CreateDirectory(folder);
			File.WriteAllBytes(folder + "/Legacy" + Tutorials.UserFileConverter.LegacyExtension, data);
			string player = fixture.Session.a().A(true);

			screens.Menu().Play("Legacy", null, screens.GetOwnerDesktop());
			Assert.Equal("Legacy", fixture.Session.a().A(true));
			Assert.Equal(37, fixture.Session.b().Sounds.GameMusicVol100);

			screens.Menu().Play(player, null, screens.GetOwnerDesktop());
			foreach (string file in Directory.GetFiles(folder, "Legacy.*")) {
				File.Delete(file);
			}
		}
	}
}
