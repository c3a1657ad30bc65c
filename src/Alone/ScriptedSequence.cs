using PixelEngine;

namespace Alone
{
    /// <summary>
    /// Runs its steps one after another while it is in a scene. Start begins the first step; when a
    /// step ends, the next one starts in the same update.
    /// </summary>
    public class ScriptedSequence : PixObject
    {
        private int stepIndex;
        private float stepSeconds;

        public SequenceStep[] Steps;

        public bool Finished
        {
            get { return Steps == null || stepIndex >= Steps.Length; }
        }

        public void Start()
        {
            stepIndex = 0;
            StartStep();
        }

        private void StartStep()
        {
            stepSeconds = 0;
            if (!Finished && Steps[stepIndex].StartAction != null)
            {
                Steps[stepIndex].StartAction();
            }
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);

            stepSeconds += secondsElapsed;
            while (!Finished)
            {
                SequenceStep step = Steps[stepIndex];
                bool stepDone = step.FinishCheck != null ? step.FinishCheck(step) : stepSeconds >= step.StepLengthSeconds;
                if (!stepDone)
                {
                    break;
                }

                stepIndex++;
                StartStep();
            }
        }
    }
}
