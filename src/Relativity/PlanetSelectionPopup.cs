/*
 * Shows the player's planets, those of Gods[0], in a window of numLines rows. firstPlanet is the
 * planet index on the top row and currentSelected is the row, so the chosen planet is firstPlanet
 * + currentSelected. Each stick move recomputes both values, rebuilds the rows with FillList and
 * tells the Messenger, so the window follows the selection. The rows, row count, selection and
 * stick delay come from SelectionPopup.
 */
using System;
using Microsoft.Xna.Framework;

namespace Relativity
{
    // the player's planets: moving looks at one (PlanetSelected(planet, 0)), A chooses it (PlanetSelected(planet, 1)),
    // B closes (PlanetSelected(null, 1)); the list scrolls when there are more planets than lines
    public class PlanetSelectionPopup : SelectionPopup
    {
        protected Messenger messageTo;
        /// <summary>
        /// index into the player's Planets of the planet on the top row; it changes only when the
        /// selection would leave the window
        /// </summary>
        protected int firstPlanet;

        /// <summary>
        /// the row count must be set before FillList, which fills exactly numLines rows; with no
        /// planets nothing is announced
        /// </summary>
        public PlanetSelectionPopup(int max, Messenger messageTo)
        {
            this.messageTo = messageTo;
            this.firstPlanet = 0;
            SetNumberOfLines(max);
            FillList();
            if (this.numSelections > 0)
            {
                this.messageTo.PlanetSelected(SelectedPlanet(), 0);
            }
        }

        protected Planet SelectedPlanet()
        {
            // row plus scroll offset, e.g. firstPlanet 2 and row 1 give planet index 3
            return RelativityGame.Gods[0].Planets[this.firstPlanet + this.currentSelected];
        }

        public void FillList()
        {
            God player = RelativityGame.Gods[0];
            this.Title = "Your planets";
            // numSelections counts only the rows that got a planet, so a short last page has fewer
            // selectable rows
            this.numSelections = 0;
            for (int i = 0; i < this.numLines; i++)
            {
                // rows past the last planet are cleared so that an earlier, longer fill leaves
                // nothing behind
                this.lines[i] = null;
                if (this.firstPlanet + i < player.NumPlanets)
                {
                    int planetNo = this.firstPlanet + i;
                    // shown numbers start at 1 and population is cut to whole millions, e.g. index
                    // 2 with 4.7 gives "Planet 3    4 million people"
                    this.lines[i] = "Planet " + (planetNo + 1) + "    " + (int)player.Planets[planetNo].PlayerPlanet.Population + " million people";
                    this.numSelections++;
                }
            }
        }

        public override bool PassThumbStick(float X, float Y, bool bRight, GameTime gameTime)
        {
            int numPlanets = RelativityGame.Gods[0].NumPlanets;
            // the right stick, or an empty list, is left for the caller (true)
            if (bRight || numPlanets == 0)
            {
                return true;
            }
            // after a move the stick is ignored for 0.2 seconds, counted down by each call's
            // elapsed time, so a held stick steps once per delay instead of every frame
            if (this.moveTimer > 0)
            {
                this.moveTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                return false;
            }
            if (Math.Abs(Y) > 0.5f)
            {
                // pushing up (positive Y) goes to the previous planet and down to the next; a push
                // of 0.5 or less does nothing
                int selected = this.firstPlanet + this.currentSelected - Math.Sign(Y);
                // the ends wrap: above the first planet is the last, and below the last is the
                // first
                if (selected < 0)
                {
                    selected = numPlanets - 1;
                }
                if (selected >= numPlanets)
                {
                    selected = 0;
                }
                this.moveTimer = 0.2f;

                // keep the selected planet on the lines
                if (selected < this.firstPlanet)
                {
                    this.firstPlanet = selected;
                }
                // scrolls just far enough: with 7 planets and 5 rows, going from planet 4 (row 4)
                // to 5 gives firstPlanet 1 and row 4; wrapping up from planet 0 to 6 gives
                // firstPlanet 2 and row 4
                if (selected >= this.firstPlanet + this.numLines)
                {
                    this.firstPlanet = selected - this.numLines + 1;
                }
                this.currentSelected = selected - this.firstPlanet;
                FillList();
                this.messageTo.PlanetSelected(SelectedPlanet(), 0);
            }
            return false;
        }

        public override bool PassButtonPress(int button, GameTime gameTime)
        {
            // A chooses only when at least one row holds a planet
            if (button == (int)ButtonFunction.SF_A && this.numSelections > 0)
            {
                this.messageTo.PlanetSelected(SelectedPlanet(), 1);
                return false;
            }
            if (button == 3)
            {
                this.messageTo.PlanetSelected(null, 1);
                return false;
            }
            // any other button is left for the caller
            return true;
        }
    }
}
