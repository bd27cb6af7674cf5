/*
 * Polls the four gamepad slots on each Update call and passes each slot's GamePadState to the
 * matching GamePadHelper in GamePads. When player one's pad is disconnected, a synthetic state is
 * built from the keyboard instead. KeyboardPad asks the keymap for the key bound to each
 * GamePadKeys entry, AddButton turns held keys into buttons, and Axis turns pairs of opposing keys
 * into stick values. The static constructor fills GamePads and the keymap before any Update runs.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Relativity
{
    public static class XInputHelper
    {
        /// <summary>
        /// Filled with one entry for each PlayerIndex from One to Four, so Update's lookups by
        /// index always find a helper.
        /// </summary>
        public static Dictionary<PlayerIndex, GamePadHelper> GamePads;

        // with no pad connected, player one's pad is played from the keyboard
        private static Keymap keymap;

        static XInputHelper()
        {
            GamePads = new Dictionary<PlayerIndex, GamePadHelper>();
            // The loop relies on PlayerIndex One to Four being consecutive enum values.
            for (PlayerIndex idx = PlayerIndex.One; idx <= PlayerIndex.Four; idx++)
            {
                GamePads.Add(idx, new GamePadHelper());
            }

            keymap = new Keymap();
            keymap.Add(GamePadKeys.Start, Keys.Enter);
            keymap.Add(GamePadKeys.Back, Keys.Escape);
            keymap.Add(GamePadKeys.A, Keys.Space);
            keymap.Add(GamePadKeys.B, Keys.Back);
            keymap.Add(GamePadKeys.X, Keys.X);
            keymap.Add(GamePadKeys.Y, Keys.Y);
            keymap.Add(GamePadKeys.Up, Keys.Up);
            keymap.Add(GamePadKeys.Down, Keys.Down);
            keymap.Add(GamePadKeys.Left, Keys.Left);
            keymap.Add(GamePadKeys.Right, Keys.Right);
            // The triggers are bound here but are read directly in KeyboardPad as analog values,
            // not through AddButton.
            keymap.Add(GamePadKeys.LeftTrigger, Keys.Q);
            keymap.Add(GamePadKeys.RightTrigger, Keys.E);
            keymap.Add(GamePadKeys.LeftShoulder, Keys.D1);
            keymap.Add(GamePadKeys.RightShoulder, Keys.D3);
            // Each stick axis is a Min and Max key pair, and Axis subtracts for the Min key and
            // adds for the Max key.
            keymap.Add(GamePadKeys.ThumbstickLeftXMin, Keys.A);
            keymap.Add(GamePadKeys.ThumbstickLeftXMax, Keys.D);
            keymap.Add(GamePadKeys.ThumbstickLeftYMin, Keys.S);
            keymap.Add(GamePadKeys.ThumbstickLeftYMax, Keys.W);
            keymap.Add(GamePadKeys.ThumbstickRightXMin, Keys.J);
            keymap.Add(GamePadKeys.ThumbstickRightXMax, Keys.L);
            keymap.Add(GamePadKeys.ThumbstickRightYMin, Keys.K);
            keymap.Add(GamePadKeys.ThumbstickRightYMax, Keys.I);
        }

        public static void Update(Game game)
        {
            for (PlayerIndex idx = PlayerIndex.One; idx <= PlayerIndex.Four; idx++)
            {
                GamePadState state = GamePad.GetState(idx);
                // Only player one falls back to the keyboard. Pads two to four pass their
                // disconnected state to their helpers unchanged.
                if (!state.IsConnected && idx == PlayerIndex.One)
                {
                    state = KeyboardPad(Keyboard.GetState());
                }
                GamePads[idx].Update(state);
            }
        }

        private static GamePadState KeyboardPad(KeyboardState keys)
        {
            // Only held buttons are collected, so an empty list means no button is pressed.
            List<Buttons> buttons = new List<Buttons>();
            AddButton(buttons, keys, GamePadKeys.Start, Buttons.Start);
            AddButton(buttons, keys, GamePadKeys.Back, Buttons.Back);
            AddButton(buttons, keys, GamePadKeys.A, Buttons.A);
            AddButton(buttons, keys, GamePadKeys.B, Buttons.B);
            AddButton(buttons, keys, GamePadKeys.X, Buttons.X);
            AddButton(buttons, keys, GamePadKeys.Y, Buttons.Y);
            AddButton(buttons, keys, GamePadKeys.Up, Buttons.DPadUp);
            AddButton(buttons, keys, GamePadKeys.Down, Buttons.DPadDown);
            AddButton(buttons, keys, GamePadKeys.Left, Buttons.DPadLeft);
            AddButton(buttons, keys, GamePadKeys.Right, Buttons.DPadRight);
            AddButton(buttons, keys, GamePadKeys.LeftShoulder, Buttons.LeftShoulder);
            AddButton(buttons, keys, GamePadKeys.RightShoulder, Buttons.RightShoulder);

            // Diagonals are not normalized. W and D held together give a left stick of (1, 1),
            // with a length of about 1.41.
            Vector2 left = new Vector2(Axis(keys, GamePadKeys.ThumbstickLeftXMin, GamePadKeys.ThumbstickLeftXMax), Axis(keys, GamePadKeys.ThumbstickLeftYMin, GamePadKeys.ThumbstickLeftYMax));
            Vector2 right = new Vector2(Axis(keys, GamePadKeys.ThumbstickRightXMin, GamePadKeys.ThumbstickRightXMax), Axis(keys, GamePadKeys.ThumbstickRightYMin, GamePadKeys.ThumbstickRightYMax));
            float leftTrigger = 0.0f;
            float rightTrigger = 0.0f;
            // Keyboard triggers are all-or-nothing: 1.0 while the key is held, and 0 otherwise.
            if (keys.IsKeyDown(keymap.Get(GamePadKeys.LeftTrigger)))
            {
                leftTrigger = 1.0f;
            }
            if (keys.IsKeyDown(keymap.Get(GamePadKeys.RightTrigger)))
            {
                rightTrigger = 1.0f;
            }

            return new GamePadState(left, right, leftTrigger, rightTrigger, buttons.ToArray());
        }

        private static void AddButton(List<Buttons> buttons, KeyboardState keys, GamePadKeys key, Buttons button)
        {
            if (keys.IsKeyDown(keymap.Get(key)))
            {
                buttons.Add(button);
            }
        }

        /// <summary>
        /// Returns -1, 0 or 1. Holding both keys cancels out: A and D together give 0 - 1 + 1 = 0.
        /// </summary>
        private static float Axis(KeyboardState keys, GamePadKeys min, GamePadKeys max)
        {
            float value = 0.0f;
            if (keys.IsKeyDown(keymap.Get(min)))
            {
                value -= 1.0f;
            }
            if (keys.IsKeyDown(keymap.Get(max)))
            {
                value += 1.0f;
            }
            return value;
        }
    }
}
