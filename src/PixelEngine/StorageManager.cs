using System;
using System.IO;

namespace PixelEngine
{
    /// <summary>
    /// The platform's own save storage: a folder private to the app, named after AppStore.AppID,
    /// under the local application data folder (on Android, inside the app's private files).
    /// </summary>
    public class StorageManager : SimpleStorageManager
    {
        public StorageManager() : base(GetDataPath())
        {
            // Files are opened straight under the folder, so it has to exist.
            Directory.CreateDirectory(BaseDataPath);
        }

        static string GetDataPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AppStore.AppID);
        }
    }
}
