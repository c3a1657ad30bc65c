/*
 * Open container that accepts only the raincoat, swapping it to its hanging image before the
 * container base stores it. Every other item is refused with a spoken remark.
 */
using Microsoft.Xna.Framework;

using AdventureLib;
using PixelEngine;

namespace Alone
{
	public class CoatRack : ItemContainer
	{
		public CoatRack()
		{
			Image = PixGame.Instance.GetImage("CoatRack");
			Name = "Coat Rack";
			Open = true;
			ItemXOffset = PixGame.PixelScale * 5;
			ItemYOffset = PixGame.PixelScale * 12;
			MaxItemWidth = PixGame.PixelScale * 20;
		}

		public override string GetItemInteractText(InventoryItem item)
		{
			return "Hang " + item.Name + " on Coat Rack.";
		}

		public override bool ItemInteract(InventoryItem item)
		{
			// Raincoat.

			if (item is RainCoat)
			{
				// Hang it there.

				item.Image = PixGame.Instance.GetImage("RainCoatHanging");
				
				return base.ItemInteract(item);
			}

			// Any item that is not a RainCoat ends here and returns false; Pyjamas get their own
			// remark.
			if (item is Pyjamas)
			{
				InGame.Instance.Player.SayText("That would be silly.");
			}
			else
			{
				InGame.Instance.Player.SayText("I can't hang that up!");
			}
			return false;
		}
	}
}
