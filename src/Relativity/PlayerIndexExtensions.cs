/*
 * true only when a storage device is chosen and connected
 */
namespace Relativity
{
    public static class PlayerIndexExtensions
    {
        public static bool CanSaveOrLoadGame()
        {
            return RelativityGame.StorageDevice != null && RelativityGame.StorageDevice.IsConnected;
        }
    }
}
