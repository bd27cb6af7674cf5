/*
 * A shot kept in a singly linked list through Next. Each Update sums the height and slope that
 * nearby objects add, bends the velocity by the slope while keeping its speed, and moves the shot.
 * It removes the shot from Galaxies[0] once it has flown past its range or hit a ship. The height
 * only places the drawn line. RenderLineProjectile draws the shot as a thin 3D quad and then
 * restores the sprite batch state, so it belongs inside an open Immediate SpriteBatch.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Relativity
{
    public class Projectile
    {
        // how much a field's slope bends a laser
        public const float BEND = 8.0f;

        /// <summary>
        /// one effect shared by all shots, made on the first draw and again when the device changes
        /// </summary>
        protected static BasicEffect lineEffect;

        protected Projectile next;
        public Projectile Next
        {
            get { return this.next; }
            set { this.next = value; }
        }

        /// <summary>
        /// -1 until set; ships with the same OwnerGod are never hit
        /// </summary>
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
            set { this.velocity = value; }
        }

        /// <summary>
        /// sum of the objects' height modifiers at the last update, used as the Y at which the line
        /// is drawn
        /// </summary>
        protected float height;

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

        protected float range;
        public float Range
        {
            set { this.range = value; }
        }

        /// <summary>
        /// distance flown so far, compared with range after each move
        /// </summary>
        protected float travelled;

        protected Vector3 projectileColor;
        public Vector3 ProjectileColor
        {
            set { this.projectileColor = value; }
        }

        public Projectile()
        {
            this.next = null;
            this.ownerGod = -1;
            this.position = new Vector2(0.0f, 0.0f);
            this.velocity = new Vector2(0.0f, 0.0f);
            this.height = 0.0f;
            this.damage = 0.0f;
            this.length = 2.0f;
            this.range = 250.0f;
            this.travelled = 0.0f;
            this.projectileColor = new Vector3(1.0f, 1.0f, 1.0f);
        }

        // flies at its speed along the fields' slopes until it hits a ship of another side or runs out of range
        public void Update(Object objectListHead, GameTime gameTime)
        {
            float elapsedSecs = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // height and slope are rebuilt from zero each update, not carried over
            this.height = 0.0f;
            Vector2 slope = new Vector2(0.0f, 0.0f);
            for (Object O = objectListHead; O != null; O = O.Next)
            {
                // only objects whose effect box strictly contains the shot add to it; a shot
                // exactly on a box edge counts as outside
                if (this.position.X > O.EffectMin.X && this.position.X < O.EffectMax.X &&
                    this.position.Y > O.EffectMin.Y && this.position.Y < O.EffectMax.Y)
                {
                    Vector2 grad = new Vector2(0.0f, 0.0f);
                    this.height += O.GetProjectileHeightandGradientModifier(this.position, ref grad, this);
                    slope += grad;
                }
            }

            // speed is read before bending so the turn changes only direction, e.g. at speed 100
            // with slope (0, 1) and 0.02 s the velocity loses (0, 0.16) and is scaled back to
            // length 100
            float speed = this.velocity.Length();
            this.velocity -= slope * BEND * elapsedSecs;
            // a velocity bent to almost nothing is kept as it is rather than normalised, which
            // avoids dividing by near zero
            if (this.velocity.Length() > 0.0001f)
            {
                this.velocity.Normalize();
                this.velocity *= speed;
            }

            this.position += this.velocity * elapsedSecs;
            // adds the speed times time, which equals the distance moved whenever the velocity was
            // rescaled
            this.travelled += speed * elapsedSecs;
            if (this.travelled > this.range)
            {
                // removal happens before the hit test, so a shot past its range hits nothing in
                // that update
                RelativityGame.Galaxies[0].RemoveProjectile(this);
                return;
            }

            for (Object O = objectListHead; O != null; O = O.Next)
            {
                // only ships of another owner that are not fading out are hit; other objects only
                // bend the shot
                if (O.Type != ObjectType.Ship || O.OwnerGod == this.ownerGod || O.FadeOutTime > 0)
                {
                    continue;
                }

                // a hit is a centre distance under the ship's radius, and the first such ship in
                // the list takes it
                if ((O.Position - this.position).Length() < O.Radius)
                {
                    // the shot leaves the list before the ship is told, and the return stops any
                    // second hit
                    RelativityGame.Galaxies[0].RemoveProjectile(this);
                    O.HitByProjectile(this);
                    return;
                }
            }
        }

        // a short line along its flight
        public void RenderLineProjectile()
        {
            Vector2 dir = this.velocity;
            // a shot with no velocity has no direction and isn't drawn
            if (dir.Length() < 0.0001f)
            {
                return;
            }
            dir.Normalize();

            Color colour = new Color(this.projectileColor);
            // the game plane's Y becomes world Z, and the field height becomes world Y
            Vector3 head = new Vector3(this.position.X, this.height, this.position.Y);
            // the tail trails length units behind the head; side reaches 0.15 each way, so the
            // quad lies flat in the plane and is 0.3 wide
            Vector3 tail = head - new Vector3(dir.X, 0.0f, dir.Y) * this.length;
            Vector3 side = new Vector3(-dir.Y, 0.0f, dir.X) * 0.15f;

            // four corners as a triangle strip make two triangles
            VertexPositionColor[] line = new VertexPositionColor[4];
            line[0] = new VertexPositionColor(head - side, colour);
            line[1] = new VertexPositionColor(head + side, colour);
            line[2] = new VertexPositionColor(tail - side, colour);
            line[3] = new VertexPositionColor(tail + side, colour);

            if (lineEffect == null || lineEffect.GraphicsDevice != RelativityGame.Device)
            {
                lineEffect = new BasicEffect(RelativityGame.Device);
                lineEffect.VertexColorEnabled = true;
            }
            lineEffect.View = RelativityGame.Camera.CameraViewMatrix;
            lineEffect.Projection = RelativityGame.Camera.CameraProjectionMatrix;

            GraphicsDevice device = RelativityGame.Device;
            // opaque, with no depth test and no culling, so the flat quad shows from either side
            device.BlendState = BlendState.Opaque;
            device.DepthStencilState = DepthStencilState.None;
            device.RasterizerState = RasterizerState.CullNone;
            lineEffect.CurrentTechnique.Passes[0].Apply();
            device.DrawUserPrimitives<VertexPositionColor>(PrimitiveType.TriangleStrip, line, 0, 2);

            // puts back the sprite batch's states and shader so sprites drawn after this come out
            // right
            RelativityGame.ResumeSpriteBatch();
        }
    }
}
