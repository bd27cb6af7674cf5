/*
 * asks a yes-or-no question. The constructor lays the question out as title text with an answer
 * line below it, and puts the A and B button images beside "Yes" and "No". A or button 3 takes the
 * popup out of the chain and sends the answer, with the number it was given, to the messenger; the
 * thumbstick does nothing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Relativity
{
    public class SurePopup : TextPopup
    {
        protected Messenger messageTo;
        protected int passParam;

        public SurePopup(Messenger messageTo, int passParam, string text)
        {
            this.messageTo = messageTo;
            this.passParam = passParam;

            SetCentreAndMargin(340, 250);
            SetNumberOfLines(5);
            lineFlags[0] |= TextPopup.TextLineFlag_Title;
            lineFlags[1] |= TextPopup.TextLineFlag_Title;
            AddText(text, 0);
            // the answers on line 3, each after its button
            string gap = "      ";
            lines[3] = gap + "Yes" + gap + gap + "No";
            // the answer line's top lies 20 below the popup's top, past two lines of the 22 font
            // each with 5 added, and one line of the 18 font.
            int lineY = rectangle.Y + 20 + 2 * (RelativityGame.FontVedana22.LineSpacing + 5) + RelativityGame.FontVedana18.LineSpacing;

            Button yes = new Button(this);
            yes.Image = RelativityGame.AButtonS;
            AddButton(yes);
            yes.Position = new Vector2(rectangle.X + 20, lineY);

            Button no = new Button(this);
            no.Image = RelativityGame.BButtonS;
            AddButton(no);
            // the B image starts where the second gap begins, just before "No".
            no.Position = new Vector2(rectangle.X + 20 + RelativityGame.FontVedana18.MeasureString(gap + "Yes" + gap).X, lineY);
        }

        public override bool PassButtonPress(int button, GameTime gameTime)
        {
            if (button == (int)ButtonFunction.SF_A || button == 3)
            {
                if (PreviousPopup != null)
                {
                    // both links are cleared before SureResult runs, so the messenger already
                    // finds this popup out of the chain.
                    PreviousPopup.NextPopup = null;
                }
                PreviousPopup = null;
                messageTo.SureResult(button == (int)ButtonFunction.SF_A, passParam);
                return false;
            }
            return true;
        }

        public override bool PassThumbStick(float X, float Y, bool bRight, GameTime gameTime)
        {
            return false;
        }
    }
}
