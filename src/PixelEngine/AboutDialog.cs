namespace PixelEngine
{
    /// <summary>
    /// The "About" popup: the game's name and version in a nine-patch frame, with a button to
    /// close it. Its CloseAction runs when the button (or its "ContinueOrBack" input) is given.
    /// </summary>
    public class AboutDialog : InputDialog
    {
        /// <summary>
        /// Name of the image framing the dialog.
        /// </summary>
        public static string NinePatchImage;

        /// <summary>
        /// The text the dialog shows.
        /// </summary>
        public static string GameNameAndVersion;

        public AboutDialog()
            : base(PixGame.Instance.GetImage(NinePatchImage),
                new TextBlock(GameNameAndVersion) { HorizontalAlignment = EHorizontalAlignment.Center },
                new DialogInput[] { new DialogInput() { Text = TR.T("Close"), ButtonName = "ContinueOrBack", WaitForRelease = true, CloseOnInput = true } })
        {
        }
    }
}
