/*
 * Street in front of the house: a right exit, a walking start pushed 60 scaled pixels right, and
 * the player's arrival line.
 */
using AdventureLib;

using Alone;
using PixelEngine;

namespace Alone
{
    public class FrontStreet : OutsideRoom
    {
        public FrontStreet() : base("HouseFront", -2, 0, "FrontStreet")
        {
            AddRightExit();

            StartMoveX = StartMoveX + PixGame.PixelScale * 60;

            //arriving home from school
            PlayerSayText = "Finally home...\nI need some peace and quiet.";
        }
    }
}
