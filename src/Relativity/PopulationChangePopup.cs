/*
 * a number that floats up from an object and fades out. The constructor turns the before and after
 * values into signed, coloured text once. Each Render call counts the popup's time down, projects
 * the object to the screen and draws the text higher and fainter as time passes. Once the time has
 * run out, Render removes the popup from the main screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Relativity
{
    // a number rising from an object for a short time: what its population or shield lost or gained
    public class PopulationChangePopup : Popup
    {
        protected Object obj;
        protected Vector2 offset;
        protected string text;
        protected Color textColor;
        protected float time;
        protected float timeLeft;

        public PopulationChangePopup(Object obj, Vector2 offset, float before, float after, float time)
        {
            this.obj = obj;
            this.offset = offset;
            this.time = time;
            this.timeLeft = time;

            // the difference is cut toward zero, so 100.7 to 80.2 shows "-20"; a loss of less than
            // one shows "0" in red, and no change shows "+0" in green.
            int change = (int)(after - before);
            if (after < before)
            {
                this.text = "" + change;
                this.textColor = Color.Red;
            }
            else
            {
                this.text = "+" + change;
                this.textColor = Color.LightGreen;
            }
        }

        public override void Render(SpriteBatch spriteBatch, GameTime gameTime)
        {
            this.timeLeft -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (this.timeLeft > 0)
            {
                // the object's flat position uses Y for depth, so it goes into Z, with its height
                // as the 3D Y.
                Vector3 position3d = new Vector3(this.obj.Position.X, this.obj.Height, this.obj.Position.Y);
                Vector3 position2d = RelativityGame.Device.Viewport.Project(position3d,
                    RelativityGame.Camera.CameraProjectionMatrix, RelativityGame.Camera.CameraViewMatrix, Matrix.Identity);

                // done runs from 0 to 1 over the lifetime: with time 2 and 0.5 left it is 0.75, so
                // the text sits 22.5 pixels above its start with an alpha of 63.
                float done = 1.0f - this.timeLeft / this.time;
                Vector2 textPos = new Vector2(position2d.X + this.offset.X, position2d.Y + this.offset.Y - 30.0f * done);
                Color color = new Color(this.textColor.R, this.textColor.G, this.textColor.B, (int)(255 * (1.0f - done)));

                spriteBatch.DrawString(RelativityGame.FontVedana22, this.text, textPos, color,
                    0.0f, new Vector2(0.0f, 0.0f), 1.0f, SpriteEffects.None, RelativityGame.HUDLayer);
            }

            base.Render(spriteBatch, gameTime);

            // the popup is removed after base.Render; on its last frame timeLeft is already at or
            // below zero and nothing is drawn.
            if (this.timeLeft <= 0)
            {
                RelativityGame.MainScreen.RemovePopup(this);
            }
        }
    }
}
