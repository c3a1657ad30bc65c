using PixelEngine;

namespace RalraLix.IO
{
    /// <summary>
    /// Holds one editor tool element on a dark, partly see-through background
    /// (EditorGameState.UIBackgroundAlpha), so it stays readable over the level.
    /// </summary>
    public class EditorPanel : UIElementWrapper
    {
        public EditorPanel()
        {
            BackgroundColor = new PixColor(0f, 0f, 0f, EditorGameState.UIBackgroundAlpha);
        }
    }
}
