/*
 * Turns three per-axis accelerometer traces and a duration into an eight-value feature vector,
 * which the constructor computes once and getFeatures returns. calculateFeatures gets per-axis
 * ranges from the three bounds helpers, a pitch angle from the first x reading, and
 * direction-change counts from neighbouring readings. Every reading is unboxed with a (float)
 * cast, so the lists must hold boxed floats.
 */
using System;
using System.Collections;

namespace Silverbolt
{
[Serializable]
public class Gesture
{
    private int duration;
    private float[] features = new float[NUMBER_OF_FEATURES];
    private ArrayList xAccelerometerReadings = new ArrayList();
	private ArrayList yAccelerometerReadings = new ArrayList();
	private ArrayList zAccelerometerReadings = new ArrayList();
    /// <summary>
    /// It is writable, yet calculateFeatures always writes indices 0 to 7, so a value below 8 makes
    /// it throw. RubineClassifier also sizes its loops and matrices from this value.
    /// </summary>
    public static int NUMBER_OF_FEATURES = 8;


    //constructor
    public Gesture(ArrayList xAccelerometerReadings,
                    ArrayList yAccelerometerReadings,
                    ArrayList zAccelerometerReadings,
                    int duration)
    {
        // The lists are kept by reference, and features is computed only once, so later edits to
        // these lists leave features unchanged.
        this.xAccelerometerReadings = xAccelerometerReadings;
        this.yAccelerometerReadings = yAccelerometerReadings;
        this.zAccelerometerReadings = zAccelerometerReadings;
        this.duration = duration;
        calculateFeatures();
        Console.WriteLine("Gesture created");
    }

    /// <summary>
    /// Returns the stored array, not a copy.
    /// </summary>
    public float[] getFeatures()
    {
        return features;
    }

    /// <summary>
    /// Layout: 0 is duration, 1-3 are the x/y/z ranges, 4 is the initial pitch in degrees from the
    /// first x reading, and 5-7 are the x/y/z direction switches. An empty x list throws
    /// ArgumentOutOfRangeException at the pitch step, and a first x reading beyond plus or minus
    /// 9.8 makes Math.Asin return NaN.
    /// </summary>
    private void calculateFeatures()
    {
        //reset features
        features = new float[NUMBER_OF_FEATURES];

        //duration
        features[0] = duration;

        //acceleration range per axis
        float[] xBounds = getXAccelerationBounds();
        float[] yBounds = getYAccelerationBounds();
        float[] zBounds = getZAccelerationBounds();
        // Each helper returns {smallest, largest}, so index 1 minus index 0 is the spread; x
        // readings 1, 4, -2 give 6.
        float boundingBoxDiagonal = xBounds[1] - xBounds[0];
        features[1] = boundingBoxDiagonal;
        boundingBoxDiagonal = yBounds[1] - yBounds[0];
        features[2] = boundingBoxDiagonal;
        boundingBoxDiagonal = zBounds[1] - zBounds[0];
        features[3] = boundingBoxDiagonal;

        //initialPitchAngle = sin^-1(x / 9.8) * 180 / pi
        features[4] = (float)(Math.Asin((float)xAccelerometerReadings[0]
            /9.8)
            *180.0/Math.PI);

        //numOfXChanges, numOfYChanges, numOfZChanges
        if (xAccelerometerReadings.Count > 1)
        {
            // Only a strictly greater next reading counts as a rise. Each step whose direction
            // differs from the one before adds one: readings 1, 3, 2, 4 go rise, fall, rise,
            // giving 2.
            bool lastRise = ((float)xAccelerometerReadings[0]
                < (float)xAccelerometerReadings[1]);
            bool newRise;
            float xChangesCount = 0;
            // The loop ends at Count-2 so that i + 1 stays in range; exactly two readings give a
            // count of 0.
            for (int i = 1; i < xAccelerometerReadings.Count-1; i++)
            {
                newRise = ((float)xAccelerometerReadings[i]
                    < (float)xAccelerometerReadings[i + 1]);
                if (newRise != lastRise)
                {
                    xChangesCount++;
                }
                lastRise = newRise;
            }
            features[5] = xChangesCount;
            lastRise = ((float)yAccelerometerReadings[0]
                < (float)yAccelerometerReadings[1]);
            float yChangesCount = 0;
            // The y and z passes take their length from the x list, so y and z need at least as
            // many readings as x, or indexing throws.
            for (int i = 1; i < xAccelerometerReadings.Count-1; i++)
            {
                newRise = ((float)yAccelerometerReadings[i]
                    < (float)yAccelerometerReadings[i + 1]);
                if (newRise != lastRise)
                {
                    yChangesCount++;
                }
                lastRise = newRise;
            }
            features[6] = yChangesCount;
            lastRise = ((float)zAccelerometerReadings[0]
                < (float)zAccelerometerReadings[1]);
            float zChangesCount = 0;
            for (int i = 1; i < xAccelerometerReadings.Count-1; i++)
            {
                newRise = ((float)zAccelerometerReadings[i]
                    < (float)zAccelerometerReadings[i + 1]);
                if (newRise != lastRise)
                {
                    zChangesCount++;
                }
                lastRise = newRise;
            }
            features[7] = zChangesCount;
        }
        else
        {
            // With a single reading there is no pair to compare.
            features[5] = 0;
            features[6] = 0;
            features[7] = 0;
        }
    }

    /// <summary>
    /// minAccelerationFound starts at negative infinity and takes any larger reading, so it ends as
    /// the maximum; maxAccelerationFound likewise ends as the minimum. The result is {minimum,
    /// maximum}, or {+infinity, -infinity} for an empty list.
    /// </summary>
    private float[] getXAccelerationBounds()
    {
        float minAccelerationFound = Single.NegativeInfinity;
        float maxAccelerationFound = Single.PositiveInfinity;

        for (int i = 0; i < xAccelerometerReadings.Count; i++)
        {
            float currentAcceleration = (float)xAccelerometerReadings[i];

            if (currentAcceleration > minAccelerationFound)
            {
                minAccelerationFound = currentAcceleration;
            }

            if (currentAcceleration < maxAccelerationFound)
            {
                maxAccelerationFound = currentAcceleration;
            }
        }
        float[] bounds = new float[2];
        bounds[0] = maxAccelerationFound;
        bounds[1] = minAccelerationFound;
        return bounds;
    }

    /// <summary>
    /// Same scan as the x version, over the y readings.
    /// </summary>
    private float[] getYAccelerationBounds()
    {
        float minAccelerationFound = Single.NegativeInfinity;
        float maxAccelerationFound = Single.PositiveInfinity;

        for (int i = 0; i < yAccelerometerReadings.Count; i++)
        {
            float currentAcceleration = (float)yAccelerometerReadings[i];

            if (currentAcceleration > minAccelerationFound)
            {
                minAccelerationFound = currentAcceleration;
            }

            if (currentAcceleration < maxAccelerationFound)
            {
                maxAccelerationFound = currentAcceleration;
            }
        }
        float[] bounds = new float[2];
        bounds[0] = maxAccelerationFound;
        bounds[1] = minAccelerationFound;
        return bounds;
    }

    /// <summary>
    /// Same scan again, over the z readings.
    /// </summary>
    private float[] getZAccelerationBounds()
    {
        float minAccelerationFound = Single.NegativeInfinity;
        float maxAccelerationFound = Single.PositiveInfinity;

        for (int i = 0; i < zAccelerometerReadings.Count; i++)
        {
            float currentAcceleration = (float)zAccelerometerReadings[i];

            if (currentAcceleration > minAccelerationFound)
            {
                minAccelerationFound = currentAcceleration;
            }

            if (currentAcceleration < maxAccelerationFound)
            {
                maxAccelerationFound = currentAcceleration;
            }
        }
        float[] bounds = new float[2];
        bounds[0] = maxAccelerationFound;
        bounds[1] = minAccelerationFound;
        return bounds;
    }

    //Start Get Methods
    private int getDuration()
    {
        return duration;
    }
    //End Get Methods
}
}
