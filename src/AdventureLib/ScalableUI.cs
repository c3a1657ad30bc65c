/*
 * Sizes touch controls for the screen's pixel density and places speech text on screen.
 * ScalableUI.Scale is computed once from the screen PPI and multiplies every size in the D-pad and
 * its buttons. The D-pad docks four arrow buttons to its edges. TextBubble centers a text over a
 * point, then clamps it inside horizontal margins and below the top of the view or the action
 * context display.
 */
using System;
using PixelEngine;

namespace AdventureLib
{
    public static class ScalableUI
    {
        public static float Scale { get; private set; }

        static ScalableUI()
        {
            // Rounds PPI/50 up. For example, 160 PPI gives 3.2, which becomes 4.
            Scale = (float)Math.Ceiling(PixGame.Instance.ScreenPPI / 50f);
        }
    }

    public class ScalableTouchButton: TouchButton
    {
        /// <summary>
        /// These alpha values are shared by every button. PressedChanged applies them.
        /// </summary>
        public static float PressedAlpha = 1;
        public static float UnpressedAlpha = .8f;

        public string TapAction { get; set; }

        private ImageElement image;

        /// <summary>
        /// Write-only setters that forward to the child image, which the constructor creates.
        /// </summary>
        public float HorizontalPadding { set { Child.HorizontalPadding = value; } }
        public float VerticalPadding { set { Child.VerticalPadding = value; } }

        public ScalableTouchButton(string name, string imageName): base(name)
        {
            image = new ImageElement(imageName);
            image.HorizontalAlignment = EHorizontalAlignment.Center;
            image.VerticalAlignment = EVerticalAlignment.Center;
            image.Scale = ScalableUI.Scale;
            Child = image;

            AllowMultiTouch = true;

            // Run once so the button starts at the unpressed alpha.
            PressedChanged();
        }
        public override bool HandleGesture(PixGesture gesture)
        {
            // A tap on a button with a TapAction reports that action to the input manager and
            // consumes the gesture, so the base handler never sees it.
            if(!string.IsNullOrEmpty(TapAction) && gesture.GestureType == EPixGestureType.Tap)
            {
                PixGame.InputManager.AddPressed(TapAction);
                return true;
            }
            return base.HandleGesture(gesture);
        }

        protected override void PressedChanged()
        {
            this.image.Alpha = Pressed ? PressedAlpha : UnpressedAlpha;
        }
    }

    public class DPad: Dock
    {
        public DPad() : this(true)
        {
           
        }

        public DPad(bool stretchToOverlap)
        {
            // Base size 40x38 times the scale. Button paddings use the same units.
            this.Width = 40 * ScalableUI.Scale;
            this.Height = 38 * ScalableUI.Scale;

            Children.Add(new ScalableTouchButton("Left", "ArrowLeft")
            {
                HorizontalAlignment = EHorizontalAlignment.Left,
                HorizontalPadding = 3 * ScalableUI.Scale,
                VerticalAlignment = EVerticalAlignment.Center,
                VerticalPadding = 5 * ScalableUI.Scale,
            });

            Children.Add(new ScalableTouchButton("Right", "ArrowRight")
            {
                HorizontalAlignment = EHorizontalAlignment.Right,
                HorizontalPadding = 3 * ScalableUI.Scale,
                VerticalAlignment = EVerticalAlignment.Center,
                VerticalPadding = 5 * ScalableUI.Scale,
            });

            Children.Add(new ScalableTouchButton("Up", "ArrowUp")
            {
                HorizontalAlignment = EHorizontalAlignment.Center,
                HorizontalPadding = 5 * ScalableUI.Scale,
                VerticalAlignment = EVerticalAlignment.Top,
                VerticalPadding = 3 *ScalableUI.Scale
            });

            Children.Add(new ScalableTouchButton("Down", "ArrowDown")
            {
                TapAction = "Stomp",
                HorizontalAlignment = EHorizontalAlignment.Center,
                HorizontalPadding = 5 * ScalableUI.Scale,
                VerticalAlignment = EVerticalAlignment.Bottom,
                VerticalPadding = 3*ScalableUI.Scale
            });


        }
    }

    /// <summary>
    /// Anchored by XCenter and YBottom in world coordinates. Draw recomputes the text position
    /// every call.
    /// </summary>
    public class TextBubble 
    {
        public float XCenter { get; set; }
        public float YBottom { get; set; }

        public PixText Text { get; protected set; }

        public bool AvoidActionContext { get; set; }


        public TextBubble()
        {
            this.Text = new PixText()
            {
                Depth = .05f
            };
        }

        public void SetText(string newText)
        {
            this.Text.Clear();
            this.Text.Append(newText);
        }


        public void Draw()
        {
            //Keep Tooltips mostly on screen and not in context actions:
            float minXScreen = PixGame2D.Instance.CameraX + Math.Max(PixGame.Instance.TitleSafeArea.X, PixGame.PixelScale * 2);
            float maxXScreen = PixGame2D.Instance.CameraX + PixGame.Instance.ScreenWidth - Math.Max(PixGame.Instance.TitleSafeArea.X, PixGame.PixelScale * 2);

            Text.X = XCenter - Text.Width / 2;
            if (Text.X < minXScreen)
            {
                Text.X = minXScreen;
            }
            // The right clamp runs after the left one, so a text wider than the range ends up
            // right-aligned and overruns the left margin.
            if (Text.BoundingBox.Right > maxXScreen)
            {
                Text.X = maxXScreen - Text.Width;
            }
            Text.Y = YBottom - Text.Height;
            float minY = PixGame2D.Instance.CameraY;

            // The top limit moves below the action context display only when AvoidActionContext is
            // set, the display is visible and no secondary UI is shown.
            if (PixGame.Instance.SecondaryUI == null && AvoidActionContext && AdventureGameState.Instance.ActionContextDisplay.Visible)
            {
                minY += AdventureGameState.Instance.ActionContextDisplay.ContentLayout.Bottom;
            }
            if (Text.Y < minY)
            {
                Text.Y = minY;
            }

            this.Text.Draw();
        }
    }
}
