/*
 * Actor that runs a stack of behaviors. The top of the stack receives Update, Simulate and Draw,
 * and gets first refusal on player interaction; IdleBehavior stands in when the stack is empty.
 * Each Update applies acceleration, honours pauses, probes for the nearest interactable so side
 * doors open as the actor walks through, picks walk animations, then updates the active behavior.
 * Behaviors are registered by name with AddBehavior before PushBehavior can find them, and they
 * pop themselves through StopBehavior. It also fills item text templates and decides when the
 * actor may speak unprompted.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using PixelEngine;

namespace AdventureLib
{
    public class BehavingActor : MovingActor
    {
        /// <summary>
        /// Named behaviors, created on the first AddBehavior call; only the stack decides which one
        /// is active.
        /// </summary>
        private Dictionary<string, ActorBehavior> behaviors;
        private Stack<ActorBehavior> behaviorStack = new Stack<ActorBehavior>();
        /// <summary>
        /// pauseSeconds counts down a pause; pausedSeconds collects the frame time skipped
        /// meanwhile so it is applied in one step when the pause ends.
        /// </summary>
        private float pauseSeconds;
        private float pausedSeconds;

        public InventoryItem Item { get; set; }
        public bool SpeaksOutsideOfCurrentRoom { get; set; }
        public bool CanOpenDoors { get; set; }

        public virtual RandomBucket<string> SayTextBucket { get; set; }

        public string ItemDropTextTemplate { get; set; }
        public string ItemPickupTextTemplate { get; set; }

        public float Acceleration { get; set; }
        public bool OverrideZoneCheck { get; set; }
        public InteractableEntity CollidingEntity { get; private set; }

        public IdleBehavior IdleBehavior { get; set; }
        public bool PauseBehavior { get; set; }

        /// <summary>
        /// The current behavior's action string wins when it is non-empty; otherwise the actor's
        /// own text is used. Setting always writes the actor's own text.
        /// </summary>
        public override string ActionString
        {
            get
            {
                if (CurrentBehavior != null)
                {
                    var actionString = CurrentBehavior.ActionString;
                    if (!string.IsNullOrEmpty(actionString))
                        return actionString;
                }
                return base.ActionString;
            }
            set
            {
                base.ActionString = value;
            }
        }
        public override float Depth { get; set; }

        public ActorBehavior CurrentBehavior { get { return (behaviorStack.Count == 0 ? null : behaviorStack.Peek()); } }
        /// <summary>
        /// True when nothing is running, so an actor with an empty stack can always be interrupted.
        /// </summary>
        public virtual bool CanBeInterrupted { get { return (CurrentBehavior == null || CurrentBehavior.CanBeInterrupted); } }

        /// <summary>
        /// Collision is switched off while the actor's room is in a different zone from the game's
        /// current room, unless OverrideZoneCheck is set for a probe.
        /// </summary>
        public override bool CollisionEnabled => OverrideZoneCheck || Room.Zone == AdventureGameState.Instance.CurrentRoom.Zone ? base.CollisionEnabled : false;


        public BehavingActor()
        {
            CanOpenDoors = true;
        }

        /// <summary>
        /// Registering also binds the behavior to this actor; a second call with the same name
        /// replaces the earlier entry.
        /// </summary>
        public void AddBehavior(string name, ActorBehavior behavior)
        {
            if (behaviors == null)
                behaviors = new Dictionary<string, ActorBehavior>();

            behavior.Actor = this;
            behaviors[name] = behavior;
        }

        public bool HasBehavior(string name)
        {
            return behaviors.ContainsKey(name);
        }

        public ActorBehavior GetBehavior(string name)
        {
            return behaviors[name];
        }

        public void PushBehavior(string name)
        {
            PushBehavior(GetBehavior(name));
        }

        /// <summary>
        /// Pushing does not notify the behavior underneath; StartBehavior resets the new one's
        /// elapsed time and pending action.
        /// </summary>
        public void PushBehavior(ActorBehavior behavior)
        {
            behaviorStack.Push(behavior);
            behavior.StartBehavior();
        }

        public void InterruptBehavior()
        {
            if (CurrentBehavior != null)
                CurrentBehavior.InterruptBehavior();
        }

        public void PopBehavior()
        {
            PopBehavior(false);
        }

        /// <summary>
        /// Stack.Pop throws on an empty stack, so callers must only pop while a behavior is active.
        /// </summary>
        public void PopBehavior(bool resumePrevious)
        {
            behaviorStack.Pop();

            if (resumePrevious && CurrentBehavior != null)
                CurrentBehavior.ResumeBehavior();
        }

        /// <summary>
        /// Empties the stack without calling StopBehavior on the removed behaviors.
        /// </summary>
        public void ClearBehaviors()
        {
            behaviorStack.Clear();
        }

        public override bool PlayerInteract()
        {
            if (CurrentBehavior != null && CurrentBehavior.PlayerInteract())
                return true;

            return base.PlayerInteract();
        }

        public override void GoToX(float x, Action arriveAction)
        {
            Acceleration = 0;

            base.GoToX(x, arriveAction);
        }

        public override void Stop()
        {
            Stop(0);
        }

        /// <summary>
        /// Zero idle seconds adds no pause, since Pause keeps the larger of the current and
        /// requested time.
        /// </summary>
        public void Stop(float idleSeconds)
        {
            base.Stop();

            Acceleration = 0;

            Pause(idleSeconds);
        }

        /// <summary>
        /// Taking the maximum means a short pause never cuts short a longer one already running.
        /// </summary>
        public void Pause(float seconds)
        {
            pauseSeconds = Math.Max(pauseSeconds, seconds);
        }

        /// <summary>
        /// Advances the active behavior's Simulate path; with no behavior, IdleBehavior receives a
        /// full Update instead.
        /// </summary>
        public virtual void Simulate(float secondsElapsed)
        {
            if (CurrentBehavior != null)
            {
                CurrentBehavior.Simulate(secondsElapsed);
            }
            else if (IdleBehavior != null)
            {
                IdleBehavior.Update(secondsElapsed);
            }
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);

            // Example: Pause(0.5) with 0.2 second frames stays paused for three frames (0.3, 0.1,
            // then -0.1 left) while collecting 0.6 seconds. The fourth frame then runs with 0.2 +
            // 0.6 = 0.8 seconds.
            if (pauseSeconds > 0)
            {
                pauseSeconds -= secondsElapsed;
                pausedSeconds += secondsElapsed;
                return;
            }

            secondsElapsed += pausedSeconds;
            pausedSeconds = 0;

            // The probe sets OverrideZoneCheck so this actor still collides while its room is in
            // another zone.
            OverrideZoneCheck = true;
            CollidingEntity = Scene.CheckClosestCollision(this, "Interactable") as InteractableEntity;
            OverrideZoneCheck = false;

            // Acceleration is applied even when PauseBehavior is set; that flag only holds back
            // animation, door handling and behavior updates.
            DX += Acceleration * secondsElapsed;

            if (!PauseBehavior)
            {
                // A walk sequence is chosen from the sign of DX; zero DX leaves whatever sequence
                // is playing.
                if (CurrentBehavior == null || !CurrentBehavior.ControlsAnimation)
                {
                    if (DX > 0 && Animation.CurrentSequence.Name != "WalkRight")
                        Animation.PlaySequence("WalkRight");
                    if (DX < 0 && Animation.CurrentSequence.Name != "WalkLeft")
                        Animation.PlaySequence("WalkLeft");
                }

                if (CollidingEntity is SideDoor)
                {
                    // A closed door in the same zone is opened and set to close after 0.75
                    // seconds. An open one has its timer restarted, so it stays open while the
                    // actor remains in contact.
                    if (CollidingEntity.Room.Zone == Room.Zone && CanOpenDoor(CollidingEntity as SideDoor))
                    {
                        if (!(CollidingEntity as SideDoor).Open)
                        {
                            (CollidingEntity as SideDoor).Interact(this);
                            (CollidingEntity as SideDoor).AutoClose(0.75f);
                        }
                        else
                            (CollidingEntity as SideDoor).ResetAutoClose(0.75f);
                    }
                }
                UpdateBehavior(secondsElapsed);
            }
        }

        protected virtual void UpdateBehavior(float secondsElapsed)
        {
            if (CurrentBehavior != null)
            {
                CurrentBehavior.Update(secondsElapsed);
            }
            else if (IdleBehavior != null)
            {
                IdleBehavior.Update(secondsElapsed);
            }
        }


        /// <summary>
        /// Fills an item text template. Example: an item named apple with article "an", not plural,
        /// turns "Cool, #a# #item#!" into "Cool, an apple!". A plural name uses "some" for #a# and
        /// #A#, while the this/these, that/those and is/are forms change only when the item is also
        /// divisible.
        /// </summary>
        public string ReplaceItemText(InventoryItem item, string srcText)
        {
            return srcText.Replace("#A#", FirstLetterToUpper(item.IsNamePlural ? "some" : item.IndefiniteArticle))
                          .Replace("#a#", (item.IsNamePlural ? "some" : item.IndefiniteArticle))
                          .Replace("#This#", FirstLetterToUpper(item.IsNamePlural && item.IsDivisible ? "These" : "This"))
                          .Replace("#this#", (item.IsNamePlural && item.IsDivisible ? "these" : "this"))
                          .Replace("#that#", (item.IsNamePlural && item.IsDivisible ? "those" : "that"))
                          .Replace("#item#", item.Name)
                          .Replace("#is#", (item.IsNamePlural && item.IsDivisible ? "are" : "is"))
                          ;
        }

        /// <summary>
        /// Strings of length zero or one go through ToUpper whole.
        /// </summary>
        private string FirstLetterToUpper(string str)
        {
            if (str == null)
                return null;

            if (str.Length > 1)
                return char.ToUpper(str[0]) + str.Substring(1);

            return str.ToUpper();
        }

        public virtual bool CanOpenDoor(DoorBase door)
        {
            // Stairs are allowed even when CanOpenDoors is false. A door's OpenAction, when
            // present, can veto the actor.
            return (CanOpenDoors || door is Stairs) && (door.OpenAction == null || door.OpenAction(this));
        }

        /// <summary>
        /// ItemDropped runs before Item is cleared, so it still sees the dropped item.
        /// </summary>
        public void DropItem()
        {
            if (Item != null)
            {
                Item.Drop(this, false);
                ItemDropped(Item);
                Item = null;
            }
        }

        /// <summary>
        /// Refuses while either the actor or the player is speaking, while the player is hidden, or
        /// while the player cannot move with the camera on them. It also refuses within one second
        /// of the room's last speech.
        /// </summary>
        public virtual bool CanSpeakLowPriority()
        {
            if (Speaking ||
                AdventureGameState.Instance.Player.Speaking ||
               (!AdventureGameState.Instance.Player.CanMove && AdventureGameState.Instance.CameraFocusEntity == AdventureGameState.Instance.Player) ||
               !AdventureGameState.Instance.Player.Visible ||
                Room.SecondsSinceLastSpeech < 1)
                return false;

            return true;
        }

        public virtual bool SaySomething()
        {
            if (!CanSpeakLowPriority())
                return false;

            var thingToSay = GetSomethingToSay();
            if (thingToSay != null)
            {
                SwitchPose();
                SayText(thingToSay);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Null means nothing to say: either there is no bucket or it is empty.
        /// </summary>
        protected virtual string GetSomethingToSay()
        {
            if (SayTextBucket == null)
                return null;

            if (SayTextBucket.TotalCount() == 0)
                return null;

            return SayTextBucket.Choose();
        }

        /// <summary>
        /// The behavior draws after the actor's own drawing.
        /// </summary>
        public override void Draw()
        {
            base.Draw();

            if (CurrentBehavior != null)
                CurrentBehavior.Draw();
        }


    }
}
