/*
 * Runs the main in-game screen. Each Update advances every heavy object and projectile of the
 * current galaxy, eases the camera look-at toward a pull target, ramps camera panning back in
 * after a fade and refreshes the ship's fuel and time gauges, then routes gamepad input. Draw
 * paints a background fade, the 3D continuum and disks, the visible sprites and a layered HUD. The
 * Flag_ bits in flags are shared by every method and decide what is paused, locked, blocked or
 * drawn. Input goes to the pause popup if there is one, else the modal info popup in
 * inventedPopup, else the controlled ship, else the popup list and central wheel menu. The info
 * popups opened by Tip, FirstTimeInvented and similar methods pause the game until their button
 * reaches ButtonClicked.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;
using System.Globalization;

namespace Relativity
{
    public class RelativityScreen : Screen
    {
        public const int NUM_BACKGROUNDS = 7;

        /// <summary>
        /// Bit values OR-ed into flags and tested by masking, so several states combine; for
        /// example, paused with the map shown is 2 | 32 = 34.
        /// </summary>
        public const int Flag_RenderContinuum = 1;
        public const int Flag_Paused = 2;
        public const int Flag_PopupTakingInput = 4;
        public const int Flag_LockLookAt = 8;
        public const int Flag_BlockSelection = 16;
        public const int Flag_RenderMap = 32;
        public const int Flag_BlockSelectedPull = 64;
        public const int Flag_BlockCameraMovement = 128;
        public const int Flag_SkipFrameAPress = 256;
        public const int Flag_NoLookDisk = 256;

        /// <summary>
        /// Object that the selection or launch disk is drawn on and whose planet HUD the wheel menu
        /// shows. UpdateUserInput replaces it on each connected frame with the object nearest the
        /// line of sight, unless Flag_LockLookAt is set.
        /// </summary>
        protected ObjectLink lookAtObject;
        public ObjectLink LookAtObject
        {
            get { return this.lookAtObject; }
            set { this.lookAtObject = value; }
        }

        /// <summary>
        /// The single modal info popup. While it is non-null, only the A button reaches it and Draw
        /// shows it in place of the normal HUD; ButtonClicked clears it.
        /// </summary>
        protected TextPopup inventedPopup;

        public TextPopup InventedPopup
        {
            get { return this.inventedPopup; }
            set { this.inventedPopup = value; }
        }
        /// <summary>
        /// Target that Update eases the camera look-at toward whenever no wheel-menu selection
        /// takes over the pull. Movement stops once the look-at is within cameraPullRange of the
        /// target.
        /// </summary>
        protected ObjectLink cameraPullObject;
        public ObjectLink CameraPullObject
        {
            get { return this.cameraPullObject; }
            set { this.cameraPullObject = value; }
        }
        protected float cameraPullRange;
        public float CameraPullRange
        {
            get { return this.cameraPullRange; }
            set { this.cameraPullRange = value; }
        }
        /// <summary>
        /// Ends of a doubly linked popup list. Only the head is given button and stick input, and
        /// Draw calls Render on the head alone.
        /// </summary>
        protected Popup popupListHead;
        protected Popup popupListTail;

        protected Popup centralWheelMenu;

        protected PauseMenuPopup pausePopup;
        

        /// <summary>
        /// Exist only while a ship is controlled; the ControlledShip setter creates or drops them.
        /// </summary>
        protected GaugePopup fuelGauge;
        protected GaugePopup timeGauge;

        public float BackgroundfadeLevel
        {
            get { return backgroundfadeLevel; }
            set { backgroundfadeLevel = value; }
        }
        public float BackgroundInLevel
        {
            get { return backgroundInLevel; }
            set { backgroundInLevel = value; }
        }
        protected Continuum continuum;
        public Continuum Continuum
        {
            get { return this.continuum; }
            set { this.continuum = value; }
        }
        protected ObjectLink controlledShip;
        public float CameraMovement
        {
            get { return this.cameraMovement; }
            set { this.cameraMovement = value; }
        }
        public float CameraFadeInTime
        {
            get { return this.cameraFadeInTime; }
            set { this.cameraFadeInTime = value; }
        }

        public float CameraCurrentFadeInTime
        {
            get { return this.cameraCurrentFadeInTime; }
            set { this.cameraCurrentFadeInTime = value; }
        }
        public Ship ControlledShip
        {
            get
            {
                if( this.controlledShip == null)
                    return null;

                return this.controlledShip.AsShip();
            }
            set
            {
                // Even a null ship is wrapped in a link, so controlledShip is non-null after any
                // assignment and other code can test controlledShip.Object directly.
                this.controlledShip = new ObjectLink(value);
                if (this.controlledShip.Object == null)
                {
                    // With no ship, panning is frozen at cameraMovement 0 and a 3-second fade-in
                    // is armed. Update then ramps movement back toward 1; for example, at 1.5 s
                    // into the fade it reads 1.5 / 3 = 0.5.
                    this.cameraPullObject = new ObjectLink(null);
                    this.fuelGauge = null;
                    this.timeGauge = null;
                    this.cameraMovement = 0;
                    this.cameraFadeInTime = 3.0f;                    
                }
                else
                {
                    // With a ship, the camera follows it to within 10 units and new gauges are
                    // built at fixed screen rectangles; Update fills in their levels each logic
                    // frame.
                    this.cameraPullObject = new ObjectLink(value);
                    this.cameraPullRange = 10.0f;                                        
                    this.fuelGauge = new GaugePopup();
                    this.fuelGauge.Title = "Fuel";
                    this.fuelGauge.Rectangle = new Rectangle( 1090, 80, 60, 200);

                    this.timeGauge = new GaugePopup();
                    this.timeGauge.Title = "Time";
                    this.timeGauge.Rectangle = new Rectangle(1000, 80, 60, 200);
                }
            }
        }
        protected float cameraMovement;
        protected float cameraFadeInTime;
        protected float cameraCurrentFadeInTime;

        protected float backgroundfadeLevel;
        protected float backgroundInLevel;
        public ImagePlayer BackgroundImagePlayer;

        protected int flags;
        public int Flags
        {
            get { return this.flags; }
            set { this.flags = value; }
        }

        protected Galaxy currentGalaxy;
        public Galaxy CurrentGalaxy
        {
            get { return this.currentGalaxy; }
            set { this.currentGalaxy = value; }
        }

        private ImagePlayer fadeImagePlayer;

        protected GalaxyMap galaxyMap = new GalaxyMap();             

        public Popup PopupListHead
        {
            get { return this.popupListHead; }
            set { this.popupListHead = value; }
        }

        public Popup PopupListTail
        {
            get { return this.popupListTail; }
            set { this.popupListTail = value; }
        }

        public Popup CentralWheelMenu
        {
            get { return this.centralWheelMenu; }
            set
            {
                // Side effects run only when an open wheel menu is closed and a flow controller
                // exists. The map is shown again and the look-at lock and selection block are
                // lifted on RelativityGame.MainScreen's flags. Code that assigns the field
                // directly skips all of this.
                if (value == null && this.centralWheelMenu != null && RelativityGame.CurrentFlowController != null)
                {
                    RelativityGame.CurrentFlowController.InventionPopOpen = false;
                    RelativityGame.MainScreen.Flags |= RelativityScreen.Flag_RenderMap;
                    RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_LockLookAt;
                    RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_BlockSelection;
                }
                this.centralWheelMenu = value;
                
            }
        }

        public PauseMenuPopup PausePopup
        {
            get { return this.pausePopup; }
            set { this.pausePopup = value; }
        }

        public GaugePopup FuelGauge
        {
            get { return this.fuelGauge; }
            set { this.fuelGauge = value; }
        }

        public GaugePopup TimeGauge
        {
            get { return this.timeGauge; }
            set { this.timeGauge = value; }
        }
         
        public RelativityScreen(Game game)
            : base(game)
        {
            this.continuum = new Continuum(game);
            backgroundfadeLevel = 0.0f;
            // Starts far below -1 so Update's fade-in stays inactive until something raises
            // BackgroundInLevel above -1.
            backgroundInLevel = -100.0f;
            Reset();
        }

        public void Reset()
        {
            this.BackgroundImagePlayer = null;
            this.flags = 0;
            this.cameraPullRange = 100.0f;
            this.LookAtObject = new ObjectLink(null);
            this.cameraPullObject = new ObjectLink(null);
            // The setter runs before the lines below. They override its cameraMovement of 0 and
            // 3-second fade with 1 and -1, so a reset screen pans at full speed with no fade-in.
            this.ControlledShip = null;
            this.cameraMovement = 1.0f;
            this.cameraFadeInTime = -1;
            this.cameraCurrentFadeInTime = 0;
            this.inventedPopup = null;
            RelativityGame.SoundManager.ResumeCommentry();
            this.inventedrenderPop = false;
            this.oneUpdate = false;
            backgroundInLevel = -100.0f;
        }

        public void SaveData(StreamWriter sw)
        {
            // Writes flags and three object indices; LoadData reads them back in this same order,
            // each from its own line.
            RelativityGame.Write(sw, this.flags);
            RelativityGame.Write(sw, this.lookAtObject.Index);
            RelativityGame.Write(sw, this.cameraPullObject.Index);
            RelativityGame.Write(sw, this.controlledShip.Index);
        }

        public void LoadData( StreamReader sr)
        {
            string line = sr.ReadLine();
            this.flags = Convert.ToInt32(line);

            line = sr.ReadLine();
            // The existing links are reused: only their indices are replaced, then FixLink
            // resolves each index to an object.
            this.lookAtObject.Index = Convert.ToInt32(line);
            this.lookAtObject.FixLink();

            line = sr.ReadLine();
            this.cameraPullObject.Index = Convert.ToInt32(line);
            this.cameraPullObject.FixLink();

            line = sr.ReadLine();
            this.controlledShip.Index = Convert.ToInt32(line);
            this.controlledShip.FixLink();

            if (this.controlledShip.Object != null)
            {
                // Going through the setter rebuilds the gauges and points cameraPullObject at the
                // ship, replacing the pull index just loaded.
                this.ControlledShip = this.controlledShip.AsShip();
            }
            else
            {
                // With no ship loaded, any saved look-at lock and selection block are cleared.
                this.flags &= ~RelativityScreen.Flag_LockLookAt;
                this.flags &= ~RelativityScreen.Flag_BlockSelection;
            }

            // Popups and the wheel menu are not saved, so they are discarded. Closing the wheel
            // through the property also resets the map and lock flags if a wheel was open.
            EmptyPopupList();
            this.CentralWheelMenu = null;
        }

        public Vector2 DrawMin()
        {
            // Lower corner of the culling box that Draw uses. The box is centred on the camera
            // look-at in the X/Z plane, with the continuum's grid extents padded by 1.1 sideways
            // and 1.3 upward; the Z value is compared with object Position.Y.
            return new Vector2(RelativityGame.Camera.CameraLookAt.X - Continuum.LEFT_GRIDSQUARES * this.continuum.GridSize * 1.1f, RelativityGame.Camera.CameraLookAt.Z - Continuum.UP_GRIDSQUARES * this.continuum.GridSize * 1.3f);
        }

        public Vector2 DrawMax()
        {
            // Upper corner of the same box, padded by 1.1 sideways and 1.2 downward.
            return new Vector2(RelativityGame.Camera.CameraLookAt.X + Continuum.RIGHT_GRIDSQUARES * this.continuum.GridSize * 1.1f, RelativityGame.Camera.CameraLookAt.Z + Continuum.DOWN_GRIDSQUARES * this.continuum.GridSize * 1.2f);
        }

        public override void Init()
        {
            this.continuum.Initialize();
        }

        public void DoFadeIn()
        {
            // The fade player joins the popup list, so it only draws while it is the list head.
            // Its timer is preset and one Update is run before the first frame draws it.
            fadeImagePlayer = new ImagePlayer("FrontMenu/FadeInPics", this, 0);
            AddPopup(fadeImagePlayer);
            fadeImagePlayer.timer = 1.4f;
            fadeImagePlayer.Update();
        }

        public void DoStarFadeIn()
        {
            fadeImagePlayer = new ImagePlayer("FrontMenu/StarFadeInPics", this, 0);
            AddPopup(fadeImagePlayer);
            fadeImagePlayer.timer = 1.4f;
            fadeImagePlayer.Update();
        }

        public void AddPopup(Popup newPop)
        {
            // Appends at the tail. NextPopup of newPop is never set here, so a popup should arrive
            // with empty links, as EmptyPopupList leaves them.
            if (this.popupListHead == null)
            {
                this.popupListHead = newPop;
                this.popupListTail = newPop;
            }
            else
            {
                this.popupListTail.NextPopup = newPop;
                newPop.PreviousPopup = this.popupListTail;
                this.popupListTail = newPop;
            }
        }
        public void RemovePopup(Popup remPop)
        {
            // Unlinks remPop by moving head or tail past it and joining its neighbours. The
            // popup's own Next and Previous links are left unchanged.
            if (this.popupListHead == remPop)
            {
                this.popupListHead = remPop.NextPopup;
            }
            if (this.popupListTail == remPop)
            {
                this.popupListTail = remPop.PreviousPopup;
            }
            if (remPop.NextPopup != null)
            {
                remPop.NextPopup.PreviousPopup = remPop.PreviousPopup;
            }
            if (remPop.PreviousPopup != null)
            {
                remPop.PreviousPopup.NextPopup = remPop.NextPopup;
            }

        }

        public void ClearAllMenus()
        {
            EmptyPopupList();
            this.CentralWheelMenu = null;
            this.flags &= ~RelativityScreen.Flag_LockLookAt;
            this.flags &= ~RelativityScreen.Flag_BlockSelection;
        }

        public void EmptyPopupList()
        {
            // Clears every node's links while walking, so a popup added again later does not carry
            // stale neighbours into the list.
            Popup iter = this.popupListHead;
            while (iter != null)
            {
                Popup next = iter.NextPopup;
                iter.PreviousPopup = null;
                iter.NextPopup = null;
                iter = next;
            }
            this.popupListHead = null;
            this.popupListTail = null;
        }

        public void LaunchShip(Ship ship)
        {
            // Assumes the ship is docked; DockedWith supplies the planet whose population pays for
            // a player ship.
            PlayerPlanet pp = ship.DockedWith.PlayerPlanet;
            //might run out of colonists or ships
            if (ship.ShipType == Ship.ShipType_PlayerShip)
            {
                // A player ship costs 100 population and needs more than 110 to launch. For
                // example, 150 becomes 50, while 110 is refused with a voice cue and the ship
                // stays docked.
                if (pp.Population > 110.0f)
                {
                    pp.Population -= 100;
                }
                else
                {
                    RelativityGame.SoundManager.RequestVoice(SoundManager.VOICE_NOTENOUGH);
                    return;
                }
            }

            //override the default position to get it exactly lined up with the planet
            ship.Position = ship.DockedWith.Position;

            pp.UpdateShipLevels(ship);

            ship.Launched();
            // Assigns the field directly, so the CentralWheelMenu setter's flag and
            // flow-controller changes do not run here.
            this.centralWheelMenu = null;
            this.ControlledShip = ship;
            // put walls up to stop mouse selection
            RelativityGame.MainScreen.Flags |= Flag_BlockSelection;
            RelativityGame.CurrentFlowController.ShipUnderControl(ship);
        }

        public override void LoadRelativityContent()
        {
            this.continuum.LoadRelativityContent();
        }

        public override void ButtonClicked(int button, Messenger clicker)
        {
            switch (button)
            {
                case 0:
                    // Case 0 comes from the continue button that the popup methods create. It
                    // closes the info popup and hands control back to the flow controller, or to
                    // the front end when there is none, then unpauses.
                    if (inventedPopup != null)
                    {
                        inventedPopup = null;

                        if (RelativityGame.CurrentFlowController != null)
                        {
                            RelativityGame.CurrentFlowController.DoCloseInventPopup();
                        }
                        else
                        {
                            RelativityGame.TheGame.GotoFrontEnd();
                        }

                        this.flags &= ~Flag_Paused;
                        // Also ends any popup-list rendering and the single paused update that
                        // AddInfoPausePopup may have enabled.
                        inventedrenderPop = false;
                        oneUpdate = false;
                    }
                    break;

                
            }
        }

        public void Tip(int num)
        {            
            this.inventedPopup = new TextPopup();

            RelativityGame.SoundManager.PauseCommentry();

            inventedPopup.SetNumberOfLines(30);
            inventedPopup.SetCentreAndMargin(70, 45);

            // The number is appended after a fixed 0; for example, num 3 reads
            // content/Introduction/tip03.txt.
            string path = "content/Introduction/tip0" + num + ".txt";
            float tdisp = 1.0f;
            using (StreamReader sr = new StreamReader(path))
            {
                string line = sr.ReadLine();
                // The file's first line holds the button delay and is parsed with the invariant
                // culture, so "1.5" reads the same on any locale.
                tdisp = (float)Convert.ToDouble(line, CultureInfo.InvariantCulture);                
            }
            
            inventedPopup.AddTextFrom( path, 0, 1, true);
            inventedPopup.LineFlags[0] |= TextPopup.TextLineFlag_Title;
            
            this.flags |= RelativityScreen.Flag_Paused;

            // The continue button reports to this screen, where ButtonClicked case 0 closes the
            // popup and unpauses; its Timer is set to the delay read from the file.
            Button cont = new Button(inventedPopup);
            inventedPopup.AddButton(cont);
            cont.Position = new Vector2(610, 590);
            cont.Timer = tdisp;
            cont.MessageTo = this;
        }

        public void FirstTimeInvented(int idx)
        {
            this.inventedPopup = new TextPopup();

            RelativityGame.SoundManager.PauseCommentry();

            inventedPopup.SetNumberOfLines(30);
            inventedPopup.SetCentreAndMargin(70, 45);

            string path = "content/Inventions/InventedText0" + idx + ".txt";
            // Indices up to 9 get a leading zero and larger ones do not; for example, 5 reads
            // InventedText05.txt and 12 reads InventedText12.txt.
            if (idx > 9 )
            {
                path = "content/Inventions/InventedText" + idx + ".txt";
            }

            float tdisp = 1.0f;
            using (StreamReader sr = new StreamReader(path))
            {
                string line = sr.ReadLine();
                tdisp = (float)Convert.ToDouble(line, CultureInfo.InvariantCulture);
            }
            
            inventedPopup.AddTextFrom( path, 0, 1, true);
            inventedPopup.LineFlags[0] |= TextPopup.TextLineFlag_Title;
            
            this.flags |= RelativityScreen.Flag_Paused;

            Button cont = new Button(inventedPopup);
            inventedPopup.AddButton(cont);
            cont.Position = new Vector2(610, 590);
            cont.Timer = tdisp;
            cont.MessageTo = this;
           
        }

        public void ShowLevelInfo(int level, string levelName, float timeToShow)
        {            
            this.inventedPopup = new StartMapPopup( level, levelName);

            RelativityGame.SoundManager.StopCommentry();
            // The intro played is 80 plus the level, so level 2 plays 82. Commentary is stopped
            // here rather than paused.
            RelativityGame.SoundManager.PlayIntro(80 + level);
            RelativityGame.SoundManager.ChangeVolume(0.1f);

            this.flags |= RelativityScreen.Flag_Paused;

            Button cont = new Button(inventedPopup);
            inventedPopup.AddButton(cont);
            cont.Position = new Vector2(1130, 270);
            cont.Timer = timeToShow;
            cont.MessageTo = this;
        }

        public void AddInfoPausePopup(string text, int xmargin, int ymargin, float delay, bool inv)
        {
            this.inventedPopup = new TextPopup();

            RelativityGame.SoundManager.PauseCommentry();

            inventedPopup.SetNumberOfLines(30);
            inventedPopup.SetCentreAndMargin(xmargin, ymargin);

            
            inventedPopup.AddText(text, 0);
            // The first seven lines are flagged as titles. This relies on LineFlags having at
            // least seven entries, which the 30 lines set above provide.
            for (int i = 0; i < 7; i++)
            {
                inventedPopup.LineFlags[i] |= TextPopup.TextLineFlag_Title;
            }

            this.flags |= RelativityScreen.Flag_Paused;

            Button cont = new Button(inventedPopup);
            inventedPopup.AddButton(cont);
            // The button sits a fixed distance above the bottom margin of a 720-pixel-high screen;
            // with ymargin 45 it lands at y = 720 - 45 - 80 = 595.
            cont.Position = new Vector2(610, 720-ymargin - 80);
            cont.Timer = delay;
            cont.MessageTo = this;
            // When inv is true, the popup list stays drawn beneath this popup and Update runs
            // exactly one logic step while paused.
            inventedrenderPop = inv;
            oneUpdate = inv;
        }

        public void FirstTimeBuilt(int idx)
        {            
            this.inventedPopup = new TextPopup();

            RelativityGame.SoundManager.PauseCommentry();

            inventedPopup.SetNumberOfLines(30);
            inventedPopup.SetCentreAndMargin(70, 45);


            // Same numbering rule as FirstTimeInvented: BuildText05.txt for 5 and BuildText12.txt
            // for 12.
            string path = "content/Inventions/BuildText0" + idx + ".txt";
            if (idx > 9)
            {
                path = "content/Inventions/BuildText" + idx + ".txt";
            }

            float tdisp = 1.0f;
            using (StreamReader sr = new StreamReader(path))
            {
                string line = sr.ReadLine();
                tdisp = (float)Convert.ToDouble(line, CultureInfo.InvariantCulture);
            }
            
            inventedPopup.AddTextFrom( path, 0, 1, true);
            inventedPopup.LineFlags[0] |= TextPopup.TextLineFlag_Title;
            
            this.flags |= RelativityScreen.Flag_Paused;

            Button cont = new Button(inventedPopup);
            inventedPopup.AddButton(cont);
            cont.Position = new Vector2(610, 590);
            cont.Timer = tdisp;
            cont.MessageTo = this;
           
        }

        public void DoBackGroundImages()
        {
            // 1 to 7
            int i = RelativityGame.GeneralRandom.Next(1, 8);

            // Next(1, 8) yields 1 to 7. A new background starts only when there is no player or
            // the current player's timer has reached zero or below; the random number is drawn
            // even when this returns early.
            if (RelativityGame.MainScreen.BackgroundImagePlayer != null && RelativityGame.MainScreen.BackgroundImagePlayer.timer > 0)
            {
                return;
            }

            // In trial mode a roll of 7 becomes 8.
            if (Guide.IsTrialMode && i > 6)
                i = 8;
            
            // Replaces the player on RelativityGame.MainScreen, not necessarily on this instance.
            RelativityGame.MainScreen.BackgroundImagePlayer = new ImagePlayer("Back", this, i );

        }

        public override void PlanetSelected(Planet planet, int selFlags)
        {
            if (planet != null)
            {
                // Selecting a planet locks the look-at on it and opens a new wheel menu by direct
                // field assignment, bypassing the property setter.
                this.lookAtObject = new ObjectLink(planet);
                this.flags |= RelativityScreen.Flag_LockLookAt;
                this.centralWheelMenu = new CentralWheelPopup();
                // Bit 0 of selFlags decides whether the camera may be pulled to the selection:
                // clear blocks the pull, set allows it.
                if ((selFlags & 1) == 0)
                    this.flags |= Flag_BlockSelectedPull;
                else
                    this.flags &= ~Flag_BlockSelectedPull;
            }
            else
            {
                this.flags &= ~RelativityScreen.Flag_LockLookAt;
                this.lookAtObject = new ObjectLink(null);
                // Clears the field directly, so the setter's flag restoration does not run on
                // deselection.
                this.centralWheelMenu = null;
            }
            // Bit 0 also closes the selection screen. The popup list is emptied, the map is shown,
            // selection and pull blocks are lifted and camera panning fades back in over 2 seconds
            // through Update.
            if ((selFlags & 1) != 0)
            {
                this.EmptyPopupList();
                this.flags |= Flag_RenderMap;
                this.flags &= ~RelativityScreen.Flag_BlockSelection;
                this.flags &= ~RelativityScreen.Flag_BlockSelectedPull;

                this.cameraFadeInTime = 2.0f;

                RelativityGame.CurrentFlowController.PlanetSelectClosed();
            }
        }

        private void UpdateUserInput(GameTime gameTime, Game game)
        {
            // Nothing here runs without a connected pad, including camera clamping and look-at
            // picking.
            if (XInputHelper.GamePads[RelativityGame.ControllerIdx].IsConnected())
            {
                // Stick values are scaled by cameraMovement, so panning follows the fade-in ramp.
                // The Y axis is negated because pushing up moves toward negative Z. For example,
                // full left-stick X at movement 1 gives 2, then 5 units per frame after the 2.5
                // factor.
                float xMove = this.cameraMovement * 2.0f*  XInputHelper.GamePads[RelativityGame.ControllerIdx].ThumbStickLeftX;
                float yMove = this.cameraMovement * -2.0f * XInputHelper.GamePads[RelativityGame.ControllerIdx].ThumbStickLeftY;

                // Free panning is allowed only when unpaused, not blocked, with no controlled ship
                // and no wheel menu open.
                if ((this.flags & RelativityScreen.Flag_Paused) == 0
                    && (this.flags & RelativityScreen.Flag_BlockCameraMovement) == 0 
                    && this.controlledShip.Object == null 
                    && this.centralWheelMenu == null)
                {
                    RelativityGame.Camera.CameraLookAt += new Vector3(xMove * 2.5f, 0.0f, yMove * 2.5f);
                }
                // The look-at is clamped 10 units inside the galaxy corners every frame, including
                // after a camera pull, and the corners' Y is compared with the camera's Z.
                Vector3 cameraLook = RelativityGame.Camera.CameraLookAt;

                // constrain camera lookat seen
                if (cameraLook.X < RelativityGame.MainScreen.CurrentGalaxy.TopCorner.X + 10)
                    cameraLook.X = RelativityGame.MainScreen.CurrentGalaxy.TopCorner.X + 10;
                if (cameraLook.Z < RelativityGame.MainScreen.CurrentGalaxy.TopCorner.Y + 10)
                    cameraLook.Z = RelativityGame.MainScreen.CurrentGalaxy.TopCorner.Y + 10;
                if (cameraLook.X > RelativityGame.MainScreen.CurrentGalaxy.BottomCorner.X - 10)
                    cameraLook.X = RelativityGame.MainScreen.CurrentGalaxy.BottomCorner.X - 10;
                if (cameraLook.Z > RelativityGame.MainScreen.CurrentGalaxy.BottomCorner.Y - 10)
                    cameraLook.Z = RelativityGame.MainScreen.CurrentGalaxy.BottomCorner.Y - 10;

                
                RelativityGame.Camera.CameraLookAt = cameraLook;

                // The camera sits 45 up and 55 back from its look-at. View and projection are
                // rebuilt every frame with a 45-degree field of view and near and far planes of 1
                // and 10000.
                RelativityGame.Camera.CameraPosition = RelativityGame.Camera.CameraLookAt + new Vector3(0, 45, 55);
                RelativityGame.Camera.CameraViewMatrix = Matrix.CreateLookAt(RelativityGame.Camera.CameraPosition, RelativityGame.Camera.CameraLookAt, Vector3.Up);
                RelativityGame.Camera.CameraProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), RelativityGame.Device.Viewport.AspectRatio, 1.0f, 10000.0f);

                

                Vector3 camPos = RelativityGame.Camera.CameraPosition;
                Vector3 directionOfLook = RelativityGame.Camera.CameraLookAt - RelativityGame.Camera.CameraPosition;

                directionOfLook.Normalize();

                // Starting distance that any real object distance beats. If no object carries
                // Flag_LookAt, lookAtObject keeps its previous value.
                float cd = 1e+10f;

                if ((this.flags & Flag_LockLookAt) == 0)
                {
                    // iterate over all objects to find the one nearest the line of sight
                    for (Object iter = this.currentGalaxy.HeavyObjectListHead; iter != null; iter = iter.Next)
                    {
                        // Only objects flagged as look-at candidates compete, and the one with the
                        // smallest FindDistance from the sight ray wins.
                        if ((iter.ObjectFlags & Object.Flag_LookAt) != 0)
                        {
                            float innerD = iter.FindDistance(camPos, directionOfLook);

                            if (innerD < cd)
                            {
                                cd = innerD;
                                this.lookAtObject = new ObjectLink(iter);
                            }
                        }
                    }


                }

                // The pause popup takes all stick and button input. A, Start and B map to codes 0,
                // 4 and 3.
                if (this.pausePopup != null)
                {
                    this.pausePopup.PassThumbStick(XInputHelper.GamePads[RelativityGame.ControllerIdx].ThumbStickLeftX, XInputHelper.GamePads[RelativityGame.ControllerIdx].ThumbStickLeftY, false, gameTime);
                    this.pausePopup.PassThumbStick(XInputHelper.GamePads[RelativityGame.ControllerIdx].ThumbStickRightX, XInputHelper.GamePads[RelativityGame.ControllerIdx].ThumbStickRightY, true, gameTime);
                    if (XInputHelper.GamePads[RelativityGame.ControllerIdx].APressed)
                        this.pausePopup.PassButtonPress(0, gameTime);
                    if (XInputHelper.GamePads[RelativityGame.ControllerIdx].StartPressed)
                        this.pausePopup.PassButtonPress(4, gameTime);
                    if (XInputHelper.GamePads[RelativityGame.ControllerIdx].BPressed)
                        this.pausePopup.PassButtonPress(3, gameTime);

                }
                else
                    if (this.inventedPopup != null)
                    {
                        // While an info popup is open, only A is passed on, as code 0, which its
                        // continue button uses.
                        if (XInputHelper.GamePads[RelativityGame.ControllerIdx].APressed)
                            this.inventedPopup.PassButtonPress(0, gameTime);
                    }
                    else
                    {

                        // These shortcuts form an else-if chain, so at most one fires per frame,
                        // checked in this order. Each needs a flow controller, and any of them
                        // suppresses ship and menu input for that frame.
                        if (XInputHelper.GamePads[RelativityGame.ControllerIdx].StartPressed
                            && RelativityGame.CurrentFlowController != null)
                        {
                            RelativityGame.CurrentFlowController.StartPressed();
                        }
                        else
                            if (XInputHelper.GamePads[RelativityGame.ControllerIdx].BackPressed
                                && RelativityGame.CurrentFlowController != null)
                            {

                                RelativityGame.CurrentFlowController.BackPressed();
                            }
                            else
                                if (XInputHelper.GamePads[RelativityGame.ControllerIdx].LeftTriggerPressed
                                    && RelativityGame.CurrentFlowController != null)
                                {
                                    RelativityGame.MainScreen.Continuum.PrevColour();
                                }
                                else
                                    if (XInputHelper.GamePads[RelativityGame.ControllerIdx].RightTriggerPressed
                                        && RelativityGame.CurrentFlowController != null)
                                    {
                                        RelativityGame.MainScreen.Continuum.NextColour();
                                    }
                                    else
                                        if (XInputHelper.GamePads[RelativityGame.ControllerIdx].LeftShoulderPressed
                                            && RelativityGame.CurrentFlowController != null)
                                        {
                                            DoBackGroundImages();
                                        }
                                        else
                                            if (XInputHelper.GamePads[RelativityGame.ControllerIdx].RightShoulderPressed
                                                && RelativityGame.CurrentFlowController != null)
                                            {
                                                DoBackGroundImages();
                                            }
                                            else
                                                if (this.controlledShip.Object != null)
                                                {
                                                    // The ship gets both sticks and its button codes (A
                                                    // 0, B 3, Y 5, X 7). The link is checked again
                                                    // before each later call, so nothing more is passed
                                                    // once it no longer holds an object.
                                                    this.controlledShip.Object.PassThumbStick(XInputHelper.GamePads[RelativityGame.ControllerIdx].ThumbStickLeftX, XInputHelper.GamePads[RelativityGame.ControllerIdx].ThumbStickLeftY, false, gameTime);
                                                    if (this.controlledShip.Object != null)
                                                    {
                                                        this.controlledShip.Object.PassThumbStick(XInputHelper.GamePads[RelativityGame.ControllerIdx].ThumbStickRightX, XInputHelper.GamePads[RelativityGame.ControllerIdx].ThumbStickRightY, true, gameTime);
                                                    }
                                                    if (XInputHelper.GamePads[RelativityGame.ControllerIdx].APressed && this.controlledShip.Object != null)
                                                        this.controlledShip.Object.PassButtonPress(0, gameTime);
                                                    if (XInputHelper.GamePads[RelativityGame.ControllerIdx].BPressed && this.controlledShip.Object != null)
                                                        this.controlledShip.Object.PassButtonPress(3, gameTime);
                                                    if (XInputHelper.GamePads[RelativityGame.ControllerIdx].YPressed && this.controlledShip.Object != null)
                                                        this.controlledShip.Object.PassButtonPress(5, gameTime);

                                                    if (XInputHelper.GamePads[RelativityGame.ControllerIdx].XPressed && this.controlledShip.Object != null)
                                                        this.controlledShip.Object.PassButtonPress(7, gameTime);


                                                }
                                                else
                                                {
                                                    if (XInputHelper.GamePads[RelativityGame.ControllerIdx].APressed)
                                                    {
                                                        if (this.popupListHead != null)
                                                        {
                                                            // Flag_SkipFrameAPress is raised only when the head
                                                            // popup declines the press and is cleared after the
                                                            // wheel menu has had its turn. Anything reading
                                                            // flags while the wheel menu handles this press
                                                            // therefore sees it set.
                                                            if (!this.popupListHead.PassButtonPress(0, gameTime))
                                                                this.flags |= Flag_SkipFrameAPress;
                                                        }
                                                        // The wheel menu takes no input while
                                                        // Flag_BlockSelection is set.
                                                        if (this.centralWheelMenu != null && (this.flags & Flag_BlockSelection) == 0)
                                                        {
                                                            this.centralWheelMenu.PassButtonPress(0, gameTime);
                                                        }
                                                        if ((this.flags & Flag_SkipFrameAPress) != 0)
                                                            this.flags &= ~Flag_SkipFrameAPress;
                                                    }

                                                    if (XInputHelper.GamePads[RelativityGame.ControllerIdx].BPressed)
                                                    {
                                                        if (this.popupListHead != null)
                                                        {
                                                            this.popupListHead.PassButtonPress(3, gameTime);
                                                        }
                                                        if (this.centralWheelMenu != null && (this.flags & Flag_BlockSelection) == 0)
                                                        {
                                                            this.centralWheelMenu.PassButtonPress(3, gameTime);
                                                        }
                                                    }
                                                    if (XInputHelper.GamePads[RelativityGame.ControllerIdx].YPressed)
                                                    {
                                                        if (this.popupListHead != null)
                                                        {
                                                            this.popupListHead.PassButtonPress(5, gameTime);
                                                        }
                                                        if (this.centralWheelMenu != null && (this.flags & Flag_BlockSelection) == 0)
                                                        {
                                                            this.centralWheelMenu.PassButtonPress(5, gameTime);
                                                        }
                                                    }
                                                    // Both sticks go to the head popup and to the
                                                    // unblocked wheel menu, with the last argument
                                                    // marking the right stick.
                                                    if (this.popupListHead != null)
                                                    {
                                                        this.popupListHead.PassThumbStick(XInputHelper.GamePads[RelativityGame.ControllerIdx].ThumbStickLeftX, XInputHelper.GamePads[RelativityGame.ControllerIdx].ThumbStickLeftY, false, gameTime);
                                                        this.popupListHead.PassThumbStick(XInputHelper.GamePads[RelativityGame.ControllerIdx].ThumbStickRightX, XInputHelper.GamePads[RelativityGame.ControllerIdx].ThumbStickRightY, true, gameTime);
                                                    }
                                                    if (this.centralWheelMenu != null && (this.flags & Flag_BlockSelection) == 0)
                                                    {
                                                        this.centralWheelMenu.PassThumbStick(XInputHelper.GamePads[RelativityGame.ControllerIdx].ThumbStickLeftX, XInputHelper.GamePads[RelativityGame.ControllerIdx].ThumbStickLeftY, false, gameTime);
                                                        this.centralWheelMenu.PassThumbStick(XInputHelper.GamePads[RelativityGame.ControllerIdx].ThumbStickRightX, XInputHelper.GamePads[RelativityGame.ControllerIdx].ThumbStickRightY, true, gameTime);
                                                    }
                                                } //end else

                    } // end of inventedPopup else

            } //end if is connected
            
        }

        public void OpenPlanetNavigateMenu()
        {
            EmptyPopupList();
            // Closing the wheel through the property first resets the map and lock flags. The flag
            // lines below then overwrite them: the map is hidden, the look-at locked and selection
            // blocked.
            this.CentralWheelMenu = null;
            // The list is replaced by a single planet-selection popup, which becomes both head and
            // tail.
            this.popupListHead = new PlanetSelectionPopup(10, this);
            this.popupListTail = this.popupListHead;
            this.popupListHead.SetCentreAndMargin(200, 130);

            this.flags &= ~Flag_RenderMap;                                        
            this.flags |= Flag_LockLookAt;
            this.flags |= Flag_BlockSelection;
            // Panning is frozen with no fade-in armed, because Update only ramps movement when
            // cameraFadeInTime is positive.
            this.cameraMovement = 0.0f;
            this.cameraFadeInTime = -1;
        }

        /// <summary>
        /// inventedrenderPop keeps the popup list drawn under an info popup. oneUpdate permits one
        /// logic step while paused; both are set by AddInfoPausePopup.
        /// </summary>
        protected bool inventedrenderPop = false;
        protected bool oneUpdate = false;

        public override bool Update(GameTime gameTime, Game game)
        {
            float et = (float)gameTime.ElapsedGameTime.TotalSeconds;
            if ((this.flags & RelativityScreen.Flag_RenderContinuum) != 0)
            {
                // Fades run only while the continuum is rendered, at 0.4 per second. The fade-out
                // level may end slightly below 0, which Draw treats as off.
                if (backgroundfadeLevel > 0.0f)
                {
                    backgroundfadeLevel -= et * 0.4f;
                }

                // The fade-in starts once the level is raised above -1 and caps at 1; from 0 it
                // reaches 1 after 2.5 seconds.
                if (backgroundInLevel > -1.0f)
                {
                    if (backgroundInLevel < 1.0f)
                        backgroundInLevel += et * 0.4f;
                    else
                        backgroundInLevel = 1.0f;
                }
            }

            #region Game Logic
            // Logic runs when unpaused with a connected pad, or once while paused if oneUpdate was
            // set. oneUpdate is cleared straight away so the paused step happens only once.
            if (((this.flags & RelativityScreen.Flag_Paused) == 0 && XInputHelper.GamePads[RelativityGame.ControllerIdx].IsConnected())
                || ((this.flags & RelativityScreen.Flag_Paused) != 0 && oneUpdate))
            {
                oneUpdate = false;

                // Reset to 1000 before the objects update each logic step; UpdateBattleNoise below
                // runs every frame regardless.
                RelativityGame.SoundManager.NearestBattle = 1000;

                for (Object iter = this.CurrentGalaxy.HeavyObjectListHead; iter != null; iter = iter.Next)
                {
                    // Every object and projectile updates against the full heavy-object list,
                    // objects first.
                    iter.Update(this.CurrentGalaxy.HeavyObjectListHead, gameTime);
                }

                for (Projectile iter = this.CurrentGalaxy.ProjectileListHead; iter != null; iter = iter.Next)
                {
                    iter.Update(this.CurrentGalaxy.HeavyObjectListHead, gameTime);
                }

                Object pullObject = null;
                float aRange = this.cameraPullRange;
                bool shipPull = false;
                // An open wheel menu with a look-at object takes over the pull: it pulls to within
                // 10 units at triple speed unless Flag_BlockSelectedPull is set, in which case
                // nothing pulls at all. Otherwise cameraPullObject is used with cameraPullRange.
                if (this.centralWheelMenu != null && this.lookAtObject.Object != null)
                {
                    if ((this.flags & RelativityScreen.Flag_BlockSelectedPull) == 0)
                    {
                        pullObject = this.lookAtObject.Object;
                        aRange = 10;
                        shipPull = true;
                    }

                }
                else
                {

                    pullObject = this.cameraPullObject.Object;
                }

                if (pullObject != null)
                {
                    // move lookAt towards the selected targetObject
                    if (this.controlledShip.Object != null)
                    {
                        shipPull = true;
                    }
                    Vector3 lookAt = RelativityGame.Camera.CameraLookAt;
                    // A 2D position maps to X and Z, with the target 25 units further along Z than
                    // the object.
                    Vector3 target = new Vector3(pullObject.Position.X, 0, pullObject.Position.Y + 25);

                    Vector3 directionOfExtend = target - lookAt;

                    // Step size is 90 units per second, tripled for ship or selection pulls; at 60
                    // fps that is 1.5 or 4.5 units per frame.
                    float mag = 90.0f * et;

                    if (shipPull)
                        mag *= 3.0f;


                    float distance = directionOfExtend.Length();
                    // Only the distance beyond the range is closed, capped at one step. For
                    // example, a distance of 30 with range 10 would close 20 but moves only 1.5 at
                    // 60 fps.
                    if (distance > aRange)
                    {
                        float passDist = distance - aRange;

                        if (passDist > mag)
                            passDist = mag;

                        directionOfExtend.Normalize();

                        lookAt = lookAt + passDist * directionOfExtend;
                        RelativityGame.Camera.CameraLookAt = lookAt;
                        // A far ship pull snaps almost all the way. At distance 500 with a 4.5
                        // step, the look-at ends 150 - 4.5 = 145.5 units from the target.
                        if (shipPull && distance > 200)
                            RelativityGame.Camera.CameraLookAt = lookAt + ((distance - 150) * (directionOfExtend));

                    }

                }

                // Ramps cameraMovement as elapsed over total fade time. When the ratio reaches 1,
                // movement is set to 1 and the fade is disarmed with -1.
                if (this.cameraFadeInTime > 0.0f)
                {
                    float cfIn = this.cameraCurrentFadeInTime / this.cameraFadeInTime;
                    if (cfIn < 1.0f)
                    {
                        this.cameraMovement = cfIn;
                        this.cameraCurrentFadeInTime += et;
                    }
                    else
                    {
                        this.cameraCurrentFadeInTime = 0.0f;
                        this.cameraFadeInTime = -1.0f;
                        this.cameraMovement = 1.0f;
                    }
                }

                // Gauges mirror the ship each logic step, and the time gauge's colour follows the
                // ship's Gamma.
                if (this.controlledShip.Object != null)
                {
                    if (fuelGauge != null)
                    {
                        this.fuelGauge.MaxLevel = this.controlledShip.AsShip().FuelCapacity;
                        this.fuelGauge.CurrentLevel = this.controlledShip.AsShip().Fuel;
                    }
                    if (this.timeGauge != null)
                    {
                        this.timeGauge.MaxLevel = this.controlledShip.AsShip().TimeSpan;
                        this.timeGauge.CurrentLevel = this.controlledShip.AsShip().TimeRemaining;
                        this.timeGauge.GaugeColor = RelativityGame.GetTimeColourFromGamma(this.controlledShip.AsShip().Gamma);
                    
                    }
                }

            } //end if gameloic

            RelativityGame.SoundManager.UpdateBattleNoise();

            if (pausePopup != null)
                pausePopup.Update();

            #endregion

            // Input state is refreshed before UpdateUserInput reads it, so presses are handled in
            // the same frame.
            XInputHelper.Update(game);

            UpdateUserInput(gameTime, game);

            return false;
        }

        

        public override void Draw(GameTime gameTime)
        {
            // The first sprite pass draws 2D backdrops, and it must end before the 3D continuum
            // renders.
            this.batch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);

            if (backgroundfadeLevel > 0.0f || backgroundInLevel > 0.0f)
            {
                float back = backgroundfadeLevel;
                if (backgroundInLevel > back)
                    back = backgroundInLevel;

                // Uses the larger of the two fade levels as opacity over a 1280x720 blank; for
                // example, 0.5 gives an alpha of 127.
                byte alpha = (byte)(back * 255);
                Rectangle blankRect = new Rectangle(0, 0, 1280, 720);
                this.batch.Draw(RelativityGame.FrontEndBlank, blankRect, new Color(255, 255, 255, (int)alpha));

            }

            if (this.BackgroundImagePlayer != null)
            {
                this.BackgroundImagePlayer.Render(this.batch, gameTime);
            }

            this.batch.End();

            #region draw 3d
            // Draws the deformer
            if ((this.flags & RelativityScreen.Flag_RenderContinuum) != 0)
            {
                this.continuum.Render(gameTime, this.CurrentGalaxy.HeavyObjectListHead);
            }

            // The selection disk shows only when no ship is controlled and the flow controller's
            // GetFrom() is not 4.
            if (RelativityGame.CurrentFlowController != null && RelativityGame.CurrentFlowController.GetFrom() != 4 && this.controlledShip.Object == null && (LookAtObject.Object != null)  )
            {
                LookAtObject.Object.RenderSelectedDisk();
            }
            // The launch disk shows while the controlled ship is still docked.
            if (this.controlledShip.Object != null && this.controlledShip.AsShip().DockedWith != null && (LookAtObject.Object != null))
            {
                this.LookAtObject.Object.RenderLaunchDisk();
            }
            RelativityGame.BoosterParticles.Render(gameTime);

            #endregion

            #region draw Sprite Batch

            this.batch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);

            Vector2 min = RelativityGame.MainScreen.DrawMin();
            Vector2 max = RelativityGame.MainScreen.DrawMax();

            // draw objects
            for (Object iter = this.CurrentGalaxy.HeavyObjectListHead; iter != null; iter = iter.Next)
            {
                // Objects and projectiles outside the DrawMin and DrawMax box are not rendered.
                if (iter.Position.X > min.X && iter.Position.X < max.X && iter.Position.Y > min.Y && iter.Position.Y < max.Y)
                    iter.Render();
            }

            //to draw projectiles
            for (Projectile iter = this.CurrentGalaxy.ProjectileListHead; iter != null; iter = iter.Next)
            {
                if (iter.Position.X > min.X && iter.Position.X < max.X && iter.Position.Y > min.Y && iter.Position.Y < max.Y)
                    iter.RenderLineProjectile();
            }

            RelativityGame.ExplosionParticles.Render(gameTime);

            RelativityGame.HabitableParticles.Render(gameTime);
            // draw galaxy map
            if ((this.flags & RelativityScreen.Flag_RenderMap) != 0)
            {
                galaxyMap.RenderGalaxyMap(this.batch, gameTime, this.currentGalaxy, false);
            }

            // HUD layering: the pause popup hides everything else, and an info popup hides the
            // wheel menu, the ship HUD and the flow controller HUD.
            if (this.pausePopup == null)
            {
                if (this.inventedPopup == null)
                {


                    if (this.centralWheelMenu != null)
                    {
                        this.centralWheelMenu.Render(this.batch, gameTime);
                        Object o = RelativityGame.MainScreen.LookAtObject.Object;
                        if (o != null)
                        {
                            if (o.Type == ObjectType.Planet)
                            {
                                
                                Planet aPlanet = ((Planet)o);
                                if (aPlanet.PlayerPlanet != null)
                                {
                                    aPlanet.PlayerPlanet.RenderSelectedHUD(this.batch, gameTime);
                                }


                            }
                        }
                    }

                    if (this.controlledShip.Object != null)
                    {
                        this.controlledShip.AsShip().RenderSelectedHUD(this.batch, gameTime);
                    }

                    // draws the fuel, the invented, etc...
                    if (RelativityGame.CurrentFlowController != null)
                    {
                        RelativityGame.CurrentFlowController.RenderHUD(this.batch, gameTime);
                    }

                    // render invention pops
                    if (this.popupListHead != null)
                    {
                        this.popupListHead.Render(this.batch, gameTime);
                    }
                }
                else
                {
                    // The popup list is drawn under the info popup only when AddInfoPausePopup
                    // asked for it with inv true.
                    if (inventedrenderPop && this.popupListHead != null)
                        this.popupListHead.Render(this.batch, gameTime);
                    inventedPopup.Render(this.batch, gameTime);
                }
            }
            else
            {
                this.pausePopup.Render(this.batch, gameTime);
            }

            this.batch.End();
            #endregion

        }

    }
}
