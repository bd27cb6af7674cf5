/*
 * The invention counterpart of BuildSelectionPopup. Its wheel lists the inventions the flow
 * controller still allows, each labelled with the level it would reach. An InventionQueuePopup
 * shows the invention queue. Choosing passes the invention to the flow controller's queue, plays
 * the positive sound, then refills both lists.
 */
using System;

namespace Relativity
{
    public class InventionSelectionPopup : WheelSelectionPopup
    {
        protected InventionQueuePopup inventionQueue;

        public InventionSelectionPopup(Planet planet, int max)
            : base(planet, max)
        {
            this.inventionQueue = new InventionQueuePopup(this, max);
            this.infoFileKind = "InventedText";
            SetQueue(this.inventionQueue, this.inventionQueue.InventionIds);
        }

        public override void SetCentreAndMargin(int xmargin, int ymargin)
        {
            base.SetCentreAndMargin(xmargin, ymargin);
            this.inventionQueue.SetTimeListDimensions(150);
        }

        public override void FillList()
        {
            int[] levels = RelativityGame.CurrentFlowController.InventionFlags;
            this.Title = "Invent";
            this.numSelections = 0;
            // IsOwnPlanet is tested on every pass, so another player's planet gets no entries.
            for (int i = 0; i < RelativityGame.NUM_INVENTIONS && IsOwnPlanet(); i++)
            {
                if (RelativityGame.CurrentFlowController.CanInvent(i))
                {
                    this.ids[this.numSelections] = i;
                    // Labels show the next level: an invention at level 1 reads as its ShortName
                    // followed by "(level 2)".
                    this.lines[this.numSelections] = RelativityGame.Inventions[i].ShortName + " (level " + (levels[i] + 1) + ")";
                    this.numSelections++;
                }
            }

            // the queue fills its times and then asks for the info text
            this.inventionQueue.FillList();
        }

        protected override void Choose()
        {
            RelativityGame.CurrentFlowController.AddToInventionQueue(this.ids[this.currentSelected]);
            RelativityGame.SoundManager.PlaySFX(SoundManager.SFX_POSITIVE, 0.2f);
            FillList();
        }
    }
}
