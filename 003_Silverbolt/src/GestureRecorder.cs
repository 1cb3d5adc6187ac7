using System;
using System.Collections;
using System.Threading;
using WiimoteLib;

namespace Silverbolt
{
    public class GestureRecorder
    {
        private Wiimote wm = new Wiimote();
        private Boolean startRecord = false;
        private Boolean waitForEvents = true;
        private DateTime startTime;
        private DateTime endTime;
        private TimeSpan duration;
        private int sampleRate = 10;
        private Gesture inputGesture;
        private ArrayList xAccelerometerReadings;
        private ArrayList yAccelerometerReadings;
        private ArrayList zAccelerometerReadings;

        public GestureRecorder()
        {
            // subscribe to the changed event. this fires whenever the Wiimote state changes (i.e. new button/sensor data)
            wm.OnWiimoteChanged += new WiimoteChangedEventHandler(wm_OnWiimoteChanged);
            // subscribe to the extension changed event.
            // this happens when you plug in or remove extensions on the expansion port (i.e. Nunchuk)
            wm.OnWiimoteExtensionChanged += new WiimoteExtensionChanged(wm_OnWiimoteExtensionChanged);
        }

        //This is called to intialize recording and collecting a gesture.
        public Gesture getGesture()
        {
            // This blocks until the B button is pressed and released. The lists are fresh on each
            // call so earlier gestures keep their own readings.
            xAccelerometerReadings = new ArrayList();
            yAccelerometerReadings = new ArrayList();
            zAccelerometerReadings = new ArrayList();
            recordGesture();
            // A press of B too short to be sampled is no gesture; the next press is recorded.
            while (xAccelerometerReadings.Count == 0)
                recordGesture();
            inputGesture = new Gesture(xAccelerometerReadings, yAccelerometerReadings, zAccelerometerReadings, (int) duration.TotalMilliseconds);
            // The controller is disconnected after every gesture, and recordGesture connects again
            // on the next call.
            wm.Disconnect();
            return inputGesture;
        }

        /*This methods handles recording a gesture, it ensures that the recording is triggered by the 
        press of a button, and ended when the button is released.*/
        private void recordGesture()
        {
            wm.Connect();
            // The true flag requests continuous reports, so accelerometer state keeps updating
            // while the controller is still.
            wm.SetReportType(Wiimote.InputReport.IRAccel, true);
            waitForEvents = true;
            while (waitForEvents)
            {
                pollWiimoteAccelerometers();
                // The sampling interval is at least 10 ms, so there are at most about 100 samples
                // per second.
                Thread.Sleep(sampleRate);
            }
        }

        //For testing extension (Nunchuck) changes on Wiimote
        void wm_OnWiimoteExtensionChanged(object sender, WiimoteExtensionChangedEventArgs args)
        {
            if (args.Inserted)
            {
                // Extension reports are requested only while an extension is attached.
                wm.SetReportType(Wiimote.InputReport.IRExtensionAccel, true);
                Console.WriteLine("\tExtension Changed");
                // set report type to include extension port data.
            }
            else
            {
                wm.SetReportType(Wiimote.InputReport.IRAccel, true);
                // set report type to core buttons, IR and accel sensor data
            }
        }

        //Detects a change on the Wiimote, such as when the B button is pressed. Changes the state of the system.
        void wm_OnWiimoteChanged(object sender, WiimoteChangedEventArgs args)
        {
            WiimoteState ws = args.WiimoteState;

            if (ws.ButtonState.A) {
                Console.WriteLine("A");
            }
            // Only the press and release edges act: the press starts timing, and the release ends
            // the polling loop and sets the duration.
            if (ws.ButtonState.B && !startRecord)
            {
                startTime = DateTime.Now;
                startRecord = true;
            }
            else if (!ws.ButtonState.B && startRecord)
            {
                endTime = DateTime.Now;
                startRecord = false;
                duration = endTime - startTime;
                waitForEvents = false;
            }
        }

        /*Every time this method is called the current Wiimote accelerometer readings are stored. Is used a while the system
         is in recording mode.*/
        private void pollWiimoteAccelerometers()
        {
            // Samples are kept only between the B press and its release.
            if (startRecord)
            {
                xAccelerometerReadings.Add(wm.WiimoteState.AccelState.X);
                yAccelerometerReadings.Add(wm.WiimoteState.AccelState.Y);
                zAccelerometerReadings.Add(wm.WiimoteState.AccelState.Z);
            }
        }
    }
}
