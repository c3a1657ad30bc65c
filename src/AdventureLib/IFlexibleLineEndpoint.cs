using Microsoft.Xna.Framework;

namespace AdventureLib
{
    /// <summary>
    /// An entity a FlexibleLine can be tied to.
    /// </summary>
    public interface IFlexibleLineEndpoint
    {
        /// <summary>
        /// Where the line attaches, relative to the entity's position.
        /// </summary>
        Vector2 LineOffset { get; }
    }
}
