/*
 * Builds the right attic room, which stays dark until SwitchLight(true) is called. A darkness
 * overlay covers the room, and SwitchLight turns it transparent or white and sets the lit flag.
 * That flag alone decides whether the left exit and both HasObjectLeft overloads report true.
 * While the room is unlit, Update makes the player refuse to go on when they reach the left edge.
 * OpenTrapdoor plays the trapdoor's opening animation and swaps the overlay image, so the darkness
 * picture can differ once the trapdoor is open.
 */
using AdventureLib;
using PixelEngine;

namespace Alone
{
    public class AtticRight : AtticRoom
    {
        private Trapdoor trapdoor;
        private SimpleObject darkImage;
        private bool lit;

        /// <summary>
        /// The left exit exists from the constructor on, but it only reports as usable while lit is
        /// true.
        /// </summary>
        public override bool HasLeftExit => lit;

        public override bool HasObjectLeft(float y)
        {
            return lit;
        }

        public AtticRight() : base("HouseFront", Room.RoomWidth, -PixGame.PixelScale * 77, "RoofRight")
        {
            //room has an exit on the left, but it's only usable when the attic is lit
            AddLeftExit();
            EndMoveX = EndX - PixGame.PixelScale * 9;

            //create the image that makes it dark in the attic
            darkImage = new SimpleObject("AtticDarkness");
            darkImage.Scale = PixGame.PixelScale;
            // The overlay starts one room width to the left of this room's start, so it reaches
            // past the left edge of this room.
            darkImage.X = StartX - Room.RoomWidth;
            // Bottom-aligns the overlay with EndY.
            darkImage.Y = EndY - darkImage.Height;
            darkImage.Depth = 0.05f;
            AddObject(darkImage);

            //end table, screwdriver
            var table = new EndTable();
            AddObject(table, PixGame.PixelScale * 5, FloorMid);

            table.AddItem(new Screwdriver());

            //trapdoor
            trapdoor = new Trapdoor();
            trapdoor.X = StartX + PixGame.PixelScale * 106;
            trapdoor.Y = EndY - trapdoor.Height + PixGame.PixelScale * 2;
            AddObject(trapdoor);
        }

        public void SwitchLight(bool on)
        {
            if (on)
            {
                // A transparent tint hides the darkness, and a white tint shows the overlay image
                // as drawn.
                darkImage.Color = PixColor.Transparent;
                lit = true;
            }
            else
            {
                darkImage.Color = PixColor.White;
                lit = false;
            }
        }

        public void OpenTrapdoor()
        {
            trapdoor.Animation.PlaySequence("Open");
            // Replaces the overlay image but keeps its current tint, so an unlit attic still shows
            // the new dark image.
            darkImage.Image = PixGame.Instance.GetImage("AtticDarknessOpen");
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);

            if (!lit && InGame.Instance.Player.Room == this)
            {
                // The line fires only within four scaled pixels of StartX. It is repeated every
                // update while the player stays there.
                if (InGame.Instance.Player.X < StartX + PixGame.PixelScale * 4)
                    InGame.Instance.Player.SayText("Dark...\nToo scary!");
            }
        }

        public override bool HasObjectLeft()
        {
            return lit;
        }
    }
}
