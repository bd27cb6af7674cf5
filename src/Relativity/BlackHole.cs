using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Relativity
{
    public class BlackHole :Object
    {
        public BlackHole()
            :base()
        {
            speedModifier = 0.05f;
            Mass = 200f;
            Type = 7;
            TextureName = "BlackHole";
            IsFixed = true;
        }

        public override Color GetMapColor()
        {
            return new Color(0, 0, 0, 255);
        }

    }
}
