/*
 * A door linked to a partner door. Interacting runs the optional OpenAction gate and, if it
 * allows, moves a MovingActor to the partner's room at the partner's position plus offsets, then
 * plays the sound of the louder door of the pair. Moving the player also switches the game's
 * current room. InstantTransport makes the camera move instantly when the moved entity is the
 * camera focus.
 */
using PixelEngine;
using Microsoft.Xna.Framework;

namespace AdventureLib
{
    public class Door : DoorBase
    {
        public Door OtherDoor { get; set; } = null;
        public bool InstantTransport { get; set; } = false;
        public float DoorEntityYOffset { get; set; }
        public float DoorEntityXOffset { get; set; }
        public float ForceStartMoveX { get; set; }
        public float ForceEndMoveX { get; set; }

        public Door() : this("Door")
        {
        }

        public Door(string imageName) : base(imageName)
        {
            // These extremes stay in place unless set, and Transport copies them onto any actor
            // that arrives at this door from its partner.
            ForceStartMoveX = float.MinValue;
            ForceEndMoveX = float.MaxValue;
            CanPlaceWallObjectBehind = false;
        }

        public virtual Room GetOtherRoom(Room fromRoom)
        {
            if (OtherDoor == null) return null;
            return OtherDoor.Room;
        }

        public override bool Interact(RoomObject entity)
        {
            base.Interact(entity);

            // A false result from OpenAction ends the interaction before any move or sound.
            if (OpenAction != null && !OpenAction(entity)) return false;
            // The sound comes from whichever door of the pair is louder, at that louder volume.
            // Without an OtherDoor this door is the louder one.
            Door louderDoor = (OtherDoor == null || Volume > OtherDoor.Volume) ? this : OtherDoor;
            float volume = louderDoor.Volume;
            // Only a MovingActor is transported; any other entity gets null and stays put.
            if (Transport(entity as MovingActor))
            {
                if (entity is MovingActor)
                {
                    (entity as MovingActor).Stop();
                    (entity as MovingActor).CheckBounds();
                }
                if (InstantTransport && entity == AdventureGameState.Instance.CameraFocusEntity)
                {
                    AdventureGameState.Instance.MoveCameraInstantly = true;
                }
                // For entities other than the player, the sound is skipped if this door played it
                // within the last half second.
                louderDoor.PlayDoorSound(volume, !(entity is AdventurePlayer));
            }

            return true;
        }

        protected virtual bool Transport(MovingActor entity)
        {
            if (OtherDoor != null && entity != null)
            {
                entity.Room = OtherDoor.Room;
                entity.X = OtherDoor.X + OtherDoor.DoorEntityXOffset;
                // Lines up the entity's bottom with the partner door's bottom. For example, a door
                // at Y 100 with height 64 and an entity of height 48 gives Y 116, and
                // DoorEntityYOffset is then added.
                entity.Y = OtherDoor.Y + (OtherDoor.Height - entity.Height) + OtherDoor.DoorEntityYOffset;
                entity.ForceStartMoveX = OtherDoor.ForceStartMoveX;
                entity.ForceEndMoveX = OtherDoor.ForceEndMoveX;
                if (entity is AdventurePlayer)
                {
                    AdventureGameState.Instance.SetRoom(OtherDoor.Room, false);
                }
                return true;
            }
            // With no partner or no MovingActor nothing moves and no sound plays, yet Interact
            // still returns true.
            return false;
        }
    }
}
