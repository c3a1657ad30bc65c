/*
 * Trapdoor with single-frame Closed and Open sequences that starts closed. The static Instance can
 * be set from outside and refers to the last trapdoor constructed unless it is replaced.
 */
using Microsoft.Xna.Framework;

using AdventureLib;
using PixelEngine;

namespace Alone
{
	public class Trapdoor : RoomObject
	{
		public static Trapdoor Instance { get; set; }
		
		public Trapdoor()
		{
			Instance = this;

			Animation = new PixAnimation(PixGame.Instance.GetImage("Trapdoor"),
				PixGame.PixelScale * 14, PixGame.PixelScale * 13);
			Animation.AddSequence("Closed", new int[] { 0 }, 0.0f, false);
			Animation.AddSequence("Open", new int[] { 1 }, 0.0f, false);
			Animation.PlaySequence("Closed");
		}
	}
}
