/*
 * Gives Speaker a constructor that runs the parameterless constructor and then sets Name.
 */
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

        
    }
}
