namespace AdventureLib
{
    /// <summary>
    /// How an object takes part in stacking: Top means other objects can stand on its top,
    /// Bottom means it can stand on such a top, Both means either.
    /// </summary>
    public enum EItemStackable
    {
        None,
        Top,
        Bottom,
        Both,
    }
}
