/*
 * Configures a fire effect by filling the base particle system's settings: a fire texture, a pool
 * of 2400 particles, lifetimes around two seconds, mostly sideways-spreading velocities, a
 * positive-Y gravity push, very faint white particles that grow as they age, and additive
 * blending.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Relativity
{
    class FireParticleSystem : ParticleSystem
    {
        public FireParticleSystem(Game game, ContentManager content)
            : base(game, content)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "content/particles/fire";

            settings.MaxParticles = 2400;

            settings.Duration = TimeSpan.FromSeconds(2);
            settings.DurationRandomness = 1.0f;

            settings.MinHorizontalVelocity = 0.0f;
            settings.MaxHorizontalVelocity = 15.0f;

            settings.MinVerticalVelocity = -10.0f;
            settings.MaxVerticalVelocity = 10.0f;

            settings.Gravity = new Vector3(0.0f, 15.0f, 0.0f);

            // Alpha runs from 10 to 40 out of 255, so each particle is faint and only stacked
            // particles read as a solid flame.
            settings.MinColor = new Color(255, 255, 255, 10);
            settings.MaxColor = new Color(255, 255, 255, 40);

            settings.MinStartSize = 5.0f;
            settings.MaxStartSize = 10.0f;

            // End sizes are larger than start sizes, so particles swell over their lifetime.
            settings.MinEndSize = 10.0f;
            settings.MaxEndSize = 40.0f;

            settings.SourceBlend = Blend.SourceAlpha;
            // Source alpha blended with a destination factor of One adds each particle's colour to
            // what is already drawn, so overlapping particles brighten instead of hiding each
            // other.
            settings.DestinationBlend = Blend.One;
        }
    }
}
