/*
 * Wall switch whose Interact runs the assigned SwitchAction, if any, and reports success for every
 * entity whether or not an action is set. The garage uses it to toggle its door.
 */
using System;

using PixelEngine;
using AdventureLib;

namespace Alone
{
	public class WallSwitch : InteractableEntity
	{
		public Action SwitchAction { get; set; }

		public WallSwitch() : base()
		{
			Animation = new PixAnimation(PixGame.Instance.GetImage("WallSwitch"),
				3 * PixGame.PixelScale, 3 * PixGame.PixelScale);
			Animation.AddSequence("Default", new int[] { 0 }, 0f, false);
		}

		public override bool Interact(RoomObject entity)
		{
			if (SwitchAction != null)
			{
				SwitchAction();
			}
			return true;
		}
	}
}
