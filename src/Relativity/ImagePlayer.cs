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
    public class ImagePlayer : Popup
    {
        public ImagePlayer(string name, Messenger messageTo, int index)
        {
        }

        public float timer;
    }
}
