/*
 * Defines a fixed, heavy gravity source: mass 200, speed modifier 0.05, drawn with the BlackHole
 * texture and shown opaque black on the map.
 */
using Microsoft.Xna.Framework;

namespace Relativity
{
    public class BlackHole :Object
    {
        public BlackHole()
            :base()
        {
            speedModifier = 0.05f;
            Mass = 200f;
            Type = ObjectType.BlackHole;
            TextureName = "BlackHole";
            IsFixed = true;
        }

        public override Color GetMapColor()
        {
            return new Color(0, 0, 0, 255);
        }

    }
}
