/*
 * Left-hand panel that describes one ship: a borderless text popup with name and description at
 * the top, a thumbnail at the top right, and four rows of level bars. SetCentreAndMargin must run
 * before FillInfo, because FillInfo positions the text child from the rectangle. The text child is
 * chained as nextPopup and drawn after the panel, so it appears on top.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Relativity
{
    public class ShipInfoPopup : Popup
    {
        private ShipSelectionPopup parentPop;
        private Ship currentShip;

        private TextPopup infoPop;

        public ShipInfoPopup(ShipSelectionPopup parent)
            : base()
        {
            parentPop = parent;
            currentShip = null;

            infoPop = new TextPopup();
            nextPopup = infoPop;
            infoPop.PreviousPopup = this;
        }

        public Ship CurrentShip
        {
            get { return currentShip; }
            set { currentShip = value; }
        }

        public override void SetCentreAndMargin(int xmargin, int ymargin)
        {
            int width = 1280 - 2 * xmargin;
            // Only half the usable width is used, anchored at the left margin: a margin of 200
            // gives width 880 and a 440-wide panel.
            int hwidth = (int)(0.5f * width);

            rectangle = new Rectangle(xmargin, ymargin, hwidth, 720 - 2 * ymargin);
        }

        public void FillInfo()
        {
            infoPop.SetX(rectangle.X);
            infoPop.SetY(rectangle.Y + 20);
            infoPop.SetWidth(rectangle.Width);
            infoPop.SetHeight(200);

            infoPop.SetNumberOfLines(5);
            infoPop.LineFlags[0] |= TextPopup.TextLineFlag_Title;
            infoPop.TextPopupFlags |= TextPopup.TextPopupFlags_NoBorder;
            infoPop.TextPopupFlags |= TextPopup.TextPopupFlags_NoBackGround;
            infoPop.TextPopupFlags |= TextPopup.TextPopupFlags_SelectionSpacing;

            if (currentShip == null) { infoPop.AddText("No ships currently docked at this planet", 1); return; }

            infoPop.AddText(currentShip.Name, 0);
            infoPop.AddText(currentShip.Info, 1);
        }

        /// <summary>
        /// Draws a label followed by one translucent red 70x20 box per level, spaced 95 px apart
        /// and starting 170 px right of x; level 3 puts boxes at x+170, x+265 and x+360. y is
        /// advanced by 53 through ref, so consecutive calls stack as rows.
        /// </summary>
        public void DrawLevel(SpriteBatch spriteBatch, int x, ref int y, string text, int level)
        {
            int i;
            Vector2 txtPosition = new Vector2(x, y);
            Vector2 origin = new Vector2(0, 0);

            spriteBatch.DrawString(RelativityGame.FontVedana22, text, txtPosition, Color.White, 0, origin, 1, SpriteEffects.None, 0.5f);

            for (i = 0; i < level; i++)
            {
                Rectangle boxRect = new Rectangle();
                boxRect.X = x + 170 + 95 * i;
                boxRect.Y = y + 10;
                boxRect.Width = 70;
                boxRect.Height = 20;

                spriteBatch.Draw(RelativityGame.Background, boxRect, new Color(255, 0, 0, 150));
            }

            y += 53;
        }

        public override void Render(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // background //
            spriteBatch.Draw(RelativityGame.Background, rectangle, RelativityGame.POPUP_COLOR);

            DrawBorder(spriteBatch, 10, rectangle);

            if (currentShip != null)
            {
                int x = rectangle.X + 20;
                // Stats start 240 px down, below the text child, which sits 20 px down with height
                // 200; the four rows land at +240, +293, +346 and +399.
                int y = rectangle.Y + 240;

                // ship thumbnail at top
                Rectangle imgRect = new Rectangle();
                imgRect.X = rectangle.X + rectangle.Width - 90;
                imgRect.Y = rectangle.Y + 10;
                imgRect.Width = 80;
                imgRect.Height = 80;

                spriteBatch.Draw(currentShip.Texture, imgRect, new Color(255, 255, 255, 200));

                DrawLevel(spriteBatch, x, ref y, "Engines:", currentShip.EnginesLevel);
                DrawLevel(spriteBatch, x, ref y, "Lasers:", currentShip.LasersLevel);
                DrawLevel(spriteBatch, x, ref y, "Shields:", currentShip.ShipShieldingLevel);
                DrawLevel(spriteBatch, x, ref y, "Lifespans:", currentShip.LifespanLevel);
            }
            RenderButtons(spriteBatch, gameTime);
            if (nextPopup != null) { nextPopup.Render(spriteBatch, gameTime); }
        }
    }
}
