using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Relativity
{
    public abstract class FlowController : Messenger
    {
        public FlowController()
        {
        }

        public bool ActionAllowed(int a, int b)
        {
            throw new NotImplementedException();
        }

        public virtual void AIInfoLoaded(Squishian squish)
        {
            throw new NotImplementedException();
        }

        public virtual void BackPressed()
        {
            throw new NotImplementedException();
        }

        protected bool bChangeLevel;
        public void BombExploded(Ship ship, SpaceTimeWave wave)
        {
            throw new NotImplementedException();
        }

        public bool CreateGalaxy(int a, int b, int c, int d, int e, int f, int g)
        {
            throw new NotImplementedException();
        }

        public void DoCloseInventPopup()
        {
            throw new NotImplementedException();
        }

        public virtual void FillContextHint(TextPopup infoPop)
        {
            throw new NotImplementedException();
        }

        public virtual void FixLinks()
        {
            throw new NotImplementedException();
        }

        public virtual int GetFrom()
        {
            throw new NotImplementedException();
        }

        public virtual string GetSaveInfo()
        {
            throw new NotImplementedException();
        }

        public virtual void GetStartBuildFlags(int[] buildFlags)
        {
            throw new NotImplementedException();
        }

        public virtual void GetStartInventionFlags(int[] inventionFlags)
        {
            throw new NotImplementedException();
        }

        public virtual void InventionDeQueued(int idx)
        {
            throw new NotImplementedException();
        }

        protected int[] inventionFlags;
        public virtual void InventionInvented(int idx)
        {
            throw new NotImplementedException();
        }

        protected bool inventionPopOpen;
        public bool InventionPopOpen
        {
            set { this.inventionPopOpen = value; }
        }

        protected int[] inventionQueue;
        public int[] InventionQueue
        {
            get { return this.inventionQueue; }
        }

        public virtual void InventionQueued(int idx)
        {
            throw new NotImplementedException();
        }

        protected float[] inventionWorkDone;
        public float[] InventionWorkDone
        {
            get { return this.inventionWorkDone; }
        }

        protected bool isLevelComplete;
        public bool IsLevelComplete
        {
            get { return this.isLevelComplete; }
            set { this.isLevelComplete = value; }
        }

        protected bool isLevelFailed;
        public bool IsLevelFailed
        {
            get { return this.isLevelFailed; }
            set { this.isLevelFailed = value; }
        }

        public virtual void LoadData(StreamReader sr)
        {
            throw new NotImplementedException();
        }

        public virtual void MenuOpened(Popup newMenu)
        {
            throw new NotImplementedException();
        }

        public const float MESSAGE_TIME = 0;
        protected int numInventionQueue;
        public int NumInventionQueue
        {
            get { return this.numInventionQueue; }
        }

        public virtual void PlanetAttacked(Planet plan, Ship ship)
        {
            throw new NotImplementedException();
        }

        public void PlanetSelectClosed()
        {
            throw new NotImplementedException();
        }

        public virtual void PlanetSettled(Planet plan, Ship ship)
        {
            throw new NotImplementedException();
        }

        public void RemoveFromInventionQueue(int idx)
        {
            throw new NotImplementedException();
        }

        public virtual void RenderHUD(SpriteBatch spriteBatch, GameTime gameTime)
        {
            throw new NotImplementedException();
        }

        public virtual void RestartLevel()
        {
            throw new NotImplementedException();
        }

        public virtual void SaveData(StreamWriter sw)
        {
            throw new NotImplementedException();
        }

        public virtual void ShipBurnedUp(Ship ship, Planet plan)
        {
            throw new NotImplementedException();
        }

        public virtual void ShipDestroyed(Ship ship)
        {
            throw new NotImplementedException();
        }

        public virtual void ShipLandedOnOwnPlanet(Planet plan, Ship ship)
        {
            throw new NotImplementedException();
        }

        public virtual void ShipOutOfFuel(Ship ship)
        {
            throw new NotImplementedException();
        }

        public virtual void ShipOutOfTime(Ship ship)
        {
            throw new NotImplementedException();
        }

        public virtual void ShipUnderControl(Ship ship)
        {
            throw new NotImplementedException();
        }

        public virtual void StartPressed()
        {
            throw new NotImplementedException();
        }

        protected float timePlayed;
        public virtual void Update(GameTime gameTime)
        {
            throw new NotImplementedException();
        }

    }
}
