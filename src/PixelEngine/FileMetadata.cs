/*
 * Describes one entry in a file listing and formats it for display, marking directories with an
 * arrow prefix; the sort order puts directories before files and sorts each group by full path.
 */
using System;

namespace PixelEngine
{
    public class FileMetadata : IComparable<FileMetadata>
    {
        public string FilePath { get; set; }
        public string FileExtension { get; set; }

        public bool IsDirectory { get; set; }

        public override string ToString()
        {
            if (IsDirectory)
            {
                return "-> " + System.IO.Path.GetFileName(FilePath);
            }
            else
            {
                return System.IO.Path.GetFileName(FilePath);
            }
        }

        public int CompareTo(FileMetadata other)
        {
            if (IsDirectory == other.IsDirectory)
            {
                return FilePath.CompareTo(other.FilePath);
            }
            else
            {
                // For mixed kinds the comparison is reversed so that true sorts first: a directory
                // compared with a file gives false.CompareTo(true) = -1.
                return other.IsDirectory.CompareTo(IsDirectory);
            }
        }
    }
}
