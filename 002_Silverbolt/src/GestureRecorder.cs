/*
 * Records one gesture from a Wii remote through WiimoteLib: getGesture connects, enables
 * accelerometer reports and spins until the B button has been pressed and released. Pressing B
 * starts a 100 ms timer whose ticks, on a timer thread, append the current x, y and z readings;
 * releasing it stops the timer and wraps the readings and hold time in a Gesture. The report
 * handler and the spinning caller share state through waitForEvents, inputGesture and the reading
 * lists.
 */
using System;
using WiimoteLib;
using System.Timers;
using System.Collections;
namespace Silverbolt
{
    class GestureRecorder
    {
        Wiimote wm = new Wiimote();
        Timer timer;
        DateTime startTime;
        DateTime endTime;
        TimeSpan duration;
        Boolean startRecord = false;
        //lazy implementation of button input using polling. Sad but true.
        //Polling in this respect is because it was leaving button pushed too long, therefore multiple accelerometer values was being logged.
        Gesture inputGesture;

        public GestureRecorder()
        {
            timer = new Timer();
            timer.Elapsed += new ElapsedEventHandler(pollWiimoteAccelerometers);
            // One sample per 100 ms, so holding B for about 1 s yields roughly 10 readings per
            // axis.
            timer.Interval = 100;
            wm.OnWiimoteChanged += new WiimoteChangedEventHandler(wm_OnWiimoteChanged);
            wm.OnWiimoteExtensionChanged += new WiimoteExtensionChanged(wm_OnWiimoteExtensionChanged);
        }

        public Gesture getGesture()
        {
            recordGesture();
            return inputGesture;
        }

        private void recordGesture()
        {
            // Each recording gets fresh lists, since the previous gesture keeps the old ones.
            xAccelerometerReadings = new ArrayList();
            yAccelerometerReadings = new ArrayList();
            zAccelerometerReadings = new ArrayList();
            wm.Connect();
            wm.SetReportType(Wiimote.InputReport.IRAccel, true);
            // Set before spinning; the report handler clears it once the gesture is built, which
            // ends the loop and lets getGesture return inputGesture.
            waitForEvents = true;

            while (waitForEvents)
            {
                //do nothing
            }
        }

        void wm_OnWiimoteExtensionChanged(object sender, WiimoteExtensionChangedEventArgs args)
        {
            // An inserted extension switches to the report type that carries extension data as
            // well, and removal switches back.
            if (args.Inserted)
            {
                wm.SetReportType(Wiimote.InputReport.IRExtensionAccel, true);
                Console.WriteLine("\tExtension Changed");
            }
            else
                wm.SetReportType(Wiimote.InputReport.IRAccel, true);
        }
        Boolean waitForEvents = true;
        

        void wm_OnWiimoteChanged(object sender, WiimoteChangedEventArgs args)
        {
            WiimoteState ws = args.WiimoteState;

                if (ws.ButtonState.A)
                    Console.WriteLine("A");
                // startRecord makes the start branch run once per press and the stop branch once
                // per release, even though reports keep arriving while B is held.
                if (ws.ButtonState.B && !startRecord)
                {
                    timer.Start();
                    startTime = DateTime.Now;
                    startRecord = true;
                }
                else if (!ws.ButtonState.B && startRecord)
                {
                    timer.Stop();
                    endTime = DateTime.Now;
                    startRecord = false;
                    // Duration is wall-clock time between the press and release reports, e.g. 1250
                    // ms, truncated to whole milliseconds for the Gesture.
                    duration = endTime - startTime;
                    Console.WriteLine("Time taken: " + duration.TotalMilliseconds + "ms");
                    // The Gesture keeps references to these lists; the next recording makes new ones.
                    inputGesture = new Gesture(xAccelerometerReadings, yAccelerometerReadings, zAccelerometerReadings, (int) duration.TotalMilliseconds);
                    for (int i = 0; i < xAccelerometerReadings.Count; i++)
                    {
                        Console.WriteLine(xAccelerometerReadings[i] + "\t" + yAccelerometerReadings[i] + "\t" + zAccelerometerReadings[i]);
                    }
                    waitForEvents = false;
                }
                // The remaining buttons only print to the console.
                if (ws.ButtonState.Home)
                    Console.WriteLine("Home");
                if (ws.ButtonState.Plus)
                    Console.WriteLine("+");
                if (ws.ButtonState.Minus)
                    Console.WriteLine("-");
                if (ws.ButtonState.Up)
                    Console.WriteLine("Up");
                if (ws.ButtonState.Down)
                    Console.WriteLine("Down");
                if (ws.ButtonState.Left)
                    Console.WriteLine("Left");
                if (ws.ButtonState.Right)
                    Console.WriteLine("Right");
        }

        ArrayList xAccelerometerReadings = new ArrayList();
        ArrayList yAccelerometerReadings = new ArrayList();
        ArrayList zAccelerometerReadings = new ArrayList();
        /// <summary>
        /// Runs on the timer's thread at each tick; the three lists grow in step, one entry each
        /// per tick.
        /// </summary>
        private void pollWiimoteAccelerometers(Object source, ElapsedEventArgs args)
        {
            xAccelerometerReadings.Add(wm.WiimoteState.AccelState.X);
            yAccelerometerReadings.Add(wm.WiimoteState.AccelState.Y);
            zAccelerometerReadings.Add(wm.WiimoteState.AccelState.Z);
        }
    }
}
