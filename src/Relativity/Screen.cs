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
    public class Screen : Messenger
    {
        public Screen(Game game)
        {
        }

        protected SpriteBatch batch;
        public virtual void Draw(GameTime gameTime)
        {
            throw new NotImplementedException();
        }

        public virtual void Init()
        {
            throw new NotImplementedException();
        }

        public virtual void LoadRelativityContent()
        {
            throw new NotImplementedException();
        }

        public virtual bool Update(GameTime gameTime, Game game)
        {
            throw new NotImplementedException();
        }

    }
}
