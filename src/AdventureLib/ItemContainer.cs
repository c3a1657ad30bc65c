/*
 * A room object that holds at most one inventory item and shows it on top of itself while open.
 * AddItem checks size, the item's own rule and the open state, then PlaceItem positions the item
 * and adds it to the room. PlaceItem saves the item's depth and collision priority, and
 * RestoreItemDepthAndPriority hands them back whenever the item leaves the room. A closed
 * container can hold an item only through a forced add, and that item stays out of the room until
 * the container is opened.
 */
using System;
using PixelEngine;

namespace AdventureLib
{
    public class ItemContainer : InteractableEntity
    {
        /// <summary>
        /// The item's depth and collision priority from before PlaceItem, kept so they can be
        /// restored when the item leaves the room.
        /// </summary>
        private float oldItemDepth;
        private float oldItemCollisionPriority;
        private int maxItemWidth;

        public virtual bool Open { get; set; }

        // Item in this container
        public InventoryItem Item { get; set; }
        public virtual float ItemXOffset { get; set; }
        public virtual float ItemYOffset { get; set; }
        public float ItemDepthOffset { get; set; }
        public bool CenterItemX { get; set; }
        public Action OnAddItem { get; set; }
        public bool AcceptsItems { get; set; }

        /// <summary>
        /// Zero or less means "use the default", which is the container width minus two pixel-scale
        /// units; for example, a width of 40 at a PixelScale of 2 gives 36.
        /// </summary>
        public int MaxItemWidth
        {
            get { return maxItemWidth > 0 ? maxItemWidth : (int) (Width - PixGame.PixelScale * 2); }
            set { maxItemWidth = value; }
        }

        public int MaxItemHeight { get; set; }

        public ItemContainer()
        {
            Open = false;
            AcceptsItems = true;
            ItemYOffset = PixGame.PixelScale;
            CenterItemX = true;
            MaxItemHeight = PixGame.PixelScale * 20;
            ItemDepthOffset = -0.001f;
        }

        /// <summary>
        /// Offers item placement only when the container is open, accepts items and is empty.
        /// </summary>
        public override bool CanItemInteract(InventoryItem item)
        {
            return Open && AcceptsItems && Item == null;
        }

        public override string GetItemInteractText(InventoryItem item)
        {
            return "Place " + item.Name;
        }

        /// <summary>
        /// A player placement is unforced, so the size limits and the item's CanPutInContainer
        /// check both apply.
        /// </summary>
        public override bool ItemInteract(InventoryItem item)
        {
            if (!base.ItemInteract(item))
            {
                return false;
            }

            return AddItem(item, false);
        }

        /// <summary>
        /// A forced add skips the size and CanPutInContainer checks but still fails if an item is
        /// already held.
        /// </summary>
        public virtual bool AddItem(InventoryItem item, bool force = true)
        {
            if (Item != null)
            {
                return false;
            }

            if (!force)
            {
                if (item.Width > MaxItemWidth || item.Height > MaxItemHeight)
                {
                    AdventureGameState.Instance.Player.SayText("That won't fit!");
                    return false;
                }
            }

            if (!force && !item.CanPutInContainer(this))
            {
                return false;
            }

            // When closed, a forced item is linked to the container and its room but not added to
            // the room, so it stays hidden until OpenContainer or AddedToRoom places it.
            if (!Open)
            {
                if (force)
                {
                    Item = item;
                    Item.Container = this;
                    Item.Room = Room;
                    return true;
                }

                return false;
            }

            // If the item is in the player's hand, the hand is emptied and the item's sound plays
            // before the item is placed.
            if (AdventureGameState.Instance.Player != null && AdventureGameState.Instance.Player.Item == item)
            {
                AdventureGameState.Instance.Player.Item = null;
                PixGame.Instance.PlaySound(item.Sound);
            }

            Item = item;
            PlaceItem();
            if (OnAddItem != null)
            {
                OnAddItem();
            }

            return true;
        }


        /// <summary>
        /// Succeeds when open or forced. It takes the held item out of the room, restores its depth
        /// and priority, and unlinks it from the container.
        /// </summary>
        public virtual bool RemoveItem(InventoryItem item, bool force)
        {
            if (Open | force)
            {
                Room.RemoveObject(Item);
                RestoreItemDepthAndPriority();
                Item.Container = null;
                Item = null;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stops gravity and motion so the item stays on the container. It saves, then sets, a
        /// depth just below the container's and a collision priority 0.01 above it, before
        /// positioning the item and adding it to the room.
        /// </summary>
        protected virtual void PlaceItem()
        {
            Item.Container = this;
            Item.Room = Room;
            Item.Gravity = 0f;
            Item.DX = 0f;
            Item.DY = 0f;
            oldItemDepth = Item.Depth;
            Item.Depth = Depth + ItemDepthOffset;
            oldItemCollisionPriority = Item.CollisionPriority;
            Item.CollisionPriority = CollisionPriority + 0.01f;
            CenterItem();
            Room.AddObject(Item);
        }

        /// <summary>
        /// Gives the item back the depth and priority that PlaceItem saved.
        /// </summary>
        protected void RestoreItemDepthAndPriority()
        {
            Item.Depth = oldItemDepth;
            Item.CollisionPriority = oldItemCollisionPriority;
        }

        /// <summary>
        /// Centring applies only while ItemXOffset is zero. Example: a container at X 100 and width
        /// 40 holding an item 10 wide puts the item at X 115. The Y step puts the item's bottom
        /// edge on the container's top edge, then shifts it down by ItemYOffset.
        /// </summary>
        protected virtual void CenterItem()
        {
            if (CenterItemX && ItemXOffset == 0f)
            {
                Item.X = X + (Width - Item.Width) / 2f;
            }
            else
            {
                Item.X = X + ItemXOffset;
            }

            Item.Y = Y - Item.Height + ItemYOffset;
        }

        public override void AddedToRoom()
        {
            base.AddedToRoom();
            // Put item in room if there's one and we're open
            if (Open && Item != null)
            {
                PlaceItem();
            }
        }

        public override void RemovedFromRoom()
        {
            base.RemovedFromRoom();
            // Only an open container has its item in the room, so only then is it removed with it.
            // Its own depth and priority come back, so the next PlaceItem saves them again.
            if (Open && Item != null)
            {
                Room.RemoveObject(Item, true);
                RestoreItemDepthAndPriority();
            }
        }
    }
}
