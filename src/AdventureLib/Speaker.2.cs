using System;
using PixelEngine;
using Microsoft.Xna.Framework;

namespace AdventureLib
{
    [Serializable]
    public class Speaker: Person
    {

        public Speaker()
        {
           
        }

        public Speaker(string name) : this()
        {
            Name = name;
        }


        public Speaker(PixEntityData data) : base(data)
        {
          
        }

      
        /// <summary>
        /// Ends only the speaker's activity, in place of whatever the base Kill does.
        /// </summary>
        protected override void Kill()
        {
            this.Active = false;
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
