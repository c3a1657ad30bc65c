namespace PixelEngine
{
    /// <summary>
    /// Looks up the text the engine shows in its own dialogs. The project has no translation
    /// table, so every text comes back as given.
    /// </summary>
    public static class TR
    {
        public static string T(string text)
        {
            return text;
        }
    }
}
