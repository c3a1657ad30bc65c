/*
 * Weighted random choice among idle actions, each with a cooldown measured on the wall clock.
 * IdleBehavior.Update sums the weights of actions whose cooldown has passed and draws a number
 * scaled by that sum. It then runs the first eligible action that brings the running remainder to
 * zero or below.
 */
using System;
using System.Collections.Generic;
using PixelEngine;

namespace AdventureLib
{
    public class IdleAction
    {
        public float IdleChanceWeight { get; set; }
        public Action Action { get; set; }
        public float SecondsBetween { get; set; }
        /// <summary>
        /// Starts at DateTime's default value, so a new action is eligible at once.
        /// </summary>
        public DateTime LastOccurred { get; set; }

        public IdleAction()
        {
            // The cooldown defaults to 180 seconds.
            SecondsBetween = 3 /*minutes*/ * 60;
        }
    }

    public class IdleBehavior : ActorBehavior
    {
        public List<IdleAction> IdleActions { get; set; }

        private IdleAction lastIdleAction;



        public override void ResumeBehavior()
        {
            base.ResumeBehavior();
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);

            if (IdleActions.Count > 0)
            {
                // The action run on the previous Update gets its LastOccurred stamped here, which
                // starts its cooldown.
                if (lastIdleAction != null)
                {
                    lastIdleAction.LastOccurred = DateTime.Now;
                    lastIdleAction = null;
                }

                // add up weights
                float totalWeight = 0;
                foreach (var idleAction in IdleActions)
                {
                    if (idleAction != lastIdleAction)
                    {
                        // check time since action last occurred
                        if ((DateTime.Now - idleAction.LastOccurred).TotalSeconds > idleAction.SecondsBetween)
                            totalWeight += idleAction.IdleChanceWeight;
                    }
                }

                // generate random number to decide action
                float randomNum = PixGame.Random.Next() * totalWeight;

                // iterate actions subtracting chances and choosing if chance falls below
                foreach (var idleAction in IdleActions)
                {
                    if ((DateTime.Now - idleAction.LastOccurred).TotalSeconds <= idleAction.SecondsBetween)
                        continue;

                    // Example: eligible weights 1 and 3 with a draw of 2.5 give 2.5 - 1 = 1.5,
                    // then 1.5 - 3 = -1.5, so the second action runs.
                    randomNum -= idleAction.IdleChanceWeight;
                    if (randomNum <= 0)
                    {
                        DoAction(idleAction);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// A private overload, separate from the base class's delayed DoAction.
        /// </summary>
        private void DoAction(IdleAction action)
        {
            // do action
            lastIdleAction = action;
            action.Action();

        }
    }
}
