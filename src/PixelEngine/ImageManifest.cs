using System.Collections.Generic;

namespace PixelEngine
{
    /// <summary>
    /// The list of images, sprite sheets and fonts the game loads at start
    /// (Textures/ImageManifest.xml, read with XmlSerializer; see PixGame.LoadImageManifest).
    /// </summary>
    public class ImageManifest
    {
        /// <summary>
        /// Images loaded each from its own file.
        /// </summary>
        public List<ImageManifestEntry> Entries;

        public List<SpriteSheetManifest> SpriteSheets;
    }

    /// <summary>
    /// An image in its own file. The used size may be smaller than the texture, which can be
    /// padded.
    /// </summary>
    public class ImageManifestEntry
    {
        public string ImageName;
        public int UsedWidth;
        public int UsedHeight;
    }

    /// <summary>
    /// One texture holding many images (sprites), and the fonts drawn from them.
    /// </summary>
    public class SpriteSheetManifest
    {
        public string SpriteSheetName;

        /// <summary>
        /// Copied to PixGame.RequireReadableImages when the sheet is loaded.
        /// </summary>
        public bool RequireReadableImages;

        public List<SpriteManifestEntry> Sprites;

        public List<ImageManifestFont> Fonts;
    }

    /// <summary>
    /// An image cut from a sprite sheet: the rectangle at XOffset, YOffset of Width by Height.
    /// SpriteWidth and SpriteHeight give the animation frame size inside it (0 for a single
    /// frame), with its named animation sequences and coordinate sets.
    /// </summary>
    public class SpriteManifestEntry
    {
        public string ImageName;
        public int XOffset;
        public int YOffset;
        public int Width;
        public int Height;
        public int SpriteWidth;
        public int SpriteHeight;
        public List<PixAnimationSequence> Animations;
        public List<PixAnimationCoordinateSet> CoordinateSets;
    }
}
