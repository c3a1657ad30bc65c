// Stands in for Android's Android.Content.PM.ScreenOrientation (Mono.Android); the value is Android's.
namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        UserLandscape = 11,
    }
}
