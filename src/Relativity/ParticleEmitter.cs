/*
 * Spawns particles into a particle system at a steady rate along the path an object moves between
 * updates. Each Update spreads the particles due that frame evenly along the straight line from
 * the last position to the new one. Any unused time carries into the next call.
 */
using System;
using Microsoft.Xna.Framework;

namespace Relativity
{
    public class ParticleEmitter
    {

        #region Fields

        private ParticleSystem particleSystem;

        /// <summary>
        /// Seconds between particles; a particlesPerSecond of zero gives infinity, so no particles
        /// are ever emitted.
        /// </summary>
        private float timeBetweenParticles;


        private Vector3 previousPosition;



        /// <summary>
        /// Time since the last particle at the end of the previous update, which keeps the spacing
        /// even across frames.
        /// </summary>
        float timeLeftOver;

        #endregion



        #region Initialization


        /// <summary>
        /// Constructs a new particle emitter object.
        /// </summary>
        public ParticleEmitter(ParticleSystem particleSystem,
                               float particlesPerSecond, Vector3 initialPosition)
        {
            this.particleSystem = particleSystem;


            this.timeBetweenParticles = 1 / particlesPerSecond;


            this.previousPosition = initialPosition;

        }


        #endregion

        #region Update

        /// <summary>
        /// Updates the emitter, creating new particles as necessary.
        /// </summary>
        public void Update(GameTime gameTime, Vector3 newPosition)
        {
            if (gameTime == null)
                throw new ArgumentNullException("gameTime");

            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

            
            if (dt > 0)
            {
                // Every particle from this frame shares the average velocity over the frame.
                Vector3 velocity = (newPosition - previousPosition) / dt;

                float time = timeLeftOver + dt;

                // Example: with a spacing of 0.1, dt of 0.25 and nothing left over, particles land
                // at 0.1 and 0.2 seconds, i.e. 40% and 80% along the segment, and 0.05 carries
                // over.
                float currentTime = -timeLeftOver;
                while (time > timeBetweenParticles)
                {
                    currentTime += timeBetweenParticles;
                    time -= timeBetweenParticles;
                    
                    
                    Vector3 newParticlePosition = Vector3.Lerp(previousPosition, newPosition, currentTime / dt);

                    particleSystem.AddParticle(newParticlePosition, velocity);
                }


                timeLeftOver = time;
            }

            // Updated even when dt is zero, so a move during a zero-length frame spawns nothing.
            previousPosition = newPosition;
        }









        #endregion
    }

}
