/*
 * Shows a radial menu centred on the planet the camera is looking at, and opens one of four
 * selection popups from the left thumbstick. Render projects the look-at object's world position
 * to the screen each frame and moves the wheel image there. While no child popup is open, a strong
 * left-stick push picks a direction and checks with the flow controller that the action is
 * allowed. It then creates and fills the matching list popup, links it as nextPopup with a back
 * link, and reports it through MenuOpened. Once a child exists, stick input goes to the child
 * instead.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Relativity
{
    public class CentralWheelPopup : Popup
    {
        VertexPositionColor[] vertices = new VertexPositionColor[8];
        short[] lineIndices = new short[8];

        public CentralWheelPopup()
            : base()
        {
            // The 380x220 size is kept, while X and Y are overwritten on every Render, so this
            // starting position only holds until the first draw.
            rectangle = new Rectangle(540, 260, 380, 220); 

            for (int i = 0; i < 4; i++)
            {
                lineIndices[i] = (short)(i);
                vertices[i] = new VertexPositionColor(new Vector3(0, 0, 0), new Color(100, 58, 250, 255));
            }
        }

        ~CentralWheelPopup()
        {

        }

        public override bool PassButtonPress(int button, GameTime gameTime)
        {
            // Button code 3 closes the whole wheel only when no child popup is open and the flow
            // controller allows action (2, 1). Clearing MainScreen.CentralWheelMenu is what
            // removes it. In every other case the button goes to the base class.
            if (button == 3 && nextPopup == null)
            {
                if (RelativityGame.CurrentFlowController.ActionAllowed(2, 1))
                {
                    RelativityGame.SoundManager.PlaySFX(SoundManager.SFX_CLOSE, 0.2f);
                    RelativityGame.MainScreen.CentralWheelMenu = null;
                    return false;
                }                
            }

            return base.PassButtonPress(button, gameTime);
        }

        public override bool PassThumbStick(float X, float Y, bool bRight, GameTime gameTime)
        {
            // Right-stick input, and any input while a child is open, skips selection and falls
            // through to the forwarding at the end.
            if (!bRight && nextPopup == null)
            {
                float length = (float)Math.Sqrt(X * X + Y * Y);
                // Only a near-full push counts. (0.6, 0.6) has length about 0.85 and selects,
                // while (0.5, 0.5) has length about 0.71 and is ignored.
                if (length > 0.8f)
                {
                    // The wheel acts only on planets; for any other look-at object the push does
                    // nothing.
                    if (RelativityGame.MainScreen.LookAtObject.Object.Type == ObjectType.Planet)
                    {
                        Planet p = (Planet)(RelativityGame.MainScreen.LookAtObject.Object);

                        // The dominant axis picks the branch, and on a tie (|X| equal to |Y|) the
                        // Y branch wins. Right opens building, left opens ships, up opens
                        // inventions and down opens weapons, each gated by its own ActionAllowed
                        // code.
                        if (Math.Abs(X) > Math.Abs(Y))
                        {
                            // X
                            if (X > 0)
                            {
                                if (RelativityGame.CurrentFlowController.ActionAllowed(1, 5))
                                {
                                    // Each child gets the same margins and is filled before it is
                                    // linked, so it already has content when it first receives
                                    // input or is drawn.
                                    BuildSelectionPopup bp = new BuildSelectionPopup(p, 15);
                                    bp.SetCentreAndMargin(200, 130);
                                    bp.FillList();

                                    nextPopup = bp;
                                    bp.PreviousPopup = this;

                                    RelativityGame.CurrentFlowController.MenuOpened(bp);

                                    RelativityGame.SoundManager.PlaySFX(SoundManager.SFX_OPEN, 0.2f);
                                }
                            }
                            else
                            {
                                if (RelativityGame.CurrentFlowController.ActionAllowed(1, 2))
                                {
                                    RelativityGame.SoundManager.PlaySFX(SoundManager.SFX_OPEN, 0.2f);
                                    ShipSelectionPopup sp = new ShipSelectionPopup(p, 10);
                                    sp.SetCentreAndMargin(200, 130);
                                    sp.FillList();

                                    nextPopup = sp;
                                    sp.PreviousPopup = this;

                                    RelativityGame.CurrentFlowController.MenuOpened(sp);
                                }
                            }
                        }
                        else
                        {
                            //Y
                            if (Y > 0)
                            {
                                if (RelativityGame.CurrentFlowController.ActionAllowed(1, 4))
                                {
                                    RelativityGame.SoundManager.PlaySFX(SoundManager.SFX_OPEN, 0.2f);
                                    InventionSelectionPopup ip = new InventionSelectionPopup(p, 15);
                                    ip.SetCentreAndMargin(200, 130);
                                    ip.FillList();

                                    nextPopup = ip;
                                    ip.PreviousPopup = this;

                                    RelativityGame.CurrentFlowController.MenuOpened(ip);
                                }
                            }
                            else
                            {
                                if (RelativityGame.CurrentFlowController.ActionAllowed(1, 3))
                                {
                                    RelativityGame.SoundManager.PlaySFX(SoundManager.SFX_OPEN, 0.2f);
                                    WeaponSelectionPopup wp = new WeaponSelectionPopup(p, 15);
                                    wp.SetCentreAndMargin(200, 130);
                                    wp.FillList();

                                    nextPopup = wp;
                                    wp.PreviousPopup = this;


                                    RelativityGame.CurrentFlowController.MenuOpened(wp);
                                }
                            }
                        }
                    }
                }
            }
            // Forwards stick input to the child, including one created just above in this same
            // call. The method returns false when the child returns false, and true otherwise.
            if (nextPopup != null && !nextPopup.PassThumbStick(X, Y, bRight, gameTime)) { return false; }
            return true;
        }

        public override void Render(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // The object's 2D position maps to world X and Z, with Height as world Y, which
            // matches the grid layout drawn by Continuum.
            Vector3 lookAtPosition3d = new Vector3(RelativityGame.MainScreen.LookAtObject.Object.Position.X, RelativityGame.MainScreen.LookAtObject.Object.Height, RelativityGame.MainScreen.LookAtObject.Object.Position.Y);

            // An identity world matrix is used because the point is already in world space.
            Vector3 lookAtScreenPosition = RelativityGame.Device.Viewport.Project(
                lookAtPosition3d,
                RelativityGame.Camera.CameraProjectionMatrix,
                RelativityGame.Camera.CameraViewMatrix,
            Matrix.Identity);

            // Subtracting half the rectangle size (190, 110) centres the 380x220 wheel on the
            // projected point.
            rectangle.X = (int)(lookAtScreenPosition.X - 190);
            rectangle.Y = (int)(lookAtScreenPosition.Y - 110);
            spriteBatch.Draw(RelativityGame.CentralWheel, rectangle, Color.White);

            base.Render(spriteBatch, gameTime);
        }
    }
}
