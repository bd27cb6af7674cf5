using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using System.Globalization;

namespace Relativity
{
    public class RelativityGame : Game
    {
        public const int NUM_OPTIONS = 5;
        public const string OPTIONS_FILE = "options.txt";

        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        private PressStartScreen pressStartScreen;
        private Screen currentScreen;
        private OptionsPopup optionsPopup;
        private ImagePlayer advertPlayer;

        public RelativityGame()
        {
            TheGame = this;
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "";
            Window.Title = "Relativity";

            RequestExit = false;
            DEV_SETUP = false;
            SOUND_OFF = false;
            HUDLayer = 0.0f;
            POPUP_COLOR = new Color(255, 255, 255, 220);
            ControllerIdx = PlayerIndex.One;
            CurrentFlowController = null;
            StorageDevice = null;
            GeneralRandom = new Random();
            ReadOptions();
        }

        protected override void LoadContent()
        {
            Device = GraphicsDevice;
            ContentManager = new ContentManager(Services, "Content");
            spriteBatch = new SpriteBatch(GraphicsDevice);

            FontVedana14 = Content.Load<SpriteFont>("Content/Fonts/FontVedana14");
            FontVedana18 = Content.Load<SpriteFont>("Content/Fonts/FontVedana18");
            FontVedana22 = Content.Load<SpriteFont>("Content/Fonts/FontVedana22");
            FontVedana30 = Content.Load<SpriteFont>("Content/Fonts/FontVedana30");

            Background = Content.Load<Texture2D>("Content/Textures/Background");
            FrontEndBlank = Content.Load<Texture2D>("Content/Textures/FrontEndBlank");
            FrontEndBackground = Content.Load<Texture2D>("Content/Textures/FrontEndBackground");
            PressStart = Content.Load<Texture2D>("Content/Textures/PressStart");
            AButtonS = Content.Load<Texture2D>("Content/Textures/AButtonS");
            BButtonS = Content.Load<Texture2D>("Content/Textures/BButtonS");
            XButtonS = Content.Load<Texture2D>("Content/Textures/XButtonS");
            YButtonS = Content.Load<Texture2D>("Content/Textures/YButtonS");
            StartButtonS = Content.Load<Texture2D>("Content/Textures/StartButtonS");
            CentralWheel = Content.Load<Texture2D>("Content/Textures/CentralWheel");
            ControllerPicture = Content.Load<Texture2D>("Content/Textures/ControllerPicture");
            BlackImage = Content.Load<Texture2D>("Content/Textures/BlackImage");
            GalaxiesPic = Content.Load<Texture2D>("Content/Textures/GalaxiesPic");
            FlagImage = Content.Load<Texture2D>("Content/Textures/FlagImage");
            YouAreHere = Content.Load<Texture2D>("Content/Textures/YouAreHere");
            DotImage = Content.Load<Texture2D>("Content/Textures/DotImage");

            SoundManager = new SoundManager();
            SoundManager.LoadContent();

            Camera = new Camera();
            BoosterParticles = new FireParticleSystem(this, Content);
            ExplosionParticles = new FireParticleSystem(this, Content);
            HabitableParticles = new FireParticleSystem(this, Content);

            pressStartScreen = new PressStartScreen(this);
            pressStartScreen.Init();
            pressStartScreen.LoadContent();

            FrontScreen = new FrontEndScreen(this);
            FrontScreen.Init();
            FrontScreen.LoadContent();

            MainScreen = new RelativityScreen(this);
            MainScreen.Init();
            MainScreen.LoadRelativityContent();

            bRunLogo = true;
            GotoFrontEnd();
        }

        protected override void Update(GameTime gameTime)
        {
            if (RequestExit)
            {
                Exit();
                return;
            }

            if (advertPlayer != null)
            {
                advertPlayer.Update();
                if (advertPlayer.timer <= 0.0f)
                {
                    RequestExit = true;
                }
            }
            else if (optionsPopup != null)
            {
                XInputHelper.Update(this);
                optionsPopup.PassPad(XInputHelper.GamePads[ControllerIdx], gameTime);
            }
            else
            {
                currentScreen.Update(gameTime, this);

                if (currentScreen == MainScreen && CurrentFlowController != null)
                {
                    CurrentFlowController.Update(gameTime);
                }
            }

            SoundManager.Update(gameTime);

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            if (advertPlayer != null || optionsPopup != null)
            {
                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
                if (advertPlayer != null)
                {
                    advertPlayer.Render(spriteBatch, gameTime);
                }
                else
                {
                    spriteBatch.Draw(FrontEndBlank, new Rectangle(0, 0, 1280, 720), Color.White);
                    optionsPopup.Render(spriteBatch, gameTime);
                }
                spriteBatch.End();
            }
            else
            {
                currentScreen.Draw(gameTime);
            }

            base.Draw(gameTime);
        }

        public static string OptionsFileName()
        {
            StorageContainer container = new StorageDevice().OpenContainer("Options");
            string name = Path.Combine(container.Path, OPTIONS_FILE);
            container.Dispose();
            return name;
        }

        // music, effects and voice volume (1..11), advert on exit, single match zone
        public static void ReadOptions()
        {
            Options = new int[NUM_OPTIONS];
            Options[0] = 8;
            Options[1] = 8;
            Options[2] = 8;
            Options[3] = 0;
            Options[4] = 1;

            string name = OptionsFileName();
            if (!File.Exists(name))
            {
                return;
            }

            using (StreamReader sr = new StreamReader(name))
            {
                for (int i = 0; i < NUM_OPTIONS; i++)
                {
                    Options[i] = Convert.ToInt32(sr.ReadLine(), CultureInfo.InvariantCulture);
                }
            }
        }

        public static Texture2D AButtonS;
        public string AIFileName;
        public static Texture2D Background;
        public static Texture2D BButtonS;
        public static Texture2D BlackImage;
        public static ParticleSystem BoosterParticles;
        public bool bRunLogo;
        public static BuildInfo[] Builds;
        public static Vector2 CalculateProjectileDirection(Object target, Vector2 from, float speed)
        {
            throw new NotImplementedException();
        }

        public static Camera Camera;
        public static Texture2D CentralWheel;
        public static ContentManager ContentManager;
        public static PlayerIndex ControllerIdx;
        public static Texture2D ControllerPicture;
        public static FlowController CurrentFlowController;
        public static bool DEV_SETUP;
        public static GraphicsDevice Device;
        public static bool DoLoadGame(StorageDevice device, int slot, bool fromMain)
        {
            throw new NotImplementedException();
        }

        public static bool DoSaveGame(StorageDevice device, int slot)
        {
            throw new NotImplementedException();
        }

        public static Texture2D DotImage;
        public static ParticleSystem ExplosionParticles;
        public Object FindObject(int index)
        {
            throw new NotImplementedException();
        }

        public static Texture2D FlagImage;
        public static SpriteFont FontVedana14;
        public static SpriteFont FontVedana18;
        public static SpriteFont FontVedana22;
        public static SpriteFont FontVedana30;
        public static Texture2D FrontEndBackground;
        public static Texture2D FrontEndBlank;
        public static FrontEndScreen FrontScreen;
        public static Galaxy[] Galaxies;
        public static Texture2D GalaxiesPic;
        public static Random GeneralRandom;
        public static Color GetTimeColourFromGamma(float gamma)
        {
            throw new NotImplementedException();
        }

        public static God[] Gods;
        public void GotoFrontEnd()
        {
            CurrentFlowController = null;
            optionsPopup = null;

            if (bRunLogo)
            {
                bRunLogo = false;
                pressStartScreen.fadeOutLevel = 1000.0f;
                pressStartScreen.backgroundfadeLevel = 0.0f;
                pressStartScreen.RunLogo(false);
                currentScreen = pressStartScreen;
            }
            else
            {
                FrontScreen.fadeLevel = 0.0f;
                FrontScreen.fadeOutLevel = 1000.0f;
                currentScreen = FrontScreen;
            }

            // the title music
            SoundManager.PlayBackground(2, 1.0f, 0.4f);
        }

        public void GotoOptions()
        {
            optionsPopup = new OptionsPopup();
        }

        public static ParticleSystem HabitableParticles;
        public static float HUDLayer;
        public static InventionInfo[] Inventions;
        public static RelativityScreen MainScreen;
        public NameGenerator NameGenerator;
        public const int NUM_BUILDS = 0;
        public const int NUM_PLANET_BUILD_FLAGS = 0;
        public static int[] Options;
        public const int PBF2_WORK_BOOST = 0;
        public static Color POPUP_COLOR;
        public static Texture2D PressStart;
        public void Purchase()
        {
            if (Guide.IsTrialMode)
            {
                Guide.ShowMarketplace(ControllerIdx);
            }
            GotoFrontEnd();
        }

        public static Vector2 ReadVector2(StreamReader sr)
        {
            throw new NotImplementedException();
        }

        public static void RenderHudCircle(BasicEffect effect)
        {
            throw new NotImplementedException();
        }

        public static bool RequestExit;
        public void Reset()
        {
            throw new NotImplementedException();
        }

        public void SaveOptions()
        {
            using (StreamWriter sw = new StreamWriter(OptionsFileName()))
            {
                for (int i = 0; i < NUM_OPTIONS; i++)
                {
                    sw.WriteLine(Options[i].ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        public void SelectDevice()
        {
            IAsyncResult result = Guide.BeginShowStorageDeviceSelector(ControllerIdx, null, null);
            StorageDevice = Guide.EndShowStorageDeviceSelector(result);
        }

        public void ShowAdvert()
        {
            advertPlayer = new ImagePlayer("FrontMenu/AdvertPics", FrontScreen, 0);
        }

        public static bool SOUND_OFF;
        public static SoundManager SoundManager;
        public static Texture2D StartButtonS;
        public void StartSingleMatch()
        {
            MainScreen.Reset();
            CurrentFlowController = new SingleMatchController();
            CurrentFlowController.RestartLevel();
            MainScreen.Flags |= RelativityScreen.Flag_RenderContinuum | RelativityScreen.Flag_RenderMap;
            currentScreen = MainScreen;
        }

        public static StorageDevice StorageDevice;
        public static RelativityGame TheGame;
        public static string TimeToString(float t)
        {
            throw new NotImplementedException();
        }

        public static void Write(StreamWriter sw, Vector2 v)
        {
            throw new NotImplementedException();
        }

        public static void Write(StreamWriter sw, bool v)
        {
            throw new NotImplementedException();
        }

        public static void Write(StreamWriter sw, float v)
        {
            throw new NotImplementedException();
        }

        public static void Write(StreamWriter sw, int v)
        {
            throw new NotImplementedException();
        }

        public static void Write(StreamWriter sw, string v)
        {
            throw new NotImplementedException();
        }

        public static Texture2D XButtonS;
        public static Texture2D YButtonS;
        public static Texture2D YouAreHere;
    }
}
