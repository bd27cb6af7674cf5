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
    public class PlayerPlanet
    {
        protected int[] buildFlags;
        public int[] BuildFlags
        {
            get { return this.buildFlags; }
        }

        protected int[] buildQueue;
        public int[] BuildQueue
        {
            get { return this.buildQueue; }
        }

        protected float[] buildWorkDone;
        public float[] BuildWorkDone
        {
            get { return this.buildWorkDone; }
        }

        public float GetHappinessAdjust()
        {
            throw new NotImplementedException();
        }

        protected int numBuildQueue;
        public int NumBuildQueue
        {
            get { return this.numBuildQueue; }
        }

        protected float population;
        public float Population
        {
            get { return this.population; }
            set { this.population = value; }
        }

        public void RemoveFromBuildQueue(int queueIdx, int buildId)
        {
            throw new NotImplementedException();
        }

        public void RenderSelectedHUD(SpriteBatch spriteBatch, GameTime gameTime)
        {
            throw new NotImplementedException();
        }

        public void UpdateShipLevels(Ship ship)
        {
            throw new NotImplementedException();
        }

    }
}
