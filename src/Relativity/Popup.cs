/*
 * Base of the game's popups. Each popup may hold a nextPopup, and the base button, stick, Update
 * and Render methods all pass down that chain to its end, so only the last popup acts on them. A
 * popup also holds a screen rectangle and a list of Buttons that A presses. The bool from the
 * input methods is false when the input was used up, which tells the caller whether to pass it on.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Relativity
{
    public class Popup : Messenger
    {
        protected Popup nextPopup;
        public Popup NextPopup
        {
            get { return this.nextPopup; }
            set { this.nextPopup = value; }
        }

        protected Popup previousPopup;
        public Popup PreviousPopup
        {
            get { return this.previousPopup; }
            set { this.previousPopup = value; }
        }

        protected Rectangle rectangle;
        public Rectangle Rectangle
        {
            get { return this.rectangle; }
            set { this.rectangle = value; }
        }

        protected List<Button> buttons;

        public Popup()
        {
            this.buttons = new List<Button>();
        }

        public void AddButton(Button button)
        {
            this.buttons.Add(button);
        }

        /// <summary>
        /// draws four bars of the given thickness; top and bottom span the full width and the sides
        /// fit between them, so no corner is drawn twice, e.g. a 100x50 rect with width 4 gives two
        /// 100x4 bars and two 4x42 bars
        /// </summary>
        public void DrawBorder(SpriteBatch spriteBatch, int width, Rectangle rect)
        {
            Color borderColor = new Color(90, 120, 220, 255);

            spriteBatch.Draw(RelativityGame.DotImage, new Rectangle(rect.X, rect.Y, rect.Width, width), borderColor);
            spriteBatch.Draw(RelativityGame.DotImage, new Rectangle(rect.X, rect.Bottom - width, rect.Width, width), borderColor);
            spriteBatch.Draw(RelativityGame.DotImage, new Rectangle(rect.X, rect.Y + width, width, rect.Height - 2 * width), borderColor);
            spriteBatch.Draw(RelativityGame.DotImage, new Rectangle(rect.Right - width, rect.Y + width, width, rect.Height - 2 * width), borderColor);
        }

        // false when the press was used up
        public virtual bool PassButtonPress(int button, GameTime gameTime)
        {
            // while a child popup is open, this popup ignores the press and returns the child's
            // answer
            if (this.nextPopup != null)
            {
                return this.nextPopup.PassButtonPress(button, gameTime);
            }

            if (button == (int)ButtonFunction.SF_A)
            {
                // only A presses buttons; the first button whose Press returns true takes the
                // press and the rest are not tried
                for (int i = 0; i < this.buttons.Count; i++)
                {
                    if (this.buttons[i].Press())
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public virtual bool PassThumbStick(float X, float Y, bool bRight, GameTime gameTime)
        {
            if (this.nextPopup != null)
            {
                return this.nextPopup.PassThumbStick(X, Y, bRight, gameTime);
            }

            return true;
        }

        /// <summary>
        /// the base draws nothing of its own, only the child; buttons appear only when
        /// RenderButtons is called
        /// </summary>
        public virtual void Render(SpriteBatch spriteBatch, GameTime gameTime)
        {
            if (this.nextPopup != null)
            {
                this.nextPopup.Render(spriteBatch, gameTime);
            }
        }

        public void RenderButtons(SpriteBatch spriteBatch, GameTime gameTime)
        {
            for (int i = 0; i < this.buttons.Count; i++)
            {
                this.buttons[i].Render(spriteBatch, gameTime);
            }
        }

        /// <summary>
        /// centres on the 1280x720 back buffer, e.g. margins 100 and 60 give (100, 60, 1080, 600)
        /// </summary>
        public virtual void SetCentreAndMargin(int xmargin, int ymargin)
        {
            this.rectangle = new Rectangle(xmargin, ymargin, 1280 - 2 * xmargin, 720 - 2 * ymargin);
        }

        /// <summary>
        /// these change one edge of the rectangle field in place; setting X on the Rectangle
        /// property would only change a returned copy of the struct
        /// </summary>
        public void SetX(int x)
        {
            this.rectangle.X = x;
        }

        public void SetY(int y)
        {
            this.rectangle.Y = y;
        }

        public void SetWidth(int w)
        {
            this.rectangle.Width = w;
        }

        public void SetHeight(int h)
        {
            this.rectangle.Height = h;
        }

        public virtual void Update()
        {
            if (this.nextPopup != null)
            {
                this.nextPopup.Update();
            }
        }
    }
}
