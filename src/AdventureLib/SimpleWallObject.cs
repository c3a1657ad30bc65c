/*
 * A single-image object placed on the wall that collides.
 */
namespace AdventureLib
{
    public class SimpleWallObject : SimpleObject
    {
        public SimpleWallObject(string imageName) : base(imageName)
        {
            VerticalPlacement = EItemPlacement.Wall;
            CollisionEnabled = true;
            Depth = 0.9f;
        }
    }
}
