/*
 * Lets an actor use an InteractableEntity. StartInteract first walks there through the actor's
 * FindObject behavior, while ImmediateInteract starts straight away. DoInteract claims the object
 * as its Occupier, draws the actor at the object's depth plus its offset, and starts the
 * interaction. StopBehavior undoes this and then calls the finish action. Simulate ends timed
 * interactions, and Update can speak random lines meanwhile.
 */
using PixelEngine;

namespace AdventureLib
{
    public class SimpleInteractBehavior : ActorBehavior
    {
        public InteractableEntity InteractObject { get; private set; }

        // Strings to say while interacting, or null
        public RandomBucket<string> SayTextBucket { get; set; }

        /// <summary>
        /// Called at the end of StopBehavior; may be null.
        /// </summary>
        private System.Action finishAction;
        /// <summary>
        /// Actor depth saved in DoInteract and restored in StopBehavior.
        /// </summary>
        private float depthBak;

        // Counts down to the next line from SayTextBucket
        private float sayTextSeconds;

        public SimpleInteractBehavior()
            : base()
        {
            ControlsAnimation = true;
        }

        public void StartInteract(InteractableEntity interactObject, System.Action finishAction)
        {
            InteractObject = interactObject;
            this.finishAction = finishAction;

            FindObjectBehavior findBehavior = Actor.GetBehavior("FindObject") as FindObjectBehavior;
            // DoInteract runs only after FindObject has reached the object.
            findBehavior.StartFindObject(interactObject, DoInteract, false, true);
        }

        public void ImmediateInteract(InteractableEntity interactObject, System.Action finishAction)
        {
            InteractObject = interactObject;
            this.finishAction = finishAction;

            DoInteract();
        }

        public override void ResumeBehavior()
        {
            base.ResumeBehavior();
        }

        public override void InterruptBehavior()
        {
            // The object is told before the base interrupt runs.
            InteractObject.InterruptInteract();
            base.InterruptBehavior();
        }

        public override void StopBehavior(bool resumePrevious)
        {
            base.StopBehavior(resumePrevious);

            Actor.Depth = depthBak;
            InteractObject.StopInteraction();

            // Clears Occupier only when this actor holds it, so another occupier is never
            // released.
            if (InteractObject.Occupier == Actor)
            {
                InteractObject.Occupier = null;
            }

            if (finishAction != null)
            {
                finishAction();
            }
        }

        private void DoInteract()
        {
            // Refuses quietly if another actor occupies the object or it has left its room; the
            // behavior is then never pushed and finishAction never runs.
            if (InteractObject.Occupier != null && InteractObject.Occupier != Actor)
            {
                return;
            }
            if (InteractObject.Room == null || !InteractObject.Room.ContainsObject(InteractObject))
            {
                return;
            }


            Actor.PushBehavior(this);
            InteractObject.Occupier = Actor;

            depthBak = Actor.Depth;
            // The actor is drawn relative to the object for the whole interaction.
            Actor.Depth = InteractObject.Depth + InteractObject.InteractDepthOffset;

            InteractObject.StartInteraction();
        }

        public override void Simulate(float secondsElapsed)
        {
            base.Simulate(secondsElapsed);

            // Objects with an interaction duration don't need to have
            // anything call StopInteraction()
            if (TotalElapsedSeconds > InteractObject.InteractSeconds)
            {
                InteractObject.StopInteraction();
            }
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);

            // Say from a pool of lines at random intervals,
            // like an ambient observer
            if (SayTextBucket != null)
            {
                sayTextSeconds -= secondsElapsed;

                // sayTextSeconds starts at zero, so the first line is due on the first update
                // where the actor can speak at low priority.
                if (sayTextSeconds < 0 && Actor.CanSpeakLowPriority())
                {
                    Actor.SayText(SayTextBucket.Choose());
                    // Waits 5 seconds plus PixGame.Random.Next(5) before the next line.
                    sayTextSeconds = 5 + PixGame.Random.Next(5);
                }
            }
        }
    }
}
