using Microsoft.Xna.Framework.Media;

namespace PixelEngine
{
    /// <summary>
    /// A loaded music track, played through MediaPlayer.
    /// </summary>
    public class PixMusic
    {
        public string Name { get; private set; }

        public Song Music { get; private set; }

        public PixMusic(string name, Song music)
        {
            Name = name;
            Music = music;
        }
    }
}
