/*
 * Keeps a pixel's position and its colour as weighted channel sums. The + operator adds the
 * channels and the weights, so a sum of points blends their colours by weight. getColor divides
 * each sum by the total weight and clamps the result to 0..255 before building the colour.
 */
using System;
using System.Drawing;

namespace Wii_splash
{
    /// <summary>
    /// A coloured pixel. The channels are kept multiplied by the weight, so adding points mixes
    /// their colours by weight; the colour shown is each channel divided by the weight.
    /// </summary>
    class ColorPoint
    {
        private int x;
        private int y;
        private int z;
        private int maxX;
        private int maxY;
        private int maxZ;
        private float red;
        private float green;
        private float blue;
        private float weight;

        public ColorPoint(int maxX, int maxY, int maxZ)
        {
            this.maxX = maxX;
            this.maxY = maxY;
            this.maxZ = maxZ;
        }

        /// <summary>
        /// Channels are stored as given, so a caller wanting red 200 at weight 2 passes 400, and
        /// getColor divides that back to 200.
        /// </summary>
        public void setColor(int red, int green, int blue, float weight)
        {
            this.red = red;
            this.green = green;
            this.blue = blue;
            this.weight = weight;
        }

        public void setPosition(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public int getX()
        {
            return x;
        }

        public int getY()
        {
            return y;
        }

        public int getZ()
        {
            return z;
        }

        public float getWeight()
        {
            return weight;
        }

        public Color getColor()
        {
            return Color.FromArgb(channel(red), channel(green), channel(blue));
        }

        private int channel(float value)
        {
            return Math.Max(0, Math.Min(255, (int)Math.Round(value / weight)));
        }

        /// <summary>
        /// The sum takes its position and limits from p1 only. Example: red 200 at weight 1 plus
        /// blue 100 at weight 1 gives sums 200, 0, 100 with weight 2, shown as 100, 0, 50.
        /// </summary>
        public static ColorPoint operator +(ColorPoint p1, ColorPoint p2)
        {
            ColorPoint sum = new ColorPoint(p1.maxX, p1.maxY, p1.maxZ);
            sum.setPosition(p1.x, p1.y, p1.z);
            sum.red = p1.red + p2.red;
            sum.green = p1.green + p2.green;
            sum.blue = p1.blue + p2.blue;
            sum.weight = p1.weight + p2.weight;
            return sum;
        }
    }
}
