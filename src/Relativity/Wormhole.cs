/*
 * a wormhole object that may be linked to another, moving ships and debris that enter it out
 * beside the other one. The link is saved as the other object's index and loaded into an
 * ObjectLink holding only that index, so FixLinks must run after loading to turn it back into an
 * object.
 */
using System;
using System.IO;
using System.Globalization;
using Microsoft.Xna.Framework;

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

        public override void SaveObjectData(StreamWriter sw)
        {
            base.SaveObjectData(sw);

            RelativityGame.Write(sw, this.isEnd);
            // with no link, 0 is written in place of an index.
            if (this.linkedWormhole == null)
            {
                RelativityGame.Write(sw, 0);
            }
            else
            {
                RelativityGame.Write(sw, this.linkedWormhole.Index);
            }
        }

        public override void LoadObjectData(StreamReader sr)
        {
            base.LoadObjectData(sr);

            this.isEnd = Convert.ToBoolean(sr.ReadLine(), CultureInfo.InvariantCulture);
            this.linkedWormhole = new ObjectLink(null);
            this.linkedWormhole.Index = Convert.ToInt32(sr.ReadLine(), CultureInfo.InvariantCulture);
        }

        public override void FixLinks()
        {
            base.FixLinks();

            this.linkedWormhole.FixLink();
        }

        public override void Update(Object objectListHead, GameTime gameTime)
        {
            base.Update(objectListHead, gameTime);

            Wormhole other = null;
            if (this.linkedWormhole != null)
            {
                other = this.linkedWormhole.AsWormhole();
            }
            // an unlinked wormhole, or one fading out, moves nothing.
            if (other == null || this.fadeOutTime > 0)
            {
                return;
            }

            // what comes into this wormhole goes out of the other one, on the way it was going
            for (Object O = objectListHead; O != null; O = O.Next)
            {
                if ((O.Type == ObjectType.Ship || O.Type == ObjectType.Debris) && O.FadeOutTime <= 0)
                {
                    Vector2 delta = this.position - O.Position;
                    // a positive dot product means the object moves toward this centre, which also
                    // rules out zero velocity before Normalize.
                    if (delta.Length() < this.radius && Vector2.Dot(O.Velocity, delta) > 0.0f)
                    {
                        Vector2 dir = O.Velocity;
                        dir.Normalize();
                        // e.g. other radius 10, object radius 2: placed 13.2 from the other
                        // centre, outside it and moving away, so the other does not send it
                        // straight back.
                        O.Position = other.Position + dir * (other.Radius + O.Radius) * 1.1f;
                    }
                }
            }
        }
    }
}
