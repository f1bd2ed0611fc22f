/*
 * Draws small platform badges from one shared texture atlas. Load creates or reloads the static
 * texture. DrawIcon maps a platform letter to one cell of that atlas and draws it into the given
 * rectangle. Unload releases the texture, and DrawIcon does nothing until Load has succeeded.
 */
using Common;
using Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace App.Pictures {
	// Platform image
	public static class PlatformIcons {
		private const string TexturePath = "Content/Common/Misc/Platform.xnb";
		private static ManagedTexture texture;
		/// <summary>
		/// Counts calls with an unrecognised letter so that the error log stops after the first 20
		/// of them.
		/// </summary>
		private static int unknownPlatformCount;

		public static bool Load(GameContext context) {
			if (texture != null && texture.HasTexture()) {
				return true;
			}
			// A wrapper that exists but holds no texture is released and loaded again rather than
			// replaced.
			if (texture == null) {
				texture = new ManagedTexture(context, null, false);
			} else {
				texture.Release();
			}
			if (!texture.LoadTexture(TexturePath, true, ManagedTexture.AlphaType.FileAlpha)) {
				Common.Log.Error("Could not create texture");
				return false;
			}
			return true;
		}

		public static void Unload() {
			// Only a loaded texture is released and dropped; a wrapper without a texture stays in
			// place for the next Load to reuse.
			if (texture == null || !texture.HasTexture()) {
				return;
			}
			texture.Release();
			texture = null;
		}

		public static void DrawIcon(char platform, ref Engine.Dimension dim, float alpha) {
			if (texture == null || !texture.HasTexture()) {
				return;
			}
			texture.SetBounds(ref dim);
			// Each letter picks one cell of a four by four grid given in fractions of the texture,
			// inset 0.01 from each quarter line; for example 'W' spans 0.26 to 0.49 across and
			// 0.01 to 0.24 down. 'M' and 'm' share the first cell, and the last four arguments are
			// white with the caller's alpha.
			if (platform == 'M') {
				texture.DrawRectWithColour(0.01f, 0.01f, 0.24f, 0.24f, 1f, 1f, 1f, alpha, false);
			}
			else if (platform == 'm') {
				texture.DrawRectWithColour(0.01f, 0.01f, 0.24f, 0.24f, 1f, 1f, 1f, alpha, false);
			}
			else if (platform == 'W') {
				texture.DrawRectWithColour(0.26f, 0.01f, 0.49f, 0.24f, 1f, 1f, 1f, alpha, false);
			}
			else if (platform == 'I') {
				texture.DrawRectWithColour(0.51f, 0.01f, 0.74f, 0.24f, 1f, 1f, 1f, alpha, false);
			}
			else if (platform == 'P') {
				texture.DrawRectWithColour(0.76f, 0.01f, 0.99f, 0.24f, 1f, 1f, 1f, alpha, false);
			}
			else if (platform == 'A') {
				texture.DrawRectWithColour(0.01f, 0.26f, 0.24f, 0.49f, 1f, 1f, 1f, alpha, false);
			}
			else if (platform == 'L') {
				texture.DrawRectWithColour(0.26f, 0.26f, 0.49f, 0.49f, 1f, 1f, 1f, alpha, false);
			}
			else if (platform == 'R') {
				texture.DrawRectWithColour(0.51f, 0.26f, 0.74f, 0.49f, 1f, 1f, 1f, alpha, false);
			}
			else if (platform == 'S') {
				texture.DrawRectWithColour(0.76f, 0.26f, 0.99f, 0.49f, 1f, 1f, 1f, alpha, false);
			}
			else if (platform == 'F') {
				texture.DrawRectWithColour(0.01f, 0.51f, 0.24f, 0.74f, 1f, 1f, 1f, alpha, false);
			}
			else if (platform == 'r') {
				texture.DrawRectWithColour(0.26f, 0.51f, 0.49f, 0.74f, 1f, 1f, 1f, alpha, false);
			}
			else if (platform == 'B') {
				texture.DrawRectWithColour(0.51f, 0.51f, 0.74f, 0.74f, 1f, 1f, 1f, alpha, false);
			}
			else if (platform == 'b') {
				texture.DrawRectWithColour(0.76f, 0.51f, 0.99f, 0.74f, 1f, 1f, 1f, alpha, false);
			}
			else if (platform == 'X') {
				texture.DrawRectWithColour(0.01f, 0.76f, 0.24f, 0.99f, 1f, 1f, 1f, alpha, false);
			}
			else {
				// The count before this call is what gets tested, so exactly 20 errors are logged
				// and later unknown letters return silently.
				if (unknownPlatformCount++ < 20) {
					Common.Log.Error("Unknown platform: " + platform);
				}
				return;
			}
			// After a translucent draw the tint is set back to opaque white; an alpha of exactly 1
			// skips this.
			if (alpha != 1f) {
				texture.SetTintRgba(1f, 1f, 1f, 1f);
			}
		}
	}
}
