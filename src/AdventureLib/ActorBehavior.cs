/*
 * Base class for one actor behavior. The owning BehavingActor keeps behaviors on a stack and
 * forwards Update, Simulate, Draw and player interaction to the top one. Each behavior counts its
 * own elapsed time from StartBehavior and can schedule one delayed callback. When stopped, it pops
 * itself off its actor's stack.
 */
using System;
using Microsoft.Xna.Framework;

namespace AdventureLib
{
    public class ActorBehavior
    {
        public BehavingActor Actor { get; set; }
        public bool ControlsAnimation { get; set; }
        public bool CanBeInterrupted { get; set; }
        public virtual string ActionString { get; set; }
        public float TotalElapsedSeconds { get; protected set; }

        private Action doAction;
        private float doActionSeconds;

        public ActorBehavior()
        {
            CanBeInterrupted = false;
        }

        public virtual void StartBehavior()
        {
            ClearDoAction();
            TotalElapsedSeconds = 0;
        }

        public virtual void InterruptBehavior()
        {
            StopBehavior(false);
        }

        public virtual void ResumeBehavior()
        {
        }

        public void StopBehavior()
        {
            StopBehavior(true);
        }

        /// <summary>
        /// Pops only when this behavior is on top of the actor's stack; otherwise it just cancels
        /// the pending delayed action. resumePrevious decides whether the behavior underneath gets
        /// ResumeBehavior.
        /// </summary>
        public virtual void StopBehavior(bool resumePrevious)
        {
            if (Actor.CurrentBehavior == this)
                Actor.PopBehavior(resumePrevious);
            ClearDoAction();
        }

        /// <summary>
        /// Schedules action to run once after inSeconds of Update time. A later call replaces it,
        /// and a zero or negative delay never fires.
        /// </summary>
        public void DoAction(Action action, float inSeconds)
        {
            doAction = action;
            doActionSeconds = inSeconds;
        }

        public void ClearDoAction()
        {
            doAction = null;
            doActionSeconds = 0;
        }

        public virtual bool PlayerInteract()
        {
            return false;
        }

        public virtual void Simulate(float secondsElapsed)
        {
            TotalElapsedSeconds += secondsElapsed;
        }

        public virtual void Update(float secondsElapsed)
        {
            TotalElapsedSeconds += secondsElapsed;

            // The countdown stays at zero or below once reached, so the action fires a single time
            // even though doAction is kept.
            if (doAction != null && doActionSeconds > 0)
            {
                doActionSeconds -= secondsElapsed;
                if (doActionSeconds <= 0)
                    doAction();
            }
        }

        public virtual void Draw()
        {
            
        }
    }
}
