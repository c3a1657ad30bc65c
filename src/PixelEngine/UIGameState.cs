namespace PixelEngine
{
    /// <summary>
    /// A general game state that is just some kind of full-screen UI, allows for easy installation and uninstallation of that UI
    /// </summary>
    public class UIGameState : PixGameState
    {
        /// <summary>
        /// The root that was showing before Start, so Stop can put it back.
        /// </summary>
        private UIElement previousRoot;
        public virtual UIElement Element { get; protected set; }
        public PixUI UserInterface { get; set; }

        /// <summary>
        /// Create a basic UI game state. Still needs to have an element set before showing, it can be set in the constructor of the subclass however
        /// </summary>
        public UIGameState()
        {
            UserInterface = PixGame.Instance.UserInterface;
            // UI states keep running while the game is paused, so menus stay usable.
            UpdateWhenPaused = true;
            DrawScene = true;
        }

        /// <summary>
        /// Create a basic UI game state
        /// </summary>
        /// <param name="element"></param>
        public UIGameState(UIElement element)
            : this()
        {
            Element = element;
        }

        public override void Start()
        {
            base.Start();

            // Captured before the swap. Start must come before Stop for the restore to work.
            previousRoot = UserInterface.RootUIElement;
            if (Element != null)
            {
                // This is done only for a non-null Element. Stop then restores and pops only if
                // the root was actually changed, which keeps the push and the pop paired.
                UserInterface.RootUIElement = Element;
                // the root UI element is pushed on the bottom of the input stack and left there
                UserInterface.PushActiveInputElement(Element);
            }

            // A layout pass is forced even when no element was installed.
            UserInterface.NeedLayoutUpdate = true;
        }

        public override void Stop()
        {
            base.Stop();

            // If something else has already put previousRoot back, nothing is popped, so the input
            // stack is not popped twice.
            if (UserInterface.RootUIElement != previousRoot)
            {
                UserInterface.RootUIElement = previousRoot;
                UserInterface.PopActiveInputElement();
            }
        }
    }
}
