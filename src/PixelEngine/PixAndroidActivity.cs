using Android.App;
using Android.OS;

namespace PixelEngine
{
    /// <summary>
    /// The engine's Android activity: when Android starts it, it creates the MonoGame host at the
    /// full display size and runs the game that the subclass's GetGame returns.
    /// </summary>
    public abstract class PixAndroidActivity : Activity
    {
        /// <summary>
        /// The MonoGame host; it exists before GetGame is called, so GetGame can read its screen size.
        /// </summary>
        public XNAGame Game { get; private set; }

        public abstract PixGame GetGame();

        /// <summary>
        /// A phone has only its touch screen, so touch is set before the game is created, whose
        /// constructors read it. The game window takes the activity's title.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            PixGame.SupportsTouch = true;
            PixGame.IsTouchOnly = true;

            Game = new XNAGame();
            Game.Window.Title = Title;
            Game.StartGame(GetGame());
        }
    }
}
