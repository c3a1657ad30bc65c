using System;
using PixelEngine;
using Microsoft.Xna.Framework;

namespace AdventureLib
{
    [Serializable]
    public partial class Speaker
    {

        public Speaker(string name) : this()
        {
            Name = name;
        }

        public override Microsoft.Xna.Framework.Rectangle BoundingBox
        {
            get
            {
                // Hit box is 14 by 29 scaled pixels, set one pixel in from X.
                return new Microsoft.Xna.Framework.Rectangle((int)X + (int)(PixGame.PixelScale * 1), (int)Y, (int)(PixGame.PixelScale * 14), (int)(PixGame.PixelScale * 29));
            }
        }

        
    }
}
