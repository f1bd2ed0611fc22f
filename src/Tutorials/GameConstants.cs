/*
 * Holds fixed version numbers, screen and card sizes, and the game's title and folder name for the
 * rest of the program. LocalizedTitle is the one method: it picks the title by the current
 * language code.
 */
namespace Tutorials
{
  using Common;

  public static class GameConstants
  {
    public const float ThemeVersion = 7.2f;
    public const float DefaultFileVersion = 7.0f;
    public const float ReleaseVersion = 7.0f;
    public const float MinSupportedVersion = 7.0f;
    public const float OptionsVersion = 7.0f;
    public const float FavouritesVersion = 7.0f;
    public const float UserFileVersion = 7.0f;
    public const float OldFormatLimit = 4.3f;
    public const float DisplayScale = 7.5f;
    public const float DisplayScaleMobile = 7.5f;
    public const float SoftVersion = 7.0f;
    public const float DecksVersion = 5.0f;
    public const float LegacyVersion = 7.1f;
    public const int DefaultWidth = 710;
    public const int DefaultHeight = 100;
    public const int ScreenWidth = 710;
    public const int ScreenHeight = 100;
    public const int CardWidth = 710;
    public const ushort CardWidthShort = 710;
    public const int MaxGameVersion = 7000;
    public const float BuildVersion = 7.81f;
    public const string GameTitle = "Free Solitaire 3D";
    public const string GameFolderName = "FreeSolitaire3D";

    public static string LocalizedTitle()
    {
      // A language code of exactly "JP" gets a fixed alternate title. Every other code gets
      // GameTitle.
      if (StringUtil.Equal(Localizer.GetLanguageCode(), "JP"))
        return "ソレティア3D ライト";
      return GameTitle;
    }

    /// <summary>
    /// This is static readonly rather than const, so code that uses it reads the value at run time
    /// instead of having it copied in when compiled.
    /// </summary>
    public static readonly int BuildNumber = 7810;
  }
}
