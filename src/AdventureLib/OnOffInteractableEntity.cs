/*
 * An interactable object with an on and off state that drives an optional looping sound and the
 * "On" and "Off" animation sequences. Interact toggles the state, TurnOn and TurnOff apply its
 * effects, and AddedToGame reapplies the current state. A timed actor interaction turns the object
 * on if it is off and toggles it again at the end, so the object always ends up off.
 */
using System;
using PixelEngine;

namespace AdventureLib
{
    public class OnOffInteractableEntity : InteractableEntity
    {
        private PixSoundInstance onSound;
        /// <summary>
        /// TurnOn and TurnOff only apply the effects; Interact is what flips this flag.
        /// </summary>
        public bool On { get; protected set; } = false;
        public string OnSoundName { get; set; }

        /// <summary>
        /// The prompt names the opposite of the current state, for example "Turn off Lamp" while
        /// the object is on.
        /// </summary>
        public override string ActionString => !On ? "Turn on " + Name : "Turn off " + Name;

        public override void AddedToGame()
        {
            base.AddedToGame();
            if (On)
            {
                TurnOn();
            }
            else
            {
                TurnOff();
            }
        }

        public override void RemovedFromGame()
        {
            base.RemovedFromGame();
            if (onSound != null)
            {
                onSound.Stop();
                onSound = null;
            }
        }

        /// <summary>
        /// The effect for the old state is applied first, then the click plays and the flag flips.
        /// </summary>
        public override bool Interact(RoomObject entity)
        {
            if (!base.Interact(entity))
            {
                return false;
            }

            if (On)
            {
                TurnOff();
            }
            else
            {
                TurnOn();
            }

            PixGame.Instance.PlaySound("Click");
            On = !On;
            return true;
        }

        public virtual void TurnOn()
        {
            if (!string.IsNullOrEmpty(OnSoundName))
            {
                onSound = PixGame.Instance.StartSound(OnSoundName, true);
                onSound.SetVolume(Volume);
            }

            if (Animation != null)
            {
                Animation.PlaySequence("On");
            }
        }

        public virtual void TurnOff()
        {
            if (onSound != null)
            {
                onSound.Stop();
                onSound = null;
            }

            if (Animation != null)
            {
                Animation.PlaySequence("Off");
            }
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);
            if (onSound != null)
            {
                onSound.SetVolume(Volume);
            }
        }

        /// <summary>
        /// Trace: if the object starts off, Interact turns it on here and FinishAction turns it
        /// off. If it starts on, nothing happens here and FinishAction turns it off. A second
        /// later, StopInteraction runs.
        /// </summary>
        public override void StartInteraction()
        {
            if (!On)
            {
                Interact(Occupier);
            }

            Occupier.Animation.PlaySequence("WorkMidBack");

            DoBehaviorAction(FinishAction, 3f + PixGame.Random.Next() * 2f);
        }

        private void FinishAction()
        {
            Occupier.Animation.PlaySequence("GestureHighBackOnce");
            Interact(Occupier);
            DoBehaviorAction(StopInteraction, 1f);
        }
    }
}
