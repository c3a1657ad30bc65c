// Stands in for Android's Android.App.ActivityAttribute (Mono.Android), from which Android's build
// writes the activity's entry in the manifest; the launcher reads it to find the app's start.
using System;
using Android.Content.PM;

namespace Android.App
{
    /// <summary>
    /// Marks an Activity subclass; MainLauncher marks the one started when the icon is tapped, and
    /// Label ("@string/name" or plain text) is its title.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }
}
