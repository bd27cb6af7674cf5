/*
 * Shows a nine-slot menu for loading or saving a game, opened either from the front end or from
 * the in-game pause menu. Input handlers never touch storage directly. They set one of three
 * request flags, and Update does the listing, save or load on its next call. After a save or load,
 * Update closes the menu, clears the pause popup and unpauses. Confirmation goes through a
 * SurePopup child, which calls back into SureResult with 1 for a load and 2 for a save; while that
 * child is open, drawing and input go to it. Button presses are ignored until the first Update has
 * handled the slot listing.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.IO;
using Microsoft.Xna.Framework.Storage;

namespace Relativity
{
    public class LoadSaveMenuPopup : SelectionPopup
    {

        /// <summary>
        /// Request flags set by input and consumed by Update; while any of them is set,
        /// PassButtonPress drops every button.
        /// </summary>
        private bool m_bSaveRequested;
        private bool m_bLoadRequested;
        private bool m_bListRequested;
        /// <summary>
        /// Zero-based slot index, captured when a load or save is confirmed; Load() uses whatever
        /// value it already holds.
        /// </summary>
        private int slot;
		/// <summary>
		/// True for the load menu, false for the save menu; fixed by the constructor.
		/// </summary>
		private bool loadmenu;
        /// <summary>
        /// True where no save file was found for that slot; the load menu won't act on such a slot.
        /// </summary>
        private bool[] slotEmpty;
		/// <summary>
		/// True when opened from the front end: back then returns to the front end, and loading
		/// skips the confirmation prompt.
		/// </summary>
		private bool m_bFromMain;
        
        public LoadSaveMenuPopup( bool load , bool bMain)
        {
			m_bFromMain = bMain; 
			loadmenu = load;
			if(loadmenu)
			{
				title = "Load Game";
			}
			else
			{
				title = "Save Game";
			}
			SetNumberOfLines(9);
            numSelections = 9;
            slotEmpty = new bool[9];
            SetCentreAndMargin(315, 152);
            m_bSaveRequested = false;
            m_bLoadRequested = false;
            // Starts true so the first Update reads the slot names from storage before any button
            // is accepted.
            m_bListRequested = true;

            // Placeholder labels for when storage can't be read; FillList only overwrites slots
            // whose file exists.
            FillListEmpty();
            slot = 0;
        }

        public void Load()
        {
            // Queues a load of the slot already held in slot (0 unless a selection was confirmed);
            // the next Update carries it out.
            this.m_bLoadRequested = true;

        }

        public void FillListEmpty()
        {
            for (int j = 0; j < numSelections; j++)
            {
                // Labels are one-based while file names and slotEmpty use the zero-based index, so
                // on-screen slot 3 is savegame2.sav.
                lines[j] = "Slot " + (j + 1) + " - Empty";
                slotEmpty[j] = true;
            }
        }
        public void FillList(StorageDevice device)
        {
            StorageContainer container = null;
            // Any exception stops the scan and is swallowed: slots already processed keep their
            // new labels, and the rest keep what they showed before.
            try
            {

                // Open the container for this title.
                container = device.OpenContainer("SaveGames");
                
                for (int j = 0; j < numSelections; j++)
                {


                    // Create the full file name from the container path and file name.
                    string filename = "savegame" + j + ".sav";
                    string fullFilename = Path.Combine(container.Path, filename);

                    // Check if file exists.
                    if (File.Exists(fullFilename))
                    {
                        // The slot is marked full before the file is read, so if reading the name
                        // fails it keeps this label and stays loadable.
                        lines[j] = "Slot " + (j + 1) + " - Full";
                        slotEmpty[j] = false;

                        // Open the file.
                        using (StreamReader reader = new StreamReader(fullFilename))
                        {
                            // Read the saved game's name.
                            String gameName = reader.ReadLine();
                            // The save's first line is its display name; an empty file makes
                            // ReadLine return null, and the label then ends right after the dash.
                            lines[j] = "Slot " + (j + 1) + " - " + gameName;
                        }

						

                      }


                }

            }
			catch
                
            {
            }
            finally
            {
                // The container is released whether or not the scan finished.
                if (container != null)
                {
                    container.Dispose();
                }
            }
        }

        /// <summary>
        /// Callback from the confirmation popup: a passParam of 1 (sent by the load prompt)
        /// requests a load, and any other value requests a save. A negative answer changes nothing.
        /// The slot is taken from the selection at the moment of confirming.
        /// </summary>
        public override void SureResult(bool bResult, int passParam)
        {
            if (bResult)
            {
                if (passParam == 1)
                {
                    this.m_bLoadRequested = true;
                    slot = currentSelected;
                }
                else
                {
                    this.m_bSaveRequested = true;
                    slot = currentSelected;
                }
            }
           
        }
       
        public override bool PassButtonPress(int button, GameTime gameTime)
        {
            // A storage request is pending, so input is dropped until Update clears the flag.
            if (m_bSaveRequested || m_bLoadRequested || m_bListRequested)
            {
                return false;
            }


            // While a confirmation is open, this menu's own keys are skipped and the base handler
            // takes the press.
            if (nextPopup != null)
            {
                return base.PassButtonPress(button, gameTime);
            }
            if (button == 3 || button == 4)
            {
			
				// From the pause menu, clearing both links detaches this popup from its parent and
				// so closes it.
				if(!m_bFromMain)
				{
				
		            if (PreviousPopup != null)
		            {
		                PreviousPopup.NextPopup = null;
		            }
		            PreviousPopup = null;
					return false;
				}
				else
				{
					 // back to the front menu
					RelativityGame.TheGame.GotoFrontEnd();
					return false;
				}
				
            }

            if (numSelections > 0 && button == (int)ButtonFunction.SF_A)
            {

                if (loadmenu)
                {
                    // In the load menu an empty slot does nothing here, and the press falls
                    // through to the base handler.
                    if (!slotEmpty[currentSelected])
                    {
						// From the front end there is no game in progress to lose, so loading
						// starts without asking.
						if(m_bFromMain)
						{
							 this.m_bLoadRequested = true;
							slot = currentSelected;
						}
						else
						{
							SurePopup sp = new SurePopup(this, 1, "Load Game - Unsaved progress will be lost?");
							nextPopup = sp;
							sp.PreviousPopup = this;
							return false;
						}

                    }
                }
                else // save
                {

                    // Saving always asks first, even on an empty slot; the 2 passed here sends
                    // SureResult down its save branch.
                    SurePopup sp = new SurePopup(this, 2, "Save Game - Overwrite slot?");
                    nextPopup = sp;
                    sp.PreviousPopup = this;
                    return false;
                    
                   
                }
                
            }

            return base.PassButtonPress(button, gameTime);
        }


        public override bool PassThumbStick(float X, float Y, bool bRight, GameTime gameTime)
        {
            // A child popup sees the stick first; if it returns false, the stick is consumed
            // there.
            if (nextPopup != null)
            {
                if (!nextPopup.PassThumbStick(X, Y, bRight, gameTime))
                {
                    return false;
                }
            }

            // Only the left stick moves the selection; returning true leaves the right stick to
            // other handlers.
            if (!bRight && numSelections > 0)
            {
                // After each step, the selection waits 0.2 seconds of stick handling before it can
                // move again, so a held stick steps steadily rather than on every call.
                if (moveTimer > 0)
                {
                    moveTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;

                }
                else
                {
                    // move selection
                    float absY = Math.Abs(Y);
                    // The stick must be pushed past half deflection. Pushing up (positive Y) moves
                    // up the list and wraps, e.g. from slot 0 to slot 8 in a nine-line list.
                    if (absY > .5f)
                    {
                        if (Y > 0)
                        {
                            currentSelected--;
                            moveTimer = .2f;
                            if (currentSelected < 0)
                            {
                                currentSelected = numSelections - 1;
                            }
                        }
                        else
                        {
                            currentSelected++;
                            moveTimer = .2f;
                            if (currentSelected >= numSelections)
                            {
                                currentSelected = 0;
                            }
                        }
                    }
                }
                return false;
            }
            return true;
        }

        public override void Update()
        {

            if (m_bListRequested)
            {
                // If storage isn't available, the list keeps its empty placeholders; the flag is
                // cleared either way, so input is unblocked.
                if (PlayerIndexExtensions.CanSaveOrLoadGame())
                {
                     FillList(RelativityGame.StorageDevice);
                }
                m_bListRequested = false;
            }

            if (m_bSaveRequested)
            {
                bool bResult = false;
                if (PlayerIndexExtensions.CanSaveOrLoadGame())
                {
                    bResult = RelativityGame.DoSaveGame(RelativityGame.StorageDevice,slot);
                }
                m_bSaveRequested = false;

                // Whatever the result, the menu closes, the pause popup is removed and the game
                // unpauses before the result message shows.
                if (PreviousPopup != null)
                {
                    PreviousPopup.NextPopup = null;
                }
                PreviousPopup = null;
                RelativityGame.MainScreen.PausePopup = null;
                RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_Paused;

				if(bResult)
				{
					RelativityGame.MainScreen.AddInfoPausePopup("Game Saved", 250, 280, 1.5f, false);
				}
				else
				{
					RelativityGame.MainScreen.AddInfoPausePopup("Save Failed", 250, 280, 1.5f, false);
				}
            }

            if (m_bLoadRequested)
            {
                bool bResult = false;
                if (PlayerIndexExtensions.CanSaveOrLoadGame())
                {
                    bResult = RelativityGame.DoLoadGame(RelativityGame.StorageDevice,slot,m_bFromMain);
                }
                m_bLoadRequested = false;

                if (PreviousPopup != null)
                {
                    PreviousPopup.NextPopup = null;
                }
                PreviousPopup = null;
                RelativityGame.MainScreen.PausePopup = null;
                RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_Paused;
                
				if(bResult)
				{
                    // Center camera on player's capital
                    if (RelativityGame.Gods[0].NumPlanets > 0)
                    {
                        // The first planet in the first player's list is taken as the capital; the
                        // star's 2D X,Y maps to world X,Z at height 0.
                        Star playerCapital = RelativityGame.Gods[0].Planets[0].PlanetStar.AsStar();
                        if (playerCapital != null)
                            RelativityGame.Camera.CameraLookAt = new Vector3(playerCapital.Position.X, 0, playerCapital.Position.Y);
                    }
                    // A controlled ship, if there is one, overrides the capital as the camera
                    // target.
                    if (RelativityGame.MainScreen.ControlledShip != null)
                    {
                        RelativityGame.Camera.CameraLookAt = new Vector3(RelativityGame.MainScreen.ControlledShip.Position.X, 0,
                            RelativityGame.MainScreen.ControlledShip.Position.Y);
                    }
					RelativityGame.MainScreen.AddInfoPausePopup("Game Loaded", 250, 280, 1.5f, true);
				}
				else
				{
					RelativityGame.MainScreen.AddInfoPausePopup("Load Failed", 250, 280, 1.5f, true);
				}
            }

            base.Update();
        }

		 public override void SetCentreAndMargin(int xmargin, int ymargin)
        {

           
            // Margins are taken from both sides of a 1280x720 screen: the constructor's 315,152
            // gives a 650x416 rectangle at (315,152).
            int width = 1280 - 2 * xmargin;
            rectangle = new Rectangle(xmargin, ymargin, width, 720 - 2 * ymargin);



        }

        public override void Render(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // While a confirmation is open, only it is drawn, not the slot list behind it.
            if (nextPopup != null)
            {
                nextPopup.Render(spriteBatch, gameTime);
                return;

            }

            base.Render(spriteBatch, gameTime);

        }

    }
}
