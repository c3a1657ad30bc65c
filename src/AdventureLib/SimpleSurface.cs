/*
 * A single-image object that is stackable on top and that collides.
 */
namespace AdventureLib
{
    public class SimpleSurface : SimpleObject
    {
        public SimpleSurface(string imageName) : base(imageName)
        {
            VerticalStackable = EItemStackable.Top;
            CollisionEnabled = true;
        }
    }
}
