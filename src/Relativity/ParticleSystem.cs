/*
 * A base for particle effects: a subclass fills the settings in InitializeSettings, and the
 * constructor then sizes every per-particle array by MaxParticles. AddParticle appends to the
 * packed range 0..numParticles-1; Render ages every particle, drops expired ones by moving the
 * last into their slot, then builds one camera-facing quad per survivor and draws them all in a
 * single indexed call. Positions are not stored per frame but worked out from start position,
 * velocity, gravity and age each time. The texture and effect are loaded on the first frame that
 * has particles to draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Relativity
{
    // particles that fly, fall with the settings' gravity, grow and fade; drawn as camera-facing quads
    public abstract class ParticleSystem
    {
        protected ParticleSettings settings;
        protected Game game;
        protected ContentManager content;
        protected Random random;

        protected Texture2D texture;
        protected BasicEffect effect;
        protected BlendState blendState;

        // one entry a live particle
        protected Vector3[] startPositions;
        protected Vector3[] velocities;
        protected Color[] colours;
        protected float[] startSizes;
        protected float[] endSizes;
        protected float[] lifetimes;
        protected float[] ages;
        protected int numParticles;

        protected VertexPositionColorTexture[] vertices;
        protected short[] indices;

        protected ParticleSystem(Game game, ContentManager content)
        {
            this.game = game;
            this.content = content;
            this.random = new Random();

            this.settings = new ParticleSettings();
            this.settings.MaxParticles = 100;
            this.settings.Duration = TimeSpan.FromSeconds(1);
            this.settings.MinColor = Color.White;
            this.settings.MaxColor = Color.White;
            this.settings.MinStartSize = 1.0f;
            this.settings.MaxStartSize = 1.0f;
            this.settings.MinEndSize = 1.0f;
            this.settings.MaxEndSize = 1.0f;
            this.settings.SourceBlend = Blend.SourceAlpha;
            this.settings.DestinationBlend = Blend.InverseSourceAlpha;
            // This runs from the base constructor, so an override runs before the subclass's own
            // constructor body; settings changed after construction do not resize the arrays or
            // rebuild the blend state.
            InitializeSettings(this.settings);

            int max = this.settings.MaxParticles;
            this.startPositions = new Vector3[max];
            this.velocities = new Vector3[max];
            this.colours = new Color[max];
            this.startSizes = new float[max];
            this.endSizes = new float[max];
            this.lifetimes = new float[max];
            this.ages = new float[max];
            this.numParticles = 0;

            // Four corners and six indices per particle; the indices never change, while the
            // vertices are rewritten in each Render.
            this.vertices = new VertexPositionColorTexture[max * 4];
            this.indices = new short[max * 6];
            // For particle 2 the corners are 8..11 and the triangles are (8,9,10) and (9,11,10);
            // the indices are shorts, so MaxParticles*4-1 must fit in 32767.
            for (int i = 0; i < max; i++)
            {
                this.indices[i * 6] = (short)(i * 4);
                this.indices[i * 6 + 1] = (short)(i * 4 + 1);
                this.indices[i * 6 + 2] = (short)(i * 4 + 2);
                this.indices[i * 6 + 3] = (short)(i * 4 + 1);
                this.indices[i * 6 + 4] = (short)(i * 4 + 3);
                this.indices[i * 6 + 5] = (short)(i * 4 + 2);
            }

            // Colour and alpha use the same source and destination factors, taken once from the
            // settings.
            this.blendState = new BlendState();
            this.blendState.ColorSourceBlend = this.settings.SourceBlend;
            this.blendState.AlphaSourceBlend = this.settings.SourceBlend;
            this.blendState.ColorDestinationBlend = this.settings.DestinationBlend;
            this.blendState.AlphaDestinationBlend = this.settings.DestinationBlend;
        }

        protected abstract void InitializeSettings(ParticleSettings settings);

        // a new particle with the given velocity plus the settings' random part; none when the system is full
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            // A full pool drops the new particle; existing ones are never replaced.
            if (this.numParticles >= this.settings.MaxParticles)
            {
                return;
            }

            // Horizontal speed is picked in its range and aimed in a random X-Z direction, then
            // vertical speed is added to Y; with horizontal 1 and angle pi/2 only Z gains 1.
            float horizontal = MathHelper.Lerp(this.settings.MinHorizontalVelocity, this.settings.MaxHorizontalVelocity, (float)this.random.NextDouble());
            double angle = this.random.NextDouble() * Math.PI * 2;
            velocity.X += horizontal * (float)Math.Cos(angle);
            velocity.Z += horizontal * (float)Math.Sin(angle);
            velocity.Y += MathHelper.Lerp(this.settings.MinVerticalVelocity, this.settings.MaxVerticalVelocity, (float)this.random.NextDouble());

            int i = this.numParticles;
            this.startPositions[i] = position;
            this.velocities[i] = velocity;
            this.colours[i] = Color.Lerp(this.settings.MinColor, this.settings.MaxColor, (float)this.random.NextDouble());
            this.startSizes[i] = MathHelper.Lerp(this.settings.MinStartSize, this.settings.MaxStartSize, (float)this.random.NextDouble());
            this.endSizes[i] = MathHelper.Lerp(this.settings.MinEndSize, this.settings.MaxEndSize, (float)this.random.NextDouble());
            // Randomness only shortens life: with Duration 1 s and DurationRandomness 1, lifetimes
            // fall between 1 s and just over 0.5 s.
            this.lifetimes[i] = (float)this.settings.Duration.TotalSeconds / (1.0f + this.settings.DurationRandomness * (float)this.random.NextDouble());
            this.ages[i] = 0.0f;
            this.numParticles++;
        }

        // ages the particles by the frame's time, lets the old ones go, draws the rest
        public void Render(GameTime gameTime)
        {
            float elapsedSecs = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // i advances only when the particle is kept, because RemoveParticle moves the last
            // particle into slot i and that one still has to be aged this frame.
            int i = 0;
            while (i < this.numParticles)
            {
                this.ages[i] += elapsedSecs;
                if (this.ages[i] >= this.lifetimes[i])
                {
                    RemoveParticle(i);
                }
                else
                {
                    i++;
                }
            }

            // Returning here also puts off loading the texture until something is there to draw.
            if (this.numParticles == 0)
            {
                return;
            }

            if (this.texture == null)
            {
                this.texture = this.content.Load<Texture2D>(this.settings.TextureName);
                this.effect = new BasicEffect(this.game.GraphicsDevice);
                this.effect.TextureEnabled = true;
                this.effect.VertexColorEnabled = true;
            }

            Matrix view = RelativityGame.Camera.CameraViewMatrix;
            // The first two columns of the view matrix give the camera's right and up in world
            // space, so each quad faces the camera.
            Vector3 right = new Vector3(view.M11, view.M21, view.M31);
            Vector3 up = new Vector3(view.M12, view.M22, view.M32);

            for (i = 0; i < this.numParticles; i++)
            {
                float normalizedAge = this.ages[i] / this.lifetimes[i];
                float age = this.ages[i];

                // Constant-acceleration motion p0 + v t + g t²/2: with v.Y = 2, Gravity.Y = -4 and
                // age 1, the height offset is 2 - 2 = 0.
                Vector3 pos = this.startPositions[i] + this.velocities[i] * age + this.settings.Gravity * (0.5f * age * age);
                // Halved because the corners extend both ways from the centre, so the quad's side
                // equals the interpolated size.
                float size = MathHelper.Lerp(this.startSizes[i], this.endSizes[i], normalizedAge) * 0.5f;

                // in quickly, out slowly
                float fade = normalizedAge * (1.0f - normalizedAge) * (1.0f - normalizedAge) * 6.7f;
                Color colour = this.colours[i];
                colour.A = (byte)MathHelper.Clamp(colour.A * fade, 0.0f, 255.0f);

                Vector3 r = right * size;
                Vector3 u = up * size;
                this.vertices[i * 4] = new VertexPositionColorTexture(pos - r + u, colour, new Vector2(0.0f, 0.0f));
                this.vertices[i * 4 + 1] = new VertexPositionColorTexture(pos + r + u, colour, new Vector2(1.0f, 0.0f));
                this.vertices[i * 4 + 2] = new VertexPositionColorTexture(pos - r - u, colour, new Vector2(0.0f, 1.0f));
                this.vertices[i * 4 + 3] = new VertexPositionColorTexture(pos + r - u, colour, new Vector2(1.0f, 1.0f));
            }

            this.effect.Texture = this.texture;
            this.effect.World = Matrix.Identity;
            this.effect.View = view;
            this.effect.Projection = RelativityGame.Camera.CameraProjectionMatrix;

            GraphicsDevice device = this.game.GraphicsDevice;
            device.BlendState = this.blendState;
            // With no depth test, particles are never hidden by scene geometry and never hide it.
            device.DepthStencilState = DepthStencilState.None;
            device.RasterizerState = RasterizerState.CullNone;
            this.effect.CurrentTechnique.Passes[0].Apply();
            // Only the first numParticles quads are drawn: numParticles*4 vertices and two
            // triangles each.
            device.DrawUserIndexedPrimitives<VertexPositionColorTexture>(PrimitiveType.TriangleList,
                this.vertices, 0, this.numParticles * 4, this.indices, 0, this.numParticles * 2);

            RelativityGame.ResumeSpriteBatch();
        }

        protected void RemoveParticle(int i)
        {
            // The last particle fills slot i, so order is not kept; when i is the last slot the
            // count just drops. i must be below numParticles.
            int last = this.numParticles - 1;
            this.startPositions[i] = this.startPositions[last];
            this.velocities[i] = this.velocities[last];
            this.colours[i] = this.colours[last];
            this.startSizes[i] = this.startSizes[last];
            this.endSizes[i] = this.endSizes[last];
            this.lifetimes[i] = this.lifetimes[last];
            this.ages[i] = this.ages[last];
            this.numParticles--;
        }
    }
}
