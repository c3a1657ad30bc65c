namespace Alone
{
    /// <summary>
    /// Imported with "using static" by the room files; they use none of its members, so it holds
    /// none.
    /// </summary>
    public static class Thing
    {
    }
}
