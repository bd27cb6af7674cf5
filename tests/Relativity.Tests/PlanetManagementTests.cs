/*
 * Drives RelativityScreen's planet menus with a CampaignController in place of the single match's
 * flow controller. StartWithPlanets starts a single match, swaps in the controller, clears the
 * controlled ship, and makes the first two free planets the player's with 8000 people each. Tests
 * open the central wheel on a planet with OpenWheel and pick its menus by stick direction (D, A,
 * W, S). They then check the build queue on the PlayerPlanet, the invention queue on the
 * FlowController, docked ships and the objects that get launched. Some tests skip the menus and
 * call AddToBuildQueue, Update or LaunchShip directly.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Relativity.Tests
{
    // planet management: the planet menus that the campaigns' controllers open through RelativityScreen
    public class PlanetManagementTests : GameTest
    {
        // stands in for a campaign's controller: it opens the menus and, unlike single match, launches no ship itself
        private class CampaignController : FlowController
        {
            // a tutorial that holds back the builds, and counts the planet list's closes
            public bool BuildsAllowed = true;
            /// <summary>
            /// incremented by each PlanetSelectClosed call
            /// </summary>
            public int PlanetSelectCloses = 0;

            public override bool ActionAllowed(int action, int item)
            {
                // only the pair action 1, item 5 is refused, and only while BuildsAllowed is
                // false; (1, 4) or (2, 5), for example, stay allowed
                return BuildsAllowed || action != 1 || item != 5;
            }

            public override void PlanetSelectClosed()
            {
                PlanetSelectCloses++;
            }
        }

        private RelativityScreen screen;
        private Planet[] planets;

        // a single match, two free planets made the player's, a campaign's controller in charge
        private void StartWithPlanets()
        {
            // one second of frames for the match to come up before the controller is replaced
            game.StartSingleMatch();
            Seconds(1.0f);
            screen = RelativityGame.MainScreen;
            RelativityGame.CurrentFlowController = new CampaignController();
            // with no controlled ship, the tests' stick presses are read by the open menus
            screen.ControlledShip = null;

            planets = new Planet[2];
            int n = 0;
            // stops after two planets; with fewer than two free planets the other entries stay
            // null
            for (Object o = RelativityGame.Galaxies[0].HeavyObjectListHead; o != null && n < 2; o = o.Next)
            {
                if (o.Type == ObjectType.Planet && o.OwnerGod < 0)
                {
                    planets[n] = (Planet)o;
                    planets[n].SetPlayerPlanet();
                    planets[n].PlayerPlanet.Population = 8000;
                    n++;
                }
            }
            Frame();
        }

        private CentralWheelPopup OpenWheel(Planet planet)
        {
            // the wheel is read from CentralWheelMenu one frame after the planet is selected
            screen.PlanetSelected(planet, 1);
            Frame();
            return (CentralWheelPopup)screen.CentralWheelMenu;
        }

        // the wheel's menu in the given direction, once the push that opened it has gone
        private Popup OpenMenu(CentralWheelPopup wheel, Keys direction)
        {
            // the 0.4 s (24 frames) lets the menu open; NextPopup is null when the controller
            // refuses the menu
            Press(direction);
            Seconds(0.4f);
            return wheel.NextPopup;
        }

        // A on the selected line, on to the next one, A again; then into the queue, down to a line, where A takes it out
        private void QueueTwoAndTakeOneOut(Keys next, int down)
        {
            // with Keys.None as next, nothing moves between the two As; the 0.3 s before D lets
            // the second pick finish before the queue is entered
            Press(Keys.Space);
            Press(next);
            Press(Keys.Space);
            Seconds(0.3f);
            Press(Keys.D);
            for (int i = 0; i < down; i++)
            {
                Press(Keys.S);
            }
            Press(Keys.Space);
        }

        private Ship DockShip(Planet planet, int shipType)
        {
            // the texture is set and content loaded before docking, and the ship belongs to the
            // player
            Ship ship = new Ship();
            ship.ShipType = shipType;
            ship.TextureName = "ships/ship1";
            ship.LoadRelativityContent();
            ship.OwnerGod = 0;
            planet.AddDockedShip(ship);
            return ship;
        }

        private int CountObjects(int type)
        {
            int count = 0;
            for (Object o = RelativityGame.Galaxies[0].HeavyObjectListHead; o != null; o = o.Next)
            {
                if (o.Type == type)
                {
                    count++;
                }
            }
            return count;
        }

        [Fact]
        public void NavigationMenuLooksAtEachPlanetAChoosesBCloses()
        {
            StartWithPlanets();
            Planet[] own = RelativityGame.Gods[0].Planets;

            // the navigation menu looks at the first of the player's planets, and S moves it to
            // the second
            screen.OpenPlanetNavigateMenu();
            Frame();
            Assert.IsType<PlanetSelectionPopup>(screen.PopupListHead);
            Assert.Same(own[0], screen.LookAtObject.Object);

            Press(Keys.S);
            Assert.Same(own[1], screen.LookAtObject.Object);

            // A closes the list and opens the wheel on the planet being looked at
            Press(Keys.Space);
            Assert.Null(screen.PopupListHead);
            Assert.IsType<CentralWheelPopup>(screen.CentralWheelMenu);
            Assert.Same(own[1], screen.LookAtObject.Object);

            screen.OpenPlanetNavigateMenu();
            Frame();
            // B closes the list without a wheel; both the A and the B close count, making 2
            Press(Keys.Back);
            Assert.Null(screen.PopupListHead);
            Assert.Null(screen.CentralWheelMenu);
            Assert.Equal(2, ((CampaignController)RelativityGame.CurrentFlowController).PlanetSelectCloses);
        }

        [Fact]
        public void WheelOpensBuildsShipsInventionsWeaponsAndBGoesBack()
        {
            StartWithPlanets();
            CentralWheelPopup wheel = OpenWheel(planets[0]);

            // each direction opens its own menu, B closes only that menu, and a last B closes the
            // wheel
            Assert.IsType<BuildSelectionPopup>(OpenMenu(wheel, Keys.D));
            Press(Keys.Back);
            Assert.Null(wheel.NextPopup);
            Assert.IsType<ShipSelectionPopup>(OpenMenu(wheel, Keys.A));
            Press(Keys.Back);
            Assert.IsType<InventionSelectionPopup>(OpenMenu(wheel, Keys.W));
            Press(Keys.Back);
            Assert.IsType<WeaponSelectionPopup>(OpenMenu(wheel, Keys.S));
            Press(Keys.Back);
            Assert.Null(wheel.NextPopup);

            Press(Keys.Back);
            Assert.Null(screen.CentralWheelMenu);

            // the campaign's controller decides what the wheel may open
            ((CampaignController)RelativityGame.CurrentFlowController).BuildsAllowed = false;
            wheel = OpenWheel(planets[0]);
            // the refused build menu gives null, while the ship menu still opens
            Assert.Null(OpenMenu(wheel, Keys.D));
            Assert.IsType<ShipSelectionPopup>(OpenMenu(wheel, Keys.A));
        }

        [Fact]
        public void BuildsAreQueuedRemovedAndAFinishedShipDocksWithItsText()
        {
            StartWithPlanets();
            PlayerPlanet pp = planets[0].PlayerPlanet;
            CentralWheelPopup wheel = OpenWheel(planets[0]);
            OpenMenu(wheel, Keys.D);

            // colony ship and wave ship queued, the wave ship taken out again
            QueueTwoAndTakeOneOut(Keys.S, 1);
            // only the colony ship remains, at the head of the queue
            Assert.Equal(1, pp.NumBuildQueue);
            Assert.Equal(BuildInfo.Build_ColonyShip, pp.BuildQueue[0]);

            // after 4.5 s the queue is empty and a PlayerShip-type ship is docked, with its text
            // shown
            Seconds(4.5f);
            Assert.Equal(0, pp.NumBuildQueue);
            Assert.NotNull(planets[0].DockedListHead);
            Assert.Equal(Ship.ShipType_PlayerShip, planets[0].DockedListHead.ShipType);
            Assert.NotNull(screen.InventedPopup);
        }

        [Fact]
        public void InventionsAreQueuedRemovedAndInventedWithTheirText()
        {
            StartWithPlanets();
            FlowController flow = RelativityGame.CurrentFlowController;
            CentralWheelPopup wheel = OpenWheel(planets[0]);
            OpenMenu(wheel, Keys.W);

            // engines and lasers queued (engines leave the list), engines taken out again
            QueueTwoAndTakeOneOut(Keys.None, 0);
            // the lasers stay in the queue at index 0
            Assert.Equal(1, flow.NumInventionQueue);
            Assert.Equal(InventionInfo.Invention_Lasers, flow.InventionQueue[0]);

            Seconds(4.5f);
            // after 4.5 s lasers are invented, the flag is set to 1 and the text shows
            Assert.Equal(0, flow.NumInventionQueue);
            Assert.Equal(1, flow.InventionFlags[InventionInfo.Invention_Lasers]);
            Assert.NotNull(screen.InventedPopup);
        }

        [Fact]
        public void DockedShipsGoOnAutopilotToAPlanetOrUnderControl()
        {
            StartWithPlanets();
            Ship first = DockShip(planets[0], Ship.ShipType_PlayerShip);
            Ship second = DockShip(planets[0], Ship.ShipType_PlayerShip);
            CentralWheelPopup wheel = OpenWheel(planets[0]);
            OpenMenu(wheel, Keys.A);

            // Y, down to the other planet, A
            Press(Keys.Y);
            Press(Keys.S);
            Press(Keys.Space);
            Assert.True(second.OnAutoPilot);
            Assert.Null(second.DockedWith);
            Assert.Same(RelativityGame.Gods[0].Planets[1], second.TargetPlanet.Object);

            float before = planets[0].PlayerPlanet.Population;
            // A launches the other ship under control; the planet loses between 90 and 101 people
            // and the wheel closes
            Press(Keys.Space);
            Assert.Same(first, screen.ControlledShip);
            Assert.InRange(planets[0].PlayerPlanet.Population, before - 101, before - 90);
            Assert.Null(screen.CentralWheelMenu);
        }

        [Fact]
        public void WaveShipLaunchedFromTheWeaponsSendsAForwardWave()
        {
            StartWithPlanets();
            Ship waveShip = DockShip(planets[0], Ship.ShipType_Wave);
            CentralWheelPopup wheel = OpenWheel(planets[0]);
            OpenMenu(wheel, Keys.S);

            // A launches the docked wave ship under control
            Press(Keys.Space);
            Assert.Same(waveShip, screen.ControlledShip);

            int waves = CountObjects(6);
            // one push right adds one object of that type and ends control of the ship
            Press(Keys.D);
            Assert.Equal(waves + 1, CountObjects(6));
            Assert.Null(screen.ControlledShip);
        }

        [Fact]
        public void TheOpenQueueFollowsThePlanetItsTimesRunDownAndARemovesTheBuildItsLineShows()
        {
            StartWithPlanets();
            PlayerPlanet pp = planets[0].PlayerPlanet;
            // a full planet does not grow, so the rate holds
            pp.Population = pp.MaxPopulation;
            pp.AddToBuildQueue(BuildInfo.Build_ColonyShip);
            pp.AddToBuildQueue(BuildInfo.Build_WaveShip);
            pp.AddToBuildQueue(BuildInfo.Build_Bomb);
            pp.AddToBuildQueue(BuildInfo.Build_WormholeShip);
            BuildQueuePopup queue = (BuildQueuePopup)Field(OpenMenu(OpenWheel(planets[0]), Keys.D), "buildQueue");
            TextPopup times = (TextPopup)Field(queue, "timeList");

            // the colony ship at the head, 2.5 s from done
            pp.BuildWorkDone[BuildInfo.Build_ColonyShip] = RelativityGame.Builds[BuildInfo.Build_ColonyShip].TimeToBuild - 2.5f * pp.GetWorkRate();
            Frame();
            Assert.Equal("0:02", times.Lines[1]);
            Seconds(1.0f);
            Assert.Equal("0:01", times.Lines[1]);

            // it is built; its text is continued
            Seconds(1.6f);
            Assert.NotNull(screen.InventedPopup);
            Seconds(2.0f);
            Press(Keys.Space);

            // D enters the queue, now wave ship, bomb, wormhole ship; one move down selects the
            // bomb line, and A removes it
            Press(Keys.D);
            Press(Keys.S);
            Assert.Equal(RelativityGame.Builds[BuildInfo.Build_Bomb].ShortName, queue.Lines[queue.CurrentSelected]);
            Press(Keys.Space);
            Assert.Equal(2, pp.NumBuildQueue);
            Assert.Equal(BuildInfo.Build_WaveShip, pp.BuildQueue[0]);
            Assert.Equal(BuildInfo.Build_WormholeShip, pp.BuildQueue[1]);
        }

        [Fact]
        public void RemovingABuildKeepsItsWorkOnlyForTheNextOfItsKind()
        {
            StartWithPlanets();
            PlayerPlanet pp = planets[0].PlayerPlanet;
            // two bombs are queued, and half a second of update puts work into the bomb kind
            pp.AddToBuildQueue(BuildInfo.Build_Bomb);
            pp.AddToBuildQueue(BuildInfo.Build_Bomb);
            pp.Update(0.5f);
            float work = pp.BuildWorkDone[BuildInfo.Build_Bomb];

            // while another bomb is still queued the work is kept; removing the last one sets it
            // to 0
            pp.RemoveFromBuildQueue(0, BuildInfo.Build_Bomb);
            Assert.Equal(work, pp.BuildWorkDone[BuildInfo.Build_Bomb]);
            pp.RemoveFromBuildQueue(0, BuildInfo.Build_Bomb);
            Assert.Equal(0, pp.BuildWorkDone[BuildInfo.Build_Bomb]);
            Assert.Equal(0, pp.NumBuildQueue);
        }

        [Fact]
        public void OneOffBuildsTakeEffect()
        {
            StartWithPlanets();
            PlayerPlanet pp = planets[0].PlayerPlanet;
            God player = RelativityGame.Gods[0];
            int level = player.TerraformLevel;
            // lasers are set to level 2 before the builds; three 20 s updates finish the lab, the
            // terraformer and the drone
            RelativityGame.CurrentFlowController.InventionFlags[InventionInfo.Invention_Lasers] = 2;
            pp.AddToBuildQueue(BuildInfo.Build_ResearchLab);
            pp.AddToBuildQueue(BuildInfo.Build_Terraformer);
            pp.AddToBuildQueue(BuildInfo.Build_DefenceDrone);
            pp.Update(20.0f);
            pp.Update(20.0f);
            pp.Update(20.0f);

            Assert.Equal(1, player.CountResearch());
            // a second research lab cannot be built, the terraform level rises by one, and the
            // drone sits docked on autopilot
            Assert.False(pp.CanBuild(BuildInfo.Build_ResearchLab));
            Assert.Equal(level + 1, player.TerraformLevel);
            Assert.Equal(1, player.NumDefenceDrones);
            Assert.True(planets[0].DockedListHead.OnAutoPilot);
            // the drone leaves with the lasers invented so far
            Assert.Equal(2, planets[0].DockedListHead.LasersLevel);
        }

        [Fact]
        public void InventionsRaiseTheLevelsOfShipsLaunchedLater()
        {
            StartWithPlanets();
            FlowController flow = RelativityGame.CurrentFlowController;
            int level = RelativityGame.Gods[0].TerraformLevel;
            flow.AddToInventionQueue(InventionInfo.Invention_Engines);
            flow.AddToInventionQueue(InventionInfo.Invention_Terraforming);
            // a 10 s update works on the invention queue; the second one runs only once the pause
            // is cleared
            flow.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(10)));
            // as the continue button of the invented text would
            screen.Flags &= ~RelativityScreen.Flag_Paused;
            flow.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(10)));
            Assert.Equal(level + 1, RelativityGame.Gods[0].TerraformLevel);

            Ship ship = DockShip(planets[0], Ship.ShipType_PlayerShip);
            // a ship launched after the inventions gets engines level 1 and lasers level 0
            screen.LaunchShip(ship);
            Assert.Equal(1, ship.EnginesLevel);
            Assert.Equal(0, ship.LasersLevel);
        }

        [Fact]
        public void BombGoesOffAsABigOutwardWaveWhenItsTimeRunsOut()
        {
            StartWithPlanets();
            Ship bomb = DockShip(planets[0], Ship.ShipType_Bomb);
            screen.LaunchShip(bomb);
            Press(Keys.D);
            // with almost no time left the bomb goes off on the next frame, and the camera follows
            // its wave
            bomb.TimeRemaining = 0.01f;
            Frame();

            SpaceTimeWave wave = (SpaceTimeWave)screen.CameraPullObject.Object;
            Assert.Equal(SpaceTimeWave.WaveType_Outwards, wave.WaveType);
            // an outward wave with 34 at the centre, and no ship left under control
            Assert.Equal(34, wave.StrengthAtCentre);
            Assert.Null(screen.ControlledShip);
        }

        [Fact]
        public void WormholeShipLaysAPairThatCarriesShipsAcross()
        {
            StartWithPlanets();
            Ship layer = DockShip(planets[0], Ship.ShipType_Wormhole);
            screen.LaunchShip(layer);
            // launched and pushed right, then moved into open space; A lays the first wormhole,
            // and after a 300 move and 0.1 s A lays the second
            Press(Keys.D);
            // out in open space
            layer.Position += new Vector2(150, 150);
            Press(Keys.Space);
            layer.Position += new Vector2(300, 0);
            Seconds(0.1f);
            Press(Keys.Space);
            Assert.Equal(2, CountObjects(ObjectType.Wormhole));

            // whichever of the pair it goes into, it comes out of the other
            Object[] pair = new Object[2];
            int n = 0;
            // the loop expects exactly two wormholes, as checked just above
            for (Object o = RelativityGame.Galaxies[0].HeavyObjectListHead; o != null; o = o.Next)
            {
                if (o.Type == ObjectType.Wormhole)
                {
                    pair[n] = o;
                    n++;
                }
            }

            Ship traveller = new Ship();
            traveller.OwnerGod = 0;
            // the traveller starts 1 unit inside pair[0]'s radius, moving right at 5; one frame
            // later it is within pair[1]'s radius plus two ship radii of pair[1]
            traveller.Position = pair[0].Position - new Vector2(pair[0].Radius - 1, 0);
            traveller.Velocity = new Vector2(5, 0);
            RelativityGame.Galaxies[0].AddHeavyObject(traveller);
            Frame();
            Assert.True((traveller.Position - pair[1].Position).Length() < pair[1].Radius + 2 * traveller.Radius);
        }
    }
}
