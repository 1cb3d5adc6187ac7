/*
 * Connects to a Wiimote on construction and turns its change events into calls on the parent form,
 * falling back to mouse-only play if the connect fails. The handler keeps the previous state of
 * each button and acts only on press or release edges. While A is held it records the strongest
 * reading on each axis, and releasing A throws a splash built from those peaks. B, the D-pad and
 * Home reach the form through BeginInvoke, and when A is up, tilt moves the cross.
 */
using System;
using WiimoteLib;
using System.Windows.Forms;

namespace Wii_splash
{
    class Wiimote_Control
    {
        private Wiimote wm;
        private bool state_a = false;
        private bool state_b = false;
        private bool state_left = false;
        private bool state_right = false;
        private bool state_up = false;
        private bool state_down = false;
        bool state_home = false;
        bool state_home_visible = false;
        double peek_x = 0;
        double peek_y = 0;
        double peek_z = 0;
        private System.Random RandomClass;
        private DX9Form parent;
        public Wiimote_Control(DX9Form parent)
        {
            this.parent = parent;
            wm = new Wiimote();
            RandomClass = new Random();
            wm.OnWiimoteChanged += new WiimoteChangedEventHandler(wm_OnWiimoteChanged);
            // A failed connect is shown in a message box, and the program goes on without the
            // controller: the mouse still throws splashes.
            try
            {
                wm.Connect();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                wm = null;
                return;
            }
            // Accelerometer reports are requested continuously, so change events keep arriving
            // while the controller is held still.
            wm.SetReportType(Wiimote.InputReport.IRAccel, true);
            wm.SetLEDs(false, false, false, false);
        }

        private void wm_OnWiimoteChanged(object sender, WiimoteChangedEventArgs args)
        {
            int lvx, lvy;

            WiimoteState ws = args.WiimoteState;

            if (ws.ButtonState.A)
            {
                // Peaks are cleared only on the press edge, so each throw measures only its own
                // swing.
                if (!state_a)
                {
                    peek_x = 0;
                    peek_y = 0;
                    peek_z = 0;
                }
                // Keeps the signed reading with the largest magnitude, so the throw direction is
                // kept as well as its strength.
                if (Math.Abs(peek_x) < Math.Abs(ws.AccelState.X))
                {
                    peek_x = ws.AccelState.X;
                }
                if (Math.Abs(peek_y) < Math.Abs(ws.AccelState.Y))
                {
                    peek_y = ws.AccelState.Y;
                }
                if (Math.Abs(peek_z) < Math.Abs(ws.AccelState.Z))
                {
                    peek_z = ws.AccelState.Z;
                }
            }
            
            if (!ws.ButtonState.A && this.state_a)
            {
                state_a = ws.ButtonState.A;
                // The peaks are scaled into splash arguments; for example, peek_x 1.5 and peek_z
                // -2 give -45 and 60.
                parent.addSplash((int)(-30 * peek_x), (int)(-30 * peek_z), (int)(-1 * peek_y));
            }
            state_a = ws.ButtonState.A;
            if (ws.ButtonState.B && !state_b)
            {
                // The previous-state test makes this fire once per press, not once per report
                // while B is held.
                parent.BeginInvoke(new setRandomColor(parent.setRandomColor));
            }
            state_b = ws.ButtonState.B;
            if (ws.ButtonState.Left && !state_left)
            {
                parent.BeginInvoke(new crossLeft(parent.crossLeft));
            }
            if (ws.ButtonState.Right && !state_right)
            {
                parent.BeginInvoke(new crossRight(parent.crossRight));
            }
            if (ws.ButtonState.Up && !state_up)
            {
                parent.BeginInvoke(new crossUp(parent.crossUp));
            }
            if (ws.ButtonState.Down && !state_down)
            {
                parent.BeginInvoke(new crossDown(parent.crossDown));
            }
            state_left = ws.ButtonState.Left;
            state_right = ws.ButtonState.Right;
            state_up = ws.ButtonState.Up;
            state_down = ws.ButtonState.Down;
            if (ws.ButtonState.Home && !state_home)
            {
                // state_home_visible tracks only this class's own toggles, so each Home press
                // switches between showing and disposing the colorbar.
                if (!state_home_visible)
                {
                    parent.BeginInvoke(new showColorbar(parent.showColorbar));
                    state_home_visible = true;
                }
                else
                {
                    parent.BeginInvoke(new disposeColorbar(parent.disposeColorbar));
                    state_home_visible = false;
                }
            }
            state_home = ws.ButtonState.Home;
            if (!ws.ButtonState.A)
            {
                // The cast truncates, so a tilt below 0.2 on an axis gives 0, and when both are 0
                // no move is queued.
                lvx = (int)(ws.AccelState.X * 5);
                lvy = (int)(ws.AccelState.Y * 5);

                if (!parent.IsDisposed && !(lvx == 0 && lvy == 0))
                {
                    parent.BeginInvoke(new moveCross(parent.moveCross), lvx, lvy);
                }
            }
            
        }

        /// <summary>
        /// Blocks the calling thread for 250 ms when a controller is connected.
        /// </summary>
        public void startRumble()
        {
            // wm is null when the connect in the constructor failed.
            if (wm == null)
                return;
            wm.SetRumble(true);
            System.Threading.Thread.Sleep(250);
            stopRumble();
        }
        public void stopRumble()
        {
            wm.SetRumble(false);
        }

        
    }
}
