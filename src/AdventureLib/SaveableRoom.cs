/*
 * Extends Room with saving and loading of placed items, light level and wall color, plus
 * recoloring of an editable backdrop. LoadRooms and SaveRooms walk every room in the game state
 * and call LoadState or SaveState on the saveable ones; RoomSaveState must be assigned before
 * either runs. Items are stored under the room's Name as comma-separated Type-x-y entries. The x
 * and y values are in scaled pixels from the room's left edge and top, and y marks the item's
 * bottom. The AddObject and RemoveObject overrides keep ItemInventory's available counts in step
 * with browseable items placed in rooms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Compression;
using Microsoft.Xna.Framework;
using PixelEngine;

namespace AdventureLib
{
    [Serializable]
    public class SaveableRoom: Room
    {
        public static IPixSaveState RoomSaveState { get; set; }
        public static bool SaveContents { get; set; }

        /// <summary>
        /// Loads the store, then each saveable room. Returns true if any room dropped items that
        /// landed on a door.
        /// </summary>
        public static bool LoadRooms()
        {
            RoomSaveState.Load();

            bool fixedItems = false;
            
            foreach (Room room in AdventureGameState.Instance.AllRooms)
            {
                if(room is SaveableRoom)
                {
                    if((room as SaveableRoom).LoadState())
                    {
                        fixedItems = true;
                    }
                }
            }

            return fixedItems;
        }

        public static void SaveRooms()
        {
            foreach (Room room in AdventureGameState.Instance.AllRooms)
            {
                if (room is SaveableRoom)
                {
                    (room as SaveableRoom).SaveState();
                }
            }
            // Rooms write their state only when SaveContents is set, and only then is the store
            // saved.
            if(SaveContents)
            {
                RoomSaveState.Save();
            }
        }

        public bool IsSaveable { get; set; }
        public bool BackgroundIsEditable { get; set; }


        public PixColor WallColor { get; set; }

        /// <summary>
        /// Also used as the assumed original wall color when the editable backdrop is set up.
        /// </summary>
        public static PixColor DefaultWallColor = new PixColor(113, 158, 99);

        /// <summary>
        /// Created in InitializeRoom only when BackgroundIsEditable is true at that moment.
        /// SetWallColor (with a changed color) and FillWallColorBehavior both need it.
        /// </summary>
        protected PixEditableImage editImage;
        private int imageYOffset;
        public SaveableRoom(string backdropName) : base(backdropName)
        {
            IsSaveable = true;
            LightLevel = 1;
            WallColor = DefaultWallColor;
        }

        public SaveableRoom(string zone, Rectangle roomRectangle, string backdropName) : base(zone, roomRectangle, backdropName)
        {
            IsSaveable = true;
            WallColor = DefaultWallColor;
        }

        public SaveableRoom(string zone, int startX, int startY, string backdropName) : base(zone, startX, startY, backdropName)
        {
            IsSaveable = true;
            WallColor = DefaultWallColor;
        }

        public override void InitializeRoom(string zone, Rectangle roomRectangle)
        {
            base.InitializeRoom(zone, roomRectangle);
            if (this.BackgroundIsEditable)
            {

                this.editImage = new PixEditableImage(this.backdrop.Image);
                // Computed in unscaled image pixels. Example: RoomHeight 768 at scale 8 is 96, so
                // an 80-pixel-tall image gives an offset of 16.
                this.imageYOffset = (RoomHeight / PixGame.PixelScale) - editImage.ImageHeight;


                // SetWallColor only recolors pixels matching the current WallColor. Resetting
                // WallColor to the default first makes it repaint the default-colored backdrop in
                // the stored color.
                PixColor wallColor = WallColor;
                WallColor = DefaultWallColor;
                this.SetWallColor(wallColor);
            }
        }

        /// <summary>
        /// Every pixel equal to WallColor becomes newColor. Every pixel equal to the 70% shade of
        /// WallColor becomes the 70% shade of newColor. The method returns early when the color is
        /// unchanged.
        /// </summary>
        public virtual void SetWallColor(PixColor newColor)
        {
            if(newColor == WallColor)
            {
                return;
            }

            PixColor oldDarkColor = this.WallColor * 0.7f;
            PixColor newDarkColor = newColor * 0.7f;
             
            for (int x = 0; x < this.editImage.ImageWidth; x++)
            {
                for (int y = 0; y < this.editImage.ImageHeight; y++)
                {
                    if(this.editImage.GetPixel(x, y) == this.WallColor)
                    {
                        this.editImage.SetPixel(x, y, newColor);
                    }
                    else if (this.editImage.GetPixel(x, y) == oldDarkColor)
                    {
                        this.editImage.SetPixel(x, y, newDarkColor);
                    }
                }
            }
            // The image data is uploaded once, after all pixels are changed.
            this.editImage.UpdateImageData();
            this.WallColor = newColor;
        }

        /// <summary>
        /// Coroutine form of SetWallColor. It freezes the player and clears the camera focus, then
        /// yields after more than 30 changed pixels, uploading each batch so the fill appears
        /// gradually. WallColor is updated only at the end, so matching uses the old color
        /// throughout. The player is unfrozen once the fill completes.
        /// </summary>
        public virtual IEnumerable FillWallColorBehavior(PixColor newColor)
        {
            AdventureGameState.Instance.Player.Freeze();
            AdventureGameState.Instance.CameraFocusEntity = null;
            PixColor oldDarkColor = this.WallColor * 0.7f;
            PixColor newDarkColor = newColor * 0.7f;
            int filledPixels = 0;
            for (int x = 0; x < this.editImage.ImageWidth; x++)
            {
                for (int y = 0; y < this.editImage.ImageHeight; y++)
                {
                    if (this.editImage.GetPixel(x, y) == this.WallColor)
                    {
                        this.editImage.SetPixel(x, y, newColor);
                        filledPixels++;
                    }
                    else if (this.editImage.GetPixel(x, y) == oldDarkColor)
                    {
                        this.editImage.SetPixel(x, y, newDarkColor);
                        filledPixels++;
                    }
                    // A batch is flushed once the 31st pixel has changed, and the count then
                    // restarts.
                    if (filledPixels > 30)
                    {
                        filledPixels = 0;
                        this.editImage.UpdateImageData();
                        yield return null;
                    }
                }
            }
            // Uploads the last partial batch.
            if (filledPixels > 0)
            {
                this.editImage.UpdateImageData();
            }
            this.WallColor = newColor;
            AdventureGameState.Instance.Player.Unfreeze();
            yield break;
        }

        public virtual bool CheckWallOverlap(Rectangle roomRectangle)
        {
            return true;
        }

        /// <summary>
        /// Does nothing unless IsSaveable is set. Each entry is rebuilt with Activator from the
        /// type that ItemInventory maps the name to, then placed through AddObject. Inventory items
        /// overlapping an empty container move into it. Light level and wall color are read
        /// afterwards. Returns true if any item was dropped for overlapping a door.
        /// </summary>
        public virtual bool LoadState()
        {
            if (!IsSaveable)
            {
                return false;
            }

            bool fixedItems = false;

            string itemString = null;
            RoomSaveState.TryGetString(Name, ref itemString);

            if(!string.IsNullOrEmpty(itemString))
            {
                string[] itemsToProcess = itemString.Split(',');
                foreach (string item in itemsToProcess)
                {                    
                    string[] itemData = item.Split('-');
                    string itemType = itemData[0];
                    int itemX = int.Parse(itemData[1]);
                    int itemYBottomOffset = int.Parse(itemData[2]);

                    RoomObject newObj = Activator.CreateInstance(ItemInventory.Instance.GetItemType(itemType)) as RoomObject;
                    // Converts to absolute pixels. Example: entry "Lamp-10-40" at scale 8 places
                    // the lamp 80 pixels right of StartX with its bottom at StartY + 320.
                    itemYBottomOffset = (int)(StartY + (itemYBottomOffset * PixGame.PixelScale));
                    this.AddObject(newObj, itemX * PixGame.PixelScale, itemYBottomOffset);
                    Rectangle itemBounds = ItemPlacer.GetBounds(newObj);
                    if(newObj is InventoryItem)
                    {
                        foreach(RoomObject roomObj in this.GetRoomObjects())
                        {
                            if(roomObj is ItemContainer)
                            {
                                ItemContainer container = roomObj as ItemContainer;
                                // Only an empty container accepts the item, and only the first one
                                // found that overlaps it by at least one scaled pixel in both
                                // width and height. The loop breaks right after RemoveObject,
                                // before the list enumeration continues.
                                if(container.Item == null)
                                {
                                    Rectangle intersect = Rectangle.Intersect(itemBounds, container.BoundingBox);
                                    if(intersect.Width >=PixGame.PixelScale && intersect.Height >= PixGame.PixelScale)
                                    {
                                        this.RemoveObject(newObj);
                                        container.AddItem(newObj as InventoryItem, true);
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // Items landing on a door are dropped so they cannot block it; one already put
                    // in a container has left the room.
                    foreach(Door door in Doors)
                    {
                        Rectangle intersect = Rectangle.Intersect(itemBounds, ItemPlacer.GetBounds(door));
                        if (intersect.Width >= PixGame.PixelScale && intersect.Height >= PixGame.PixelScale && !(newObj is InventoryItem && (newObj as InventoryItem).Container != null))
                        {
                            this.RemoveObject(newObj);
                            fixedItems = true;
                            break;
                        }
                    }

                }
            }

            //Find stacked objects:
            foreach (RoomObject obj in this.GetRoomObjects())
            {
                // For each object that can sit on top of another, this looks for any other object
                // whose bottom equals its VerticalStackY and whose box intersects its own. When
                // the top object asks to be in front, the base's Depth is set 0.01 below the top
                // object's Depth.
                if (obj.VerticalStackable == EItemStackable.Top || obj.VerticalStackable == EItemStackable.Both)
                {
                    foreach (RoomObject stackedBase in this.GetRoomObjects())
                    {
                        if (stackedBase != obj)
                        {
                           
                            if (stackedBase.BoundingBox.Bottom == obj.VerticalStackY)
                            {
                                if (stackedBase.BoundingBox.Intersects(obj.BoundingBox))
                                {
                                    if (obj.VerticalStackInFront)
                                    {
                                        stackedBase.Depth = obj.Depth - .01f;
                                    }
                                }
                            }
                        }
                    }
                }

            }

            float lightLevel = this.LightLevel;
            // Both stores are read in order into the same variable; the current LightLevel is kept
            // if neither has a value.
            RoomSaveState.TryGetFloat(Name + "LightLevel", ref lightLevel);
            PixSaveState.TryGetFloat(Name + "LightLevel", ref lightLevel);
            this.LightLevel = lightLevel;

            string wallColor = null;
            RoomSaveState.TryGetString(Name + "WallColor", ref wallColor);
            PixSaveState.TryGetString(Name + "WallColor", ref wallColor);

            // The wall color changes only if one of the stores held a value.
            if (wallColor != null )
            {
                SetWallColor(PixColor.Parse(wallColor));
            }

            return fixedItems;

        }

        /// <summary>
        /// Writes only when SaveContents is set. A closed container that holds a browseable item
        /// also writes that item at the container's own position, and LoadState's overlap test
        /// later puts it back into the container. When no entries exist, the key is deleted rather
        /// than left stale.
        /// </summary>
        public virtual void SaveState()
        {
            if(!IsSaveable)
            {
                return;
            }
            if(SaveContents)
            {
                string itemString = null;
                foreach (RoomObject roomObject in roomObjects)
                {
                    if (ItemInventory.Instance.IsBrowseable(roomObject.GetType()))
                    {
                        string itemType = roomObject.GetType().Name;
                        // Example at scale 8: X = StartX + 80 and a bottom edge at StartY + 320
                        // give "Type-10-40". Division truncates toward zero.
                        int xOffset = (int)((roomObject.X - StartX) / PixGame.PixelScale);
                        int yOffset = (int)((roomObject.Y + roomObject.Height - StartY) / PixGame.PixelScale);

                        if (itemString != null)
                        {
                            itemString += ",";
                        }
                        itemString += itemType + "-" + xOffset.ToString() + "-" + yOffset.ToString();

                        if (roomObject is ItemContainer)
                        {
                            ItemContainer container = roomObject as ItemContainer;

                            if (container.Open == false && container.Item != null && ItemInventory.Instance.IsBrowseable(container.Item.GetType()))
                            {
                                itemString += "," + container.Item.GetType().Name + "-" + xOffset.ToString() + "-" + yOffset.ToString();
                            }
                        }
                    }
                }
                if (string.IsNullOrEmpty(itemString))
                {
                    RoomSaveState.DeleteKey(Name);
                }
                else
                {
                    RoomSaveState.SetString(Name, itemString);
                }
            }
        }

        public override void AddObject(RoomObject roomObject, bool addToScene)
        {
            // Each browseable object placed in a room lowers its available count. RemoveObject
            // raises it again.
            base.AddObject(roomObject, addToScene);

            if (ItemInventory.Instance.IsBrowseable(roomObject.GetType()))
            {
                ItemInventory.Instance.DecrementAvailable(roomObject.GetType().Name);
            }
        }

        public override void RemoveObject(RoomObject roomObject, bool removeFromScene)
        {
            base.RemoveObject(roomObject, removeFromScene);

            if (ItemInventory.Instance.IsBrowseable(roomObject.GetType()))
            {
                ItemInventory.Instance.IncrementAvailable(roomObject.GetType().Name);
            }
        }

    }
}
