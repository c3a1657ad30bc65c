/*
 * Garage door animated between a closed frame 0, a midway frame 1 and an open frame 2. Toggle
 * starts the opening or closing sequence and plays its sound.
 */
using Microsoft.Xna.Framework;

using AdventureLib;
using PixelEngine;

namespace Alone
{
	/// <summary>
	/// A garage door that can be toggled open and closed.
	/// </summary>
	public class GarageDoor : RoomObject
	{
		public bool Open
		{
			// True only on frame 2, the end of the Open sequence; on the midway frame the door
			// counts as not open.
			get { return Animation.CurrentSequence.Frames[Animation.CurrentFrame] == 2; }
		}

		public GarageDoor()
		{
			Animation = new PixAnimation(PixGame.Instance.GetImage("GarageDoor"),
				27 * PixGame.PixelScale, 25 * PixGame.PixelScale);
			Animation.AddSequence("Closed", new int[] { 0 }, 0f, false);
			Animation.AddSequence("Open", new int[] { 1, 2 }, 0.6f, false);
			Animation.AddSequence("Close", new int[] { 1, 0 }, 0.6f, false);
			Depth = 0.3f;
			Animation.PlaySequence("Closed");
		}

		public void Toggle()
		{
			// Acts only when the door is at rest. On the midway frame 1 neither branch runs, so
			// presses while the door is moving are ignored.
			int frame = Animation.CurrentSequence.Frames[Animation.CurrentFrame];
			if (frame == 0)
			{
				Animation.PlaySequence("Open");
				PlaySound("GarageDoor");
			}
			else if (frame == 2)
			{
				Animation.PlaySequence("Close");
				PlaySound("GarageDoor");
			}
		}
	}
}
