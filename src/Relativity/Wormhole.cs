using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Relativity
{
    public class Wormhole : Object
    {
        public Wormhole()
        {
        }

        protected bool isEnd;
        public bool IsEnd
        {
            set { this.isEnd = value; }
        }

        protected ObjectLink linkedWormhole;
        public ObjectLink LinkedWormhole
        {
            set { this.linkedWormhole = value; }
        }

    }
}
