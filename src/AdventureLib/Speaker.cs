/*
 * Lets a room entity show timed speech in a text bubble. SayText stores the text, the duration and
 * an optional end action, and can call the Freeze hook. While speaking, Update resets the room's
 * SecondsSinceLastSpeech and advances the timer. When time runs out it stops speaking, calls
 * Unfreeze if that line froze the speaker, runs the end action and reports the line to the game
 * state. Draw shows the bubble only while speaking and while CanSpeak allows it, so speech still
 * times out when it is not drawn.
 */
using System;
using PixelEngine;

namespace AdventureLib
{
    public partial class Speaker : InteractableEntity
    {
        private float textSeconds;
        private float textSecondsSoFar;
        private Action endAction;
        private bool frozeSpeaker;
        public bool Speaking { get; private set; }
        public TextBubble TextBubble { get; private set; }

        public float SpeechXOffset { get; set; }
        public float SpeechYOffset { get; set; }

        public Speaker()
        {
            TextBubble = new TextBubble();
            TextBubble.Text.Color = PixColor.White;
            Speaking = false;
        }

        public override void AddedToGame()
        {
            base.AddedToGame();
            TextBubble.Text.SetScene(Scene);
        }

        public virtual void Freeze() { }
        public virtual void Unfreeze() { }

        public void SayText(string text)
        {
            // The default duration is one second per 12 characters, with a minimum of 3. For
            // example, 60 characters give 5 seconds and 24 characters give 3.
            SayText(text, text == null ? 3f : Math.Max(3f, text.Length / 12f), null);
        }

        public void SayText(string text, float seconds)
        {
            SayText(text, seconds, null);
        }
        public void SayText(string text, float seconds, Action endAction)
        {
            SayText(text, seconds, false, endAction);
        }
        /// <summary>
        /// A new line replaces any current one. It restarts the timer and drops the previous end
        /// action without running it.
        /// </summary>
        public virtual void SayText(string text, float seconds, bool freezeSpeaker, Action endAction)
        {
            this.endAction = endAction;
            TextBubble.SetText(text);
            this.frozeSpeaker = freezeSpeaker;
            if (freezeSpeaker)
            {
                Freeze();
            }
            Speaking = true;
            textSeconds = seconds;
            textSecondsSoFar = 0;
        }
        /// <summary>
        /// Ends the speech without running the end action, unfreezing or reporting the text.
        /// </summary>
        public void ClearText()
        {
            Speaking = false;
        }

        /// <summary>
        /// The player can always speak while an AdventureGameState is current. Others can speak
        /// only when a current room exists, they share its zone, and their bounding box meets the
        /// camera rectangle.
        /// </summary>
        public virtual bool CanSpeak()
        {
            if (!(PixGame.Instance.CurrentGameState is AdventureGameState))
            {
                return false;
            }
            if (this is AdventurePlayer)
            {
                return true;
            }
            if (AdventureGameState.Instance.CurrentRoom == null)
            {
                return false;
            }
            if (Room.Zone != AdventureGameState.Instance.CurrentRoom.Zone)
            {
                return false;
            }
            if (!AdventureGameState.Instance.Scene.CameraRectangle.Intersects(BoundingBox))
            {
                return false;
            }
            return true;
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);
            if (Speaking)
            {
                if (Room != null)
                {
                    Room.SecondsSinceLastSpeech = 0;
                }
                textSecondsSoFar += secondsElapsed;
                // The test is strictly greater, so a 3-second line ends on the first update after
                // more than 3 seconds have gathered.
                if (textSecondsSoFar > textSeconds)
                {
                    Speaking = false;
                    if (frozeSpeaker)
                    {
                        Unfreeze();
                    }
                    if (endAction != null)
                    {
                        endAction();
                    }
                }
                // This is checked after the end action, which may call SayText. In that case
                // Speaking is true again and nothing is reported.
                if (!Speaking)
                {
                    AdventureGameState.Instance.TextWasSaid(this, TextBubble.Text.Text);
                }
            }
        }
        public override void Draw()
        {
            base.Draw();
            if (Speaking && CanSpeak())
            {
                TextBubble.XCenter = MidX + SpeechXOffset;
                // The bubble's bottom sits one PixelScale above the entity's top edge, shifted by
                // the offsets.
                TextBubble.YBottom = Y - PixGame.PixelScale + SpeechYOffset;
                TextBubble.Draw();
            }
        }
    }
}
