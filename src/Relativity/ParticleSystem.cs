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
    public abstract class ParticleSystem
    {
        protected ParticleSystem(Game game, ContentManager content)
        {
        }

        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            throw new NotImplementedException();
        }

        protected abstract void InitializeSettings(ParticleSettings settings);
        public void Render(GameTime gameTime)
        {
            throw new NotImplementedException();
        }

    }
}
