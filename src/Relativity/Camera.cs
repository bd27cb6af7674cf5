/*
 * Holds shared camera state as plain get/set properties: an eye position starting at (0, 60, 120),
 * a look-at target starting at the origin, and the projection and view matrices. No matrix is
 * computed here. Continuum reads the matrices and the look-at point for the grid, and
 * CentralWheelPopup uses the matrices to project world points onto the screen.
 */
using Microsoft.Xna.Framework;

namespace Relativity
{
    public class Camera
    {
        //Camera pos
        private Vector3 cameraPosition = new Vector3(0, 60, 120);

        //Target object position
        private Vector3 cameraLookAt = new Vector3(0, 0, 0);

        private Matrix cameraProjectionMatrix;
        private Matrix cameraViewMatrix;

        public Vector3 CameraPosition
        {
            get
            {
                return this.cameraPosition;
            }

            set
            {
                cameraPosition = value;
            }
        }

        public Vector3 CameraLookAt
        {
            get
            {
                return this.cameraLookAt;
            }

            set
            {
                this.cameraLookAt = value;
            }
        }

        public Matrix CameraProjectionMatrix
        {
            get
            {
                return this.cameraProjectionMatrix;
            }

            set
            {
                this.cameraProjectionMatrix = value;
            }
        }

        public Matrix CameraViewMatrix
        {
            get
            {
                return this.cameraViewMatrix;
            }

            set
            {
                this.cameraViewMatrix = value;
            }
        }
    }
}
