using System;

namespace PixelEngine
{
    /// <summary>
    /// One choice of an InputDialog: a button labelled Text that answers to the input ButtonName,
    /// from touch or from that input's keys and gamepad buttons.
    /// </summary>
    public class DialogInput
    {
        /// <summary>
        /// The label on the button.
        /// </summary>
        public string Text;
        /// <summary>
        /// The input name; the dialog's button presses it when tapped.
        /// </summary>
        public string ButtonName;
        /// <summary>
        /// Runs when the input is given. May be null.
        /// </summary>
        public Action Action;
        /// <summary>
        /// Closes the dialog after Action has run.
        /// </summary>
        public bool CloseOnInput;
        /// <summary>
        /// Acts when the input is released instead of when it is pressed.
        /// </summary>
        public bool WaitForRelease;
    }
}
