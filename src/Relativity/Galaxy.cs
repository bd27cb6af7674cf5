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
    public class Galaxy
    {
        public void AddHeavyObject(Object o)
        {
            throw new NotImplementedException();
        }

        public void AddProjectile(Projectile p)
        {
            throw new NotImplementedException();
        }

        protected Vector2 bottomCorner;
        public Vector2 BottomCorner
        {
            get { return this.bottomCorner; }
        }

        protected Object heavyObjectListHead;
        public Object HeavyObjectListHead
        {
            get { return this.heavyObjectListHead; }
        }

        protected Projectile projectileListHead;
        public Projectile ProjectileListHead
        {
            get { return this.projectileListHead; }
        }

        protected Vector2 topCorner;
        public Vector2 TopCorner
        {
            get { return this.topCorner; }
        }

    }
}
