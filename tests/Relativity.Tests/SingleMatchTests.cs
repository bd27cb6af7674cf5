/*
 * Drives single matches through the GameTest helpers, which step frames, hold and press keys and
 * read private members by name, and checks the results against the game's static state. Most tests
 * begin with StartMatch, which stores the controlled ship in the shared ship field. Count and
 * Snapshot walk the heavy-object list of galaxy 0. Elapsed builds the time step for tests that
 * call Update, Render or AccelInDirection directly instead of running whole frames. Together the
 * tests cover galaxy creation, thrust and fuel, waves, lasers, camera, menus, sound, particles and
 * relativistic time.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Relativity.Tests
{
    public class SingleMatchTests : GameTest
    {
        /// <summary>
        /// Set by StartMatch and used by the later steps of the same test; it is not refreshed when
        /// the controlled ship changes.
        /// </summary>
        private Ship ship;

        // a single match as the front end starts it, the first ship launched
        private void StartMatch()
        {
            game.StartSingleMatch();
            Frames(3);
            // Read only after the frames have run, so the tests act on the ship the main screen
            // controls once play is under way.
            ship = RelativityGame.MainScreen.ControlledShip;
        }

        /// <summary>
        /// Follows Next links from the list head until null and counts matches, so an empty list
        /// gives 0; only galaxy 0 is looked at.
        /// </summary>
        private static int Count(int type)
        {
            int n = 0;
            for (Object o = RelativityGame.Galaxies[0].HeavyObjectListHead; o != null; o = o.Next)
            {
                if (o.Type == type)
                {
                    n++;
                }
            }
            return n;
        }

        /// <summary>
        /// Total game time is left at zero and only the elapsed span is set; Elapsed(0.5f) gives a
        /// half-second step.
        /// </summary>
        private static GameTime Elapsed(float seconds)
        {
            return new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(seconds));
        }

        [Fact]
        public void SingleMatchFromTheFrontEndMakesTheGalaxyAndLaunchesAShip()
        {
            // The front end starts a match on Space; two seconds of frames let the galaxy be built
            // and a ship be launched before checking.
            ToFrontEnd();
            Press(Keys.Space);
            Seconds(2.0f);

            Assert.IsType<SingleMatchController>(RelativityGame.CurrentFlowController);
            Assert.Same(RelativityGame.MainScreen, Field(game, "currentScreen"));
            Assert.True(Count(ObjectType.Star) > 5);
            Assert.True(Count(ObjectType.Planet) > 24);
            Assert.True(Count(ObjectType.BlackHole) > 0);
            // God 1 is cast to Squishian just below, so these checks also need the first opponent
            // to be of that type.
            Assert.Equal(2, RelativityGame.Gods[1].NumPlanets);
            Assert.True(((Squishian)RelativityGame.Gods[1]).NumAIInfos > 0);
            Assert.Equal("content/Levels/singleAI1.txt", game.AIFileName);
            Assert.NotNull(RelativityGame.SoundManager.PlayingBackground);

            Ship controlled = RelativityGame.MainScreen.ControlledShip;
            Assert.NotNull(controlled);
            // Looking the ship up again by its ObjIndex must return the same instance.
            Assert.Same(controlled, RelativityGame.TheGame.FindObject(controlled.ObjIndex));
            int flags = RelativityGame.MainScreen.Flags;
            // Flags is a bitmask: a non-zero AND shows that the bit is set.
            Assert.NotEqual(0, flags & RelativityScreen.Flag_RenderContinuum);
            Assert.NotEqual(0, flags & RelativityScreen.Flag_RenderMap);
        }

        [Fact]
        public void ThrustUsesFuelAndProperTimeUntilTheFuelIsGoneAndANewShipComes()
        {
            StartMatch();
            // a lifespan the float can count down in fractions of a second
            ship.TimeRemaining = 35.0f;
            float fuel = ship.Fuel;
            float time = ship.TimeRemaining;
            // Taken before thrusting, so the later check measures growth rather than an absolute
            // count.
            int particles = (int)Field(RelativityGame.BoosterParticles, "numParticles");

            Hold(Keys.W);
            Seconds(0.5f);
            // Checked while W is still held, since the boost loop is looked for during thrust.
            Assert.NotNull(Field(ship, "shipBoostLoop"));
            Release(Keys.W);
            Frame();

            // Holding W for half a second must leave a speed of more than 30 towards negative Y.
            Assert.True(ship.Velocity.Y < -30.0f);
            Assert.True(ship.Fuel < fuel);
            Assert.True(ship.TimeRemaining < time);
            Assert.True((int)Field(RelativityGame.BoosterParticles, "numParticles") > particles);
            Assert.NotNull(RelativityGame.MainScreen.FuelGauge);
            Assert.NotNull(RelativityGame.MainScreen.TimeGauge);

            // Leaves almost no fuel, so three frames of thrust on Up use it up; two frames later
            // the screen must control a different ship.
            ship.Fuel = 0.001f;
            Hold(Keys.Up);
            Frames(3);
            Release(Keys.Up);
            Frames(2);
            Assert.NotNull(RelativityGame.MainScreen.ControlledShip);
            Assert.NotSame(ship, RelativityGame.MainScreen.ControlledShip);
        }

        [Fact]
        public void WavesLiftTheGridAndTheShipLaserAndFanfareFire()
        {
            StartMatch();
            Press(Keys.Back);
            // Walks to the tail of the list, where the wave just launched by Back is expected; its
            // speed must be 38.5 to two decimals.
            Object forward = RelativityGame.Galaxies[0].HeavyObjectListHead;
            while (forward.Next != null)
            {
                forward = forward.Next;
            }
            Assert.Equal(ObjectType.SpaceTimeWave, forward.Type);
            Assert.Equal(38.5f, forward.Velocity.Length(), 2);

            // the next wave without the three seconds' wait
            typeof(Ship).GetField("timeToNextWave", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ship, 0.0f);
            // With the private countdown forced to zero, Space launches a second wave at once.
            Press(Keys.Space);
            Assert.Equal(2, Count(ObjectType.SpaceTimeWave));

            float highest = 0.0f;
            // Over 100 frames the largest height the ship reaches must pass 2, and so must the
            // largest value in the continuum's private heights array.
            for (int i = 0; i < 100; i++)
            {
                Frame();
                highest = Math.Max(highest, Math.Abs(ship.Height));
            }
            Assert.True(highest > 2.0f);
            float[] heights = (float[])Field(RelativityGame.MainScreen.Continuum, "heights");
            float grid = 0.0f;
            for (int i = 0; i < heights.Length; i++)
            {
                grid = Math.Max(grid, Math.Abs(heights[i]));
            }
            Assert.True(grid > 2.0f);

            Press(Keys.Y);
            // Y fires the ship laser, so galaxy 0 must now hold a projectile.
            Assert.NotNull(RelativityGame.Galaxies[0].ProjectileListHead);

            int particles = (int)Field(RelativityGame.HabitableParticles, "numParticles");
            Press(Keys.X);
            // X must add at least 90 particles to the habitable system.
            Assert.True((int)Field(RelativityGame.HabitableParticles, "numParticles") >= particles + 90);
        }

        [Fact]
        public void TriggersShouldersCameraInsideTheGalaxyAndTheLookedAtPlanet()
        {
            StartMatch();
            Continuum continuum = RelativityGame.MainScreen.Continuum;
            // E and Q set the continuum's private colour to 2 and 1; D1 must create a background
            // image player.
            Press(Keys.E);
            Assert.Equal(2, (int)Field(continuum, "colour"));
            Press(Keys.Q);
            Assert.Equal(1, (int)Field(continuum, "colour"));
            Press(Keys.D1);
            Assert.NotNull(RelativityGame.MainScreen.BackgroundImagePlayer);

            Planet planet = null;
            // Keeps the last unowned planet (OwnerGod below zero) in list order.
            for (Object o = RelativityGame.Galaxies[0].HeavyObjectListHead; o != null; o = o.Next)
            {
                if (o.Type == ObjectType.Planet && o.OwnerGod < 0)
                {
                    planet = (Planet)o;
                }
            }
            // the camera looks 25 beyond the ship
            ship.Position = planet.Position - new Vector2(0.0f, 25.0f);
            Seconds(1.0f);
            Vector3 lookAt = RelativityGame.Camera.CameraLookAt;
            // After a second the look-at point must lie within 11 of the planet in X, and the
            // screen must report that planet as the one looked at.
            Assert.InRange(lookAt.X, planet.Position.X - 11.0f, planet.Position.X + 11.0f);
            Assert.Same(planet, RelativityGame.MainScreen.LookAtObject.Object);

            Galaxy galaxy = RelativityGame.Galaxies[0];
            // The ship sits at rest 5 inside the bottom corner, yet the look-at point must stay
            // between 10 and 40 inside that corner in X; the galaxy's Y maps to the camera's Z.
            ship.Position = galaxy.BottomCorner - new Vector2(5.0f, 5.0f);
            ship.Velocity = new Vector2(0.0f, 0.0f);
            Seconds(1.0f);
            lookAt = RelativityGame.Camera.CameraLookAt;
            Assert.True(lookAt.X <= galaxy.BottomCorner.X - 10.0f);
            Assert.True(lookAt.Z <= galaxy.BottomCorner.Y - 10.0f);
            Assert.True(lookAt.X > galaxy.BottomCorner.X - 40.0f);
        }

        [Fact]
        public void StartThenBackWithinTheMessageTimeLeavesTheMatch()
        {
            StartMatch();
            // Escape alone leaves the match running.
            Press(Keys.Escape);
            Assert.Same(RelativityGame.MainScreen, Field(game, "currentScreen"));

            Press(Keys.Enter);
            // After Enter and a full MESSAGE_TIME, Escape still keeps the main screen; after Enter
            // and only one second, it returns to the front screen and clears the flow controller.
            Seconds(FlowController.MESSAGE_TIME);
            Press(Keys.Escape);
            Assert.Same(RelativityGame.MainScreen, Field(game, "currentScreen"));

            Press(Keys.Enter);
            Seconds(1.0f);
            Press(Keys.Escape);
            Assert.Same(RelativityGame.FrontScreen, Field(game, "currentScreen"));
            Assert.Null(RelativityGame.CurrentFlowController);
        }

        [Fact]
        public void MusicPlaysInAMatchAndTheCommentaryAtTheVoiceVolume()
        {
            StartMatch();
            Assert.Equal(SoundState.Playing, RelativityGame.SoundManager.PlayingBackground.State);

            // With option 2 set to 6, the commentary volume must be 0.6 × 0.5 = 0.3, to three
            // places.
            RelativityGame.Options[2] = 6;
            RelativityGame.SoundManager.PlayIntro(81);
            SoundEffectInstance first = (SoundEffectInstance)Field(RelativityGame.SoundManager, "playingCommentry");
            Assert.Equal(SoundState.Playing, first.State);
            Assert.Equal(0.6f * 0.5f, first.Volume, 3);

            RelativityGame.SoundManager.PlayIntro(82);
            // A second intro stops the first instance and puts a new one in its place.
            Assert.Equal(SoundState.Stopped, first.State);
            Assert.NotSame(first, Field(RelativityGame.SoundManager, "playingCommentry"));

            // a cross-fade to the other track called back before it is done: the match music plays on
            SoundEffectInstance music = RelativityGame.SoundManager.PlayingBackground;
            // Two background changes one frame apart; after 1.5 seconds the match music instance
            // must still be current and playing.
            RelativityGame.SoundManager.PlayBackground(1, 1.0f, 0.4f);
            Frame();
            RelativityGame.SoundManager.PlayBackground(2, 1.0f, 0.4f);
            Seconds(1.5f);
            Assert.Same(music, RelativityGame.SoundManager.PlayingBackground);
            Assert.Equal(SoundState.Playing, music.State);
        }

        [Fact]
        public void AnEmitterLaysParticlesAlongItsPathAndTheyDieAway()
        {
            StartMatch();
            ParticleSystem explosions = RelativityGame.ExplosionParticles;
            int before = (int)Field(explosions, "numParticles");

            // The emitter starts at the origin and is moved 50 units along X in a 0.5-second step;
            // the test accepts 49 or 50 new explosion particles.
            ParticleEmitter emitter = new ParticleEmitter(explosions, 100.0f, Vector3.Zero);
            emitter.Update(Elapsed(0.5f), new Vector3(50.0f, 0.0f, 0.0f));
            Assert.InRange((int)Field(explosions, "numParticles") - before, 49, 50);

            // A single 2.1-second render step must leave no particles, so every particle in this
            // system ages out within that span.
            explosions.Render(Elapsed(2.1f));
            Assert.Equal(0, (int)Field(explosions, "numParticles"));
        }

        [Fact]
        public void GammaComesFromTheSpeedAgainstLightAndTheShipsTimeRunsSlow()
        {
            StartMatch();
            // At 0.6c, gamma = 1 / sqrt(1 − 0.36) = 1 / 0.8 = 1.25.
            ship.Velocity = new Vector2(0.6f * Object.SPEED_OF_LIGHT, 0.0f);
            Frame();
            Assert.Equal(1.25f, ship.Gamma, 2);

            ship.TimeRemaining = 35.0f;
            float time = ship.TimeRemaining;
            ship.AccelInDirection(new Vector3(0.0f, 0.0f, 1.0f), Elapsed(1.0f));
            // One second of acceleration at gamma 1.25 must cost 1 / 1.25 = 0.8 of the ship's
            // remaining time.
            Assert.Equal(0.8f, time - ship.TimeRemaining, 2);

            // nothing reaches the speed of light
            ship.Velocity = new Vector2(0.0f, 3.0f * Object.SPEED_OF_LIGHT);
            // A zero-length step with three times light speed must still give a finite gamma below
            // 8.
            ship.Update(RelativityGame.Galaxies[0].HeavyObjectListHead, Elapsed(0.0f));
            Assert.True(ship.Gamma < 8.0f);
        }

        /// <summary>
        /// Records type, position and owner of each object in list order, so two snapshots are
        /// equal only when the contents and their order match.
        /// </summary>
        private static List<string> Snapshot()
        {
            List<string> objects = new List<string>();
            for (Object o = RelativityGame.Galaxies[0].HeavyObjectListHead; o != null; o = o.Next)
            {
                objects.Add(o.Type + " " + o.Position + " " + o.OwnerGod);
            }
            return objects;
        }

        [Fact]
        public void CreateGalaxyIsTheSameForAZoneAndFalseWhenTooFewPlanetsCanBeSettled()
        {
            StartMatch();
            FlowController flow = RelativityGame.CurrentFlowController;
            // Reset before each build, so every snapshot comes from a fresh galaxy: the same
            // arguments with zone 20 must give the same galaxy twice, and zone 30 a different one.
            game.Reset();
            Assert.True(flow.CreateGalaxy(20, 0, 0, 0, 0, 10000000, 1000));
            List<string> first = Snapshot();
            game.Reset();
            flow.CreateGalaxy(20, 0, 0, 0, 0, 10000000, 1000);
            Assert.Equal(first, Snapshot());
            game.Reset();
            flow.CreateGalaxy(30, 0, 0, 0, 0, 10000000, 1000);
            Assert.NotEqual(first, Snapshot());

            int zone = 20;
            game.Reset();
            // Raises zone until CreateGalaxy returns false; the galaxy left from that failed call
            // is then checked.
            while (flow.CreateGalaxy(zone, 0, 0, 0, 0, 10000000, 1000))
            {
                zone++;
                game.Reset();
            }
            int settleable = 0;
            for (Object o = RelativityGame.Galaxies[0].HeavyObjectListHead; o != null; o = o.Next)
            {
                // Counts unowned planets with HabitableLevel 0, which must number fewer than
                // PLANETS_TO_WIN + 4 when creation fails.
                if (o.Type == ObjectType.Planet && o.OwnerGod < 0 && ((Planet)o).HabitableLevel == 0)
                {
                    settleable++;
                }
            }
            Assert.True(settleable < FlowController.PLANETS_TO_WIN + 4);

            // a good galaxy: everything inside its corners, the start at the middle clear
            game.Reset();
            flow.CreateGalaxy(20, 0, 0, 0, 0, 10000000, 1000);
            Galaxy galaxy = RelativityGame.Galaxies[0];
            for (Object o = galaxy.HeavyObjectListHead; o != null; o = o.Next)
            {
                Assert.InRange(o.Position.X, galaxy.TopCorner.X, galaxy.BottomCorner.X);
                Assert.InRange(o.Position.Y, galaxy.TopCorner.Y, galaxy.BottomCorner.Y);
                // Every object must lie more than 50 units from the origin.
                Assert.True(o.Position.Length() > 50.0f);
            }
        }

        [Fact]
        public void TheGalaxyWrapsRoundAndAForwardWaveGoesAfterItsFifthTrip()
        {
            StartMatch();
            Galaxy galaxy = RelativityGame.Galaxies[0];
            // A forward wave starts 0.1 inside the bottom corner at 38.5 along X; a 0.1-second
            // step moves it 3.85 past the edge, so it must reappear within 5 of the top corner.
            SpaceTimeWave wave = new SpaceTimeWave();
            wave.WaveType = SpaceTimeWave.WaveType_Forwards;
            wave.Velocity = new Vector2(38.5f, 0.0f);
            wave.Position = new Vector2(galaxy.BottomCorner.X - 0.1f, 0.0f);
            wave.Setup();
            galaxy.AddHeavyObject(wave);

            for (int trip = 1; trip <= 5; trip++)
            {
                Assert.Equal(1, Count(ObjectType.SpaceTimeWave));
                wave.Update(galaxy.HeavyObjectListHead, Elapsed(0.1f));
                Assert.True(wave.Position.X < galaxy.TopCorner.X + 5.0f);
                // Each trip puts the wave back at the edge; it must be gone after the fifth
                // update.
                wave.Position = new Vector2(galaxy.BottomCorner.X - 0.1f, 0.0f);
            }
            Assert.Equal(0, Count(ObjectType.SpaceTimeWave));
        }

        [Fact]
        public void ALaserHitsOnlyAnotherSidesShipAndGoesNoFurtherThanItsRange()
        {
            StartMatch();
            Galaxy galaxy = RelativityGame.Galaxies[0];
            // The enemy belongs to god 1 and sits 10 ahead of both projectiles.
            Ship enemy = new Ship();
            enemy.OwnerGod = 1;
            enemy.Position = new Vector2(40.0f, 0.0f);
            galaxy.AddHeavyObject(enemy);
            float shield = enemy.CurrentShield;

            Projectile own = new Projectile();
            own.OwnerGod = 1;
            own.Position = new Vector2(30.0f, 0.0f);
            // Projectile of the same side: in 0.5 seconds it covers 27.5, beyond its range of 20;
            // the shield must be unchanged and the projectile list empty.
            own.Velocity = new Vector2(55.0f, 0.0f);
            own.Damage = 30.0f;
            own.Range = 20.0f;
            galaxy.AddProjectile(own);
            Seconds(0.5f);
            Assert.Equal(shield, enemy.CurrentShield);
            Assert.Null(galaxy.ProjectileListHead);

            Projectile laser = new Projectile();
            // Projectile of god 0 with no range set: it must take exactly its damage of 30 off the
            // shield and then leave the list.
            laser.OwnerGod = 0;
            laser.Position = new Vector2(30.0f, 0.0f);
            laser.Velocity = new Vector2(55.0f, 0.0f);
            laser.Damage = 30.0f;
            galaxy.AddProjectile(laser);
            Seconds(0.5f);
            Assert.Equal(shield - 30.0f, enemy.CurrentShield);
            Assert.Null(galaxy.ProjectileListHead);
        }
    }
}
