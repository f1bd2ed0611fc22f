/*
 * Builds a sorted list of replay entries from the .rec files in a GameSession's recordings
 * folders. Populate clears the list, scans one or two sources through Refresh_One, and then sorts
 * the result by description. Count, EntryAt and Clear read or empty that same list. Refresh_One
 * turns each file name into a game code, drops files the platform or account cannot use, and
 * records the file size. Entries last only until the next Populate, because each call starts with
 * Clear.
 */
using System;
using System.Collections.Generic;

namespace Tutorials
{
  using Common;
  using GenCode = Solitaire.Core.GenClass.GameCode;

  public class SavedGameList
  {
    /// <summary>
    /// Session that supplies the recordings folders, the game-code table and the extra-games check.
    /// The constructor asserts it is non-null.
    /// </summary>
    GameSession u;
    /// <summary>
    /// The entries found so far, in scan order until Populate sorts them.
    /// </summary>
    List<ReplayPlayer.SetupOptions> photosoptions;

    public SavedGameList(GameSession _u)
    {
      u = _u;
      Log.DebugAssert(u != null, "No game.");
      // The list starts empty, so Count is 0 until Populate finds something.
      photosoptions = new List<ReplayPlayer.SetupOptions>();
    }

    /// <summary>
    /// Returns false when no file passes the filters, which leaves the list empty. Otherwise it
    /// returns true with the entries sorted by Description.
    /// </summary>
    public bool Populate(
      ReplayPlayer.GameSource which,
      bool HideAlreadySelected = false
      )
    {
      Clear();
      if (which == ReplayPlayer.GameSource.Intro)
      {
        if (Platform2.IsMobileDetected())
        {
          // Advanced must be scanned before Intro. The Intro pass has the duplicate check on, and
          // that check only sees entries added earlier. An Intro recording whose game code already
          // came from Advanced is therefore skipped.
          Refresh_One(ReplayPlayer.GameSource.Advanced, HideAlreadySelected, false);
          Refresh_One(ReplayPlayer.GameSource.Intro, HideAlreadySelected, true);
        }
        else
          Refresh_One(ReplayPlayer.GameSource.Intro, HideAlreadySelected, false);
      }
      else
        Refresh_One(which, HideAlreadySelected, false);

      if (photosoptions.Count < 1)
        return false;

      // Sorting happens after all sources are merged, so entries from Advanced and Intro end up
      // interleaved by description.
      photosoptions.Sort(Refresh_PastProj);

      return true;
    }

    /// <summary>
    /// Appends to the list rather than replacing it, which lets Populate merge two sources. A
    /// folder that fails to open adds nothing. _doneaccount turns on the check against game codes
    /// already in the list.
    /// </summary>
    private void Refresh_One(
      ReplayPlayer.GameSource _which,
      bool HideAlreadySelected,
      bool _doneaccount
      )
    {
      string dir = u.GetResources().GetRecordingsFolder(_which, 0);

      FolderScanner arr = new FolderScanner();
      if (!arr.Open(dir, new FolderScanner.FileFilter(Refresh_Filter), true))
        return;
      if (arr.Begin())
      {
        string i;
        // The scan stops at the first null or empty name.
        while ((i = arr.Next()) != null && StringUtil.IsNotEmpty(i))
        {
          string gamecodeName = "";

          string gamecodeNameForFile = FileStorage.GetFileName(i);

          // A position in the raw file name, converted below into the matching cut point in the
          // name with non-alphanumeric characters removed.
          int ourfirstand = gamecodeNameForFile.IndexOf("_");
          if (ourfirstand >= 0)
            Log.ToFile("Local file found [" + gamecodeNameForFile + "]");

          string gamecodeNameForFile2 = "";

          // Copies only the characters CharUtil.IsAlphanumeric accepts, and moves the underscore
          // position to the matching cut point in the copy. Example: "Las Vegas_x" has "_" at 9.
          // When j reaches 9 the copy is "LasVegas", so the cut point becomes 8, and the full copy
          // is "LasVegasx".
          for (int j = 0; j < gamecodeNameForFile.Length; j++)
          {
            if (j == ourfirstand)
              ourfirstand = gamecodeNameForFile2.Length;
            if (CharUtil.IsAlphanumeric(gamecodeNameForFile[j], false, false, false, false))
              gamecodeNameForFile2 += gamecodeNameForFile[j].ToString();
          }

          // These renames apply only when the whole stripped name matches. A name that had an
          // underscore suffix keeps the suffix characters and never matches here.
          if (StringUtil.EqualNoCase(gamecodeNameForFile2, "SpidersCrossingTripleDeck"))
            gamecodeNameForFile2 = "SpidersCrossingTD";
          else if (StringUtil.EqualNoCase(gamecodeNameForFile2, "KlondikeEasier"))
            gamecodeNameForFile2 = "Klondike2";
          else if (StringUtil.EqualNoCase(gamecodeNameForFile2, "LasVegasEasier"))
            gamecodeNameForFile2 = "LasVegas2";

          // The ".rec" suffix is added for the size lookup and for the GameCode stored in the
          // entry.
          gamecodeNameForFile += ".rec";

          bool okit = true;

          // Phones skip "Spiral". Sessions without extra games skip "AlgerianPatience". Both
          // checks compare the stripped name exactly.
          if (Platform2.IsPhoneDetected() &&
            StringUtil.Equal(gamecodeNameForFile2, "Spiral"))
            okit = false;

          if (!u.HasExtraGames() &&
            StringUtil.Equal(gamecodeNameForFile2, "AlgerianPatience"))
            okit = false;

          if (okit)
          {
            // Only Normal, Intro and Advanced sources can produce entries. For any other source
            // every file is rejected.
            if (_which == ReplayPlayer.GameSource.Normal ||
              _which == ReplayPlayer.GameSource.Intro || _which == ReplayPlayer.GameSource.Advanced)
            {
              string ourfirstfull = null;
              // With an underscore, only the part before the cut point is looked up. In the
              // example, "LasVegas" is looked up and not "LasVegasx".
              if (ourfirstand >= 0)
              {
                ourfirstfull = gamecodeNameForFile2;
                gamecodeNameForFile2 = (gamecodeNameForFile2.Substring(0, ourfirstand));
              }

              int gcidx = u.GetGameCodes().FindIndex(gamecodeNameForFile2);
              // A name missing from the game-code table rejects the file.
              if (gcidx >= 0)
              {
                GenCode? GameCodeName = u.GetGameCodes().GetGameCode(gcidx);
                if (GameCodeName.HasValue)
                {
                  gamecodeName = GameCodeName.ToString();
                }
              }
              else
                okit = false;

              // Puts back the full stripped name after the prefix lookup.
              if (ourfirstand >= 0)
              {
                gamecodeNameForFile2 = ourfirstfull;
              }
            }
            else
              okit = false;
          }

          if (okit)
          {
            bool okitdone = true;
            // When hiding, a file is kept only if FindSavedIndex finds no saved entry for its
            // code.
            if (HideAlreadySelected)
            {
              okitdone = false;
              if (u.GetGameCodes().FindSavedIndex(gamecodeName, false) < 0)
                okitdone = true;
            }

            // A second phone check, this time on the resolved game code rather than the file name.
            if (Platform2.IsPhoneDetected() &&
              StringUtil.Equal(gamecodeName, "SPIR"))
              okitdone = false;

            if (okitdone && _doneaccount)
            {
              if (Count() > 0)
              {
                // Rejects the file if any earlier entry is null or has the same ExpectedGameCode.
                for (int j = 0; j < Count(); j++)
                {
                  var curbi = EntryAt(j);
                  if (curbi == null || StringUtil.Equal(curbi.ExpectedGameCode, gamecodeName))
                    okitdone = false;
                }
              }
            }

            if (okitdone)
            {
              var tobj = new ReplayPlayer.SetupOptions()
              {
                Source = _which,
                GameCode = FileStorage.GetFileName(gamecodeNameForFile),
                ExpectedGameCode = gamecodeName,
                Description = u.GetGameCodes().GetDescription(gamecodeName)
              };

              tobj.ExpectedFileSize = null;

              // The size is stored in whole kilobytes using integer division. For example, 5000
              // bytes gives 4, and any file under 1024 bytes gives 0. It stays null when the size
              // cannot be read.
              long? fpsize = FileStorage.GetSize(arr.GetFullPath(gamecodeNameForFile), false);
              if (fpsize.HasValue)
                tobj.ExpectedFileSize = fpsize.Value / 1024;

              photosoptions.Add(tobj);
            }
          }
        }
        // End closes the scan that Begin started. Close then runs whether or not Begin succeeded.
        arr.End();
      }
      arr.Close();

    }

    /// <summary>
    /// Accepts names ending in ".rec" with a case-sensitive match. The index and path arguments are
    /// ignored.
    /// </summary>
    private bool Refresh_Filter(int index, string name, string path)
    {
      if (name.EndsWith(".rec"))
        return true;
      return false;
    }

    /// <summary>
    /// Comparison used by Populate's sort: it orders entries by Description with string.CompareTo.
    /// </summary>
    private int Refresh_PastProj(ReplayPlayer.SetupOptions p1, ReplayPlayer.SetupOptions p2)
    {
      return p1.Description.CompareTo(p2.Description);
    }

    public int Count()
    {
      return photosoptions.Count;
    }

    /// <summary>
    /// An out-of-range index is logged and returns null instead of throwing, so callers must check
    /// the result.
    /// </summary>
    public ReplayPlayer.SetupOptions EntryAt(int num)
    {
      if (num < 0 || num >= photosoptions.Count)
      {
        Log.ToFile("Invalid num: " + num.ToString()
          + " (" + Count().ToString() + ")");
        return null;
      }
      return (photosoptions[num]);
    }

    public void Clear()
    {
      photosoptions.Clear();
    }
  }
}
