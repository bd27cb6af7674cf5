using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.IO;

namespace Relativity
{
    /// <summary>
    /// Lines are drawn top down from 20 pixels inside the rectangle. Title lines use Vedana22 and
    /// advance LineSpacing + 5 (15 more with SelectionSpacing); others use Vedana18 and LineSpacing
    /// (5 more). A null line draws nothing but keeps its height, leaving room for a button.
    /// AddTextFrom repeats this spacing to place buttons, so the two must change together.
    /// </summary>
    public class TextPopup : Popup
    {
        // Some flags we use
        public static int TextLineFlag_Title = 1;
        /// <summary>
        /// Popup flags are a separate bit set from line flags: value 1 means Title on a line but
        /// NoBackGround on the popup.
        /// </summary>
        public static int TextPopupFlags_NoBackGround = 1;
        public static int TextPopupFlags_NoBorder = 2;
        public static int TextPopupFlags_SelectionSpacing = 4;

        protected string[] lines;		// the lines of text
        protected int[] lineFlags;		// container to hold flags like Title, etc.
        protected int numLines;			// the number of lines that can be used right now.
        protected int textPopupFlags;	// flags for customisation
        protected int gapAtEnd;			// how much space will be left at the end of a line? (default=0 => spread text as wide as possible)

        public string[] Lines
        {
            get
            {
                return lines;
            }
        }

        public int[] LineFlags
        {
            get
            {
                return lineFlags;
            }
        }

        public int NumLines
        {
            get
            {
                return numLines;
            }
        }

        public int TextPopupFlags
        {
            get
            {
                return textPopupFlags;
            }
            set
            {
               textPopupFlags = value;
            }
        }
      
        public int GapAtEnd
        {
            get
            {
                return gapAtEnd;
            }
            set
            {
                gapAtEnd = value;
            }
        }

        
        
        public TextPopup()
        {
            // numLines 0 makes Render draw nothing until SetNumberOfLines is called.
            numLines = 0;
            gapAtEnd = 0;
        }

        /// <summary>
        /// Replaces both arrays, clearing all text and flags, so line flags must be set after this
        /// call. New lines are null, which Render shows as blank space.
        /// </summary>
        public void SetNumberOfLines(int no)
        {
            lines = new string[no];
            lineFlags = new int[no];
            numLines = no;
        }

        public void AddText(string text, int startLine)
        {
            int width = rectangle.Width - 40; // the 40 is for margins of 20.
            int line = startLine;
            lines[line] = "";
            // Always carry on filling last line that has space, put in new lines
            // when text gets too long.
            SpriteFont font = RelativityGame.FontVedana18;
            if ((lineFlags[line] & TextLineFlag_Title) != 0)
            {
                font = RelativityGame.FontVedana22;
            }

            string[] words = text.Split(' ');
            foreach (string word in words)
            {
                // A word too wide even for an empty line still moves on, leaving the current line
                // empty.
                if (font.MeasureString(lines[line] + word).Length() > width - gapAtEnd)
                {
                    // next line
                    line++;
                    if (line >= numLines)
                    {
                        break; // out of range
                    }
                    lines[line] = "";
                }
                lines[line] += word + ' ';
            }
        }

        /// <summary>
        /// Each file line starts a new popup line. With bWrap, long lines wrap and the words (A),
        /// (B), (X), (Y) and (START) become button images placed in the text. Without it, those
        /// words stay as text, and any word that does not fit is dropped while a later shorter one
        /// can still be added.
        /// </summary>
        public void AddTextFrom(string fileName, int startLine, int skipLines, bool bWrap)
        {
            // Text popup is supposed to have all blank lines with correct tags already,
            // this routine just fills in the text from a game data file, and adds buttons if
            // it detects codes for them. Otherwise assumes no wrap round, lines must come in same size
            // as the text popup dimensions need.
            int i;
            int width = rectangle.Width - 40; // the 40 is for margins of 20.
            int line = startLine;
            string inLine;
            StreamReader sr = new StreamReader(fileName);
            try
            {
                for (i = 0; i < skipLines; i++)
                {
                    sr.ReadLine();
                }
                // Two pixels above where Render starts the first row's text.
                int buttonYPos = rectangle.Y+18;
                // Walks past the lines above startLine with Render's spacing so the first button
                // lands on the right row.
                for (i = 0; i < startLine; i++)
                {
                    if ((lineFlags[i] & TextLineFlag_Title) != 0)
                    {
                        buttonYPos += RelativityGame.FontVedana22.LineSpacing + 5;
                        if ((textPopupFlags & TextPopupFlags_SelectionSpacing) != 0)
                        {
                            buttonYPos += 15;
                        }
                    }
                    else
                    {
                        buttonYPos += RelativityGame.FontVedana18.LineSpacing;
                        if ((textPopupFlags & TextPopupFlags_SelectionSpacing) != 0)
                        {
                            buttonYPos += 5;
                        }
                    }
                }
                while (!sr.EndOfStream)
                {
                    // Stops at end of file or at the last popup line, whichever comes first.
                    if (line >= numLines)
                    {
                        break; // out of range
                    }
                    inLine = sr.ReadLine();


                    // Always carry on filling last line that has space, put in new lines
                    // when text gets too long.
                    lines[line] = "";
                    SpriteFont font = RelativityGame.FontVedana18;
                    if ((lineFlags[line] & TextLineFlag_Title) != 0)
                    {
                        font = RelativityGame.FontVedana22;
                    }

                    // Split on single spaces: two spaces in a row give an empty word, which adds
                    // an extra space.
                    string[] words = inLine.Split(' ');
                    if (bWrap)
                    {
                        foreach (string word in words)
                        {
                            float saveX;
                            Button but;
                            Vector2 vec = font.MeasureString(lines[line] + word);
                            if (vec.Length() > width - gapAtEnd)
                            {
                                // next line
                                if ((lineFlags[line] & TextLineFlag_Title) != 0)
                                {
                                    // Advances buttonYPos for the line being left, by that line's
                                    // own flag.
                                    buttonYPos += RelativityGame.FontVedana22.LineSpacing + 5;
                                    if ((textPopupFlags & TextPopupFlags_SelectionSpacing) != 0)
                                    {
                                        buttonYPos += 15;
                                    }
                                }
                                else
                                {
                                    buttonYPos += RelativityGame.FontVedana18.LineSpacing;
                                    if ((textPopupFlags & TextPopupFlags_SelectionSpacing) != 0)
                                    {
                                        buttonYPos += 5;
                                    }
                                }
                                line++;
                                if (line >= numLines)
                                {
                                    // Leaves mid-line once lines run out; the finally still closes
                                    // the reader.
                                    return;
                                }
                                lines[line] = "";
                            }
                            if (word == "(A)" || word == "(B)" || word == "(X)" || word == "(Y)" || word == "(START)")
                            {
                                // Placed after the text already on the line, measured from X + 13
                                // rather than the text's X + 20.
                                saveX = rectangle.X + 13 + font.MeasureString(lines[line]).Length();
                                but = new Button(this);
                                but.Type = (int)ButtonFunction.SF_LVL_MESSAGE;
                                if (word == "(A)")
                                {
                                    but.Image = RelativityGame.AButtonS;
                                }
                                else if (word == "(B)")
                                {
                                    but.Image = RelativityGame.BButtonS;
                                }
                                else if (word == "(X)")
                                {
                                    but.Image = RelativityGame.XButtonS;
                                }
                                else if (word == "(Y)")
                                {
                                    but.Image = RelativityGame.YButtonS;
                                }
                                else if (word == "(START)")
                                {
                                    but.Image = RelativityGame.StartButtonS;
                                }
                                AddButton(but);
                                but.Position = new Vector2(saveX,buttonYPos);
                                // Four spaces hold the button's place in the text so later words
                                // start after it.
                                lines[line] += "    "; // hope this is enough room for any button
                            }
                            else
                            {
                                lines[line] += word + ' ';
                            }
                        }
                    }
                    else
                    {
                        foreach (string word in words)
                        {
                            Vector2 vec = font.MeasureString(lines[line] + word);
                            if (vec.Length() < width - gapAtEnd)
                            {
                                lines[line] += word + ' ';
                            }
                        }
                    }
                    // Advances by the flag of the last popup line this file line reached.
                    if ((lineFlags[line] & TextLineFlag_Title) != 0)
                    {
                        buttonYPos += RelativityGame.FontVedana22.LineSpacing + 5;
                        if ((textPopupFlags & TextPopupFlags_SelectionSpacing) != 0)
                        {
                            buttonYPos += 15;
                        }
                    }
                    else
                    {
                        buttonYPos += RelativityGame.FontVedana18.LineSpacing;
                        if ((textPopupFlags & TextPopupFlags_SelectionSpacing) != 0)
                        {
                            buttonYPos += 5;
                        }
                    }
                    line++;
                }
            }
            finally
            {
                // Closes the file even when a line index or a read throws.
                if (sr != null)
                    sr.Dispose();
            }
        }

        public override void Render(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // Without lines, nothing is drawn, not even background, border or buttons.
            if (numLines == 0)
            {
                return;
            }
            
            if ((textPopupFlags & TextPopupFlags_NoBackGround) == 0)
            {
                spriteBatch.Draw(RelativityGame.Background, rectangle, RelativityGame.POPUP_COLOR);
            }
            if ((textPopupFlags & TextPopupFlags_NoBorder) == 0)
            {
                DrawBorder(spriteBatch, 10, rectangle);
            }
            int i;
            Vector2 nullVec = new Vector2(0, 0);
            int curY = rectangle.Y + 20;
            for (i = 0; i < numLines; i++)
            {
                if (lines[i] == null)
                {
                    // space where a button goes
                    if ((lineFlags[i] & TextLineFlag_Title) != 0)
                    {
                        curY += RelativityGame.FontVedana22.LineSpacing + 5;
                        if ((textPopupFlags & TextPopupFlags_SelectionSpacing) != 0)
                        {
                            curY += 15;
                        }
                    }
                    else
                    {
                        curY += RelativityGame.FontVedana18.LineSpacing;
                        if ((textPopupFlags & TextPopupFlags_SelectionSpacing) != 0)
                        {
                            curY += 5;
                        }
                    }
                    continue;
                }
                Vector2 position = new Vector2(rectangle.X + 20, curY);
                if ((lineFlags[i] & TextLineFlag_Title) != 0)
                {
                    spriteBatch.DrawString(RelativityGame.FontVedana22, lines[i], position, Color.White, 0, nullVec, 1, SpriteEffects.None, RelativityGame.HUDLayer);
                    curY += RelativityGame.FontVedana22.LineSpacing + 5;
                    if ((textPopupFlags & TextPopupFlags_SelectionSpacing) != 0)
                    {
                        curY += 15;
                    }
                }
                else
                {
                    spriteBatch.DrawString(RelativityGame.FontVedana18, lines[i], position, Color.White, 0, nullVec, 1, SpriteEffects.None, RelativityGame.HUDLayer);
                    curY += RelativityGame.FontVedana18.LineSpacing;
                    if ((textPopupFlags & TextPopupFlags_SelectionSpacing) != 0)
                    {
                        curY += 5;
                    }
                }
            }
            RenderButtons(spriteBatch, gameTime);

            base.Render(spriteBatch, gameTime);
        }
    }





    /// <summary>
    /// A text list with one highlighted line, moved by the left stick. currentSelected is -1 for
    /// none, and numSelections should not exceed the number of lines.
    /// </summary>
    public class SelectionPopup : TextPopup
    {
        protected string title;			// may or may not be part of lines. This is always right at top left
        protected int currentSelected;	// which line is the selection (score) on? =-1 if none
        protected float moveTimer;		// When triangle is held and blinks in 3/10 s
        protected int numSelections;	// how many lines can the scan come to rest on?

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }

        public int CurrentSelected
        {
            get
            {
                return currentSelected;
            }
            set
            {
                currentSelected = value;
            }
        }

        public int NumSelections
        {
            get
            {
                return numSelections;
            }
            set
            {
                numSelections = value;
            }
        }


        public SelectionPopup()
        {
            currentSelected = 0;
            moveTimer = 0;
            numSelections = 0;
        }

        public override bool PassThumbStick(float X, float Y, bool bRight, GameTime gameTime)
        {
            if (!bRight)
            {
                float timeElapsed, absY;
                // The timer only runs down on left-stick calls; holding the stick past 0.5 moves
                // one line every 0.2 s.
                if (moveTimer > 0)
                {
                    timeElapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
                    moveTimer -= timeElapsed;
                }
                else
                {
                    absY = Math.Abs(Y);
                    if (absY > 0.5f)
                    {
                        if (Y > 0)
                        {
                            // Up lowers the index and wraps to the bottom; with no selections this
                            // leaves -1.
                            currentSelected--;
                            moveTimer = 0.2f;
                            if (currentSelected < 0)
                            {
                                currentSelected = numSelections - 1;
                            }
                        }
                        else
                        {
                            currentSelected++;
                            moveTimer = 0.2f;
                            if (currentSelected >= numSelections)
                            {
                                currentSelected = 0;
                            }
                        }

                    }
                }
            }
            // Every stick call, left or right, is also offered to the next popup; false means that
            // popup took it.
            if (nextPopup != null && !nextPopup.PassThumbStick(X, Y, bRight, gameTime))
            {
                return false;
            }
            return true;
        }
       
        public override void Render(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // Background and border are always drawn; textPopupFlags are not read here.
            spriteBatch.Draw(RelativityGame.Background, Rectangle, RelativityGame.POPUP_COLOR);
            DrawBorder(spriteBatch, 10, rectangle);
            int i;
            Vector2 nullVec = new Vector2(0, 0);
            int curY = Rectangle.Y + 20;

            Vector2 titlePosition = new Vector2(Rectangle.X + 20, curY);

            if (title != null)
            {
                spriteBatch.DrawString(RelativityGame.FontVedana22, title, titlePosition, Color.White, 0, nullVec, 1, SpriteEffects.None, RelativityGame.HUDLayer);
            }
            // Title room is kept even when title is null.
            curY += RelativityGame.FontVedana22.LineSpacing+20;

            for (i = 0; i < NumLines; i++)
            {
                if (lines[i] == null)
                {
                    // space where a button goes
                    curY += RelativityGame.FontVedana18.LineSpacing;
                    continue;
                }
                if ((lineFlags[i] & TextLineFlag_Title) != 0)
                {
                    // Title lines get 10 pixels extra above them.
                    curY += 10;
                }
                Vector2 position = new Vector2(Rectangle.X + 20, curY);
                if ((lineFlags[i] & TextLineFlag_Title) != 0)
                {
                    spriteBatch.DrawString(RelativityGame.FontVedana22, lines[i], position, Color.White, 0, nullVec, 1, SpriteEffects.None, RelativityGame.HUDLayer);
                }
                else
                {
                    spriteBatch.DrawString(RelativityGame.FontVedana18, lines[i], position, Color.White, 0, nullVec, 1, SpriteEffects.None, RelativityGame.HUDLayer);
                }
                if (currentSelected == i)
                {
                    // highlight background
                    Rectangle rect = new Rectangle(Rectangle.X + 20, curY, Rectangle.Width - 40, RelativityGame.FontVedana18.LineSpacing);
                    spriteBatch.Draw(RelativityGame.Background, rect, new Color(255, 0, 0, 128));
                }

                curY += RelativityGame.FontVedana18.LineSpacing + 5;
            }
            RenderButtons(spriteBatch, gameTime);

            // The next popup is drawn after this one, so it lies over it.
            if (nextPopup != null)
            {
                nextPopup.Render(spriteBatch, gameTime);
            }
        }
    }





    /// <summary>
    /// Left half of the screen lists the planet's queue. timeList, as the next popup, is drawn
    /// inside its right side with each entry's time.
    /// </summary>
    public class BuildQueuePopup : SelectionPopup
    {
        // The popup of time lists etc. has been incorporated into this class which used to just show the build queue.
        // I did this so that I wouldn't have to pass two popups ('A' button would be one popup for confirm and other popup would be
        // uninitialised). Also so the confirm 'A' button can delete queue items.
        private BuildSelectionPopup parentPop;
        private TextPopup timeList;
        private int[] buildIds; // which build id is each line on? Note that repeatable builds may appear twice on the list, Boo!

        public int[] BuildIds
        {
            get
            {
                return buildIds;
            }
            set
            {
                buildIds = value;
            }
        }

        public BuildQueuePopup(BuildSelectionPopup parent, int max)
        {
            parentPop = parent;
            SetNumberOfLines(max);
            numSelections = 0;
            // One build id per line, sized like lines.
            buildIds = new int[max];

            // define the time list
            timeList = new TextPopup();
            timeList.SetNumberOfLines(30);
            timeList.LineFlags[0] |= TextPopup.TextLineFlag_Title; // use "Time to build" title size
            timeList.TextPopupFlags |= TextPopup.TextPopupFlags_SelectionSpacing; // to match build queue popup (which has spacing like build selection popup)
            timeList.TextPopupFlags |= TextPopup.TextPopupFlags_NoBackGround; // don't draw anything
            timeList.TextPopupFlags |= TextPopup.TextPopupFlags_NoBorder;
            // append time list
            nextPopup = timeList;
            timeList.PreviousPopup = this; // necessary so we can ascend the ordered popup list when ended.
            // time list will be set up to draw starting at the right of the build queue popup after build queue content is established
            // (w). The reason it is started later is that ResetLayout will be trying to create a build queue that is exactly the right
            // size, so until all the text exists, we don't know the width.
        }

        public void SetTimeListDimensions(int width)
        {
            // Flush with this popup's right edge: X 100, Width 570 and width 150 put it at 520.
            timeList.SetX(rectangle.X + (rectangle.Width - width));
            timeList.SetY(rectangle.Y);
            timeList.SetWidth(width);
            timeList.SetHeight(rectangle.Height);
        }

        public override bool PassButtonPress(int button, GameTime gameTime)
        {
            // A removes the selected entry; the press still goes to the base afterwards.
            if (numSelections > 0 && button == (int)ButtonFunction.SF_A && parentPop != null) // something to remove
            {
                PlayerPlanet plan = parentPop.Planet.PlayerPlanet;
                if (plan != null && currentSelected >= 0)
                {
                    // Index and id are both passed, since the same repeatable id can be on more
                    // than one line.
                    plan.RemoveFromBuildQueue(currentSelected, buildIds[currentSelected]);
                }
                // Refills even if nothing was removed.
                parentPop.FillList(); // rebuild both popup lists
            }
            return base.PassButtonPress(button, gameTime);
        }

        public override bool PassThumbStick(float X, float Y, bool bRight, GameTime gameTime)
        {
            // The left stick is handled here only and never reaches timeList; the right stick
            // does.
            if (!bRight && parentPop != null) // left thumb
            {
                if (moveTimer > 0)
                {
                    float timeElapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
                    moveTimer -= timeElapsed;
                }
                else if (X < -0.7f && parentPop.NumSelections > 0) // Bring back into control
                {
                    currentSelected = -1;
                    parentPop.QueueInControl = false;
                    parentPop.CurrentSelected = 0; // start with something in control!
                    parentPop.FillInfo(); // make sure auxilliary stuff is updated
                }
                else if (numSelections > 0)
                {
                    if (Y > 0.5f)
                    {
                        currentSelected--;
                        moveTimer = 0.2f;
                        if (currentSelected < 0)
                        {
                            currentSelected = numSelections - 1;
                        }
                        parentPop.FillInfo(); // make sure auxilliary stuff is updated
                    }
                    else if (Y < -0.5f)
                    {
                        currentSelected++;
                        moveTimer = 0.2f;
                        if (currentSelected >= numSelections)
                        {
                            currentSelected = 0;
                        }
                        parentPop.FillInfo(); // make sure auxilliary stuff is updated
                    }
                }
                return false; // never wander to other pops
            }

            if (nextPopup != null && !nextPopup.PassThumbStick(X, Y, bRight, gameTime))
            {
                return false;
            }

            return true;
        }


        public override void SetCentreAndMargin(int xmargin, int ymargin)
        {
            // Half the space between the side margins: 70 gives (1280 - 140) / 2 = 570.
            int width = 1280 - (2 * xmargin);
            int popwidth = (int)(0.5f * width);
            rectangle = new Rectangle(xmargin, ymargin, popwidth, 720 - (2 * ymargin));
        }

        public void FillList()
        {
            Title = "Build queue";
            numSelections = 0;
            int i;
            PlayerPlanet plan = parentPop.Planet.PlayerPlanet;

            // All lines are cleared first so entries from a longer old queue don't linger.
            for (i = 0; i < numLines; i++)
            {
                lines[i] = null;
            }

            if (plan != null)
            {
                for (i = 0; i < plan.NumBuildQueue; i++)
                {
                    // Negative queue slots are skipped, so a line index need not match a queue
                    // index; buildIds maps back.
                    if (plan.BuildQueue[i] >= 0)
                    {
                        buildIds[numSelections] = plan.BuildQueue[i];
                        lines[numSelections] = RelativityGame.Builds[plan.BuildQueue[i]].ShortName;
                        numSelections++;
                    }
                }
            }
            if (numSelections == 0)
            {
                parentPop.QueueInControl = false; // just in case we removed all builds
            }
            // An empty queue leaves -1, meaning no selection.
            if (currentSelected >= numSelections)
            {
                currentSelected = numSelections - 1; // just in case we removed last build
            }
            // FillTime reads buildIds and numSelections as just set here.
            parentPop.FillInfo();
            FillTime();
        }

        public void FillTime()
        {
            timeList.AddText("", 0); // to get 2 line spacing here
            int i;
            PlayerPlanet plan = parentPop.Planet.PlayerPlanet;
            
            if (plan == null)
            {
                // With no PlayerPlanet the old times stay.
                return;
            }
            
            // Stops one short so line i + 1 stays inside the list; lines past the queue are set to
            // "".
            for (i = 0; i < timeList.NumLines-1; i++) // couple will be unused but never mind
            {
                string newLine = "";
                if (i < numSelections)
                {
                    float totBuild = RelativityGame.Builds[buildIds[i]].TimeToBuild; // in seconds at 0.6 * work rate
                    float workDone = plan.BuildWorkDone[buildIds[i]]; // in seconds at 1.0 * work rate
                    // Only the head of the queue uses stored progress for a repeatable build;
                    // later copies show the full time.
                    if (i > 0 && RelativityGame.Builds[buildIds[i]].IsRepeatable)
                    {
                        workDone = 0; // repeatable such as probe build are pre-started ready for immediate launch
                    }
                    float rate = plan.Population;
                    if (rate > 8000)
                    {
                        rate = 8000; // max pop rate of 8 billion for work effects
                    }
                    rate += 2000; // so a small planet still works
                    float factor = 0.8f; // Build adjust factor up to 1.2, so don't match pop rate at 10 billion (would be 1). 
                    // 700000 milliScreams at 8 billion people = full time. 20% boost means 11.48 days.
                    // (1.5/16)*10.2 = time to build 1 cargo ship including fuel = 0.956 s
                    if ((plan.BuildFlags[1] & RelativityGame.PBF2_WORK_BOOST) != 0)
                    {
                        factor += 0.4f;
                    }
                    factor *= (plan.GetHappinessAdjust());
                    // Population 5000, no boost, happiness adjust 1: (5000 + 2000) * 0.8 = 5600.
                    // Population 12000 is capped at 8000, giving 10000 * 0.8 = 8000, or 12000 with
                    // the boost.
                    rate *= factor;



                    float timeToBuild = (totBuild - workDone) / rate; // matches progress bar
                    newLine += RelativityGame.TimeToString(timeToBuild);
                }
                timeList.Lines[i+1] = newLine;
            }
        }

    }
}
