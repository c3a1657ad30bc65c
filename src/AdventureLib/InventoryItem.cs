using System.Text;
using PixelEngine;

namespace AdventureLib
{
    /// <summary>
    /// An item the player or an actor can carry, one at a time: picked up from a room or an open
    /// container, used on things, put in containers and dropped back into a room, where it falls
    /// and bounces. While carried it is in no room and no scene; only the holder's Item refers to
    /// it.
    /// </summary>
    public class InventoryItem : MovingRoomObject
    {
        /// <summary>
        /// Added to each new item's depth, then raised a little, so that overlapping items always
        /// draw in the same order. Reset when an AdventureGameState is created.
        /// </summary>
        public static float DepthOffset;

        /// <summary>
        /// The gravity the item falls with. A container sets the item's gravity to 0 to hold it in
        /// place, so dropping puts this back.
        /// </summary>
        private float fallGravity;

        /// <summary>
        /// The container holding the item, or null.
        /// </summary>
        public ItemContainer Container { get; set; }

        /// <summary>
        /// Played when the item is picked up, put in a container, or hits the floor or a wall.
        /// </summary>
        public string Sound { get; set; }

        public bool IsNamePlural { get; set; }

        /// <summary>
        /// Whether a plural name counts several things ("these pyjamas") rather than one mass
        /// ("this ice cream").
        /// </summary>
        public bool IsDivisible { get; set; }

        /// <summary>
        /// Whether wandering actors may take the item.
        /// </summary>
        public bool NPCCanPickup { get; set; }

        /// <summary>
        /// Whether the holder is offered to drop the item.
        /// </summary>
        public bool CanDrop { get; set; }

        /// <summary>
        /// Whether the item, while held, can be used on things.
        /// </summary>
        public bool IsInteractable { get; set; }

        /// <summary>
        /// Whether the item, while lying in a room, can have a held item used on it.
        /// </summary>
        public bool IsItemInteractable { get; set; }

        /// <summary>
        /// "an" before a name starting with a vowel, else "a".
        /// </summary>
        public string IndefiniteArticle
        {
            get { return !string.IsNullOrEmpty(Name) && "AEIOUaeiou".IndexOf(Name[0]) >= 0 ? "an" : "a"; }
        }

        public InventoryItem()
        {
            SetCollisionGroup("InventoryItem");
            Sound = "DefaultItem";
            IsDivisible = true;
            NPCCanPickup = true;
            CanDrop = true;
            IsInteractable = true;
            IsItemInteractable = true;
            // In front of furniture (0.55), behind the actors.
            Depth = 0.35f + DepthOffset;
            DepthOffset += 0.0001f;
            fallGravity = Gravity;
        }

        public InventoryItem(string imageName) : this()
        {
            Image = PixGame.Instance.GetImage(imageName);
        }

        /// <summary>
        /// An item in a closed container can't be taken.
        /// </summary>
        public virtual bool CanPickup()
        {
            return Container == null || Container.Open;
        }

        public bool CanPutInContainer(ItemContainer container)
        {
            return container.AcceptsItems;
        }

        /// <summary>
        /// Takes the item out of its container or room for actor to hold, and returns it; returns
        /// null when its container is closed. The caller stores the item as the holder's Item.
        /// </summary>
        public virtual InventoryItem Pickup(PixEntity actor, bool playSound)
        {
            if (Container != null)
            {
                if (!Container.RemoveItem(this, false))
                {
                    return null;
                }
            }
            else
            {
                Room.RemoveObject(this);
            }

            DX = 0f;
            DY = 0f;
            if (playSound)
            {
                PlaySound(Sound);
            }

            return this;
        }

        /// <summary>
        /// Drops the item from the middle of actor into actor's room, so it falls to the floor.
        /// With useMomentum it keeps the actor's velocity, sliding on in the way the actor moved.
        /// </summary>
        public bool Drop(PixEntity actor, bool useMomentum)
        {
            if (!Drop(actor.MidX - Width / 2, actor.MidY - Height / 2, ((RoomObject) actor).Room))
            {
                return false;
            }

            // Set after joining the scene, which clears the velocity.
            if (useMomentum)
            {
                DX = actor.DX;
                DY = actor.DY;
            }

            return true;
        }

        /// <summary>
        /// Puts the item at x, y in room, where it falls to the room's floor.
        /// </summary>
        public virtual bool Drop(float x, float y, Room room)
        {
            X = x;
            Y = y;
            Gravity = fallGravity;
            room.AddObject(this);
            return true;
        }

        public void AppendTakeActionString(StringBuilder actionSB)
        {
            actionSB.Append("Pick Up ").Append(ShortName);
        }

        public void AppendDropActionString(StringBuilder actionSB)
        {
            actionSB.Append("Drop ").Append(ShortName);
        }

        /// <summary>
        /// Sets SrcRectangle to the current animation frame; the item must have an Animation.
        /// </summary>
        public void GetSrcRectangleFromAnimation()
        {
            SrcRectangle = Animation.GetFrameRectangle();
        }

        /// <summary>
        /// Bounces and wall hits sound like the item.
        /// </summary>
        public override void Hit()
        {
            Hit(Speed, Sound);
        }
    }
}
