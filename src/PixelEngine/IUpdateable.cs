namespace PixelEngine
{
    /// <summary>
    /// Something the engine updates once a frame with the seconds elapsed since the last one.
    /// Inside namespace PixelEngine it takes the place of MonoGame's IUpdateable.
    /// </summary>
    public interface IUpdateable
    {
        void Update(float secondsElapsed);
    }
}
