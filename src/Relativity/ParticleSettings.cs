/*
 * Holds the tunables of one particle effect: pool size, lifetime and its randomness, gravity,
 * blend factors, texture name, and min/max pairs for velocity, size and colour that each new
 * particle picks a random point between.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Relativity
{
    public class ParticleSettings
    {
        public Blend DestinationBlend;
        public TimeSpan Duration;
        public float DurationRandomness;
        public Vector3 Gravity;
        public Color MaxColor;
        public float MaxEndSize;
        public float MaxHorizontalVelocity;
        public int MaxParticles;
        public float MaxStartSize;
        public float MaxVerticalVelocity;
        public Color MinColor;
        public float MinEndSize;
        public float MinHorizontalVelocity;
        public float MinStartSize;
        public float MinVerticalVelocity;
        public Blend SourceBlend;
        public string TextureName;
    }
}
