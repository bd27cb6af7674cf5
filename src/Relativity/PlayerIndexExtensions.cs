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
    public static class PlayerIndexExtensions
    {
        public static bool CanSaveOrLoadGame()
        {
            throw new NotImplementedException();
        }

    }
}
