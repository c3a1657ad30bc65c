/*
 * A container that the player or an actor opens and closes, with its own animation sequences,
 * sound and lock. Interact toggles between OpenContainer and CloseContainer. Opening places any
 * held item into the room, and closing takes the item back out. A locked container refuses to open
 * and says LockedText to the player.
 */
using PixelEngine;

namespace AdventureLib
{
    public class OpenableContainer : ItemContainer
    {
        public string OpenAnimationSequence { get; set; }
        public string ClosedAnimationSequence { get; set; }
        public string OpenCloseSound { get; set; }
        public bool Locked { get; set; }
        public string LockedText { get; set; }

        public override string ActionString => (Open ? "Close " : "Open ") + Name;

        /// <summary>
        /// Builds a two-frame animation from the image: frame 0 is closed and frame 1 is open. It
        /// runs the parameterless constructor first to set the sequence names and the sound.
        /// </summary>
        public OpenableContainer(string image) : this()
        {
            Animation = new PixAnimation(image);
            Animation.AddSequence("Closed", new[] {0});
            Animation.AddSequence("Open", new[] {1});
            LockedText = "It's locked.";
        }

        public OpenableContainer()
        {
            OpenAnimationSequence = "Open";
            ClosedAnimationSequence = "Closed";
            OpenCloseSound = "DefaultItem";
        }

        public override string GetItemInteractText(InventoryItem item)
        {
            if (!Open)
            {
                return null;
            }

            return "Put " + item.ShortName + " in " + ShortName;
        }

        /// <summary>
        /// Expects Animation to be assigned, since the sequence matching the current state is
        /// played on entry.
        /// </summary>
        public override void AddedToRoom()
        {
            base.AddedToRoom();
            Animation.PlaySequence(Open ? OpenAnimationSequence : ClosedAnimationSequence);
        }

        /// <summary>
        /// The player also hears LookAtString through the base call before the toggle.
        /// </summary>
        public override bool Interact(RoomObject entity)
        {
            if (!base.Interact(entity))
            {
                return false;
            }

            if (Open)
                CloseContainer(entity);
            else
                OpenContainer(entity);
            return true;
        }

        /// <summary>
        /// The held item is placed before Open becomes true; PlaceItem does not check the flag.
        /// </summary>
        public virtual bool OpenContainer(RoomObject entity)
        {
            if (Open)
                return false;
            if (Locked)
            {
                if (entity is AdventurePlayer)
                    AdventureGameState.Instance.Player.SayText(LockedText);
                return false;
            }

            Animation.PlaySequence(OpenAnimationSequence);
            if (Item != null)
            {
                PlaceItem();
            }

            PlaySound(OpenCloseSound);
            Open = true;
            return true;
        }

        public virtual bool CloseContainer(RoomObject entity)
        {
            if (!Open)
                return false;
            Animation.PlaySequence(ClosedAnimationSequence);
            if (Item != null)
            {
                // As when the container leaves the room, the item gets its own depth and priority
                // back, so opening again saves them and not the placed ones.
                Room.RemoveObject(Item);
                RestoreItemDepthAndPriority();
            }

            PlaySound(OpenCloseSound);
            Open = false;
            return true;
        }

        /// <summary>
        /// Trace: a closed container is opened by the first Interact. An open one is closed and
        /// then opened again by the second Interact, so it is open during the wait. After the
        /// delay, FinishInteractAction's Interact closes it.
        /// </summary>
        public override void StartInteraction()
        {
            Interact(Occupier);
            if (!Open)
            {
                Interact(Occupier);
            }

            if (Occupier.Animation.HasSequence("GestureBack"))
            {
                Occupier.Animation.PlaySequence("GestureBack");
            }

            // Duration lies between 0.75 and 1.25 times InteractSeconds.
            CurrentInteractSeconds = InteractSeconds * 0.75f + InteractSeconds * 0.5f * PixGame.Random.Next();
            DoBehaviorAction(FinishInteractAction, CurrentInteractSeconds);
        }
    }
}
