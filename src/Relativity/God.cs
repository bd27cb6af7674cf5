/*
 * Tracks one player's side: the planets it owns, packed in a fixed array of up to MAX_PLANETS, its
 * defence drone count, its map colour, and counts of builds across its planets. Saving writes the
 * planet count and then each planet's object index. Loading reads those back as indices only, and
 * FixLinks must run once all objects exist to turn them into Planet references through FindObject.
 * TerraformLevel adds the player's invention level only for Gods[0].
 */
using System;
using System.IO;
using System.Globalization;
using Microsoft.Xna.Framework;

namespace Relativity
{
    public class God
    {
        public const int MAX_PLANETS = 1000;

        public God()
        {
            this.planets = new Planet[MAX_PLANETS];
            this.numPlanets = 0;
            this.numDefenceDrones = 0;
            this.mapColour = new Color(90, 170, 255, 255);
        }

        public void AddPlanet(Planet plan)
        {
            // Appends at numPlanets, so the array keeps the order planets were added in.
            this.planets[this.numPlanets] = plan;
            this.numPlanets++;
        }

        public void RemovePlanet(Planet plan)
        {
            for (int i = 0; i < this.numPlanets; i++)
            {
                if (this.planets[i] == plan)
                {
                    // Later planets shift down one place to keep the array packed and in order,
                    // and the freed last slot is cleared; only the first match is removed.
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

        // the planets in their order, by index; FixLinks finds them once the objects are loaded
        protected int[] planetIndices;

        public void SaveData(StreamWriter sw)
        {
            RelativityGame.Write(sw, this.numPlanets);
            for (int i = 0; i < this.numPlanets; i++)
            {
                // Only each planet's ObjIndex is written, one per line after the count, which is
                // the layout LoadData reads back.
                RelativityGame.Write(sw, this.planets[i].ObjIndex);
            }
        }

        public void LoadData(StreamReader sr)
        {
            // Only indices are read here; the planets array is filled from them in FixLinks.
            this.numPlanets = Convert.ToInt32(sr.ReadLine(), CultureInfo.InvariantCulture);
            this.planetIndices = new int[this.numPlanets];
            for (int i = 0; i < this.numPlanets; i++)
            {
                this.planetIndices[i] = Convert.ToInt32(sr.ReadLine(), CultureInfo.InvariantCulture);
            }
        }

        public void FixLinks()
        {
            for (int i = 0; i < this.numPlanets; i++)
            {
                // Must run after every object has been loaded, since FindObject looks up the saved
                // index.
                this.planets[i] = (Planet)RelativityGame.TheGame.FindObject(this.planetIndices[i]);
            }
        }

        public void AddTempHappinessAllPlanets(int happiness, int time)
        {
            for (int i = 0; i < this.numPlanets; i++)
            {
                this.planets[i].PlayerPlanet.AddTempHappiness(happiness, time);
            }
        }

        public int CountResearch()
        {
            return CountBuilt(BuildInfo.Build_ResearchLab);
        }

        public int CountSpeedster()
        {
            return CountBuilt(BuildInfo.Build_Speedster);
        }

        // how many of this god's planets have the build standing on them
        protected int CountBuilt(int buildId)
        {
            int count = 0;
            for (int i = 0; i < this.numPlanets; i++)
            {
                // Planets with no PlayerPlanet are skipped rather than counted.
                if (this.planets[i].PlayerPlanet != null && this.planets[i].PlayerPlanet.IsBuilt(buildId))
                {
                    count++;
                }
            }
            return count;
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

        public int TerraformLevel
        {
            get
            {
                // each terraformer adds a level, and the player's inventions add theirs
                int level = CountBuilt(BuildInfo.Build_Terraformer);
                // Only the first god, index 0, gets the flow controller's terraforming invention
                // level on top; e.g. two terraformers and invention level 1 give 3.
                if (this == RelativityGame.Gods[0])
                {
                    level += RelativityGame.CurrentFlowController.InventionFlags[InventionInfo.Invention_Terraforming];
                }
                return level;
            }
        }

    }
}
