namespace PixelEngine
{
    /// <summary>
    /// A store of named values (bool, int, float, string) that can be loaded and saved.
    /// </summary>
    public interface IPixSaveState
    {
        void SetBool(string prefName, bool value);

        /// <summary>
        /// The value, or defaultValue when the key is missing.
        /// </summary>
        bool GetBool(string prefName, bool defaultValue);

        /// <summary>
        /// Sets value and returns true when the key exists; otherwise leaves value as it is.
        /// </summary>
        bool TryGetBool(string key, ref bool value);

        void SetInt(string prefName, int value);

        int GetInt(string prefName);

        bool TryGetInt(string key, ref int value);

        void SetFloat(string prefName, float value);

        float GetFloat(string prefName);

        bool TryGetFloat(string key, ref float value);

        void SetString(string prefName, string value);

        string GetString(string prefName);

        bool TryGetString(string key, ref string value);

        bool HasKey(string prefName);

        void DeleteKey(string prefName);

        /// <summary>
        /// Removes every value.
        /// </summary>
        void DeleteAll();

        void Load();

        void Save();

        /// <summary>
        /// Deletes the saved data from storage.
        /// </summary>
        void DeleteSaveData();
    }
}
