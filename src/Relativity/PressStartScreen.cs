/*
 * Drives the start-up screen: an optional logo or completion image sequence, then a press-start
 * image that fades in and waits for Start on one of four pads. A fadeLevel above 100 means the
 * image player owns update and drawing; below 1, fadeLevel is the fade-in progress in seconds.
 * fadeOutLevel sits at 1000 while waiting, drops to 1 when Start is pressed, and counts down over
 * one second. At zero, the game moves to the front end and SelectDevice is called.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Relativity
{
    public class PressStartScreen : Screen
    {


        #region "Public Fields"
        ImagePlayer imagePlayer;

        public float fadeLevel;

		public float fadeOutLevel;
		
		/// <summary>
		/// Alpha of the full-screen background, set to 1 once Start is pressed.
		/// </summary>
		public float backgroundfadeLevel;
		
		#endregion	

		#region "Constructor"	
        public PressStartScreen(Game game)
            : base(game)
        {
			
            fadeLevel = 0;

            fadeOutLevel = 1000;
			
			backgroundfadeLevel=0;
        }

        #endregion
		
		
		public void LoadContent()
		{
			

		}
		
		#region "Private Methods"
        void UpdateUserInput(GameTime gameTime, Game game)
        {
			// Every connected pad is checked; if several press Start in the same frame, the
			// highest-numbered one becomes the controller.
			for(PlayerIndex playerIndex= PlayerIndex.One; playerIndex <= PlayerIndex.Four; playerIndex++)
			{
			    if (XInputHelper.GamePads[playerIndex].IsConnected() && XInputHelper.GamePads[playerIndex].StartPressed)
			    {
				    	RelativityGame.ControllerIdx = playerIndex;
					    // A value of 1 puts Update into its one-second fade-out branch.
					    fadeOutLevel = 1;
						backgroundfadeLevel=1;
					
				}
			}
		}
			
		#endregion
		

		#region "overrides"
        public override void ButtonClicked(int button, Messenger clicker)
        {
            switch (button)
            {
                // Ends the image sequence by dropping fadeLevel below 100, which starts the
                // press-start fade-in.
                case 5:
                    this.fadeLevel = 0;
                    break;
            }

        }

        public void RunLogo(bool showCom)
		{
            // Development setups skip the images and go straight to the fade-in.
            if (RelativityGame.DEV_SETUP)
            {
                this.fadeLevel = 0;
                return;
            }
            if (showCom)
            {
                imagePlayer = new ImagePlayer("FrontMenu/CompletePics", this, 0);
                RelativityGame.SoundManager.ChangeVolume(0.2f);
                RelativityGame.SoundManager.PlayIntro(36);

            }
            else
            {
                imagePlayer = new ImagePlayer("FrontMenu/LogoPics", this, 0);
            }
                         
			// Any value over 100 hands Update and Draw to the image player.
			this.fadeLevel = 10000;			
			
		}
		
		public override void Init()
        {
            base.Init();
        }

        public override bool Update(GameTime gameTime, Game game)
        {

          if (fadeLevel > 100)
            {
				imagePlayer.Update();
                return false;
            }
                
               
				float inputDelta = (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (fadeLevel < 1)
                {
					// fadein
                    fadeLevel += inputDelta;
                   
                }
				
				
               // Branch order matters: reaching zero moves on, values under 10 count down, and the
               // waiting value of 1000 polls the pads.
               if (fadeOutLevel <= 0)
			   {
			   
			        // move on
			        RelativityGame.TheGame.GotoFrontEnd();
			        RelativityGame.FrontScreen.backgroundfadeLevel = 1;
					RelativityGame.FrontScreen.bFromStart = true;
						RelativityGame.TheGame.SelectDevice();
					
			   }
			   else if (fadeOutLevel<10 && fadeOutLevel > 0)
			   {
			   
				   fadeOutLevel -= inputDelta;
			   }
			
                else
                {
                 
                    XInputHelper.Update(game);
					 UpdateUserInput(gameTime, game);
						
				}

            return false;
        }

        public override void Draw(GameTime gameTime)
        {
            byte fade = 255;

            
            if (fadeLevel < 1)
            {
                // Alpha follows the fade-in, and during fade-out it follows fadeOutLevel instead,
                // e.g. 0.5 seconds left gives 127.
                fade = (byte)((fadeLevel / 1) * 255);
            }
			
			  if (fadeOutLevel < 10)
            {
                fade = (byte)((fadeOutLevel / 1) * 255);
            }
        

            batch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);       
				
			// The background is drawn first, so after Start it sits opaque behind the fading
			// press-start image.
			if (backgroundfadeLevel > 0f)
			{
				 byte bgFade = (byte)(backgroundfadeLevel*255);
				Rectangle backgroundRect = new Rectangle(0,0,1280,720);
				batch.Draw(RelativityGame.FrontEndBackground, backgroundRect, new Color(255,255,255,(int)bgFade));
			}
			
			 if (fadeLevel > 100)
            {
                imagePlayer.Render(batch, gameTime);
				batch.End();
				return;
               
            }
			
					
			Rectangle pressStartRect = new Rectangle(0,0,1280,720);
			batch.Draw(RelativityGame.PressStart, pressStartRect, new Color(255,255,255,(int)fade));
            batch.End();
        }

        #endregion

    }
}
