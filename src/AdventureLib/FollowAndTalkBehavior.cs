using System;
using PixelEngine;

namespace AdventureLib
{
    /// <summary>
    /// Walks beside a target for a timed span, chatting now and then; searches again when the
    /// target's last room is reached but the target is elsewhere.
    /// </summary>
    public class FollowAndTalkBehavior : TimedBehavior
    {
        public float FollowOffset { get; set; }
        public float SpeakSecondsBase { get; set; }
        public float SpeakSecondsRandom { get; set; }

        public RoomObject FollowObject { get; private set; }

        // Allow to follow into other rooms even if it doesn't make sense
        public bool ForceFollow { get; set; }

        // Set to -1 or 1 to hard-code left or right follow side
        public int ForceFollowSide { get; set; }

        private float lastTargetX;
        private Room lastTargetRoom;
        private float speakSeconds;
        private bool matchFollowSpeed;

        public FollowAndTalkBehavior()
            : base()
        {
            TimeLengthBase = 5.0f;
            TimeLengthRandom = 20.0f;

            SpeakSecondsBase = 4.0f;
            SpeakSecondsRandom = 4.0f;

            // 15 pixels at the current pixel scale, e.g. 105 screen units at scale 7.
            FollowOffset = PixGame.PixelScale * 15;
        }

        private void UpdateSpeakSeconds()
        {
            // From SpeakSecondsBase up to SpeakSecondsBase plus SpeakSecondsRandom seconds.
            speakSeconds = SpeakSecondsBase + (PixGame.Random.Next() * SpeakSecondsRandom);
        }

        public void StartFollow(RoomObject followObject)
        {
            StartFollow(followObject, false);
        }

        /// <summary>
        /// The search reaches DoFollow only once the target is found, so the timer runs during the
        /// search too. This assumes the actor has a "FindObject" behavior; otherwise the cast gives
        /// null and the next call throws.
        /// </summary>
        public void StartFollow(RoomObject followObject, bool forceFollow)
        {
            FollowObject = followObject;
            ForceFollow = forceFollow;
            // Full run speed until the actor first reaches its spot, then the target's speed.
            matchFollowSpeed = false;

            StartTimer();

            FindObjectBehavior findBehavior = Actor.GetBehavior("FindObject") as FindObjectBehavior;
            findBehavior.StartFindObject(followObject, DoFollow, true, false);
        }

        private void DoFollow()
        {
            Actor.PushBehavior(this);
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);

            // Continue following/talking for a limited amount of time?
            if (!ForceFollow && !CheckTimer())
            {
                StopBehavior();
                return;
            }

            // Where to walk to?
            float targetX = 0;

            // Target is out of this Room
            if (FollowObject.BoundingBox.Bottom != Actor.BoundingBox.Bottom ||
                Actor.Room.Zone != FollowObject.Room.Zone)
            {
                // Reached the target's last Room, so search for it again
                if (Actor.Room == lastTargetRoom)
                {
                    // Stop and restart the search, since the target moved on from where it was
                    // last seen.
                    Actor.Stop(0.5f);
                    StopBehavior(false);
                    StartFollow(FollowObject, ForceFollow);
                    return;
                }

                // Or just head to target's last sighting
                else
                {
                    targetX = lastTargetX;
                }
            }

            // Target is in this Room?
            else
            {
                // Remembered so the actor can head to this spot after the target leaves.
                lastTargetX = FollowObject.X;
                lastTargetRoom = FollowObject.Room;

                // A fixed side wins over the movement-based choice below.
                if (ForceFollowSide != 0)
                {
                    targetX = FollowObject.MidX + (FollowOffset * ForceFollowSide);
                }

                // Face into target's direction
                else if (FollowObject.DX > 0)
                {
                    // Moving right puts the follower behind it on the left.
                    targetX = FollowObject.MidX - FollowOffset;
                }

                else if (FollowObject.DX < 0)
                {
                    targetX = FollowObject.MidX + FollowOffset;
                }

                // If target isn't moving, guess by which side we're on
                else if (FollowObject.MidX > Actor.MidX)
                {
                    targetX = FollowObject.MidX - FollowOffset;
                }

                else
                {
                    targetX = FollowObject.MidX + FollowOffset;
                }

                // Speak sentences at random intervals
                speakSeconds -= secondsElapsed;

                // Only resets the countdown when a line was said, so a failed attempt tries again
                // next frame.
                if (speakSeconds <= 0 && !Actor.Speaking)
                {
                    if (Actor.SaySomething())
                    {
                        UpdateSpeakSeconds();
                    }
                }
            }

            // Reached target X?
            if (Math.Abs(Actor.MidX - targetX) < PixGame.PixelScale*5)
            {
                Actor.Acceleration = 0;
                if (Actor.DX != 0)
                {
                    Actor.Stop(0.25f);
                }

                // Once arrived, later catch-up walks never outrun the target.
                matchFollowSpeed = true;
            }

            // Keep walking or running
            else
            {
                float runSpeed = Actor.RunSpeed;
                // Can't get closer than target's speed. This creates a neat "escort" feel to it
                if (matchFollowSpeed && FollowObject is MovingActor)
                {
                    // Only a MovingActor has a RunSpeed; other objects keep the actor's own speed.
                    runSpeed = (FollowObject as MovingActor).RunSpeed;
                }

                if (Actor.MidX < targetX)
                {
                    Actor.Acceleration = runSpeed;
                }
                else
                {
                    Actor.Acceleration = -runSpeed;
                }
            }
        }

        public override void StopBehavior(bool resumePrevious)
        {
            base.StopBehavior(resumePrevious);

            // Stops movement however the behavior ends, including the restart in Update.
            Actor.Stop();
        }
    }
}
