namespace Tutorials {
	/// <summary>
	/// Reads and writes whole marshalled records on an open FileStorage, for the stats files
	/// (GameSession.Bin.binaryWriter).
	/// </summary>
	public class StructFileIO {
		public StructFileIO binaryWriter => this;

		/// <summary>
		/// False at the end of the file or when the bytes do not fill the record.
		/// </summary>
		public bool Read<T>(FileStorage file, ref T value) where T : struct {
			if (file == null)
				return false;
			int? size = Utility.GetStructSize(value);
			if (!size.HasValue)
				return false;
			byte[] data = file.ReadBytes(size.Value);
			if (data == null)
				return false;
			return Utility.FillStructFromBytes(data, ref value);
		}

		public bool Write<T>(FileStorage file, T value) where T : struct {
			if (file == null)
				return false;
			byte[] data = Utility.StructToBytes(value);
			if (data == null)
				return false;
			return file.WriteBytes(data);
		}
	}
}
