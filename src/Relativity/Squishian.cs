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
    public class Squishian : God
    {
        protected AIInfo[] aIInfo;
        public AIInfo[] AIInfo
        {
            get { return this.aIInfo; }
        }

        public void LoadAIInfo(string fileName)
        {
            throw new NotImplementedException();
        }

        protected int numAIInfos;
        public int NumAIInfos
        {
            get { return this.numAIInfos; }
        }

    }
}
