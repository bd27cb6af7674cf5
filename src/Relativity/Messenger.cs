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
    public abstract class Messenger
    {
        public virtual void ButtonClicked(int button, Messenger clicker)
        {
            throw new NotImplementedException();
        }

        public virtual void PlanetSelected(Planet planet, int selFlags)
        {
            throw new NotImplementedException();
        }

        public virtual void SureResult(bool bResult, int passParam)
        {
            throw new NotImplementedException();
        }

    }
}
