// Stands in for Android's Android.Util.Log (Mono.Android): logcat is the console here.
using System;

namespace Android.Util
{
    /// <summary>
    /// Writes a log line as logcat shows it: the priority's letter, the tag and the message, for
    /// example "D/PixelEngine: Loading Image: Player".
    /// </summary>
    public static class Log
    {
        public static void WriteLine(LogPriority priority, string tag, string msg)
        {
            Console.WriteLine(priority.ToString()[0] + "/" + tag + ": " + msg);
        }
    }

    /// <summary>
    /// Android's log priorities; the first letter of each name is the one logcat prints.
    /// </summary>
    public enum LogPriority
    {
        Debug = 3,
    }
}
