using System;

namespace Relativity
{
    public class Wormhole : Object
    {
        public Wormhole()
        {
            this.type = ObjectType.Wormhole;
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
