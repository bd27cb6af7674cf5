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
    public class Popup : Messenger
    {
        public Popup()
        {
        }

        public void AddButton(Button button)
        {
            throw new NotImplementedException();
        }

        public void DrawBorder(SpriteBatch spriteBatch, int width, Rectangle rect)
        {
            throw new NotImplementedException();
        }

        protected Popup nextPopup;
        public Popup NextPopup
        {
            get { return this.nextPopup; }
            set { this.nextPopup = value; }
        }

        public virtual bool PassButtonPress(int button, GameTime gameTime)
        {
            throw new NotImplementedException();
        }

        public virtual bool PassThumbStick(float X, float Y, bool bRight, GameTime gameTime)
        {
            throw new NotImplementedException();
        }

        protected Popup previousPopup;
        public Popup PreviousPopup
        {
            get { return this.previousPopup; }
            set { this.previousPopup = value; }
        }

        protected Rectangle rectangle;
        public Rectangle Rectangle
        {
            get { return this.rectangle; }
            set { this.rectangle = value; }
        }

        public virtual void Render(SpriteBatch spriteBatch, GameTime gameTime)
        {
            throw new NotImplementedException();
        }

        public void RenderButtons(SpriteBatch spriteBatch, GameTime gameTime)
        {
            throw new NotImplementedException();
        }

        public virtual void SetCentreAndMargin(int xmargin, int ymargin)
        {
            throw new NotImplementedException();
        }

        public void SetHeight(int h)
        {
            throw new NotImplementedException();
        }

        public void SetWidth(int w)
        {
            throw new NotImplementedException();
        }

        public void SetX(int x)
        {
            throw new NotImplementedException();
        }

        public void SetY(int y)
        {
            throw new NotImplementedException();
        }

        public virtual void Update()
        {
            throw new NotImplementedException();
        }

    }
}
