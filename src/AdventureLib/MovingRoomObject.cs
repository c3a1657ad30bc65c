/*
 * A room object with gravity that bounces on the floor and ceiling, stops at room edges, and moves
 * itself into whichever room now contains it. Update moves the object, picks a candidate room,
 * clamps it against floor, ceiling and side walls, and then switches rooms. A wall hit cancels the
 * room switch for that frame. Bounce and Hit scale the sound volume by impact speed.
 */
using System;
using PixelEngine;

namespace AdventureLib
{
    public class MovingRoomObject : InteractableEntity
    {
        // Used to keep track of when the item
        // might be moved to a different room in a different
        // zone
        private Room newRoom;

        public float Restitution { get; set; }
        public float FloorLevel { get; set; }

        /// <summary>
        /// True only in a frame where Bounce settled the object, because Update clears it before
        /// moving.
        /// </summary>
        public bool OnGround { get; private set; } = false;

        public string BounceSound { get; set; }
        
        public bool CanExitRoom { get; set; }
        public bool CanTransitionVertically { get; set; }
        public bool CollidesWithCeiling { get; set; }
        public MovingRoomObject()
        {
            BounceSound = "Bounce";
            Restitution = 0.5f;
            Gravity = PixGame.PixelScale * 11 * 11;
            CanExitRoom = true;
            CanTransitionVertically = true;
            CollidesWithCeiling = true;
        }

        public override void AddedToGame()
        {
            base.AddedToGame();
            DY = 0;
            DX = 0;
        }

        /// <summary>
        /// An object with gravity is set down on its floor level when it leaves the game.
        /// </summary>
        public override void RemovedFromGame()
        {
            base.RemovedFromGame();
            if (Gravity != 0)
            {
                Y = FloorLevel - Height;
            }
        }

        public override void Update(float secondsElapsed)
        {
            // Cleared before the move so it reports only this frame's landing.
            OnGround = false;
            base.Update(secondsElapsed);
            // Figure out if we moved to a different room
            // First check based on whether can transition vertically
            if (CanTransitionVertically == true)
            {
                newRoom = AdventureGameState.Instance.GetContainingRoom(this);
            }
            else
            {
                // Without vertical transitions, the room is looked up at the object's horizontal
                // centre and the current room's vertical middle, so only sideways movement can
                // change the room.
                newRoom = AdventureGameState.Instance.GetContainingRoom(Room.Zone, RoomXCenter, Room.MidY);
            }

            // Collide with floor
            if (Room.HasFloor && Gravity != 0 && DY > 0 && Y + height > FloorLevel)
            {
                Y = FloorLevel - height;
                Bounce();
            }

            // Collide with ceiling
            if (CollidesWithCeiling && Room.HasCeiling && DY < 0 && Y < Room.GetCeiling(MidX))
            {
                Y = Room.GetCeiling(MidX);
                Bounce();
            }

            // Check for roll off each side

            if (DX != 0)
            {
                if (!CheckLeftEdge())
                {
                    X = Room.StartMoveX;
                    HitWall();
                    // Make sure this item doesn't move the room
                    newRoom = null;
                }

                if (!CheckRightEdge())
                {
                    X = Room.EndMoveX - Width;
                    HitWall();
                    // Make sure this item doesn't move the room
                    newRoom = null;
                }
            }

            // Move room around if necessary
            if (newRoom != null && newRoom != Room)
            {
                Room.RemoveObject(this, false);
                Room = newRoom;
                Room.AddObject(this, false);
            }
        }

        public virtual bool CheckLeftEdge()
        {
            return ((CanExitRoom && Room.HasObjectLeft(BoundingBox)) ||
                    X > Room.StartMoveX);
        }

        public virtual bool CheckRightEdge()
        {
            return ((CanExitRoom && Room.HasObjectRight(BoundingBox)) ||
                    X + Width < Room.EndMoveX);
        }

        public virtual void HitWall()
        {
            Hit();
            DX = 0f;
        }

        /// <summary>
        /// Example with Restitution 0.5: a fall at 8 pixel-scale units per second becomes -4, which
        /// is below 5, so DY is zeroed and the object counts as on the ground. A fall at 30 becomes
        /// -15 and plays the hit sound.
        /// </summary>
        public virtual void Bounce()
        {
            DX *= Restitution;
            DY *= -Restitution;
            if (Math.Abs(DY) < PixGame.PixelScale * 5)
            {
                DY = 0f;
                OnGround = true;
            }
            else
            {
                Hit();
            }
        }

        public virtual void Hit()
        {
            Hit(Speed, BounceSound);
        }

        /// <summary>
        /// Volume is the impact speed over 20 pixel-scale units, capped at 1. Example: a speed of
        /// 10 units gives 0.5 and plays at half the object's positional Volume; a speed of 4 units
        /// gives 0.2, which is at or below 0.25 and stays silent.
        /// </summary>
        public virtual void Hit(float speed, string soundName)
        {
            var volume = Math.Min(speed / (PixGame.PixelScale * 20), 1f);
            if (volume > 0.25)
            {
                PixGame.Instance.PlaySound(soundName, Volume * volume);
            }
        }
    }
}
