using System;

namespace Alone
{
    /// <summary>
    /// One step of a ScriptedSequence: StartAction runs when the step begins, and the step ends
    /// after StepLengthSeconds, or, when it has a FinishCheck, once that returns true.
    /// </summary>
    public class SequenceStep
    {
        public float StepLengthSeconds;
        public Action StartAction;
        public Func<SequenceStep, bool> FinishCheck;
    }
}
