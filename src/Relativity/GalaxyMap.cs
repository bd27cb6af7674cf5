/*
 * Scales galaxy coordinates onto a fixed square on screen through ToMap and draws everything with
 * the single DotImage texture, stretched and tinted. It draws one dot per heavy object first, then
 * the outline of the camera's view, then the border. The border comes last so it sits over any dot
 * on the edge.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Relativity
{
    // a small map of the galaxy at the bottom right: objects in their map colours, the view marked
    public class GalaxyMap
    {
        public const int MAP_SIZE = 200;

        protected Rectangle mapRect;

        public GalaxyMap()
        {
            // With MAP_SIZE 200, the square sits 40 pixels in from the right and bottom of a 1280
            // by 720 screen, at x = 1040, y = 480.
            this.mapRect = new Rectangle(1280 - MAP_SIZE - 40, 720 - MAP_SIZE - 40, MAP_SIZE, MAP_SIZE);
        }

        public void RenderGalaxyMap(SpriteBatch spriteBatch, GameTime gameTime, Galaxy galaxy, bool b)
        {
            spriteBatch.Draw(RelativityGame.DotImage, this.mapRect, new Color(0, 0, 30, 160));

            for (Object iter = galaxy.HeavyObjectListHead; iter != null; iter = iter.Next)
            {
                if (iter.Type == ObjectType.SpaceTimeWave)
                {
                    continue;
                }

                // Stars and black holes are drawn 6 pixels wide, planets 4 and everything else 3.
                // Centring uses integer halves, so a 3-pixel dot starts one pixel before its
                // point.
                int size = 3;
                if (iter.Type == ObjectType.Star || iter.Type == ObjectType.BlackHole)
                {
                    size = 6;
                }
                else if (iter.Type == ObjectType.Planet)
                {
                    size = 4;
                }

                Vector2 p = ToMap(galaxy, iter.Position);
                Rectangle dot = new Rectangle((int)p.X - size / 2, (int)p.Y - size / 2, size, size);
                Color colour = iter.GetMapColor();
                if (iter.Type == ObjectType.BlackHole)
                {
                    // a black dot on a dark map: ringed so it shows
                    spriteBatch.Draw(RelativityGame.DotImage, new Rectangle(dot.X - 1, dot.Y - 1, size + 2, size + 2), new Color(120, 60, 160, 255));
                }
                spriteBatch.Draw(RelativityGame.DotImage, dot, colour);
            }

            // what the camera sees
            Vector2 min = ToMap(galaxy, RelativityGame.MainScreen.DrawMin());
            Vector2 max = ToMap(galaxy, RelativityGame.MainScreen.DrawMax());
            // The +1 keeps a view narrower than a map pixel visible as a one-pixel frame.
            Rectangle view = new Rectangle((int)min.X, (int)min.Y, (int)(max.X - min.X) + 1, (int)(max.Y - min.Y) + 1);
            DrawFrame(spriteBatch, view, new Color(255, 255, 255, 200));

            DrawFrame(spriteBatch, this.mapRect, new Color(90, 120, 220, 255));
        }

        /// <summary>
        /// Positions become fractions of the galaxy's extent, clamped to 0..1, so anything outside
        /// the bounds lands on the map's edge. E.g. with the default ±1000 bounds, x = 500 gives
        /// 0.75, which is pixel 1040 + 150 = 1190.
        /// </summary>
        protected Vector2 ToMap(Galaxy galaxy, Vector2 pos)
        {
            Vector2 size = galaxy.BottomCorner - galaxy.TopCorner;
            float x = (pos.X - galaxy.TopCorner.X) / size.X;
            float y = (pos.Y - galaxy.TopCorner.Y) / size.Y;
            x = MathHelper.Clamp(x, 0.0f, 1.0f);
            y = MathHelper.Clamp(y, 0.0f, 1.0f);
            return new Vector2(this.mapRect.X + x * this.mapRect.Width, this.mapRect.Y + y * this.mapRect.Height);
        }

        /// <summary>
        /// Four one-pixel strips along the top, bottom, left and right edges, all lying inside the
        /// rectangle.
        /// </summary>
        protected void DrawFrame(SpriteBatch spriteBatch, Rectangle rect, Color colour)
        {
            spriteBatch.Draw(RelativityGame.DotImage, new Rectangle(rect.X, rect.Y, rect.Width, 1), colour);
            spriteBatch.Draw(RelativityGame.DotImage, new Rectangle(rect.X, rect.Bottom - 1, rect.Width, 1), colour);
            spriteBatch.Draw(RelativityGame.DotImage, new Rectangle(rect.X, rect.Y, 1, rect.Height), colour);
            spriteBatch.Draw(RelativityGame.DotImage, new Rectangle(rect.Right - 1, rect.Y, 1, rect.Height), colour);
        }
    }
}
