/*
 * Holds the fixed facts about one kind of thing a planet can build: the short name shown in the
 * build list, the time it takes and whether it can be made more than once. The Build_* constants
 * give each kind its id.
 */
using System;

namespace Relativity
{
    public class BuildInfo
    {
        // build ids, the index into RelativityGame.Builds; the ships share their Ship.ShipType_* number
        public const int Build_ColonyShip = 0;
        public const int Build_WaveShip = 1;
        public const int Build_Bomb = 2;
        public const int Build_WormholeShip = 3;
        public const int Build_ResearchLab = 4;
        public const int Build_Speedster = 5;
        public const int Build_WorkBoost = 6;
        public const int Build_DefenceDrone = 7;
        public const int Build_Terraformer = 8;

        public bool IsRepeatable;
        public string ShortName;
        public float TimeToBuild;

        public BuildInfo(string shortName, float timeToBuild, bool isRepeatable)
        {
            this.ShortName = shortName;
            this.TimeToBuild = timeToBuild;
            this.IsRepeatable = isRepeatable;
        }
    }
}
