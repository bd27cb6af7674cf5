// stand-in for XNA 3.1's Microsoft.Xna.Framework.Storage (the console's storage devices), which MonoGame
// does not have: a device is a folder under the user's local application data.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public bool IsConnected
        {
            get { return true; }
        }

        public StorageContainer OpenContainer(string name)
        {
            return new StorageContainer(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Relativity", name));
        }
    }

    public class StorageContainer : IDisposable
    {
        private string path;

        public StorageContainer(string path)
        {
            this.path = path;
            Directory.CreateDirectory(path);
        }

        public string Path
        {
            get { return this.path; }
        }

        public void Dispose()
        {
        }
    }
}
