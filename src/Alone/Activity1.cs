/*
 * Android launcher activity that hands the engine an AloneGame sized to the game's screen and set
 * to a 768-pixel screen height. It is locked to landscape. The listed configuration changes are
 * handled by the running activity instead of Android recreating it.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using System.Drawing;
using PixelEngine;

using Xamarin;

namespace Alone
{
    [Activity(Label = "@string/app_name", MainLauncher = true, Icon = "@mipmap/ic_launcher", AlwaysRetainTaskState = true, LaunchMode = Android.Content.PM.LaunchMode.SingleInstance, ScreenOrientation = ScreenOrientation.UserLandscape, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class Activity1 : PixAndroidActivity
    {


        public override PixGame GetGame()
        {
            var game = new AloneGame(Game.ScreenWidth, Game.ScreenHeight);


            // Asks for a 768 screen height with no padding and a .25 extra horizontal fraction.
            game.SetScreenScale(screenWidth: 0, screenHeight: 768, padding: 0, mobilePadding: 0, extraHorizontalFraction: .25f);

            return game;
        }
    }
}
