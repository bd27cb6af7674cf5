using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

// one game window at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Relativity.Tests
{
    // base of the game tests: a real RelativityGame run frame by frame, each frame one update of 1/60 s;
    // keys are pressed by putting them in MonoGame's own keyboard list, so they reach the game through
    // XInputHelper and the Keymap as pad presses (Enter = Start, Space = A, Backspace = B, ...)
    public class GameTest : IDisposable
    {
        public const int FRAMES_PER_SECOND = 60;

        // MonoGame DesktopGL keeps the keys that are down in Keyboard._keys (its window's list)
        private static readonly FieldInfo keysField = typeof(Keyboard).GetField("_keys", BindingFlags.Static | BindingFlags.NonPublic);
        // Game.Tick runs as many updates as this holds target times
        private static readonly FieldInfo accumulatedField = typeof(Game).GetField("_accumulatedElapsedTime", BindingFlags.Instance | BindingFlags.NonPublic);

        protected RelativityGame game;

        static GameTest()
        {
            // options and saved games go to a folder of this test run, not the user's
            string dataHome = Path.Combine(Path.GetTempPath(), "relativity-tests-" + Environment.ProcessId);
            Directory.CreateDirectory(dataHome);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
        }

        public GameTest()
        {
            // the game opens Content/ and content/ relative to its folder, as Program.Main sets it
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            Guide.SimulateTrialMode = true;
            game = new RelativityGame();
            // the list is the game window's: it exists once the game does
            KeyList().Clear();
            Frame();
            // frames as fast as they come, not at the screen's rate
            GraphicsDeviceManager graphics = (GraphicsDeviceManager)game.Services.GetService(typeof(IGraphicsDeviceManager));
            graphics.SynchronizeWithVerticalRetrace = false;
            graphics.ApplyChanges();
            // nor slowed down for a window without focus
            game.InactiveSleepTime = TimeSpan.Zero;
        }

        public static List<Keys> KeyList()
        {
            return (List<Keys>)keysField.GetValue(null);
        }

        public void Frame()
        {
            accumulatedField.SetValue(game, game.TargetElapsedTime);
            game.RunOneFrame();
        }

        public void Frames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                Frame();
            }
        }

        public void Seconds(float seconds)
        {
            Frames((int)(seconds * FRAMES_PER_SECOND));
        }

        public void Hold(Keys key)
        {
            if (!KeyList().Contains(key))
            {
                KeyList().Add(key);
            }
        }

        public void Release(Keys key)
        {
            KeyList().Remove(key);
        }

        // down for one frame, up for the next
        public void Press(Keys key)
        {
            Hold(key);
            Frame();
            Release(key);
            Frame();
        }

        // from the start: the logo runs out, Enter on "press start", the front-end menu has faded in
        public void ToFrontEnd()
        {
            Seconds(ImagePlayer.SHOW_TIME + 0.5f);
            Press(Keys.Enter);
            Seconds(2.5f);
        }

        public virtual void Dispose()
        {
            KeyList().Clear();
            game.Dispose();
        }
    }
}
