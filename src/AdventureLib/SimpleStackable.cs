/*
 * A single-image object that is stackable at the bottom and that collides.
 */
namespace AdventureLib
{
    public class SimpleStackable : SimpleObject
    {
        public SimpleStackable(string imageName) : base(imageName)
        {
            VerticalStackable = EItemStackable.Bottom;
            CollisionEnabled = true;
            Depth = 0.6f;
        }
    }
}
