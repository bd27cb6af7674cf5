/*
 * The game object and the program-wide state. Assets, the world (Galaxies, Gods), screens, options
 * and the flow controller live in static fields that other classes read directly, and TheGame
 * points at the single instance. LoadContent fills them and goes to the front end. Each frame,
 * Update and Draw go to the advert player if one runs, else to the options popup, else to the
 * current screen; the flow controller updates only on the main screen. Saves and options are text
 * with one value per line in the invariant culture, written by the Write overloads and read back
 * in the same order by DoLoadGame, ReadOptions and ReadVector2.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using System.Globalization;

namespace Relativity
{
    public class RelativityGame : Game
    {
        /// <summary>
        /// Options holds this many values; ReadOptions and SaveOptions read and write exactly this
        /// many lines
        /// </summary>
        public const int NUM_OPTIONS = 5;
        public const string OPTIONS_FILE = "options.txt";
        /// <summary>
        /// equals the count of Builds entries below, as NUM_INVENTIONS equals the count of
        /// Inventions
        /// </summary>
        public const int NUM_BUILDS = 9;
        public const int NUM_INVENTIONS = 5;
        public const int NUM_PLANET_BUILD_FLAGS = 2;
        public const int PBF2_WORK_BOOST = 1;
        /// <summary>
        /// triangles in the HUD disc; 32 segments give 96 vertices
        /// </summary>
        public const int HUD_CIRCLE_SEGMENTS = 32;

        public static Texture2D AButtonS;
        public static Texture2D Background;
        public static Texture2D BButtonS;
        public static Texture2D BlackImage;
        public static ParticleSystem BoosterParticles;
        // what a planet can build: the ships, then one-off builds that stand on the planet
        public static BuildInfo[] Builds = new BuildInfo[]
        {
            new BuildInfo("Colony ship", 30000.0f, true),
            new BuildInfo("Wave ship", 20000.0f, true),
            new BuildInfo("Bomb", 30000.0f, true),
            new BuildInfo("Wormhole ship", 40000.0f, true),
            new BuildInfo("Research lab", 60000.0f, false),
            new BuildInfo("Speedster", 60000.0f, false),
            new BuildInfo("Work boost", 60000.0f, false),
            new BuildInfo("Defence drone", 30000.0f, true),
            new BuildInfo("Terraformer", 90000.0f, false)
        };
        /// <summary>
        /// set in LoadContent; gives the view and projection for 3D lines and the look-at point a
        /// save keeps
        /// </summary>
        public static Camera Camera;
        public static Texture2D CentralWheel;
        public static ContentManager ContentManager;
        public static PlayerIndex ControllerIdx;
        public static Texture2D ControllerPicture;
        /// <summary>
        /// null on the front end; otherwise the match's controller, which is saved and loaded with
        /// the game
        /// </summary>
        public static FlowController CurrentFlowController;
        public static bool DEV_SETUP;
        public static GraphicsDevice Device;
        public static Texture2D DotImage;
        public static ParticleSystem ExplosionParticles;
        public static Texture2D FlagImage;
        public static SpriteFont FontVedana14;
        public static SpriteFont FontVedana18;
        public static SpriteFont FontVedana22;
        public static SpriteFont FontVedana30;
        public static Texture2D FrontEndBackground;
        public static Texture2D FrontEndBlank;
        public static FrontEndScreen FrontScreen;
        /// <summary>
        /// Reset makes a single galaxy, and the code here uses only Galaxies[0]
        /// </summary>
        public static Galaxy[] Galaxies;
        public static Texture2D GalaxiesPic;
        public static Random GeneralRandom;
        /// <summary>
        /// index 0 is the player's god and index 1 a Squishian, as Reset builds them
        /// </summary>
        public static God[] Gods;
        public static ParticleSystem HabitableParticles;
        public static float HUDLayer;
        public static InventionInfo[] Inventions = new InventionInfo[]
        {
            new InventionInfo("Better engines", 30000.0f),
            new InventionInfo("Better lasers", 30000.0f),
            new InventionInfo("Better shields", 30000.0f),
            new InventionInfo("Longer lifespan", 40000.0f),
            new InventionInfo("Terraforming", 45000.0f)
        };
        public static RelativityScreen MainScreen;
        /// <summary>
        /// five values, with their meanings listed at ReadOptions
        /// </summary>
        public static int[] Options;
        /// <summary>
        /// white at alpha 220
        /// </summary>
        public static Color POPUP_COLOR;
        public static Texture2D PressStart;
        /// <summary>
        /// the sprite shader that ResumeSpriteBatch applies, kept between calls and rebuilt for a
        /// new device
        /// </summary>
        private static SpriteEffect spriteEffect;
        /// <summary>
        /// set to end the game; the next Update exits before doing anything else
        /// </summary>
        public static bool RequestExit;
        public static bool SOUND_OFF;
        public static SoundManager SoundManager;
        public static Texture2D StartButtonS;
        /// <summary>
        /// null until SelectDevice; CanSaveOrLoadGame tests it
        /// </summary>
        public static StorageDevice StorageDevice;
        /// <summary>
        /// the single instance, set first thing in the constructor so static methods can reach it
        /// </summary>
        public static RelativityGame TheGame;
        public static Texture2D XButtonS;
        public static Texture2D YButtonS;
        public static Texture2D YouAreHere;

        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        private PressStartScreen pressStartScreen;
        /// <summary>
        /// receives updates and draws when no advert or options popup is up; set by GotoFrontEnd
        /// and StartSingleMatch
        /// </summary>
        private Screen currentScreen;
        /// <summary>
        /// while set, this and advertPlayer take Update and Draw from the screen, and the advert
        /// wins over options
        /// </summary>
        private OptionsPopup optionsPopup;
        private ImagePlayer advertPlayer;
        /// <summary>
        /// written into each save and read back to load the Squishian's AI info
        /// </summary>
        public string AIFileName;
        /// <summary>
        /// the first GotoFrontEnd shows the press-start logo and clears this flag; later calls go
        /// straight to the front screen
        /// </summary>
        public bool bRunLogo;
        public NameGenerator NameGenerator = new NameGenerator();

        public RelativityGame()
        {
            TheGame = this;
            graphics = new GraphicsDeviceManager(this);
            // 1280x720 matches the fixed sizes that SetCentreAndMargin and Draw use
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            // an empty root, so Content loads take paths starting "Content/"; ContentManager below
            // is a second manager rooted at "Content"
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
            // options are read here, before LoadContent runs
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

            // SoundManager must exist before GotoFrontEnd, which starts the title music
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

            // makes the GotoFrontEnd just below show the press-start logo
            bRunLogo = true;
            GotoFrontEnd();
        }

        protected override void Update(GameTime gameTime)
        {
            // exits and returns at once, so no screen or sound update runs in the exiting frame
            if (RequestExit)
            {
                Exit();
                return;
            }

            if (advertPlayer != null)
            {
                advertPlayer.Update();
                // when the advert's timer runs out, the game ends on the following Update
                if (advertPlayer.timer <= 0.0f)
                {
                    RequestExit = true;
                }
            }
            else if (optionsPopup != null)
            {
                // the pad state is refreshed before the popup reads it
                XInputHelper.Update(this);
                optionsPopup.PassPad(XInputHelper.GamePads[ControllerIdx], gameTime);
            }
            else
            {
                currentScreen.Update(gameTime, this);

                // the flow controller runs only while the main screen is up, so it does not run on
                // the front end
                if (currentScreen == MainScreen && CurrentFlowController != null)
                {
                    CurrentFlowController.Update(gameTime);
                }
            }

            // sound keeps updating under adverts, options and screens alike
            SoundManager.Update(gameTime);

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            // the advert and the options popup are drawn in their own Immediate, NonPremultiplied
            // batch; screens draw themselves
            if (advertPlayer != null || optionsPopup != null)
            {
                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
                if (advertPlayer != null)
                {
                    advertPlayer.Render(spriteBatch, gameTime);
                }
                else
                {
                    // the options popup sits on the blank front-end picture stretched over the
                    // whole 1280x720 screen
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
            // uses a new StorageDevice, not the one the player chose, so options work before
            // SelectDevice; the container is opened only to learn its folder
            StorageContainer container = new StorageDevice().OpenContainer("Options");
            string name = Path.Combine(container.Path, OPTIONS_FILE);
            container.Dispose();
            return name;
        }

        // music, effects and voice volume (1..11), advert on exit, single match zone
        public static void ReadOptions()
        {
            Options = new int[NUM_OPTIONS];
            // these defaults stay when there is no options file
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
                    // reads five lines in Options order; a missing line gives 0 because
                    // Convert.ToInt32 turns null into 0, and a line that isn't a number throws
                    Options[i] = Convert.ToInt32(sr.ReadLine(), CultureInfo.InvariantCulture);
                }
            }
        }

        // where to shoot at speed from 'from' to meet the target on its present course
        public static Vector2 CalculateProjectileDirection(Object target, Vector2 from, float speed)
        {
            // solving |delta + v t| = speed t for the meeting time t gives a t² + b t + c = 0 with
            // these a, b and c
            Vector2 delta = target.Position - from;
            Vector2 v = target.Velocity;
            float a = Vector2.Dot(v, v) - speed * speed;
            float b = 2.0f * Vector2.Dot(delta, v);
            float c = Vector2.Dot(delta, delta);
            float t = -1.0f;
            // when shot and target are equally fast the equation is linear, and t = -c / b
            if (Math.Abs(a) < 0.0001f)
            {
                if (Math.Abs(b) > 0.0001f)
                {
                    t = -c / b;
                }
            }
            else
            {
                float disc = b * b - 4.0f * a * c;
                if (disc >= 0.0f)
                {
                    float root = (float)Math.Sqrt(disc);
                    float t1 = (-b - root) / (2.0f * a);
                    float t2 = (-b + root) / (2.0f * a);
                    // the smaller positive root wins, e.g. a target at (100, 0) moving (0, 30)
                    // with speed 50 gives a = -1600, b = 0, c = 10000 and roots 2.5 and -2.5, so t
                    // = 2.5
                    t = t1;
                    if (t < 0.0f || (t2 > 0.0f && t2 < t))
                    {
                        t = t2;
                    }
                }
            }

            Vector2 dir = delta;
            // with no positive time (no real root, or only negative ones) it aims at the target's
            // present position; in the example, t = 2.5 aims at (100, 75), returned as (0.8, 0.6)
            if (t > 0.0f)
            {
                dir = delta + v * t;
            }
            // a target sitting at 'from' gives the zero vector rather than a unit one
            if (dir.Length() > 0.0001f)
            {
                dir.Normalize();
            }
            return dir;
        }

        // the save file of a slot in the "SaveGames" container
        protected static string SaveGameFileName(StorageDevice device, int slot)
        {
            StorageContainer container = device.OpenContainer("SaveGames");
            // e.g. slot 2 gives savegame2.sav
            string fileName = Path.Combine(container.Path, "savegame" + slot + ".sav");
            container.Dispose();
            return fileName;
        }

        /// <summary>
        /// writes in the order DoLoadGame reads: save info (read back as the name), flow
        /// controller, AI file name, each god, camera X and Z, galaxy corners, object count, then
        /// type and data per object, then the main screen; any exception gives false
        /// </summary>
        public static bool DoSaveGame(StorageDevice device, int slot)
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(SaveGameFileName(device, slot)))
                {
                    Write(sw, CurrentFlowController.GetSaveInfo());
                    CurrentFlowController.SaveData(sw);

                    Write(sw, TheGame.AIFileName);
                    for (int i = 0; i < Gods.Length; i++)
                    {
                        Gods[i].SaveData(sw);
                    }

                    // only X and Z are kept, and loading sets Y back to 0
                    Write(sw, new Vector2(Camera.CameraLookAt.X, Camera.CameraLookAt.Z));
                    Write(sw, Galaxies[0].TopCorner);
                    Write(sw, Galaxies[0].BottomCorner);

                    // objects fading out are leaving the galaxy (docked ones are saved by their planet)
                    int count = 0;
                    Object iter;
                    // counted with the same filter as the writing loop below, so the count matches
                    // the objects written
                    for (iter = Galaxies[0].HeavyObjectListHead; iter != null; iter = iter.Next)
                    {
                        if (iter.FadeOutTime <= 0)
                        {
                            count++;
                        }
                    }
                    Write(sw, count);
                    for (iter = Galaxies[0].HeavyObjectListHead; iter != null; iter = iter.Next)
                    {
                        if (iter.FadeOutTime <= 0)
                        {
                            // the type goes first so loading can make the right class before
                            // reading its data
                            Write(sw, iter.Type);
                            iter.SaveObjectData(sw);
                        }
                    }

                    MainScreen.SaveData(sw);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        protected static Object NewObjectOfType(int type)
        {
            // turns a saved type number back into a new, empty object; an unknown type gives null
            switch (type)
            {
                case ObjectType.Planet:
                    return new Planet();
                case ObjectType.Star:
                    return new Star();
                case ObjectType.Wormhole:
                    return new Wormhole();
                case ObjectType.Ship:
                    return new Ship();
                case ObjectType.Debris:
                    return new Debris();
                case ObjectType.SpaceTimeWave:
                    return new SpaceTimeWave();
                case ObjectType.BlackHole:
                    return new BlackHole();
            }
            return null;
        }

        public static bool DoLoadGame(StorageDevice device, int slot, bool fromMain)
        {
            string fileName = SaveGameFileName(device, slot);
            // a missing save changes nothing and returns false
            if (!File.Exists(fileName))
            {
                return false;
            }
            try
            {
                using (StreamReader sr = new StreamReader(fileName))
                {
                    sr.ReadLine(); // the save's name
                    // from the front end a match is set up first so that CurrentFlowController
                    // exists; otherwise the running controller is reused
                    if (fromMain)
                    {
                        TheGame.StartSingleMatch();
                    }
                    // Reset replaces the galaxy and gods but not the flow controller, which then
                    // reads its own data
                    TheGame.Reset();
                    CurrentFlowController.LoadData(sr);

                    // Reset made Gods[1] a Squishian, so the cast holds; its AI info is loaded
                    // before the gods read their data
                    TheGame.AIFileName = sr.ReadLine();
                    ((Squishian)Gods[1]).LoadAIInfo(TheGame.AIFileName);
                    for (int i = 0; i < Gods.Length; i++)
                    {
                        Gods[i].LoadData(sr);
                    }

                    Vector2 lookAt = ReadVector2(sr);
                    Camera.CameraLookAt = new Vector3(lookAt.X, 0, lookAt.Y);
                    Galaxies[0].TopCorner = ReadVector2(sr);
                    Galaxies[0].BottomCorner = ReadVector2(sr);

                    // must equal the count written; each object is made from its type line
                    int count = Convert.ToInt32(sr.ReadLine(), CultureInfo.InvariantCulture);
                    for (int i = 0; i < count; i++)
                    {
                        Object o = NewObjectOfType(Convert.ToInt32(sr.ReadLine(), CultureInfo.InvariantCulture));
                        // added before its data, as adding resets the fade that the data brings back
                        Galaxies[0].AddHeavyObject(o);
                        o.LoadObjectData(sr);
                    }
                    // links are fixed only after every object, god and the controller has been
                    // read, so whatever one refers to already exists
                    for (Object iter = Galaxies[0].HeavyObjectListHead; iter != null; iter = iter.Next)
                    {
                        iter.FixLinks();
                    }
                    for (int i = 0; i < Gods.Length; i++)
                    {
                        Gods[i].FixLinks();
                    }
                    CurrentFlowController.FixLinks();

                    MainScreen.LoadData(sr);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        // an object of the galaxy, or a ship docked at or attacking one of its planets
        public Object FindObject(int index)
        {
            // each heavy object is checked before its ships; for a planet both docked and
            // attacking ships are searched, both chained by NextDocked; the result is null when no
            // index matches
            for (Object iter = Galaxies[0].HeavyObjectListHead; iter != null; iter = iter.Next)
            {
                if (iter.ObjIndex == index)
                {
                    return iter;
                }

                if (iter.Type == ObjectType.Planet)
                {
                    Planet plan = (Planet)iter;
                    for (Ship s = plan.DockedListHead; s != null; s = s.NextDocked)
                    {
                        if (s.ObjIndex == index)
                        {
                            return s;
                        }
                    }
                    for (Ship s = plan.AttackListHead; s != null; s = s.NextDocked)
                    {
                        if (s.ObjIndex == index)
                        {
                            return s;
                        }
                    }
                }
            }
            return null;
        }

        // green at rest, through yellow to red as time slows
        public static Color GetTimeColourFromGamma(float gamma)
        {
            // gamma 1 or less is green and 1.4 or more is red, e.g. 1.1 gives t 0.25 and (167,
            // 230, 60), t 0.5 gives (255, 230, 60) and t 1 gives (255, 30, 60)
            float t = (gamma - 1.0f) / 0.4f;
            if (t < 0.0f)
            {
                t = 0.0f;
            }
            if (t > 1.0f)
            {
                t = 1.0f;
            }
            if (t < 0.5f)
            {
                return new Color((int)(80 + 350 * t), 230, 60, 255);
            }
            return new Color(255, (int)(230 - 400 * (t - 0.5f)), 60, 255);
        }

        public void GotoFrontEnd()
        {
            // leaving a match drops its flow controller and any options popup; an advert player is
            // left as it is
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

        public void Purchase()
        {
            // outside trial mode this only returns to the front end
            if (Guide.IsTrialMode)
            {
                Guide.ShowMarketplace(ControllerIdx);
            }
            GotoFrontEnd();
        }

        public static Vector2 ReadVector2(StreamReader sr)
        {
            // each line holds one number, as Write(Vector2) stores X and then Y on separate lines
            float x = (float)Convert.ToDouble(sr.ReadLine(), CultureInfo.InvariantCulture);
            float y = (float)Convert.ToDouble(sr.ReadLine(), CultureInfo.InvariantCulture);
            return new Vector2(x, y);
        }

        // a disc with the effect's texture at the top right, under the planet count; the effect is applied already
        public static void RenderHudCircle(BasicEffect effect)
        {
            Vector3 centre = new Vector3(-17.4f, 9.6f, 0.0f);
            float r = 1.6f;
            // a fan of 32 triangles sent as a triangle list, three vertices each: the centre and
            // two neighbouring rim points
            VertexPositionTexture[] disc = new VertexPositionTexture[HUD_CIRCLE_SEGMENTS * 3];
            for (int i = 0; i < HUD_CIRCLE_SEGMENTS; i++)
            {
                double a1 = i * Math.PI * 2 / HUD_CIRCLE_SEGMENTS;
                double a2 = (i + 1) * Math.PI * 2 / HUD_CIRCLE_SEGMENTS;
                Vector2 p1 = new Vector2((float)Math.Cos(a1), (float)Math.Sin(a1));
                Vector2 p2 = new Vector2((float)Math.Cos(a2), (float)Math.Sin(a2));
                disc[i * 3] = new VertexPositionTexture(centre, new Vector2(0.5f, 0.5f));
                // rim points map to the circle inside the texture with both axes reversed, e.g.
                // angle 0 gets (0, 0.5) and a quarter turn gets (0.5, 0)
                disc[i * 3 + 1] = new VertexPositionTexture(centre + new Vector3(p1.X * r, p1.Y * r, 0.0f),
                    new Vector2(0.5f - p1.X * 0.5f, 0.5f - p1.Y * 0.5f));
                disc[i * 3 + 2] = new VertexPositionTexture(centre + new Vector3(p2.X * r, p2.Y * r, 0.0f),
                    new Vector2(0.5f - p2.X * 0.5f, 0.5f - p2.Y * 0.5f));
            }

            // culling is off so the winding of the triangles doesn't matter
            Device.RasterizerState = RasterizerState.CullNone;
            Device.DrawUserPrimitives<VertexPositionTexture>(PrimitiveType.TriangleList, disc, 0, HUD_CIRCLE_SEGMENTS);

            ResumeSpriteBatch();
        }

        // after 3D drawing inside an open Immediate SpriteBatch: its states and shader back on the device
        public static void ResumeSpriteBatch()
        {
            // the blend state matches the Immediate, NonPremultiplied batch in Draw, culling and
            // sampler are SpriteBatch's defaults, and applying the sprite shader makes the next
            // sprites draw with it again
            if (spriteEffect == null || spriteEffect.GraphicsDevice != Device)
            {
                spriteEffect = new SpriteEffect(Device);
            }
            Device.BlendState = BlendState.NonPremultiplied;
            Device.DepthStencilState = DepthStencilState.None;
            Device.RasterizerState = RasterizerState.CullCounterClockwise;
            Device.SamplerStates[0] = SamplerState.LinearClamp;
            spriteEffect.CurrentTechnique.Passes[0].Apply();
        }

        // a new, empty world for a level: galaxy, gods, and the screen's hold on the old one let go
        public void Reset()
        {
            // old objects get Cleanup before they are dropped; on the first call there is nothing
            // to clean
            if (Galaxies != null && Galaxies[0] != null)
            {
                for (Object iter = Galaxies[0].HeavyObjectListHead; iter != null; iter = iter.Next)
                {
                    iter.Cleanup();
                }
            }

            Galaxies = new Galaxy[1];
            Galaxies[0] = new Galaxy();

            Gods = new God[2];
            // the player's god goes at 0 and a Squishian at 1, which DoLoadGame's cast relies on
            Gods[0] = new God();
            Gods[1] = new Squishian();

            MainScreen.Reset();
            MainScreen.CurrentGalaxy = Galaxies[0];
            // the main screen is pointed at the new galaxy and set to draw the continuum and the
            // map
            MainScreen.Flags |= RelativityScreen.Flag_RenderContinuum | RelativityScreen.Flag_RenderMap;
        }

        public void SaveOptions()
        {
            using (StreamWriter sw = new StreamWriter(OptionsFileName()))
            {
                for (int i = 0; i < NUM_OPTIONS; i++)
                {
                    // writes five lines in the order ReadOptions reads them
                    sw.WriteLine(Options[i].ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        public void SelectDevice()
        {
            // calling End straight after Begin waits until the selector closes
            IAsyncResult result = Guide.BeginShowStorageDeviceSelector(ControllerIdx, null, null);
            StorageDevice = Guide.EndShowStorageDeviceSelector(result);
        }

        public void ShowAdvert()
        {
            // while it exists it takes over Update and Draw, and the game exits when its timer
            // runs out
            advertPlayer = new ImagePlayer("FrontMenu/AdvertPics", FrontScreen, 0);
        }

        public void StartSingleMatch()
        {
            Reset();
            // a fresh world first, then the controller's level set-up, then the render flags
            // again, and then the main screen is shown
            CurrentFlowController = new SingleMatchController();
            CurrentFlowController.RestartLevel();
            MainScreen.Flags |= RelativityScreen.Flag_RenderContinuum | RelativityScreen.Flag_RenderMap;
            currentScreen = MainScreen;
        }

        // seconds as m:ss, or h:mm:ss from an hour
        public static string TimeToString(float t)
        {
            // a negative time shows as 0:00
            if (t < 0.0f)
            {
                t = 0.0f;
            }
            // cut to whole seconds, e.g. 125.9 gives 2:05 and 3725 gives 1:02:05
            int total = (int)t;
            int hours = total / 3600;
            int minutes = (total / 60) % 60;
            int seconds = total % 60;
            if (hours > 0)
            {
                return hours + ":" + minutes.ToString("00", CultureInfo.InvariantCulture) + ":" +
                    seconds.ToString("00", CultureInfo.InvariantCulture);
            }
            return minutes + ":" + seconds.ToString("00", CultureInfo.InvariantCulture);
        }

        public static void Write(StreamWriter sw, Vector2 v)
        {
            // X and then Y, one line each, as ReadVector2 reads them
            Write(sw, v.X);
            Write(sw, v.Y);
        }

        public static void Write(StreamWriter sw, bool v)
        {
            // writes True or False
            sw.WriteLine(v.ToString(CultureInfo.InvariantCulture));
        }

        public static void Write(StreamWriter sw, float v)
        {
            // "R" keeps enough digits for the value to be read back unchanged
            sw.WriteLine(v.ToString("R", CultureInfo.InvariantCulture));
        }

        public static void Write(StreamWriter sw, int v)
        {
            sw.WriteLine(v.ToString(CultureInfo.InvariantCulture));
        }

        public static void Write(StreamWriter sw, string v)
        {
            // a null string writes an empty line
            sw.WriteLine(v);
        }
    }
}
