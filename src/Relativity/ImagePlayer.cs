/*
 * Shows one full-screen picture that fades in, holds and fades out over SHOW_TIME seconds, then
 * reports to the Messenger it was given. Render counts the timer down and calls Finish at zero,
 * while Update and PassButtonPress let the pad cut it short. Finish reports at most once, with 5
 * for the A button or the timeout and 3 for button 3.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Relativity
{
    public class ImagePlayer : Popup
    {
        public const float SHOW_TIME = 4.0f;
        public const float FADE_TIME = 0.5f;

        protected Texture2D image;
        protected Messenger messageTo;
        protected bool finished;

        // seconds left to show the picture
        public float timer;

        public ImagePlayer(string name, Messenger messageTo, int index)
        {
            // the texture asset is the name with the index appended, so one name covers a numbered
            // series of pictures
            this.image = RelativityGame.ContentManager.Load<Texture2D>(name + index);
            this.messageTo = messageTo;
            this.timer = SHOW_TIME;
            this.finished = false;
        }

        public void Finish(int button)
        {
            // zeroing the timer ends the fade; the finished flag keeps ButtonClicked from being
            // sent twice when a press and the timeout land together
            this.timer = 0.0f;

            if (!this.finished)
            {
                this.finished = true;
                this.messageTo.ButtonClicked(button, this);
            }
        }

        public override bool PassButtonPress(int button, GameTime gameTime)
        {
            if (!this.finished && button == (int)ButtonFunction.SF_A)
            {
                Finish(5);
                return false;
            }
            // button 3 also ends the picture early, but reports 3 instead of 5
            if (!this.finished && button == 3)
            {
                Finish(3);
                return false;
            }

            return base.PassButtonPress(button, gameTime);
        }

        // the screens that show a picture alone pass the pad through here
        public override void Update()
        {
            XInputHelper.Update(RelativityGame.TheGame);

            GamePadHelper pad = XInputHelper.GamePads[RelativityGame.ControllerIdx];
            if (pad.APressed)
            {
                PassButtonPress((int)ButtonFunction.SF_A, null);
            }
            else if (pad.BPressed)
            {
                PassButtonPress(3, null);
            }
        }

        public override void Render(SpriteBatch spriteBatch, GameTime gameTime)
        {
            if (!this.finished)
            {
                this.timer -= (float)gameTime.ElapsedGameTime.TotalSeconds;

                // fades in over the first FADE_TIME and out over the last: with 3.8 seconds left
                // the alpha is (4 - 3.8) / 0.5 = 0.4, and with 0.25 left it is 0.25 / 0.5 = 0.5
                float fade = 1.0f;
                if (this.timer < FADE_TIME)
                {
                    fade = this.timer / FADE_TIME;
                }
                if (SHOW_TIME - this.timer < FADE_TIME && this.timer <= SHOW_TIME)
                {
                    fade = (SHOW_TIME - this.timer) / FADE_TIME;
                }

                if (fade > 0.0f)
                {
                    Rectangle screenRect = new Rectangle(0, 0, 1280, 720);
                    spriteBatch.Draw(this.image, screenRect, new Color(255, 255, 255, (int)(fade * 255)));
                }

                if (this.timer <= 0.0f)
                {
                    Finish(5);
                }
            }

            base.Render(spriteBatch, gameTime);
        }
    }
}
