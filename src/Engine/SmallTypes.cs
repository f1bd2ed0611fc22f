using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using ProtoBuf;

namespace Engine {
	/// <summary>
	/// A bool stored in one byte, for Pack=1 records read and written byte by byte (a bool field
	/// would marshal as four bytes). Any non-zero byte reads as true.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 1)]
	public struct BoolOneByte {
		public byte Value;

		public static explicit operator BoolOneByte(bool value) {
			BoolOneByte b;
			b.Value = value ? (byte)1 : (byte)0;
			return b;
		}

		public static explicit operator BoolOneByte(byte value) {
			BoolOneByte b;
			b.Value = value;
			return b;
		}

		public static explicit operator bool(BoolOneByte value) {
			return value.Value != 0;
		}
	}

	/// <summary>
	/// Whole-number 2D point.
	/// </summary>
	public struct IVector2d {
		public int X;
		public int Y;

		public IVector2d(int x, int y) {
			X = x;
			Y = y;
		}

		public IVector2d([In] ref IVector2d v) {
			X = v.X;
			Y = v.Y;
		}
	}

	/// <summary>
	/// One flag per axis.
	/// </summary>
	public struct BVector3d {
		public bool X;
		public bool Y;
		public bool Z;
	}

	/// <summary>
	/// A Vector3 that protobuf-net can serialize.
	/// </summary>
	[ProtoContract]
	public struct SerializableVector3 {
		[ProtoMember(1)]
		public float X;
		[ProtoMember(2)]
		public float Y;
		[ProtoMember(3)]
		public float Z;

		public SerializableVector3(float x, float y, float z) {
			X = x;
			Y = y;
			Z = z;
		}

		public static implicit operator Vector3(SerializableVector3 v) {
			return new Vector3(v.X, v.Y, v.Z);
		}

		public static implicit operator SerializableVector3(Vector3 v) {
			return new SerializableVector3(v.X, v.Y, v.Z);
		}
	}
}
