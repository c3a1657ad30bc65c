using Microsoft.Xna.Framework;
using PixelEngine;

namespace AdventureLib
{
    /// <summary>
    /// Decorating-mode cursor that carries one room object and places it. It moves like the item
    /// cursor; the object follows on whole scaled pixels, standing on the middle floor line, on a
    /// stacking surface under the cursor, or, for a wall object, anywhere on the wall. "Item"
    /// places it, "CancelItem" gives it up; either way the item cursor comes back.
    /// </summary>
    public class ItemPlacer : RoomObject
    {
        /// <summary>
        /// The placer in the scene, or null.
        /// </summary>
        public static ItemPlacer ActivePlacer;

        private float moveSpeed = PixGame.PixelScale * 30;
        private RoomObject item;
        private bool returnOnCancel;
        private Room returnRoom;
        private float returnX;
        private float returnY;
        private RoomObject surface;

        public ItemPlacer()
        {
            Image = PixGame.Instance.GetImage("ItemCursor");
            IsLit = false;
            Depth = 0.05f;
            Color = PixColor.Yellow;
        }

        /// <summary>
        /// The object's drawn area, its whole size at its position, whatever hit box it uses.
        /// </summary>
        public static Rectangle GetBounds(RoomObject obj)
        {
            return new Rectangle((int) obj.X, (int) obj.Y, (int) obj.Width, (int) obj.Height);
        }

        /// <summary>
        /// Starts carrying item and joins the scene as the active placer. With returnOnCancel,
        /// cancelling puts the item back where it is now, in its room; otherwise a cancelled item
        /// is just let go. With startAtItem the placer moves onto the item; otherwise it stays
        /// where it is, in the room it has been given.
        /// </summary>
        public void PlaceItem(RoomObject item, bool returnOnCancel, bool startAtItem)
        {
            this.item = item;
            this.returnOnCancel = returnOnCancel;
            returnRoom = item.Room;
            returnX = item.X;
            returnY = item.Y;
            if (startAtItem)
            {
                Room = item.Room;
                MidX = item.MidX;
                MidY = item.MidY;
            }

            AdventureGameState.Instance.Scene.AddObject(this);
            ActivePlacer = this;
        }

        /// <summary>
        /// Called once the item has left its room: whatever stood on the item's top comes down to
        /// where the item's bottom was.
        /// </summary>
        public void HandleItemRemoval()
        {
            if (item.VerticalStackable != EItemStackable.Top && item.VerticalStackable != EItemStackable.Both)
            {
                return;
            }

            Rectangle itemBounds = GetBounds(item);
            foreach (RoomObject obj in item.Room.GetRoomObjects())
            {
                if (obj.BoundingBox.Bottom == item.VerticalStackY && GetBounds(obj).Intersects(itemBounds))
                {
                    obj.Y += itemBounds.Bottom - item.VerticalStackY;
                }
            }
        }

        public override void Update(float secondsElapsed)
        {
            // Same movement as the item cursor: it can't leave the rooms.
            var oldX = X;
            var oldY = Y;
            base.Update(secondsElapsed);
            var room = AdventureGameState.Instance.GetContainingRoom(this);
            if (room != null)
            {
                Room = room;
            }
            else
            {
                X = oldX;
                Y = oldY;
            }

            if (AdventureGameState.Instance.PopupCount == 0)
            {
                DX = PixGame.InputManager.GetAxis("MoveLeftRight") * moveSpeed;
                DY = -PixGame.InputManager.GetAxis("MoveUpDown") * moveSpeed;
            }

            if (PixGame.InputManager.IsDown("MoveAccel"))
            {
                DX *= 2;
                DY *= 2;
            }

            PositionItem();

            if (AdventureGameState.Instance.PopupCount > 0)
            {
                return;
            }

            if (PixGame.InputManager.WasClicked("Item"))
            {
                if (CanPlace())
                {
                    if (surface != null && surface.VerticalStackInFront)
                    {
                        item.Depth = surface.Depth - .01f;
                    }

                    Room.AddObject(item);
                    Finish();
                }
            }
            else if (PixGame.InputManager.WasClicked("CancelItem"))
            {
                if (returnOnCancel)
                {
                    item.X = returnX;
                    item.Y = returnY;
                    returnRoom.AddObject(item);
                }

                Finish();
            }
        }

        /// <summary>
        /// Centres the item on the placer, snapped to scaled pixels from the room's left and top
        /// edges, as rooms save positions. A wall object hangs at the placer's height; any other
        /// stands on the floor, or on the top of a surface the placer is over if the item can
        /// stack on one.
        /// </summary>
        private void PositionItem()
        {
            if (Room == null)
            {
                return;
            }

            item.Room = Room;
            item.X = Snap(MidX - item.Width / 2, Room.StartX);
            surface = null;
            if (item.VerticalPlacement == EItemPlacement.Wall)
            {
                item.Y = Snap(MidY - item.Height / 2, Room.StartY);
                return;
            }

            float bottom = Room.FloorMid;
            if (item.VerticalStackable == EItemStackable.Bottom || item.VerticalStackable == EItemStackable.Both)
            {
                foreach (RoomObject obj in Room.GetRoomObjects())
                {
                    if ((obj.VerticalStackable == EItemStackable.Top || obj.VerticalStackable == EItemStackable.Both) &&
                        GetBounds(obj).Contains((int) MidX, (int) MidY))
                    {
                        surface = obj;
                        bottom = obj.VerticalStackY;
                        break;
                    }
                }
            }

            item.Y = bottom - item.Height;
        }

        private static float Snap(float position, float start)
        {
            return start + (int) ((position - start) / PixGame.PixelScale) * PixGame.PixelScale;
        }

        /// <summary>
        /// The item must be placeable and lie within the room's walking range; a wall object may
        /// not hang over anything that keeps wall objects off.
        /// </summary>
        private bool CanPlace()
        {
            if (Room == null || !item.IsPlaceable || item.X < Room.StartMoveX || item.X + item.Width > Room.EndMoveX)
            {
                return false;
            }

            if (item.VerticalPlacement == EItemPlacement.Wall)
            {
                Rectangle itemBounds = GetBounds(item);
                foreach (RoomObject obj in Room.GetRoomObjects())
                {
                    if (!obj.CanPlaceWallObjectBehind && GetBounds(obj).Intersects(itemBounds))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Leaves the scene and hands back to the item cursor where the placer is.
        /// </summary>
        private void Finish()
        {
            AdventureGameState.Instance.Scene.RemoveObject(this);
            ActivePlacer = null;
            AdventureGameState.Instance.ShowItemCursor((int) MidX, (int) MidY);
        }

        /// <summary>
        /// Draws the carried item under the placer.
        /// </summary>
        public override void Draw()
        {
            if (Room != null)
            {
                DrawObject(item);
            }

            base.Draw();
        }
    }
}
