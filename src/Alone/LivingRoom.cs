/*
 * Front-zone living room at grid cell (0, 0) holding a window, the TV, Dad and a family painting.
 * TV and Dad are given references to each other. The room's light level follows the TV's light,
 * easing toward it on each update.
 */
using Microsoft.Xna.Framework;

using PixelEngine;
using AdventureLib;

namespace Alone
{
	public class LivingRoom : InsideRoom
	{
		public TV TV { get; private set; }
		public Dad Dad { get; private set; }

		public override float LightLevel
		{
			get { return currentLightLevel; }
		}

		/// <summary>
		/// Starts fully lit; LightLevel reports this eased value rather than a fixed level.
		/// </summary>
		private float currentLightLevel = 1.0f;
		private float desiredLightLevel = 1.0f;

		public LivingRoom() : base("HouseFront", 0, 0, "LivingRoom")
		{
			PlayerSayText = "I just want to be quietly alone.\nIs that too much to ask?";

			InsideWindow insideWindow = new InsideWindow();
			insideWindow.X = StartX + PixGame.PixelScale * 15;
			insideWindow.Y = StartY + PixGame.PixelScale * 22;
			AddObject(insideWindow);

			TV = new TV();
			TV.X = StartX + PixGame.PixelScale * 35;
			TV.Y = FloorMid - TV.Height;
			AddObject(TV);

			Dad = new Dad();
			Dad.X = StartX + PixGame.PixelScale * 65;
			Dad.Y = FloorMid - Dad.Height;
			Dad.TV = TV;
			AddObject(Dad);

			TV.Dad = Dad;

			SimpleObject picture = new SimpleObject("PaintingFamily");
			picture.X = StartX + PixGame.PixelScale * 50;
			picture.Y = FloorBack - PixGame.PixelScale * 30;
			AddObject(picture);
		}

		public override void Update(float secondsElapsed)
		{
			base.Update(secondsElapsed);

			// Adjust lighting based on TV
			
			desiredLightLevel = 0.7f + TV.Instance.LightLevel * 0.3f;
			// The target spans 0.7 to 1.0 for a TV light of 0 to 1, and each update moves a tenth
			// of the gap. Easing from 1.0 toward 0.7 gives 0.97, then 0.943.
			currentLightLevel = PixUtil.Lerp(currentLightLevel, desiredLightLevel, 0.1f);
		}
	}
}
