/*
 * Drives the playable girl: builds her animation set, keeps her on the kittens' target list while
 * she is in the game, slows her in slippers in the parents' bedroom, and runs the RC-car mode.
 * While ControllingCar is set, each Update either ends driving or, when she touches the car,
 * offers and performs picking it up. Ending driving swaps the live car entity in the scene for its
 * item form at the car's spot. Both paths finish with Unfreeze.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework;

using PixelEngine;
using AdventureLib;

namespace Alone
{
	public class AlonePlayer : AdventurePlayer
	{
		public bool ControllingCar { get; set; }

		/// <summary>
		/// Base speed, kept so the slipper rule can halve RunSpeed and later restore it.
		/// </summary>
		private float normalRunSpeed;
		public bool WearingSlippers { get; set; }

		/// <summary>
		/// Label builders reused by every SetActionContext call; itemText is cleared each frame
		/// before it is refilled.
		/// </summary>
		private StringBuilder interactText = new StringBuilder("Stop Driving");
		private StringBuilder itemText = new StringBuilder();

		public AlonePlayer()
		{
			Animation = new PixAnimation(PixGame.Instance.GetImage("Girl"));
			Animation.AddSequence("WalkLeft", new int[] { 0, 1 }, 0f, true, Step);
			Animation.AddSequence("Stand", new int[] { 0 }, 0.0f, true, Step);
			Animation.AddSequenceMirrorX("WalkRight", "WalkLeft");
			Animation.AddSequence("ControlCar", new int[] { 2 }, 0.0f, false, Step);
			// StandLeft is a copy of WalkLeft with speed zero, so it holds a walking frame;
			// StandRight mirrors it.
			PixAnimationSequence newSequence = Animation.DuplicateSequence("WalkLeft");
			newSequence.Name = "StandLeft";
			newSequence.AnimationSpeed = 0.0f;
			Animation.AddSequence(newSequence);
			Animation.AddSequenceMirrorX("StandRight", "StandLeft");
			RunSpeed = normalRunSpeed = 500 * PixGame.PixelScale;
			Depth = 0.2f;
		}

		public override void DropItem()
		{
			if (Room is LaundryRoom)
			{
				// Drop in the laundry room also stops the player and faces her right.
				Stop();
				Animation.PlaySequence("WalkRight");
			}

			// Default behavior
			
			base.DropItem();
		}

		public override void AddedToGame()
		{
			base.AddedToGame();
			// Inserting at Count appends her to the end of the target list; RemovedFromGame takes
			// her out again.
			Kitten.Targets.Insert(Kitten.Targets.Count, this);
		}
		
		public override void RemovedFromGame()
		{
			base.RemovedFromGame();
			Kitten.Targets.Remove(this);
		}

		public override void Update(float secondsElapsed)
		{
			base.Update(secondsElapsed);

			// Adjust speed based on footwear

			if (WearingSlippers)
			{
				// Applies only in slippers: half speed in BedroomParents, full speed elsewhere.
				// Without slippers RunSpeed is left as it is.
				RunSpeed = Room is BedroomParents ? normalRunSpeed / 2 : normalRunSpeed;
			}

			if (ControllingCar)
			{
				// Stop driving.

				if (PixGame.InputManager.WasPressed("Interact"))
				{
					// Remove the RC car.

					RCCar rcCar = AdventureGameState.Instance.CameraFocusEntity as RCCar;

					// Refuses to stop driving within 30 scaled pixels of the laundry room's start;
					// returning here keeps the car under control and skips the swap.
					if (rcCar.Room is LaundryRoom &&
						rcCar.X < rcCar.Room.StartX + PixGame.PixelScale * 30)
					{
						SayText("I don't want it to get stuck\nbehind the furnace!");
						return;
					}

					// The driven entity leaves the scene, and its item form is placed at the same
					// X and Y.
					Scene.RemoveObject(rcCar);
					
					// Recreate the car entity

					rcCar.CarAsItem.X = rcCar.X;
					rcCar.CarAsItem.Y = rcCar.Y;
					Scene.AddObject(rcCar.CarAsItem);
					
					// Turn of controls

					Unfreeze();
				}
				else
				// Pick up the car if we can

				{
					// Touching the car offers Pick Up Car; otherwise the item label stays empty
					// while Stop Driving is still offered.
					RCCar rcCar = Scene.CheckCollision(this, "RCCar") as RCCar;
					itemText.Clear();
					if (rcCar != null)
					{
						itemText.Append("Pick Up Car");
                        AdventureGameState.Instance.SetActionContext(interactText, itemText);
						
						// Pressing Item puts the car's item form into the player's hands and
						// removes the driven car from the room.
						if (PixGame.InputManager.WasPressed("Item"))
						{
							// Remove car from room
							AdventureGameState.Instance.Player.Item = rcCar.CarAsItem;
							Scene.RemoveObject(rcCar);

							// Turn off controls
							Unfreeze();
						}
					}
					else
					{
                        AdventureGameState.Instance.SetActionContext(interactText, itemText);
					}
				}
			}
		}
	}
}
