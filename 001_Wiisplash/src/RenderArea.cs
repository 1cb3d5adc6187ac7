/*
 * Holds one screen block's colour points and its neighbours' border points, each keyed by
 * position, so a later point at the same place replaces the earlier one. Every addition marks the
 * block changed. updateBuffer then builds a new vertex buffer from both sets, clears changed and
 * sets repaint, so only blocks with new points need rebuilding.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace Wii_splash
{
    /// <summary>
    /// One block of the screen: its colour points and the border points of its neighbours, written
    /// into a vertex buffer of transformed coloured points when the block has changed.
    /// </summary>
    class RenderArea
    {
        /// <summary>
        /// Pairs the buffer with the number of vertices written into it.
        /// </summary>
        public class BufferandSize
        {
            public VertexBuffer Buffer;
            public int size;
        }

        private Device device;
        private IDictionary<KVector, ColorPoint> colorpoints = new Dictionary<KVector, ColorPoint>();
        private IDictionary<KVector, ColorPoint> edges = new Dictionary<KVector, ColorPoint>();
        private BufferandSize buffer = new BufferandSize();
        private bool changed = false;
        private bool repaint = false;

        public RenderArea(ref Device device, int width, int height, int x, int y, int maxX, int maxY, int maxZ)
        {
            this.device = device;
        }

        public void addColorpoint(KeyValuePair<KVector, ColorPoint> point)
        {
            colorpoints[point.Key] = point.Value;
            changed = true;
        }

        public ColorPoint getColorpoint(KVector position)
        {
            ColorPoint point;
            // TryGetValue leaves point null when nothing sits at that position, so callers get
            // null in that case.
            colorpoints.TryGetValue(position, out point);
            return point;
        }

        public void addEdge(ColorPoint edge)
        {
            if (edge != null)
            {
                // Null edges are skipped, and the key is rebuilt from the edge's own coordinates.
                edges[new KVector(edge.getX(), edge.getY(), edge.getZ())] = edge;
                changed = true;
            }
        }

        public bool hasChanged()
        {
            return changed;
        }

        public bool getRepaint()
        {
            return repaint;
        }

        public BufferandSize GetBuffer()
        {
            return buffer;
        }

        public void updateBuffer()
        {
            // Points come first, then edges, so a position held in both sets is drawn twice. Each
            // vertex colour is the weight-divided colour from getColor.
            CustomVertex.TransformedColored[] verts = colorpoints.Values.Concat(edges.Values)
                .Select(p => new CustomVertex.TransformedColored { Position = new Vector4(p.getX(), p.getY(), p.getZ(), 1), Color = p.getColor().ToArgb() })
                .ToArray();
            VertexBuffer vb = new VertexBuffer(typeof(CustomVertex.TransformedColored), verts.Length, device,
                Usage.WriteOnly, CustomVertex.TransformedColored.Format, Pool.Managed);
            vb.SetData(verts, 0, LockFlags.None);
            buffer.Buffer = vb;
            buffer.size = verts.Length;
            repaint = true;
            changed = false;
        }
    }
}
