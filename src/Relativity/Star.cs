/*
 * a star object, marked fixed, with radius 12, mass 25 and the Star texture.
 */
using System;

namespace Relativity
{
    public class Star : Object
    {
        public Star()
        {
            this.type = ObjectType.Star;
            this.isFixed = true;
            this.radius = 12.0f;
            this.mass = 25.0f;
            this.textureName = "Star";
        }
    }
}
