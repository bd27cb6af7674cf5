using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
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
        /// <summary>
        /// a frame is one TargetElapsedTime, which MonoGame sets to 1/60 s by default; Seconds
        /// converts with this rate
        /// </summary>
        public const int FRAMES_PER_SECOND = 60;

        // MonoGame DesktopGL keeps the keys that are down in Keyboard._keys (its window's list)
        private static readonly FieldInfo keysField = typeof(Keyboard).GetField("_keys", BindingFlags.Static | BindingFlags.NonPublic);
        // a disposed game shuts OpenAL down but leaves this at Initialized, so the next game would get no sound
        private static readonly FieldInfo soundStateField = typeof(SoundEffect).GetField("_systemState", BindingFlags.Static | BindingFlags.NonPublic);
        // Game.Tick runs as many updates as this holds target times
        private static readonly FieldInfo accumulatedField = typeof(Game).GetField("_accumulatedElapsedTime", BindingFlags.Instance | BindingFlags.NonPublic);
        // ... to which it adds the real time since the last tick, unless the last tick is now
        private static readonly FieldInfo previousTicksField = typeof(Game).GetField("_previousTicks", BindingFlags.Instance | BindingFlags.NonPublic);
        private static readonly FieldInfo gameTimerField = typeof(Game).GetField("_gameTimer", BindingFlags.Instance | BindingFlags.NonPublic);

        protected RelativityGame game;

        /// <summary>
        /// runs once per test run, before any game reads XDG_DATA_HOME; the process id keeps
        /// parallel runs in separate folders
        /// </summary>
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
            // each test starts from the default options
            File.Delete(RelativityGame.OptionsFileName());
            Start();
        }

        // a new game, as at a start of the program
        public void Start()
        {
            // reset before each new game so it sets OpenAL up again; the enum type is not public,
            // hence Enum.Parse
            soundStateField.SetValue(null, Enum.Parse(soundStateField.FieldType, "NotInitialized"));
            game = new RelativityGame();
            // the list is the game window's: it exists once the game does
            KeyList().Clear();
            // the first RunOneFrame initialises the game and creates its graphics device, which
            // the settings below change
            Frame();
            // frames as fast as they come, not at the screen's rate
            GraphicsDeviceManager graphics = (GraphicsDeviceManager)game.Services.GetService(typeof(IGraphicsDeviceManager));
            graphics.SynchronizeWithVerticalRetrace = false;
            graphics.ApplyChanges();
            // nor slowed down for a window without focus
            game.InactiveSleepTime = TimeSpan.Zero;
        }

        // the game closed, a new one started
        public void Restart()
        {
            game.Dispose();
            Start();
        }

        // a private field of the game's objects, e.g. Field(game, "currentScreen")
        public static object Field(object owner, string name)
        {
            // finds only fields declared on the object's runtime class itself; a private field of
            // a base class is not found, and GetField then returns null
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        public static List<Keys> KeyList()
        {
            return (List<Keys>)keysField.GetValue(null);
        }

        public void Frame()
        {
            // exactly one target time, so RunOneFrame runs one update however much real time has
            // passed
            accumulatedField.SetValue(game, game.TargetElapsedTime);
            System.Diagnostics.Stopwatch timer = (System.Diagnostics.Stopwatch)gameTimerField.GetValue(game);
            // null until the game has run its first frame
            if (timer != null)
            {
                previousTicksField.SetValue(game, timer.Elapsed.Ticks);
            }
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
            // truncates: 1.5 s gives 90 frames, a time under 1/60 s gives none
            Frames((int)(seconds * FRAMES_PER_SECOND));
        }

        public void Hold(Keys key)
        {
            // never listed twice, so one Release always lets the key go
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
            // the game sees the key down on the first frame and up on the second; a press takes
            // two frames
            Hold(key);
            Frame();
            Release(key);
            Frame();
        }

        // from the start: A ends the logo, Enter on "press start", the front-end menu has faded in
        public void ToFrontEnd()
        {
            Press(Keys.Space);
            Press(Keys.Enter);
            Seconds(2.0f);
        }

        public virtual void Dispose()
        {
            // cleared before disposing, so the next test's game starts with no keys down
            KeyList().Clear();
            game.Dispose();
        }
    }
}
