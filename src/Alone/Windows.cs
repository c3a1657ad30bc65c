/*
 * Window objects that draw a second image layer matched to their own frame. OutsideWindow and
 * InsideWindow take the frame index from their current sequence and draw the same frame of a
 * background sheet at a depth 0.001 lower. The outside one uses a white tint, and the inside one
 * uses the sky colour scaled by the room's light level. SideWindow opens on its first interaction,
 * and after that each interaction moves the entity to the other side and reassigns its room from
 * the new position.
 */
using AdventureLib;
using Microsoft.Xna.Framework;
using PixelEngine;

namespace Alone
{
    public class OutsideWindow : Window
    {
        private PixImage backgroundImage;

        public OutsideWindow()
        {
            PixImage image = PixGame.Instance.GetImage("Window");
            // The sheet holds two frames side by side, so each frame is half the image's width.
            Animation = new PixAnimation(image, image.Width / 2, image.Height);
            Animation.AddSequence("Closed", new int[]{0}, 0, false);
            Animation.AddSequence("Open", new int[]{1}, 0, false);
            backgroundImage = PixGame.Instance.GetImage("WindowOutsideLight");
        }

        public override void Draw()
        {
            base.Draw();
            // Using the window's own sequence frame keeps the background frame in step with the
            // closed or open frame.
            Rectangle rect = PixAnimation.GetFrameRectangle(backgroundImage, backgroundImage.SpriteWidth, backgroundImage.SpriteHeight, Animation.CurrentSequence.Frames[Animation.CurrentFrame]);
            graphicsContext.DrawImage(backgroundImage, X, Y, Depth - 0.001f, ref rect, PixColor.White);
        }
    }

    public class InsideWindow : Window
    {
        private PixImage backgroundImage;

        public InsideWindow()
        {
            Animation = new PixAnimation("Window");
            Animation.AddSequence("Closed", new int[]{0}, 0, false);
            Animation.AddSequence("Open", new int[]{1}, 0, false);
            backgroundImage = PixGame.Instance.GetImage("WindowBackgroundSky");
        }

        public override void Draw()
        {
            base.Draw();
            Rectangle rect = PixAnimation.GetFrameRectangle(backgroundImage, backgroundImage.SpriteWidth, backgroundImage.SpriteHeight, Animation.CurrentSequence.Frames[Animation.CurrentFrame]);
            // The tint is the sky colour at the window's vertical middle times the room's light
            // level, so a darker room dims the view.
            Scene.DrawImage(backgroundImage, X, Y, Depth - 0.001f, ref rect, InGame.Instance.GetSkyColor(MidY) * Room.LightLevel);
        }
    }

    public class SideWindow : InteractableEntity
    {
        public bool Open { get; set; }

        public override string ActionString
        {
            get { return Open ? "Climb Through Window" : "Open Window"; }
        }

        public SideWindow()
        {
            Animation = new PixAnimation(PixGame.Instance.GetImage("SideWindow"));
            Animation.AddSequence("Closed", new int[]{0}, 0, false);
            Animation.AddSequence("Open", new int[]{1}, 0, false);
            Open = false;
        }

        public override bool Interact(RoomObject entity)
        {
            if (Open)
            {
                // An entity left of the middle lands at the right edge, otherwise with its right
                // edge at MidX. Example: with the window X at 100, width 20, and an 8-wide entity,
                // X 90 becomes 120 and X 115 becomes 102.
                if (entity.X < MidX)
                {
                    entity.X = BoundingBox.Right;
                }
                else
                {
                    entity.X = MidX - entity.Width;
                }
                // The room is worked out again from the new position, so crossing the window can
                // move the entity into another room.
                entity.Room = InGame.Instance.GetContainingRoom(entity);
                PlaySound("Ladder");
            }
            else
            {
                PlaySound("Click");
                Animation.PlaySequence("Open");
                Open = true;
            }
            return true;
        }
    }
}
