/*
 * Background cloud that jumps back to MinX once it passes MaxX. It skips drawing when its box lies
 * outside the camera view, and it tints itself by the time-of-day light level.
 */
using AdventureLib;
using PixelEngine;

namespace Alone
{
	public class Cloud : PixEntity
	{
		/// <summary>
		/// Drawn from once in the constructor, so a cloud keeps the same image for its whole
		/// lifetime.
		/// </summary>
		private RandomBucket<string> cloudBucket =
			new RandomBucket<string>(PixGame.Random).Add("Cloud1", 1).Add("Cloud2", 2);
		public float MinX { get; set; }
		public float MaxX { get; set; }

		public Cloud()
		{
			PixImage image = PixGame.Instance.GetImage(cloudBucket.Choose());
			Animation = new PixAnimation(image, image.Width, image.Height);
			Animation.AddSequence("Default", new int[] { 0 }, 0f, false);
		}

		public override void Update(float secondsElapsed)
		{
			base.Update(secondsElapsed);
			if (X > MaxX)
			{
				X = MinX;
			}
		}

		public override void Draw()
		{
			if (X > Scene.CameraX + AdventureGame.Instance.ScreenWidth ||
				BoundingBox.Right < Scene.CameraX ||
				Y > Scene.CameraY + AdventureGame.Instance.ScreenHeight ||
				BoundingBox.Bottom < Scene.CameraY)
			{
				return;
			}

			base.Draw();

			// Set after drawing, so the new tint shows on the next frame's draw.
			Color = PixColor.White * AdventureGameState.Instance.TimeOfDayColor.LightLevel;
		}
	}
}
