/*
 * Gives a speaking room entity horizontal movement. Each frame it picks one source, in priority
 * order: the move axis from input (when this actor has camera focus and no popup is open), a
 * one-frame ForceMove direction, or a walk toward DestinationX started by GoToX. Update turns the
 * chosen direction into acceleration, subtracts the drag measured on the previous frame and snaps
 * tiny speeds to zero. It then clamps the actor against its walkable range and assigns the
 * containing room unless bounds stopped it. The walkable range is the room's range narrowed by
 * ForceStartMoveX and ForceEndMoveX, and room exits let the actor pass the ends.
 */
using PixelEngine;
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace AdventureLib
{
    public class MovingActor : Speaker
    {
        /// <summary>
        /// The amount of effort the sprite puts into running
        /// </summary>
        public float RunSpeed;
        /// <summary>
        /// How quickly the sprite comes to a stop
        /// </summary>
        public float Drag { get; set; }

        /// <summary>
        /// Direction (-1 or 1) to walk in for one frame, as if from input; cleared once used
        /// </summary>
        public float ForceMove { get; set; }

        /// <summary>
        /// If true, the object will only be bounded by its top-down boundaries
        /// </summary>
        public bool ObeyObjectBounds { get; set; }

        /// <summary>
        /// When true, CheckBounds neither clamps position nor ends walks, and it always reports the
        /// actor as in bounds.
        /// </summary>
        public bool IgnoreBounds { get; set; }

        /// <summary>
        /// Gates only input from the move axis. ForceMove and GoToX walks still move the actor when
        /// this is false.
        /// </summary>
        public virtual bool CanMove { get; set; }

        /// <summary>
        /// Extra limits on the walkable range. The defaults leave the room's own StartMoveX and
        /// EndMoveX in force, and ClearForceStart restores them.
        /// </summary>
        public float ForceStartMoveX = float.MinValue;
        public float ForceEndMoveX = float.MaxValue;

        public float DestinationX { get; private set; }
        /// <summary>
        /// True while a GoToX walk is in progress. Input, ForceMove, Stop, arrival or hitting a
        /// boundary clear it.
        /// </summary>
        public bool Moving
        {
            get { return moveToLocation; }
        }

        public Point[] HandPositions { get; protected set; }
        /// <summary>
        /// The frame index is made absolute, so a negative frame number uses the same hand point as
        /// its positive counterpart. HandPositions must hold an entry for every such index.
        /// </summary>
        public Vector2 HandPosition { get => Animation.GetFramePixelPosition(BoundingBox, HandPositions[Math.Abs(Animation.CurrentSequence.Frames[Animation.CurrentFrame])]); }
        /// <summary>
        /// Math.Max applies the stricter of the forced limit and the room limit. For example, a
        /// room start of 0 and a forced start of 120 give 120.
        /// </summary>
        public virtual float StartMoveX
        {
            get { return Math.Max(ForceStartMoveX, Room.StartMoveX); }
        }

        public virtual float EndMoveX
        {
            get { return Math.Min(ForceEndMoveX, Room.EndMoveX); }
        }

        /// <summary>
        /// Any nonzero DX reports priority 0.1 in place of the base value.
        /// </summary>
        public override float CollisionPriority
        {
            get
            {
                if (DX != 0)
                {
                    return 0.1f;
                }
                return base.CollisionPriority;
            }
            set { base.CollisionPriority = value; }
        }

        public MovingActor()
        {
            RunSpeed = 300f * PixGame.PixelScale;
            Drag = .8f;
            DestinationX = 0;
            ForceMove = 0f;
        }

        public void ClearForceStart()
        {
            ForceStartMoveX = float.MinValue;
            ForceEndMoveX = float.MaxValue;
        }

        public virtual void Face(RoomObject faceObject)
        {
            Face(faceObject.MidX);
        }

        /// <summary>
        /// Faces left when the actor's middle is right of xPos, and faces right otherwise,
        /// including when they are equal. The sequence is only started if it is not already
        /// playing.
        /// </summary>
        public virtual void Face(float xPos)
        {
            if (MidX > xPos)
            {
                if (Animation.CurrentSequence.Name != "StandLeft")
                {
                    Animation.PlaySequence("StandLeft");
                }
            }
            else
            {
                if (Animation.CurrentSequence.Name != "StandRight")
                {
                    Animation.PlaySequence("StandRight");
                }
            }
        }

        /// <summary>
        /// State of a GoToX walk. fromX is MidX at the start and fixes which direction Update tests
        /// for arrival. arriveAction runs on arrival.
        /// </summary>
        private bool moveToLocation;
        private float fromX;
        private Action arriveAction;
        public virtual void GoToX(float x)
        {
            GoToX(x, null);
        }
        /// <summary>
        /// Cancels the current speed and starts a walk. The arrive action runs only on reaching the
        /// target, never when a boundary, input, ForceMove or Stop ends the walk.
        /// </summary>
        public virtual void GoToX(float x, Action arriveAction)
        {
            DX = 0;
            DestinationX = x;
            fromX = MidX;
            MoveToLocationStopped = false;
            this.arriveAction = arriveAction;
            // A target less than one PixelScale away counts as reached: the action runs at once
            // and no walk animation starts.
            if (System.Math.Abs(MidX - x) < PixGame.PixelScale)
            {
                // Already at the destination, which also ends any move still under way
                moveToLocation = false;
                if (arriveAction != null)
                {
                    arriveAction.Invoke();
                }
            }
            else
            {
                moveToLocation = true;
                if (DestinationX > MidX)
                {
                    Animation.PlaySequence("WalkRight");
                }
                else
                {
                    Animation.PlaySequence("WalkLeft");
                }
            }
        }

        private float previousDrag;

        public override void AddedToGame()
        {
            base.AddedToGame();
        }

        public bool MoveToLocationStopped { get; protected set; }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);

            // Reset every frame. CheckBounds sets it again when a boundary halts a walk, so it is
            // true only in the frame of that stop.
            MoveToLocationStopped = false;
            if (Animation.CurrentSequence.Name == "WalkLeft" || Animation.CurrentSequence.Name == "WalkRight")
            {
                // Walk animation speed follows horizontal speed at 0.4 per PixelScale unit of DX,
                // capped at 10. For example, DX of 20 units gives 8, and DX of 30 gives 12, capped
                // to 10.
                Animation.CurrentSequence.AnimationSpeed = Math.Min((Math.Abs(DX) / PixGame.PixelScale) * .4f, 10f);
            }
            // The containing room is looked up before moving but only assigned after CheckBounds
            // passes.
            Room newRoom = AdventureGameState.Instance.GetContainingRoom(this);
            float xDirection = 0f;
            if (CanMove)
            {
                if (AdventureGameState.Instance.CameraFocusEntity == this && AdventureGameState.Instance.PopupCount == 0)
                {
                    xDirection = PixGame.InputManager.GetAxis("MoveLeftRight");
                }
            }
            // Input wins over everything else and cancels any walk, pending ForceMove and target.
            if (xDirection != 0f)
            {
                moveToLocation = false;
                DestinationX = 0;
                ForceMove = 0f;
            }
            else if (ForceMove != 0)
            {
                moveToLocation = false;
                xDirection = ForceMove;
                ForceMove = 0f;
                DestinationX = 0f;
            }
            else if (moveToLocation)
            {
                if (DestinationX > fromX)
                {
                    if (MidX >= DestinationX)
                    {
                        moveToLocation = false;
                        DX = 0f;
                    }
                    else
                    {
                        xDirection = 1f;
                    }
                }
                else
                {
                    if (MidX <= DestinationX)
                    {
                        moveToLocation = false;
                        DX = 0f;
                    }
                    else
                    {
                        xDirection = -1f;
                    }
                }
                // The walk flag is already cleared here, so an arrive action that calls GoToX
                // starts a fresh walk.
                if (!moveToLocation)
                {
                    if (arriveAction != null)
                    {
                        arriveAction();
                    }
                }
            }
            float v = xDirection * RunSpeed;
            // Drag is measured from DX before this frame's change and applied on the next frame.
            // Trace with RunSpeed 300, PixelScale 1, direction 1 and 1/60 s per frame: DX goes 0
            // to 5 with drag 0; then to 10 with drag 1 recorded; then 10 − 1 + 5 = 14.
            float nextDrag = DX * Drag * secondsElapsed * 15;
            // If last frame's drag is larger than the current speed, the speed stops outright
            // instead of reversing.
            if (Math.Abs(previousDrag) > Math.Abs(DX))
            {
                DX = 0;
            }
            else
            {
                DX -= previousDrag;
            }
            DX += v * secondsElapsed;
            previousDrag = nextDrag;
            // Any DX smaller than PixelScale in size snaps to zero, so coasting ends instead of
            // trailing off.
            if (DX != 0)
            {
                if (Math.Abs(DX) < PixGame.PixelScale)
                {
                    DX = 0f;
                }
            }
            // When bounds clamp the actor, the room is not changed this frame.
            if (!CheckBounds())
            {
                newRoom = null;
            }
            if (newRoom != null)
            {
                Room = newRoom;
            }
        }

        /// <summary>
        /// Left is checked before right. The position is clamped at a blocked end either way, but a
        /// walk is cancelled only when DX points into that end.
        /// </summary>
        public virtual bool CheckBounds()
        {
            if (!IgnoreBounds)
            {
                if (!CanMoveLeft())
                {
                    /// Clamp position
                    X = StartMoveX;
                    if (DX < 0)
                    {
                        /// Got to boundary, so stop
                        moveToLocation = false;
                        MoveToLocationStopped = true;
                    }
                    return false;
                }
                else if (!CanMoveRight())
                {
                    // Puts the right edge, X plus Width, on EndMoveX.
                    X = EndMoveX - Width;
                    if (DX > 0)
                    {
                        moveToLocation = false;
                        MoveToLocationStopped = true;
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The actor can move right through an exit, or while its right edge is strictly inside
        /// EndMoveX. Touching EndMoveX exactly already counts as blocked.
        /// </summary>
        public virtual bool CanMoveRight()
        {
            return HasRightExit() || X + Width < EndMoveX;
        }
        public virtual bool CanMoveLeft()
        {
            return HasLeftExit() || X > StartMoveX;
        }

        /// <summary>
        /// An exit counts only when the forced limits do not narrow the range at this side.
        /// ObeyObjectBounds swaps the room's exit flag for an object check at the bounding box
        /// bottom.
        /// </summary>
        private bool HasLeftExit()
        {
            if (StartMoveX > Room.StartX)
            {
                return false;
            }
            if (ObeyObjectBounds)
            {
                return Room.HasObjectLeft(BoundingBox.Bottom);
            }
            else
            {
                return Room.HasLeftExit;
            }
        }
        private bool HasRightExit()
        {
            if (EndMoveX < Room.EndX)
            {
                return false;
            }
            if (ObeyObjectBounds)
            {
                return Room.HasObjectRight(BoundingBox.Bottom);
            }
            else
            {
                return Room.HasRightExit;
            }
        }

        /// <summary>
        /// Ends any walk without running its arrive action. The stand pose is chosen from the
        /// current sequence's Left suffix, with Stand as the fallback. AdventurePlayer instances
        /// keep their current animation.
        /// </summary>
        public virtual void Stop()
        {
            moveToLocation = false;
            DX = 0;
            DestinationX = 0f;
            if (!(this is AdventurePlayer))
            {
                string standSequence;
                if (Animation.CurrentSequence.Name.EndsWith("Left"))
                {
                    standSequence = "StandLeft";
                }
                else
                {
                    standSequence = "StandRight";
                }
                if (Animation.HasSequence(standSequence))
                {
                    Animation.PlaySequence(standSequence);
                }
                else
                {
                    Animation.PlaySequence("Stand");
                }
            }
        }
        /// <summary>
        /// Only two-frame sequences are toggled, between frames 0 and 1.
        /// </summary>
        public virtual void SwitchPose()
        {
            if (Animation.CurrentSequence.Frames.Length == 2)
            {
                Animation.SetFrame(1 - Animation.CurrentFrame);
            }
        }
        /// <summary>
        /// An item can be picked up only if it has no container and is at rest on both axes.
        /// </summary>
        public virtual bool CanPickUp(InventoryItem item)
        {
            return item.Container == null && item.DX == 0 && item.DY == 0;
        }
        /// <summary>
        /// These hooks are virtual so a subclass can change them. By default they allow every
        /// interaction and do nothing on pickup or drop.
        /// </summary>
        public virtual bool CanInteractWith(InteractableEntity entity)
        {
            return true;
        }
        public virtual bool CanItemInteractWith(InteractableEntity entity)
        {
            return true;
        }
        public virtual void ItemPickedUp(InventoryItem item)
        {

        }
        public virtual void ItemDropped(InventoryItem item)
        {

        }
    }
}
