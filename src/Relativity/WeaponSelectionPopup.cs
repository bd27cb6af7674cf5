using System;

namespace Relativity
{
    // the wave ships, bombs and wormhole ships docked at the planet: A launches one under control
    public class WeaponSelectionPopup : WheelSelectionPopup
    {
        public WeaponSelectionPopup(Planet planet, int max)
            : base(planet, max)
        {
        }

        public override void FillList()
        {
            this.Title = "Weapons";
            ListDockedShips(true);
        }

        protected override string InfoText()
        {
            if (this.currentSelected < 0 || this.currentSelected >= this.numSelections)
            {
                return "No weapons are docked here: build wave ships, bombs and wormhole ships first.";
            }
            // the weapon ships share their build id with their ship type
            return ReadInfoText("BuildText", this.ships[this.currentSelected].ShipType);
        }
    }
}
