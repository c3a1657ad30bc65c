/*
 * An item container with a fixed image that starts open, so items show on it at once.
 */
using PixelEngine;

namespace AdventureLib
{
    public class SimpleItemContainer : ItemContainer
    {
        public SimpleItemContainer(string imageName)
        {
            Image = PixGame.Instance.GetImage(imageName);
            Open = true;
        }
    }
}
