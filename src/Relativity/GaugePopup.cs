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
    public class GaugePopup : Popup
    {
        public GaugePopup()
        {
        }

        protected float currentLevel;
        public float CurrentLevel
        {
            set { this.currentLevel = value; }
        }

        protected Color gaugeColor;
        public Color GaugeColor
        {
            set { this.gaugeColor = value; }
        }

        protected float maxLevel;
        public float MaxLevel
        {
            set { this.maxLevel = value; }
        }

        protected string title;
        public string Title
        {
            set { this.title = value; }
        }

    }
}
