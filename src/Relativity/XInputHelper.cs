using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Relativity
{
    public static class XInputHelper
    {
        public static Dictionary<PlayerIndex, GamePadHelper> GamePads;
        public static void Update(Game game)
        {
            throw new NotImplementedException();
        }

    }
}
