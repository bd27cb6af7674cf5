/*
 * Draws the gravity grid: a 39 by 28 lattice of vertices around the camera's look-at point,
 * rendered as coloured lines. Each vertex height is the summed height modifier of nearby objects.
 * LoadRelativityContent must run before Render, because it creates the BasicEffect and fills the
 * fixed line index buffer that joins neighbouring vertices along rows and columns. Each Render
 * snaps the lattice to the grid spacing, recomputes heights and colours for points inside a
 * wedge-shaped region, flattens the rest, and draws all lines with the camera's matrices. The
 * colour scheme is an index from 1 to NUM_COL, changed by NextColour and PrevColour.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Relativity
{
    public class Continuum : DrawableGameComponent
    {
        /// <summary>
        /// Extent of the lattice in grid squares from the snapped centre. 19 squares left and 19
        /// right give xsize 39 columns, and 22 up (toward negative Z) plus 5 down give zsize 28
        /// rows.
        /// </summary>
        public const int LEFT_GRIDSQUARES = 19;
        public const int RIGHT_GRIDSQUARES = 19;
        public const int UP_GRIDSQUARES = 22;
        public const int DOWN_GRIDSQUARES = 5;

        protected const int xsize = 39;
        protected const int zsize = 28;

        protected const int NUM_POINTS = xsize * zsize;

        /// <summary>
        /// Each of the 28 rows has 38 horizontal segments, and each of the 39 columns has 27
        /// vertical segments. The horizontal ones fill line slots 0 to 1063, which is why the
        /// vertical loop starts at offset 1064.
        /// </summary>
        protected const int NUM_LINES = 38 * zsize + xsize * (zsize - 1); // 1064 + 39 * 27 = 1064 + 1053 = 2117
        protected const int NUM_LINE_IDXS = NUM_LINES * 2; // 4234;

        protected const int NUM_TRIS = 2088;
        protected const int NUM_TRI_IDXS = NUM_TRIS + 2; // 2090;

        protected const int NUM_COL = 6; // number of different colorschemes

        protected float gridSize;
        protected float lineWidth;

        protected float lineMove;

        protected int colour;

        private BasicEffect basicEffect;

        private VertexPositionColor[] vertices = new VertexPositionColor[NUM_POINTS];
        protected float[] heights = new float[NUM_POINTS];

        private short[] lineListIndices = new short[NUM_LINE_IDXS];
        private short[] triStripIndices = new short[NUM_TRI_IDXS];

        public Continuum(Game game) : base(game)
        {
            gridSize = 6f;
            lineWidth = 1f/5f;
            lineMove = 0;
            colour = 1;
        }

        public float GridSize
        {
            get { return gridSize; }
            set { gridSize = value; }
        }

        public void LoadRelativityContent()
        {
            base.LoadContent();

            basicEffect = new BasicEffect(GraphicsDevice);
            basicEffect.VertexColorEnabled = true;
            
            for (int i = 0; i < NUM_POINTS; i++)
            {
                vertices[i] = new VertexPositionColor(new Vector3(0, 0, 0), new Color(100, 58, 250, 255));
            }

            // Horizontal segments: line slot j*38+i joins vertex j*39+i to its right neighbour, so
            // row 0 gives (0,1), (1,2) up to (37,38).
            for (int j = 0; j < zsize; j++)
            {
                for (int i = 0; i < xsize - 1; i++)
                {
                    int baseIdx = j * (xsize - 1) + i;
                    lineListIndices[2 * baseIdx] = (short)(j * xsize + i);
                    lineListIndices[2 * baseIdx + 1] = (short)(j * xsize + i + 1);
                }
            }

            // Vertical segments follow, one column at a time. Slot 1064 + i*27 + j joins vertex i
            // + j*39 to the vertex directly below it (+39), so slot 1064 is (0, 39).
            int idxOffset = 1064;
            for (int i = 0; i < xsize; i++)
            {
                for (int j = 0; j < zsize-1; j++)
                {
                    int baseIdx = i * (zsize-1) + j + idxOffset;
                    lineListIndices[2 * baseIdx] = (short)(i + j * xsize);
                    lineListIndices[2 * baseIdx + 1] = (short)(i + j * xsize + xsize);                    
                }
            }

            int stripIdx = 0;
            for (int j = 0; j < zsize-1; j++)
            {
                triStripIndices[stripIdx++] = (short)(xsize * (j + 0));
                for (int i = 0; i < xsize - 1; i++)
                {
                    triStripIndices[stripIdx++] = (short)(xsize * (j + 1) + i);
                    triStripIndices[stripIdx++] = (short)(xsize * j + i + 1);
                }
                j++;
                if (j < zsize-1)
                {
                    // degen
                    triStripIndices[stripIdx++] = (short)(xsize * (j + 0) + xsize - 1);

                    for (int i = xsize - 1; i > 0; i--)
                    {
                        triStripIndices[stripIdx++] = (short)(xsize * (j + 1) + i);
                        triStripIndices[stripIdx++] = (short)(xsize * (j + 0) + i - 1);
                    }
                }
            }

            GraphicsDevice.RasterizerState = RasterizerState.CullNone;
        }

        public void NextColour()
        {
            // Cycles through 1..NUM_COL, wrapping from 6 back to 1; PrevColour wraps from 1 to 6.
            colour++;
            if (colour > NUM_COL) { colour = 1; }
        }

        public void PrevColour()
        {
            colour--;
            if (colour < 1) { colour = NUM_COL; }
        }

        public void Update()
        {

        }

        // This is the main code for visualising gravity
        public void Render(GameTime gameTime, Object objectListHead)
        {
            // Animates the colour bands at 2 units per second, and wrapping at 10000 keeps the
            // value bounded.
            lineMove += (float)gameTime.ElapsedGameTime.TotalSeconds * 2;
            if (lineMove > 10000) { lineMove -= 10000; }


            // The effect takes its projection and view matrices from the shared camera each frame,
            // while the world matrix stays at the BasicEffect default.
            basicEffect.Projection = RelativityGame.Camera.CameraProjectionMatrix;
            basicEffect.View = RelativityGame.Camera.CameraViewMatrix;

            Draw(gameTime);

            GraphicsDevice.RasterizerState = RasterizerState.CullNone;

            basicEffect.CurrentTechnique.Passes[0].Apply();

            int j;

            // this is for snapping to the larger grid;
            float snapX = RelativityGame.Camera.CameraLookAt.X;
            // Snapping the centre to a multiple of gridSize keeps vertices on fixed world
            // positions as the camera moves. With gridSize 6, a look-at X of 14 gives 14/6 = 2.33,
            // which rounds to 2, so snapX = 12.
            snapX /= gridSize;
            snapX = (float)Math.Round(snapX, 0);
            snapX *= gridSize;

            // and in Z
            float snapZ = RelativityGame.Camera.CameraLookAt.Z;
            snapZ /= gridSize;
            snapZ = (float)Math.Round(snapZ, 0);
            snapZ *= gridSize;

            int count = 0;
            int oobCount = 0;
            // All heights are cleared before the row loop, and every vertex is then written again
            // below, either computed or flattened.
            for (j = 0; j < NUM_POINTS; j++)
            {
                heights[j] = 0;
            }

            for (int j2 = -UP_GRIDSQUARES; j2 <= DOWN_GRIDSQUARES; j2++)
            {
                float realZ = j2 * gridSize + snapZ;
                float iZ = realZ; 
                // A row Z near zero would divide by zero below, so any Z within 0.5 of 0 is
                // replaced with 2001.
                if (iZ < 0.5f && iZ > -0.5f) { iZ = 2001; }
                // Per-row band width and offset come from the remainder of 3319/Z and 3571/Z after
                // rounding to one decimal. That remainder lies within ±0.05, which puts this local
                // lineWidth in 2.5..3.5 and idxModifier in 1000..1050. For Z = 12: 3319/12 =
                // 276.583, which rounds to 276.6, so lineWidth = 20*0.0167 + 2.5 ≈ 2.83. This
                // local variable hides the lineWidth field inside the loop.
                float frequency = 3319 / iZ;
                float rFreq = (float)Math.Round(frequency, 1);
                float lineWidth = (Math.Abs(20 * (frequency - rFreq))) + 2.5f;

                frequency = 3571 / iZ;
                rFreq = (float)Math.Round(frequency, 1);
                float idxModifier = ((Math.Abs(1000 * (frequency - rFreq))) + 1000);


                for (int i = -LEFT_GRIDSQUARES; i <= RIGHT_GRIDSQUARES; i++)
                {
                    Vector2 realPos = new Vector2((i) * gridSize + (snapX), realZ);

                    // Row-major index into the vertex array: i = -19, j2 = -22 maps to 0, and i =
                    // 19, j2 = 5 maps to 38 + 27*39 = 1091, the last point.
                    int vertexIdx = i + LEFT_GRIDSQUARES + (j2 + UP_GRIDSQUARES) * xsize;
                    // Points with |i| + j2 above 12 lie outside a wedge that widens toward the far
                    // rows. They are placed flat at height 0 and keep their previous colour. For
                    // example, i = 10, j2 = 3 gives 13 and is flattened, while i = 10, j2 = -5
                    // gives 5 and is computed.
                    if (Math.Abs(i) + j2 > 12)
                    {
                        heights[vertexIdx] = 0;

                        vertices[vertexIdx].Position = new Vector3(realPos.X, heights[vertexIdx], realZ);
                        oobCount++;
                        continue;
                    }

                    count++;

                    float val = 0;
                    // Walks the object linked list through Next. Only objects whose effect box
                    // strictly contains the point contribute, and their modifiers are summed, so
                    // overlapping fields add up.
                    Object curObject = objectListHead;
                    while (curObject != null)
                    {
                        if (realPos.X > curObject.EffectMin.X && realPos.X < curObject.EffectMax.X &&
                            realPos.Y > curObject.EffectMin.Y && realPos.Y < curObject.EffectMax.Y)
                        {
                            val += curObject.GetHeightModifier(realPos);
                        }
                        curObject = curObject.Next;
                    }

                    heights[vertexIdx] =  val;

                    vertices[vertexIdx].Position = new Vector3(realPos.X, heights[vertexIdx], realZ);

                    // Builds a triangle wave along X. The remainder over 2*lineWidth rises to
                    // lineWidth and then folds back, so after the division col runs 0..1..0 across
                    // each band. With lineWidth 3, a sum of 7.5 gives remainder 1.5 and col 0.5,
                    // while a sum of 10.5 gives 4.5, which folds to 1.5 and also gives 0.5.
                    float col = (realPos.X + idxModifier + lineMove) % (2 * lineWidth);
                    if (col > lineWidth)
                    {
                        col = (2 * lineWidth) - col;
                    }

                    col /= lineWidth;

                    // Each scheme blends from a dark colour at col 0 to a brighter one at col 1;
                    // scheme 1 runs from (0, 0, 130) to (60, 30, 255).
                    switch (colour)
                    {
                        case 1:
                            vertices[vertexIdx].Color = new Color((byte)(col * 60), (byte)(col * 30), (byte)(col * 125 + 130));
                            break;
                        case 2:
                            vertices[vertexIdx].Color = new Color((byte)(col * 100 + 50), (byte)(col * 5), (byte)(col * 5));
                            break;
                        case 3:
                            vertices[vertexIdx].Color = new Color((byte)(col * 5), (byte)(col * 100 + 50), (byte)(col * 5));
                            break;
                        case 4:
                            vertices[vertexIdx].Color = new Color((byte)(col * 100 + 50), (byte)(col * 1), (byte)(col * 80 + 40));
                            break;
                        case 5:
                            vertices[vertexIdx].Color = new Color((byte)(col * 1), (byte)(col * 1 + 100), (byte)(col * 200));
                            break;
                        case 6:
                            vertices[vertexIdx].Color = new Color((byte)(col * 1 + 150), (byte)(col * 100 + 40), (byte)(col * 1));
                            break;
                    }

                }
            }

            // Draws every row and column segment as one line list over all 1092 vertices.
            GraphicsDevice.DrawUserIndexedPrimitives<VertexPositionColor>(PrimitiveType.LineList, vertices, 0, NUM_POINTS, lineListIndices, 0, NUM_LINES);

        }


        
    }
}
