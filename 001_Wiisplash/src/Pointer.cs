/*
 * Draws a white crosshair as 80 screen-space points, a horizontal and a vertical run of 40 centred
 * on pos, from a dynamic vertex buffer. Each position change rewrites the buffer, and Render draws
 * it in a scene of its own, which the form calls between its own EndScene and Present.
 */
using Microsoft.DirectX.Direct3D;

namespace Wii_splash
{
    class Pointer

    {
        private const int SIZE = 40;
        public System.Drawing.Point pos;
        private VertexBuffer vb;
        private static System.Drawing.Color COLOR = System.Drawing.Color.White;
        private Device device;

        private int screenWidth = 0;
        private int screenHeight = 0;

        public Pointer(int width,int height, ref Device device)
        {
            this.pos = new System.Drawing.Point(width / 2, height / 2);
            this.screenWidth = width;
            this.screenHeight = height;
            this.device = device;
            // The buffer lives in the default pool, so the form builds a new Pointer after each
            // device reset; no vertices are written until SetPos or ChangePos runs.
            vb = new VertexBuffer(typeof(CustomVertex.TransformedColored)
            , SIZE*2, device,Usage.Dynamic | Usage.WriteOnly, CustomVertex.TransformedColored.Format,
             Pool.Default);
        }

        public void SetPos(int x, int y)
        {
            // Unlike ChangePos, the new position is not clamped.
            pos.X = x;
            pos.Y = y;
            CalculateVertices();
        }

        public void ChangePos(int deltaX, int deltaY)
        {
            pos.X += deltaX;
            pos.Y += deltaY;
            // Clamped to 0 through the screen size inclusive: at x 630 a delta of 25 gives 655,
            // stored as 640.
            if (pos.X < 0)
            {
                pos.X = 0;
            }
            if (pos.X > screenWidth)
            {
                pos.X = screenWidth;
            }

            if (pos.Y < 0)
            {
                pos.Y = 0;
            }
            if (pos.Y > screenHeight)
            {
                pos.Y = screenHeight;
            }
            CalculateVertices();
        }

        public System.Drawing.Point GetPos(){
            return this.pos;
        }

        public void CalculateVertices()
        {
            CustomVertex.TransformedColored[] verts = new CustomVertex.TransformedColored[SIZE * 2];
                for (int i = 0; i < SIZE; i++)
                {
                    // The horizontal arm spans pos.X - 20 to pos.X + 19 at pos.Y; the vertical arm
                    // covers the same span in y and fills the second half of the array.
                    verts[i].Position = new Microsoft.DirectX.Vector4(pos.X - 20 + i,
                        pos.Y, 0, 0);
                    verts[i].Color = COLOR.ToArgb();

                    verts[i + SIZE].Position = new Microsoft.DirectX.Vector4(pos.X,
                         pos.Y - 20 + i, 0, 0);
                    verts[i + SIZE].Color = COLOR.ToArgb();
                }
            vb.SetData(verts, 0, LockFlags.None);
        }

        public void Render()
        {
            device.BeginScene();
            device.VertexFormat = CustomVertex.TransformedColored.Format;
            device.SetStreamSource(0, vb, 0);
            device.DrawPrimitives(PrimitiveType.PointList, 0, (SIZE*2));
            device.EndScene();
        }
    }
}
