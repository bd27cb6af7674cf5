// stand-in for XNA's Microsoft.Xna.Framework.GamerServices (the Xbox Live guide and marketplace),
// which MonoGame does not have: the game is always in trial mode and the marketplace sells nothing.
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        // only tests set this; nothing in the game turns trial mode off
        public static bool SimulateTrialMode = true;

        public static bool IsTrialMode
        {
            get { return SimulateTrialMode; }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            // the stand-in has nothing to sell: the game stays in trial mode
        }
    }
}
