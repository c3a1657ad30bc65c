/*
 * Open container that puts kittens to sleep. While it holds Yarn, each update sleeps every awake
 * kitten standing fully inside it and layers that kitten by the bed's item depth.
 */
using Microsoft.Xna.Framework;

using PixelEngine;
using AdventureLib;

namespace Alone
{
	public class KittyBed : ItemContainer
	{
		public KittyBed()
		{
			PixImage image = PixGame.Instance.GetImage("KittyBed");
			Animation = new PixAnimation(image, image.Width, image.Height);
			Animation.AddSequence("Default", new int[] { 0 }, 0f, false);
			Open = true;
			ItemXOffset = PixGame.PixelScale * 5;
			ItemYOffset = PixGame.PixelScale * 3;
			ItemDepthOffset = 0.05f;
			Name = "Kitty Bed";
			LookAtString = "My three kittens just barely fit.";
		}

		public override string GetItemInteractText(InventoryItem item)
		{
			return "Put " + item.ShortName + " in Kitty Bed";
		}

		public override void Update(float secondsElapsed)
		{
			base.Update(secondsElapsed);

			if (Item is Yarn)
			{
				foreach (Kitten kitten in InGame.Instance.Kittens)
				{
					// Inside means the left edge is past X + 2 scaled pixels and the right edge is
					// before X + Width. For example, with scale 1, a bed at X 100 and width 40
					// fits a kitten at 105 with width 20 (105 > 102, 125 < 140).
					if (!kitten.Sleeping &&
						kitten.X > X + PixGame.PixelScale * 2 &&
						kitten.X + kitten.Width < X + Width)
					{
						kitten.Sleep();
						// Puts the kitten 0.01 below the item's depth, which is Depth +
						// ItemDepthOffset.
						kitten.Depth = Depth + ItemDepthOffset - 0.01f;
						if (AppStore.AchievementInterface != null)
						{
							// After each new sleeper, checks all kittens; the achievement is
							// awarded once none is awake, and only when an achievement interface
							// exists.
							bool allAsleep = true;
							foreach (Kitten k in InGame.Instance.Kittens)
							{
								if (!k.Sleeping)
								{
									allAsleep = false;
									break;
								}
							}
							if (allAsleep)
							{
								AppStore.AchievementInterface.AwardAchievement("KittensAsleep");
							}
						}
					}
				}
			}
		}
	}
}
