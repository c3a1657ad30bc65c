using AdventureLib;
using PixelEngine;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Xamarin.Essentials;

namespace Alone
{
    public class AloneGame: AdventureGame
    {
        public static long WhiteColor = new PixColor(193, 223, 185).PackedValue;
        public static long BlackColor = new PixColor(36, 57, 48).PackedValue;
        
        public static string GameName = "ALONE";

      


        public AloneGame(int screenWidth, int screenHeight) : base(GameName, screenWidth, screenHeight)
        {
            
        }

        /// <summary>
        /// This game keeps no save data of its own; room state is saved through SaveableRoom.
        /// </summary>
        public override string GetSaveData()
        {
            return null;
        }

        public override void LoadGameData(string[] loadedStates)
        {
            
        }

        
    }
}
