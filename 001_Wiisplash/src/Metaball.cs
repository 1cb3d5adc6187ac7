/*
 * Models one colored blob and rasterizes it into a dictionary of ColorPoints keyed by their
 * integer grid cell. Each regeneration clears the dictionary, stamps a filled disc around m_pos,
 * and then adds a ring and a fan of randomly aimed spikes whose length, density and spread depend
 * on m_speed. Points are kept only inside the per-axis bounds from 0 up to the max values, and the
 * first point written to a cell wins, so disc points take precedence over splash points. The
 * constructor, SetRadius and move all regenerate the points, and move also sets the flag read by
 * GetFinalPosition.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Wii_splash
{
    class Metaball
    {
        /// <summary>
        /// Speed thresholds are checked from fastest down, and a speed must strictly exceed one to
        /// select that tier's splash factors.
        /// </summary>
        public const float SPEED_FASTEST = 400;
        public const float SPEED_FASTER = 280;
        public const float SPEED_FAST = 150;
        public const float SPEED_SLOW = 80;
        public const float SPEED_SLOWER = 50;
        public const float SPEED_SLOWEST = 20;

        /// <summary>
        /// Passed to SplashPoints.GenPoints with the radius as the start and end factors of each
        /// spike; the end factor is further multiplied by the speed tier's distance factor.
        /// </summary>
        private const float DIST_BEGIN_FACTOR = 0.3f;
        private const float DIST_END_FATOR = 1.35f;
        /// <summary>
        /// Each splash set gets (int)(radius * this) points, and spikes also multiply by the tier's
        /// density factor; radius 10 gives 7 ring points.
        /// </summary>
        private const float DENSITY_FACTOR = 0.73f;
        private const int NUM_SPIKES_MIN = 7;
        private const int NUM_SPIKES_MAX = 17;
        /// <summary>
        /// Half the angular width of a spike in radians, widened by ANGLE_WIDTH_INCREASE_FACTOR per
        /// unit of radius.
        /// </summary>
        private const double ANGLE_HALF_WIDTH = 0.08;
        private const double ANGLE_WIDTH_INCREASE_FACTOR = 0.0007;

        /// <summary>
        /// Set only by move and never cleared here; Splash uses it to stop moving a ball after its
        /// first move.
        /// </summary>
        private bool finalPosition = false;

        public KVector m_pos;
        public KVector m_speed;
        // radius:
        private float m_radius;
        // squaredRadius:
        private float m_squaredRadius;
        // color:
        public byte m_red;
        public byte m_green;
        public byte m_blue;
        //points
        private IDictionary<KVector, ColorPoint> m_colorpoints = new Dictionary<KVector, ColorPoint>();

        /// <summary>
        /// Exclusive upper bounds per axis: points outside 0..max-1 are dropped, and the values are
        /// also handed to each ColorPoint.
        /// </summary>
        private int maxValueX;
        private int maxValueY;
        private int maxValueZ;

        /// <summary>
        /// Builds a zeroed ball with an empty point set; unlike the public constructor it does not
        /// call GenPoints.
        /// </summary>
        private Metaball(int maxX, int maxY, int maxZ)
        {
            m_pos = new KVector(0);
            m_speed = new KVector(0);
            this.m_radius = 0;
            this.m_squaredRadius = 0;
            this.m_red = 0;
            this.m_green = 0;
            this.m_blue = 0;

            maxValueX = maxX;
            maxValueY = maxY;
            maxValueZ = maxZ;
        }

        /// <summary>
        /// The radius and its square must be set before GenPoints, since the disc test reads both.
        /// </summary>
        public Metaball(KVector pos, KVector speed, byte red, byte green, byte blue, float radius, int maxX, int maxY, int maxZ)
        {
            this.m_pos = pos;
            this.m_speed = speed;
            this.m_red = red;
            this.m_green = green;
            this.m_blue = blue;

            maxValueX = maxX;
            maxValueY = maxY;
            maxValueZ = maxZ;

            this.m_radius = radius;
            this.m_squaredRadius = this.m_radius * this.m_radius;
            GenPoints();
        }

        public float GetRadius()
        {
            return m_radius;
        }

        /**
        * sets the radius of the ball.
        * @param radius the new radius
        */
        public void SetRadius(float radius)
        {
            m_radius = radius;
            m_squaredRadius = radius * radius;
            GenPoints();
        }

        /**
        * returns the squared radius.
        * @return the squared radius.
        */
        public float GetSquaredRadius()
        {
            return m_squaredRadius;
        }

        public bool GetFinalPosition()
        {
            return finalPosition;
        }

        /// <summary>
        /// Returns the dictionary field itself, so its contents change on the next regeneration.
        /// </summary>
        public IDictionary<KVector, ColorPoint> GetColorpoints()
        {
            return m_colorpoints;
        }

        /// <summary>
        /// Rebuilds the points from the current m_pos and m_speed, which Splash updates beforehand,
        /// then marks the ball as placed.
        /// </summary>
        public void move()
        {
            GenPoints();
            finalPosition = true;
        }

        private void GenPoints()
        {
            // Order matters: disc points are added before splash points, and later duplicates are
            // skipped.
            m_colorpoints.Clear();
            GenBallPoints();
            GenSplashPoints();
        }

        /**
        * generates the points of the metaball.
        */
        private void GenBallPoints()
        {
            // Scans the square of integer offsets from -(int)r to (int)r inclusive; for r = 5.7
            // that is -5..5.
            for (int i = -(int)m_radius; i < (int)m_radius + 1; i++)
            {
                for (int j = -(int)m_radius; j < (int)m_radius + 1; j++)
                {
                    float squaredModulo = new KVector((float)j, (float)i, 0).SquaredModulo();

                    if (squaredModulo <= GetSquaredRadius())
                    {
                        ColorPoint colorPoint = new ColorPoint(maxValueX, maxValueY, maxValueZ);
                        float modulo = (float)Math.Sqrt(squaredModulo);
                        float f = modulo / GetRadius();
                        float weight = (1 - f * f) * (1 - f * f);
                        // k is the distance inside the rim, and only offsets at least one unit
                        // inside are kept. With r = 5, offset (3,0) gives k = 2 and is kept, while
                        // (4,3) lies on the rim with k = 0 and is skipped; radius 0 yields no disc
                        // points.
                        float k = (modulo - GetRadius()) * -1;

                        if (k >= 1)
                        {
                            // The channels are scaled by k, so they can go past 255.
                            colorPoint.setColor((int)(m_red * k), (int)(m_green * k), (int)(m_blue * k), k);
                            // Bounds are checked on the truncated cell coordinates, and z is taken
                            // from the ball's position for every point.
                            if ((int)(j + m_pos.x) >= 0 && (int)(i + m_pos.y) >= 0
                                && (int)m_pos.z >= 0 && (int)(j + m_pos.x) < maxValueX
                                && (int)(i + m_pos.y) < maxValueY && (int)m_pos.z < maxValueZ)
                            {
                                colorPoint.setPosition((int)(j + m_pos.x), (int)(i + m_pos.y), (int)(m_pos.z));
                                KVector key = new KVector(colorPoint.getX(), colorPoint.getY(), colorPoint.getZ());
                                if (!m_colorpoints.ContainsKey(key))
                                {
                                    m_colorpoints.Add(key, colorPoint);
                                }
                            }
                        }
                    }
                }
            }
        }

        /**
        * generates the splash-like points.
        */
        private void GenSplashPoints()
        {
            List<List<PointF>> SplashPointsList = new List<List<PointF>>();

            // First set: a full circle from angle 0 to 2π around the centre, not flagged as a
            // spike.
            SplashPointsList.Add(SplashPoints.GenPoints(new PointF(m_pos.x, m_pos.y),
                                                        m_radius, 0.95f, 1.1f, 0d, 2 * Math.PI, (int)(m_radius * DENSITY_FACTOR), false));

            float distFactorFactor = 1;
            float densityFactorFactor = 0.75f;

            // The full 3D speed picks the length and density multipliers. At or below
            // SPEED_SLOWEST they stay 1 and 0.75; a speed of 300 exceeds SPEED_FASTER and gives
            // 3.0 and 2.7.
            float currSpeed = m_speed.Modulo();
            if (currSpeed > SPEED_FASTEST)
            {
                distFactorFactor = 3.5f;
                densityFactorFactor = 3.2f;
            }
            else if (currSpeed > SPEED_FASTER)
            {
                distFactorFactor = 3.0f;
                densityFactorFactor = 2.7f;
            }
            else if (currSpeed > SPEED_FAST)
            {
                distFactorFactor = 2.6f;
                densityFactorFactor = 2.2f;
            }
            else if (currSpeed > SPEED_SLOW)
            {
                distFactorFactor = 2.2f;
                densityFactorFactor = 1.8f;
            }
            else if (currSpeed > SPEED_SLOWER)
            {
                distFactorFactor = 1.7f;
                densityFactorFactor = 1.2f;
            }
            else if (currSpeed > SPEED_SLOWEST)
            {
                distFactorFactor = 1.3f;
                densityFactorFactor = 0.9f;
            }

            // Spread uses only the x and y speed, so z speed lengthens spikes without narrowing
            // them. Faster balls aim spikes in a narrower cone: above 400 the range is π/2.5,
            // about 1.26 rad, and at or below 20 it is the full 2π.
            float angleRandomizationRange = (float)(Math.PI * 2);
            float abs_speed = (float)Math.Sqrt(m_speed.x * m_speed.x + m_speed.y * m_speed.y);
            if (abs_speed > SPEED_FASTEST)
            {
                angleRandomizationRange = (float)(Math.PI / 2.5);
            }
            else if (abs_speed > SPEED_FASTER)
            {
                angleRandomizationRange = (float)(Math.PI / 1.45);
            }
            else if (abs_speed > SPEED_FAST)
            {
                angleRandomizationRange = (float)(Math.PI / 1.1);
            }
            else if (abs_speed > SPEED_SLOW)
            {
                angleRandomizationRange = (float)(Math.PI / 0.85);
            }
            else if (abs_speed > SPEED_SLOWER)
            {
                angleRandomizationRange = (float)(Math.PI / 0.65);
            }
            else if (abs_speed > SPEED_SLOWEST)
            {
                angleRandomizationRange = (float)(Math.PI / 0.55);
            }

            int numSpikes = Rand.Next(NUM_SPIKES_MIN, NUM_SPIKES_MAX);

            // With no X speed, the direction is π downwards and 0 upwards, the limits of the
            // formula below.
            double dir_angle = m_speed.y < 0 ? 0 : Math.PI;
            if (m_speed.x != 0)
            {
                // Atan returns values between -π/2 and π/2, so adding π/2 maps rightward motion
                // into 0..π, and the extra π covers leftward motion. Speed (1,0) gives π/2 and
                // (-1,0) gives 3π/2.
                dir_angle = Math.Atan(m_speed.y / m_speed.x) + Math.PI / 2;
                if (m_speed.x < 0)
                {
                    dir_angle += Math.PI;
                }
            }

            // Larger balls get wider spikes: radius 10 gives 0.08 + 0.007 = 0.087 rad either side.
            double angleWidth = ANGLE_HALF_WIDTH + m_radius * ANGLE_WIDTH_INCREASE_FACTOR;

            for (int i = 0; i < numSpikes; i++)
            {
                // Each spike is centred on a random offset from the travel direction, scaled by
                // the spread range, and covers angleWidth either side.
                double spike_angle = dir_angle + ((float)Rand.CenRandom(2) - 0.5f) * angleRandomizationRange;
                // Spike point count example: radius 10 in the 2.2 density tier gives (int)(10 *
                // 0.73 * 2.2) = 16 points.
                SplashPointsList.Add(SplashPoints.GenPoints(new PointF(m_pos.x, m_pos.y), m_radius, DIST_BEGIN_FACTOR,
                        DIST_END_FATOR * distFactorFactor, spike_angle - angleWidth, spike_angle + angleWidth,
                        (int)(m_radius * DENSITY_FACTOR * densityFactorFactor), true));
            }

            foreach (List<PointF> pointList in SplashPointsList)
            {
                foreach (PointF p in pointList)
                {
                    ColorPoint colorPoint = new ColorPoint(maxValueX, maxValueY, maxValueZ);

                    // k is taken from the offset of p from the centre.
                    float squaredModulo = new KVector((float)p.X - m_pos.x, (float)p.Y - m_pos.y, 0).SquaredModulo();
                    float modulo = (float)Math.Sqrt(squaredModulo);
                    float k = -1 * (modulo - GetRadius());

                    // Points at or beyond the rim give k ≤ 0. Clamping to 1 keeps the unscaled
                    // base color instead of a zero or negative one; distance 7 with r = 5 gives k
                    // = -2, raised to 1.
                    if (k < 1) k = 1;

                    colorPoint.setColor((int)(m_red * k), (int)(m_green * k), (int)(m_blue * k), k);

                    // Bounds use the float coordinates before truncation, so a point at x = -0.5,
                    // which would truncate to 0, is still rejected.
                    if (p.X >= 0 && p.Y >= 0 && m_pos.z >= 0 && p.X < maxValueX && p.Y < maxValueY && m_pos.z < maxValueZ)
                    {
                        colorPoint.setPosition((int)(p.X), (int)(p.Y), (int)(m_pos.z));
                        KVector key = new KVector(colorPoint.getX(), colorPoint.getY(), colorPoint.getZ());
                        if (!m_colorpoints.ContainsKey(key))
                        {
                            m_colorpoints.Add(key, colorPoint);
                        }
                    }
                }
            }
        }
    }
}
