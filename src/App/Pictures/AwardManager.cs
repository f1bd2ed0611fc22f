/*
 * Tracks awards: each registered task holds an Amount and five thresholds, and UpdateLevels maps
 * that Amount to a Level from Locked to Gold, along with progress toward the next level and
 * display texts. RefreshAwards runs the update callback, recomputes levels and queues an on-screen
 * notice for every task whose level rose. UpdateDisplays moves those notices through delay,
 * fade-in, hold and fade-out, playing the level's sound when one starts, and DrawDisplays stacks
 * them vertically using the shared award texture. Refresh fills the sound ids and LoadOverlays
 * loads the textures, so both must run before any sound plays or anything draws. SaveAsync and
 * Load persist only task ids and levels, and awardedSinceSave links them so unsaved awards are not
 * overwritten.
 */
using System;
using Engine;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Common;
using Tutorials;

namespace App.Pictures
{
    /// <summary>
    /// Owns the task list, the notice queue, the per-level styles and the textures; all mutable
    /// state is per instance, while colours and asset paths are static constants.
    /// </summary>
    public class AwardManager
    {
        /// <summary>
        /// Number of Level values; Refresh uses it to clear every style's SoundId, and levelStyles
        /// and layouts both hold this many entries.
        /// </summary>
        public const int LevelCount = 5;

        public delegate void ChangedCallback();

        public delegate void UpdateCallback();

        /// <summary>
        /// Values are ordered and used as array indexes: Thresholds, levelStyles and the level
        /// comparisons in RefreshAwards and UpdateLevels all rely on Locked being 0 and Gold being
        /// 4.
        /// </summary>
        public enum Level
        {
            Locked,
            Unlocked,
            Bronze,
            Silver,
            Gold
        }

        /// <summary>
        /// Public per-level colours handed out by GetLevelColour; drawing inside this class takes
        /// its tints from levelStyles instead.
        /// </summary>
        public static readonly ColourRGB UnlockedColour = new ColourRGB(0.3529412f, 0.39215687f, 0.4392157f).a(0.2f);

        public static readonly ColourRGB SilverColour = new ColourRGB(0.8745098f, 0.8745098f, 0.8745098f);

        public static readonly ColourRGB AccentColour = new ColourRGB(0.88235295f, 0.64705884f, 0.3254902f);

        public static readonly ColourRGB BronzeColour = new ColourRGB(0.8862745f, 0.49019608f, 0.28627452f).a(0.1f);

        public static readonly ColourRGB GoldColour = new ColourRGB(0.88235295f, 0.7411765f, 0.50980395f);

        /// <summary>
        /// Shared sheet for badges, highlight and frame; the TexCoords constants, highlightCoords
        /// and frameCoords select regions of it.
        /// </summary>
        private static readonly string TexturePath = Platform2.AssetsFolder + "/Common/Awards/Awards.png";

        private static readonly string UnlockSoundPath = Platform2.AssetsFolder + "/Common/Awards/Unlock.wav";

        private static readonly string BronzeSoundPath = Platform2.AssetsFolder + "/Common/Awards/Bronze.wav";

        private static readonly string SilverSoundPath = Platform2.AssetsFolder + "/Common/Awards/Silver.wav";

        private static readonly string GoldSoundPath = Platform2.AssetsFolder + "/Common/Awards/Gold.wav";

        /// <summary>
        /// One award goal. AddTask sets the thresholds, and UpdateLevels writes Level2, Progress
        /// and the three texts from Amount, so these stay stale until the next Refresh or
        /// RefreshAwards.
        /// </summary>
        public class AwardTask
        {
            /// <summary>
            /// For both title and description, either the key or the literal text may be null;
            /// GetTitle and GetDescription choose a lookup based on which ones are present.
            /// </summary>
            private readonly string titleKey;

            private readonly string titleText;

            private readonly string descriptionKey;

            private readonly string descriptionText;

            public CacheKey Id { get; internal set; }

            public AwardManager.Level Level2 { get; internal set; }

            /// <summary>
            /// Percent toward the next level, clamped to 0..100 in UpdateLevels and left at 0 once
            /// Gold is reached.
            /// </summary>
            public int Progress { get; internal set; }

            public string CurrentText { get; internal set; }

            public string NextText { get; internal set; }

            public string ProgressText { get; internal set; }

            /// <summary>
            /// Indexed by Level: [0] is a -1 filler, then unlock, bronze, silver and gold, so
            /// Thresholds[(int)level] is the Amount that level needs.
            /// </summary>
            public long[] Thresholds { get; internal set; }

            public bool IsHidden { get; internal set; }

            public int Priority { get; internal set; }

            public int Points { get; internal set; }

            public string Group { get; internal set; }

            /// <summary>
            /// Raw counter that levels are derived from; SetValue and this setter do the same
            /// thing, and neither one recomputes the level.
            /// </summary>
            public long Amount { get; set; }

            public void SetValue(long amount)
            {
                this.Amount = amount;
            }

            public AwardTask(string titleKey, string titleText, string descriptionKey, string descriptionText)
            {
                this.titleKey = titleKey;
                this.titleText = titleText;
                this.descriptionKey = descriptionKey;
                this.descriptionText = descriptionText;
            }

            /// <summary>
            /// With no key the literal title is returned as is; with only a key Localizer.D is
            /// used; with both, Localizer.B gets the key and the literal text. A null from either
            /// lookup is passed through as null.
            /// </summary>
            public string GetTitle()
            {
                if (this.titleKey == null)
                {
                    return this.titleText;
                }
                if (this.titleText == null)
                {
                    return Localizer.D(this.titleKey)?.GetText();
                }
                return Localizer.B(this.titleKey, this.titleText, true)?.GetText();
            }

            /// <summary>
            /// Makes the same three-way choice as GetTitle, then fills the chosen template through
            /// FormatCount, so one description yields both CurrentText and NextText for different
            /// counts.
            /// </summary>
            public string GetDescription(long count)
            {
                if (this.descriptionKey == null)
                {
                    return AwardTask.FormatCount(this.descriptionText, count);
                }
                if (this.descriptionText == null)
                {
                    return AwardTask.FormatCount(Localizer.D(this.descriptionKey)?.GetText(), count);
                }
                return AwardTask.FormatCount(Localizer.B(this.descriptionKey, this.descriptionText, true)?.GetText(), count);
            }

            /// <summary>
            /// Expands a description template for a number: %1 becomes the number, then each
            /// [singular|plural] group becomes its first option when count is 1 and its second
            /// otherwise. For "Win %1 [game|games]" with count 3 the result is "Win 3 games", and
            /// with count 1 it is "Win 1 game". When StringUtil.A(format) holds, the bare number is
            /// returned instead.
            /// </summary>
            private static string FormatCount(string format, long count)
            {
                if (StringUtil.A(format))
                {
                    return count.ToString();
                }
                string text = format.Replace("%1", count.ToString());
                // The leading group is greedy, so each match takes the last bracket pair in the
                // text; the loop rematches until no [a|b] pair is left, resolving pairs from the
                // end toward the start.
                Regex regex = new Regex("^(.*)\\[(.+)\\|(.+)\\](.*)$");
                Match match = regex.Match(text);
                while (match.Success)
                {
                    text = match.Groups[1].Value;
                    // Only exactly 1 takes the singular option; 0 and negative counts take the
                    // plural.
                    if (count == 1L)
                    {
                        text += match.Groups[2].Value;
                    }
                    else
                    {
                        text += match.Groups[3].Value;
                    }
                    text += match.Groups[4].Value;
                    match = regex.Match(text);
                }
                return text;
            }

            /// <summary>
            /// Reads Thresholds[1] through [4], so it expects a task built by AddTask with all five
            /// thresholds filled.
            /// </summary>
            public override string ToString()
            {
                return string.Format("{0}: {1}, {2}%, {3}, [{4},{5},{6},{7}], {8}.", new object[]
                {
                    this.Id,
                    this.Level2,
                    this.Progress,
                    this.Amount,
                    this.Thresholds[1],
                    this.Thresholds[2],
                    this.Thresholds[3],
                    this.Thresholds[4],
                    this.GetTitle()
                });
            }
        }

        /// <summary>
        /// One queued award notice. ShowAward computes its positions once, relative to the top of
        /// the notice, and DrawDisplay adds a running vertical offset so that notices stack.
        /// </summary>
        private class AwardDisplay
        {
            public CacheKey TaskId;

            public LocalizedText TitleText;

            public LocalizedText BaseText;

            public AwardManager.Level Level4;

            public Engine.Dimension Bounds;

            public float TextLeft;

            public float TitleY;

            public float BaseY;

            public float ContentHeight;

            public float BaseTextY;

            /// <summary>
            /// Time on the context.QK scale when fading in may begin; UpdateDisplays sets it to 0
            /// once the notice has started and its sound has played.
            /// </summary>
            public double ShowAt;

            /// <summary>
            /// Time when fade-out begins; it is set to 0 once fade-out has been triggered, which is
            /// why ShowAward only chains off a previous notice whose HideAt is still above 0.
            /// </summary>
            public double HideAt;

            public float Alpha;

            /// <summary>
            /// 1 while waiting or fading in, 0 once fully visible, -1 while fading out.
            /// </summary>
            public sbyte FadeState;

            public override string ToString()
            {
                return string.Format("{0}: {1} ({2})", this.TaskId, this.Level4, this.TitleText);
            }
        }

        /// <summary>
        /// Pixel metrics for one screen layout; ShowAward sizes a notice from them, and both
        /// ShowAward and DrawDisplays pass Origin to font.a.
        /// </summary>
        private class AwardLayout
        {
            public Vector2 Origin;

            public float Height;

            public float PaddingTop;

            public float IconSize;

            public float Gap;

            public float PaddingBottom;

            public float PaddingRight;

            public AwardLayout(float originX, float originY, float height, float paddingTop, float iconSize, float gap, float paddingBottom, float paddingRight)
            {
                this.Origin = new Vector2(originX, originY);
                this.Height = height;
                this.PaddingTop = paddingTop;
                this.IconSize = iconSize;
                this.Gap = gap;
                this.PaddingBottom = paddingBottom;
                this.PaddingRight = paddingRight;
            }
        }

        /// <summary>
        /// Drawing and sound settings for one Level, stored in levelStyles at that Level's index.
        /// </summary>
        private class LevelStyle
        {
            public string LevelName;

            public Engine.ColourRGBA Colour;

            public Engine.TexCoords Coords;

            /// <summary>
            /// Multiplier on the icon height in DrawLevelIcon when scaleByLevel is true: 0.5 for
            /// locked and unlocked, 0.8 for bronze, 0.9 for silver, 1 for gold.
            /// </summary>
            public float SizeFactor;

            /// <summary>
            /// Multiplied into the badge tint alpha: 0.3 for locked, 0.7 for unlocked and 1 for the
            /// three awarded levels.
            /// </summary>
            public float Opacity;

            /// <summary>
            /// Sound handle filled by Refresh for Unlocked through Gold only; Locked stays null, so
            /// PlaySound for Locked always returns false.
            /// </summary>
            public int? SoundId;

            public LevelStyle(LocalizedText name, Engine.ColourRGBA colour, Engine.TexCoords coords, float sizeFactor, float opacity)
            {
                this.LevelName = name?.GetText();
                this.Colour = colour;
                this.Coords = coords;
                this.SizeFactor = sizeFactor;
                this.Opacity = opacity;
                this.SoundId = null;
            }
        }

        /// <summary>
        /// Persisted form: TaskIDs[i] and Levels[i] describe the same task, and Load requires
        /// Version to match the version the caller passes in.
        /// </summary>
        private class FileData
        {
            public float Version;

            public uint[] TaskIDs;

            public sbyte[] Levels;
        }

        /// <summary>
        /// Badge regions in the sheet as 0..1 texture coordinates: the three awarded levels share
        /// the AwardTop/AwardBottom row, and locked and unlocked share the BadgeTop/BadgeBottom
        /// row.
        /// </summary>
        private const float GoldLeft = 0.013671875f;

        private const float GoldRight = 0.3046875f;

        private const float SilverLeft = 0.34960938f;

        private const float SilverRight = 0.6425781f;

        private const float BronzeLeft = 0.6953125f;

        private const float BronzeRight = 0.98828125f;

        private const float AwardTop = 0.0078125f;

        private const float AwardBottom = 0.29492188f;

        private const float UnlockedLeft = 0.28125f;

        private const float UnlockedRight = 0.5390625f;

        private const float LockedLeft = 0.046875f;

        private const float LockedRight = 0.265625f;

        private const float BadgeTop = 0.30859375f;

        private const float BadgeBottom = 0.6035156f;

        private GameContext context;

        private FileStore fileStore;

        /// <summary>
        /// When false, UpdateLevels never yields Locked: any task below its bronze threshold counts
        /// as Unlocked, and its progress runs from 0 toward bronze.
        /// </summary>
        private bool lockable;

        /// <summary>
        /// Null means no volume was set; a value at or below 0 makes PlaySound report success
        /// without playing.
        /// </summary>
        private float? volume;

        private AwardManager.UpdateCallback updateCallback;

        private AwardManager.ChangedCallback changedCallback;

        private ManagedTexture texture;

        private ManagedTexture overlayTexture;

        private Engine.ColourRGBA highlightColour;

        /// <summary>
        /// highlightCoords and frameCoords pick the sheet regions that DrawHighlight and DrawFrame
        /// draw from.
        /// </summary>
        private Engine.TexCoords highlightCoords;

        private Engine.TexCoords frameCoords;

        /// <summary>
        /// Null means LoadOverlays loads no overlay; scale, offset and opacity matter only when an
        /// overlay is drawn.
        /// </summary>
        private string overlayPath;

        private float overlayScale;

        private float overlayOffset;

        private float overlayOpacity;

        private List<AwardManager.AwardTask> tasks;

        private List<AwardManager.AwardDisplay> displays;

        /// <summary>
        /// Mirrors displays.Count &gt; 0 so that UpdateDisplays and DrawDisplays can return early;
        /// ShowAward, UpdateDisplays and Clear keep it in step with the list.
        /// </summary>
        private bool hasDisplays;

        /// <summary>
        /// Set when any task's level rises in RefreshAwards and cleared only by a successful
        /// SaveAsync; SaveAsync skips writing while it is false, and Load refuses to run while it
        /// is true.
        /// </summary>
        private bool awardedSinceSave;

        private BH soundPlayer;

        /// <summary>
        /// Alpha gained per unit of context.QL in UpdateDisplays; at 1, a fade lasts until QL has
        /// summed to 1.
        /// </summary>
        private const float FadeInSpeed = 1f;

        /// <summary>
        /// Indexed by the int value of context.A(GameContext.Layout.Unset), which has to fall
        /// within 0 to 4.
        /// </summary>
        private readonly AwardManager.AwardLayout[] layouts;

        /// <summary>
        /// Timing in the units of context.QK: a notice waits ShowDelay before appearing, holds
        /// until ShowDuration after its start, and a queued notice starts QueueGap after the
        /// previous one's HideAt. For two awards raised together at QK = 100, the first runs from
        /// 105 to 111 and the second from 114 to 120.
        /// </summary>
        private const double ShowDuration = 6.0;

        private readonly AwardManager.LevelStyle[] levelStyles;

        private const double ShowDelay = 5.0;

        private const double QueueGap = 3.0;

        private const float FadeOutSpeed = 1f;

        /// <summary>
        /// Multiplies each notice's alpha in DrawDisplay, so 0 hides notices without changing their
        /// timing.
        /// </summary>
        public float DisplayScale = 1f;

        public bool HasChangedCallback()
        {
            return this.changedCallback != null;
        }

        public void InvokeChangedCallback()
        {
            if (this.changedCallback != null)
            {
                this.changedCallback();
            }
        }

        /// <summary>
        /// Builds the per-level styles and the layouts but leaves textures and sound ids empty, so
        /// LoadOverlays and Refresh must still be called. A null soundSource leaves soundPlayer
        /// null until SetSoundSource supplies one.
        /// </summary>
        public AwardManager(GameContext context, FileStore fileStore, Bg soundSource, bool lockable, float? volume = null)
        {
            this.context = context;
            this.fileStore = fileStore;
            this.lockable = lockable;
            this.volume = volume;
            this.updateCallback = null;
            this.changedCallback = null;
            this.texture = null;
            this.overlayTexture = null;
            ColourRGB lockedTint = Colour.Black;
            ColourRGB unlockedTint = Colour.Black;
            ColourRGB bronzeTint = Colour.BrownB;
            ColourRGB silverTint = Colour.White;
            ColourRGB goldTint = Colour.YellowB;
            // Order must match the Level enum, because styles are looked up by (int)level.
            this.levelStyles = new AwardManager.LevelStyle[]
            {
                new AwardManager.LevelStyle(Localizer.B("Awards_LevelLocked", "Locked", false), new ColourRGBA(ref lockedTint, 0.1f), new TexCoords(LockedLeft, BadgeTop, LockedRight, BadgeBottom), 0.5f, 0.3f),
                new AwardManager.LevelStyle(Localizer.B("Awards_LevelUnlocked", "Unlocked", false), new ColourRGBA(ref unlockedTint, 0.1f), new TexCoords(UnlockedLeft, BadgeTop, UnlockedRight, BadgeBottom), 0.5f, 0.7f),
                new AwardManager.LevelStyle(Localizer.B("Awards_LevelBronze", "Bronze", false), new ColourRGBA(ref bronzeTint, 1f), new TexCoords(BronzeLeft, AwardTop, BronzeRight, AwardBottom), 0.8f, 1f),
                new AwardManager.LevelStyle(Localizer.B("Awards_LevelSilver", "Silver", false), new ColourRGBA(ref silverTint, 1f), new TexCoords(SilverLeft, AwardTop, SilverRight, AwardBottom), 0.9f, 1f),
                new AwardManager.LevelStyle(Localizer.B("Awards_LevelGold", "Gold", false), new ColourRGBA(ref goldTint, 1f), new TexCoords(GoldLeft, AwardTop, GoldRight, AwardBottom), 1f, 1f)
            };
            // Entries 0, 3 and 4 are identical; only entries 1 and 2 use larger metrics.
            this.layouts = new AwardManager.AwardLayout[]
            {
                new AwardManager.AwardLayout(1.2f, 1f, 121f, 16f, 16f, 5f, 16f, 32f),
                new AwardManager.AwardLayout(3.5f, 1.7f, 200f, 22f, 20f, 20f, 30f, 50f),
                new AwardManager.AwardLayout(3f, 3.3f, 300f, 22f, 60f, 10f, 46f, 32f),
                new AwardManager.AwardLayout(1.2f, 1f, 121f, 16f, 16f, 5f, 16f, 32f),
                new AwardManager.AwardLayout(1.2f, 1f, 121f, 16f, 16f, 5f, 16f, 32f)
            };
            this.highlightColour = new ColourRGBA(1f, 1f, 1f, 1f);
            this.highlightCoords = new TexCoords(0.5f, 0.75f, 1f, 1f);
            this.frameCoords = new TexCoords(0f, 0.75f, 0.5f, 1f);
            this.overlayPath = null;
            this.overlayScale = 1f;
            this.overlayOffset = 0f;
            this.overlayOpacity = 1f;
            this.tasks = new List<AwardManager.AwardTask>();
            this.displays = new List<AwardManager.AwardDisplay>();
            this.hasDisplays = false;
            this.awardedSinceSave = false;
            if (soundSource != null)
            {
                this.soundPlayer = new BH(this.context, soundSource);
            }
        }

        /// <summary>
        /// Replaces the player without reloading sounds; the SoundIds from the previous player stay
        /// in levelStyles until Refresh runs again.
        /// </summary>
        public void SetSoundSource(Bg soundSource)
        {
            if (soundSource != null)
            {
                this.soundPlayer = new BH(this.context, soundSource);
            }
        }

        /// <summary>
        /// Stores the volume and, when a player exists and the volume is above 0, passes it with
        /// each loaded SoundId to soundPlayer.A. A zero or negative volume is only stored, and it
        /// later makes PlaySound skip playback.
        /// </summary>
        public void SetVolume(float volume)
        {
            this.volume = volume;
            if (this.soundPlayer != null && volume > 0f)
            {
                // Index 0 (Locked) is skipped because it never gets a sound.
                for (int i = 1; i <= 4; i++)
                {
                    AwardManager.LevelStyle style = this.levelStyles[i];
                    if (style != null && style.SoundId.HasValue)
                    {
                        this.soundPlayer.A(this.levelStyles[i].SoundId.Value, volume);
                    }
                }
            }
        }

        public void SetUpdateCallback(AwardManager.UpdateCallback callback)
        {
            this.updateCallback = callback;
        }

        /// <summary>
        /// Sets up levels without showing notices: UpdateLevels here records the current levels, so
        /// a later RefreshAwards only announces levels that rise after this point. Every SoundId is
        /// then cleared, Unlocked through Gold are reloaded from their files, and any stored volume
        /// is reapplied.
        /// </summary>
        public void Refresh()
        {
            // A missing update callback is simply skipped here, unlike RefreshAwards, which
            // refuses to run without one.
            this.updateCallback?.Invoke();
            this.UpdateLevels();
            for (int i = 0; i < LevelCount; i++)
            {
                this.levelStyles[i].SoundId = null;
            }
            if (this.soundPlayer != null)
            {
                this.levelStyles[1].SoundId = this.soundPlayer.a(UnlockSoundPath, 1);
                this.levelStyles[2].SoundId = this.soundPlayer.a(BronzeSoundPath, 1);
                this.levelStyles[3].SoundId = this.soundPlayer.a(SilverSoundPath, 1);
                this.levelStyles[4].SoundId = this.soundPlayer.a(GoldSoundPath, 1);
                if (this.volume.HasValue)
                {
                    this.SetVolume(this.volume.Value);
                }
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so changes the caller makes change the
        /// manager's tasks.
        /// </summary>
        public List<AwardManager.AwardTask> GetTasks()
        {
            return this.tasks;
        }

        public void SetChangedCallback(AwardManager.ChangedCallback callback)
        {
            this.changedCallback = callback;
        }

        /// <summary>
        /// A path for which FileStorage.g(path, false) is false is dropped, and the call returns
        /// false. A dropped or null path, or one for which StringUtil.a is false, clears
        /// overlayPath but keeps the previous scale, offset and opacity. Textures reload at once
        /// when context.Qb is set; otherwise the new path takes effect at the next LoadOverlays.
        /// </summary>
        public bool SetOverlay(string path, float scale, float offset, float opacity)
        {
            bool result = true;
            if (path != null && !FileStorage.g(path, false))
            {
                Log.e("File does not exist [" + path + "].");
                path = null;
                result = false;
            }
            if (path != null && StringUtil.a(path))
            {
                this.overlayPath = path;
                this.overlayScale = scale;
                this.overlayOffset = offset;
                this.overlayOpacity = opacity;
            }
            else
            {
                this.overlayPath = null;
            }
            if (this.context.Qb != null)
            {
                this.LoadOverlays();
            }
            return result;
        }

        /// <summary>
        /// Registers a task that starts at Locked; its level and texts stay unset until Refresh or
        /// RefreshAwards runs UpdateLevels. Returns false and adds nothing when StringUtil.A holds
        /// for both title forms or for both description forms, or when the id is already in use.
        /// </summary>
        public bool AddTask(CacheKey id, long unlockAt, long bronzeAt, long silverAt, long goldAt, bool hidden, int priority, int points, string group, string titleKey, string titleText, string descriptionKey, string descriptionText = null)
        {
            if ((StringUtil.A(titleText) && StringUtil.A(titleKey)) || (StringUtil.A(descriptionText) && StringUtil.A(descriptionKey)))
            {
                Log.B((Log.LogCategory)null);
                return false;
            }
            // Passes logErrors false because a missing id is the expected case here.
            if (this.GetTaskById(id, false) != null)
            {
                Log.e("Task '" + id.ToString() + "' already exists.");
                return false;
            }
            AwardManager.AwardTask task = new AwardManager.AwardTask(titleKey, titleText, descriptionKey, descriptionText);
            task.Id = id;
            task.Level2 = AwardManager.Level.Locked;
            // Slot 0 is a filler so that Thresholds[(int)Level.Unlocked] is unlockAt, and so on up
            // to goldAt; UpdateLevels tests them from gold downward, so the highest threshold met
            // decides the level.
            task.Thresholds = new long[] { -1L, unlockAt, bronzeAt, silverAt, goldAt };
            task.IsHidden = hidden;
            task.Priority = priority;
            task.Points = points;
            task.Group = group;
            this.tasks.Add(task);
            return true;
        }

        public int GetTaskCount()
        {
            return this.tasks.Count;
        }

        /// <summary>
        /// Out-of-range indexes return null, after Log.b when logErrors is true.
        /// </summary>
        public AwardManager.AwardTask GetTaskAt(int index, bool logErrors = true)
        {
            if (index < 0 || index >= this.GetTaskCount())
            {
                if (logErrors)
                {
                    Log.b((Log.LogCategory)null);
                }
                return null;
            }
            return this.tasks[index];
        }

        public AwardManager.AwardTask GetTaskById(CacheKey id, bool logErrors = true)
        {
            for (int i = 0; i < this.tasks.Count; i++)
            {
                AwardManager.AwardTask task = this.tasks[i];
                if (task != null && task.Id == id)
                {
                    return this.tasks[i];
                }
            }
            if (logErrors)
            {
                Log.b((Log.LogCategory)null);
            }
            return null;
        }

        /// <summary>
        /// Sorts by Level, highest first; because LINQ ordering is stable, tasks at the same level
        /// keep the progress-descending order from the first sort. A null or empty list yields a
        /// new empty list.
        /// </summary>
        public List<AwardManager.AwardTask> GetSortedTasks()
        {
            if (this.tasks == null || this.tasks.Count == 0)
            {
                return new List<AwardManager.AwardTask>();
            }
            return this.tasks.OrderByDescending(task => task.Progress).OrderByDescending(task => task.Level2).ToList();
        }

        /// <summary>
        /// Announces new awards: snapshots each task's level, runs the update callback, recomputes
        /// levels and queues a notice for each task now above its snapshot. Returns UpdateLevels'
        /// result, or false when there is no callback or no task.
        /// </summary>
        public bool RefreshAwards()
        {
            if (this.updateCallback == null)
            {
                Log.h(null);
                return false;
            }
            int count = this.GetTaskCount();
            if (count <= 0)
            {
                return false;
            }
            AwardManager.Level[] oldLevels = new AwardManager.Level[count];
            for (int i = 0; i < count; i++)
            {
                oldLevels[i] = this.tasks[i].Level2;
            }
            // The callback runs after the snapshot and before UpdateLevels, so any Amount values
            // it changes are the ones the new levels are computed from.
            this.updateCallback();
            bool raised = this.UpdateLevels();
            for (int i = 0; i < count; i++)
            {
                AwardManager.AwardTask task = this.tasks[i];
                // A task may rise several levels at once, for example from Locked to Silver; it
                // still gets a single notice, showing the new level.
                if (task != null && task.Level2 > oldLevels[i])
                {
                    this.awardedSinceSave = true;
                    this.ShowAward(task);
                }
            }
            return raised;
        }

        /// <summary>
        /// Recomputes every task's Level2, Progress and texts from Amount, and returns true when
        /// any level went up. Levels can also go down, for example when Amount drops or a loaded
        /// level is above what Amount supports; a message is then passed to Log.e, but the lower
        /// level is kept.
        /// </summary>
        private bool UpdateLevels()
        {
            if (this.tasks == null || this.tasks.Count == 0)
            {
                return false;
            }
            bool raised = false;
            foreach (AwardManager.AwardTask task in this.tasks)
            {
                AwardManager.Level previous = task.Level2;
                // Checked from gold downward, so the first threshold met wins: with thresholds 1,
                // 10, 50, 100 and Amount 30 the task is Bronze.
                if (task.Amount >= task.Thresholds[4])
                {
                    task.Level2 = AwardManager.Level.Gold;
                }
                else if (task.Amount >= task.Thresholds[3])
                {
                    task.Level2 = AwardManager.Level.Silver;
                }
                else if (task.Amount >= task.Thresholds[2])
                {
                    task.Level2 = AwardManager.Level.Bronze;
                }
                else if (this.lockable && task.Amount >= task.Thresholds[1])
                {
                    task.Level2 = AwardManager.Level.Unlocked;
                }
                else if (this.lockable)
                {
                    task.Level2 = AwardManager.Level.Locked;
                }
                else
                {
                    task.Level2 = AwardManager.Level.Unlocked;
                }
                if (task.Level2 > previous)
                {
                    raised = true;
                }
                else if (previous != task.Level2)
                {
                    Log.e(string.Format("Level was {0} but is now {1}.", previous, task.Level2));
                }
                // next is the Amount needed for the level above, or null at Gold.
                long? next;
                if (task.Level2 == AwardManager.Level.Gold)
                {
                    next = null;
                }
                else if (task.Level2 == AwardManager.Level.Silver)
                {
                    next = task.Thresholds[4];
                }
                else if (task.Level2 == AwardManager.Level.Bronze)
                {
                    next = task.Thresholds[3];
                }
                else if (this.lockable)
                {
                    if (task.Level2 == AwardManager.Level.Unlocked)
                    {
                        next = task.Thresholds[2];
                    }
                    else
                    {
                        next = task.Thresholds[1];
                    }
                }
                else
                {
                    next = task.Thresholds[2];
                }
                // current is the Amount that reached the present level; it stays 0 for Locked, and
                // for Unlocked when not lockable, so progress then counts from 0. For Amount 30 at
                // Bronze with thresholds 1, 10, 50, 100: current is 10, next is 50, and Progress
                // is (30-10)*100/(50-10) = 50.
                long current = 0L;
                if (this.lockable)
                {
                    if (task.Level2 >= AwardManager.Level.Unlocked)
                    {
                        current = task.Thresholds[(int)task.Level2];
                    }
                }
                else if (task.Level2 >= AwardManager.Level.Bronze)
                {
                    current = task.Thresholds[(int)task.Level2];
                }
                if (next.HasValue)
                {
                    task.Progress = 0;
                    // A gap of 0 or less between next and current leaves Progress at 0 rather than
                    // dividing by zero or by a negative span.
                    if (next.Value - current > 0L)
                    {
                        // Computed in long before the int cast; the clamps below cover amounts
                        // outside the span, such as an Amount below current after a level was
                        // loaded from file.
                        task.Progress = (int)((task.Amount - current) * 100L / (next.Value - current));
                    }
                    if (task.Progress < 0)
                    {
                        task.Progress = 0;
                    }
                    if (task.Progress > 100)
                    {
                        task.Progress = 100;
                    }
                }
                else
                {
                    task.Progress = 0;
                }
                // At Gold, NextText is built from 0 and then cleared; at Locked, CurrentText is
                // cleared. ProgressText starts with a space, for example " 50%".
                task.NextText = task.GetDescription(next.HasValue ? next.Value : 0L);
                task.CurrentText = task.GetDescription(current);
                if (task.Level2 == AwardManager.Level.Locked)
                {
                    task.CurrentText = null;
                }
                if (task.Level2 == AwardManager.Level.Gold)
                {
                    task.NextText = null;
                }
                task.ProgressText = " " + task.Progress.ToString() + "%";
            }
            return raised;
        }

        /// <summary>
        /// Queues one notice for the task's current level. Returns false and queues nothing when
        /// the task is null, StringUtil.A holds for its title, the context, display list or font is
        /// missing, or the task is Locked. Otherwise it measures the title and level name to size
        /// the box, then schedules the notice's start and end.
        /// </summary>
        private bool ShowAward(AwardManager.AwardTask task)
        {
            if (task == null || StringUtil.A(task.GetTitle()))
            {
                Log.B((Log.LogCategory)null);
                return false;
            }
            if (this.context == null || this.displays == null || this.context.QA == null)
            {
                Log.c((Log.LogCategory)null);
                return false;
            }
            if (task.Level2 == AwardManager.Level.Locked)
            {
                Log.e("Task not completed.");
                return false;
            }
            FontFace font = this.context.QA;
            if (font == null)
            {
                Log.e("No font.");
                return false;
            }
            // Level2 is Unlocked or higher here, so the style supplies the level name shown under
            // the title.
            AwardManager.LevelStyle style = this.levelStyles[(int)task.Level2];
            AwardManager.AwardLayout layout = this.layouts[(int)this.context.A(GameContext.Layout.Unset)];
            AwardManager.AwardDisplay display = new AwardManager.AwardDisplay
            {
                TaskId = task.Id,
                TitleText = new LocalizedText(task.GetTitle().ToUpper()),
                BaseText = new LocalizedText(style.LevelName.ToUpper()),
                Level4 = task.Level2
            };
            // The font receives the layout Origin before measuring, just as DrawDisplays passes it
            // before drawing.
            font.a(ref layout.Origin);
            font.A(1f, 1f, 1f, 1f);
            float titleWidth = font.A(display.TitleText.GetText(), true);
            // A zero width only produces a message; the notice is still queued and sized by the
            // other text.
            if (titleWidth <= 0f)
            {
                Log.e("No title text width.");
            }
            float baseWidth = font.A(display.BaseText.GetText(), true);
            if (baseWidth <= 0f)
            {
                Log.e("No base text width.");
            }
            // The box is as wide as the longer text plus PaddingRight, with its right edge at x =
            // 640: a 200-wide title under layout 0 (PaddingRight 32) gives W 232 and X 408.
            float width = Math.Max(titleWidth, baseWidth);
            display.Bounds = new Dimension { W = width + layout.PaddingRight, H = layout.Height };
            display.Bounds.X = 640f - display.Bounds.W;
            display.Bounds.Y = 0f;
            display.TextLeft = display.Bounds.baX;
            // Vertical positions are relative to the box top. Under layout 0 (PaddingTop 16,
            // IconSize 16, Gap 5), TitleY is 24 and the content area starts at 37; the content
            // bottom is measured up from Bounds.baw by PaddingBottom, Gap and IconSize.
            float top = display.Bounds.Y + layout.PaddingTop;
            display.TitleY = top + layout.IconSize / 2f;
            float contentTop = top + layout.IconSize + layout.Gap;
            float contentBottom = display.Bounds.baw - layout.PaddingBottom - layout.Gap - layout.IconSize;
            display.ContentHeight = contentBottom - contentTop;
            display.BaseY = contentTop + display.ContentHeight / 2f;
            display.BaseTextY = display.Bounds.baw - layout.PaddingTop - layout.IconSize / 2f;
            // Starts ShowDelay after context.QK, unless the last queued notice is still scheduled
            // to hide; the new one then starts QueueGap after that notice's HideAt, so notices
            // follow one another.
            display.ShowAt = this.context.QK + ShowDelay;
            if (this.displays.Count > 0)
            {
                AwardManager.AwardDisplay last = this.displays[this.displays.Count - 1];
                if (last != null && last.HideAt > 0.0)
                {
                    display.ShowAt = last.HideAt + QueueGap;
                }
            }
            display.HideAt = display.ShowAt + ShowDuration;
            display.Alpha = 0f;
            // FadeState 1 with Alpha 0 keeps the notice invisible until UpdateDisplays reaches
            // ShowAt.
            display.FadeState = 1;
            this.displays.Add(display);
            this.hasDisplays = true;
            return true;
        }

        /// <summary>
        /// Writes task ids and levels, returning false on bad arguments, no tasks, a null task or a
        /// failed write. When nothing has risen since the last successful save, it returns true
        /// without writing; awardedSinceSave is cleared only after a write succeeds, so a failed
        /// save is tried again next time.
        /// </summary>
        public async Task<bool> SaveAsync(float version, string fileName)
        {
            if (fileName == null || StringUtil.A(fileName) || version <= 0f)
            {
                Log.B((Log.LogCategory)null);
                return false;
            }
            if (this.tasks == null || this.tasks.Count == 0)
            {
                Log.h(null);
                return false;
            }
            if (!this.awardedSinceSave)
            {
                return true;
            }
            AwardManager.FileData data = new AwardManager.FileData
            {
                Version = version,
                TaskIDs = new uint[this.tasks.Count],
                Levels = new sbyte[this.tasks.Count]
            };
            for (int i = 0; i < this.tasks.Count; i++)
            {
                if (this.tasks[i] == null)
                {
                    Log.e("No task " + i.ToString() + ".");
                    return false;
                }
                // Ids are stored as uint and levels as sbyte; Load matches them by id, so the
                // order of tasks does not matter when reloading.
                data.TaskIDs[i] = (uint)this.tasks[i].Id;
                data.Levels[i] = (sbyte)this.tasks[i].Level2;
            }
            // FileStorage.F is called first only when FileStorage.g returns true for the name.
            if (FileStorage.g(fileName, false))
            {
                FileStorage.F(fileName, true);
            }
            // With a fileStore the write is awaited; without one the synchronous FileStorage.A is
            // used.
            if (this.fileStore != null)
            {
                if (!await this.fileStore.b<AwardManager.FileData>(fileName, data))
                {
                    return false;
                }
            }
            else
            {
                Log.e("There is no async version of File.WriteJsonToFile yet.");
                if (!FileStorage.A<AwardManager.FileData>(fileName, data))
                {
                    return false;
                }
            }
            this.awardedSinceSave = false;
            return true;
        }

        /// <summary>
        /// Restores saved levels onto already registered tasks, matched by id. It runs only while
        /// awardedSinceSave is false, so newly earned levels are never replaced by older saved
        /// ones. A false FileStorage.g check, a failed read, a version mismatch or bad arrays
        /// returns false; ids with no matching task are passed to Log.e and skipped, and the result
        /// is still true.
        /// </summary>
        public bool Load(float version, string fileName)
        {
            if (fileName == null || StringUtil.A(fileName) || version <= 0f)
            {
                Log.B((Log.LogCategory)null);
                return false;
            }
            if (this.awardedSinceSave)
            {
                Log.e("Something awarded since save.");
                return false;
            }
            if (!FileStorage.g(fileName, true))
            {
                return false;
            }
            AwardManager.FileData data;
            bool ok;
            if (this.fileStore != null)
            {
                data = this.fileStore.A<AwardManager.FileData>(fileName, out ok);
            }
            else
            {
                data = FileStorage.A<AwardManager.FileData>(fileName, out ok);
            }
            if (data == null || !ok)
            {
                return false;
            }
            if (!FloatCompare.A(data.Version, version))
            {
                Log.e(string.Format("Bad version ({0} not {1}) in file.", data.Version, version));
                return false;
            }
            // The arrays must be present, non-empty and of equal length, because they are read in
            // pairs by index.
            if (data.TaskIDs == null || data.Levels == null || data.TaskIDs.Length == 0 || data.Levels.Length != data.TaskIDs.Length)
            {
                Log.e("Bad data in file.");
                return false;
            }
            for (int i = 0; i < data.TaskIDs.Length; i++)
            {
                int found = -1;
                for (int j = 0; j < this.GetTaskCount(); j++)
                {
                    AwardManager.AwardTask task = this.GetTaskAt(j, true);
                    if (task != null && task.Id == (CacheKey)data.TaskIDs[i])
                    {
                        // Stored levels are applied directly. Because RefreshAwards snapshots
                        // these loaded levels, awards already saved are not announced again, as
                        // long as Amount still supports them when UpdateLevels recomputes.
                        task.Level2 = (AwardManager.Level)data.Levels[i];
                        found = j;
                        break;
                    }
                }
                if (found < 0)
                {
                    Log.e("Could not find task '" + new CacheKey(data.TaskIDs[i]).ToString() + "'.");
                }
            }
            return true;
        }

        /// <summary>
        /// Drops all tasks and queued notices; textures, sounds, callbacks and awardedSinceSave are
        /// kept.
        /// </summary>
        public void Clear()
        {
            if (this.tasks != null)
            {
                this.tasks.Clear();
            }
            if (this.displays != null)
            {
                this.displays.Clear();
            }
            this.hasDisplays = false;
        }

        /// <summary>
        /// Releases any previous textures, then loads the award sheet and, when StringUtil.a holds
        /// for overlayPath, the overlay. A texture that fails to load is set to null and the result
        /// becomes false; the drawing methods return early while the sheet is null, and a null
        /// overlay is simply not drawn.
        /// </summary>
        public bool LoadOverlays()
        {
            bool result = true;
            this.UnloadOverlays();
            this.texture = new ManagedTexture(this.context, null, false);
            if (!this.texture.LoadTexture(TexturePath, true, ManagedTexture.AlphaType.FileAlpha))
            {
                this.texture = null;
                result = false;
            }
            if (StringUtil.a(this.overlayPath))
            {
                this.overlayTexture = new ManagedTexture(this.context, null, false);
                if (!this.overlayTexture.LoadTexture(this.overlayPath, true, ManagedTexture.AlphaType.FileAlpha))
                {
                    this.overlayTexture = null;
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Releases both textures and nulls them, so later draws return early.
        /// </summary>
        public void UnloadOverlays()
        {
            if (this.overlayTexture != null)
            {
                this.overlayTexture.Release();
                this.overlayTexture = null;
            }
            if (this.texture != null)
            {
                this.texture.Release();
                this.texture = null;
            }
        }

        /// <summary>
        /// Advances each notice: passing HideAt switches it to fading out, reaching ShowAt plays
        /// its level sound once and starts fading in, and fading in stops at alpha 1. The method
        /// returns right after removing a faded-out notice, so notices after it are not advanced
        /// until the next call.
        /// </summary>
        public void UpdateDisplays()
        {
            if (!this.hasDisplays)
            {
                return;
            }
            for (int i = 0; i < this.displays.Count; i++)
            {
                AwardManager.AwardDisplay display = this.displays[i];
                if (display != null)
                {
                    // HideAt is zeroed so that fade-out is triggered only once; this also applies
                    // to a notice still fading in, which then fades out from its current alpha.
                    if (display.HideAt > 0.0 && this.context.QK >= display.HideAt)
                    {
                        display.HideAt = 0.0;
                        display.FadeState = -1;
                    }
                    if (display.FadeState > 0)
                    {
                        if (display.ShowAt == 0.0 || this.context.QK >= display.ShowAt)
                        {
                            // ShowAt is zeroed so the sound plays only on the first update past
                            // the start time; logErrors is false, so a level without a sound stays
                            // quiet.
                            if (display.ShowAt != 0.0)
                            {
                                display.ShowAt = 0.0;
                                this.PlaySound(display.Level4, false);
                            }
                            // Alpha grows by FadeInSpeed times context.QL and is clamped to 1.
                            display.Alpha += FadeInSpeed * this.context.QL;
                            if (display.Alpha >= 1f)
                            {
                                display.Alpha = 1f;
                                display.FadeState = 0;
                            }
                        }
                    }
                    else if (display.FadeState < 0)
                    {
                        display.Alpha -= FadeOutSpeed * this.context.QL;
                        if (display.Alpha <= 0f)
                        {
                            // Removal inside the index loop is followed at once by a return, so
                            // the loop never continues over shifted indexes.
                            this.displays.RemoveAt(i);
                            if (this.displays.Count == 0)
                            {
                                this.hasDisplays = false;
                            }
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps Unlocked through Gold to their public colours; Locked and any other value fall to
        /// the default case.
        /// </summary>
        public static ColourRGB GetLevelColour(AwardManager.Level level)
        {
            switch (level)
            {
                case AwardManager.Level.Unlocked:
                    return UnlockedColour;
                case AwardManager.Level.Bronze:
                    return BronzeColour;
                case AwardManager.Level.Silver:
                    return SilverColour;
                case AwardManager.Level.Gold:
                    return GoldColour;
                default:
                    Log.e("Unsupported level: " + level.ToString());
                    return Colour.Gray;
            }
        }

        /// <summary>
        /// Draws every queued notice inside one ContentLoader.RenderScopeGuard, stacked from the
        /// top; nothing is drawn when the sheet is not loaded, no notices exist or there is no
        /// font.
        /// </summary>
        public void DrawDisplays()
        {
            if (this.texture == null)
            {
                return;
            }
            if (!this.hasDisplays)
            {
                return;
            }
            FontFace font = this.context.QA;
            if (font == null)
            {
                return;
            }
            using (new ContentLoader.RenderScopeGuard(this.context.Qb, true, true, true))
            {
                AwardManager.AwardLayout layout = this.layouts[(int)this.context.A(GameContext.Layout.Unset)];
                font.a(ref layout.Origin);
                // offset accumulates each drawn notice's height so the next notice appears below
                // it; notices with Alpha 0, such as those still waiting, take no space.
                float offset = 0f;
                foreach (AwardManager.AwardDisplay display in this.displays)
                {
                    this.DrawDisplay(display, font, ref offset);
                }
            }
        }

        /// <summary>
        /// Draws the highlight box, level icon and two text lines of one notice at its stored
        /// positions shifted down by offset, then adds its height to offset.
        /// </summary>
        private void DrawDisplay(AwardManager.AwardDisplay display, FontFace font, ref float offset)
        {
            if (font == null || display == null)
            {
                return;
            }
            if (display.Alpha <= 0f)
            {
                return;
            }
            // DisplayScale scales alpha only, not size.
            float alpha = display.Alpha * this.DisplayScale;
            Dimension bounds = new Dimension(display.Bounds.X, display.Bounds.Y + offset, display.Bounds.W, display.Bounds.H);
            this.DrawHighlight(in bounds, alpha);
            // The icon is sized from ContentHeight, scaled by the level's SizeFactor and centred
            // on TextLeft and BaseY.
            this.DrawLevelIcon(display.Level4, display.TextLeft, display.BaseY + offset, display.ContentHeight, true, 1f, alpha);
            font.A((sbyte)1);
            font.A(1f, 1f, 1f, alpha);
            font.A(display.TextLeft, display.TitleY + offset, FontFace.Alignment.aZD, FontFace.RenderAlign.aZe, display.TitleText, false);
            font.A(display.TextLeft, display.BaseTextY + offset, FontFace.Alignment.aZD, FontFace.RenderAlign.aZe, display.BaseText, false);
            font.h();
            offset += display.Bounds.H;
        }

        /// <summary>
        /// Draws a three-slice frame from frameCoords with the given tint; does nothing until
        /// LoadOverlays has loaded the sheet.
        /// </summary>
        public void DrawFrame(in Engine.Dimension bounds, Engine.ColourRGBA colour)
        {
            if (this.texture == null)
            {
                return;
            }
            this.texture.SetTint(ref colour);
            this.texture.SetTexCoords(ref this.frameCoords);
            this.texture.DrawThreeSlice(bounds, 10f, 0.04f, true, false);
        }

        /// <summary>
        /// Draws a nine-slice from highlightCoords using highlightColour's channels, with the last
        /// one multiplied by alpha.
        /// </summary>
        public void DrawHighlight(in Engine.Dimension bounds, float alpha)
        {
            if (this.texture == null)
            {
                return;
            }
            this.texture.SetTintRgba(this.highlightColour.R, this.highlightColour.G, this.highlightColour.bvx, this.highlightColour.bvy * alpha);
            this.texture.SetTexCoords(ref this.highlightCoords);
            this.texture.DrawNineSlice(bounds, 10f, 10f, 0.04f, 0.04f, true, false);
        }

        /// <summary>
        /// Draws a level badge from the sheet centred on (x, y), plus the overlay texture when one
        /// is loaded. The badge height is size, times the style's SizeFactor when scaleByLevel is
        /// true, and its width comes from context.QB.tQ; scale then multiplies both. For a Silver
        /// badge with size 40 and scaleByLevel true, the height is 36 before scale.
        /// </summary>
        public void DrawLevelIcon(AwardManager.Level level, float x, float y, float size, bool scaleByLevel, float scale, float alpha)
        {
            if (this.context.Qb == null)
            {
                return;
            }
            if (this.texture == null)
            {
                return;
            }
            AwardManager.LevelStyle style = this.levelStyles[(int)level];
            float height;
            if (scaleByLevel)
            {
                height = size * style.SizeFactor;
            }
            else
            {
                height = size;
            }
            Vector2 iconSize = new Vector2(height * this.context.QB.tQ, height);
            // On mobile, with QB.tp.X above 0, the size is rebuilt from the width and then
            // rescaled: the height equals height when context.al() is true, and the width equals
            // height otherwise.
            if (Platform2.IsMobileDetected() && this.context.QB.tp.X > 0f)
            {
                if (this.context.al())
                {
                    iconSize.Y = iconSize.X * this.context.QB.ts * 480f / 640f;
                    iconSize *= height / iconSize.Y;
                }
                else
                {
                    iconSize.Y = iconSize.X * this.context.QB.ts * 480f / 640f;
                    iconSize *= height / iconSize.X;
                }
            }
            if (scale != 1f)
            {
                iconSize.X *= scale;
                iconSize.Y *= scale;
            }
            // Badge alpha is the style Opacity times alpha, so a locked badge at full alpha draws
            // at 0.3.
            this.texture.SetTintRgba(1f, 1f, 1f, style.Opacity * alpha);
            this.texture.SetTexCoords(ref style.Coords);
            this.texture.SetBounds(x - iconSize.X / 2f, y - iconSize.Y / 2f, iconSize.X, iconSize.Y);
            this.texture.Draw();
            // The overlay is overlayScale times the badge size, centred on x and moved up by
            // overlayOffset times the badge height; its tint is the level colour, with the last
            // channel scaled by overlayOpacity and alpha.
            if (this.overlayTexture != null)
            {
                Vector2 overlaySize = iconSize * this.overlayScale;
                float overlayY = y - iconSize.Y * this.overlayOffset;
                this.overlayTexture.SetTintRgba(style.Colour.R, style.Colour.G, style.Colour.bvx, style.Colour.bvy * this.overlayOpacity * alpha);
                this.overlayTexture.SetBounds(x - overlaySize.X / 2f, overlayY - overlaySize.Y / 2f, overlaySize.X, overlaySize.Y);
                this.overlayTexture.Draw();
            }
        }

        /// <summary>
        /// Passes the level's SoundId to soundPlayer.A and returns that call's result. Returns
        /// false when there is no player or no SoundId for the level, and returns true without
        /// playing when the stored volume is 0 or below.
        /// </summary>
        public bool PlaySound(AwardManager.Level level, bool logErrors = true)
        {
            if (this.soundPlayer != null && this.levelStyles[(int)level].SoundId.HasValue)
            {
                if (this.volume.HasValue && this.volume.Value <= 0f)
                {
                    return true;
                }
                return this.soundPlayer.A(this.levelStyles[(int)level].SoundId.Value, false);
            }
            if (logErrors)
            {
                Log.e("Cannot play sound for level: " + level.ToString());
            }
            return false;
        }
    }
}
