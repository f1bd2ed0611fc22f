/*
 * Converts a legacy binary user file into the current formats: a user profile, an options file, a
 * favourites file and a copied statistics file. The private structs use sequential layout with
 * Pack = 1, so their field order and array sizes define the byte layout read from disk. Convert
 * first checks that both paths are usable and that the old file's size matches that layout. It
 * then reads the file through the supplied store, validates the version and a few fields, and
 * builds and saves the profile. After that it maps the record into new option objects. Failures
 * before the profile is saved stop the conversion. Failures while writing options or favourites
 * entries are logged and skipped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Tutorials
{
  using Common;
  using App.Options;
  using ResourceManager = App.Options.bi;
  using CardSets = App.Options.bL;
  using DeckManager = App.Options.bO;
  using ScreenSettings = App.Options.bj;

  public static class UserFileConverter
  {
    /// <summary>
    /// Convert accepts only this exact file version, compared with FloatCompare tolerance.
    /// </summary>
    private const float SupportedVersion = 4.3f;

    /// <summary>
    /// Extension of the old user file, beside the new one in the players' folder.
    /// </summary>
    public const string LegacyExtension = ".dat";

    /// <summary>
    /// A fixed 512-byte text field that mirrors one name slot in the old file.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct NameBuffer
    {
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
      public byte[] NameBytes;

      public string ToText()
      {
        // Reads the bytes up to the first null terminator.
        return Utility.NullTerminatedToString(NameBytes);
      }
    }

    /// <summary>
    /// Display, sound, battery and game-over settings. Every field, including the Reserved ones,
    /// takes up bytes. Adding, removing or reordering a field shifts everything after it and breaks
    /// the size check in Convert.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct LegacyDisplayOptions
    {
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
      public byte[] Language;
      public sbyte Reserved24;
      public sbyte Reserved44;
      public sbyte Reserved25;
      public sbyte Reserved43;
      public int Reserved26;
      public int Reserved42;
      public sbyte Reserved27;
      public sbyte CardAlign;
      public sbyte CardSpacing;
      public sbyte ShowDeckNumCards;
      public sbyte CardSoundsOn;
      public sbyte Reserved37;
      public sbyte Reserved28;
      public sbyte Reserved38;
      public float CardSoundsVol;
      public sbyte Reserved39;
      public sbyte Reserved29;
      public sbyte Reserved40;
      public sbyte Reserved30;
      public float Reserved41;
      public sbyte UndoLevel;
      public sbyte FoundationEffects;
      public sbyte SwapMouseButtons;
      public sbyte Power;
      public sbyte ShowScore;
      public sbyte ShowTime;
      public sbyte ShowTimeFormat;
      public sbyte ShowClock;
      public sbyte HideMenuButton;
      public sbyte Reserved35;
      public sbyte Reserved31;
      public sbyte Reserved36;
      public float ScoreTimeBlend;
      public sbyte GameOverWhatToDo;
      public sbyte GameOverMoveCards;
      public sbyte GameOverShowText;
      public sbyte Reserved32;
      public sbyte BatteryShowType;
      public sbyte BatteryPos;
      public sbyte BatteryThrobPerc;
      public sbyte BatteryTrans;
      public byte PowerType;
      public sbyte Reserved33;
      public sbyte Reserved34;
      public sbyte ShowPlayableMoves;
      public sbyte ShowUndoPopup;
      public sbyte ShowFourColsDeckPopup;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
      public byte[] ImageSearchPath;
      public int GameAdNum;
      public sbyte Reserved18;
      public sbyte Reserved19;
      public sbyte Reserved20;
      public sbyte Reserved21;
      public sbyte Reserved22;
      public sbyte Reserved23;
    }

    /// <summary>
    /// Seven one-byte fields. Only the first five are carried into the new menu options.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct LegacyMenuOptions
    {
      public sbyte McType;
      public sbyte OcType;
      public sbyte ScPieSet;
      public sbyte ScGraphSet;
      public sbyte ScGraphType;
      public sbyte MenuReserved1;
      public sbyte MenuReserved2;
    }

    /// <summary>
    /// Holds sixteen 512-byte name slots, 8192 bytes in all. Convert copies only the first ten in
    /// declaration order into the new desktop card backs.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct LegacyDeckOptions
    {
      public short Reserved45;
      public short CurBackDesktop;
      public short Reserved46;
      public short Reserved47;
      public sbyte LockFourCols;
      public NameBuffer CardBackA;
      public NameBuffer CardBackI;
      public NameBuffer CardBackB;
      public NameBuffer CardBackJ;
      public NameBuffer CardBackC;
      public NameBuffer CardBackK;
      public NameBuffer CardBackD;
      public NameBuffer CardBackL;
      public NameBuffer CardBackE;
      public NameBuffer CardBackM;
      public NameBuffer CardBackF;
      public NameBuffer CardBackN;
      public NameBuffer CardBackG;
      public NameBuffer CardBackO;
      public NameBuffer CardBackH;
      public NameBuffer CardBackP;
      public sbyte Reserved48;
    }

    /// <summary>
    /// Twelve 32-byte float blocks (384 bytes) followed by ZoomLevel. Convert uses only ZoomLevel
    /// and rejects values outside 0 to 12.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct LegacyCameraOptions
    {
      public LegacyFloatBlock CameraG;
      public LegacyFloatBlock CameraA;
      public LegacyFloatBlock CameraH;
      public LegacyFloatBlock CameraB;
      public LegacyFloatBlock CameraI;
      public LegacyFloatBlock CameraC;
      public LegacyFloatBlock CameraJ;
      public LegacyFloatBlock CameraD;
      public LegacyFloatBlock CameraK;
      public LegacyFloatBlock CameraE;
      public LegacyFloatBlock CameraL;
      public LegacyFloatBlock CameraF;
      public int ZoomLevel;
    }

    /// <summary>
    /// In conversion, ColourScheme feeds the new ColourSet. ColourSet equal to 1 picks the point
    /// light system, and any other value picks directional.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct LegacyLightOptions
    {
      public float DirectionalAmbientLevel;
      public sbyte ColourSet;
      public sbyte ColourScheme;
      public sbyte Reserved49;
      public sbyte Reserved50;
      public LegacyColourRgb MainColour;
      public sbyte Reserved52;
      public sbyte Reserved51;
      public sbyte Reserved53;
      public sbyte Reserved54;
      public float Reserved55;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct LegacyPrintOptions
    {
      public sbyte PrintCardsImagesSize;
      public sbyte PrintCardsCardsShape;
      public sbyte PrintCardsBlurCards;
    }

    /// <summary>
    /// The main settings record nested in the file header. Reserved16 is read as the date format.
    /// GameVersionText holds decimal digits parsed by Convert. GameVersionBytes is combined into a
    /// 32-bit value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct LegacyUserRecord
    {
      public LegacyDeckOptions Decks;
      public sbyte Flags1;
      public sbyte Flags2;
      public LegacyCameraOptions Camera;
      public LegacyLightOptions Light;
      public LegacySetsOptions Sets;
      public sbyte Reserved1;
      public sbyte Reserved2;
      public sbyte Reserved3;
      public LegacyDisplayOptions Display;
      public LegacyPrintOptions Print;
      public LegacyMenuOptions Menu;
      public LegacyStringTable Paths;
      public byte Reserved4;
      public sbyte Reserved6;
      public byte OcmLastMonth;
      public byte OcmLastYear1;
      public byte OcmLastYear2;
      public sbyte Reserved7;
      public sbyte PromptedToReview;
      public sbyte UsingCustomPhoto;
      public sbyte CurrentTipNum;
      public sbyte MainMenuTabPos;
      public sbyte Reserved17;
      public sbyte ScoresWhich;
      public sbyte ScoresRange;
      public sbyte UpdateAutomatically;
      public sbyte GameMusicOn;
      public byte GameMusicVol100;
      public sbyte ClickedFriendsButton;
      public sbyte FriendsScore;
      public sbyte Reserved16;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
      public byte[] ReservedBytes2;
      public sbyte VideosType;
      public sbyte ClickedVideoButton;
      public sbyte ClickedTipsButton;
      public sbyte ClickedGamesButton;
      public sbyte VideosViewedUpgradeVideo;
      public sbyte AskedForAutoUpdate;
      public sbyte UpgradesLastPackSelected;
      public sbyte CursorSpeed;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
      public byte[] GameVersionText;
      public sbyte Reserved14;
      public sbyte GameSpeed;
      public sbyte ShowBatteryMobileFlag;
      public sbyte Reserved11;
      public sbyte Reserved13;
      public sbyte Reserved12;
      public sbyte HideMenuMobile;
      public sbyte HideStatsbarMobile;
      public sbyte HideTypeMobile;
      public sbyte MenuSizeMobile;
      public sbyte OverallBrightnessMobile;
      public sbyte Reserved15;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
      public byte[] ReservedBytes5;
      public sbyte Reserved8;
      public sbyte Reserved9;
      public sbyte Reserved10;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] GameVersionBytes;
      public sbyte ClickedDlcButton;
      public sbyte CardsBrightnessMobile;
      public sbyte BgBrightnessMobile;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 34)]
      public byte[] ReservedBytes34;
    }

    /// <summary>
    /// An entry count followed by 1000 bytes of 5-byte game codes, which gives room for 200
    /// entries.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct LegacyFavouritesFile
    {
      public int EntryCount;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1000)]
      public byte[] EntryData;
    }

    /// <summary>
    /// Six bytes: two sbytes followed by a uint, with no padding because of Pack = 1.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct LegacyFlags
    {
      public sbyte FlagsA;
      public sbyte FlagsB;
      public uint FlagsC;
    }

    /// <summary>
    /// Eight floats, 32 bytes, used twelve times in LegacyCameraOptions.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct LegacyFloatBlock
    {
      public float FloatA;
      public float FloatE;
      public float FloatB;
      public float FloatF;
      public float FloatC;
      public float FloatG;
      public float FloatD;
      public float FloatH;
    }

    /// <summary>
    /// Three floats read straight into Engine.ColourRGB.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct LegacyColourRgb
    {
      public float ColourR;
      public float ColourG;
      public float ColourB;
    }

    /// <summary>
    /// Five one-byte set choices, copied field by field into the new sets options.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct LegacySetsOptions
    {
      public sbyte DesktopSet;
      public sbyte WhichDesktop;
      public sbyte CurSetPhone;
      public sbyte CurSetTablet;
      public sbyte WhichMobile;
    }

    /// <summary>
    /// Five fixed text fields totalling 1302 bytes. Only PublishName is converted.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct LegacyStringTable
    {
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
      public byte[] StringA;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
      public byte[] StringB;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 66)]
      public byte[] PublishName;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 82)]
      public byte[] StringD;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 130)]
      public byte[] StringE;
    }

    /// <summary>
    /// The whole struct read from the old file. GameCodeText becomes the user name and SettingsText
    /// becomes the photo path. HeaderSize is passed to ConvertUserFile, and the two EndGame fields
    /// go into the menu options.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct LegacyFileHeader
    {
      public float FileVersion;
      public uint HeaderSize;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 34)]
      public byte[] GameCodeText;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 66)]
      public byte[] SettingsText;
      public LegacyUserRecord UserRecord;
      public sbyte EndGameState;
      public sbyte Reserved56;
      public sbyte Reserved58;
      public sbyte Reserved57;
      public int EndGameScreen;
    }

    /// <summary>
    /// Returns true once the new profile is saved, even if the options write or some favourites
    /// entries fail afterwards. Returns false, writing nothing, if any check before the profile
    /// save fails.
    /// </summary>
    public static bool Convert(
      GameContext _game,
      ResourceManager ResMan,
      UserFileManager userFiles,
      FileStore store,
      string OldFile,
      string NewFile
      )
    {

      if (!FileStorage.Exists(OldFile, true))
        return false;

      // An existing new file is never overwritten.
      if (FileStorage.Exists(NewFile, false))
      {
        Log.ToFile("New user file exists already: " + NewFile);
        return false;
      }
      LegacyFileHeader u = default(LegacyFileHeader);

      long? filesize;

      {
        // The file must be exactly the marshalled struct size plus 16 bytes (four ints). With a
        // struct size of S, only a file of S + 16 bytes passes.
        long sizeofUser = Utility.GetStructSizeOrZero(u);
        filesize = FileStorage.GetSize(OldFile, true);
        if (!filesize.HasValue)
        {
          Log.ToFile("Cannot get old user file size.");
          return false;
        }
        if (filesize.Value != sizeofUser + sizeof(int) * 4)
        {
          // On a mismatch, the sizes of the struct parts are logged so a layout drift can be
          // traced to one struct.
          Log.Both("UI: " + Utility.GetStructSizeOrZero(u).ToString());
          Log.Both("IO: " + Utility.GetStructSizeOrZero(default(LegacyUserRecord)).ToString());
          Log.Both("DO: " + Utility.GetStructSizeOrZero(default(LegacyDeckOptions)).ToString());
          Log.Both("CO: " + Utility.GetStructSizeOrZero(default(LegacyCameraOptions)).ToString());
          Log.Both("LO: " + Utility.GetStructSizeOrZero(default(LegacyLightOptions)).ToString());
          Log.Both("SO: " + Utility.GetStructSizeOrZero(default(LegacySetsOptions)).ToString());
          Log.Both("MO: " + Utility.GetStructSizeOrZero(default(LegacyDisplayOptions)).ToString());
          Log.Both("PO: " + Utility.GetStructSizeOrZero(default(LegacyPrintOptions)).ToString());
          Log.Both("MO: " + Utility.GetStructSizeOrZero(default(LegacyMenuOptions)).ToString());
          Log.Both("DO: " + Utility.GetStructSizeOrZero(default(LegacyStringTable)).ToString());
          Log.ToFile("Old file size " + filesize.Value.ToString() + " != " + sizeofUser.ToString() + " + " + (sizeof(int) * 4).ToString());

          return false;
        }
      }

      if (store == null)
      {
        Log.ToFile("Encryption not setup.");
        return false;
      }

      // The read goes through the store. Without a store the function returns before reading
      // anything.
      if (!store.ReadStruct<LegacyFileHeader>(OldFile, ref u))
        return false;
      if (!FloatCompare.AreEqual(u.FileVersion, SupportedVersion))
      {
        Log.ToFile("Cannot convert user file with version of " + u.FileVersion.ToString() + ".");
        return false;
      }
      // HeaderSize must be non-zero, ClickedDlcButton must not be negative, and ZoomLevel must be
      // in 0 to 12. The camera cast to short below relies on that range.
      if (u.HeaderSize == 0 || u.FileVersion < 2 || u.FileVersion >= 7
        || u.UserRecord.ClickedDlcButton < 0
        || u.UserRecord.Camera.ZoomLevel < 0 || u.UserRecord.Camera.ZoomLevel > 12)
      {
        Log.ToFile("Problem in old user file.");
        return false;
      }

      string gameversion = Utility.NullTerminatedToString(u.UserRecord.GameVersionText);
      if (StringUtil.IsNullOrEmpty(gameversion))
        return false;

      int gameversioni;
      // The text is parsed as an invariant-culture integer, so local digit or sign settings do not
      // matter.
      if (!int.TryParse(gameversion, NumberStyles.Integer, CultureInfo.InvariantCulture, out gameversioni))
      {
        Log.ToFile("Could not parse game version text: " + gameversion);
        return false;
      }
      // Only 2000 to 6999 is accepted. Later it is divided by 1000, so "4310" becomes version
      // 4.31.
      if (gameversioni < 2000 || gameversioni >= 7000)
      {
        Log.ToFile("Bad game version: " + gameversioni.ToString());
        return false;
      }

      string username = Utility.NullTerminatedToString(u.GameCodeText);
      if (StringUtil.IsNullOrEmpty(username))
        return false;

      // An empty photo path is allowed and leaves photoonline null. A null result aborts.
      string phototitle = Utility.NullTerminatedToString(u.SettingsText);
      if (phototitle == null)
        return false;

      string photoonline = null;
      // A non-empty path is converted only when ResMan and its Photos exist, and an empty link
      // then aborts the conversion.
      if (StringUtil.IsNotEmpty(phototitle) && ResMan != null && ResMan.Photos != null)
      {
        photoonline = ResMan.Photos.ConvertPathToOnlineLink(phototitle);
        if (StringUtil.IsNullOrEmpty(photoonline))
          return false;
      }


      // The four bytes are combined big-endian. For example, 0x00, 0x01, 0x02, 0x03 gives
      // 0x00010203, which is 66051.
      uint dateofbirth = ((uint)u.UserRecord.GameVersionBytes[0] << 24) + ((uint)u.UserRecord.GameVersionBytes[1] << 16)
        + ((uint)u.UserRecord.GameVersionBytes[2] << 8) + u.UserRecord.GameVersionBytes[3];

      UserOptionsManager.UserExtraData oPLAERExtraData = new UserOptionsManager.UserExtraData();

      UserProfile sol = new UserProfile(_game, ResMan, null,
        username, null, photoonline, dateofbirth, oPLAERExtraData);
      sol.FileVersion = u.FileVersion;
      sol.Version = gameversioni / 1000.0f;
      // The profile is converted and saved before any options are written. If a later step fails,
      // the saved profile stays in place.
      if (!sol.ConvertUserFile(u.HeaderSize))
        return false;

      if (!userFiles.SaveUser(sol, false, true))
        return false;

      // The options and statistics paths are built from the old file's directory.
      string dpath = FileNameUtil.GetDirectory(OldFile);

      // Any exception while building or saving options is logged and does not change the return
      // value.
      try
      {
        LegacyUserRecord record = u.UserRecord;
        UserOptionsManager.SolUserOptions converted = new UserOptionsManager.SolUserOptions();
        converted.FileVersion = 7.0f;
        {
          // The date format comes from Reserved16, cast directly with no range check.
          converted.ModulesOptions = new ResourceManager.Options()
          {
            DateFormat = (ResourceManager.DateFormat)record.Reserved16,
            OptionsSubScreenId = CacheKey.Default
          };
        }
        {
          converted.CameraOptionsStore = new CameraRig.CameraOptions()
          {
            Current = (short)record.Camera.ZoomLevel
          };
        }
        {
          var light = record.Light;
          converted.LightOptions = new LightPresets.Options()
          {
            ColourSet = (LightPresets.ColourSet)light.ColourScheme,
            MainColour = new Engine.ColourRGB(light.MainColour.ColourR, light.MainColour.ColourG, light.MainColour.ColourB),
            System = light.ColourSet == 1 ? LightPresets.System.Point : LightPresets.System.Directional,
            DirectionalAmbientLevel = light.DirectionalAmbientLevel
          };
        }
        {
          var SetsOptions = record.Sets;
          // Old one-byte flags become booleans through "> 0", so zero and negative values both
          // count as off. The same rule applies to every "> 0" below.
          converted.SetsOptionsStore = new CardSets.SetsOptions()
          {
            Setup = true,
            CurSetDesktop = SetsOptions.DesktopSet,
            WhichDesktop = SetsOptions.WhichDesktop,
            WhichMobile = SetsOptions.WhichMobile,
            CurSetPhone = SetsOptions.CurSetPhone,
            CurSetTablet = SetsOptions.CurSetTablet,
            UsingCustomPhoto = record.UsingCustomPhoto > 0,
            ImageSearchPath = Utility.NullTerminatedToString(record.Display.ImageSearchPath)
          };
        }
        {
          var DeckOptions = record.Decks;
          // The deck name is always set to "Belgian 1", whatever the old file held.
          DeckManager.DecksOptions decks = new DeckManager.DecksOptions((CardsCore.Cards)null, false);

          decks.LockFourCols = DeckOptions.LockFourCols > 0;
          decks.UserCardBacksDesktop = new string[] {
            DeckOptions.CardBackA.ToText(),
            DeckOptions.CardBackI.ToText(),
            DeckOptions.CardBackB.ToText(),
            DeckOptions.CardBackJ.ToText(),
            DeckOptions.CardBackC.ToText(),
            DeckOptions.CardBackK.ToText(),
            DeckOptions.CardBackD.ToText(),
            DeckOptions.CardBackL.ToText(),
            DeckOptions.CardBackE.ToText(),
            DeckOptions.CardBackM.ToText()
            };
          decks.CurDeckNameDesktop = "Belgian 1";
          decks.CurBackDesktop = DeckOptions.CurBackDesktop;
          decks.PublishName = Utility.NullTerminatedToString(record.Paths.PublishName);

          decks.PrintCardsBlurCards = record.Print.PrintCardsBlurCards > 0;
          decks.PrintCardsCardsShape = record.Print.PrintCardsCardsShape;
          decks.PrintCardsImagesSize = record.Print.PrintCardsImagesSize;
          converted.DeckOptionsStore = decks;
        }
        {
          var MiscOptions = record.Display;
          // Most values are copied unchanged. RotationSettingMobile is always On, because the
          // record has no field for it.
          converted.Misc = new UserOptionsManager.MiscOptions()
          {
            Language = Utility.NullTerminatedToString(MiscOptions.Language),
            CardAlign = MiscOptions.CardAlign,
            CardSpacing = MiscOptions.CardSpacing,
            ShowDeckNumCards = MiscOptions.ShowDeckNumCards > 0,
            UndoLevel = MiscOptions.UndoLevel,
            FoundationEffects = MiscOptions.FoundationEffects,
            SwapMouseButtons = MiscOptions.SwapMouseButtons > 0,
            Power = MiscOptions.Power,
            ShowScore = MiscOptions.ShowScore > 0,
            ShowTime = MiscOptions.ShowTime > 0,
            ShowTimeFormat = MiscOptions.ShowTimeFormat,
            ShowClock = MiscOptions.ShowClock > 0,
            HideMenuButton = MiscOptions.HideMenuButton > 0,
            ScoreTimeBlend = MiscOptions.ScoreTimeBlend,
            GameOverWhatToDo = MiscOptions.GameOverWhatToDo,
            GameOverMoveCards = MiscOptions.GameOverMoveCards > 0,
            GameOverShowText = MiscOptions.GameOverShowText,
            BatteryShowType = MiscOptions.BatteryShowType,
            BatteryPos = MiscOptions.BatteryPos,
            BatteryThrobPerc = MiscOptions.BatteryThrobPerc,
            BatteryTrans = MiscOptions.BatteryTrans,
            PowerType = MiscOptions.PowerType,
            ShowPlayableMoves = MiscOptions.ShowPlayableMoves > 0,
            ShowUndoPopup = MiscOptions.ShowUndoPopup > 0,
            ShowFourColsDeckPopup = MiscOptions.ShowFourColsDeckPopup > 0,
            GameAdNum = new Engine.IntHolder(MiscOptions.GameAdNum),
            HideMenuMobile = record.HideMenuMobile,
            HideStatsbarMobile = record.HideStatsbarMobile > 0,
            HideTypeMobile = record.HideTypeMobile,
            MenuSizeMobile = record.MenuSizeMobile,
            OverallBrightnessMobile = record.OverallBrightnessMobile,
            ShowBatteryMobile = record.ShowBatteryMobileFlag > 0,
            CardsBrightnessMobile = record.CardsBrightnessMobile,
            BgBrightnessMobile = record.BgBrightnessMobile,
            RotationSettingMobile = ScreenSettings.RotationSetting.On,
            CursorSpeed = record.CursorSpeed
          };
        }
        {
          // Both enum casts take the raw byte with no range check.
          converted.Scores = new UserOptionsManager.ScoresOptions()
          {
            Which = (UserOptionsManager.ScoresWhich)record.ScoresWhich,
            Range = (HighScoreTable.Range)record.ScoresRange,
            UpdateAutomatically = record.UpdateAutomatically > 0,
            AskedForAutoUpdate = record.AskedForAutoUpdate > 0,
            Friends = record.FriendsScore > 0
          };

        }
        {
          var menus = record.Menu;

          converted.Menus = new UserOptionsManager.MenuOptions()
          {
            McType = menus.McType,
            OcType = menus.OcType,
            ScPieSet = menus.ScPieSet,
            ScGraphSet = menus.ScGraphSet,
            ScGraphType = menus.ScGraphType,
            EndGameState = (GameSession.GameState)u.EndGameState,
            EndGameScreen = new CacheKey((uint)u.EndGameScreen)
          };
        }
        {
          var sound = record.Display;
          // The record has one sound flag and one volume, so the card and controller settings both
          // receive them.
          converted.Sounds = new UserOptionsManager.SoundOptions()
          {
            CardSoundsOn = sound.CardSoundsOn > 0,
            CardSoundsVol = sound.CardSoundsVol,
            ControllerSoundsOn = sound.CardSoundsOn > 0,
            ControllerSoundsVol = sound.CardSoundsVol,
            GameMusicOn = record.GameMusicOn > 0,
            GameMusicVol100 = record.GameMusicVol100
          };
        }
        {
          converted.OcmLastMonth = record.OcmLastMonth;
        }
        {
          converted.OcmLastYear1 = record.OcmLastYear1;
        }
        {
          converted.OcmLastYear2 = record.OcmLastYear2;
        }
        {
          converted.PromptedToReviewApp = record.PromptedToReview > 0;
        }
        {
          converted.CurrentTipNum = record.CurrentTipNum;
        }
        {
          converted.MainMenuTabPos = record.MainMenuTabPos;
        }
        {
          converted.ClickedFriendsButton = record.ClickedFriendsButton;
        }
        {
          converted.ClickedVideoButton = record.ClickedVideoButton;
        }
        {
          converted.ClickedTipsButton = record.ClickedTipsButton;
        }
        {
          converted.ClickedGamesButton = record.ClickedGamesButton;
        }
        {
          converted.VideosType = record.VideosType;
        }
        {
          converted.VideosViewedUpgradeVideo = record.VideosViewedUpgradeVideo > 0;
        }
        {
          converted.UpgradesLastPackSelected = record.UpgradesLastPackSelected;
        }
        {
          converted.GameSpeed = record.GameSpeed;
        }
        {
          converted.ClickedDlcButton = record.ClickedDlcButton;
        }

        // Written to the options-file path in the old file's directory.
        UserOptionsManager.SaveOptions(
          userFiles.GetUserFilePath(dpath, UserOptionsManager.GetFileExtension(UserOptionsManager.UserFileKind.OptionsFile), false, false),
          converted);
      }
      catch (Exception ex)
      {
        Log.ToBothAny("Could not save options:");
        Log.Exception(ex, null);
      }
      {
        // The favourites file has the old file's path with a ".fav" extension. It is read directly
        // through FileStorage rather than through the store.
        var oldfavsfile = FileNameUtil.WithoutExtension(OldFile, false) + ".fav";
        if (FileStorage.Exists(oldfavsfile, false))
        {
          LegacyFavouritesFile oldfavs = default(LegacyFavouritesFile);
          // A failed read is treated as zero entries, so no new favourites file is written.
          if (!FileStorage.RestoreStruct<LegacyFavouritesFile>(oldfavsfile, ref oldfavs))
            oldfavs.EntryCount = 0;

          if (oldfavs.EntryCount > 0)
          {
            UserOptionsManager.UserFavs newfavs = new UserOptionsManager.UserFavs();
            newfavs.FileVersion = 7.0f;
            newfavs.GameCodes = new List<string>();
            for (int i = 0; i < oldfavs.EntryCount; i++)
            {
              try
              {

                byte[] newb = new byte[5];
                // Entry i occupies bytes i*5 to i*5+4, so entry 3 reads bytes 15 to 19. With more
                // than 200 entries the copy throws, and that entry is logged and skipped.
                Array.Copy(oldfavs.EntryData, i * 5, newb, 0, 5);

                string newgame = Utility.AsciiBytesToString(newb, true);
                newfavs.GameCodes.Add(newgame);
              }
              catch (Exception ex)
              {
                Log.Exception(ex, null);
              }
            }
            // Unlike the options file, the favourites file takes NewFile's base name plus the
            // favourites extension.
            UserOptionsManager.SaveFavourites(
              FileNameUtil.WithoutExtension(NewFile, false) + UserOptionsManager.GetFileExtension(UserOptionsManager.UserFileKind.FavouritesFile),
              newfavs);
          }
        }
      }
      // Statistics are copied byte for byte, not converted. The step is skipped when no ".sta"
      // file exists beside the old one.
      string StatisticsPath = FileNameUtil.WithoutExtension(OldFile, false) + ".sta";
      if (FileStorage.Exists(StatisticsPath, false))
      {
        string newstatfile = userFiles.GetUserFilePath(dpath, "sta", false, false);

        FileStorage.Copy(StatisticsPath, newstatfile, false);
      }
      return true;
    }
  }
}
