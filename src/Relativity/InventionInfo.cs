using System;

namespace Relativity
{
    public class InventionInfo
    {
        // invention ids, the index into RelativityGame.Inventions; each can be invented up to MAX_LEVEL times
        public const int Invention_Engines = 0;
        public const int Invention_Lasers = 1;
        public const int Invention_Shields = 2;
        public const int Invention_Lifespan = 3;
        public const int Invention_Terraforming = 4;

        public const int MAX_LEVEL = 3;

        public string ShortName;
        public float TimeToInvent;

        public InventionInfo(string shortName, float timeToInvent)
        {
            this.ShortName = shortName;
            this.TimeToInvent = timeToInvent;
        }
    }
}
