using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace App.Pictures {
	/// <summary>
	/// Vertex with a position (tM), a normal (tm) and a colour (tN).
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct PositionNormalColorVertex : IVertexType {
		public Vector3 tM;
		public Vector3 tm;
		public Color tN;

		public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration(
			new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
			new VertexElement(12, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
			new VertexElement(24, VertexElementFormat.Color, VertexElementUsage.Color, 0));

		VertexDeclaration IVertexType.VertexDeclaration {
			get { return VertexDeclaration; }
		}
	}

	/// <summary>
	/// Vertex with a position (tj), a texture coordinate (tk), a normal (tK) and a colour (tL).
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct FullVertexData : IVertexType {
		public Vector3 tj;
		public Vector2 tk;
		public Vector3 tK;
		public Color tL;

		public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration(
			new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
			new VertexElement(12, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0),
			new VertexElement(20, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
			new VertexElement(32, VertexElementFormat.Color, VertexElementUsage.Color, 0));

		VertexDeclaration IVertexType.VertexDeclaration {
			get { return VertexDeclaration; }
		}
	}
}
