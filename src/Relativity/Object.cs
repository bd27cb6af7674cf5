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
    public class Object
    {
        public Object()
        {
        }

        public void CalculateHeightAndAccel(Object objectListHead)
        {
            throw new NotImplementedException();
        }

        protected float checkRadius;
        public virtual void Cleanup()
        {
            throw new NotImplementedException();
        }

        protected float currentFadeOutTime;
        public virtual void Destroy(bool bAddParticles)
        {
            throw new NotImplementedException();
        }

        protected float distToObject;
        protected Vector2 effectMax;
        public Vector2 EffectMax
        {
            get { return this.effectMax; }
        }

        protected Vector2 effectMin;
        public Vector2 EffectMin
        {
            get { return this.effectMin; }
        }

        protected Vector2 externalAccel;
        protected float fadeOutTime;
        public float FadeOutTime
        {
            get { return this.fadeOutTime; }
        }

        public float FindDistance(Vector3 camPos, Vector3 direction)
        {
            throw new NotImplementedException();
        }

        public virtual void FixLinks()
        {
            throw new NotImplementedException();
        }

        protected Vector2 forwardsDirection;
        public Vector2 ForwardsDirection
        {
            set { this.forwardsDirection = value; }
        }

        protected float gamma;
        public float Gamma
        {
            get { return this.gamma; }
        }

        public virtual float GetHeightandGradientModifier(Vector2 Pos, ref Vector2 Gradient, Object OtherObject)
        {
            throw new NotImplementedException();
        }

        public virtual float GetHeightModifier(Vector2 Pos)
        {
            throw new NotImplementedException();
        }

        public virtual Color GetMapColor()
        {
            throw new NotImplementedException();
        }

        public virtual float GetProjectileHeightandGradientModifier(Vector2 Pos, ref Vector2 Gradient, Projectile OtherObject)
        {
            throw new NotImplementedException();
        }

        protected float gravityModifier;
        protected float height;
        public float Height
        {
            get { return this.height; }
        }

        public virtual void HitByProjectile(Projectile projectile)
        {
            throw new NotImplementedException();
        }

        public virtual void InCheckRadius(Object Obj, float dist)
        {
            throw new NotImplementedException();
        }

        protected bool isFixed;
        public bool IsFixed
        {
            set { this.isFixed = value; }
        }

        public virtual void LoadObjectData(StreamReader sr)
        {
            throw new NotImplementedException();
        }

        public void LoadRelativityContent()
        {
            throw new NotImplementedException();
        }

        protected float mass;
        public float Mass
        {
            set { this.mass = value; }
        }

        protected Object nearestEnemyObject;
        protected Object next;
        public Object Next
        {
            get { return this.next; }
        }

        protected int objectFlags;
        public int ObjectFlags
        {
            get { return this.objectFlags; }
            set { this.objectFlags = value; }
        }

        protected int objIndex;
        public int ObjIndex
        {
            get { return this.objIndex; }
        }

        protected int ownerGod;
        public int OwnerGod
        {
            get { return this.ownerGod; }
            set { this.ownerGod = value; }
        }

        public virtual bool PassButtonPress(int button, GameTime gameTime)
        {
            throw new NotImplementedException();
        }

        public virtual bool PassThumbStick(float X, float Y, bool bRight, GameTime gameTime)
        {
            throw new NotImplementedException();
        }

        protected Vector2 position;
        public Vector2 Position
        {
            get { return this.position; }
            set { this.position = value; }
        }

        protected float radius;
        public float Radius
        {
            get { return this.radius; }
        }

        public Vector3 RandomPointOnCircle()
        {
            throw new NotImplementedException();
        }

        public Vector3 RandomPointOnCirclePlusDist(float dist)
        {
            throw new NotImplementedException();
        }

        public virtual void Render()
        {
            throw new NotImplementedException();
        }

        public void RenderLaunchDisk()
        {
            throw new NotImplementedException();
        }

        public void RenderSelectedDisk()
        {
            throw new NotImplementedException();
        }

        public virtual void RoundTheClock()
        {
            throw new NotImplementedException();
        }

        public virtual void SaveObjectData(StreamWriter sw)
        {
            throw new NotImplementedException();
        }

        protected float speedModifier;
        public virtual void StopSounds()
        {
            throw new NotImplementedException();
        }

        protected Texture2D texture;
        public Texture2D Texture
        {
            get { return this.texture; }
        }

        protected string textureName;
        public string TextureName
        {
            set { this.textureName = value; }
        }

        protected int type;
        public int Type
        {
            get { return this.type; }
            set { this.type = value; }
        }

        public virtual void Update(Object objectListHead, GameTime gameTime)
        {
            throw new NotImplementedException();
        }

        protected Vector2 velocity;
        public Vector2 Velocity
        {
            get { return this.velocity; }
            set { this.velocity = value; }
        }

        protected float waveDamp;
        public const int NUM_SHIPS = 6;
        public const int RelPuff = 1;
    }
}
