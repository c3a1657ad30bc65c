/*
 * Implements the remote-control car the player drives. Adding it to the game freezes the player,
 * hands the camera to the car and sends the brother to chase it. Removing it undoes those steps
 * and sends him back to wandering. Update flips the sprite when the direction changes and runs a
 * looping engine sound whose volume follows speed.
 */
using System;
using System.Linq;

using PixelEngine;
using AdventureLib;

namespace Alone
{
    public class RCCar : MovingActor
    {
        public RCCar()
        {
            Animation = new PixAnimation(PixGame.Instance.GetImage("RCCar"));

            Animation.AddSequence("WalkLeft", new int[] { 0 }, 0);
            Animation.AddSequenceMirrorX("WalkRight", "WalkLeft");

            ObeyObjectBounds = true;
            CanMove = true;

            Depth = .18f;

            RunSpeed = 600 * PixGame.PixelScale;

            Drag = .9f;

            SetCollisionGroup("RCCar");
        }

        public RCCarAsItem CarAsItem { get; set; }

        /// <summary>
        /// Setting ControllingCar also switches Brother's talk lines to the car bucket. The brother
        /// is left alone while reading or ready for bed; otherwise he walks to the car and then
        /// follows it, the state in which he may grab detergent in the laundry room.
        /// </summary>
        public override void AddedToGame()
        {
            base.AddedToGame();

            InGame.Instance.Player.Freeze();

            InGame.Instance.Player.ControllingCar = true;
            InGame.Instance.CameraFocusEntity = this;
            InGame.Instance.Player.Animation.PlaySequence("ControlCar");
            InGame.Instance.Player.DX = 0;
            
            if (!Brother.Instance.Reading && !Brother.Instance.ReadyForBed)
            {
                Brother.Instance.ClearBehaviors();

                (Brother.Instance.GetBehavior("FindObject") as FindObjectBehavior).StartFindObject(this, () =>
                    {
                        (Brother.Instance.GetBehavior("FollowAndTalk") as FollowAndTalkBehavior).StartFollow(this, true);
                    }, false, false);
            }
        }

        public override void RemovedFromGame()
        {
            base.RemovedFromGame();

            DX = 0;

            // Get out of the car!

            InGame.Instance.Player.ControllingCar = false;
            InGame.Instance.CameraFocusEntity = InGame.Instance.Player;
            InGame.Instance.Player.Animation.PlaySequence("WalkRight");
            InGame.Instance.Player.UpdateContext();

            if (!Brother.Instance.Reading && !Brother.Instance.ReadyForBed)
                Brother.Instance.StartWander();

            if (carSound != null)
            {
                carSound.Stop();
                carSound = null;
            }
        }

        PixSoundInstance carSound;
        int moveFrames = 0;

        public override void Update(float secondsElapsed)
        {
            // DX from before the base update is kept so the sprite changes only when the sign of
            // DX changes, not every frame.
            float oldDX = DX;

            base.Update(secondsElapsed);

            float speed = Math.Abs(DX);

            if (DX > 0 && oldDX <= 0)
                Animation.PlaySequence("WalkRight");

            if (DX < 0 && oldDX >= 0)
                Animation.PlaySequence("WalkLeft");

            if (speed > 0)
            {
                moveFrames++;

                // The sound starts only on the second consecutive moving frame, so a one-frame
                // twitch stays silent.
                if (carSound == null && moveFrames > 1)
                    carSound = PixGame.Instance.StartSound("RemoteCar", true);

                // Volume is speed in scale units times .01, capped at 1: 50 units gives .5, and
                // 100 or more gives full volume.
                if (carSound != null)
                    carSound.SetVolume(Math.Min(speed / PixGame.PixelScale * .01f, 1));
            }
            else
            {
                // A stopped car resets the frame count and ends the sound.
                moveFrames = 0;

                if (carSound != null)
                {
                    carSound.Stop();
                    carSound = null;
                }
            }
        }
    }
}
