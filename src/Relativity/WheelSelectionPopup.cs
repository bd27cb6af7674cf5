using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Relativity
{
    // a menu the central wheel opens on a planet: a list on the left half with an info text under it,
    // A acts on the selected line, B goes back to the wheel; a queue popup may sit on the right half
    public abstract class WheelSelectionPopup : SelectionPopup
    {
        protected Planet planet;
        public Planet Planet
        {
            get { return this.planet; }
        }

        protected Popup rightPanel;
        protected SelectionPopup queuePopup;
        protected int[] queueIds;
        protected bool queueInControl;
        public bool QueueInControl
        {
            set { this.queueInControl = value; }
        }

        protected int[] ids;
        protected Ship[] ships;

        public WheelSelectionPopup(Planet planet, int max)
        {
            this.planet = planet;
            this.rightPanel = null;
            this.queuePopup = null;
            this.queueInControl = false;
            this.infoFileKind = null;
            this.ids = new int[max];
            this.ships = new Ship[max];
            SetNumberOfLines(max);

            // the push that opened this menu is not a move in it
            this.moveTimer = 0.3f;
        }

        // the queue shows on the right, with nothing selected until it is given control
        protected void SetQueue(SelectionPopup queue, int[] ids)
        {
            this.queuePopup = queue;
            this.rightPanel = queue;
            this.queueIds = ids;
            queue.CurrentSelected = -1;
        }

        // down to near the bottom of the screen: the list and its info text need the room
        public override void SetCentreAndMargin(int xmargin, int ymargin)
        {
            int width = 1280 - (2 * xmargin);
            this.rectangle = new Rectangle(xmargin, ymargin, width / 2, 700 - ymargin);
            if (this.rightPanel != null)
            {
                this.rightPanel.SetCentreAndMargin(xmargin, ymargin);
                this.rightPanel.SetX(this.rectangle.Right);
                this.rightPanel.SetHeight(this.rectangle.Height);
            }
        }

        // the list, with its queue and times when it has one
        public abstract void FillList();

        protected bool IsOwnPlanet()
        {
            return this.planet.OwnerGod == 0 && this.planet.PlayerPlanet != null;
        }

        public virtual void FillInfo()
        {
            // back from an emptied queue the list takes the selection again
            if (!this.queueInControl && this.currentSelected < 0 && this.numSelections > 0)
            {
                this.currentSelected = 0;
            }
            if (!this.queueInControl && this.currentSelected >= this.numSelections)
            {
                this.currentSelected = this.numSelections - 1;
            }

            for (int i = this.numSelections; i < this.numLines; i++)
            {
                this.lines[i] = null;
            }
            string text = InfoText();
            if (text != null && this.numSelections + 1 < this.numLines)
            {
                AddText(text, this.numSelections + 1);
            }
        }

        // the text file of the selected build or invention, when the menu lists them
        protected string infoFileKind;
        protected virtual string InfoText()
        {
            int id = SelectedId();
            if (id < 0 || this.infoFileKind == null)
            {
                return null;
            }
            return ReadInfoText(this.infoFileKind, id);
        }

        // the id on the selected line, of the queue when it has control
        protected int SelectedId()
        {
            if (this.queueInControl)
            {
                if (this.queuePopup.CurrentSelected >= 0)
                {
                    return this.queueIds[this.queuePopup.CurrentSelected];
                }
                return -1;
            }
            if (this.currentSelected >= 0 && this.currentSelected < this.numSelections)
            {
                return this.ids[this.currentSelected];
            }
            return -1;
        }

        // a build's or invention's text file: its delay line, its title line, then the text
        protected static string ReadInfoText(string kind, int idx)
        {
            string path = "content/Inventions/" + kind + "0" + idx + ".txt";
            if (idx > 9)
            {
                path = "content/Inventions/" + kind + idx + ".txt";
            }
            string text = "";
            using (StreamReader sr = new StreamReader(path))
            {
                sr.ReadLine();
                sr.ReadLine();
                while (!sr.EndOfStream)
                {
                    text += sr.ReadLine() + " ";
                }
            }
            return text;
        }

        // the planet's docked ships, the weapons or the others, one a line
        protected void ListDockedShips(bool weapons)
        {
            this.numSelections = 0;
            if (IsOwnPlanet())
            {
                for (Ship ship = this.planet.DockedListHead; ship != null && this.numSelections < this.numLines; ship = ship.NextDocked)
                {
                    if ((ship.ShipType != Ship.ShipType_PlayerShip) == weapons)
                    {
                        this.ships[this.numSelections] = ship;
                        this.lines[this.numSelections] = ship.Name;
                        if (weapons)
                        {
                            this.lines[this.numSelections] = RelativityGame.Builds[ship.ShipType].ShortName + ": " + ship.Name;
                        }
                        this.numSelections++;
                    }
                }
            }
            FillInfo();
        }

        // what A does on the selected line: the ship menus launch the ship under control
        protected virtual void Choose()
        {
            RelativityGame.MainScreen.LaunchShip(this.ships[this.currentSelected]);
        }

        public override bool PassButtonPress(int button, GameTime gameTime)
        {
            if (button == 3)
            {
                RelativityGame.SoundManager.PlaySFX(SoundManager.SFX_CLOSE, 0.2f);
                this.previousPopup.NextPopup = null;
                return false;
            }
            if (button == (int)ButtonFunction.SF_A)
            {
                if (this.queueInControl)
                {
                    return this.queuePopup.PassButtonPress(button, gameTime);
                }
                if (this.currentSelected >= 0 && this.currentSelected < this.numSelections)
                {
                    Choose();
                    return false;
                }
            }
            return true;
        }

        public override bool PassThumbStick(float X, float Y, bool bRight, GameTime gameTime)
        {
            if (this.queueInControl)
            {
                return this.queuePopup.PassThumbStick(X, Y, bRight, gameTime);
            }
            if (X > 0.7f && this.moveTimer <= 0 && this.queuePopup != null && this.queuePopup.NumSelections > 0)
            {
                // into the queue; it gives control back when pushed left
                this.queueInControl = true;
                this.currentSelected = -1;
                this.queuePopup.CurrentSelected = 0;
                FillInfo();
                return false;
            }

            int before = this.currentSelected;
            base.PassThumbStick(X, Y, bRight, gameTime);
            if (this.currentSelected != before)
            {
                FillInfo();
            }
            return false;
        }

        public override void Render(SpriteBatch spriteBatch, GameTime gameTime)
        {
            if (this.queuePopup != null)
            {
                // the queue follows the planet while the menu is open: builds finish, times run down
                FillList();
            }
            base.Render(spriteBatch, gameTime);
            if (this.queuePopup != null)
            {
                this.queuePopup.Render(spriteBatch, gameTime);
            }
        }
    }
}
