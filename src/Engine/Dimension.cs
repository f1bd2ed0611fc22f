/*
 * Defines three small value types: a float rectangle with edge, centre and size getters, an
 * integer rectangle that can also be built from an XNA Rectangle, and a pair of texture
 * coordinates that mark out a region of a texture. Each type stores four public fields and offers
 * constructors, a copy-by-reference method and setters that overwrite all four fields together.
 * The derived getters are marked JsonIgnore, so Newtonsoft serialization writes only the four
 * stored fields. Because these are structs, the mutating methods change only the variable they are
 * called on and never a copy taken from it.
 */
using System;
using System.Runtime.InteropServices;
using Common;
using Microsoft.Xna.Framework;
using Newtonsoft.Json;

namespace Engine {

	/// <summary>
	/// A float rectangle whose origin is X,Y; Right and Bottom add the extents, so X=10 with W=30
	/// gives Right=40.
	/// </summary>
	public struct Dimension {

		#region Public Fields
		
		public float X;
		public float Y;
		public float W;
		public float H;
		
		#endregion

		#region Constructor

		public Dimension(float x, float y, float w, float h) {
			X = x;
			Y = y;
			W = w;
			H = h;
		}

		public Dimension(Vector2 p, Size s) {
			X = p.X;
			Y = p.Y;
			W = s.W;
			H = s.H;
		}
		
		public Dimension(float x, float y, Size s) {
			X = x;
			Y = y;
			W = s.W;
			H = s.H;
		}

		/// <summary>
		/// The source is passed by reference and only read, so the argument must be a variable, not
		/// a property value or an expression.
		/// </summary>
		public Dimension([In] ref Dimension d) {
			X = d.X;
			Y = d.Y;
			W = d.W;
			H = d.H;
		}

		#endregion

		#region Public Methods

		public void CopyFrom([In] ref Dimension d) {
			X = d.X;
			Y = d.Y;
			W = d.W;
			H = d.H;
		}
		
		public void Set(float x, float y, float w, float h) {
			X = x;
			Y = y;
			W = w;
			H = h;
		}

		public void Zero() {
			X = 0;
			Y = 0;
			W = 0;
			H = 0;
		}

		/// <summary>
		/// These overloads and aliases forward to CopyFrom or Zero, so a change to copy or reset
		/// behaviour belongs in those two methods.
		/// </summary>
		public void Set([In] ref Dimension d) => CopyFrom(ref d);

		public void Clear() => Zero();

		public void A([In] ref Dimension d) => CopyFrom(ref d);

		public bool IsEqualTo(Dimension d) {
			// Compares all four fields exactly, so values that differ only by rounding are
			// unequal, and a NaN field makes a value unequal even to itself.
			if (d.X == X && d.Y == Y && d.W == W && d.H == H) return true;
			return false;
		}

		/// <summary>
		/// Left
		/// </summary>
		[JsonIgnore]
		public float Left {
			get { return X; }
		}

		/// <summary>
		/// Right
		/// </summary>
		[JsonIgnore]
		public float Right {
			get { return X+W; }
		}

		/// <summary>
		/// Top
		/// </summary>
		[JsonIgnore]
		public float Top {
			get { return Y; }
		}

		/// <summary>
		/// Bottom
		/// </summary>
		[JsonIgnore]
		public float Bottom {
			get { return Y+H; }
		}

		/// <summary>
		/// CenterX
		/// </summary>
		[JsonIgnore]
		public float CenterX {
			// X=10 with W=5 gives 12.5, because float division keeps the half; IDimension.CenterX
			// drops it.
			get { return X+(W/2); }
		}

		/// <summary>
		/// CenterY
		/// </summary>
		[JsonIgnore]
		public float CenterY {
			get { return Y+(H/2); }
		}

		/// <summary>
		/// Center
		/// </summary>
		[JsonIgnore]
		public Vector2 Center {
			get { return new Vector2(CenterX, CenterY); }
		}

		/// <summary>
		/// Size
		/// </summary>
		[JsonIgnore]
		public Size Size {
			get { return new Size(W, H); }
		}

		/// <summary>
		/// HalfWidth
		/// </summary>
		[JsonIgnore]
		public float HalfWidth {
			get { return W/2; }
		}

		/// <summary>
		/// HalfHeight
		/// </summary>
		[JsonIgnore]
		public float HalfHeight {
			get { return H/2; }
		}

		/// <summary>
		/// The aliases below return the same values as the getters they forward to, for example bav
		/// returns Right.
		/// </summary>
		[JsonIgnore]
		public float CentreX => CenterX;
		[JsonIgnore]
		public float CentreY => CenterY;
		[JsonIgnore]
		public Vector2 Centre => Center;
		[JsonIgnore]
		public float bav => Right;
		[JsonIgnore]
		public float baw => Bottom;
		[JsonIgnore]
		public float baX => CenterX;
		[JsonIgnore]
		public float bax => CenterY;
		[JsonIgnore]
		public Size bay => Size;

		#endregion

		#region Overrides

		public override string ToString() {
			// Produces text such as "10,20 30x40", with each float formatted for the current
			// culture.
			return $"{X},{Y} {W}x{H}";
		}

		public string ToFormattedString() {
			return $"{Interpolation.LargeFloatToString(X)},{Interpolation.LargeFloatToString(Y)} {Interpolation.LargeFloatToString(W)}x{Interpolation.LargeFloatToString(H)}";
		}

		/// <summary>
		/// Both operators delegate to IsEqualTo, so the exact-comparison rules apply here too.
		/// </summary>
		public static bool operator ==(Dimension a, Dimension b) {
			return a.IsEqualTo(b);
		}

		public static bool operator !=(Dimension a, Dimension b) {
			return !a.IsEqualTo(b);
		}
		
		public override bool Equals(object obj) {
			if (obj == null) return false;
			Type type = obj.GetType();
			// Only a boxed Dimension passes the type check before the cast unboxes it, so a boxed
			// IDimension holding the same numbers returns false.
			if (type == GetType() && IsEqualTo((Dimension) obj)) return true;
			return false;
		}
		
		public override int GetHashCode() {
			// The hash is the field sum truncated to an int: (1.5, 2, 3, 4) sums to 10.5 and
			// hashes to 10. Equal values always hash alike, but (0,0,10,0) and (5,5,0,0) collide.
			return (int) (X + Y + W + H);
		}

		#endregion

	}

	public struct IDimension {

		#region Public Fields
		
		public int X;
		public int Y;
		public int W;
		public int H;
		
		#endregion

		#region Constructor

		public IDimension(int x, int y, int w, int h) {
			X = x;
			Y = y;
			W = w;
			H = h;
		}

		public IDimension([In] ref IDimension d) {
			X = d.X;
			Y = d.Y;
			W = d.W;
			H = d.H;
		}

		/// <summary>
		/// Copies the XNA Rectangle's Width and Height into W and H.
		/// </summary>
		public IDimension([In] ref Rectangle r) {
			X = r.X;
			Y = r.Y;
			W = r.Width;
			H = r.Height;
		}

		#endregion

		#region Public Methods

		public void CopyFrom([In] ref IDimension d) {
			X = d.X;
			Y = d.Y;
			W = d.W;
			H = d.H;
		}
		
		public void Set(int x, int y, int w, int h) {
			X = x;
			Y = y;
			W = w;
			H = h;
		}

		public void Zero() {
			X = 0;
			Y = 0;
			W = 0;
			H = 0;
		}

		/// <summary>
		/// Left
		/// </summary>
		[JsonIgnore]
		public int Left {
			get { return X; }
		}

		/// <summary>
		/// Right
		/// </summary>
		[JsonIgnore]
		public int Right {
			get { return X+W; }
		}

		/// <summary>
		/// Top
		/// </summary>
		[JsonIgnore]
		public int Top {
			get { return Y; }
		}

		/// <summary>
		/// Bottom
		/// </summary>
		[JsonIgnore]
		public int Bottom {
			get { return Y+H; }
		}

		/// <summary>
		/// CenterX
		/// </summary>
		[JsonIgnore]
		public int CenterX {
			// Integer division truncates toward zero, so X=3 with W=5 gives 3+2=5, and an odd
			// width loses half a unit.
			get { return X+(W/2); }
		}

		/// <summary>
		/// CenterY
		/// </summary>
		[JsonIgnore]
		public int CenterY {
			get { return Y+(H/2); }
		}

		#endregion

		#region Overrides

		public override string ToString() {
			return X.ToString()+","+Y.ToString()+" "+W.ToString()+"x"+H.ToString();
		}

		#endregion

	}

	public struct TexCoords {

		#region Public Fields
		
		public float TU1;
		public float TV1;
		public float TU2;
		public float TV2;
		
		#endregion

		#region Constructor

		public TexCoords(float tu1, float tv1, float tu2, float tv2) {
			TU1 = tu1;
			TV1 = tv1;
			TU2 = tu2;
			TV2 = tv2;
		}

		/// <summary>
		/// true gives (0,0)-(1,1), the same region Reset sets; false leaves an empty region at the
		/// origin.
		/// </summary>
		public TexCoords(bool fill) {
			TU1 = 0;
			TV1 = 0;
			if (fill) {
				TU2 = 1;
				TV2 = 1;
			} else {
				TU2 = 0;
				TV2 = 0;
			}
		}

		public TexCoords([In] ref TexCoords tcs) {
			TU1 = tcs.TU1;
			TV1 = tcs.TV1;
			TU2 = tcs.TU2;
			TV2 = tcs.TV2;
		}

		#endregion

		#region Public Methods

		public void CopyFrom([In] ref TexCoords tcs) {
			TU1 = tcs.TU1;
			TV1 = tcs.TV1;
			TU2 = tcs.TU2;
			TV2 = tcs.TV2;
		}

		public void A(in TexCoords tcs) {
			// Replaces the whole struct in one assignment, with the same effect as CopyFrom;
			// because the parameter is in, a caller may also pass a value that is not a variable.
			this = tcs;
		}
		
		public void Set(float tu1, float tv1, float tu2, float tv2) {
			TU1 = tu1;
			TV1 = tv1;
			TU2 = tu2;
			TV2 = tv2;
		}

		public void Reset() {
			TU1 = 0;
			TV1 = 0;
			TU2 = 1;
			TV2 = 1;
		}

		public bool IsFullRegion() {
			// Checks the region exactly, so a TU2 of 0.9999999 does not count as the full texture.
			if (TU1 == 0 && TV1 == 0 && TU2 == 1 && TV2 == 1) return true;
			return false;
		}

		public bool a() => IsFullRegion();

		#endregion

	}

}
