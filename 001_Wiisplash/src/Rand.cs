/*
 * Wraps one shared System.Random behind static helpers and adds three derived draws. CenRandom
 * averages several uniform values so results bunch near 0.5, NormalDist turns two uniform values
 * into one standard normal value, and PoissonDist counts how many uniform values can be multiplied
 * together before the product drops below e^-lambda.
 */
using System;

namespace Wii_splash
{
    class Rand
    {
        public static double CenRandom()
        {
            return CenRandom(3);
        }
        public static double CenRandom(int level)
        {
            double result = 0;
            for (int i = 0; i < level; i++)
            {
                result += random.NextDouble();
            }
            return result / level;
        }
        public static double NextDouble(){
            return random.NextDouble();
        }
        public static int Next()
        {
            return random.Next();
        }
        public static int Next(int maxValue)
        {
            return random.Next(maxValue);
        }



        public static int Next(int minValue, int maxValue)
        {
            return random.Next(minValue, maxValue);
        }
        public static double NormalDist()
        {
            double u1 = random.NextDouble();
            double u2 = random.NextDouble();
            return Math.Sqrt(-2 * Math.Log(u1)) * Math.Cos(2 * Math.PI * u2);
        }
        private static Random random = new Random();
        public static double PoissonDist(double lambda)
        {
            // A negative lambda gives -1 rather than a count.
            if (lambda < 0)
            {
                return -1;
            }
            // Loop ends once the product falls below b; with lambda 0, b is 1 and the first draw
            // ends it, so the result is 0.
            double b = Math.Exp(-lambda);
            double num = 0;
            double num2 = 1;
            do
            {
                num += 1;
                num2 *= random.NextDouble();
            } while (num2 >= b);
            return num - 1;
        }
    }
}
