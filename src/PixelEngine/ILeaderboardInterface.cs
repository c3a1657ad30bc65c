namespace PixelEngine
{
    /// <summary>
    /// An online leaderboard service (AppStore.LeaderboardInterface).
    /// </summary>
    public interface ILeaderboardInterface
    {
        /// <summary>
        /// The name the service shows for its leaderboards, used as a button label.
        /// </summary>
        string BoardName { get; }

        /// <summary>
        /// Posts a score to the named board.
        /// </summary>
        void SetScore(string boardName, int score);

        /// <summary>
        /// Shows the named board to the player.
        /// </summary>
        void ShowScores(string boardName);

        /// <summary>
        /// Called every frame.
        /// </summary>
        void Update(float secondsElapsed);
    }
}
