// Stands in for Android's Android.Content.PM.ConfigChanges (Mono.Android); the values are Android's.
using System;

namespace Android.Content.PM
{
    /// <summary>
    /// The configuration changes an activity handles itself instead of being restarted.
    /// </summary>
    [Flags]
    public enum ConfigChanges
    {
        Keyboard = 0x10,
        KeyboardHidden = 0x20,
        Orientation = 0x80,
        ScreenSize = 0x400,
    }
}
