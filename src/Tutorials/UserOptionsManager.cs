/*
 * Keeps one player's settings in memory and moves them between the running game and three files:
 * general options, per-game options and favourites. The constructor and ResetOptions build
 * defaults, some of which depend on whether a mobile platform is detected. They also rebuild one
 * per-game entry for each game in the table and push camera, set and deck settings into the game.
 * LoadAll reads the three files in that order and replaces any failed or wrong-version file with
 * defaults. SaveAll first copies the live camera, set and deck state back into the options, then
 * writes the files, each stamped with version 7, which loading must match exactly.
 */
using Engine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Common;
using GameCode = Solitaire.Core.GenClass.GameCode;

namespace Tutorials
{
	
	public class UserOptionsManager
	{
		
		/// <summary>
		/// Every member has an explicit value from 0 to 9, so the order they are declared in does
		/// not change their numbers.
		/// </summary>
		public enum Slot
		{
			
			Slot0 = 0,
			
			Slot2 = 2,
			
			Slot4 = 4,
			
			Slot6 = 6,
			
			Slot8 = 8,
			
			Slot1 = 1,
			
			Slot3 = 3,
			
			Slot5 = 5,
			
			Slot7 = 7,
			
			Slot9 = 9
		}

		/// <summary>
		/// GetFileExtension maps each kind to the extension GetFilePath uses: .opn, .gop and .fvr.
		/// </summary>
		public enum UserFileKind
		{
			
			OptionsFile,
			
			GamesFile,
			
			FavouritesFile
		}

		public const int MaxFavourites = 64;

		public const int DefaultSetting = 0;

		public const int OnSetting = 1;

		public const int HighLevel = 2;

		public const int NoneSetting = 0;

		public const int OffSetting = 0;

		public const int LowLevel = 0;

		/// <summary>
		/// Same value as the default MenuSoundsVol that ResetOptions writes as a literal.
		/// </summary>
		internal const float QuietVolume = 0.1f;

		/// <summary>
		/// Same value as the default ControllerSoundsVol and AwardsSoundsVol that ResetOptions
		/// writes as literals.
		/// </summary>
		internal const float SoftVolume = 0.2f;

		private GameSession game;

		private global::App.Options.UserProfile userProfile;

		private UserOptionsManager.SolUserOptions options;

		private UserOptionsManager.UserFavs favourites;

		private UserOptionsManager.UserAllGamesOptions allGamesOptions;

		/// <summary>
		/// Shared fallback that GetCurrentGameOptions returns whenever the current game can't be
		/// resolved. Changes a caller makes to it carry over to later fallbacks.
		/// </summary>
		private UserOptionsManager.UserSingleGameOptions defaultGameOptions;

		/// <summary>
		/// Index into allGamesOptions.Games of the entry last returned, or -1 when there is none.
		/// It is not reset when the list is replaced, but GetCurrentGameOptions checks both its
		/// bounds and its game code before trusting it.
		/// </summary>
		private int lastGameIndex;

		public enum ScoresWhich
		{
			
			Local,
			
			World,
			
			Friends
		}

		/// <summary>
		/// Starts at 1. ApplyFrameDelay replaces it with one of four values as soon as ResetOptions
		/// runs, so the starting value only holds during construction.
		/// </summary>
		public Engine.FloatHolder FrameDelay = new Engine.FloatHolder(1f);

		/// <summary>
		/// game must be assigned before ResetOptions, because that method reads the game table and
		/// the game's cameras, sets and decks through it. The collections created here are replaced
		/// again inside ResetOptions.
		/// </summary>
		public UserOptionsManager(GameSession game, global::App.Options.UserProfile userProfile)
		{
			this.game = game;
			this.userProfile = userProfile;
			this.favourites = new UserOptionsManager.UserFavs();
			this.allGamesOptions = new UserOptionsManager.UserAllGamesOptions
			{
				Games = new List<UserOptionsManager.UserSingleGameOptions>()
			};
			this.defaultGameOptions = new UserOptionsManager.UserSingleGameOptions();
			this.lastGameIndex = -1;
			this.ResetOptions();
		}

		[DebuggerStepThrough]
		public UserOptionsManager.SolUserOptions GetOptions()
		{
			return this.options;
		}

		[DebuggerStepThrough]
		public UserOptionsManager.UserFavs GetFavourites()
		{
			return this.favourites;
		}

		/// <summary>
		/// Overwrites every general option and also discards per-game entries and favourites.
		/// LoadAll therefore calls it before loading, not after.
		/// </summary>
		public void ResetOptions()
		{
			this.options = new UserOptionsManager.SolUserOptions();
			this.options.FileVersion = 7f;
			this.options.Misc.CardAlign = 0;
			this.options.Misc.CardSpacing = 0;
			this.options.Misc.ShowDeckNumCards = true;
			this.options.Misc.FoundationEffects = 3;
			this.options.Misc.SwapMouseButtons = false;
			this.options.Misc.PowerType = 0;
			this.options.Misc.Power = 1;
			this.options.Misc.ShowScore = true;
			this.options.Misc.ShowTime = true;
			this.options.Misc.ShowTimeFormat = 0;
			this.options.Misc.ScoreTimeBlend = 0.5f;
			this.options.Misc.HideMenuButton = false;
			// The clock, game-over card moves and automatic score updates get different defaults
			// when a mobile platform is detected.
			if (global::Tutorials.Platform2.IsMobileDetected())
			{
				this.options.Misc.ShowClock = true;
			}
			else
			{
				this.options.Misc.ShowClock = false;
			}
			this.options.Misc.GamesPanelGameCode = GameCode.KLON;
			this.options.Misc.GamesPanelGameCode = GameCode.TWEN;
			this.options.Misc.UndoLevel = 2;
			this.options.Misc.GameOverWhatToDo = 0;
			if (global::Tutorials.Platform2.IsMobileDetected())
			{
				this.options.Misc.GameOverMoveCards = false;
			}
			else
			{
				this.options.Misc.GameOverMoveCards = true;
			}
			this.options.Misc.GameOverShowText = 1;
			this.options.Sounds.CardSoundsOn = true;
			this.options.Sounds.CardSoundsVol = 0.5f;
			this.options.Sounds.ControllerSoundsOn = true;
			this.options.Sounds.ControllerSoundsVol = 0.2f;
			this.options.Sounds.MenuSoundsOn = true;
			this.options.Sounds.MenuSoundsVol = 0.1f;
			this.options.Sounds.AwardsSoundsOn = true;
			this.options.Sounds.AwardsSoundsVol = 0.2f;
			this.options.Sounds.GameMusicOn = true;
			this.options.Sounds.GameMusicVol100 = 50;
			this.options.PromptedToReviewApp = false;
			this.options.CurrentTipNum = -1;
			this.options.OcmLastMonth = 0;
			this.options.OcmLastYear1 = 0;
			this.options.OcmLastYear2 = 0;
			this.options.Menus.McType = 0;
			this.options.Menus.OcType = 0;
			this.options.Menus.ScPieSet = 0;
			this.options.Menus.ScGraphSet = 0;
			this.options.Menus.ScGraphType = 0;
			this.options.Menus.EndGameState = GameSession.GameState.Unset;
			this.options.Menus.EndGameScreen = CacheKey.mb;
			// The module, camera, light, set and deck stores are built here rather than by field
			// initializers. ApplyOptionsToGame and the loaders expect them to be filled.
			this.options.ModulesOptions = new global::App.Options.bi.Options(this.game.a(true)?.afX);
			this.options.CameraOptionsStore = new global::App.Options.CameraRig.CameraOptions();
			this.options.LightOptions = new global::App.Options.LightPresets.Options();
			this.options.SetsOptionsStore = global::App.Options.bL.A();
			this.options.DeckOptionsStore = global::App.Options.bO.A(this.game.g());
			this.options.Misc.GameAdNum = new IntHolder(0);
			this.options.Misc.ShowUndoPopup = true;
			this.options.Misc.ShowFourColsDeckPopup = true;
			this.options.Misc.HideMenuMobile = 0;
			this.options.Misc.HideStatsbarMobile = false;
			this.options.Misc.HideTypeMobile = 0;
			this.options.Misc.MenuSizeMobile = 0;
			this.options.Misc.OverallBrightnessMobile = 100;
			this.options.Misc.CardsBrightnessMobile = 100;
			this.options.Misc.BgBrightnessMobile = 100;
			this.options.Misc.RotationSettingMobile = global::App.Options.bj.RotationSetting.BOq;
			this.options.Misc.ShowPlayableMoves = true;
			this.options.Misc.BatteryPos = 0;
			this.options.Misc.BatteryThrobPerc = 15;
			this.options.Misc.BatteryTrans = 30;
			this.options.Scores.Which = UserOptionsManager.ScoresWhich.World;
			this.options.Scores.Range = global::App.Options.HighScoreTable.Range.Year;
			this.options.Scores.Friends = false;
			if (global::Tutorials.Platform2.IsMobileDetected())
			{
				this.options.Scores.UpdateAutomatically = false;
			}
			else
			{
				this.options.Scores.UpdateAutomatically = true;
			}
			this.options.Scores.AskedForAutoUpdate = false;
			this.options.UpgradesLastPackSelected = 0;
			this.options.ClickedFriendsButton = 0;
			this.options.VideosType = 0;
			this.options.ClickedVideoButton = 0;
			this.options.ClickedTipsButton = 0;
			this.options.ClickedGamesButton = 0;
			this.options.ClickedShareButton = 0;
			this.options.ClickedDlcButton = 0;
			this.options.VideosViewedUpgradeVideo = false;
			// Must come after options is created, since ApplyFrameDelay reads options.GameSpeed.
			this.ResetSpeedOptions();
			this.RebuildAllGamesOptions();
			this.favourites = new UserOptionsManager.UserFavs();
			// Pushes the freshly built camera, set and deck defaults into the running game so the
			// two don't differ after a reset.
			this.ApplyOptionsToGame();
		}

		/// <summary>
		/// GameSpeed 1 makes ApplyFrameDelay pick 16 on mobile and 12 otherwise.
		/// </summary>
		public void ResetSpeedOptions()
		{
			this.options.Misc.CursorSpeed = 0;
			this.options.GameSpeed = 1;
			this.ApplyFrameDelay();
			this.options.Misc.ShowBatteryMobile = true;
		}

		/// <summary>
		/// Only a GameSpeed of exactly 0 picks the smaller value: 10 instead of 16 on mobile, and 7
		/// instead of 12 elsewhere. Any other value, such as 1, 2 or a negative one, takes the
		/// larger branch.
		/// </summary>
		public void ApplyFrameDelay()
		{
			if (global::Tutorials.Platform2.IsMobileDetected())
			{
				if (this.options.GameSpeed == 0)
				{
					this.FrameDelay.A(10f);
					return;
				}
				this.FrameDelay.A(16f);
				return;
			}
			else
			{
				if (this.options.GameSpeed == 0)
				{
					this.FrameDelay.A(7f);
					return;
				}
				this.FrameDelay.A(12f);
				return;
			}
		}

		/// <summary>
		/// Discards all per-game options, including scores, times and play counts, and creates one
		/// default entry for each game of the game table. Slots with no game code are logged and
		/// skipped.
		/// </summary>
		public void RebuildAllGamesOptions()
		{
			this.allGamesOptions = new UserOptionsManager.UserAllGamesOptions
			{
				FileVersion = 7f,
				Games = new List<UserOptionsManager.UserSingleGameOptions>()
			};
			// Walks the table by index up to GameCount. Because AddGameOptions rejects codes it
			// already holds, a code listed twice in the table still yields a single entry.
			int num = 0;
			while (num < this.game.K().GameCount)
			{
				if ((int)this.game.K().ep[num].ajI != 0)
				{
					this.AddGameOptions(this.game.K().ep[num].ajI);
				}
				else
				{
					global::Common.Log.e("No game code for entry " + num + ".");
				}
				num++;
			}
		}

		/// <summary>
		/// Returns false for a zero code or a code the game table can't find (B gives a negative
		/// index). It also returns true when an entry for the code already exists, without adding
		/// one, so a true result does not prove that a new entry was appended.
		/// </summary>
		private bool AddGameOptions(GameCode gameCode)
		{
			GameCodeFilter filter = new GameCodeFilter();
			filter.Code = gameCode;
			if ((int)filter.Code == 0)
			{
				global::Common.Log.B(null);
				return false;
			}
			if (this.game.K().B(filter.Code) < 0)
			{
				global::Common.Log.e("Game code problem [" + filter.Code + "]");
				return false;
			}
			if (this.allGamesOptions.Games.Where(new Func<UserOptionsManager.UserSingleGameOptions, bool>(filter.Matches)).FirstOrDefault() != null)
			{
				global::Common.Log.e("Have game options already for game code " + filter.Code);
				return true;
			}
			// The code is stored as its enum name string. Every lookup in this class compares
			// against the same ToString form.
			UserOptionsManager.UserSingleGameOptions item = new UserOptionsManager.UserSingleGameOptions
			{
				GameCode = filter.Code.ToString(),
				MiscOptions = new UserOptionsManager.MiscGameOptions(),
				GameTimeDeciSecs = 0,
				GameScore = 0,
				GameOptions = new UserOptionsManager.GameOptions()
			};
			item.GameOptions.Variation = 0;
			item.GameOptions.NumPlays = 0u;
			this.allGamesOptions.Games.Add(item);
			// Must run after the Add, since it looks the new entry up in the list.
			this.SetDefaultAutoplayLevel(filter.Code);
			return true;
		}

		/// <summary>
		/// The entry must already be in allGamesOptions. When the table entry's ajL[0] is false the
		/// level is 0. Otherwise the first true flag among ajL[1], ajL[2] and ajL[3] gives 1, 2 or
		/// 3, and 0 if none is set. For example, {true, false, true, true} gives 2.
		/// </summary>
		private void SetDefaultAutoplayLevel(GameCode code)
		{
			NonNullGameCodeFilter filter = new NonNullGameCodeFilter();
			filter.Code = code;
			if (this.game == null)
			{
				global::Common.Log.e("No game.");
				return;
			}
			if ((int)filter.Code == 0)
			{
				global::Common.Log.B(null);
				return;
			}
			UserOptionsManager.UserSingleGameOptions userSingleGameOptions = this.allGamesOptions.Games.Where(new Func<UserOptionsManager.UserSingleGameOptions, bool>(filter.Matches)).FirstOrDefault();
			if (userSingleGameOptions == null)
			{
				global::Common.Log.e("No game options for " + filter.Code + ".");
				return;
			}
			int num = this.game.K().B(filter.Code);
			if (num < 0)
			{
				return;
			}
			if (this.game.K().ep[num].ajL[0])
			{
				if (this.game.K().ep[num].ajL[1])
				{
					userSingleGameOptions.GameOptions.AutoplayLevel = 1;
				}
				else
				{
					if (this.game.K().ep[num].ajL[2])
					{
						userSingleGameOptions.GameOptions.AutoplayLevel = 2;
					}
					else
					{
						if (this.game.K().ep[num].ajL[3])
						{
							userSingleGameOptions.GameOptions.AutoplayLevel = 3;
						}
						else
						{
							userSingleGameOptions.GameOptions.AutoplayLevel = 0;
						}
					}
				}
				GameCode? gameCode = this.game.K().l(num);
				// SIRT and ALGP are forced back to 0 whatever the flags chose.
				if (gameCode == GameCode.SIRT || this.game.K().l(num) == GameCode.ALGP)
				{
					userSingleGameOptions.GameOptions.AutoplayLevel = 0;
				}
			}
			else
			{
				userSingleGameOptions.GameOptions.AutoplayLevel = 0;
			}
		}

		/// <summary>
		/// Creates the profile's extra data on first use and stores it in afy. It returns null when
		/// there is no profile, or when afy holds some other type, which is logged. The Log.B check
		/// fires when there is no profile and allowNoUser is false.
		/// </summary>
		public UserOptionsManager.UserExtraData GetUserExtraData(bool allowNoUser = false)
		{
			global::Common.Log.B(allowNoUser || this.userProfile != null, "");
			if (this.userProfile == null)
			{
				return null;
			}
			if (this.userProfile.afy == null)
			{
				this.userProfile.afy = new UserOptionsManager.UserExtraData();
			}
			if (this.userProfile.afy is UserOptionsManager.UserExtraData)
			{
				return (UserOptionsManager.UserExtraData)this.userProfile.afy;
			}
			global::Common.Log.e("User extra data has type: " + this.userProfile.afy.GetType());
			return null;
		}

		public static string GetFileExtension(UserOptionsManager.UserFileKind kind)
		{
			switch (kind)
			{
				case UserOptionsManager.UserFileKind.OptionsFile:
					return ".opn";
				case UserOptionsManager.UserFileKind.GamesFile:
					return ".gop";
				case UserOptionsManager.UserFileKind.FavouritesFile:
					return ".fvr";
				// Only reachable through a cast integer. The null it returns makes GetFilePath
				// return null too.
				default:
					global::Common.Log.e("Unsupported file type: " + kind);
					return null;
			}
		}

		/// <summary>
		/// Returns null when there is no profile or StringUtil.A flags the profile's B() value. The
		/// load methods treat a path that StringUtil.A flags as a failure.
		/// </summary>
		private string GetFilePath(UserOptionsManager.UserFileKind kind, bool alternatePath = false)
		{
			if (this.userProfile == null || StringUtil.A(this.userProfile.B()))
			{
				global::Common.Log.e("User not setup.");
				return null;
			}
			string text = UserOptionsManager.GetFileExtension(kind);
			if (StringUtil.A(text))
			{
				return null;
			}
			return this.userProfile.afV.A(this.userProfile.B(), text, alternatePath, false);
		}

		/// <summary>
		/// The result reports only whether the general options loaded. Failures of the games and
		/// favourites files are recovered with defaults and don't change it. The options file must
		/// load first, because the ResetOptions it may trigger would wipe games and favourites that
		/// were already loaded.
		/// </summary>
		public bool LoadAll(bool resetAll, bool deleteFiles)
		{
			bool result = true;
			this.ResetOptions();
			this.favourites = new UserOptionsManager.UserFavs();
			if (!this.LoadOptions(resetAll, deleteFiles))
			{
				// A failed load may have left options null or holding the rejected object, so it
				// is rebuilt here.
				this.ResetOptions();
				result = false;
			}
			if (!this.LoadAllGamesOptions(resetAll, deleteFiles))
			{
				// Calls ba on the game table before rebuilding the per-game entries from it.
				this.game.K().ba();
				this.RebuildAllGamesOptions();
			}
			if (!this.LoadFavourites(resetAll, deleteFiles))
			{
				this.favourites = new UserOptionsManager.UserFavs();
			}
			return result;
		}

		public bool LoadOptions(bool resetAll, bool deleteFiles)
		{
			string text = this.GetFilePath(UserOptionsManager.UserFileKind.OptionsFile, false);
			if (StringUtil.A(text))
			{
				return false;
			}
			// A reset hands all three paths to FileStorage.A, rebuilds defaults and counts as
			// success. The later game and favourites loads then see the same flags and keep the
			// defaults built here.
			if (deleteFiles || resetAll)
			{
				FileStorage.A(null, text, true);
				FileStorage.A(null, this.GetFilePath(UserOptionsManager.UserFileKind.GamesFile, false), false);
				FileStorage.A(null, this.GetFilePath(UserOptionsManager.UserFileKind.FavouritesFile, false), false);
				this.ResetOptions();
				return true;
			}
			if (!FileStorage.b(null, text, false))
			{
				return false;
			}
			bool flag = false;
			// options is overwritten before validation, so on any later false return it no longer
			// holds the previous options.
			this.options = FileStorage.A<UserOptionsManager.SolUserOptions>(null, text, out flag);
			if (this.options == null || !flag)
			{
				FileStorage.A(null, text, true);
				return false;
			}
			// The version must match 7 according to FloatCompare.A. A mismatched file goes through
			// the same FileStorage.A call as an unreadable one.
			if (!FloatCompare.A(this.options.FileVersion, 7f))
			{
				global::Common.Log.e("Invalid version in options file (" + this.options.FileVersion + " not " + 7f + ")");
				FileStorage.A(null, text, true);
				return false;
			}
			// Recomputes FrameDelay from the GameSpeed that was just loaded.
			this.ApplyFrameDelay();
			if (this.options.ModulesOptions == null)
			{
				this.options.ModulesOptions = new global::App.Options.bi.Options(this.game.a(true)?.afX);
			}
			if (this.options.CameraOptionsStore == null)
			{
				this.options.CameraOptionsStore = new global::App.Options.CameraRig.CameraOptions();
			}
			if (this.options.LightOptions == null)
			{
				this.options.LightOptions = new global::App.Options.LightPresets.Options();
			}
			this.options.LightOptions.Validate();
			// SetsOptionsStore is a value type (SaveAll assigns it default), so it needs no null
			// check before a() is called.
			this.options.SetsOptionsStore.a();
			if (this.options.DeckOptionsStore == null)
			{
				this.options.DeckOptionsStore = new global::App.Options.bO.DecksOptions(this.game.g(), true);
			}
			// The volume is a byte on a 0–100 scale. A stored value from 101 to 255, for example
			// 150, becomes 90 with music switched on.
			if (this.options.Sounds.GameMusicVol100 > 100)
			{
				this.options.Sounds.GameMusicOn = true;
				this.options.Sounds.GameMusicVol100 = 90;
			}
			this.ApplyOptionsToGame();
			return true;
		}

		/// <summary>
		/// Each of the three pushes is independent. A missing game part or store is logged and
		/// skipped without stopping the others. The deck store is passed by ref, so the callee may
		/// replace options.DeckOptionsStore.
		/// </summary>
		private void ApplyOptionsToGame()
		{
			if (this.game.o() != null && this.options.CameraOptionsStore != null)
			{
				this.game.o().aEe.A(this.options.CameraOptionsStore);
			}
			else
			{
				global::Common.Log.e("No cameras or camera options.");
			}
			if (this.game.Y() != null)
			{
				this.game.Y().aFR = this.options.SetsOptionsStore;
			}
			else
			{
				global::Common.Log.e("No sets.");
			}
			if (this.game.h() != null && this.options.DeckOptionsStore != null)
			{
				this.game.h().aGU.A(ref this.options.DeckOptionsStore, true);
				return;
			}
			global::Common.Log.e("No decks or deck options.");
		}

		public bool LoadAllGamesOptions(bool resetAll, bool deleteFiles)
		{
			string text = this.GetFilePath(UserOptionsManager.UserFileKind.GamesFile, false);
			if (StringUtil.A(text))
			{
				return false;
			}
			// Returns true without reading, leaving the list that ResetOptions rebuilt in place.
			if (deleteFiles || resetAll)
			{
				FileStorage.A(null, text, true);
				return true;
			}
			if (!FileStorage.b(null, text, false))
			{
				return false;
			}
			bool flag = false;
			// On any later false return this field holds null or the rejected object. LoadAll then
			// rebuilds the list.
			this.allGamesOptions = FileStorage.A<UserOptionsManager.UserAllGamesOptions>(null, text, out flag);
			if (this.allGamesOptions == null || !flag)
			{
				FileStorage.A(null, text, true);
				return false;
			}
			if (!FloatCompare.A(this.allGamesOptions.FileVersion, 7f))
			{
				global::Common.Log.e("Invalid version in all game options file (" + this.allGamesOptions.FileVersion + " not " + 7f + ")");
				FileStorage.A(null, text, true);
				return false;
			}
			return true;
		}

		public bool LoadFavourites(bool resetAll, bool deleteFiles)
		{
			string text = this.GetFilePath(UserOptionsManager.UserFileKind.FavouritesFile, false);
			if (StringUtil.A(text))
			{
				return false;
			}
			if (deleteFiles || resetAll)
			{
				FileStorage.A(null, text, true);
				return true;
			}
			if (!FileStorage.b(null, text, false))
			{
				return false;
			}
			bool flag = false;
			// As with the other loaders, favourites is replaced before it is checked. LoadAll
			// creates a fresh UserFavs when this returns false.
			this.favourites = FileStorage.A<UserOptionsManager.UserFavs>(null, text, out flag);
			if (this.favourites == null || !flag)
			{
				FileStorage.F(text, true);
				return false;
			}
			if (!FloatCompare.A(this.favourites.FileVersion, 7f))
			{
				global::Common.Log.e("Invalid version in favourties file (" + this.favourites.FileVersion + " not " + 7f + ")");
				FileStorage.F(text, true);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Reads the stored integer string as thousandths: "7809" gives 7809 / 1000 = 7.809. A
		/// missing profile, an empty value or unparsable text gives 0.
		/// </summary>
		public float GetGameVersion()
		{
			UserOptionsManager.UserExtraData userExtraData = this.GetUserExtraData(false);
			if (userExtraData == null)
			{
				return 0f;
			}
			if (StringUtil.A(userExtraData.GameVersion_1000))
			{
				return 0f;
			}
			int result;
			if (!int.TryParse(userExtraData.GameVersion_1000, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
			{
				return 0f;
			}
			return (float)result / 1000f;
		}

		/// <summary>
		/// Stores the current shuffle seed only when a game state exists and its seed is nonzero
		/// and differs from the saved one. A zero seed therefore never overwrites
		/// LastGameSeedNumber.
		/// </summary>
		public void UpdateLastGameSeed()
		{
			if (this.game.K().CurrentGameState != null && this.game.K().CurrentGameState.aKb.ShuffleSeed != 0u && this.game.K().CurrentGameState.aKb.ShuffleSeed != this.options.LastGameSeedNumber)
			{
				this.options.LastGameSeedNumber = this.game.K().CurrentGameState.aKb.ShuffleSeed;
			}
		}

		/// <summary>
		/// Does the reverse of ApplyOptionsToGame: the live camera, set and deck state is copied
		/// into options, with defaults used where a game part is missing. The files are then
		/// written in the order options, games, favourites. The first failure returns false, and
		/// the later files are not written.
		/// </summary>
		public bool SaveAll()
		{
			if (this.game.o() != null)
			{
				this.options.CameraOptionsStore = new global::App.Options.CameraRig.CameraOptions(this.game.o().aEe);
			}
			else
			{
				this.options.CameraOptionsStore = new global::App.Options.CameraRig.CameraOptions();
			}
			if (this.game.Y() != null)
			{
				this.options.SetsOptionsStore = this.game.Y().aFR;
			}
			else
			{
				this.options.SetsOptionsStore = default(global::App.Options.bL.SetsOptions);
			}
			if (this.game.h() != null)
			{
				// Constructed from the live deck store by ref with false, whereas LoadOptions
				// builds a fresh store with true.
				this.options.DeckOptionsStore = new global::App.Options.bO.DecksOptions(ref this.game.h().aGU, false);
			}
			else
			{
				this.options.DeckOptionsStore = global::App.Options.bO.A(this.game.g());
			}
			// Stamped just before writing, so each file passes the exact-7 check when it is
			// loaded.
			this.options.FileVersion = 7f;
			if (!UserOptionsManager.SaveOptions(this.GetFilePath(UserOptionsManager.UserFileKind.OptionsFile, false), this.options))
			{
				return false;
			}
			this.allGamesOptions.FileVersion = 7f;
			if (!UserOptionsManager.SaveAllGamesOptions(this.GetFilePath(UserOptionsManager.UserFileKind.GamesFile, false), this.allGamesOptions))
			{
				return false;
			}
			this.favourites.FileVersion = 7f;
			if (!UserOptionsManager.SaveFavourites(this.GetFilePath(UserOptionsManager.UserFileKind.FavouritesFile, false), this.favourites))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// A null object is reported through Log.B and gives false. A path that StringUtil.A flags,
		/// such as the null from GetFilePath, also gives false. Exceptions from FileStorage are
		/// logged and turned into false.
		/// </summary>
		public static bool SaveOptions(string path, UserOptionsManager.SolUserOptions userOptions)
		{
			if (userOptions == null)
			{
				global::Common.Log.B(null);
				return false;
			}
			if (StringUtil.A(path))
			{
				return false;
			}
			bool result;
			try
			{
				result = FileStorage.A<UserOptionsManager.SolUserOptions>(null, path, userOptions);
			}
			catch (Exception ex)
			{
				global::Common.Log.A(ex, null);
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Same checks and exception handling as SaveOptions, for the per-game list.
		/// </summary>
		public static bool SaveAllGamesOptions(string path, UserOptionsManager.UserAllGamesOptions gamesOptions)
		{
			if (gamesOptions == null)
			{
				global::Common.Log.B(null);
				return false;
			}
			if (StringUtil.A(path))
			{
				return false;
			}
			bool result;
			try
			{
				result = FileStorage.A<UserOptionsManager.UserAllGamesOptions>(null, path, gamesOptions);
			}
			catch (Exception ex)
			{
				global::Common.Log.A(ex, null);
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Same checks and exception handling as SaveOptions, for the favourites list.
		/// </summary>
		public static bool SaveFavourites(string path, UserOptionsManager.UserFavs favs)
		{
			if (favs == null)
			{
				global::Common.Log.B(null);
				return false;
			}
			if (StringUtil.A(path))
			{
				return false;
			}
			bool result;
			try
			{
				result = FileStorage.A<UserOptionsManager.UserFavs>(null, path, favs);
			}
			catch (Exception ex)
			{
				global::Common.Log.A(ex, null);
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Every failure path returns the shared defaultGameOptions rather than null. Callers
		/// always get an object, but changes made to the fallback don't reach any saved entry.
		/// </summary>
		public UserOptionsManager.UserSingleGameOptions GetCurrentGameOptions()
		{
			if (this.game == null)
			{
				global::Common.Log.e("No game.");
				return this.defaultGameOptions;
			}
			if (this.userProfile == null || !this.userProfile.afZ)
			{
				global::Common.Log.e("User not loaded.");
				return this.defaultGameOptions;
			}
			if (this.game.K().CurrentGame < 0 || this.game.K().CurrentGame >= this.game.K().GameCount)
			{
				global::Common.Log.e("Invalid game num: " + this.game.K().CurrentGame + " [" + this.game.K().GameCount + "]");
				return this.defaultGameOptions;
			}
			// A version other than 7 discards all per-game entries, including scores and play
			// counts, before the lookup.
			if (!FloatCompare.A(this.allGamesOptions.FileVersion, 7f))
			{
				this.RebuildAllGamesOptions();
			}
			GameCode? gameCode = new GameCode?(this.game.K().i(this.game.K().CurrentGame));
			if (!gameCode.HasValue || (int)gameCode.Value == 0)
			{
				global::Common.Log.e("No game code for current game.");
				return this.defaultGameOptions;
			}
			// The nullable's ToString gives the enum name, the same form AddGameOptions stores, so
			// the string comparisons below match.
			string cod = gameCode.ToString();
			// The fast path reuses the cached index only when it is in range and the code still
			// matches. Otherwise the linear scan below refreshes it.
			if (this.lastGameIndex >= 0 && this.lastGameIndex < this.allGamesOptions.Games.Count && StringUtil.A(cod, this.allGamesOptions.Games[this.lastGameIndex].GameCode))
			{
				return this.allGamesOptions.Games[this.lastGameIndex];
			}
			for (int i = 0; i < this.allGamesOptions.Games.Count; i++)
			{
				if (StringUtil.A(this.allGamesOptions.Games[i].GameCode, cod))
				{
					this.lastGameIndex = i;
					return this.allGamesOptions.Games[i];
				}
			}
			if (!this.AddGameOptions(gameCode.Value))
			{
				global::Common.Log.e("Could not add entry");
				return this.defaultGameOptions;
			}
			// AddGameOptions can report success without appending, so the new entry is confirmed
			// by checking the last element's code before caching its index.
			if (this.allGamesOptions.Games.Count <= 0 || !StringUtil.A(this.allGamesOptions.Games[this.allGamesOptions.Games.Count - 1].GameCode, cod))
			{
				global::Common.Log.e("Game options were not added for game: " + gameCode);
				return this.defaultGameOptions;
			}
			this.lastGameIndex = this.allGamesOptions.Games.Count - 1;
			return this.allGamesOptions.Games[this.allGamesOptions.Games.Count - 1];
		}

		// Names the callers use.
		public UserOptionsManager.UserSingleGameOptions F() => this.GetCurrentGameOptions();

		public UserOptionsManager.UserSingleGameOptions Current() => this.GetCurrentGameOptions();

		public void C() => this.ApplyFrameDelay();

		public void E() => this.UpdateLastGameSeed();

		/// <summary>
		/// Returns the same FloatHolder instance, so values set by ApplyFrameDelay are visible
		/// through it.
		/// </summary>
		public Engine.FloatHolder gq => this.FrameDelay;

		/// <summary>
		/// Fields that ResetOptions doesn't set, such as Language, BatteryShowType, MenuPosMobile
		/// and the four flags at the end, keep their C# defaults (null, 0, false) after a reset.
		/// </summary>
		public class MiscOptions
		{
			
			public string Language;
			
			public GameCode GamesPanelGameCode;
			
			public sbyte CardAlign;
			
			public sbyte CardSpacing;
			
			public bool ShowDeckNumCards;
			
			public sbyte UndoLevel;
			
			public sbyte FoundationEffects;
			
			public bool SwapMouseButtons;
			
			public sbyte Power;
			
			public bool ShowScore;
			
			public bool ShowTime;
			
			public sbyte ShowTimeFormat;
			
			public bool ShowClock;
			
			public bool HideMenuButton;
			
			public float ScoreTimeBlend;
			
			public sbyte GameOverWhatToDo;
			
			public bool GameOverMoveCards;
			
			public sbyte GameOverShowText;
			
			
			public sbyte BatteryShowType;
			
			public sbyte BatteryPos;
			
			public int BatteryThrobPerc;
			
			public int BatteryTrans;
			
			public byte PowerType;
			
			public bool ShowPlayableMoves;
			
			public bool ShowUndoPopup;
			
			public bool ShowFourColsDeckPopup;
			
			public IntHolder GameAdNum;
			
			public sbyte HideMenuMobile;
			
			public bool HideStatsbarMobile;
			
			public sbyte HideTypeMobile;
			
			public sbyte MenuSizeMobile;
			
			public sbyte MenuPosMobile;
			
			public int OverallBrightnessMobile;
			
			public bool ShowBatteryMobile;
			
			public int CardsBrightnessMobile;
			
			public int BgBrightnessMobile;
			
			public global::App.Options.bj.RotationSetting RotationSettingMobile;
			
			public sbyte CursorSpeed;
			
			public bool ConvertedStats;
			
			public bool StartedAGame;
			
			public bool ShowGameNamesInEnglish;
			
			public bool ShowedGameNamesNativeOrEnglishPopup;
		}

		public class MiscGameOptions
		{
			
			public int InternetMinHighScore;
		}

		public class GameOptions
		{
			
			/// <summary>
			/// Set to 0–3 by SetDefaultAutoplayLevel when the entry is created.
			/// </summary>
			public sbyte AutoplayLevel;
			
			public sbyte Variation;
			
			/// <summary>
			/// Starts at 0 in AddGameOptions and is lost whenever RebuildAllGamesOptions runs.
			/// </summary>
			public uint NumPlays;
		}

		public class ScoresOptions
		{
			
			public UserOptionsManager.ScoresWhich Which;
			
			public global::App.Options.HighScoreTable.Range Range;
			
			public bool UpdateAutomatically;
			
			public bool AskedForAutoUpdate;
			
			public bool Friends;
		}

		public class MenuOptions
		{
			
			public sbyte McType;
			
			public sbyte OcType;
			
			public sbyte ScPieSet;
			
			public sbyte ScGraphSet;
			
			public sbyte ScGraphType;
			
			public GameSession.GameState EndGameState;
			
			public CacheKey EndGameScreen;
		}

		public class SoundOptions
		{
			
			public bool CardSoundsOn;
			
			public float CardSoundsVol;
			
			public bool ControllerSoundsOn;
			
			public float ControllerSoundsVol;
			
			public bool MenuSoundsOn;
			
			public float MenuSoundsVol;
			
			public bool GameMusicOn;
			
			/// <summary>
			/// Default 50. LoadOptions turns any loaded value above 100 into 90.
			/// </summary>
			public byte GameMusicVol100;
			
			public bool AwardsSoundsOn;
			
			public float AwardsSoundsVol;
		}

		public class SolUserOptions
		{
			
			/// <summary>
			/// Must equal 7 for LoadOptions to accept the file. SaveAll sets it before writing.
			/// </summary>
			public float FileVersion;

			public UserOptionsManager.MiscOptions Misc = new UserOptionsManager.MiscOptions();

			public UserOptionsManager.ScoresOptions Scores = new UserOptionsManager.ScoresOptions();

			public UserOptionsManager.MenuOptions Menus = new UserOptionsManager.MenuOptions();

			public UserOptionsManager.SoundOptions Sounds = new UserOptionsManager.SoundOptions();

			public global::App.Options.bi.Options ModulesOptions;

			public global::App.Options.CameraRig.CameraOptions CameraOptionsStore;

			public global::App.Options.LightPresets.Options LightOptions;

			public global::App.Options.bL.SetsOptions SetsOptionsStore;

			public global::App.Options.bO.DecksOptions DeckOptionsStore;

			public byte OcmLastMonth;

			public byte OcmLastYear1;

			public byte OcmLastYear2;

			public bool PromptedToReviewApp;

			public int CurrentTipNum;

			public sbyte MainMenuTabPos;

			public int ClickedFriendsButton;

			public int ClickedVideoButton;

			public int ClickedTipsButton;

			public int ClickedGamesButton;

			public int ClickedShareButton;

			public DateTime? ClickedShareButtonDate;

			public sbyte VideosType;

			public bool VideosViewedUpgradeVideo;

			public int UpgradesLastPackSelected;

			/// <summary>
			/// Updated only by UpdateLastGameSeed, which never stores 0.
			/// </summary>
			public uint LastGameSeedNumber;

			/// <summary>
			/// 0 selects the smaller FrameDelay in ApplyFrameDelay, and any other value the larger.
			/// ResetSpeedOptions sets 1.
			/// </summary>
			public sbyte GameSpeed;

			public int ClickedDlcButton;
		}

		public class UserSingleGameOptions
		{
			
			/// <summary>
			/// Enum name string of the game. Entries are found by comparing it through
			/// StringUtil.A.
			/// </summary>
			public string GameCode;
			
			public int GameScore;
			
			public int GameTimeDeciSecs;

			public UserOptionsManager.GameOptions GameOptions = new UserOptionsManager.GameOptions();

			public UserOptionsManager.MiscGameOptions MiscOptions = new UserOptionsManager.MiscGameOptions();
		}

		public class UserAllGamesOptions
		{
			public float FileVersion;

			/// <summary>
			/// AddGameOptions keeps at most one entry per code. A loaded file is accepted as it is,
			/// without that check.
			/// </summary>
			public List<UserOptionsManager.UserSingleGameOptions> Games = new List<UserOptionsManager.UserSingleGameOptions>();
		}

		public class UserFavs
		{
			public float FileVersion;

			public List<string> GameCodes = new List<string>();
		}

		public class UserExtraData
		{
			
			public string GameVersion_1000;
			
			
			public CalendarDate DateToUnlockGame;
			
			public BoolOneByte ExtraGameUnlocked;

			public BoolOneByte AlgerianPatienceUnlocked;

			public BoolOneByte HasDecksDLC;

			public UserExtraData()
			{
				this.SetCurrentVersion();
			}

			/// <summary>
			/// Stores the current version as an integer string, which GetGameVersion divides by
			/// 1000: 7809 reads back as 7.809.
			/// </summary>
			public void SetCurrentVersion()
			{
				this.GameVersion_1000 = 7809.ToString();
			}
		}

		/// <summary>
		/// Predicate object for the LINQ Where in AddGameOptions. It compares each entry's GameCode
		/// with Code's enum name.
		/// </summary>
		private sealed class GameCodeFilter
		{
			public GameCode Code;

		    internal bool Matches(UserOptionsManager.UserSingleGameOptions options)
			{
				return StringUtil.A(options.GameCode, this.Code.ToString());
			}
		}

		/// <summary>
		/// Same comparison as GameCodeFilter, but entries whose GameCode is null never match and
		/// are never passed to StringUtil.A.
		/// </summary>
		private sealed class NonNullGameCodeFilter
		{
			public GameCode Code;

		    internal bool Matches(UserOptionsManager.UserSingleGameOptions options)
			{
				return options.GameCode != null && StringUtil.A(options.GameCode, this.Code.ToString());
			}
		}
	}
}
