/*
 * Tests the in-match pause menu, saving to and loading from numbered slots, and the info popups,
 * in a single match started through the front end so that a storage device exists. World takes a
 * snapshot of each visible object's type, owner and position, keyed by ObjIndex, so that two
 * snapshots compare with Assert.Equal even after a load has built new objects. SaveFile gives the
 * path of a slot's file in the "SaveGames" container. Tests delete their slot's file first,
 * because the data folder lasts for the whole test run. Menus are driven with S (stick down),
 * Space (A), Back (B) and Enter (Start), and some tests call DoSaveGame and DoLoadGame directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace Relativity.Tests
{
    public class PauseAndSaveTests : GameTest
    {
        // a single match started from the front end, so the storage device is chosen
        private void StartMatch()
        {
            // ToFrontEnd, then A on the first menu entry; 2 s lets the match come up
            ToFrontEnd();
            Press(Keys.Space);
            Seconds(2.0f);
        }

        private static RelativityScreen Screen
        {
            // read on every use rather than kept, so checks always see the current MainScreen
            get { return RelativityGame.MainScreen; }
        }

        private static bool Paused
        {
            // only the Flag_Paused bit of the screen's flags counts
            get { return (Screen.Flags & RelativityScreen.Flag_Paused) != 0; }
        }

        // the left stick down for one move of a selection
        private void Down(int moves)
        {
            // S is held one frame, then left up for 13 frames, so every move is a separate push of
            // 14 frames in all
            for (int i = 0; i < moves; i++)
            {
                Hold(Keys.S);
                Frame();
                Release(Keys.S);
                Frames(13);
            }
        }

        private static string SaveFile(int slot)
        {
            StorageContainer container = RelativityGame.StorageDevice.OpenContainer("SaveGames");
            // slots count from 0 here; slot 0 is the line the load list shows as "Slot 1"
            return Path.Combine(container.Path, "savegame" + slot + ".sav");
        }

        // type, owner and position of every object, by index
        private static Dictionary<int, string> World()
        {
            // objects whose FadeOutTime is above zero are left out, so ones that are fading do not
            // make snapshots differ
            Dictionary<int, string> world = new Dictionary<int, string>();
            for (Object o = RelativityGame.Galaxies[0].HeavyObjectListHead; o != null; o = o.Next)
            {
                if (o.FadeOutTime <= 0)
                {
                    world[o.ObjIndex] = o.Type + " " + o.OwnerGod + " " + o.Position;
                }
            }
            return world;
        }

        private static Planet FreePlanet()
        {
            // first planet with no owner (OwnerGod below zero), or null if there is none
            for (Object o = RelativityGame.Galaxies[0].HeavyObjectListHead; o != null; o = o.Next)
            {
                if (o.Type == ObjectType.Planet && o.OwnerGod < 0)
                {
                    return (Planet)o;
                }
            }
            return null;
        }

        // the info popup's continue button, once its delay is over
        private void Continue(float delay)
        {
            // waits 0.1 s (6 frames) past the delay before A; Continue(1.5f), for example, runs 96
            // frames
            Seconds(delay + 0.1f);
            Press(Keys.Space);
        }

        [Fact]
        public void PauseMenuSavesIntoASlotAndLoadsTheSameWorldBack()
        {
            StartMatch();
            File.Delete(SaveFile(0));
            // the pause menu is put in place directly rather than opened with Start, and one frame
            // sets the pause
            Screen.PausePopup = new PauseMenuPopup(false, false, 0);
            Frame();
            Assert.True(Paused);

            Ship ship = Screen.ControlledShip;
            // the snapshot and the save name are taken before saving, to compare with what the
            // load brings back
            Dictionary<int, string> saved = World();
            string name = RelativityGame.CurrentFlowController.GetSaveInfo();
            // three moves down then A opens the save list
            Down(3);
            Press(Keys.Space);
            LoadSaveMenuPopup list = (LoadSaveMenuPopup)Screen.PausePopup.NextPopup;
            Assert.Equal("Save Game", list.Title);
            // A on slot 0 asks for confirmation in a SurePopup, and A confirms; the whole pause
            // menu closes and the saved text shows
            Press(Keys.Space);
            Assert.IsType<SurePopup>(list.NextPopup);
            Press(Keys.Space);
            Assert.Null(Screen.PausePopup);
            Assert.Equal("Game Saved ", Screen.InventedPopup.Lines[0]);
            // the first line of the slot file is GetSaveInfo's text
            Assert.Equal(name, File.ReadAllLines(SaveFile(0))[0]);
            Continue(1.5f);
            Assert.False(Paused);

            // the world changes: the ship moves, a free planet is settled
            ship.Position += new Vector2(300.0f, 0.0f);
            Planet planet = FreePlanet();
            planet.SetPlayerPlanet();
            // counted after settling, so the load must leave one planet fewer
            int planets = RelativityGame.Gods[0].NumPlanets;
            Frames(30);

            Screen.PausePopup = new PauseMenuPopup(false, false, 0);
            // Load Game is one line below Save Game
            Down(4);
            Press(Keys.Space);
            list = (LoadSaveMenuPopup)Screen.PausePopup.NextPopup;
            Assert.Equal("Load Game", list.Title);
            Assert.Equal("Slot 1 - " + name, list.Lines[0]);
            // A picks slot 0 and A confirms
            Press(Keys.Space);
            Press(Keys.Space);
            Assert.Equal("Game Loaded ", Screen.InventedPopup.Lines[0]);

            // the snapshot matches, and the ship has the same index but is a new object, so
            // loading builds a new world instead of moving the old objects back
            Assert.Equal(saved, World());
            Assert.Equal(ship.ObjIndex, Screen.ControlledShip.ObjIndex);
            Assert.NotSame(ship, Screen.ControlledShip);
            Assert.Equal(planets - 1, RelativityGame.Gods[0].NumPlanets);
            // the planet is found by index in the loaded world and is free again
            Assert.True(RelativityGame.TheGame.FindObject(planet.ObjIndex).OwnerGod < 0);
            Assert.Equal(name, RelativityGame.CurrentFlowController.GetSaveInfo());
            Continue(1.5f);
            Assert.False(Paused);
        }

        [Fact]
        public void SureNoKeepsTheSlotControlsCloseWithBAndStartClosesThePause()
        {
            StartMatch();
            File.Delete(SaveFile(1));
            // the first A opens the slot list at once; one move down, A for slot 1, then B answers
            // no to the confirmation
            Screen.PausePopup = new PauseMenuPopup(false, false, 3);
            Press(Keys.Space);
            Down(1);
            Press(Keys.Space);
            Press(Keys.Back);
            LoadSaveMenuPopup list = (LoadSaveMenuPopup)Screen.PausePopup.NextPopup;
            Assert.Null(list.NextPopup);
            // one more frame, and slot 1 still has no file
            Frame();
            Assert.False(File.Exists(SaveFile(1)));

            // B closes the slot list and leaves the pause menu open
            Press(Keys.Back);
            Assert.Null(Screen.PausePopup.NextPopup);
            Down(5);
            Press(Keys.Space);
            Assert.IsType<HelpControlsPopup>(Screen.PausePopup.NextPopup);
            Press(Keys.Back);
            Assert.Null(Screen.PausePopup.NextPopup);
            Assert.True(Paused);

            // Start closes the whole pause menu and clears the pause flag
            Press(Keys.Enter);
            Assert.Null(Screen.PausePopup);
            Assert.False(Paused);
        }

        [Fact]
        public void AFailedLevelOffersNoContinueAndRestartMakesANewGalaxy()
        {
            StartMatch();
            Object first = RelativityGame.Galaxies[0].HeavyObjectListHead;
            // the failed flag alone makes the screen open a pause menu on the next frame, with
            // Restart on top and five lines
            RelativityGame.CurrentFlowController.IsLevelFailed = true;
            Frame();
            PauseMenuPopup pause = Screen.PausePopup;
            Assert.Equal("Restart", pause.Lines[0]);
            Assert.Equal(5, pause.NumSelections);

            // neither Start nor B closes this menu: the same popup is still there
            Press(Keys.Enter);
            Press(Keys.Back);
            Assert.Same(pause, Screen.PausePopup);

            // A on Restart; after two frames the menu is gone, the flag is cleared and the
            // galaxy's list has a new head object, so a new galaxy was made
            Press(Keys.Space);
            Frames(2);
            Assert.Null(Screen.PausePopup);
            Assert.False(RelativityGame.CurrentFlowController.IsLevelFailed);
            Assert.NotSame(first, RelativityGame.Galaxies[0].HeavyObjectListHead);
        }

        [Fact]
        public void SaveAndLoadKeepDockedShipsPopulationsPlanetOrderAndWormholeLinks()
        {
            // population, a docked ship and a wormhole pair linked both ways are set up, then
            // saved to slot 2 with no menu
            StartMatch();
            Planet home = FreePlanet();
            home.SetPlayerPlanet();
            home.PlayerPlanet.Population = 1234.5f;
            Ship docked = new Ship();
            docked.OwnerGod = 0;
            home.AddDockedShip(docked);
            Planet capital = RelativityGame.Gods[0].Planets[0];
            Wormhole start = new Wormhole();
            Wormhole end = new Wormhole();
            start.LinkedWormhole = new ObjectLink(end);
            end.LinkedWormhole = new ObjectLink(start);
            RelativityGame.Galaxies[0].AddHeavyObject(start);
            RelativityGame.Galaxies[0].AddHeavyObject(end);
            Assert.True(RelativityGame.DoSaveGame(RelativityGame.StorageDevice, 2));

            // changed after the save, so the load must undo both changes
            home.PlayerPlanet.Population = 5.0f;
            home.RemoveDockedShip(docked);
            Assert.True(RelativityGame.DoLoadGame(RelativityGame.StorageDevice, 2, false));

            // looked up by index, the loaded planet is a new object holding the saved values
            Planet loaded = (Planet)RelativityGame.TheGame.FindObject(home.ObjIndex);
            Assert.NotSame(home, loaded);
            Assert.Equal(1234.5f, loaded.PlayerPlanet.Population);
            // the dock list is rebuilt, and its ship points back at the loaded planet
            Assert.Equal(docked.ObjIndex, loaded.DockedListHead.ObjIndex);
            Assert.Same(loaded, loaded.DockedListHead.DockedWith);
            // the player's planet list keeps its order: the capital stays first and the settled
            // planet is last
            Assert.Equal(capital.ObjIndex, RelativityGame.Gods[0].Planets[0].ObjIndex);
            Assert.Same(loaded, RelativityGame.Gods[0].Planets[RelativityGame.Gods[0].NumPlanets - 1]);
            Object loadedEnd = RelativityGame.TheGame.FindObject(end.ObjIndex);
            // the loaded end's private link resolves to the loaded start object, not the old one
            ObjectLink link = (ObjectLink)Field(loadedEnd, "linkedWormhole");
            Assert.Same(RelativityGame.TheGame.FindObject(start.ObjIndex), link.Object);
        }

        [Fact]
        public void LoadingAnEmptyOrBrokenSlotFails()
        {
            StartMatch();
            File.Delete(SaveFile(3));
            Object first = RelativityGame.Galaxies[0].HeavyObjectListHead;
            // with no file in slot 3 the load fails and the galaxy keeps its head object
            Assert.False(RelativityGame.DoLoadGame(RelativityGame.StorageDevice, 3, false));
            Assert.Same(first, RelativityGame.Galaxies[0].HeavyObjectListHead);

            File.WriteAllText(SaveFile(3), "Single Match\nnot a number\n");
            // a file whose second line is not a number fails as well
            Assert.False(RelativityGame.DoLoadGame(RelativityGame.StorageDevice, 3, false));
        }

        [Fact]
        public void LoadFromTheFrontEndStartsTheMatchOnTheSavedWorld()
        {
            StartMatch();
            Ship ship = Screen.ControlledShip;
            ship.Position += new Vector2(100.0f, 0.0f);
            // the ship is moved before the save, and the snapshot is taken afterwards
            Assert.True(RelativityGame.DoSaveGame(RelativityGame.StorageDevice, 4));
            Dictionary<int, string> saved = World();

            // leave for the front end; a last argument of true loads the match and makes
            // MainScreen current again
            game.GotoFrontEnd();
            Frame();
            Assert.True(RelativityGame.DoLoadGame(RelativityGame.StorageDevice, 4, true));
            Assert.Same(Screen, Field(game, "currentScreen"));
            Assert.Equal(saved, World());
            // the controlled ship is only set after two more frames
            Frames(2);
            Assert.Equal(ship.ObjIndex, Screen.ControlledShip.ObjIndex);
            Assert.NotNull(RelativityGame.TheGame.FindObject(ship.ObjIndex));
        }

        [Fact]
        public void TipPausesAndItsContinueAnswersOnlyAfterItsDelay()
        {
            StartMatch();
            // the tip pauses at once and shows its text
            Screen.Tip(1);
            Assert.True(Paused);
            Assert.Equal("Flying your ship ", Screen.InventedPopup.Lines[0]);

            // after 2.5 s A does nothing yet; Continue(0.5f) then adds 36 frames, about 3.1 s in
            // all, and A closes the tip and ends the pause
            Seconds(2.5f);
            Press(Keys.Space);
            Assert.NotNull(Screen.InventedPopup);
            Assert.True(Paused);

            Continue(0.5f);
            Assert.Null(Screen.InventedPopup);
            Assert.False(Paused);
        }

        [Fact]
        public void LevelMapShowsTheTextAfterTheSkippedLinesAndWithoutAControllerContinueGoesToTheFrontEnd()
        {
            StartMatch();
            // the map popup's first line is the level text that follows the skipped lines
            Screen.ShowLevelInfo(3, "content/Levels/levelinfo1.txt", 1.0f);
            Assert.IsType<StartMapPopup>(Screen.InventedPopup);
            Assert.Equal("Zone 1 - Home ", Screen.InventedPopup.Lines[0]);
            Assert.True(Paused);

            // with no flow controller, continue leads to the front screen
            RelativityGame.CurrentFlowController = null;
            Continue(1.0f);
            Assert.Same(RelativityGame.FrontScreen, Field(game, "currentScreen"));
        }
    }
}
