// Stands in for Microsoft.Xna.Framework.Input.KeyboardInput, the on-screen keyboard dialog of
// MonoGame's phone builds, which MonoGame DesktopGL 3.8.1.303 lacks: here the dialog is a console prompt.
using System;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.Input
{
    public static class KeyboardInput
    {
        /// <summary>
        /// Shows title and description and returns the line typed, or defaultText when the line is
        /// empty or the input has ended. The prompt waits on another thread, as the phone's dialog
        /// does, so the game keeps running. The console echoes what is typed even with usePasswordMode
        /// (the engine always passes false).
        /// </summary>
        public static Task<string> Show(string title, string description, string defaultText, bool usePasswordMode)
        {
            return Task.Run(() =>
            {
                Console.WriteLine(title);
                Console.WriteLine(description);
                Console.Write("[" + defaultText + "] ");
                string line = Console.ReadLine();
                return string.IsNullOrEmpty(line) ? defaultText : line;
            });
        }
    }
}
