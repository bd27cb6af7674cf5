/*
 * lists the planet's docked player ships through the wheel popup base, with the selected ship's
 * details in a ShipInfoPopup on the right. Each list refresh ends in FillInfo, which hands the
 * selected ship to that panel. Button 5 puts a PlanetSelectionPopup over the info panel; while it
 * is open, buttons and the left stick go to it, and its PlanetSelected call back here closes it
 * and, given a planet, sends the ship there on autopilot.
 */
using System;
using Microsoft.Xna.Framework;

namespace Relativity
{
    // the planet's docked ships: A launches one under control, Y chooses a planet to send it to on autopilot
    public class ShipSelectionPopup : WheelSelectionPopup
    {
        protected ShipInfoPopup shipInfo;
        protected PlanetSelectionPopup planetChoice;

        public ShipSelectionPopup(Planet planet, int max)
            : base(planet, max)
        {
            // the info panel is the right panel, so SetCentreAndMargin places it beside the list,
            // and it is the popup that follows this one until a planet choice takes its place.
            this.shipInfo = new ShipInfoPopup(this);
            this.rightPanel = this.shipInfo;
            this.nextPopup = this.shipInfo;
            this.shipInfo.PreviousPopup = this;
            this.planetChoice = null;
        }

        public override void FillList()
        {
            this.Title = "Docked ships";
            ListDockedShips(false);
        }

        public override void FillInfo()
        {
            base.FillInfo();
            // cleared first so the panel shows no ship when the selection is off the list, as when
            // nothing is docked.
            this.shipInfo.CurrentShip = null;
            if (this.currentSelected >= 0 && this.currentSelected < this.numSelections)
            {
                this.shipInfo.CurrentShip = this.ships[this.currentSelected];
            }
            this.shipInfo.FillInfo();
        }

        protected override string InfoText()
        {
            if (this.numSelections > 0)
            {
                return "(A) launch under your control, (Y) send on autopilot to a planet.";
            }
            return null;
        }

        public override bool PassButtonPress(int button, GameTime gameTime)
        {
            if (this.planetChoice != null)
            {
                return this.planetChoice.PassButtonPress(button, gameTime);
            }
            if (button == 5 && this.currentSelected >= 0 && this.currentSelected < this.numSelections)
            {
                RelativityGame.SoundManager.PlaySFX(SoundManager.SFX_OPEN, 0.2f);
                // the planets show in place of the ship's info
                this.planetChoice = new PlanetSelectionPopup(10, this);
                this.planetChoice.Rectangle = this.shipInfo.Rectangle;
                this.nextPopup = this.planetChoice;
                return false;
            }
            return base.PassButtonPress(button, gameTime);
        }

        public override bool PassThumbStick(float X, float Y, bool bRight, GameTime gameTime)
        {
            // while a planet is chosen the left stick moves over the planets; A comes through the base
            if (this.planetChoice != null && !bRight)
            {
                return this.planetChoice.PassThumbStick(X, Y, bRight, gameTime);
            }
            return base.PassThumbStick(X, Y, bRight, gameTime);
        }

        public override void PlanetSelected(Planet planet, int selFlags)
        {
            // only selections with bit 1 of selFlags set, and only while a choice is open, end it.
            if ((selFlags & 1) == 0 || this.planetChoice == null)
            {
                return;
            }
            this.planetChoice = null;
            this.nextPopup = this.shipInfo;
            // a null planet closes the choice without sending the ship; after sending, the list is
            // rebuilt from the docked ships.
            if (planet != null)
            {
                Ship ship = this.ships[this.currentSelected];
                ship.SetAutoPilot(planet);
                ship.CheckForAutoPilotLaunch();
                FillList();
            }
        }
    }
}
