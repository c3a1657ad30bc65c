namespace PixelEngine
{
    /// <summary>
    /// Something the engine draws once a frame. Inside namespace PixelEngine it takes the place of
    /// MonoGame's IDrawable, which needs a GameTime.
    /// </summary>
    public interface IDrawable
    {
        void Draw();
    }
}
