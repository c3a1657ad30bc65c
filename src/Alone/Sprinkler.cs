/*
 * Garden sprinkler guarded by the dog. The player toggles it through Interact, and the On setter
 * refuses to turn it on unless the dog is eating. Otherwise the setter starts or stops a looping
 * sound. While the sprinkler is on, each update emits a lit Water particle, and turning it on
 * tells the neighbor to Sprinkle.
 */
using Microsoft.Xna.Framework;

using PixelEngine;
using AdventureLib;

namespace Alone
{
	public class Sprinkler : InteractableEntity
	{
		public override PixColor LightColor
		{
			// Set halfway between the inherited light and white, so the sprinkler reads brighter
			// than its surroundings.
			get { return PixColor.Lerp(base.LightColor, PixColor.White, 0.5f); }
		}

		public Peabody Neighbor { get; set; }
		public MrPickles Dog { get; set; }

		private bool on;
		public bool On
		{
			get { return on; }
			set
			{
				// Only turning on is guarded; turning off always goes through.
				if (value)
				{
					if (!Dog.Eating)
					{
						PlaySound("DogBark");
						InGame.Instance.Player.SayText("The dog seems protective of the sprinkler.\n" +
							"I don't want to get bitten.", 2.0f);
						// Returns before on changes, so the sprinkler stays off.
						return;
					}
				}
				
				on = value;
				
				if (on)
				{
					if (sprinklerSound == null)
					{
						sprinklerSound = PixGame.Instance.StartSound("Sprinkler", true);
						sprinklerSound.SetVolume(Volume);
					}
				}
				else
				{
					if (sprinklerSound != null)
					{
						sprinklerSound.Stop();
						sprinklerSound = null;
					}
				}
			}
		}

		public override string ActionString
		{
			get { return On ? "Turn off Sprinkler" : "Turn on Sprinkler"; }
		}

		private SimplePhysicsParticle waterParticle;
		private PixSoundInstance sprinklerSound;

		public Sprinkler()
		{
			Animation = new PixAnimation(PixGame.Instance.GetImage("Sprinkler"),
				3 * PixGame.PixelScale, 3 * PixGame.PixelScale);
			Animation.AddSequence("Default", new int[] { 0 }, 0f, false);
			Depth = 0.92f;

			// Registers the shared Water type in the constructor; its BaseY is filled in later in
			// AddedToGame, from the room's back floor.
			InGame.Instance.PixelParticleSystem.AddParticleType("Water",
				waterParticle = new LitSimplePhysicsParticle()
				{
					Color = PixColor.White,
					Frames = new int[] { 0 },
					Duration = 0.75f,
					DurationRand = 0.3f,
					DX = PixGame.PixelScale * -60,
					DY = PixGame.PixelScale * -60,
					VelocityRand = PixGame.PixelScale * 60,
					Gravity = PixGame.PixelScale * 100,
					Fade = true
				});
		}

		public override void AddedToGame()
		{
			base.AddedToGame();
			waterParticle.BaseY = Room.FloorBack;
		}

		public override bool Interact(RoomObject entity)
		{
			if (!(entity is AlonePlayer))
			{
				return false;
			}

			// If the dog blocks it, On stays false and the neighbor is not told. For example, when
			// the sprinkler is off and the dog is not eating, the dog barks, the sprinkler stays
			// off, and the method still returns true.
			On = !On;

			// If we turned on the sprinkler, tell the neighbor about it.

			if (On)
			{
				Neighbor.Sprinkle();
			}

			return true;
		}

		public override void Update(float secondsElapsed)
		{
			base.Update(secondsElapsed);
			if (On)
			{
				InGame.Instance.PixelParticleSystem.Emit("Water", X, Y, Depth, PixColor.White * Room.LightColor);
			}

			// Keep the sound up to date.

			if (sprinklerSound != null)
			{
				sprinklerSound.SetVolume(Volume);
			}
		}
	}
}
