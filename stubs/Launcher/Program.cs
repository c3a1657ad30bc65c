// Stands in for the phone's home screen: running this program is tapping the app's icon.
namespace StandIn
{
    public static class Program
    {
        public static void Main()
        {
            Launcher.Launch();
        }
    }
}
