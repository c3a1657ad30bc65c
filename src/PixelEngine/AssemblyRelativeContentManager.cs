/*
 * Serves content files from the directory of the running assembly instead of the process working
 * directory. ContentManager passes each asset name to OpenStream, which joins it to RootDirectory,
 * appends .xnb and opens the result under AssemblyPath.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace PixelEngine
{
    public class AssemblyRelativeContentManager : ContentManager
    {
        public static String AssemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

        public static Stream OpenAssemblyRelativeStream(string relativePath)
        {
            return File.OpenRead(Path.Combine(AssemblyPath, relativePath));
        }

        public AssemblyRelativeContentManager(IServiceProvider serviceProvider) : base(serviceProvider)
        {
        }

        protected override Stream OpenStream(string assetName)
        {
            // With root Content and asset ui/button, this opens Content/ui/button.xnb beside the
            // assembly.
            return OpenAssemblyRelativeStream(Path.Combine(RootDirectory, assetName) + ".xnb");
        }
    }
}
