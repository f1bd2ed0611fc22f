using System;
using System.Buffers.Binary;
using System.IO;

namespace Tutorials {
	/// <summary>
	/// Holds the byte reader and writer of the score-server messages and the recording files.
	/// Utility.CheckByteArrayAllowed checks this class's name, so it must not be renamed.
	/// </summary>
	public class AssemblyMarker {
		/// <summary>
		/// Reads little-endian values from a byte array in order. Reading past the end throws
		/// EndOfStreamException; the callers' Read delegates are run inside a catch.
		/// </summary>
		public class PacketReader {
			private readonly byte[] data;

			private int position;

			public PacketReader(byte[] data) {
				this.data = data ?? new byte[0];
				position = 0;
			}

			private int Take(int count) {
				if (count < 0 || position + count > data.Length)
					throw new EndOfStreamException("Read of " + count + " byte(s) at " + position + " of " + data.Length + ".");
				int start = position;
				position += count;
				return start;
			}

			public bool IsAtEnd() {
				return position >= data.Length;
			}

			public byte ReadByte() {
				return data[Take(1)];
			}

			public sbyte ReadSByte() {
				return (sbyte)data[Take(1)];
			}

			public bool ReadBoolean() {
				return data[Take(1)] != 0;
			}

			public byte[] ReadBytes(int count) {
				int start = Take(count);
				byte[] result = new byte[count];
				Buffer.BlockCopy(data, start, result, 0, count);
				return result;
			}

			public short ReadInt16() {
				return BinaryPrimitives.ReadInt16LittleEndian(new ReadOnlySpan<byte>(data, Take(2), 2));
			}

			public ushort ReadUInt16() {
				return BinaryPrimitives.ReadUInt16LittleEndian(new ReadOnlySpan<byte>(data, Take(2), 2));
			}

			public int ReadInt32() {
				return BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(data, Take(4), 4));
			}

			public uint ReadUInt32() {
				return BinaryPrimitives.ReadUInt32LittleEndian(new ReadOnlySpan<byte>(data, Take(4), 4));
			}

			public float ReadSingle() {
				return BinaryPrimitives.ReadSingleLittleEndian(new ReadOnlySpan<byte>(data, Take(4), 4));
			}

			public byte A() => ReadByte();

			public byte[] A(int count) => ReadBytes(count);

			public sbyte a() => ReadSByte();

			public uint b() => ReadUInt32();

			public int B() => ReadInt32();

			public ushort c() => ReadUInt16();

			public bool d() => ReadBoolean();
		}

		/// <summary>
		/// Appends little-endian values; A() gives the bytes written. The capacity is the packet's
		/// exact size.
		/// </summary>
		public class PacketWriter {
			private readonly MemoryStream stream;

			private readonly BinaryWriter writer;

			public PacketWriter(int capacity) {
				stream = new MemoryStream(capacity);
				writer = new BinaryWriter(stream);
			}

			public void A(byte value) {
				writer.Write(value);
			}

			public void A(sbyte value) {
				writer.Write(value);
			}

			public void A(bool value) {
				writer.Write((byte)(value ? 1 : 0));
			}

			public void A(ushort value) {
				writer.Write(value);
			}

			public void A(int value) {
				writer.Write(value);
			}

			public void A(uint value) {
				writer.Write(value);
			}

			/// <summary>
			/// Writes exactly length bytes: the array is cut or padded with zeros, and a null array
			/// writes zeros. A null length means the array's own length.
			/// </summary>
			public void A(byte[] bytes, uint? length) {
				int count = length.HasValue ? (int)length.Value : (bytes != null ? bytes.Length : 0);
				int copied = bytes != null ? Math.Min(bytes.Length, count) : 0;
				if (copied > 0)
					writer.Write(bytes, 0, copied);
				for (int i = copied; i < count; i++)
					writer.Write((byte)0);
			}

			public byte[] A() {
				writer.Flush();
				return stream.ToArray();
			}
		}
	}
}
