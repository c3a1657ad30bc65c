/*
 * A door seen edge-on that blocks passage while closed and switches between closed and open images
 * when used. While closed, its bounding box shrinks to the right quarter of the image; while open,
 * it uses the full box. Opening can be refused from each side through OpenableFromLeft and
 * OpenableFromRight, and any opening clears both refusals. AutoClose starts a countdown after
 * which Update closes the door, retrying every half second while a BehavingActor is the closest
 * interactable collision.
 */
using Microsoft.Xna.Framework;
using PixelEngine;

namespace AdventureLib
{
    public class SideDoor : DoorBase
    {
        private PixImage closedImage, openImage;
        private float closeSeconds;

        public bool Open { get; set; }
        public bool OpenableFromLeft { get; set; }
        public bool OpenableFromRight { get; set; }
        
        public override Rectangle BoundingBox { get {
                if (!Open)
                {
                    // For example, a 32-wide image at X 100 gives a box starting at X 124 with
                    // width 8.
                    return new Rectangle((int)(X + Width * 0.75f), (int)Y, (int)(Width * 0.25f), (int)Height);
                }
                return base.BoundingBox;
            } }

        public override string ActionString { get {
                if (Open) return "Close Door";
                return "Open Door";
            } }

        public SideDoor() : this("SideDoor")
        {

        }

        public SideDoor(string imageName) : base(imageName)
        {
            closedImage = PixGame.Instance.GetImage(imageName);
            openImage = PixGame.Instance.GetImage(imageName + "Open");
            Image = closedImage;
            OpenableFromLeft = OpenableFromRight = true;
            Open = false;
        }

        public void AutoClose(float seconds)
        {
            closeSeconds = seconds;
        }

        public void ResetAutoClose(float seconds)
        {
            // Only extends a countdown that is running; a stopped or expired one stays off.
            if (closeSeconds > 0)
            {
                closeSeconds = seconds;
            }
        }

        public override bool Interact(RoomObject entity)
        {
            // A false result from the base interaction ends the interaction here.
            if (!base.Interact(entity)) return false;

            if (OpenAction != null && !OpenAction(entity)) return false;

            if (Open)
            {
                // An entity in the door's room is moved left so that it stands at least its own
                // width plus three pixel cells left of the box's right edge. An entity from
                // another room is moved to at least that edge.
                if (Room == entity.Room)
                {
                    float edge = (BoundingBox.Right - (entity.Width + PixGame.PixelScale * 3));
                    if (entity.X > edge)
                    {
                        entity.X = edge;
                    }
                }
                else
                {
                    float edge = BoundingBox.Right;
                    if (entity.X < edge)
                    {
                        entity.X = edge;
                    }
                }

                CloseDoor();
            }
            else
            {
                // The entity counts as being on the right when its right edge is past the door
                // box's right edge.
                if (entity.BoundingBox.Right > BoundingBox.Right)
                {
                    if (!OpenableFromRight)
                    {
                        if (entity is AdventurePlayer)
                        {
                            AdventureGameState.Instance.Player.SayText(LockedString);
                            PlaySound(LockedSound);
                        }
                        return false;
                    }
                }
                else
                {
                    if (!OpenableFromLeft)
                    {
                        if (entity is AdventurePlayer)
                        {
                            AdventureGameState.Instance.Player.SayText(LockedString);
                            PlaySound(LockedSound);
                        }
                        return false;
                    }
                }
                OpenDoor();
            }
            return true;
        }

        public void CloseDoor()
        {
            if (Open)
            {
                // Closing also cancels any pending auto-close.
                closeSeconds = 0;
                Image = closedImage;
                Open = false;
                PlaySound(DoorSound);
            }
        }

        public void OpenDoor()
        {
            Image = openImage;
            Open = true;
            // Opening from either side removes both side restrictions for later use.
            OpenableFromLeft = OpenableFromRight = true;
            PlaySound(DoorSound);
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);
            if (closeSeconds > 0)
            {
                closeSeconds -= secondsElapsed;
                // Acts once, when the countdown crosses zero while the door is open.
                if (closeSeconds <= 0 && Open)
                {
                    // try closing
                    if (Scene.CheckClosestCollision(this, "Interactable") is BehavingActor)
                    {
                        closeSeconds = 0.5f;
                    }
                    else
                    {
                        CloseDoor();
                    }
                }
            }
        }
    }
}
