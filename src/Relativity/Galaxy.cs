/*
 * Keeps the contents of one galaxy: a singly linked list of heavy objects, another of projectiles,
 * and the rectangle the galaxy covers. Both lists are threaded through the items' own Next fields.
 * Heavy objects are appended at the tail and duplicates are skipped, so that list keeps the order
 * things were added in. Projectiles are pushed at the head. Removal unlinks the first match and
 * does nothing when the item is absent.
 */
using System;
using Microsoft.Xna.Framework;

namespace Relativity
{
    public class Galaxy
    {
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

        // X, Y are the world's X, Z
        protected Vector2 topCorner;
        public Vector2 TopCorner
        {
            get { return this.topCorner; }
            set { this.topCorner = value; }
        }

        protected Vector2 bottomCorner;
        public Vector2 BottomCorner
        {
            get { return this.bottomCorner; }
            set { this.bottomCorner = value; }
        }

        public Galaxy()
        {
            this.heavyObjectListHead = null;
            this.projectileListHead = null;
            // Default bounds: a 2000 by 2000 square centred on the origin.
            this.topCorner = new Vector2(-1000.0f, -1000.0f);
            this.bottomCorner = new Vector2(1000.0f, 1000.0f);
        }

        // at the end of the list; an object already in it stays where it is
        public void AddHeavyObject(Object o)
        {
            // Clearing the fade first means an object added back while fading is drawn in full,
            // and Update no longer counts it down to removal.
            o.ResetFade();

            Object last = null;
            for (Object iter = this.heavyObjectListHead; iter != null; iter = iter.Next)
            {
                if (iter == o)
                {
                    return;
                }
                last = iter;
            }

            // The new tail must end the list; a stale Next left from an earlier list would
            // otherwise drag other objects in after it.
            o.Next = null;
            if (last == null)
            {
                this.heavyObjectListHead = o;
            }
            else
            {
                last.Next = o;
            }

            // Objects flagged RelPuff arrive with a puff of 30 particles just outside their rim,
            // each given an upward velocity of 2.
            if ((o.ObjectFlags & Object.RelPuff) != 0)
            {
                Vector3 pVel = new Vector3(0.0f, 2.0f, 0.0f);
                for (int Cntr = 0; Cntr < 30; Cntr++)
                {
                    RelativityGame.HabitableParticles.AddParticle(o.RandomPointOnCirclePlusDist(2), pVel);
                }
            }
        }

        // the removed object keeps its Next, so a loop standing on it goes on
        public void RemoveHeavyObject(Object o)
        {
            if (this.heavyObjectListHead == o)
            {
                this.heavyObjectListHead = o.Next;
                return;
            }

            for (Object iter = this.heavyObjectListHead; iter != null; iter = iter.Next)
            {
                if (iter.Next == o)
                {
                    iter.Next = o.Next;
                    return;
                }
            }
        }

        public void AddProjectile(Projectile p)
        {
            // Pushing at the head takes constant time, and the newest projectile is the first one
            // visited.
            p.Next = this.projectileListHead;
            this.projectileListHead = p;
        }

        public void RemoveProjectile(Projectile p)
        {
            if (this.projectileListHead == p)
            {
                this.projectileListHead = p.Next;
                return;
            }

            for (Projectile iter = this.projectileListHead; iter != null; iter = iter.Next)
            {
                if (iter.Next == p)
                {
                    iter.Next = p.Next;
                    return;
                }
            }
        }
    }
}
