/*
 * Stores files under a base directory and can pass every relative path through a NumericFileMap,
 * so that file and directory names become numbers on disk and turn back into names when listed.
 * LoadNumericFileMap must run first to turn the mapping on; until then paths are used unchanged.
 * Calls that may register new names only set a pending flag. The map file itself is written later
 * by Update, which a caller can hold off through SuppressNumericMapSave. Each load that finds the
 * map also writes a backup copy, which is loaded when the map file is missing.
 */
#region Using Statements
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
#endregion

namespace PixelEngine
{
	public class SimpleStorageManager : IStorageManager
	{
		public bool SuppressNumericMapSave { get; set; }

		/// <summary>
		/// Sanitized names are cut to this many characters; the default is 80.
		/// </summary>
		public static int MaxFilenameSize { get; set; } = 80;

		/// <summary>
		/// Null until LoadNumericFileMap runs; every path method checks it and skips translation
		/// while it is null.
		/// </summary>
		private NumericFileMap numericFileMap;
		private string mapPath;
		private string baseDataPath;
		/// <summary>
		/// Set when the map may have gained entries; Update clears it and writes the map to
		/// mapPath.
		/// </summary>
		private bool needNumericFileMapSave;

		public string BaseDataPath { get { return baseDataPath; } }

		public SimpleStorageManager(string baseDataPath)
		{
			this.baseDataPath = baseDataPath;
		}
		
		public void LoadNumericFileMap() { LoadNumericFileMap("filenames.dat"); }

		public void LoadNumericFileMap(string mapPath)
		{
			this.mapPath = mapPath;
			// For example, filenames.dat becomes filenames.bak.
			string backupPath = System.IO.Path.ChangeExtension(mapPath, ".bak");
			// If the filename map exists, then just load it
			if (FileExists(mapPath))
			{
				// On a first call the map is still null here, so the map's own path is opened
				// untranslated.
				using (Stream stream = OpenSaveFile(mapPath, true, false))
				{
					numericFileMap = NumericFileMap.FromStream(stream);
				}
				// Next time we boot, if our next to the last save was interrupted, we can still load that
				SaveNumericFileMap(backupPath);
			}
			// Or if it doesn't exist, see if a backup exists
			else if (FileExists(backupPath))
			{
				using (Stream stream = OpenSaveFile(backupPath, true, false))
				{
					numericFileMap = NumericFileMap.FromStream(stream);
				}
			}
			// Otherwise, assume that this is either a new game or an update, and make a new one
			else
			{
				// A new map starts numbering at 0 and stays empty until paths are registered.
				numericFileMap = new NumericFileMap();
			}
		}

		private void SaveNumericFileMap()
		{
			// Defers the write, so several opens in one frame lead to a single save in Update.
			this.needNumericFileMapSave = true;
		}

		/// <summary>
		/// Passes useFileMap false so the map file's own name is never translated or registered.
		/// </summary>
		private void SaveNumericFileMap(string outputPath)
		{
			// Use reserveSaveData to write to save file
			if (PixelEngine.AppStore.StoreType == PixelEngine.EAppStore.WiiU)
			{
				// The map is serialized to memory first so its exact byte count can be passed to
				// ReserveSaveData; if no handle comes back, nothing is written.
				using (MemoryStream ms = new MemoryStream())
				{
					numericFileMap.Save(ms);
					byte[] dataBytes = ms.ToArray();
					SaveDataHandle handle = PixGame.Instance.ReserveSaveData(dataBytes.Length);
					if (handle != null)
					{
						using(Stream stream = OpenSaveFile(outputPath, false, true, false))
						{
							stream.Write(dataBytes, 0, dataBytes.Length);
						}
						handle.Release();
					}
				}
			}
			else
			{
				using(Stream stream = OpenSaveFile(outputPath, false, true, false))
				{
					numericFileMap.Save(stream);
				}
			}
		}

		public string SanitizeFilename(string fileName)
		{
			if (fileName == null) return null;
			// On WiiU every character other than ASCII letters, digits, space and hyphen becomes
			// an underscore, so "Slot:1é" gives "Slot_1_"; elsewhere only the platform's invalid
			// file-name characters are replaced, one underscore each.
			if (PixelEngine.AppStore.StoreType == PixelEngine.EAppStore.WiiU)
			{
				Regex pattern = new Regex("[^a-zA-Z0-9 -]");
				fileName = pattern.Replace(fileName, "_");
			}
			else 
				fileName = String.Join("_", fileName.Split(System.IO.Path.GetInvalidFileNameChars()));
			// Truncation runs after replacement, so with the default limit a 100-character name
			// keeps its first 80 characters.
			if (fileName.Length > MaxFilenameSize)
			{
				fileName = fileName.Substring(0, MaxFilenameSize);
			}
			return fileName;
		}

		public bool FileExists(string filename)
		{
			if (numericFileMap != null)
			{
				// Passing true adds an unknown final name to the in-memory map, so even a check
				// assigns it a number; this method does not flag the map for saving.
				filename = numericFileMap.PathToNumberString(filename, true); // allow new
			}
			return File.Exists(Path.Combine(baseDataPath, filename));
		}

		public void DeleteFile(string filename)
		{
			if (numericFileMap != null)
			{
				filename = numericFileMap.PathToNumberString(filename, false); // No new files
			}
			File.Delete(Path.Combine(baseDataPath, filename));
		}

		public Stream OpenSaveFile(string filename, bool readOnly, bool truncate)
		{
			return OpenSaveFile(filename, readOnly, truncate, true);
		}

		public Stream OpenSaveFile(string filename, bool readOnly, bool truncate, bool useFileMap)
		{
			// Reads never register new names; writes do, and then flag the map for saving.
			if (useFileMap && numericFileMap != null)
			{
				filename = numericFileMap.PathToNumberString(filename, !readOnly); // allow new unless we are readonly
			}
			if (readOnly)
			{
				return File.Open(Path.Combine(baseDataPath, filename), FileMode.Open, FileAccess.Read);
			}
			else
			{
				FileStream stream = null;
				// truncate selects FileMode.Create, which empties an existing file; otherwise
				// OpenOrCreate keeps the file's contents and starts at position 0.
				if (truncate)
				{
					stream = File.Open(Path.Combine(baseDataPath, filename), FileMode.Create);
				}
				else
				{
					stream = File.Open(Path.Combine(baseDataPath, filename), FileMode.OpenOrCreate);
				}
				if (useFileMap && numericFileMap != null)
				{
					SaveNumericFileMap();
				}
				return stream;
			}
		}

		public bool DirectoryExists(string path)
		{
			if (numericFileMap != null)
			{
				path = numericFileMap.PathToNumberString(path, false); // no new files
			}
			return Directory.Exists(Path.Combine(baseDataPath, path));
		}

		public void CreateDirectory(string path)
		{
			if (numericFileMap != null)
			{
				// The last segment is registered like a file name, with anything after its last
				// dot kept as an extension.
				path = numericFileMap.PathToNumberString(path, true);
			}
			Directory.CreateDirectory(Path.Combine(baseDataPath, path));
			if (numericFileMap != null)
			{
				SaveNumericFileMap();
			}
		}

		public void DeleteDirectory(string path)
		{
			if (numericFileMap != null)
			{
				path = numericFileMap.PathToNumberString(path, false); // no new files
			}
			Directory.Delete(Path.Combine(baseDataPath, path));
		}

		public void RenameDirectory(string path, string newPath)
		{
			if (numericFileMap != null)
			{
				path = numericFileMap.PathToNumberString(path, false); // no new files
				// Only the new name is registered; the old name's map entry remains.
				newPath = numericFileMap.PathToNumberString(newPath, true);
			}
			Directory.Move(Path.Combine(baseDataPath, path), Path.Combine(baseDataPath, newPath));
			if (numericFileMap != null)
			{
				SaveNumericFileMap();
			}
		}

		public string[] GetFileNames(string path)
		{
			return GetFileNames(path, "*");
		}

		public string[] GetFileNames(string path, string pattern)
		{
			if (numericFileMap != null)
			{
				path = numericFileMap.PathToNumberString(path, false); // no new files
			}
			// Only the directory part is translated, so pattern is matched against the numeric
			// names on disk, not the original names.
			string[] files = Directory.GetFiles(Path.Combine(baseDataPath, path), pattern);
			if (files == null)
			{
				return new string[0];
			}
			for (int i = 0; i < files.Length; ++i)
			{
				files[i] = Path.GetFileName(files[i]);
				if (numericFileMap != null)
				{
					// Only the part before the extension is looked up, so 12.sav, with 12 mapped
					// to Slot One, comes back as Slot One.sav.
					string basename = Path.GetFileNameWithoutExtension(files[i]);
					if (numericFileMap.ContainsNumberString(basename))
					{
						string ext = Path.GetExtension(files[i]);
						files[i] = numericFileMap.GetFilename(basename) + ext;
					}
				}
			}
			return files;
		}

		public string[] GetDirectoryNames(string path)
		{
			return GetDirectoryNames(path, "*");
		}

		public string[] GetDirectoryNames(string path, string pattern)
		{
			if (numericFileMap != null)
			{
				path = numericFileMap.PathToNumberString(path, false); // no new files
			}
			string[] directories = Directory.GetDirectories(Path.Combine(baseDataPath, path), pattern);
			if (directories == null)
			{
				return new string[0];
			}
			for (int i = 0; i < directories.Length; ++i)
			{
				directories[i] = Path.GetFileName(directories[i]);
				if (numericFileMap != null)
				{
					// Directory names are looked up whole, unlike file names.
					if (numericFileMap.ContainsNumberString(directories[i]))
					{
						directories[i] = numericFileMap.GetFilename(directories[i]);
					}
				}
			}
			return directories;
		}

		public void Update(float secondsElapsed)
		{
			// While suppressed the flag stays set, so the pending save happens on the first Update
			// after suppression ends.
			if (!SuppressNumericMapSave)
			{
				if (this.needNumericFileMapSave)
				{
					// Cleared before writing, so an exception during the write leaves no retry
					// pending.
					this.needNumericFileMapSave = false;
					SaveNumericFileMap(this.mapPath);
				}
			}
		}
	}
}
