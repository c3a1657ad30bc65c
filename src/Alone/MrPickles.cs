/*
 * Models the dog as an item container that drools by default, takes a steak to keep busy, and can
 * be silenced while Howling by covering its house with a raincoat, which removes the dog from its
 * room. Interact and GetItemInteractText read the Covered, Howling and Eating flags. Update
 * replays the howl on a random timer while Howling and not Covered.
 */
using System;

using PixelEngine;
using AdventureLib;

namespace Alone
{
    public class MrPickles : ItemContainer
    {
        public static MrPickles Instance { get; private set; }

        public MrPickles()
        {
            Instance = this;

            Animation = new PixAnimation("Dog");

            Animation.AddSequence("Drool", new int[] { 0, 1, 1, 0, 1, 0, 0, 0, 1 }, .6f, true);
            Animation.AddSequence("Howl", new int[] { 2 }, 1, false);

            // Open lets the container accept items given to it.
            Open = true;

            Depth = .94f;

            ItemYOffset = PixGame.PixelScale * 10;

            ActionString = "Pet Mr. Pickles";

            Animation.PlaySequence("Drool");
        }

        public bool Eating { get; set; }
        public bool Howling { get; set; }
        public bool Covered { get; set; }

        public override bool Interact(RoomObject entity)
        {
            base.Interact(entity);

            // Only the player gets a reply; any other entity gets false after the base
            // interaction. For the player, Covered takes precedence over Howling, then Eating,
            // then a bark.
            if (!(entity is AlonePlayer))
                return false;

            if (Covered)
                InGame.Instance.Player.SayText("Mr. Pickles has finally\nstopped howling now\nthat he can't see the moon.");
            else if (Howling)
                InGame.Instance.Player.SayText("He's howling at the moon.\nIt isn't even full...");
            else if (Eating)
                InGame.Instance.Player.SayText("He's busy eating.", 2);
            else
            {
                PlaySound("DogBark");
                InGame.Instance.Player.SayText("I don't think he likes me...", 2);
            }

            return true;
        }

        /// <summary>
        /// A raincoat gets the cover text while he is howling. Any item gets the give text unless
        /// he is eating and not howling, in which case null is returned.
        /// </summary>
        public override string GetItemInteractText(InventoryItem item)
        {
            if (Howling && item is RainCoat)
                return "Cover Dog House with " + item.Name;

            if (!Eating || Howling)
                return "Give " + item.Name + " to Dog";

            return null;
        }

        /// <summary>
        /// The raincoat is not stored: the dog leaves the room, the dog house shows its covered
        /// look and the player's hands are emptied.
        /// </summary>
        public override bool AddItem(InventoryItem item, bool force)
        {
            if (Howling && item is RainCoat)
            {
                Covered = true;

                Room.RemoveObject(this);
                DogHouse.Instance.Animation.PlaySequence("Covered");

                InGame.Instance.Player.Item = null;

                if (AppStore.AchievementInterface != null)
                    AppStore.AchievementInterface.AwardAchievement("DogQuiet");

                InGame.Instance.Player.SayText("G'night Mr. Pickles!");

                return true;
            }

            if (item is Steak)
            {
                // The steak is forced in, placed at depth .93 against the dog's .94, and taken out
                // of collisions.
                base.AddItem(item, true);

                item.Depth = .93f;
                item.CollisionEnabled = false;

                Eating = true;

                InGame.Instance.Player.SayText("That should keep him busy!");

                return true;
            }

            // Anything else is refused with a line from the player.
            InGame.Instance.Player.SayText("Why would I do that?!", 2);

            return false;
        }

        /// <summary>
        /// Starting at zero means the first howl plays on the first Update after Howling turns on.
        /// After each howl the wait is 2 plus a random draw, so a draw of 3 gives 5 seconds.
        /// </summary>
        public float secondsUntilHowl = 0;

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);

            if (Howling && !Covered)
            {
                secondsUntilHowl -= secondsElapsed;

                if (secondsUntilHowl < 0)
                {
                    Animation.PlaySequence("Howl", 0, true);
                    PlaySound("DogHowl");

                    secondsUntilHowl = 2 + PixGame.Random.Next(4);
                }
            }
        }
    }
}
