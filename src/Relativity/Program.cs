using System;
using System.IO;

namespace Relativity
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            // the data files are opened relative to the game's own folder
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            using (RelativityGame game = new RelativityGame())
            {
                game.Run();
            }
        }
    }
}
