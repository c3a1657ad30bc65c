/*
 * Adds fixed palette values and the game name to AloneGame, along with save hooks that store and
 * restore nothing.
 */
using AdventureLib;
using PixelEngine;
using Microsoft.Xna.Framework.Input;
using Xamarin.Essentials;

namespace Alone
{
    public partial class AloneGame: AdventureGame
    {
        /// <summary>
        /// Both colors are packed once, when the type initializes.
        /// </summary>
        public static long WhiteColor = new PixColor(193, 223, 185).PackedValue;
        public static long BlackColor = new PixColor(36, 57, 48).PackedValue;
        
        public static string GameName = "ALONE";

      


        /// <summary>
        /// This game keeps no save data of its own.
        /// </summary>
        public string GetSaveData()
        {
            return null;
        }

        /// <summary>
        /// The loaded states are ignored.
        /// </summary>
        public void LoadGameData(string[] loadedStates)
        {
            
        }

        
    }
}
