/*
 * Turns touches and gestures into movement of the camera-focus entity, but only when it is a
 * MovingActor that can move. A press records which side of the entity it landed on. While the
 * finger moves, ForceMove follows the side the touch is on; while it is held, the push continues
 * only if the touch is still on the recorded side. Releasing the tracked finger ends this and sets
 * hadTouch, which lets a tap walk the player to the tapped point, but only until the next draw
 * clears it. A double tap near the player queues an Interact press.
 */
using Microsoft.Xna.Framework;
using System;
using PixelEngine;
using Microsoft.Xna.Framework.Input.Touch;

namespace AdventureLib
{
    public class GameTouchArea : UIElement
    {
        /// <summary>
        /// Direction of the current touch relative to the entity: 1 for right, -1 for left, 0 for
        /// none.
        /// </summary>
        private float dx;
        private int touchID;
        private bool haveTouch, hadTouch;
        private Vector2 lastTouchPosition;
        public Func<PixTouch, bool> TouchFunction { get; set; }

        public override bool HandleTouch(PixTouch touch)
        {
            // A TouchFunction that returns true takes the touch, and the movement handling below
            // is skipped.
            if (TouchFunction != null && TouchFunction(touch))
            {
                return true;
            }

            if (AdventureGameState.Instance.CameraFocusEntity is MovingActor ent && ent.CanMove)
            {
                // Screen-space X of the entity's middle, compared against the touch position.
                float playerPos = ent.MidX - PixGame2D.Instance.CameraX;
                switch (touch.TouchState)
                {
                    case EPixTouchState.Held:
                        if (haveTouch)
                        {
                            // A held touch keeps pushing only while it stays on the side recorded
                            // at the last press or move.
                            if (touch.Position.X > playerPos && dx == 1) ent.ForceMove = 1;
                            else if (touch.Position.X <= playerPos && dx == -1) ent.ForceMove = -1;
                        }
                        break;
                    case EPixTouchState.Moved:
                        if (haveTouch)
                        {
                            if (touch.Position.X > playerPos)
                            {
                                dx = 1;
                                ent.ForceMove = 1;
                            }
                            else
                            {
                                dx = -1;
                                ent.ForceMove = -1;
                            }
                        }
                        lastTouchPosition = touch.Position;
                        break;
                    case EPixTouchState.Pressed:
                        if (touch.Position.X > playerPos) dx = 1;
                        else dx = -1;
                        touchID = touch.TouchID;
                        lastTouchPosition = touch.Position;
                        haveTouch = true;
                        break;
                    case EPixTouchState.Released:
                        // Only the release of the finger recorded at the press ends the tracking.
                        if (touchID == touch.TouchID)
                        {
                            dx = 0;
                            if (haveTouch)
                            {
                                hadTouch = true;
                                haveTouch = false;
                            }
                        }
                        break;
                }
                // Movement touches are not reported as handled, so the result is true only when
                // TouchFunction took the touch.
                return false;
            }
            return false;
        }

        public override bool HandleGesture(PixGesture gesture)
        {
            if (AdventureGameState.Instance.CameraFocusEntity is MovingActor ent && ent.CanMove)
            {
                switch (gesture.GestureType)
                {
                    case EPixGestureType.Tap:
                        if (hadTouch)
                        {
                            if (ent is AdventurePlayer)
                            {
                                ent.GoToX(gesture.Position.X + PixGame2D.Instance.CameraX);
                            }
                        }
                        break;
                    case EPixGestureType.DoubleTap:
                        if (ent is AdventurePlayer)
                        {
                            // Counts only when the double tap lands within 20 pixel cells of the
                            // player's middle, in world coordinates.
                            if (Math.Abs((ent.MidX) - (gesture.Position.X + PixGame2D.Instance.CameraX)) < PixGame.PixelScale * 20)
                            {
                                PixGame.InputManager.AddPressed("Interact");
                            }
                        }
                        break;
                    case EPixGestureType.Hold:
                        break;
                    case EPixGestureType.Drag:
                        break;
                    case EPixGestureType.Flick:
                        break;
                }

                // While the entity can move, every gesture is reported as handled, including the
                // ignored kinds.
                return true;
            }
            return false;
        }

        protected override void DrawContents()
        {
            base.DrawContents();
            // Clearing here limits a tap's walk-to effect to the frame in which the release was
            // seen.
            hadTouch = false;
        }
    }
}
