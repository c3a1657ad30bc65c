using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// Plays named sequences of frames from a sprite sheet. Frames are cells of FrameWidth by
    /// FrameHeight, numbered left to right and then top to bottom. The first sequence added plays
    /// until another is chosen.
    /// </summary>
    public class PixAnimation
    {
        private Dictionary<string, PixAnimationSequence> sequences = new Dictionary<string, PixAnimationSequence>();
        private float frameProgress;
        private bool finished;

        public PixImage SpriteSheetImage { get; set; }
        public int FrameWidth { get; private set; }
        public int FrameHeight { get; private set; }
        public PixAnimationSequence CurrentSequence { get; private set; }

        /// <summary>
        /// The position in the current sequence's Frames, not the sprite index itself.
        /// </summary>
        public int CurrentFrame { get; private set; }

        /// <summary>
        /// The sheet and the sequences that the image manifest gives this image name. Each
        /// animation gets its own copies of the sequences, so changing one leaves the others alone.
        /// </summary>
        public PixAnimation(string imageName) : this(PixGame.Instance.GetImage(imageName))
        {
            var manifestSequences = PixGame.Instance.GetAnimations(imageName);
            if (manifestSequences != null)
            {
                foreach (var sequence in manifestSequences)
                {
                    AddSequence(sequence.Duplicate());
                }
            }
        }

        /// <summary>
        /// Frames are the image's sprite size, or the whole image when it has none.
        /// </summary>
        public PixAnimation(PixImage image) : this(image, image.SpriteWidth > 0 ? image.SpriteWidth : image.Width, image.SpriteHeight > 0 ? image.SpriteHeight : image.Height)
        {
        }

        public PixAnimation(PixImage image, int frameWidth, int frameHeight)
        {
            SpriteSheetImage = image;
            FrameWidth = frameWidth;
            FrameHeight = frameHeight;
        }

        public void AddSequence(string name, int[] frames)
        {
            AddSequence(name, frames, 0, false);
        }

        public void AddSequence(string name, int[] frames, float animationSpeed)
        {
            AddSequence(name, frames, animationSpeed, true);
        }

        public void AddSequence(string name, int[] frames, float animationSpeed, bool loop)
        {
            AddSequence(name, frames, animationSpeed, loop, null);
        }

        public void AddSequence(string name, int[] frames, float animationSpeed, bool loop, System.Action frameAction)
        {
            AddSequence(new PixAnimationSequence { Name = name, Frames = frames, AnimationSpeed = animationSpeed, Loop = loop, FrameAction = frameAction });
        }

        /// <summary>
        /// Adding a sequence under a name that exists replaces it.
        /// </summary>
        public void AddSequence(PixAnimationSequence sequence)
        {
            sequences[sequence.Name] = sequence;
            if (CurrentSequence == null)
            {
                CurrentSequence = sequence;
            }
        }

        /// <summary>
        /// Adds newName as a left-right mirror of the existing sequence.
        /// </summary>
        public void AddSequenceMirrorX(string newName, string existingName)
        {
            var mirrored = DuplicateSequence(existingName);
            mirrored.Name = newName;
            mirrored.MirrorX = !mirrored.MirrorX;
            AddSequence(mirrored);
        }

        public PixAnimationSequence DuplicateSequence(string name)
        {
            return sequences[name].Duplicate();
        }

        public bool HasSequence(string name)
        {
            return sequences.ContainsKey(name);
        }

        public PixAnimationSequence GetSequence(string name)
        {
            return sequences[name];
        }

        public void PlaySequence(string name)
        {
            PlaySequence(name, 0, true);
        }

        /// <summary>
        /// Without restart, asking for the sequence that is already playing leaves it running.
        /// </summary>
        public void PlaySequence(string name, int startFrame, bool restart)
        {
            var sequence = sequences[name];
            if (!restart && sequence == CurrentSequence)
            {
                return;
            }

            CurrentSequence = sequence;
            CurrentFrame = startFrame;
            frameProgress = 0;
            finished = false;
        }

        public void SetFrame(int frame)
        {
            CurrentFrame = frame;
        }

        public void RandomizeFrame()
        {
            CurrentFrame = PixGame.Random.Next(CurrentSequence.Frames.Length);
        }

        /// <summary>
        /// The sprite index shown now.
        /// </summary>
        public int CurrentSpriteIndex
        {
            get { return CurrentSequence == null ? 0 : CurrentSequence.Frames[CurrentFrame]; }
        }

        public void Update(float secondsElapsed)
        {
            if (CurrentSequence == null || finished)
            {
                return;
            }

            var sequence = CurrentSequence;
            frameProgress += secondsElapsed * sequence.AnimationSpeed;
            // An action may start another sequence; the old one then stops advancing.
            while (frameProgress >= 1 && sequence == CurrentSequence && !finished)
            {
                frameProgress -= 1;
                if (CurrentFrame + 1 < sequence.Frames.Length)
                {
                    CurrentFrame++;
                }
                else if (sequence.Loop)
                {
                    CurrentFrame = 0;
                }
                else
                {
                    finished = true;
                    sequence.FinishAction?.Invoke();
                    break;
                }

                sequence.FrameAction?.Invoke();
            }
        }

        /// <summary>
        /// The world position of a point given in sprite pixels, for a frame drawn in bounds;
        /// a mirrored frame mirrors the point too.
        /// </summary>
        public Vector2 GetFramePixelPosition(Rectangle bounds, Point framePoint)
        {
            float x = CurrentSequence != null && CurrentSequence.MirrorX ? FrameWidth - 1 - framePoint.X : framePoint.X;
            return new Vector2(bounds.X + x * bounds.Width / FrameWidth, bounds.Y + framePoint.Y * bounds.Height / (float)FrameHeight);
        }

        public Rectangle GetFrameRectangle()
        {
            return GetFrameRectangle(SpriteSheetImage, FrameWidth, FrameHeight, CurrentSpriteIndex);
        }

        public static Rectangle GetFrameRectangle(PixImage image, int frameWidth, int frameHeight, int frame)
        {
            int columns = frameWidth > 0 ? image.Width / frameWidth : 1;
            if (columns < 1)
            {
                columns = 1;
            }

            return new Rectangle(frame % columns * frameWidth, frame / columns * frameHeight, frameWidth, frameHeight);
        }
    }
}
