/*
 * Simulates a kitten that hops around at random under gravity, lands on the room's mid-floor line,
 * nudges loose yarn it touches and aims its hops at targets in the static Targets list. Each frame
 * Update moves it and clamps it to the floor. Unless it is Sleeping, Update then rolls a chance to
 * push yarn and start a new jump, and finally picks the falling sprite.
 */
using System;
using System.Collections.Generic;

using PixelEngine;
using AdventureLib;

namespace Alone
{
    public class Kitten : MovingRoomObject
    {
        static RandomBucket<string> meowBucket = new RandomBucket<string>(PixGame.Random).Add("Meow1", 1).Add("Meow2", 1);
        /// <summary>
        /// Shared by every kitten: whatever is added here becomes a jump goal, and any Yarn not
        /// held in a container becomes something to push.
        /// </summary>
        public static List<RoomObject> Targets = new List<RoomObject>();

        public Kitten()
        {
            Animation = new PixAnimation(PixGame.Instance.GetImage("Kitten"));
            Animation.AddSequence("StandLeft", new int[] { 2 }, 0);
            Animation.AddSequence("JumpUpLeft", new int[] { 1 }, 0);
            Animation.AddSequence("JumpDownLeft", new int[] { 0 }, 0);

            Animation.AddSequenceMirrorX("StandRight", "StandLeft");
            Animation.AddSequenceMirrorX("JumpUpRight", "JumpUpLeft");
            Animation.AddSequenceMirrorX("JumpDownRight", "JumpDownLeft");

            Gravity = PixGame.PixelScale * 11*11;

            Depth = .3f;

            HorizontalVolumeDecayFactor = VerticalVolumeDecayFactor = 15;
        }

        public bool Sleeping { get; private set; }

        bool onGround = true;

        /// <summary>
        /// Stops sideways motion and blocks future jumps and pushes, while gravity and landing
        /// still run.
        /// </summary>
        public void Sleep()
        {
            DX = 0;
            Sleeping = true;
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);

            // Reaching the floor line stops all motion and snaps the kitten's bottom onto it, and
            // a jump-down pose becomes the matching stand pose.
            if (Y + height >= Room.FloorMid)
            {
                DX = 0;
                DY = 0;

                Y = Room.FloorMid - height;

                if (Animation.CurrentSequence.Name == "JumpDownRight")
                    Animation.PlaySequence("StandRight");
                else if (Animation.CurrentSequence.Name == "JumpDownLeft")
                    Animation.PlaySequence("StandLeft");

                onGround = true;
            }

            if (Sleeping == false && PixGame.Random.Next() < .05f)
            {
                foreach (RoomObject target in Targets)
                {
                    // Only yarn lying free (no Container) within two scale units is pushed, by
                    // adding the kitten's current velocity to it.
                    if (target is Yarn && (target as Yarn).Container == null && GetDistance(target) < PixGame.PixelScale * 2)
                    {
                        target.DX += DX;
                        target.DY += DY;
                    }
                }

                // New jumps start only from the ground. The flag clears at once, so no second jump
                // begins before the next landing.
                if (onGround)
                {
                    onGround = false;

                    if (PixGame.Random.Next() < .5f)
                        PlaySound(meowBucket.Choose());

                    bool right = PixGame.Random.Next() < .5f;

                    // The first target whose bottom is within two scale units of the kitten's, and
                    // which is close sideways or in the same room, decides the direction.
                    // Otherwise the random coin flip stands.
                    foreach (RoomObject target in Targets)
                    {
                        if (Math.Abs(target.BoundingBox.Bottom - BoundingBox.Bottom) < PixGame.PixelScale * 2)
                        {
                            float dx = target.MidX - MidX;

                            if (Math.Abs(dx) < PixGame.PixelScale * 40 || Room == target.Room)
                            {
                                right = dx > 0;
                                break;
                            }
                        }
                    }

                    if (right)
                    {
                        // Speed is 13 plus a random draw, times the pixel scale; a draw of 7 gives
                        // 20 scale units.
                        DX = (13 + PixGame.Random.Next(20)) * PixGame.PixelScale;
                        Animation.PlaySequence("JumpUpRight");
                    }
                    else
                    {
                        DX = -(13 + PixGame.Random.Next(20)) * PixGame.PixelScale;
                        Animation.PlaySequence("JumpUpLeft");
                    }

                    // Negative DY moves upward, since gravity is positive and a positive DY plays
                    // the jump-down pose.
                    DY = -(13 + PixGame.Random.Next(20)) * PixGame.PixelScale;
                }
            }

            // Once falling, the pose faces the direction of travel, and a zero DX picks right.
            if (DY > 0)
            {
                if (DX < 0)
                    Animation.PlaySequence("JumpDownLeft");
                else
                    Animation.PlaySequence("JumpDownRight");
            }
        }
    }
}
