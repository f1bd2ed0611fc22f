/*
 * Sizes, animates and draws a mobile in-game menu bar and status bar, and divides the screen
 * around them. Layout reads the mobile settings and the two show fractions, works out band sizes
 * in a 480-high virtual space, and then writes LayoutViewport, the play-area viewport, the
 * status-bar clip viewport and the menu backdrop bounds. Update moves the fractions toward 0 or 1
 * once the clock game.Bz.QK passes hideTime, calls Layout whenever a fraction moved, and runs a
 * one-time hint fade; SetHideDelay and ResetStatusBars move hideTime. Draw renders the bars at
 * those fractions, and HitsMenu and GetMenuTop test points against the heights Layout stored. When
 * Platform2.IsMobileDetected() is false, the layout, animation, drawing and hit-test methods
 * return at once.
 */
using Game = Tutorials.GameSession;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Engine;

namespace Tutorials
{
    /// <summary>
    /// Owns the hide and show state for both bars; the setting reads go through game.b(false).Misc
    /// and the drawing goes through program.Qb.
    /// </summary>
    public class MobileHud
    {
        private App.Options.GameBoard program; // Program.
        private Game game; // Game.
        private App.Pictures.WindowInput mainWindow; // MainWindow.
        private App.Menus.cH inGameControls; // InGameCC.
        private App.Menus.ck statusBarControls; // StatbarCC.

        /// <summary>
        /// showMenu and showStatusBar turn false only when Update has driven their fraction to 0,
        /// and turn true again as soon as a fraction starts rising; Draw and HitsMenu skip a bar
        /// while its flag is false.
        /// </summary>
        private bool showMenu; // Show menu.
        private bool showStatusBar; // Show stat bar.
        /// <summary>
        /// Both fractions stay within 0..1 because Update clamps them. A value of 1 means the bar
        /// is fully out, and Layout and Draw multiply sizes and alpha by these values.
        /// </summary>
        private float menuFraction; // Show menu fraction.
        private float statusBarFraction; // Show stat bar fraction.
        /// <summary>
        /// These heights are in the 480-high virtual space. Layout writes them, and HitsMenu and
        /// GetMenuTop add them up to find the menu's edge.
        /// </summary>
        private float menuHeight; // Current menu height.
        private float statusBarHeight; // Current stat bar height.
        private float highScoresHeight; // Current high scores height.
        /// <summary>
        /// Built in Layout from program.Qb.c and applied in Draw only while the status bar is
        /// partly slid.
        /// </summary>
        private Viewport clipViewport; // Current menus viewport.
        /// <summary>
        /// Compared against game.Bz.QK. While the clock is below this value, Update slides bars in;
        /// once the clock reaches it, bars whose hide setting is on slide out.
        /// </summary>
        private double hideTime; // Time to show / hide.
        private sbyte fadeState;
        // 0 = do nothing, 1 = doing pre-fade, 2 = doing post-fade
        private bool hasFaded; // Has faded before.
        private float fadeAlpha; // Fade alpha.
        private double fadeEndTime; // The fade end time.
        /// <summary>
        /// A value from Localizer.d, turned back into text with Localizer.D when Draw shows the
        /// hint.
        /// </summary>
        private int fadeMessage; // Pre-fade mesg.
        /// <summary>
        /// Play-area viewport in real screen pixels, laid out around the bands and applied by
        /// ApplyMenuClip.
        /// </summary>
        private Viewport areaViewport; // Area rendering viewport.

        /// <summary>
        /// Screen region left after the bands, in real pixels, written only by Layout.
        /// </summary>
        public Viewport LayoutViewport;
        /// <summary>
        /// Returns a reference, so callers can read or change LayoutViewport in place without
        /// copying the struct.
        /// </summary>
        public ref Viewport ViewportRef()
        {
            return ref this.LayoutViewport;
        }
        /// <summary>
        /// Band sizes in virtual units. The Small set is used when Platform2.IsTabletDetected() is
        /// true and the other set otherwise. Tablet values are then multiplied by program.QB.tr,
        /// and phone values are used as they are.
        /// </summary>
        private const float SmallTabletLargeMenu = 22;
        private const float SmallPhoneLargeMenu = 28;
        private const float SmallTabletMenu = 22;
        private const float SmallPhoneMenu = 28;
        private const float SmallTabletStatusBar = 11;
        private const float SmallPhoneStatusBar = 17;
        private const float TabletMenu = 43;
        private const float TabletLargeMenu = 56;
        private const float PhoneMenu = 45;
        private const float PhoneLargeMenu = 60;
        private const float TabletStatusBar = 23;
        private const float PhoneStatusBar = 29;

        /// <summary>
        /// Fetches each collaborator from the game and checks it with Common.Log.B straight away.
        /// The game itself is checked before its first use.
        /// </summary>
        public MobileHud(Game game)
        {
            this.game = game;
            Common.Log.B(this.game != null, "No game.");

            this.program = this.game.e();
            Common.Log.B(this.program != null, "No program.");

            this.mainWindow = this.game.D(false);
            Common.Log.B(this.mainWindow != null, "No mwin.");

            this.inGameControls = this.game.bvp(false).H();
            Common.Log.B(this.inGameControls != null, "No inGameCC.");

            this.statusBarControls = this.game.bvp(false).M();
            Common.Log.B(this.statusBarControls != null, "No statbarCC.");

            // Placeholder 99x99 viewports stand until the first Layout call replaces them.
            this.LayoutViewport = new Viewport(0, 0, 99, 99);
            this.showMenu = true;

            this.showStatusBar = true;
            // Both fractions start at 1 and hideTime at 0, so both bars begin fully shown.
            this.menuFraction = 1;
            this.statusBarFraction = 1;
            this.menuHeight = 0;
            this.statusBarHeight = 0;
            this.highScoresHeight = 0;
            this.clipViewport = new Viewport(0, 0, 99, 99);
            this.hideTime = 0;
            this.fadeState = 0;
            this.hasFaded = false;
            this.fadeAlpha = 0;
            this.fadeEndTime = 0;
            this.fadeMessage = 0;
            this.areaViewport = new Viewport(0, 0, 99, 99);
        }

        /// <summary>
        /// Only forwards to Layout, so it inherits Layout's early returns.
        /// </summary>
        public void Refresh()
        {
            this.Layout();
        }

        /// <summary>
        /// Mark that the sliding should be processed, but not yet done.
        /// </summary>
        public void SetHideDelay(sbyte mode)
        {
            if (!Platform2.IsMobileDetected()) return;

            if (mode > 0)
            {
                this.hideTime = this.game.Bz.QK + 5;
            }
            else if (mode == 0)
            {
                this.hideTime = this.game.Bz.QK + 2;
            }
            else
            {
                if (this.hideTime < this.game.Bz.QK + 2)
                {
                    this.hideTime = this.game.Bz.QK + 2;
                }
            }
        }

        /// <summary>
        /// Hide or show tools.
        /// </summary>
        public void ResetStatusBars(sbyte mode)
        {
            if (!Platform2.IsMobileDetected()) return;

            this.hideTime = this.game.Bz.QK - 1;

            if (mode == 2 ||
                (mode == 1 && this.IsTypeVisible()))
            {
                if (this.game.z())
                {
                    this.menuFraction = 0;
                }
                if (this.game.b(false).Misc.HideStatsbarMobile)
                {
                    this.statusBarFraction = 0;
                }
                this.Update();
            }
        }

        public bool IsMenuVisible()
        {
            return this.showMenu;
        }

        /// <summary>
        /// Any non-zero MenuSizeMobile chooses the large menu constants.
        /// </summary>
        public bool IsLargeMenu()
        {
            return (this.game.b(false).Misc.MenuSizeMobile != 0);
        }

        /// <summary>
        /// Does Android scaling for full height.
        /// </summary>
        private float ScaleForTablet(float size)
        {
            // Always scale.
            return size * this.program.QB.tr;
        }

        private float ScaleForPhone(float size)
        {
            return size;
        }

        /// <summary>
        /// Works out band sizes in virtual units, converts them to screen pixels for the two
        /// viewports, and sets the status-bar clip and menu backdrop. It returns early when
        /// game.G() is false, and then leaves every stored value as it was.
        /// </summary>
        public void Layout()
        {
            if (!Platform2.IsMobileDetected()) return;

            if (!this.game.G())
            {
                return;
            }

            // hideStatusBar comes from the settings, while hideMenu comes from game.z(). These two
            // flags, together with IsTypeVisible, decide which bands reserve screen space.
            bool hideStatusBar = this.game.b(false).Misc.HideStatsbarMobile;
            bool hideMenu = this.game.z();

            // Get scaled height of stat bar and menu.
            float statusBarSize, menuSize;
            float tabletStatusBar, phoneStatusBar;
            float tabletLargeMenu, tabletMenu;
            float phoneLargeMenu, phoneMenu;
            // IsTabletDetected picks between the Small and regular constant sets. The tablet or
            // phone candidate within that set is chosen further down by program.al().
            if (Platform2.IsTabletDetected())
            {
                // Other side lrtd numbers.
                tabletStatusBar = this.ScaleForTablet(SmallTabletStatusBar);
                phoneStatusBar = this.ScaleForPhone(SmallPhoneStatusBar);
                // Tablet numbers low res text scaled 1.25.
                tabletLargeMenu = this.ScaleForTablet(SmallTabletLargeMenu);
                tabletMenu = this.ScaleForTablet(SmallTabletMenu);
                // Phone numbers high res.
                phoneLargeMenu = this.ScaleForPhone(SmallPhoneMenu);
                phoneMenu = this.ScaleForPhone(SmallPhoneMenu);
            }
            else
            {
                // Other side lrtd numbers.
                tabletStatusBar = this.ScaleForTablet(TabletStatusBar);
                phoneStatusBar = this.ScaleForPhone(PhoneStatusBar);
                // Tablet numbers low res text scaled 1.25.
                tabletLargeMenu = this.ScaleForTablet(TabletLargeMenu);
                tabletMenu = this.ScaleForTablet(TabletMenu);
                // Phone numbers high res.
                phoneLargeMenu = this.ScaleForPhone(PhoneLargeMenu);
                phoneMenu = this.ScaleForPhone(PhoneMenu);
            }

            // For the normal type the status bar always reserves its full size. For the other type
            // it shrinks with statusBarFraction; at a fraction of 0.5 and a phone size of 29, for
            // example, it takes 14.5.
            if (this.program.al())
            {
                // Tablet.
                if (this.IsTypeVisible())
                {
                    statusBarSize = tabletStatusBar;
                }
                else
                {
                    statusBarSize = this.statusBarFraction * tabletStatusBar;
                }
            }
            else
            {
                // Phone.
                if (this.IsTypeVisible())
                {
                    statusBarSize = phoneStatusBar;
                }
                else
                {
                    statusBarSize = this.statusBarFraction * phoneStatusBar;
                }
            }

            // Only show column if it exists.
            if (this.statusBarControls.Bvj == null)
            {
                statusBarSize = 0;
            }

            if (this.program.al())
            {
                // Tablet.
                if (this.IsLargeMenu())
                {
                    menuSize = tabletLargeMenu;
                }
                else
                {
                    menuSize = tabletMenu;
                }
            }
            else
            {
                // Phone.
                if (this.IsLargeMenu())
                {
                    menuSize = phoneLargeMenu;
                }
                else
                {
                    menuSize = phoneMenu;
                }
            }

            // With the normal type and menu hiding on, the menu keeps its full size for the
            // backdrop and menuHeight. Otherwise it shrinks with menuFraction.
            float shownMenu;
            if (this.IsTypeVisible() &&
                hideMenu)
            {
                shownMenu = menuSize;
            }
            else
            {
                shownMenu = this.menuFraction * menuSize;
            }

            float menuSpace = shownMenu;
            float statusBarSpace = statusBarSize;

            // Real stat bar height = statusBarSize + border.
            this.statusBarHeight = statusBarSize;

            // HACK: Stop overlapping of empty menus.
            if (this.IsTypeVisible() &&
                hideMenu)
            {
                menuSpace = 0;
            }

            // HACK: Stop the status bar from disappearing.
            if (this.IsTypeVisible() &&
                hideStatusBar)
            {
                statusBarSpace = 0;
            }

            // statusBarHeight ends as the reserved space, so it is 0 whenever the status bar
            // overlays the play area.
            this.statusBarHeight = statusBarSpace;

            // HACK: Space for high scores at bottom.
            if (hideMenu &&
                hideStatusBar &&
                this.IsTypeVisible())
            {
                this.highScoresHeight = statusBarSize;
            }
            else
            {
                this.highScoresHeight = 0;
            }

            // Other to this side.
            float scaleY = this.program.QB.A().H / 480f;
            float scaleX = this.program.QB.A().W / 480f;
            // LayoutViewport puts the reserved space on the top or bottom edge for all four listed
            // orientations. Any other orientation value leaves it unchanged. With a bottom menu on
            // a 960-high screen, the example above gives Height 960 - 148 = 812.
            if (this.IsMenuBottom())
            {
                switch (this.program.aK())
                {
                    case Common.GameContext.Orientation.azz:
                    case Common.GameContext.Orientation.BAA:
                    case Common.GameContext.Orientation.BAa:
                    case Common.GameContext.Orientation.BAB:
                        this.LayoutViewport.X = 0;
                        this.LayoutViewport.Y = 0;
                        this.LayoutViewport.Width = this.program.QB.A().W;
                        this.LayoutViewport.Height = (int)(this.program.QB.A().H -
                            this.LayoutViewport.Y - ((statusBarSpace + menuSpace) * scaleY));
                        break;
                }
            }
            else
            {
                switch (this.program.aK())
                {
                    case Common.GameContext.Orientation.azz:
                    case Common.GameContext.Orientation.BAA:
                    case Common.GameContext.Orientation.BAa:
                    case Common.GameContext.Orientation.BAB:
                        this.LayoutViewport.X = 0;
                        // A top menu moves the region down by the menu band and cuts the status
                        // band from the bottom. For the example this gives Y 90 and Height 960 -
                        // 90 - 58 = 812.
                        this.LayoutViewport.Y = (int)(menuSpace * scaleY);
                        this.LayoutViewport.Width = this.program.QB.A().W;
                        this.LayoutViewport.Height = (int)(this.program.QB.A().H -
                            this.LayoutViewport.Y - (statusBarSpace * scaleY));
                        break;
                }
            }

            // The play area, by contrast, follows the orientation. With a bottom menu, both bands
            // sit together below (azz), above (BAA), to the left (BAa) or to the right (BAB). The
            // left and right cases scale with scaleX instead of scaleY.
            if (this.IsMenuBottom())
            {
                switch (this.program.aK())
                {
                    case Common.GameContext.Orientation.azz:
                        this.areaViewport.X = 0;
                        this.areaViewport.Y = 0;
                        this.areaViewport.Width = this.program.QB.A().W;
                        this.areaViewport.Height = (int)(this.program.QB.A().H - this.areaViewport.Y - ((statusBarSpace + menuSpace) * scaleY));
                        break;

                    case Common.GameContext.Orientation.BAA:
                        this.areaViewport.X = 0;
                        this.areaViewport.Y = (int)((statusBarSpace + menuSpace) * scaleY);
                        this.areaViewport.Width = this.program.QB.A().W;
                        // Both operands are already int here, so no cast is needed. The Y above
                        // was truncated once when it was cast.
                        this.areaViewport.Height = this.program.QB.A().H - this.areaViewport.Y;
                        break;

                    case Common.GameContext.Orientation.BAa:
                        this.areaViewport.X = (int)((statusBarSpace + menuSpace) * scaleX);
                        this.areaViewport.Y = 0;
                        this.areaViewport.Width = this.program.QB.A().W - this.areaViewport.X;
                        this.areaViewport.Height = this.program.QB.A().H;
                        break;

                    case Common.GameContext.Orientation.BAB:
                        this.areaViewport.X = 0;
                        this.areaViewport.Y = 0;
                        this.areaViewport.Width = (int)(this.program.QB.A().W - this.areaViewport.X - ((statusBarSpace + menuSpace) * scaleX));
                        this.areaViewport.Height = this.program.QB.A().H;
                        break;
                }
            }
            else
            {
                // With a top menu the two bands sit on opposite edges: menu above and status bar
                // below in azz, the reverse in BAA, status bar left and menu right in BAa, and
                // menu left and status bar right in BAB.
                switch (this.program.aK())
                {
                    case Common.GameContext.Orientation.azz:
                        this.areaViewport.X = 0;
                        this.areaViewport.Y = (int)(menuSpace * scaleY);
                        this.areaViewport.Width = this.program.QB.A().W;
                        this.areaViewport.Height = (int)(this.program.QB.A().H - this.areaViewport.Y - (statusBarSpace * scaleY));
                        break;

                    case Common.GameContext.Orientation.BAA:
                        this.areaViewport.X = 0;
                        this.areaViewport.Y = (int)(statusBarSpace * scaleY);
                        this.areaViewport.Width = this.program.QB.A().W;
                        this.areaViewport.Height = (int)(this.program.QB.A().H - this.areaViewport.Y - (menuSpace * scaleY));
                        break;

                    case Common.GameContext.Orientation.BAa:
                        this.areaViewport.X = (int)(statusBarSpace * scaleX);
                        this.areaViewport.Y = 0;
                        this.areaViewport.Width = (int)(this.program.QB.A().W - this.areaViewport.X - (menuSpace * scaleX));
                        this.areaViewport.Height = this.program.QB.A().H;
                        break;

                    case Common.GameContext.Orientation.BAB:
                        this.areaViewport.X = (int)(menuSpace * scaleX);
                        this.areaViewport.Y = 0;
                        this.areaViewport.Width = (int)(this.program.QB.A().W - this.areaViewport.X - (statusBarSpace * scaleX));
                        this.areaViewport.Height = this.program.QB.A().H;
                        break;
                }
            }

            // Current score heights due to fading.
            if (this.IsTypeVisible() &&
                hideMenu)
            {
                this.menuHeight = (menuSize) + 1;
            }
            else
            {
                this.menuHeight = ((menuSize) + 1) * this.menuFraction;
            }

            // Section to copy a portion of the virtual display to
            // the real display, effectively hiding the extra.
            int offset = 0;

            // Only if not showing and not main menu animation and not fading.
            if (hideStatusBar &&
                !hideMenu &&
                this.IsMenuBottom() &&
                this.IsTypeVisible())
            {
                this.clipViewport = this.program.Qb.c(0, 0, 640, 480 - (int)(this.menuHeight - 1));
            }
            // Just the menu.
            // Fading to nothing or not fading.
            else if ((hideStatusBar &&
                      this.IsTypeVisible()) ||
                      this.statusBarFraction == 1f ||
                      this.statusBarFraction == 0f)
            {
                this.clipViewport = this.program.Qb.c(0, 0, 640, 480);
            }
            // Stat bar and fading.
            else
            {
                // While the status bar is mid-slide, the clip is shifted by the hidden part of the
                // bar so that it appears to slide off its edge. The BAa and BAB cases convert the
                // phone size to the 640-wide axis: with size 29 and a fraction of 0.25, 29 * 640 /
                // 480 * 0.75 truncates to 29.
                switch (this.program.aK())
                {
                    case Common.GameContext.Orientation.azz:
                        offset = (int)(tabletStatusBar * (1f - this.statusBarFraction));
                        this.clipViewport = this.program.Qb.c(0, offset, 640, 480);
                        break;
                    
                    case Common.GameContext.Orientation.BAA:
                        offset = (int)(tabletStatusBar * (1f - this.statusBarFraction));
                        this.clipViewport = this.program.Qb.c(0, -offset, 640, 480);
                        break;
                    
                    case Common.GameContext.Orientation.BAa:
                        offset = (int)(phoneStatusBar * 640 / 480 * (1f - this.statusBarFraction));
                        this.clipViewport = this.program.Qb.c(-offset, 0, 640, 480);
                        break;
                    
                    case Common.GameContext.Orientation.BAB:
                        offset = (int)(phoneStatusBar * 640 / 480 * (1f - this.statusBarFraction));
                        this.clipViewport = this.program.Qb.c(offset, 0, 640, 480);
                        break;
                    
                }
            }

            // Draw smudge.
            float smudgeSize;
            // The backdrop (smudge) follows menuFraction only for the non-normal type. The normal
            // type keeps it full size.
            if (this.IsTypeVisible())
            {
                smudgeSize = menuSize;
            }
            else
            {
                smudgeSize = menuSize * this.menuFraction;
            }

            if (smudgeSize >= 0)
            {
                Dimension smudgeRect = new Dimension(0, 0, 640, 480);
                // A bottom backdrop sits above the status band and the high-score band. With
                // smudgeSize 45, statusBarSpace 29 and no high-score band, it gets Y 480 - 45 - 29
                // - 0 - 1 = 405 and H 46. A top backdrop slides up off the screen as smudgeSize
                // shrinks; at half of 45 it sits at Y -22.5.
                if (this.IsMenuBottom())
                {
                    smudgeRect.Y = 480 - smudgeSize - statusBarSpace - this.highScoresHeight - 1;
                    smudgeRect.H = menuSize + 1;
                }
                else
                {
                    smudgeRect.Y = -menuSize + smudgeSize;
                    smudgeRect.H = menuSize;
                }

                // Either backdrop target may be null, and a null one is skipped.
                this.game.bU?.SetBounds(ref smudgeRect);
                this.game.bu?.SetBounds(ref smudgeRect);
            }

            // Change menu style.
            this.inGameControls.D();
            this.statusBarControls.b();
        }

        /// <summary>
        /// The side the tools are on.
        /// </summary>
        /// <returns>True if on bottom, otherwise top.</returns>
        public bool IsMenuBottom()
        {
            // Any MenuPosMobile value other than 1 places the tools on top.
            return (this.game.b(false).Misc.MenuPosMobile == 1);
        }

        /// <summary>
        /// How tools are shown.
        /// </summary>
        /// <returns>True if normal, false if hide.</returns>
        public bool IsTypeVisible()
        {
            // "Normal" means HideTypeMobile is 0. Any other value selects the type whose sizes
            // shrink with the fractions.
            return (this.game.b(false).Misc.HideTypeMobile == 0);
        }

        /// <summary>
        /// Maps pos into the virtual space through program.A, then tests it against the bands
        /// Layout last stored. With a bottom menu, menuHeight 46, statusBarHeight 29 and no
        /// high-score band, any Y of 405 or more is a hit. A top menu only counts Y below
        /// menuHeight, so the status band is not included there. A normal-type menu that is hidden
        /// never hits.
        /// </summary>
        public bool HitsMenu(ref Vector2 pos)
        {
            if (!Platform2.IsMobileDetected()) return false;

            if (this.IsTypeVisible() &&
                !this.showMenu)
            {
                return false;
            }

            Vector2 point = this.program.A(ref pos);
            if (this.IsMenuBottom())
            {
                if (point.Y >= (480 - (this.menuHeight + this.statusBarHeight + this.highScoresHeight)))
                {
                    return true;
                }
            }
            else
            {
                if (point.Y < this.menuHeight)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gives the same edge HitsMenu uses for a bottom menu, in virtual units. It returns 0 for
        /// a top menu or when not on mobile.
        /// </summary>
        public float GetMenuTop()
        {
            if (!Platform2.IsMobileDetected()) return 0f;

            if (this.IsMenuBottom())
            {
                return 480 - (this.menuHeight + this.statusBarHeight + this.highScoresHeight);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Repeats the menuSize choice that Layout makes, without menuFraction, so the two must be
        /// changed together.
        /// </summary>
        public float GetMenuSize()
        {
            if (!Platform2.IsMobileDetected()) return 0f;

            if (Platform2.IsTabletDetected())
            {
                if (this.program.al())
                {
                    // Other side lrtd numbers.
                    if (this.IsLargeMenu())
                    {
                        return this.ScaleForTablet(SmallTabletLargeMenu);
                    }
                    else
                    {
                        return this.ScaleForTablet(SmallTabletMenu);
                    }
                }
                else
                {
                    // Other side lrtd numbers.
                    if (this.IsLargeMenu())
                    {
                        return this.ScaleForPhone(SmallPhoneMenu);
                    }
                    else
                    {
                        return this.ScaleForPhone(SmallPhoneMenu);
                    }
                }
            }

            // Other side lrtd numbers.
            if (this.program.al())
            {
                // Tablet numbers low res text scaled 1.25.
                if (this.IsLargeMenu())
                {
                    return this.ScaleForTablet(TabletLargeMenu);
                }
                else
                {
                    return this.ScaleForTablet(TabletMenu);
                }
            }
            else
            {
                // Other side lrtd numbers.
                if (this.IsLargeMenu())
                {
                    return this.ScaleForPhone(PhoneLargeMenu);
                }
                else
                {
                    return this.ScaleForPhone(PhoneMenu);
                }
            }
        }

        /// <summary>
        /// The slide-out and slide-in tests for each bar are complements of each other, so at most
        /// one of them runs per call. Sliding in adds 6 times program.QL per call, twice the rate
        /// of sliding out. direction records whether any fraction moved, so that Layout and the
        /// mini-column alpha update run only while something is animating.
        /// </summary>
        public void Update()
        {
            if (!Platform2.IsMobileDetected()) return;

            // Stop animation early.
            if (this.mainWindow.h() != App.Options.MainMenuScreen.StateInGame)
            {
                this.hideTime = this.game.Bz.QK + 3;
            }

            sbyte direction = 0;
            bool hideStatusBar = this.game.b(false).Misc.HideStatsbarMobile;
            bool hideMenu = this.game.z();
            if (hideMenu &&
                this.showMenu &&
                this.game.Bz.QK >= this.hideTime)
            {
                // With QL at 0.05, for example, the fraction drops by 0.15 per call and reaches 0
                // from 1 on the seventh call. There it is clamped, and on the very first occasion
                // the hint fade starts.
                this.menuFraction -= 3f * this.program.QL;
                if (this.menuFraction <= 0f)
                {
                    this.menuFraction = 0f;
                    this.showMenu = false;
                    if (!this.hasFaded)
                    {
                        this.fadeState = 1;
                        this.hasFaded = true;
                        this.fadeAlpha = 0;
                        this.fadeMessage = Localizer.d("Game_ShowMenuMobile");
                    }
                }
                direction = -1;
            }

            if (!hideMenu ||
                this.game.Bz.QK < this.hideTime)
            {
                if (this.menuFraction < 1f)
                {
                    this.showMenu = true;
                    this.menuFraction += 6f * this.program.QL;
                    if (this.menuFraction >= 1f)
                    {
                        this.menuFraction = 1f;
                    }
                    direction = 1;
                }
            }

            if (hideStatusBar &&
                this.showStatusBar &&
                this.game.Bz.QK >= this.hideTime)
            {
                this.statusBarFraction -= 3f * this.program.QL;
                if (this.statusBarFraction <= 0f)
                {
                    this.statusBarFraction = 0f;
                    this.showStatusBar = false;
                }
                direction = -1;
            }

            if (!hideStatusBar ||
                this.game.Bz.QK < this.hideTime)
            {
                if (this.statusBarFraction < 1f)
                {
                    this.showStatusBar = true;
                    this.statusBarFraction += 6f * this.program.QL;
                    if (this.statusBarFraction >= 1f)
                    {
                        this.statusBarFraction = 1f;
                    }
                    direction = 1;
                }
            }

            // Mini column.
            if (direction != 0 &&
                hideStatusBar &&
                this.IsTypeVisible() &&
                this.statusBarControls.Bvj != null)
            {
                App.Pictures.Window miniWindow = this.statusBarControls.Bvj.a(this.mainWindow.B());
                if (miniWindow != null)
                {
                    miniWindow.SetOverrideAlpha(this.statusBarFraction);
                    for (App.Pictures.MenuItem item = miniWindow.GetFirstGroup().h();item != null; item = item.GetNext())
                    {
                        item.e(this.statusBarFraction * this.game.b(false).Misc.ScoreTimeBlend);
                    }
                }
            }

            if (direction != 0)
            {
                this.Layout();
            }

            // The hint fade has three states: 1 raises alpha by 2 times QL per call until it
            // reaches 1, 2 holds until 2 past the clock and then lowers alpha back to 0, and 0
            // does nothing.
            if (this.fadeState > 0)
            {
                if (this.fadeState == 1)
                {
                    this.fadeAlpha += 2f * this.program.QL;
                    if (this.fadeAlpha >= 1f)
                    {
                        this.fadeAlpha = 1f;
                        this.fadeEndTime = this.game.Bz.QK + 2;
                        this.fadeState = 2;
                    }
                }
                else if (this.fadeState == 2)
                {
                    if (this.game.Bz.QK >= this.fadeEndTime)
                    {
                        this.fadeAlpha -= 2f * this.program.QL;
                        if (this.fadeAlpha <= 0f)
                        {
                            this.fadeAlpha = 0f;
                            this.fadeState = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the menu backdrop and controls, then the status bar, then applies the play-area
        /// clip when in game, and finally the hint text. Each batch is wrapped in
        /// program.Qb.d(false) and program.Qb.o(). It draws nothing when the in-game controls' arj
        /// is null.
        /// </summary>
        public void Draw()
        {
            if (!Platform2.IsMobileDetected()) return;

            if (this.inGameControls.arj == null) return;

            // Starts from the same program.Qb.aR() call that ResetClip uses, so a clip left by the
            // previous frame does not carry over.
            this.program.Qb.aR();

            // Get in-game colour.
            float shade = this.game.bvp(false).G().B();

            // Main rectangle.
            if (this.showMenu &&
                this.game.bU != null)
            {
                // Only a normal-type hiding menu that is mid-slide is tinted with menuFraction as
                // its alpha, and its controls get the same value. Every other visible menu draws
                // fully opaque.
                if (this.game.z() &&
                    this.IsTypeVisible() &&
                    this.menuFraction < 1f)
                {
                    this.program.Qb.d(false);
                    ColourRGBA tint = new ColourRGBA(shade, shade, shade, this.menuFraction);
                    this.game.bU.DrawWithColour(ref tint);
                    this.program.Qb.o();
                    this.inGameControls.A(this.menuFraction);
                }
                else
                {
                    this.program.Qb.d(false);
                    ColourRGBA tint = new ColourRGBA(shade, shade, shade, 1f);
                    this.game.bU.DrawWithColour(ref tint);
                    this.program.Qb.o();
                    this.inGameControls.A(1f);
                }
            }

            // Stat bar.
            if (this.showStatusBar &&
                this.statusBarControls.Bvj != null &&
                this.statusBarControls.BvK != null)
            {
                // When the status-bar window no longer belongs to the main window, both references
                // are cleared and the rest of Draw is skipped for this frame. The next Layout then
                // gives the status bar zero size.
                if (this.statusBarControls.Bvj.WO != this.mainWindow)
                {
                    Common.Log.c(null);
                    this.statusBarControls.BvK = null;
                    this.statusBarControls.Bvj = null;
                    return;
                }

                // Rectangle (top) and score boxes.
                ColourRGBA barColour = this.statusBarControls.BvK.W();
                // The bar colour is reset only when a channel differs from the in-game shade;
                // alpha is not compared.
                if (barColour.R != shade ||
                    barColour.G != shade ||
                    barColour.bvx != shade)
                {
                    this.statusBarControls.BvK.a(shade, shade, shade, 1f);
                }

                // A fully shown bar that is set never to hide draws without a clip. A partly slid
                // bar draws through clipViewport and then resets the clip. A fraction of 0 draws
                // nothing.
                if (this.statusBarFraction == 1 &&
                    !this.game.b(false).Misc.HideStatsbarMobile)
                {
                    this.program.Qb.d(false);
                    this.statusBarControls.Bvj.k();
                    this.statusBarControls.C();
                    this.program.Qb.o();
                }
                else if (this.statusBarFraction > 0)
                {
                    if (this.game.b(false).Misc.HideStatsbarMobile &&
                        this.IsTypeVisible())
                    {
                        this.program.Qb.A(ref this.clipViewport);
                        this.program.Qb.d(false);
                        this.statusBarControls.Bvj.k();
                        this.statusBarControls.C();
                        this.program.Qb.o();
                        this.program.Qb.aR();
                    }
                    else
                    {
                        this.program.Qb.A(ref this.clipViewport);
                        this.program.Qb.d(false);
                        this.statusBarControls.Bvj.k();
                        this.statusBarControls.C();
                        this.program.Qb.o();
                        this.program.Qb.aR();
                    }
                }
            }

            // High scores lower screen.
            if (this.mainWindow.h() == App.Options.MainMenuScreen.StateInGame)
            {
                this.ApplyMenuClip();
            }

            // Pre-fade.
            if (this.fadeState > 0)
            {
                // The hint is drawn twice, first in black offset by the device's shadow amounts
                // and then in the shade colour, both at the fade alpha. Its Y is 440 for the
                // normal type and 460 otherwise, and 30 is taken off for a bottom menu, giving for
                // example 410 for a normal-type bottom menu.
                this.game.j().a(1);

                float shadowX, shadowY;
                if (Platform2.IsTabletDetected())
                {
                    if (this.program.al())
                    {
                        this.game.j().A(1.2f, 1f);
                        shadowX = 2;
                        shadowY = 1.5f;
                    }
                    else
                    {
                        this.game.j().A(0.9f, 1.4f);
                        shadowX = 1.6f;
                        shadowY = 1.6f;
                    }
                }
                else if (this.program.al())
                {
                    this.game.j().A(1.7f, 1.5f);
                    shadowX = 2;
                    shadowY = 1.5f;
                }
                else
                {
                    this.game.j().A(1.3f, 2f);
                    shadowX = 2;
                    shadowY = 2;
                }

                this.game.j().A(0, 0, 0, this.fadeAlpha);

                float textY;
                if (this.IsTypeVisible())
                {
                    textY = 440f;
                }
                else
                {
                    textY = 460f;
                }
                if (this.IsMenuBottom())
                {
                    textY -= 30f;
                }

                this.game.j().A(320 + shadowX, textY + shadowY, Localizer.D(this.fadeMessage), false);

                this.game.j().A(shade, shade, shade, this.fadeAlpha);
                this.game.j().A(320, textY, Localizer.D(this.fadeMessage), false);
                this.game.j().h();
            }
        }

        /// <summary>
        /// When the menu and the status bar both overlay the play area, nothing is reserved and the
        /// clip is simply reset. Otherwise drawing is confined to areaViewport.
        /// </summary>
        public void ApplyMenuClip()
        {
            if (!Platform2.IsMobileDetected()) return;

            if (this.game.z() &&
                this.game.b(false).Misc.HideStatsbarMobile &&
                this.IsTypeVisible())
            {
                this.program.Qb.aR();
            }
            else
            {
                this.program.Qb.A(ref this.areaViewport);
            }
        }

        public void ResetClip()
        {
            if (!Platform2.IsMobileDetected()) return;

            this.program.Qb.aR();
        }

        /// <summary>
        /// Layout may return before it restyles the in-game controls when game.G() is false, so
        /// this extra call still runs in that case.
        /// </summary>
        public void Relayout()
        {
            if (!Platform2.IsMobileDetected()) return;

            this.Layout();
            this.inGameControls.D();
        }

        // Names the callers use.
        public void A(sbyte mode) => SetHideDelay(mode);
    }
}
