/*
 * a base for the game's screens: it makes one SpriteBatch on the game's graphics device for
 * subclasses to draw with, and its virtual hooks do nothing until overridden.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Relativity
{
    public class Screen : Messenger
    {
        protected SpriteBatch batch;

        public Screen(Game game)
        {
            this.batch = new SpriteBatch(game.GraphicsDevice);
        }

        public virtual void Init()
        {
        }

        public virtual void LoadRelativityContent()
        {
        }

        public virtual bool Update(GameTime gameTime, Game game)
        {
            return false;
        }

        public virtual void Draw(GameTime gameTime)
        {
        }
    }
}
