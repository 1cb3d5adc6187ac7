/*
 * Holds one recorded motion: the remote's x, y and z accelerometer samples as parallel lists,
 * taken at the recorder's 100 ms timer ticks, and the button-hold duration in milliseconds.
 */
using System;
using WiimoteLib;
using System.Collections;

namespace Silverbolt
{
    class Gesture
    {
        private double[] features;
        ArrayList xAccelerometerReadings;
        ArrayList yAccelerometerReadings;
        ArrayList zAccelerometerReadings;
        int duration;
        /// <summary>
        /// Length of every feature vector; GestureClass and the classifier size their arrays and
        /// loops by it.
        /// </summary>
        public static int NUMBER_OF_FEATURES = 7;

        public Gesture(ArrayList xAccelerometerReadings, ArrayList yAccelerometerReadings, ArrayList zAccelerometerReadings, int duration)
        {
                this.xAccelerometerReadings = xAccelerometerReadings;
                this.yAccelerometerReadings = yAccelerometerReadings;
                this.zAccelerometerReadings = zAccelerometerReadings;
                this.duration = duration;
                Console.WriteLine("Gesture created");
        }

        private int getDuration()
        {
            return duration;
        }

      

    }
}
