/*
 * Copies the rest of one stream into another in 16 KB chunks.
 */
using System.IO;

namespace PixelEngine
{
    public static class StreamHelper
    {
        public static void CopyTo(this Stream input, Stream output)
        {
            byte[] buffer = new byte[16 * 1024]; // Fairly arbitrary size
            int bytesRead;

            // Read returns 0 at end of stream, and only the bytes actually read are written, so a
            // short final chunk is copied exactly.
            while ((bytesRead = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, bytesRead);
            }
        }
    }
}
