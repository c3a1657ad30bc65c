// Stands in for Android's Android.Content.PM.LaunchMode (Mono.Android); the value is Android's.
namespace Android.Content.PM
{
    public enum LaunchMode
    {
        SingleInstance = 3,
    }
}
