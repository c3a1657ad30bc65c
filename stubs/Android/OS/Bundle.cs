// Stands in for Android's Android.OS.Bundle (Mono.Android): the saved state handed to OnCreate,
// which is null on a fresh start, the only start there is here.
namespace Android.OS
{
    public class Bundle
    {
    }
}
