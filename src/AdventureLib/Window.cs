/*
 * A Door used as a window that always moves an entity instantly to its partner. The first
 * interaction opens both this window and its partner, which must also be a Window, and moves no
 * one; later interactions climb through by way of Door.Interact. Without a partner it has no
 * action text and ignores interaction.
 */
using PixelEngine;

namespace AdventureLib
{
    public class Window : Door
    {
        public bool Open { get; set; }
        public override string ActionString {
            get {
                if (OtherDoor == null) return null;
                if (!Open) return "Open Window";
                return "Climb Through Window";
            } }

        public Window()
        {
            InstantTransport = true;
            DoorSound = "Ladder";
        }

        public override bool Interact(RoomObject entity)
        {
            if (OtherDoor == null) return false;
            if (!Open)
            {
                PlaySound("Click");
                OpenWindow();
                (OtherDoor as Window).OpenWindow();
                return false;
            }

            return base.Interact(entity);
        }

        public virtual void OpenWindow()
        {
            Open = true;
            Animation.PlaySequence("Open");
        }
    }
}
