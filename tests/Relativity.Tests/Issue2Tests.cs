using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Relativity.Tests
{
    public class Issue2Tests : GameTest
    {
        [Fact]
        public void P1_StartGoesFromPressStartToTheFrontEnd()
        {
            Assert.NotNull(RelativityGame.FrontScreen);
            ToFrontEnd();
            Assert.NotNull(RelativityGame.StorageDevice);
        }
    }
}
