/*
 * the computer opponent, owner 1, acts by stages read from a text file and picked by how many
 * planets the player, god 0, holds. UpdatePlanet is called for each of its planets with the
 * elapsed time. When a planet's timer is out and it has enough people, it builds a ship with the
 * stage's levels. It sends that ship either to guard the planet or to a target from ChooseTarget.
 * PlanetTaken turns aside ships flying to a planet just taken, and SetAutoPilot leaves the
 * player's camera as it was through all this steering.
 */
using System;
using System.Globalization;
using System.IO;
using Microsoft.Xna.Framework;

namespace Relativity
{
    public class Squishian : God
    {
        public const int MAX_AI_INFOS = 10;

        public Squishian()
        {
            this.mapColour = new Color(110, 230, 70, 255);
        }

        /// <summary>
        /// only the first numAIInfos entries are filled; LoadAIInfo makes the array, so it is null
        /// before the first load.
        /// </summary>
        protected AIInfo[] aiInfo;
        public AIInfo[] AIInfo
        {
            get { return this.aiInfo; }
        }

        protected int numAIInfos;
        public int NumAIInfos
        {
            get { return this.numAIInfos; }
        }

        /// <summary>
        /// one stage a line, nine numbers split on spaces or tabs in the order they are read below.
        /// Decimals use a dot whatever the system culture. Blank lines and lines whose first word
        /// starts with "//" are skipped, and lines after the tenth stage are not read.
        /// </summary>
        public void LoadAIInfo(string fileName)
        {
            this.aiInfo = new AIInfo[MAX_AI_INFOS];
            this.numAIInfos = 0;
            char[] separators = new char[] { ' ', '\t' };

            using (StreamReader sr = new StreamReader(fileName))
            {
                string line = sr.ReadLine();
                while (line != null && this.numAIInfos < MAX_AI_INFOS)
                {
                    string[] values = line.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                    // a line with fewer than nine words makes the indexing below throw, and a word
                    // that is not a number makes Convert throw; either one ends the load before
                    // the flow controller is told.
                    if (values.Length > 0 && !values[0].StartsWith("//"))
                    {
                        AIInfo info = new AIInfo();
                        info.UPPER_LIMIT = (float)Convert.ToDouble(values[0], CultureInfo.InvariantCulture);
                        info.LaunchTime = (float)Convert.ToDouble(values[1], CultureInfo.InvariantCulture);
                        info.LaunchPopulation = (float)Convert.ToDouble(values[2], CultureInfo.InvariantCulture);
                        info.AttackChance = (float)Convert.ToDouble(values[3], CultureInfo.InvariantCulture);
                        info.DefenceDrones = Convert.ToInt32(values[4], CultureInfo.InvariantCulture);
                        info.EnginesLevel = Convert.ToInt32(values[5], CultureInfo.InvariantCulture);
                        info.LasersLevel = Convert.ToInt32(values[6], CultureInfo.InvariantCulture);
                        info.ShipShieldingLevel = Convert.ToInt32(values[7], CultureInfo.InvariantCulture);
                        info.LifespanLevel = Convert.ToInt32(values[8], CultureInfo.InvariantCulture);
                        this.aiInfo[this.numAIInfos] = info;
                        this.numAIInfos++;
                    }
                    line = sr.ReadLine();
                }
            }

            RelativityGame.CurrentFlowController.AIInfoLoaded(this);
        }

        // the first stage whose upper limit is above the player's planet count
        public AIInfo GetCurrentAIInfo()
        {
            // stages are tried in file order, so with limits 3, 8 and 20 a player holding 5
            // planets gets the second stage; at 25 planets none is above and the last stage is
            // used. With no stages the result is null.
            for (int i = 0; i < this.numAIInfos; i++)
            {
                if (RelativityGame.Gods[0].NumPlanets < this.aiInfo[i].UPPER_LIMIT)
                {
                    return this.aiInfo[i];
                }
            }
            if (this.numAIInfos > 0)
            {
                return this.aiInfo[this.numAIInfos - 1];
            }
            return null;
        }

        public void UpdatePlanet(Planet plan, float elapsedSecs)
        {
            AIInfo info = GetCurrentAIInfo();
            if (info == null)
            {
                return;
            }

            PlayerPlanet pp = plan.PlayerPlanet;
            // the timer keeps running down while the population is short, so the planet launches
            // on the first update that its population reaches the launch figure.
            pp.LaunchTimer -= elapsedSecs;
            if (pp.LaunchTimer > 0 || pp.Population < info.LaunchPopulation)
            {
                return;
            }
            // the timer is reset before a target is sought, so a planet that finds none waits a
            // whole launch time before it tries again.
            pp.LaunchTimer = info.LaunchTime;

            Planet target = null;
            // until the god has as many drones as the stage asks for, every launch makes a drone
            // and no target is sought.
            if (this.numDefenceDrones >= info.DefenceDrones)
            {
                target = ChooseTarget(plan.Position, info);
                if (target == null)
                {
                    return;
                }
            }

            Ship ship = new Ship();
            ship.OwnerGod = 1;
            UpdateShipLevels(ship);
            // Next leaves out its upper bound, so the textures used run from ship1 to one below
            // NUM_SHIPS.
            ship.TextureName = "ships/ship" + RelativityGame.GeneralRandom.Next(1, Ship.NUM_SHIPS);
            ship.LoadRelativityContent();
            plan.AddDockedShip(ship);

            if (target == null)
            {
                // a defence drone keeps watch near the planet, its fuel and time lasting
                ship.EnginesLevel = 3;
                ship.LifespanLevel = 3;
                double angle = RelativityGame.GeneralRandom.NextDouble() * Math.PI * 2;
                Vector2 dir = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
                // the watch point lies 50 units beyond the planet's edge along the random
                // direction.
                SetAutoPilot(ship, null, plan.Position + dir * (plan.Radius + 50.0f));
                this.numDefenceDrones++;

                // straight out towards its watch point: one launched at random could cross the planet and land
                pp.Population -= 100;
                ship.Launched();
                ship.Launch(dir, 1.0f);
                return;
            }

            // no population is taken here for an attacking ship, unlike the drone above.
            SetAutoPilot(ship, target, target.Position);
        }

        public void UpdateShipLevels(Ship ship)
        {
            // with no stage loaded the ship keeps whatever levels it already had.
            AIInfo info = GetCurrentAIInfo();
            if (info == null)
            {
                return;
            }
            ship.EnginesLevel = info.EnginesLevel;
            ship.LasersLevel = info.LasersLevel;
            ship.ShipShieldingLevel = info.ShipShieldingLevel;
            ship.LifespanLevel = info.LifespanLevel;
        }

        // our ships flying to a planet we now hold go elsewhere
        public void PlanetTaken(Planet plan)
        {
            // the stage is read once for all the ships turned aside in one call.
            AIInfo info = GetCurrentAIInfo();
            for (Object o = RelativityGame.Galaxies[0].HeavyObjectListHead; o != null; o = o.Next)
            {
                if (o.Type != ObjectType.Ship || o.OwnerGod != 1)
                {
                    continue;
                }
                Ship ship = (Ship)o;
                if (!ship.OnAutoPilot || ship.TargetPlanet.Object != plan)
                {
                    continue;
                }

                Planet target = null;
                if (info != null)
                {
                    target = ChooseTarget(ship.Position, info);
                }
                if (target != null)
                {
                    SetAutoPilot(ship, target, target.Position);
                }
                else
                {
                    // with nowhere to go the ship holds its present place and counts as one more
                    // defence drone.
                    SetAutoPilot(ship, null, ship.Position);
                    this.numDefenceDrones++;
                }
            }
        }

        // the nearest free planet we can live on, or the player's nearest planet
        protected Planet ChooseTarget(Vector2 from, AIInfo info)
        {
            Planet nearestFree = null;
            float freeDistance = 1e+10f;
            for (Object o = RelativityGame.Galaxies[0].HeavyObjectListHead; o != null; o = o.Next)
            {
                if (o.Type != ObjectType.Planet)
                {
                    continue;
                }
                Planet plan = (Planet)o;
                // free means owned by no god, no harder to live on than the god's terraform level,
                // and not already the target of one of its ships, so a free planet draws only one
                // ship.
                if (plan.OwnerGod < 0 && plan.HabitableLevel <= TerraformLevel && !IsTargeted(plan))
                {
                    float distance = (plan.Position - from).Length();
                    if (distance < freeDistance)
                    {
                        freeDistance = distance;
                        nearestFree = plan;
                    }
                }
            }

            Planet nearestEnemy = null;
            float enemyDistance = 1e+10f;
            for (int i = 0; i < RelativityGame.Gods[0].NumPlanets; i++)
            {
                Planet plan = RelativityGame.Gods[0].Planets[i];
                float distance = (plan.Position - from).Length();
                if (distance < enemyDistance)
                {
                    enemyDistance = distance;
                    nearestEnemy = plan;
                }
            }

            // the player's planet is chosen when there is no free one, and otherwise with the
            // stage's attack chance, so at 0.25 about one call in four attacks; with neither found
            // the result is null.
            if (nearestEnemy != null && (nearestFree == null || RelativityGame.GeneralRandom.NextDouble() < info.AttackChance))
            {
                return nearestEnemy;
            }
            return nearestFree;
        }

        protected bool IsTargeted(Planet plan)
        {
            // each call scans the whole object list, so ChooseTarget's first loop costs the
            // planets times the objects.
            for (Object o = RelativityGame.Galaxies[0].HeavyObjectListHead; o != null; o = o.Next)
            {
                if (o.Type == ObjectType.Ship && o.OwnerGod == 1 && ((Ship)o).TargetPlanet.Object == plan)
                {
                    return true;
                }
            }
            return false;
        }

        protected void SetAutoPilot(Ship ship, Planet target, Vector2 pos)
        {
            ObjectLink pullObject = RelativityGame.MainScreen.CameraPullObject;
            float pullRange = RelativityGame.MainScreen.CameraPullRange;
            float fadeInTime = RelativityGame.MainScreen.CameraFadeInTime;

            if (target != null)
            {
                ship.SetAutoPilot(target);
            }
            else
            {
                ship.SetAutoPilot(pos);
            }

            // SetAutoPilot is made for the player's menu: keep the player's camera
            RelativityGame.MainScreen.CameraPullObject = pullObject;
            RelativityGame.MainScreen.CameraPullRange = pullRange;
            RelativityGame.MainScreen.CameraFadeInTime = fadeInTime;
        }
    }
}
