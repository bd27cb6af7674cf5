/*
 * Holds an owned planet's people and production. Update counts down any temporary happiness, grows
 * the population towards MaxPopulation and works the build queue. Only the head of the queue gets
 * work, stored per build id, and a finished build becomes a docked ship, a defence drone or a bit
 * in buildFlags before the flow controller is told. Happiness scales both growth and work rate.
 * SaveData and LoadData write and read one value a line in matching order.
 */
using System;
using System.IO;
using System.Globalization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Relativity
{
    public class PlayerPlanet
    {
        public const float POPULATION_PER_RADIUS = 600.0f;
        public const float POPULATION_GROWTH = 0.03f;

        protected Planet planet;
        protected float tempHappiness;
        protected float tempHappinessTime;

        protected float launchTimer;
        public float LaunchTimer
        {
            get { return this.launchTimer; }
            set { this.launchTimer = value; }
        }

        public const int MAX_BUILD_QUEUE = 10;

        public PlayerPlanet(Planet planet)
        {
            this.planet = planet;
            this.population = 0;
            // 100 means no change; it only counts while tempHappinessTime is above zero
            this.tempHappiness = 100;
            this.tempHappinessTime = 0;
            this.launchTimer = 0;

            this.buildQueue = new int[MAX_BUILD_QUEUE];
            this.numBuildQueue = 0;
            this.buildWorkDone = new float[RelativityGame.NUM_BUILDS];
            this.buildFlags = new int[RelativityGame.NUM_PLANET_BUILD_FLAGS];
            // the starting flags come from the current flow controller, so one must already be set
            // when a planet is taken over
            RelativityGame.CurrentFlowController.GetStartBuildFlags(this.buildFlags);
        }

        public float MaxPopulation
        {
            // a radius of 5 holds 3000; CreateGalaxy's radii of 4 to 7 give 2400 to 4200
            get { return this.planet.Radius * POPULATION_PER_RADIUS; }
        }

        public void Update(float elapsedSecs)
        {
            if (this.tempHappinessTime > 0)
            {
                this.tempHappinessTime -= elapsedSecs;
            }

            // the people grow towards what the planet holds
            float maxPopulation = MaxPopulation;
            // logistic growth that slows to nothing at the cap: 1000 of 3000 at full happiness
            // gains 1000 × 0.03 × (2/3) = 20 a second; an empty planet never grows, and one over
            // the cap is left alone
            if (this.population > 0 && this.population < maxPopulation)
            {
                this.population += this.population * POPULATION_GROWTH * GetHappinessAdjust() * (1.0f - this.population / maxPopulation) * elapsedSecs;
                if (this.population > maxPopulation)
                {
                    this.population = maxPopulation;
                }
            }

            UpdateBuilds(elapsedSecs);
        }

        public void AddTempHappiness(int happiness, int time)
        {
            // replaces any earlier effect rather than adding to it: 50 for 10 seconds halves
            // growth and work for 10 seconds
            this.tempHappiness = happiness;
            this.tempHappinessTime = time;
        }
        protected int[] buildFlags;
        public int[] BuildFlags
        {
            get { return this.buildFlags; }
        }

        protected int[] buildQueue;
        public int[] BuildQueue
        {
            get { return this.buildQueue; }
        }

        protected float[] buildWorkDone;
        public float[] BuildWorkDone
        {
            get { return this.buildWorkDone; }
        }

        public float GetHappinessAdjust()
        {
            if (this.tempHappinessTime > 0)
            {
                return this.tempHappiness / 100.0f;
            }
            return 1.0f;
        }

        protected int numBuildQueue;
        public int NumBuildQueue
        {
            get { return this.numBuildQueue; }
        }

        protected float population;
        public float Population
        {
            get { return this.population; }
            set { this.population = value; }
        }

        public void RemoveFromBuildQueue(int queueIdx, int buildId)
        {
            // shifts the later entries down one, and the slot past the new count keeps a stale id
            this.numBuildQueue--;
            for (int i = queueIdx; i < this.numBuildQueue; i++)
            {
                this.buildQueue[i] = this.buildQueue[i + 1];
            }

            // the work done stays with the next one of its kind, if any
            for (int i = 0; i < this.numBuildQueue; i++)
            {
                if (this.buildQueue[i] == buildId)
                {
                    return;
                }
            }
            this.buildWorkDone[buildId] = 0;
        }

        public bool AddToBuildQueue(int buildId)
        {
            if (this.numBuildQueue >= MAX_BUILD_QUEUE)
            {
                return false;
            }
            this.buildQueue[this.numBuildQueue] = buildId;
            this.numBuildQueue++;
            return true;
        }

        public bool IsBuilt(int buildId)
        {
            // one bit per build id in buildFlags[0], so build ids must stay below 32
            return (this.buildFlags[0] & (1 << buildId)) != 0;
        }

        // a one-off build is offered until it is queued or stands on the planet
        public bool CanBuild(int buildId)
        {
            if (RelativityGame.Builds[buildId].IsRepeatable)
            {
                return true;
            }
            for (int i = 0; i < this.numBuildQueue; i++)
            {
                if (this.buildQueue[i] == buildId)
                {
                    return false;
                }
            }
            return !IsBuilt(buildId);
        }

        // work a second, as BuildQueuePopup.FillTime counts it
        public float GetWorkRate()
        {
            // population capped at 8000, plus 2000, times 0.8, or 1.2 with the work boost, times
            // the happiness adjust: 3000 people with the boost work at 5000 × 1.2 = 6000 a second
            float rate = this.population;
            if (rate > 8000)
            {
                rate = 8000;
            }
            rate += 2000;
            float factor = 0.8f;
            if ((this.buildFlags[1] & RelativityGame.PBF2_WORK_BOOST) != 0)
            {
                factor += 0.4f;
            }
            factor *= GetHappinessAdjust();
            return rate * factor;
        }

        protected void UpdateBuilds(float elapsedSecs)
        {
            if (this.numBuildQueue == 0)
            {
                return;
            }
            int buildId = this.buildQueue[0];
            this.buildWorkDone[buildId] += GetWorkRate() * elapsedSecs;
            if (this.buildWorkDone[buildId] >= RelativityGame.Builds[buildId].TimeToBuild)
            {
                // zeroed before removal, so any overflow is dropped and a second copy of the same
                // build still in the queue starts from nothing
                this.buildWorkDone[buildId] = 0;
                RemoveFromBuildQueue(0, buildId);
                BuildFinished(buildId);
            }
        }

        protected void BuildFinished(int buildId)
        {
            // ids up to Build_WormholeShip double as the ship type of the new docked ship
            if (buildId <= BuildInfo.Build_WormholeShip)
            {
                NewDockedShip(buildId);
            }
            else if (buildId == BuildInfo.Build_DefenceDrone)
            {
                // on autopilot with no planet to go to, it stays around this one
                Ship drone = NewDockedShip(Ship.ShipType_PlayerShip);
                // the drone has at least level 1 lasers whatever has been invented, and it is
                // counted on the owning god
                drone.LasersLevel = Math.Max(drone.LasersLevel, 1);
                drone.OnAutoPilot = true;
                drone.TargetPos = this.planet.Position;
                drone.TargetSpeed = 0.5f * Object.SPEED_OF_LIGHT;
                RelativityGame.Gods[this.planet.OwnerGod].NumDefenceDrones++;
            }
            else
            {
                // every other build is marked by its bit; the work boost also sets PBF2_WORK_BOOST
                // in buildFlags[1], which GetWorkRate reads
                this.buildFlags[0] |= 1 << buildId;
                if (buildId == BuildInfo.Build_WorkBoost)
                {
                    this.buildFlags[1] |= RelativityGame.PBF2_WORK_BOOST;
                }
            }
            RelativityGame.CurrentFlowController.BuildFinished(buildId);
        }

        public void SaveData(StreamWriter sw)
        {
            // order: population, temporary happiness and its time, launch timer, then the build
            // block; LoadData reads in the same order
            RelativityGame.Write(sw, this.population);
            RelativityGame.Write(sw, this.tempHappiness);
            RelativityGame.Write(sw, this.tempHappinessTime);
            RelativityGame.Write(sw, this.launchTimer);
            SaveBuildData(sw);
        }

        public void LoadData(StreamReader sr)
        {
            this.population = (float)Convert.ToDouble(sr.ReadLine(), CultureInfo.InvariantCulture);
            this.tempHappiness = (float)Convert.ToDouble(sr.ReadLine(), CultureInfo.InvariantCulture);
            this.tempHappinessTime = (float)Convert.ToDouble(sr.ReadLine(), CultureInfo.InvariantCulture);
            this.launchTimer = (float)Convert.ToDouble(sr.ReadLine(), CultureInfo.InvariantCulture);
            LoadBuildData(sr);
        }

        public void SaveBuildData(StreamWriter sw)
        {
            int i;
            // the queue length comes before its entries, so LoadBuildData knows how many ids to
            // read
            RelativityGame.Write(sw, this.numBuildQueue);
            for (i = 0; i < this.numBuildQueue; i++)
            {
                RelativityGame.Write(sw, this.buildQueue[i]);
            }
            for (i = 0; i < RelativityGame.NUM_BUILDS; i++)
            {
                RelativityGame.Write(sw, this.buildWorkDone[i]);
            }
            for (i = 0; i < RelativityGame.NUM_PLANET_BUILD_FLAGS; i++)
            {
                RelativityGame.Write(sw, this.buildFlags[i]);
            }
        }

        public void LoadBuildData(StreamReader sr)
        {
            int i;
            this.numBuildQueue = Convert.ToInt32(sr.ReadLine(), CultureInfo.InvariantCulture);
            for (i = 0; i < this.numBuildQueue; i++)
            {
                this.buildQueue[i] = Convert.ToInt32(sr.ReadLine(), CultureInfo.InvariantCulture);
            }
            for (i = 0; i < RelativityGame.NUM_BUILDS; i++)
            {
                this.buildWorkDone[i] = (float)Convert.ToDouble(sr.ReadLine(), CultureInfo.InvariantCulture);
            }
            for (i = 0; i < RelativityGame.NUM_PLANET_BUILD_FLAGS; i++)
            {
                this.buildFlags[i] = Convert.ToInt32(sr.ReadLine(), CultureInfo.InvariantCulture);
            }
        }

        protected Ship NewDockedShip(int shipType)
        {
            Ship ship = new Ship();
            ship.ShipType = shipType;
            // ship type 0 uses ships/ship1
            ship.TextureName = "ships/ship" + (shipType + 1);
            ship.LoadRelativityContent();
            ship.OwnerGod = this.planet.OwnerGod;
            // levels are set before the ship is docked
            UpdateShipLevels(ship);
            this.planet.AddDockedShip(ship);
            return ship;
        }

        // bottom left: the controlled ship's levels are drawn top left
        public void RenderSelectedHUD(SpriteBatch spriteBatch, GameTime gameTime)
        {
            Vector2 textOrigin = new Vector2(0.0f, 0.0f);
            string text = "Population: " + (int)this.population + " million";
            spriteBatch.DrawString(RelativityGame.FontVedana18, text, new Vector2(80, 580), Color.White,
                0.0f, textOrigin, 1.0f, SpriteEffects.None, RelativityGame.HUDLayer);

            text = "Holds: " + (int)MaxPopulation + " million";
            spriteBatch.DrawString(RelativityGame.FontVedana18, text, new Vector2(80, 610), Color.White,
                0.0f, textOrigin, 1.0f, SpriteEffects.None, RelativityGame.HUDLayer);

            text = "Happiness: " + (int)(GetHappinessAdjust() * 100) + "%";
            spriteBatch.DrawString(RelativityGame.FontVedana18, text, new Vector2(80, 640), Color.White,
                0.0f, textOrigin, 1.0f, SpriteEffects.None, RelativityGame.HUDLayer);
        }

        public void UpdateShipLevels(Ship ship)
        {
            // god 1's ships take their levels from the Squishian
            if (this.planet.OwnerGod == 1)
            {
                ((Squishian)RelativityGame.Gods[1]).UpdateShipLevels(ship);
                return;
            }

            // the player's ships leave with what has been invented so far
            int[] levels = RelativityGame.CurrentFlowController.InventionFlags;
            // Math.Max never lowers a level the ship already has, such as a drone's forced laser
            // level
            ship.EnginesLevel = Math.Max(ship.EnginesLevel, levels[InventionInfo.Invention_Engines]);
            ship.LasersLevel = Math.Max(ship.LasersLevel, levels[InventionInfo.Invention_Lasers]);
            ship.ShipShieldingLevel = Math.Max(ship.ShipShieldingLevel, levels[InventionInfo.Invention_Shields]);
            ship.LifespanLevel = Math.Max(ship.LifespanLevel, levels[InventionInfo.Invention_Lifespan]);
        }

    }
}
