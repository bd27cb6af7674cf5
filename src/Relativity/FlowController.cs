/*
 * Holds the rules every level flow shares. It builds a galaxy from a zone seed, keeps the player's
 * research state and build counts, and offers virtual hooks that the base leaves empty or
 * permissive for derived controllers to fill. Research runs from Update, which feeds elapsed
 * seconds to UpdateResearch only while the main screen is not paused. UpdateResearch works the
 * head of inventionQueue and, when it completes, takes it out of the queue, raises its level in
 * inventionFlags and calls InventionInvented. SaveData and LoadData write and read one value a
 * line in the same fixed order, so the two must change together.
 */
using System;
using System.IO;
using System.Globalization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Relativity
{
    public abstract class FlowController : Messenger
    {
        public FlowController()
        {
            // SingleMatchController clears NUM_BUILDS of the invention flags
            this.inventionFlags = new int[Math.Max(RelativityGame.NUM_BUILDS, RelativityGame.NUM_INVENTIONS)];
            // room for each invention once; CanInvent refuses an invention already in the queue,
            // so a caller that checks it first never needs more slots
            this.inventionQueue = new int[RelativityGame.NUM_INVENTIONS];
            this.inventionWorkDone = new float[RelativityGame.NUM_INVENTIONS];
            this.numInventionQueue = 0;
            // counted per build id by BuildFinished, which PlayerPlanet calls for every build it
            // finishes
            this.numBuilt = new int[RelativityGame.NUM_BUILDS];
        }

        // a campaign's tutorial may hold the player back; the base allows everything
        public virtual bool ActionAllowed(int action, int item)
        {
            return true;
        }

        public virtual void AIInfoLoaded(Squishian squish)
        {
        }

        public virtual void BackPressed()
        {
        }

        protected bool bChangeLevel;
        public void BombExploded(Ship ship, SpaceTimeWave wave)
        {
            // the camera follows the blast
            RelativityGame.MainScreen.CameraPullObject = new ObjectLink(wave);
        }

        public const int NUM_STARS = 10;
        public const int PLANETS_TO_WIN = 20;
        public const int ENEMY_START_PLANETS = 2;

        // a galaxy from the zone number as seed: star systems of planets round the start at the middle,
        // black holes, the enemy's planets; false when too few planets can be settled to finish
        public bool CreateGalaxy(int zoneNo, int galaxyIdx, int start, int close, int level, int transit, int numPlanets)
        {
            // System.Random with a fixed seed repeats its draws, so a zone always gives the same
            // galaxy; adding, removing or moving any rand call changes every layout drawn after it
            Random rand = new Random(zoneNo);
            Galaxy galaxy = RelativityGame.Galaxies[galaxyIdx];

            // Next(0, 11) gives 0 to 10, so the half size runs from 900 to 1100 in steps of 20; a
            // draw of 5 gives a 2000 by 2000 galaxy from -1000 to 1000
            float halfSize = 900.0f + 20.0f * rand.Next(0, 11);
            galaxy.TopCorner = new Vector2(-halfSize, -halfSize);
            galaxy.BottomCorner = new Vector2(halfSize, halfSize);

            Star[] stars = new Star[NUM_STARS];
            int numStars = 0;
            // each star is kept 150 in from the edge, 250 clear of the middle start and 380 from
            // every other star; after 500 tries the loop stops with however many fitted, which may
            // be fewer than NUM_STARS
            for (int tries = 0; tries < 500 && numStars < NUM_STARS; tries++)
            {
                Vector2 pos = RandomGalaxyPoint(rand, halfSize - 150.0f);
                if (pos.Length() < 250.0f || DistanceToNearest(pos, galaxy, ObjectType.Star) < 380.0f)
                {
                    continue;
                }
                Star star = new Star();
                star.Position = pos;
                star.LoadRelativityContent();
                galaxy.AddHeavyObject(star);
                stars[numStars] = star;
                numStars++;
            }

            int planetCount = 0;
            for (int i = 0; i < numStars; i++)
            {
                // 3 to 6 planets a system, with 40 tries per system, and placing stops early once
                // numPlanets is reached across the whole galaxy
                int inSystem = rand.Next(3, 7);
                for (int tries = 0; tries < 40 && inSystem > 0 && planetCount < numPlanets; tries++)
                {
                    double angle = rand.NextDouble() * Math.PI * 2;
                    // orbits run from 60 to 170 out from the star; a spot is skipped if it is
                    // within 60 of the middle, within 20 of the edge or within 45 of another
                    // planet
                    float orbit = 60.0f + 110.0f * (float)rand.NextDouble();
                    Vector2 pos = stars[i].Position + orbit * new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
                    if (pos.Length() < 60.0f || Math.Abs(pos.X) > halfSize - 20.0f || Math.Abs(pos.Y) > halfSize - 20.0f ||
                        DistanceToNearest(pos, galaxy, ObjectType.Planet) < 45.0f)
                    {
                        continue;
                    }

                    // r is 0 to 19: 0 to 11 leave level 0 (12 chances in 20), 12 to 14 give 1, 15
                    // to 17 give 2, and 18 or 19 give 3
                    int habitable = 0;
                    int r = rand.Next(0, 20);
                    if (r >= 18)
                    {
                        habitable = 3;
                    }
                    else if (r >= 15)
                    {
                        habitable = 2;
                    }
                    else if (r >= 12)
                    {
                        habitable = 1;
                    }

                    Planet plan = new Planet();
                    plan.Position = pos;
                    plan.HabitableLevel = habitable;
                    plan.PlanetStar = new ObjectLink(stars[i]);
                    // radius 4 to 7, with the mass set equal to it
                    plan.Radius = 4.0f + 3.0f * (float)rand.NextDouble();
                    plan.Mass = plan.Radius;
                    // five textures per habitable level: level 2 picks one of Planet11 to Planet15
                    plan.TextureName = "Planet" + (habitable * 5 + rand.Next(1, 6));
                    plan.LoadRelativityContent();
                    galaxy.AddHeavyObject(plan);
                    planetCount++;
                    inSystem--;
                }
            }

            // one or two black holes, each at least 500 from the middle, 330 from any star, 200
            // from any planet and 600 from each other, placed within 200 tries
            int numBlackHoles = rand.Next(1, 3);
            for (int tries = 0; tries < 200 && numBlackHoles > 0; tries++)
            {
                Vector2 pos = RandomGalaxyPoint(rand, halfSize - 100.0f);
                if (pos.Length() < 500.0f || DistanceToNearest(pos, galaxy, ObjectType.Star) < 330.0f ||
                    DistanceToNearest(pos, galaxy, ObjectType.Planet) < 200.0f ||
                    DistanceToNearest(pos, galaxy, ObjectType.BlackHole) < 600.0f)
                {
                    continue;
                }
                BlackHole blackHole = new BlackHole();
                blackHole.Position = pos;
                blackHole.LoadRelativityContent();
                galaxy.AddHeavyObject(blackHole);
                numBlackHoles--;
            }

            // the enemy starts in the system furthest from the middle
            Star enemyStar = null;
            for (int i = 0; i < numStars; i++)
            {
                if (enemyStar == null || stars[i].Position.Length() > enemyStar.Position.Length())
                {
                    enemyStar = stars[i];
                }
            }

            // walks the heavy objects in list order, so the enemy gets the first two planets it
            // meets around its star; those planets are not counted as settleable even when their
            // level is 0
            int enemyPlanets = 0;
            int settleable = 0;
            for (Object iter = galaxy.HeavyObjectListHead; iter != null; iter = iter.Next)
            {
                if (iter.Type != ObjectType.Planet)
                {
                    continue;
                }
                Planet plan = (Planet)iter;
                if (enemyPlanets < ENEMY_START_PLANETS && plan.PlanetStar.Object == enemyStar)
                {
                    plan.SetSquishianPlanet();
                    plan.PlayerPlanet.Population = 500.0f;
                    enemyPlanets++;
                }
                else if (plan.HabitableLevel == 0)
                {
                    settleable++;
                }
            }

            // false when no planet went to the enemy (with no star placed there are no planets at
            // all) or fewer than 24 level-0 planets are left; the objects already added stay in
            // the galaxy either way
            return enemyPlanets > 0 && settleable >= PLANETS_TO_WIN + 4;
        }

        protected static Vector2 RandomGalaxyPoint(Random rand, float halfSize)
        {
            // a uniform point in the square from -halfSize to halfSize on both axes
            return new Vector2(halfSize * (2.0f * (float)rand.NextDouble() - 1.0f), halfSize * (2.0f * (float)rand.NextDouble() - 1.0f));
        }

        protected static float DistanceToNearest(Vector2 pos, Galaxy galaxy, int type)
        {
            // returned when nothing of that type is in the galaxy yet, so the first star, planet
            // or black hole always passes the spacing checks
            float nearest = 1e+10f;
            for (Object iter = galaxy.HeavyObjectListHead; iter != null; iter = iter.Next)
            {
                if (iter.Type == type)
                {
                    float distance = (iter.Position - pos).Length();
                    if (distance < nearest)
                    {
                        nearest = distance;
                    }
                }
            }
            return nearest;
        }

        // a message popup was closed: the commentary it paused goes on, the music comes back up
        public void DoCloseInventPopup()
        {
            RelativityGame.SoundManager.ResumeCommentry();
            RelativityGame.SoundManager.ChangeVolume(0.45f);
        }

        public virtual void FillContextHint(TextPopup infoPop)
        {
        }

        public virtual void FixLinks()
        {
        }

        public virtual int GetFrom()
        {
            return (int)Campaigns.SingleMatch;
        }

        public virtual string GetSaveInfo()
        {
            return "Time Played: " + RelativityGame.TimeToString(this.timePlayed);
        }

        public virtual void GetStartBuildFlags(int[] buildFlags)
        {
            Array.Clear(buildFlags, 0, buildFlags.Length);
        }

        public virtual void GetStartInventionFlags(int[] inventionFlags)
        {
            Array.Clear(inventionFlags, 0, inventionFlags.Length);
        }

        public virtual void InventionDeQueued(int idx)
        {
        }

        // how many times each invention has been made: the level it gives
        protected int[] inventionFlags;
        public int[] InventionFlags
        {
            get { return this.inventionFlags; }
        }

        public virtual void InventionInvented(int idx)
        {
            // UpdateResearch has already taken idx out of the queue and raised its level, so an
            // empty queue here means nothing is left to research and a level of 1 means the first
            // time
            RelativityGame.SoundManager.RequestVoice(SoundManager.VOICE_INVENTED);
            if (this.numInventionQueue == 0)
            {
                RelativityGame.SoundManager.RequestVoice(SoundManager.VOICE_INVENTNEXT);
            }
            if (this.inventionFlags[idx] == 1)
            {
                RelativityGame.MainScreen.FirstTimeInvented(idx);
            }
        }

        protected bool inventionPopOpen;
        public bool InventionPopOpen
        {
            set { this.inventionPopOpen = value; }
        }

        protected int[] inventionQueue;
        public int[] InventionQueue
        {
            get { return this.inventionQueue; }
        }

        public virtual void InventionQueued(int idx)
        {
        }

        public bool CanInvent(int idx)
        {
            // an invention stops being offered once it reaches MAX_LEVEL, and while it sits in the
            // queue
            if (this.inventionFlags[idx] >= InventionInfo.MAX_LEVEL)
            {
                return false;
            }
            for (int i = 0; i < this.numInventionQueue; i++)
            {
                if (this.inventionQueue[i] == idx)
                {
                    return false;
                }
            }
            return true;
        }

        public void AddToInventionQueue(int idx)
        {
            // appends at the back, then InventionQueued lets a derived controller react with the
            // entry already in place
            this.inventionQueue[this.numInventionQueue] = idx;
            this.numInventionQueue++;
            InventionQueued(idx);
        }

        // research a second, as InventionQueuePopup.FillTime counts it
        public float GetResearchRate()
        {
            // the player is Gods[0]; the rate is the largest population on any of its planets,
            // capped at 8000, plus 2000, times 0.75 plus 0.15 for each count from CountResearch up
            // to five: a largest of 5000 with a count of 2 gives 7000 × 1.05 = 7350, and the most
            // possible is 10000 × 1.5 = 15000
            God player = RelativityGame.Gods[0];
            float largest = 0.0f;
            for (int i = 0; i < player.NumPlanets; i++)
            {
                if (player.Planets[i].PlayerPlanet != null && player.Planets[i].PlayerPlanet.Population > largest)
                {
                    largest = player.Planets[i].PlayerPlanet.Population;
                }
            }
            if (largest > 8000.0f)
            {
                largest = 8000.0f;
            }
            largest += 2000.0f;

            int numResearch = player.CountResearch();
            if (numResearch > 5)
            {
                numResearch = 5;
            }
            return largest * (0.75f + (0.15f * numResearch));
        }

        protected void UpdateResearch(float elapsedSecs)
        {
            if (this.numInventionQueue == 0)
            {
                return;
            }
            // only the head of the queue gets work, and the work is stored per invention id, not
            // per queue slot
            int idx = this.inventionQueue[0];
            this.inventionWorkDone[idx] += GetResearchRate() * elapsedSecs;
            if (this.inventionWorkDone[idx] >= RelativityGame.Inventions[idx].TimeToInvent)
            {
                // work past TimeToInvent is dropped, not carried on to the next invention; taking
                // idx out before raising its level lets InventionInvented see the shorter queue
                this.inventionWorkDone[idx] = 0;
                TakeOutOfInventionQueue(idx);
                this.inventionFlags[idx]++;
                InventionInvented(idx);
            }
        }

        protected void TakeOutOfInventionQueue(int idx)
        {
            // a stable compaction that drops every copy of idx: [2, 0, 4] without 0 becomes [2, 4]
            // with a count of 2, and the old last slot is left untouched past the count
            int j = 0;
            for (int i = 0; i < this.numInventionQueue; i++)
            {
                if (this.inventionQueue[i] != idx)
                {
                    this.inventionQueue[j] = this.inventionQueue[i];
                    j++;
                }
            }
            this.numInventionQueue = j;
        }

        // how many of each build the player has finished, for FirstTimeBuilt
        protected int[] numBuilt;
        public void BuildFinished(int idx)
        {
            if (this.numBuilt[idx] == 0)
            {
                RelativityGame.MainScreen.FirstTimeBuilt(idx);
            }
            this.numBuilt[idx]++;
        }

        public void SaveInventionData(StreamWriter sw)
        {
            int i;
            // one value a line: every invention flag, the queue length followed by just that many
            // ids, the work done per invention, then the build counts; LoadInventionData reads
            // them back in this order
            for (i = 0; i < this.inventionFlags.Length; i++)
            {
                RelativityGame.Write(sw, this.inventionFlags[i]);
            }
            RelativityGame.Write(sw, this.numInventionQueue);
            for (i = 0; i < this.numInventionQueue; i++)
            {
                RelativityGame.Write(sw, this.inventionQueue[i]);
            }
            for (i = 0; i < RelativityGame.NUM_INVENTIONS; i++)
            {
                RelativityGame.Write(sw, this.inventionWorkDone[i]);
            }
            for (i = 0; i < RelativityGame.NUM_BUILDS; i++)
            {
                RelativityGame.Write(sw, this.numBuilt[i]);
            }
        }

        public void LoadInventionData(StreamReader sr)
        {
            int i;
            for (i = 0; i < this.inventionFlags.Length; i++)
            {
                this.inventionFlags[i] = Convert.ToInt32(sr.ReadLine(), CultureInfo.InvariantCulture);
            }
            // the saved queue length decides how many id lines are read next
            this.numInventionQueue = Convert.ToInt32(sr.ReadLine(), CultureInfo.InvariantCulture);
            for (i = 0; i < this.numInventionQueue; i++)
            {
                this.inventionQueue[i] = Convert.ToInt32(sr.ReadLine(), CultureInfo.InvariantCulture);
            }
            for (i = 0; i < RelativityGame.NUM_INVENTIONS; i++)
            {
                this.inventionWorkDone[i] = (float)Convert.ToDouble(sr.ReadLine(), CultureInfo.InvariantCulture);
            }
            for (i = 0; i < RelativityGame.NUM_BUILDS; i++)
            {
                this.numBuilt[i] = Convert.ToInt32(sr.ReadLine(), CultureInfo.InvariantCulture);
            }
        }

        protected float[] inventionWorkDone;
        public float[] InventionWorkDone
        {
            get { return this.inventionWorkDone; }
        }

        protected bool isLevelComplete;
        public bool IsLevelComplete
        {
            get { return this.isLevelComplete; }
            set { this.isLevelComplete = value; }
        }

        protected bool isLevelFailed;
        public bool IsLevelFailed
        {
            get { return this.isLevelFailed; }
            set { this.isLevelFailed = value; }
        }

        public virtual void LoadData(StreamReader sr)
        {
            // reads the three lines SaveData writes first, then the invention block
            this.timePlayed = (float)Convert.ToDouble(sr.ReadLine(), CultureInfo.InvariantCulture);
            this.isLevelComplete = Convert.ToBoolean(sr.ReadLine(), CultureInfo.InvariantCulture);
            this.isLevelFailed = Convert.ToBoolean(sr.ReadLine(), CultureInfo.InvariantCulture);
            LoadInventionData(sr);
            // the loaded level is played, not changed for a new one
            this.bChangeLevel = false;
        }

        public virtual void MenuOpened(Popup newMenu)
        {
            if (newMenu is InventionSelectionPopup)
            {
                this.inventionPopOpen = true;
            }
        }

        public const float MESSAGE_TIME = 5.0f;
        protected int numInventionQueue;
        public int NumInventionQueue
        {
            get { return this.numInventionQueue; }
        }

        public virtual void PlanetAttacked(Planet plan, Ship ship)
        {
        }

        // a campaign's tutorial may wait for this; the base has nothing to do
        public virtual void PlanetSelectClosed()
        {
        }

        public virtual void PlanetSettled(Planet plan, Ship ship)
        {
        }

        public void RemoveFromInventionQueue(int idx)
        {
            // the work done on idx is kept, so queuing it again later resumes where it stopped
            TakeOutOfInventionQueue(idx);
            InventionDeQueued(idx);
        }

        public virtual void RenderHUD(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // the HUD circle leaves the depth test on: text and popups drawn after must not be hidden
            RelativityGame.Device.DepthStencilState = DepthStencilState.None;

            // the controlled ship's fuel and time
            if (RelativityGame.MainScreen.FuelGauge != null)
            {
                RelativityGame.MainScreen.FuelGauge.Render(spriteBatch, gameTime);
            }
            if (RelativityGame.MainScreen.TimeGauge != null)
            {
                RelativityGame.MainScreen.TimeGauge.Render(spriteBatch, gameTime);
            }
        }

        public virtual void RestartLevel()
        {
            this.bChangeLevel = true;
        }

        public virtual void SaveData(StreamWriter sw)
        {
            RelativityGame.Write(sw, this.timePlayed);
            RelativityGame.Write(sw, this.isLevelComplete);
            RelativityGame.Write(sw, this.isLevelFailed);
            SaveInventionData(sw);
        }

        public virtual void ShipBurnedUp(Ship ship, Planet plan)
        {
        }

        public virtual void ShipDestroyed(Ship ship)
        {
        }

        public virtual void ShipLandedOnOwnPlanet(Planet plan, Ship ship)
        {
        }

        public virtual void ShipOutOfFuel(Ship ship)
        {
        }

        public virtual void ShipOutOfTime(Ship ship)
        {
        }

        public virtual void ShipUnderControl(Ship ship)
        {
        }

        public virtual void StartPressed()
        {
        }

        protected float timePlayed;
        public virtual void Update(GameTime gameTime)
        {
            // time played and research both stand still while Flag_Paused is set, as the pause
            // menu sets it for as long as it is open
            if ((RelativityGame.MainScreen.Flags & RelativityScreen.Flag_Paused) == 0)
            {
                this.timePlayed += (float)gameTime.ElapsedGameTime.TotalSeconds;
                UpdateResearch((float)gameTime.ElapsedGameTime.TotalSeconds);
            }
        }

    }
}
