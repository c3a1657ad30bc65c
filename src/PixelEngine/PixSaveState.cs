/*
 * Key-value save data for ints, floats, strings and bools. The static PixSaveState forwards every
 * call to CurrentSaveState, which starts as a StoragePixSaveState. PixSaveStateBase throws
 * NotSupportedException for anything a subclass does not override, and builds the TryGet methods
 * and the defaulted GetBool on HasKey plus the plain getters. StreamPixSaveState keeps values in a
 * dictionary and reads and writes them as line pairs. The file, content and storage subclasses
 * supply the streams for Load and Save.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Collections.Generic;
using System.Globalization;
namespace PixelEngine
{
	public static class PixSaveState
	{
        /// <summary>
        /// Assigning another IPixSaveState redirects every later static call, and nothing is copied
        /// from the previous one.
        /// </summary>
        public static IPixSaveState CurrentSaveState { get; set; }

		static PixSaveState()
		{
            CurrentSaveState = new StoragePixSaveState();
		}

		public static void SetInt(string prefName, int value)
		{
			CurrentSaveState.SetInt(prefName, value);
		}

		public static bool GetBool(string prefName)
		{
			// A missing key reads as false here. GetInt, GetFloat and GetString have no default
			// form and go straight to the backing store.
			return CurrentSaveState.GetBool(prefName, false);
		}

		public static bool GetBool(string prefName, bool defaultValue)
		{
			return CurrentSaveState.GetBool(prefName, defaultValue);
		}

		public static void SetBool(string prefName, bool value)
		{
			CurrentSaveState.SetBool(prefName, value);
		}

		public static int GetInt(string prefName)
		{
			return CurrentSaveState.GetInt(prefName);
		}

		public static void SetFloat(string prefName, float value)
		{
			CurrentSaveState.SetFloat(prefName, value);
		}

		public static float GetFloat(string prefName)
		{
			return CurrentSaveState.GetFloat(prefName);
		}

		public static void SetString(string prefName, string value)
		{
			CurrentSaveState.SetString(prefName, value);
		}

		public static string GetString(string prefName)
		{
			return CurrentSaveState.GetString(prefName);
		}

		public static bool HasKey(string prefName)
		{
			return CurrentSaveState.HasKey(prefName);
		}

		public static void DeleteKey(string prefName)
		{
			CurrentSaveState.DeleteKey(prefName);
		}

		public static void DeleteAll()
		{
			CurrentSaveState.DeleteAll();
		}

        public static void Load()
        {
            CurrentSaveState.Load();
        }

        public static void Save()
        {
            CurrentSaveState.Save();
        }

        public static void DeleteSaveData()
        {
            CurrentSaveState.DeleteSaveData();
        }

        public static bool TryGetBool(string key, ref bool value)
        {
            return CurrentSaveState.TryGetBool(key, ref value);
        }

        public static bool TryGetInt(string key, ref int value)
        {
            return CurrentSaveState.TryGetInt(key, ref value);
        }

        public static bool TryGetFloat(string key, ref float value)
        {
            return CurrentSaveState.TryGetFloat(key, ref value);
        }

        public static bool TryGetString(string key, ref string value)
        {
            return CurrentSaveState.TryGetString(key, ref value);
        }
	}

    /// <summary>
    /// The base supports nothing by itself: each accessor and storage operation throws
    /// NotSupportedException until a subclass overrides it.
    /// </summary>
    public abstract class PixSaveStateBase : IPixSaveState
    {
        public virtual void SetBool(string prefName, bool value)
        {
            throw new NotSupportedException();
        }

        public virtual bool GetBool(string prefName)
        {
            throw new NotSupportedException();
        }

        public virtual bool GetBool(string prefName, bool defaultValue)
        {
            // Starts from defaultValue and lets TryGetBool overwrite it only when the key exists.
            bool retVal = defaultValue;
            TryGetBool(prefName, ref retVal);
            return retVal;
        }

        public bool TryGetBool(string key, ref bool value)
        {
            // For a missing key this returns false and leaves value as the caller passed it. These
            // TryGet methods are not virtual and rely on the subclass's HasKey and getter.
            if (!HasKey(key)) return false;

            value = GetBool(key);
            return true;
        }

        public virtual void SetInt(string prefName, int value)
        {
            throw new NotSupportedException();
        }

        public virtual int GetInt(string prefName)
        {
            throw new NotSupportedException();
        }

        public bool TryGetInt(string key, ref int value)
        {
            if (!HasKey(key)) return false;

            value = GetInt(key);
            return true;
        }

        public virtual void SetFloat(string prefName, float value)
        {
            throw new NotSupportedException();
        }

        public virtual float GetFloat(string prefName)
        {
            throw new NotSupportedException();
        }

        public bool TryGetFloat(string key, ref float value)
        {
            if (!HasKey(key)) return false;

            value = GetFloat(key);
            return true;
        }

        public virtual void SetString(string prefName, string value)
        {
            throw new NotSupportedException();
        }

        public virtual string GetString(string prefName)
        {
            throw new NotSupportedException();
        }

        public bool TryGetString(string key, ref string value)
        {
            if (!HasKey(key)) return false;

            value = GetString(key);
            return true;
        }

        public virtual bool HasKey(string prefName)
        {
            throw new NotSupportedException();
        }

        public virtual void DeleteKey(string prefName)
        {
            throw new NotSupportedException();
        }

        public virtual void DeleteAll()
        {
            throw new NotSupportedException();
        }

        public virtual void Load()
        {
            throw new NotSupportedException();
        }

        public virtual void Save()
        {
            throw new NotSupportedException();
        }

        public virtual void DeleteSaveData()
        {
            throw new NotSupportedException();
        }
    }

    public class StreamPixSaveState : PixSaveStateBase, IPixSaveState
    {
        /// <summary>
        /// Values are stored boxed as int, float or string, and the getters unbox them with a cast.
        /// Reading a key with the wrong type throws InvalidCastException, and reading a missing key
        /// throws KeyNotFoundException.
        /// </summary>
        protected Dictionary<string, object> Prefs = new Dictionary<string, object>();

        public override void SetBool(string prefName, bool value)
        {
            // Bools are stored as the int 1 or 0, so they save and load as int entries, and GetInt
            // on a bool key returns 1 or 0.
            Prefs[prefName] = (value ? 1 : 0);
        }

        public override bool GetBool(string prefName)
        {
            // Any stored int other than 1 reads as false.
            return ((int)Prefs[prefName] == 1);
        }

        public override void SetInt(string prefName, int value)
        {
            Prefs[prefName] = value;
        }

        public override int GetInt(string prefName)
        {
            return ((int)Prefs[prefName]);
        }

        public override void SetFloat(string prefName, float value)
        {
            Prefs[prefName] = value;
        }

        public override float GetFloat(string prefName)
        {
            return ((float)Prefs[prefName]);
        }

        public override void SetString(string prefName, string value)
        {
            Prefs[prefName] = value;
        }

        public override string GetString(string prefName)
        {
            return ((string)Prefs[prefName]);
        }

        public override bool HasKey(string prefName)
        {
            return Prefs.ContainsKey(prefName);
        }

        public override void DeleteKey(string prefName)
        {
            Prefs.Remove(prefName);
        }

        public override void DeleteAll()
        {
            Prefs.Clear();
        }

        /// <summary>
        /// Expects pairs of lines: first a type letter (I, F or S) followed by the key, then the
        /// value, for example "Iscore" and "42". A pair with any other letter is read and dropped,
        /// and an empty key line makes prefixLine[0] throw. Disposing the reader also disposes
        /// loadStream.
        /// </summary>
        protected void LoadFromStream(Stream loadStream)
        {
            using (StreamReader sr = new StreamReader(loadStream))
            {
                string prefixLine = sr.ReadLine();
                while (prefixLine != null)
                {
                    // At the end of the stream valueLine is null. int.Parse and float.Parse then
                    // throw, and an S entry stores null.
                    string valueLine = sr.ReadLine();
                    switch (prefixLine[0])
                    {
                        case 'I':
                            // The invariant culture matches the writer, so numbers read back the
                            // same on any device locale.
                            Prefs[prefixLine.Substring(1)] = int.Parse(valueLine, CultureInfo.InvariantCulture);
                            break;
                        case 'F':
                            Prefs[prefixLine.Substring(1)] = float.Parse(valueLine, CultureInfo.InvariantCulture);
                            break;
                        case 'S':
                            Prefs[prefixLine.Substring(1)] = valueLine;
                            break;
                    }
                    prefixLine = sr.ReadLine();
                }
            }
        }

        protected void SaveToStream(Stream saveStream)
        {
            // Disposing the writer flushes it and also disposes saveStream.
            using (StreamWriter sw = new StreamWriter(saveStream))
            {
                // Writes entries in dictionary order. A key holding null is skipped, so a string
                // set to null is gone after a save and load. Each value takes exactly one line, so
                // string values must not contain line breaks.
                foreach (string key in Prefs.Keys)
                {
                    object val = Prefs[key];
                    if (val != null)
                    {
                        if (val is int)
                        {
                            sw.WriteLine("I" + key);
                            sw.WriteLine(((int)val).ToString(CultureInfo.InvariantCulture));
                        }
                        else if (val is float)
                        {
                            sw.WriteLine("F" + key);
                            sw.WriteLine(((float)val).ToString(CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            sw.WriteLine("S" + key);
                            // Anything that is not an int or a float, a string included, is
                            // written through ToString under the letter S.
                            sw.WriteLine(val.ToString());
                        }
                    }
                }
            }
        }
    }

    public class FilePixSaveState : StreamPixSaveState
    {
        public string SaveFileName { get; set; }

        public override void Load()
        {
            // Prefs is cleared first, so a missing or unreadable file leaves no old values. If
            // reading fails part way, the pairs read before the failure stay.
            Prefs.Clear();

            try
            {
                using (Stream fileStream = File.OpenRead(SaveFileName))
                {
                    LoadFromStream(fileStream);
                }
            }
            catch
            {
                // Nothing to do.
            }
        }

        public override void Save()
        {
            // File.Create overwrites any existing file. Unlike in Load, errors here are not caught
            // and reach the caller.
            using (Stream fileStream = File.Create(SaveFileName))
            {
                SaveToStream(fileStream);
            }
        }

        public override void DeleteSaveData()
        {
            // File.Delete does not throw when only the file itself is missing.
            File.Delete(SaveFileName);
        }
    }

    public class ContentPixSaveState : StreamPixSaveState
    {
        public string SaveFileName { get; set; }

        public override void Load()
        {
            Prefs.Clear();

            try
            {
                // Reads from the game's content through OpenContentStream, so these values can be
                // changed in memory but are never written back.
                using (Stream fileStream = PixGame.Instance.OpenContentStream(SaveFileName))
                {
                    LoadFromStream(fileStream);
                }
            }
            catch
            {
                // Nothing to do.
            }
        }

        public override void Save()
        {
            // Ignore. Can't save to Content files on most platforms.
        }

        public override void DeleteSaveData()
        {
            // Ignore. Can't save to Content files on most platforms.
        }
    }

    public class StoragePixSaveState : StreamPixSaveState
    {
        public string SavePrefix { get; set; }

        private string SaveFileName
        {
            get
            {
                const string fileSuffix = "PlayerPrefs";
                // A null SavePrefix concatenates as empty, in which case the name is just the
                // suffix.
                return SavePrefix + fileSuffix;
            }
        }

        public override void Load()
        {
            Prefs.Clear();

            try
            {
                // A missing save file returns early with Prefs already empty.
                if (!PixGame.Instance.SaveFileExists(SaveFileName))
                {
                    return;
                }

                // LoadFromStream disposes this stream when it finishes, in addition to the using
                // block.
                using (Stream fileStream = PixGame.Instance.OpenSaveFile(SaveFileName, true, false))
                {
                    LoadFromStream(fileStream);
                }
            }
            catch
            {
                // Nothing to do.
            }
        }

        public override void Save()
        {
            try
            {
                // The stream is not wrapped in a using block because the StreamWriter inside
                // SaveToStream disposes it. Any exception from opening or writing is caught here,
                // and the call returns normally.
                SaveToStream(PixGame.Instance.OpenSaveFile(SaveFileName, false, true));
            }
            catch
            {
                // Don't save
            }
        }

        public override void DeleteSaveData()
        {
            // Unlike Load and Save, this does not catch exceptions from deleting.
            PixGame.Instance.DeleteSaveFile(SaveFileName);
        }
    }
}
