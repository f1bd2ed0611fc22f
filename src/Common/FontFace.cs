using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Engine;
using FontStashSharp;
using FontStashSharp.Interfaces;
using FontStashSharp.Rasterizers.StbTrueTypeSharp;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Tutorials;

namespace Common {
	/// <summary>
	/// A TrueType font drawn with FontStashSharp. Positions and sizes are on the 640x480 logical
	/// layout: at scale 1 a line is LayoutSize units tall. The font keeps a current colour,
	/// scale, offset and alignment that the draw calls use, and draws into the renderer's shared
	/// sprite batch between Begin and End (a draw outside them opens the batch itself).
	/// DrawString, MeasureString and LineSpacing work in pixels at NativeSize instead, for
	/// callers with their own sprite batch.
	/// </summary>
	public class FontFace {
		#region Types

		/// <summary>
		/// Horizontal placement. aZc, aZD and aZd are left, centre and right under their other
		/// names; TopLeft is left at the top.
		/// </summary>
		public enum Alignment {
			Left,
			Center,
			Centre,
			Right,
			TopLeft,
			aZc,
			aZD,
			aZd
		}

		/// <summary>
		/// Vertical placement. aZe is middle; text given aZF or aZE starts at the top (the tutorial
		/// pop-up's box passes aZE, its buttons sit below the text). As button anchors on the main
		/// menu, aZF keeps the top, aZe the centre and aZE the bottom.
		/// </summary>
		public enum RenderAlign {
			Top,
			Middle,
			Bottom,
			aZe,
			aZE,
			aZF
		}

		/// <summary>
		/// Names the TrueType file a font is made from.
		/// </summary>
		public class FontSource {
			public string AssetName;

			public FontSource(string assetName) {
				AssetName = assetName;
			}

			public void CopyFrom(FontSource source) {
				AssetName = source.AssetName;
			}
		}

		#endregion Types
		#region Fields

		/// <summary>
		/// Debian's DejaVu Sans (package fonts-dejavu-core); used when the asset names no font file
		/// that exists.
		/// </summary>
		public const string DefaultFontFile = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";
		/// <summary>
		/// Line size in logical units at scale 1.
		/// </summary>
		public const float LayoutSize = 16f;
		/// <summary>
		/// Pixel size of the glyphs for the pixel-based calls at scale 1.
		/// </summary>
		public const float NativeSize = 64f;
		private const char ReplacementCharacter = '?';

		private readonly GameContext game;
		private readonly FontSource source;
		private FontSystem fontSystem;
		private IFontSource glyphSource;

		private Color colour = Color.White;
		private Vector2 scale = Vector2.One;
		private bool screenScale;
		private Vector2 offset;
		private int alignmentCode = 1;
		private bool ownsBatch;
		private int reservedLength;
		private float lastTextEnd;

		#endregion Fields
		#region Construction

		public FontFace(GameContext game, FontSource source) {
			this.game = game;
			this.source = new FontSource(source != null ? source.AssetName : null);
		}

		/// <summary>
		/// Loads the font file; false when it cannot be read.
		/// </summary>
		public bool CreateGraphics() {
			Unload();
			string file = source.AssetName;
			if (string.IsNullOrEmpty(file) || !File.Exists(file)) {
				file = DefaultFontFile;
			}
			try {
				byte[] data = File.ReadAllBytes(file);
				FontSystemSettings settings = new FontSystemSettings();
				settings.PremultiplyAlpha = true;
				fontSystem = new FontSystem(settings);
				fontSystem.AddFont(data);
				fontSystem.DefaultCharacter = ReplacementCharacter;
				glyphSource = new StbTrueTypeSharpLoader(new StbTrueTypeSharpSettings()).Load(data);
				return true;
			} catch (Exception ex) {
				Log.A(ex, file);
				Unload();
				return false;
			}
		}

		public bool EnsureGraphics() {
			if (fontSystem != null) {
				return true;
			}
			return CreateGraphics();
		}

		public void Unload() {
			if (fontSystem != null) {
				fontSystem.Dispose();
				fontSystem = null;
			}
			glyphSource = null;
		}

		#endregion Construction
		#region State

		public void SetColour(float red, float green, float blue, float alpha) {
			colour = new Color(red, green, blue, alpha);
		}

		public void A(float red, float green, float blue, float alpha) => SetColour(red, green, blue, alpha);
		public void SetOptionsWithFade(float red, float green, float blue, float alpha) => SetColour(red, green, blue, alpha);

		public void SetColour(in ColourRGBA value) {
			SetColour(value.R, value.G, value.B, value.A);
		}

		public void A(in ColourRGBA value) => SetColour(in value);

		/// <summary>
		/// Text scale on the logical layout.
		/// </summary>
		public void SetScale(float x, float y) {
			scale = new Vector2(x, y);
			screenScale = false;
		}

		public void A(float x, float y) => SetScale(x, y);

		public void SetScale(in Vector2 value) {
			SetScale(value.X, value.Y);
		}

		public void A(in Vector2 value) => SetScale(in value);

		/// <summary>
		/// Text scale in screen terms, for containers that scale to the screen themselves: the
		/// size is not multiplied by the screen scale again.
		/// </summary>
		public void SetScreenScale(float x, float y) {
			scale = new Vector2(x, y);
			screenScale = true;
		}

		public void a(float x, float y) => SetScreenScale(x, y);

		public void SetScreenScale(in Vector2 value) {
			SetScreenScale(value.X, value.Y);
		}

		public void a(in Vector2 value) => SetScreenScale(in value);

		/// <summary>
		/// Moves every following draw by offset logical units.
		/// </summary>
		public void SetOffset(in Vector2 value) {
			offset = value;
		}

		public void SetFineTuneTransformPosition(in Vector2 value) => SetOffset(in value);
		public void SetFineTuneTransformPosition(float x, float y) => SetOffset(new Vector2(x, y));

		/// <summary>
		/// Horizontal alignment for draws that name none: 0 left, 1 centre, 2 right.
		/// </summary>
		public void SetAlignment(int code) {
			alignmentCode = code;
		}

		/// <summary>
		/// The text scale on the logical layout.
		/// </summary>
		public Vector2 GetLayoutScale() {
			if (!screenScale) {
				return scale;
			}
			return scale / GetScreenScale();
		}

		public Vector2 e() => GetLayoutScale();

		public float GetScale() {
			return GetLayoutScale().X;
		}

		/// <summary>
		/// Height of a line in logical units at the current scale.
		/// </summary>
		public float GetLineHeight() {
			return GetUnscaledLineHeight() * GetLayoutScale().Y;
		}

		/// <summary>
		/// With a length of 0 or more, draws centred by this call size their text as if it had at
		/// least that many characters, and the width of that many is returned. With -1, returns
		/// where the last drawn text ended (logical X).
		/// </summary>
		public float A(int length) {
			if (length < 0) {
				return lastTextEnd;
			}
			reservedLength = length;
			return GetReservedWidth();
		}

		#endregion State
		#region Batches

		/// <summary>
		/// Opens a text batch with an alignment code (see SetAlignment).
		/// </summary>
		public void Begin(int alignment) {
			SetAlignment(alignment);
			OpenBatch();
		}

		public void BeginBatch(int alignment) => Begin(alignment);
		public void A(sbyte alignment) => Begin(alignment);
		public void a(int alignment) => Begin(alignment);

		/// <summary>
		/// Draws the batch and closes it, if this font opened it.
		/// </summary>
		public void End() {
			if (ownsBatch) {
				ownsBatch = false;
				if (game.Graphics != null) {
					game.Graphics.EndSprites();
				}
			}
			offset = Vector2.Zero;
			reservedLength = 0;
		}

		public void EndBatch() => End();
		public void h() => End();
		public void FinishBatch() => End();

		private SpriteBatch OpenBatch() {
			ContentLoader loader = game.Graphics;
			if (loader == null || !EnsureGraphics()) {
				return null;
			}
			if (ownsBatch && !loader.AreSpritesActive()) {
				// The frame ended the batch this font had opened.
				ownsBatch = false;
			}
			if (loader.BeginSprites()) {
				ownsBatch = true;
			}
			return loader.GetSpriteBatch();
		}

		#endregion Batches
		#region Measuring

		private Vector2 GetScreenScale() {
			return game.Display != null ? game.Display.Scale : Vector2.One;
		}

		private DynamicSpriteFont GetFont(float pixelSize) {
			if (!EnsureGraphics()) {
				return null;
			}
			return fontSystem.GetFont(Math.Max(1, (int)Math.Round(pixelSize)));
		}

		/// <summary>
		/// Size of text in logical units at scale 1.
		/// </summary>
		private Vector2 MeasureUnscaled(string text) {
			DynamicSpriteFont font = GetFont(NativeSize);
			if (font == null || string.IsNullOrEmpty(text)) {
				return Vector2.Zero;
			}
			return font.MeasureString(text) * (LayoutSize / NativeSize);
		}

		private float GetUnscaledLineHeight() {
			DynamicSpriteFont font = GetFont(NativeSize);
			if (font == null) {
				return LayoutSize;
			}
			return font.LineHeight * (LayoutSize / NativeSize);
		}

		private float GetReservedWidth() {
			if (reservedLength <= 0) {
				return 0f;
			}
			return MeasureUnscaled("0").X * reservedLength * GetLayoutScale().X;
		}

		/// <summary>
		/// Width of text in logical units: at the current scale when scaled is set, else at scale
		/// 1.
		/// </summary>
		public float MeasureWidth(string text, bool scaled) {
			float width = MeasureUnscaled(text).X;
			if (scaled) {
				width *= GetLayoutScale().X;
			}
			return width;
		}

		public float A(string text, bool scaled) => MeasureWidth(text, scaled);

		/// <summary>
		/// Size of text in pixels at NativeSize.
		/// </summary>
		public Vector2 MeasureString(string text) {
			DynamicSpriteFont font = GetFont(NativeSize);
			if (font == null || string.IsNullOrEmpty(text)) {
				return Vector2.Zero;
			}
			return font.MeasureString(text);
		}

		/// <summary>
		/// Line height in pixels at NativeSize.
		/// </summary>
		public float LineSpacing() {
			DynamicSpriteFont font = GetFont(NativeSize);
			return font != null ? font.LineHeight : NativeSize;
		}

		/// <summary>
		/// True when the font has no glyph for some character of text.
		/// </summary>
		public bool HasMissingGlyphs(string text) {
			if (string.IsNullOrEmpty(text) || !EnsureGraphics() || glyphSource == null) {
				return false;
			}
			for (int i = 0; i < text.Length; i++) {
				if (IsMissing(text, i)) {
					return true;
				}
			}
			return false;
		}

		public bool b(string text) => HasMissingGlyphs(text);

		/// <summary>
		/// text with every character the font lacks replaced by '?'.
		/// </summary>
		public string ReplaceMissingGlyphs(string text) {
			if (string.IsNullOrEmpty(text) || !EnsureGraphics() || glyphSource == null) {
				return text;
			}
			StringBuilder result = new StringBuilder(text.Length);
			for (int i = 0; i < text.Length; i++) {
				if (char.IsLowSurrogate(text[i]) && i > 0 && char.IsHighSurrogate(text[i - 1])) {
					continue;
				}
				if (IsMissing(text, i)) {
					result.Append(ReplacementCharacter);
				} else if (char.IsHighSurrogate(text[i]) && i + 1 < text.Length) {
					result.Append(text, i, 2);
				} else {
					result.Append(text[i]);
				}
			}
			return result.ToString();
		}

		public string C(string text) => ReplaceMissingGlyphs(text);

		private bool IsMissing(string text, int index) {
			char c = text[index];
			if (char.IsControl(c) || char.IsLowSurrogate(c)) {
				return false;
			}
			int codepoint = char.IsHighSurrogate(c) && index + 1 < text.Length ? char.ConvertToUtf32(c, text[index + 1]) : c;
			return glyphSource.GetGlyphId(codepoint) == null;
		}

		#endregion Measuring
		#region Drawing

		/// <summary>
		/// Draws text with the caller's sprite batch, in pixels: NativeSize times scale.
		/// </summary>
		public void DrawString(SpriteBatch spriteBatch, string text, Vector2 position, Color textColour, Vector2 textScale) {
			if (spriteBatch == null || string.IsNullOrEmpty(text) || textScale.Y <= 0f) {
				return;
			}
			DynamicSpriteFont font = GetFont(NativeSize * textScale.Y);
			if (font == null) {
				return;
			}
			float fit = NativeSize * textScale.Y / font.FontSize;
			font.DrawText(spriteBatch, text, position, textColour, 0f, Vector2.Zero, new Vector2(fit * textScale.X / textScale.Y, fit));
		}

		/// <summary>
		/// Draws text at a logical point with the current alignment, centred vertically on y.
		/// </summary>
		public void DrawText(float x, float y, LocalizedText text, bool shadow) {
			DrawText(x, y, GetAlignment(alignmentCode), RenderAlign.Middle, text, shadow);
		}

		public void A(float x, float y, LocalizedText text, bool shadow) => DrawText(x, y, text, shadow);
		public void RenderText(float x, float y, LocalizedText text, bool shadow) => DrawText(x, y, text, shadow);

		/// <summary>
		/// Draws text anchored at a logical point: the alignments say which side of the text (or
		/// its middle) sits on x and y. Lines split at '\n' are stacked. A shadow is a dark copy
		/// one pixel down and right.
		/// </summary>
		public void DrawText(float x, float y, Alignment horizontal, RenderAlign vertical, LocalizedText text, bool shadow = false) {
			string value = text != null ? text.GetDisplayText() : null;
			if (string.IsNullOrEmpty(value)) {
				return;
			}
			string[] lines = value.Replace("\r", "").Split('\n');
			float lineHeight = GetLineHeight();
			float top = GetBlockTop(y, lines.Length * lineHeight, vertical, horizontal);
			for (int i = 0; i < lines.Length; i++) {
				DrawLine(x, top + i * lineHeight, lines[i], horizontal, shadow);
			}
		}

		public void A(float x, float y, Alignment horizontal, RenderAlign vertical, LocalizedText text, bool shadow) => DrawText(x, y, horizontal, vertical, text, shadow);
		public void RenderText(float x, float y, Alignment horizontal, RenderAlign vertical, LocalizedText text, bool shadow) => DrawText(x, y, horizontal, vertical, text, shadow);

		/// <summary>
		/// Lays text out in a logical box, wrapping at spaces and '\n', and draws it when draw is
		/// set (else only measures). Lines before firstLine are skipped; lines that do not fit in
		/// the box height, or fall outside clip, are not drawn and set truncated. width and height
		/// are the size of the laid-out text, lines its line count.
		/// </summary>
		public void DrawTextBox(float x, float y, float w, float h, Alignment horizontal, RenderAlign vertical, LocalizedText text, bool draw, int firstLine, Dimension? clip, out float width, out float height, out int lines, out bool truncated) {
			width = 0f;
			height = 0f;
			lines = 0;
			truncated = false;
			string value = text != null ? text.GetDisplayText() : null;
			if (string.IsNullOrEmpty(value)) {
				return;
			}
			List<string> wrapped = WrapText(value, w);
			float lineHeight = GetLineHeight();
			float layoutScale = GetLayoutScale().X;
			for (int i = 0; i < wrapped.Count; i++) {
				width = Math.Max(width, MeasureUnscaled(wrapped[i]).X * layoutScale);
			}
			lines = wrapped.Count;
			int first = Math.Max(0, Math.Min(firstLine, wrapped.Count));
			int shown = wrapped.Count - first;
			if (lineHeight > 0f && shown * lineHeight > h) {
				shown = Math.Max(0, (int)(h / lineHeight));
				truncated = true;
			}
			height = wrapped.Count * lineHeight;
			if (!draw) {
				return;
			}
			float anchorX = x;
			if (IsCentre(horizontal)) {
				anchorX = x + w / 2f;
			} else if (IsRight(horizontal)) {
				anchorX = x + w;
			}
			float blockHeight = shown * lineHeight;
			float top = y;
			if (horizontal != Alignment.TopLeft) {
				if (IsMiddle(vertical)) {
					top = y + (h - blockHeight) / 2f;
				} else if (IsBottom(vertical)) {
					top = y + h - blockHeight;
				}
			}
			for (int i = 0; i < shown; i++) {
				float lineTop = top + i * lineHeight;
				if (clip != null && (lineTop < clip.Value.Y || lineTop + lineHeight > clip.Value.Y + clip.Value.H)) {
					truncated = true;
					continue;
				}
				DrawLine(anchorX, lineTop, wrapped[first + i], horizontal, false);
			}
		}

		public void A(float x, float y, float w, float h, Alignment horizontal, RenderAlign vertical, LocalizedText text, bool draw, int firstLine, Dimension? clip, out float width, out float height, out int lines, out bool truncated) => DrawTextBox(x, y, w, h, horizontal, vertical, text, draw, firstLine, clip, out width, out height, out lines, out truncated);

		public void A(float x, float y, float w, float h, Alignment horizontal, RenderAlign vertical, LocalizedText text, bool draw, int firstLine) {
			float width;
			float height;
			int lines;
			bool truncated;
			DrawTextBox(x, y, w, h, horizontal, vertical, text, draw, firstLine, null, out width, out height, out lines, out truncated);
		}

		/// <summary>
		/// Splits text into lines no wider than width logical units at the current scale.
		/// </summary>
		internal List<string> WrapText(string text, float width) {
			List<string> result = new List<string>();
			float layoutScale = GetLayoutScale().X;
			string[] paragraphs = text.Replace("\r", "").Split('\n');
			for (int p = 0; p < paragraphs.Length; p++) {
				string[] words = paragraphs[p].Split(' ');
				string line = "";
				for (int i = 0; i < words.Length; i++) {
					string candidate = line.Length == 0 ? words[i] : line + " " + words[i];
					if (line.Length > 0 && width > 0f && MeasureUnscaled(candidate).X * layoutScale > width) {
						result.Add(line);
						line = words[i];
					} else {
						line = candidate;
					}
				}
				result.Add(line);
			}
			return result;
		}

		private float GetBlockTop(float y, float blockHeight, RenderAlign vertical, Alignment horizontal) {
			if (horizontal == Alignment.TopLeft) {
				return y;
			}
			if (IsMiddle(vertical)) {
				return y - blockHeight / 2f;
			}
			if (IsBottom(vertical)) {
				return y - blockHeight;
			}
			return y;
		}

		/// <summary>
		/// Draws one line with its top at top (logical), anchored at x by the alignment.
		/// </summary>
		private void DrawLine(float x, float top, string line, Alignment horizontal, bool shadow) {
			float layoutWidth = MeasureUnscaled(line).X * GetLayoutScale().X;
			float boxWidth = layoutWidth;
			if (IsCentre(horizontal)) {
				boxWidth = Math.Max(layoutWidth, GetReservedWidth());
			}
			float left = x;
			if (IsCentre(horizontal)) {
				left = x - boxWidth / 2f;
			} else if (IsRight(horizontal)) {
				left = x - layoutWidth;
			}
			left += offset.X;
			top += offset.Y;
			lastTextEnd = left + layoutWidth;
			if (string.IsNullOrEmpty(line)) {
				return;
			}
			// Outside Begin and End the draw opens the batch itself, and End closes it.
			SpriteBatch spriteBatch = OpenBatch();
			if (spriteBatch == null) {
				return;
			}
			Vector2 screen = GetScreenScale();
			Vector2 layoutScale = GetLayoutScale();
			float pixelHeight = LayoutSize * layoutScale.Y * screen.Y;
			if (pixelHeight <= 0f) {
				return;
			}
			DynamicSpriteFont font = GetFont(pixelHeight);
			float fit = pixelHeight / font.FontSize;
			Vector2 drawScale = new Vector2(fit * (layoutScale.X * screen.X) / (layoutScale.Y * screen.Y), fit);
			Vector2 position = new Vector2(left * screen.X, top * screen.Y);
			if (shadow) {
				Color dark = new Color(0f, 0f, 0f, colour.A / 255f * 0.5f);
				font.DrawText(spriteBatch, line, position + Vector2.One, Premultiply(dark), 0f, Vector2.Zero, drawScale);
			}
			font.DrawText(spriteBatch, line, position, Premultiply(colour), 0f, Vector2.Zero, drawScale);
		}

		private static Color Premultiply(Color value) {
			float alpha = value.A / 255f;
			return new Color(value.R / 255f * alpha, value.G / 255f * alpha, value.B / 255f * alpha, alpha);
		}

		private static Alignment GetAlignment(int code) {
			if (code == 0) {
				return Alignment.Left;
			}
			if (code == 2) {
				return Alignment.Right;
			}
			return Alignment.Centre;
		}

		private static bool IsCentre(Alignment value) {
			return value == Alignment.Center || value == Alignment.Centre || value == Alignment.aZD;
		}

		private static bool IsRight(Alignment value) {
			return value == Alignment.Right || value == Alignment.aZd;
		}

		private static bool IsMiddle(RenderAlign value) {
			return value == RenderAlign.Middle || value == RenderAlign.aZe;
		}

		private static bool IsBottom(RenderAlign value) {
			return value == RenderAlign.Bottom;
		}

		#endregion Drawing
	}
}
