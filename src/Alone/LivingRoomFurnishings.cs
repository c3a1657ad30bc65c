/*
 * Furniture that holds a single item drawn at a fixed offset, plus a grandfather clock puzzle.
 * Table, DiningTable, EndTable, Chair, Cupboard and Shelves are all open from construction, so
 * items can be placed on them at once. Each replays its one-frame "Stand" sequence in AddedToGame
 * and gives its own "Put ... on/in" prompt built from the item's ShortName. EndTable turns its
 * collision off while holding something. The clock goes through locked, closed, open and stopped:
 * a ClockKey unlocks it, Interact opens it, and a second Interact stops the pendulum, awards an
 * achievement and ends the ticking that Bed checks.
 */
using PixelEngine;
using AdventureLib;
using System;

namespace Alone
{
    public class Table : ItemContainer
    {
        public Table() : base()
        {
            Animation = new PixAnimation(PixGame.Instance.GetImage("Table"), 26 * PixGame.PixelScale, 7 * PixGame.PixelScale);
            Animation.AddSequence("Stand", new int[]{0}, 0, false);
            // Open from the start, so nothing has to be opened before placing an item.
            Open = true;
            // A placed item sits 17 source pixels across and 1 down from the table's position,
            // multiplied by PixelScale.
            ItemXOffset = PixGame.PixelScale * 17;
            ItemYOffset = PixGame.PixelScale * 1;
        }

        public override string GetItemInteractText(InventoryItem item)
        {
            // For example, an item whose ShortName is "Vase" gives "Put Vase on table".
            return "Put " + item.ShortName + " on table";
        }

        public override void AddedToGame()
        {
            base.AddedToGame();
            Animation.PlaySequence("Stand");
        }
    }

    public class DiningTable : ItemContainer
    {
        public DiningTable() : base()
        {
            Animation = new PixAnimation(PixGame.Instance.GetImage("DiningTable"), 36 * PixGame.PixelScale, 8 * PixGame.PixelScale);
            Animation.AddSequence("Stand", new int[]{0}, 0, false);
            Open = true;
            ItemXOffset = PixGame.PixelScale * 25;
            ItemYOffset = PixGame.PixelScale * 1;
        }

        public override string GetItemInteractText(InventoryItem item)
        {
            return "Put " + item.ShortName + " on table";
        }

        public override void AddedToGame()
        {
            base.AddedToGame();
            Animation.PlaySequence("Stand");
        }
    }

    public class EndTable : ItemContainer
    {
        public EndTable() : base()
        {
            Animation = new PixAnimation(PixGame.Instance.GetImage("EndTable"), 15 * PixGame.PixelScale, 7 * PixGame.PixelScale);
            Animation.AddSequence("Stand", new int[]{0}, 0, false);
            Open = true;
            ItemXOffset = PixGame.PixelScale * 4;
            ItemYOffset = PixGame.PixelScale * 1;
        }

        public override string GetItemInteractText(InventoryItem item)
        {
            return "Put " + item.ShortName + " on table";
        }

        public override void AddedToGame()
        {
            base.AddedToGame();
            Animation.PlaySequence("Stand");
        }

        public override bool AddItem(InventoryItem item, bool force = true)
        {
            // Collision is turned off only when the base container actually takes the item. A
            // failed add leaves it as it was.
            if (base.AddItem(item, force))
            {
                CollisionEnabled = false;
                return true;
            }
            else
            {
                return false;
            }
        }

        public override bool RemoveItem(InventoryItem item, bool force)
        {
            // Collision comes back only when the item is really removed, matching AddItem.
            if (base.RemoveItem(item, force))
            {
                CollisionEnabled = true;
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    public class Chair : ItemContainer
    {
        public Chair() : base()
        {
            Animation = new PixAnimation(PixGame.Instance.GetImage("Chair"), 8 * PixGame.PixelScale, 12 * PixGame.PixelScale);
            Animation.AddSequence("Stand", new int[]{0}, 0, false);
            Open = true;
            ItemXOffset = PixGame.PixelScale * 1;
            ItemYOffset = PixGame.PixelScale * 7;
        }

        public override string GetItemInteractText(InventoryItem item)
        {
            return "Put " + item.ShortName + " on chair";
        }

        public override void AddedToGame()
        {
            base.AddedToGame();
            Animation.PlaySequence("Stand");
        }
    }

    public class GrandfatherClock : ItemContainer
    {
        /// <summary>
        /// True from construction until the pendulum is stopped in Interact. It is never set back
        /// to true here.
        /// </summary>
        public bool Ticking { get; private set; }

        /// <summary>
        /// Starts locked. Only a ClockKey clears it, and it is never set again.
        /// </summary>
        private bool locked = true;

        public override string ActionString
        {
            get
            {
                // A stopped clock offers no action. A ticking clock offers to open if closed, or
                // to stop the pendulum if open.
                if (!Ticking)
                {
                    return null;
                }
                else if (!Open)
                {
                    return "Open Grandfather Clock";
                }
                else
                {
                    return "Stop Pendulum";
                }
            }
        }

        public GrandfatherClock()
        {
            Animation = new PixAnimation(PixGame.Instance.GetImage("GrandfatherClock"), 14 * PixGame.PixelScale, 22 * PixGame.PixelScale);
            // Both ticking sequences call Tick on their two frames, one second per frame and
            // looping. Stopped is a single frame with no callback, so the sounds end with it.
            Animation.AddSequence("TickingClosed", new int[]{0, 1}, 1f, true, new Action(Tick));
            Animation.AddSequence("TickingOpen", new int[]{2, 3}, 1f, true, new Action(Tick));
            Animation.AddSequence("Stopped", new int[]{4}, 0, false);
            Open = false;
            Ticking = true;
            Animation.PlaySequence("TickingClosed");
        }

        private void Tick()
        {
            // CurrentFrame is the position within the playing sequence, not the sheet frame. So
            // position 0 plays "Tick" and position 1 plays "Tock" in either ticking sequence.
            if (Animation.CurrentFrame == 0)
            {
                PlaySound("Tick");
            }
            else
            {
                PlaySound("Tock");
            }
        }

        public override bool CanItemInteract(InventoryItem item)
        {
            // An item interaction is offered only while locked, and only for the key.
            return locked && item is ClockKey;
        }

        public override string GetItemInteractText(InventoryItem item)
        {
            if (locked && item is ClockKey)
            {
                return "Unlock Grandfather Clock";
            }
            else
            {
                return null;
            }
        }

        public override bool ItemInteract(InventoryItem item)
        {
            if (locked && item is ClockKey)
            {
                locked = false;
                PlaySound("Click");
                // The key is used up from the player's hand.
                InGame.Instance.Player.Item = null;
                InGame.Instance.Player.SayText("Unlocked!");
                return true;
            }
            else
            {
                return false;
            }
        }

        public override bool AddItem(InventoryItem item, bool force)
        {
            // Refuses every item, so this container never stores anything.
            return false;
        }

        public override bool Interact(RoomObject entity)
        {
            if (!(entity is AlonePlayer))
            {
                return false;
            }
            else if (!Ticking)
            {
                return false;
            }
            else
            {
                // If already open, this interaction stops the pendulum. It then sets Open back to
                // false, so the stopped frame stands for both.
                if (Open)
                {
                    if (AppStore.AchievementInterface != null)
                    {
                        AppStore.AchievementInterface.AwardAchievement("ClockStopped");
                    }
                    InGame.Instance.Player.SayText("Tick Tock no more!");
                    Animation.PlaySequence("Stopped");
                    Ticking = false;
                    Open = false;
                }
                else
                {
                    if (locked)
                    {
                        InGame.Instance.Player.SayText("It's locked.", 2f);
                        // A locked clock returns here without calling the base interaction.
                        return false;
                    }
                    PlaySound("Click");
                    Animation.PlaySequence("TickingOpen");
                    Open = true;
                }
                // Both successful branches end here and return whatever the base interaction
                // returns.
                return base.Interact(entity);
            }
        }

        public override void AddedToGame()
        {
            base.AddedToGame();
        }
    }

    public class Cupboard : ItemContainer
    {
        public Cupboard() : base()
        {
            Animation = new PixAnimation(PixGame.Instance.GetImage("Cupboard"), 13 * PixGame.PixelScale, 18 * PixGame.PixelScale);
            Animation.AddSequence("Stand", new int[]{0}, 0, false);
            // Like the tables, it starts open so items can go straight in.
            Open = true;
            ItemXOffset = PixGame.PixelScale * 2;
            ItemYOffset = PixGame.PixelScale * 12;
        }

        public override string GetItemInteractText(InventoryItem item)
        {
            return "Put " + item.ShortName + " in cupboard";
        }

        public override void AddedToGame()
        {
            base.AddedToGame();
            Animation.PlaySequence("Stand");
        }
    }

    public class Shelves : ItemContainer
    {
        public Shelves() : base()
        {
            Animation = new PixAnimation(PixGame.Instance.GetImage("Shelves"), 20 * PixGame.PixelScale, 18 * PixGame.PixelScale);
            Animation.AddSequence("Stand", new int[]{0}, 0, false);
            Open = true;
            // A placed item sits 5 source pixels across and 12 down, scaled by PixelScale.
            ItemXOffset = PixGame.PixelScale * 5;
            ItemYOffset = PixGame.PixelScale * 12;
        }

        public override string GetItemInteractText(InventoryItem item)
        {
            return "Put " + item.ShortName + " on Shelf";
        }

        public override void AddedToGame()
        {
            base.AddedToGame();
            Animation.PlaySequence("Stand");
        }
    }
}
