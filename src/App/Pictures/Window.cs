/*
 * Implements a movable on-screen panel owned by a WindowInput screen (aliased Screen here). The
 * panel holds button groups, an optional title bar with hide and extra buttons, background and
 * frame textures, tint and colour override, and two scroll bars. Callers set logical Bounds.
 * SetDimensions and SetPosition convert them to screen-space RealBounds through the manager's
 * camera, and then UpdateLayout, PositionButtons, LayoutScrollBars and ApplyScroll rebuild the
 * title, button and scroll geometry in that order. Each frame the manager feeds HandleMouse,
 * HandleInput, HandleWheel, HandleCommand and HandleAction, then Draw renders the frame,
 * background, bars and groups.
 */
using System;
using Engine;
using G = System.Collections.Generic;
using System.Runtime.InteropServices;
using MX = Microsoft.Xna.Framework;
using Common;
using Tutorials;
using Screen = App.Pictures.WindowInput;

namespace App.Pictures
{
	/// <summary>
	/// Keeps two coordinate spaces. Bounds is in the layout units callers pass in, and RealBounds
	/// is in screen units, used for drawing, hit tests and scroll bars. Hit tests walk Groups and
	/// their Items from last to first, so later entries sit on top. GetActiveButton walks them from
	/// first to last.
	/// </summary>
	public class Window
	{
		/// <summary>
		/// Called by HandleCommand only after every hovered item has declined the command;
		/// returning true marks the command as consumed.
		/// </summary>
		public delegate bool KeyHandler(InputCommand command, Window window);
		/// <summary>
		/// Called by HandleInput on a button-0 press that hit no title button, scroll bar or item
		/// and started no drag; its return value becomes HandleInput's result.
		/// </summary>
		public delegate bool ClickHandler(Window window);
		/// <summary>
		/// None never starts a drag. TitleBar starts one only when the press lands inside
		/// TitleTextBounds clipped to RealBounds. Anywhere starts one on any button-0 press that
		/// nothing else consumed.
		/// </summary>
		public enum DragMode
		{
			None,
			TitleBar,
			Anywhere
		}
		/// <summary>
		/// Stored by the constructor and SetKind and reported through GetKind; changing it
		/// invalidates the owning collection.
		/// </summary>
		public enum WindowKind
		{
			Standard,
			Tool,
			Dialog
		}
		/// <summary>
		/// Per-axis scroll state: index 0 is horizontal and 1 is vertical, matching ScrollRange.
		/// Position runs from 0 to ScrollRange[axis] in content units. The thumb offset on the
		/// track is Position scaled by ScaleRemainder over the range.
		/// </summary>
		public class ScrollBar
		{
			/// <summary>
			/// ScaleFactor is visible length divided by visible length plus range; ScaleRemainder
			/// is the track length the thumb does not cover, the distance it can travel.
			/// </summary>
			public MX::Vector2 ScaleFactor;
			public MX::Vector2 ScaleRemainder;
			/// <summary>
			/// IsDragging is set by a press on the thumb and cleared on release, by
			/// ResetScrollState, or when scroll bars are turned off.
			/// </summary>
			public bool IsDragging;
			/// <summary>
			/// DragDirection is -1, 0 or +1, recorded by a press on the track outside the thumb; on
			/// release HandleScroll pages one view in that direction and resets it to 0.
			/// </summary>
			public sbyte DragDirection;
			/// <summary>
			/// Position and pointer coordinate captured when a thumb drag begins; UpdateScrollDrag
			/// moves relative to these, not incrementally.
			/// </summary>
			public float DragStartPosition;
			public float DragStartMouse;
			public Dimension TrackBounds;
			public Dimension ThumbBounds;
			/// <summary>
			/// Clamped by ApplyScroll to [0, ScrollRange[axis]] every time it is applied.
			/// </summary>
			public float Position;
		}
		/// <summary>
		/// The constructor writes defaults into the caller's instance (size, auto position), then
		/// copies its members into a fresh Options object. Later changes to this.Options do not
		/// reach the caller's object.
		/// </summary>
		public class WindowOptions
		{
			public WindowKind Kind;
			/// <summary>
			/// A value equal to AutoLeft or AutoTop asks the constructor to centre the window on
			/// that axis within the layout size.
			/// </summary>
			public float AutoX;
			public float AutoY;
			public float Width;
			public float Height;
			public DragMode DragMode;
			public bool ShowHideButton;
			public bool ShowExtraButton;
			public bool ShowTitleBar;
			/// <summary>
			/// TitleSource feeds TitleResource. When TitleKey resolves to a localizer index, Draw
			/// shows that entry instead.
			/// </summary>
			public string TitleSource;
			/// <summary>
			/// Texture key fields also accept the sentinel strings "MWIN_TEXBUT_DEFAULT" and
			/// "MWIN_TEXBUT_NONE", which the Set*Texture methods route to the matching Use*
			/// methods.
			/// </summary>
			public string FrameTextureKey;
			public string TextureKey;
			public string FontKey;
			public FontFace.Alignment Anchor;
			public ColourRGBA TintColour;
			/// <summary>
			/// For the hide button, HideButtonKey is tried first and HideButtonText is the
			/// fallback; for the extra button, ExtraButtonKey likewise wins over ExtraButtonText.
			/// </summary>
			public string HideButtonText;
			public string HideTextureKey;
			public string ExtraButtonText;
			public string ExtraTextureKey;
			public string TitleKey;
			public string HideButtonKey;
			public string ExtraButtonKey;
		}
		/// <summary>
		/// One row for LayoutRows: MainButton is laid out as a label line, SideButton as the
		/// control beneath it and ExtraSideButton beside that control. UseAlternateLayout is fixed
		/// at construction from Platform2.IsPhoneDetected, and LayoutRows places only rows where it
		/// is true.
		/// </summary>
		public class ButtonRow
		{
			public MenuItem MainButton;
			public MenuItem SideButton;
			public MenuItem ExtraSideButton;
			public bool UseAlternateLayout;
			public ButtonRow(MenuItem mainButton, MenuItem sideButton)
			{
				this.MainButton = mainButton;
				this.SideButton = sideButton;
				this.ExtraSideButton = null;
				this.UseAlternateLayout = Platform2.IsPhoneDetected();
			}

			public ButtonRow()
			{
				this.MainButton = null;
				this.SideButton = null;
				this.ExtraSideButton = null;
				this.UseAlternateLayout = Platform2.IsPhoneDetected();
			}
			public ButtonRow(MenuItem mainButton, MenuItem sideButton, MenuItem extraSideButton)
			{
				this.MainButton = mainButton;
				this.SideButton = sideButton;
				this.ExtraSideButton = extraSideButton;
				this.UseAlternateLayout = Platform2.IsPhoneDetected();
			}
		}
		/// <summary>
		/// The constructor compares AutoX and AutoY with the literal -9999, the same value as these
		/// constants.
		/// </summary>
		public const float AutoLeft = -9999f;
		public const float AutoTop = -9999f;
		public const int StateCount = 3;
		public const int SecondStateCount = 3;
		/// <summary>
		/// Asserted non-null in the constructor; most methods dereference it without a further
		/// check.
		/// </summary>
		internal Screen Manager;
		private Window.WindowKind kind;
		private bool initialised;
		private GameContext.Layout layout;
		private MenuItem hideButton;
		private MenuItem extraButton;
		/// <summary>
		/// Extra-button size level set by SetScale: 0 keeps full size, 1 shrinks size and text by
		/// 0.8, 2 by 0.6.
		/// </summary>
		private int extraButtonScale;
		/// <summary>
		/// Set when button 0 goes down inside the title button; cleared on release or when the
		/// pointer leaves it. While set, Draw submits the Pressed render state around the button's
		/// Tick.
		/// </summary>
		private bool hideButtonPressed;
		private bool extraButtonPressed;
		/// <summary>
		/// While true, Draw uses the Collapsed render state and passes the flag to title text
		/// drawing; Hide clears it.
		/// </summary>
		internal bool Collapsed;
		private bool shown;
		/// <summary>
		/// -1 means no title key; otherwise an index into Tutorials.Localizer used by Draw in place
		/// of TitleResource.
		/// </summary>
		private int titleStringIndex;
		/// <summary>
		/// True while a window drag is in progress. HandleMouse then moves the window, and
		/// HandleInput swallows every input until button 0 is released.
		/// </summary>
		internal bool DragLocked;
		/// <summary>
		/// Pointer and RealBounds corner captured in screen units when the drag starts; HandleMouse
		/// measures the drag from these.
		/// </summary>
		private float dragStartMouseX;
		private float dragStartMouseY;
		private float dragStartX;
		private float dragStartY;
		/// <summary>
		/// Custom background textures indexed by RenderArgs value; the load and release loops cover
		/// slots 0 to 3.
		/// </summary>
		private Screen.TextureStateSet textureStates;
		/// <summary>
		/// True only while custom textures are configured and loaded successfully; failures in the
		/// Set*Texture* methods roll it back to false.
		/// </summary>
		private bool customTextureEnabled;
		/// <summary>
		/// Kept apart from stateHandler so ClearStateHandler can disable the handler without
		/// dropping the reference.
		/// </summary>
		private bool hasStateHandler;
		private Window.KeyHandler keyHandler;
		/// <summary>
		/// Set when the touch scroller consumed a press. On the following release HandleScroll
		/// clears it and replays the event through HandleInput.
		/// </summary>
		private bool touchScrolling;
		private object userData;
		private MenuItem.ItemAction hideAction;
		/// <summary>
		/// Created only on mobile, when SetScrollRange gets a positive range; released and nulled
		/// when scrolling is switched off.
		/// </summary>
		private TouchScroller scrollInput;
		/// <summary>
		/// When false, UpdateFade reports completion at once; StopFading is the only writer of
		/// false.
		/// </summary>
		private bool fadingEnabled;
		/// <summary>
		/// Item currently highlighted by the fade walk; ResetFade nulls it so the next UpdateFade
		/// starts from the first item.
		/// </summary>
		private MenuItem fadeButton;
		/// <summary>
		/// Highlight level of fadeButton from 0 to 1; reaching 1 advances the walk to the next
		/// eligible item.
		/// </summary>
		private float fadeProgress;
		private MenuItem.ItemAction extraAction;
		/// <summary>
		/// Always two elements; ResetScrollBars replaces both objects, which drops any drag state.
		/// </summary>
		internal Window.ScrollBar[] ScrollBars;
		private Window.ClickHandler clickHandler;
		private EventListener stateHandler;
		/// <summary>
		/// Negated scroll positions of both bars, rewritten by every ApplyScroll call. Title
		/// buttons subtract its Y when placed.
		/// </summary>
		internal MX::Vector2 ContentOffset;
		/// <summary>
		/// Computed in UpdateLayout from Bounds. SetPosition uses them to pin RealBounds.Y under
		/// the title bar and, when also at the bottom, to stretch the height.
		/// </summary>
		private bool snappedToTop;
		private bool snappedToBottom;
		public string Name;
		public Collection Owner;
		public G::List<ButtonGroup> Groups;
		public Window.WindowOptions Options;
		/// <summary>
		/// Logical position and size in layout units; SetDimensions keeps W and H at 1 or more.
		/// </summary>
		public Dimension Bounds;
		/// <summary>
		/// Screen-space rectangle derived from Bounds. When scaling, width uses Camera.ScaleX and
		/// height uses Camera.HeightScale, and the position goes through Manager.ToScreenX/Y.
		/// </summary>
		public Dimension RealBounds;
		/// <summary>
		/// Relative to RealBounds with Y equal to minus the title height, so the title bar is drawn
		/// directly above the client rectangle.
		/// </summary>
		public Dimension TitleBarBounds;
		/// <summary>
		/// The part of the title bar left for text after room is made for the title buttons; it is
		/// also the drag handle in TitleBar drag mode.
		/// </summary>
		public Dimension TitleTextBounds;
		/// <summary>
		/// Always origin-based at the full RealBounds size, whether or not a title bar is shown.
		/// </summary>
		public Dimension ClientBounds;
		public Dimension ClipRect => this.RealBounds;
		public bool DragLock;
		public bool UsesScaling;
		public MenuItem FocusedButton;
		public MenuItem HoverButton;
		public MenuItem SelectedButton;
		/// <summary>
		/// -1 selects the default font, -2 suppresses title text, and any other value is a font
		/// index from Manager.Fonts.FindFont.
		/// </summary>
		public int TitleFont;
		/// <summary>
		/// Texture ids below 0 mean nothing is drawn for that part; Draw checks BackgroundTextureId
		/// for this.
		/// </summary>
		public int FrameTextureId;
		public LocalizedText TitleResource;
		public int HideTextureId;
		public int ExtraTextureId;
		public int BackgroundTextureId;
		public int ShadowTextureId;
		public int GlowTextureId;
		public int ShadowTextureCount;
		public ColourRGBA TintColourValue;
		/// <summary>
		/// Multiplies the title font scale and the text scale of both title buttons.
		/// </summary>
		public MX::Vector2 ButtonScale;
		public FontFace.Alignment Anchor;
		public bool HasColourOverride;
		public ColourRGBA OverrideColour;
		public bool HasScrollBars;
		public bool Enabled;
		/// <summary>
		/// Excess content size per axis, [0] horizontal and [1] vertical; a value above 0 means
		/// that bar exists and is drawn.
		/// </summary>
		public float[] ScrollRange = new float[2];
		/// <summary>
		/// Relayouts immediately. The constructor's rule that title buttons need a title bar is not
		/// re-checked here.
		/// </summary>
		public void SetTitleBarVisible(bool visible = true)
		{
			this.Options.ShowTitleBar = visible;
			this.UpdateLayout(false);
		}
		public bool HasTitleBar()
		{
			return this.Options.ShowTitleBar;
		}
		public string LocalizedTitle()
		{
			return TextExtensions.TextOrNull(this.TitleResource);
		}
		public bool HasTitleKey()
		{
			return !string.IsNullOrEmpty(this.Options.TitleKey);
		}
		public string TitleKey()
		{
			return this.Options.TitleKey;
		}
		public void StopFading()
		{
			this.fadingEnabled = false;
		}
		internal bool IsCollapsed()
		{
			return this.Collapsed;
		}
		internal bool GetLayer() => this.IsCollapsed();
		internal bool IsShown()
		{
			return this.shown;
		}
		internal bool IsHidden()
		{
			return !this.shown;
		}
		internal Collection GetOwner()
		{
			return this.Owner;
		}
		internal Collection GetOwnerWindows()
		{
			return this.Owner;
		}
		internal MenuItem GetHideButton()
		{
			return this.hideButton;
		}
		/// <summary>
		/// Visibility here comes from MenuItem.IsSliced, which is a different test from the
		/// IsVisible used by input and drawing.
		/// </summary>
		internal bool IsHideButtonVisible()
		{
			return this.hideButton != null && this.hideButton.IsSliced;
		}
		internal string HideButtonText()
		{
			if (this.hideButton != null)
			{
				return this.hideButton.Text;
			}
			return null;
		}
		internal MenuItem GetExtraButton()
		{
			return this.extraButton;
		}
		internal bool IsExtraButtonVisible()
		{
			return this.extraButton != null && this.extraButton.IsSliced;
		}
		internal string ExtraButtonText()
		{
			if (this.extraButton != null)
			{
				return this.extraButton.Text;
			}
			return null;
		}
		internal bool IsHideButton(MenuItem item)
		{
			return this.hideButton != null && item == this.hideButton;
		}
		internal bool A(MenuItem item) => this.IsHideButton(item);
		internal bool IsExtraButton(MenuItem item)
		{
			return this.extraButton != null && item == this.extraButton;
		}
		internal bool IsFocusedButton(MenuItem item)
		{
			return this.FocusedButton != null && item == this.FocusedButton;
		}
		internal void SetDragMode(Window.DragMode mode)
		{
			this.Options.DragMode = mode;
		}
		internal void ClearFocusedButton()
		{
			this.FocusedButton = null;
		}
		internal void ClearHoverButton()
		{
			this.HoverButton = null;
		}
		internal void ClearSelectedButton()
		{
			this.SelectedButton = null;
		}
		internal void DisableDragLock()
		{
			this.DragLock = false;
		}
		internal void EnableDragLock()
		{
			this.DragLock = true;
		}
		internal void SetUserData(object data)
		{
			this.userData = data;
		}
		/// <summary>
		/// Asserts a value was stored unless allowNull is passed; the stored value is returned
		/// either way.
		/// </summary>
		internal object GetUserData(bool allowNull = false)
		{
			Log.Assert(allowNull || this.userData != null, "");
			return this.userData;
		}
		public float GetWidth()
		{
			return this.Bounds.W;
		}
		/// <summary>
		/// Goes through SetBounds and SetDimensions, so the width is clamped to 1 or more and a
		/// shown title bar can push Y down.
		/// </summary>
		public void SetWidth(float width)
		{
			this.SetBounds(new Dimension(this.Bounds.X, this.Bounds.Y, width, this.Bounds.H));
		}
		public float GetHeight()
		{
			return this.Bounds.H;
		}
		public void SetHeight(float height)
		{
			this.SetBounds(new Dimension(this.Bounds.X, this.Bounds.Y, this.Bounds.W, height));
		}
		public void SetTitleSource(string source)
		{
			this.ApplyTitleSource(source);
		}
		public override string ToString()
		{
			return this.Name;
		}
		/// <summary>
		/// Setup order matters: Owner must be set before UpdateScaling, because scaling depends on
		/// the owner, and scaling must be known before SetDimensions computes RealBounds. Textures,
		/// font, tint and scale are applied before SetDimensions because its layout pass creates
		/// title buttons from those values. initialised is set last, so Draw does nothing until
		/// construction completes.
		/// </summary>
		public Window(Screen manager, string name, Collection owner, GameContext.Layout layout, Window.WindowOptions options)
		{
			Log.Assert(manager != null, "No mwin");
			this.Manager = manager;
			this.layout = layout;
			this.Groups = new G::List<ButtonGroup>();
			this.Groups.Add(new ButtonGroup(manager, this));
			this.ScrollBars = new Window.ScrollBar[2];
			this.ResetScrollBars();
			this.textureStates = new Screen.TextureStateSet();
			this.Enabled = true;
			this.fadingEnabled = true;
			this.Name = name;
			this.Owner = owner;
			this.kind = options.Kind;
			this.UpdateScaling();
			float originX;
			float originY;
			this.GetLayoutOrigin(out originX, out originY, false);
			// Negative sizes fall back to 100; these writes land in the caller's options object.
			if (options.Width < 0f)
			{
				options.Width = 100f;
			}
			if (options.Height < 0f)
			{
				options.Height = 100f;
			}
			this.GetContentOffset();
			// Centres within the layout size for this layout. Example: a layout width of 800 and a
			// window width of 200 give AutoX = 400 - 100 = 300.
			if (options.AutoX == -9999f)
			{
				options.AutoX = originX / 2f - options.Width / 2f;
			}
			if (options.AutoY == -9999f)
			{
				options.AutoY = originY / 2f - options.Height / 2f;
			}
			// The copy is taken after the defaults above were filled in, so both objects hold the
			// resolved size and position.
			this.Options = new Window.WindowOptions();
			Utility.CopyMembersFrom<Window.WindowOptions>(this.Options, options);
			// Title buttons live in the title bar, so either flag without ShowTitleBar is switched
			// off with a warning.
			if (this.Options.ShowHideButton && !this.Options.ShowTitleBar)
			{
				Log.Warning("Hide button but no Title bar");
				this.Options.ShowHideButton = false;
			}
			if (this.Options.ShowExtraButton && !this.Options.ShowTitleBar)
			{
				Log.Warning("Extra button but no Title bar");
				this.Options.ShowExtraButton = false;
			}
			if (StringUtil.HasValue(this.Options.TitleSource))
			{
				this.TitleResource = new LocalizedText(this.Options.TitleSource);
			}
			// These setters run with the copied Options. SetFont is called with store false, so
			// FontKey keeps the value given.
			this.SetTitleKey(this.Options.TitleKey);
			this.SetFrameTexture(this.Options.FrameTextureKey);
			this.SetTexture(this.Options.TextureKey);
			this.SetFont(this.Options.FontKey, false);
			this.SetTintColour(this.Options.TintColour);
			this.SetButtonScale(new MX::Vector2(1f, 1f));
			this.SetAnchor(this.Options.Anchor);
			this.HasColourOverride = false;
			this.OverrideColour.Reset();
			// Runs the full layout chain (position, title geometry, button creation, scroll bars)
			// using everything configured above.
			this.SetDimensions(this.Options.AutoX, this.Options.AutoY, this.Options.Width, this.Options.Height);
			this.Collapsed = false;
			this.shown = true;
			this.initialised = true;
		}
		/// <summary>
		/// Releases custom textures and the groups' resources when the object is finalized.
		/// </summary>
		~Window()
		{
			this.ReleaseAll();
		}
		/// <summary>
		/// Starts from true, lets the owner's IsScaled decide, and lets a manager with scaling
		/// disabled override both.
		/// </summary>
		internal void UpdateScaling()
		{
			this.UsesScaling = true;
			if (this.Owner != null)
			{
				this.UsesScaling = this.Owner.IsScaled();
			}
			if (this.Manager != null && !this.Manager.IsScalingEnabled())
			{
				this.UsesScaling = false;
			}
		}
		/// <summary>
		/// Returns 1 when not scaling. HandleMouse divides screen-space drag deltas by this to
		/// update Bounds.
		/// </summary>
		internal float ScaleX()
		{
			if (!this.UsesScaling)
			{
				return 1f;
			}
			return this.Manager.Camera.ScaleX;
		}
		internal void ReservedHook()
		{
		}
		internal float ScaleY()
		{
			if (!this.UsesScaling)
			{
				return 1f;
			}
			return this.Manager.Camera.ScaleY;
		}
		/// <summary>
		/// Custom state textures are released first so the shared default background takes over.
		/// Without a texture manager the key and id are left as they were.
		/// </summary>
		internal void UseDefaultTexture()
		{
			this.ReleaseCustomTextures();
			this.customTextureEnabled = false;
			if (this.Manager == null || this.Manager.Textures == null)
			{
				return;
			}
			this.Options.TextureKey = "MWIN_TEXBUT_DEFAULT";
			this.BackgroundTextureId = this.Manager.Textures.GetTextureIndex(TextureIds.TextureSlot.WindowBackground);
		}
		internal void UseNoTexture()
		{
			this.ReleaseCustomTextures();
			this.customTextureEnabled = false;
			this.Options.TextureKey = "MWIN_TEXBUT_NONE";
			this.BackgroundTextureId = -1;
		}
		/// <summary>
		/// The sentinel keys delegate to UseDefaultTexture or UseNoTexture. Any other key is looked
		/// up. A non-empty key that is not found returns false, with BackgroundTextureId holding
		/// the failed lookup and TextureKey unchanged. An empty key is accepted.
		/// </summary>
		internal bool SetTexture(string key)
		{
			if (StringUtil.Same(key, "MWIN_TEXBUT_DEFAULT"))
			{
				this.UseDefaultTexture();
			}
			else
			{
				if (StringUtil.Same(key, "MWIN_TEXBUT_NONE"))
				{
					this.UseNoTexture();
				}
				else
				{
					if (this.Manager == null || this.Manager.Textures == null)
					{
						return false;
					}
					// Assigned before validation, so the id reflects this lookup even when the
					// method then returns false.
					this.BackgroundTextureId = this.Manager.Textures.GetTextureIndex(key);
					if (StringUtil.HasValue(key) && this.BackgroundTextureId < 0)
					{
						return false;
					}
					if (key != this.Options.TextureKey)
					{
						this.Options.TextureKey = key;
					}
				}
			}
			return true;
		}
		internal void UseDefaultFrameTexture()
		{
			this.Options.FrameTextureKey = "MWIN_TEXBUT_DEFAULT";
			if (this.Manager == null || this.Manager.Textures == null)
			{
				return;
			}
			this.FrameTextureId = this.Manager.Textures.GetTextureIndex(TextureIds.TextureSlot.TitleBar);
		}
		internal void UseNoFrameTexture()
		{
			this.Options.FrameTextureKey = "MWIN_TEXBUT_NONE";
			this.FrameTextureId = -1;
		}
		/// <summary>
		/// Same sentinel and lookup rules as SetTexture, applied to the title bar texture drawn
		/// when ShowTitleBar is on.
		/// </summary>
		internal bool SetFrameTexture(string key)
		{
			if (StringUtil.Same(key, "MWIN_TEXBUT_DEFAULT"))
			{
				this.UseDefaultFrameTexture();
			}
			else
			{
				if (StringUtil.Same(key, "MWIN_TEXBUT_NONE"))
				{
					this.UseNoFrameTexture();
				}
				else
				{
					if (this.Manager == null || this.Manager.Textures == null)
					{
						return false;
					}
					this.FrameTextureId = this.Manager.Textures.GetTextureIndex(key);
					if (StringUtil.HasValue(key) && this.FrameTextureId < 0)
					{
						return false;
					}
					if (key != this.Options.FrameTextureKey)
					{
						this.Options.FrameTextureKey = key;
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Translates a texture slot to its key and reuses SetTexture, including its sentinel
		/// handling.
		/// </summary>
		public bool SetTextureById(TextureIds.TextureSlot slot)
		{
			if (this.Manager == null || this.Manager.Textures == null)
			{
				Log.Fault(null);
				return false;
			}
			return this.SetTexture(this.Manager.Textures.GetTextureKey(slot));
		}
		/// <summary>
		/// On phones the large title-button texture is chosen. An existing hide button is updated
		/// at once, so no rebuild is needed.
		/// </summary>
		internal void UseDefaultHideTexture()
		{
			if (this.Manager == null || this.Manager.Textures == null)
			{
				return;
			}
			this.Options.HideTextureKey = "MWIN_TEXBUT_DEFAULT";
			TextureIds.TextureSlot id = TextureIds.TextureSlot.TitleButton;
			if (Platform2.IsPhoneDetected())
			{
				id = TextureIds.TextureSlot.TitleButtonLarge;
			}
			this.HideTextureId = this.Manager.Textures.GetTextureIndex(id);
			if (this.hideButton != null)
			{
				this.hideButton.SetTextureKey(this.Manager.Textures.GetTextureKey(id));
			}
		}
		internal void UseNoHideTexture()
		{
			this.Options.HideTextureKey = "MWIN_TEXBUT_NONE";
			this.HideTextureId = -1;
			if (this.hideButton != null)
			{
				this.hideButton.ClearTexture();
			}
		}
		/// <summary>
		/// Same rules as SetTexture, but a successful non-sentinel key is always stored and pushed
		/// to an existing hide button.
		/// </summary>
		internal bool SetHideTexture(string key)
		{
			if (StringUtil.Same(key, "MWIN_TEXBUT_DEFAULT"))
			{
				this.UseDefaultHideTexture();
			}
			else
			{
				if (StringUtil.Same(key, "MWIN_TEXBUT_NONE"))
				{
					this.UseNoHideTexture();
				}
				else
				{
					if (this.Manager == null || this.Manager.Textures == null)
					{
						return false;
					}
					this.HideTextureId = this.Manager.Textures.GetTextureIndex(key);
					if (StringUtil.HasValue(key) && this.HideTextureId < 0)
					{
						return false;
					}
					this.Options.HideTextureKey = key;
					if (this.hideButton != null)
					{
						this.hideButton.SetTextureKey(key);
					}
				}
			}
			return true;
		}
		internal void UseDefaultExtraTexture()
		{
			if (this.Manager == null || this.Manager.Textures == null)
			{
				return;
			}
			this.Options.ExtraTextureKey = "MWIN_TEXBUT_DEFAULT";
			this.ExtraTextureId = this.Manager.Textures.GetTextureIndex(TextureIds.TextureSlot.TitleButton);
			if (this.extraButton != null)
			{
				this.extraButton.SetTextureKey(this.Manager.Textures.GetTextureKey(TextureIds.TextureSlot.TitleButton));
			}
		}
		internal void UseNoExtraTexture()
		{
			this.Options.ExtraTextureKey = "MWIN_TEXBUT_NONE";
			this.ExtraTextureId = -1;
			if (this.extraButton != null)
			{
				this.extraButton.ClearTexture();
			}
		}
		internal bool SetExtraTexture(string key)
		{
			if (StringUtil.Same(key, "MWIN_TEXBUT_DEFAULT"))
			{
				this.UseDefaultExtraTexture();
			}
			else
			{
				if (StringUtil.Same(key, "MWIN_TEXBUT_NONE"))
				{
					this.UseNoExtraTexture();
				}
				else
				{
					if (this.Manager == null || this.Manager.Textures == null)
					{
						return false;
					}
					this.ExtraTextureId = this.Manager.Textures.GetTextureIndex(key);
					if (StringUtil.HasValue(key) && this.ExtraTextureId < 0)
					{
						return false;
					}
					this.Options.ExtraTextureKey = key;
					if (this.extraButton != null)
					{
						this.extraButton.SetTextureKey(key);
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Clears ExtraButtonKey so the literal text wins in ApplyExtraButtonText; applied
		/// immediately when the button exists.
		/// </summary>
		internal void SetExtraButtonText(string text)
		{
			this.Options.ExtraButtonText = text;
			this.Options.ExtraButtonKey = null;
			if (this.extraButton != null)
			{
				this.ApplyExtraButtonText();
			}
		}
		/// <summary>
		/// Levels outside 0 to 2 are reported and ignored. Otherwise PositionButtons is run with
		/// the extra button recreated, so the new size takes effect.
		/// </summary>
		public void SetScale(int scale = 1)
		{
			if (scale < 0 || scale > 2)
			{
				Log.Report(Log.MessageId.InvalidScale);
				return;
			}
			this.extraButtonScale = scale;
			this.PositionButtons(false, true, true);
		}
		/// <summary>
		/// Every call first resets the window to no background and releases all loaded slot
		/// textures. Paths stored in other slots survive, so LoadCustomTextures reloads them
		/// alongside the new one. An empty path leaves the window without a background and still
		/// returns true.
		/// </summary>
		internal bool SetTextureState(TextureIds.RenderArgs state, string path, bool filtered, ManagedTexture.AlphaType alphaType, byte frame, float u1, float v1, float u2, float v2, float red, float green, float blue, float alpha)
		{
			this.customTextureEnabled = false;
			this.BackgroundTextureId = -1;
			this.Options.TextureKey = "MWIN_TEXBUT_NONE";
			this.ReleaseCustomTextures();
			// Returns before customTextureEnabled is set, so an empty path means custom textures
			// are off.
			if (string.IsNullOrEmpty(path))
			{
				return true;
			}
			if (state == TextureIds.RenderArgs.Default)
			{
				state = TextureIds.RenderArgs.Normal;
			}
			// Default is folded into Normal, so both names write the same slot.
			Screen.TextureSlotState slotState = this.textureStates.States[(int)state];
			slotState.Path = path;
			slotState.Filtered = filtered;
			slotState.AlphaType = alphaType;
			slotState.Frame = frame;
			slotState.U1 = u1;
			slotState.V1 = v1;
			slotState.U2 = u2;
			slotState.V2 = v2;
			slotState.Red = red;
			slotState.Green = green;
			slotState.Blue = blue;
			slotState.Alpha = alpha;
			this.customTextureEnabled = true;
			if (!this.LoadCustomTextures())
			{
				this.ReleaseCustomTextures();
				this.customTextureEnabled = false;
				return false;
			}
			return true;
		}
		internal bool SetDefaultTextureState(string path, bool filtered, ManagedTexture.AlphaType alphaType, byte frame, float u1, float v1, float u2, float v2)
		{
			return this.SetTextureState(TextureIds.RenderArgs.Default, path, filtered, alphaType, frame, u1, v1, u2, v2, 1f, 1f, 1f, 1f);
		}
		internal bool SetDefaultTextureSimple(string path, bool filtered, ManagedTexture.AlphaType alphaType, byte frame)
		{
			return this.SetDefaultTextureState(path, filtered, alphaType, frame, 0f, 0f, 1f, 1f);
		}
		internal bool SetPlainTexture(string path)
		{
			return this.SetDefaultTextureState(path, false, ManagedTexture.AlphaType.None, 0, 0f, 0f, 1f, 1f);
		}
		/// <summary>
		/// Like SetTextureState, but it stores a ready texture with no path. LoadCustomTextures
		/// neither releases nor reloads a slot without a path, so the object survives the reload.
		/// </summary>
		internal bool SetTextureObject(TextureIds.RenderArgs state, ManagedTexture texture, bool filtered, ManagedTexture.AlphaType alphaType, byte frame, float u1, float v1, float u2, float v2, float red, float green, float blue, float alpha)
		{
			this.customTextureEnabled = false;
			this.BackgroundTextureId = -1;
			this.Options.TextureKey = "MWIN_TEXBUT_NONE";
			this.ReleaseCustomTextures();
			if (state == TextureIds.RenderArgs.Default)
			{
				state = TextureIds.RenderArgs.Normal;
			}
			Screen.TextureSlotState slotState = this.textureStates.States[(int)state];
			slotState.Path = null;
			slotState.Texture = null;
			slotState.Texture = texture;
			slotState.Filtered = filtered;
			slotState.AlphaType = alphaType;
			slotState.Frame = frame;
			slotState.U1 = u1;
			slotState.V1 = v1;
			slotState.U2 = u2;
			slotState.V2 = v2;
			// FullUv is true only for the exact rectangle 0,0 to 1,1; any other coordinates mark a
			// partial region.
			if (u1 == 0f && v1 == 0f && u2 == 1f && v2 == 1f)
			{
				slotState.FullUv = true;
			}
			else
			{
				slotState.FullUv = false;
			}
			slotState.Red = red;
			slotState.Green = green;
			slotState.Blue = blue;
			slotState.Alpha = alpha;
			this.customTextureEnabled = true;
			if (!this.LoadCustomTextures())
			{
				this.ReleaseCustomTextures();
				this.customTextureEnabled = false;
				return false;
			}
			return true;
		}
		internal bool SetDefaultTextureObject(ManagedTexture texture)
		{
			return this.SetTextureObject(TextureIds.RenderArgs.Default, texture, false, ManagedTexture.AlphaType.None, 0, 0f, 0f, 1f, 1f, 1f, 1f, 1f, 1f);
		}
		/// <summary>
		/// Returns null unless custom textures are active; reports the path of slot 0 only.
		/// </summary>
		internal string GetCustomTexturePath()
		{
			if (!this.customTextureEnabled)
			{
				return null;
			}
			return this.textureStates.States[0].Path;
		}
		private bool LoadCustomTextures()
		{
			// Reloading starts by releasing the slots loaded from a path, so each call reloads
			// them; slots set from a texture object keep it, and slots with no path are skipped.
			for (int i = 0; i < 4; i++)
			{
				Screen.TextureSlotState slotState = this.textureStates.States[i];
				// With custom textures off, every loaded slot is released; with them on, only
				// slots backed by a path are released, for reloading below.
				if (slotState.Texture != null && (!this.customTextureEnabled || !string.IsNullOrEmpty(slotState.Path)))
				{
					slotState.Texture.Release();
					slotState.Texture = null;
				}
			}
			if (!this.customTextureEnabled)
			{
				return true;
			}
			// Each slot with a path gets a ManagedTexture, created if missing, and is loaded. The
			// first failure disables custom textures and returns false without loading later
			// slots.
			for (int i = 0; i < 4; i++)
			{
				Screen.TextureSlotState slotState = this.textureStates.States[i];
				if (!string.IsNullOrEmpty(slotState.Path))
				{
					if (slotState.Texture == null)
					{
						slotState.Texture = new ManagedTexture(this.Manager.Context, "Window - Custom", false);
					}
					if (!slotState.Texture.LoadTexture(slotState.Path, slotState.Filtered, slotState.AlphaType))
					{
						Log.Warning("Could not load custom texture state " + i.ToString() + "<" + slotState.Path + ">");
						this.customTextureEnabled = false;
						slotState.Texture = null;
						return false;
					}
				}
			}
			return true;
		}
		private void ReleaseCustomTextures()
		{
			for (int i = 0; i < 4; i++)
			{
				if (this.textureStates.States[i].Texture != null)
				{
					this.textureStates.States[i].Texture.Release();
					this.textureStates.States[i].Texture = null;
				}
			}
		}
		/// <summary>
		/// Reloads the custom textures on every call, then asks each group. The loop keeps going
		/// after a failure, so every group is still asked.
		/// </summary>
		internal bool AllTexturesReady()
		{
			bool result = true;
			if (!this.LoadCustomTextures())
			{
				result = false;
			}
			// The result stays false once any group reports its textures are not ready.
			using (G::List<ButtonGroup>.Enumerator enumerator = this.Groups.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ButtonGroup current = enumerator.Current;
					if (!current.TexturesReady())
					{
						result = false;
					}
				}
			}
			return result;
		}
		internal void ReleaseAll()
		{
			this.ReleaseCustomTextures();
			using (G::List<ButtonGroup>.Enumerator enumerator = this.Groups.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ButtonGroup current = enumerator.Current;
					current.Release();
				}
			}
		}
		internal GameContext.Layout GetLayout()
		{
			return this.layout;
		}
		/// <summary>
		/// Styles is indexed by the layout enum value, so each layout has its own title bar height,
		/// button sizes and scroll bar sizes.
		/// </summary>
		private Screen.ItemStyle GetStyle()
		{
			return this.Manager.Styles[(int)this.layout];
		}
		internal Window.WindowKind GetKind()
		{
			return this.kind;
		}
		public void SetKind(Window.WindowKind windowKind)
		{
			this.kind = windowKind;
			if (this.Owner != null)
			{
				this.Owner.Invalidate();
			}
		}
		/// <summary>
		/// Showing only sets the flag and invalidates the owner; hiding goes through Hide.
		/// </summary>
		public void SetShown(bool show = true)
		{
			if (!show)
			{
				this.Hide();
				return;
			}
			this.shown = true;
			if (this.Owner != null)
			{
				this.Owner.Invalidate();
			}
		}
		/// <summary>
		/// Expands before hiding, so a hidden window never stays collapsed.
		/// </summary>
		public void Hide()
		{
			this.Expand();
			this.shown = false;
			if (this.Owner != null)
			{
				this.Owner.Invalidate();
			}
		}
		/// <summary>
		/// Maps the sentinels to -1 (default) and -2 (none); any other key goes to FindFont. Always
		/// returns true. Only when store is true is the key written back to Options.FontKey.
		/// </summary>
		internal bool SetFont(string key, bool store = false)
		{
			if (StringUtil.Same(key, "MWIN_FONT_DEFAULT"))
			{
				this.TitleFont = -1;
			}
			else
			{
				if (StringUtil.Same(key, "MWIN_FONT_NONE"))
				{
					this.TitleFont = -2;
				}
				else
				{
					this.TitleFont = this.Manager.Fonts.FindFont(key, true);
				}
			}
			if (store)
			{
				this.Options.FontKey = key;
			}
			return true;
		}
		/// <summary>
		/// The tint colours both title buttons when they are positioned, and is multiplied with the
		/// override colour for the title font.
		/// </summary>
		public void SetTint(float red, float green, float blue, float alpha)
		{
			this.TintColourValue.R = red;
			this.TintColourValue.G = green;
			this.TintColourValue.B = blue;
			this.TintColourValue.A = alpha;
		}
		public void a(float red, float green, float blue, float alpha) => this.SetTint(red, green, blue, alpha);
		public ColourRGBA GetTint()
		{
			return new ColourRGBA(ref this.TintColourValue);
		}
		public ColourRGBA W() => this.GetTint();
		public void SetTintColour(ColourRGBA colour)
		{
			this.TintColourValue.Set(ref colour);
		}
		public void SetButtonScale(MX::Vector2 scale)
		{
			this.ButtonScale = scale;
		}
		public void SetButtonScaleXY(float scaleX, float scaleY)
		{
			this.ButtonScale = new MX::Vector2(scaleX, scaleY);
		}
		public void SetAnchor(FontFace.Alignment alignment)
		{
			this.Anchor = alignment;
		}
		/// <summary>
		/// Null disables the override but keeps the stored colour, and GetColourOverride returns
		/// white while it is off.
		/// </summary>
		public void SetColourOverride(ColourRGBA? colour)
		{
			if (!colour.HasValue)
			{
				this.HasColourOverride = false;
				return;
			}
			this.HasColourOverride = true;
			ColourRGBA value = colour.Value;
			this.OverrideColour.Set(ref value);
		}
		public void SetColourOverrideRgba(float red, float green, float blue, float alpha)
		{
			this.HasColourOverride = true;
			this.OverrideColour.Set(red, green, blue, alpha);
		}
		/// <summary>
		/// Null disables the override and resets the stored RGB to white while leaving alpha as it
		/// was.
		/// </summary>
		public void SetColourOverride(ColourRGB? colour)
		{
			if (!colour.HasValue)
			{
				this.HasColourOverride = false;
				this.OverrideColour.R = 1f;
				this.OverrideColour.G = 1f;
				this.OverrideColour.B = 1f;
				return;
			}
			this.HasColourOverride = true;
			ColourRGB value = colour.Value;
			this.OverrideColour.Set(ref value);
		}
		/// <summary>
		/// Alpha 1 with no override active is a no-op that keeps it off. Any other case enables the
		/// override with the stored RGB. Example: SetOverrideAlpha(0.5) on a window with no
		/// override turns the override on with alpha 0.5.
		/// </summary>
		public void SetOverrideAlpha(float alpha)
		{
			if (alpha == 1f && !this.HasColourOverride)
			{
				this.OverrideColour.A = 1f;
				this.HasColourOverride = false;
				return;
			}
			this.HasColourOverride = true;
			this.OverrideColour.A = alpha;
		}
		/// <summary>
		/// Returns opaque white while disabled, so callers can multiply by it unconditionally.
		/// </summary>
		public ColourRGBA GetColourOverride()
		{
			if (!this.HasColourOverride)
			{
				return new ColourRGBA(1f, 1f, 1f, 1f);
			}
			return new ColourRGBA(ref this.OverrideColour);
		}
		public float GetOverrideAlpha()
		{
			if (!this.HasColourOverride)
			{
				return 1f;
			}
			return this.OverrideColour.A;
		}
		/// <summary>
		/// Clamps width and height to at least 1. With a title bar, Y is raised to at least the
		/// scaled title height; for example a height of 24 and y = 10 gives y = 24. The size is
		/// stored before SetPosition because the screen conversion takes the width and height.
		/// </summary>
		internal void SetDimensions(float x, float y, float width, float height)
		{
			if (width < 1f)
			{
				width = 1f;
			}
			this.GetStyle();
			if (this.Options.ShowTitleBar && y < this.GetTitleBarHeight())
			{
				y = this.GetTitleBarHeight();
			}
			if (height < 1f)
			{
				height = 1f;
			}
			float originX;
			float originY;
			this.GetLayoutOrigin(out originX, out originY, false);
			// RealBounds height uses Camera.HeightScale rather than ScaleY, unlike
			// GetTitleBarHeight.
			this.Bounds.W = width;
			this.Bounds.H = height;
			if (this.UsesScaling)
			{
				this.RealBounds.W = this.Bounds.W * this.Manager.Camera.ScaleX;
				this.RealBounds.H = this.Bounds.H * this.Manager.Camera.HeightScale;
			}
			else
			{
				this.RealBounds.W = this.Bounds.W;
				this.RealBounds.H = this.Bounds.H;
			}
			// Recomputes RealBounds.X and Y and runs the layout passes.
			this.SetPosition(x, y);
			// Each item's rect is re-applied from its own LocalBounds so items follow the moved or
			// resized window.
			foreach (ButtonGroup current in this.Groups)
			{
				foreach (MenuItem current2 in current.Items)
				{
					current2.SetRect(current2.LocalBounds.X, current2.LocalBounds.Y, current2.LocalBounds.W, current2.LocalBounds.H);
				}
			}
		}
		/// <summary>
		/// Converts the position to screen space, then lays out twice. The first pass recomputes
		/// the snap flags and title geometry. The snap adjustment and group updates then change
		/// RealBounds, and the second pass rebuilds the title, client and scroll geometry from the
		/// final rectangle.
		/// </summary>
		internal void SetPosition(float x, float y)
		{
			this.Bounds.X = x;
			this.Bounds.Y = y;
			if (this.UsesScaling)
			{
				this.RealBounds.X = this.Manager.ToScreenX(this.Bounds.X, this.Bounds.W);
				this.RealBounds.Y = this.Manager.ToScreenY(this.Bounds.Y, this.Bounds.H);
			}
			else
			{
				this.RealBounds.X = this.Bounds.X;
				this.RealBounds.Y = this.Bounds.Y;
			}
			// This pass also sets snappedToTop and snappedToBottom from the Bounds values just
			// stored.
			this.UpdateLayout(false);
			// Snapping compares Bounds.Y with the unscaled style height but pins RealBounds.Y to
			// the scaled height. Example: style height 20 and ScaleY 1.5 give Bounds.Y 20 as
			// snapped, so RealBounds.Y becomes 30. When also snapped to the bottom, the height is
			// stretched to reach 480.
			if (this.Options.ShowTitleBar && this.snappedToTop && this.RealBounds.Y != this.GetTitleBarHeight())
			{
				if (this.snappedToBottom)
				{
					this.RealBounds.Y = this.GetTitleBarHeight();
					this.RealBounds.H = 480f - this.RealBounds.Y;
				}
				else
				{
					this.RealBounds.Y = this.GetTitleBarHeight();
				}
			}
			foreach (ButtonGroup current in this.Groups)
			{
				current.UpdatePositions();
			}
			// The second layout pass runs after the snap so the title bar and scroll bars match
			// the adjusted RealBounds.
			this.UpdateLayout(false);
		}
		internal void SetPositionVector(MX::Vector2 position)
		{
			this.SetPosition(position.X, position.Y);
		}
		public void SetBounds(Dimension bounds)
		{
			this.SetDimensions(bounds.X, bounds.Y, bounds.W, bounds.H);
		}
		public void SetBoundsSize(Size size)
		{
			this.SetDimensions(this.Bounds.X, this.Bounds.Y, size.W, size.H);
		}
		public void SetBoundsISize(ISize size)
		{
			this.SetDimensions(this.Bounds.X, this.Bounds.Y, (float)size.W, (float)size.H);
		}
		/// <summary>
		/// Re-runs the screen conversion for the stored Bounds, for example after the camera or
		/// scaling has changed.
		/// </summary>
		internal void ReapplyPosition()
		{
			this.SetPosition(this.Bounds.X, this.Bounds.Y);
		}
		internal void GetBounds(out float x, out float y, out float width, out float height)
		{
			x = this.Bounds.X;
			y = this.Bounds.Y;
			width = this.Bounds.W;
			height = this.Bounds.H;
		}
		internal void GetBoundsOut(out Dimension bounds)
		{
			bounds = new Dimension(ref this.Bounds);
		}
		internal Dimension GetBoundsCopy()
		{
			return new Dimension(ref this.Bounds);
		}
		internal void GetRealBounds(out float x, out float y, out float width, out float height)
		{
			x = this.Bounds.X;
			y = this.Bounds.Y;
			width = this.Bounds.W;
			height = this.Bounds.H;
		}
		internal void GetRealBoundsOut(out Dimension bounds)
		{
			bounds = new Dimension(ref this.RealBounds);
		}
		internal Dimension GetRealBoundsCopy()
		{
			return new Dimension(ref this.RealBounds);
		}
		/// <summary>
		/// Returns the layout size for this layout (the third parameter is ignored). It is the
		/// right and bottom limit for dragging and the area used for auto-centring.
		/// </summary>
		internal void GetLayoutOrigin(out float x, out float y, bool unused = true)
		{
			x = this.Manager.LayoutSizes[(int)this.layout].X;
			y = this.Manager.LayoutSizes[(int)this.layout].Y;
		}
		internal MX::Vector2 GetContentOffset()
		{
			return this.ContentOffset;
		}
		public bool TitleBarVisible()
		{
			return this.Options.ShowTitleBar;
		}
		/// <summary>
		/// Scales the style height by Camera.ScaleY only when scaling is on. Example: height 24 and
		/// ScaleY 1.25 give 30.
		/// </summary>
		public float GetTitleBarHeight()
		{
			if (!this.UsesScaling || this.Manager.Camera.ScaleY == 1f)
			{
				return this.GetStyle().TitleBarHeight;
			}
			return this.GetStyle().TitleBarHeight * this.Manager.Camera.ScaleY;
		}
		public float GetVisibleTitleBarHeight()
		{
			if (!this.Options.ShowTitleBar)
			{
				return 0f;
			}
			return this.GetTitleBarHeight();
		}
		/// <summary>
		/// Works on a copy of Bounds against the display size. Left and top are fixed before right
		/// and bottom, so a window wider than the display ends with X = display width minus its
		/// width. Example: display 800, X 700, W 200 gives X 600. Returns true and applies the
		/// result only when something moved.
		/// </summary>
		public bool ClampToScreen()
		{
			bool result = false;
			Dimension bounds;
			this.GetBoundsOut(out bounds);
			if (bounds.X < 0f)
			{
				bounds.X = 0f;
				result = true;
			}
			if (bounds.Y < 0f)
			{
				bounds.Y = 0f;
				result = true;
			}
			// The display size is fetched again for each comparison rather than cached.
			if (bounds.X + bounds.W > (float)this.Manager.Context.Display.GetSize().W)
			{
				bounds.X = (float)this.Manager.Context.Display.GetSize().W - bounds.W;
				result = true;
			}
			if (bounds.Y + bounds.H > (float)this.Manager.Context.Display.GetSize().H)
			{
				bounds.Y = (float)this.Manager.Context.Display.GetSize().H - bounds.H;
				result = true;
			}
			if (!result)
			{
				return false;
			}
			this.SetBounds(bounds);
			return true;
		}
		public void ReapplyBounds()
		{
			this.SetBounds(this.GetBoundsCopy());
		}
		/// <summary>
		/// Rebuilds the title bar, title text and client rectangles from RealBounds, then the
		/// scroll bars. A non-positive title height turns the title bar off and recurses once; the
		/// recursive call takes the no-title branch.
		/// </summary>
		internal void UpdateLayout(bool skipButtons = false)
		{
			if (this.Options.ShowTitleBar)
			{
				Screen.ItemStyle style = this.GetStyle();
				// The style fetched above is still used below for button sizes and side.
				if (this.GetTitleBarHeight() <= 0f)
				{
					Log.Warning("Title bar height not set.");
					this.Options.ShowTitleBar = false;
					this.UpdateLayout(skipButtons);
					return;
				}
				this.snappedToTop = (this.Bounds.Y == this.GetStyle().TitleBarHeight);
				this.snappedToBottom = (this.Bounds.Y + this.Bounds.H == 480f);
				// The title bar spans the full RealBounds width, starting one title height above
				// the client area.
				this.TitleBarBounds.Set(0f, -this.GetTitleBarHeight(), this.RealBounds.W, this.GetTitleBarHeight());
				this.TitleTextBounds.Set(ref this.TitleBarBounds);
				// The text loses one button slot (width plus margin) when the only button sits on
				// the side away from the anchor, so the anchored side stays flush. In every other
				// case it loses two slots and starts after one, so it stays symmetric. Example:
				// width 300, button 20, margin 4 gives 276 in the first case, or 252 wide starting
				// at 24 in the second.
				if (this.Options.ShowHideButton || this.Options.ShowExtraButton)
				{
					if (this.Anchor == FontFace.Alignment.Left && ((!this.Options.ShowExtraButton && style.HideButtonOnRight) || (!this.Options.ShowHideButton && !style.HideButtonOnRight)))
					{
						this.TitleTextBounds.W -= (style.TitleButtonSize.X + style.TitleButtonMargin.X);
					}
					else if (this.Anchor == FontFace.Alignment.Right && ((!this.Options.ShowExtraButton && !style.HideButtonOnRight) || (!this.Options.ShowHideButton && style.HideButtonOnRight)))
					{
						this.TitleTextBounds.W -= (style.TitleButtonSize.X + style.TitleButtonMargin.X);
						this.TitleTextBounds.X += style.TitleButtonSize.X + style.TitleButtonMargin.X;
					}
					else
					{
						this.TitleTextBounds.W -= (style.TitleButtonSize.X + style.TitleButtonMargin.X) * 2f;
						this.TitleTextBounds.X += style.TitleButtonSize.X + style.TitleButtonMargin.X;
					}
				}
				// ClientBounds is set the same way in both branches.
				this.ClientBounds.Set(0f, 0f, this.RealBounds.W, this.RealBounds.H);
				if (!skipButtons)
				{
					this.PositionButtons(false, false, true);
				}
			}
			else
			{
				this.TitleBarBounds.Clear();
				this.TitleTextBounds.Clear();
				this.ClientBounds.Set(0f, 0f, this.RealBounds.W, this.RealBounds.H);
			}
			this.LayoutScrollBars();
		}
		/// <summary>
		/// Creates, removes and places the hide and extra title buttons in Groups[0]; the third
		/// parameter is ignored. Passing true for a recreate flag drops the existing button so it
		/// is built fresh. A button whose option is off is dropped. With neither option on, or no
		/// groups, both are dropped.
		/// </summary>
		internal void PositionButtons(bool recreateHide, bool recreateExtra, bool unused)
		{
			// Only the title-button fields are cleared; any MenuItem already created stays
			// wherever the group keeps it.
			if ((this.Options.ShowHideButton || this.Options.ShowExtraButton) && this.Groups.Count > 0)
			{
				if (!this.Options.ShowHideButton)
				{
					this.hideButton = null;
				}
				if (!this.Options.ShowExtraButton)
				{
					this.extraButton = null;
				}
				Screen.ItemStyle style = this.GetStyle();
				float buttonWidth = style.TitleButtonSize.X;
				float hideX;
				float extraX;
				// The style chooses the side: the hide button takes one edge and the extra button
				// the opposite edge, both inset by the horizontal margin.
				if (style.HideButtonOnRight)
				{
					hideX = this.Bounds.W - style.TitleButtonMargin.X - buttonWidth;
					extraX = style.TitleButtonMargin.X;
				}
				else
				{
					hideX = style.TitleButtonMargin.X;
					extraX = this.Bounds.W - style.TitleButtonMargin.X - buttonWidth;
				}
				// Button height is capped at the title height minus 4 so the button fits inside
				// the bar.
				float buttonHeight = style.TitleButtonSize.Y;
				if (buttonHeight >= this.GetTitleBarHeight() - 4f)
				{
					buttonHeight = this.GetTitleBarHeight() - 4f;
				}
				// Centres the button vertically in the title bar above the window, then adds the
				// vertical margin. Example: title 30, button 20 gives -15 - 10 + margin = -25 +
				// margin.
				float buttonY = -this.GetTitleBarHeight() / 2f + -buttonHeight / 2f + style.TitleButtonMargin.Y;
				// The recreate flags take effect here, before the creation checks below.
				if (recreateHide && this.hideButton != null)
				{
					this.hideButton = null;
				}
				if (recreateExtra && this.extraButton != null)
				{
					this.extraButton = null;
				}
				if (this.Options.ShowHideButton && this.hideButton == null)
				{
					if (string.IsNullOrEmpty(this.Options.HideTextureKey))
					{
						this.UseDefaultHideTexture();
					}
					this.hideButton = null;
					this.hideButton = new MenuItem(this.Manager, "STD_HIDE", this.Groups[0], MenuItem.MenuItemKind.Button, this.Options.HideTextureKey, null, hideX, buttonY, buttonWidth, buttonHeight);
					this.SetHideTexture(this.Options.HideTextureKey);
				}
				if (this.Options.ShowExtraButton && this.extraButton == null)
				{
					if (string.IsNullOrEmpty(this.Options.ExtraTextureKey))
					{
						this.UseDefaultExtraTexture();
					}
					this.extraButton = null;
					this.extraButton = new MenuItem(this.Manager, "STD_EXTRA", this.Groups[0], MenuItem.MenuItemKind.Button, this.Options.ExtraTextureKey, null, extraX, buttonY, buttonWidth, buttonHeight);
					this.SetExtraTexture(this.Options.ExtraTextureKey);
				}
				if (this.hideButton != null)
				{
					// The current vertical scroll offset is subtracted; ApplyScroll repeats the
					// same formula, so scrolling keeps the title buttons in step.
					this.hideButton.SetRect(hideX, buttonY - this.ContentOffset.Y, buttonWidth, buttonHeight);
					this.hideButton.SetFontKey(this.Options.FontKey);
					ColourRGBA? tint = new ColourRGBA?(this.TintColourValue);
					this.hideButton.SetColour(ref tint);
					float textScale;
					if (Platform2.IsMobileDetected())
					{
						textScale = 0.9f;
					}
					else
					{
						textScale = 0.8f;
					}
					this.hideButton.SetTextScale(this.ButtonScale.X * textScale, this.ButtonScale.Y * textScale);
					// A key that fails to resolve falls back to the literal text, and then to
					// clearing the text.
					if (StringUtil.HasValue(this.Options.HideButtonKey))
					{
						if (!this.hideButton.SetTextKey(this.Options.HideButtonKey))
						{
							if (StringUtil.HasValue(this.Options.HideButtonText))
							{
								this.hideButton.SetText(this.Options.HideButtonText);
							}
							else
							{
								this.hideButton.ClearText();
							}
						}
					}
					else
					{
						if (StringUtil.HasValue(this.Options.HideButtonText))
						{
							this.hideButton.SetText(this.Options.HideButtonText);
						}
						else
						{
							this.hideButton.ClearText();
						}
					}
				}
				if (this.extraButton != null)
				{
					float textScale2;
					if (Platform2.IsMobileDetected())
					{
						textScale2 = 0.9f;
					}
					else
					{
						textScale2 = 0.8f;
					}
					// At sizes 1 and 2 the extra button shrinks and its text shrinks by the same
					// factor on top of the platform text scale.
					float sizeScale = 1f;
					if (this.extraButtonScale == 1)
					{
						textScale2 *= 0.8f;
						sizeScale *= 0.8f;
					}
					else
					{
						if (this.extraButtonScale == 2)
						{
							textScale2 *= 0.6f;
							sizeScale *= 0.6f;
						}
					}
					// At full size the button uses the computed slot. When shrunk it is
					// right-aligned inside the slot, less one margin, and vertically centred.
					// Example: slot x 4, width 20, margin 4, factor 0.6 gives width 12 at x = 24 -
					// 12 - 4 = 8.
					if (sizeScale == 1f)
					{
						this.extraButton.SetRect(extraX, buttonY - this.ContentOffset.Y, buttonWidth, buttonHeight);
					}
					else
					{
						// right is the slot's right edge and centreY the slot's vertical centre
						// after the scroll offset.
						float right = extraX + buttonWidth;
						float centreY = buttonY - this.ContentOffset.Y + buttonHeight / 2f;
						float scaledWidth = buttonWidth * sizeScale;
						float scaledHeight = buttonHeight * sizeScale;
						this.extraButton.SetRect(right - scaledWidth - style.TitleButtonMargin.X, centreY - scaledHeight / 2f, scaledWidth, scaledHeight);
					}
					this.extraButton.SetFontKey(this.Options.FontKey);
					ColourRGBA? tint = new ColourRGBA?(this.TintColourValue);
					this.extraButton.SetColour(ref tint);
					this.extraButton.SetTextScale(this.ButtonScale.X * textScale2, this.ButtonScale.Y * textScale2);
					this.ApplyExtraButtonText();
					return;
				}
			}
			else
			{
				this.hideButton = null;
				this.extraButton = null;
			}
		}
		/// <summary>
		/// Key first, then literal text, then clear. Unlike the hide button, a failed SetTextKey is
		/// not followed by the text fallback.
		/// </summary>
		private void ApplyExtraButtonText()
		{
			if (this.extraButton == null)
			{
				Log.Bug((Log.LogCategory)null);
				return;
			}
			if (StringUtil.HasValue(this.Options.ExtraButtonKey))
			{
				this.extraButton.SetTextKey(this.Options.ExtraButtonKey);
				return;
			}
			if (StringUtil.HasValue(this.Options.ExtraButtonText))
			{
				this.extraButton.SetText(this.Options.ExtraButtonText);
				return;
			}
			this.extraButton.ClearText();
		}
		internal void SetHideAction(MenuItem.ItemAction action)
		{
			this.hideAction = action;
		}
		internal void SetExtraAction(MenuItem.ItemAction action)
		{
			this.extraAction = action;
		}
		/// <summary>
		/// Passes true for both recreate flags, so both title buttons are rebuilt whenever either
		/// is shown or hidden.
		/// </summary>
		internal void ShowHideButton(bool show = true)
		{
			if (!show)
			{
				this.HideHideButton();
				return;
			}
			this.Options.ShowHideButton = true;
			this.PositionButtons(true, true, true);
		}
		internal void HideHideButton()
		{
			this.Options.ShowHideButton = false;
			this.PositionButtons(true, true, true);
		}
		internal void ShowExtraButton(bool show = true)
		{
			if (!show)
			{
				this.HideExtraButton();
				return;
			}
			this.Options.ShowExtraButton = true;
			this.PositionButtons(true, true, true);
		}
		internal void HideExtraButton()
		{
			this.Options.ShowExtraButton = false;
			this.PositionButtons(true, true, true);
		}
		internal void SetEnabled(bool enabled)
		{
			this.Enabled = enabled;
			using (G::List<ButtonGroup>.Enumerator enumerator = this.Groups.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ButtonGroup current = enumerator.Current;
					current.UpdatePositions();
				}
			}
		}
		/// <summary>
		/// Clears TitleKey and its index so Draw shows the new TitleResource.
		/// </summary>
		internal void ApplyTitleSource(string source)
		{
			this.Options.TitleSource = source;
			this.Options.TitleKey = null;
			this.titleStringIndex = -1;
			this.TitleResource = new LocalizedText(source);
		}
		/// <summary>
		/// An empty key clears the title key and index. Otherwise the key is stored and the
		/// localizer index looked up; a negative index makes Draw fall back to TitleResource.
		/// </summary>
		internal void SetTitleKey(string key)
		{
			if (string.IsNullOrEmpty(key))
			{
				this.Options.TitleKey = null;
				this.titleStringIndex = -1;
				return;
			}
			this.Options.TitleKey = key;
			if (!string.IsNullOrEmpty(key))
			{
				this.titleStringIndex = Tutorials.Localizer.FindIndex(this.Options.TitleKey);
				return;
			}
			this.titleStringIndex = -1;
		}
		/// <summary>
		/// Re-resolves the title key index and asks the title buttons and every group to refresh
		/// their text.
		/// </summary>
		internal void RefreshAll()
		{
			if (StringUtil.HasValue(this.Options.TitleKey))
			{
				this.SetTitleKey(this.Options.TitleKey);
			}
			if (this.hideButton != null)
			{
				this.hideButton.RefreshText();
			}
			if (this.extraButton != null)
			{
				this.extraButton.RefreshText();
			}
			using (G::List<ButtonGroup>.Enumerator enumerator = this.Groups.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ButtonGroup current = enumerator.Current;
					current.RefreshText();
				}
			}
		}
		/// <summary>
		/// Applies only on mobile in landscape. It multiplies each item's existing text scale, so
		/// repeated calls compound.
		/// </summary>
		internal void RescaleForAspect()
		{
			if (!Platform2.IsMobileDetected())
			{
				return;
			}
			if (this.Manager.Context.GetOrientation() == GameContext.Orientation.Portrait || this.Manager.Context.GetOrientation() == GameContext.Orientation.PortraitFlipped)
			{
				return;
			}
			using (G::List<ButtonGroup>.Enumerator enumerator = this.Groups.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ButtonGroup current = enumerator.Current;
					using (G::List<MenuItem>.Enumerator enumerator2 = current.Items.GetEnumerator())
					{
						while (enumerator2.MoveNext())
						{
							MenuItem current2 = enumerator2.Current;
							float scaleX;
							float scaleY;
							current2.GetTextScale(out scaleX, out scaleY);
							// Example: an 800 by 480 display multiplies scaleX by 0.6 and scaleY
							// by about 1.667.
							scaleX *= (float)this.Manager.Context.Display.GetSize().H / (float)this.Manager.Context.Display.GetSize().W;
							scaleY *= (float)this.Manager.Context.Display.GetSize().W / (float)this.Manager.Context.Display.GetSize().H;
							current2.SetTextScale(scaleX, scaleY);
						}
					}
				}
			}
		}
		/// <summary>
		/// Fills a fixed 640 by 480 area starting just below the title bar, with the height reduced
		/// by the title height.
		/// </summary>
		public void MaximiseToScreen()
		{
			this.SetBounds(new Dimension(0f, this.GetTitleBarHeight(), 640f, 480f - this.GetTitleBarHeight()));
		}
		public void FillBelowTitleBar()
		{
			this.SetBounds(new Dimension(this.GetBoundsCopy().X, this.GetTitleBarHeight(), this.GetBoundsCopy().W, 480f - this.GetTitleBarHeight()));
		}
		public void SetKeyHandler(Window.KeyHandler handler)
		{
			this.keyHandler = handler;
		}
		public void A(Func<InputCommand, bool> handler, bool enable) => this.SetKeyHandler(enable && handler != null ? new Window.KeyHandler((command, window) => handler(command)) : null);
		internal void ResetFade()
		{
			this.fadeButton = null;
			this.fadeProgress = 0f;
		}
		/// <summary>
		/// Steps a highlight across the focusable, visible, enabled, showable items one at a time.
		/// Returns true when fading is off or the walk has passed the last item, and false while a
		/// highlight is in progress.
		/// </summary>
		internal bool UpdateFade()
		{
			if (!this.fadingEnabled)
			{
				return true;
			}
			// With no current item the progress is forced to 1, so the first call moves straight
			// to the first item.
			if (this.fadeButton == null)
			{
				this.fadeProgress = 1f;
			}
			// Progress rises by 0.5 times FrameTime per call. With a FrameTime of 0.016, each item
			// takes about 125 calls.
			this.fadeProgress += 0.5f * this.Manager.Context.FrameTime;
			if (this.fadeProgress >= 1f)
			{
				if (this.fadeButton != null)
				{
					this.fadeButton.SetHighlight(0f);
				}
				if (this.fadeButton == null)
				{
					this.fadeButton = this.GetFirstGroup().GetFirstItem();
				}
				else
				{
					this.fadeButton = this.fadeButton.GetNext();
				}
				if (this.fadeButton == null)
				{
					return true;
				}
				// Ineligible items are skipped with GetNext; running off the end finishes the
				// walk.
				while (!this.fadeButton.IsFocusable() || !this.fadeButton.IsVisible() || !this.fadeButton.IsEnabled() || !this.fadeButton.CanShow())
				{
					this.fadeButton = this.fadeButton.GetNext();
					if (this.fadeButton == null)
					{
						return true;
					}
				}
				this.fadeProgress = 0f;
			}
			if (this.fadeButton != null)
			{
				this.fadeButton.SetHighlight(this.fadeProgress);
			}
			return false;
		}
		/// <summary>
		/// Hidden windows take no input. The title buttons get ApplyLayout each frame. On mobile
		/// the touch scroller is polled before the groups.
		/// </summary>
		internal bool UpdateInput()
		{
			if (!this.shown)
			{
				return false;
			}
			if (this.hideButton != null)
			{
				this.hideButton.ApplyLayout();
			}
			if (this.extraButton != null)
			{
				this.extraButton.ApplyLayout();
			}
			// When the scroller's position differs from a bar, the bar adopts it. ApplyScroll gets
			// false so the value is not written back to the scroller, and the call returns after
			// handling one axis.
			if (this.scrollInput != null && this.scrollInput.IsEnabled() && Platform2.IsMobileDetected())
			{
				for (int axis = 0; axis < 2; axis++)
				{
					if (this.scrollInput.HasAxis(axis))
					{
						float position;
						if (axis == 0)
						{
							position = this.scrollInput.GetHorizontalPosition();
						}
						else
						{
							position = this.scrollInput.GetVerticalPosition();
						}
						if (position != this.ScrollBars[axis].Position)
						{
							this.ScrollBars[axis].Position = position;
							// The scroller's value is adopted here, and ApplyScroll clamps it to
							// the range.
							this.ApplyScroll(axis, false);
							this.scrollInput.Update();
							return true;
						}
					}
				}
				if (this.scrollInput.Update())
				{
					return true;
				}
			}
			bool result = false;
			// Every group is updated even after one reports activity; the result is true if any
			// did.
			using (G::List<ButtonGroup>.Enumerator enumerator = this.Groups.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ButtonGroup current = enumerator.Current;
					if (current.UpdateInput() && !result)
					{
						result = true;
					}
				}
			}
			return result;
		}
		internal void EndFrame()
		{
			if (!this.shown)
			{
				return;
			}
			using (G::List<ButtonGroup>.Enumerator enumerator = this.Groups.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ButtonGroup current = enumerator.Current;
					current.EndFrame();
				}
			}
		}
		/// <summary>
		/// Always returns true. Drawing order is title bar frame, title text, title buttons,
		/// background, scroll bars, then groups, so items draw on top. It returns early before
		/// initialisation, without an owner or textures, or while hidden.
		/// </summary>
		internal bool Draw()
		{
			if (!this.initialised || this.Owner == null)
			{
				return true;
			}
			if (this.Manager == null || this.Manager.Textures == null)
			{
				return true;
			}
			if (!this.shown)
			{
				return true;
			}
			Screen.ItemStyle style = this.GetStyle();
			TextureIds.RenderArgs state;
			if (this.Collapsed)
			{
				state = TextureIds.RenderArgs.Collapsed;
			}
			else
			{
				state = TextureIds.RenderArgs.Normal;
			}
			// Null means no override, so the textures draw with their own colours.
			ColourRGBA? colour = default(ColourRGBA?);
			if (this.HasColourOverride)
			{
				colour = new ColourRGBA?(this.OverrideColour);
			}
			if (this.Options.ShowTitleBar)
			{
				this.Manager.Textures.DrawTexture(this.FrameTextureId, state, this.RealBounds.X + this.TitleBarBounds.X, this.RealBounds.Y + this.TitleBarBounds.Y, this.TitleBarBounds.W, this.TitleBarBounds.H, colour);
				// Text is drawn when TitleResource has text or a key index exists; TitleFont -2
				// suppresses it.
				if (TextExtensions.HasText(this.TitleResource) || this.titleStringIndex >= 0)
				{
					if (this.TitleFont != -2)
					{
						this.PrepareTitleFont();
						this.Manager.DrawText(this.TitleFont, this.Anchor, style.TitleTextStyle, this.RealBounds.X + this.TitleTextBounds.X, this.RealBounds.Y + this.TitleTextBounds.Y, this.TitleTextBounds.W, this.TitleTextBounds.H, default(Dimension?), (this.titleStringIndex < 0) ? this.TitleResource : Tutorials.Localizer.Get(this.titleStringIndex), this.Collapsed, true, true);
					}
				}
				// The Pressed render state is submitted only around the Tick call and then
				// cleared, so it does not persist to later frames.
				if (this.hideButton != null && this.hideButton.IsVisible())
				{
					if (this.hideButtonPressed)
					{
						this.hideButton.SubmitRect(new TextureIds.RenderArgs?(TextureIds.RenderArgs.Pressed));
					}
					this.hideButton.Tick();
					if (this.hideButtonPressed)
					{
						this.hideButton.SubmitRect(default(TextureIds.RenderArgs?));
					}
				}
				if (this.extraButton != null && this.extraButton.IsVisible())
				{
					if (this.extraButtonPressed)
					{
						this.extraButton.SubmitRect(new TextureIds.RenderArgs?(TextureIds.RenderArgs.Pressed));
					}
					this.extraButton.Tick();
					if (this.extraButtonPressed)
					{
						this.extraButton.SubmitRect(default(TextureIds.RenderArgs?));
					}
				}
			}
			// The background is narrowed by the vertical bar width when vertical scrolling exists;
			// otherwise it is shortened by the horizontal bar height. With both axes active, only
			// the width is reduced.
			if (this.BackgroundTextureId >= 0)
			{
				if (this.ScrollRange[1] > 0f)
				{
					this.Manager.Textures.DrawTexture(this.BackgroundTextureId, state, this.RealBounds.X, this.RealBounds.Y, this.RealBounds.W - style.VerticalScrollBarWidth, this.RealBounds.H, colour);
				}
				else
				{
					if (this.ScrollRange[0] > 0f)
					{
						this.Manager.Textures.DrawTexture(this.BackgroundTextureId, state, this.RealBounds.X, this.RealBounds.Y, this.RealBounds.W, this.RealBounds.H - style.HorizontalScrollBarHeight, colour);
					}
					else
					{
						this.Manager.Textures.DrawTexture(this.BackgroundTextureId, state, this.RealBounds, colour);
					}
				}
			}
			if (this.HasScrollBars)
			{
				if (this.ScrollRange[0] > 0f)
				{
					this.Manager.Textures.DrawTexture(this.Manager.Textures.GetTextureIndex(TextureIds.TextureSlot.HorizontalTrack), TextureIds.RenderArgs.Normal, this.ScrollBars[0].TrackBounds, colour);
					this.Manager.Textures.DrawTexture(this.Manager.Textures.GetTextureIndex(TextureIds.TextureSlot.HorizontalThumb), TextureIds.RenderArgs.Normal, this.ScrollBars[0].ThumbBounds, colour);
				}
				if (this.ScrollRange[1] > 0f)
				{
					this.Manager.Textures.DrawTexture(this.Manager.Textures.GetTextureIndex(TextureIds.TextureSlot.VerticalTrack), TextureIds.RenderArgs.Normal, this.ScrollBars[1].TrackBounds, colour);
					this.Manager.Textures.DrawTexture(this.Manager.Textures.GetTextureIndex(TextureIds.TextureSlot.VerticalThumb), TextureIds.RenderArgs.Normal, this.ScrollBars[1].ThumbBounds, colour);
				}
			}
			// Groups are drawn in list order, so later groups appear over earlier ones.
			using (G::List<ButtonGroup>.Enumerator enumerator = this.Groups.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ButtonGroup current = enumerator.Current;
					current.Draw();
				}
			}
			return true;
		}
		/// <summary>
		/// Skipped when TitleFont is -2. Resolves the default or indexed font and returns if none
		/// is found.
		/// </summary>
		private void PrepareTitleFont()
		{
			if (this.TitleFont < -1)
			{
				return;
			}
			FontFace font;
			if (this.TitleFont == -1)
			{
				font = this.Manager.Fonts.GetDefaultFont(true);
			}
			else
			{
				font = this.Manager.Fonts.GetFont(this.TitleFont);
			}
			if (font == null)
			{
				return;
			}
			Screen.ItemStyle style = this.GetStyle();
			// Scale is the style's TitleFontScale times ButtonScale when both components of the
			// style scale are positive; otherwise ButtonScale alone.
			this.ApplyScaleVectors(font, ref style.TitleFontScale, ref this.ButtonScale);
			if (this.HasColourOverride)
			{
				font.SetColour(this.TintColourValue.R * this.OverrideColour.R, this.TintColourValue.G * this.OverrideColour.G, this.TintColourValue.B * this.OverrideColour.B, this.TintColourValue.A * this.OverrideColour.A);
			}
			else
			{
				font.SetColour(ref this.TintColourValue);
			}
			// Re-positions the title buttons each time title text is drawn.
			this.PositionButtons(false, false, true);
		}
		/// <summary>
		/// With scaling on, the scale is given as a screen scale; without it, as a plain font
		/// scale.
		/// </summary>
		public void ApplyScale(FontFace font, float scaleX, float scaleY)
		{
			if (font == null)
			{
				return;
			}
			if (this.UsesScaling)
			{
				font.SetScreenScale(scaleX, scaleY);
				return;
			}
			font.SetScale(scaleX, scaleY);
		}
		public void ApplyScaleVector(FontFace font, [In] ref MX::Vector2 v)
		{
			if (font == null)
			{
				return;
			}
			if (this.UsesScaling)
			{
				font.SetScreenScale(ref v);
				return;
			}
			font.SetScale(ref v);
		}
		/// <summary>
		/// The multiplier applies only when both of its components are positive; otherwise the base
		/// scale is used unchanged.
		/// </summary>
		public void ApplyScaleWithMult(FontFace font, [In] ref MX::Vector2 scaleMult, float scaleX, float scaleY)
		{
			if (font == null)
			{
				return;
			}
			if (scaleMult.X > 0f && scaleMult.Y > 0f)
			{
				this.ApplyScale(font, scaleX * scaleMult.X, scaleY * scaleMult.Y);
				return;
			}
			this.ApplyScale(font, scaleX, scaleY);
		}
		public void ApplyScaleVectors(FontFace font, [In] ref MX::Vector2 scaleMult, [In] ref MX::Vector2 v)
		{
			if (font == null)
			{
				return;
			}
			if (scaleMult.X > 0f && scaleMult.Y > 0f)
			{
				this.ApplyScale(font, v.X * scaleMult.X, v.Y * scaleMult.Y);
				return;
			}
			this.ApplyScaleVector(font, ref v);
		}
		public int GetGroupCount()
		{
			return this.Groups.Count;
		}
		private ButtonGroup GetGroup(int index)
		{
			if (index < 0 || index >= this.Groups.Count)
			{
				Log.Warning("Group " + index.ToString() + " not found.");
				return null;
			}
			return this.Groups[index];
		}
		internal ButtonGroup AddGroup()
		{
			ButtonGroup group = new ButtonGroup(this.Manager, this);
			this.Groups.Add(group);
			return group;
		}
		/// <summary>
		/// Runs HandleMouse right after setting the flag so hover and drag state match the
		/// collapsed window.
		/// </summary>
		internal void Collapse()
		{
			this.Collapsed = true;
			this.ProcessMouseInput();
		}
		internal void Expand()
		{
			this.Collapsed = false;
		}
		internal void ProcessMouseInput()
		{
			this.HandleMouse();
		}
		internal void SetFocusedButton(MenuItem item)
		{
			this.FocusedButton = item;
			if (this.Owner != null)
			{
				this.Owner.OnFocusChanged(this);
			}
		}
		internal MenuItem GetFocusedButton()
		{
			return this.FocusedButton;
		}
		public void SetClickHandler(Window.ClickHandler handler)
		{
			this.clickHandler = handler;
		}
		internal void SetHoverButton(MenuItem item)
		{
			this.HoverButton = item;
		}
		internal MenuItem GetHoverButton()
		{
			return this.HoverButton;
		}
		internal void SetSelectedButton(MenuItem item)
		{
			this.SelectedButton = item;
		}
		internal MenuItem GetSelectedButton()
		{
			return this.SelectedButton;
		}
		internal void SetGroupText(string text)
		{
			if (this.Groups.Count == 0)
			{
				Log.Fault(null);
				return;
			}
			this.Groups[0].SetText(text);
		}
		/// <summary>
		/// Without a title bar the test uses RealBounds. With one, RealBounds is temporarily grown
		/// upward by the title height so the bar counts as inside, then restored. Example: Y 100, H
		/// 200, title 30 tests Y 70, H 230.
		/// </summary>
		internal bool IsMouseInside()
		{
			if (this.Manager == null)
			{
				return false;
			}
			if (!this.Options.ShowTitleBar)
			{
				return this.Manager.IsPointerInside(ref this.RealBounds, default(Dimension?));
			}
			this.GetStyle();
			// These edits are undone below before returning.
			this.RealBounds.Y -= this.GetTitleBarHeight();
			this.RealBounds.H += this.GetTitleBarHeight();
			bool result = this.Manager.IsPointerInside(ref this.RealBounds, default(Dimension?));
			this.RealBounds.Y += this.GetTitleBarHeight();
			this.RealBounds.H -= this.GetTitleBarHeight();
			return result;
		}
		internal bool IsPointerOverButton()
		{
			MenuItem active = this.GetActiveButton(false);
			if (active == null)
			{
				return false;
			}
			return active.IsCapturing();
		}
		/// <summary>
		/// Per-frame hover and drag handling, in priority order: window drag, an item capturing the
		/// pointer, title-button hover, item hover, and finally continuing the active item's drag.
		/// Returns true when a drag consumed the pointer.
		/// </summary>
		internal bool HandleMouse()
		{
			if (this.Manager == null)
			{
				Log.Fault(null);
				return false;
			}
			if (!this.shown)
			{
				return false;
			}
			float originX;
			float originY;
			this.GetLayoutOrigin(out originX, out originY, false);
			this.GetStyle();
			// Positions are clamped in screen units against the layout size: right and bottom
			// first, then left and top, then below the title bar.
			if (this.DragLocked)
			{
				float deltaX = this.Manager.PointerPosition.X - this.dragStartMouseX;
				float deltaY = this.Manager.PointerPosition.Y - this.dragStartMouseY;
				float newX = this.dragStartX + deltaX;
				float newY = this.dragStartY + deltaY;
				// Example: layout width 800, window width 200, drag start X 500, pointer moved
				// +150 gives newX 650; 650 + 200 > 800, so deltaX becomes 100 and newX 600.
				if (newX + this.RealBounds.W > originX)
				{
					deltaX = originX - this.dragStartX - this.RealBounds.W;
					newX = this.dragStartX + deltaX;
				}
				if (newY + this.RealBounds.H > originY)
				{
					deltaY = originY - this.dragStartY - this.RealBounds.H;
					newY = this.dragStartY + deltaY;
				}
				if (newX < 0f)
				{
					deltaX = -this.dragStartX;
					newX = 0f;
				}
				if (newY < 0f)
				{
					deltaY = -this.dragStartY;
					newY = 0f;
				}
				if (this.Options.ShowTitleBar && newY < this.GetTitleBarHeight())
				{
					deltaY = this.GetTitleBarHeight() - this.dragStartY;
					newY = this.GetTitleBarHeight();
				}
				// The move is applied only if the final rectangle lies fully inside the layout
				// area; otherwise the window stays put but the drag still reports true.
				if (newX >= 0f && newX + this.RealBounds.W <= originX && newY >= 0f && newY + this.RealBounds.H <= originY)
				{
					// Bounds moves by the screen delta divided by the camera scale. RealBounds is
					// set directly, so SetPosition's snap logic is not run during a drag.
					this.Bounds.X += (newX - this.RealBounds.X) / this.ScaleX();
					this.Bounds.Y += (newY - this.RealBounds.Y) / this.ScaleY();
					this.RealBounds.X = newX;
					this.RealBounds.Y = newY;
					using (G::List<ButtonGroup>.Enumerator enumerator = this.Groups.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							ButtonGroup current = enumerator.Current;
							current.UpdatePositions();
						}
					}
					this.UpdateLayout(false);
				}
				return true;
			}
			// An item that captured the pointer keeps getting drag updates, and hover is not
			// re-evaluated for anything else.
			if (this.GetActiveButton(false) != null && this.GetActiveButton(false).IsCapturing())
			{
				this.GetActiveButton(false).ContinueDrag();
				return true;
			}
			if (this.hideButton != null && this.hideButton.IsVisible() && this.hideButton.IsEnabled())
			{
				if (this.Manager.IsPointerInside(ref this.hideButton.Bounds, default(Dimension?)))
				{
					if (!this.hideButton.IsHovered())
					{
						this.Manager.PlayCue(Screen.AudioCue.Hover);
					}
					this.hideButton.Engage();
				}
				else
				{
					if (this.hideButton.IsHovered())
					{
						this.hideButton.Disengage();
						this.hideButtonPressed = false;
					}
				}
			}
			if (this.extraButton != null && this.extraButton.IsVisible() && this.extraButton.IsEnabled())
			{
				if (this.Manager.IsPointerInside(ref this.extraButton.Bounds, default(Dimension?)))
				{
					if (!this.extraButton.IsHovered())
					{
						this.Manager.PlayCue(Screen.AudioCue.Hover);
					}
					this.extraButton.Engage();
				}
				else
				{
					if (this.extraButton.IsHovered())
					{
						this.extraButton.Disengage();
						this.extraButtonPressed = false;
					}
				}
			}
			// engaged records whether any item became hovered on this call; pointerFound stops
			// later items from counting as under the pointer.
			bool engaged = false;
			bool pointerFound = false;
			if (this.Groups.Count > 0)
			{
				for (int i = this.Groups.Count - 1; i >= 0; i--)
				{
					ButtonGroup group = this.Groups[i];
					if (group.IsVisible() && group.Items.Count > 0)
					{
						for (int j = group.Items.Count - 1; j >= 0; j--)
						{
							MenuItem item = group.Items[j];
							bool inside = false;
							// Items are scanned top-down, so only the topmost visible item under
							// the pointer is inside and overlapped items below are disengaged.
							if (!pointerFound && item.IsVisible())
							{
								inside = this.Manager.IsPointerInside(ref item.Bounds, default(Dimension?));
								if (inside)
								{
									pointerFound = true;
								}
							}
							if (inside && !item.IsHovered() && item.IsVisible())
							{
								item.Engage();
								if (!Platform2.IsMobileDetected() && item.IsEnabled() && item.CanShow() && this.Manager != null)
								{
									this.Manager.PlayCue(Screen.AudioCue.Hover);
								}
								engaged = true;
							}
							else
							{
								if (!inside && item.IsHovered())
								{
									item.Disengage();
								}
							}
							// An item that lost hover also loses its pressed flag.
							if (!item.IsHovered() && item.IsPressed)
							{
								item.IsPressed = false;
							}
						}
					}
				}
			}
			// When nothing newly engaged, the currently hovered item continues its drag, even if
			// the pointer stayed over an item that was already hovered.
			if (!engaged)
			{
				MenuItem active = this.GetActiveButton(false);
				if (active != null)
				{
					active.ContinueDrag();
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Handles a button press or release. The order is: end a window drag, scroll bars and
		/// touch scrolling, title buttons, release to the hovered item, a capturing item, the
		/// topmost item under the pointer, then window drag start or the click handler.
		/// </summary>
		internal bool HandleInput(sbyte button, bool down, byte clicks, bool touch, sbyte source = 0)
		{
			if (this.Manager == null)
			{
				Log.Fault(null);
				return false;
			}
			if (!this.shown)
			{
				return false;
			}
			// During a drag every event is consumed; only a button-0 release ends it.
			if (this.DragLocked)
			{
				if (button == 0 && !down)
				{
					this.DragLocked = false;
				}
				return true;
			}
			if (this.HandleScroll(button, down, clicks, touch, source))
			{
				return true;
			}
			if (this.Manager == null || !this.initialised || this.Owner == null)
			{
				return false;
			}
			// Pass 0 checks the hide button and pass 1 the extra button. A hit with another button
			// is swallowed. A press only records the pressed state. A release over a hovered,
			// enabled button fires its action.
			for (int i = 0; i < 2; i++)
			{
				MenuItem titleButton;
				if (i == 0)
				{
					titleButton = this.hideButton;
				}
				else
				{
					titleButton = this.extraButton;
				}
				if (titleButton != null)
				{
					if (titleButton.IsVisible())
					{
						if (this.Manager.IsPointerInside(ref titleButton.Bounds, default(Dimension?)))
						{
							// Non-zero buttons over a title button are consumed without effect.
							if (button != 0)
							{
								return true;
							}
							if (down)
							{
								if (i == 0)
								{
									this.hideButtonPressed = true;
								}
								else
								{
									this.extraButtonPressed = true;
								}
								return true;
							}
							this.hideButtonPressed = false;
							this.extraButtonPressed = false;
							if (titleButton.IsHovered() && titleButton.IsEnabled() && this.Manager != null)
							{
								string waterModePrefsKey = "";
								if (this.Owner != null)
								{
									waterModePrefsKey = this.Owner.Name;
								}
								string waterModePrefsKey2 = "";
								if (this.Owner != null)
								{
									waterModePrefsKey2 = this.Owner.Name;
								}
								bool handled = false;
								// The window's hide or extra action is attached and triggered
								// through ActivateButton. Without one, the state handler may
								// handle the button. A click cue plays only when something handled
								// it.
								if (i == 0 && this.hideAction != null)
								{
									titleButton.SetAction(this.hideAction);
									this.ActivateButton(titleButton, true);
									handled = true;
								}
								else
								{
									if (i == 1 && this.extraAction != null)
									{
										titleButton.SetAction(this.extraAction);
										this.ActivateButton(titleButton, true);
										handled = true;
									}
									else
									{
										if (this.GetStateHandler(false) != null)
										{
											MenuItem.ChangeRecord record = titleButton.GetChangeRecord();
											if (this.GetStateHandler(true).HandleButton(titleButton, record))
											{
												handled = true;
											}
										}
									}
								}
								if (handled && this.Manager != null)
								{
									this.Manager.PlayCue(Screen.AudioCue.Click);
								}
								if (this.Manager != null && this.Manager.IsActive())
								{
									this.Manager.NotifyWindowChanged(waterModePrefsKey2, waterModePrefsKey, false);
								}
								return true;
							}
							return true;
						}
					}
				}
			}
			// A release goes to the hovered item wherever the pointer now is, so the item that
			// took the press also gets the release.
			if (!down)
			{
				MenuItem active = this.GetActiveButton(false);
				if (active != null)
				{
					if (active.HandleInput(button, down, clicks, touch))
					{
						return true;
					}
					return false;
				}
			}
			if (this.GetActiveButton(false) != null && this.GetActiveButton(false).IsCapturing())
			{
				return this.GetActiveButton(false).HandleInput(button, down, clicks, touch);
			}
			// The first visible item under the pointer, scanned top-down, takes the event. Items
			// passed over above it have any active edit ended. Items below the hit are not
			// visited.
			if (this.Groups.Count > 0)
			{
				for (int j = this.Groups.Count - 1; j >= 0; j--)
				{
					ButtonGroup group = this.Groups[j];
					if (group.IsVisible() && group.GetItemCount() > 0)
					{
						for (int k = group.Items.Count - 1; k >= 0; k--)
						{
							MenuItem item = group.Items[k];
							if (this.Manager == null || StringUtil.IsEmpty(this.Name))
							{
								return false;
							}
							if (this.Manager.IsPointerInside(ref item.Bounds, default(Dimension?)) && item.IsVisible())
							{
								return item.HandleInput(button, down, clicks, touch);
							}
							// Clicking elsewhere ends text editing in items that were not hit.
							if (item.EditActive)
							{
								item.EndEdit(0);
							}
						}
					}
				}
			}
			if (button != 0)
			{
				return false;
			}
			// Only a button-0 press can start a window drag or reach the click handler; releases
			// and other buttons fall through to false.
			if (down)
			{
				if (this.Options.DragMode != Window.DragMode.None)
				{
					bool startDrag = false;
					if (this.Options.DragMode == Window.DragMode.Anywhere)
					{
						startDrag = true;
					}
					else
					{
						if (this.Options.DragMode == Window.DragMode.TitleBar && this.Options.ShowTitleBar && this.Manager.IsPointerInside(ref this.TitleTextBounds, new Dimension?(this.RealBounds)))
						{
							startDrag = true;
						}
					}
					if (startDrag)
					{
						this.DragLocked = true;
						this.dragStartMouseX = this.Manager.PointerPosition.X;
						this.dragStartMouseY = this.Manager.PointerPosition.Y;
						this.dragStartX = this.RealBounds.X;
						this.dragStartY = this.RealBounds.Y;
						return true;
					}
				}
				// The click handler runs only when no drag started.
				if (this.clickHandler != null)
				{
					return this.clickHandler(this);
				}
			}
			return false;
		}
		internal void ResetScrollState()
		{
			if (this.GetActiveButton(false) != null)
			{
				this.GetActiveButton(false).CancelDrag();
			}
			for (int i = 0; i < 2; i++)
			{
				this.ScrollBars[i].IsDragging = false;
				this.ScrollBars[i].DragDirection = 0;
			}
		}
		/// <summary>
		/// The topmost hovered item gets the wheel first. When none is hovered, the window scrolls
		/// vertically.
		/// </summary>
		internal bool HandleWheel(float delta)
		{
			if (!this.shown)
			{
				return false;
			}
			if (this.Groups.Count == 0)
			{
				return false;
			}
			for (int i = this.Groups.Count - 1; i >= 0; i--)
			{
				ButtonGroup group = this.Groups[i];
				if (group.IsVisible() && group.Items.Count > 0)
				{
					for (int j = group.Items.Count - 1; j >= 0; j--)
					{
						MenuItem item = group.Items[j];
						if (item.IsHovered())
						{
							return item.HandleWheel(delta);
						}
					}
				}
			}
			return this.ScrollWheel(delta);
		}
		/// <summary>
		/// A negative range on either axis, or no manager, turns scrolling off entirely: the ranges
		/// are zeroed, the touch scroller is released and the bars are reset. Zero on both axes
		/// does the same. Otherwise both ranges are stored and the bars enabled.
		/// </summary>
		internal void SetScrollRange(float rangeX, float rangeY)
		{
			// Both ranges are rejected together even when only one is negative.
			if (this.Manager == null || rangeX < 0f || rangeY < 0f)
			{
				this.ScrollRange[0] = 0f;
				this.ScrollRange[1] = 0f;
				this.HasScrollBars = false;
				if (this.scrollInput != null)
				{
					this.scrollInput.Release();
					this.scrollInput = null;
				}
				this.ResetScrollBars();
				return;
			}
			if (rangeX < 0f)
			{
				rangeX = 0f;
			}
			if (rangeY < 0f)
			{
				rangeY = 0f;
			}
			if (rangeX > 0f || rangeY > 0f)
			{
				this.ScrollRange[0] = rangeX;
				this.ScrollRange[1] = rangeY;
				this.HasScrollBars = true;
				// On mobile, RealBounds is shrunk by the bar size while the scroller is
				// configured, so its area excludes the bar, then restored.
				if (Platform2.IsMobileDetected())
				{
					if (rangeX > 0f)
					{
						Screen.ItemStyle style = this.GetStyle();
						// Restored a few lines below, after Configure.
						this.RealBounds.H -= style.HorizontalScrollBarHeight;
						if (this.scrollInput == null)
						{
							this.scrollInput = new TouchScroller(this.Manager.Context);
						}
						this.scrollInput.Configure(ref this.RealBounds, true, true, this.ScrollBars[0].Position, 0f, this.ScrollRange[0], this.RealBounds.W, 0f, true, false, 0f, 0f, 0f, 0f, 0f, false, 1f);
						this.RealBounds.H += style.HorizontalScrollBarHeight;
					}
					if (rangeY > 0f)
					{
						Screen.ItemStyle style2 = this.GetStyle();
						this.RealBounds.W -= style2.VerticalScrollBarWidth;
						if (this.scrollInput == null)
						{
							this.scrollInput = new TouchScroller(this.Manager.Context);
						}
						this.scrollInput.Configure(ref this.RealBounds, true, false, 0f, 0f, 0f, 0f, 0f, false, true, this.ScrollBars[1].Position, 0f, this.ScrollRange[1], this.RealBounds.H, 0f, true, 1f);
						this.RealBounds.W += style2.VerticalScrollBarWidth;
					}
				}
			}
			else
			{
				this.ScrollRange[0] = 0f;
				this.ScrollRange[1] = 0f;
				this.HasScrollBars = false;
				if (this.scrollInput != null)
				{
					this.scrollInput.Release();
					this.scrollInput = null;
				}
				this.ResetScrollBars();
			}
			// Rebuilds title and scroll geometry for the new ranges.
			this.UpdateLayout(false);
		}
		/// <summary>
		/// Replaces both bar objects, which clears positions, drags and directions, zeroes the
		/// content offset, and applies both axes so groups and title buttons move back to the
		/// origin.
		/// </summary>
		private void ResetScrollBars()
		{
			for (int i = 0; i < 2; i++)
			{
				this.ScrollBars[i] = new Window.ScrollBar();
				this.ScrollBars[i].ScaleFactor = new MX::Vector2(1f, 1f);
			}
			this.ContentOffset = new MX::Vector2(0f, 0f);
			this.ApplyScroll(0, true);
			this.ApplyScroll(1, true);
		}
		private MX::Vector2 GetScrollRangeVector()
		{
			return new MX::Vector2(this.ScrollRange[0], this.ScrollRange[1]);
		}
		/// <summary>
		/// Measures only the first group's items. Extent beyond 640 horizontally or 480 vertically
		/// becomes the range plus a margin of 10. Example: a rightmost edge of 700 and bottom of
		/// 400 give ranges 70 and 0.
		/// </summary>
		public void UpdateScrollRange()
		{
			if (this.GetFirstGroup() == null)
			{
				this.SetScrollRange(0f, 0f);
				return;
			}
			float right = 0f;
			float bottom = 0f;
			using (G::List<MenuItem>.Enumerator enumerator = this.GetFirstGroup().Items.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					MenuItem current = enumerator.Current;
					if (current.Bounds.Right > right)
					{
						right = current.Bounds.Right;
					}
					if (current.Bounds.Bottom > bottom)
					{
						bottom = current.Bounds.Bottom;
					}
				}
			}
			// Both axes, one axis, or none; the final case turns scrolling off.
			if (right > 640f && bottom > 480f)
			{
				this.SetScrollRange(right - 640f + 10f, bottom - 480f + 10f);
				return;
			}
			if (right > 640f)
			{
				this.SetScrollRange(right - 640f + 10f, 0f);
				return;
			}
			if (bottom > 480f)
			{
				this.SetScrollRange(0f, bottom - 480f + 10f);
				return;
			}
			this.SetScrollRange(0f, 0f);
		}
		public bool HasVerticalScroll()
		{
			return this.ScrollRange[1] > 0f;
		}
		/// <summary>
		/// Moves the vertical bar to its maximum, ScrollRange[1]; ApplyScroll clamps it and syncs
		/// the touch scroller.
		/// </summary>
		public void ResetVerticalScroll()
		{
			this.ScrollBars[1].Position = this.ScrollRange[1];
			this.ApplyScroll(1, true);
		}
		private void LayoutScrollBars()
		{
			// Bars are rebuilt only when scrolling is off; otherwise a relayout keeps scroll
			// positions and drag state.
			if (!this.HasScrollBars)
			{
				this.ResetScrollBars();
			}
			if (this.Manager == null)
			{
				return;
			}
			if (!this.HasScrollBars)
			{
				return;
			}
			Screen.ItemStyle style = this.GetStyle();
			// The horizontal track runs along the bottom of RealBounds at full width. Example:
			// width 400 and range 100 give a factor of 0.8, a thumb 320 wide and 80 of travel.
			if (this.ScrollRange[0] > 0f)
			{
				this.ScrollBars[0].TrackBounds.Set(this.RealBounds.X, this.RealBounds.Y + this.RealBounds.H - style.HorizontalScrollBarHeight, this.RealBounds.W, style.HorizontalScrollBarHeight);
				// A total of zero or less falls back to a factor of 1 so the division is never by
				// zero.
				if (this.RealBounds.W + this.ScrollRange[0] > 0f)
				{
					this.ScrollBars[0].ScaleFactor.X = this.RealBounds.W / (this.RealBounds.W + this.ScrollRange[0]);
				}
				else
				{
					this.ScrollBars[0].ScaleFactor.X = 1f;
				}
				float thumbWidth = this.RealBounds.W * this.ScrollBars[0].ScaleFactor.X;
				this.ScrollBars[0].ScaleRemainder.X = this.RealBounds.W - thumbWidth;
				float thumbY = this.ScrollBars[0].TrackBounds.Y + this.ScrollBars[0].TrackBounds.H / 2f - style.HorizontalThumbHeight / 2f;
				this.ScrollBars[0].ThumbBounds.Set(this.RealBounds.X, thumbY, thumbWidth, style.HorizontalThumbHeight);
			}
			this.ApplyScroll(0, true);
			// The vertical track runs along the right edge at the full RealBounds height, with the
			// thumb centred across the track.
			if (this.ScrollRange[1] > 0f)
			{
				float trackHeight = this.RealBounds.H;
				this.ScrollBars[1].TrackBounds.Set(this.RealBounds.X + this.RealBounds.W - style.VerticalScrollBarWidth, this.RealBounds.Y, style.VerticalScrollBarWidth, trackHeight);
				if (trackHeight + this.ScrollRange[1] > 0f)
				{
					this.ScrollBars[1].ScaleFactor.Y = trackHeight / (trackHeight + this.ScrollRange[1]);
				}
				else
				{
					this.ScrollBars[1].ScaleFactor.Y = 1f;
				}
				float thumbHeight = trackHeight * this.ScrollBars[1].ScaleFactor.Y;
				this.ScrollBars[1].ScaleRemainder.Y = trackHeight - thumbHeight;
				float thumbX = this.ScrollBars[1].TrackBounds.X + this.ScrollBars[1].TrackBounds.W / 2f - style.VerticalThumbWidth / 2f;
				this.ScrollBars[1].ThumbBounds.Set(thumbX, this.RealBounds.Y, style.VerticalThumbWidth, thumbHeight);
			}
			this.ApplyScroll(1, true);
		}
		private void ApplyScroll(int axis, bool syncInput)
		{
			if (axis == 0)
			{
				// Each axis keeps the other axis's content offset in line with that axis's bar.
				this.ContentOffset.Y = -this.ScrollBars[1].Position;
				// Position is clamped to [0, range] before use, so callers may overshoot freely.
				if (this.ScrollBars[axis].Position < 0f)
				{
					this.ScrollBars[axis].Position = 0f;
				}
				if (this.ScrollBars[axis].Position > this.ScrollRange[axis])
				{
					this.ScrollBars[axis].Position = this.ScrollRange[axis];
				}
				// Syncs the touch scroller only on request and only when the values differ;
				// UpdateInput passes false so it does not echo the scroller's own value back.
				if (syncInput && this.scrollInput != null && this.scrollInput.HasAxis(axis) && Platform2.IsMobileDetected() && this.scrollInput.GetHorizontalPosition() != this.ScrollBars[axis].Position)
				{
					this.scrollInput.SetHorizontalPosition(this.ScrollBars[axis].Position);
				}
				if (this.ScrollRange[axis] > 0f)
				{
					// The thumb offset is Position times travel over range. Example: range 100,
					// travel 80, position 50 puts the thumb 40 past RealBounds.X.
					this.ScrollBars[axis].ThumbBounds.X = this.RealBounds.X + this.ScrollBars[axis].Position * this.ScrollBars[axis].ScaleRemainder.X / this.ScrollRange[axis];
				}
				this.ContentOffset.X = -this.ScrollBars[axis].Position;
			}
			else if (axis == 1)
			{
				this.ContentOffset.X = -this.ScrollBars[0].Position;
				if (this.ScrollBars[axis].Position < 0f)
				{
					this.ScrollBars[axis].Position = 0f;
				}
				if (this.ScrollBars[axis].Position > this.ScrollRange[axis])
				{
					this.ScrollBars[axis].Position = this.ScrollRange[axis];
				}
				if (syncInput && this.scrollInput != null && this.scrollInput.HasAxis(axis) && Platform2.IsMobileDetected() && this.scrollInput.GetVerticalPosition() != this.ScrollBars[axis].Position)
				{
					this.scrollInput.SetVerticalPosition(this.ScrollBars[axis].Position);
				}
				if (this.ScrollRange[axis] > 0f)
				{
					this.ScrollBars[axis].ThumbBounds.Y = this.RealBounds.Y + this.ScrollBars[axis].Position * this.ScrollBars[axis].ScaleRemainder.Y / this.ScrollRange[axis];
				}
				this.ContentOffset.Y = -this.ScrollBars[axis].Position;
			}
			// Groups re-place their items against the new ContentOffset.
			using (G::List<ButtonGroup>.Enumerator enumerator = this.Groups.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ButtonGroup current = enumerator.Current;
					current.UpdatePositions();
				}
			}
			// The title buttons keep their X, width and height but get Y recomputed with the new
			// offset, using the same formula as PositionButtons.
			if (this.hideButton != null)
			{
				Dimension bounds = this.hideButton.GetLocalBounds();
				Screen.ItemStyle style = this.GetStyle();
				float buttonY = -this.GetTitleBarHeight() / 2f + -bounds.H / 2f + style.TitleButtonMargin.Y;
				this.hideButton.SetRect(bounds.X, buttonY - this.ContentOffset.Y, bounds.W, bounds.H);
			}
			if (this.extraButton != null)
			{
				Dimension bounds2 = this.extraButton.GetLocalBounds();
				Screen.ItemStyle style2 = this.GetStyle();
				float buttonY2 = -this.GetTitleBarHeight() / 2f + -bounds2.H / 2f + style2.TitleButtonMargin.Y;
				this.extraButton.SetRect(bounds2.X, buttonY2 - this.ContentOffset.Y, bounds2.W, bounds2.H);
			}
		}
		/// <summary>
		/// Touch drags come first: each axis whose bar is not being dragged gives the scroller a
		/// chance and returns on its first hit. Thumb drags follow. With both bars flagged, only
		/// the horizontal one is handled.
		/// </summary>
		internal bool UpdateScrollDrag()
		{
			// The touch path runs only on mobile and only when the scroller covers that axis.
			for (int i = 0; i < 2; i++)
			{
				if (!this.ScrollBars[i].IsDragging && this.scrollInput != null && this.scrollInput.HasAxis(i) && Platform2.IsMobileDetected() && this.scrollInput.UpdateDrag(ref this.Manager.PointerPosition, 0))
				{
					return true;
				}
			}
			if (!this.ScrollBars[0].IsDragging && !this.ScrollBars[1].IsDragging)
			{
				return false;
			}
			if (!this.HasScrollBars)
			{
				this.ScrollBars[0].IsDragging = false;
				this.ScrollBars[1].IsDragging = false;
				return false;
			}
			// Only the axis whose bar is being dragged is handled here.
			if (this.ScrollRange[0] > 0f && this.ScrollBars[0].IsDragging)
			{
				float moved = this.Manager.PointerPosition.X - this.ScrollBars[0].DragStartMouse;
				if (this.ScrollBars[0].ScaleRemainder.X > 0f)
				{
					// Pointer movement maps to content through range over travel. Example: range
					// 100, travel 80, pointer moved 20 gives +25.
					this.ScrollBars[0].Position = this.ScrollBars[0].DragStartPosition + moved * this.ScrollRange[0] / this.ScrollBars[0].ScaleRemainder.X;
				}
				this.ApplyScroll(0, true);
				return true;
			}
			if (this.ScrollRange[1] > 0f && this.ScrollBars[1].IsDragging)
			{
				float moved2 = this.Manager.PointerPosition.Y - this.ScrollBars[1].DragStartMouse;
				if (this.ScrollBars[1].ScaleRemainder.Y > 0f)
				{
					this.ScrollBars[1].Position = this.ScrollBars[1].DragStartPosition + moved2 * this.ScrollRange[1] / this.ScrollBars[1].ScaleRemainder.Y;
				}
				this.ApplyScroll(1, true);
				return true;
			}
			return false;
		}
		/// <summary>
		/// Handles only button 0 from source 0, so events replayed through HandleInput with source
		/// 99 pass through. Returns true when a scroll bar took the event or the touch scroller
		/// consumed it.
		/// </summary>
		public bool HandleScroll(sbyte button, bool down, byte clicks, bool touch, sbyte source)
		{
			if (!this.HasScrollBars)
			{
				return false;
			}
			// A non-zero source skips scroll handling.
			if (source != 0)
			{
				return false;
			}
			if (button != 0)
			{
				return false;
			}
			bool handled = false;
			for (int i = 0; i < 2; i++)
			{
				if (this.ScrollRange[i] > 0f)
				{
					// A release ends a thumb drag, or applies a pending track page: one full view
					// width or height in the recorded direction. Example: width 400 and direction
					// +1 add 400, which ApplyScroll clamps.
					if (!down)
					{
						if (this.ScrollBars[i].IsDragging)
						{
							this.ScrollBars[i].IsDragging = false;
							this.ScrollBars[i].DragDirection = 0;
							handled = true;
						}
						else
						{
							// A DragDirection of 0 means the track press landed level with the
							// thumb, so the release does nothing.
							if (this.ScrollBars[i].DragDirection != 0)
							{
								if (i == 0)
								{
									this.ScrollBars[i].Position += this.RealBounds.W * (float)this.ScrollBars[i].DragDirection;
								}
								else
								{
									this.ScrollBars[i].Position += this.RealBounds.H * (float)this.ScrollBars[i].DragDirection;
								}
								this.ApplyScroll(i, true);
								this.ScrollBars[i].DragDirection = 0;
								handled = true;
							}
						}
					}
					else
					{
						// The thumb is tested before the track, so a press on the thumb always
						// starts a drag rather than paging.
						if (this.Manager.IsPointerInside(ref this.ScrollBars[i].ThumbBounds, null))
						{
							this.ScrollBars[i].DragStartPosition = this.ScrollBars[i].Position;
							if (i == 0)
							{
								this.ScrollBars[i].DragStartMouse = this.Manager.PointerPosition.X;
							}
							else
							{
								this.ScrollBars[i].DragStartMouse = this.Manager.PointerPosition.Y;
							}
							this.ScrollBars[i].IsDragging = true;
							handled = true;
						}
						else
						{
							// A track press only records the direction; the page happens on
							// release.
							if (this.Manager.IsPointerInside(ref this.ScrollBars[i].TrackBounds, null))
							{
								if (i == 0)
								{
									if (this.Manager.PointerPosition.X < this.ScrollBars[i].ThumbBounds.X)
									{
										this.ScrollBars[i].DragDirection = -1;
									}
									else
									{
										if (this.Manager.PointerPosition.X > this.ScrollBars[i].ThumbBounds.X + this.ScrollBars[i].ThumbBounds.W)
										{
											this.ScrollBars[i].DragDirection = 1;
										}
									}
								}
								else
								{
									if (this.Manager.PointerPosition.Y < this.ScrollBars[i].ThumbBounds.Y)
									{
										this.ScrollBars[i].DragDirection = -1;
									}
									else
									{
										if (this.Manager.PointerPosition.Y > this.ScrollBars[i].ThumbBounds.Y + this.ScrollBars[i].ThumbBounds.H)
										{
											this.ScrollBars[i].DragDirection = 1;
										}
									}
								}
								handled = true;
							}
						}
					}
				}
			}
			if (handled)
			{
				return true;
			}
			// Falls back to the touch scroller on mobile when no bar claimed the event.
			if (this.scrollInput != null && Platform2.IsMobileDetected())
			{
				for (sbyte axis = 0; axis < 2; axis++)
				{
					if (this.scrollInput.HasAxis((int)axis))
					{
						bool allowScroll = true;
						MenuItem active = this.GetActiveButton(false);
						if (active != null)
						{
							// The hovered item blocks touch scrolling when it is a scroll-locked
							// text entry, or a list or text panel with its own bar on this axis.
							if (active.Kind == MenuItem.MenuItemKind.TextEntry && ((App.CameraWindows.TextEntryPanel)active).IsScrollLocked())
							{
								allowScroll = false;
							}
							if (active.Kind == MenuItem.MenuItemKind.ScrollingList && ((App.CameraWindows.ScrollingListPanel)active).HasScrollBar(axis))
							{
								allowScroll = false;
							}
							if (active.Kind == MenuItem.MenuItemKind.ScrollingText && ((App.CameraWindows.ScrollingTextPanel)active).HasScrollBar(axis))
							{
								allowScroll = false;
							}
						}
						if (allowScroll && this.scrollInput.HandleInput(button, down, ref this.Manager.PointerPosition, false, false, touch))
						{
							this.touchScrolling = true;
							return true;
						}
						if (down)
						{
							this.touchScrolling = false;
						}
						else
						{
							// After a touch scroll ends, hover is refreshed and the release is
							// replayed to HandleInput as a press with source 99, which
							// HandleScroll ignores. The original release then returns false.
							if (this.touchScrolling)
							{
								this.touchScrolling = false;
								this.HandleMouse();
								this.HandleInput(button, true, 0, touch, 99);
								return false;
							}
						}
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Vertical only, and ignored during a vertical thumb drag.
		/// </summary>
		public bool ScrollWheel(float delta)
		{
			if (!this.HasScrollBars)
			{
				return false;
			}
			if (this.ScrollBars[1].IsDragging)
			{
				return false;
			}
			if (this.ScrollRange[1] > 0f)
			{
				// Each unit of delta moves 2% of the range, with positive delta moving toward 0.
				// Example: range 500 and delta 1 move by -10. The scroller is not resynced here.
				this.ScrollBars[1].Position += this.ScrollRange[1] * -delta * 0.02f;
				this.ApplyScroll(1, false);
				return true;
			}
			return false;
		}
		/// <summary>
		/// Accept activates the focused button (or the hide button) and Cancel the hover button.
		/// Tab steps through showable items of the active item's group, or group 0, with Shift
		/// reversing. Other commands go to the topmost hovered item and then the key handler.
		/// </summary>
		internal bool HandleCommand(InputCommand command)
		{
			if (!this.shown)
			{
				return false;
			}
			// If Accept finds nothing to activate, it falls through to hovered items.
			if (command == InputCommand.Accept && this.ActivateDefaultButton())
			{
				return true;
			}
			if (command == InputCommand.Cancel && this.ActivateHoverButton())
			{
				return true;
			}
			// Tab is consumed by this block whenever navigation is not blocked, except when no
			// showable item is found, which returns false.
			if (command == InputCommand.Tab && !this.Manager.Context.IsTabNavigationBlocked())
			{
				MenuItem active = this.GetActiveButton(false);
				ButtonGroup group;
				if (active != null)
				{
					group = active.GetGroup();
				}
				else
				{
					group = this.Groups[0];
				}
				if (group == null)
				{
					return true;
				}
				// -1 means no active item in this group, so the forward search starts at item 0.
				int index = -1;
				if (active != null)
				{
					// The index is searched in the active item's group; -1 means start from the
					// first item.
					for (int i = 0; i < group.Items.Count; i++)
					{
						if (active == group.Items[i])
						{
							index = i;
							break;
						}
					}
				}
				MenuItem next;
				if (!this.Manager.Context.IsShiftDown())
				{
					// On the last item, forward Tab is consumed without moving.
					if (index >= group.Items.Count - 1)
					{
						return true;
					}
					next = null;
					for (int j = index + 1; j < group.Items.Count; j++)
					{
						if (group.Items[j].CanShow())
						{
							next = group.Items[j];
							break;
						}
					}
					if (next == null)
					{
						// The wrap search scans items before the current one.
						for (int k = 0; k < index; k++)
						{
							if (group.Items[k].CanShow())
							{
								next = group.Items[k];
								break;
							}
						}
					}
				}
				else
				{
					// On the first item, or with no active item, Shift-Tab is consumed without
					// moving.
					if (index <= 0)
					{
						return true;
					}
					next = null;
					for (int l = index - 1; l >= 0; l--)
					{
						if (group.Items[l].CanShow())
						{
							next = group.Items[l];
							break;
						}
					}
					if (next == null)
					{
						for (int m = group.Items.Count - 1; m > index; m--)
						{
							if (group.Items[m].CanShow())
							{
								next = group.Items[m];
								break;
							}
						}
					}
				}
				if (next != null)
				{
					this.FocusButton(next);
					return true;
				}
				return false;
			}
			// Hovered items get the command top-down; only items owned by this manager and an
			// active manager qualify.
			for (int n = this.Groups.Count - 1; n >= 0; n--)
			{
				ButtonGroup group = this.Groups[n];
				if (group.IsVisible() && group.Items.Count > 0)
				{
					for (int o = group.Items.Count - 1; o >= 0; o--)
					{
						MenuItem item = group.Items[o];
						if (item != null && item.Screen == this.Manager && this.Manager != null && this.Manager.IsActive() && item.IsHovered() && item.HandleCommand(command))
						{
							return true;
						}
					}
				}
			}
			// The key handler is the last resort and sees only commands nothing else consumed.
			return this.keyHandler != null && this.keyHandler(command, this);
		}
		/// <summary>
		/// Tries the focused button first, then the hide button. Both are skipped while input is
		/// suppressed or while the hovered item is capturing input.
		/// </summary>
		private bool ActivateDefaultButton()
		{
			if (this.FocusedButton != null && this.FocusedButton.IsVisible() && this.FocusedButton.IsEnabled() && !this.Manager.IsInputSuppressed())
			{
				if (this.GetActiveButton(false) == null || !this.GetActiveButton(false).IsCapturingInput())
				{
					this.ActivateButton(this.FocusedButton, true);
					return true;
				}
			}
			if (this.hideButton != null && this.hideButton.IsVisible() && this.hideButton.IsEnabled() && !this.Manager.IsInputSuppressed())
			{
				if (this.GetActiveButton(false) == null || !this.GetActiveButton(false).IsCapturingInput())
				{
					this.ActivateButton(this.hideButton, true);
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Also blocked while the context's input is locked.
		/// </summary>
		private bool ActivateHoverButton()
		{
			if (this.HoverButton != null && this.HoverButton.IsVisible() && this.HoverButton.IsEnabled() && !this.Manager.Context.IsInputLocked() && !this.Manager.IsInputSuppressed())
			{
				if (this.GetActiveButton(false) == null || !this.GetActiveButton(false).IsCapturingInput())
				{
					this.ActivateButton(this.HoverButton, true);
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Ends any edit on the hovered item and centres the camera on the target; it does not
		/// change FocusedButton. Nothing moves unless the manager is active and has a camera.
		/// </summary>
		public void FocusButton(MenuItem item)
		{
			if (this.GetActiveButton(false) != null && this.GetActiveButton(false).IsEditing())
			{
				this.GetActiveButton(false).EndEdit(0);
			}
			if (this.Manager != null && this.Manager.IsActive() && this.Manager.Camera != null)
			{
				float? bottom = null;
				// Dropdowns and scrolling lists have content below their own rect, so they centre
				// on the midpoint between the item's top and that bottom.
				if (item.Kind == MenuItem.MenuItemKind.Dropdown)
				{
					bottom = new float?(item.GetDropdownBottom());
				}
				if (item.Kind == MenuItem.MenuItemKind.ScrollingList)
				{
					bottom = (item as App.CameraWindows.ScrollingListPanel)?.GetContentBottom();
				}
				if (!bottom.HasValue)
				{
					MX::Vector2 centre = item.Bounds.Centre;
					this.Manager.Camera.CentreOn(ref centre);
					return;
				}
				// Example: top 100 and content bottom 300 centre on Y 200.
				this.Manager.Camera.CentreOnPoint(item.Bounds.CentreX, item.Bounds.Top + (bottom.Value - item.Bounds.Top) / 2f);
			}
		}
		/// <summary>
		/// Directional navigation: pick the nearest candidate ahead in the requested direction,
		/// preferring candidates that overlap the current item on the cross axis. A zero direction
		/// asserts.
		/// </summary>
		private bool MoveFocus(MenuItem current, sbyte directionX, sbyte directionY)
		{
			if (directionX == 0 && directionY == 0)
			{
				Log.AssertFail((Log.LogCategory)null);
				return false;
			}
			// Without a current item, a hovered hide button and then a hovered extra button stand
			// in for it.
			if (current == null)
			{
				if (this.hideButton != null && this.hideButton.IsVisible() && this.hideButton.IsHovered())
				{
					current = this.hideButton;
				}
			}
			if (current == null)
			{
				if (this.extraButton != null && this.extraButton.IsVisible() && this.extraButton.IsHovered())
				{
					current = this.extraButton;
				}
			}
			// With no current item, distances are measured from the cursor point.
			Dimension origin;
			if (current != null)
			{
				origin = current.GetBoundsCopy();
			}
			else
			{
				origin = new Dimension(this.Manager.CursorPosition.X, this.Manager.CursorPosition.Y, 0f, 0f);
			}
			// Candidates are the visible title buttons plus every showable item other than the
			// current one.
			G::List<MenuItem> candidates = new G::List<MenuItem>();
			if (this.hideButton != null && this.hideButton.IsVisible() && this.hideButton != current)
			{
				candidates.Add(this.hideButton);
			}
			if (this.extraButton != null && this.extraButton.IsVisible() && this.extraButton != current)
			{
				candidates.Add(this.extraButton);
			}
			for (int i = this.Groups.Count - 1; i >= 0; i--)
			{
				ButtonGroup group = this.Groups[i];
				if (group.IsVisible() && group.Items.Count > 0)
				{
					for (int j = group.Items.Count - 1; j >= 0; j--)
					{
						MenuItem item = group.Items[j];
						if (item != current && item.CanShow())
						{
							candidates.Add(item);
						}
					}
				}
			}
			// A candidate is ahead when its centre lies at or past the origin's leading edge. Only
			// one axis test applies per direction.
			G::List<MenuItem> inDirection = new G::List<MenuItem>();
			foreach (MenuItem candidate in candidates)
			{
				Dimension bounds = candidate.GetBoundsCopy();
				bool ahead = false;
				if (directionX < 0 && bounds.CentreX <= origin.Left)
				{
					ahead = true;
				}
				else
				{
					if (directionX > 0 && bounds.CentreX >= origin.Right)
					{
						ahead = true;
					}
					else
					{
						if (directionY < 0 && bounds.CentreY <= origin.Top)
						{
							ahead = true;
						}
						else
						{
							if (directionY > 0 && bounds.CentreY >= origin.Bottom)
							{
								ahead = true;
							}
						}
					}
				}
				if (ahead)
				{
					inDirection.Add(candidate);
				}
			}
			float? best = null;
			MenuItem bestItem = null;
			// First pass, run only with a current item: candidates whose centre falls within the
			// current item's band on the cross axis, or whose band contains the current centre,
			// compete by straight centre distance.
			if (current != null)
			{
				Dimension currentBounds = current.GetBoundsCopy();
				foreach (MenuItem candidate in inDirection)
				{
					Dimension bounds = candidate.GetBoundsCopy();
					bool aligned = false;
					if (directionX != 0)
					{
						if (bounds.CentreY >= currentBounds.Top && bounds.CentreY < currentBounds.Bottom)
						{
							aligned = true;
						}
						else
						{
							if (currentBounds.CentreY >= bounds.Top && currentBounds.CentreY < bounds.Bottom)
							{
								aligned = true;
							}
						}
					}
					if (directionY != 0)
					{
						if (bounds.CentreX >= currentBounds.Left && bounds.CentreX < currentBounds.Right)
						{
							aligned = true;
						}
						else
						{
							if (currentBounds.CentreX >= bounds.Left && currentBounds.CentreX < bounds.Right)
							{
								aligned = true;
							}
						}
					}
					if (aligned)
					{
						float distance = Interpolation.Distance(bounds.CentreX, bounds.CentreY, origin.CentreX, origin.CentreY);
						if (!best.HasValue || distance < best.GetValueOrDefault())
						{
							best = new float?(distance);
							bestItem = candidate;
						}
					}
				}
			}
			if (bestItem != null)
			{
				this.FocusButton(bestItem);
				return true;
			}
			// Fallback: the cross-axis offset is weighted by 100 before squaring. Example moving
			// right: offsets (50, 10) score 1002500 and (200, 0) score 40000, so the
			// straight-ahead item wins.
			best = null;
			bestItem = null;
			foreach (MenuItem candidate in inDirection)
			{
				Dimension bounds = candidate.GetBoundsCopy();
				float offsetX = Interpolation.Abs(bounds.CentreX - origin.CentreX);
				if (directionY != 0)
				{
					offsetX *= 100f;
				}
				float offsetY = Interpolation.Abs(bounds.CentreY - origin.CentreY);
				if (directionX != 0)
				{
					offsetY *= 100f;
				}
				float score = offsetX * offsetX + offsetY * offsetY;
				if (!best.HasValue || score < best.GetValueOrDefault())
				{
					best = new float?(score);
					bestItem = candidate;
				}
			}
			if (bestItem == null)
			{
				return false;
			}
			this.FocusButton(bestItem);
			return true;
		}
		/// <summary>
		/// Sends the command's release to the topmost hovered item owned by this manager.
		/// </summary>
		internal bool HandleCommandButtons(InputCommand command)
		{
			if (!this.shown)
			{
				return false;
			}
			if (this.Groups.Count == 0)
			{
				return false;
			}
			for (int i = this.Groups.Count - 1; i >= 0; i--)
			{
				ButtonGroup group = this.Groups[i];
				if (group.IsVisible() && group.Items.Count > 0)
				{
					for (int j = group.Items.Count - 1; j >= 0; j--)
					{
						MenuItem item = group.Items[j];
						if (item.Screen == this.Manager && this.Manager != null && this.Manager.IsActive() && item.IsHovered())
						{
							return item.HandleCommandUp(command);
						}
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Title buttons and focus movement come first; anything left goes to the topmost hovered
		/// item.
		/// </summary>
		internal bool HandleAction(Screen.InputEvent input)
		{
			if (!this.shown)
			{
				return false;
			}
			// Arrow movement is disabled while an edit box is editing or a list box is capturing
			// input, so those items receive the arrows.
			bool canMove = true;
			MenuItem active = this.GetActiveButton(true);
			if (active != null && ((active.Kind == MenuItem.MenuItemKind.EditBox && active.IsEditing()) || (active.Kind == MenuItem.MenuItemKind.ListBox && active.IsCapturingInput())))
			{
				canMove = false;
			}
			// Cancel and Extra activate a hovered title button only on press.
			switch (input.Code)
			{
			case Screen.InputCode.Cancel:
				if (input.Pressed)
				{
					if (this.hideButton != null && this.hideButton.IsHovered())
					{
						this.hideButton.Activate((MenuItem.ChangeRecord)null);
						return true;
					}
				}
				break;
			case Screen.InputCode.Extra:
				if (input.Pressed)
				{
					if (this.extraButton != null && this.extraButton.IsHovered())
					{
						this.extraButton.Activate((MenuItem.ChangeRecord)null);
						return true;
					}
				}
				break;
			case Screen.InputCode.Confirm:
				if (input.Pressed && this.ActivateDefaultButton())
				{
					return true;
				}
				break;
			// When movement is allowed, direction codes are consumed on both press and release,
			// but focus moves only on press.
			case Screen.InputCode.Left:
				if (canMove)
				{
					if (input.Pressed)
					{
						this.MoveFocus(active, -1, 0);
					}
					return true;
				}
				break;
			case Screen.InputCode.Right:
				if (canMove)
				{
					if (input.Pressed)
					{
						this.MoveFocus(active, 1, 0);
					}
					return true;
				}
				break;
			case Screen.InputCode.Up:
				if (canMove)
				{
					if (input.Pressed)
					{
						this.MoveFocus(active, 0, -1);
					}
					return true;
				}
				break;
			case Screen.InputCode.Down:
				if (canMove)
				{
					if (input.Pressed)
					{
						this.MoveFocus(active, 0, 1);
					}
					return true;
				}
				break;
			}
			if (this.Groups.Count == 0)
			{
				return false;
			}
			// Codes not consumed above go to the topmost hovered item owned by an active manager.
			for (int i = this.Groups.Count - 1; i >= 0; i--)
			{
				ButtonGroup group = this.Groups[i];
				if (group.IsVisible() && group.Items.Count > 0)
				{
					for (int j = group.Items.Count - 1; j >= 0; j--)
					{
						MenuItem item = group.Items[j];
						if (item.Screen == this.Manager && this.Manager != null && this.Manager.IsActive() && item.IsHovered())
						{
							return item.HandleAction(input);
						}
					}
				}
			}
			return false;
		}
		public ButtonGroup GetFirstGroup()
		{
			if (this.Groups.Count < 1)
			{
				Log.Warning("No groups.");
				return null;
			}
			return this.Groups[0];
		}
		/// <summary>
		/// Clears each group and then empties the list, so methods that read Groups[0] see no
		/// groups afterward.
		/// </summary>
		internal void ClearGroups()
		{
			using (G::List<ButtonGroup>.Enumerator enumerator = this.Groups.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ButtonGroup current = enumerator.Current;
					current.Clear();
				}
			}
			this.Groups.Clear();
		}
		/// <summary>
		/// Neighbours are taken from the owner's window list for this window's layout; ends and a
		/// missing owner give null.
		/// </summary>
		public Window GetPreviousWindow()
		{
			int index = this.GetWindowIndex();
			if (index < 0)
			{
				return null;
			}
			if (index == 0)
			{
				return null;
			}
			return this.Owner.WindowsByLayout[(int)this.layout][index - 1];
		}
		public Window GetNextWindow()
		{
			int index = this.GetWindowIndex();
			if (index < 0)
			{
				return null;
			}
			if (index >= this.Owner.WindowsByLayout[(int)this.layout].Count - 1)
			{
				return null;
			}
			return this.Owner.WindowsByLayout[(int)this.layout][index + 1];
		}
		/// <summary>
		/// Linear search by reference; -1 with a warning when there is no owner or the window is
		/// missing from its list.
		/// </summary>
		public int GetWindowIndex()
		{
			if (this.Owner == null)
			{
				Log.Warning("No parent.");
				return -1;
			}
			for (int i = 0; i < this.Owner.WindowsByLayout[(int)this.layout].Count; i++)
			{
				if (this.Owner.WindowsByLayout[(int)this.layout][i] == this)
				{
					return i;
				}
			}
			Log.Warning("Could not find ourself in collection.");
			return -1;
		}
		/// <summary>
		/// Scans groups first to last and returns the last hovered item in the first visible group
		/// that has one. With showableOnly, items that cannot show are ignored.
		/// </summary>
		internal MenuItem GetActiveButton(bool showableOnly = false)
		{
			if (!this.shown)
			{
				return null;
			}
			if (this.Groups.Count == 0)
			{
				return null;
			}
			using (G::List<ButtonGroup>.Enumerator enumerator = this.Groups.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ButtonGroup current = enumerator.Current;
					if (current.IsVisible())
					{
						MenuItem found = null;
						using (G::List<MenuItem>.Enumerator enumerator2 = current.Items.GetEnumerator())
						{
							while (enumerator2.MoveNext())
							{
								MenuItem current2 = enumerator2.Current;
								if (current2.IsHovered() && (!showableOnly || current2.CanShow()))
								{
									found = current2;
								}
							}
						}
						if (found != null)
						{
							return found;
						}
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Checks the hide, extra and focused buttons first, then every group's items in order,
		/// returning the first id match. An empty id returns null.
		/// </summary>
		internal MenuItem FindButton(string id, bool warn)
		{
			if (StringUtil.IsEmpty(id))
			{
				if (warn)
				{
					Log.Warning("No Button ID");
				}
				return null;
			}
			if (this.hideButton != null && id.Equals(this.hideButton.Id))
			{
				return this.hideButton;
			}
			if (this.extraButton != null && id.Equals(this.extraButton.Id))
			{
				return this.extraButton;
			}
			if (this.FocusedButton != null && id.Equals(this.FocusedButton.Id))
			{
				return this.FocusedButton;
			}
			MenuItem item;
			using (G::List<ButtonGroup>.Enumerator enumerator = this.Groups.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ButtonGroup current = enumerator.Current;
					using (G::List<MenuItem>.Enumerator enumerator2 = current.Items.GetEnumerator())
					{
						while (enumerator2.MoveNext())
						{
							item = enumerator2.Current;
							if (StringUtil.Same(item.Id, id))
							{
								return item;
							}
						}
					}
				}
			}
			if (warn)
			{
				string text;
				if (this.Owner != null)
				{
					text = this.Owner.Name;
				}
				else
				{
					text = "none";
				}
				Log.Warning(string.Concat(new string[]
				{
					"Button ",
					id,
					" not found in window <",
					this.Name,
					"> of collection <",
					text,
					">"
				}));
			}
			return null;
		}
		internal MenuItem FindButtonById(string id)
		{
			return this.FindButton(id, true);
		}
		private MenuItem SetButtonContextHandler(string id, MenuItem.ContextClickHandler handler, int primary, int secondary)
		{
			MenuItem item = this.FindButtonById(id);
			if (item == null)
			{
				return null;
			}
			item.SetContextHandler(handler, primary, secondary, false);
			return item;
		}
		/// <summary>
		/// The item must belong to this window and the window must have an owner. Invisible items
		/// fail, warning only when asked. Disabled items return false without triggering. Enabled
		/// items trigger through the manager using owner, window and item names.
		/// </summary>
		internal bool ActivateButton(MenuItem item, bool warn = true)
		{
			if (item == null || item.Container == null || item.Container != this || this.Owner == null)
			{
				Log.Warning("Invalid button");
				return false;
			}
			if (!item.IsVisible())
			{
				if (warn)
				{
					Log.Warning("Button is not shown: " + item.Id);
				}
				return false;
			}
			// Short-circuits, so TriggerButton is never called for a disabled item.
			return item.IsEnabled() && this.Manager.TriggerButton(item.Container.Owner.Name, item.Container.Name, item.Id, Screen.ButtonKind.Standard);
		}
		/// <summary>
		/// Sets the flag with the handler so GetStateHandler returns it until ClearStateHandler.
		/// </summary>
		internal void SetStateHandler(EventListener handler)
		{
			this.stateHandler = handler;
			this.hasStateHandler = true;
		}
		/// <summary>
		/// With check true, asserts a handler is set; returns null whenever the flag is clear, even
		/// if a reference remains.
		/// </summary>
		internal EventListener GetStateHandler(bool check = true)
		{
			if (check)
			{
				Log.Assert(this.stateHandler != null && this.hasStateHandler, "");
			}
			if (!this.hasStateHandler)
			{
				return null;
			}
			return this.stateHandler;
		}
		public void ClearStateHandler()
		{
			this.hasStateHandler = false;
		}
		/// <summary>
		/// Centres in the owner's Area, using the height without the visible title bar. Example:
		/// centre (400, 300), W 200, H 240, title 30 gives X 300 and Y 300 - 105 = 195.
		/// </summary>
		public void CenterOnParent()
		{
			if (this.Owner == null)
			{
				Log.Fault(null);
				return;
			}
			Dimension area = this.Owner.Area;
			float titleHeight = this.GetVisibleTitleBarHeight();
			this.SetPosition(area.CentreX - this.Bounds.W / 2f, area.CentreY - (this.Bounds.H - titleHeight) / 2f);
		}
		/// <summary>
		/// Takes the union of visible items' LocalBounds across visible groups, converts it to
		/// window space, and shifts every visible item so the union's centre meets the window
		/// centre on the chosen axes.
		/// </summary>
		internal void AlignGroupsCenter(bool horizontal, bool vertical)
		{
			if (this.Groups.Count == 0)
			{
				return;
			}
			float left = 0f;
			float top = 0f;
			float right = 0f;
			float bottom = 0f;
			bool found = false;
			using (G::List<ButtonGroup>.Enumerator enumerator = this.Groups.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ButtonGroup current = enumerator.Current;
					if (current.IsVisible())
					{
						using (G::List<MenuItem>.Enumerator enumerator2 = current.Items.GetEnumerator())
						{
							while (enumerator2.MoveNext())
							{
								MenuItem current2 = enumerator2.Current;
								if (current2.IsVisible())
								{
									if (!found)
									{
										left = current2.LocalBounds.X;
										right = current2.LocalBounds.X + current2.LocalBounds.W;
										top = current2.LocalBounds.Y;
										bottom = current2.LocalBounds.Y + current2.LocalBounds.H;
									}
									else
									{
										if (current2.LocalBounds.X < left)
										{
											left = current2.LocalBounds.X;
										}
										if (current2.LocalBounds.X + current2.LocalBounds.W > right)
										{
											right = current2.LocalBounds.X + current2.LocalBounds.W;
										}
										if (current2.LocalBounds.Y < top)
										{
											top = current2.LocalBounds.Y;
										}
										if (current2.LocalBounds.Y + current2.LocalBounds.H > bottom)
										{
											bottom = current2.LocalBounds.Y + current2.LocalBounds.H;
										}
									}
									found = true;
								}
							}
						}
					}
				}
			}
			if (!found)
			{
				return;
			}
			// Example: items span local X 10 to 110 in a window at X 0, width 400. The target left
			// is 200 - 50 = 150, the shift is 10 - 150 = -140, and the items move to 150 to 250.
			float shiftX = 0f;
			float shiftY = 0f;
			left += this.Bounds.X;
			top += this.Bounds.Y;
			right += this.Bounds.X;
			bottom += this.Bounds.Y;
			float centreX = this.Bounds.X + this.Bounds.W / 2f;
			float centreY = this.Bounds.Y + this.Bounds.H / 2f;
			if (horizontal)
			{
				float width = right - left;
				shiftX = centreX - width / 2f;
				shiftX = left - shiftX;
			}
			if (vertical)
			{
				float height = bottom - top;
				shiftY = centreY - height / 2f;
				shiftY = top - shiftY;
			}
			using (G::List<ButtonGroup>.Enumerator enumerator3 = this.Groups.GetEnumerator())
			{
				while (enumerator3.MoveNext())
				{
					ButtonGroup current3 = enumerator3.Current;
					if (current3.IsVisible())
					{
						using (G::List<MenuItem>.Enumerator enumerator4 = current3.Items.GetEnumerator())
						{
							while (enumerator4.MoveNext())
							{
								MenuItem current4 = enumerator4.Current;
								if (current4.IsVisible())
								{
									if (horizontal)
									{
										current4.LocalBounds.X -= shiftX;
									}
									if (vertical)
									{
										current4.LocalBounds.Y -= shiftY;
									}
									current4.SetLocalBounds(ref current4.LocalBounds);
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Same centring as AlignGroupsCenter, over a caller-given list that skips nulls and hidden
		/// items.
		/// </summary>
		internal void AlignButtonsCenter(G::List<MenuItem> items, bool horizontal, bool vertical)
		{
			if (items == null || items.Count == 0)
			{
				Log.Warning("No buttons");
				return;
			}
			float left = 0f;
			float top = 0f;
			float right = 0f;
			float bottom = 0f;
			bool found = false;
			using (G::List<MenuItem>.Enumerator enumerator = items.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					MenuItem current = enumerator.Current;
					if (current != null && current.IsVisible())
					{
						if (!found)
						{
							left = current.LocalBounds.X;
							right = current.LocalBounds.X + current.LocalBounds.W;
							top = current.LocalBounds.Y;
							bottom = current.LocalBounds.Y + current.LocalBounds.H;
						}
						else
						{
							if (current.LocalBounds.X < left)
							{
								left = current.LocalBounds.X;
							}
							if (current.LocalBounds.X + current.LocalBounds.W > right)
							{
								right = current.LocalBounds.X + current.LocalBounds.W;
							}
							if (current.LocalBounds.Y < top)
							{
								top = current.LocalBounds.Y;
							}
							if (current.LocalBounds.Y + current.LocalBounds.H > bottom)
							{
								bottom = current.LocalBounds.Y + current.LocalBounds.H;
							}
						}
						found = true;
					}
				}
			}
			if (!found)
			{
				return;
			}
			float shiftX = 0f;
			float shiftY = 0f;
			left += this.Bounds.X;
			top += this.Bounds.Y;
			right += this.Bounds.X;
			bottom += this.Bounds.Y;
			float centreX = this.Bounds.X + this.Bounds.W / 2f;
			float centreY = this.Bounds.Y + this.Bounds.H / 2f;
			// With a title bar, the vertical target is raised by half the title height.
			if (this.Options.ShowTitleBar)
			{
				this.GetStyle();
				centreY -= this.GetTitleBarHeight() / 2f;
			}
			if (horizontal)
			{
				float width = right - left;
				shiftX = centreX - width / 2f;
				shiftX = left - shiftX;
			}
			if (vertical)
			{
				float height = bottom - top;
				shiftY = centreY - height / 2f;
				shiftY = top - shiftY;
			}
			using (G::List<MenuItem>.Enumerator enumerator2 = items.GetEnumerator())
			{
				while (enumerator2.MoveNext())
				{
					MenuItem current2 = enumerator2.Current;
					if (current2 != null && current2.IsVisible())
					{
						if (horizontal)
						{
							current2.LocalBounds.X -= shiftX;
						}
						if (vertical)
						{
							current2.LocalBounds.Y -= shiftY;
						}
						current2.SetLocalBounds(ref current2.LocalBounds);
					}
				}
			}
		}
		internal void AlignButtonArrayCenter(MenuItem[] items, bool horizontal, bool vertical)
		{
			if (items == null)
			{
				return;
			}
			G::List<MenuItem> list = new G::List<MenuItem>();
			foreach (MenuItem item in items)
			{
				list.Add(item);
			}
			this.AlignButtonsCenter(list, horizontal, vertical);
		}
		/// <summary>
		/// Makes the gaps between consecutive visible items, in group then item order, equal to
		/// their average. Each item after the first is placed one average gap after the previous
		/// item's end. Fewer than three items leaves everything unchanged.
		/// </summary>
		internal void DistributeGroups(bool horizontal, bool vertical)
		{
			int count = 0;
			float gapX = 0f;
			float gapY = 0f;
			float lastRight = -1f;
			float lastBottom = -1f;
			using (G::List<ButtonGroup>.Enumerator enumerator = this.Groups.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ButtonGroup current = enumerator.Current;
					if (current.IsVisible())
					{
						using (G::List<MenuItem>.Enumerator enumerator2 = current.Items.GetEnumerator())
						{
							while (enumerator2.MoveNext())
							{
								MenuItem current2 = enumerator2.Current;
								if (current2.IsVisible() && current2.Container != null)
								{
									if (lastRight >= 0f)
									{
										gapX += current2.LocalBounds.X + current2.Container.Bounds.X - lastRight;
										gapY += current2.LocalBounds.Y + current2.Container.Bounds.Y - lastBottom;
									}
									lastRight = current2.LocalBounds.X + current2.Container.Bounds.X + current2.LocalBounds.W;
									lastBottom = current2.LocalBounds.Y + current2.Container.Bounds.Y + current2.LocalBounds.H;
									count++;
								}
							}
						}
					}
				}
			}
			// Example: items at X 0, 20 and 60, each 10 wide, give gaps 10 and 30, averaging 20;
			// the second item moves to 30 and the third stays at 60.
			if (count <= 2)
			{
				return;
			}
			// The average uses count - 1, the number of gaps between counted items.
			gapX /= (float)(count - 1);
			gapY /= (float)(count - 1);
			lastRight = -1f;
			using (G::List<ButtonGroup>.Enumerator enumerator3 = this.Groups.GetEnumerator())
			{
				while (enumerator3.MoveNext())
				{
					ButtonGroup current3 = enumerator3.Current;
					if (current3.IsVisible())
					{
						using (G::List<MenuItem>.Enumerator enumerator4 = current3.Items.GetEnumerator())
						{
							while (enumerator4.MoveNext())
							{
								MenuItem current4 = enumerator4.Current;
								if (current4.IsVisible() && current4.Container != null)
								{
									if (lastRight >= 0f)
									{
										if (horizontal)
										{
											current4.LocalBounds.X = lastRight + gapX - current4.Container.Bounds.X;
										}
										if (vertical)
										{
											current4.LocalBounds.Y = lastBottom + gapY - current4.Container.Bounds.Y;
										}
										current4.ApplyPosition();
									}
									lastRight = current4.LocalBounds.X + current4.Container.Bounds.X + current4.LocalBounds.W;
									lastBottom = current4.LocalBounds.Y + current4.Container.Bounds.Y + current4.LocalBounds.H;
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Same spacing rule as DistributeGroups, applied to a caller-given list in its own order.
		/// </summary>
		public void DistributeButtons(G::List<MenuItem> items, bool horizontal, bool vertical)
		{
			if (items == null || items.Count == 0)
			{
				Log.Warning("No buttons");
				return;
			}
			float gapX = 0f;
			float gapY = 0f;
			float lastRight = -1f;
			float lastBottom = -1f;
			int count = 0;
			using (G::List<MenuItem>.Enumerator enumerator = items.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					MenuItem current = enumerator.Current;
					if (current.IsVisible() && current.Container != null)
					{
						if (lastRight >= 0f)
						{
							gapX += current.LocalBounds.X + current.Container.Bounds.X - lastRight;
							gapY += current.LocalBounds.Y + current.Container.Bounds.Y - lastBottom;
						}
						lastRight = current.LocalBounds.X + current.Container.Bounds.X + current.LocalBounds.W;
						lastBottom = current.LocalBounds.Y + current.Container.Bounds.Y + current.LocalBounds.H;
						count++;
					}
				}
			}
			if (count <= 2)
			{
				return;
			}
			gapX /= (float)(count - 1);
			gapY /= (float)(count - 1);
			lastRight = -1f;
			using (G::List<MenuItem>.Enumerator enumerator2 = items.GetEnumerator())
			{
				while (enumerator2.MoveNext())
				{
					MenuItem current2 = enumerator2.Current;
					if (current2.IsVisible() && current2.Container != null)
					{
						if (lastRight >= 0f)
						{
							if (horizontal)
							{
								current2.LocalBounds.X = lastRight + gapX - current2.Container.Bounds.X;
							}
							if (vertical)
							{
								current2.LocalBounds.Y = lastBottom + gapY - current2.Container.Bounds.Y;
							}
							current2.ApplyPosition();
						}
						lastRight = current2.LocalBounds.X + current2.Container.Bounds.X + current2.LocalBounds.W;
						lastBottom = current2.LocalBounds.Y + current2.Container.Bounds.Y + current2.LocalBounds.H;
					}
				}
			}
		}
		/// <summary>
		/// Copies the array into a list and delegates, skipping a null array.
		/// </summary>
		internal void DistributeButtonArray(MenuItem[] items, bool horizontal, bool vertical)
		{
			if (items == null)
			{
				return;
			}
			G::List<MenuItem> list = new G::List<MenuItem>();
			foreach (MenuItem item in items)
			{
				list.Add(item);
			}
			this.DistributeButtons(list, horizontal, vertical);
		}
		/// <summary>
		/// Largest width among visible items in all groups; 0 when none are visible.
		/// </summary>
		public float GetWidestButton()
		{
			float widest = 0f;
			using (G::List<ButtonGroup>.Enumerator enumerator = this.Groups.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ButtonGroup current = enumerator.Current;
					using (G::List<MenuItem>.Enumerator enumerator2 = current.Items.GetEnumerator())
					{
						while (enumerator2.MoveNext())
						{
							MenuItem current2 = enumerator2.Current;
							if (current2.IsVisible())
							{
								if (widest == 0f || current2.GetWidth() > widest)
								{
									widest = current2.GetWidth();
								}
							}
						}
					}
				}
			}
			return widest;
		}
		/// <summary>
		/// Stacks rows from the top: each qualifying row gets a label line above a control line,
		/// with an optional extra control at the right. A row with all three buttons null adds 1.5
		/// section gaps as a spacer. If the stack reaches the view height less the title bar,
		/// controls are narrowed by the scroll bar width.
		/// </summary>
		public void LayoutRows(G::List<Window.ButtonRow> rows)
		{
			if (rows == null)
			{
				Log.AssertFail((Log.LogCategory)null);
				return;
			}
			if (this.Manager == null)
			{
				Log.Fault(null);
				return;
			}
			Screen.ItemStyle style = this.Manager.GetCurrentStyle();
			if (style == null)
			{
				return;
			}
			// Vertical spacings scale with the UI scale. The side margins and the gap between
			// controls are fixed at 20 and do not scale.
			float top = 15f * this.Manager.GetUiScale();
			float rowGap = 2f * this.Manager.GetUiScale();
			float sectionGap = 15f * this.Manager.GetUiScale();
			float labelHeight = 20f * this.Manager.GetUiScale();
			float controlHeight = style.RowHeight * this.Manager.GetUiScale();
			float sideMargin = 20f;
			float sideGap = 20f;
			float sideWidth = style.SideButtonWidth * this.Manager.GetUiScaleX();
			float scrollBarWidth = style.VerticalScrollBarWidth;
			float y = top;
			foreach (Window.ButtonRow row in rows)
			{
				if (row.MainButton != null && row.MainButton.IsVisible())
				{
					if (row.SideButton == null || row.SideButton.IsVisible())
					{
						// Only rows with a visible main button, a null or visible side button, and
						// alternate layout get placed; other rows with something visible are
						// logged as unexpected.
						if (row.UseAlternateLayout)
						{
							row.MainButton.SetAutoSize(false);
							if (row.SideButton != null)
							{
								row.SideButton.SetAutoSize(false);
							}
							if (row.ExtraSideButton != null)
							{
								row.ExtraSideButton.SetAutoSize(false);
							}
							Dimension mainBounds = row.MainButton.GetLocalBounds();
							mainBounds.Y = y;
							mainBounds.H = labelHeight;
							mainBounds.X = sideMargin;
							// The label is narrowed by the scroll bar width, while the control
							// below spans the full width between margins.
							mainBounds.W = (float)this.Manager.Camera.GetViewSize().W - sideMargin - sideMargin - scrollBarWidth;
							row.MainButton.SetLocalBounds(ref mainBounds);
							row.MainButton.SetAlignment(FontFace.Alignment.Left);
							y += labelHeight + rowGap;
							float right = mainBounds.Right;
							if (row.SideButton != null)
							{
								Dimension sideBounds = row.SideButton.GetBoundsCopy();
								sideBounds.Y = y;
								sideBounds.H = controlHeight;
								sideBounds.X = sideMargin;
								sideBounds.W = (float)this.Manager.Camera.GetViewSize().W - sideMargin - sideMargin;
								if (row.ExtraSideButton != null && row.ExtraSideButton.IsVisible())
								{
									sideBounds.W -= sideGap + sideWidth;
								}
								row.SideButton.SetLocalBounds(ref sideBounds);
								right = sideBounds.Right;
							}
							if (row.ExtraSideButton != null && row.ExtraSideButton.IsVisible())
							{
								Dimension extraBounds = row.ExtraSideButton.GetBoundsCopy();
								extraBounds.Y = y;
								extraBounds.H = controlHeight;
								extraBounds.X = right + sideGap;
								extraBounds.W = sideWidth;
								row.ExtraSideButton.SetLocalBounds(ref extraBounds);
							}
							y += controlHeight + sectionGap;
							continue;
						}
					}
				}
				// A row with all buttons present but hidden takes no space.
				if ((row.MainButton != null && row.MainButton.IsVisible()) || (row.SideButton != null && row.SideButton.IsVisible()) || (row.ExtraSideButton != null && row.ExtraSideButton.IsVisible()))
				{
					Log.Unexpected((Log.LogCategory)null);
				}
				else
				{
					if (row.MainButton == null && row.SideButton == null && row.ExtraSideButton == null)
					{
						y += sectionGap * 1.5f;
					}
				}
			}
			// Example at scale 1 with a row height of 40: one row ends at 15 + 22 + 40 + 15 = 92.
			if (y >= (float)this.Manager.Camera.GetViewSize().H - this.GetVisibleTitleBarHeight())
			{
				foreach (Window.ButtonRow row in rows)
				{
					if (row.SideButton != null && row.SideButton.IsVisible())
					{
						if (row.ExtraSideButton != null && row.ExtraSideButton.IsVisible())
						{
							Dimension sideBounds = row.SideButton.GetLocalBounds();
							sideBounds.W -= scrollBarWidth;
							row.SideButton.SetLocalBounds(ref sideBounds);
							Dimension extraBounds = row.ExtraSideButton.GetLocalBounds();
							extraBounds.X -= scrollBarWidth;
							row.ExtraSideButton.SetLocalBounds(ref extraBounds);
							continue;
						}
					}
					if (row.SideButton != null && row.SideButton.IsVisible())
					{
						Dimension sideBounds2 = row.SideButton.GetLocalBounds();
						sideBounds2.W -= scrollBarWidth;
						row.SideButton.SetLocalBounds(ref sideBounds2);
					}
				}
			}
		}
		/// <summary>
		/// Places the window's bottom edge a margin above the owner's area bottom, or the display
		/// bottom when the owner has no area. Example: bottom 600, margin 10, height 200 gives Y
		/// 390.
		/// </summary>
		public void AlignBottom(float margin = 0f)
		{
			if (this.Owner == null || this.Manager == null || this.Manager.Context == null || this.Manager.Context.Display == null)
			{
				Log.Fault(null);
				return;
			}
			Dimension area;
			if (this.GetOwnerWindows().HasArea)
			{
				area = this.GetOwnerWindows().Area;
			}
			else
			{
				area = new Dimension(0f, 0f, (float)this.Manager.Context.Display.GetSize().W, (float)this.Manager.Context.Display.GetSize().H);
			}
			this.SetPosition(this.Bounds.X, area.Bottom - margin - this.Bounds.H);
		}
	}
}
