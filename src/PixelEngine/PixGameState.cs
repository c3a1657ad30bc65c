using System;

namespace PixelEngine
{
    /// <summary>
    /// A configurable game state (separated from a game screen) similar to a scene.
    /// Base game state. The game calls Start, Update and Stop on it, and the drawing hooks are
    /// called from PixGame2D.Draw.
    /// </summary>
    public class PixGameState
    {
        private string name;
        private bool suspended;
        private Action resumeAction;
        private float transitionSeconds;
        private float transitionSecondsLeft;

        public bool UpdateWhenPaused { get; set; }

        public bool DrawScene { get; set; }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public bool Suspended
        {
            get
            {
                return suspended;
            }
            set
            {
                suspended = value;
            }
        }

        public float TransitionSeconds
        {
            get
            {
                return transitionSeconds;
            }
            set
            {
                transitionSeconds = value;
            }
        }

        public Action ResumeAction
        {
            get
            {
                return resumeAction;
            }
            set
            {
                resumeAction = value;
            }
        }

        public PixGameState()
        {
            // Ordinary states freeze while the game is paused and let the scene draw underneath
            // them.
            UpdateWhenPaused = false;
            DrawScene = true;
        }

        public virtual void Start()
        {
        }

        public virtual void Update(float secondsElapsed)
        {
        }

        /// <summary>
        /// Counts the transition timer down. It returns false once the time is used up, and
        /// otherwise returns what UpdateTransition returns.
        /// </summary>
        internal bool UpdateTransitionInternal(float secondsElapsed)
        {
            // transitionSecondsLeft counts down from TransitionSeconds, which BeginTransition
            // sets. Without BeginTransition it starts at 0 and the first call returns false.
            transitionSecondsLeft -= secondsElapsed;

            if (transitionSecondsLeft < 0)
            {
                return false;
            }
            else
            {
                // The value passed in is the remaining seconds divided by TransitionSeconds. For
                // example, 0.25 s left of 0.5 gives 0.5.
                return UpdateTransition(transitionSecondsLeft / transitionSeconds);
            }
        }

        /// <summary>
        /// Default: report the transition as still running for as long as time remains.
        /// </summary>
        public virtual bool UpdateTransition(float transitionPercent)
        {
            return true;
        }

        public virtual void BeginTransition()
        {
            transitionSecondsLeft = transitionSeconds;
        }

        public virtual void Stop()
        {
        }

        /// <summary>
        /// Draws any non-graphics context 2d stuff, such as installing custom lighting effects
        /// </summary>
        public virtual void Render()
        {
        }

        /// <summary>
        /// draws all the images, which gives the option to depth sort in 3d mode and z-sort in 2d mode
        /// </summary>
        public virtual void DrawImages()
        {
        }

        /// <summary>
        /// Draws any UI or HUD elements. Similar to the 0.1 Draw, but now on its own
        /// </summary>
        public virtual void DrawImmediate()
        {
        }

        /// <summary>
        /// draws 3d stuff that isn't sprites, like the 3d models used for levels, in pix game 3d. Can be blank for pix game 2d games
        /// </summary>
        public virtual void Draw3D()
        {
        }
        
        /// <summary>
        /// draws extra stuff after the background, sprites, and UI have been drawn
        /// </summary>
        public virtual void PostDraw()
        {
        }
    }
}
