/*
 * Holds one recorded gesture as three parallel lists of accelerometer samples plus a duration, and
 * derives from them the eight-value feature vector that classifiers compare. The vector is built
 * once, in the constructor. calculateFeatures fills it from the duration, the min-to-max range of
 * each axis found by the three bound helpers, a pitch angle from the first X sample and a count of
 * trend reversals per axis. The constructor stores the lists it is given rather than copies. Every
 * element is unboxed as float, so any other element type makes the casts throw.
 */
using System;
using System.Collections;

namespace Silverbolt
{
    [Serializable()]
    public class Gesture
    {
        /// <summary>
        /// Every feature vector has this size, and GestureClass and the classifiers size their
        /// arrays and loops by it, so calculateFeatures must fill exactly this many slots.
        /// </summary>
        public static int NUMBER_OF_FEATURES = 8;
        private int duration;
        
        private float[] features = new float[NUMBER_OF_FEATURES];

        private ArrayList xAccelerometerReadings = new ArrayList();
        private ArrayList yAccelerometerReadings = new ArrayList();
        private ArrayList zAccelerometerReadings = new ArrayList();

        public Gesture(ArrayList xAccelerometerReadings, ArrayList yAccelerometerReadings, ArrayList zAccelerometerReadings, int duration)
        {
            this.xAccelerometerReadings = xAccelerometerReadings;
            this.yAccelerometerReadings = yAccelerometerReadings;
            this.zAccelerometerReadings = zAccelerometerReadings;
            this.duration = duration;
            // Features are computed only here, so the vector reflects the lists as they were at
            // construction.
            this.calculateFeatures();
            System.Console.WriteLine("Gesture created");
        }

        /// <summary>
        /// Returns the internal array itself, so a caller that writes into it changes this
        /// gesture's features.
        /// </summary>
        public float[] getFeatures()
        {
            return features;
        }

        /*Calculates the feature values used for recognition by the Silverbolt Toolkit.*/
        private void calculateFeatures()
        {
            features = new float[NUMBER_OF_FEATURES];
            
            //Feature 1: Duration
            features[0] = duration;

            //Features 2-4: Acceleration Bounds
            float[] xAccelBounds = getXAccelerationBounds();
            float[] yAccelBounds = getYAccelerationBounds();
            float[] zAccelBounds = getZAccelerationBounds();

            // Each range is max minus min. For example, X samples 120, 135 and 128 give 15. The
            // pitch feature below is the arcsine of the first X sample divided by 9.8, in degrees,
            // so 4.9 gives 30. Samples beyond ±9.8 fall outside Asin's domain and give NaN, and an
            // empty X list throws there.
            features[1] = xAccelBounds[1] - xAccelBounds[0];
            features[2] = yAccelBounds[1] - yAccelBounds[0];
            features[3] = zAccelBounds[1] - zAccelBounds[0];

            //Feature 5: Pitch
            features[4] = (float) (Math.Asin((float)xAccelerometerReadings[0] / 9.8) * 180 / Math.PI);

            //Features 6-8: Directional change
            if (xAccelerometerReadings.Count > 1)
            {
                // The initial trend of each axis comes from its first two samples, and equal
                // samples count as not increasing.
                bool isIncreasingX = (float)xAccelerometerReadings[0] < (float)xAccelerometerReadings[1];
                bool isIncreasingY = (float)yAccelerometerReadings[0] < (float)yAccelerometerReadings[1];
                bool isIncreasingZ = (float)zAccelerometerReadings[0] < (float)zAccelerometerReadings[1];

                int xDirectionChanges = 0;
                int yDirectionChanges = 0;
                int zDirectionChanges = 0;

                // Counts how often the step-to-step trend flips, starting from the second step.
                // For example, X samples 1, 3, 2, 4 start increasing, then the steps 3→2 and 2→4
                // each flip the trend, giving 2. With exactly two samples the loop does not run
                // and the counts stay 0.
                for (int i = 1; i < xAccelerometerReadings.Count-1; i++)
                {
                    bool xAccelerating = (float)xAccelerometerReadings[i] < (float)xAccelerometerReadings[i + 1];
                    if (xAccelerating != isIncreasingX)
                    {
                        xDirectionChanges++;
                    }
                    isIncreasingX = xAccelerating;

                    bool yAccelerating = (float)yAccelerometerReadings[i] < (float)yAccelerometerReadings[i + 1];
                    if (yAccelerating != isIncreasingY)
                    {
                        yDirectionChanges++;
                    }
                    isIncreasingY = yAccelerating;

                    bool zAccelerating = (float)zAccelerometerReadings[i] < (float)zAccelerometerReadings[i + 1];
                    if (zAccelerating != isIncreasingZ)
                    {
                        zDirectionChanges++;
                    }
                    isIncreasingZ = zAccelerating;
                }
                features[5] = xDirectionChanges;
                features[6] = yDirectionChanges;
                features[7] = zDirectionChanges;
            }
            else
            {
                // A single sample has no trend, so all three direction features are 0.
                features[5] = 0;
                features[6] = 0;
                features[7] = 0;
            }
        }

        private float[] getXAccelerationBounds()
        {
            // Starting at the opposite infinities lets the first sample set both bounds.
            float maxAccel = Single.NegativeInfinity;
            float minAccel = Single.PositiveInfinity;
            for (int i=0; i < xAccelerometerReadings.Count; i++)
            {
                float currentReading = (float)xAccelerometerReadings[i];
                if (currentReading > maxAccel)
                {
                    maxAccel = currentReading;
                }
                if (currentReading < minAccel)
                {
                    minAccel = currentReading;
                }
            }
            float[] bounds ={minAccel, maxAccel};
            return bounds;
        }

        private float[] getYAccelerationBounds()
        {
            float maxAccel = Single.NegativeInfinity;
            float minAccel = Single.PositiveInfinity;
            for (int i = 0; i < yAccelerometerReadings.Count; i++)
            {
                float currentReading = (float)yAccelerometerReadings[i];
                if (currentReading > maxAccel)
                {
                    maxAccel = currentReading;
                }
                if (currentReading < minAccel)
                {
                    minAccel = currentReading;
                }
            }
            float[] bounds ={ minAccel, maxAccel };
            return bounds;
        }

        private float[] getZAccelerationBounds()
        {
            float maxAccel = Single.NegativeInfinity;
            float minAccel = Single.PositiveInfinity;
            for (int i = 0; i < zAccelerometerReadings.Count; i++)
            {
                float currentReading = (float)zAccelerometerReadings[i];
                if (currentReading > maxAccel)
                {
                    maxAccel = currentReading;
                }
                if (currentReading < minAccel)
                {
                    minAccel = currentReading;
                }
            }
            float[] bounds ={ minAccel, maxAccel };
            return bounds;
        }
        
        private int getDuration()
        {
            return duration;
        }
    }
}
