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
    public class Button
    {
        public Button(Popup parent)
        {
        }

        protected Texture2D image;
        public Texture2D Image
        {
            set { this.image = value; }
        }

        protected Messenger messageTo;
        public Messenger MessageTo
        {
            set { this.messageTo = value; }
        }

        protected Vector2 position;
        public Vector2 Position
        {
            set { this.position = value; }
        }

        protected float timer;
        public float Timer
        {
            set { this.timer = value; }
        }

        protected int type;
        public int Type
        {
            set { this.type = value; }
        }

    }
}
