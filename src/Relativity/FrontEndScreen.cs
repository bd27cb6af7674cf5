/*
 * Runs the front-end menu as a screen that moves through a set of phases driven by float fields.
 * An optional logo sequence comes first, then the menu fades in, then it takes pad input, and
 * finally it fades out before acting on the chosen entry. Update decides the phase from fadeLevel
 * and fadeOutLevel, and Draw reads the same fields to work out the alpha. ShouldUseOpt hides the
 * Buy entry, and both the navigation code and the drawing code skip hidden entries. LoadContent
 * must run before Draw renders anything.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace Relativity
{
    public class FrontEndScreen : Screen
    {
        /// <summary>
        /// Menu indices match the texture slots and the DoSelection cases: 0 single match, 1
        /// options, 2 buy, 3 exit.
        /// </summary>
        public const int NUM_SELECTIONS = 4;

        private ImagePlayer imagePlayer;

        private Texture2D[] unselectedTextures = new Texture2D[NUM_SELECTIONS];
        private Texture2D[] selectedTextures = new Texture2D[NUM_SELECTIONS];

        /// <summary>
        /// Seconds left before the stick or d-pad may move the selection again; it is counted down
        /// only while it is positive.
        /// </summary>
        private float swapTimer;

        /// <summary>
        /// fadeLevel above 100 means the logo is playing, below 1 means the menu is fading in. Any
        /// fadeOutLevel of 10 or more, like the 1000 set in the constructor, means no fade-out is
        /// running and input is live.
        /// </summary>
        public float fadeLevel;
        public float fadeOutLevel;
        public float backgroundfadeLevel;

        private int currentSelected;

        public bool bLoaded;

        /// <summary>
        /// Chooses which texture, FrontEndBackground or FrontEndBlank, is drawn under the menu at
        /// backgroundfadeLevel.
        /// </summary>
        public bool bFromStart;

        public FrontEndScreen(Game game)
            : base(game)
        {
            currentSelected = 0;
            swapTimer = 0.0f;
            bLoaded = false;

            fadeLevel = 0.0f;
            fadeOutLevel = 1000.0f;
            backgroundfadeLevel = 0.0f;

            bFromStart = false;
        }

        public void LoadContent()
        {
            unselectedTextures[0] = RelativityGame.ContentManager.Load<Texture2D>("FrontMenu/SingleMatchUnSel");
            selectedTextures[0] = RelativityGame.ContentManager.Load<Texture2D>("FrontMenu/SingleMatchSel");
            
            unselectedTextures[1] = RelativityGame.ContentManager.Load<Texture2D>("FrontMenu/OptionsUnSel");
            selectedTextures[1] = RelativityGame.ContentManager.Load<Texture2D>("FrontMenu/OptionsSel");

            unselectedTextures[2] = RelativityGame.ContentManager.Load<Texture2D>("FrontMenu/BuyUnSel");
            selectedTextures[2] = RelativityGame.ContentManager.Load<Texture2D>("FrontMenu/BuySel");

            unselectedTextures[3] = RelativityGame.ContentManager.Load<Texture2D>("FrontMenu/ExitUnSel");
            selectedTextures[3] = RelativityGame.ContentManager.Load<Texture2D>("FrontMenu/ExitSel");
            
            bLoaded = true;
        }

        /// <summary>
        /// Called from Update once the fade-out has reached zero, and it acts on whatever entry is
        /// selected at that moment.
        /// </summary>
        private void DoSelection()
        {
            switch (currentSelected)
            {
                case 0:
                    RelativityGame.TheGame.StartSingleMatch();
                    break;

                case 1:
                    RelativityGame.TheGame.GotoOptions();
                    break;
                
                case 2:
                    RelativityGame.TheGame.Purchase();
                    break;

                case 3:

                    if (RelativityGame.Options[3] == 1)
                    {
                        RelativityGame.TheGame.ShowAdvert();
                    }
                    else
                    {
                        RelativityGame.RequestExit = true;
                    }

                    break;
            }
        }

        /// <summary>
        /// Only index 2 (Buy) can be hidden: outside trial mode, or when CanSaveOrLoadGame is
        /// false. Every other value returns true, including out-of-range indices such as -1 or 4,
        /// which the skip loops in UpdateUserInput depend on to stop before wrapping.
        /// </summary>
        public bool ShouldUseOpt(int i)
        {
            if (i == 2 && !Guide.IsTrialMode)
            {
                return false;
            }

            if (!PlayerIndexExtensions.CanSaveOrLoadGame() && i == 2)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Moves the selection or starts a transition, but only while the pad at ControllerIdx is
        /// connected.
        /// </summary>
        private void UpdateUserInput(GameTime gameTime, Game game)
        {
            if (XInputHelper.GamePads[RelativityGame.ControllerIdx].IsConnected())
            {
                if (XInputHelper.GamePads[RelativityGame.ControllerIdx].APressed)
                {
                    // A value of 1 starts a one-second fade-out, which Update counts down to zero
                    // before it calls DoSelection.
                    fadeOutLevel = 1.0f;
                    bFromStart = false;
                
                    switch (currentSelected)
                    {
                        case 0:
                        // Options and Buy keep a fully opaque background while the menu fades, and
                        // single match and exit fade to nothing.
                        backgroundfadeLevel = 0.0f; 
                        break;
                        
                        case 1:
                        backgroundfadeLevel = 1.0f;
                        break;

                        case 2:
                        backgroundfadeLevel = 1.0f;
                        break;

                        case 3:
                        backgroundfadeLevel = 0.0f;
                        break;
                    }
                }

                if (XInputHelper.GamePads[RelativityGame.ControllerIdx].BPressed)
                {
                    // B sets the logo flag and calls GotoFrontEnd, which hands control back to the
                    // front end.
                    RelativityGame.TheGame.bRunLogo = true;
                    bFromStart = false;
                    

                    RelativityGame.TheGame.GotoFrontEnd();
                }

                float leftY = XInputHelper.GamePads[RelativityGame.ControllerIdx].ThumbStickLeftY;

                if (swapTimer <= 0.0f)
                {
                    if (leftY < -0.5f || XInputHelper.GamePads[RelativityGame.ControllerIdx].DownPressed)
                    {
                        // Example with Buy hidden: from 1, a step goes to 2, the loop skips to 3,
                        // and the next press reaches 4, which counts as usable, so it wraps to 0.
                        currentSelected++;

                        while (!ShouldUseOpt(currentSelected))
                        {
                            currentSelected++;
                        }

                        if (currentSelected >= NUM_SELECTIONS)
                        {
                            currentSelected = 0;
                        }

                        while (!ShouldUseOpt(currentSelected))
                        {
                            currentSelected++;
                        }

                        // A quarter-second delay stops a held stick from racing through the
                        // entries.
                        swapTimer = 0.25f;
                    }
                    else
                    if (leftY > 0.5f || XInputHelper.GamePads[RelativityGame.ControllerIdx].UpPressed)
                    {
                        // Example with Buy hidden: from 0, a step goes to -1, which counts as
                        // usable, and it wraps to 3. From 3 the step lands on 2, which is skipped,
                        // leaving 1.
                        currentSelected--;

                        while (!ShouldUseOpt(currentSelected))
                        {
                            currentSelected--;
                        }

                        if (currentSelected < 0)
                        {
                            currentSelected = NUM_SELECTIONS - 1;
                        }

                        while (!ShouldUseOpt(currentSelected))
                        {
                            currentSelected--;
                        }

                        swapTimer = 0.25f;
                    }
                }
                else
                {
                    // The timer counts down only on frames when no move is allowed, so a move can
                    // happen at most once every 0.25 seconds.
                    float timedif = (float)(gameTime.ElapsedGameTime.TotalSeconds);

                    swapTimer -= timedif;
                }
            }
        }

        /// <summary>
        /// Button 5 sets fadeLevel to 0, which moves Update out of the logo phase and starts the
        /// fade-in.
        /// </summary>
        public override void ButtonClicked(int button, Messenger clicker)
        {
            switch(button)
            {
                case 5:
                    fadeLevel = 0.0f;
                    break;
            }
        }

        /// <summary>
        /// In DEV_SETUP the logo is skipped and the menu starts fading in at once.
        /// </summary>
        public void RunLogo()
        {
            if (RelativityGame.DEV_SETUP)
            {
                fadeLevel = 0.0f;

                return;
            }

            imagePlayer = new ImagePlayer("FrontMenu/LogoPics", this, 0);
            // 10000 is above the 100 threshold that Update and Draw use to detect the logo phase.
            // It stays there until ButtonClicked resets it.
            fadeLevel = 10000.0f;
        }

        public override void Init()
        {
            base.Init();
        }

        /// <summary>
        /// The phases are checked in order: logo, fade-in, then either the final selection, the
        /// fade-out countdown, or input handling. It always returns false.
        /// </summary>
        public override bool Update(GameTime gameTime, Game game)
        {
            if (fadeLevel > 100.0f)
            {
                // imagePlayer exists only after RunLogo has run without DEV_SETUP, and this branch
                // is reachable only in that case, because the constructor starts fadeLevel at 0.
                imagePlayer.Update();

                return false;
            }

            float timedif = (float)(gameTime.ElapsedGameTime.TotalSeconds);

            if (fadeLevel < 1.0f)
            {
                fadeLevel += timedif;
            }

            // Once the fade-out reaches zero, DoSelection runs on every Update until the game
            // moves away from this screen.
            if (fadeOutLevel <= 0.0f)
            {
                DoSelection();

                return false;
            }
            else if (fadeOutLevel < 10.0f && fadeOutLevel > 0.0f)
            {
                fadeOutLevel -= timedif;
            }
            else
            {

                // Input is read only while no fade-out is running, so a second press during a
                // fade-out is ignored.
                XInputHelper.Update(game);

                UpdateUserInput(gameTime, game);
            }

            return false;
        }

        public override void Draw(GameTime gameTime)
        {
            if (!bLoaded)
            {
                return;
            }

            // Fade-in alpha follows fadeLevel: 0.5 gives 127. A fade-out overrides it:
            // fadeOutLevel 0.4 gives 102.
            byte fade = 255;

            if (fadeLevel < 1.0f)
            {
                fade = (byte)((fadeLevel / 1.0f) * 255);
            }
            if (fadeOutLevel < 10.0f)
            {
                fade = (byte)((fadeOutLevel / 1.0f) * 255);
            }

            batch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);

            int i;

            // The background is drawn before the logo check, so it also shows behind the logo
            // images.
            if (backgroundfadeLevel > 0.0f)
            {
                byte bfade = (byte)(backgroundfadeLevel * 255);
                                
                Rectangle backrect = new Rectangle(0, 0, 1280, 720);

                if (bFromStart)
                {
                    batch.Draw(RelativityGame.FrontEndBackground, backrect, new Color(255, 255, 255, (int)bfade));
                }
                else
                {
                    batch.Draw(RelativityGame.FrontEndBlank, backrect, new Color(255, 255, 255, (int)bfade));
                }
            }

            if (fadeLevel > 100.0f)
            {
                imagePlayer.Render(batch, gameTime);
                batch.End();
                return;
            }

            Rectangle backr = new Rectangle(0, 0, 1280, 720);

            batch.Draw(RelativityGame.FrontEndBackground, backr, new Color(255, 255, 255, (int)fade));

            int buttonHeight = 68;
            int buttonWidth = 600;

            // The buttons sit 115 pixels in from the right edge of a 1280-wide screen, giving x =
            // 565.
            int xx = 1280 - 115 - buttonWidth;

            int yy = 400;

            // In trial mode the Buy entry is visible, so the stack starts 40 pixels higher to
            // leave room for the extra button.
            if (Guide.IsTrialMode)
            {
                yy = 360;
            }

            Rectangle buttonrectangle = new Rectangle(xx, yy, buttonWidth, buttonHeight);

            for (i = 0; i < NUM_SELECTIONS; i++)
            {
                bool useopt = ShouldUseOpt(i);

                if (useopt)
                {
                    if (currentSelected == i)
                    {
                        batch.Draw(selectedTextures[i], buttonrectangle, new Color(255, 255, 255, (int)fade));
                    }
                    else
                    {
                        batch.Draw(unselectedTextures[i], buttonrectangle, new Color(255, 255, 255, (int)fade));
                    }

                    // Only visible entries move the rectangle down, so hidden entries leave no gap
                    // in the stack.
                    buttonrectangle.Y += buttonHeight;
                }
                else
                {
                    if (currentSelected == i)
                    {
                        // If the selection sits on a hidden entry, for example when trial state
                        // changes, Draw moves it forward by one.
                        currentSelected++;
                    }
                }
            } 
            
            batch.End();
        }
    }
}
