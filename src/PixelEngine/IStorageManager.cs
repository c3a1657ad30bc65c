using System.IO;

namespace PixelEngine
{
    /// <summary>
    /// The game's save storage: files and folders by path, relative to the storage's own root.
    /// </summary>
    public interface IStorageManager
    {
        /// <summary>
        /// While true, a storage that keeps a file-name map holds back writing it.
        /// </summary>
        bool SuppressNumericMapSave { get; set; }

        bool FileExists(string filename);

        void DeleteFile(string filename);

        /// <summary>
        /// Opens a file for reading (readOnly) or for writing, creating it if needed; truncate
        /// empties it first.
        /// </summary>
        Stream OpenSaveFile(string filename, bool readOnly, bool truncate);

        bool DirectoryExists(string path);

        void CreateDirectory(string path);

        void DeleteDirectory(string path);

        void RenameDirectory(string path, string newPath);

        string[] GetFileNames(string path);

        string[] GetFileNames(string path, string pattern);

        string[] GetDirectoryNames(string path);

        string[] GetDirectoryNames(string path, string pattern);

        /// <summary>
        /// Makes a name safe to use as a file name on this storage.
        /// </summary>
        string SanitizeFilename(string fileName);

        /// <summary>
        /// Called every frame, for work the storage puts off.
        /// </summary>
        void Update(float secondsElapsed);
    }
}
