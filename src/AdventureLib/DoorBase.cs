/*
 * Shared base for doors. It sets the door image, the default action text, the sound names and the
 * locked message, and holds an optional OpenAction gate. PlayDoorSound can suppress repeats: with
 * doSuppress it plays only once the half-second countdown that Update runs down has expired.
 */
using System;
using PixelEngine;
using Microsoft.Xna.Framework;

namespace AdventureLib
{
    public class DoorBase : InteractableEntity
    {
        public string DoorSound { get; set; }
        public Func<PixEntity, bool> OpenAction { get; set; }
        public string LockedSound { get; set; }
        public string LockedString { get; set; }

        /// <summary>
        /// Seconds left before a suppressible door sound may play again.
        /// </summary>
        private float suppressSoundSeconds = 0;

        public DoorBase(string doorImage) : base()
        {
            Image = PixGame.Instance.GetImage(doorImage);
            ActionString = "Open Door";
            DoorSound = "OpenDoor";
            LockedSound = "LockedDoor";
            LockedString = "It is locked.";
            CollisionPriority = 0.7f;
            Depth = 0.8f;
        }

        public void PlayDoorSound(float volume, bool doSuppress)
        {
            if (DoorSound != null)
            {
                // A forced play (doSuppress false) still restarts the 0.5 second window.
                if (!doSuppress || suppressSoundSeconds <= 0)
                {
                    PixGame.Instance.PlaySound(DoorSound, volume);
                    suppressSoundSeconds = 0.5f;
                }
            }
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);
            if (suppressSoundSeconds > 0) suppressSoundSeconds -= secondsElapsed;
        }
    }
}
