/*
 * Builds the pause menu, or the same menu titled for a completed or failed level, and pauses the
 * main screen for as long as it stays open. The lines are made from item ids, leaving Continue out
 * when the level is over, and items maps each line back to its id. The A button acts on the
 * selected line. Controls, Save and Load open a follow-on popup held in nextPopup, and while one
 * is set every press, thumbstick move and draw goes to it instead. Close clears the pause flag and
 * the screen's PausePopup.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Relativity
{
    public class PauseMenuPopup : SelectionPopup
    {
        public const int Item_Continue = 0;
        public const int Item_Restart = 1;
        public const int Item_Controls = 2;
        public const int Item_Save = 3;
        public const int Item_Load = 4;
        public const int Item_Quit = 5;
        public const int NUM_ITEMS = 6;

        protected bool canClose;	// false when the level is complete or failed
        protected int[] items;		// which item is on each line

        public PauseMenuPopup(bool complete, bool failed, int startSelection)
        {
            canClose = !complete && !failed;
            if (complete)
            {
                title = "Level Complete";
            }
            else if (failed)
            {
                title = "Level Failed";
            }
            else
            {
                title = "Paused";
            }

            items = new int[NUM_ITEMS];
            numSelections = 0;
            // with Continue left out the lines start at Restart, so a line number is not an item
            // id: items[0] is then Item_Restart
            for (int i = 0; i < NUM_ITEMS; i++)
            {
                if (i != Item_Continue || canClose)
                {
                    items[numSelections] = i;
                    numSelections++;
                }
            }
            SetNumberOfLines(numSelections);
            for (int i = 0; i < numSelections; i++)
            {
                lines[i] = GetItemText(items[i]);
            }
            SetCentreAndMargin(440, 210);

            // startSelection is a line index; anything outside the lines built falls back to the
            // first, as 5 does when the level is over and only five lines exist
            currentSelected = startSelection;
            if (currentSelected < 0 || currentSelected >= numSelections)
            {
                currentSelected = 0;
            }
            // cleared again only by Close; FlowController.Update stops time and research while it
            // is set
            RelativityGame.MainScreen.Flags |= RelativityScreen.Flag_Paused;
        }

        protected string GetItemText(int item)
        {
            switch (item)
            {
                case Item_Continue:
                    return "Continue";
                case Item_Restart:
                    return "Restart";
                case Item_Controls:
                    return "Controls";
                case Item_Save:
                    return "Save Game";
                case Item_Load:
                    return "Load Game";
                default:
                    return "Quit";
            }
        }

        protected void Close()
        {
            RelativityGame.MainScreen.PausePopup = null;
            RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_Paused;
        }

        protected void OpenNext(Popup pop)
        {
            nextPopup = pop;
            pop.PreviousPopup = this;
        }

        public override bool PassButtonPress(int button, GameTime gameTime)
        {
            if (nextPopup != null)
            {
                return nextPopup.PassButtonPress(button, gameTime);
            }

            // buttons 3 and 4 close the menu only while the level is still running, and are
            // swallowed either way, so a finished level keeps its menu up
            if (button == 3 || button == 4)
            {
                if (canClose)
                {
                    Close();
                }
                return false;
            }

            if (button == (int)ButtonFunction.SF_A && numSelections > 0)
            {
                switch (items[currentSelected])
                {
                    case Item_Continue:
                        Close();
                        break;
                    case Item_Restart:
                        // Close comes first, so the pause flag and PausePopup are already cleared
                        // when the flow controller is told to restart; Quit does the same before
                        // going to the front end
                        Close();
                        RelativityGame.CurrentFlowController.RestartLevel();
                        break;
                    case Item_Controls:
                        OpenNext(new HelpControlsPopup());
                        break;
                    case Item_Save:
                        OpenNext(new LoadSaveMenuPopup(false, false));
                        break;
                    case Item_Load:
                        OpenNext(new LoadSaveMenuPopup(true, false));
                        break;
                    case Item_Quit:
                        Close();
                        RelativityGame.TheGame.GotoFrontEnd();
                        break;
                }
                return false;
            }
            return true;
        }

        public override bool PassThumbStick(float X, float Y, bool bRight, GameTime gameTime)
        {
            if (nextPopup != null)
            {
                return nextPopup.PassThumbStick(X, Y, bRight, gameTime);
            }
            return base.PassThumbStick(X, Y, bRight, gameTime);
        }

        public override void Render(SpriteBatch spriteBatch, GameTime gameTime)
        {
            if (nextPopup != null)
            {
                nextPopup.Render(spriteBatch, gameTime);
                return;
            }
            base.Render(spriteBatch, gameTime);
        }
    }
}
