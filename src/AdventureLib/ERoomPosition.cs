namespace AdventureLib
{
    /// <summary>
    /// Where a new room sits next to an existing one.
    /// </summary>
    public enum ERoomPosition
    {
        Above,
        Below,
        ToLeft,
        ToRight,
    }
}
