/*
 * A Popup that draws a vertical bar filled from the bottom in proportion to CurrentLevel over
 * MaxLevel. It has a dark inner backdrop and a border, and its title is centred beneath; the base
 * Render is called last.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Relativity
{
    // an upright bar that empties from the top, its title under it
    public class GaugePopup : Popup
    {
        protected float currentLevel;
        public float CurrentLevel
        {
            set { this.currentLevel = value; }
        }

        protected float maxLevel;
        public float MaxLevel
        {
            set { this.maxLevel = value; }
        }

        protected Color gaugeColor;
        public Color GaugeColor
        {
            set { this.gaugeColor = value; }
        }

        protected string title;
        public string Title
        {
            set { this.title = value; }
        }

        public GaugePopup()
        {
            this.currentLevel = 0.0f;
            this.maxLevel = 1.0f;
            this.gaugeColor = new Color(255, 170, 40, 255);
            this.title = "";
        }

        public override void Render(SpriteBatch spriteBatch, GameTime gameTime)
        {
            float full = 0.0f;
            // A zero or negative maximum draws an empty gauge instead of dividing by it. The ratio
            // is clamped, so an overfull level fills the bar and a negative one leaves it empty.
            if (this.maxLevel > 0.0f)
            {
                full = MathHelper.Clamp(this.currentLevel / this.maxLevel, 0.0f, 1.0f);
            }

            // Inset by 4 pixels on every side, so the 3-pixel border drawn afterwards stays clear
            // of the fill.
            Rectangle inside = new Rectangle(this.rectangle.X + 4, this.rectangle.Y + 4, this.rectangle.Width - 8, this.rectangle.Height - 8);
            spriteBatch.Draw(RelativityGame.DotImage, inside, new Color(0, 0, 0, 150));

            // The fill is anchored at the inner bottom edge; e.g. an inner height of 100 at level
            // 3 of 4 gives 75 pixels, starting 75 above the bottom.
            int fillHeight = (int)(inside.Height * full);
            Rectangle fill = new Rectangle(inside.X, inside.Bottom - fillHeight, inside.Width, fillHeight);
            spriteBatch.Draw(RelativityGame.DotImage, fill, this.gaugeColor);

            DrawBorder(spriteBatch, 3, this.rectangle);

            Vector2 size = RelativityGame.FontVedana14.MeasureString(this.title);
            Vector2 textPos = new Vector2(this.rectangle.X + (this.rectangle.Width - size.X) / 2, this.rectangle.Bottom + 2);
            spriteBatch.DrawString(RelativityGame.FontVedana14, this.title, textPos, Color.White);

            base.Render(spriteBatch, gameTime);
        }
    }
}
