using Tutorials;

namespace Common
{
	/// <summary>
	/// The score client's name for the byte reader. It must stay in Common: in Tutorials or the
	/// global namespace it would hide ProtoBuf.Serializer in Tutorials/Utility.cs.
	/// </summary>
	public static class Serializer
	{
		public class ByteReader : AssemblyMarker.PacketReader
		{
			public ByteReader(byte[] data) : base(data)
			{
			}
		}

		public delegate bool ReadDelegate<T>(AssemblyMarker.PacketReader reader, ref T value);

		public static T Deserialize<T>(byte[] data, ReadDelegate<T> read, out bool invalid) => StructReader.FromBytes<T>(data, read.Invoke, out invalid);
	}
}
