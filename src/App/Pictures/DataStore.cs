/*
 * Public pass-throughs to DataStoreCore, which writes a byte array to a keyed, named .dat file and
 * reads it back.
 */
namespace App.Pictures
{
    public static class DataStore
    {
        public static bool SaveData(string key, string prefix, string name, byte[] data, bool addSuffix = false)
        {
            return DataStoreCore.WriteData(key, prefix, name, data, addSuffix);
        }

        public static byte[] LoadData(string key, string prefix, string name, bool fileFlag, bool addSuffix = false)
        {
            return DataStoreCore.ReadData(key, prefix, name, fileFlag, addSuffix);
        }
    }
}
