/*
 * Groups several Metaballs launched from one point with one color and speed, and merges their
 * rasterized points into one dictionary for drawing. The constructor creates the balls, each with
 * a radius from a Poisson draw, and each ball rasterizes itself at once. animate randomly nudges
 * every ball's speed, moves each ball that has not yet moved, and has it regenerate its points.
 * GetColorPoints then rebuilds the merged map from the balls' current points.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Wii_splash
{
    class Splash : PaintObject
    {
        private const int METABALL_RADIUS_MIN = 2;
        private const int METABALL_RADIUS_MAX = 20;
        private const double METABALL_RADIUS_AVERAGE = 5.5;

        private int posX;
        private int posY;
        private int speedX;
        private int speedY;
        private int speedZ;

        private ManageRenderArea renderAr;

        private List<Metaball> blobs = new List<Metaball>();

        /// <summary>
        /// Merged result; both animate and GetColorPoints clear it, so call GetColorPoints after
        /// animate to read it.
        /// </summary>
        private IDictionary<KVector, ColorPoint> m_colorpoints = new Dictionary<KVector, ColorPoint>();

        private int maxValueX;
        private int maxValueY;
        private int maxValueZ;

        public Splash(int pos_X, int pos_Y, int speed_X, int speed_Y, int speed_Z, int metaballCount,
            Color color, int maxX, int maxY, int maxZ, ref ManageRenderArea ra)
        {
            posX = pos_X;
            posY = pos_Y;
            speedX = speed_X;
            speedY = speed_Y;
            speedZ = speed_Z;
            maxValueX = maxX;
            maxValueY = maxY;
            maxValueZ = maxZ;
            renderAr = ra;

            for (int i = 0; i < metaballCount; i++)
            {
                CreateMetaball(color);
            }
        }

        private void CreateMetaball(Color color)
        {
            byte red = color.R;
            byte green = color.G;
            byte blue = color.B;

            // The radius is the Poisson draw truncated to int, so it may be 0, in which case the
            // ball's disc adds no points.
            int radius = (int)Rand.PoissonDist(METABALL_RADIUS_AVERAGE);

            // Each ball gets its own KVector instances for position and speed, all starting at
            // (posX, posY, 0) with the same speed.
            Metaball blob = new Metaball(new KVector(posX, posY, 0), new KVector(speedX, speedY, speedZ),
                red, green, blue, radius, maxValueX, maxValueY, maxValueZ);

            blobs.Add(blob);
        }

        public IDictionary<KVector, ColorPoint> GetColorPoints()
        {
            m_colorpoints.Clear();
            foreach (Metaball blob in blobs)
            {
                IDictionary<KVector, ColorPoint> blobpoints = blob.GetColorpoints();
                foreach (KeyValuePair<KVector, ColorPoint> item in blobpoints)
                {
                    if (!m_colorpoints.ContainsKey(item.Key))
                    {
                        m_colorpoints.Add(item.Key, item.Value);
                    }
                    else if (item.Value.getWeight() >= m_colorpoints[item.Key].getWeight())
                    {
                        // The sum is stored, so the next ball on this cell compares against the
                        // combined point's weight.
                        m_colorpoints[item.Key] = m_colorpoints[item.Key] + item.Value;
                    }
                }
            }
            return m_colorpoints;
        }

        public void animate()
        {
            m_colorpoints.Clear();
            for (int i = 0; i < blobs.Count; i++)
            {
                for (int j = i; j < blobs.Count; j++)
                {
                    // Parsed as 2 / (distance + 1). Because j starts at i, each ball gets a nudge
                    // of 2 from itself, and a pair 3 apart adds 0.5. Only ball i's speed changes,
                    // so a ball is nudged only by itself and the balls after it.
                    float strength = 1 / ((blobs[i].m_pos - blobs[j].m_pos).Modulo() + 1) * 2;
                    int xSign = 1;
                    int ySign = 1;
                    int zSign = 1;
                    if (Rand.Next(0, 100) > 50) xSign = -1;
                    if (Rand.Next(0, 100) > 50) ySign = -1;
                    if (Rand.Next(0, 100) > 50) zSign = -1;
                    blobs[i].m_speed.x += strength * xSign;
                    blobs[i].m_speed.y += strength * ySign;
                    blobs[i].m_speed.z += strength * zSign;
                }

                // Only a ball's first move here changes its position, since move sets the final
                // flag.
                if (!blobs[i].GetFinalPosition())
                {
                    int swayerZ = 1;
                    // x moves by a random fraction of speed.x (the Rand value divided by 100),
                    // plus speed.z scaled by the sway sign below.
                    blobs[i].m_pos.x += Rand.Next(0, 100) * blobs[i].m_speed.x / 100;
                    int rn = Rand.Next(0, 100);
                    // Rolls of 33 or less give -1, up to 66 give 0 and above 66 give +1.
                    if (rn <= 33) swayerZ = -1;
                    else if (rn <= 66) swayerZ = 0;
                    blobs[i].m_pos.x += blobs[i].m_speed.z * swayerZ;

                    blobs[i].m_pos.y += Rand.Next(0, 100) * blobs[i].m_speed.y / 100;
                    swayerZ = 1;
                    rn = Rand.Next(0, 100);
                    if (rn <= 33) swayerZ = -1;
                    else if (rn <= 66) swayerZ = 0;
                    blobs[i].m_pos.y += blobs[i].m_speed.z * swayerZ;

                    // Regenerates the ball's points at its new position.
                    blobs[i].move();
                }
            }
        }
    }
}
