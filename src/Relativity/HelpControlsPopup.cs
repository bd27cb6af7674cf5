/*
 * Full-screen overlay that shows the controller picture, is opened from another popup, and is
 * closed with button code 3 or 4.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Relativity
{
    public class HelpControlsPopup : Popup
    {
        public HelpControlsPopup() :base()
        {
            // Margins of 128 and 72 on the 1280x720 layout give the rectangle (128, 72, 1024,
            // 576).
            SetCentreAndMargin(128, 72);
        }

        public override bool PassButtonPress(int button, GameTime gameTime)
        {
            // Either button unlinks this popup by clearing the parent's NextPopup and its own back
            // link. Button 4 also drops the main screen's pause popup and clears the paused flag.
            if (button == 3 || button == 4)
            {
                if (PreviousPopup != null) { PreviousPopup.NextPopup = null; }
                PreviousPopup = null;

                if (button == 4)
                {
                    RelativityGame.MainScreen.PausePopup = null;
                    RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_Paused;
                }

                return false;
            }
            return base.PassButtonPress(button, gameTime);
        }

        public override bool PassThumbStick(float X, float Y, bool bRight, GameTime gameTime)
        {
            return false;
        }

        public override void SetCentreAndMargin(int xmargin, int ymargin)
        {
            int width = 1280 - 2 * xmargin;

            rectangle = new Rectangle(xmargin, ymargin, width, 720 - 2 * ymargin);
        }

        public override void Render(SpriteBatch spriteBatch, GameTime gameTime)
        {
            DrawBorder(spriteBatch, 10, rectangle);

            // The picture is inset 10 px so it sits inside the 10 px border, and it is drawn
            // slightly transparent (alpha 200).
            Rectangle contRect = new Rectangle(rectangle.X + 10, rectangle.Y + 10, rectangle.Width - 20, rectangle.Height - 20);
            spriteBatch.Draw(RelativityGame.ControllerPicture, contRect, new Color(255, 255, 255, 200));

            base.Render(spriteBatch, gameTime);
        }
    }

}
