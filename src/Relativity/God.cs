using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Relativity
{
    public class God
    {
        public void AddPlanet(Planet plan)
        {
            this.planets[this.numPlanets] = plan;
            this.numPlanets++;
        }

        public void RemovePlanet(Planet plan)
        {
            for (int i = 0; i < this.numPlanets; i++)
            {
                if (this.planets[i] == plan)
                {
                    this.numPlanets--;
                    for (int j = i; j < this.numPlanets; j++)
                    {
                        this.planets[j] = this.planets[j + 1];
                    }
                    this.planets[this.numPlanets] = null;
                    return;
                }
            }
        }

        public void AddTempHappinessAllPlanets(int a, int b)
        {
            throw new NotImplementedException();
        }

        public int CountResearch()
        {
            throw new NotImplementedException();
        }

        public int CountSpeedster()
        {
            throw new NotImplementedException();
        }

        protected Color mapColour;
        public Color MapColour
        {
            get { return this.mapColour; }
        }

        protected int numDefenceDrones;
        public int NumDefenceDrones
        {
            get { return this.numDefenceDrones; }
            set { this.numDefenceDrones = value; }
        }

        protected int numPlanets;
        public int NumPlanets
        {
            get { return this.numPlanets; }
        }

        protected Planet[] planets;
        public Planet[] Planets
        {
            get { return this.planets; }
        }

        protected int terraformLevel;
        public int TerraformLevel
        {
            get { return this.terraformLevel; }
        }

    }
}
