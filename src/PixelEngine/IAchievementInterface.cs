namespace PixelEngine
{
    /// <summary>
    /// An online achievement service (AppStore.AchievementInterface).
    /// </summary>
    public interface IAchievementInterface
    {
        /// <summary>
        /// Awards the named achievement to the player.
        /// </summary>
        void AwardAchievement(string achievementName);
    }
}
