/*
 * A cursor that the player moves around the rooms to pick an existing object and hand it to an
 * ItemPlacer. Each frame it moves and stays inside some room, reads movement input unless a popup
 * is open, and handles the browse, cancel and pick buttons. Picking removes the chosen object from
 * its room, focuses the camera on the new placer, and removes the cursor from the scene.
 */
using PixelEngine;

namespace AdventureLib
{
    public class ItemCursor : RoomObject
    {
        private float moveSpeed = PixGame.PixelScale * 30;

        public ItemCursor()
        {
            Image = PixGame.Instance.GetImage("ItemCursor");
            IsLit = false;
            Depth = 0.05f;
            Color = PixColor.Yellow;
        }

        private void Close()
        {
        }

        public override void Update(float secondsElapsed)
        {
            // The position is saved before moving so a step that leaves every room can be undone,
            // which keeps the cursor inside rooms.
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

            // While a popup is open, the velocity from the last input frame is kept and not
            // refreshed.
            if (AdventureGameState.Instance.PopupCount == 0)
            {
                DX = PixGame.InputManager.GetAxis("MoveLeftRight") * moveSpeed;
                DY = -PixGame.InputManager.GetAxis("MoveUpDown") * moveSpeed;
            }

            // Doubling applies only to the velocity just set from input, so a velocity kept while
            // a popup is open does not grow frame by frame.
            if (AdventureGameState.Instance.PopupCount == 0 && PixGame.InputManager.IsDown("MoveAccel"))
            {
                DX *= 2;
                DY *= 2;
            }

            if (PixGame.InputManager.WasClicked("ShowItemBrowser"))
            {
                AdventureGameState.Instance.ShowItemBrowser();
                return;
            }

            if (PixGame.InputManager.WasClicked("CancelItem") ||
                PixGame.InputManager.WasClicked("ShowItemCursor", this))
            {
                AdventureGameState.Instance.HideItemCursor();
                return;
            }

            // Picks the visible object, of a type the inventory marks as browseable, that overlaps
            // the cursor and lies closest to it; ties keep the first one found.
            if (PixGame.InputManager.WasClicked("Item") && Room != null)
            {
                RoomObject nearestItem = null;
                var minDistance = float.MaxValue;
                foreach (var entity in Room.GetRoomObjects())
                {
                    if (!entity.Visible)
                    {
                        continue;
                    }

                    if (BoundingBox.Intersects(entity.BoundingBox) &&
                        ItemInventory.Instance.IsBrowseable(entity.GetType()))
                    {
                        var distance = entity.GetDistance(this);
                        if (distance < minDistance)
                        {
                            minDistance = distance;
                            nearestItem = entity;
                        }
                    }
                }

                // The placer is given the object before the object leaves its room, and
                // HandleItemRemoval runs after that removal.
                if (nearestItem != null)
                {
                    var itemPlacer = new ItemPlacer();
                    itemPlacer.PlaceItem(nearestItem, true, true);
                    AdventureGameState.Instance.CameraFocusEntity = itemPlacer;
                    Room.RemoveObject(nearestItem);
                    itemPlacer.HandleItemRemoval();
                    AdventureGameState.Instance.Scene.RemoveObject(this);
                    AdventureGameState.Instance.ItemCursorIsVisible = false;
                }
            }
        }
    }
}
