/*
 * Wraps a MonoGame Texture2D together with a FrameRenderer quad, and loads pixels from content,
 * plain files or TGA images, edits them on the CPU and draws them through the quad. Loading goes
 * through LoadTexture to LoadFromContent, LoadFromFile or LoadFromTga, and each of these hands the
 * new texture to PrepareAlpha and then AttachTexture. Tint, texture co-ordinates and normal are
 * kept in fields and pushed to the renderer by the Apply methods, so settings made before the quad
 * exists are replayed when EnsureQuad creates it. Draw helpers change colour, co-ordinates or
 * corners for one renderer call and then restore the stored state. Pixel edits read the whole
 * texture into a Color array, change it and write it back.
 */
using System;
using System.IO;
using Common;
using Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Tutorials;

namespace App.Pictures
{
	/// <summary>
	/// A base texture class. Uses Texture2D of MonoGame.
	/// </summary>
	public class ManagedTexture
	{
        /// <summary>
        /// Returns the premultiply flag stored by the last load that reached the alpha step, or by
        /// CreateTexture, rather than inspecting pixel data. It is false before any load.
        /// </summary>
        public bool HasAlphaChannel()
        {
            return this.premultipliedAlpha;
        }
		/// <summary>
		/// Gets the texture.
		/// </summary>
		public Texture2D Texture
		{
			get {
				return this.texture;
			}
		}
		/// <summary>
		/// Reports 0 rather than throwing while no texture is held; Height below does the same.
		/// </summary>
		public int Width
		{
			get {
				if (this.texture == null) {
					return 0;
				}
				return this.texture.Width;
			}
		}
		public int Height
		{
			get {
				if (this.texture == null) {
					return 0;
				}
				return this.texture.Height;
			}
		}
		/// <summary>
		/// Supplies the graphics device, the screen values read through QB and the argument given
		/// to FrameRenderer; only the constructor assigns it.
		/// </summary>
		private GameContext context;
		private ContentLoader contentLoader;
		private BoardView camera;
		/// <summary>
		/// Recorded with alphaType on every load so HasAlphaChannel can report it; CreateTexture
		/// also sets it but leaves alphaType alone.
		/// </summary>
		private bool premultipliedAlpha;
		private ManagedTexture.AlphaType alphaType;
		private Texture2D texture;
		/// <summary>
		/// Persistent co-ordinates that ApplyTexCoords pushes to the renderer. Temporary
		/// co-ordinates passed to the draw helpers never overwrite this field, which is why
		/// RefreshUv can restore it.
		/// </summary>
		private TexCoords texCoords = new TexCoords(true);
		private bool texCoordsDefault = true;
		/// <summary>
		/// Null until EnsureQuad runs; every Apply, bounds and draw method checks it first and
		/// either logs or returns false when it is missing.
		/// </summary>
		private FrameRenderer renderer;
		/// <summary>
		/// Null means no tint: ApplyTint then sends white to the renderer, and GetAlpha reports 1.
		/// </summary>
		private Color? tint;
		private Vector3 normal = new Vector3(0f, 0f, -1f);
        /// <summary>
        /// Selects how PrepareAlpha and ApplyAlphaType derive per-pixel alpha; FileAlpha keeps the
        /// file's own alpha, and the brightness-based members are traced in ApplyAlphaType.
        /// </summary>
        public enum AlphaType
        {
            None,
            Clear,
            FileAlpha,
            Luminance,
            Threshold,
            Gradient,
            Inverse,
            Edge,
            Fade,
            Default
        }
        /// <summary>
        /// Produced by GetImageFormat from a file extension; SaveImage accepts only Jpg and Png.
        /// </summary>
        public enum ImageFormat
        {
            Unknown,
            Bmp,
            Tga,
            Jpg,
            Png,
            Gif
        }
        public enum VectorSlot
        {
            Origin,
            Primary,
            Secondary
        }
        /// <summary>
        /// Input for SetVertexData, which reads exactly the first four entries of Positions and
        /// Uvs, and of Colours when that array is not null; Colour is used only when Colours is
        /// null.
        /// </summary>
        public class VertexData
        {
            public Vector3[] Positions;
            public Vector2[] Uvs;
            public Color[] Colours;
            public Color Colour;
        }
		/// <summary>
		/// Passing null clears the tint so the renderer receives white; in both cases the result is
		/// pushed at once when the quad exists.
		/// </summary>
		public void SetTint(ColourRGBA? colour)
		{
			if (colour == null) {
				this.tint = null;
			} else {
				this.tint = ColourConverter.A(colour.Value);
			}
			this.ApplyTint();
		}
		public void SetTint(in ColourRGBA col)
		{
			this.tint = ColourConverter.A(col);
			this.ApplyTint();
		}
		public void SetTintRgba(float r, float g, float b, float a)
		{
			this.tint = ColourHelper.ToXna(r, g, b, a);
			this.ApplyTint();
		}
		/// <summary>
		/// With no tint yet, the tint becomes white with the given alpha through XNA's float
		/// constructor, which clamps to 0..1. With a tint, R, G and B are kept and only A is
		/// replaced: 0.5 becomes 127.5, which is clamped to 0..255 and truncated to 127.
		/// </summary>
		public void SetAlpha(float alpha)
		{
			if (this.tint == null) {
				this.tint = new Color(1f, 1f, 1f, alpha);
			} else {
				alpha *= 255f;
				if (alpha < 0f) {
					alpha = 0f;
				}
				if (alpha > 255f) {
					alpha = 255f;
				}
				this.tint = new Color(this.tint.Value.R, this.tint.Value.G, this.tint.Value.B, (byte)alpha);
			}
			this.ApplyTint();
		}
		/// <summary>
		/// Reverses SetAlpha on the byte scale: A of 127 gives about 0.498, so a round trip can
		/// lose a little precision.
		/// </summary>
		public float GetAlpha()
		{
			if (this.tint == null) {
				return 1f;
			}
			return this.tint.Value.A / 255f;
		}
		/// <summary>
		/// Only stores the vector. ApplyNormal is called only from EnsureQuad, so a normal set
		/// after the quad exists is not sent to the renderer by this class.
		/// </summary>
		public void SetNormal(in Vector3 normal)
		{
			this.normal = normal;
		}
		public void ResetNormal()
		{
			this.normal = new Vector3(0f, 0f, -1f);
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="ManagedTexture" /> class.
		/// </summary>
		/// <param name="use">The use.</param>
		/// <param name="name">Name.</param>
		/// <param name="constructing">If set, the quad is not created yet.</param>
		public ManagedTexture(GameContext use, string name = null, bool constructing = false)
		{
			// With constructing false the quad is created at once. With true, the renderer stays
			// null until EnsureQuad, LoadTexture, DownscaleHalf or CreateTexture runs, and until
			// then the Apply and draw methods only log or return false.
			this.context = use;
			this.camera = use.P();
			this.contentLoader = use.p();
			if (!constructing) {
				this.Initialise(name);
			} else {
				// A name is only reported as an error here; in the other branch Initialise does
				// not read it either.
				if (name != null) {
					Log.e("Cannot set name if not constructing.");
				}
			}
		}
		/// <summary>
		/// Finalizes an instance of the <see cref="ManagedTexture"/> class.
		/// </summary>
		~ManagedTexture()
		{
			// The finalizer only releases the texture; the renderer is left as it is.
			this.Release();
		}
		private bool Initialise(string name)
		{
			this.EnsureQuad(false);
			return true;
		}
		public void SetName(string name)
		{
		}
		/// <param name="noMessage">Suppresses the warning when the quad already exists.</param>
		/// <returns></returns>
		public bool EnsureQuad(bool noMessage = false)
		{
			// Creates the renderer only once and then replays the stored tint, co-ordinates and
			// normal, so values set earlier are kept. A second call only logs, unless noMessage is
			// set. Both branches return true.
			if (this.renderer == null) {
				this.renderer = new FrameRenderer(this.context, FrameRenderer.FrameStyle.BcX, 1, null);
				this.ApplyTint();
				this.ApplyTexCoords();
				this.ApplyNormal();
			} else {
				if (!noMessage) {
					Log.A((Log.LogCategory)null);
				}
			}
			return true;
		}
		private void ApplyTexCoords()
		{
			if (this.renderer == null) {
				Log.b((Log.LogCategory)null);
				return;
			}
			this.renderer.A(0, in this.texCoords);
		}
		private void ApplyTint()
		{
			if (this.renderer == null) {
				Log.b((Log.LogCategory)null);
				return;
			}
			if (this.tint != null) {
				this.renderer.A(0, (Color)this.tint);
			} else {
				this.renderer.A(0, ColourHelper.a(Colour.White));
			}
		}
		private void ApplyNormal()
		{
			if (this.renderer == null) {
				Log.b((Log.LogCategory)null);
				return;
			}
			this.renderer.A(0, in this.normal);
		}
		/// <summary>
		/// Disposes the GPU texture and clears the field. The renderer and the stored tint,
		/// co-ordinates and normal remain, so a later load reuses them. Because of the null check,
		/// a repeated call does nothing more.
		/// </summary>
		public void Release()
		{
			if (this.texture != null) {
				this.texture.Dispose();
			}
			this.texture = null;
		}
		public int GetPixelWidth()
		{
			if (this.texture == null) {
				return 0;
			}
			return this.texture.Width;
		}
		public int GetPixelHeight()
		{
			if (this.texture == null) {
				return 0;
			}
			return this.texture.Height;
		}
		/// <summary>
		/// Reads the extension only when the dot is fourth or fifth from the end, so only three-
		/// and four-letter extensions count. For "a.jpeg" (length 6), index 2 is 'j' and index 1 is
		/// '.', so e becomes "jpeg". Shorter names and other extension lengths give Unknown, and
		/// "dat" returns defaultType.
		/// </summary>
		public static ImageFormat GetImageFormat(string fileName, ImageFormat defaultType = ImageFormat.Unknown)
		{
			if (StringUtil.A(fileName)) {
				return ImageFormat.Unknown;
			}
			int count = fileName.Length;
			if (count < 4) {
				return ImageFormat.Unknown;
			}
			string e;
			if (fileName[count - 4] == '.') {
				e = fileName.Substring(count - 3);
			} else if (count >= 5 && fileName[count - 5] == '.') {
				e = fileName.Substring(count - 4);
			} else {
				return ImageFormat.Unknown;
			}
			if (StringUtil.a(e, "bmp")) {
				return ImageFormat.Bmp;
			}
			if (StringUtil.a(e, "tga")) {
				return ImageFormat.Tga;
			}
			if (StringUtil.a(e, "jpg")) {
				return ImageFormat.Jpg;
			}
			if (StringUtil.a(e, "jpeg")) {
				return ImageFormat.Jpg;
			}
			if (StringUtil.a(e, "png")) {
				return ImageFormat.Png;
			}
			if (StringUtil.a(e, "gif")) {
				return ImageFormat.Gif;
			}
			if (StringUtil.a(e, "dat")) {
				return defaultType;
			}
			return ImageFormat.Unknown;
		}
		/// <summary>
		/// Loads the from file.
		/// </summary>
		/// <param name="fileName">File name.</param>
		/// <param name="premultiplyAlpha">Whether the alpha is premultiplied.</param>
		/// <param name="type">Alpha type.</param>
		/// <returns></returns>
		public bool LoadTexture(string fileName, bool premultiplyAlpha = false, AlphaType type = AlphaType.Default)
		{
			// The quad is ensured first so AttachTexture has a renderer, and the old texture is
			// released before a new one is assigned. A .xnb name is rewritten to .png before
			// routing. FileStorage.J then chooses between LoadFromContent and LoadFromFile.
			if (!this.EnsureQuad(true)) {
				return false;
			}
			this.Release();
			if (fileName.EndsWith(".xnb", StringComparison.OrdinalIgnoreCase)) fileName = Path.ChangeExtension(fileName, ".png");
			if (FileStorage.J(fileName)) {
				return this.LoadFromContent(fileName, premultiplyAlpha, type);
			}
			return this.LoadFromFile(fileName, premultiplyAlpha, type);
		}
		/// <summary>
		/// TGA names go to LoadTgaFile before the graphics-device check. Other names are read
		/// through TitleContainer.OpenStream and Texture2D.FromStream, or through context.Q().Load
		/// for .xnb names that arrive here directly. An exception or a failed alpha step leaves the
		/// field null, returns false and logs the name.
		/// </summary>
		private bool LoadFromContent(string fileName, bool premultiplyAlpha = false, AlphaType type = AlphaType.Default)
		{
			try {
				if (fileName.EndsWith(".tga")) {
					return this.LoadTgaFile(fileName, premultiplyAlpha, type);
				}
				if (context.GraphicsDevice == null) {
					Log.e("No graphics device.");
					return false;
				}
				if (fileName.EndsWith(".xnb", StringComparison.OrdinalIgnoreCase)) {
					string name = FileStorage.G(fileName, true);
					this.texture = context.Q().Load<Texture2D>(name);
				} else {
					Stream j = TitleContainer.OpenStream(fileName);
					this.texture = Texture2D.FromStream(context.GraphicsDevice, j);
					j.Dispose();
				}
				// The flags are stored before PrepareAlpha, so they reflect the request even when
				// the alpha step then fails.
				this.premultipliedAlpha = premultiplyAlpha;
				this.alphaType = type;
				if (!this.PrepareAlpha(fileName, premultiplyAlpha, type, null)) {
					this.texture = null;
					return false;
				}
				this.AttachTexture();
				return true;
			} catch (Exception e) {
				Log.A(e, "(" + fileName + ")");
				this.texture = null;
				return false;
			}
		}
		/// <summary>
		/// Reads from disk with a read-only FileStream that the using block closes whether or not
		/// decoding succeeds. r stays false unless PrepareAlpha succeeds, and any exception also
		/// nulls the texture.
		/// </summary>
		private bool LoadFromFile(string fileName, bool premultiplyAlpha = false, AlphaType type = AlphaType.Default)
		{
			if (StringUtil.A(fileName)) {
				Log.B((Log.LogCategory)null);
				return false;
			}
			if (fileName.EndsWith(".tga")) {
				return this.LoadTgaFile(fileName, premultiplyAlpha, type);
			}
			bool r = false;
			try {
				using (FileStream j = new FileStream(fileName, FileMode.Open, FileAccess.Read)) {
					this.texture = Texture2D.FromStream(context.GraphicsDevice, j);
					this.premultipliedAlpha = premultiplyAlpha;
					this.alphaType = type;
					if (this.PrepareAlpha(fileName, premultiplyAlpha, type, null)) {
						this.AttachTexture();
						r = true;
					} else {
						this.texture = null;
					}
				}
			} catch (Exception e) {
				Log.A(e, (string)null);
				this.texture = null;
				r = false;
			}
			return r;
		}
		/// <summary>
		/// Loads through TgaImage.A and accepts only images whose tb is 32. Anything else returns
		/// false before a texture is created.
		/// </summary>
		private bool LoadTgaFile(string fileName, bool premultiplyAlpha, AlphaType type)
		{
			TgaImage tga = new TgaImage();
			if (!tga.A(fileName, true)) {
				return false;
			}
			if (tga.tb != 32) {
				Log.e("Only supported for 32-bit TGAs.");
				return false;
			}
			return this.LoadFromTga(tga, premultiplyAlpha, type);
		}
		/// <summary>
		/// Builds a texture sized from ta and tB and fills it from tA. PrepareAlpha then runs with
		/// no file name and hasAlpha true, so the FileAlpha default passes without an extension
		/// check. This method calls neither Release nor EnsureQuad; without a quad, AttachTexture
		/// only logs.
		/// </summary>
		public bool LoadFromTga(TgaImage t, bool premultiplyAlpha = true, AlphaType type = ManagedTexture.AlphaType.FileAlpha)
		{
			if (t == null) {
				Log.B((Log.LogCategory)null);
				return false;
			}
			if (t.tb != 32) {
				Log.e("Only supported for 32-bit TGAs.");
				return false;
			}
			try {
				this.texture = new Texture2D(context.GraphicsDevice, t.ta, t.tB);
				this.texture.SetData<TgaImage.bkp>(t.tA);
			} catch (Exception e) {
				Log.A(e, (string)null);
				this.texture = null;
				return false;
			}
			this.premultipliedAlpha = premultiplyAlpha;
			this.alphaType = type;
			if (!this.PrepareAlpha(null, premultiplyAlpha, type, true)) {
				this.texture = null;
				return false;
			}
			this.AttachTexture();
			return true;
		}
		/// <summary>
		/// Decides whether pixels must be rewritten after a load, and returns false when the
		/// request cannot be met. alphaInFile comes from IsImagePath when StringUtil.a holds for
		/// the name: .png and .tga count as having alpha, and a name without an extension falls
		/// back to premultiplyAlpha. Otherwise alphaInFile comes from hasAlpha, which must then be
		/// given.
		/// </summary>
		private bool PrepareAlpha(string fileName, bool premultiplyAlpha, AlphaType type, bool? hasAlpha = null)
		{
			bool alphaInFile;
			if (StringUtil.a(fileName)) {
				alphaInFile = IsImagePath(fileName, premultiplyAlpha);
			} else {
				if (!hasAlpha.HasValue) {
					Log.e("No file has alpha value set.");
					return false;
				}
				alphaInFile = (bool)hasAlpha;
			}
			// Premultiplied: Default leaves the decoded pixels as they are. FileAlpha succeeds
			// only when the file has alpha or the path is .xnb; otherwise it logs the name and
			// format and fails. Any other type goes to ApplyAlphaType.
			if (premultiplyAlpha) {
				if (type == AlphaType.Default) {
					return true;
				}
				if (type == AlphaType.FileAlpha) {
					if (alphaInFile) {
						return true;
					}
					if (IsXnbPath(fileName, false)) {
						return true;
					}
					Log.e("File does not have an alpha channel: " + QuoteFileName(fileName) + " (" + GetImageFormat(fileName).ToString() + ")");
					return false;
				}
				if (this.ApplyAlphaType(type)) {
					return true;
				}
			} else {
				// Not premultiplied, with Default or None: files without alpha and .xnb paths are
				// kept, and other files with alpha are made opaque. So "icon.png" loaded with the
				// defaults ends with every A at 255, while "photo.jpg" is untouched.
				if (type == AlphaType.Default || type == AlphaType.None) {
					if (!alphaInFile) {
						return true;
					} else {
						if (IsXnbPath(fileName, false)) {
							return true;
						}
						this.SetAlphaAll(1f);
						return true;
					} 
				}
				if (this.ApplyAlphaType(type)) {
					return true;
				}
			}
			// Reached only when ApplyAlphaType fails, for example with FileAlpha requested without
			// premultiplyAlpha, since ApplyAlphaType has no case for FileAlpha.
			Log.e("Alpha type not supported: " + type.ToString() + " (" + ManagedTexture.QuoteFileName(fileName) + ")");
			return false;
		}
		/// <summary>
		/// Loads texture from file, then halves its size by averaging. Used for down size anti-aliasing.
		/// </summary>
		/// <param name="fileName">Path and file.</param>
		/// <param name="premultiplyAlpha">Whether the alpha is premultiplied.</param>
		/// <param name="type">Alpha type.</param>
		/// <returns></returns>
		public bool DownscaleHalf(string fileName, bool premultiplyAlpha = false, AlphaType type = AlphaType.Default)
		{
			if (!this.EnsureQuad(true)) {
				return false;
			}
			if (!this.LoadTexture(fileName, premultiplyAlpha, type)) {
				return false;
			}
			try {
				// A surface format other than Color is only logged; processing goes on and any
				// exception is handled by the catch below.
				if (this.Texture.Format != SurfaceFormat.Color) {
					Log.d("Format is " + this.Texture.Format.ToString() + " (" + Path.GetFileName(fileName) + ")");
				}
				int w = this.Width; // src
				int hh = this.Height;
				Color[] c = new Color[w * hh];
				Rectangle recto = new Rectangle(0, 0, w, hh);
				// The source pixels are copied out before Release disposes of the texture.
				this.Texture.GetData<Color>(0, new Rectangle?(recto), c, 0, c.Length);
				this.Release();
				// Integer halving drops an odd last row or column: a 5x3 source gives 2x1, built
				// from columns 0 to 3 and rows 0 to 1.
				int w2 = w / 2; // dst
				int hh2 = hh / 2;
				int count = w2 * hh2;
				this.texture = new Texture2D(context.GraphicsDevice, w2, hh2, false, SurfaceFormat.Color);
				Color[] c2 = new Color[count];
				this.Texture.GetData<Color>(c2);
				// Each destination pixel is a 2x2 box average. The upper pair is averaged, then
				// the lower pair, then the two results. With red values 10 and 11 above and 12 and
				// 13 below, q is 10, r is 12 and the output is 11, because each step truncates.
				for (int y = 0; y < hh2; y++) {
					int yy = (y * 2) * w;
					int yy2 = (y * 2 + 1) * w;
					int yy3 = y * w2;
					for (int x = 0; x < w2; x++) {
						int xx = x * 2;
						ref Color m = ref c[yy + xx];
						ref Color n = ref c[yy + xx + 1];
						ref Color o = ref c[yy2 + xx];
						ref Color p = ref c[yy2 + xx + 1];
						Color q = Average(ref m, ref n);
						Color r = Average(ref o, ref p);
						AverageInto(ref q, ref r, ref c2[yy3 + x]);
					}
				}
				// The averaged pixels replace the new texture's contents. Because the source was
				// read after LoadTexture, the result keeps that load's alpha preparation.
				this.Texture.SetData(c2);
				this.AttachTexture();
				return true;
			} catch (Exception e) {
				// On failure the partly built texture is released, so HasTexture is false
				// afterwards.
				this.Release();
				Log.A(e, (string)null);
                return false;
			}
		}
        /// <summary>
        /// Sums are done in int before halving, so 200 and 100 give 150 without byte overflow, and
        /// the Color constructor gets values already within 0..255.
        /// </summary>
        private static Color Average(ref Color a, ref Color b)
		{
			return new Color((a.R + b.R) / 2, (a.G + b.G) / 2, (a.B + b.B) / 2, (a.A + b.A) / 2);
		}
		private static void AverageInto(ref Color a, ref Color b, ref Color o)
		{
			o.R = (byte)((a.R + b.R) / 2);
			o.G = (byte)((a.G + b.G) / 2);
			o.B = (byte)((a.B + b.B) / 2);
			o.A = (byte)((a.A + b.A) / 2);
		}
		/// <summary>
		/// Gives the bare file name in single quotes for log messages, or two quotes when
		/// StringUtil.A holds for the name.
		/// </summary>
		private static string QuoteFileName(string fileName)
		{
			if (StringUtil.A(fileName)) {
				return "''";
			}
			return "'" + Path.GetFileName(fileName) + "'";
		}
        /// <summary>
        /// Pushes tint and co-ordinates again and hands this object to the renderer; every load
        /// path ends here so the new texture takes part in drawing. The normal is not sent again.
        /// </summary>
        private void AttachTexture()
		{
			if (this.renderer != null) {
				this.ApplyTint();
				this.ApplyTexCoords();
				this.renderer.A(this);
			} else {
				Log.b((Log.LogCategory)null);
			}
		}
		/// <summary>
		/// Creates a texture; width and height return the actual size.
		/// </summary>
		/// <param name="width">Width.</param>
		/// <param name="height">Height.</param>
		/// <param name="premultiplyAlpha">Whether to multiply alpha value.</param>
        /// <param name="alpha">If set, the colour to fill with.</param>
		/// <returns></returns>
        public bool CreateTexture(ref int width, ref int height, bool premultiplyAlpha, Nullable<Color> alpha = null)
		{
			// Any previous texture is disposed first, and width and height are set to the created
			// texture's real size. When alpha has a value, every pixel is filled with it;
			// otherwise the contents are whatever a new Texture2D holds. The quad is ensured
			// quietly, so this also works on objects built with constructing set.
			this.Release();
			try {
				this.texture = new Texture2D(context.GraphicsDevice, width, height);
				width = this.Width;
				height = this.Height;
				if (alpha != null) {
					Color[] c = new Color[width * height];
					for (int i = 0; i < c.Length; i++) {
						c[i] = alpha.Value;
					}
					this.texture.SetData<Color>(c);
				}
				this.premultipliedAlpha = premultiplyAlpha;
				this.EnsureQuad(true);
				this.AttachTexture();
				return true;
			} catch (Exception e) {
				Log.A(e, (string)null);
				return false;
			}
		}
        /// <summary>
        /// Overload for callers that do not need the real size; the copies w and h take the
        /// written-back values.
        /// </summary>
        public bool CreateTexture(int width, int height, bool premultiplyAlpha, Nullable<Color> alpha = null)
        {
            int w = width;
            int h = height;
            return (this.CreateTexture(ref w, ref h, premultiplyAlpha, alpha));
        }

        /// <summary>
		/// Saves texture as PNG or JPG.
		/// </summary>
		/// <param name="fileName">Path and file, .jpg or .png.</param>
		/// <returns></returns>
		public bool SaveImage(string fileName)
		{
			// The format is judged only from the extension through GetImageFormat, so ".jpg" and
			// ".jpeg" both save as JPEG, and any other extension is refused before a file is
			// created. FileMode.Create replaces an existing file.
			if (!this.HasTexture()) {
				Log.h(null);
				return false;
			}
			if (StringUtil.A(fileName)) {
				Log.B((Log.LogCategory)null);
				return false;
			}
			ImageFormat type = ManagedTexture.GetImageFormat(fileName, ImageFormat.Unknown);
			if (type != ImageFormat.Jpg && type != ImageFormat.Png) {
				Log.e("Only supported for Jpg or Png files.");
				return false;
			}
			bool r = false;
			try {
				using (FileStream j = new FileStream(fileName, FileMode.Create)) {
					if (type == ImageFormat.Jpg) {
						this.texture.SaveAsJpeg(j, this.texture.Width, this.texture.Height);
					} else if (type == ImageFormat.Png) {
						// The PNG is still written after this message; r becomes true once either
						// encoder returns without throwing.
						Log.e("Save as PNG is not reliable.");
						this.texture.SaveAsPng(j, this.texture.Width, this.texture.Height);
					}
					r = true;
				}
			} catch (Exception e) {
				Log.A(e, (string)null);
			}
			return r;
		}
		public bool HasTexture()
		{
			if (this.texture == null) {
				return false;
			}
			return true;
		}
		/// <summary>
		/// Sets the destination of the quad.
		/// </summary>
		/// <param name="dst">Destination.</param>
		public void SetBounds(in Dimension dst)
		{
			// Passes the rectangle unchanged to the renderer for quad 0; the four-float overload
			// builds the same Dimension first.
			if (this.renderer != null) {
				this.renderer.A(0, in dst);
			} else {
				Log.b((Log.LogCategory)null);
			}
		}
        public void SetBounds(float x, float y, float w, float h)
		{
			if (this.renderer != null) {
				Dimension dst = new Dimension(x, y, w, h);
				this.renderer.A(0, in dst);
			} else {
				Log.b((Log.LogCategory)null);
			}
		}
		/// <summary>
		/// fw and fh are 320 and 240 times the X and Y of QB.B(), and each position becomes
		/// value*fw+fw. With 1 for both, x=-1 maps to 0, x=1 maps to 640, and a width of 2 becomes
		/// 640, so -1..1 spans 0..2fw. ScaleToScreen, SetScaledBoundsRect and ToScreenRect use the
		/// same arithmetic.
		/// </summary>
		public void SetScaledBounds(in Dimension dst)
		{
			float fw = this.context.QB.B().X * 320f;
			float fh = this.context.QB.B().Y * 240f;
			if (this.renderer != null) {
				Dimension dest = new Dimension(dst.X * fw + fw, dst.Y * fh + fh, dst.W * fw, dst.H * fh);
				this.renderer.A(0, in dest);
			} else {
				Log.b((Log.LogCategory)null);
			}
		}
		/// <summary>
		/// Static form of SetScaledBounds that returns the rectangle instead of sending it.
		/// </summary>
		internal static Dimension ScaleToScreen(GameContext use, in Dimension dst)
		{
			float fw = use.QB.B().X * 320f;
			float fh = use.QB.B().Y * 240f;
			return new Dimension(dst.X * fw + fw, dst.Y * fh + fh, dst.W * fw, dst.H * fh);
		}

        public void SetScaledBoundsRect(float x, float y, float w, float h)
		{
			float fw = this.context.QB.B().X * 320f;
			float fh = this.context.QB.B().Y * 240f;
			if (this.renderer != null) {
				Dimension dst = new Dimension(x * fw + fw, y * fh + fh, w * fw, h * fh);
				this.renderer.A(0, in dst);
			} else {
				Log.b((Log.LogCategory)null);
			}
		}

        internal static Dimension ToScreenRect(GameContext use, float x, float y, float w, float h)
		{
			float fw = use.QB.B().X * 320f;
			float fh = use.QB.B().Y * 240f;
			return new Dimension(x * fw + fw, y * fh + fh, w * fw, h * fh);
		}
		/// <summary>
		/// Passes the rectangle through the renderer's lower-case a method, not the A method used
		/// by SetBounds.
		/// </summary>
		public void SetQuadBounds(in Dimension dst)
		{
			if (this.renderer != null) {
				this.renderer.a(0, in dst);
			} else {
				Log.b((Log.LogCategory)null);
			}
		}
		/// <summary>
		/// Covers 0,0 to the W and H of QB.a(), converted to float.
		/// </summary>
		public void SetFullScreen()
		{
			if (this.renderer != null) {
				Dimension dst = new Dimension(0.0f, 0.0f, (float)this.context.QB.a().W, (float)this.context.QB.a().H);
				this.renderer.A(0, in dst);
			} else {
				Log.b((Log.LogCategory)null);
			}
		}

		internal static Dimension FullScreenRect(GameContext use)
		{
			return new Dimension(0.0f, 0.0f, (float)use.QB.a().W, (float)use.QB.a().H);
		}
		/// <summary>
		/// Passes slot and both vectors straight to the renderer for quad 0. Nothing is stored
		/// here, so EnsureQuad cannot replay these values.
		/// </summary>
		public void SetQuadVectors(VectorSlot slot, in Vector3 first, in Vector3 second)
		{
			if (this.renderer != null) {
				this.renderer.A(0, slot, in first, in second);
			} else {
				Log.b((Log.LogCategory)null);
			}
		}
		/// <summary>
		/// Sets the texture co-ordinates.
		/// </summary>
		public void SetTexCoords(in TexCoords tcs)
		{
			// Copies into the persistent field, records texCoords.a() in texCoordsDefault and
			// pushes the result; later draws with reset set return to these values.
			this.texCoords.A(in tcs);
			this.texCoordsDefault = this.texCoords.a();
			this.ApplyTexCoords();
		}
		/// <summary>
		/// Batch it.
		/// </summary>
		/// <returns></returns>
		public bool Draw()
		{
			// Returns false only when no quad exists; unlike DrawCore, it does not check for a
			// texture.
			if (this.renderer != null) {
				this.renderer.b();
				return true;
			}
			return false;
		}
		/// <summary>
		/// Batch with current texture co-ordinates.
		/// </summary>
		public bool Render()
		{
			return this.Draw();
		}
		/// <summary>
		/// The colour is sent for this one call, then ApplyTint puts the stored tint back so later
		/// Draw calls are unaffected. DrawWithColourRgb does the same with an RGB colour.
		/// </summary>
		public bool DrawWithColour(in ColourRGBA col)
		{
			if (this.renderer != null) {
				this.renderer.A(0, in col);
				this.renderer.b();
				this.ApplyTint();
				return true;
			}
			return false;
		}
		public bool DrawWithColourRgb(in ColourRGB col)
		{
			if (this.renderer != null) {
				this.renderer.A(0, in col);
				this.renderer.b();
				this.ApplyTint();
				return true;
			}
			return false;
		}
		/// <summary>
		/// Shared by the co-ordinate draw helpers; returns false when there is no texture or no
		/// quad. A given colour overrides the tint for this call and is followed by ApplyTint. The
		/// co-ordinates tcs remain on the renderer afterwards unless reset makes RefreshUv push the
		/// stored texCoords back.
		/// </summary>
		private bool DrawCore(in TexCoords tcs, in Nullable<Color> color, bool batch, bool reset)
		{
			if (this.texture == null) {
				return false;
			}
			if (this.renderer != null) {
				if (color != null) {
					this.renderer.A(0, (Color)color);
				}
				this.renderer.A(0, in tcs);
				this.renderer.b();
				if (color != null) {
					this.ApplyTint();
				}
				if (reset) {
					this.RefreshUv();
				}
                return true;
			}
			return false;
		}

        /// <summary>
        /// Pushes the stored texCoords again, but only when both a texture and a quad exist; the
        /// draw helpers call it to undo temporary co-ordinates.
        /// </summary>
        public void RefreshUv()
        {
            if (this.texture != null && this.renderer != null)
            {
                this.ApplyTexCoords();
            }
        }

		/// <summary>
		/// Batch with specified texture co-ordinates.
		/// </summary>
		/// <param name="tcs">Texture co-ordinantes.</param>
        public void DrawUv(in TexCoords tcs, bool reset)
		{
            this.DrawCore(in tcs, null, false, reset);
		}
        /// <summary>
        /// Builds TexCoords from the corners tu1,tv1 and tu2,tv2 and draws with the stored tint.
        /// </summary>
        public void DrawRect(float tu1, float tv1, float tu2, float tv2, bool reset)
        {
            TexCoords tcs = new TexCoords(tu1, tv1, tu2, tv2);
            this.DrawCore(in tcs, null, false, reset);
        }
        /// <summary>
		/// Batch with specified texture co-ordinates.
		/// </summary>
		/// <param name="tcs">Texture co-ordinantes.</param>
		/// <param name="col">Tint colour, if any.</param>
        public void DrawWithTint(in TexCoords tcs, in Nullable<ColourRGBA> col, bool reset)
		{
			// A given ColourRGBA is converted through ColourConverter.A before DrawCore; null
			// keeps the stored tint.
			if (col != null) {
                this.DrawCore(in tcs, ColourConverter.A(col.Value), true, reset);
			} else {
                this.DrawCore(in tcs, null, true, reset);
			}
		}
        public void DrawTinted(in TexCoords tcs, in Nullable<ColourRGBA> col, bool reset)
        {
            if (col != null)
            {
                this.DrawCore(in tcs, ColourConverter.A(col.Value), false, reset);
            }
            else
            {
                this.DrawCore(in tcs, null, false, reset);
            }
        }
        /// <summary>
        /// Packs the four floats into a ColourRGBA and goes through DrawWithTint, so the colour
        /// applies to this call only.
        /// </summary>
        public void DrawRectWithColour(float tu1, float tv1, float tu2, float tv2, float r, float g, float b, float a, bool reset)
		{
            TexCoords tcs = new TexCoords(tu1, tv1, tu2, tv2);
		    Nullable<ColourRGBA> col = new Nullable<ColourRGBA>(new ColourRGBA(r, g, b, a));
            this.DrawWithTint(in tcs, in col, reset);
		}
        public void DrawRectWithTint(float tu1, float tv1, float tu2, float tv2, in Nullable<ColourRGBA> col, bool reset)
        {
            TexCoords tcs = new TexCoords(tu1, tv1, tu2, tv2);
            this.DrawWithTint(in tcs, in col, reset);
        }
        public void DrawUvWithColour(in TexCoords tcs, float r, float g, float b, float a, bool reset)
        {
            this.DrawWithTint(in tcs, new Nullable<ColourRGBA>(new ColourRGBA(r, g, b, a)), reset);
        }
		/// <summary>
		/// Draws with the stored tint rather than with no tint; the null colour only means there is
		/// no override.
		/// </summary>
		public void DrawUvNoTint(in TexCoords tcs, bool reset)
		{
            this.DrawWithTint(in tcs, null, reset);
		}
        public void DrawRectNoTint(float tu1, float tv1, float tu2, float tv2, bool reset)
        {
            TexCoords tcs = new TexCoords(tu1, tv1, tu2, tv2);
            this.DrawWithTint(in tcs, null, reset);
        }
		/// <summary>
		/// Puts a texture in quad.
		/// </summary>
		/// <param name="tcs">The Texture co-ordinates.</param>
        /// <param name="mulw">A multiplier to change width and position.</param>
        /// <param name="mulh">A multiplier to change height and position.</param>
		public bool AdjustUvRange(in TexCoords tcs, bool reset, float? mulw = null, float? mulh = null)
		{
			// Draws a sub-rectangle of the texture without stretching it. The quad corners are
			// moved inward in proportion to tcs, the renderer call is made, and then the original
			// corners are written back.
			if (this.texture == null) {
				return false;
			}
			if (this.renderer == null) {
				return false;
			}
			Vector3 v1, v2, v3, v4;
			bool alpha;
			// Corners are read by index 0 to 3, and a read whose out flag is false stops the
			// method before anything changes. The maths below treats v2 as lying along X from v1
			// and v3 as lying along Y from v1.
			v1 = this.renderer.A(0, 0, out alpha);
			if (!alpha) {
				return false;
			}
			v2 = this.renderer.A(0, 1, out alpha);
			if (!alpha) {
				return false;
			}
			v3 = this.renderer.A(0, 2, out alpha);
			if (!alpha) {
				return false;
			}
			v4 = this.renderer.A(0, 3, out alpha);
			if (!alpha) {
				return false;
			}
			Vector3 c1 = v1;
			Vector3 c2 = v2;
			Vector3 c3 = v3;
			Vector3 c4 = v4;
			// Example: with v1=(0,0), v2=(100,0), v3=(0,50), TU1=0.25 and TU2=0.75, c1.X becomes
			// 25 and c2.X 75. With TV1=0.2 and TV2=0.6, c1.Y grows by 50*0.4 to 20 and c3.Y
			// shrinks by 50*0.2 to 40.
			Vector3 diff = v2 - v1;
			c1.X += diff.X * tcs.TU1;
			c2.X -= diff.X * (1.0f - tcs.TU2);
			Vector3 diff2 = v3 - v1;
			c1.Y += diff2.Y * (1.0f - tcs.TV2);
			c3.Y -= diff2.Y * tcs.TV1;
			// A positive mulw scales the width and keeps the left edge; a negative one keeps the
			// right edge; zero changes nothing. In the example, width 50 with mulw 2 moves c2.X to
			// 125, and with -2 moves c1.X to -25. mulh works the same way on Y.
			if (mulw != null) {
				float cw = c2.X - c1.X;
				if ((float)mulw > 0.0f) {
					cw *= (float)mulw;
					c2.X = c1.X + cw;
				} else if ((float)mulw < 0.0f) {
					cw *= -(float)mulw;
					c1.X = c2.X - cw;
				}
			}
			if (mulh != null) {
				float ch = c3.Y - c1.Y;
				if ((float)mulh > 0.0f) {
					ch *= (float)mulh;
					c3.Y = c1.Y + ch;
				} else if ((float)mulh < 0.0f) {
					ch *= -(float)mulh;
					c1.Y = c3.Y - ch;
				}
			}
			// Realigns all four corners into an axis-aligned rectangle built from the adjusted c1,
			// c2 and c3.
			c3.X = c1.X;
			c4.X = c2.X;
			c2.Y = c1.Y;
			c4.Y = c3.Y;
			this.renderer.A(0, 0, in c1);
			this.renderer.A(0, 1, in c2);
			this.renderer.A(0, 2, in c3);
			this.renderer.A(0, 3, in c4);
			this.renderer.A(0, in tcs);
			this.renderer.b();
			// Restoring the saved corners leaves the quad's bounds unchanged for the next draw;
			// tcs stays on the renderer unless reset is set.
			this.renderer.A(0, 0, in v1);
			this.renderer.A(0, 1, in v2);
			this.renderer.A(0, 2, in v3);
			this.renderer.A(0, 3, in v4);
			if (reset) {
				this.RefreshUv();
			}
			return true;
		}
		/// <summary>
		/// Uses default co-ordinates.
		/// </summary>
		/// <param name="dst">Destination.</param>
		/// <param name="borderAxisX">Size of bordering around the side in screen co-ordinates.</param>
		/// <param name="borderAxisY">Size of bordering around the side in screen co-ordinates.</param>
		/// <param name="tbw">Texture border width.</param>
		/// <param name="tbh">Texture border height.</param>
		/// <param name="batchCentre">Batch the centre of the window.</param>
		public void DrawNineSlice(Dimension dst, float borderAxisX, float borderAxisY, float tbw, float tbh, bool batchCentre, bool reset)
		{
			// Corners keep the screen size borderAxisX by borderAxisY and take tbw by tbh of
			// texture space inside the stored texCoords; edges stretch in one direction and the
			// centre in both. For example, dst width 100 with borderAxisX 10 gives columns at
			// offsets 0, 10 and 90 with widths 10, 80 and 10.
			if (this.renderer == null) {
				Log.h(null);
				return;
			}
			// No point painting solid square borders if they are going to resized to default texture co-ordinates. Just call the normal method.
			if (dst.W < borderAxisX + borderAxisX || dst.H < borderAxisY + borderAxisY) {
                this.SetBounds(in dst);
				this.DrawRectNoTint(this.texCoords.TU1, this.texCoords.TV1, this.texCoords.TU2, this.texCoords.TV2, reset);
				return;
			}
			// x3x and x3y are twice the borders, which is what the middle strips lose.
			float x1x = borderAxisX;
			float x1y = borderAxisY;
			float x3x = x1x + x1x;
			float x3y = x1y + x1y;
			// Top left.
			this.SetBounds(dst.X, dst.Y, x1x, x1y);
            // Each piece passes reset false, so the stored texCoords are pushed once, at the end,
            // when reset is set; the pieces never change the stored field.
            this.DrawRectNoTint(this.texCoords.TU1, this.texCoords.TV1, this.texCoords.TU1 + tbw, this.texCoords.TV1 + tbh, false);
			// Top.
			this.SetBounds(dst.X + x1x, dst.Y, dst.W - x3x, x1y);
            this.DrawRectNoTint(this.texCoords.TU1 + tbw, this.texCoords.TV1, this.texCoords.TU2 - tbw, this.texCoords.TV1 + tbh, false);
			// Top right.
			this.SetBounds(dst.X + dst.W - x1x, dst.Y, x1x, x1y);
			this.DrawRectNoTint(this.texCoords.TU2 - tbw, this.texCoords.TV1, this.texCoords.TU2, this.texCoords.TV1 + tbh, false);
			// Left.
			this.SetBounds(dst.X, dst.Y + x1y, x1x, dst.H - x3y);
            this.DrawRectNoTint(this.texCoords.TU1, this.texCoords.TV1 + tbh, this.texCoords.TU1 + tbw, this.texCoords.TV2 - tbh, false);
			if (batchCentre) {
				// Centre.
				this.SetBounds(dst.X + x1x, dst.Y + x1y, dst.W - x3x, dst.H - x3y);
                this.DrawRectNoTint(this.texCoords.TU1 + tbw, this.texCoords.TV1 + tbh, this.texCoords.TU2 - tbw, this.texCoords.TV2 - tbh, false);
			}
			// Right.			
			this.SetBounds(dst.X + dst.W - x1x, dst.Y + x1y, x1x, dst.H - x3y);
            this.DrawRectNoTint(this.texCoords.TU2 - tbw, this.texCoords.TV1 + tbh, this.texCoords.TU2, this.texCoords.TV2 - tbh, false);
			// Bottom left.
			this.SetBounds(dst.X, dst.Y + dst.H - x1y, x1x, x1y);
            this.DrawRectNoTint(this.texCoords.TU1, this.texCoords.TV2 - tbh, this.texCoords.TU1 + tbw, this.texCoords.TV2, false);
			// Bottom.
			this.SetBounds(dst.X + x1x, dst.Y + dst.H - x1y, dst.W - x3x, x1y);
            this.DrawRectNoTint(this.texCoords.TU1 + tbw, this.texCoords.TV2 - tbh, this.texCoords.TU2 - tbw, this.texCoords.TV2, false);
			// Bottom right.
			this.SetBounds(dst.X + dst.W - x1x, dst.Y + dst.H - x1y, x1x, x1y);
			this.DrawRectNoTint(this.texCoords.TU2 - tbw, this.texCoords.TV2 - tbh, this.texCoords.TU2, this.texCoords.TV2, false);
			// The bounds are left at the bottom-right piece, so a later plain Draw uses that small
			// rectangle unless the bounds are set again.
			if (reset) {
				this.RefreshUv();
			}
		}
		/// <summary>
		/// Uses default co-ordinates.
		/// </summary>
		/// <param name="dst">Destination.</param>
		/// <param name="borderAxisX">Size of bordering around the side in screen co-ordinates.</param>
		/// <param name="tbw">Texture border width.</param>
		/// <param name="batchCentre">Batch the centre of the window.</param>
		public void DrawThreeSlice(Dimension dst, float borderAxisX, float tbw, bool batchCentre, bool reset)
		{
			// Left and right pieces keep width borderAxisX and texture width tbw, and the centre
			// takes the rest. All pieces use the full height and the full V range of the stored
			// texCoords. The bounds end at the right piece.
			if (this.renderer == null) {
				Log.h(null);
				return;
			}
			// No point painting solid square borders if they are going to resized to default texture co-ordinates. Just call the normal method.
			if (dst.W < borderAxisX + borderAxisX) {
				this.SetBounds(in dst);
				this.DrawRectNoTint(this.texCoords.TU1, this.texCoords.TV1, this.texCoords.TU2, this.texCoords.TV2, reset);
				return;
			}
			float x1x = borderAxisX;
			// Left.
			this.SetBounds(dst.X, dst.Y, x1x, dst.H);
			this.DrawRectNoTint(this.texCoords.TU1, this.texCoords.TV1, this.texCoords.TU1 + tbw, this.texCoords.TV2, false);
			if (batchCentre) {
				// Centre.
				this.SetBounds(dst.X + x1x, dst.Y, dst.W - x1x - x1x, dst.H);
				this.DrawRectNoTint(this.texCoords.TU1 + tbw, this.texCoords.TV1, this.texCoords.TU2 - tbw, this.texCoords.TV2, false);
			}
			// Right.			
			this.SetBounds(dst.X + dst.W - x1x, dst.Y, x1x, dst.H);
			this.DrawRectNoTint(this.texCoords.TU2 - tbw, this.texCoords.TV1, this.texCoords.TU2, this.texCoords.TV2, false);
			if (reset) {
				this.RefreshUv();
			}
		}
        /// <summary>
        /// Writes four corner positions and UVs, plus either per-corner colours or one colour, then
        /// makes the renderer call; these values stay on the renderer. There is no quad check: a
        /// null renderer, a null array or fewer than four entries throws, and the catch logs it and
        /// returns false.
        /// </summary>
        public bool SetVertexData(ManagedTexture.VertexData m)
        {
            try
            {
                renderer.A(0, 0, in m.Positions[0]);
                renderer.A(0, 1, in m.Positions[1]);
                renderer.A(0, 2, in m.Positions[2]);
                renderer.A(0, 3, in m.Positions[3]);

                renderer.A(0, 0, in m.Uvs[0]);
                renderer.A(0, 1, in m.Uvs[1]);
                renderer.A(0, 2, in m.Uvs[2]);
                renderer.A(0, 3, in m.Uvs[3]);
                if (m.Colours != null)
                {
                    renderer.A(0, 0, in m.Colours[0]);
                    renderer.A(0, 1, in m.Colours[1]);
                    renderer.A(0, 2, in m.Colours[2]);
                    renderer.A(0, 3, in m.Colours[3]);
                }
                else
                {
                    renderer.A(0, in m.Colour);
                }

                renderer.b();
                return true;
            }
            catch (Exception e)
            {
                Log.A(e, (string)null);
                return false;
            }
        }
        /// <summary>
        /// Uses premultiply false, so every filled pixel gets A 255 whatever the colour.
        /// </summary>
        public bool FillRectRgb(float x, float y, float w, float h, in ColourRGB col)
		{
			return this.FillRectCore(x, y, w, h, new ColourRGBA(in col), false);
		}
        /// <summary>
        /// Uses premultiply true, so the colour's own alpha is written.
        /// </summary>
        public bool FillRect(float x, float y, float w, float h, in ColourRGBA col)
        {
            return this.FillRectCore(x, y, w, h, in col, true);
        }
        /// <summary>
        /// A negative w or h means the full texture width or height. The rectangle must then lie
        /// inside the texture with a non-negative origin, or nothing is written. On a 64x64
        /// texture, x=10 with w=-1 becomes w=64 and fails, because 10+64 exceeds 64.
        /// </summary>
        private bool FillRectCore(float x, float y, float w, float h, in ColourRGBA col, bool premultiply)
        {
            if (!this.HasTexture())
            {
                Log.h(null);
                return false;
            }
            if (w < 0.0f)
            {
                w = this.Width;
            }
            if (h < 0.0f)
            {
                h = this.Height;
            }
            if (w < 0.0f || h < 0.0f || x < 0.0f || y < 0.0f || x + w > this.Width || y + h > this.Height)
            {
                Log.e("Bad to parameters.");
                return false;
            }
            // Components are scaled by 255 and truncated, so 0.5 gives 127. B is taken from bvx
            // and A from bvy.
            byte r = (byte)(col.R * 255.0f);
            byte g = (byte)(col.G * 255.0f);
            byte b = (byte)(col.bvx * 255.0f);
            byte a = (byte)(col.bvy * 255.0f);
            try
            {
                // The whole texture is read and written even for a small rectangle; the inner
                // bounds checks repeat the earlier validation for each pixel.
                Color[] c = new Color[this.Width * this.Height];
                this.Texture.GetData<Color>(c);
                for (int yy = (int)y; yy < (int)y + h; yy++)
                {
                    if (yy >= 0 && yy < this.Height)
                    {
                        for (int xx = (int)x; xx < (int)(x + w); xx++)
                        {
                            if (xx >= 0 && xx < this.Width)
                            {
                                ref Color c1 = ref c[yy * this.Width + xx];
                                c1.R = r;
                                c1.G = g;
                                c1.B = b;
                                if (premultiply)
                                {
                                    c1.A = a;
                                }
                                else
                                {
                                    c1.A = (byte)255;
                                }
                            }
                        }
                    }
                }
                this.Texture.SetData<Color>(c);
                c = null;
                GC.Collect();
                return true;
            }
            catch (Exception e)
            {
                Log.A(e, (string)null);
                return false;
            }
        }
        /// <summary>
        /// Uses the same rectangle rules as FillRectCore but changes only A, to a*255 truncated. R,
        /// G and B stay as they are, with no rescaling for premultiplied data.
        /// </summary>
        public bool SetAlphaRect(float x, float y, float w, float h, float a)
        {
            if (!this.HasTexture())
            {
                Log.h(null);
                return false;
            }
            if (w < 0.0f)
            {
                w = this.Width;
            }
            if (h < 0.0f)
            {
                h = this.Height;
            }
            if (w < 0.0f || h < 0.0f || x < 0.0f || y < 0.0f || x + w > this.Width || y + h > this.Height)
            {
                Log.e("Bad to parameters.");
                return false;
            }
            byte n = (byte)(a * 255.0f);
            try
            {
                Color[] c = new Color[this.Width * this.Height];
                this.Texture.GetData<Color>(c);
                for (int yy = (int)y; yy < (int)y + h; yy++)
                {
                    if (yy >= 0 && yy < this.Height)
                    {
                        for (int xx = (int)x; xx < (int)(x + w); xx++)
                        {
                            if (xx >= 0 && xx < this.Width)
                            {
                                c[yy * this.Width + xx].A = n;
                            }
                        }
                    }
                }
                this.Texture.SetData<Color>(c);
                c = null;
                GC.Collect();
                return true;
            }
            catch (Exception e)
            {
                Log.A(e, (string)null);
                return false;
            }
        }
		/// <summary>
		/// Sets A on every pixel and keeps R, G and B; 1 gives 255 and 0 gives 0. PrepareAlpha and
		/// ApplyAlphaType use it to make whole images opaque or clear.
		/// </summary>
		public bool SetAlphaAll(float value)
		{
			if (!this.HasTexture()) {
				Log.h(null);
				return false;
			}
			try {
				byte aa = (byte)(value * 255.0f);
				int count = this.Width * this.Height;
				Color[] colours = new Color[count];
				this.Texture.GetData<Color>(colours);
				for (int i = 0; i < count; i++) {
					colours[i].A = aa;
				}
                this.Texture.SetData<Color>(colours);
                colours = null;
                GC.Collect();
				return true;
			} catch (Exception e) {
				Log.A(e, (string)null);
				return false;
			}
		}
		/// <summary>
		/// None and Default make every pixel opaque and Clear makes every pixel transparent; each
		/// returns true without checking SetAlphaAll's result. The other types derive A for each
		/// pixel from its colour.
		/// </summary>
		public bool ApplyAlphaType(AlphaType type)
		{
			if (!this.HasTexture()) {
				Log.h(null);
				return false;
			}
			if (type == AlphaType.None) {
				this.SetAlphaAll(1.0f);
				return true;
			}
			if (type == AlphaType.Default) {
				this.SetAlphaAll(1.0f);
				return true;
			}
			if (type == AlphaType.Clear) {
				this.SetAlphaAll(0.0f);
				return true;
			}
			try {
				int count = this.Width * this.Height;
				Color[] colours = new Color[count];
				this.Texture.GetData<Color>(colours);
				for (int i = 0; i < count; i++) {
					switch (type) {
						// Darker pixels become more opaque: a smallest channel of 40 gives A 215.
						case AlphaType.Inverse:
							colours[i].A = (byte)(255 - MinChannel(in colours[i]));
							break;
						// A smallest channel below 192 stays opaque. From 192 to 223 alpha falls
						// by 8 per step, so 192 gives 248 and 223 gives 0. At 224 and above the
						// pixel is transparent.
						case AlphaType.Edge:
							byte c = MinChannel(in colours[i]);
							if (c < 192) {
								colours[i].A = 255;
							} else if (c < 224) {
								colours[i].A = (byte)((223 - c) * 8);
							} else {
								colours[i].A = 0;
							}
							break;
						// A smallest channel below 224 stays opaque; from 224 alpha is (255-d)*8,
						// so 224 gives 248 and 255 gives 0.
						case AlphaType.Fade:
							byte d = MinChannel(in colours[i]);
							if (d < 224) {
								colours[i].A = 255;
							} else {
								colours[i].A = (byte)((255 - d) * 8);
							}
							break;
						// Alpha equals the brightest channel, so (10, 200, 50) gets A 200.
						case AlphaType.Luminance:
							colours[i].A = MaxChannel(in colours[i]);
							break;
						// A largest channel of 64 or more is opaque. From 32 to 63 alpha rises as
						// (e-32)*8, from 0 to 248. Below 32 the pixel is transparent.
						case AlphaType.Threshold:
							byte e = MaxChannel(in colours[i]);
							if (e >= 64) {
								colours[i].A = 255;
							} else if (e >= 32) {
								colours[i].A = (byte)((e - 32) * 8);
							} else {
								colours[i].A = 0;
							}
							break;
						// A largest channel of 32 or more is opaque; below that A is f*8, so 31
						// gives 248 and 0 gives 0.
						case AlphaType.Gradient:
							byte f = MaxChannel(in colours[i]);
							if (f >= 32) {
								colours[i].A = 255;
							} else {
								colours[i].A = (byte)(f * 8);
							}
							break;
						// FileAlpha and any other unhandled value return false on the first pixel,
						// before SetData, so the texture is unchanged. The static counter limits
						// this warning to five across all instances.
						default:
							if (ManagedTexture.unsupportedWarnings < 5) {
								Log.e("Alpha type not supported: " + type.ToString());
								ManagedTexture.unsupportedWarnings++;
							}
							return false;
					}
				}
				this.Texture.SetData<Color>(colours);
                colours = null;
                GC.Collect();
                return true;
			} catch (Exception e) {
				Log.A(e, (string)null);
				return false;
			}
		}
        /// <summary>
        /// Returns the largest of R, G and B. When two channels tie for the maximum, the tied
        /// value is returned; for (10, 200, 200) that gives 200.
        /// </summary>
        private static byte MaxChannel(in Color c)
        {
            // Strict and non-strict comparisons are mixed so that a tie falls through to a branch
            // returning the tied value; when all three channels are equal, R is returned.
            if (c.R > c.G)
            {
                if (c.R >= c.B)
                {
                    return c.R;
                }
            }
            if (c.G > c.R)
            {
                if (c.G >= c.B)
                {
                    return c.G;
                }
            }
            if (c.B > c.R)
            {
                if (c.B > c.G)
                {
                    return c.B;
                }
            }
            return c.R;
        }
        /// <summary>
        /// Returns the smallest of R, G and B. When two channels tie for the minimum, the tied
        /// value is returned; for (200, 10, 10) that gives 10.
        /// </summary>
        private static byte MinChannel(in Color c)
        {
            // Mirrors MaxChannel with the comparisons reversed; with (5, 5, 5) no branch matches
            // and R is returned.
            if (c.R < c.G)
            {
                if (c.R <= c.B)
                {
                    return c.R;
                }
            }
            if (c.G < c.R)
            {
                if (c.G <= c.B)
                {
                    return c.G;
                }
            }
            if (c.B < c.R)
            {
                if (c.B < c.G)
                {
                    return c.B;
                }
            }
            return c.R;
        }
		/// <summary>
		/// Copies a region of another texture into this one. Useful for tile textures from a sheet.
		/// </summary>
		/// <param name="from">From texture.</param>
		/// <param name="x">X bitmaps coordinate.</param>
		/// <param name="y">Y bitmaps coordinate.</param>
		/// <param name="w">Width.</param>
		/// <param name="h">Height.</param>
		/// <param name="xt">X bitmaps coordinate to.</param>
		/// <param name="yt">Y bitmaps coordinate to.</param>
        /// <param name="wt">Width.</param>
        /// <param name="ht">Height.</param>
		/// <param name="premultiply">If from source has an alpha value and will stand alone, mulitply colours.</param>
		public bool CopyFrom(ManagedTexture from, float x, float y, float w, float h, float xt, float yt, float wt, float ht, bool premultiply, ColourRGB? colour = null)
		{
			// Both textures must exist. A negative w or h means the whole source, and a negative
			// wt or ht the whole target. Each rectangle must then fit its texture, or nothing is
			// written. The source region is scaled onto the target region by nearest sampling.
			if (!this.HasTexture()) {
				Log.h(null);
				return false;
			}
			if (!from.HasTexture()) {
				Log.e("From texture is not ok.");
				return false;
			}
			try {
				if (w < 0.0f) {
					w = from.Width;
				}
				if (h < 0.0f) {
					h = from.Height;
                }
				if (wt < 0.0f) {
					wt = this.Width;
                }
				if (ht < 0.0f) {
					ht = this.Height;
                }
				if (w < 0.0f || h < 0.0f || x < 0.0f || y < 0.0f || x + w > from.Width || y + h > from.Height) {
					Log.e("Bad from parameters.");
					return false;
				}
				if (wt < 0.0f || ht < 0.0f || xt < 0.0f || yt < 0.0f || xt + wt > this.Width || yt + ht > this.Height) {
					Log.e("Bad to parameters.");
					return false;
				}
				Color[] f = new Color[from.Width * from.Height];
				from.Texture.GetData<Color>(f);
				Color[] t = new Color[this.Width * this.Height];
				this.Texture.GetData<Color>(t);
				for (int yyt = (int)yt; yyt < (int)yt + ht; yyt++) {
					// The source row is chosen in proportion: with h=4 and ht=8, target rows 0 to
					// 7 read source rows 0,0,1,1,2,2,3,3 counted from y. The value is clamped to
					// between y and y+h, and the test below drops rows outside the source texture.
					int yy = (int)(y + (yyt - yt) * h / ht);
					if (yy < (int)y) {
						yy = (int)y;
					}
					if (yy >= (int)(y + h)) {
						yy = (int)(y + h);
					}
					if (yyt >= 0 && yyt < this.Height && yy >= 0 && yy < from.Height) {
						for (int xxt = (int)xt; xxt < (int)(xt + wt); xxt++) {
							int xx = (int)(x + (xxt - xt) * w / wt);
							if (xx < (int)x) {
								xx = (int)x;
							}
							if (xx >= (int)(x + w)) {
								xx = (int)(x + w);
							}
							if (xxt >= 0 && xxt < this.Width && xx >= 0 && xx < from.Width) {
								ref Color ff = ref f[yy * from.Width + xx];
								ref Color tt = ref t[yyt * this.Width + xxt];
								// With premultiply, opaque source pixels overwrite, fully
								// transparent ones leave the target untouched, and partial ones
								// blend as target*(255-A)/255 plus source*A/255. Target R 200 with
								// source R 100 at A 128 gives 99 + 50 = 149, and the target alpha
								// becomes the larger of the two.
								if (premultiply) {
									if (ff.A == 255) {
										if (colour == null) {
											tt.R = ff.R;
											tt.G = ff.G;
											tt.B = ff.B;
											tt.A = ff.A;
										} else {
											// An optional colour multiplies the source channels,
											// with B taken from bvw, and each product is cast to
											// byte.
											tt.R = (byte)(ff.R * colour.Value.R);
											tt.G = (byte)(ff.G * colour.Value.G);
											tt.B = (byte)(ff.B * colour.Value.bvw);
											tt.A = ff.A;
										}
									} else if (ff.A > 0) {
										byte premultipliedDestinationAlpha = (byte)(255 - ff.A);
										int rr, gg, bb;
										if (colour == null) {
											rr = tt.R * premultipliedDestinationAlpha / 255 + ff.R * ff.A / 255;
											gg = tt.G * premultipliedDestinationAlpha / 255 + ff.G * ff.A / 255;
											bb = tt.B * premultipliedDestinationAlpha / 255 + ff.B * ff.A / 255;
										} else {
											rr = tt.R * premultipliedDestinationAlpha / 255 + (int)(ff.R * colour.Value.R) * ff.A / 255;
											gg = tt.G * premultipliedDestinationAlpha / 255 + (int)(ff.G * colour.Value.G) * ff.A / 255;
											bb = tt.B * premultipliedDestinationAlpha / 255 + (int)(ff.B * colour.Value.bvw) * ff.A / 255;
										}										
										if (rr > 255) {
											rr = 255;
										}
										if (gg > 255) {
											gg = 255;
										}
										if (bb > 255) {
											bb = 255;
										}
										tt.R = (byte)rr;
										tt.G = (byte)gg;
										tt.B = (byte)bb;
										if (tt.A < ff.A) {
											tt.A = ff.A;
										}
									}
								} else {
									// Without premultiply, the source pixel, multiplied by colour
									// when one is given, replaces the target pixel, alpha
									// included.
									if (colour == null) {
										tt.R = ff.R;
										tt.G = ff.G;
										tt.B = ff.B;
										tt.A = ff.A;
									} else {
										tt.R = (byte)(ff.R * colour.Value.R);
										tt.G = (byte)(ff.G * colour.Value.G);
										tt.B = (byte)(ff.B * colour.Value.bvw);
										tt.A = ff.A;
									}
								}
							}
						}
					}
				}
				// Only the target texture is written back; the source is only read.
				this.Texture.SetData<Color>(t);
                f = null;
                t = null;
                GC.Collect();
				return true;
			} catch (Exception e) {
				Log.A(e, (string)null);
				return false;
			}
		}
		public static bool IsSupported()
		{
			return true;
		}
		public static void SetDebugMode(bool allow)
		{
		}
		/// <summary>
		/// Lower-case extensions without dots, the same ones GetImageFormat recognises apart from
		/// "dat".
		/// </summary>
		public static readonly string[] ImageExtensions = new string[6] {"bmp", "tga", "jpg", "jpeg", "png", "gif"};
		private static Color opaqueWhite = new Color(1f, 1f, 1f, 1f);
		/// <summary>
		/// Shared by all instances; limits ApplyAlphaType's warning to five.
		/// </summary>
		private static byte unsupportedWarnings = 0;
		/// <summary>
		/// Checks if file is PNG or TGA.
		/// </summary>
		/// <param name="fileName">Path and file.</param>
		/// <param name="defaultReturn">If is not possible to check, default this.</param>
		/// <returns>True if PNG or TGA.</returns>
		public static bool IsImagePath(string fileName, bool defaultReturn = false)
		{
			// The extension is lowered first, so ".PNG" counts. A name for which StringUtil.A
			// holds returns false whatever defaultReturn is; only a name without an extension
			// returns defaultReturn. PrepareAlpha passes premultiplyAlpha as defaultReturn.
			if (StringUtil.A(fileName)) {
				return false;
			}
			try {
				string k = Path.GetExtension(fileName);
				if (StringUtil.A(k)) {
					return defaultReturn;
				}
				if (StringUtil.A(k.ToLower(), ".png")) {
					return true;
				}
				if (StringUtil.A(k.ToLower(), ".tga")) {
					return true;
				}
				return false;
			} catch (Exception e) {
				Log.A(e, (string)null);
            }
            return false;
		}
		/// <summary>
		/// Follows the same rules as IsImagePath, for ".xnb". In PrepareAlpha it lets such paths
		/// pass the FileAlpha check and skip the forced opacity.
		/// </summary>
		public static bool IsXnbPath(string fileName, bool defaultReturn = false)
		{
			if (StringUtil.A(fileName)) {
				return false;
			}
			try {
				string k = Path.GetExtension(fileName);
				if (StringUtil.A(k)) {
					return defaultReturn;
				}
				if (StringUtil.A(k.ToLower(), ".xnb")) {
					return true;
				}
				return false;
			} catch (Exception e) {
				Log.A(e, (string)null);
				return false;
			}
		}
	}
}
