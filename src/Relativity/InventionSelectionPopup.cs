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
    public class InventionSelectionPopup : SelectionPopup
    {
        public InventionSelectionPopup(Planet planet, int max)
        {
        }

        public void FillInfo()
        {
            throw new NotImplementedException();
        }

        public void FillList()
        {
            throw new NotImplementedException();
        }

        protected Planet planet;
        public Planet Planet
        {
            get { return this.planet; }
        }

        protected bool queueInControl;
        public bool QueueInControl
        {
            set { this.queueInControl = value; }
        }

    }
}
