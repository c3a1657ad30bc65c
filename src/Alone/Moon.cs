/*
 * Moon drawn in screen coordinates at depth 0.999, and only while the current room belongs to the
 * HouseFront zone.
 */
using PixelEngine;

namespace Alone
{
	public class Moon : PixEntity
	{
        public Moon()
        {
            Image = PixGame.Instance.GetImage("Moon");
            DrawAbsolute = true;
            Depth = 0.999f;
        }

		public override void Draw()
		{
			if (InGame.Instance.CurrentRoom != null && InGame.Instance.CurrentRoom.Zone == "HouseFront")
			{
				base.Draw();
			}
		}
	}
}
