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
        public const float POPULATION_PER_RADIUS = 600.0f;
        public const float POPULATION_GROWTH = 0.03f;

        protected Planet planet;
        protected float tempHappiness;
        protected float tempHappinessTime;

        protected float launchTimer;
        public float LaunchTimer
        {
            get { return this.launchTimer; }
            set { this.launchTimer = value; }
        }

        public PlayerPlanet(Planet planet)
        {
            this.planet = planet;
            this.population = 0;
            this.tempHappiness = 100;
            this.tempHappinessTime = 0;
            this.launchTimer = 0;
        }

        public float MaxPopulation
        {
            get { return this.planet.Radius * POPULATION_PER_RADIUS; }
        }

        public void Update(float elapsedSecs)
        {
            if (this.tempHappinessTime > 0)
            {
                this.tempHappinessTime -= elapsedSecs;
            }

            // the people grow towards what the planet holds
            float maxPopulation = MaxPopulation;
            if (this.population > 0 && this.population < maxPopulation)
            {
                this.population += this.population * POPULATION_GROWTH * GetHappinessAdjust() * (1.0f - this.population / maxPopulation) * elapsedSecs;
                if (this.population > maxPopulation)
                {
                    this.population = maxPopulation;
                }
            }
        }

        public void AddTempHappiness(int happiness, int time)
        {
            this.tempHappiness = happiness;
            this.tempHappinessTime = time;
        }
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
            if (this.tempHappinessTime > 0)
            {
                return this.tempHappiness / 100.0f;
            }
            return 1.0f;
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
            Vector2 textOrigin = new Vector2(0.0f, 0.0f);
            string text = "Population: " + (int)this.population + " million";
            spriteBatch.DrawString(RelativityGame.FontVedana18, text, new Vector2(80, 80), Color.White,
                0.0f, textOrigin, 1.0f, SpriteEffects.None, RelativityGame.HUDLayer);

            text = "Holds: " + (int)MaxPopulation + " million";
            spriteBatch.DrawString(RelativityGame.FontVedana18, text, new Vector2(80, 110), Color.White,
                0.0f, textOrigin, 1.0f, SpriteEffects.None, RelativityGame.HUDLayer);

            text = "Happiness: " + (int)(GetHappinessAdjust() * 100) + "%";
            spriteBatch.DrawString(RelativityGame.FontVedana18, text, new Vector2(80, 140), Color.White,
                0.0f, textOrigin, 1.0f, SpriteEffects.None, RelativityGame.HUDLayer);
        }

        public void UpdateShipLevels(Ship ship)
        {
            if (this.planet.OwnerGod == 1)
            {
                ((Squishian)RelativityGame.Gods[1]).UpdateShipLevels(ship);
                return;
            }
        }

    }
}
