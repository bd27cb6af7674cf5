using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Relativity
{
    public class RelativityGame : Game
    {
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
            throw new NotImplementedException();
        }

        public void GotoOptions()
        {
            throw new NotImplementedException();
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
            throw new NotImplementedException();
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
            throw new NotImplementedException();
        }

        public void SelectDevice()
        {
            throw new NotImplementedException();
        }

        public void ShowAdvert()
        {
            throw new NotImplementedException();
        }

        public static bool SOUND_OFF;
        public static SoundManager SoundManager;
        public static Texture2D StartButtonS;
        public void StartSingleMatch()
        {
            throw new NotImplementedException();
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
