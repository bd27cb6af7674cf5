using System;

namespace Relativity
{
    // one stage of the Squishian's play, read from the level's AI file
    public class AIInfo
    {
        public float UPPER_LIMIT;
        public float LaunchTime;
        public float LaunchPopulation;
        public float AttackChance;
        public int DefenceDrones;
        public int EnginesLevel;
        public int LasersLevel;
        public int ShipShieldingLevel;
        public int LifespanLevel;
    }
}
