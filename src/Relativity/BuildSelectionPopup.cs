/*
 * A wheel popup that lists what the selected planet can build, paired with a BuildQueuePopup that
 * shows the planet's queue and its times. FillList rebuilds the choices from the builds the
 * planet's PlayerPlanet allows. Choose adds the highlighted build to that queue and plays a
 * positive or negative sound, depending on whether the planet accepted it. It then refills the
 * list so the wheel and the queue both show the new state.
 */
using System;

namespace Relativity
{
    public class BuildSelectionPopup : WheelSelectionPopup
    {
        protected BuildQueuePopup buildQueue;

        public BuildSelectionPopup(Planet planet, int max)
            : base(planet, max)
        {
            this.buildQueue = new BuildQueuePopup(this, max);
            this.infoFileKind = "BuildText";
            SetQueue(this.buildQueue, this.buildQueue.BuildIds);
        }

        public override void SetCentreAndMargin(int xmargin, int ymargin)
        {
            base.SetCentreAndMargin(xmargin, ymargin);
            this.buildQueue.SetTimeListDimensions(150);
        }

        public override void FillList()
        {
            this.Title = "Build";
            this.numSelections = 0;
            // Another player's planet gets an empty list, though the queue below is still
            // refilled.
            if (IsOwnPlanet())
            {
                for (int i = 0; i < RelativityGame.NUM_BUILDS; i++)
                {
                    if (this.planet.PlayerPlanet.CanBuild(i))
                    {
                        this.ids[this.numSelections] = i;
                        this.lines[this.numSelections] = RelativityGame.Builds[i].ShortName;
                        this.numSelections++;
                    }
                }
            }

            // the queue fills its times and then asks for the info text
            this.buildQueue.FillList();
        }

        protected override void Choose()
        {
            if (this.planet.PlayerPlanet.AddToBuildQueue(this.ids[this.currentSelected]))
            {
                RelativityGame.SoundManager.PlaySFX(SoundManager.SFX_POSITIVE, 0.2f);
            }
            else
            {
                RelativityGame.SoundManager.PlaySFX(SoundManager.SFX_NEGATIVE, 0.2f);
            }
            FillList();
        }
    }
}
