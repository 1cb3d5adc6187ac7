using System;
using System.Collections;
using System.Linq;
using WiimoteLib;

namespace Silverbolt
{
    /// <summary>
    /// Gesture recorder class that will record a gesture until the 
    /// user releases the B button.
    /// </summary>
    public class GestureRecorder
    {
        private bool startRecord;           // Start of the recording
        private DateTime startTime;         // Time recording starts
        private DateTime endTime;           // Time recording ends
        private TimeSpan duration;          // Duration of the recording
        private Gesture inputGesture;       // The gesture that has been performed by the user
        private Wiimote wm = new Wiimote(); // Wiimote class instantiation

        private ArrayList xAccelerometerReadings;
        private ArrayList yAccelerometerReadings;
        private ArrayList zAccelerometerReadings;

        private bool waitForEvents = true;  // Whether or not the while loop should continue to execute
        private int sampleRate = 10;        // The sampling frequency of the accelerometer

        /// <summary>
        /// This is the default constructor for the Gesture Recorder class.
        /// </summary>
        public GestureRecorder()
        {
            // These handlers run when the Wiimote reports a change, separately from the polling
            // loop in recordGesture, which is how the loop learns B was released.
            wm.OnWiimoteChanged += new WiimoteChangedEventHandler(wm_OnWiimoteChanged);                 // Wiimote event handler
            wm.OnWiimoteExtensionChanged += new WiimoteExtensionChanged(wm_OnWiimoteExtensionChanged);  // Extension event handler
        }

        /// <summary>
        /// This method will return a gesture that has been recorded.
        /// The gesture is recorded and passed to the Silverbolt classifier.
        /// </summary>
        /// <returns>A gesture to be processed by the Silverbolt framework</returns>
        public Gesture getGesture()
        {
            // Fresh lists are made for every call, so each returned gesture holds only the samples
            // from its own press of B.
            xAccelerometerReadings = new ArrayList();
            yAccelerometerReadings = new ArrayList();
            zAccelerometerReadings = new ArrayList();
           
            // This blocks the calling thread until B is pressed and then released, so getGesture
            // does not return before a full recording ends.
            recordGesture();
            // A press of B too short to be sampled is no gesture; the next press is recorded.
            while (xAccelerometerReadings.Count == 0)
                recordGesture();

            // Duration is the whole milliseconds between pressing and releasing B; a 1.25 second
            // press gives 1250.
            inputGesture = new Gesture(xAccelerometerReadings, yAccelerometerReadings, zAccelerometerReadings, (int)duration.TotalMilliseconds);
            // The Wiimote is disconnected after each gesture, and its handlers stay attached for the
            // next call.
            wm.Disconnect();

            return inputGesture;
        }

        /// <summary>
        /// This method is responsible for connecting to the Wiimote
        /// and attaching all the relevant listeners so that it can
        /// start reading from the Wiimote appropriately.
        /// </summary>
        private void recordGesture()
        {
            wm.Connect();
            // The report type is set after Connect, so the device is connected before
            // accelerometer reports are requested.
            wm.SetReportType(Wiimote.InputReport.IRAccel, true);      // IRAccel uses IR and Accelerometer
            
            // Reset on each recording, because the previous release of B left it false.
            waitForEvents = true;
            
            while (waitForEvents)
            {
                // Readings are taken by polling every sampleRate milliseconds rather than from the
                // change events, so the spacing between samples is about 10 ms plus the time the
                // poll itself takes.
                pollWiimoteAccelerometers();
                System.Threading.Thread.Sleep(sampleRate);
            }
        }

        /// <summary>
        /// This event should be fired when the Wiimote extension
        /// changes so that the extension can operate properly.
        /// </summary>
        /// <param name="sender">The Wiimote device</param>
        /// <param name="args">The arguments Windows attaches to the call</param>
        private void wm_OnWiimoteExtensionChanged(object sender, WiimoteExtensionChangedEventArgs args)
        {
            // When an extension is plugged in the report type changes to include extension data;
            // on removal it returns to IR and accelerometer only.
            if (args.Inserted)
            {
                wm.SetReportType(Wiimote.InputReport.IRExtensionAccel, true);   // IRExtensionAccel uses IR, Extension and Accelerometer
                Console.WriteLine("\tExtension Changed");
            }
            else
                wm.SetReportType(Wiimote.InputReport.IRAccel, true);        // IRAccel uses IR and Accelerometer
        }

        /// <summary>
        /// This method is fired when the state of the Wiimote changes
        /// </summary>
        /// <param name="sender">The Wiimote device</param>
        /// <param name="args">The arguments Windows attaches to the call</param>
        private void wm_OnWiimoteChanged(object sender, WiimoteChangedEventArgs args)
        {
            WiimoteState ws = args.WiimoteState;
            
            if (ws.ButtonState.A)
            {
                Console.WriteLine("A");
            }
            // Only the first report with B held starts a recording; later reports while B stays
            // down leave startTime unchanged.
            if (ws.ButtonState.B && !startRecord)        // 'B' initiates the gesture recording session
            {
                startTime = DateTime.Now;
                startRecord = true;
            }
            else if (!ws.ButtonState.B && startRecord)   // When user releases B the recording stops
            {
                endTime = DateTime.Now;
                startRecord = false;
                // The duration is taken from the first report with B down to the first with it up.
                duration = endTime.Subtract(startTime);
                // Clearing this ends the while loop in recordGesture after its current sleep.
                waitForEvents = false;
            }

            if (ws.ButtonState.Home)
            {
                Console.WriteLine("Home");
            }
            if (ws.ButtonState.Plus)
            {
                Console.WriteLine("+");
            }
            if (ws.ButtonState.Minus)
            {
                Console.WriteLine("-");
            }
            if (ws.ButtonState.Up)
            {
                Console.WriteLine("Up");
            }
            if (ws.ButtonState.Down)
            {
                Console.WriteLine("Down");
            }
            if (ws.ButtonState.Left)
            {
                Console.WriteLine("Left");
            }
            if (ws.ButtonState.Right)
            {
                Console.WriteLine("Right");
            }
        }

        /// <summary>
        /// This method will poll the Wiimote accelerometers for X, Y and Z values
        /// for each axis based on a sample rate every 10ms.
        /// </summary>
        private void pollWiimoteAccelerometers()
        {
            // Only record values if the user has depressed the B button
            if (startRecord)
            {             
                // X, Y and Z are added together, so the three lists always have the same length.
                xAccelerometerReadings.Add(wm.WiimoteState.AccelState.X);
                yAccelerometerReadings.Add(wm.WiimoteState.AccelState.Y);
                zAccelerometerReadings.Add(wm.WiimoteState.AccelState.Z);            
            }
        }
    }
}
