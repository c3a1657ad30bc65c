using System;
using System.Collections.Generic;
using PixelEngine;

namespace AdventureLib
{
    /// <summary>
    /// Popup menu of the objects in storage, each with its count. Choosing one takes a new object
    /// of that type to an ItemPlacer at the item cursor, which the decorating mode has shown.
    /// </summary>
    public class ItemBrowser : GameMenu, IPopupDialog
    {
        public ItemBrowser()
        {
            HorizontalAlignment = EHorizontalAlignment.Center;
            VerticalAlignment = EVerticalAlignment.Center;
            HorizontalPadding = PixGame.PixelScale * 2;
            VerticalPadding = PixGame.PixelScale;
            ExitAction = () => AdventureGameState.Instance.ClosePopup();
        }

        /// <summary>
        /// Lists storage afresh each time the browser is shown, with a last item to go back.
        /// </summary>
        public void Opened()
        {
            var items = new List<GameMenuItem>();
            foreach (string name in ItemInventory.Instance.ItemNames)
            {
                int count = ItemInventory.Instance.GetAvailable(name);
                if (count > 0)
                {
                    string itemName = name;
                    items.Add(new GameMenuItem()
                    {
                        Name = name + " x" + count,
                        ExitOnSelect = true,
                        SelectAction = () => StartPlacing(itemName)
                    });
                }
            }

            items.Add(new GameMenuItem()
            {
                Name = "Back",
                ExitOnSelect = true
            });
            SetMenuItems(items, 0);
        }

        /// <summary>
        /// The placer starts where the cursor was and takes over from it; the object leaves
        /// storage only once it is placed in a room.
        /// </summary>
        private void StartPlacing(string name)
        {
            RoomObject cursor = AdventureGameState.Instance.CameraFocusEntity;
            var item = Activator.CreateInstance(ItemInventory.Instance.GetItemType(name)) as RoomObject;
            var itemPlacer = new ItemPlacer();
            itemPlacer.Room = cursor.Room;
            itemPlacer.MidX = cursor.MidX;
            itemPlacer.MidY = cursor.MidY;
            AdventureGameState.Instance.HideItemCursor();
            itemPlacer.PlaceItem(item, false, false);
            AdventureGameState.Instance.CameraFocusEntity = itemPlacer;
        }
    }
}
