/*
 * Collects the asset names and paths the game uses in one place. These are plain file and folder
 * names, texture and effect paths under Content, sound paths, and video folders and layout files
 * built from Platform2.AssetsFolder.
 */
namespace Tutorials {
	public static class ContentPaths {
		/// <summary>
		/// Bare names with no folder or extension.
		/// </summary>
		public const string CommonTexts = "CommonTexts";
		public const string CardsTexts = "CardsTexts";
		public const string Texts = "Texts";

		/// <summary>
		/// File names only, with no folder.
		/// </summary>
		public const string DefaultCardBack = "Back Blue.jpg";
		public const string CardShadow = "CardShadow.tga";

		/// <summary>
		/// Being const, these strings are copied into every assembly that uses them at compile
		/// time, so a change here needs those assemblies rebuilt.
		/// </summary>
		public const string NormalEffect = "Content/Solitaire/Misc/NormalEffect.xnb";
		public const string NewIcon = "Content/Common/Misc/New.ttx";
		public const string MiscTexture = "Content/Common/Misc/Misc.png";
		public const string MeMiscTexture = "Content/Common/Misc/ME_Misc.png";
		public const string WinImage = "Content/Solitaire/Misc/Win.jpg";
		public const string ScoreBackground = "Content/Solitaire/Misc/ScoreBg.jpg";
		/// <summary>
		/// GameBoard writes this same path out as a literal in GetTitleTexture and LocatePicture,
		/// so changing it here does not change those two.
		/// </summary>
		public const string MainTitleTexture = "Content/Solitaire/MainSolText.png";
		public const string TutorialsTexture = "Content/Solitaire/Misc/Tutorials.png";
		public const string MenuBarNormal = "Content/Solitaire/Menus/MenuBar2_N.jpg";
		public const string MenuBarTablet1 = "Content/Solitaire/Menus/MenuBar2_T1.jpg";
		public const string MenuBarTablet2 = "Content/Solitaire/Menus/MenuBar2_T2.jpg";
		public const string Highlight = "Content/Solitaire/Menus/Highlight.png";
		public const string HighlightHd = "Content/Solitaire/Menus/Highlight_HD.png";
		/// <summary>
		/// Sound paths carry no Content/ prefix, unlike the texture and effect paths above.
		/// </summary>
		public const string GameOverSound = "Solitaire/Sounds/GameOverRed.ogg";
		public const string ChallengeWinningSound = "Solitaire/Sounds/ChalWinning.wav";
		public const string ChallengeLosingSound = "Solitaire/Sounds/ChalLosing.wav";
		/// <summary>
		/// Each card action has five numbered variants; the deal files use two digits, Deal01 to
		/// Deal05, while the drop, pickup and turn files use one.
		/// </summary>
		public const string DealSound1 = "Cards/Sounds/Deal01.wav";
		public const string DealSound2 = "Cards/Sounds/Deal02.wav";
		public const string DealSound3 = "Cards/Sounds/Deal03.wav";
		public const string DealSound4 = "Cards/Sounds/Deal04.wav";
		public const string DealSound5 = "Cards/Sounds/Deal05.wav";
		public const string CardDropSound1 = "Cards/Sounds/CardDrop1.wav";
		public const string CardDropSound2 = "Cards/Sounds/CardDrop2.wav";
		public const string CardDropSound3 = "Cards/Sounds/CardDrop3.wav";
		public const string CardDropSound4 = "Cards/Sounds/CardDrop4.wav";
		public const string CardDropSound5 = "Cards/Sounds/CardDrop5.wav";
		public const string CardPickupSound1 = "Cards/Sounds/CardPickup1.wav";
		public const string CardPickupSound2 = "Cards/Sounds/CardPickup2.wav";
		public const string CardPickupSound3 = "Cards/Sounds/CardPickup3.wav";
		public const string CardPickupSound4 = "Cards/Sounds/CardPickup4.wav";
		public const string CardPickupSound5 = "Cards/Sounds/CardPickup5.wav";
		public const string CardTurnSound1 = "Cards/Sounds/CardTurn1.wav";
		public const string CardTurnSound2 = "Cards/Sounds/CardTurn2.wav";
		public const string CardTurnSound3 = "Cards/Sounds/CardTurn3.wav";
		public const string CardTurnSound4 = "Cards/Sounds/CardTurn4.wav";
		public const string CardTurnSound5 = "Cards/Sounds/CardTurn5.wav";
		public const string FoundationSound = "Cards/Sounds/Foundation.wav";
		public const string ControllerMoveSound = "Cards/Sounds/ControllerMove.wav";

		/// <summary>
		/// static readonly rather than const because Platform2.AssetsFolder is not a compile-time
		/// constant; each value is built once, when the class is first used.
		/// </summary>
		public static readonly string TutorialVideosFolder = Platform2.AssetsFolder + "/Solitaire/Videos/Tutorials";
		public static readonly string SampleVideosFolder = Platform2.AssetsFolder + "/Solitaire/Videos/Samples";
		/// <summary>
		/// Lies inside the samples folder above it.
		/// </summary>
		public static readonly string MobileSampleVideosFolder = Platform2.AssetsFolder + "/Solitaire/Videos/Samples/Mobile";

		/// <summary>
		/// One layout file for normal screens, then one each for mobile portrait and mobile
		/// landscape.
		/// </summary>
		public static readonly string NormalLayoutsFile = Platform2.AssetsFolder + "/Solitaire/Layouts/LayoutsNormal.dat";
		public static readonly string MobilePortraitLayoutsFile = Platform2.AssetsFolder + "/Solitaire/Layouts/LayoutsMobilePortrait.dat";
		public static readonly string MobileLandscapeLayoutsFile = Platform2.AssetsFolder + "/Solitaire/Layouts/LayoutsMobileLandscape.dat";

		/// <summary>
		/// Extra layout files for iPad in each orientation, kept apart from the mobile files above.
		/// </summary>
		public static readonly string IPadPortraitExtraLayoutsFile = Platform2.AssetsFolder + "/Solitaire/Layouts/LayoutsIPadPortraitExtra.dat";
		public static readonly string IPadLandscapeExtraLayoutsFile = Platform2.AssetsFolder + "/Solitaire/Layouts/LayoutsIPadLandscapeExtra.dat";
	}
}
