using System;
using System.IO;
using Common;

namespace App.Pictures {
	/// <summary>
	/// A Truevision TGA image read into memory as top-down RGBA pixels. Reads uncompressed and
	/// run-length true-colour images of 24 or 32 bits.
	/// </summary>
	public class TgaImage {
		/// <summary>
		/// One pixel, bytes in R, G, B, A order, as a Color texture takes them.
		/// </summary>
		public struct bkp {
			public byte R;
			public byte G;
			public byte B;
			public byte A;
		}

		private const int HeaderSize = 18;
		private const byte TypeTrueColour = 2;
		private const byte TypeTrueColourRle = 10;

		/// <summary>
		/// Pixels, row by row from the top.
		/// </summary>
		public bkp[] tA;
		/// <summary>
		/// Width in pixels.
		/// </summary>
		public int ta;
		/// <summary>
		/// Height in pixels.
		/// </summary>
		public int tB;
		/// <summary>
		/// Bits per pixel of the file (24 or 32).
		/// </summary>
		public int tb;

		/// <summary>
		/// Reads a TGA file; false (logged when logErrors is set) when it cannot be read.
		/// </summary>
		public bool Load(string path, bool logErrors) {
			try {
				return Read(File.ReadAllBytes(path), path, logErrors);
			} catch (Exception ex) {
				if (logErrors) {
					Log.A(ex, path);
				}
				return false;
			}
		}

		public bool A(string path, bool logErrors) => Load(path, logErrors);

		/// <summary>
		/// Reads TGA data already in memory.
		/// </summary>
		public bool Read(byte[] data, string name, bool logErrors) {
			tA = null;
			if (data == null || data.Length < HeaderSize) {
				return Fail("Not a TGA file: " + name, logErrors);
			}
			int idLength = data[0];
			int colourMapType = data[1];
			int imageType = data[2];
			int colourMapLength = data[5] | (data[6] << 8);
			int colourMapBits = data[7];
			int width = data[12] | (data[13] << 8);
			int height = data[14] | (data[15] << 8);
			int bits = data[16];
			int descriptor = data[17];
			if (imageType != TypeTrueColour && imageType != TypeTrueColourRle) {
				return Fail("Unsupported TGA type " + imageType + ": " + name, logErrors);
			}
			if (bits != 24 && bits != 32) {
				return Fail("Unsupported TGA depth " + bits + ": " + name, logErrors);
			}
			if (width <= 0 || height <= 0) {
				return Fail("Empty TGA: " + name, logErrors);
			}
			int bytesPerPixel = bits / 8;
			int position = HeaderSize + idLength;
			if (colourMapType != 0) {
				position += colourMapLength * ((colourMapBits + 7) / 8);
			}
			bkp[] pixels = new bkp[width * height];
			int count = width * height;
			int index = 0;
			while (index < count) {
				int run = 1;
				bool repeat = false;
				if (imageType == TypeTrueColourRle) {
					if (position >= data.Length) {
						return Fail("TGA data ends early: " + name, logErrors);
					}
					byte packet = data[position++];
					run = (packet & 0x7F) + 1;
					repeat = (packet & 0x80) != 0;
				} else {
					run = count;
				}
				for (int i = 0; i < run && index < count; i++) {
					if (!repeat || i == 0) {
						if (position + bytesPerPixel > data.Length) {
							return Fail("TGA data ends early: " + name, logErrors);
						}
					}
					int from = position;
					pixels[index].B = data[from];
					pixels[index].G = data[from + 1];
					pixels[index].R = data[from + 2];
					pixels[index].A = bytesPerPixel == 4 ? data[from + 3] : (byte)255;
					index++;
					if (!repeat) {
						position += bytesPerPixel;
					}
				}
				if (repeat) {
					position += bytesPerPixel;
				}
			}
			// Bit 5 of the descriptor marks top-down rows; otherwise the first row is the bottom.
			bool topDown = (descriptor & 0x20) != 0;
			bool rightToLeft = (descriptor & 0x10) != 0;
			tA = new bkp[count];
			for (int y = 0; y < height; y++) {
				int sourceRow = topDown ? y : height - 1 - y;
				for (int x = 0; x < width; x++) {
					int sourceColumn = rightToLeft ? width - 1 - x : x;
					tA[y * width + x] = pixels[sourceRow * width + sourceColumn];
				}
			}
			ta = width;
			tB = height;
			tb = bits;
			return true;
		}

		private static bool Fail(string message, bool logErrors) {
			if (logErrors) {
				Log.e(message);
			}
			return false;
		}
	}
}
