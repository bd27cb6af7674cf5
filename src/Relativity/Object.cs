/*
 * The base for everything placed in a galaxy. It carries a position, a velocity and a gravity well
 * whose shape comes from its mass. Each frame Update moves it along the summed slope of the other
 * objects' wells, wraps it at the galaxy's edges and derives a relativistic gamma from its speed.
 * Objects link into the galaxy's list through Next and take unique ObjIndex values from a static
 * counter. They draw as textured quads or rings through one shared BasicEffect, and save and load
 * their state one line per field in a fixed order. Planets and stars also detect incoming ships
 * and pass each hit to the ship.
 */
using System;
using System.Globalization;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Relativity
{
    public class Object
    {
        public const int NUM_SHIPS = 6;

        // ObjectFlags bits
        public const int RelPuff = 1;
        public const int Flag_LookAt = 4;

        // the speed of light (a laser's speed)
        public const float SPEED_OF_LIGHT = 55.0f;
        /// <summary>
        /// Speeds are capped at 99% of light when working out gamma, which keeps the square root
        /// positive and gamma at most about 7.09.
        /// </summary>
        public const float MAX_BETA = 0.99f;

        /// <summary>
        /// Shared counter for ObjIndex: each new object takes the next value, starting at 1.
        /// Loading raises the counter past any loaded index, so objects made after a load do not
        /// take one of those indices.
        /// </summary>
        protected static int nextObjIndex = 1;
        /// <summary>
        /// One effect for all objects, made on first use and rebuilt when the graphics device
        /// changes.
        /// </summary>
        protected static BasicEffect objectEffect;

        protected Object next;
        public Object Next
        {
            get { return this.next; }
            set { this.next = value; }
        }

        protected int objIndex;
        public int ObjIndex
        {
            get { return this.objIndex; }
        }

        protected int type;
        public int Type
        {
            get { return this.type; }
            set { this.type = value; }
        }

        protected int objectFlags;
        public int ObjectFlags
        {
            get { return this.objectFlags; }
            set { this.objectFlags = value; }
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

        protected Vector2 velocity;
        public Vector2 Velocity
        {
            get { return this.velocity; }
            set { this.velocity = value; }
        }

        /// <summary>
        /// The ship's facing, used as the quad's up axis when ships are drawn; it starts at (0,
        /// -1).
        /// </summary>
        protected Vector2 forwardsDirection;
        public Vector2 ForwardsDirection
        {
            set { this.forwardsDirection = value; }
        }

        /// <summary>
        /// A velocity change added on the next Update. It is applied whole, not scaled by frame
        /// time, and then cleared.
        /// </summary>
        protected Vector2 externalAccel;
        /// <summary>
        /// The sum of the other wells' slopes at this position, filled by CalculateHeightAndAccel.
        /// </summary>
        protected Vector2 gradient;

        /// <summary>
        /// The sum of the other objects' well heights at this position; particles and rings take
        /// their y from it.
        /// </summary>
        protected float height;
        public float Height
        {
            get { return this.height; }
        }

        protected float mass;
        public float Mass
        {
            set { this.mass = value; }
        }

        protected float radius;
        public float Radius
        {
            get { return this.radius; }
            set { this.radius = value; }
        }

        protected bool isFixed;
        public bool IsFixed
        {
            set { this.isFixed = value; }
        }

        /// <summary>
        /// speedModifier scales how far the velocity moves the object and enters its beta.
        /// gravityModifier scales how strongly the gradient pulls; at its default of 0, the object
        /// ignores gravity.
        /// </summary>
        protected float speedModifier;
        protected float gravityModifier;

        protected float gamma;
        public float Gamma
        {
            get { return this.gamma; }
        }

        /// <summary>
        /// A square box of half-width WellRange round the position, set in Update; others sample
        /// this object's well only while strictly inside it.
        /// </summary>
        protected Vector2 effectMin;
        public Vector2 EffectMin
        {
            get { return this.effectMin; }
        }

        protected Vector2 effectMax;
        public Vector2 EffectMax
        {
            get { return this.effectMax; }
        }

        protected float waveDamp;
        /// <summary>
        /// Zero turns off neighbour reporting; above zero, every other object nearer than this is
        /// passed to InCheckRadius.
        /// </summary>
        protected float checkRadius;
        /// <summary>
        /// The nearest enemy ship found in the last CalculateHeightAndAccel, and its distance;
        /// 10000000 stands for none found.
        /// </summary>
        protected float distToObject;
        protected Object nearestEnemyObject;

        /// <summary>
        /// Above zero the object is fading: currentFadeOutTime counts down, Update does nothing
        /// else, and when the count reaches zero the object leaves the galaxy.
        /// </summary>
        protected float fadeOutTime;
        public float FadeOutTime
        {
            get { return this.fadeOutTime; }
        }

        protected float currentFadeOutTime;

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

        public Object()
        {
            // Every object takes a fresh index here, loaded ones included; LoadObjectData then
            // overwrites it.
            this.objIndex = nextObjIndex;
            nextObjIndex++;

            this.next = null;
            this.type = 0;
            this.objectFlags = 0;
            this.ownerGod = -1;
            this.position = new Vector2(0.0f, 0.0f);
            this.velocity = new Vector2(0.0f, 0.0f);
            this.forwardsDirection = new Vector2(0.0f, -1.0f);
            this.externalAccel = new Vector2(0.0f, 0.0f);
            this.gradient = new Vector2(0.0f, 0.0f);
            this.height = 0.0f;
            this.mass = 1.0f;
            this.radius = 10.0f;
            this.isFixed = false;
            this.speedModifier = 1.0f;
            this.gravityModifier = 0.0f;
            this.gamma = 1.0f;
            this.waveDamp = 1.0f;
            this.checkRadius = 0.0f;
            this.distToObject = 10000000.0f;
            this.nearestEnemyObject = null;
            this.fadeOutTime = 0.0f;
            this.currentFadeOutTime = 0.0f;
            this.texture = null;
            this.textureName = null;
        }

        /// <summary>
        /// Loads the texture named by textureName; an object without one keeps a null texture, and
        /// Render draws nothing for it.
        /// </summary>
        public void LoadRelativityContent()
        {
            if (this.textureName != null)
            {
                this.texture = RelativityGame.ContentManager.Load<Texture2D>(this.textureName);
            }
        }

        // the well an object's mass makes in space-time: its depth and how far it reaches
        protected float WellDepth()
        {
            // Depth grows with the square root of mass: mass 4 gives 6, mass 100 gives 30.
            return 3.0f * (float)Math.Sqrt(this.mass);
        }

        /// <summary>
        /// Reach is 20 plus 10 per square root of mass, so mass 4 reaches 40.
        /// </summary>
        protected float WellRange()
        {
            return 20.0f + 10.0f * (float)Math.Sqrt(this.mass);
        }

        /// <summary>
        /// Height only, with the gradient thrown away; passing null as the other object means this
        /// object's own well is never skipped.
        /// </summary>
        public virtual float GetHeightModifier(Vector2 Pos)
        {
            Vector2 grad = new Vector2(0.0f, 0.0f);
            return GetHeightandGradientModifier(Pos, ref grad, null);
        }

        /// <summary>
        /// The well is -depth * f^3 with f = 1 - dist / range, so it is deepest at the centre and
        /// flat at range. The gradient is its slope along delta, pointing away from the centre.
        /// E.g. mass 4 (depth 6, range 40) at distance 20 gives f = 0.5, height -0.75 and a
        /// gradient of size 3*6*0.25/40 = 0.1125.
        /// </summary>
        public virtual float GetHeightandGradientModifier(Vector2 Pos, ref Vector2 Gradient, Object OtherObject)
        {
            Gradient = new Vector2(0.0f, 0.0f);
            // An object never feels its own well.
            if (OtherObject == this)
            {
                return 0.0f;
            }

            Vector2 delta = Pos - this.position;
            float dist = delta.Length();
            float range = WellRange();
            if (dist >= range)
            {
                return 0.0f;
            }

            float depth = WellDepth();
            float f = 1.0f - dist / range;
            // At the very centre there is no direction, so the gradient stays zero instead of
            // dividing by a near-zero distance.
            if (dist > 0.0001f)
            {
                Gradient = delta * (3.0f * depth * f * f / (range * dist));
            }
            return -depth * f * f * f;
        }

        /// <summary>
        /// By default a projectile sees the same well as anything else; the projectile argument is
        /// not used here.
        /// </summary>
        public virtual float GetProjectileHeightandGradientModifier(Vector2 Pos, ref Vector2 Gradient, Projectile OtherObject)
        {
            return GetHeightandGradientModifier(Pos, ref Gradient, null);
        }

        // height and gradient of every other object's field here; objects within checkRadius are reported
        public void CalculateHeightAndAccel(Object objectListHead)
        {
            // Everything is reset first, so the results come only from this frame's pass over the
            // list.
            this.height = 0.0f;
            this.gradient = new Vector2(0.0f, 0.0f);
            this.waveDamp = 1.0f;
            this.distToObject = 10000000.0f;
            this.nearestEnemyObject = null;

            for (Object O = objectListHead; O != null; O = O.Next)
            {
                if (O == this)
                {
                    continue;
                }

                // The cheap box test comes first. The box is the other object's, as set in its
                // latest Update, so an object that has not updated yet has an empty box and exerts
                // no pull.
                if (this.position.X > O.EffectMin.X && this.position.X < O.EffectMax.X &&
                    this.position.Y > O.EffectMin.Y && this.position.Y < O.EffectMax.Y)
                {
                    Vector2 grad = new Vector2(0.0f, 0.0f);
                    this.height += O.GetHeightandGradientModifier(this.position, ref grad, this);
                    this.gradient += grad;
                }

                if (this.checkRadius > 0.0f)
                {
                    float dist = (O.Position - this.position).Length();
                    if (dist < this.checkRadius)
                    {
                        InCheckRadius(O, dist);
                    }
                }
            }
        }

        // the nearest ship of another player
        public virtual void InCheckRadius(Object Obj, float dist)
        {
            // Only ships owned by a player other than this object's owner qualify, and only if
            // they are not fading out and are closer than the best so far. Unowned ships (OwnerGod
            // -1) never qualify.
            if (Obj.Type == ObjectType.Ship && Obj.OwnerGod >= 0 && Obj.OwnerGod != this.ownerGod &&
                Obj.FadeOutTime <= 0 && dist < this.distToObject)
            {
                this.nearestEnemyObject = Obj;
                this.distToObject = dist;
            }
        }

        public virtual void Update(Object objectListHead, GameTime gameTime)
        {
            float elapsedSecs = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // A fading object is frozen: it neither moves nor samples the field, and only counts
            // down.
            if (this.fadeOutTime > 0)
            {
                this.currentFadeOutTime -= elapsedSecs;
                if (this.currentFadeOutTime <= 0)
                {
                    // faded out: the object leaves the galaxy
                    this.fadeOutTime = 0.0f;
                    this.currentFadeOutTime = 0.0f;
                    // Cleanup follows removal, so the object's sounds stop as it leaves.
                    RelativityGame.Galaxies[0].RemoveHeavyObject(this);
                    Cleanup();
                }
                return;
            }

            CalculateHeightAndAccel(objectListHead);

            if (!this.isFixed)
            {
                // Subtracting the gradient sends the object downhill into the wells; e.g. a
                // gradient of (0.1, 0) with gravityModifier 10 over 0.5 s takes 0.5 off
                // velocity.X.
                this.velocity -= this.gradient * this.gravityModifier * elapsedSecs;
                this.velocity += this.externalAccel;
                this.position += this.velocity * this.speedModifier * elapsedSecs;
                WrapAround();
            }
            // Cleared for fixed objects too, so a push never carries over to a later frame.
            this.externalAccel = new Vector2(0.0f, 0.0f);

            // beta is the scaled speed over light speed; e.g. speed 27.5 with speedModifier 1
            // gives beta 0.5 and gamma about 1.155.
            float beta = this.velocity.Length() * this.speedModifier / SPEED_OF_LIGHT;
            if (beta > MAX_BETA)
            {
                beta = MAX_BETA;
            }
            this.gamma = 1.0f / (float)Math.Sqrt(1.0f - beta * beta);

            // The box follows the object to its new position, ready for other objects to sample.
            float range = WellRange();
            this.effectMin = this.position - new Vector2(range, range);
            this.effectMax = this.position + new Vector2(range, range);

            // Only planets and stars run the collision check, each over the whole list.
            if (this.type == ObjectType.Planet || this.type == ObjectType.Star)
            {
                CheckShipCollisions(objectListHead);
            }
        }

        // the galaxy wraps round: leaving one side brings an object in at the other
        protected void WrapAround()
        {
            // Each axis moves by the galaxy's full width or height: with the default ±1000 bounds,
            // x = 1010 becomes -990 and y = -1005 becomes 995.
            Galaxy galaxy = RelativityGame.Galaxies[0];
            Vector2 size = galaxy.BottomCorner - galaxy.TopCorner;
            bool wrapped = false;

            if (this.position.X < galaxy.TopCorner.X)
            {
                this.position.X += size.X;
                wrapped = true;
            }
            else if (this.position.X > galaxy.BottomCorner.X)
            {
                this.position.X -= size.X;
                wrapped = true;
            }

            if (this.position.Y < galaxy.TopCorner.Y)
            {
                this.position.Y += size.Y;
                wrapped = true;
            }
            else if (this.position.Y > galaxy.BottomCorner.Y)
            {
                this.position.Y -= size.Y;
                wrapped = true;
            }

            // Subclasses learn of a crossing through RoundTheClock; the base version does nothing.
            if (wrapped)
            {
                RoundTheClock();
            }
        }

        public virtual void RoundTheClock()
        {
        }

        // ships that touch this planet or star, while coming towards it
        protected void CheckShipCollisions(Object objectListHead)
        {
            for (Object O = objectListHead; O != null; O = O.Next)
            {
                if (O.Type != ObjectType.Ship || O.FadeOutTime > 0)
                {
                    continue;
                }

                // Touching means the centres are closer than the two radii added together.
                Vector2 delta = this.position - O.Position;
                if (delta.Length() >= this.radius + O.Radius)
                {
                    continue;
                }

                // The ship must be closing in, its velocity relative to this body pointing along
                // delta; a ship that overlaps but is already moving away is left alone.
                if (Vector2.Dot(O.Velocity - this.velocity, delta) <= 0.0f)
                {
                    continue;
                }

                // The object's type decides the cast: a planet must be a Planet instance, and
                // anything else reaching here a Star.
                if (this.type == ObjectType.Planet)
                {
                    ((Ship)O).PlanetCollision((Planet)this);
                }
                else
                {
                    ((Ship)O).StarCollision((Star)this);
                }
            }
        }

        public virtual void HitByProjectile(Projectile projectile)
        {
        }

        /// <summary>
        /// A base object handles no button or thumbstick input and reports false.
        /// </summary>
        public virtual bool PassButtonPress(int button, GameTime gameTime)
        {
            return false;
        }

        public virtual bool PassThumbStick(float X, float Y, bool bRight, GameTime gameTime)
        {
            return false;
        }

        /// <summary>
        /// Sixty explosion particles on the rim drift at half the object's velocity and rise at 2,
        /// and ships also get the explosion sound. Removal and Cleanup happen either way.
        /// </summary>
        public virtual void Destroy(bool bAddParticles)
        {
            if (bAddParticles)
            {
                Vector3 pVel = new Vector3(this.velocity.X * 0.5f, 2.0f, this.velocity.Y * 0.5f);
                for (int Cntr = 0; Cntr < 60; Cntr++)
                {
                    RelativityGame.ExplosionParticles.AddParticle(RandomPointOnCircle(), pVel);
                }

                if (this.type == ObjectType.Ship)
                {
                    RelativityGame.SoundManager.PlaySFX(SoundManager.SFX_SHIPEXPLOSION, 0.3f);
                }
            }

            RelativityGame.Galaxies[0].RemoveHeavyObject(this);
            Cleanup();
        }

        public virtual void Cleanup()
        {
            StopSounds();
        }

        public virtual void StopSounds()
        {
        }

        // back in the galaxy (a ship launched again): no fade left over
        public void ResetFade()
        {
            this.fadeOutTime = 0.0f;
            this.currentFadeOutTime = 0.0f;
        }

        public Vector3 RandomPointOnCircle()
        {
            return RandomPointOnCirclePlusDist(0.0f);
        }

        /// <summary>
        /// A random point on a circle of radius + dist round the object, at its field height; the
        /// galaxy's Y becomes the world's Z.
        /// </summary>
        public Vector3 RandomPointOnCirclePlusDist(float dist)
        {
            double angle = RelativityGame.GeneralRandom.NextDouble() * Math.PI * 2;
            float r = this.radius + dist;
            return new Vector3(this.position.X + r * (float)Math.Cos(angle), this.height,
                this.position.Y + r * (float)Math.Sin(angle));
        }

        // distance from the camera's line of sight
        public float FindDistance(Vector3 camPos, Vector3 direction)
        {
            // This is the perpendicular distance from the object to the camera ray, and direction
            // must be unit length for it to hold. Objects behind the camera return 1e10, so they
            // never count as nearest.
            Vector3 toObject = new Vector3(this.position.X, this.height, this.position.Y) - camPos;
            float along = Vector3.Dot(toObject, direction);
            if (along < 0.0f)
            {
                return 1e+10f;
            }
            return (toObject - direction * along).Length();
        }

        /// <summary>
        /// Stars have a fixed yellow, owned objects take their god's colour, and the rest are grey.
        /// </summary>
        public virtual Color GetMapColor()
        {
            if (this.type == ObjectType.Star)
            {
                return new Color(255, 230, 120, 255);
            }

            if (this.ownerGod >= 0)
            {
                return RelativityGame.Gods[this.ownerGod].MapColour;
            }

            return new Color(200, 200, 200, 255);
        }

        // where it is drawn: on the grid, at the bottom of its own well
        protected Vector3 RenderPosition()
        {
            // An object's own well is not in height, since an object skips itself when summing, so
            // its depth is subtracted here.
            return new Vector3(this.position.X, this.height - WellDepth(), this.position.Y);
        }

        protected static BasicEffect GetObjectEffect()
        {
            // Checked on every call, so a replaced device gets a fresh effect; view and projection
            // are refreshed from the camera each time.
            if (objectEffect == null || objectEffect.GraphicsDevice != RelativityGame.Device)
            {
                objectEffect = new BasicEffect(RelativityGame.Device);
            }
            objectEffect.World = Matrix.Identity;
            objectEffect.View = RelativityGame.Camera.CameraViewMatrix;
            objectEffect.Projection = RelativityGame.Camera.CameraProjectionMatrix;
            return objectEffect;
        }

        // a textured quad: ships lie flat, nose forwards; everything else faces the camera
        public virtual void Render()
        {
            if (this.texture == null)
            {
                return;
            }

            float alpha = 1.0f;
            // A fading object's alpha is the fraction of time left: 0.5 s left of 2 s gives 0.25.
            if (this.fadeOutTime > 0)
            {
                alpha = MathHelper.Clamp(this.currentFadeOutTime / this.fadeOutTime, 0.0f, 1.0f);
            }

            Vector3 right;
            Vector3 up;
            if (this.type == ObjectType.Ship)
            {
                // Ships lie in the XZ plane, the quad's top along their facing and its right a
                // quarter turn from it.
                up = new Vector3(this.forwardsDirection.X, 0.0f, this.forwardsDirection.Y);
                right = new Vector3(-this.forwardsDirection.Y, 0.0f, this.forwardsDirection.X);
            }
            else
            {
                // The first two columns of the view matrix are the camera's right and up in world
                // space, so the quad faces the screen.
                Matrix view = RelativityGame.Camera.CameraViewMatrix;
                right = new Vector3(view.M11, view.M21, view.M31);
                up = new Vector3(view.M12, view.M22, view.M32);
            }
            // The quad's half-size is the radius, so it spans two radii across.
            right *= this.radius;
            up *= this.radius;

            Vector3 centre = RenderPosition();
            VertexPositionTexture[] quad = new VertexPositionTexture[4];
            // Ordering the vertices top-left, top-right, bottom-left, bottom-right makes two
            // triangles in the strip.
            quad[0] = new VertexPositionTexture(centre - right + up, new Vector2(0.0f, 0.0f));
            quad[1] = new VertexPositionTexture(centre + right + up, new Vector2(1.0f, 0.0f));
            quad[2] = new VertexPositionTexture(centre - right - up, new Vector2(0.0f, 1.0f));
            quad[3] = new VertexPositionTexture(centre + right - up, new Vector2(1.0f, 1.0f));

            BasicEffect effect = GetObjectEffect();
            effect.TextureEnabled = true;
            effect.VertexColorEnabled = false;
            effect.Texture = this.texture;
            effect.Alpha = alpha;

            GraphicsDevice device = RelativityGame.Device;
            device.BlendState = BlendState.NonPremultiplied;
            // Depth testing and culling are both off, so the quad shows from either side and over
            // the grid.
            device.DepthStencilState = DepthStencilState.None;
            device.RasterizerState = RasterizerState.CullNone;
            effect.CurrentTechnique.Passes[0].Apply();
            device.DrawUserPrimitives<VertexPositionTexture>(PrimitiveType.TriangleStrip, quad, 0, 2);

            // Control goes back to the sprite batch once the direct device draw is done.
            RelativityGame.ResumeSpriteBatch();
        }

        // a ring on the grid round the looked-at object
        public void RenderSelectedDisk()
        {
            // The ring's radius is 1.5 radii plus 2, e.g. 17 for radius 10.
            RenderRing(this.radius * 1.5f + 2.0f, new Color(255, 220, 80, 255));
        }

        // a ring where a docked ship leaves the planet
        public void RenderLaunchDisk()
        {
            // A little outside the rim: radius 10 gives 1.2 × 13 = 15.6.
            RenderRing(1.2f * (this.radius + 3.0f), new Color(80, 255, 120, 255));
        }

        protected void RenderRing(float ringRadius, Color colour)
        {
            // 41 points, the last on top of the first, close a 40-segment line strip.
            const int segments = 40;
            VertexPositionColor[] ring = new VertexPositionColor[segments + 1];
            Vector3 centre = RenderPosition();
            for (int i = 0; i <= segments; i++)
            {
                double angle = i * Math.PI * 2 / segments;
                Vector3 p = centre + new Vector3(ringRadius * (float)Math.Cos(angle), 0.0f, ringRadius * (float)Math.Sin(angle));
                ring[i] = new VertexPositionColor(p, colour);
            }

            BasicEffect effect = GetObjectEffect();
            effect.TextureEnabled = false;
            effect.VertexColorEnabled = true;
            effect.Alpha = 1.0f;

            GraphicsDevice device = RelativityGame.Device;
            device.BlendState = BlendState.NonPremultiplied;
            device.DepthStencilState = DepthStencilState.None;
            device.RasterizerState = RasterizerState.CullNone;
            effect.CurrentTechnique.Passes[0].Apply();
            device.DrawUserPrimitives<VertexPositionColor>(PrimitiveType.LineStrip, ring, 0, segments);

            RelativityGame.ResumeSpriteBatch();
        }

        /// <summary>
        /// The field order must match LoadObjectData line for line; a change on one side shifts
        /// every value after it.
        /// </summary>
        public virtual void SaveObjectData(StreamWriter sw)
        {
            RelativityGame.Write(sw, this.objIndex);
            RelativityGame.Write(sw, this.position);
            RelativityGame.Write(sw, this.velocity);
            RelativityGame.Write(sw, this.forwardsDirection);
            RelativityGame.Write(sw, this.height);
            RelativityGame.Write(sw, this.mass);
            RelativityGame.Write(sw, this.radius);
            RelativityGame.Write(sw, this.isFixed);
            RelativityGame.Write(sw, this.speedModifier);
            RelativityGame.Write(sw, this.gravityModifier);
            RelativityGame.Write(sw, this.objectFlags);
            RelativityGame.Write(sw, this.ownerGod);
            RelativityGame.Write(sw, this.fadeOutTime);
            RelativityGame.Write(sw, this.currentFadeOutTime);
            RelativityGame.Write(sw, this.effectMin);
            RelativityGame.Write(sw, this.effectMax);
            RelativityGame.Write(sw, this.waveDamp);
            RelativityGame.Write(sw, this.checkRadius);
            RelativityGame.Write(sw, this.gamma);
            RelativityGame.Write(sw, this.textureName);
        }

        public virtual void LoadObjectData(StreamReader sr)
        {
            // The index from the file replaces the one the constructor took, and the counter moves
            // past it: loading index 57 with the counter at 12 sets it to 58.
            this.objIndex = Convert.ToInt32(sr.ReadLine(), CultureInfo.InvariantCulture);
            if (this.objIndex >= nextObjIndex)
            {
                nextObjIndex = this.objIndex + 1;
            }
            this.position = RelativityGame.ReadVector2(sr);
            this.velocity = RelativityGame.ReadVector2(sr);
            this.forwardsDirection = RelativityGame.ReadVector2(sr);
            this.height = (float)Convert.ToDouble(sr.ReadLine(), CultureInfo.InvariantCulture);
            this.mass = (float)Convert.ToDouble(sr.ReadLine(), CultureInfo.InvariantCulture);
            this.radius = (float)Convert.ToDouble(sr.ReadLine(), CultureInfo.InvariantCulture);
            this.isFixed = Convert.ToBoolean(sr.ReadLine(), CultureInfo.InvariantCulture);
            this.speedModifier = (float)Convert.ToDouble(sr.ReadLine(), CultureInfo.InvariantCulture);
            this.gravityModifier = (float)Convert.ToDouble(sr.ReadLine(), CultureInfo.InvariantCulture);
            this.objectFlags = Convert.ToInt32(sr.ReadLine(), CultureInfo.InvariantCulture);
            this.ownerGod = Convert.ToInt32(sr.ReadLine(), CultureInfo.InvariantCulture);
            this.fadeOutTime = (float)Convert.ToDouble(sr.ReadLine(), CultureInfo.InvariantCulture);
            this.currentFadeOutTime = (float)Convert.ToDouble(sr.ReadLine(), CultureInfo.InvariantCulture);
            this.effectMin = RelativityGame.ReadVector2(sr);
            this.effectMax = RelativityGame.ReadVector2(sr);
            this.waveDamp = (float)Convert.ToDouble(sr.ReadLine(), CultureInfo.InvariantCulture);
            this.checkRadius = (float)Convert.ToDouble(sr.ReadLine(), CultureInfo.InvariantCulture);
            this.gamma = (float)Convert.ToDouble(sr.ReadLine(), CultureInfo.InvariantCulture);

            // An empty line is read as no texture, so LoadRelativityContent leaves the texture
            // null.
            this.textureName = sr.ReadLine();
            if (this.textureName == "")
            {
                this.textureName = null;
            }
            LoadRelativityContent();
        }

        /// <summary>
        /// A base object holds no references to other objects, so there is nothing to resolve.
        /// </summary>
        public virtual void FixLinks()
        {
        }
    }
}
