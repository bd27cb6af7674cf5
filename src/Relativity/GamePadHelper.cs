/*
 * Turns the raw GamePadState snapshots, one per frame, into edge-triggered presses. Update takes
 * the new state, compares it with the one stored last time, and sets each *Pressed flag true for a
 * single frame per press. It also copies the thumbstick axes across. A trigger counts as pressed
 * when it crosses TRIGGER_DOWN.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Relativity
{
    public class GamePadHelper
    {
        public const float TRIGGER_DOWN = 0.5f;

        public GamePadState State;

        // true only on the frame the button went down
        public bool APressed;
        public bool BPressed;
        public bool XPressed;
        public bool YPressed;
        public bool StartPressed;
        public bool BackPressed;
        public bool UpPressed;
        public bool DownPressed;
        public bool LeftShoulderPressed;
        public bool RightShoulderPressed;
        public bool LeftTriggerPressed;
        public bool RightTriggerPressed;

        public float ThumbStickLeftX;
        public float ThumbStickLeftY;
        public float ThumbStickRightX;
        public float ThumbStickRightY;

        /// <summary>
        /// Reads the last state passed to Update; before the first call, the default state reports
        /// not connected.
        /// </summary>
        public bool IsConnected()
        {
            return this.State.IsConnected;
        }

        public void Update(GamePadState state)
        {
            // The previous state has to be kept before it is overwritten, since every edge test
            // needs both frames. Calling Update twice with the same state clears all the flags.
            GamePadState last = this.State;
            this.State = state;

            this.APressed = WentDown(state.Buttons.A, last.Buttons.A);
            this.BPressed = WentDown(state.Buttons.B, last.Buttons.B);
            this.XPressed = WentDown(state.Buttons.X, last.Buttons.X);
            this.YPressed = WentDown(state.Buttons.Y, last.Buttons.Y);
            this.StartPressed = WentDown(state.Buttons.Start, last.Buttons.Start);
            this.BackPressed = WentDown(state.Buttons.Back, last.Buttons.Back);
            this.UpPressed = WentDown(state.DPad.Up, last.DPad.Up);
            this.DownPressed = WentDown(state.DPad.Down, last.DPad.Down);
            this.LeftShoulderPressed = WentDown(state.Buttons.LeftShoulder, last.Buttons.LeftShoulder);
            this.RightShoulderPressed = WentDown(state.Buttons.RightShoulder, last.Buttons.RightShoulder);
            // A trigger fires when it moves from at most 0.5 to above it, e.g. 0.4 then 0.7; still
            // holding 0.7 on the next frame gives false.
            this.LeftTriggerPressed = state.Triggers.Left > TRIGGER_DOWN && last.Triggers.Left <= TRIGGER_DOWN;
            this.RightTriggerPressed = state.Triggers.Right > TRIGGER_DOWN && last.Triggers.Right <= TRIGGER_DOWN;

            this.ThumbStickLeftX = state.ThumbSticks.Left.X;
            this.ThumbStickLeftY = state.ThumbSticks.Left.Y;
            this.ThumbStickRightX = state.ThumbSticks.Right.X;
            this.ThumbStickRightY = state.ThumbSticks.Right.Y;
        }

        private static bool WentDown(ButtonState now, ButtonState before)
        {
            return now == ButtonState.Pressed && before == ButtonState.Released;
        }
    }
}
