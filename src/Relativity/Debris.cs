/*
 * A plain Object that differs only in being typed as debris.
 */
using System;

namespace Relativity
{
    public class Debris : Object
    {
        public Debris()
        {
            this.type = ObjectType.Debris;
        }
    }
}
