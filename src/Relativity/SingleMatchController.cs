/*
 * Runs single-match mode, where each match is a generated galaxy picked from a zone number kept in
 * Options[4]. That number is advanced and saved every time a level starts. Update gives the player
 * a new manually controlled ship whenever none exists, docking it at the last settled planet if
 * there is one. Update also starts a new level once player 0 owns more than 19 planets.
 * PlanetSettled makes that planet the relaunch point and pauses the game behind an image popup
 * with a matching voice line, and ButtonClicked later unpauses or quits. StartPressed opens a
 * short window in which BackPressed returns to the front end; RenderHUD draws that countdown, the
 * last settled planet's texture and the planet count.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace Relativity
{
    public class SingleMatchController : FlowController
    {
        /// <summary>
        /// Upper bound for the random alien picture index picked in PlanetSettled.
        /// </summary>
        const int NUM_ALIEN_PICS = 35;
        ImagePlayer imagePlayer;
        /// <summary>
        /// Planet where replacement ships are docked; null until the first settlement and cleared
        /// by ChangeLevel, in which case Update launches replacement ships straight into galaxy 0.
        /// </summary>
        Planet launchPlan;
        /// <summary>
        /// Texture shown in the HUD circle; starts as Planet22 and is replaced by each settled
        /// planet's texture, but ChangeLevel does not reset it.
        /// </summary>
        Texture2D lastPlanetTexture;
        BasicEffect circleEffect;

        /// <summary>
        /// Seconds left in the back-to-exit window; any value at or below zero means the window is
        /// closed.
        /// </summary>
        float exitTimer;

        public SingleMatchController()
        {
            exitTimer = -1;
            launchPlan = null;
            // Clears the inherited invention flags so the match starts with nothing invented.
            GetStartInventionFlags(inventionFlags);
            lastPlanetTexture = null;
            circleEffect = new BasicEffect(RelativityGame.Device);
            circleEffect.TextureEnabled = true;
            // Fixed camera at z = -30 looking at the origin; circleEffect is used only to draw the
            // HUD planet circle.
            circleEffect.View = Matrix.CreateLookAt(new Vector3(0, 0, -30), new Vector3(0, 0, 0),Vector3.Up);
            circleEffect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, RelativityGame.Device.Viewport.AspectRatio, 0.2f, 500.0f);

            // Gives the HUD circle a texture before any planet has been settled.
            lastPlanetTexture = RelativityGame.ContentManager.Load<Texture2D>("Planet22");
        }

        public override int GetFrom()
        {
            return (int)Campaigns.SingleMatch;
        }


        public override void SaveData(System.IO.StreamWriter sw)
        {
            base.SaveData(sw);
        }

        public override void LoadData(System.IO.StreamReader sr)
        {
            base.LoadData(sr);
        }

        public override void FillContextHint(TextPopup infoPop)
        {
            infoPop.AddText("No help in single match mode. If you want to learn the game play the introduction and the campaign.",0);  
        }

        public override string GetSaveInfo()
        {
            string res = "Single Match ";
            res += "   Time Played: " + RelativityGame.TimeToString(timePlayed);
            return res;
        }

        /// <summary>
        /// Only clears the outcome flags and requests a level change; the galaxy is rebuilt by
        /// ChangeLevel on the next Update.
        /// </summary>
        public override void RestartLevel()
        {
            IsLevelFailed = false;
            IsLevelComplete = false;
            if (!bChangeLevel)
            {
                bChangeLevel = true;
            }
        }

        public override void GetStartBuildFlags(int[] buildFlags)
        {
            for (int i = 0; i < RelativityGame.NUM_PLANET_BUILD_FLAGS; i++)
            {
                buildFlags[i] = 0;
            }
        }

        public override void GetStartInventionFlags(int[] inventionFlags)
        {
            for (int i = 0; i < RelativityGame.NUM_BUILDS; i++)
            {
                inventionFlags[i] = 0;
            }
        }

        /// <summary>
        /// Builds the player's ship with every upgrade at level 3 and a random hull; Next(1,
        /// NUM_SHIPS) excludes NUM_SHIPS, so textures run from ship1 to ship(NUM_SHIPS-1). The
        /// texture name is set before LoadRelativityContent so the right content is loaded.
        /// </summary>
        public Ship NewControlledShip()
        {
            Ship shp = new Ship();
            shp.EnginesLevel = 3;
            shp.ShipShieldingLevel = 3;
            shp.LasersLevel = 3;
            shp.LifespanLevel = 3;
            shp.TextureName = "ships/ship" + RelativityGame.GeneralRandom.Next(1, Ship.NUM_SHIPS);
            shp.LoadRelativityContent();
            shp.ObjectFlags |= Object.RelPuff;
            shp.SetManualControl();
            shp.OwnerGod = (int)PlayerNumber.Pl1;
            shp.Launched();
            return shp;
        }

        public override void Update(GameTime gameTime)
        {
            float floatTimeElapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            base.Update(gameTime);

            bool finished = false;

            if (exitTimer > 0)
            {
                exitTimer -= floatTimeElapsed;
            }


            // Reaching 20 planets while unpaused requests a new level, which ChangeLevel carries
            // out at the end of this Update.
            if ((RelativityGame.MainScreen.Flags & RelativityScreen.Flag_Paused) == 0 && RelativityGame.Gods[0].NumPlanets > 19)
            {
                bChangeLevel = true;
            }

            // Skipped while paused or while a level change is pending. Otherwise this repeats on
            // every frame in which MainScreen reports no controlled ship.
            if (!bChangeLevel && (RelativityGame.MainScreen.Flags & RelativityScreen.Flag_Paused) == 0 && RelativityGame.MainScreen.ControlledShip == null)
            {
                // current ship destroyed
                Ship ship = NewControlledShip();
                if (launchPlan != null)
                {
                    launchPlan.AddDockedShip(ship);
                }
                else
                {
                    // With no settled planet to dock at, the ship is placed in galaxy 0 and a
                    // launch button press is simulated.
                    RelativityGame.Galaxies[0].AddHeavyObject(ship);
                    ship.PassButtonPress((int)ButtonFunction.SU_Launch, gameTime);
                }
            }


            if (!bChangeLevel && !IsLevelComplete)
            {
                if (finished)
                {
                    RelativityGame.MainScreen.PausePopup = new PauseMenuPopup(true, false, 1);
                    RelativityGame.SoundManager.PlaySFX(SoundManager.SFX_OPEN, 0.3f);
                    RelativityGame.MainScreen.Flags |= RelativityScreen.Flag_Paused;
                    IsLevelComplete = true;
                }
            }

            // The PausePopup null check makes the failure menu open once instead of being rebuilt
            // every frame.
            if (IsLevelFailed && RelativityGame.MainScreen.PausePopup == null)
            {
                RelativityGame.MainScreen.PausePopup = new PauseMenuPopup(false, true, 0);
                RelativityGame.MainScreen.Flags |= RelativityScreen.Flag_Paused;
            }

            if (bChangeLevel)
            {
                ChangeLevel();
            }
        }

        public override void FixLinks()
        {
        }

        public override void MenuOpened(Popup newMenu)
        {
        }

        public override void InventionQueued(int idx)
        {
        }

        public override void InventionDeQueued(int idx)
        {
        }

        public override void InventionInvented(int idx)
        {
            base.InventionInvented(idx);
        }


        public override void ShipUnderControl(Ship ship)
        {
        }

        public override void ShipDestroyed(Ship ship)
        {
        }

        public override void ShipOutOfFuel(Ship ship)
        {
        }

        /// <summary>
        /// Docks a fresh controlled ship at the player's planet; the ship that landed is not
        /// touched here.
        /// </summary>
        public override void ShipLandedOnOwnPlanet(Planet plan, Ship ship)
        {
            Ship controlledShip = NewControlledShip();
            plan.AddDockedShip(controlledShip);
        }

        public override void ShipOutOfTime(Ship ship)
        {
        }

        public override void ShipBurnedUp(Ship ship, Planet plan)
        {
        }

        public override void PlanetSettled(Planet plan, Ship ship)
        {
            launchPlan = plan;
            RelativityGame.MainScreen.EmptyPopupList();
            // Lowers the music while the popup is shown; ButtonClicked sets it back to 0.45.
            RelativityGame.SoundManager.ChangeVolume(0.08f);

            // Exactly the tenth settlement shows a milestone. In trial mode the trial-over picture
            // and voice are used, and ButtonClicked's CONTINUE then sends the player to the front
            // end.
            if (RelativityGame.Gods[0].NumPlanets == 10)
            {
                if (Guide.IsTrialMode)
                {
                    // If the ImagePlayer constructor throws, the method returns without popup or
                    // pause, and lastPlanetTexture is left unchanged. launchPlan and the lowered
                    // volume are already set by then.
                    try
                    {
                        imagePlayer = new ImagePlayer("Finished10Trial", this, 0);
                    }
                    catch
                    {
                        imagePlayer = null;
                        return;
                    }
                    RelativityGame.MainScreen.AddPopup(imagePlayer);
                    RelativityGame.MainScreen.Flags |= RelativityScreen.Flag_Paused;
                    ship.StopSounds();

                    lastPlanetTexture = plan.Texture;
 
                    RelativityGame.SoundManager.RequestVoice((int)SoundManager.VOICE_TRIALOVER);

                    return;
                }
                else
                {
                    try
                    {
                        imagePlayer = new ImagePlayer("Finished10", this, 0);
                    }
                    catch
                    {
                        imagePlayer = null;
                        return;
                    }
                    RelativityGame.MainScreen.AddPopup(imagePlayer);
                    RelativityGame.MainScreen.Flags |= RelativityScreen.Flag_Paused;
                    ship.StopSounds();

                    lastPlanetTexture = plan.Texture;

                    RelativityGame.SoundManager.RequestVoice(SoundManager.VOICE_SETTLED10);
                    return;
                }

            }

            if (RelativityGame.Gods[0].NumPlanets > 19)
            {
                
                int zoneNo = RelativityGame.Options[4];
                // IEEERemainder(n, 2) gives -1, 0 or 1; after abs and +1, odd n gives 2 and even n
                // gives 1 (3 gives -1, then 2; 4 gives 0, then 1), so the clamps never change it.
                // Options[4] already holds the zone after the current one here, because
                // ChangeLevel advanced it.
                int val = (int)Math.IEEERemainder(zoneNo, 2);
                if (val < 0)
                {
                    val = -val;
                }
                val++;
                if (val > 2)
                {
                    val = 2;
                }
                
                if (val < 1)
                {
                    val = 1;
                }
                try
                {
                    imagePlayer = new ImagePlayer("Finished20", this, val);
                    
                }
                catch
                {
                    imagePlayer = null;
                    return;
                }
                RelativityGame.MainScreen.AddPopup(imagePlayer);
                RelativityGame.MainScreen.Flags |= RelativityScreen.Flag_Paused;
                ship.StopSounds();

                lastPlanetTexture = plan.Texture;

                RelativityGame.SoundManager.RequestVoice(SoundManager.VOICE_SETTLED20);
                return;
            }
            // Next(1, 36) yields 1 to 35 and trial mode yields 1 to 32; the clamps keep pic inside
            // 1 to NUM_ALIEN_PICS.
            int numPics = 36;
            if (Guide.IsTrialMode)
            {
                numPics -= 3;
            }
            int pic = RelativityGame.GeneralRandom.Next(1, numPics);
            if (pic < 1)
            {
                pic = 1;
            }
            if (pic > NUM_ALIEN_PICS)
            {
                pic = NUM_ALIEN_PICS;
            }

            // In trial mode the first four settlements show fixed pictures instead of random ones.
            if (Guide.IsTrialMode)
            {
                if (RelativityGame.Gods[0].NumPlanets == 1)
                {
                    pic = 20;
                }
                else if (RelativityGame.Gods[0].NumPlanets == 2)
                {
                    pic = 5;
                }
                else if (RelativityGame.Gods[0].NumPlanets == 3)
                {
                    pic = 27;
                }
                else if (RelativityGame.Gods[0].NumPlanets == 4)
                {
                    pic = 1;
                }
            }
            
            try
            {
                imagePlayer = new ImagePlayer("AlienPics", this, pic);
            }
            catch
            {
                imagePlayer = null;
                return;
            }
            RelativityGame.MainScreen.AddPopup(imagePlayer);
            RelativityGame.MainScreen.Flags |= RelativityScreen.Flag_Paused;
            ship.StopSounds();

            lastPlanetTexture = plan.Texture;

            // Next(0, 30) yields 0 to 29, and values 21 to 29 fold to 0. pic2 is therefore 0 ten
            // times in thirty, and each of 1 to 20 once in thirty.
            int pic2 = RelativityGame.GeneralRandom.Next(0, 30);
            if (pic2 > 20)
            {
                pic2 = 0; // no text for most pics
            }
            if (pic2 < 0)
            {
                pic2 = 0;
            }
            // In trial mode the voice lines are fixed for the first four settlements, matching the
            // fixed pictures above.
            if (Guide.IsTrialMode)
            {
                if (RelativityGame.Gods[0].NumPlanets == 1)
                {
                    pic2 = 0;
                }
                else if (RelativityGame.Gods[0].NumPlanets == 2)
                {
                    pic2 = 5;
                }
                else if (RelativityGame.Gods[0].NumPlanets == 3)
                {
                    pic2 = 11;
                }
                else if (RelativityGame.Gods[0].NumPlanets == 4)
                {
                    pic2 = 0;
                }
            }
            // The voice index is an offset from VOICE_ALIEN.
            RelativityGame.SoundManager.RequestVoice(SoundManager.VOICE_ALIEN + pic2);
        }

        public override void PlanetAttacked(Planet plan, Ship ship)
        {
        }


        public override void StartPressed()
        {
            // Update counts this down. With exitTimer at 2.3, RenderHUD shows 3 seconds.
            exitTimer = MESSAGE_TIME-0.1f;
        }

        public override void BackPressed()
        {
            // Back only leaves the match while the window opened by StartPressed is still running.
            if (exitTimer > 0)
            {
                RelativityGame.TheGame.GotoFrontEnd();
            }
        }

        public override void ButtonClicked(int button, Messenger clicker)
        {
            switch (button)
            {
                case (int)SingleMatchButtons.QUIT:
                    // QUIT clears popups and switches to map rendering without clearing the paused
                    // flag, then restores volume and stops commentary.
                    RelativityGame.MainScreen.EmptyPopupList();
                    RelativityGame.MainScreen.Flags |= RelativityScreen.Flag_RenderMap;
                    RelativityGame.SoundManager.ChangeVolume(0.45f);
                    RelativityGame.SoundManager.StopCommentry();
                    break;
                case (int)SingleMatchButtons.CONTINUE:
                    RelativityGame.MainScreen.EmptyPopupList();
                    RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_Paused;
                    RelativityGame.SoundManager.ChangeVolume(0.45f);
                    // Trial players who have reached 10 planets are sent to the front end instead
                    // of continuing.
                    if (Guide.IsTrialMode && RelativityGame.Gods[0].NumPlanets >= 10)
                    {
                        RelativityGame.TheGame.GotoFrontEnd();
                    }
                    break;
            }
        }

        public override void AIInfoLoaded(Squishian squish)
        {
            int i;
            // Adds speedBoost to every AI info's UPPER_LIMIT; with speedBoost at 0 the limits stay
            // as loaded.
            float speedBoost = 0;
            for (i = 0; i < squish.NumAIInfos; i++)
            {
                squish.AIInfo[i].UPPER_LIMIT += speedBoost;
            }
        }

        /// <summary>
        /// Starts a new match: clears play time and the relaunch planet, chooses and advances the
        /// zone, builds a galaxy, then starts the music.
        /// </summary>
        void ChangeLevel()
        {
            timePlayed = 0;
            launchPlan = null;
            int zoneNo = RelativityGame.Options[4];
            // Trial mode always plays zone 1, giving galaxy number 10.
            if (Guide.IsTrialMode)
            {
                zoneNo = 1;
            }
            if (zoneNo < 1)
            {
                zoneNo = 1;
            }
            // Stores and saves the next zone before this galaxy is built, wrapping from 101 to 1.
            RelativityGame.Options[4] = zoneNo+1;
            if (RelativityGame.Options[4] > 100)
            {
                RelativityGame.Options[4] = 1;
            }
            RelativityGame.TheGame.SaveOptions();
            // Same parity mapping as in PlanetSettled: odd zones give music track 2, even zones
            // track 1.
            int val = (int)Math.IEEERemainder(zoneNo, 2);
            if (val < 0)
            {
                val = -val;
            }
            val++;
            if (val > 2)
            {
                val = 2;
            }
            
            if (val < 1)
            {
                val = 1;
            }
            // Zone 3 gives 30 as the first CreateGalaxy argument; a failed creation tries 31, then
            // 32, and so on.
            zoneNo *= 10; // 10 sys per zone
            int numPlanets = 1000;
            int level = 0;
            int start = 0;
            int close = 0;
            string fileName = "content/Levels/singleAI1.txt";
            int transit = 10000000;
            bool bOK = false;
            // Each attempt resets the whole game, reloads the AI for Gods[1] (cast to Squishian)
            // and clears inventions. The loop has no attempt limit and ends only when CreateGalaxy
            // returns true.
            while (!bOK)
            {
                RelativityGame.TheGame.Reset();

                Squishian god = (Squishian)RelativityGame.Gods[1];
                god.LoadAIInfo(fileName);
                RelativityGame.TheGame.AIFileName = fileName;
                GetStartInventionFlags(inventionFlags);
                bOK = CreateGalaxy(zoneNo, 0, start, close, level, transit, numPlanets);
                if (!bOK)
                {
                    zoneNo++; // choose another galaxy
                }
            }
            RelativityGame.MainScreen.EmptyPopupList();
            RelativityGame.SoundManager.PlayBackground(val, 1f,0.4f);
            // Cleared last, so Update's respawn check runs against the new galaxy from the next
            // frame on.
            bChangeLevel = false;
        }

        public override void RenderHUD(SpriteBatch spriteBatch, GameTime gameTime)
        {
            if (exitTimer > 0)
            {
                Vector2 nullVec = new Vector2(0, 0);
                Vector2 textPosition = new Vector2(300, 300);
                // Rounds the countdown up: 0.4 seconds left shows as 1.
                int timeLeft = (int)exitTimer+1;
                
                string text = "To exit press 'back' within "+timeLeft+" seconds";
                spriteBatch.DrawString(RelativityGame.FontVedana30, text, textPosition, Color.White, 0, nullVec, 1, SpriteEffects.None, RelativityGame.HUDLayer);
            }
            if (lastPlanetTexture != null)
            {
                circleEffect.Texture = lastPlanetTexture; 
                // Depth testing is turned off so the circle draws over the scene, then restored to
                // Default so later 3D drawing is unaffected.
                RelativityGame.Device.DepthStencilState = DepthStencilState.None;
                circleEffect.CurrentTechnique.Passes[0].Apply();
                RelativityGame.RenderHudCircle(circleEffect);
                RelativityGame.Device.DepthStencilState = DepthStencilState.Default;

                Vector2 nullVec = new Vector2(0, 0);
                Vector2 textPosition = new Vector2(1120, 60);
                string text = " " + RelativityGame.Gods[0].NumPlanets;
                spriteBatch.DrawString(RelativityGame.FontVedana30, text, textPosition, Color.White, 0, nullVec, 1, SpriteEffects.None, RelativityGame.HUDLayer);
            }

            // Called last, so the base HUD is drawn after this controller's additions.
            base.RenderHUD(spriteBatch, gameTime);
        }
    }
}
