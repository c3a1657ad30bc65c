namespace AdventureLib
{
    /// <summary>
    /// One entry of an arcade hi-score table. A value type, so a table entry is changed in place
    /// and shifting the table copies entries.
    /// </summary>
    public struct HiScore
    {
        public string Name;
        public int Score;
        /// <summary>
        /// Set for a score the player made, clear for one an NPC posted.
        /// </summary>
        public bool IsPlayerScore;
    }
}
