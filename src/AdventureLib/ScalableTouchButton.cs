using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using PixelEngine;
using System;
using System.Linq;

namespace AdventureLib
{
	public class ScalableTouchButton : UIElement
	{
		protected TouchLocation? ownedTouchLocation;
		public Rectangle ButtonRect;
		public string buttonName;
		public string text;
		public bool ownPress;
		public bool scaleOnPress = false;
		public bool scaleOnHover = true;
		public float Scale;
		public Dock dock;

		public ScalableTouchButton(string name) : this(name, null)
		{ }

		public ScalableTouchButton(string name, string text)
		{
			Scale = 1;
			this.buttonName = name;
			this.text = text;
			if (text == null)
				text = name;
			Width = Height = 55;
		}

		public override void Update(UICanvas canvas, Rectangle contentRect)
		{
			if (Visible)
			{
				ButtonRect = new Rectangle((int)(contentRect.Center.X - Width * Scale / 2), (int)(contentRect.Center.Y - Height * Scale / 2), (int)(Width * Scale), (int)(Height * Scale));
				// A new release inside the button claims ownership; an owned touch is kept only
				// while it is pressed or moved. ReleasedTouch is read via .Value, so it must never
				// be null here.
				if (ownedTouchLocation == null || ownedTouchLocation.Value.Id != PixTouch.ReleasedTouch.Value.Id)
				{
					if (ButtonRect.Contains(PixTouch.ReleasedTouch.Value.Position))
					{
						ownedTouchLocation = PixTouch.ReleasedTouch.Value;
					}
				}
				else
				{
					var pressedTouch = PixTouch.TouchForId(ownedTouchLocation.Value.Id);
					if (pressedTouch != null)
					{
						if (pressedTouch.Value.State != TouchLocationState.Moved && pressedTouch.Value.State != TouchLocationState.Pressed)
						{
							ownedTouchLocation = null;
						}
					}
					else
					{
						ownedTouchLocation = null;
					}
				}

				// The input is true only while the owned touch is still inside the button, so
				// sliding off releases it without dropping ownership.
				PixGame.Instance.SetInput("Touch_" + buttonName, ownedTouchLocation != null && ButtonRect.Contains(ownedTouchLocation.Value.Position));
				ownPress = ownedTouchLocation != null && ButtonRect.Contains(ownedTouchLocation.Value.Position);
				if (scaleOnHover)
				{
					Scale = ownPress ? PixGame.PixelScale / 2f * 1.25f : PixGame.PixelScale / 2f;
				}
			}
		}

		public override void Draw()
		{
			if (Visible)
			{
				if (scaleOnPress)
				{
					Scale = ownPress ? PixGame2D.PixelScale * 1.25f : PixGame2D.PixelScale;
				}
				else
				{
					// Raises WorldScale so the button never draws smaller than one game pixel per
					// pixel after the UI canvas scale is applied.
					if (WorldScale * UICanvas.Scale < PixGame2D.PixelScale / Scale)
						WorldScale = PixGame2D.PixelScale / Scale / UICanvas.Scale;
				}
				PixResource.ui["DisplayPanel9"].Draw(Transform, PixColor.Black * 0.5f);
				if (ownedTouchLocation == null)
					AdventureGameStateBase.BlackBoarderFont.Draw("Touch_" + buttonName, PixFontAlignment.Center, Transform, PixColor.White);
				else
					AdventureGameStateBase.BlackBoarderFont.Draw("Touch_" + buttonName, PixFontAlignment.Center, Transform, PixColor.Lerp(PixColor.White, PixColor.Red, 0.65f));
			}
		}
	}
}
