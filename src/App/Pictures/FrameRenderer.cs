using System;
using Common;
using Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace App.Pictures {
	/// <summary>
	/// A batch of quads on the 640x480 logical layout, drawn with one texture (or none). Each quad
	/// has four corners, 0 top-left, 1 top-right, 2 bottom-left, 3 bottom-right, each with a
	/// position, texture coordinate, normal and colour.
	/// </summary>
	public class FrameRenderer {
		/// <summary>
		/// BcW: transient quads (particles); only quads set since the last draw are drawn.
		/// BcX: a textured picture. Bordered: untextured panel parts.
		/// </summary>
		public enum FrameStyle {
			BcW,
			BcX,
			Bordered
		}

		private static readonly Vector3 DefaultNormal = new Vector3(0f, 0f, -1f);
		private static Vector3 invalidCorner;

		private readonly GameContext context;
		private readonly FrameStyle style;
		private FullVertexData[] vertices;
		private int[] indices;
		private bool[] touched;
		private FullVertexData[] drawVertices;
		private int quadCount;
		private ManagedTexture texture;

		public FrameRenderer(GameContext gameContext, FrameStyle frameStyle, int count, ManagedTexture tex = null) {
			context = gameContext;
			style = frameStyle;
			texture = tex;
			quadCount = Math.Max(0, count);
			vertices = new FullVertexData[quadCount * 4];
			indices = new int[quadCount * 6];
			touched = new bool[quadCount];
			for (int q = 0; q < quadCount; q++) {
				int v = q * 4;
				int i = q * 6;
				indices[i] = v;
				indices[i + 1] = v + 1;
				indices[i + 2] = v + 2;
				indices[i + 3] = v + 1;
				indices[i + 4] = v + 3;
				indices[i + 5] = v + 2;
				Dimension unit = new Dimension(0f, 0f, 1f, 1f);
				SetBounds(q, in unit);
				SetColour(q, Color.White);
				A(q, in DefaultNormal);
				TexCoords full = new TexCoords(0f, 0f, 1f, 1f);
				A(q, in full);
			}
			Array.Clear(touched, 0, touched.Length);
		}

		private bool IsValid(int quad) {
			if (quad < 0 || quad >= quadCount) {
				Log.e("Bad quad num: " + quad);
				return false;
			}
			touched[quad] = true;
			return true;
		}

		private bool IsValid(int quad, int corner) {
			if (corner < 0 || corner > 3) {
				Log.e("Bad corner num: " + corner);
				return false;
			}
			return IsValid(quad);
		}

		#region Positions

		/// <summary>
		/// Places a quad on a logical rectangle.
		/// </summary>
		public void SetBounds(int quad, in Dimension bounds) {
			if (!IsValid(quad)) {
				return;
			}
			int v = quad * 4;
			vertices[v].tj = new Vector3(bounds.X, bounds.Y, 0f);
			vertices[v + 1].tj = new Vector3(bounds.X + bounds.W, bounds.Y, 0f);
			vertices[v + 2].tj = new Vector3(bounds.X, bounds.Y + bounds.H, 0f);
			vertices[v + 3].tj = new Vector3(bounds.X + bounds.W, bounds.Y + bounds.H, 0f);
		}

		public void A(int quad, in Dimension bounds) => SetBounds(quad, in bounds);

		/// <summary>
		/// Places a quad on a rectangle given in screen pixels.
		/// </summary>
		public void SetPixelBounds(int quad, in Dimension pixels) {
			Vector2 scale = context.Display != null ? context.Display.Scale : Vector2.One;
			Dimension bounds = new Dimension(pixels.X / scale.X, pixels.Y / scale.Y, pixels.W / scale.X, pixels.H / scale.Y);
			SetBounds(quad, in bounds);
		}

		public void a(int quad, in Dimension pixels) => SetPixelBounds(quad, in pixels);

		/// <summary>
		/// Origin: first and second are opposite corners (top-left, bottom-right); Primary: the
		/// top edge (corners 0 and 1); Secondary: the bottom edge (corners 2 and 3).
		/// </summary>
		public void SetVectors(int quad, ManagedTexture.VectorSlot slot, in Vector3 first, in Vector3 second) {
			if (!IsValid(quad)) {
				return;
			}
			int v = quad * 4;
			switch (slot) {
				case ManagedTexture.VectorSlot.Origin:
					vertices[v].tj = first;
					vertices[v + 1].tj = new Vector3(second.X, first.Y, first.Z);
					vertices[v + 2].tj = new Vector3(first.X, second.Y, second.Z);
					vertices[v + 3].tj = second;
					break;
				case ManagedTexture.VectorSlot.Primary:
					vertices[v].tj = first;
					vertices[v + 1].tj = second;
					break;
				case ManagedTexture.VectorSlot.Secondary:
					vertices[v + 2].tj = first;
					vertices[v + 3].tj = second;
					break;
			}
		}

		public void A(int quad, ManagedTexture.VectorSlot slot, in Vector3 first, in Vector3 second) => SetVectors(quad, slot, in first, in second);

		public void A(int quad, ManagedTexture.VectorSlot slot, float x1, float y1, float z1, float x2, float y2, float z2) {
			Vector3 first = new Vector3(x1, y1, z1);
			Vector3 second = new Vector3(x2, y2, z2);
			SetVectors(quad, slot, in first, in second);
		}

		/// <summary>
		/// Position of one corner; valid is false for a bad quad or corner.
		/// </summary>
		public Vector3 GetCorner(int quad, int corner, out bool valid) {
			return CornerRef(quad, corner, out valid);
		}

		public Vector3 A(int quad, int corner, out bool valid) => GetCorner(quad, corner, out valid);

		/// <summary>
		/// The position of one corner, to change in place.
		/// </summary>
		public ref Vector3 CornerRef(int quad, int corner, out bool valid) {
			valid = IsValid(quad, corner);
			if (!valid) {
				return ref invalidCorner;
			}
			return ref vertices[quad * 4 + corner].tj;
		}

		public ref Vector3 a(int quad, int corner, out bool valid) => ref CornerRef(quad, corner, out valid);

		public void SetCorner(int quad, int corner, in Vector3 position) {
			if (IsValid(quad, corner)) {
				vertices[quad * 4 + corner].tj = position;
			}
		}

		public void A(int quad, int corner, in Vector3 position) => SetCorner(quad, corner, in position);

		#endregion Positions
		#region Texture coordinates, normals, colours

		public void SetTexCoords(int quad, in TexCoords coords) {
			if (!IsValid(quad)) {
				return;
			}
			int v = quad * 4;
			vertices[v].tk = new Vector2(coords.TU1, coords.TV1);
			vertices[v + 1].tk = new Vector2(coords.TU2, coords.TV1);
			vertices[v + 2].tk = new Vector2(coords.TU1, coords.TV2);
			vertices[v + 3].tk = new Vector2(coords.TU2, coords.TV2);
		}

		public void A(int quad, in TexCoords coords) => SetTexCoords(quad, in coords);

		public void SetCornerTexCoord(int quad, int corner, in Vector2 uv) {
			if (IsValid(quad, corner)) {
				vertices[quad * 4 + corner].tk = uv;
			}
		}

		public void A(int quad, int corner, in Vector2 uv) => SetCornerTexCoord(quad, corner, in uv);

		public void SetNormal(int quad, in Vector3 normal) {
			if (!IsValid(quad)) {
				return;
			}
			for (int c = 0; c < 4; c++) {
				vertices[quad * 4 + c].tK = normal;
			}
		}

		public void A(int quad, in Vector3 normal) => SetNormal(quad, in normal);

		public void SetColour(int quad, in Color colour) {
			if (!IsValid(quad)) {
				return;
			}
			for (int c = 0; c < 4; c++) {
				vertices[quad * 4 + c].tL = colour;
			}
		}

		public void A(int quad, in Color colour) => SetColour(quad, in colour);

		public void SetColour(int quad, in ColourRGBA colour) {
			SetColour(quad, new Color(colour.R, colour.G, colour.B, colour.A));
		}

		public void A(int quad, in ColourRGBA colour) => SetColour(quad, in colour);

		public void A(int quad, in ColourRGB colour) {
			SetColour(quad, new Color(colour.R, colour.G, colour.B, 1f));
		}

		public void SetCornerColour(int quad, int corner, in Color colour) {
			if (IsValid(quad, corner)) {
				vertices[quad * 4 + corner].tL = colour;
			}
		}

		public void A(int quad, int corner, in Color colour) => SetCornerColour(quad, corner, in colour);

		#endregion Texture coordinates, normals, colours
		#region Texture and drawing

		public void SetTexture(ManagedTexture value) {
			texture = value;
		}

		public void A(ManagedTexture value) => SetTexture(value);

		public ManagedTexture GetTexture() {
			return texture;
		}

		public ManagedTexture a() => GetTexture();

		/// <summary>
		/// Draws the quads now with the renderer's current state. A BcW batch draws only the quads
		/// set since its last draw.
		/// </summary>
		public void Draw() {
			ContentLoader loader = context.Graphics;
			if (loader == null || quadCount == 0) {
				return;
			}
			Texture2D texture2D = texture != null ? texture.Texture : null;
			if (style != FrameStyle.BcW) {
				loader.DrawQuads(vertices, indices, quadCount, texture2D);
				return;
			}
			if (drawVertices == null || drawVertices.Length != vertices.Length) {
				drawVertices = new FullVertexData[vertices.Length];
			}
			int count = 0;
			for (int q = 0; q < quadCount; q++) {
				if (!touched[q]) {
					continue;
				}
				Array.Copy(vertices, q * 4, drawVertices, count * 4, 4);
				touched[q] = false;
				count++;
			}
			loader.DrawQuads(drawVertices, indices, count, texture2D);
		}

		public void b() => Draw();

		/// <summary>
		/// Drops the quads and the texture reference.
		/// </summary>
		public void Release() {
			vertices = new FullVertexData[0];
			indices = new int[0];
			touched = new bool[0];
			drawVertices = null;
			quadCount = 0;
			texture = null;
		}

		public void C() => Release();

		#endregion Texture and drawing
	}
}
