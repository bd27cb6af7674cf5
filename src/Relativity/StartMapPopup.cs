/*
 * Full-screen galaxy map shown with the level name as a title. Render layers a black fill, a blank
 * front-end image faded by the main screen's background fade level, and the galaxy picture. It
 * then places a flag at each galaxy position before the current level and a marker below the
 * current one. The text is drawn last through the base class.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace Relativity
{
    public class StartMapPopup : TextPopup
    {
        private int level;

        /// <summary>
        /// One screen position per level on the 1280x720 layout. Level must be 1 to 10, since
        /// Render indexes level - 1.
        /// </summary>
        private Vector2[] galPositions = new Vector2[10];

        public StartMapPopup(int lev, string levName)
            : base()
        {
            SetCentreAndMargin(70, 45);
            SetHeight(300);
            SetNumberOfLines(30);
            LineFlags[0] |= TextPopup.TextLineFlag_Title;
            
            AddTextFrom(levName, 0, 56, true);

            level = lev;

            galPositions[0] = new Vector2(175, 429);
            galPositions[1] = new Vector2(275, 504);
            galPositions[2] = new Vector2(396, 473);
            galPositions[3] = new Vector2(513, 434);
            galPositions[4] = new Vector2(640, 472);
            galPositions[5] = new Vector2(733, 444);
            galPositions[6] = new Vector2(824, 498);
            galPositions[7] = new Vector2(926, 446);
            galPositions[8] = new Vector2(1032, 498);
            galPositions[9] = new Vector2(1115, 427);
        }

        public override void Render(SpriteBatch spriteBatch, GameTime gameTime)
        {
            byte bg = (byte)(RelativityGame.MainScreen.BackgroundfadeLevel * 255);
            Rectangle fullRect = new Rectangle(0, 0, 1280, 720);
            spriteBatch.Draw(RelativityGame.BlackImage, fullRect, new Color(255, 255, 255, 255));
            spriteBatch.Draw(RelativityGame.FrontEndBlank, fullRect, new Color(255, 255, 255, (int)bg));

            spriteBatch.Draw(RelativityGame.GalaxiesPic, fullRect, new Color(255, 255, 255, 255));

            float width = 28;
            float height = 50;

            Rectangle r;
            Vector2 pos;
            for (int i = 0; i < level - 1; i++)
            {
                pos = galPositions[i];
                // Each flag is 28x50 with its bottom centre on the point, so (175, 429) gives a
                // rectangle at (161, 379).
                r = new Rectangle((int)(pos.X - 0.5f * width), (int)(pos.Y - height), (int)width, (int)height);
                spriteBatch.Draw(RelativityGame.FlagImage, r, new Color(255, 255, 255, 255));
            }

            width = 120;
            height = 120;

            pos = galPositions[level - 1];
            // The 120x120 marker is centred 100 px below the current position. For level 1 no
            // flags are drawn and the marker's corner is at (115, 469).
            pos.Y += 100;
            r = new Rectangle((int)(pos.X - 0.5f * width), (int)(pos.Y - 0.5f * height), (int)width, (int)height);
            spriteBatch.Draw(RelativityGame.YouAreHere, r, new Color(255, 255, 255, 255));

            base.Render(spriteBatch, gameTime);
        }

        public override void SetCentreAndMargin(int xmargin, int ymargin)
        {
            int width = 1280 - 2 * xmargin;

            rectangle = new Rectangle(xmargin, ymargin, width, 720 - 2 * ymargin);
        }
    }
}
