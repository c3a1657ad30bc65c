using PixelEngine;

namespace Alone
{
    /// <summary>
    /// What follows going to bed once the house is quiet: the screen fades out, the world gives way
    /// to the credits, and a last popup leads back to the menu. During the credits the interrupt
    /// input pauses them with the credit popup. It starts itself when added to the scene.
    /// </summary>
    public class EndingSequence : ScriptedSequence
    {
        private FadeCredits credits;

        public EndingSequence()
        {
            credits = new FadeCredits();
            credits.Credits = new string[] { "A Brarafen Software Game" };
            credits.Centered = true;

            Steps = new SequenceStep[]
            {
                //fade out the sleeping house
                new SequenceStep
                {
                    StepLengthSeconds = 3,
                    StartAction = () =>
                    {
                        InGame.Instance.InCredits = true;
                        InGame.Instance.FadeOut(3);
                    }
                },

                //credits
                new SequenceStep
                {
                    StartAction = () =>
                    {
                        PixGame.Instance.BackgroundColor = PixColor.Black;
                        Scene.RemoveAllObjectsExcept(this);
                        Scene.AddObject(credits);
                    },
                    FinishCheck = (step) => credits.Finished
                },

                //game over
                new SequenceStep
                {
                    StartAction = () =>
                    {
                        InGame.Instance.InCredits = false;
                        InGame.Instance.ShowGameOver();
                    }
                },
            };
        }

        public override void AddedToGame()
        {
            base.AddedToGame();
            Start();
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);

            if (InGame.Instance.InCredits && PixGame.InputManager.WasClicked("Interrupt"))
            {
                InGame.Instance.ShowCreditInterrupt();
            }
        }
    }
}
