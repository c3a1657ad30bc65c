/*
 * Neighbor's running lawnmower that the player can stop. It starts on, begins its looping engine
 * sound in AddedToGame with volume following Volume each update, and stops that sound when turned
 * off or removed. Every item is accepted for interaction, but only a full vase, used while the
 * neighbor's sprinkler is on, turns it off. Once off, it puffs smoke from its own particle system.
 */
using Microsoft.Xna.Framework;

using AdventureLib;
using PixelEngine;

namespace Alone
{
	public class Lawnmower : InteractableEntity
	{
		public Peabody Neighbor { get; set; }

		private bool on;
		public override string ActionString
		{
			// Offered only while the mower is running and the player's hands are empty; item use
			// covers the other cases.
			get { return (on && InGame.Instance.Player.Item == null) ? "Sabotage Lawnmower" : null; }
		}

		public bool On
		{
			get { return on;  }
			set
			{
				// Turning off stops and drops the sound. Setting it true only changes the flag,
				// since the loop is started in AddedToGame.
				on = value;
				if (!on && lawnmowerSound != null)
				{
					lawnmowerSound.Stop();
					lawnmowerSound = null;
				}
			}
		}
		
		private PixSoundInstance lawnmowerSound;
		private PixParticleSystem smokeParticleSystem;

		public Lawnmower()
		{
			Animation = new PixAnimation("Lawnmower");
			Animation.AddSequence("MowLeft", new int[] { 0 }, 0f, false);
			Animation.AddSequenceMirrorX("MowRight", "MowLeft");

			Depth = 0.93f;

			// Private smoke system, updated here only while the mower is off but drawn every
			// frame.
			smokeParticleSystem = new PixParticleSystem(PixGame.Instance.GetImage("Smoke"), PixGame.PixelScale * 4, PixGame.PixelScale * 4, 50);
			smokeParticleSystem.AddParticleType("Smoke", new SimplePhysicsParticle()
			{
				Frames = new int[] { 0 },
				Duration = 2.5f,
				DurationRand = 1.0f,
				DX = 0.0f,
				DY = PixGame.PixelScale * -6,
				VelocityRand = PixGame.PixelScale * 3,
				Gravity = 0.0f,
				Fade = true
			});
			on = true;
		}

		public override void AddedToGame()
		{
			base.AddedToGame();
			
			if (on && lawnmowerSound == null)
			{
				// Started silent; Update sets the real volume on the next frame.
				lawnmowerSound = PixGame.Instance.StartSound("Lawnmower", true);
				lawnmowerSound.SetVolume(0.0f);
			}
		}

		public override void RemovedFromGame()
		{
			base.RemovedFromGame();

			if (lawnmowerSound != null)
			{
				lawnmowerSound.Stop();
				lawnmowerSound = null;
			}
		}

		public override bool CanItemInteract(InventoryItem item)
		{
			// Accepts every item, so each one reaches the responses in ItemInteract.
			return true;
		}

		public override string GetItemInteractText(InventoryItem item)
		{
			return "Sabotage Mower with " + ((item is Vase && ((Vase)item).Full) ? "Water" : item.ShortName);
		}

		public override bool ItemInteract(InventoryItem item)
		{ 
			// Pour vase of water on engine air filter.

			if (item is Vase && ((Vase)item).Full)
			{
				// With the sprinkler off the neighbor would see, so the vase stays in the player's
				// hand.
				if (!Neighbor.Sprinkler.On)
				{
					InGame.Instance.Player.SayText("I'd love to,\nbut he'd see me!", 2.0f);
					return false;
				}

				// Turned off first, so the setter stops the engine loop before the sputter plays;
				// the vase is then taken from the player.
				On = false;
				InGame.Instance.Player.Item = null;

				PlaySound("LawnmowerSputter");
				
				if (AppStore.AchievementInterface != null)
				{
					AppStore.AchievementInterface.AwardAchievement("MowerSabotaged");
				}
				
				InGame.Instance.Player.SayText("That will do the trick!");
				return true;
			}

			// They can't turn it off that way.

			if (item is Screwdriver)
			{
				InGame.Instance.Player.SayText("I could hurt myself\ntrying that!", 2.0f);
				return false;
			}

			// Otherwise it didn't work.

			InGame.Instance.Player.SayText("That won't work!", 2.0f);
			return false;
		}

		public override bool Interact(RoomObject entity)
		{
			// Empty-handed use never succeeds. It only says whether the neighbor is distracted by
			// the sprinkler, and it returns false in every case.
			if (!(entity is AlonePlayer))
			{
				return false;
			}

			// It's off, so they can't use it.

			if (!on)
			{
				return false;
			}

			// Need an vase to dunk in water and shove somewhere
			// in the engine.

			if (InGame.Instance.Player.Item != null)
			{
				return false;
			}

			// They didn't find a clever solution to mow.

			InGame.Instance.Player.SayText(Neighbor.Sprinkler.On ? "With what?" : "I'd love to,\nbut he'd see me!", 2.0f);

			return false;
		}

		public override void Update(float secondsElapsed)
		{
			base.Update(secondsElapsed);

			// Keep the sound up to date.

			if (lawnmowerSound != null)
			{
				lawnmowerSound.SetVolume(Volume);
			}

			// Make smoke if we're off.

			if (!On)
			{
				// Smoke appears only on updates where the random draw passes the check,
				// horizontally centered and a quarter of the way down.
				if (PixGame.Random.Next() < 0.1f)
				{
					smokeParticleSystem.Emit("Smoke", X + Width / 2, Y + Height / 4, Depth + 0.005f);
				}
				smokeParticleSystem.Update(secondsElapsed);
			}
		}

		public override void Draw()
		{
			base.Draw();
			smokeParticleSystem.Draw();
		}
	}
}
