/*
 * Saves a byte array as a .dat file in a fixed subfolder under the path from GameContext.A, and
 * loads it back. WriteData packs the data with DataPacker.EncryptDeflated under the key before
 * writing. ReadData unpacks what it reads with DataPacker.DecryptBytes, so a read needs the same
 * key, prefix, name and addSuffix that the write used. Each step returns false or null as soon as
 * one of its checks fails.
 */
using Common;
using Tutorials;

namespace App.Pictures
{
    internal static class DataStoreCore
    {
        public static bool WriteData(string key, string prefix, string name, byte[] data, bool addSuffix)
        {
            if (Common.StringUtil.A(key))
            {
                Common.Log.B((Common.Log.LogCategory)null);
                return false;
            }
            if (Common.StringUtil.A(name))
            {
                Common.Log.B((Common.Log.LogCategory)null);
                return false;
            }
            // Null or zero-length data is refused, so empty input never reaches packing.
            if (data == null || data.Length == 0)
            {
                Common.Log.B((Common.Log.LogCategory)null);
                return false;
            }
            string fileName = BuildFileName(prefix, name, addSuffix);
            if (Common.StringUtil.A(fileName))
            {
                return false;
            }
            // Packing runs before the folder lookup, so a packing failure returns before any
            // folder or file call.
            byte[] packed = DataPacker.EncryptDeflated(key, data, false);
            if (packed == null)
            {
                return false;
            }
            // Passing true lets GetStorageFolder make the folder; ReadData passes false, so
            // reading never creates it.
            string folder = GetStorageFolder(true);
            if (Common.StringUtil.A(folder))
            {
                return false;
            }
            if (!FileStorage.A(folder + "/" + fileName + ".dat", packed))
            {
                return false;
            }
            return true;
        }

        public static byte[] ReadData(string key, string prefix, string name, bool fileFlag, bool addSuffix)
        {
            if (Common.StringUtil.A(key))
            {
                Common.Log.B((Common.Log.LogCategory)null);
                return null;
            }
            if (Common.StringUtil.A(name))
            {
                Common.Log.B((Common.Log.LogCategory)null);
                return null;
            }
            string fileName = BuildFileName(prefix, name, addSuffix);
            if (Common.StringUtil.A(fileName))
            {
                return null;
            }
            string folder = GetStorageFolder(false);
            if (Common.StringUtil.A(folder))
            {
                return null;
            }
            string path = folder + "/" + fileName + ".dat";
            if (!FileStorage.g(path, fileFlag))
            {
                return null;
            }
            byte[] stored = FileStorage.H(path);
            if (stored == null)
            {
                return null;
            }
            return DataPacker.DecryptBytes(key, stored);
        }

        /// <summary>
        /// Joins the parts with spaces. With prefix "p", name "n" and addSuffix, the result is "p n
        /// S"; without the suffix it is "p n ", and the file becomes "p n .dat". The prefix and its
        /// space lead only when the StringUtil.a check on prefix passes.
        /// </summary>
        private static string BuildFileName(string prefix, string name, bool addSuffix)
        {
            if (Common.StringUtil.A(name))
            {
                Common.Log.B((Common.Log.LogCategory)null);
                return null;
            }
            string fileName;
            if (Common.StringUtil.a(prefix))
            {
                fileName = prefix + " " + name + " ";
                if (addSuffix)
                {
                    fileName += "S";
                }
                return fileName;
            }
            fileName = name + " ";
            if (addSuffix)
            {
                fileName += "S";
            }
            return fileName;
        }

        /// <summary>
        /// When the FileStorage.H check on the folder fails, a read gets null and a write tries
        /// FileStorage.E. Reads and writes build the same folder path, so they reach the same
        /// files.
        /// </summary>
        private static string GetStorageFolder(bool create)
        {
            string folder = GameContext.A(GameContext.FolderKind.azW, null) + "/.telrilia";
            if (!FileStorage.H(folder, false))
            {
                if (!create)
                {
                    return null;
                }
                if (!FileStorage.E(folder, true))
                {
                    return null;
                }
            }
            return folder;
        }
    }
}
