/*
 * Walks an actor to a target object, possibly across several rooms, then runs an optional
 * callback. StartFindObject pushes the behavior and records the starting room. Each Update then
 * either steers toward the target's find position in its room or calls FindExit, which runs a
 * depth-first reachability search to pick the next door or side exit. FindExit marks the room
 * beyond that exit visited, so the route never turns back. Simulate teleports the actor after a
 * timeout, and FoundTarget ends the search by popping the behavior before running the callback.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using PixelEngine;

namespace AdventureLib
{
    public class FindObjectBehavior : ActorBehavior
    {
        public RoomObject TargetObject { get; private set; }
        /// <summary>
        /// -1 turns waiting off; any other value makes arrival wait until the target's absolute DX
        /// drops below it.
        /// </summary>
        public float WaitForDX { get; set; }

        private Room targetRoom;
        /// <summary>
        /// Rooms already entered or chosen as the next hop in this search; they are excluded from
        /// all routing.
        /// </summary>
        private Dictionary<Room, bool> visitedRooms = new Dictionary<Room, bool>();
        /// <summary>
        /// Rooms explored by the reachability search of the current FindExit call.
        /// </summary>
        private Dictionary<Room, bool> searchedRooms = new Dictionary<Room, bool>();
        private float desiredPosition;
        private Door desiredDoor;
        /// <summary>
        /// Set when a new route step must be planned from the actor's current room.
        /// </summary>
        private bool needExit;
        private bool foundTarget;
        private Action findAction;
        private bool findContainingRoomOnly;
        private bool stopInstantly;

        public FindObjectBehavior()
        {
            WaitForDX = -1;
        }

        public void StartFindObject(RoomObject target)
        {
            StartFindObject(target, null, false, true);
        }

        /// <summary>
        /// Finishes at once, without pushing, when the actor is already in the target's room and
        /// either only the room matters or its MidX is within one pixel scale of the target's find
        /// position. The callback still runs in that case.
        /// </summary>
        public virtual void StartFindObject(RoomObject target, Action findAction, bool findContainingRoomOnly, bool stopInstantly = true)
        {
            if (Actor.Room == target.Room &&
                (findContainingRoomOnly || Math.Abs(Actor.MidX - target.FindXPosition) < PixGame.PixelScale))
            {
                if (findAction != null)
                    findAction();
                return;
            }

            // When already on top, the behavior is not pushed again, so StartBehavior does not run
            // and TotalElapsedSeconds keeps counting.
            if (Actor.CurrentBehavior != this)
                Actor.PushBehavior(this);

            Actor.Stop(0);
            Actor.DX = 0;
            desiredDoor = null;
            foundTarget = false;
            TargetObject = target;
            targetRoom = TargetObject.Room;
            this.findAction = findAction;
            this.findContainingRoomOnly = findContainingRoomOnly;
            this.stopInstantly = stopInstantly;

            visitedRooms.Clear();
            needExit = true;
            // Marking the starting room stops FindExit from routing back into it.
            visitedRooms[Actor.Room] = true;
        }

        public override void ResumeBehavior()
        {
            base.ResumeBehavior();
        }

        public override void Simulate(float secondsElapsed)
        {
            base.Simulate(secondsElapsed);

            // Example: more than 3 seconds in the target's room, or 5 seconds elsewhere, counted
            // from the last StartBehavior, ends the search. The actor is moved straight into the
            // target's room, onto its find position and floor.
            float secondsUntilStuck = Actor.Room == TargetObject.Room ? 3 : 5;
            if (TotalElapsedSeconds > secondsUntilStuck)
            {
                // stuck?  just move to where target is and call it a day
                if (Actor.Room != TargetObject.Room)
                {
                    Actor.Room.RemoveObject(Actor);
                    TargetObject.Room.AddObject(Actor);
                }
                Actor.MidX = TargetObject.FindXPosition;
                Actor.Y = Actor.Room.FloorMid - Actor.Height;
                FoundTarget(TargetObject);
            }
        }

        public override void StopBehavior(bool resumePrevious)
        {
            base.StopBehavior(resumePrevious);

            Actor.Acceleration = 0;
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);

            // The target changed rooms since the search began, so the search restarts: this
            // behavior is popped and, unless the restart finishes at once, pushed again with its
            // time reset.
            if (targetRoom != TargetObject.Room)
            {
                StopBehavior(false);
                StartFindObject(TargetObject, findAction, findContainingRoomOnly, stopInstantly);
                return;
            }

            if (TargetObject is InventoryItem)
            {
                // An inventory item that is in no room, or no longer listed in its room, ends the
                // search as if found.
                if (TargetObject.Room == null || !TargetObject.Room.ContainsObject(TargetObject))
                {
                    // target disappeared.
                    FoundTarget(TargetObject);
                    return;
                }
            }

            // Once the actor is in the target's room, the goal becomes the target's find position
            // and no more exits are planned.
            if (!foundTarget && Actor.Room == TargetObject.Room)
            {
                if (findContainingRoomOnly)
                {
                    FoundTarget(TargetObject);
                    return;
                }
                else
                {
                    desiredPosition = TargetObject.FindXPosition;
                    needExit = false;
                }
            }

            if (needExit)
            {
                // FoundTarget also runs when no route exists, so the callback still fires.
                if (!FindExit())
                {
                    // no route to get to this object... just say something
                    FoundTarget(TargetObject);
                    return;
                }
            }

            // While a door is the next hop, the actor steers toward the door's midpoint and opens
            // it once close and overlapping. After opening, needExit makes the next Update plan
            // again from whatever room the actor is then in.
            if (desiredDoor != null)
            {
                // time to open a door
                Actor.OverrideZoneCheck = true;
                foreach (var door in Actor.Room.Doors)
                {
                    // Opens only when the actor is at a movement limit or within 3 pixel scales of
                    // the door centre and actually overlaps it. The probe bypasses the zone check,
                    // as in BehavingActor.Update.
                    if (door == desiredDoor &&
                        (Actor.X == Actor.StartMoveX || Actor.BoundingBox.Right == Actor.EndMoveX || Math.Abs(Actor.MidX - door.MidX) < PixGame.PixelScale * 3) &&
                        PixelCollision.CheckCollision(Actor, door))
                    {
                        desiredDoor = null;
                        door.Interact(Actor);
                        needExit = true;
                        Actor.OverrideZoneCheck = false;
                        Actor.Stop();
                        return;
                    }
                }
                Actor.OverrideZoneCheck = false;
            }
            else if ((Actor.DX > 0 && Actor.MidX > desiredPosition) ||
                     (Actor.DX < 0 && Actor.MidX < desiredPosition) ||
                     Actor.MoveToLocationStopped)
            {
                // gone too far or movement stopped... just adjust
                if (WaitForDX == -1 || Math.Abs(TargetObject.DX) < WaitForDX)
                {
                    // Reached when the actor has passed desiredPosition in its direction of travel
                    // or its movement has stopped. In the target's room that counts as arrival.
                    // Elsewhere, the behavior just stops if the target was already found, and
                    // otherwise plans the next exit. Example: WaitForDX 5 with target DX -8 skips
                    // all of this and keeps steering.
                    if (Actor.Room == TargetObject.Room)
                    {
                        if (stopInstantly)
                            Actor.DX = 0;

                        FoundTarget(TargetObject);
                    }
                    else if (foundTarget)
                    {
                        if (stopInstantly)
                            Actor.DX = 0;

                        StopBehavior();
                    }
                    else
                        needExit = true;
                    return;
                }
            }

            // Accelerates toward desiredPosition at RunSpeed; BehavingActor.Update turns
            // Acceleration into a change of DX each frame.
            if (desiredPosition < Actor.MidX)
                Actor.Acceleration = -Actor.RunSpeed;
            else
                Actor.Acceleration = Actor.RunSpeed;
        }

        /// <summary>
        /// With a callback, the behavior pops without resuming the one below, so the callback
        /// decides what runs next. Without one, the previous behavior is resumed.
        /// </summary>
        protected virtual void FoundTarget(RoomObject target)
        {
            foundTarget = true;
            needExit = false;
            Actor.Acceleration = 0;

            if (findAction != null)
            {
                StopBehavior(false);
                findAction();
            }
            else
                StopBehavior();
        }

        private bool RoomIsValid(Room room)
        {
            return !visitedRooms.ContainsKey(room);
        }

        /// <summary>
        /// Picks the exit whose far side is closest in a straight line to the target's bottom edge.
        /// Candidates must lead to an unvisited room from which the target can be reached. Doors
        /// are measured from the linked door on the other side, side exits from the room edge at
        /// floor level. A later candidate wins only when strictly closer, so on a tie a door beats
        /// a side exit and the left exit beats the right.
        /// </summary>
        private bool FindExit()
        {
            needExit = false;
            searchedRooms.Clear();

            float closestDistance = float.MaxValue;
            Room closestRoom = null;
            float closestPosition = 0;

            foreach (var door in Actor.Room.Doors)
            {
                if (door.GetOtherRoom(Actor.Room) != null && Actor.CanOpenDoor(door) && RoomIsValid(door.GetOtherRoom(Actor.Room)) && CanReachTargetFromRoom(door.GetOtherRoom(Actor.Room)))
                {
                    var dist = Vector2.Distance(new Vector2(door.OtherDoor.X, door.OtherDoor.BoundingBox.Bottom), new Vector2(TargetObject.X, TargetObject.BoundingBox.Bottom));
                    if (dist < closestDistance)
                    {
                        closestDistance = dist;
                        desiredDoor = door;
                        closestPosition = door.MidX;
                        closestRoom = door.GetOtherRoom(Actor.Room);
                    }
                }
            }
            if (Actor.Room.HasLeftExit && RoomIsValid(Actor.Room.GetRoomToLeft()) && CanReachTargetFromRoom(Actor.Room.GetRoomToLeft()))
            {
                var dist = Vector2.Distance(new Vector2(Actor.Room.StartX, Actor.Room.FloorMid), new Vector2(TargetObject.X, TargetObject.BoundingBox.Bottom));
                if (dist < closestDistance)
                {
                    desiredDoor = null;
                    closestDistance = dist;
                    // Side exit positions lie outside the room: the actor's width plus two pixel
                    // scales before StartX on the left, two pixel scales past EndX on the right.
                    closestPosition = Actor.Room.StartX - Actor.Width - PixGame.PixelScale * 2;
                    closestRoom = Actor.Room.GetRoomToLeft();
                }
            }
            if (Actor.Room.HasRightExit && RoomIsValid(Actor.Room.GetRoomToRight()) && CanReachTargetFromRoom(Actor.Room.GetRoomToRight()))
            {
                var dist = Vector2.Distance(new Vector2(Actor.Room.EndX, Actor.Room.FloorMid), new Vector2(TargetObject.X, TargetObject.BoundingBox.Bottom));
                if (dist < closestDistance)
                {
                    desiredDoor = null;
                    closestDistance = dist;
                    closestPosition = Actor.Room.EndX + PixGame.PixelScale * 2;
                    closestRoom = Actor.Room.GetRoomToRight();
                }
            }

            if (closestRoom != null)
            {
                desiredPosition = closestPosition;
                // The chosen room is marked visited now, before the actor reaches it.
                visitedRooms[closestRoom] = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Depth-first search through doors the actor can open and through side exits. It skips
        /// visited rooms and rooms already searched during this FindExit call; searchedRooms is
        /// shared by every candidate of that call.
        /// </summary>
        private bool CanReachTargetFromRoom(Room room)
        {
            if (room == TargetObject.Room)
                return true;

            searchedRooms[room] = true;

            foreach (var door in room.Doors)
            {
                if (door.GetOtherRoom(room) != null && Actor.CanOpenDoor(door) && RoomIsValid(door.GetOtherRoom(room)) && !searchedRooms.ContainsKey(door.GetOtherRoom(room)) && CanReachTargetFromRoom(door.GetOtherRoom(room)))
                    return true;
            }

            if (room.HasLeftExit)
            {
                var nextRoom = room.GetRoomToLeft();
                if (RoomIsValid(nextRoom) && !searchedRooms.ContainsKey(nextRoom))
                    if (CanReachTargetFromRoom(nextRoom))
                        return true;
            }
            if (room.HasRightExit)
            {
                var nextRoom = room.GetRoomToRight();
                if (RoomIsValid(nextRoom) && !searchedRooms.ContainsKey(nextRoom))
                    if (CanReachTargetFromRoom(nextRoom))
                        return true;
            }

            return false;
        }
    }
}
