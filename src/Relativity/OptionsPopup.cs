/*
 * Shows the three volume values held in RelativityGame.Options as selectable lines and lets the
 * pad change the highlighted one. PassPad turns d-pad presses into full stick deflection and hands
 * them to PassThumbStick, which steps the selected value at most once per 0.2 seconds of holding
 * and still passes every call on to the base popup. ChangeOption clamps the value and rebuilds the
 * text through FillList, and B leaves by way of PassButtonPress after saving.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Relativity
{
    // the options screen: music, effects and voice volume, 1..11
    public class OptionsPopup : SelectionPopup
    {
        public const int NUM_VOLUMES = 3;
        public const int MIN_VOLUME = 1;
        public const int MAX_VOLUME = 11;

        /// <summary>
        /// Seconds left before a held stick may change the value again; it counts down only while
        /// positive.
        /// </summary>
        protected float changeTimer;

        public OptionsPopup()
        {
            title = "Options";
            SetNumberOfLines(NUM_VOLUMES + 2);
            numSelections = NUM_VOLUMES;
            SetCentreAndMargin(340, 200);
            changeTimer = 0.0f;
            FillList();
        }

        public void FillList()
        {
            lines[0] = "Music volume:  " + RelativityGame.Options[0];
            lines[1] = "Effects volume:  " + RelativityGame.Options[1];
            lines[2] = "Voice volume:  " + RelativityGame.Options[2];
            lines[4] = "Left / right changes, B goes back";
        }

        public void ChangeOption(int idx, int change)
        {
            // The value is clamped to 1..11 after the step, so at 11 a step of +1 gives 12 and is
            // pulled back to 11.
            RelativityGame.Options[idx] += change;
            if (RelativityGame.Options[idx] < MIN_VOLUME)
            {
                RelativityGame.Options[idx] = MIN_VOLUME;
            }
            if (RelativityGame.Options[idx] > MAX_VOLUME)
            {
                RelativityGame.Options[idx] = MAX_VOLUME;
            }

            // Music changes call ChangeVolume and effects changes play SFX_POSITIVE; a voice
            // change makes no sound call here.
            if (idx == 0)
            {
                RelativityGame.SoundManager.ChangeVolume(0.4f);
            }
            else if (idx == 1)
            {
                RelativityGame.SoundManager.PlaySFX(SoundManager.SFX_POSITIVE, 0.5f);
            }

            FillList();
        }

        // the pad's stick or d-pad moves and changes, B saves and goes back
        public void PassPad(GamePadHelper pad, GameTime gameTime)
        {
            float x = pad.ThumbStickLeftX;
            float y = pad.ThumbStickLeftY;

            // Right is checked after Left, so holding both gives x = 1; Down likewise wins over
            // Up.
            if (pad.State.DPad.Left == ButtonState.Pressed)
            {
                x = -1.0f;
            }
            if (pad.State.DPad.Right == ButtonState.Pressed)
            {
                x = 1.0f;
            }
            if (pad.State.DPad.Up == ButtonState.Pressed)
            {
                y = 1.0f;
            }
            if (pad.State.DPad.Down == ButtonState.Pressed)
            {
                y = -1.0f;
            }

            PassThumbStick(x, y, false, gameTime);

            if (pad.BPressed)
            {
                PassButtonPress(3, gameTime);
            }
        }

        public override bool PassThumbStick(float X, float Y, bool bRight, GameTime gameTime)
        {
            if (!bRight)
            {
                // Past the 0.5 dead zone a held stick steps once, then waits out the 0.2 s timer;
                // the frame that brings the timer to zero or below only ticks, so the next step
                // comes a frame later.
                if (changeTimer > 0.0f)
                {
                    changeTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
                else if (X > 0.5f)
                {
                    ChangeOption(currentSelected, 1);
                    changeTimer = 0.2f;
                }
                else if (X < -0.5f)
                {
                    ChangeOption(currentSelected, -1);
                    changeTimer = 0.2f;
                }
            }

            return base.PassThumbStick(X, Y, bRight, gameTime);
        }

        public override bool PassButtonPress(int button, GameTime gameTime)
        {
            if (button == 3)
            {
                // Saving before leaving keeps the new volumes, and returning false here skips the
                // base handler.
                RelativityGame.TheGame.SaveOptions();
                RelativityGame.TheGame.GotoFrontEnd();
                return false;
            }

            return base.PassButtonPress(button, gameTime);
        }
    }
}
