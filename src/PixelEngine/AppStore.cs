namespace PixelEngine
{
    /// <summary>
    /// The settings of the store and device this build is for. This build is the Google Play
    /// build on a touch phone.
    /// </summary>
    public static class AppStore
    {
        public static EAppStore StoreType = EAppStore.GooglePlay;

        /// <summary>
        /// The game's id in the store: the Android package name.
        /// </summary>
        public static string AppID = "com.example.alone";

        /// <summary>
        /// The store id of the full game, shown when a trial player chooses to buy it.
        /// </summary>
        public static string UpsellAppID = "com.example.alone";

        /// <summary>
        /// A store for children only; the game then leaves out adult things.
        /// </summary>
        public static bool IsKidsOnly = false;

        /// <summary>
        /// The device has a mouse and keyboard: keys are mapped and prompts name keys. A phone
        /// has the touchscreen instead.
        /// </summary>
        public static bool HasMouse = false;

        /// <summary>
        /// The store page can be opened to rate the game.
        /// </summary>
        public static bool CanRateGame = true;

        /// <summary>
        /// The studio's page in the store can be opened.
        /// </summary>
        public static bool CanShowMoreGames = true;

        /// <summary>
        /// The game may offer to close itself.
        /// </summary>
        public static bool AllowsUserExit = true;

        /// <summary>
        /// The screen is a TV whose edges may be cut off, so the game keeps clear of them.
        /// </summary>
        public static bool NeedsTitleSafeArea = false;

        /// <summary>
        /// Links to web pages can be opened.
        /// </summary>
        public static bool CanOpenURLs = true;

        /// <summary>
        /// The online leaderboard service, or null when there is none.
        /// </summary>
        public static ILeaderboardInterface LeaderboardInterface;

        /// <summary>
        /// The online achievement service, or null when there is none.
        /// </summary>
        public static IAchievementInterface AchievementInterface;
    }
}
