namespace PixelEngine
{
    /// <summary>
    /// An object that wants to hear when another object's pixels overlap its own.
    /// </summary>
    public interface ICollisionReceiver
    {
        void Collide(Pix2DCollidableObject other);
    }
}
