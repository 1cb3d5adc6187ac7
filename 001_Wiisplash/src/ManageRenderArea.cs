/*
 * Splits the client area into a grid of RenderArea blocks and keeps each block's point buffer
 * current as splashes are added. addPaintObject sorts an object's color points into blocks by
 * position, then copies the border pixels of every changed block into its eight neighbours, then
 * rebuilds the buffers of changed blocks, in that order. The form's Render later asks
 * getchangedBuffers for the buffers of blocks that want repainting and draws them.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Collections.Generic;

namespace Wii_splash
{
    class ManageRenderArea
    {
        private RenderArea[,] renderBlocks;
        private int field_width;
        private int field_height;
        private Device device;
        private int BufferSize = 0;
        /// <summary>
        /// Where a neighbour lies relative to the changed block; updateEdge uses it to pick which
        /// border pixels of the changed block that neighbour receives.
        /// </summary>
        private enum edgeposition { upleft,up,upright, midleft, midright, bottomleft, bottom, bottomright };
                         
        public ManageRenderArea(int clientwidth, int clientheight, int field_w, int field_h, ref Device dev)
        {
            // Two extra columns and rows beyond the whole blocks: 640 by 480 with 50 pixel blocks
            // gives 640/50 + 2 = 14 columns and 480/50 + 2 = 11 rows, block (i, j) starting at
            // pixel (i*50, j*50).
            this.renderBlocks = new RenderArea[clientwidth / field_w+2, clientheight / field_h+2];
            for (int i = 0; i < renderBlocks.GetLength(0);i++ )
            {
                for (int j = 0; j < renderBlocks.GetLength(1); j++)
                {
                    renderBlocks[i, j] = new RenderArea(ref dev, field_w, field_h, i * field_w, j * field_h, clientwidth, clientheight, 100);
                }
            }
            this.field_height = field_h;
            this.field_width = field_w;
            this.device = dev;
        }

        public int getBuffersize()
        {
            return BufferSize;
        }

        /// <summary>
        /// add the points of a paint object to the blocks they belong to
        /// </summary>
        public void addPaintObject(PaintObject obj)
        {
            updateObject(obj);
        }

        /// <summary>
        /// update all the renderblocks and buffers that have been changed
        /// </summary>
        private void updateObject(PaintObject obj)
        {
            //add points to the right renderBlocks
            IDictionary<KVector, ColorPoint> points = obj.GetColorPoints();
            foreach (KeyValuePair<KVector,ColorPoint> point in points)
            {
                // Block index is the position divided by the block size, truncated: a point at
                // (137, 62) goes to block (2, 1). Positions must fall within the grid or the array
                // index is out of range.
                renderBlocks[(int)(point.Key.x / field_width), (int)(point.Key.y / field_height)].addColorpoint(point);
            }

            //update the edges if renderblock has been changed
            for (int i = 0; i < renderBlocks.GetLength(0)-1 ; i++)
            {
                for (int j = 0; j < renderBlocks.GetLength(1)-1; j++)
                {
                    // Every changed block sends its border pixels to each of its eight neighbours;
                    // the enum value names where that neighbour sits.
                    if (renderBlocks[i, j].hasChanged())
                    {
                        updateEdge(i - 1, j - 1, ManageRenderArea.edgeposition.upleft);
                        updateEdge(i, j - 1, ManageRenderArea.edgeposition.up);
                        updateEdge(i + 1, j - 1, ManageRenderArea.edgeposition.upright);
                        updateEdge(i - 1, j, ManageRenderArea.edgeposition.midleft);
                        updateEdge(i + 1, j, ManageRenderArea.edgeposition.midright);
                        updateEdge(i - 1, j + 1, ManageRenderArea.edgeposition.bottomleft);
                        updateEdge(i, j + 1, ManageRenderArea.edgeposition.bottom);
                        updateEdge(i + 1, j + 1, ManageRenderArea.edgeposition.bottomright);
                    }
                }
            }

            //update all the buffers to reflect the changes
            for (int i = 0; i < renderBlocks.GetLength(0); i++)
            {
                for (int j = 0; j < renderBlocks.GetLength(1); j++)
                {
                    // Buffers are rebuilt only after all edges are copied, so edge points added in
                    // this call are in place before any buffer is rebuilt.
                    if (renderBlocks[i, j].hasChanged())
                    {
                        renderBlocks[i, j].updateBuffer();
                    }
                }
            }
        }


        /// <summary>
        /// i and j index the neighbour, so the changed block sits at the opposite offset: for up,
        /// neighbour (3, 1) of changed block (3, 2) with 50 pixel blocks receives the changed
        /// block's first row, pixels x 150 to 199 at y 100. Side cases copy a whole row or column;
        /// corner cases copy the single nearest corner pixel.
        /// </summary>
        private void updateEdge(int i, int j, ManageRenderArea.edgeposition pos)
        {
            // Negative neighbour indices, from a changed block in the first row or column, are
            // skipped.
            if (i >= 0 && j >= 0 && i <= renderBlocks.GetLength(0) - 1 && j <= renderBlocks.GetLength(0) - 1)
            {
                switch (pos)
                {
                    case ManageRenderArea.edgeposition.upleft:
                        renderBlocks[i, j].addEdge(renderBlocks[i + 1, j + 1].getColorpoint(new KVector((i + 1) * field_width, (j + 1) * field_height, 0)));
                        break;
                    case ManageRenderArea.edgeposition.up:
                        for (int p = 0; p < field_width; p++)
                        {
                            renderBlocks[i, j].addEdge(renderBlocks[i, j + 1].getColorpoint(new KVector(i * field_width + p, (j + 1) * field_height, 0)));
                        }
                        break;
                    case ManageRenderArea.edgeposition.upright:
                        // i*field_width - 1 is the last column of the block to the neighbour's
                        // left, here the changed block's top-right pixel.
                        renderBlocks[i, j].addEdge(renderBlocks[i - 1, j + 1].getColorpoint(new KVector(i * field_width - 1, (j + 1) * field_height, 0)));
                        break;
                    case ManageRenderArea.edgeposition.midleft:
                        for (int p = 0; p < field_height; p++)
                        {
                            renderBlocks[i, j].addEdge(renderBlocks[i + 1, j].getColorpoint(new KVector((i + 1) * field_width, j * field_height + p, 0)));
                        }

                        break;
                    case ManageRenderArea.edgeposition.midright:
                        for (int p = 0; p < field_height; p++)
                        {
                            renderBlocks[i, j].addEdge(renderBlocks[i - 1, j].getColorpoint(new KVector(i * field_width - 1, j * field_height + p, 0)));
                        }
                        break;
                    case ManageRenderArea.edgeposition.bottomleft:
                        renderBlocks[i, j].addEdge(renderBlocks[i + 1, j - 1].getColorpoint(new KVector((i + 1) * field_width, j * field_height - 1, 0)));
                        break;
                    case ManageRenderArea.edgeposition.bottom:
                        for (int p = 0; p < field_width; p++)
                        {
                            renderBlocks[i, j].addEdge(renderBlocks[i, j - 1].getColorpoint(new KVector(i * field_width + p, j * field_height - 1, 0)));
                        }
                        break;
                    case ManageRenderArea.edgeposition.bottomright:
                        renderBlocks[i, j].addEdge(renderBlocks[i - 1, j - 1].getColorpoint(new KVector(i * field_width - 1, j * field_height - 1, 0)));
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Blocks are scanned column by column and only those whose getRepaint is true are
        /// returned; an empty list means no blocks are drawn that frame.
        /// </summary>
        public List<RenderArea.BufferandSize> getchangedBuffers()
        {
            List<RenderArea.BufferandSize> returnList = new List<RenderArea.BufferandSize>();
            for (int i = 0; i < renderBlocks.GetLength(0); i++)
            {
                for (int j = 0; j < renderBlocks.GetLength(1); j++)
                {
                    if (renderBlocks[i, j].getRepaint())
                    {
                        returnList.Add(renderBlocks[i, j].GetBuffer());
                    }
                }
            }
            return returnList;
        }
    }
}
