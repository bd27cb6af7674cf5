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
    public class GamePadHelper
    {
        public bool APressed;
        public bool BackPressed;
        public bool BPressed;
        public bool DownPressed;
        public bool IsConnected()
        {
            throw new NotImplementedException();
        }

        public bool LeftShoulderPressed;
        public bool LeftTriggerPressed;
        public bool RightShoulderPressed;
        public bool RightTriggerPressed;
        public bool StartPressed;
        public GamePadState State;
        public float ThumbStickLeftX;
        public float ThumbStickLeftY;
        public float ThumbStickRightX;
        public float ThumbStickRightY;
        public bool UpPressed;
        public bool XPressed;
        public bool YPressed;
    }
}
