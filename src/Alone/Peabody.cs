/*
 * Runs the neighbor who mows back and forth across his room, pushing a Lawnmower he creates and
 * keeps on the side he is heading toward. Sprinkle sends him walking right to the Sprinkler, which
 * he shuts off before walking back. When he reaches a mower that is still running he takes it up
 * again. When it is off he swears and inspects it, after which Update only rolls for more
 * swearing.
 */
using System;

using PixelEngine;
using AdventureLib;

namespace Alone
{
	public class Peabody : Speaker
	{
        public static Peabody Instance { get; private set; }

        public Peabody()
		{
            Instance = this;
			
            Animation = new PixAnimation(PixGame.Instance.GetImage("Neighbor"));

			Animation.AddSequence("Stand", new int[] { 0 }, 0);
			Animation.AddSequence("MowLeft", new int[] { 0, 1 }, 6, true);
			Animation.AddSequenceMirrorX("MowRight", "MowLeft");
			Animation.AddSequence("WalkLeft", new int[] { 2, 3 }, 6, true);
			Animation.AddSequenceMirrorX("WalkRight", "WalkLeft");
            Animation.AddSequence("InspectLawnmowerLeft", new int[] { 4, 4, 4, 2, 2, 4, 4, 2, 2, 2, 4, 4, 2, 2, 2, 2 }, .5f, true);
            Animation.AddSequenceMirrorX("InspectLawnmowerRight", "InspectLawnmowerLeft");

            MowSpeed = 6 * PixGame.PixelScale;
            WalkSpeed = 5 * 3 * PixGame.PixelScale;

            Depth = .92f;
            Name = "Mr. Peabody";

            // The mower is created with him and is added to or removed from whatever room he
            // enters or leaves.
            Lawnmower = new Lawnmower();
            Lawnmower.Neighbor = this;
		}

        public Lawnmower Lawnmower { get; private set; }
		public Sprinkler Sprinkler { get; set; }

		public bool Mowing { get; private set; }

		float MowSpeed;
		float WalkSpeed;

        public override string LookAtString
        {
            get
            {
                if(Lawnmower.On)
                    return "He sure loves to mow\nhis lawn...";
                else
                    return "He looks kinda mad.\nOh well, serves him right!";
            }
        }

		public override void AddedToRoom ()
		{
			base.AddedToRoom ();

			Room.AddObject(Lawnmower);
			// Aligns the mower's bottom with his.
			Lawnmower.Y = Y + Height - Lawnmower.Height;

			MowLeft();
			UpdateLawnmower();
		}

		public override void RemovedFromRoom ()
		{
			Room.RemoveObject(Lawnmower);
		}

		/// <summary>
		/// Stopping and playing an Inspect pose sends Update into its inspect branch, where only
		/// Swear runs again.
		/// </summary>
		void Swear()
		{
			SayText("#&*@$!", 2);
			
			DX = 0;

			// He faces the mower: left when his middle is to the right of it.
			Animation.PlaySequence(MidX > Lawnmower.MidX ? "InspectLawnmowerLeft" : "InspectLawnmowerRight");
		}

		void MowLeft()
		{
			Mowing = true;
			DX = -MowSpeed;
			Animation.PlaySequence("MowLeft");
			Lawnmower.Animation.PlaySequence("MowLeft");
		}

		void MowRight()
		{
			Mowing = true;
			DX = MowSpeed;
			Animation.PlaySequence("MowRight");
			Lawnmower.Animation.PlaySequence("MowRight");
		}

		void WalkLeft()
		{
			DX = -WalkSpeed;
			Animation.PlaySequence("WalkLeft");
			Mowing = false;
		}

		void WalkRight()
		{
			DX = WalkSpeed;
			Animation.PlaySequence("WalkRight");
			Mowing = false;
		}

		/// <summary>
		/// Sprinkler must be assigned before this is called, since the walking branch of Update
		/// reads it every frame.
		/// </summary>
		public void Sprinkle()
		{
			WalkRight();
		}

		/// <summary>
		/// The mower sits just left of him when he moves left and just right of him otherwise, so
		/// it leads the way.
		/// </summary>
		void UpdateLawnmower()
		{
			if (DX < 0)
				Lawnmower.X = X - Lawnmower.Width;
			else
				Lawnmower.X = X + Width;
		}

		public override void Update (float secondsElapsed)
		{
			base.Update (secondsElapsed);

			if (Animation.CurrentSequence.Name.StartsWith("Inspect"))
			{
                // A tiny per-frame roll, so repeat swearing is rare.
                if (PixGame.Random.Next() < .001f)
					Swear();

				return;
			}

			if (Mowing)
			{
				// Turnaround margins are 20 scale units from the room start and 60 from the end.
				if (X < Room.StartX + PixGame.PixelScale * 20)
					MowRight();
				else if (X > Room.EndX - PixGame.PixelScale * 60)
					MowLeft();

				UpdateLawnmower();
			}
			else
			{
				// Once the sprinkler is off he heads left, restarting the walk only if he is not
				// already walking left.
				if (!Sprinkler.On && Animation.CurrentSequence.Name != "WalkLeft")
					WalkLeft();

				if (!Sprinkler.On)
				{
					if (!Lawnmower.On)
					{
						if (MidX < Lawnmower.X + PixGame.PixelScale * 4)
							Swear();
					}
					else if (Lawnmower.Animation.CurrentSequence.Name == "MowLeft")
					{
						// He cannot pass the running mower: he snaps to its right edge and resumes
						// mowing left.
						if (X < Lawnmower.X + Lawnmower.Width)
						{
							X = Lawnmower.X + Lawnmower.Width;
							MowLeft();
						}
					}
					else if (X < Lawnmower.X - Width)
					{
						// The same rule applies when the mower faces right: he snaps to its left
						// side and mows right.
						X = Lawnmower.X - Width;
						MowRight();
					}
				}
				else
				{
					// Passing the sprinkler's X switches it off and refreshes the player's context
					// before he walks back.
					if (X > Sprinkler.X)
					{
						Sprinkler.On = false;

                        InGame.Instance.Player.UpdateContext();

						WalkLeft();
					}
				}
			}
		}
	}
}
