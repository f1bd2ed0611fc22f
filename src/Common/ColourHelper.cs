using System;
using Engine;
using Microsoft.Xna.Framework;

namespace Common {
	/// <summary>
	/// Conversions between the engine's float colours, HSV and XNA colours. XNA colours with
	/// alpha come out premultiplied, as SpriteBatch's default blending expects.
	/// </summary>
	public static class ColourHelper {
		public static Color ToXna(ColourRGB colour) {
			return new Color(colour.R, colour.G, colour.B);
		}

		public static Color a(ColourRGB colour) => ToXna(colour);

		public static Color ToXna(ColourRGBA colour) {
			return ToXna(colour.R, colour.G, colour.B, colour.A);
		}

		public static Color ToXna(float r, float g, float b, float a) {
			return Color.FromNonPremultiplied(new Vector4(r, g, b, a));
		}

		public static ColourRGB ToColourRGB(Color colour) {
			return new ColourRGB(colour.R / 255f, colour.G / 255f, colour.B / 255f);
		}

		/// <summary>
		/// Hue in degrees 0..360 (0 for greys), saturation and value 0..1.
		/// </summary>
		public static ColourHSV RgbToHsv(in ColourRGB colour) {
			float max = Math.Max(colour.R, Math.Max(colour.G, colour.B));
			float min = Math.Min(colour.R, Math.Min(colour.G, colour.B));
			float delta = max - min;
			float h = 0f;
			if (delta > 0f) {
				if (max == colour.R)
					h = 60f * (((colour.G - colour.B) / delta) % 6f);
				else if (max == colour.G)
					h = 60f * ((colour.B - colour.R) / delta + 2f);
				else
					h = 60f * ((colour.R - colour.G) / delta + 4f);
				if (h < 0f)
					h += 360f;
			}
			float s = max > 0f ? delta / max : 0f;
			return new ColourHSV(h, s, max);
		}

		public static ColourRGB HsvToRgb(ColourHSV hsv) {
			float h = hsv.H % 360f;
			if (h < 0f)
				h += 360f;
			float c = hsv.V * hsv.S;
			float x = c * (1f - Math.Abs((h / 60f) % 2f - 1f));
			float m = hsv.V - c;
			float r, g, b;
			if (h < 60f) {
				r = c; g = x; b = 0f;
			} else if (h < 120f) {
				r = x; g = c; b = 0f;
			} else if (h < 180f) {
				r = 0f; g = c; b = x;
			} else if (h < 240f) {
				r = 0f; g = x; b = c;
			} else if (h < 300f) {
				r = x; g = 0f; b = c;
			} else {
				r = c; g = 0f; b = x;
			}
			return new ColourRGB(r + m, g + m, b + m);
		}
	}

	public static class HsvHelper {
		public static ColourRGB ToRgb(ColourHSV hsv) => ColourHelper.HsvToRgb(hsv);
	}

	public static class ColourConverter {
		public static Color A(ColourRGBA colour) => ColourHelper.ToXna(colour);
	}
}
