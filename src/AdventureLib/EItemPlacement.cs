namespace AdventureLib
{
    /// <summary>
    /// Where an object is placed in a room: standing on the middle floor line, or hung on the wall.
    /// </summary>
    public enum EItemPlacement
    {
        FloorMid,
        Wall,
    }
}
