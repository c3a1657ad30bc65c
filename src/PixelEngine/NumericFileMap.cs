#region Using Statements
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
#endregion

namespace PixelEngine
{
	// This class serves as a quick indirection for file names. It's needed mostly to handle Unicode
	// characters in filenames which cause errors on some platforms, especially on older devices/OS versions.
	public class NumericFileMap
	{
		// This maps the ints to the original filenames
		Dictionary<int, String> intToString = new Dictionary<int, string>();
		// This is to avoid making strings while we run
		Dictionary<String, int> stringToInt = new Dictionary<string, int>();
		/// <summary>
		/// This is one past the highest number added or loaded. Numbers freed by DeleteFile are
		/// never handed out again.
		/// </summary>
		int nextFileNumber = 0;

		public NumericFileMap()
		{
		}

		/// <summary>
		/// Adding a name that is already mapped gives it a fresh number, and the old number still
		/// maps to that name.
		/// </summary>
		public void AddFile(string filename)
		{
			intToString[nextFileNumber] = filename;
			stringToInt[filename] = nextFileNumber;
			nextFileNumber++;
		}

		public void DeleteFile(string filename)
		{
			// Throws KeyNotFoundException if the name is not mapped.
			intToString.Remove(stringToInt[filename]);
			stringToInt.Remove(filename);
		}

		public bool ContainsNumber(int number)
		{
			return intToString.ContainsKey(number);
		}

		public bool ContainsNumberString(string numberString)
		{
			int number = 0;
			if (int.TryParse(numberString, out number))
			{
				return ContainsNumber(number);
			}
			return false;
		}

		public string GetFilename(string numberString)
		{
			int number = 0;
			if (int.TryParse(numberString, out number))
			{
				return GetFilename(number);
			}
			return null;
		}

		/// <summary>
		/// Throws KeyNotFoundException if the number is unknown.
		/// </summary>
		public string GetFilename(int number)
		{
			return intToString[number];
		}

		public bool ContainsFilename(string filename)
		{
			return stringToInt.ContainsKey(filename);
		}

		public int GetFileNumber(string filename)
		{
			return stringToInt[filename];
		}

		// Chops the path into it's parts, and replaces filenames with numbers
		public string ToNumberString(string filename)
		{
			// Each segment is mapped on its own, and segments not in the map stay as they are.
			// With only "saves"=0 mapped, "saves/slot1" becomes "0/slot1".
			string[] segments = filename.Split(Path.DirectorySeparatorChar);
			for (int i = 0; i < segments.Length; ++i)
			{
				if (ContainsFilename(segments[i]))
				{
					segments[i] = GetFileNumber(segments[i]).ToString();
				}
			}
			return String.Join(new String(Path.DirectorySeparatorChar, 1), segments);
		}

		// Chops the path into parts, and replaces numbers with filenames
		public string ToFilenameString(string numberString)
		{
			string[] segments = numberString.Split(Path.DirectorySeparatorChar);
			for (int i = 0; i < segments.Length; ++i)
			{
				if (ContainsNumberString(segments[i]))
				{
					segments[i] = GetFilename(segments[i]);
				}
			}
			return String.Join(new String(Path.DirectorySeparatorChar, 1), segments);
		}

		// Converts a path to its numeric form
		public string PathToNumberString(string path, bool addNewFile)
		{
			// Only the file name can be added to the map. Directory segments are mapped only if
			// they are already known, and the extension is kept. With saves=0 and slot1=4,
			// "saves/slot1.sav" becomes "0/4.sav".
			string directory = Path.GetDirectoryName(path);
			string filename = Path.GetFileNameWithoutExtension(path);
			string extension = Path.GetExtension(path);
			string dirNumberString = ToNumberString(directory);
			if (addNewFile && !ContainsFilename(filename))
			{
				AddFile(filename);
			}
			if (ContainsFilename(filename))
			{
				filename = GetFileNumber(filename).ToString();
			}
			return Path.Combine(dirNumberString, filename) + extension;
		}

		/// <summary>
		/// The format is one "number&lt;TAB&gt;name" per line, and lines without a tab are skipped.
		/// A non-numeric first field makes Int32.Parse throw. Disposing the reader closes
		/// inputStream.
		/// </summary>
		public static NumericFileMap FromStream(Stream inputStream)
		{
			var numericFileMap = new NumericFileMap();
			using (StreamReader reader = new StreamReader(inputStream))
			{
				string line = null;
				while ((line = reader.ReadLine()) != null)
				{
					string[] parts = line.Split('\t');
					if (parts.Length > 1)
					{
						int number = Int32.Parse(parts[0]);
						numericFileMap.intToString[number] = parts[1];
						numericFileMap.stringToInt[parts[1]] = number;
						numericFileMap.nextFileNumber = Math.Max(numericFileMap.nextFileNumber, number + 1);
					}
				}
			}
			return numericFileMap;
		}

		/// <summary>
		/// Entries are written in dictionary key order. Disposing the writer closes outputStream.
		/// </summary>
		public void Save(Stream outputStream)
		{
			using (StreamWriter writer = new StreamWriter(outputStream))
			{
				foreach (int number in intToString.Keys)
				{
					writer.WriteLine(number.ToString() + "\t" + intToString[number]);
				}
			}
		}
	}
}
