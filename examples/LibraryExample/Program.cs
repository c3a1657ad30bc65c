// Starts the example as the phone starts the game: the launcher stand-in taps its icon. The word
// it is run with names the library screen to open.
namespace LibraryExample
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            ExampleGame.Screen = args.Length > 0 ? args[0] : null;
            StandIn.Launcher.Launch();
        }
    }
}
