/*
 * Dog house with Normal and Covered frames. Only the Covered state has a look-at line, and the
 * static Instance points at the last dog house constructed.
 */
using PixelEngine;
using AdventureLib;

namespace Alone
{
	public class DogHouse : InteractableEntity
	{
		public static DogHouse Instance { get; private set; }

		public override string LookAtString
		{
			get { return Animation.CurrentSequence.Name == "Covered" ? "Nice and dark in there, now.\nNo more howling at the moon!" : null; }
		}

		public DogHouse()
		{
			Instance = this;
			Animation = new PixAnimation(PixGame.Instance.GetImage("DogHouse"));
			Animation.AddSequence("Normal", new int[] { 0 }, 0.0f, false);
			Animation.AddSequence("Covered", new int[] { 1 }, 0.0f, false);
			Name = "Dog House";
			Animation.PlaySequence("Normal");
		}
	}
}
