// Stand-in for the Wii Remote library WiimoteLib: there is no remote and no Bluetooth HID here.
// Only the members the programs call. While a Wiimote is connected it reads reports from standard
// input, one a line: BUTTONS X Y Z [MS], where BUTTONS is - or a comma list of A,B,Home,Plus,
// Minus,Up,Down,Left,Right, X Y Z the accelerometer in g, and MS how long the report holds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace WiimoteLib
{
    public class ButtonState
    {
        public bool A, B, Home, Plus, Minus, Up, Down, Left, Right;
    }

    public class AccelState
    {
        public float X, Y, Z;
    }

    public class WiimoteState
    {
        public ButtonState ButtonState = new ButtonState();
        public AccelState AccelState = new AccelState();
    }

    public class WiimoteChangedEventArgs : EventArgs
    {
        public WiimoteState WiimoteState;

        public WiimoteChangedEventArgs(WiimoteState ws)
        {
            WiimoteState = ws;
        }
    }

    public class WiimoteExtensionChangedEventArgs : EventArgs
    {
        public bool Inserted;
    }

    public delegate void WiimoteChangedEventHandler(object sender, WiimoteChangedEventArgs args);
    public delegate void WiimoteExtensionChanged(object sender, WiimoteExtensionChangedEventArgs args);

    public class Wiimote
    {
        public enum InputReport { IRAccel, IRExtensionAccel }

        private static readonly List<Wiimote> connected = new List<Wiimote>();
        private static Thread reader;

        public event WiimoteChangedEventHandler OnWiimoteChanged;
        /// <summary>
        /// Never raised in this stub.
        /// </summary>
        public event WiimoteExtensionChanged OnWiimoteExtensionChanged;
        public WiimoteState WiimoteState = new WiimoteState();

        /// <summary>
        /// Never looks for a device and never fails here. Every connected instance shares one
        /// reader thread over standard input, so all get the same reports, whereas each real remote
        /// reports on its own.
        /// </summary>
        public void Connect()
        {
            lock (connected)
            {
                if (!connected.Contains(this))
                    connected.Add(this);
                if (reader == null || !reader.IsAlive)
                {
                    reader = new Thread(readReports);
                    reader.IsBackground = true;
                    reader.Start();
                }
                Monitor.PulseAll(connected);
            }
        }

        public void Disconnect()
        {
            lock (connected)
                connected.Remove(this);
        }

        /// <summary>
        /// Both do nothing here, while the real library sends these settings to the remote.
        /// </summary>
        public void SetReportType(InputReport type, bool continuous) { }

        public void SetLEDs(bool led1, bool led2, bool led3, bool led4) { }

        /// <summary>
        /// Writes a line to the console instead of vibrating a remote.
        /// </summary>
        public void SetRumble(bool on)
        {
            Console.WriteLine(on ? "Wiimote: rumble on" : "Wiimote: rumble off");
        }

        private static Wiimote[] waitForConnected()
        {
            lock (connected)
            {
                while (connected.Count == 0)
                    Monitor.Wait(connected);
                return connected.ToArray();
            }
        }

        private static void readReports()
        {
            while (true)
            {
                waitForConnected();
                string line = Console.In.ReadLine();
                if (line == null)
                    return;
                string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 4)
                    continue;
                WiimoteState ws = new WiimoteState();
                foreach (string button in parts[0].Split(','))
                {
                    var field = typeof(ButtonState).GetField(button);
                    if (field != null)
                        field.SetValue(ws.ButtonState, true);
                }
                ws.AccelState.X = float.Parse(parts[1], CultureInfo.InvariantCulture);
                ws.AccelState.Y = float.Parse(parts[2], CultureInfo.InvariantCulture);
                ws.AccelState.Z = float.Parse(parts[3], CultureInfo.InvariantCulture);
                foreach (Wiimote wm in waitForConnected())
                {
                    wm.WiimoteState = ws;
                    wm.OnWiimoteChanged?.Invoke(wm, new WiimoteChangedEventArgs(ws));
                }
                Thread.Sleep(parts.Length > 4 ? int.Parse(parts[4]) : 10);
            }
        }
    }
}
