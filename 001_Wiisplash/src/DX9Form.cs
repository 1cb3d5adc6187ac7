/*
 * Hosts the painting window: it creates a Direct3D 9 device on the form, redraws continuously, and
 * turns mouse throws or calls from the Wiimote controller into splashes of colored points.
 * Dragging between mouse down and mouse up builds a speed vector. On release, or when addSplash is
 * called, AddBlob builds a Splash at the crosshair, animates it and hands it to ManageRenderArea,
 * which sorts its points into screen blocks. Render clears the frame, draws the point buffers of
 * blocks that ask for a repaint, then draws the Pointer crosshair before presenting. The cross
 * methods either nudge the system cursor or, when the color bar holds focus, move between and
 * adjust its controls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX.Direct3D;
using System.Drawing.Printing;
using System.Collections.Generic;
using CustomUIControls;

namespace Wii_splash
{
    public class DX9Form : Form
    {
        /// <summary>
        /// Client area size in pixels; the constructor sizes the form to 640 by 480, and the device
        /// setup, render grid and pointer are all built from ClientSize.
        /// </summary>
        public const int SCREEN_WIDTH = 640;
        public const int SCREEN_HEIGHT = 480;
        /// <summary>
        /// Bounds passed to Rand.Next for the number of metaballs in each splash made by AddBlob.
        /// </summary>
        private const int NUM_METABALLS_MIN = 20;
        private const int NUM_METABALLS_MAX = 40;
        /// <summary>
        /// Scales drag distance into throw speed: a drag of 50 pixels to the right becomes an x
        /// speed of (int)(50 * 1.2) = 60.
        /// </summary>
        private const float CONTROL_SPEED_FACTOR = 1.2f;
        /// <summary>
        /// Z speed used for mouse throws; with 0 a mouse-thrown splash gets no depth speed, while
        /// addSplash passes its own z speed.
        /// </summary>
        private const int TEMP_Z_SPEED = 0;

        /// <summary>
        /// Grid of 50 by 50 pixel blocks that holds every painted point; replaced on each device
        /// reset.
        /// </summary>
        private ManageRenderArea renderAr;
        /// <summary>
        /// Crosshair drawn in place of the hidden system cursor; every splash starts at its
        /// position.
        /// </summary>
        private Pointer pointer;
        private ColorSelectControl colorSelectControl1;
        private Wiimote_Control wm;



        /// <summary>
        /// Show runs before Init so the form's window exists when Init creates the Direct3D device
        /// on it, and Init must finish before Application.Run starts painting, since Render uses
        /// the device, render area and pointer.
        /// </summary>
        static void Main()
        {
            using (DX9Form app = new DX9Form())
            {
                app.Show();
                app.Init();
                Application.Run(app);
            }
        }

        // Device wich we render the scene
        private Device d3dDevice = null;
        // These contain every metaball and Point that should be rendered
        private IList<Splash> m_splash = new List<Splash>();
        // Use it for debug
        private bool renderInWireFrame = false;
        /// <summary>
        /// Last mouse position seen outside a drag; while a button is held it stays fixed, so it is
        /// the origin UpdateSpeed measures the drag from.
        /// </summary>
        private Point lastPoint = new Point();
        /// <summary>
        /// Throw speed built during a drag and passed to AddBlob on release.
        /// </summary>
        private KVector controlSpeed = new KVector();
        private bool buttonDown = false;
        private Colorbar colorbar = new Colorbar();
        /// <summary>
        /// When true, addSplash ignores the color bar and picks a random color; flipped by
        /// setRandomColor.
        /// </summary>
        private Boolean isRandom = false;

        public DX9Form()
        {
            ClientSize = new Size(SCREEN_WIDTH, SCREEN_HEIGHT);
            Text = "Wii Paint";
            // Opaque and AllPaintingInWmPaint stop Windows Forms from erasing the background, so
            // OnPaint, which calls Render, is the only drawing of the client area.
            SetStyle(ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint, true);
            // Invalidating whenever the message queue is idle redraws the scene continuously with
            // no timer, and the color bar still gets its own paints.
            Application.Idle += delegate { Invalidate(); };

            // The system cursor is hidden; the Pointer crosshair drawn by Render stands in for it.
            Cursor.Hide();
        }

        private void InitControls()
        {
            // Set the initial point
            lastPoint.X = 320;
            lastPoint.Y = 240;
            // Created last in Init, after the device, render area and pointer exist.
            wm = new Wiimote_Control(this);
        }


        /// <summary>
        /// makes a speed vector depending on the amount of mouse movement between
        /// the last known point and the one specified in the mouse event args.
        /// </summary>
        private void UpdateSpeed(MouseEventArgs e)
        {
            // The speed is the drag offset from lastPoint, scaled and truncated toward zero: from
            // (100, 100) to (150, 80) gives x = 60 and y = (int)(-24.0) = -24.
            controlSpeed.x = (int)((e.X - lastPoint.X) * CONTROL_SPEED_FACTOR);
            controlSpeed.y = (int)((e.Y - lastPoint.Y) * CONTROL_SPEED_FACTOR);
            controlSpeed.z = TEMP_Z_SPEED;
        }

        /// <summary>
        /// OnMouseMove is just used to keep track of the mouse motion
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Without a button held, the crosshair follows the mouse by the same delta, clamped to
            // the client area by ChangePos; during a drag only the throw speed changes and the
            // crosshair stays put.
            if (!buttonDown)
            {
                pointer.ChangePos(e.X - lastPoint.X, e.Y - lastPoint.Y);
                lastPoint.X = e.X;
                lastPoint.Y = e.Y;
            }
            else
            {
                UpdateSpeed(e);
            }
        }

        /// <summary>
        /// throw metaball on mouse up event.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            buttonDown = false;
            // The release point becomes the new drag origin and the crosshair jumps there, so the
            // blob is placed where the button was released.
            lastPoint.X = e.X;
            lastPoint.Y = e.Y;

            //add pointer position to array
            pointer.SetPos(e.X, e.Y);

            // Mouse throws always use a random color, unlike addSplash, which uses the color bar
            // unless isRandom is set.
            byte r = (byte)Rand.Next(0, 255);
            byte g = (byte)Rand.Next(0, 255);
            byte b = (byte)Rand.Next(0, 255);
            Color c = Color.FromArgb(r, g, b);
            AddBlob(pointer.pos.X, pointer.pos.Y, c, controlSpeed);
            // Cleared so a later click with no drag throws with zero speed.
            controlSpeed = new KVector();
            // Refresh paints at once instead of waiting for the next idle invalidate.
            Refresh();
        }

        /// <summary>
        /// keep track of mouse button being pressed to make sure
        /// that we do not interpret this motion as the motion of the 
        /// ball...
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // From here until OnMouseUp, mouse motion builds the throw speed instead of moving the
            // crosshair.
            buttonDown = true;
        }

        /// <summary>
        /// Catch the escape - key is pressed to close the app
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    // Disposing the form destroys its window, which ends Application.Run in Main.
                    this.Dispose();
                    break;
                case Keys.F1:
                    // Places the color bar 10 pixels in from the form's left and bottom edges in
                    // screen coordinates, the same placement showColorbar uses.
                    colorbar.Top = this.Top + this.Height - colorbar.Height - 10;
                    colorbar.Left = this.Left + 10;
                    colorbar.Show();
                    break;
                case Keys.F2:
                    this.renderInWireFrame = !this.renderInWireFrame;
                    // Fill mode is device state, so it lasts until toggled again; after a device
                    // reset OnResetDevice sets it again.
                    if (this.renderInWireFrame)
                        d3dDevice.RenderState.FillMode = FillMode.WireFrame;
                    else
                        d3dDevice.RenderState.FillMode = FillMode.Solid;
                    break;
            }

        }

        protected override void OnGotFocus(EventArgs e)
        {
            // Whenever the form itself regains focus the color bar is hidden, so it stays up only
            // while it or its controls have focus.
            colorbar.Hide();
            base.OnGotFocus(e);
        }

        /// <summary>
        /// Get started: Initialize Direct3D
        /// </summary>
        private void Init()
        {

            CreateFlags flags;
            // Hardware vertex processing is used only when the default adapter reports hardware
            // transform and lighting; otherwise vertices are processed in software.
            if (Manager.GetDeviceCaps(
                    Manager.Adapters.Default.Adapter,
                    DeviceType.Hardware).DeviceCaps.SupportsHardwareTransformAndLight)
            {
                flags = CreateFlags.HardwareVertexProcessing;
            }
            else
            {
                flags = CreateFlags.SoftwareVertexProcessing;
            }

            PresentParameters presentParams = new PresentParameters();
            // An Unknown back buffer format in windowed mode takes the current display format, and
            // Immediate presentation does not wait for vertical retrace, which suits the
            // continuous idle redraw.
            presentParams.BackBufferFormat = Format.Unknown;
            presentParams.SwapEffect = SwapEffect.Discard;
            presentParams.Windowed = true;
            // A 16-bit depth buffer is created with the back buffer; Render clears it to 1.0 each
            // frame.
            presentParams.EnableAutoDepthStencil = true;
            presentParams.AutoDepthStencilFormat = DepthFormat.D16;
            presentParams.PresentationInterval = PresentInterval.Immediate;

            d3dDevice = new Device(
                    0, DeviceType.Hardware,
                    this, flags, presentParams);

            // DeviceReset only fires on later resets, so OnResetDevice is also called directly
            // once to build the render area, render states and pointer for the new device.
            d3dDevice.DeviceReset += new EventHandler(this.OnResetDevice);
            this.OnResetDevice(d3dDevice, null);

            // Runs after OnResetDevice and sets lastPoint to (320, 240), the centre of the 640 by
            // 480 client area, the same value OnResetDevice already set.
            InitControls();
        }

        public void OnResetDevice(object sender, EventArgs e)
        {
            // Create a device holder
            Device device = (Device)sender;
            // Sender must be the Device. A fresh grid of 50 by 50 pixel blocks is built for the
            // client size, so points held by the previous grid are no longer drawn.
            renderAr = new ManageRenderArea(ClientSize.Width, ClientSize.Height, 50, 50, ref device);

            // Turn off lighting as we don't need it, if you want to try
            // it out you have to add normals to SetVertices(...), comment this
            // line out and set a material. (f.i.)
            device.RenderState.ZBufferEnable = true;
            device.RenderState.Lighting = false;
            // A device reset returns render states to their defaults, so culling, point size and
            // fill mode are set again here on every reset.
            device.RenderState.CullMode = Cull.None;
            device.RenderState.PointSize = 2.0f;
            device.RenderState.FillMode = renderInWireFrame ? FillMode.WireFrame : FillMode.Solid;


            // The pointer is rebuilt on each reset because its vertex buffer lives in the default
            // pool; it uses the d3dDevice field, and its vertices are written only on the next
            // SetPos or ChangePos.
            pointer = new Pointer(ClientSize.Width, ClientSize.Height, ref d3dDevice);

            // Both the mouse origin and the crosshair restart at the client centre, (320, 240) for
            // 640 by 480.
            this.lastPoint.X = ClientSize.Width / 2;
            this.lastPoint.Y = ClientSize.Height / 2;

            pointer.pos.X = this.lastPoint.X;
            pointer.pos.Y = this.lastPoint.Y;
        }

        /// <summary>
        /// This function renders the scene.
        /// </summary>
        private void Render()
        {
            // Clear the back buffer to black
             d3dDevice.Clear(
                ClearFlags.Target | ClearFlags.ZBuffer,
                Color.FromArgb(255, 0, 0, 0), 1.0f, 0);

            d3dDevice.BeginScene();
            d3dDevice.RenderState.ZBufferEnable = true;
            // Only blocks whose getRepaint is true contribute a buffer; each is drawn as a list of
            // buff.size pre-transformed, colored points.
            List<RenderArea.BufferandSize> changedbuffer = renderAr.getchangedBuffers();
            foreach (RenderArea.BufferandSize buff in changedbuffer)
            {
                d3dDevice.VertexFormat = CustomVertex.TransformedColored.Format;
                d3dDevice.SetStreamSource(0, buff.Buffer, 0);
                d3dDevice.DrawPrimitives(PrimitiveType.PointList, 0, buff.size);
            }

            d3dDevice.EndScene();
            // The crosshair is drawn in its own BeginScene/EndScene pair after the block scene
            // ends and before Present, so it shows in the same frame.
            pointer.Render();
            d3dDevice.Present();
            
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // Painting is driven by Invalidate on each idle event and by Refresh in OnMouseUp;
            // base.OnPaint is not called.
            Render();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        private void AddBlob(int x, int y, Color c, KVector speed)
        {
            // Create some metaballs
            int numPoints = (int)Rand.Next(NUM_METABALLS_MIN, NUM_METABALLS_MAX);
            // Speed components are truncated to whole numbers, so a speed of 2.9 becomes 2.
            Splash p_splash = new Splash(x, y, (int)speed.x, (int)speed.y, (int)speed.z, numPoints, c,
            ClientSize.Width, ClientSize.Height, 50, ref renderAr);
            m_splash.Add(p_splash);

            // Let the metaballs pop!
            p_splash.animate();

            // Puft! -  he puts a lot of effort in here, doesn't he?
            // Ok, that was one weak joke. Back to work..!
            wm.startRumble();
            // The splash reaches the render area only after animate and startRumble, so
            // addPaintObject reads whatever color points the splash holds at that moment and sorts
            // them into blocks.
            renderAr.addPaintObject(p_splash);
            
        }
        #region Form Designer{
        private void InitializeComponent()
        {
            this.colorSelectControl1 = new CustomUIControls.ColorSelectControl();
            this.SuspendLayout();
            // 
            // colorSelectControl1
            // 
            this.colorSelectControl1.AccessibleDescription = "Select a color to use";
            this.colorSelectControl1.AccessibleName = "Select Color";
            this.colorSelectControl1.BackColor = System.Drawing.SystemColors.ControlText;
            this.colorSelectControl1.ControlID = 0;
            this.colorSelectControl1.Location = new System.Drawing.Point(101, 212);
            this.colorSelectControl1.Name = "colorSelectControl1";
            this.colorSelectControl1.SelectedColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(191)))));
            this.colorSelectControl1.Size = new System.Drawing.Size(598, 53);
            this.colorSelectControl1.TabIndex = 0;
            // 
            // DX9Form
            // 
            this.ClientSize = new System.Drawing.Size(792, 573);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DX9Form";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.DX9Form_Load);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Shared color bar instance; the cross methods read its ColorSelectControl to find which
        /// control has focus.
        /// </summary>
        public Colorbar getColorbar()
        {
            return colorbar;
        }

        public void showColorbar()
        {
             colorbar.Top = this.Top + this.Height - colorbar.Height - 10;
            colorbar.Left = this.Left + 10;
            colorbar.Show();
        }

        public void disposeColorbar()
        {
            // Focus returns to the form, which makes the cross methods move the cursor again
            // instead of adjusting the color bar.
            colorbar.Hide();
            Focus();
        }

        public void addSplash(int x_speed, int y_speed, int z_speed)
        {

            int x = Cursor.Position.X;
            int y = Cursor.Position.Y;

            //Color for splash
            Color c;
            
            // Color comes from the color bar unless random mode was switched on with
            // setRandomColor.
            if (this.isRandom)
            {
                byte r = (byte)Rand.Next(0, 255);
                byte g = (byte)Rand.Next(0, 255);
                byte b = (byte)Rand.Next(0, 255);
                c = Color.FromArgb(r, g, b);
            }
            else
            {
                c = colorbar.getColor();
            }

            //Draw Splash
            AddBlob(pointer.pos.X, pointer.pos.Y, c, new KVector(x_speed, y_speed, z_speed));
        }

        public void crossLeft()
        {
             // With the form focused the press moves the system cursor one pixel in screen
             // coordinates; otherwise the press adjusts whichever color bar control is focused.
             if (this.Focused)
            {
                Cursor.Position = new Point(Cursor.Position.X - 1, Cursor.Position.Y);
            }
            else
            {
                ColorSelectControl sel = getColorbar().getColorSelectControl();
                ArrowButton but = sel.getButtonLeft();
                HScrollBar saturation = sel.getScrollSaturation();
                HScrollBar brightness = sel.getScrollBrightness();

                // The left arrow button steps the color, the brightness bar steps brightness, and
                // any other focused control falls through to saturation.
                if(but.Focused)
                {
                    sel.setColorLeft();
                }
                else if(brightness.Focused)
                {
                    sel.setScrollBrightnessLeft();
                }
                else
                {
                    sel.setScrollSaturationLeft();
                }


            }
        }

        public void crossRight()
        {
             // Mirror of crossLeft: one pixel right, or the right-hand step of the focused color
             // bar control.
             if (this.Focused)
            {
                Cursor.Position = new Point(Cursor.Position.X + 1, Cursor.Position.Y);
            }
            else
            {
                ColorSelectControl sel = getColorbar().getColorSelectControl();
                ArrowButton but = sel.getButtonLeft();
                HScrollBar saturation = sel.getScrollSaturation();
                HScrollBar brightness = sel.getScrollBrightness();

                if (but.Focused)
                {
                    sel.setColorRight();
                }
                else if (brightness.Focused)
                {
                    sel.setScrollBrightnessRight();
                }
                else
                {
                    sel.setScrollSaturationRight();
                }

            }
        }

        public void crossUp()
        {
             if (this.Focused)
            {
                Cursor.Position = new Point(Cursor.Position.X, Cursor.Position.Y - 1);
            }
            else
            {
                ColorSelectControl sel = getColorbar().getColorSelectControl();
                ArrowButton but = sel.getButtonLeft();
                HScrollBar saturation = sel.getScrollSaturation();
                HScrollBar brightness = sel.getScrollBrightness();

                // Up moves focus through the color bar controls in the cycle button, saturation,
                // brightness, button.
                if (but.Focused)
                {
                    saturation.Focus();
                }
                else if (brightness.Focused)
                {
                    but.Focus();
                }
                else
                {
                    brightness.Focus();
                }

            }
        }

        public void crossDown()
        {
             if (this.Focused)
            {
                Cursor.Position = new Point(Cursor.Position.X, Cursor.Position.Y + 1);
            }
            else
            {
                ColorSelectControl sel = getColorbar().getColorSelectControl();
                ArrowButton but = sel.getButtonLeft();
                HScrollBar saturation = sel.getScrollSaturation();
                HScrollBar brightness = sel.getScrollBrightness();

                // Down walks the reverse cycle, button, brightness, saturation, button; any
                // control other than the button or brightness bar counts as saturation here.
                if (but.Focused)
                {
                    brightness.Focus();
                }
                else if (brightness.Focused)
                {
                    saturation.Focus();
                }
                else
                {
                    but.Focus();
                }

            }
        }

        public void moveCross(int x, int y)
        {
             // Moves the crosshair by a delta, clamped to the client area by Pointer.ChangePos,
             // without touching the system cursor.
             pointer.ChangePos(x, y);
        }

        public void setRandomColor()
        {
            // Each call flips random mode, so two calls return to color bar colors.
            this.isRandom = !this.isRandom;
        }
        
    #endregion
        private void DX9Form_Load(object sender, EventArgs e)
        {

        }
    
    }
}
