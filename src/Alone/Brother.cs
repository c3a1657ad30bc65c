/*
 * Drives the little brother character, a BehavingActor that wanders and messes with items, follows
 * the player once activated, grabs comic books to read, and can be put to bed with clean, dry
 * pyjamas. Each frame UpdateBehavior runs before the inherited behaviors. It freezes them while
 * Reading is true and otherwise lets him pick up a nearby comic on his own. Reading is set by
 * StartReading and cleared on drop or at bedtime, and it gates the pyjama interaction. The static
 * Instance lets other classes, such as the RC car, steer his behaviors, so only the most recently
 * constructed Brother is reachable through it.
 */
using System;
using System.Collections.Generic;

using PixelEngine;
using AdventureLib;
using Android;

namespace Alone
{
    public class Brother : BehavingActor
    {
        WanderBehavior wanderBehavior;

        public static Brother Instance { get; private set; }

		/// <summary>
		/// Registers the animations, the talk lines and three behaviors under the names that
		/// Activate, StartWander, ItemInteract and the idle action look up, so the GetBehavior
		/// casts depend on these keys staying the same.
		/// </summary>
		public Brother()
		{
            Instance = this;

			Animation = new PixAnimation(PixGame.Instance.GetImage("Brother"));

			Animation.AddSequence("Stand", new int[] { 0, 1 }, 0);
			Animation.AddSequence("WalkLeft", new int[] { 0, 1 }, 0, true, Step);
			Animation.AddSequenceMirrorX("WalkRight", "WalkLeft");
            // The Read sequence repeats frame 3 with an occasional frame 2 and loops, so the
            // reading pose lasts until another sequence is played.
            Animation.AddSequence("Read", new int[] { 3, 3, 2, 3, 3, 3, 2 }, .75f, true);
			
            Depth = .29f;

            RunSpeed = 2 * 300 * PixGame.PixelScale;

            ObeyObjectBounds = true;

            CanOpenDoors = true;

            ActionString = "Tickle Little Brother";
            CollisionPriority = .3f;

            sayBasicTextBucket.Add("Hi Sis!", 1);
            sayBasicTextBucket.Add("What are you doing?", 1);
            sayBasicTextBucket.Add("Wanna play?", 1);
            sayBasicTextBucket.Add("Running is fun!", 1);
            sayBasicTextBucket.Add("Let's race!", 1);
            sayBasicTextBucket.Add("I'm the fastest!", 1);

            // The SayTextBucket getter picks a bucket at the moment of this call, so this line
            // goes into whichever bucket matches the player's state during construction.
            SayTextBucket.Add("Whatcha doing with\n#that# #item#?", 1);

            sayComicTextBucket.Add("Can I have that Comic?", 1);
            sayComicTextBucket.Add("I want to read that Comic!", 1);
            sayComicTextBucket.Add("That Comic is my favorite.", 1);

            sayCarTextBucket.Add("Vroom!", 1);
            sayCarTextBucket.Add("Zoom Zoom!", 1);

            SayTextBucket = sayBasicTextBucket;

			AddBehavior("FindObject", new FindObjectBehavior());
            AddBehavior("FollowAndTalk", new FollowAndTalkBehavior() { FollowOffset = PixGame.PixelScale * 15 });
            AddBehavior("Wander", wanderBehavior = new WanderBehavior() { MessWithStuff = true, PickStuffUp = true });

			// Before Activate this is the only idle action, so an idle brother keeps roaming.
			IdleBehavior = new IdleBehavior()
			{
				IdleActions = new List<IdleAction>()
				{
					new IdleAction()
					{
						IdleChanceWeight = 1,
						SecondsBetween = 1,
						Action = () =>
						{
                            (GetBehavior("Wander") as WanderBehavior).StartWander();
						}
					}
				}
			};

            // Doors stay closed to him until Activate turns this back on.
            CanOpenDoors = false;
		}

        /// <summary>
        /// Field initializers run before the constructor body, so these buckets already exist when
        /// the constructor fills them.
        /// </summary>
        RandomBucket<string> sayBasicTextBucket = new RandomBucket<string>();
        RandomBucket<string> sayComicTextBucket = new RandomBucket<string>();
        RandomBucket<string> sayCarTextBucket = new RandomBucket<string>();

        /// <summary>
        /// The bucket is chosen on every read from what the player holds or does. A comic takes
        /// precedence over driving the car, and any other state falls back to the basic lines.
        /// </summary>
        public override RandomBucket<string> SayTextBucket
        {
            get
            {
                if (InGame.Instance.Player.Item is ComicBook)
                    return sayComicTextBucket;
                else if (InGame.Instance.Player.ControllingCar)
                    return sayCarTextBucket;
                else
                    return sayBasicTextBucket;
            }
        }

        public bool Reading { get; private set; }

        public bool InBed { get; set; }
        public bool ReadyForBed { get; set; }

        /// <summary>
        /// Turns on door use and adds a second idle action with the same weight and interval as
        /// wandering, so idle time is shared between roaming and trailing the player. It then drops
        /// any running behavior and starts following at once.
        /// </summary>
        public void Activate()
        {
            CanOpenDoors = true;

            IdleBehavior.IdleActions.Add(new IdleAction()
                {
                    IdleChanceWeight = 1,
                    SecondsBetween = 1,
                    Action = () =>
                    {
                        (GetBehavior("FollowAndTalk") as FollowAndTalkBehavior).StartFollow(InGame.Instance.Player);
                    }
                });

            ClearBehaviors();

            (GetBehavior("FollowAndTalk") as FollowAndTalkBehavior).StartFollow(InGame.Instance.Player);
        }

        /// <summary>
        /// Resets to the standing sprite before wandering so a reading or walking pose does not
        /// carry over.
        /// </summary>
        public void StartWander()
        {
            Animation.PlaySequence("Stand");

            ClearBehaviors();
            (GetBehavior("Wander") as WanderBehavior).StartWander();
        }

		void Step ()
		{
        }

        /// <summary>
        /// Lines beginning "Whatcha" contain placeholders about the player's item. They are
        /// silently dropped when the player holds nothing; otherwise ReplaceItemText fills them
        /// from that item.
        /// </summary>
        public override void SayText(string text, float seconds, bool freezeSpeaker, Action endAction)
        {
            if (text.StartsWith("Whatcha"))
            {
                if (InGame.Instance.Player.Item == null)
                    return;

                text = ReplaceItemText(InGame.Instance.Player.Item, text);
            }

            base.SayText(text, seconds, freezeSpeaker, endAction);
        }

        public override bool CanItemInteract(InventoryItem item)
        {
            return (item is Pyjamas) || (item is ComicBook);
        }

        public override string GetItemInteractText(InventoryItem item)
        {
            if (item is Pyjamas)
                return "Put Pyjamas on Brother";

            if (item is ComicBook)
                return "Give Comic to Brother";

            return null;
        }

        /// <summary>
        /// Pyjamas are checked in order: dirty, then wet, then not sitting still. Each failure
        /// makes the player comment and returns false, and a brother who is not reading is also
        /// sent off wandering. On success he changes sprite, the player loses the pyjamas, his own
        /// item is cleared and wandering stops touching things.
        /// </summary>
        public override bool ItemInteract(InventoryItem item)
        {
            if (item is Pyjamas)
            {
                Pyjamas pj = item as Pyjamas;

                if (!pj.Clean)
                {
                    InGame.Instance.Player.SayText("Not while they are dirty!");
                    return false;
                }

                if (pj.Wet)
                {
                    InGame.Instance.Player.SayText("Not while they are wet!");
                    return false;
                }

                if (!Reading)
                {
                    InGame.Instance.Player.SayText("I need to get him to\nsit still first.");
                    StartWander();
                    return false;
                }

                if (AppStore.AchievementInterface != null)
                    AppStore.AchievementInterface.AwardAchievement("BrotherAsleep");

                Animation.SpriteSheetImage = Image = PixGame.Instance.GetImage("BrotherPyjamas");

                PlaySound("Zipper");

                InGame.Instance.Player.Item = null;

                ReadyForBed = true;
                wanderBehavior.MessWithStuff = false;
                wanderBehavior.PickStuffUp = false;

                Item = null;

                // After the line ends he walks to the bed in BedroomBrother. On arrival the bed
                // shows him tucked in, he leaves the scene and InBed is set.
                SayText("I'm going to bed!", 2, () =>
                {
                    (GetBehavior("FindObject") as FindObjectBehavior).StartFindObject(
                        (InGame.Instance.GetRoom("BedroomBrother") as BedroomBrother).BrotherBed,
                        () =>
                        {
                            (InGame.Instance.GetRoom("BedroomBrother") as BedroomBrother).BrotherBed.Animation.PlaySequence("BrotherInBed");
                            InGame.Instance.Scene.RemoveObject(this);
                            InBed = true;
                        }
                        , false);

                    // Clearing Reading here stops UpdateBehavior from returning early, so the
                    // find-object behavior just started can run.
                    Reading = false;
                });
            }
            else if (item is ComicBook)
            {
                // The comic moves from the player's hands into his, then StartReading freezes him
                // in place.
                Item = InGame.Instance.Player.Item;
                InGame.Instance.Player.Item = null;

                PlaySound("DefaultItem");

                StartReading();

                SayText("Cool!");
            }

            // Both accepted kinds report success, since CanItemInteract only admits pyjamas and
            // comics.
            return true;
        }

        /// <summary>
        /// Tickling makes him laugh and run off unless he is already headed for bed, and it reports
        /// the interaction as handled either way.
        /// </summary>
        public override bool Interact(RoomObject entity)
		{
            if (!ReadyForBed)
            {
                SayText("Hee hee!", 2);
                StartWander();
            }

			return true;
        }

        /// <summary>
        /// A comic is accepted whenever the base rules allow. Other items are refused in the
        /// laundry room and the back room of the basement.
        /// </summary>
        public override bool CanPickUp(InventoryItem item)
        {
            if (!base.CanPickUp(item))
                return false;

            if (item is ComicBook)
                return true;

            if (Room is LaundryRoom || Room is BackRoomBasement)
                return false;

            return true;
        }

        /// <summary>
        /// Picking up a comic on his own starts reading, the same as being handed one.
        /// </summary>
        public override void ItemPickedUp(InventoryItem item)
        {
            base.ItemPickedUp(item);

            if (item is ComicBook)
                StartReading();
        }

        /// <summary>
        /// Dropping the comic ends reading, which unfreezes his behaviors.
        /// </summary>
        public override void ItemDropped(InventoryItem item)
        {
            base.ItemDropped(item);

            if (item is ComicBook)
                Reading = false;
        }

        /// <summary>
        /// Stop and ClearBehaviors halt movement and any running behavior before the Read pose, so
        /// nothing walks him away mid-read.
        /// </summary>
        void StartReading()
        {
            Stop();

            ClearBehaviors();
            Animation.PlaySequence("Read");
            Reading = true;
        }

        /// <summary>
        /// While he is reading no behavior is updated. Otherwise, when he is empty-handed, not
        /// ready for bed and in the room the camera shows, the closest inventory item is checked
        /// for automatic pickup.
        /// </summary>
        protected override void UpdateBehavior(float secondsElapsed)
        {
            if (Reading)
                return;

            if (!ReadyForBed && Item == null && AdventureGameState.Instance.CameraFocusEntity != null && Room == AdventureGameState.Instance.CameraFocusEntity.Room)
            {
                InventoryItem nearbyItem = Scene.CheckClosestCollision(this, "InventoryItem") as InventoryItem;

                if (nearbyItem != null)
                {
                    // Detergent is taken only while he follows the RC car in the laundry room.
                    // That case skips CanPickUp, which would refuse a non-comic there.
                    if ((CanPickUp(nearbyItem) && nearbyItem is ComicBook)
                        || (nearbyItem is Detergent && CurrentBehavior is FollowAndTalkBehavior
                        && (CurrentBehavior as FollowAndTalkBehavior).FollowObject is RCCar && Room is LaundryRoom))
                    {
                        nearbyItem.Pickup(this, true);

                        Item = nearbyItem;

                        ItemPickedUp(Item);

                        // Returning here skips the inherited behavior update for this frame.
                        return;
                    }
                }
            }

            base.UpdateBehavior(secondsElapsed);
        }

        /// <summary>
        /// He gets a higher collision priority while carrying something: .6 instead of .3.
        /// </summary>
        public override void Update(float secondsElapsed)
        {
            if (Item != null)
                CollisionPriority = .6f;
            else
                CollisionPriority = .3f;

            base.Update(secondsElapsed);
        }
    }
}
