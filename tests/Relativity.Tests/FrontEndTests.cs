/*
 * Drives a real game through its front end with keystrokes that GameTest turns into pad presses,
 * and checks the current screen or popup by reading the game's private fields. Each test starts
 * from a fresh game with the default options and trial mode on. Most tests call ToFrontEnd first,
 * then use OpenMenuEntry to walk down the menu and press A. The options test also restarts the
 * game to show that the options are read back at the next start.
 */
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Relativity.Tests
{
    public class FrontEndTests : GameTest
    {
        /// <summary>
        /// one Down per entry below the top, each followed by 0.3 s (18 frames); A is then given
        /// 1.5 s (90 frames) to open its entry. OpenMenuEntry(2), for example, is Down, Down, then
        /// A
        /// </summary>
        private void OpenMenuEntry(int downs)
        {
            for (int i = 0; i < downs; i++)
            {
                Press(Keys.Down);
                Seconds(0.3f);
            }
            Press(Keys.Space);
            Seconds(1.5f);
        }

        [Fact]
        public void StartOnPressStartPicksThePadAndReachesTheFrontEnd()
        {
            // before any input the current screen is the press-start screen, with fadeLevel above
            // 100 while the logo shows
            PressStartScreen pressStart = (PressStartScreen)Field(game, "currentScreen");
            Assert.True(pressStart.fadeLevel > 100.0f);
            // SHOW_TIME plus half a second, cut to whole frames, outlasts the logo
            Seconds(ImagePlayer.SHOW_TIME + 0.5f);
            // the logo has run out: "press start" shows
            Assert.True(pressStart.fadeLevel < 100.0f);
            // no storage device exists until Start has been pressed on this screen
            Assert.Null(RelativityGame.StorageDevice);

            Press(Keys.Enter);
            Seconds(1.5f);

            Assert.Same(RelativityGame.FrontScreen, Field(game, "currentScreen"));
            Assert.True(RelativityGame.FrontScreen.bFromStart);
            Assert.NotNull(RelativityGame.StorageDevice);
        }

        [Fact]
        public void BackOnTheMenuRunsTheLogoAndPressStartAgain()
        {
            ToFrontEnd();

            // the check comes straight after the press, with no frames for a fade
            Press(Keys.Back);

            Assert.IsType<PressStartScreen>(Field(game, "currentScreen"));
            // the same path works a second time and ends on the same FrontScreen object
            ToFrontEnd();
            Assert.Same(RelativityGame.FrontScreen, Field(game, "currentScreen"));
        }

        [Fact]
        public void OptionsChangeTheMusicVolumeAndAreReadAtTheNextStart()
        {
            ToFrontEnd();
            OpenMenuEntry(1);
            Assert.IsType<OptionsPopup>(Field(game, "optionsPopup"));

            // one step right takes Options[0] to 9, and the playing background's volume is
            // compared with 0.4 * 0.8 = 0.32 to three decimals
            Press(Keys.Right);
            Seconds(1.0f);
            Assert.Equal(9, RelativityGame.Options[0]);
            Assert.Equal(0.4f * 0.8f, RelativityGame.SoundManager.PlayingBackground.Volume, 3);

            // held, the volume stops at eleven, and at one
            Hold(Keys.Right);
            Seconds(1.0f);
            Release(Keys.Right);
            Assert.Equal(11, RelativityGame.Options[0]);
            // 2.5 s is 150 frames of Left, enough to reach the lower stop of 1 from 11
            Hold(Keys.Left);
            Seconds(2.5f);
            Release(Keys.Left);
            Frame();
            Assert.Equal(1, RelativityGame.Options[0]);

            Press(Keys.Back);
            Assert.Same(RelativityGame.FrontScreen, Field(game, "currentScreen"));

            // Restart does not delete the options file, so the 1 seen here is read back from what
            // the game stored
            Restart();
            Assert.Equal(1, RelativityGame.Options[0]);
        }

        [Fact]
        public void BuyOpensTheMarketplaceStaysInTrialAndReturnsToTheMenu()
        {
            // only the change in the counter is checked, so counts left by earlier tests do not
            // matter
            int shown = Guide.MarketplaceShown;
            ToFrontEnd();

            OpenMenuEntry(2);

            Assert.Equal(shown + 1, Guide.MarketplaceShown);
            Assert.Same(RelativityGame.FrontScreen, Field(game, "currentScreen"));
        }

        [Fact]
        public void ExitShowsTheAdvertFirstWhenTheOptionSaysSo()
        {
            // set on the static options before the menu is reached, so Exit sees it
            RelativityGame.Options[3] = 1;
            ToFrontEnd();

            OpenMenuEntry(3);
            Assert.NotNull(Field(game, "advertPlayer"));
            Assert.False(RelativityGame.RequestExit);

            // the advert's SHOW_TIME of frames must pass before the exit is requested
            Seconds(ImagePlayer.SHOW_TIME);
            Assert.True(RelativityGame.RequestExit);
        }

        [Fact]
        public void BuyIsSkippedOnTheMenuOutsideTrialMode()
        {
            ToFrontEnd();
            // trial mode is switched off after the menu was built, and the menu still asks
            // ShouldUseOpt when moving
            Guide.SimulateTrialMode = false;

            Assert.False(RelativityGame.FrontScreen.ShouldUseOpt(2));
            // the second Down gets no wait, only the frame in Press; with entry 2 skipped the
            // selection goes 0 to 1 to 3
            Press(Keys.Down);
            Seconds(0.3f);
            Press(Keys.Down);

            Assert.Equal(3, Field(RelativityGame.FrontScreen, "currentSelected"));
        }
    }
}
