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
    public class Projectile
    {
        public Projectile()
        {
        }

        protected float damage;
        public float Damage
        {
            get { return this.damage; }
            set { this.damage = value; }
        }

        protected float length;
        public float Length
        {
            get { return this.length; }
            set { this.length = value; }
        }

        protected Projectile next;
        public Projectile Next
        {
            get { return this.next; }
        }

        protected int ownerGod;
        public int OwnerGod
        {
            get { return this.ownerGod; }
            set { this.ownerGod = value; }
        }

        protected Vector2 position;
        public Vector2 Position
        {
            get { return this.position; }
            set { this.position = value; }
        }

        protected Vector3 projectileColor;
        public Vector3 ProjectileColor
        {
            set { this.projectileColor = value; }
        }

        protected float range;
        public float Range
        {
            set { this.range = value; }
        }

        public void RenderLineProjectile()
        {
            throw new NotImplementedException();
        }

        public void Update(Object objectListHead, GameTime gameTime)
        {
            throw new NotImplementedException();
        }

        protected Vector2 velocity;
        public Vector2 Velocity
        {
            set { this.velocity = value; }
        }

    }
}
