namespace App.Pictures
{
	using System;
	using System.Collections.Generic;
	using Common;
	using Engine;
	using Microsoft.Xna.Framework;
	using Tutorials;

	/// <summary>
	/// One item of a window: its kind, state, texts and bindings, the input hooks the window calls
	/// and the controls override, and the setters pages use while building.
	/// </summary>
	public partial class MenuItem
	{
		public enum MenuItemKind
		{
			Label,
			Button,
			Selector,
			CheckBox,
			Dropdown,
			List,
			EditBox,
			Progress,
			TextBox,
			Extended,
			Hidden,
			TextPanel,
			ScrollingList,
			TextEntry,
			ColourPicker,
			Chart,
			Slider,
			Bdz = Label,
			Static = Label,
			BdZ = Button,
			BED = Selector,
			Display = Selector,
			BEc = CheckBox,
			BEC = Dropdown,
			BEd = List,
			ListBox = List,
			BEA = EditBox,
			BEe = Progress,
			BEH = TextBox,
			BEf = Extended,
			BEF = Hidden,
			ScrollingText = TextPanel
		}

		/// <summary>
		/// What kind of value an item writes when it changes.
		/// </summary>
		public enum BindingKind
		{
			None,
			BEi,
			BEJ,
			BEj,
			BEK,
			Colour,
			Float,
			Bool = BEi,
			SByte = BEJ,
			Byte = BEj,
			Int = BEK
		}

		/// <summary>
		/// Characters an edit box accepts.
		/// </summary>
		public enum bld
		{
			Any,
			BEQ,
			Digits = BEQ
		}

		/// <summary>
		/// What changed, passed to the page's handler.
		/// </summary>
		public class ChangeRecord
		{
			/// <summary>The item that changed.</summary>
			public MenuItem Bed;
			/// <summary>New checked state.</summary>
			public bool Beg;
			/// <summary>How a selection changed: 1 picked, 2 confirmed.</summary>
			public int BeI;
			/// <summary>A colour picker bar is still being dragged.</summary>
			public bool OpenPicker;
		}

		/// <summary>
		/// The value an item is bound to.
		/// </summary>
		public class BindingInfo
		{
			public BindingKind Kind;
			public BoolHolder BeN;
			public SByteHolder Ben;
			public ByteHolder BeO;
			public IntHolder Beo;
			public ColourRGBHolder ColourTarget;
			public FloatHolder FloatTarget;
			public int Maximum;

			public BindingKind Bem
			{
				get { return this.Kind; }
				set { this.Kind = value; }
			}
		}

		public delegate void ItemAction();
		public delegate void ClickHandler();
		public delegate void ContextClickHandler(WindowInput input, ChangeRecord change, int value, int sellIndex);
		/// <summary>Called after the item's value changed.</summary>
		public delegate void ValueHandler(MenuItem item);
		/// <summary>Draws extra content over the item.</summary>
		public delegate void ActivateHandler(MenuItem item, ref Dimension bounds, Renderer.ItemState state, object data);

		// State.
		public bool IsShown;
		public bool IsPressed;
		public bool IsEngaged;
		public bool IsHighlighted;
		public bool IsChecked;
		public bool IsRefreshing;
		/// <summary>Drawn at all (false when hidden).</summary>
		public bool IsUpdating;
		public bool NeedsRefresh;
		public bool HasOverrideColour;
		public bool ScalesWithScreen;
		/// <summary>Multi-line text.</summary>
		public bool UsesText;
		public bool UsesStateStyles;
		/// <summary>Text taken from the localized string SourceId.</summary>
		public bool IsSliced;
		public bool CanScrollBack;
		public bool CanScrollForward;
		public bool EditActive;
		public bool Passive;
		public bool ShrinkToFit;
		public bool AutoSize;

		// Look.
		/// <summary>Horizontal text inset.</summary>
		public float TextScale;
		public float ScaleX = 1f;
		public float ScaleY = 1f;
		private float baseScaleX = 1f;
		private float baseScaleY = 1f;
		public float BounceAmount;
		public float BounceScale = 1f;
		public float ScrollOffset;
		public int SliceMode;
		public int PrimaryLayer = -1;
		public int SecondaryLayer = -1;
		public Dimension SavedBounds;
		public Dimension SavedLayoutBounds;
		public Vector2 SavedScale;
		public ColourRGBA OverrideColour = new ColourRGBA(1f, 1f, 1f, 1f);
		public ColourRGBA BaseColour = new ColourRGBA(1f, 1f, 1f, 1f);
		public ColourRGBA? DimColour;
		/// <summary>Colours of the text lines marked "&lt;n&lt;", by n.</summary>
		internal ColourRGBA?[] TextSlots;
		public Renderer.ItemState? StateOverride;
		public WindowInput.StateStyleSet StateStyles = new WindowInput.StateStyleSet();
		public string TextureKey;

		// Content.
		public ButtonGroup Group;
		public LocalizedText[] Texts = new LocalizedText[2];
		internal RadioState Choices;
		public string TextKey;
		public Dimension LocalBounds;
		public BindingInfo Binding = new BindingInfo();
		public ActivateHandler OnActivate;
		public object ActivationData;
		internal ValueOptions Options;

		// Handlers.
		private ItemAction action;
		private ContextClickHandler contextHandler;
		private int contextValue;
		private int contextIndex;
		private bool contextKeys;
		private ValueHandler valueHandler;

		// Lists and edit boxes.
		private int selectionDepth;
		private int pendingMode;
		private Engine.StringHolder editTarget;
		private int editMaxLength;
		private string editAllowed;
		private bld editCharSet;
		private double caretTime;

		public MenuItem(WindowInput input, string id, ButtonGroup group, MenuItemKind kind, string textureKey, string text, float x, float y, float width, float height)
		{
			Log.Assert(input != null, "No mwin");
			this.Screen = input;
			this.Graphics = input != null ? input.Context : null;
			this.Id = id;
			this.Group = group;
			this.Container = group != null ? group.Owner : null;
			this.Kind = kind;
			this.IsShown = true;
			this.IsUpdating = true;
			this.ImageIndex = -1;
			this.SourceId = -1;
			this.Alignment = FontFace.Alignment.Center;
			WindowInput.ItemMetrics metrics = this.GetItemMetrics();
			this.TextScale = metrics.TextStyle;
			if (kind == MenuItemKind.Selector || kind == MenuItemKind.Dropdown)
			{
				this.CreateOptions();
			}
			if (kind == MenuItemKind.TextBox)
			{
				this.UsesText = true;
			}
			if (kind == MenuItemKind.Progress && input != null)
			{
				this.ResetRingDefaults();
			}
			this.SetTextureKey(textureKey);
			if (text != null)
			{
				this.Texts[0] = new LocalizedText(text);
			}
			this.LocalBounds = new Dimension(x, y, width, height);
			this.PlaceBounds();
			if (kind == MenuItemKind.Progress && this.Graphics != null && this.Graphics.GraphicsDevice != null)
			{
				this.RebuildMeshes();
			}
		}

		public MenuItem(WindowInput input, string id, ButtonGroup group, MenuItemKind kind, string textureKey, float x, float y, float width, float height) : this(input, id, group, kind, textureKey, null, x, y, width, height)
		{
		}

		//==================
		// Position and size.
		//==================

		/// <summary>
		/// Screen rectangle from the window-relative one, without re-layout.
		/// </summary>
		private void PlaceBounds()
		{
			if (this.Screen == null) return;
			this.Screen.PlaceItem(this, ref this.Bounds);
		}

		/// <summary>
		/// Recomputes the screen rectangle from LocalBounds and lays the item out again.
		/// </summary>
		public void ApplyPosition()
		{
			this.PlaceBounds();
			this.Layout();
		}
		public void bT() => this.ApplyPosition();
		public void bs() => this.ApplyPosition();

		public void SetLocalBounds(ref Dimension bounds)
		{
			this.LocalBounds = bounds;
			this.ApplyPosition();
			this.FitText();
		}
		public void SetArea(ref Dimension bounds) => this.SetLocalBounds(ref bounds);
		public void SetBounds(ref Dimension bounds) => this.SetLocalBounds(ref bounds);
		public void a(ref Dimension bounds) => this.SetLocalBounds(ref bounds);
		public void ApplyBounds(ref Dimension bounds) => this.SetLocalBounds(ref bounds);

		public void SetRect(float x, float y, float width, float height)
		{
			Dimension bounds = new Dimension(x, y, width, height);
			this.SetLocalBounds(ref bounds);
		}
		public void A(float x, float y, float width, float height) => this.SetRect(x, y, width, height);

		public Dimension Area => this.LocalBounds;

		public Dimension GetLocalBounds()
		{
			return this.LocalBounds;
		}

		/// <summary>
		/// A copy of the window-relative rectangle.
		/// </summary>
		public Dimension GetBoundsCopy()
		{
			return new Dimension(ref this.LocalBounds);
		}
		public Dimension GetBounds() => this.GetBoundsCopy();
		public Dimension s() => this.GetBoundsCopy();

		/// <summary>
		/// A copy of the screen rectangle.
		/// </summary>
		public Dimension GetScreenBounds()
		{
			return new Dimension(ref this.Bounds);
		}
		public Dimension x() => this.GetScreenBounds();

		/// <summary>
		/// Top-left corner on the screen.
		/// </summary>
		public Vector2 GetScreenPosition()
		{
			return new Vector2(this.Bounds.X, this.Bounds.Y);
		}
		public Vector2 y() => this.GetScreenPosition();

		public float GetX() => this.LocalBounds.X;
		public float t() => this.GetX();
		public float GetY() => this.LocalBounds.Y;
		public float GetTop() => this.GetY();
		public float U() => this.GetTop();
		public float GetWidth() => this.LocalBounds.W;
		public float u() => this.GetWidth();
		public float GetHeight() => this.LocalBounds.H;
		public float V() => this.GetHeight();
		public float GetRight() => this.LocalBounds.X + this.LocalBounds.W;
		public float GetBottom() => this.LocalBounds.Y + this.LocalBounds.H;
		public float W() => this.GetBottom();
		public float GetCentreY() => this.LocalBounds.Y + this.LocalBounds.H / 2f;

		public void SetX(float x)
		{
			Dimension bounds = this.GetBoundsCopy();
			bounds.X = x;
			this.SetLocalBounds(ref bounds);
		}
		public void b(float x) => this.SetX(x);

		public void SetWidth(float width)
		{
			Dimension bounds = this.GetBoundsCopy();
			bounds.W = width;
			this.SetLocalBounds(ref bounds);
		}
		public void c(float width) => this.SetWidth(width);

		/// <summary>
		/// Moves the item so its top is at y; the height stays.
		/// </summary>
		public void SetY(float y)
		{
			Dimension bounds = this.GetBoundsCopy();
			bounds.Y = y;
			this.SetLocalBounds(ref bounds);
		}
		public void MoveTop(float y) => this.SetY(y);
		public void C(float y) => this.SetY(y);

		public void SetHeight(float height)
		{
			Dimension bounds = this.GetBoundsCopy();
			bounds.H = height;
			this.SetLocalBounds(ref bounds);
		}

		public ButtonGroup GetGroup()
		{
			return this.Group;
		}

		public Window GetContainer()
		{
			return this.Container;
		}
		public Window o() => this.GetContainer();

		/// <summary>
		/// Gives every item the width of the widest one, each keeping its centre.
		/// </summary>
		public static void MatchWidths(List<MenuItem> items)
		{
			if (items == null) return;
			float widest = 0f;
			foreach (MenuItem item in items)
			{
				if (item != null && item.GetWidth() > widest) widest = item.GetWidth();
			}
			foreach (MenuItem item in items)
			{
				if (item == null) continue;
				Dimension bounds = item.GetBoundsCopy();
				bounds.X = bounds.X + bounds.W / 2f - widest / 2f;
				bounds.W = widest;
				item.SetLocalBounds(ref bounds);
			}
		}
		public static void A(List<MenuItem> items) => MenuItem.MatchWidths(items);

		/// <summary>
		/// Shrinks the text of every item that is wider than the item less the margin, and keeps
		/// it shrunk to fit when the item is laid out again.
		/// </summary>
		public static void FitTexts(List<MenuItem> items, float margin)
		{
			if (items == null) return;
			foreach (MenuItem item in items)
			{
				if (item == null || item.Screen == null) continue;
				item.SetShrinkToFit(true);
				float width = item.Screen.TextWidthToLayout(item.MeasureText());
				float room = item.GetWidth() - margin;
				if (width <= room || room <= 0f) continue;
				item.ScaleX *= room / width;
				item.ScaleY *= room / width;
			}
		}
		public static void A(List<MenuItem> items, float margin) => MenuItem.FitTexts(items, margin);

		//==================
		// State.
		//==================

		public bool IsVisible()
		{
			return this.IsUpdating;
		}
		public bool l() => this.IsVisible();

		public bool IsHidden()
		{
			return !this.IsUpdating;
		}
		public bool M() => this.IsHidden();

		public void SetHidden(bool hidden)
		{
			if (this.IsUpdating == !hidden) return;
			this.IsUpdating = !hidden;
			if (hidden && this.IsEngaged)
			{
				this.Disengage();
			}
			if (this.Screen != null) this.Screen.Redraw();
		}
		public void SetVisible(bool visible) => this.SetHidden(!visible);
		public void B(bool visible) => this.SetVisible(visible);
		public void Hide() => this.SetHidden(true);
		public void ae() => this.Hide();
		public void Show() => this.SetHidden(false);
		public void L() => this.Show();

		/// <summary>
		/// Usable: enabled itself and in an enabled window.
		/// </summary>
		public bool IsEnabled()
		{
			return this.Container == null || this.Container.Enabled;
		}

		/// <summary>
		/// Enables (opens) or disables (closes, drawn dimmed) the item.
		/// </summary>
		public void SetEnabled(bool enabled)
		{
			if (enabled)
			{
				if (this.DimColour.HasValue) this.HasOverrideColour = false;
				this.OpenItem();
			}
			else
			{
				if (this.DimColour.HasValue)
				{
					this.OverrideColour = this.DimColour.Value;
					this.HasOverrideColour = true;
				}
				this.CloseItem();
				this.OnDeactivate();
			}
			if (this.Choices != null) this.UpdateArrows();
		}
		public void A(bool enabled) => this.SetEnabled(enabled);
		public void ay() => this.SetEnabled(false);

		public bool IsHovered()
		{
			return this.IsEngaged;
		}

		internal virtual bool IsFocusable()
		{
			return !this.Passive && this.Kind != MenuItemKind.Label;
		}

		public void SetPassive(bool passive)
		{
			this.Passive = passive;
			if (passive && this.IsEngaged) this.Disengage();
		}

		/// <summary>
		/// True when the item is drawn, open and enabled.
		/// </summary>
		internal bool k()
		{
			return this.IsUpdating && this.IsShown && this.IsEnabled();
		}

		/// <summary>
		/// True when the item is part of a shown window on an input.
		/// </summary>
		internal bool aQ()
		{
			return this.IsUpdating && this.Screen != null && this.Container != null && this.Container.IsShown();
		}

		/// <summary>
		/// Needs clipping: has text.
		/// </summary>
		internal bool bU()
		{
			return this.A(0);
		}

		/// <summary>
		/// True when the item has a title (its first text line).
		/// </summary>
		public bool HasTitle()
		{
			return this.A(0);
		}
		public bool HasHeader() => this.HasTitle();

		/// <summary>
		/// Makes the item its window's default button and puts the focus on it.
		/// </summary>
		public void Focus()
		{
			if (this.Container == null) return;
			this.Container.SetFocusedButton(this);
			this.Container.FocusButton(this);
		}
		public void aF() => this.Focus();

		/// <summary>
		/// True when this is the back (hide) button of its window.
		/// </summary>
		public bool IsBackButton()
		{
			return this.Container != null && this.Container.IsHideButton(this);
		}
		public bool aI() => this.IsBackButton();

		public bool IsExtraButton()
		{
			return this.Container != null && this.Container.IsExtraButton(this);
		}
		public bool ai() => this.IsExtraButton();

		public bool IsEditing()
		{
			return this.EditActive;
		}

		/// <summary>
		/// True while the item keeps the keys and pointer for itself: editing, dragging a list or
		/// with its drop-down open.
		/// </summary>
		public bool IsCapturingInput()
		{
			return this.EditActive || this.IsCapturing();
		}

		internal bool CanHandleInput()
		{
			return this.Screen != null && this.IsUpdating && this.IsShown && this.IsEnabled() && !this.Passive;
		}
		internal bool CanHandleKeys() => this.CanHandleInput();

		internal bool CanHover()
		{
			return this.CanHandleInput() && this.Container != null;
		}
		internal bool CanTrackMouse() => this.CanHover();

		internal bool HasFocus()
		{
			return this.IsEngaged && this.CanHandleInput();
		}
		internal bool CanScroll() => this.HasFocus();

		internal bool CanActivate()
		{
			return this.IsUpdating && this.IsEnabled();
		}

		public bool IsDragging()
		{
			return this.TouchState != 0;
		}

		/// <summary>
		/// Sets the fade-in highlight, 0..1, shown as a bounce.
		/// </summary>
		public void SetHighlight(float amount)
		{
			this.BounceAmount = amount;
			this.IsHighlighted = amount > 0f;
		}

		/// <summary>
		/// Sets the item's alpha (tint alpha, used to fade it).
		/// </summary>
		public void SetAlpha(float alpha)
		{
			if (!this.HasTint)
			{
				this.Tint = new ColourRGBA(1f, 1f, 1f, 1f);
				this.HasTint = true;
			}
			this.Tint.A = alpha;
		}
		public void e(float alpha) => this.SetAlpha(alpha);

		/// <summary>
		/// The pressed look for one frame (a window's title buttons), or none.
		/// </summary>
		internal void SubmitRect(TextureIds.RenderArgs? state)
		{
			this.StateOverride = (Renderer.ItemState?)state;
		}

		//==================
		// Texts and look.
		//==================

		public string Text
		{
			get { return this.Texts[0] != null ? this.Texts[0].GetText() : null; }
		}

		/// <summary>
		/// True if text line index is set and not empty.
		/// </summary>
		internal bool A(int index)
		{
			if (index < 0 || index >= this.Texts.Length) return false;
			return TextExtensions.HasText(this.Texts[index]);
		}

		public void SetText(string text)
		{
			this.TextKey = null;
			this.Texts[0] = text != null ? new LocalizedText(text) : null;
			this.NeedsRefresh = true;
			this.FitText();
		}
		public void SetTitle(string text) => this.SetText(text);
		public void SetHint(string text) => this.SetText(text);
		public void A(string text) => this.SetText(text);
		public void B(string text) => this.SetText(text);

		/// <summary>
		/// The second text line (drawn under the first); null clears it.
		/// </summary>
		public void SetSecondLine(string text)
		{
			this.Texts[1] = text != null ? new LocalizedText(text) : null;
			this.NeedsRefresh = true;
		}
		public void b(string text) => this.SetSecondLine(text);

		public void SetText(LocalizedText text)
		{
			this.TextKey = null;
			this.Texts[0] = text;
			this.NeedsRefresh = true;
			this.FitText();
		}
		public void A(LocalizedText text) => this.SetText(text);

		/// <summary>
		/// Shows the localized text of a key; false (text unchanged) if the key is unknown.
		/// </summary>
		public bool SetTextKey(string key)
		{
			if (string.IsNullOrEmpty(key))
			{
				this.TextKey = null;
				return false;
			}
			if (Localizer.FindIndex(key) < 0)
			{
				return false;
			}
			this.TextKey = key;
			this.Texts[0] = Localizer.Get(key);
			this.NeedsRefresh = true;
			this.FitText();
			return true;
		}
		public bool SetHelpKey(string key) => this.SetTextKey(key);
		public bool C(string key) => this.SetTextKey(key);

		public void ClearText()
		{
			this.TextKey = null;
			this.Texts[0] = null;
			this.Texts[1] = null;
			this.NeedsRefresh = true;
		}

		/// <summary>
		/// Fetches the texts again after a change of language.
		/// </summary>
		public void RefreshText()
		{
			if (!string.IsNullOrEmpty(this.TextKey))
			{
				this.Texts[0] = Localizer.Get(this.TextKey);
			}
			if (this.Choices != null) this.BE();
			this.NeedsRefresh = true;
			this.FitText();
		}

		public void SetFont(string key)
		{
			if (this.Screen == null || this.Screen.Fonts == null) return;
			this.ImageIndex = this.Screen.Fonts.FindFontIndex(key, true);
			this.FitText();
		}
		public void SetFontKey(string key) => this.SetFont(key);
		public void SetGroupName(string key) => this.SetFont(key);
		public void a(string key) => this.SetFont(key);

		/// <summary>
		/// Text colour.
		/// </summary>
		public void SetColour(float red, float green, float blue, float alpha)
		{
			this.BaseColour = new ColourRGBA(red, green, blue, alpha);
		}
		public void SetTint(float red, float green, float blue, float alpha) => this.SetColour(red, green, blue, alpha);
		public void B(float red, float green, float blue, float alpha) => this.SetColour(red, green, blue, alpha);

		public void SetColour(ref ColourRGBA? colour)
		{
			if (colour.HasValue)
			{
				this.BaseColour = colour.Value;
			}
			else
			{
				this.BaseColour = new ColourRGBA(1f, 1f, 1f, 1f);
			}
		}

		/// <summary>
		/// Text colour from a colour and an alpha.
		/// </summary>
		public void SetTextColour(ColourRGB colour, float alpha)
		{
			this.BaseColour = new ColourRGBA(colour.R, colour.G, colour.B, alpha);
		}
		public void A(ColourRGB colour, float alpha) => this.SetTextColour(colour, alpha);

		/// <summary>
		/// Colour of the text lines marked "&lt;slot&lt;" (slots 1..9); the last value is not used.
		/// </summary>
		public void SetTextSlotColour(int slot, ColourRGB colour, float alpha, float unused)
		{
			if (slot < 1 || slot > 9)
			{
				Log.e("Bad text colour slot " + slot.ToString() + " for " + this.Id);
				return;
			}
			if (this.TextSlots == null) this.TextSlots = new ColourRGBA?[10];
			this.TextSlots[slot] = new ColourRGBA(colour.R, colour.G, colour.B, alpha);
		}
		public void A(int slot, ColourRGB colour, float alpha, float unused) => this.SetTextSlotColour(slot, colour, alpha, unused);

		/// <summary>
		/// Tints the item's box (null: no tint).
		/// </summary>
		public void SetOverrideColour(ref ColourRGB? colour)
		{
			if (!colour.HasValue)
			{
				this.HasOverrideColour = false;
				return;
			}
			this.OverrideColour = new ColourRGBA(colour.Value.R, colour.Value.G, colour.Value.B, 1f);
			this.HasOverrideColour = true;
		}
		public void a(ref ColourRGB? colour) => this.SetOverrideColour(ref colour);

		/// <summary>
		/// Colour of the item while disabled.
		/// </summary>
		public void SetDimColour(float red, float green, float blue, float alpha)
		{
			this.DimColour = new ColourRGBA(red, green, blue, alpha);
			if (!this.IsShown)
			{
				this.OverrideColour = this.DimColour.Value;
				this.HasOverrideColour = true;
			}
		}

		public void SetTextScale(float scaleX, float scaleY)
		{
			this.baseScaleX = scaleX;
			this.baseScaleY = scaleY;
			this.ScaleX = scaleX;
			this.ScaleY = scaleY;
			this.FitText();
		}
		public void B(float scaleX, float scaleY) => this.SetTextScale(scaleX, scaleY);

		public void GetTextScale(out float scaleX, out float scaleY)
		{
			scaleX = this.ScaleX;
			scaleY = this.ScaleY;
		}

		public void SetAlignment(FontFace.Alignment alignment)
		{
			this.Alignment = alignment;
		}
		public void A(FontFace.Alignment alignment) => this.SetAlignment(alignment);

		/// <summary>
		/// Shrinks the text scale when the text is wider than the item.
		/// </summary>
		public void SetShrinkToFit(bool shrink)
		{
			this.ShrinkToFit = shrink;
			this.FitText();
		}
		public void SetAutoFit(bool shrink) => this.SetShrinkToFit(shrink);
		public void D(bool shrink) => this.SetShrinkToFit(shrink);

		public void SetAutoSize(bool autoSize)
		{
			this.AutoSize = autoSize;
			this.FitText();
		}

		/// <summary>
		/// Applies shrink-to-fit: the text scale goes back to the one set, and is reduced when the
		/// text is wider than the item less its insets.
		/// </summary>
		private void FitText()
		{
			this.ScaleX = this.baseScaleX;
			this.ScaleY = this.baseScaleY;
			if (!this.ShrinkToFit && !this.AutoSize) return;
			if (this.Screen == null || this.UsesText || !this.A(0)) return;
			if (this.GetImage() == null) return;
			float width = this.Screen.TextWidthToLayout(this.MeasureText());
			float room = this.Bounds.W - this.TextScale * 2f;
			if (width <= 0f || room <= 0f || width <= room) return;
			float factor = room / width;
			this.ScaleX *= factor;
			if (this.ShrinkToFit) this.ScaleY *= factor;
		}

		public void SetTextureKey(string key)
		{
			this.TextureKey = key;
			if (this.Screen == null || this.Screen.Painter == null)
			{
				this.PrimaryLayer = -1;
				return;
			}
			this.PrimaryLayer = this.Screen.Painter.GetTextureIndex(key);
		}

		public void ClearTexture()
		{
			this.TextureKey = null;
			this.PrimaryLayer = -1;
		}

		//==================
		// Actions and changes.
		//==================

		public void SetAction(MenuItem.ItemAction action)
		{
			this.action = action;
		}

		/// <summary>
		/// Sends the item's changes to a handler with two fixed values instead of to the page.
		/// </summary>
		public void SetContextHandler(MenuItem.ContextClickHandler handler, int value, int sellIndex, bool handleKeys)
		{
			this.contextHandler = handler;
			this.contextValue = value;
			this.contextIndex = sellIndex;
			this.contextKeys = handleKeys;
		}
		public void SetContextClickHandler(MenuItem.ContextClickHandler handler, int value, int sellIndex, bool handleKeys) => this.SetContextHandler(handler, value, sellIndex, handleKeys);
		public void SetHandler(MenuItem.ContextClickHandler handler, int value, int sellIndex, bool handleKeys) => this.SetContextHandler(handler, value, sellIndex, handleKeys);

		/// <summary>
		/// True when a change would reach someone: the item's own handler or action, or (unless
		/// ownOnly) the page of its window.
		/// </summary>
		internal bool CanRaiseChange(bool ownOnly)
		{
			if (this.contextHandler != null || this.action != null || this.valueHandler != null) return true;
			if (ownOnly) return false;
			return this.Container != null && this.Container.GetStateHandler(false) != null;
		}
		internal bool h(bool ownOnly) => this.CanRaiseChange(ownOnly);

		public ChangeRecord CreateChangeRecord()
		{
			ChangeRecord record = new ChangeRecord();
			record.Bed = this;
			record.Beg = this.IsChecked;
			return record;
		}
		internal ChangeRecord Bp() => this.CreateChangeRecord();
		public ChangeRecord GetChangeRecord() => this.CreateChangeRecord();

		/// <summary>
		/// Reports a change: to the item's own handler if it has one, else to its window's page.
		/// </summary>
		internal void RaiseChange(ChangeRecord record)
		{
			if (record == null) record = this.CreateChangeRecord();
			this.Invalidate();
			if (this.Binding.Kind == BindingKind.Colour)
			{
				this.RaiseColourChanged();
			}
			if (this.valueHandler != null)
			{
				this.valueHandler(this);
			}
			if (this.contextHandler != null)
			{
				this.contextHandler(this.Screen, record, this.contextValue, this.contextIndex);
				return;
			}
			if (this.Container != null && this.Container.GetStateHandler(false) != null)
			{
				this.Container.GetStateHandler(true).HandleButton(this, record);
			}
		}
		internal void A(ChangeRecord record) => this.RaiseChange(record);

		/// <summary>
		/// Presses the item: runs its action, else reports it as changed.
		/// </summary>
		public void Activate(ChangeRecord record)
		{
			if (!this.IsEnabled()) return;
			if (this.action != null)
			{
				this.action();
				return;
			}
			this.RaiseChange(record != null ? record : this.CreateChangeRecord());
		}

		public void Invalidate()
		{
			this.NeedsRefresh = true;
			if (this.Screen != null) this.Screen.Redraw();
		}
		internal void bvz() => this.Invalidate();

		//==================
		// Bindings.
		//==================

		internal bool A(BoolHolder holder)
		{
			if (holder == null) return false;
			this.Binding.Kind = BindingKind.BEi;
			this.Binding.BeN = holder;
			return true;
		}

		internal bool A(SByteHolder holder)
		{
			if (holder == null) return false;
			this.Binding.Kind = BindingKind.BEJ;
			this.Binding.Ben = holder;
			return true;
		}

		internal bool A(ByteHolder holder)
		{
			if (holder == null) return false;
			this.Binding.Kind = BindingKind.BEj;
			this.Binding.BeO = holder;
			return true;
		}

		internal bool A(IntHolder holder, int maximum)
		{
			if (holder == null) return false;
			this.Binding.Kind = BindingKind.BEK;
			this.Binding.Beo = holder;
			this.Binding.Maximum = maximum;
			return true;
		}

		public void BindColour(ColourRGBHolder holder)
		{
			this.Binding.ColourTarget = holder;
			this.Binding.Kind = holder != null ? BindingKind.Colour : BindingKind.None;
		}

		internal void A(ValueOptions options)
		{
			this.Options = options;
		}

		/// <summary>
		/// Sets the selection (or checked state) from a value and reports later changes to a
		/// handler.
		/// </summary>
		public void SetValue<T>(T value, MenuItem.ValueHandler handler, bool notify)
		{
			this.valueHandler = null;
			if (this.Kind == MenuItemKind.CheckBox)
			{
				this.ApplyValue(value, notify);
			}
			else
			{
				this.SetSelectedIndex(MenuItem.ValueToIndex(value), notify ? 1 : 0);
			}
			this.valueHandler = handler;
		}
		public void a<T>(T value, MenuItem.ValueHandler handler, bool notify) => this.SetValue(value, handler, notify);

		private static int ValueToIndex<T>(T value)
		{
			object boxed = value;
			if (boxed is bool) return (bool)boxed ? 1 : 0;
			if (boxed == null) return 0;
			return Convert.ToInt32(boxed);
		}

		//==================
		// Selectors, drop-downs and lists: entries and selection.
		//==================

		/// <summary>
		/// Entries from a localized list key.
		/// </summary>
		public void SetListKey(int count, string key)
		{
			if (count <= 0 || string.IsNullOrEmpty(key))
			{
				Log.e("Bad list " + key + " for " + this.Id);
				return;
			}
			LocalizedText[] texts = new LocalizedText[count];
			for (int i = 0; i < count; i++)
			{
				texts[i] = Localizer.GetListItem(key, i);
			}
			if (this.IsList())
			{
				this.SetListSource(count, this.Paging.SelectedIndex, null);
				this.Paging.Texts = texts;
				return;
			}
			this.SetTexts(count, texts);
		}
		public void a(int count, string key) => this.SetListKey(count, key);
		public void B(int count, string key) => this.SetListKey(count, key);

		public void a(string[] strings)
		{
			if (this.IsList())
			{
				this.SetListSource(strings != null ? strings.Length : 0, this.Paging.SelectedIndex, null);
				this.Paging.Strings = strings;
				return;
			}
			this.SetStrings(strings);
		}

		public void a(int count, WindowInput.bno callback) => this.A(count, callback);
		public void A(int count, WindowInput.bno callback)
		{
			if (this.IsList())
			{
				this.SetListSource(count, this.Paging.SelectedIndex, callback);
				return;
			}
			this.SetCallback(count, callback);
		}

		/// <summary>
		/// Fills a list: count entries whose texts come from the callback, one selected (-1 for
		/// none).
		/// </summary>
		public void SetListSource(int count, int selected, WindowInput.bno callback)
		{
			if (!this.IsList())
			{
				this.SetCallback(count, callback);
				this.SetSelectedIndex(selected, 0);
				return;
			}
			this.ClearItems();
			this.Paging.Texts = null;
			this.Paging.Strings = null;
			this.Paging.TextProvider = null;
			this.Paging.StringProvider = callback != null ? new Func<int, MenuItem, string>((i, item) => callback(i, item)) : null;
			this.Paging.ItemCount = count < 0 ? 0 : count;
			this.Paging.SelectedIndex = selected < count ? selected : -1;
			this.Paging.ScrollPosition = 0f;
			this.UpdateScrollBar();
			this.ScrollToSelection();
			this.Invalidate();
		}
		public void A(int count, int selected, WindowInput.bno callback) => this.SetListSource(count, selected, callback);

		/// <summary>
		/// Text of entry index of a selector, drop-down or list.
		/// </summary>
		public string GetEntryText(int index)
		{
			if (this.IsList()) return this.GetItemString(index);
			if (this.Choices == null || index < 0 || index >= this.Choices.BEw) return null;
			if (this.Choices.BEX != null) return this.Choices.BEX(index, this);
			if (this.Choices.BEY != null && index < this.Choices.BEY.Length) return TextExtensions.TextOrNull(this.Choices.BEY[index]);
			if (this.Choices.BEy != null && index < this.Choices.BEy.Length) return this.Choices.BEy[index];
			return null;
		}

		/// <summary>
		/// Shows the selected entry as the item's text.
		/// </summary>
		internal void BE()
		{
			if (this.Choices == null) return;
			string text = this.GetEntryText(this.Choices.BEW);
			this.Texts[0] = text != null ? new LocalizedText(text) : null;
			this.NeedsRefresh = true;
		}

		public int GetEntryCount()
		{
			if (this.IsList()) return this.Paging.ItemCount;
			return this.Choices != null ? this.Choices.BEw : 0;
		}

		/// <summary>
		/// Selected entry, -1 for none.
		/// </summary>
		public int GetSelectedIndex()
		{
			if (this.IsList()) return this.Paging.SelectedIndex;
			if (this.Choices == null) return -1;
			return this.Choices.BEW;
		}
		public int BF() => this.GetSelectedIndex();
		public int Br() => this.GetSelectedIndex();
		public int bA() => this.GetSelectedIndex();
		public sbyte BG() => (sbyte)this.GetSelectedIndex();
		public sbyte BS() => (sbyte)this.GetSelectedIndex();
		public bool Bf() => this.GetSelectedIndex() > 0;

		/// <summary>
		/// Number of selected entries (0 or 1).
		/// </summary>
		public int GetSelectedCount()
		{
			return this.GetSelectedIndex() >= 0 ? 1 : 0;
		}
		public int bB() => this.GetSelectedCount();

		/// <summary>
		/// Entry index of selection number n.
		/// </summary>
		public int GetSelected(int n)
		{
			if (n != 0) return -1;
			return this.GetSelectedIndex();
		}
		public int E(int n) => this.GetSelected(n);

		/// <summary>
		/// Selects an entry; notify 1 reports the change when the selection changed.
		/// </summary>
		public void SetSelectedIndex(int index, int notify)
		{
			if (this.IsList())
			{
				this.BeginSelection(1);
				this.SelectIndex(index, 1, 2);
				if (notify == 0) this.pendingMode = 0;
				this.CommitSelection(1);
				return;
			}
			if (this.Choices == null)
			{
				Log.h(null);
				return;
			}
			if (index < 0 || index >= this.Choices.BEw)
			{
				Log.e("Bad index " + index.ToString() + " for " + this.Id);
				return;
			}
			bool changed = this.Choices.BEW != index;
			this.Choices.BEW = index;
			this.BE();
			this.UpdateArrows();
			if (notify != 0 && changed && this.CanRaiseChange(false))
			{
				ChangeRecord record = this.CreateChangeRecord();
				record.BeI = 1;
				this.RaiseChange(record);
			}
			else
			{
				this.Invalidate();
			}
		}
		public void A(int index, int notify) => this.SetSelectedIndex(index, notify);
		public void A(int index, bool notify) => this.SetSelectedIndex(index, notify ? 1 : 0);
		public void A(bool value, int notify) => this.SetSelectedIndex(value ? 1 : 0, notify);
		public void b(int index) => this.SetSelectedIndex(index, 0);
		public void c(int index) => this.SetSelectedIndex(index, 0);
		public void e(bool value) => this.SetSelectedIndex(value ? 1 : 0, 0);
		public void E(bool showArrows) => this.SetOptionChecked(showArrows, false);

		/// <summary>
		/// Steps a selector by delta entries, wrapping when it is set to.
		/// </summary>
		private bool StepSelection(int delta)
		{
			if (this.Choices == null || this.Choices.BEw <= 0) return false;
			int index = this.Choices.BEW + delta;
			if (index < 0) index = this.Choices.BEz ? this.Choices.BEw - 1 : 0;
			if (index >= this.Choices.BEw) index = this.Choices.BEz ? 0 : this.Choices.BEw - 1;
			if (index == this.Choices.BEW) return false;
			this.SetSelectedIndex(index, 1);
			if (this.Screen != null) this.Screen.Notify(WindowInput.FeedbackKind.Select);
			return true;
		}

		/// <summary>
		/// Opens or closes a drop-down's list.
		/// </summary>
		internal void b(bool open, bool redraw)
		{
			if (this.Choices == null) return;
			if (this.Choices.IsOpen == open) return;
			this.Choices.IsOpen = open;
			this.Choices.Bea = -1;
			if (redraw) this.Invalidate();
		}

		public bool IsDropdownOpen()
		{
			return this.Choices != null && this.Choices.IsOpen;
		}
		public bool Bt() => this.IsDropdownOpen();

		/// <summary>
		/// Screen bottom of the item with its open drop-down list.
		/// </summary>
		public float GetDropdownBottom()
		{
			float bottom = this.Bounds.Y + this.Bounds.H;
			if (this.Choices != null && this.Choices.IsOpen) bottom += this.Bounds.H * this.Choices.BEw;
			return bottom;
		}

		private Dimension GetDropdownEntryRect(int index)
		{
			return new Dimension(this.Bounds.X, this.Bounds.Y + this.Bounds.H * (index + 1), this.Bounds.W, this.Bounds.H);
		}

		/// <summary>
		/// Per frame for a drop-down: tracks the entry under the pointer; true while open.
		/// </summary>
		internal bool BV()
		{
			if (this.Choices == null || !this.Choices.IsOpen) return false;
			int over = -1;
			for (int i = 0; i < this.Choices.BEw; i++)
			{
				Dimension rect = this.GetDropdownEntryRect(i);
				if (this.Screen.IsPointerInside(ref rect, null)) over = i;
			}
			if (over != this.Choices.Bea)
			{
				this.Choices.Bea = over;
				this.Screen.Redraw();
			}
			return true;
		}

		//==================
		// Lists.
		//==================

		/// <summary>
		/// True for the kinds that show a scrolling list of entries.
		/// </summary>
		public bool IsList()
		{
			return this.Kind == MenuItemKind.List || this.Kind == MenuItemKind.ScrollingList;
		}

		/// <summary>
		/// Draws the list rows in view.
		/// </summary>
		internal void DrawListRows()
		{
			this.DrawItems();
		}

		/// <summary>
		/// Starts a selection change; the change is reported by CommitSelection.
		/// </summary>
		private void BeginSelection(int depth)
		{
			this.selectionDepth += depth;
		}

		/// <summary>
		/// Ends a selection change; true when a change was reported.
		/// </summary>
		private bool CommitSelection(int depth)
		{
			this.selectionDepth -= depth;
			if (this.selectionDepth > 0) return false;
			this.selectionDepth = 0;
			int mode = this.pendingMode;
			this.pendingMode = 0;
			if (mode == 0) return false;
			this.Invalidate();
			if (this.CanRaiseChange(false))
			{
				ChangeRecord record = this.CreateChangeRecord();
				record.BeI = mode;
				this.RaiseChange(record);
			}
			return true;
		}

		/// <summary>
		/// Selects list entry index (clamped). Mode 1 picks, 2 confirms; scroll other than 0
		/// brings the entry into view.
		/// </summary>
		private void SelectIndex(int index, int mode, int scroll)
		{
			if (this.Paging.ItemCount <= 0) return;
			if (index < 0) index = 0;
			if (index >= this.Paging.ItemCount) index = this.Paging.ItemCount - 1;
			if (index != this.Paging.SelectedIndex || mode == 2)
			{
				if (mode > this.pendingMode) this.pendingMode = mode;
			}
			this.Paging.SelectedIndex = index;
			if (scroll != 0) this.ScrollToSelection();
			if (this.selectionDepth == 0)
			{
				this.CommitSelection(0);
			}
		}
		public void A(int index, int mode, int scroll) => this.SelectIndex(index, mode, scroll);

		private void ClampScroll()
		{
			float max = this.Paging.ItemCount - this.Paging.ItemsPerPage;
			if (max < 0f) max = 0f;
			if (this.Paging.ScrollPosition > max) this.Paging.ScrollPosition = max;
			if (this.Paging.ScrollPosition < 0f) this.Paging.ScrollPosition = 0f;
		}

		/// <summary>
		/// First list row in view (may be fractional).
		/// </summary>
		public float GetScrollPosition()
		{
			return this.Paging.ScrollPosition;
		}
		public float bc() => this.GetScrollPosition();

		public void SetScrollPosition(float position)
		{
			this.Paging.ScrollPosition = position;
			this.ClampScroll();
			this.UpdateScrollBar();
			this.Invalidate();
		}
		public void h(int position) => this.SetScrollPosition(position);

		public void ScrollToSelection()
		{
			int selected = this.Paging.SelectedIndex;
			if (selected < 0) return;
			if (selected < this.Paging.ScrollPosition)
			{
				this.Paging.ScrollPosition = selected;
			}
			else if (selected >= this.Paging.ScrollPosition + this.Paging.ItemsPerPage)
			{
				this.Paging.ScrollPosition = selected - this.Paging.ItemsPerPage + 1;
			}
			this.ClampScroll();
			this.UpdateScrollBar();
		}
		public void bF() => this.ScrollToSelection();

		/// <summary>
		/// Rows per page, the text column width and the scroll bar from the item's size.
		/// </summary>
		private void UpdateScrollBar()
		{
			WindowInput.ItemMetrics metrics = this.GetItemMetrics();
			float lineHeight = metrics.LineHeight * (this.Container != null ? this.Container.ScaleY() : 1f);
			int perPage = lineHeight > 0f ? (int)(this.Bounds.H / lineHeight) : 1;
			this.Paging.ItemsPerPage = perPage < 1 ? 1 : perPage;
			this.Paging.HasScrollBar = this.Paging.ItemCount > this.Paging.ItemsPerPage;
			float barWidth = this.Paging.HasScrollBar ? metrics.ScrollBarWidth : 0f;
			this.Paging.ScrollBar.ContentWidth = this.Bounds.W - barWidth;
			this.Paging.ScrollBar.BarX = this.Bounds.X + this.Paging.ScrollBar.ContentWidth;
			float thumb = this.Bounds.H;
			if (this.Paging.HasScrollBar) thumb = this.Bounds.H * this.Paging.ItemsPerPage / this.Paging.ItemCount;
			if (thumb < barWidth) thumb = barWidth;
			this.Paging.ScrollBar.ThumbHeight = thumb;
			this.Paging.ScrollBar.ThumbTop = this.GetScrollThumbTop();
			this.Paging.ScrollBar.ThumbBottom = this.Paging.ScrollBar.ThumbTop + thumb;
		}

		private float GetScrollThumbTop()
		{
			float range = this.Paging.ItemCount - this.Paging.ItemsPerPage;
			if (range <= 0f) return this.Bounds.Y;
			float position = this.Paging.ScrollPosition;
			if (position < 0f) position = 0f;
			if (position > range) position = range;
			return this.Bounds.Y + (this.Bounds.H - this.Paging.ScrollBar.ThumbHeight) * position / range;
		}

		/// <summary>
		/// Scroll position for a thumb centred at y.
		/// </summary>
		private float ThumbToScroll(float y)
		{
			float travel = this.Bounds.H - this.Paging.ScrollBar.ThumbHeight;
			float range = this.Paging.ItemCount - this.Paging.ItemsPerPage;
			if (travel <= 0f || range <= 0f) return 0f;
			float position = (y - this.Paging.ScrollBar.ThumbHeight / 2f - this.Bounds.Y) / travel * range;
			if (position < 0f) position = 0f;
			if (position > range) position = range;
			return position;
		}

		private void GetTextOrigin(out float offset, out float limit, float padding)
		{
			offset = this.Bounds.X;
			limit = this.Bounds.Y + this.Bounds.H - padding;
		}

		/// <summary>
		/// Text of list entry index, from whichever source is set.
		/// </summary>
		private string GetItemString(int index)
		{
			if (index < 0 || index >= this.Paging.ItemCount) return null;
			if (this.Paging.TextProvider != null) return TextExtensions.TextOrNull(this.Paging.TextProvider(index, this));
			if (this.Paging.StringProvider != null) return this.Paging.StringProvider(index, this);
			if (this.Paging.Texts != null && index < this.Paging.Texts.Length) return TextExtensions.TextOrNull(this.Paging.Texts[index]);
			if (this.Paging.Strings != null && index < this.Paging.Strings.Length) return this.Paging.Strings[index];
			if (this.Paging.UseSourceTexts && this.SourceId >= 0) return TextExtensions.TextOrNull(Localizer.GetListEntry(this.SourceId, index));
			return null;
		}

		/// <summary>
		/// Limits how fast a held stick repeats; true when a step may be taken now.
		/// </summary>
		private bool AcceptAxisRepeat(bool step)
		{
			if (this.Screen == null) return true;
			double now = this.Screen.Clock.Time;
			if (now - this.Paging.LastAxisTime < 0.2) return false;
			if (step) this.Paging.LastAxisTime = now;
			return true;
		}

		/// <summary>
		/// First and last list rows in view; false when none.
		/// </summary>
		public bool GetVisibleRows(out int first, out int last)
		{
			first = (int)this.Paging.ScrollPosition;
			last = first + this.Paging.ItemsPerPage;
			if (last >= this.Paging.ItemCount) last = this.Paging.ItemCount - 1;
			if (first < 0) first = 0;
			return this.Paging.ItemCount > 0 && last >= first;
		}
		public bool A(out int first, out int last) => this.GetVisibleRows(out first, out last);

		/// <summary>
		/// Screen rectangle of list row index, or null if it is not in view.
		/// </summary>
		public Dimension? GetRowRect(int index)
		{
			if (this.Paging.ItemsPerPage <= 0) return null;
			float lineHeight = this.Bounds.H / this.Paging.ItemsPerPage;
			float y = this.Bounds.Y + (index - this.Paging.ScrollPosition) * lineHeight;
			if (y + lineHeight <= this.Bounds.Y || y >= this.Bounds.Y + this.Bounds.H) return null;
			return new Dimension(this.Bounds.X, y, this.Paging.ScrollBar.ContentWidth, lineHeight);
		}
		public Dimension? F(int index) => this.GetRowRect(index);

		/// <summary>
		/// Clips drawing to the item (ended by EndClip); false if there is nothing to draw in.
		/// </summary>
		public bool BeginClip() => this.SubmitDraw();
		public bool aw() => this.BeginClip();
		public void EndClip() => this.FlushLayout();
		public void ax() => this.EndClip();

		//==================
		// Edit boxes.
		//==================

		/// <summary>
		/// Makes the item edit a string: entered text goes to the holder.
		/// </summary>
		public void SetEditTarget(Engine.StringHolder target, int maxLength, string allowed, bld charSet)
		{
			this.editTarget = target;
			this.editMaxLength = maxLength;
			this.editAllowed = allowed;
			this.editCharSet = charSet;
			this.SetText(target != null ? target.Get() : "");
		}

		public void BeginEdit()
		{
			if (this.EditActive) return;
			this.EditActive = true;
			this.caretTime = this.Screen != null ? this.Screen.Clock.Time : 0.0;
			this.Invalidate();
		}

		/// <summary>
		/// Ends editing; how 1 confirms (Enter), 0 ends by leaving the item. The text goes to the
		/// bound holder and the change is reported.
		/// </summary>
		public void EndEdit(int how)
		{
			if (!this.EditActive) return;
			this.EditActive = false;
			if (this.editTarget != null) this.editTarget.Set(this.Text ?? "");
			ChangeRecord record = this.CreateChangeRecord();
			record.BeI = how == 1 ? 2 : 1;
			if (this.CanRaiseChange(false)) this.RaiseChange(record);
			else this.Invalidate();
		}

		private bool AcceptsCharacter(char c)
		{
			if (this.editCharSet == bld.BEQ && (c < '0' || c > '9')) return false;
			if (!string.IsNullOrEmpty(this.editAllowed) && this.editAllowed.IndexOf(c) < 0) return false;
			return c >= ' ' && c <= '~';
		}

		/// <summary>
		/// Keys while editing: characters are added, Delete (Backspace) deletes, Accept or Confirm ends.
		/// </summary>
		private bool HandleEditKey(InputCommand command)
		{
			if (!this.EditActive)
			{
				if (command == InputCommand.Accept || command == InputCommand.Confirm || command == InputCommand.Activate)
				{
					this.BeginEdit();
					return true;
				}
				return false;
			}
			string text = this.Text ?? "";
			if (command == InputCommand.Accept || command == InputCommand.Confirm)
			{
				this.EndEdit(1);
				return true;
			}
			if (command == InputCommand.Delete)
			{
				if (text.Length > 0) this.Texts[0] = new LocalizedText(text.Substring(0, text.Length - 1));
				this.Invalidate();
				return true;
			}
			int code = command == InputCommand.Activate ? ' ' : (int)command;
			if (code >= 0 && code < 128)
			{
				char c = (char)code;
				if (c >= 'A' && c <= 'Z' && this.Graphics != null && !this.Graphics.IsShiftDown()) c = char.ToLowerInvariant(c);
				if (!this.AcceptsCharacter(c)) return true;
				if (this.editMaxLength > 0 && text.Length >= this.editMaxLength) return true;
				this.Texts[0] = new LocalizedText(text + c);
				this.Invalidate();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Per frame for an edit box: true while editing (the caret blinks).
		/// </summary>
		internal bool CD()
		{
			return this.EditActive;
		}

		/// <summary>
		/// Edit box content: the text, with a caret while editing.
		/// </summary>
		internal void CF()
		{
			if (!this.EditActive)
			{
				this.DrawBody();
				return;
			}
			LocalizedText saved = this.Texts[0];
			bool caretOn = ((int)((this.Screen.Clock.Time - this.caretTime) * 2.0) % 2) == 0;
			this.Texts[0] = new LocalizedText((this.Text ?? "") + (caretOn ? "_" : " "));
			this.DrawBody();
			this.Texts[0] = saved;
		}

		/// <summary>
		/// An edit box lost the pointer: a text drag ends.
		/// </summary>
		internal void Cg()
		{
			this.TouchState = 0;
		}

		/// <summary>
		/// Any item lost the pointer: the pressed look ends.
		/// </summary>
		internal void BL()
		{
			this.IsPressed = false;
			this.ClearPointerOver();
		}

		//==================
		// Drawing by kind.
		//==================

		/// <summary>
		/// Drop-down box: the background and an arrow cell on the right.
		/// </summary>
		internal void E(Renderer.ItemState state)
		{
			this.DrawInBounds(state);
			float cell = this.Bounds.H;
			if (cell > this.Bounds.W / 2f) return;
			this.DrawArrowCell(this.Bounds.X + this.Bounds.W - cell, this.Bounds.Y, cell, this.Bounds.H, this.Choices != null && this.Choices.IsOpen ? "^" : "v");
		}

		/// <summary>
		/// Drop-down content: the selected entry, left of the arrow cell.
		/// </summary>
		internal void BW()
		{
			float cell = this.Bounds.H <= this.Bounds.W / 2f ? this.Bounds.H : 0f;
			this.Bounds.W -= cell;
			this.DrawBody();
			this.Bounds.W += cell;
		}

		/// <summary>
		/// Open drop-down list, drawn over everything after the windows.
		/// </summary>
		internal void e(Renderer.ItemState state)
		{
			if (this.Choices == null || !this.Choices.IsOpen || this.Screen == null || this.Screen.Painter == null) return;
			ColourRGBA? tint = null;
			if (this.HasTint) tint = this.Tint;
			FontFace font = this.GetImage();
			for (int i = 0; i < this.Choices.BEw; i++)
			{
				Dimension rect = this.GetDropdownEntryRect(i);
				Renderer.ItemState entryState = i == this.Choices.Bea ? Renderer.ItemState.Highlighted : (i == this.Choices.BEW ? Renderer.ItemState.Pressed : Renderer.ItemState.Normal);
				this.Screen.Painter.DrawBox(this.PrimaryLayer >= 0 ? this.PrimaryLayer : this.Screen.Painter.GetTextureIndex("MWIN_TEXBUT_DEFAULT"), entryState, rect.X, rect.Y, rect.W, rect.H, tint);
				if (font != null)
				{
					this.DrawImageLayer();
					this.Screen.DrawText(this.ImageIndex, this.Alignment, this.TextScale, rect.X, rect.Y, rect.W, rect.H, null, new LocalizedText(this.GetEntryText(i) ?? ""), false, true, this.ShowsShadow);
				}
			}
		}

		/// <summary>
		/// Selector: the background and the arrows that apply.
		/// </summary>
		internal void c(Renderer.ItemState state)
		{
			this.DrawInBounds(state);
			float cell = this.GetItemMetrics().BhD * (this.Container != null ? this.Container.ScaleX() : 1f);
			if (this.CanScrollBack) this.DrawArrowCell(this.Bounds.X, this.Bounds.Y, cell, this.Bounds.H, "<");
			if (this.CanScrollForward) this.DrawArrowCell(this.Bounds.X + this.Bounds.W - cell, this.Bounds.Y, cell, this.Bounds.H, ">");
		}

		/// <summary>
		/// Selector content: the selected entry between the arrow cells.
		/// </summary>
		internal void BH()
		{
			float cell = this.GetItemMetrics().BhD * (this.Container != null ? this.Container.ScaleX() : 1f);
			this.Bounds.X += cell;
			this.Bounds.W -= cell * 2f;
			this.DrawBody();
			this.Bounds.X -= cell;
			this.Bounds.W += cell * 2f;
		}

		private void DrawArrowCell(float x, float y, float width, float height, string arrow)
		{
			if (this.Screen == null || this.Screen.Painter == null) return;
			ColourRGBA? tint = null;
			if (this.HasTint) tint = this.Tint;
			this.Screen.Painter.DrawBox(this.Screen.Painter.GetTextureIndex("MWIN_TEXBUT_DEFAULT"), Renderer.ItemState.Highlighted, x, y, width, height, tint);
			if (this.GetImage() == null) return;
			this.DrawImageLayer();
			this.Screen.DrawText(this.ImageIndex, FontFace.Alignment.Center, 0f, x, y, width, height, null, new LocalizedText(arrow), false, true, false);
		}

		/// <summary>
		/// List: the background, the selected row and the scroll bar.
		/// </summary>
		internal void F(Renderer.ItemState state)
		{
			this.DrawInBounds(state);
			if (this.Screen == null || this.Screen.Painter == null) return;
			this.UpdateScrollBar();
			ColourRGBA? tint = null;
			if (this.HasTint) tint = this.Tint;
			Dimension? row = this.GetRowRect(this.Paging.SelectedIndex);
			if (row.HasValue && this.Paging.SelectedIndex >= 0)
			{
				this.Screen.Painter.DrawBox(this.Screen.Painter.GetTextureIndex("MWIN_TEXBUT_DEFAULT"), Renderer.ItemState.Highlighted, row.Value.X, row.Value.Y, row.Value.W, row.Value.H, tint);
			}
			if (this.Paging.HasScrollBar)
			{
				PageSettings.ScrollBarLayout bar = this.Paging.ScrollBar;
				float width = this.Bounds.X + this.Bounds.W - bar.BarX;
				this.Screen.Painter.DrawBox(this.Screen.Painter.GetTextureIndex(TextureIds.TextureSlot.VerticalTrack), Renderer.ItemState.Normal, bar.BarX, this.Bounds.Y, width, this.Bounds.H, tint);
				this.Screen.Painter.DrawBox(this.Screen.Painter.GetTextureIndex(TextureIds.TextureSlot.VerticalThumb), Renderer.ItemState.Normal, bar.BarX, bar.ThumbTop, width, bar.ThumbHeight, tint);
			}
		}

		//==================
		// Input hooks. Each slot is a chain of virtual methods: the window calls the first name,
		// each default calls the next, and the controls override the name they use.
		//==================

		// Button, bool(sbyte button, bool down, byte clicks, bool touch): HandleInput -> HandleClick
		// -> HandleMouseButton -> HandleMouseButton(sbyte, bool, byte).
		internal virtual bool HandleInput(sbyte button, bool down, byte clicks, bool touch) { return this.HandleClick(button, down, clicks, touch); }
		internal virtual bool HandleClick(sbyte button, bool down, byte clicks, bool touch) { return this.HandleMouseButton(button, down, clicks, touch); }
		internal virtual bool HandleMouseButton(sbyte button, bool down, byte clicks, bool touch) { return this.HandleMouseButton(button, down, clicks); }

		/// <summary>
		/// A pointer button on the item: false when the item takes no input now, else the kind's
		/// behaviour (buttons press on down and act on release over them, check boxes toggle,
		/// selectors step, drop-downs open and pick, lists select and scroll, edit boxes edit).
		/// </summary>
		internal bool HandleMouseButton(sbyte button, bool down, byte clicks)
		{
			if (!this.CanHandleInput()) return false;
			switch (this.Kind)
			{
				case MenuItemKind.Button:
					return this.PressButton(button, down);
				case MenuItemKind.CheckBox:
					this.IsPressed = down && button == 0;
					this.SyncFromSByte(button, !down);
					return true;
				case MenuItemKind.Selector:
					if (button != 0) return true;
					if (down) return true;
					if (this.Screen.PointerPosition.X < this.Bounds.X + this.Bounds.W / 3f) this.StepSelection(-1);
					else this.StepSelection(1);
					return true;
				case MenuItemKind.Dropdown:
					return this.ClickDropdown(button, down);
				case MenuItemKind.List:
				case MenuItemKind.ScrollingList:
					if (down && clicks >= 2 && button == 0) return this.SelectAndConfirm(button);
					this.HandleClick(button, down);
					return true;
				case MenuItemKind.EditBox:
				case MenuItemKind.TextEntry:
					if (button == 0 && !down) this.BeginEdit();
					return true;
			}
			return true;
		}
		internal bool HandleClick(sbyte button, bool down, byte clicks) => this.HandleMouseButton(button, down, clicks);
		internal bool AcceptsInput(sbyte button, bool down, byte clicks) => this.HandleMouseButton(button, down, clicks);

		private bool PressButton(sbyte button, bool down)
		{
			if (button != 0) return true;
			if (down)
			{
				this.IsPressed = true;
				this.Screen.Redraw();
				return true;
			}
			if (this.IsPressed && this.IsEngaged)
			{
				this.IsPressed = false;
				this.Screen.PlayCue(WindowInput.AudioCue.Click);
				this.Activate(this.CreateChangeRecord());
				return true;
			}
			this.IsPressed = false;
			return true;
		}

		private bool ClickDropdown(sbyte button, bool down)
		{
			if (this.Choices == null) return false;
			if (button != 0 || down) return true;
			if (!this.Choices.IsOpen)
			{
				this.b(true, true);
				return true;
			}
			this.BV();
			int picked = this.Choices.Bea;
			this.b(false, true);
			if (picked >= 0)
			{
				this.SetSelectedIndex(picked, 1);
				this.Screen.Notify(WindowInput.FeedbackKind.Select);
			}
			return true;
		}

		// Key, bool(InputCommand): HandleCommand -> HandleKey -> HandleKey(InputCommand, bool).
		internal bool HandleCommand(InputCommand command) { return this.HandleKey(command); }
		internal virtual bool HandleKey(InputCommand command) { return this.HandleKey(command, false); }

		/// <summary>
		/// A key for the item; handled true means a control already used it.
		/// </summary>
		internal bool HandleKey(InputCommand command, bool handled)
		{
			if (handled) return true;
			if (!this.CanHandleKeys()) return false;
			if (this.contextHandler != null && this.contextKeys && command == InputCommand.Activate)
			{
				this.RaiseChange(this.CreateChangeRecord());
				return true;
			}
			switch (this.Kind)
			{
				case MenuItemKind.CheckBox:
					return this.HandleInput(command);
				case MenuItemKind.List:
				case MenuItemKind.ScrollingList:
					if (command == InputCommand.Accept || command == InputCommand.Activate) command = InputCommand.Confirm;
					return this.HandleNavigationKey(command);
				case MenuItemKind.EditBox:
				case MenuItemKind.TextEntry:
					return this.HandleEditKey(command);
				case MenuItemKind.Selector:
					if (command == InputCommand.PageUp) return this.StepSelection(-1);
					if (command == InputCommand.PageDown || command == InputCommand.Activate) return this.StepSelection(1);
					return false;
				case MenuItemKind.Dropdown:
					if (this.Choices == null) return false;
					if (command == InputCommand.Activate || command == InputCommand.Accept || command == InputCommand.Confirm)
					{
						if (this.Choices.IsOpen && this.Choices.Bea >= 0) this.SetSelectedIndex(this.Choices.Bea, 1);
						this.b(!this.Choices.IsOpen, true);
						return true;
					}
					if (this.Choices.IsOpen && (command == InputCommand.Up || command == InputCommand.Down))
					{
						int next = this.Choices.Bea + (command == InputCommand.Up ? -1 : 1);
						if (next >= 0 && next < this.Choices.BEw) this.Choices.Bea = next;
						this.Invalidate();
						return true;
					}
					return false;
				case MenuItemKind.Button:
					if (command == InputCommand.Activate)
					{
						this.Screen.PlayCue(WindowInput.AudioCue.Click);
						this.Activate(this.CreateChangeRecord());
						return true;
					}
					return false;
			}
			return false;
		}

		/// <summary>
		/// A key released over the item; items act on presses only.
		/// </summary>
		internal bool HandleCommandUp(InputCommand command)
		{
			return false;
		}

		// Pad event, bool(InputEvent): HandleAction -> HandleMessage -> the kind's handling.
		internal bool HandleAction(WindowInput.InputEvent input) { return this.HandleMessage(input); }
		internal virtual bool HandleMessage(WindowInput.InputEvent input)
		{
			if (input == null || !this.CanHandleKeys()) return false;
			switch (this.Kind)
			{
				case MenuItemKind.CheckBox:
					return this.HandleEvent(input);
				case MenuItemKind.List:
				case MenuItemKind.ScrollingList:
					if (input.Code == WindowInput.InputCode.LeftStickY || input.Code == WindowInput.InputCode.RightStickY) return this.HandleAxis(input.Value);
					return this.HandleNavigation(input);
				case MenuItemKind.Selector:
					if (input.Code == WindowInput.InputCode.LeftShoulder || input.Code == WindowInput.InputCode.RightShoulder)
					{
						if (input.Pressed) this.StepSelection(input.Code == WindowInput.InputCode.LeftShoulder ? -1 : 1);
						return true;
					}
					return false;
				case MenuItemKind.Button:
				case MenuItemKind.EditBox:
				case MenuItemKind.TextEntry:
				case MenuItemKind.Dropdown:
					if (input.Code == WindowInput.InputCode.ButtonA)
					{
						if (input.Pressed) return this.HandleKey(InputCommand.Activate, false) || this.HandleKey(InputCommand.Accept, false);
						return true;
					}
					return false;
			}
			return false;
		}

		// Wheel, bool(float): HandleWheel -> HandleScroll -> HandleScrollWheel -> lists scroll.
		internal bool HandleWheel(float delta) { return this.HandleScroll(delta); }
		internal virtual bool HandleScroll(float delta) { return this.HandleScrollWheel(delta); }
		internal virtual bool HandleScrollWheel(float delta)
		{
			if (!this.CanScroll()) return false;
			if (this.IsList()) return this.ScrollByDelta(delta);
			if (this.Kind == MenuItemKind.Selector) return this.StepSelection(delta > 0f ? -1 : 1);
			return false;
		}

		// Pointer move while active, bool(): ContinueDrag -> ActivateScrollbar -> HandleMouseMove
		// -> lists drag.
		internal bool ContinueDrag()
		{
			this.UpdateHover();
			return this.ActivateScrollbar();
		}
		internal virtual bool ActivateScrollbar() { return this.HandleMouseMove(); }
		internal virtual bool HandleMouseMove()
		{
			if (!this.CanTrackMouse()) return false;
			if (this.IsList()) return this.HandleDrag();
			if (this.Kind == MenuItemKind.Dropdown) return this.BV();
			return false;
		}

		// Cancel a drag, void(): CancelDrag -> EndDrag -> the press ends.
		internal void CancelDrag() { this.EndDrag(); }
		internal virtual void EndDrag()
		{
			this.ResetPress();
			this.IsPressed = false;
		}

		// Capturing the pointer, bool(): IsCapturing -> IsAnyScrollbarActive -> IsScrolling.
		internal bool IsCapturing() { return this.IsAnyScrollbarActive(); }
		internal virtual bool IsAnyScrollbarActive() { return this.IsScrolling(); }
		internal virtual bool IsScrolling()
		{
			return this.TouchState != 0 || (this.Kind == MenuItemKind.Dropdown && this.Choices != null && this.Choices.IsOpen);
		}

		// Re-layout after the bounds changed, void(): Layout -> OnLayoutChanged -> LayoutScrollbars.
		internal virtual void Layout() { this.OnLayoutChanged(); }
		internal virtual void OnLayoutChanged() { this.LayoutScrollbars(); }
		internal virtual void LayoutScrollbars()
		{
			if (this.IsList())
			{
				this.UpdateScrollBar();
				this.ClampScroll();
			}
			else if (this.Kind == MenuItemKind.Progress && this.Graphics != null && this.Graphics.GraphicsDevice != null)
			{
				this.RebuildMeshes();
			}
			this.FitText();
		}

		// Resets, each control's own (ResetState is in the first part).
		public virtual void Reset()
		{
			this.ResetState();
		}
		public virtual void ResetToDefault()
		{
			this.ResetState();
		}

		// Textures of the controls' own.
		internal virtual bool CreateTextures()
		{
			return this.Screen != null && this.Screen.IsReady();
		}
		internal virtual void DisposeTextures()
		{
			this.ClearRings();
		}

		/// <summary>Hook: a colour binding changed.</summary>
		internal virtual void RaiseColourChanged()
		{
		}
		/// <summary>Hook: the pointer moved over the active item; true to keep the hover.</summary>
		internal virtual bool UpdateHover()
		{
			return false;
		}
		/// <summary>Hook: the item lost the pointer.</summary>
		internal virtual void ClearPointerOver()
		{
		}
		/// <summary>Hook: the item was disabled.</summary>
		internal virtual void OnDeactivate()
		{
		}
	}
}
