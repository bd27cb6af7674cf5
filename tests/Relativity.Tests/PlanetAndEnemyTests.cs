/*
 * Tests what happens when ships and planets meet in a single match: settling free planets, landing
 * on the player's own planets, launching from the dock, battles with enemy ships, what the enemy
 * launches, the trial and full-game planet goals, and population growth. StartMatch starts the
 * match directly rather than through the menus, and keeps the ship the player controls. FlyInto
 * places a ship just left of a planet, moving right, and runs frames until the ship lands, attacks
 * or is removed. Planets are taken over with SetPlayerPlanet rather than by flying, and enemy
 * ships are made by EnemyShip with owner 1 and a given shield level. D pushes the stick right,
 * Space is A and Back is B.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Relativity.Tests
{
    public class PlanetAndEnemyTests : GameTest
    {
        /// <summary>
        /// the ship under control at the start of the match, set by StartMatch
        /// </summary>
        private Ship ship;

        private void StartMatch()
        {
            game.StartSingleMatch();
            // three frames let MainScreen have a controlled ship
            Frames(3);
            ship = RelativityGame.MainScreen.ControlledShip;
        }

        private static bool InGalaxy(Object obj)
        {
            // compares by reference along the galaxy's object list
            for (Object o = RelativityGame.Galaxies[0].HeavyObjectListHead; o != null; o = o.Next)
            {
                if (o == obj)
                {
                    return true;
                }
            }
            return false;
        }

        private static Planet FreePlanet()
        {
            for (Object o = RelativityGame.Galaxies[0].HeavyObjectListHead; o != null; o = o.Next)
            {
                // a free planet whose HabitableLevel is 0, or null if none is left
                if (o.Type == ObjectType.Planet && o.OwnerGod < 0 && ((Planet)o).HabitableLevel == 0)
                {
                    return (Planet)o;
                }
            }
            return null;
        }

        private static Planet PlayerPlanet(float population)
        {
            // settled with SetPlayerPlanet, and the population then set to the given value
            Planet plan = FreePlanet();
            plan.SetPlayerPlanet();
            plan.PlayerPlanet.Population = population;
            return plan;
        }

        private static Ship EnemyShip(int shieldLevel)
        {
            // owner 1 is the enemy god in these tests; Launched is called before the ship joins
            // the galaxy
            Ship enemy = new Ship();
            enemy.OwnerGod = 1;
            enemy.ShipShieldingLevel = shieldLevel;
            enemy.Launched();
            return enemy;
        }

        // the ship comes at the planet from its left until it lands, attacks or is gone
        private void FlyInto(Ship s, Planet plan, float speed)
        {
            // the ship's centre is placed Radius + s.Radius + 1 left of the planet's centre,
            // leaving a gap of 1 unit; with radii of 50 and 10 that is 61 to the left
            s.Position = plan.Position - new Vector2(plan.Radius + s.Radius + 1.0f, 0.0f);
            s.Velocity = new Vector2(speed, 0.0f);
            RelativityGame.Galaxies[0].AddHeavyObject(s);
            // at most 30 frames (half a second); the loop ends early once the ship fades or leaves
            // the list
            for (int i = 0; i < 30 && s.FadeOutTime <= 0 && InGalaxy(s); i++)
            {
                Frame();
            }
        }

        private static T FirstPopup<T>() where T : Popup
        {
            // first popup of type T along the NextPopup chain, or null
            for (Popup p = RelativityGame.MainScreen.PopupListHead; p != null; p = p.NextPopup)
            {
                if (p is T)
                {
                    return (T)p;
                }
            }
            return null;
        }

        [Fact]
        public void FlyingIntoAFreePlanetSettlesItAndContinueDocksANewShipThere()
        {
            StartMatch();
            Planet plan = FreePlanet();

            FlyInto(ship, plan, 10.0f);

            // the player owns the planet with 100 people (the range allows for growth over the
            // frames), it is first in the player's list, the ship is docked, and the alien picture
            // pauses the game
            Assert.Equal(0, plan.OwnerGod);
            Assert.InRange(plan.PlayerPlanet.Population, 100.0f, 101.0f);
            Assert.Same(plan, RelativityGame.Gods[0].Planets[0]);
            Assert.Same(ship, plan.DockedListHead);
            Assert.IsType<ImagePlayer>(RelativityGame.MainScreen.PopupListHead);
            Assert.NotEqual(0, RelativityGame.MainScreen.Flags & RelativityScreen.Flag_Paused);

            // A on the picture; two frames later a new ship sits docked at the planet's centre
            // under control
            Press(Keys.Space);
            Frames(2);

            Assert.Null(RelativityGame.MainScreen.PopupListHead);
            Assert.Equal(0, RelativityGame.MainScreen.Flags & RelativityScreen.Flag_Paused);
            Ship docked = RelativityGame.MainScreen.ControlledShip;
            Assert.NotSame(ship, docked);
            Assert.Same(plan, docked.DockedWith);
            Assert.Equal(plan.Position, docked.Position);
        }

        [Fact]
        public void BOnTheAlienPictureQuitsToTheGalaxyView()
        {
            StartMatch();
            FlyInto(ship, FreePlanet(), 10.0f);
            Assert.IsType<ImagePlayer>(RelativityGame.MainScreen.PopupListHead);
            // the map flag is cleared and commentary played, so B's effect on both can be seen
            RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_RenderMap;
            RelativityGame.SoundManager.PlayIntro(82);

            // B closes the picture, turns the map on and stops the commentary
            Press(Keys.Back);

            Assert.Null(RelativityGame.MainScreen.PopupListHead);
            Assert.NotEqual(0, RelativityGame.MainScreen.Flags & RelativityScreen.Flag_RenderMap);
            Assert.Null(Field(RelativityGame.SoundManager, "playingCommentry"));
        }

        [Fact]
        public void LandingOnAnOwnPlanetAddsPeopleAndTooFastBurnsUp()
        {
            StartMatch();
            Planet plan = PlayerPlanet(300.0f);

            FlyInto(ship, plan, 10.0f);

            // landing adds 100 people to the 300, giving 400 to 401 with growth; the new docked
            // ship is first and the landed ship follows it
            Assert.InRange(plan.PlayerPlanet.Population, 400.0f, 401.0f);
            Ship docked = RelativityGame.MainScreen.ControlledShip;
            Assert.Same(plan, docked.DockedWith);
            Assert.Same(docked, plan.DockedListHead);
            Assert.Same(ship, docked.NextDocked);

            // launched and flown back far too fast
            Hold(Keys.D);
            Frame();
            Release(Keys.D);
            Assert.Null(docked.DockedWith);
            // flown in at 300 the ship is removed; the population only grows (400 to 402) and
            // control passes to another ship
            FlyInto(docked, plan, 300.0f);
            Frame();

            Assert.False(InGalaxy(docked));
            Assert.InRange(plan.PlayerPlanet.Population, 400.0f, 402.0f);
            Assert.NotSame(docked, RelativityGame.MainScreen.ControlledShip);
        }

        [Fact]
        public void TheDockedShipLaunchesWhenTheStickIsPushedFully()
        {
            StartMatch();
            Planet plan = PlayerPlanet(300.0f);
            FlyInto(ship, plan, 10.0f);
            Ship docked = RelativityGame.MainScreen.ControlledShip;

            // one frame held and one released; the launched ship is outside the planet moving
            // right faster than 2, and the landed ship is left docked alone
            Hold(Keys.D);
            Frame();
            Release(Keys.D);
            Frame();

            Assert.Null(docked.DockedWith);
            Assert.Same(ship, plan.DockedListHead);
            Assert.Null(ship.NextDocked);
            Assert.True(InGalaxy(docked));
            Assert.True(docked.Position.X > plan.Position.X + plan.Radius);
            Assert.True(docked.Velocity.X > 2.0f);
        }

        [Fact]
        public void BattlesAtAPlanetTakePopulationAndChangeItsOwner()
        {
            StartMatch();
            Planet plan = PlayerPlanet(300.0f);

            // shields 50: takes 50 people
            Ship first = EnemyShip(0);
            FlyInto(first, plan, 10.0f);
            // the enemy is put in the planet's attack list rather than landing
            Assert.Same(first, plan.AttackListHead);
            // the camera over the planet brings the battle within BATTLE_FULL_RANGE, so the battle
            // sound plays
            RelativityGame.Camera.CameraLookAt = new Vector3(plan.Position.X, 0.0f, plan.Position.Y);
            Frame();
            Assert.True(RelativityGame.SoundManager.NearestBattle < SoundManager.BATTLE_FULL_RANGE);
            Assert.NotNull(Field(RelativityGame.SoundManager, "playingBattle"));
            // one BATTLE_STEP_TIME ends the fight: the attack list is empty, 300 - 50 = 250 people
            // remain (up to 270 with growth), and a population popup shows
            Seconds(Planet.BATTLE_STEP_TIME);

            Assert.Null(plan.AttackListHead);
            Assert.InRange(plan.PlayerPlanet.Population, 250.0f, 270.0f);
            Assert.NotNull(FirstPopup<PopulationChangePopup>());

            // shields 350: the people are gone, the rest of the attackers live there now
            float before = plan.PlayerPlanet.Population;
            // attackers with 350 shields against about 260 people leave 350 - 260 = 90 people for
            // god 1; the range allows 20 less, and the player has no planets left
            FlyInto(EnemyShip(3), plan, 10.0f);
            Seconds(Planet.BATTLE_STEP_TIME + 0.1f);

            Assert.Equal(1, plan.OwnerGod);
            Assert.Equal(0, RelativityGame.Gods[0].NumPlanets);
            Assert.InRange(plan.PlayerPlanet.Population, 330.0f - before, 350.0f - before);

            // the player's ship (all levels 3) takes it back
            FlyInto(ship, plan, 10.0f);
            Seconds(Planet.BATTLE_STEP_TIME + 0.1f);
            // the player owns it again, with more than 2800 people
            Assert.Equal(0, plan.OwnerGod);
            Assert.True(plan.PlayerPlanet.Population > 2800.0f);
        }

        [Fact]
        public void TheEnemyLaunchesDronesAndSettlersOnAutopilotAndItsShipsShowHits()
        {
            StartMatch();
            // gods[1] is a Squishian; its home gets 2000 people, and the launch timer is zeroed
            // twice half a second apart
            Squishian squishian = (Squishian)RelativityGame.Gods[1];
            Planet home = squishian.Planets[0];
            home.PlayerPlanet.Population = 2000.0f;
            home.PlayerPlanet.LaunchTimer = 0.0f;
            Seconds(0.5f);
            home.PlayerPlanet.LaunchTimer = 0.0f;
            Seconds(0.5f);

            Ship settler = null;
            int drones = 0;
            // enemy autopilot ships with no target planet are counted as drones; one with a target
            // is kept as the settler (the last one found)
            for (Object o = RelativityGame.Galaxies[0].HeavyObjectListHead; o != null; o = o.Next)
            {
                if (o.Type == ObjectType.Ship && o.OwnerGod == 1 && ((Ship)o).OnAutoPilot)
                {
                    if (((Ship)o).TargetPlanet.Object == null)
                    {
                        drones++;
                    }
                    else
                    {
                        settler = (Ship)o;
                    }
                }
            }
            Assert.True(drones > 0);
            // every drone is counted by NumDefenceDrones, and the camera still follows the
            // player's ship
            Assert.Equal(drones, squishian.NumDefenceDrones);
            Assert.Same(ship, RelativityGame.MainScreen.CameraPullObject.Object);

            Planet target = settler.TargetPlanet.AsPlanet();
            Assert.True(target.OwnerGod < 0);
            // the settler reaching its free planet gives it to god 1 and puts it in that god's
            // list
            FlyInto(settler, target, 10.0f);
            Assert.Equal(1, target.OwnerGod);
            Assert.Contains(target, squishian.Planets);

            Projectile laser = new Projectile();
            laser.OwnerGod = 0;
            laser.Damage = 20.0f;
            Ship enemy = EnemyShip(1);
            // 20 damage leaves a shield-level-1 ship at 80, and a popup shows the hit
            enemy.HitByProjectile(laser);
            Assert.Equal(80.0f, enemy.CurrentShield);
            Assert.NotNull(FirstPopup<PopulationChangePopup>());
        }

        // the player holds all but one, settles the last and continues past its picture
        private void SettleTheLastOf(int planets)
        {
            // all but one planet are settled directly with 100 people, and the last by flying; A
            // continues past the picture
            for (int i = 0; i < planets - 1; i++)
            {
                PlayerPlanet(100.0f);
            }

            FlyInto(ship, FreePlanet(), 10.0f);

            Assert.Equal(planets, RelativityGame.Gods[0].NumPlanets);
            Assert.IsType<ImagePlayer>(RelativityGame.MainScreen.PopupListHead);
            Press(Keys.Space);
        }

        [Fact]
        public void TrialEndsAtTenPlanetsWithItsPictureThenTheFrontEnd()
        {
            StartMatch();
            // in trial, 10 planets end the match on the front screen
            SettleTheLastOf(10);
            Assert.Same(RelativityGame.FrontScreen, Field(game, "currentScreen"));
        }

        [Fact]
        public void FullGameGoesToTheNextZoneAtTwentyPlanets()
        {
            // trial mode is off before the match, so the goal is 20
            Guide.SimulateTrialMode = false;
            StartMatch();
            int zone = RelativityGame.Options[4];
            SettleTheLastOf(20);
            Frames(3);

            // the zone in Options[4] goes up by one, the player's planets are cleared and a new
            // ship is under control; Restart reads the new zone back
            Assert.Equal(zone + 1, RelativityGame.Options[4]);
            Assert.Equal(0, RelativityGame.Gods[0].NumPlanets);
            Assert.NotNull(RelativityGame.MainScreen.ControlledShip);
            Restart();
            Assert.Equal(zone + 1, RelativityGame.Options[4]);
        }

        [Fact]
        public void PopulationGrowsUpToWhatThePlanetHolds()
        {
            StartMatch();
            Planet plan = PlayerPlanet(100.0f);

            // from 100 people, 2 s of frames (120) take the population past 102
            Seconds(2.0f);
            Assert.True(plan.PlayerPlanet.Population > 102.0f);

            plan.PlayerPlanet.Population = plan.PlayerPlanet.MaxPopulation - 1.0f;
            // one below the maximum, a 1000 s update stops at MaxPopulation
            plan.PlayerPlanet.Update(1000.0f);
            Assert.InRange(plan.PlayerPlanet.Population, plan.PlayerPlanet.MaxPopulation - 1.0f, plan.PlayerPlanet.MaxPopulation);
        }
    }
}
