/*
 * Provides an IStorageManager whose members all refuse to work: every file, directory and name
 * operation, and both accessors of SuppressNumericMapSave, throw NotSupportedException. Update is
 * the one harmless member, so code that calls it each frame keeps running while any real storage
 * call fails at once.
 */
#region Using Statements
using System;
using System.IO;
#endregion


namespace PixelEngine
{
	public class DummyStorageManager : IStorageManager
	{
		/// <summary>
		/// Even reading this flag throws, so callers cannot read it to learn anything.
		/// </summary>
		public bool SuppressNumericMapSave { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }

		public void CreateDirectory(string path)
		{
			throw new NotSupportedException();
		}

		public void DeleteDirectory(string path)
		{
			throw new NotSupportedException();
		}

		public void DeleteFile(string filename)
		{
			throw new NotSupportedException();
		}

		public bool DirectoryExists(string path)
		{
			throw new NotSupportedException();
		}

		public bool FileExists(string filename)
		{
			throw new NotSupportedException();
		}

		public string[] GetDirectoryNames(string path)
		{
			throw new NotSupportedException();
		}

		public string[] GetDirectoryNames(string path, string pattern)
		{
			throw new NotSupportedException();
		}

		public string[] GetFileNames(string path)
		{
			throw new NotSupportedException();
		}

		public string[] GetFileNames(string path, string pattern)
		{
			throw new NotSupportedException();
		}

		public Stream OpenSaveFile(string filename, bool readOnly, bool truncate)
		{
			throw new NotSupportedException();
		}

		public void RenameDirectory(string path, string newPath)
		{
			throw new NotSupportedException();
		}

		public string SanitizeFilename(string fileName)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Left empty so per-frame calls succeed.
		/// </summary>
		public void Update(float secondsElapsed)
		{
		}
	}
}
