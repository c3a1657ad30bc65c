// Stands in for Xamarin.Essentials.Browser, whose NuGet build throws on desktop .NET (it only works
// inside a phone app): the URL is printed and handed to the desktop's handler, xdg-open, where there
// is one on PATH.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Browser
    {
        /// <summary>
        /// Opens the URL at once, as the phone does; the task is already started and ends when
        /// xdg-open has handed the URL on, so RunSynchronously on it throws and opens nothing twice.
        /// </summary>
        public static Task OpenAsync(string uri)
        {
            Console.WriteLine("Browser: " + uri);
            string xdgOpen = Environment.GetEnvironmentVariable("PATH")?.Split(Path.PathSeparator)
                .Select(folder => Path.Combine(folder, "xdg-open"))
                .FirstOrDefault(File.Exists);
            if (xdgOpen == null)
            {
                return Task.CompletedTask;
            }
            return Process.Start(xdgOpen, new[] { uri }).WaitForExitAsync();
        }
    }
}
