/*
 * A square on-screen button owned by a Popup. Press hands the button's type and its parent popup
 * to the Messenger it reports to. Render draws either the button's image or a default A button
 * with "Continue" beside it. The timer, counted down in Render, holds the button back: until it
 * runs out, Press does nothing and the default look stays hidden.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Relativity
{
    public class Button
    {
        public const int BUTTON_SIZE = 30;

        protected Popup parent;

        protected Texture2D image;
        public Texture2D Image
        {
            set { this.image = value; }
        }

        protected Messenger messageTo;
        public Messenger MessageTo
        {
            set { this.messageTo = value; }
        }

        protected Vector2 position;
        public Vector2 Position
        {
            set { this.position = value; }
        }

        // seconds before the button answers
        protected float timer;
        public float Timer
        {
            set { this.timer = value; }
        }

        protected int type;
        public int Type
        {
            set { this.type = value; }
        }

        public Button(Popup parent)
        {
            this.parent = parent;
            this.timer = 0.0f;
            this.type = 0;
        }

        public bool Press()
        {
            // With no receiver, or with the delay still running, the press is refused and the
            // caller sees false.
            if (this.messageTo == null || this.timer > 0.0f)
            {
                return false;
            }

            this.messageTo.ButtonClicked(this.type, this.parent);
            return true;
        }

        public void Render(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // The countdown lives in Render, so a button that is never drawn never becomes
            // pressable.
            if (this.timer > 0.0f)
            {
                this.timer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            }

            // A BUTTON_SIZE square at the position's truncated pixel coordinates; e.g. (100.7,
            // 50.2) draws at 100,50, 30 by 30.
            Rectangle rect = new Rectangle((int)this.position.X, (int)this.position.Y, BUTTON_SIZE, BUTTON_SIZE);

            if (this.image != null)
            {
                spriteBatch.Draw(this.image, rect, Color.White);
                return;
            }

            // a continue button shows A once it answers
            if (this.timer > 0.0f)
            {
                return;
            }

            spriteBatch.Draw(RelativityGame.AButtonS, rect, Color.White);
            Vector2 textPosition = new Vector2(this.position.X + BUTTON_SIZE + 8, this.position.Y);
            spriteBatch.DrawString(RelativityGame.FontVedana18, "Continue", textPosition, Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, RelativityGame.HUDLayer);
        }
    }
}
