using System;
using System.Xml.Serialization;

namespace PixelEngine
{
    /// <summary>
    /// A named run of frame indices into a sprite sheet, played at AnimationSpeed frames per second
    /// (0 holds the first frame). Sequences can come from the image manifest, so the data members
    /// are plain serializable fields.
    /// </summary>
    public class PixAnimationSequence
    {
        public string Name;
        public int[] Frames;
        public float AnimationSpeed;
        public bool Loop;

        /// <summary>
        /// Drawn flipped left to right.
        /// </summary>
        public bool MirrorX;

        /// <summary>
        /// Runs each time the sequence moves on to another frame.
        /// </summary>
        [XmlIgnore]
        public Action FrameAction;

        /// <summary>
        /// Runs once when a sequence that does not loop has shown its last frame.
        /// </summary>
        [XmlIgnore]
        public Action FinishAction;

        public PixAnimationSequence Duplicate()
        {
            var copy = (PixAnimationSequence)MemberwiseClone();
            copy.Frames = (int[])Frames.Clone();
            return copy;
        }
    }
}
