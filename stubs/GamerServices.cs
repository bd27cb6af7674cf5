// stand-in for XNA's Microsoft.Xna.Framework.GamerServices (the Xbox Live guide and marketplace),
// which MonoGame does not have: the game is always in trial mode and the marketplace sells nothing.
using System;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        // only tests set this; nothing in the game turns trial mode off
        public static bool SimulateTrialMode = true;

        // how often the marketplace was opened (read by tests)
        public static int MarketplaceShown = 0;

        public static bool IsTrialMode
        {
            get { return SimulateTrialMode; }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            // the stand-in has nothing to sell: the game stays in trial mode
            MarketplaceShown++;
        }

        // the storage-device selector answers at once with the one device there is
        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            Task<StorageDevice> result = Task.FromResult(new StorageDevice());
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }
    }
}
