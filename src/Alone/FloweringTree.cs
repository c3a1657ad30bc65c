/*
 * Tree that sheds petals. When added to the game it registers a room-lit drift particle type whose
 * base line is its room's back floor. On some updates it then emits a petal from one of four
 * flower spots.
 */
using Microsoft.Xna.Framework;

using PixelEngine;
using AdventureLib;

namespace Alone
{
	public class FloweringTree : SimpleObject
	{
		public FloweringTree() : base("Tree")
		{
		}

		public override void AddedToGame()
		{
			base.AddedToGame();

			InGame.Instance.PixelParticleSystem.AddParticleType("PetalBackground",
				new LitDriftParticle()
				{
					Color = new PixColor(242, 255, 195, 255),
					Duration = 4.0f,
					DurationRand = 0.5f,
					DriftDX = 60.0f,
					DriftDY = 18.0f,
					DriftDelta = 60.0f,
					BaseY = Room.FloorBack,
					Fade = true
				});
		}

		/// <summary>
		/// Flower spots in unscaled pixels from the tree's origin; they are multiplied by
		/// PixelScale when a petal is emitted.
		/// </summary>
		private static Vector2[] flowerOffsets = new Vector2[]
		{
			new Vector2(2, 7),
			new Vector2(9, 10),
			new Vector2(12, 2),
			new Vector2(4, 3),
		};

		/// <summary>
		/// All four spots have the same weight, so none is favored.
		/// </summary>
		private static RandomBucket<int> flowerBucket = new RandomBucket<int>()
			.Add(0, 2).Add(1, 2).Add(2, 2).Add(3, 2);

		public override void Update(float secondsElapsed)
		{
			base.Update(secondsElapsed);

			// Occasionally emit a petal
			// Offset from origin of the object.

			if (PixGame.Random.Next() < 0.01f)
			{
				Vector2 offset = flowerOffsets[flowerBucket.Choose()];
				// Depth minus 0.001 keeps the petal layered just off the tree, and its color is
				// pre-lit by the room's light.
				InGame.Instance.PixelParticleSystem.Emit("PetalBackground", X + offset.X * PixGame.PixelScale,
					Y + offset.Y * PixGame.PixelScale, Depth - 0.001f, new PixColor(242, 255, 195, 255) * Room.LightColor);
			}
		}
	}
}
