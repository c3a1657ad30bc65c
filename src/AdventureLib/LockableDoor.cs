/*
 * A door that can be locked and opened with a named key item. Its OpenAction refuses entry while
 * locked, and for the player it also plays the locked sound and shows the locked message. Using an
 * item whose name equals Key unlocks the door and clears the player's held item. When
 * SaveStateName is set, the unlocked state is stored, and AddedToGame reads it back.
 */
using PixelEngine;
using Microsoft.Xna.Framework;

namespace AdventureLib
{
    public class LockableDoor : Door
    {
        public string Key { get; set; }
        public bool Locked { get; set; }
        public string SaveStateName { get; set; } = null;
        public string LockUnlockSound { get; set; }

        public LockableDoor()
        {
            OpenAction = Open;
            LockUnlockSound = "DoorUnlock";
        }

        public override void AddedToGame()
        {
            base.AddedToGame();
            // A saved value overrides the constructor's default, such as the initial lock in
            // LockedDoor.
            if (!string.IsNullOrEmpty(SaveStateName) && PixSaveState.HasKey(SaveStateName))
            {
                Locked = PixSaveState.GetBool(SaveStateName);
            }
        }

        private bool Open(PixEntity entity)
        {
            if (entity is AdventurePlayer)
            {
                if (Locked)
                {
                    PlaySound(LockedSound);
                    AdventureGameState.Instance.Player.SayText(LockedString);
                    return false;
                }
                return true;
            }
            // Entities other than the player are blocked silently while the door is locked.
            return !Locked;
        }

        public override bool CanItemInteract(InventoryItem item)
        {
            // Needs an exact name match; the check does not depend on whether the door is locked.
            return item.Name == Key;
        }

        public override string GetItemInteractText(InventoryItem item)
        {
            return "Unlock Door with " + item.Name;
        }

        public override bool ItemInteract(InventoryItem item)
        {
            // When the base refuses, nothing is unlocked and the item is kept.
            if (!base.ItemInteract(item))
            {
                return false;
            }
            AdventureGameState.Instance.Player.Item = null;
            Locked = false;
            if (!string.IsNullOrEmpty(SaveStateName))
            {
                PixSaveState.SetBool(SaveStateName, false);
            }
            PixGame.Instance.PlaySound(LockUnlockSound, Volume);
            return true;
        }
    }
}
