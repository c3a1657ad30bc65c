/*
 * A room object that the player or an actor can interact with, and that carries the text and
 * timing for that interaction. ActionString gives the prompt, CanInteract treats a null prompt as
 * "nothing to do", and Interact routes a player to PlayerInteract, which speaks LookAtString.
 * While Occupier is set, anyone other than the occupier is turned away. Timed use by an actor runs
 * StartInteraction, then FinishInteractAction after a delay, then stops the actor's behaviour a
 * second later.
 */
using System;
using System.Text;
using PixelEngine;

namespace AdventureLib
{
    public class InteractableEntity : RoomObject
    {
        /// <summary>
        /// Explicit prompt text; when null or empty, ActionString falls back to a look-at prompt or
        /// to null.
        /// </summary>
        private string actionString;

        /// <summary>
        /// The actor currently using this object; while set, only that actor passes Interact and
        /// CanSimpleInteract is false.
        /// </summary>
        public BehavingActor Occupier { get; set; }
        public virtual bool CanSimpleInteract => Occupier == null;

        public float InteractSeconds { get; set; }
        public float CurrentInteractSeconds { get; protected set; }
        public float InteractDepthOffset { get; set; }
        public string InteractAnimation { get; set; }

        public virtual string ActionString
        {
            // Example: with no explicit text, a Name of "Lamp" and a non-empty LookAtString, this
            // returns "Look at Lamp"; with neither, it returns null.
            get
            {
                if (!string.IsNullOrEmpty(actionString))
                {
                    return actionString;
                }

                if (!string.IsNullOrEmpty(LookAtString))
                {
                    return "Look at " + Name;
                }

                return null;
            }
            set { actionString = value; }
        }

        public virtual string LookAtString { get; set; }

        public virtual void AppendActionString(StringBuilder actionSB)
        {
            actionSB.Append(ActionString);
        }

        public InteractableEntity()
        {
            SetCollisionGroup("Interactable");
            CollisionPriority = 0.45f;
            InteractSeconds = 5f;
            InteractDepthOffset = -0.002f;
            InteractAnimation = "GestureBack";
        }

        public InteractableEntity(string imageName) : this()
        {
            Image = PixGame.Instance.GetImage(imageName);
        }

        /// <summary>
        /// The entity argument is not consulted; any object with a non-null ActionString accepts
        /// interaction.
        /// </summary>
        public virtual bool CanInteract(RoomObject entity)
        {
            return ActionString != null;
        }

        public virtual bool CanItemInteract(InventoryItem item)
        {
            return false;
        }

        public virtual string GetItemInteractText(InventoryItem item)
        {
            return null;
        }

        /// <summary>
        /// Returns false, with a spoken refusal, only while occupied; overrides run their own
        /// handling after a true result here.
        /// </summary>
        public virtual bool ItemInteract(InventoryItem item)
        {
            if (Occupier != null)
            {
                AdventureGameState.Instance.Player.SayText("It's being used.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// The occupier itself is let through, so the timed interaction methods can call this with
        /// Occupier. Only the player hears the refusal, and only the player reaches PlayerInteract;
        /// other entities get true without any effect here.
        /// </summary>
        public virtual bool Interact(RoomObject entity)
        {
            if (Occupier != null && Occupier != entity)
            {
                if (entity is AdventurePlayer)
                    AdventureGameState.Instance.Player.SayText("It's being used.");
                return false;
            }

            if (entity is AdventurePlayer)
            {
                return PlayerInteract();
            }

            return true;
        }

        public virtual bool PlayerInteract()
        {
            if (!string.IsNullOrEmpty(LookAtString))
            {
                AdventureGameState.Instance.Player.SayText(LookAtString);
            }

            return true;
        }

        public override void RemovedFromRoom()
        {
            base.RemovedFromRoom();
            // Any other object ends its interaction when it leaves a room.
            if (!(this is InventoryItem) && Occupier != null)
            {
                StopInteraction();
            }
        }

        /// <summary>
        /// Expects Occupier to be set and its current behaviour to be a SimpleInteractBehavior,
        /// which schedules the action after the given seconds.
        /// </summary>
        protected void DoBehaviorAction(Action action, float inSeconds)
        {
            var interactBehavior = Occupier.CurrentBehavior as SimpleInteractBehavior;
            interactBehavior.DoAction(action, inSeconds);
        }

        /// <summary>
        /// Interacts once at the start, plays the occupier's interact animation if it has that
        /// sequence, and schedules FinishInteractAction after the randomised duration kept in
        /// CurrentInteractSeconds.
        /// </summary>
        public virtual void StartInteraction()
        {
            Interact(Occupier);
            if (Occupier.Animation.HasSequence(InteractAnimation))
            {
                Occupier.Animation.PlaySequence(InteractAnimation);
            }

            // Duration lies between 0.75 and 1.25 times InteractSeconds.
            CurrentInteractSeconds = InteractSeconds * 0.75f + InteractSeconds * 0.5f * PixGame.Random.Next();
            DoBehaviorAction(FinishInteractAction, CurrentInteractSeconds);
        }

        public virtual void InterruptInteract()
        {
            Interact(Occupier);
        }

        /// <summary>
        /// Interacts a second time at the end, then schedules the occupier's behaviour to stop one
        /// second later.
        /// </summary>
        protected void FinishInteractAction()
        {
            Interact(Occupier);
            DoBehaviorAction(Occupier.CurrentBehavior.StopBehavior, 1f);
        }

        public virtual void StopInteraction()
        {
        }
    }
}
