using Android.App;
using PixelEngine;

namespace LibraryExample
{
    [Activity(Label = "Library example", MainLauncher = true)]
    public class ExampleActivity : PixAndroidActivity
    {
        /// <summary>
        /// Sized as the game is. The example keeps its saves apart from the game's, under an app
        /// id of its own.
        /// </summary>
        public override PixGame GetGame()
        {
            AppStore.AppID = "com.example.libraryexample";
            var game = new ExampleGame(Game.ScreenWidth, Game.ScreenHeight);
            game.SetScreenScale(screenWidth: 0, screenHeight: 768, padding: 0, mobilePadding: 0, extraHorizontalFraction: .25f);
            return game;
        }
    }
}
