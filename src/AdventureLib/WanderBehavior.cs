/*
 * Makes an actor wander for a limited time. It picks random directions every one to three seconds,
 * turns away from walls without exits, and can speak, pick up and drop items, poke nearby
 * interactables and open doors at random. StartWander pushes the behavior and starts the
 * TimedBehavior countdown. Each Update then runs the speech, movement, item and interaction timers
 * in turn. When the countdown runs out, it stops the actor and pops itself so the previous
 * behavior resumes.
 */
using System;
using Microsoft.Xna.Framework;
using PixelEngine;

namespace AdventureLib
{
    public class WanderBehavior : TimedBehavior
    {
        public bool MessWithStuff { get; set; }
        public bool PickStuffUp { get; set; }
        public bool DoSpeech { get; set; }
        public float SpeakSecondsBase { get; set; }
        public float SpeakSecondsRandom { get; set; }

        public string ItemDropTextTemplate { get; set; }
        public string ItemPickupTextTemplate { get; set; }

        /// <summary>
        /// Seconds until the next direction choice; starting at zero, the first Update chooses at
        /// once.
        /// </summary>
        private float secondsToAction;
        /// <summary>
        /// Cooldowns for world interaction and item handling; once at zero or below, their checks
        /// run every frame.
        /// </summary>
        private float interactSeconds;
        private float itemInteractSeconds;

        /// <summary>
        /// Starts at zero, so the first chance to speak comes on the first Update.
        /// </summary>
        private float speakSeconds;
        private InventoryItem lastHeldItem;


        public WanderBehavior()
        {
            TimeLengthBase = 10;
            TimeLengthRandom = 20;
            ItemPickupTextTemplate = "Cool, #a# #item#!";
            ItemDropTextTemplate = "#This# #item# #is# boring!";
            SpeakSecondsBase = 4;
            SpeakSecondsRandom = 4;
        }

        /// <summary>
        /// Drops any held item before wandering. StartTimer must run here, or CheckTimer would
        /// report the countdown as expired on the first Update.
        /// </summary>
        public void StartWander()
        {
            Actor.PushBehavior(this);
            Actor.SwitchPose();
            Actor.DropItem();
            StartTimer();
        }

        private void UpdateSpeakSeconds()
        {
            speakSeconds = SpeakSecondsBase + PixGame.Random.Next() * SpeakSecondsRandom;
        }

        public override void Update(float secondsElapsed)
        {
            // base.Update counts down the wander timer before it is checked below.
            base.Update(secondsElapsed);

            // guy leaves
            if (!CheckTimer())
            {
                Actor.Stop();
                StopBehavior();
                return;
            }
            if (DoSpeech)
            {
                speakSeconds -= secondsElapsed;
                // speakSeconds is reset only after something is actually said, so once it reaches
                // zero every Update tries again.
                if (speakSeconds <= 0 && !Actor.Speaking && Actor.SaySomething())
                {
                    UpdateSpeakSeconds();
                }
            }
            if (secondsToAction >= 0)
            {
                secondsToAction -= secondsElapsed;
                if (secondsToAction <= 0)
                {
                    secondsToAction = 1 + PixGame.Random.Next() * 2;

                    // pick a direction or stop
                    if (Actor.Acceleration == 0 || PixGame.Random.Next() < 0.6f)
                    {
                        // Within two actor widths of a wall with no exit, the direction is forced
                        // away from that wall.
                        if (!Actor.Room.HasLeftExit && Actor.MidX < Actor.Room.StartMoveX + Actor.Width * 2)
                            Actor.Acceleration = Actor.RunSpeed;
                        else if (!Actor.Room.HasRightExit && Actor.MidX > Actor.Room.EndMoveX - Actor.Width * 2)
                            Actor.Acceleration = -Actor.RunSpeed;
                        else if (PixGame.Random.Next() < 0.5f)
                            Actor.Acceleration = Actor.RunSpeed;
                        else
                            Actor.Acceleration = -Actor.RunSpeed;
                    }
                    else
                    {
                        Actor.Stop();
                        Actor.Acceleration = 0;
                        secondsToAction = 2;
                    }
                }
                if (PickStuffUp)
                {
                    if (itemInteractSeconds > 0)
                    {
                        itemInteractSeconds -= secondsElapsed;
                    }
                    if (itemInteractSeconds <= 0)
                    {
                        // Items are handled only while the player can move or the camera is on
                        // someone else, and only in the player's room.
                        if (AdventureGameState.Instance.Player.CanMove ||
                            AdventureGameState.Instance.CameraFocusEntity != AdventureGameState.Instance.Player)
                        {
                            if (Actor.Room == AdventureGameState.Instance.Player.Room)
                            {
                                if (Actor.Item == null)
                                {
                                    var closest = Actor.Scene.CheckClosestCollision(Actor, "InventoryItem") as InventoryItem;
                                    if (closest != null && ShouldPickUp(closest))
                                    {
                                        // Pickup may return a different item or null, so the
                                        // returned one is what the actor holds.
                                        closest = closest.Pickup(Actor, true);
                                        if (closest != null)
                                        {
                                            Actor.Stop();
                                            Actor.Item = closest;
                                            ItemPickedUp(Actor.Item);
                                            lastHeldItem = Actor.Item;
                                            // The actor waits 5 seconds before it may drop the
                                            // item; after a drop the wait is 10.
                                            itemInteractSeconds = 5;
                                        }
                                    }
                                }
                                else
                                {
                                    // Drops only when the room has been quiet for over 3 seconds
                                    // and the actor is more than 50 pixel scales from both edges.
                                    if (Actor.Item != null && Actor.Room.SecondsSinceLastSpeech > 3 && Actor.X > Actor.Room.StartX + PixGame.PixelScale * 50 && Actor.X < Actor.Room.EndX - PixGame.PixelScale * 50)
                                    {
                                        // The drop line is said before DropItem clears Actor.Item.
                                        ItemDropped(Actor.Item);
                                        Actor.DropItem();
                                        Actor.Stop();
                                        itemInteractSeconds = 10;
                                    }
                                }
                            }
                        }
                    }
                }

                if (interactSeconds >= 0)
                    interactSeconds -= secondsElapsed;
                if (interactSeconds <= 0)
                {
                    CheckWorldInteract();
                    // While moving, a draw below 0.1 starts a door search. Only the first door
                    // that passes the openable and position test is tried, and the loop ends there
                    // even if the actor does not overlap it.
                    if (Actor.DX != 0 && PixGame.Random.Next() < 0.1f)
                    {
                        Actor.OverrideZoneCheck = true;
                        foreach (var door in Actor.Room.Doors)
                        {
                            if (Actor.CanOpenDoor(door) &&
                                (Actor.X == Actor.StartMoveX || Actor.BoundingBox.Right == Actor.EndMoveX || Math.Abs(Actor.MidX - door.MidX) < PixGame.PixelScale * 3))
                            {
                                if (PixelCollision.CheckCollision(Actor, door))
                                {
                                    Actor.DropItem();
                                    door.Interact(Actor);
                                    Actor.Acceleration = 0;
                                    secondsToAction = 1;
                                    interactSeconds = 3;
                                }
                                break;
                            }
                        }
                        Actor.OverrideZoneCheck = false;
                    }
                }
            }
        }

        /// <summary>
        /// Interacts with the colliding entity only when it is not a door, lies within 3 pixel
        /// scales, shares the player's room, and a draw below 0.1 succeeds.
        /// </summary>
        private void CheckWorldInteract()
        {
            if (MessWithStuff && 
                Actor.CollidingEntity != null && 
                Math.Abs(Actor.MidX - Actor.CollidingEntity.MidX) < PixGame.PixelScale * 3 && 
                Actor.Room == AdventureGameState.Instance.Player.Room &&
                !(Actor.CollidingEntity is Door) && 
                !(Actor.CollidingEntity is SideDoor) && 
                PixGame.Random.Next() < 0.1f)
            {
                Actor.SwitchPose();
                Actor.CollidingEntity.Interact(Actor);
                Actor.Acceleration = 0;
                interactSeconds = 3;
            }
        }

        /// <summary>
        /// The actor's own pickup rule, the item's NPCCanPickup flag and more than 3 seconds of
        /// room quiet must all agree.
        /// </summary>
        protected virtual bool ShouldPickUp(InventoryItem item)
        {
            return Actor.CanPickUp(item) && item.NPCCanPickup && Actor.Room.SecondsSinceLastSpeech > 3;
        }
        protected virtual void ItemPickedUp(InventoryItem item)
        {
            Actor.SayText(ReplaceItemText(item, ItemPickupTextTemplate));
            Actor.ItemPickedUp(item);
        }
        protected virtual void ItemDropped(InventoryItem item)
        {
            Actor.SayText(ReplaceItemText(item, ItemDropTextTemplate));
        }

        /// <summary>
        /// Same substitutions as BehavingActor.ReplaceItemText, applied to this behavior's
        /// templates. Example: "#This# #item# #is# boring!" with a singular item named lamp gives
        /// "This lamp is boring!".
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

        private string FirstLetterToUpper(string str)
        {
            if (str == null)
                return null;

            if (str.Length > 1)
                return char.ToUpper(str[0]) + str.Substring(1);

            return str.ToUpper();
        }
    }
}
