/*
 * Shows a title and body text over a bordered translucent box, either centred or anchored, and
 * draws it each frame through the game context. The constructor subscribes to device and draw
 * events and, if the device is ready, creates a SpriteBatch and builds the frame. RebuildFrame
 * picks a platform scale, makes a five-part FrameRenderer and calls LayoutText, which measures the
 * strings and places the text and frame parts. Device loss drops the batch and frame, and Draw
 * skips its work until they exist again.
 */
using Common;
using Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using Tutorials;

namespace App.Pictures {
	public class TextPanel : IDisposable {
		public enum PanelAnchor {
			Centre,
			Top,
			Bottom,
			Lower
		}

		private GameContext context;
		private FontFace font;
		private SpriteBatch spriteBatch;
		/// <summary>
		/// Replaced in RebuildFrame by 0.8, 0.7 or 0.6 times scale depending on platform; it is
		/// used directly as the text scale only when fixedScale is set.
		/// </summary>
		private Vector2 baseScale = new Vector2(1f, 1f);
		private bool fixedScale;
		private bool correctAspect;
		private Color titleColour;
		private Color textColour;
		private Color borderColour;
		private Color backgroundColour;
		private FrameRenderer frame;
		/// <summary>
		/// Frame parts use this value as it is, while the constructor's colours use it plus 0.2,
		/// capped at 1.
		/// </summary>
		private float opacity = 0.75f;
		private float scale;
		private Vector2 textScale;
		private Vector2 titleScale;
		private PanelAnchor anchor;
		/// <summary>
		/// The text box in unscaled layout units; unlike the text positions, it is not multiplied
		/// by Screen.Scale.
		/// </summary>
		public Dimension Bounds;
		private bool visible;
		private string title;
		private string text;
		private Vector2 titlePosition;
		private Vector2 textPosition;
		private Size titleSize;
		private Size textSize;
		private bool disposed;
		private System.Threading.Timer disposeTimer;

		public TextPanel(GameContext gameContext, FontFace fontFace, string titleText, string bodyText, PanelAnchor panelAnchor = PanelAnchor.Centre, float panelScale = 1f) {
			context = gameContext;
			font = fontFace;
			if (font == null) {
				Common.Log.Error("No font.");
			}
			anchor = panelAnchor;
			scale = panelScale;
			textScale = baseScale;
			titleScale = baseScale;
			fixedScale = false;
			correctAspect = true;
			// With the default opacity this gives 0.95, so every colour below is premultiplied to
			// 95 percent.
			float alpha = opacity + 0.2f;
			if (alpha > 1f) {
				alpha = 1f;
			}
			backgroundColour = ColourHelper.ToXna(Engine.Colour.Black) * alpha;
			titleColour = ColourHelper.ToXna(Engine.Colour.White) * alpha;
			textColour = ColourHelper.ToXna(Engine.Colour.Beige) * alpha;
			borderColour = ColourHelper.ToXna(Engine.Colour.Gray2.Lighten(0.1f)) * alpha;
			context.Subscribe(new GameContext.DeviceResetHandler(OnDeviceReset));
			context.Subscribe(new GameContext.DeviceCreatedHandler(OnDeviceCreated));
			context.Subscribe(new GameContext.DeviceLostHandler(OnDeviceLost));
			context.Subscribe(new GameContext.DrawHandler(Draw));
			title = titleText;
			text = bodyText;
			// Glyphs the font lacks are replaced once here, so later measuring and drawing see the
			// same strings.
			if (font != null) {
				if (font.HasMissingGlyphs(title)) {
					title = fontFace.ReplaceMissingGlyphs(title);
				}
				if (font.HasMissingGlyphs(text)) {
					text = fontFace.ReplaceMissingGlyphs(text);
				}
			}
			// Without a ready device the panel waits for the DeviceCreated event to build its
			// batch and frame.
			if (context.Loader != null && context.Loader.IsDeviceReady()) {
				OnDeviceCreated();
			} else {
				Common.Log.Error("Graphics device is not ready.");
			}
			visible = true;
		}

		public void Dispose() {
			// Repeated calls return here; the first call drops the batch and frame and removes all
			// four handlers added in the constructor.
			if (disposed) {
				return;
			}
			OnDeviceLost();
			if (context != null) {
				context.Unsubscribe(new GameContext.DeviceResetHandler(OnDeviceReset));
				context.Unsubscribe(new GameContext.DeviceCreatedHandler(OnDeviceCreated));
				context.Unsubscribe(new GameContext.DeviceLostHandler(OnDeviceLost));
				context.Unsubscribe(new GameContext.DrawHandler(Draw));
			}
			disposed = true;
		}

		public bool IsDisposed() {
			return disposed;
		}

		public void SetScale(float newScale) {
			scale = newScale;
			// No frame means the device is not ready yet; the new scale is picked up when
			// OnDeviceCreated calls RebuildFrame.
			if (frame != null) {
				RebuildFrame();
			}
		}

		public void Show() {
			visible = true;
		}

		public void Hide() {
			visible = false;
		}

		public void ScheduleDispose(double seconds) {
			if (disposed) {
				Common.Log.Trace((Common.Log.LogCategory)null);
				return;
			}
			// The delay is converted to milliseconds, so 2.5 seconds becomes 2500, and a period of
			// -1 makes the timer fire once. The callback runs on a thread-pool thread, not in the
			// draw loop.
			disposeTimer = new System.Threading.Timer(OnDisposeTimer, null, (int)(seconds * 1000.0), -1);
		}

		private void OnDisposeTimer(object state) {
			disposeTimer.Dispose();
			disposeTimer = null;
			Dispose();
		}

		private void OnDeviceReset() {
			// Only a panel that had a frame before the reset is rebuilt.
			if (frame != null) {
				frame = null;
				RebuildFrame();
			}
		}

		/// <summary>
		/// Returns false when the SpriteBatch cannot be created, leaving no frame built; a disposed
		/// panel reports success without building anything.
		/// </summary>
		private bool OnDeviceCreated() {
			if (disposed) {
				Common.Log.Trace((Common.Log.LogCategory)null);
				return true;
			}
			try {
				spriteBatch = new SpriteBatch(context.GraphicsDevice);
			} catch (Exception f) {
				Common.Log.Exception(f, null);
				return false;
			}
			RebuildFrame();
			return true;
		}

		public void RebuildFrame() {
			if (Platform2.IsDesktopOrUnset()) {
				baseScale = new Vector2(0.8f * scale, 0.8f * scale);
			} else if (Platform2.IsTabletDetected()) {
				baseScale = new Vector2(0.6f * scale, 0.6f * scale);
			} else {
				baseScale = new Vector2(0.7f * scale, 0.7f * scale);
			}
			frame = new FrameRenderer(context, FrameRenderer.FrameStyle.Bordered, 5);
			LayoutText();
			ColourRGB rgb = ColourHelper.ToColourRGB(backgroundColour);
			ColourRGBA colour = new ColourRGBA(ref rgb, opacity);
			frame.SetColour(0, ref colour);
			// Part 0 is the background fill and parts 1 to 4 are the border strips, all at the
			// panel opacity.
			for (int num = 1; num < 5; num++) {
				rgb = ColourHelper.ToColourRGB(borderColour);
				colour = new ColourRGBA(ref rgb, opacity);
				frame.SetColour(num, ref colour);
			}
		}

		private void OnDeviceLost() {
			frame = null;
			spriteBatch = null;
		}

		public void LayoutText() {
			if (disposed) {
				Common.Log.Trace((Common.Log.LogCategory)null);
				return;
			}
			if (frame == null) {
				return;
			}
			if (font == null) {
				return;
			}
			Vector2 border = new Vector2(2f, 2f);
			Vector2 padding = new Vector2(10f, 10f);
			Vector2? titleExtent = null;
			Vector2? textExtent = null;
			if (fixedScale) {
				textScale = baseScale;
			}
			else {
				// Vector2 products are taken per component; on desktop with scale 1 and
				// Screen.Scale (1, 1) this gives 0.8 * 0.3 = 0.24, and the title below gets 0.288.
				textScale = baseScale * 0.3f * context.Screen.Scale;
				if (correctAspect) {
					textScale.X *= context.Screen.AspectX;
					textScale.Y *= context.Screen.AspectY;
				}
				if (Platform2.IsMobileDetected() && context.IsLandscape()) {
					// In mobile landscape the text is widened by a third and the vertical padding
					// is halved to 5.
					textScale.X *= 4f / 3f;
					padding.Y = 5f;
				}
			}
			titleScale = textScale * 1.2f;
			if (StringUtil.HasText(title)) {
				Vector2? measured = font.MeasureString(title);
				Vector2 fontScale = context.Screen.FontScale;
				// The measured size is scaled first by the screen font scale and then by the title
				// scale; a null measurement stays null and becomes a zero size below.
				titleExtent = ((measured != null) ? new Vector2?(measured.GetValueOrDefault() * fontScale) : null);
				titleExtent = ((titleExtent != null) ? new Vector2?(titleExtent.GetValueOrDefault() * titleScale) : null);
			}
			if (StringUtil.HasText(text)) {
				Vector2? measured = font.MeasureString(text);
				Vector2 fontScale = context.Screen.FontScale;
				textExtent = ((measured != null) ? new Vector2?(measured.GetValueOrDefault() * fontScale) : null);
				textExtent = ((textExtent != null) ? new Vector2?(textExtent.GetValueOrDefault() * textScale) : null);
			}
			if (titleExtent != null) {
				titleSize = new Size(titleExtent.Value.X, titleExtent.Value.Y);
			} else {
				titleSize = new Size(0f, 0f);
			}
			if (textExtent != null) {
				textSize = new Size(textExtent.Value.X, textExtent.Value.Y);
			} else {
				textSize = new Size(0f, 0f);
			}
			float width = Math.Max(titleSize.W, textSize.W);
			// The gap between title and body is 60 percent of a scaled line height.
			float lineGap = font.LineSpacing() * context.Screen.FontScale.Y * textScale.Y * 0.6f;
			float height;
			if (StringUtil.HasText(title) && !StringUtil.HasText(text)) {
				titlePosition.Y = 0f;
				height = titleSize.H;
			} else if (StringUtil.HasText(text) && !StringUtil.HasText(title)) {
				textPosition.Y = 0f;
				height = textSize.H;
			} else {
				// When neither string has text, the sizes are zeroed but Bounds, the positions and
				// the frame parts keep their previous values.
				if (!StringUtil.HasText(text) || !StringUtil.HasText(title)) {
					return;
				}
				titlePosition.Y = 0f;
				textPosition.Y = titleSize.H + lineGap;
				height = titleSize.H + lineGap + textSize.H;
			}
			// The box is centred on (320, 240). Top puts its top edge at 20, Bottom ends it at 460
			// and Lower ends it at 400.
			float left = 320f - width / 2f;
			float top = 240f - height / 2f;
			if (anchor == PanelAnchor.Top) {
				top = 20f;
			}
			else if (anchor == PanelAnchor.Bottom) {
				top = 460f - height;
			}
			else if (anchor == PanelAnchor.Lower) {
				top = 400f - height;
			}
			// Each string is centred on x 320 on its own and then converted to screen pixels by
			// Screen.Scale.
			titlePosition.X = (320f - titleSize.W / 2f) * context.Screen.Scale.X;
			titlePosition.Y = (titlePosition.Y + top) * context.Screen.Scale.Y;
			textPosition.X = (320f - textSize.W / 2f) * context.Screen.Scale.X;
			textPosition.Y = (textPosition.Y + top) * context.Screen.Scale.Y;
			Bounds = new Dimension(left, top, width, height);
			// The outer rectangle adds the border and padding on every side; for Bounds (100, 200,
			// 440, 80) it is (88, 188, 464, 104). The background is (90, 190, 460, 100), the top
			// strip (88, 188, 464, 2), the left (88, 190, 2, 100), the bottom (88, 290, 464, 2)
			// and the right (550, 190, 2, 100).
			float outerX = Bounds.X - border.X - padding.X;
			float outerY = Bounds.Y - border.Y - padding.Y;
			float outerW = Bounds.W + border.X * 2f + padding.X * 2f;
			float outerH = Bounds.H + border.Y * 2f + padding.Y * 2f;
			Dimension part = new Dimension(Bounds.X - padding.X, Bounds.Y - padding.Y, Bounds.W + padding.X * 2f, Bounds.H + padding.Y * 2f);
			frame.SetBounds(0, ref part);
			part = new Dimension(outerX, outerY, outerW, border.Y);
			frame.SetBounds(1, ref part);
			part = new Dimension(outerX, outerY + border.Y, border.X, outerH - border.Y - border.Y);
			frame.SetBounds(2, ref part);
			part = new Dimension(outerX, outerY + outerH - border.Y, outerW, border.Y);
			frame.SetBounds(3, ref part);
			part = new Dimension(outerX + outerW - border.X, outerY + border.Y, border.X, outerH - border.Y - border.Y);
			frame.SetBounds(4, ref part);
		}

		public void Draw() {
			// The fields are copied into locals so that a Dispose or device loss that nulls them
			// during this call cannot change the objects used below.
			SpriteBatch batch = spriteBatch;
			FrameRenderer currentFrame = frame;
			if (disposed) {
				Common.Log.Trace((Common.Log.LogCategory)null);
			}
			else if (visible && !(batch == null) && !batch.IsDisposed && font != null) {
				if (currentFrame != null) {
					// The frame is drawn in its own scope before the batch begins, so the text
					// lands on top of it.
					using (new ContentLoader.RenderScopeGuard(context.Loader, true, true, false)) {
						currentFrame.Draw();
					}
				}
				using (new ContentLoader.RenderScopeGuard(context.Loader, true, true, false)) {
					batch.Begin();
					if (StringUtil.HasText(title)) {
						font.DrawString(batch, title, titlePosition, titleColour, titleScale);
					}
					if (StringUtil.HasText(text)) {
						font.DrawString(batch, text, textPosition, textColour, textScale);
					}
					batch.End();
				}
			}
		}
	}
}
