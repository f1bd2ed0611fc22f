using System;

namespace Engine {
	/// <summary>
	/// A colour as three floats, 0..1 per channel.
	/// </summary>
	public struct ColourRGB {
		public float R;
		public float G;
		public float B;

		public ColourRGB(float r, float g, float b) {
			R = r;
			G = g;
			B = b;
		}

		public float bvw {
			get { return B; }
			set { B = value; }
		}

		/// <summary>
		/// Channel 0 (R), 1 (G) or 2 (B).
		/// </summary>
		public float Channel(int channel) {
			switch (channel) {
				case 0:
					return R;
				case 1:
					return G;
				default:
					return B;
			}
		}

		public float A(int channel) => Channel(channel);

		/// <summary>
		/// Each channel multiplied by factor.
		/// </summary>
		public ColourRGB Scaled(float factor) {
			return new ColourRGB(R * factor, G * factor, B * factor);
		}

		public ColourRGB A(float factor) => Scaled(factor);

		public bool IsSameAs(ref ColourRGB other) {
			return R == other.R && G == other.G && B == other.B;
		}

		public bool a(ref ColourRGB other) => IsSameAs(ref other);

		/// <summary>
		/// Moves each channel towards black by amount (0 = unchanged, 1 = black).
		/// </summary>
		public ColourRGB Darken(float amount) {
			float keep = 1f - amount;
			return new ColourRGB(R * keep, G * keep, B * keep);
		}

		/// <summary>
		/// Moves each channel towards white by amount (0 = unchanged, 1 = white).
		/// </summary>
		public ColourRGB Lighten(float amount) {
			return new ColourRGB(R + (1f - R) * amount, G + (1f - G) * amount, B + (1f - B) * amount);
		}

		public ColourRGB a(float amount) => Lighten(amount);

		/// <summary>
		/// Moves each channel towards the colour's grey (its luminance) by amount.
		/// </summary>
		public ColourRGB Desaturate(float amount) {
			float grey = R * 0.299f + G * 0.587f + B * 0.114f;
			return new ColourRGB(R + (grey - R) * amount, G + (grey - G) * amount, B + (grey - B) * amount);
		}

		public static explicit operator ColourRGBA(ColourRGB colour) {
			return new ColourRGBA(colour.R, colour.G, colour.B, 1f);
		}

		public override string ToString() {
			return "R:" + R.ToString("0.###") + " G:" + G.ToString("0.###") + " B:" + B.ToString("0.###");
		}
	}

	/// <summary>
	/// A colour with alpha, four floats 0..1.
	/// </summary>
	public struct ColourRGBA {
		public float R;
		public float G;
		public float B;
		public float A;

		public ColourRGBA(float r, float g, float b, float a) {
			R = r;
			G = g;
			B = b;
			A = a;
		}

		public ColourRGBA(in ColourRGB colour, float alpha = 1f) {
			R = colour.R;
			G = colour.G;
			B = colour.B;
			A = alpha;
		}

		public ColourRGBA(in ColourRGBA colour) {
			this = colour;
		}

		public float bvx {
			get { return B; }
			set { B = value; }
		}

		public float bvy {
			get { return A; }
			set { A = value; }
		}

		public void Set(float r, float g, float b, float a) {
			R = r;
			G = g;
			B = b;
			A = a;
		}

		public void Set(ref ColourRGBA colour) {
			this = colour;
		}

		/// <summary>
		/// Takes the colour's channels and keeps the alpha.
		/// </summary>
		public void Set(ref ColourRGB colour) {
			R = colour.R;
			G = colour.G;
			B = colour.B;
		}

		/// <summary>
		/// Back to opaque white.
		/// </summary>
		public void Reset() {
			Set(1f, 1f, 1f, 1f);
		}

		public void a() => Reset();

		/// <summary>
		/// Channel 0 (R), 1 (G), 2 (B) or 3 (A).
		/// </summary>
		public float Channel(int channel) {
			switch (channel) {
				case 0:
					return R;
				case 1:
					return G;
				case 2:
					return B;
				default:
					return A;
			}
		}

		public void SetChannel(int channel, float value) {
			switch (channel) {
				case 0:
					R = value;
					break;
				case 1:
					G = value;
					break;
				case 2:
					B = value;
					break;
				default:
					A = value;
					break;
			}
		}

		/// <summary>
		/// Keeps every channel within 0..1.
		/// </summary>
		public void Clamp() {
			R = Math.Clamp(R, 0f, 1f);
			G = Math.Clamp(G, 0f, 1f);
			B = Math.Clamp(B, 0f, 1f);
			A = Math.Clamp(A, 0f, 1f);
		}

		public override string ToString() {
			return "R:" + R.ToString("0.###") + " G:" + G.ToString("0.###") + " B:" + B.ToString("0.###") + " A:" + A.ToString("0.###");
		}
	}

	/// <summary>
	/// Hue in degrees (0..360), saturation and value 0..1.
	/// </summary>
	public struct ColourHSV {
		public float H;
		public float S;
		public float V;

		public ColourHSV(float h, float s, float v) {
			H = h;
			S = s;
			V = v;
		}

		public bool IsSameAs(ref ColourHSV other) {
			return H == other.H && S == other.S && V == other.V;
		}

		public void CopyFrom(ref ColourHSV other) {
			this = other;
		}
	}

	/// <summary>
	/// Named colours.
	/// </summary>
	public static class Colour {
		public static readonly ColourRGB White = new ColourRGB(1f, 1f, 1f);
		public static readonly ColourRGB White1 = new ColourRGB(0.95f, 0.95f, 0.95f);
		public static readonly ColourRGB Black = new ColourRGB(0f, 0f, 0f);
		public static readonly ColourRGB Gray = new ColourRGB(0.5f, 0.5f, 0.5f);
		public static readonly ColourRGB Gray2 = new ColourRGB(0.3f, 0.3f, 0.3f);
		public static readonly ColourRGB SlateGray = new ColourRGB(0.439f, 0.502f, 0.565f);
		public static readonly ColourRGB Beige = new ColourRGB(0.961f, 0.961f, 0.863f);
		public static readonly ColourRGB Red = new ColourRGB(1f, 0f, 0f);
		public static readonly ColourRGB DarkRed = new ColourRGB(0.545f, 0f, 0f);
		public static readonly ColourRGB WineA = new ColourRGB(0.447f, 0.184f, 0.216f);
		public static readonly ColourRGB Green = new ColourRGB(0f, 0.502f, 0f);
		public static readonly ColourRGB GreenA = new ColourRGB(0.2f, 0.8f, 0.2f);
		public static readonly ColourRGB DarkGreen = new ColourRGB(0f, 0.392f, 0f);
		public static readonly ColourRGB Blue = new ColourRGB(0f, 0f, 1f);
		public static readonly ColourRGB BlueA = new ColourRGB(0.2f, 0.4f, 1f);
		public static readonly ColourRGB BlizzardBlue = new ColourRGB(0.675f, 0.898f, 0.933f);
		public static readonly ColourRGB CobaltB1 = new ColourRGB(0f, 0.278f, 0.671f);
		public static readonly ColourRGB YellowA = new ColourRGB(1f, 1f, 0f);
		public static readonly ColourRGB YellowA1 = new ColourRGB(1f, 0.9f, 0.2f);
		public static readonly ColourRGB YellowB = new ColourRGB(1f, 0.843f, 0f);
		public static readonly ColourRGB SelectiveYellow = new ColourRGB(1f, 0.729f, 0f);
		public static readonly ColourRGB BrownB = new ColourRGB(0.804f, 0.498f, 0.196f);
	}
}
