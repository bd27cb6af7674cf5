/*
 * Shows the queued inventions beside a parent InventionSelectionPopup and chains a borderless
 * TextPopup on its right that lists an estimated time for each entry. FillList compacts the flow
 * controller's queue into lines and a parallel inventionIds array, then calls FillTime. Pressing A
 * removes the highlighted invention and asks the parent to refill. Pushing the left stick left
 * hands control back to the parent's list.
 */
using Microsoft.Xna.Framework;

namespace Relativity
{
    public class InventionQueuePopup : SelectionPopup
    {
        InventionSelectionPopup parentPop = null;
        TextPopup timeList = null;

        /// <summary>
        /// Parallel to lines: entry k holds the invention id shown on line k. It is sized to the
        /// max given to the constructor, so the queue must never have more non-negative entries
        /// than that.
        /// </summary>
        int[] inventionIds;

        public int[] InventionIds
        {
            get { return inventionIds; }
            set { inventionIds = value; }
        }

        public InventionQueuePopup(InventionSelectionPopup parent,int max)
        {
            parentPop = parent;

            SetNumberOfLines(max);

            numSelections = 0;

            inventionIds = new int[max];

            timeList = new TextPopup();

            timeList.SetNumberOfLines(30);
            timeList.LineFlags[0] |= TextPopup.TextLineFlag_Title;
            timeList.TextPopupFlags |= TextPopup.TextPopupFlags_SelectionSpacing;
            timeList.TextPopupFlags |= TextPopup.TextPopupFlags_NoBackGround;
            timeList.TextPopupFlags |= TextPopup.TextPopupFlags_NoBorder;

            nextPopup = timeList;
            timeList.PreviousPopup = this;
        }

        /// <summary>
        /// Right-aligns the time list inside this popup. For a rectangle at X 100 with width 600
        /// and a time width of 150, the list starts at X 550 and uses the same height.
        /// </summary>
        public void SetTimeListDimensions(int width)
        {
            timeList.SetX(rectangle.X + (rectangle.Width - width));
            timeList.SetY(rectangle.Y);
            timeList.SetWidth(width);
            timeList.SetHeight(rectangle.Height);
        }

        public override bool PassButtonPress(int button, GameTime gameTime)
        {
            // Remove the selected invention from the queue
            if (numSelections > 0 && button == (int)ButtonFunction.SF_A && parentPop != null)
            {
                // currentSelected is -1 after control has passed to the parent, and in that case
                // nothing is removed.
                if (currentSelected >= 0)
                {
                    RelativityGame.CurrentFlowController.RemoveFromInventionQueue(inventionIds[currentSelected]);
                }

                parentPop.FillList();
            }

            return base.PassButtonPress(button, gameTime);
        }

        public override bool PassThumbStick(float X, float Y, bool bRight, GameTime gameTime)
        {
            // This popup handles only the left stick and consumes it. Right-stick input goes on to
            // the chained time list.
            if (!bRight && parentPop != null)
            {
                // While the 0.2-second delay is running, the stick only counts it down, so holding
                // the stick moves one entry per delay.
                if (moveTimer > 0.0f)
                {
                    float timedif = (float)(gameTime.ElapsedGameTime.TotalSeconds);
                    moveTimer -= timedif;
                }
                else if (X < -0.7f && parentPop.NumSelections > 0)
                {
                    // Setting -1 clears the highlight here, and the parent's list takes focus at
                    // its first entry.
                    currentSelected = -1;
                    parentPop.QueueInControl = false;
                    parentPop.CurrentSelected = 0;
                    parentPop.FillInfo(); 
                }
                else if (numSelections > 0)
                {
                    if (Y > 0.5f)
                    {
                        currentSelected--;

                        moveTimer = 0.2f;

                        if (currentSelected < 0)
                        {
                            // Moving up from the top wraps to the last entry, and moving down from
                            // the last wraps to the top.
                            currentSelected = numSelections - 1;
                        }

                        parentPop.FillInfo();
                    }
                    else if (Y < -0.5f)
                    {
                        currentSelected++;

                        moveTimer = 0.2f;

                        if (currentSelected >= numSelections)
                        {
                            currentSelected = 0;
                        }

                        parentPop.FillInfo();
                    }
                }

                return false;
            }

            if (nextPopup != null && !nextPopup.PassThumbStick(X, Y, bRight, gameTime))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the left half of the 1280x720 screen inside the margins. Margins of 40 and 40 give
        /// a 600x640 rectangle at (40, 40).
        /// </summary>
        public override void SetCentreAndMargin(int xmargin, int ymargin)
        {
            int width = 1280 - (2 * xmargin);
            int height = 720 - (2 * ymargin);
            int popwidth = (int)(width * 0.5f);

            rectangle = new Rectangle(xmargin, ymargin, popwidth, height);
        }

        public void FillList()
        {
            Title = "Invention queue";

            numSelections = 0;

            int i;

            PlayerPlanet plan = parentPop.Planet.PlayerPlanet;

            for (i = 0; i < numLines; i++)
            {
                // All lines are cleared first, so names left over from a longer queue disappear.
                lines[i] = null; 
            }

            if (plan != null)
            {
                for (i = 0; i < RelativityGame.CurrentFlowController.NumInventionQueue; i++)
                {
                    // Negative queue slots are skipped, and the kept entries are packed from index
                    // 0 in queue order.
                    if (RelativityGame.CurrentFlowController.InventionQueue[i] >= 0)
                    {
                        inventionIds[numSelections] = RelativityGame.CurrentFlowController.InventionQueue[i];

                        lines[numSelections] = RelativityGame.Inventions[RelativityGame.CurrentFlowController.InventionQueue[i]].ShortName;

                        numSelections++;
                    }
                }
            }

            if (numSelections == 0)
            {
                parentPop.QueueInControl = false; // No queue - switch back to inventions pop up
            }

            if (currentSelected >= numSelections)
            {
                // The selection is clamped after the queue shrinks. An empty queue leaves it at
                // -1.
                currentSelected = numSelections - 1;
            }

            parentPop.FillInfo();

            FillTime();
        }

        public void FillTime()
        {
            timeList.AddText("",0);

            int i;

            PlayerPlanet plan = parentPop.Planet.PlayerPlanet;

            if (plan == null)
            {
                return;
            }

            for (i = 0; i < timeList.NumLines - 1; i++)
            {
                string newLine = "";

                if (i < numSelections)
                {
                    float req = RelativityGame.Inventions[inventionIds[i]].TimeToInvent;
                    float done = RelativityGame.CurrentFlowController.InventionWorkDone[inventionIds[i]];
                    float largest = 0.0f;

                    for (int j = 0; j < RelativityGame.Gods[0].NumPlanets; j++)
                    {
                        if (RelativityGame.Gods[0].Planets[j].PlayerPlanet != null && RelativityGame.Gods[0].Planets[j].PlayerPlanet.Population > largest)
                        {
                            largest = RelativityGame.Gods[0].Planets[j].PlayerPlanet.Population;
                        }
                    }

                    // The rate divisor is min(largest player population, 8000) + 2000, times 0.75
                    // + 0.15 per research, with research capped at 5. Largest population 5000 with
                    // 2 research gives 7000 × 1.05 = 7350, so 14700 work remaining gives 2.0 for
                    // TimeToString.
                    float div = largest;

                    if (div > 8000.0f)
                    {
                        div = 8000.0f;
                    }

                    div += 2000.0f;

                    int numres = RelativityGame.Gods[0].CountResearch();

                    if (numres > 5)
                    {
                        numres = 5;
                    }

                    float resmod = 0.75f + (0.15f * numres);

                    div *= resmod;

                    float timeleft = (req - done) / div;

                    newLine += RelativityGame.TimeToString(timeleft);
                }

                timeList.Lines[i + 1] = newLine;
            }
        }
    }
}
