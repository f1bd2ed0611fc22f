using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Tutorials;

namespace Common
{
	/// <summary>
	/// Keeps data files as Newtonsoft JSON, packed with DataPacker under the store's key when the
	/// store encrypts. Every file is read and written through this class, so the format only has to
	/// agree with itself. No member throws: failures are logged and come back as false or default.
	/// The label arguments name a storage container on other platforms; the desktop ignores them.
	/// </summary>
	public class FileStore
	{
		private readonly string key;

		private readonly bool encrypt;

		/// <summary>
		/// Writes to a file go one at a time, so a save started while another runs cannot mix
		/// their temporary files.
		/// </summary>
		private static readonly object writeLock = new object();

		public FileStore(string key, bool encrypt)
		{
			this.key = key;
			this.encrypt = encrypt;
		}

		/// <summary>
		/// Encrypts data in place without changing its length: XOR with a keystream made from
		/// SHA-256 of the key. The operation is its own inverse, so a undoes it. Returns false if
		/// the key or the data is empty.
		/// </summary>
		public static bool A(string key, byte[] data)
		{
			if (string.IsNullOrEmpty(key) || data == null || data.Length == 0)
			{
				return false;
			}
			try
			{
				byte[] seed = SHA256.HashData(Encoding.UTF8.GetBytes(key));
				byte[] block = new byte[seed.Length + 4];
				Buffer.BlockCopy(seed, 0, block, 0, seed.Length);
				byte[] stream = null;
				for (int i = 0; i < data.Length; i++)
				{
					int offset = i % 32;
					if (offset == 0)
					{
						int counter = i / 32;
						block[seed.Length] = (byte)counter;
						block[seed.Length + 1] = (byte)(counter >> 8);
						block[seed.Length + 2] = (byte)(counter >> 16);
						block[seed.Length + 3] = (byte)(counter >> 24);
						stream = SHA256.HashData(block);
					}
					data[i] ^= stream[offset];
				}
				return true;
			}
			catch (Exception ex)
			{
				Log.A(ex, null);
				return false;
			}
		}

		/// <summary>
		/// Decrypts in place: the exact inverse of A.
		/// </summary>
		public static bool a(string key, byte[] data) => A(key, data);

		/// <summary>
		/// ok is false if the file is missing or unreadable, the JSON is bad, or the result is
		/// null.
		/// </summary>
		public T DeserializeObjectX<T>(string label, string path, out bool ok)
		{
			ok = false;
			byte[] data = ReadFile(path);
			if (data == null)
			{
				return default(T);
			}
			try
			{
				T result = JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(data));
				ok = result != null;
				return result;
			}
			catch (Exception ex)
			{
				Log.A(ex, path);
				return default(T);
			}
		}

		public T A<T>(string path, out bool ok) => DeserializeObjectX<T>(null, path, out ok);

		public bool Serialize<T>(string label, string path, T data)
		{
			byte[] bytes = ToBytes(path, data);
			if (bytes == null)
			{
				return false;
			}
			return WriteFile(path, bytes);
		}

		public bool B<T>(string path, T data) => Serialize<T>(null, path, data);

		/// <summary>
		/// The data is turned into JSON before this returns, so the caller may change it while the
		/// file is being written.
		/// </summary>
		public async Task<bool> SerializeAsync<T>(string label, string path, T data)
		{
			byte[] bytes = ToBytes(path, data);
			if (bytes == null)
			{
				return false;
			}
			return await Task.Run(() => WriteFile(path, bytes));
		}

		public Task<bool> b<T>(string path, T data) => SerializeAsync<T>(null, path, data);

		/// <summary>
		/// Reads a fixed binary layout: the file is decrypted whole when the store encrypts, then
		/// its first bytes fill the structure. Longer files are allowed (the old user file carries
		/// 16 more bytes).
		/// </summary>
		public bool ReadStruct<T>(string path, ref T value) where T : struct
		{
			byte[] data = FileStorage.ReadAllBytes(path);
			if (data == null || data.Length == 0)
			{
				return false;
			}
			if (encrypt && !a(key, data))
			{
				Log.e("Could not decrypt " + path);
				return false;
			}
			int? size = Utility.GetStructSize(value);
			if (!size.HasValue)
			{
				return false;
			}
			if (data.Length < size.Value)
			{
				Log.e("File " + path + " is shorter (" + data.Length + ") than the structure (" + size.Value + ").");
				return false;
			}
			byte[] part = new byte[size.Value];
			Buffer.BlockCopy(data, 0, part, 0, size.Value);
			return Utility.FillStructFromBytes(part, ref value);
		}

		private byte[] ToBytes<T>(string path, T data)
		{
			if (string.IsNullOrEmpty(path))
			{
				Log.e("No file name.");
				return null;
			}
			try
			{
				byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(data));
				if (!encrypt)
				{
					return bytes;
				}
				return DataPacker.EncryptDeflated(key, bytes, true);
			}
			catch (Exception ex)
			{
				Log.A(ex, path);
				return null;
			}
		}

		private byte[] ReadFile(string path)
		{
			byte[] data = FileStorage.ReadAllBytes(path);
			if (data == null || data.Length == 0)
			{
				return null;
			}
			if (!encrypt)
			{
				return data;
			}
			return DataPacker.DecryptBytes(key, data);
		}

		/// <summary>
		/// Writes a temporary file first and moves it into place, so a failed write leaves the
		/// previous file whole.
		/// </summary>
		private static bool WriteFile(string path, byte[] bytes)
		{
			try
			{
				lock (writeLock)
				{
					string tmp = path + ".tmp";
					File.WriteAllBytes(tmp, bytes);
					File.Move(tmp, path, true);
				}
				return true;
			}
			catch (Exception ex)
			{
				Log.A(ex, path);
				return false;
			}
		}
	}
}
