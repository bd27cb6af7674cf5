/*
 * Models a space-time ripple that other objects sample as a height offset at a point. In forward
 * mode it is an elliptical patch aligned with the velocity. In outward mode it is a ring whose
 * radius grows each Update until it passes maxSpread. Setup must run after position, velocity and
 * waveType are set. Update keeps the effectMin/effectMax box around the area the wave can reach.
 * Nearby objects of type 8 reduce waveDamp, which scales every height the wave returns. The wave
 * also destroys itself after enough RoundTheClock calls.
 */
using System;
using Microsoft.Xna.Framework;
using System.IO;

namespace Relativity
{
    public class SpaceTimeWave : Object
    {
        public const int WaveType_Forwards = 1;
        public const int WaveType_Outwards = 2;

        protected int clocks;

        /// <summary>
        /// wLength is the half-length of the forward patch and the half-thickness of the outward
        /// band. wWidth is the forward half-width, and in outward mode it is the ring's current
        /// outer radius.
        /// </summary>
        protected float wLength;
        protected float wWidth;
        protected float strengthAtCentre;
        protected float waveLength;
        protected Vector2 direction;
        protected Vector2 tangent;

        protected float maxSpread;
        protected float spreadSpeed;
        protected float spreadDropoffBasis;

        protected int waveType;

        public float StrengthAtCentre
        {
            get { return strengthAtCentre; }
            set { strengthAtCentre = value; }
        }

        public int WaveType
        {
            get { return waveType; }
            set { waveType = value; }
        }

        public float WWidth
        {
            get { return wWidth; }
            set { wWidth = value; }
        }

        public SpaceTimeWave()
            : base()
        {
            wLength = 90.0f;
            wWidth = 78.0f;
            strengthAtCentre = 16.0f;
            spreadDropoffBasis = 45.0f;
            waveLength = 8.0f;
            type = ObjectType.SpaceTimeWave;
            waveType = WaveType_Forwards;

            spreadSpeed = 27.5f;
            maxSpread = 800.0f;

            checkRadius = 400.0f;

            clocks = 0;
        }

        /// <summary>
        /// The count goes 1, 2, 3, 4, so the fifth call destroys the wave.
        /// </summary>
        public override void RoundTheClock()
        {
            clocks++;

            if (clocks > 4)
            {
                Destroy(false);
            }
        }

        /// <summary>
        /// Fields are written one per value in a fixed order, and LoadObjectData must read them
        /// back in exactly the same order.
        /// </summary>
        public override void SaveObjectData(StreamWriter sw)
        {
            base.SaveObjectData(sw);

            RelativityGame.Write(sw, wLength);
            RelativityGame.Write(sw, wWidth);
            RelativityGame.Write(sw, strengthAtCentre);
            RelativityGame.Write(sw, waveLength);
            RelativityGame.Write(sw, direction);
            RelativityGame.Write(sw, tangent);
            RelativityGame.Write(sw, maxSpread);
            RelativityGame.Write(sw, spreadSpeed);
            RelativityGame.Write(sw, spreadDropoffBasis);
            RelativityGame.Write(sw, waveType);
        }

        public override void LoadObjectData(StreamReader sr)
        {
            base.LoadObjectData(sr);

            string line;

            line = sr.ReadLine();
            wLength = (float)Convert.ToDouble(line, System.Globalization.CultureInfo.InvariantCulture);
            line = sr.ReadLine();
            wWidth = (float)Convert.ToDouble(line, System.Globalization.CultureInfo.InvariantCulture);
            line = sr.ReadLine();
            strengthAtCentre = (float)Convert.ToDouble(line, System.Globalization.CultureInfo.InvariantCulture);
            line = sr.ReadLine();
            waveLength = (float)Convert.ToDouble(line, System.Globalization.CultureInfo.InvariantCulture);
            direction = RelativityGame.ReadVector2(sr);
            tangent = RelativityGame.ReadVector2(sr);
            line = sr.ReadLine();
            maxSpread = (float)Convert.ToDouble(line, System.Globalization.CultureInfo.InvariantCulture);
            line = sr.ReadLine();
            spreadSpeed = (float)Convert.ToDouble(line, System.Globalization.CultureInfo.InvariantCulture);
            line = sr.ReadLine();
            spreadDropoffBasis = (float)Convert.ToDouble(line, System.Globalization.CultureInfo.InvariantCulture);
            line = sr.ReadLine();
            waveType = Convert.ToInt32(line);
        }

        public void Setup()
        {
            if (waveType == WaveType_Forwards)
            {
                // Velocity must be nonzero here, because its normalized form sets the wave's axis
                // and tangent is that axis rotated 90 degrees.
                direction = velocity;
                direction.Normalize();
                tangent = new Vector2(-direction.Y, direction.X);

                // The nonzero region is an ellipse with half-axes wLength and wWidth (90 and 78 by
                // default), so a square box of half-size wLength covers it.
                effectMin = position - new Vector2(wLength, wLength);
                effectMax = position + new Vector2(wLength, wLength);
            }
            else
            {
                // The box uses the starting wWidth. wWidth is then reset so the ring grows out
                // from the centre.
                effectMin = position - new Vector2(wWidth, wWidth);
                effectMax = position + new Vector2(wWidth, wWidth);

                wWidth = 0.0f;
            }
        }

        public override void Update(Object objectListHead, GameTime gameTime)
        {
            base.Update(objectListHead, gameTime);

            if (waveType == WaveType_Forwards)
            {
                effectMin = position - new Vector2(wLength, wLength);
                effectMax = position + new Vector2(wLength, wLength);
            }
            else
            {
                // The box is built from the radius before this frame's growth, then the radius
                // grows by spreadSpeed per second (27.5 by default) until it exceeds maxSpread.
                effectMin = position - new Vector2(wWidth, wWidth);
                effectMax = position + new Vector2(wWidth, wWidth);

                float timedif = (float)(gameTime.ElapsedGameTime.TotalSeconds);

                wWidth += (timedif * spreadSpeed);

                if (wWidth > maxSpread)
                {
                    Destroy(false);
                }
            }
        }

        public override void Render()
        {

        }

        public float GetHeightandGradientModifier(Vector2 Pos, ref Vector2 Gradient)
        {
            float hmod = 0.0f;

            Vector2 dis = Pos - position;

            if (waveType == WaveType_Outwards)
            {
                float distance = dis.Length();

                // dlen is the signed distance from a circle of radius wWidth - wLength. Points
                // with |dlen| ≤ wLength form a band whose outer edge is at wWidth.
                float dlen = distance + wLength - wWidth;

                if (dlen > wLength || dlen < -wLength)
                {
                    return 0;
                }

                float dproj = dlen / waveLength;
                // Cosine is even, so taking it before dlen is made positive gives the same ripple
                // as in GetHeightModifier.
                float wmod = (float)Math.Cos(dproj);

                if (dlen < 0)
                {
                    dlen = -dlen;
                }

                float len = dlen / wLength;

                // The amplitude falls linearly from 1 at the band centre to 0 at its edges.
                len = 1.0f - len;

                float basisww = 1.0f;

                // Past a radius of 45 the strength falls as 45 / radius. A radius of 90 halves it.
                if (wWidth > spreadDropoffBasis)
                {
                    basisww = spreadDropoffBasis / wWidth;
                }

                float hmodinit = strengthAtCentre * waveDamp * len * basisww;

                hmod = hmodinit * wmod;

                Gradient = new Vector2(0.0f);

                return hmod;
            }

            // The offset is split into a component along the motion and a component across it, and
            // anything outside the 2·wLength by 2·wWidth rectangle is rejected.
            float vproj = Vector2.Dot(dis, direction);
            float wproj = Vector2.Dot(dis, tangent);

            if (vproj > wLength || vproj < -wLength || wproj > wWidth || wproj < -wWidth)
            {
                return 0.0f;
            }

            float proj = vproj / waveLength;

            float waveMod = (float)Math.Cos(proj);

            float length = vproj / wLength;
            float width = wproj / wWidth;

            // restrict is the elliptical distance, clamped at 1 and then inverted, so the strength
            // fades to zero at the ellipse edge. With vproj 0 and wproj 39 it is 0.5, giving 0.5 ×
            // 16 × waveDamp with cos(0) = 1.
            float restrict = (float)Math.Sqrt((length * length) + (width * width));

            if (restrict > 1.0f)
            {
                restrict = 1.0f;
            }

            restrict = 1.0f - restrict;

            restrict *= strengthAtCentre * waveDamp;

            float gmod = 6.0f * restrict / wLength;

            float gproj = (float)Math.Sin(proj);

            if (gproj > 0.0f)
            {
                gproj *= 1.7f;
            }

            Gradient = gmod * gproj * direction;

            Gradient = new Vector2(0.0f);

            hmod = waveMod * restrict;

            return hmod;
        }

        public override float GetHeightandGradientModifier(Vector2 Pos, ref Vector2 Gradient, Object OtherObject)
        {
            // The wave contributes nothing to its own sample, so it does not react to its own
            // displacement.
            if (OtherObject == this)
            {
                Gradient = new Vector2(0.0f);

                return 0.0f;
            }

            return GetHeightandGradientModifier(Pos, ref Gradient);
        }

        public override float GetProjectileHeightandGradientModifier(Vector2 Pos, ref Vector2 Gradient, Projectile OtherObject)
        {
            return GetHeightandGradientModifier(Pos, ref Gradient);
        }

        public override void InCheckRadius(Object Obj, float dist)
        {
            // A type-8 object within 400 scales waveDamp by a factor between 1 at distance 400 and
            // 0.5 at 220 or closer. At 310, lerp is 0.5 and the factor is 0.75. The factors
            // multiply across calls.
            if (Obj.Type == 8 && dist < 400.0f)
            {
                if (dist < 220.0f)
                {
                    waveDamp *= 0.5f;
                }
                else
                {
                    float lerp = (400.0f - dist) / (400.0f - 220.0f);

                    float lerpedval = ((1.0f - lerp) * 0.5f) + 0.5f;

                    waveDamp *= lerpedval;
                }

                nearestEnemyObject = Obj;
                distToObject = dist;
            }
        }

        /// <summary>
        /// Uses the same shapes as the gradient version but returns only the height. Here dlen is
        /// made positive before the band test.
        /// </summary>
        public override float GetHeightModifier(Vector2 Pos)
        {
            float hmod = 0.0f;

            Vector2 dis = Pos - position;

            if (waveType == WaveType_Outwards)
            {
                float distance = dis.Length();

                float dlen = distance + wLength - wWidth;
                
                if (dlen < 0)
                {
                    dlen = -dlen;
                }

                if (dlen > wLength)
                {
                    return 0;
                }

                float dproj = dlen / waveLength;
                float wmod = (float)Math.Cos(dproj);

                float len = dlen / wLength;

                len = 1.0f - len;

                float basisww = 1.0f;

                if (wWidth > spreadDropoffBasis)
                {
                    basisww = spreadDropoffBasis / wWidth;
                }

                hmod = strengthAtCentre * waveDamp * len * basisww * wmod;

                return hmod;
            }

            float vproj = Vector2.Dot(dis, direction);
            float wproj = Vector2.Dot(dis, tangent);

            if (vproj > wLength || vproj < -wLength || wproj > wWidth || wproj < -wWidth)
            {
                return 0.0f;
            }

            float proj = vproj / waveLength;

            float waveMod = (float)Math.Cos(proj);

            float length = vproj / wLength;
            float width = wproj / wWidth;

            float restrict = (float)Math.Sqrt((length * length) + (width * width));

            if (restrict > 1.0f)
            {
                restrict = 1.0f;
            }

            restrict = 1.0f - restrict;

            hmod = waveMod * restrict * strengthAtCentre * waveDamp;
            
            return hmod;
        }
    }
}
