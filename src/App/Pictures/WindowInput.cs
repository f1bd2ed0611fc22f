namespace App.Pictures
{
	using System;
	using System.Collections.Generic;
	using Common;
	using Engine;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;
	using Tutorials;
	using MWindow = App.Pictures.Window;

	/// <summary>
	/// The window manager: it owns the painter, fonts and metrics, lays items out on the 640x480
	/// layout, draws the shown windows, routes pointer, keys and pad events to the window and item
	/// under the pointer or in focus, and opens the pages of its context by state key (with a
	/// history to go back through) and the dialogs.
	/// </summary>
	public partial class WindowInput
	{
		/// <summary>
		/// Zoom and pan of the window area (phones zoom into the layout; on a desktop it is 1:1).
		/// Also the screen factors items read as Ww.
		/// </summary>
		public class ViewCamera
		{
			private WindowInput input;
			public float ScaleX = 1f;
			public float ScaleY = 1f;
			public float OffsetX;
			public float OffsetY;

			public ViewCamera(WindowInput input)
			{
				this.input = input;
			}

			public float HeightScale => this.ScaleY;
			public float tQ => this.ScaleX;
			public float tr => this.ScaleY;
			public Vector2 tP => new Vector2(this.ScaleX, this.ScaleY);
			/// <summary>A second clip target (none: items clip with the input's own).</summary>
			public ScissorStack tv => null;

			public ISize GetViewSize()
			{
				return new ISize(DisplayMetrics.LogicalWidth, DisplayMetrics.LogicalHeight);
			}

			/// <summary>
			/// Brings a point of the layout into focus: the pointer moves there, so the item under it
			/// takes the hover.
			/// </summary>
			public void CentreOn(ref Vector2 point)
			{
				this.input.MovePointerTo(point);
			}

			public void CentreOnPoint(float x, float y)
			{
				Vector2 point = new Vector2(x, y);
				this.CentreOn(ref point);
			}
		}

		/// <summary>
		/// The clip rectangle on the layout that items set while they draw: text drawn while it is
		/// set is cut to it.
		/// </summary>
		public class ScissorStack
		{
			private WindowInput input;
			private Dimension? rect;

			public ScissorStack(WindowInput input)
			{
				this.input = input;
			}

			/// <summary>True when points need no turning for the device orientation.</summary>
			public bool aS()
			{
				ContentLoader loader = this.input.Context.Graphics;
				return loader == null || loader.aS();
			}

			/// <summary>Sets the clip.</summary>
			public void A(Dimension rect)
			{
				this.rect = rect;
			}

			/// <summary>Sets the clip for an upside-down screen: the rectangle is turned a half turn.</summary>
			public void a(Dimension rect)
			{
				this.rect = new Dimension(DisplayMetrics.LogicalWidth - rect.X - rect.W, DisplayMetrics.LogicalHeight - rect.Y - rect.H, rect.W, rect.H);
			}

			public void a(float x, float y, float width, float height) => this.a(new Dimension(x, y, width, height));

			/// <summary>True while a clip is set.</summary>
			public bool n()
			{
				return this.rect.HasValue;
			}

			/// <summary>Clears the clip.</summary>
			public void m()
			{
				this.rect = null;
			}

			public Dimension? Top()
			{
				return this.rect;
			}
		}

		/// <summary>
		/// The renderer's shared batch as items use it around pictures drawn directly.
		/// </summary>
		public class DrawBatch
		{
			private WindowInput input;
			private bool direct;

			public DrawBatch(WindowInput input)
			{
				this.input = input;
			}

			private ContentLoader Loader => this.input.Context.Graphics;

			public bool SupportsClipping()
			{
				return this.input.D();
			}

			/// <summary>True while text is being gathered in the shared batch.</summary>
			public bool IsDeferred()
			{
				return this.Loader != null && this.Loader.AreSpritesActive();
			}
			public bool IsActive() => this.IsDeferred();

			/// <summary>Draws what the batch holds, so a picture drawn now lies over it.</summary>
			public void SetDirect(bool direct)
			{
				this.direct = direct;
				if (direct && this.Loader != null) this.Loader.FlushSprites();
			}

			public void Restart(bool unused)
			{
				if (this.Loader != null) this.Loader.BeginSprites();
			}

			public void Finish()
			{
				if (this.Loader != null) this.Loader.FlushSprites();
			}

			public void UseDefaultBlend()
			{
				if (this.Loader != null) this.Loader.ResetBlendMode();
			}

			public void SetBlendMode(ContentLoader.BlendMode mode)
			{
				if (this.Loader != null) this.Loader.SetBlendMode(mode);
			}
		}

		/// <summary>
		/// The renderer's matrix stack.
		/// </summary>
		public class TransformStack
		{
			private WindowInput input;

			public TransformStack(WindowInput input)
			{
				this.input = input;
			}

			public void Push()
			{
				if (this.input.Context.Graphics != null) this.input.Context.Graphics.PushMatrix();
			}

			public void Pop()
			{
				if (this.input.Context.Graphics != null) this.input.Context.Graphics.PopMatrix();
			}

			public void Translate(float x, float y, float z)
			{
				if (this.input.Context.Graphics == null) return;
				Matrix matrix = Matrix.CreateTranslation(x, y, z);
				this.input.Context.Graphics.MultiplyMatrix(ref matrix);
			}
		}

		/// <summary>
		/// The screen the windows are shown on.
		/// </summary>
		public class ScreenInfo
		{
			private WindowInput input;

			public ScreenInfo(WindowInput input)
			{
				this.input = input;
			}

			/// <summary>Size in pixels.</summary>
			public ISize GetSize()
			{
				if (this.input.Context.Display != null) return this.input.Context.Display.GetSize();
				return new ISize(DisplayMetrics.LogicalWidth, DisplayMetrics.LogicalHeight);
			}

			/// <summary>True when the screen has a size to draw on.</summary>
			public bool IsValid()
			{
				ISize size = this.GetSize();
				return size.W > 0 && size.H > 0;
			}
		}

		/// <summary>
		/// Time of the current frame.
		/// </summary>
		public class FrameClock
		{
			public double Time;
			public float Delta;
		}

		public GameContext Context;
		public Renderer Painter;
		public FontManager Fonts;
		public ColourMetrics Colours = new ColourMetrics();
		public RingStyle Style = new RingStyle();
		public ChartTheme Theme = new ChartTheme();
		public ItemStyle[] Styles;
		public ItemMetrics[] MetricsTable;
		public Vector2[] LayoutSizes;
		public ViewCamera Camera;
		public ScissorStack WX;
		public DrawBatch Batch;
		public TransformStack Transform;
		public ScreenInfo Window;
		public FrameClock Clock = new FrameClock();
		/// <summary>Pointer position on the layout.</summary>
		public Vector2 Pointer;
		/// <summary>Where focus movement measures from when nothing is focused.</summary>
		public Vector2 CursorPosition;
		/// <summary>The item a group is drawing (for its marked text colours).</summary>
		internal MenuItem DrawingItem;

		private Context context;
		private Desktop defaultDesktop;
		private List<Desktop> desktops = new List<Desktop>();
		private bool on;
		private bool effectsEnabled = true;
		private bool redrawNeeded = true;
		private double suppressUntil;
		private ManagedTexture fillTexture;
		private int lastButton = -1;
		private double lastButtonTime;
		private Vector2 lastButtonPosition;
		private Bg music;
		private bool musicPlaying;

		public WindowInput(GameContext context)
		{
			Log.Assert(context != null, "No program");
			this.Context = context;
			this.Painter = new Renderer(this);
			this.Fonts = new FontManager(context, this);
			// Pages name the shared main font "Main"; the standard font is the main font too.
			this.Fonts.TryAddMainFont();
			this.Fonts.AddMainFont("Main");
			this.Styles = new ItemStyle[5];
			this.MetricsTable = new ItemMetrics[5];
			this.LayoutSizes = new Vector2[5];
			for (int i = 0; i < 5; i++)
			{
				this.Styles[i] = new ItemStyle();
				this.MetricsTable[i] = new ItemMetrics();
				this.LayoutSizes[i] = new Vector2(DisplayMetrics.LogicalWidth, DisplayMetrics.LogicalHeight);
			}
			// Phones are used with fingers: taller rows and bigger title buttons.
			for (int i = (int)GameContext.Layout.PhonePortrait; i <= (int)GameContext.Layout.TabletLandscape; i++)
			{
				this.Styles[i].RowHeight = 40f;
				this.Styles[i].TitleBarHeight = 34f;
				this.Styles[i].TitleButtonSize = new Vector2(80f, 30f);
				this.MetricsTable[i].LineHeight = 32f;
				this.MetricsTable[i].ScrollBarWidth = 22f;
			}
			this.Camera = new ViewCamera(this);
			this.WX = new ScissorStack(this);
			this.Batch = new DrawBatch(this);
			this.Transform = new TransformStack(this);
			this.Window = new ScreenInfo(this);
		}

		// Names the pages and items use for the same objects.
		public GameContext Device => this.Context;
		public Renderer wH => this.Painter;
		public Renderer Renderer => this.Painter;
		public Renderer Skin => this.Painter;
		public Renderer Textures => this.Painter;
		public FontManager wh => this.Fonts;
		public ColourMetrics we => this.Colours;
		public ViewCamera Ww => this.Camera;
		public ref Vector2 PointerPosition => ref this.Pointer;
		public Vector2 PointerPos => this.Pointer;

		//==================
		// Context, desktops and layout.
		//==================

		/// <summary>
		/// Makes a context the one whose pages are shown; its desktop becomes the default.
		/// </summary>
		internal void SetContext(Context context)
		{
			this.context = context;
			this.defaultDesktop = context.GetOwnerDesktop();
			if (!this.desktops.Contains(this.defaultDesktop)) this.desktops.Add(this.defaultDesktop);
		}

		public Context GetContext()
		{
			return this.context;
		}
		public Context g() => this.GetContext();

		public Desktop GetDefaultDesktop()
		{
			return this.defaultDesktop;
		}
		public Desktop L() => this.GetDefaultDesktop();

		public GameContext.Layout GetLayout()
		{
			GameContext.Layout layout = this.Context.GetOrientation(GameContext.Layout.Unset);
			if ((int)layout < 0 || (int)layout >= 5) return GameContext.Layout.Desktop;
			return layout;
		}
		public GameContext.Layout B() => this.GetLayout();
		public GameContext.Layout GetMetricsIndex() => this.GetLayout();

		/// <summary>
		/// The screen mode the windows are shown in.
		/// </summary>
		public ScreenInfo GetMode()
		{
			return this.Window;
		}

		public ItemMetrics CurrentMetrics()
		{
			return this.MetricsTable[(int)this.GetLayout()];
		}
		public ItemMetrics k() => this.CurrentMetrics();

		public ItemStyle GetCurrentStyle()
		{
			return this.Styles[(int)this.GetLayout()];
		}

		/// <summary>
		/// Windows follow the camera only on phones and tablets.
		/// </summary>
		public bool IsScalingEnabled()
		{
			return Platform2.IsMobileDetected();
		}

		/// <summary>Size multiplier of layout rows.</summary>
		public float GetUiScale()
		{
			return this.IsScalingEnabled() ? this.Camera.ScaleY : 1f;
		}

		public float GetUiScaleX()
		{
			return this.IsScalingEnabled() ? this.Camera.ScaleX : 1f;
		}

		/// <summary>Pixels per layout unit across.</summary>
		public float GetWidthScale()
		{
			return this.Context.Display != null ? this.Context.Display.Scale.X : 1f;
		}

		/// <summary>True once the graphics device exists.</summary>
		public bool IsReady()
		{
			return this.Context.Graphics != null && this.Context.Graphics.IsDeviceReady();
		}

		/// <summary>True while the menus are on and the program window is in front.</summary>
		public bool IsActive()
		{
			return this.on && this.Context.IsActive;
		}

		/// <summary>True for a moment after a page or dialog changed, so one press does not act twice.</summary>
		public bool IsInputSuppressed()
		{
			return this.Clock.Time < this.suppressUntil;
		}

		private void SuppressInput()
		{
			this.suppressUntil = this.Clock.Time + 0.15;
		}

		/// <summary>True when items may bounce and pages animate.</summary>
		public bool F()
		{
			return this.effectsEnabled;
		}
		public bool S() => this.F();

		/// <summary>True when clipping is available.</summary>
		public bool D()
		{
			return this.IsReady();
		}

		/// <summary>Asks for the windows to be drawn again.</summary>
		public void Redraw()
		{
			this.redrawNeeded = true;
		}
		public void W() => this.Redraw();

		public bool NeedsRedraw()
		{
			return this.redrawNeeded;
		}

		//==================
		// Positions.
		//==================

		public float ToScreenX(float x, float width)
		{
			if (!this.IsScalingEnabled()) return x;
			return x * this.Camera.ScaleX - this.Camera.OffsetX;
		}

		public float ToScreenY(float y, float height)
		{
			if (!this.IsScalingEnabled()) return y;
			return y * this.Camera.ScaleY - this.Camera.OffsetY;
		}

		/// <summary>
		/// The screen rectangle of an item from its window-relative one: offset by the window and
		/// its scroll, scaled with the window; the clip rectangle is the part inside the window.
		/// </summary>
		internal void PlaceItem(MenuItem item, ref Dimension bounds)
		{
			MWindow window = item.Container;
			if (window == null)
			{
				bounds = item.LocalBounds;
				item.ClipBounds = bounds;
				return;
			}
			float scaleX = window.ScaleX();
			float scaleY = window.ScaleY();
			bounds.X = window.RealBounds.X + (item.LocalBounds.X + window.ContentOffset.X) * scaleX;
			bounds.Y = window.RealBounds.Y + (item.LocalBounds.Y + window.ContentOffset.Y) * scaleY;
			bounds.W = item.LocalBounds.W * scaleX;
			bounds.H = item.LocalBounds.H * scaleY;
			if (item.LocalBounds.Y < 0f)
			{
				// Title bar items lie above the client area.
				item.ClipBounds = bounds;
				return;
			}
			float left = Math.Max(bounds.X, window.RealBounds.X);
			float top = Math.Max(bounds.Y, window.RealBounds.Y);
			float right = Math.Min(bounds.X + bounds.W, window.RealBounds.X + window.RealBounds.W);
			float bottom = Math.Min(bounds.Y + bounds.H, window.RealBounds.Y + window.RealBounds.H);
			item.ClipBounds = new Dimension(left, top, Math.Max(0f, right - left), Math.Max(0f, bottom - top));
		}
		internal void A(MenuItem item, ref Dimension bounds) => this.PlaceItem(item, ref bounds);

		/// <summary>
		/// True when the pointer is inside rect (and inside clip when given).
		/// </summary>
		public bool IsPointerInside(ref Dimension rect, Dimension? clip)
		{
			if (this.Pointer.X < rect.X || this.Pointer.X >= rect.X + rect.W) return false;
			if (this.Pointer.Y < rect.Y || this.Pointer.Y >= rect.Y + rect.H) return false;
			if (clip.HasValue)
			{
				Dimension c = clip.Value;
				if (this.Pointer.X < c.X || this.Pointer.X >= c.X + c.W) return false;
				if (this.Pointer.Y < c.Y || this.Pointer.Y >= c.Y + c.H) return false;
			}
			return true;
		}
		public bool IsPointerIn(ref Dimension rect, Dimension? clip) => this.IsPointerInside(ref rect, clip);
		public bool IsPointerOver(ref Dimension rect, Dimension? clip) => this.IsPointerInside(ref rect, clip);
		public bool A(ref Dimension rect, Dimension? clip) => this.IsPointerInside(ref rect, clip);

		/// <summary>
		/// A rectangle on the layout in pixels.
		/// </summary>
		public Dimension ToPixels(Dimension rect)
		{
			Vector2 scale = this.Context.Display != null ? this.Context.Display.Scale : Vector2.One;
			return new Dimension(rect.X * scale.X, rect.Y * scale.Y, rect.W * scale.X, rect.H * scale.Y);
		}

		/// <summary>
		/// Text widths are measured on the layout already.
		/// </summary>
		public float TextWidthToLayout(float width)
		{
			return width;
		}

		//==================
		// Drawing.
		//==================

		/// <summary>
		/// Fills a layout rectangle with a colour.
		/// </summary>
		public void FillRect(Dimension rect, ColourRGBA colour)
		{
			if (rect.W <= 0f || rect.H <= 0f || colour.A <= 0f) return;
			if (!this.IsReady()) return;
			if (this.fillTexture == null)
			{
				this.fillTexture = new ManagedTexture(this.Context, null, false);
			}
			this.fillTexture.SetBounds(in rect);
			this.fillTexture.SetTint(in colour);
			this.fillTexture.Draw();
		}

		/// <summary>
		/// Draws text in a layout box with a font index (-1 the standard font), inset by margin
		/// on the left and right, using the font's current colour and scale. TopLeft text starts
		/// at the top, other text is centred vertically; it wraps, and is cut to clip and to the
		/// current clip rectangle (shadowed text is drawn unwrapped where nothing clips it).
		/// </summary>
		public void DrawText(int fontIndex, FontFace.Alignment alignment, float margin, float x, float y, float width, float height, Dimension? clip, LocalizedText text, bool collapsed, bool scaled, bool shadow)
		{
			if (text == null || !TextExtensions.HasText(text)) return;
			FontFace font = this.Fonts.GetFontGraphics(fontIndex);
			if (font == null) return;
			// The clip only cuts text whose box reaches outside it (list rows scrolled part way).
			Dimension? area = clip;
			Dimension? top = this.WX.Top();
			if (top.HasValue && !Contains(top.Value, x, y, width, height))
			{
				area = area.HasValue ? Intersect(area.Value, top.Value) : top.Value;
			}
			FontFace.RenderAlign vertical = alignment == FontFace.Alignment.TopLeft ? FontFace.RenderAlign.Top : FontFace.RenderAlign.Middle;
			float left = x + margin;
			float room = width - margin * 2f;
			string raw = text.GetText();
			if (raw.IndexOf('<') >= 0 && WindowInput.HasColourMarkers(raw))
			{
				this.DrawMarkedText(font, alignment, left, y, room, height, area, raw);
				return;
			}
			if (shadow && !area.HasValue)
			{
				// The font draws shadowed text at a point, on one line per text line.
				float anchorX = left;
				if (alignment == FontFace.Alignment.Center || alignment == FontFace.Alignment.Centre || alignment == FontFace.Alignment.aZD) anchorX = left + room / 2f;
				else if (alignment == FontFace.Alignment.Right || alignment == FontFace.Alignment.aZd) anchorX = left + room;
				float anchorY = vertical == FontFace.RenderAlign.Top ? y : y + height / 2f;
				font.DrawText(anchorX, anchorY, alignment, vertical, text, true);
				return;
			}
			float textWidth;
			float textHeight;
			int lines;
			bool truncated;
			font.DrawTextBox(left, y, room, height, alignment, vertical, text, true, 0, area, out textWidth, out textHeight, out lines, out truncated);
		}
		public void DrawItemText(int fontIndex, FontFace.Alignment alignment, float margin, float x, float y, float width, float height, Dimension? clip, LocalizedText text, bool collapsed, bool scaled, bool shadow) => this.DrawText(fontIndex, alignment, margin, x, y, width, height, clip, text, collapsed, scaled, shadow);
		public void A(int fontIndex, FontFace.Alignment alignment, float margin, float x, float y, float width, float height, Dimension? clip, LocalizedText text, bool collapsed, bool scaled, bool shadow) => this.DrawText(fontIndex, alignment, margin, x, y, width, height, clip, text, collapsed, scaled, shadow);
		public void A(int fontIndex, FontFace.Alignment alignment, float margin, Dimension bounds, Dimension? clip, LocalizedText text, bool collapsed, bool scaled, bool shadow) => this.DrawText(fontIndex, alignment, margin, bounds.X, bounds.Y, bounds.W, bounds.H, clip, text, collapsed, scaled, shadow);
		public void A(int fontIndex, FontFace.Alignment alignment, float margin, ref Dimension bounds, ref Dimension? clip, LocalizedText text, bool collapsed, bool scaled, bool shadow) => this.DrawText(fontIndex, alignment, margin, bounds.X, bounds.Y, bounds.W, bounds.H, clip, text, collapsed, scaled, shadow);

		/// <summary>
		/// True when a line of the text starts with a colour marker "&lt;n&lt;".
		/// </summary>
		private static bool HasColourMarkers(string text)
		{
			string[] lines = text.Split('\n');
			foreach (string line in lines)
			{
				if (WindowInput.MarkerSlot(line) >= 0) return true;
			}
			return false;
		}

		private static int MarkerSlot(string line)
		{
			if (line.Length >= 3 && line[0] == '<' && line[1] >= '0' && line[1] <= '9' && line[2] == '<') return line[1] - '0';
			return -1;
		}

		/// <summary>
		/// Draws text from the top of the box, line by line: a line starting with "&lt;n&lt;" is
		/// drawn in colour slot n of the item being drawn, the others in its text colour.
		/// </summary>
		private void DrawMarkedText(FontFace font, FontFace.Alignment alignment, float x, float y, float width, float height, Dimension? clip, string text)
		{
			MenuItem item = this.DrawingItem;
			float lineHeight = font.GetLineHeight();
			float bottom = y + height;
			float top = y;
			string[] lines = text.Replace("\r", "").Split('\n');
			foreach (string source in lines)
			{
				if (top >= bottom) break;
				int slot = WindowInput.MarkerSlot(source);
				string line = slot >= 0 ? source.Substring(3) : source;
				if (line.Length == 0)
				{
					top += lineHeight;
					continue;
				}
				if (item != null)
				{
					ColourRGBA? colour = null;
					if (slot > 0 && item.TextSlots != null && slot < item.TextSlots.Length) colour = item.TextSlots[slot];
					item.ApplyTint(font, colour);
				}
				float textWidth;
				float textHeight;
				int count;
				bool truncated;
				font.DrawTextBox(x, top, width, bottom - top, alignment, FontFace.RenderAlign.Top, new LocalizedText(line), true, 0, clip, out textWidth, out textHeight, out count, out truncated);
				top += textHeight > lineHeight ? textHeight : lineHeight;
			}
			if (item != null) item.ApplyTint(font, null);
		}

		private static bool Contains(Dimension outer, float x, float y, float width, float height)
		{
			return x >= outer.X && y >= outer.Y && x + width <= outer.X + outer.W && y + height <= outer.Y + outer.H;
		}

		private static Dimension Intersect(Dimension a, Dimension b)
		{
			float left = Math.Max(a.X, b.X);
			float top = Math.Max(a.Y, b.Y);
			float right = Math.Min(a.X + a.W, b.X + b.W);
			float bottom = Math.Min(a.Y + a.H, b.Y + b.H);
			return new Dimension(left, top, Math.Max(0f, right - left), Math.Max(0f, bottom - top));
		}

		/// <summary>
		/// The collections drawn and given input now: the dialogs first, then those of the
		/// desktops that are shown (all when the menus are on, none when off), topmost first.
		/// </summary>
		private List<Collection> GetActiveCollections()
		{
			List<Collection> result = new List<Collection>();
			if (this.dialogs != null && this.dialogs.GetWindows().Count > 0)
			{
				result.Add(this.dialogs);
			}
			if (!this.on) return result;
			for (int d = this.desktops.Count - 1; d >= 0; d--)
			{
				List<Collection> collections = this.desktops[d].Collections;
				for (int i = collections.Count - 1; i >= 0; i--)
				{
					if (collections[i].IsShown()) result.Add(collections[i]);
				}
			}
			return result;
		}

		/// <summary>
		/// The shown windows, topmost first.
		/// </summary>
		private List<MWindow> GetActiveWindows()
		{
			List<MWindow> result = new List<MWindow>();
			foreach (Collection collection in this.GetActiveCollections())
			{
				List<MWindow> windows = collection.GetWindows();
				for (int i = windows.Count - 1; i >= 0; i--)
				{
					if (windows[i].IsShown()) result.Add(windows[i]);
				}
			}
			return result;
		}

		/// <summary>
		/// Once per frame: timers, the current page's frame slot, and the windows' items.
		/// </summary>
		public bool Update()
		{
			this.Clock.Time = this.Context.TotalAppTime;
			this.Clock.Delta = this.Context.FrameTime;
			this.EnsureFonts();
			this.UpdateDialog();
			if (this.on && this.context != null)
			{
				EventListener page = this.context.GetCurrentPage();
				if (page != null) page.a();
			}
			bool changed = false;
			List<MWindow> windows = this.GetActiveWindows();
			for (int i = windows.Count - 1; i >= 0; i--)
			{
				if (windows[i].UpdateInput()) changed = true;
			}
			if (changed) this.Redraw();
			return changed;
		}

		/// <summary>
		/// Draws the shown windows bottom to top, then what lies over them (open drop-downs), then
		/// lets the current page draw its extras.
		/// </summary>
		public void Draw()
		{
			if (!this.IsReady()) return;
			this.EnsureFonts();
			this.WX.m();
			List<MWindow> windows = this.GetActiveWindows();
			for (int i = windows.Count - 1; i >= 0; i--)
			{
				if (windows[i].Owner == this.dialogs) continue;
				windows[i].Draw();
			}
			for (int i = windows.Count - 1; i >= 0; i--)
			{
				if (windows[i].Owner == this.dialogs) continue;
				windows[i].EndFrame();
			}
			if (this.on && this.context != null)
			{
				EventListener page = this.context.GetCurrentPage();
				if (page != null) page.A(Message.Yc);
			}
			if (this.dialogs != null)
			{
				foreach (MWindow window in this.dialogs.GetWindows())
				{
					window.Draw();
					window.EndFrame();
				}
			}
			this.Context.Graphics.FlushSprites();
			this.redrawNeeded = false;
		}

		internal void EnsureFonts()
		{
			if (this.Fonts.AreFontsLoaded()) return;
			if (this.Context.MainFont == null || !this.IsReady()) return;
			if (this.Fonts.TryLoadAllFonts())
			{
				// Text fitting needs the fonts: the texts are fitted again now.
				this.RefreshText();
			}
		}

		//==================
		// Input.
		//==================

		/// <summary>
		/// One input event from the program: pointer moves, buttons and the wheel go to the window
		/// and item under the pointer, keys to the item in focus. True when the menus took it.
		/// </summary>
		public bool HandleInput(ref Actor.State state)
		{
			switch (state.Kind)
			{
				case Actor.StateKind.Located:
					this.Pointer = this.Context.ToLayout(ref state.Position);
					this.CursorPosition = this.Pointer;
					return this.RoutePointerMove() || this.IsModal() || this.on;
				case Actor.StateKind.Bullet:
					// A press away from the last position moves the pointer first; one where it is
					// must not count as a move (a drag would take it as one).
					if (this.Context.ToLayout(ref state.Position) != this.Pointer) this.MovePointerTo(this.Context.ToLayout(ref state.Position));
					return this.RouteButton(state.Count, state.Dashing) || this.IsModal() || this.on;
				case Actor.StateKind.Delay:
					return this.HandleWheel(state.Time) || this.IsModal();
				case Actor.StateKind.Kill:
					return this.HandleCommand(state.Target) || this.IsModal();
				case Actor.StateKind.Knockback:
					return this.HandleCommandUp(state.Target) || this.IsModal();
			}
			return false;
		}
		public bool A(ref Actor.State state) => this.HandleInput(ref state);

		private bool RoutePointerMove()
		{
			bool handled = false;
			foreach (MWindow window in this.GetActiveWindows())
			{
				if (window.HandleMouse()) handled = true;
				if (this.IsModal()) break;
			}
			return handled;
		}

		/// <summary>
		/// Updates hover after the pointer moved without a move event.
		/// </summary>
		internal void MovePointerTo(Vector2 point)
		{
			this.Pointer = point;
			this.CursorPosition = point;
			this.RoutePointerMove();
		}

		private bool RouteButton(sbyte button, bool down)
		{
			byte clicks = 1;
			if (down)
			{
				// A second press of the same button close by and soon after is a double click.
				if (button == this.lastButton && this.Clock.Time - this.lastButtonTime < 0.4 && Vector2.Distance(this.Pointer, this.lastButtonPosition) < 4f)
				{
					clicks = 2;
				}
				this.lastButton = button;
				this.lastButtonTime = this.Clock.Time;
				this.lastButtonPosition = this.Pointer;
			}
			if (this.IsInputSuppressed() && down) return true;
			foreach (MWindow window in this.GetActiveWindows())
			{
				if (window.HandleInput(button, down, clicks, false)) return true;
				if (this.IsModal()) return true;
			}
			return false;
		}

		/// <summary>
		/// Mouse wheel steps (positive away from the user) for the window under the pointer.
		/// </summary>
		public bool HandleWheel(float delta)
		{
			foreach (MWindow window in this.GetActiveWindows())
			{
				if (window.IsMouseInside() && window.HandleWheel(delta)) return true;
				if (this.IsModal()) return true;
			}
			return false;
		}

		/// <summary>
		/// A key command: to the windows (default button, focus, the hovered item), then arrows
		/// move the focus, Enter presses the focused item or the default button, and Back presses
		/// the window's back button or goes back a page.
		/// </summary>
		public bool HandleCommand(InputCommand command)
		{
			List<MWindow> windows = this.GetActiveWindows();
			if (windows.Count == 0) return false;
			if (this.IsModal() && command == InputCommand.Back)
			{
				this.CloseDialog(DialogChoice.Cancel, true);
				return true;
			}
			// An item being edited takes the keys wherever the pointer is; Enter in a dialog's
			// entry confirms the dialog.
			MenuItem editing = this.FindEditingItem(windows);
			if (editing != null)
			{
				if (command == InputCommand.Confirm && this.dialogEdit != null && editing == this.dialogEdit)
				{
					this.CloseDialog(DialogChoice.Yes, true);
					return true;
				}
				if (editing.HandleCommand(command)) return true;
			}
			foreach (MWindow window in windows)
			{
				if (window.HandleCommand(command)) return true;
				if (this.IsModal()) break;
			}
			MWindow top = windows[0];
			InputCode code = InputCode.None;
			switch (command)
			{
				case InputCommand.Up: code = InputCode.Up; break;
				case InputCommand.Down: code = InputCode.Down; break;
				case InputCommand.Confirm: code = InputCode.Confirm; break;
				case InputCommand.PageUp: code = InputCode.PageUp; break;
				case InputCommand.PageDown: code = InputCode.PageDown; break;
			}
			if (code != InputCode.None)
			{
				// Enter presses the item in focus (under the pointer) as the pad's A does, else the
				// window's default button.
				if (code == InputCode.Confirm && top.HandleAction(new InputEvent { Code = InputCode.ButtonA, IsDown = true })) return true;
				InputEvent input = new InputEvent { Code = code, IsDown = true };
				if (top.HandleAction(input)) return true;
			}
			if (command == InputCommand.Back && this.on)
			{
				MenuItem back = top.GetHideButton();
				if (back != null && back.IsVisible() && back.IsEnabled())
				{
					this.PlayCue(AudioCue.Click);
					top.ActivateButton(back, true);
				}
				else if (this.context != null && this.context.HasPreviousState())
				{
					this.Back();
				}
				else
				{
					return false;
				}
				return true;
			}
			return false;
		}

		private MenuItem FindEditingItem(List<MWindow> windows)
		{
			foreach (MWindow window in windows)
			{
				foreach (ButtonGroup group in window.Groups)
				{
					foreach (MenuItem item in group.Items)
					{
						if (item.EditActive) return item;
					}
				}
				if (this.IsModal()) break;
			}
			return null;
		}

		/// <summary>
		/// A key released: the hovered item may use it.
		/// </summary>
		public bool HandleCommandUp(InputCommand command)
		{
			foreach (MWindow window in this.GetActiveWindows())
			{
				if (window.HandleCommandButtons(command)) return true;
				if (this.IsModal()) break;
			}
			return false;
		}

		/// <summary>
		/// A pad event: to the topmost window (focus moves, default and back buttons, the hovered
		/// item); Back and an unused Cancel go back a page.
		/// </summary>
		public bool ProcessInput(InputEvent input)
		{
			if (input == null) return false;
			List<MWindow> windows = this.GetActiveWindows();
			if (windows.Count == 0) return false;
			if (windows[0].HandleAction(input)) return true;
			if (input.Pressed && (input.Code == InputCode.Back || input.Code == InputCode.Cancel))
			{
				if (this.IsModal())
				{
					this.CloseDialog(DialogChoice.Cancel, true);
					return true;
				}
				return this.HandleCommand(InputCommand.Back);
			}
			return this.IsModal();
		}

		/// <summary>
		/// True while the menus are on.
		/// </summary>
		public bool IsOn()
		{
			return this.on;
		}
		public bool n() => this.IsOn();

		/// <summary>
		/// Presses an item found by its collection, window and id.
		/// </summary>
		public bool TriggerButton(string collectionName, string windowName, string itemId, ButtonKind kind)
		{
			foreach (Collection collection in this.GetActiveCollections())
			{
				if (collection.Name != collectionName) continue;
				MWindow window = collection.FindWindow(windowName);
				if (window == null) continue;
				MenuItem item = window.FindButton(itemId, false);
				if (item == null) continue;
				this.SuppressInput();
				item.Activate(item.CreateChangeRecord());
				return true;
			}
			Log.Warning("Button " + itemId + " not found in " + collectionName + "/" + windowName);
			return false;
		}

		/// <summary>
		/// A title button of a window was used: the windows are drawn again.
		/// </summary>
		public void NotifyWindowChanged(string collectionName, string ownerName, bool closing)
		{
			this.Redraw();
		}

		/// <summary>
		/// Feedback for hovering and pressing. The toolkit has no sounds of its own; only the
		/// menu music plays through it.
		/// </summary>
		public void PlayCue(AudioCue cue)
		{
			this.Redraw();
		}

		public void Notify(FeedbackKind kind)
		{
			this.PlayCue(kind == FeedbackKind.Select ? AudioCue.Click : AudioCue.Hover);
		}

		//==================
		// Pages.
		//==================

		internal bool IsCurrentPage(EventListener page)
		{
			if (this.context == null || page == null) return false;
			return this.on && this.context.GetCurrentPage() == page;
		}

		/// <summary>
		/// Turns the menus on and shows the page of a state key; the state shown before is kept
		/// to go back to. The page is told with data.
		/// </summary>
		public bool OpenState(CacheKey key, object data)
		{
			return this.ShowState(key, data, true);
		}
		public bool A(CacheKey key, object data) => this.OpenState(key, data);
		public bool A(CacheKey key) => this.OpenState(key, null);

		private bool ShowState(CacheKey key, object data, bool remember)
		{
			if (this.context == null)
			{
				Log.Error("No context");
				return false;
			}
			EventListener page = this.context.GetPage(key);
			if (page == null)
			{
				Log.Error("No page for state " + key.ToString());
				return false;
			}
			// Each opening builds the page's windows anew, as the main menu does for its panels.
			if (!this.IsStateOpen(key, false) && !this.context.Build(page)) Log.Error("Could not build the windows of state " + key.ToString());
			bool wasOn = this.on;
			if (this.context.HasCurrent())
			{
				CacheKey old = this.context.GetCurrent();
				if (old != key) this.context.a(old);
			}
			this.context.SetCurrent(key, remember && wasOn);
			this.on = true;
			this.SuppressInput();
			this.defaultDesktop.ShowPage(page);
			if (!wasOn) this.context.Activate();
			this.context.A(key);
			page.A(data);
			this.RoutePointerMove();
			this.Redraw();
			return true;
		}

		/// <summary>
		/// Goes back to the state shown before; with none, the menus turn off.
		/// </summary>
		public void Back()
		{
			if (this.context == null) return;
			CacheKey previous;
			if (this.on && this.context.PopPrevious(out previous))
			{
				this.ShowState(previous, null, false);
				return;
			}
			this.N();
		}
		public void A() => this.Back();

		/// <summary>
		/// Shows a state by number; -1 (none) closes the menus.
		/// </summary>
		public void A(sbyte state)
		{
			if (state < 0)
			{
				this.TurnOff();
				return;
			}
			Log.Error("No state number " + state.ToString());
		}

		/// <summary>
		/// Turns the menus off: no page is shown and the history is forgotten.
		/// </summary>
		public void TurnOff()
		{
			if (this.context != null && this.context.HasCurrent())
			{
				this.context.a(this.context.GetCurrent());
			}
			if (this.context != null) this.context.ClearCurrent();
			if (this.defaultDesktop != null) this.defaultDesktop.ShowPage(null);
			bool wasOn = this.on;
			this.on = false;
			this.SuppressInput();
			if (wasOn && this.context != null) this.context.Deactivate();
			this.Redraw();
		}
		public void N() => this.TurnOff();

		/// <summary>
		/// Turns the menus on (or off) without changing the state.
		/// </summary>
		public void SetOn(bool on)
		{
			if (!on)
			{
				this.TurnOff();
				return;
			}
			if (this.on) return;
			this.on = true;
			if (this.context != null) this.context.Activate();
			this.Redraw();
		}
		public void C(bool on) => this.SetOn(on);

		/// <summary>
		/// The state shown now.
		/// </summary>
		public CacheKey GetState()
		{
			if (this.context == null || !this.context.HasCurrent()) return default(CacheKey);
			return this.context.GetCurrent();
		}
		public CacheKey h() => this.GetState();

		/// <summary>
		/// True when key is the state shown, or (with includePrevious) one to go back to.
		/// </summary>
		public bool IsStateOpen(CacheKey key, bool includePrevious)
		{
			if (this.context == null || !this.on) return false;
			if (this.context.HasCurrent() && this.context.GetCurrent() == key) return true;
			return includePrevious && this.context.HistoryContains(key);
		}
		public bool A(CacheKey key, bool includePrevious) => this.IsStateOpen(key, includePrevious);

		/// <summary>
		/// Texts again after a change of language.
		/// </summary>
		public void RefreshText()
		{
			foreach (Desktop desktop in this.desktops)
			{
				desktop.RefreshText();
			}
			if (this.dialogs != null) this.dialogs.RefreshText();
			this.Redraw();
		}
		public void t() => this.RefreshText();

		/// <summary>
		/// Lays every window out again (after a change of screen or language).
		/// </summary>
		public void Relayout()
		{
			foreach (Desktop desktop in this.desktops)
			{
				desktop.Relayout();
			}
			if (this.dialogs != null) this.dialogs.Relayout();
			this.Redraw();
		}
		public void a() => this.Relayout();

		//==================
		// Menu music.
		//==================

		/// <summary>
		/// Plays the menu music at a volume.
		/// </summary>
		public void PlayMusic(Bg track, float volume, bool resume)
		{
			if (track == null) return;
			if (this.music != null && this.music != track && this.musicPlaying) this.music.Stop();
			this.music = track;
			track.SetVolume(volume);
			this.musicPlaying = track.Play(resume);
		}
		public void A(Bg track, float volume, bool resume) => this.PlayMusic(track, volume, resume);

		public bool IsMusicPlaying()
		{
			return this.musicPlaying;
		}
		public bool f() => this.IsMusicPlaying();

		public void StopMusic()
		{
			if (this.music != null) this.music.Stop();
			this.musicPlaying = false;
		}
		public void G() => this.StopMusic();
	}
}
