/*
 * Pushes itself onto the actor and, on each update, accelerates the actor at run speed away from a
 * target object. It keeps doing this while both share a room and their midpoints are less than 30
 * scaled pixels apart; with a scale of 7 that is 210 units. Otherwise it drops the target and
 * stops itself.
 */
using System;
using PixelEngine;

namespace AdventureLib
{
    public class AvoidBehavior : ActorBehavior
    {
        private RoomObject targetObject;

        public void AvoidObject(RoomObject targetObject)
        {
            this.targetObject = targetObject;

            Actor.PushBehavior(this);
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);

            if (targetObject.Room == Actor.Room &&
                Math.Abs(targetObject.MidX - Actor.MidX) < PixGame.PixelScale * 30)
			{
                // When the target is to the right the actor is pushed left, and otherwise right,
                // which includes equal midpoints.
                if (targetObject.MidX > Actor.MidX)
                {
                    Actor.Acceleration = -Actor.RunSpeed;
                }
                else
                {
                    Actor.Acceleration = Actor.RunSpeed;
                }
            }
            else
            {
                targetObject = null;
                StopBehavior();
            }
        }
    }
}
