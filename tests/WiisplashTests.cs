/*
 * UI tests for the Wii splash window, driven through three channels: private members reached by
 * reflection, pixels copied from the screen, and scripted remote reports fed through `Remote`.
 * xUnit builds a fresh instance for every test, so each test gets its own form. The constructor
 * opens and initialises that form, and `Dispose` switches off its remote and closes it. `frame`
 * repaints the form, and `shot` turns any control's visible client area into a row-major ARGB
 * array. `count` and `paint` then measure that array against the black background and the white
 * crosshair.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CustomUIControls;
using Microsoft.DirectX.Direct3D;
using Wii_splash;
using WiimoteLib;
using Xunit;

public class WiisplashTests : IDisposable
{
    private readonly DX9Form form = new DX9Form();

    public WiisplashTests()
    {
        // Standard input must be the test's remote before the form connects to it, and the mouse
        // stays off the window until a test moves it.
        Remote.send();
        Cursor.Position = new Point(1200, 1000);
        form.Show();
        call(form, "Init");
    }

    public void Dispose()
    {
        // The program never disconnects its remote; switch it off so later tests' reports miss it.
        ((Wiimote)field(field(form, "wm"), "wm")).Disconnect();
        form.Dispose();
    }

    static object field(object target, string name)
    {
        // `GetType` searches the runtime type's own non-public instance fields. A misspelled name
        // makes `GetField` return null, so the call fails with a `NullReferenceException` rather
        // than a clear message.
        return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
    }

    static void call(object target, string name, params object[] args)
    {
        target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
    }

    int[] frame()
    {
        form.Refresh();
        return shot(form);
    }

    // The client area as painted on the screen, one ARGB value a pixel.
    static int[] shot(Control control)
    {
        // Pending paint messages are pumped first, because `CopyFromScreen` copies whatever is on
        // screen at that moment. The window must therefore be shown and uncovered.
        Application.DoEvents();
        Size size = control.ClientSize;
        using (Bitmap shot = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb))
        {
            using (Graphics graphics = Graphics.FromImage(shot))
                graphics.CopyFromScreen(control.PointToScreen(Point.Empty), Point.Empty, size);
            BitmapData bits = shot.LockBits(new Rectangle(Point.Empty, size), ImageLockMode.ReadOnly, shot.PixelFormat);
            int[] pixels = new int[size.Width * size.Height];
            // For 32 bits per pixel the stride is width × 4, so pixel (x, y) lands at index y ×
            // width + x. For example, (290, 200) in a 640-wide frame is index 128290.
            Marshal.Copy(bits.Scan0, pixels, 0, pixels.Length);
            shot.UnlockBits(bits);
            return pixels;
        }
    }

    static int count(int[] pixels, Color color)
    {
        return pixels.Count(p => p == color.ToArgb());
    }

    static int paint(int[] pixels)
    {
        // The background is black and the crosshair is white, so any other value counts as splash
        // paint.
        return pixels.Count(p => p != Color.Black.ToArgb() && p != Color.White.ToArgb());
    }

    Point crosshair()
    {
        return ((Wii_splash.Pointer)field(form, "pointer")).GetPos();
    }

    [Fact]
    public void startShowsABlack640By480WindowAndTheCrosshairFollowsTheMouse()
    {
        Assert.Equal(new Size(640, 480), form.ClientSize);
        Assert.Equal(640 * 480, count(frame(), Color.Black));
        call(form, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 300, 200, 0));
        int[] pixels = frame();
        Assert.Equal(new Point(300, 200), crosshair());
        // These two pixels are 10 to the left of the crosshair point and 10 above it. They show
        // its arms are drawn.
        Assert.Equal(Color.White.ToArgb(), pixels[200 * 640 + 290]);
        Assert.Equal(Color.White.ToArgb(), pixels[190 * 640 + 300]);
    }

    [Fact]
    public void mouseDragAndReleaseThrowsASplashAtTheCrosshair()
    {
        call(form, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 320, 240, 0));
        call(form, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 340, 240, 0));
        call(form, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 340, 240, 0));
        int[] pixels = frame();
        Assert.InRange(paint(pixels), 200, 100000);
        // The rows 230–249 and columns 321–399 around the throw are checked with `Max`. Opaque
        // ARGB values are negative ints, and black (0xFF000000) is the smallest of them, so the
        // maximum differs from black exactly when some pixel in the strip is not black.
        Assert.NotEqual(Color.Black.ToArgb(), pixels.Skip(230 * 640).Take(20 * 640).Where((p, i) => i % 640 > 320 && i % 640 < 400).Max());
    }

    // Paint crossing the border of 50-pixel blocks (6, 4) and (6, 5), and a point in the bottom
    // right corner of block (3, 2): the block above and the one below right take them as edges.
    [Fact]
    public void paintedBlocksHandTheirBordersToTheirNeighbours()
    {
        object renderAr = field(form, "renderAr");
        renderAr.GetType().GetMethod("addPaintObject").Invoke(renderAr, new object[] { new Points() });
        RenderArea[,] blocks = (RenderArea[,])field(renderAr, "renderBlocks");
        // (340, 250) lies in block (340/50, 250/50) = (6, 5). It sits on that block's top row, so
        // the block above, at (6, 4), must hold it as an edge.
        Assert.True(((IDictionary<KVector, ColorPoint>)field(blocks[6, 4], "edges")).ContainsKey(new KVector(340, 250, 0)));
        // (199, 149) lies in block (3, 2) at its last column and row. The block diagonally below
        // right, at (4, 3), must list it as an edge.
        Assert.True(((IDictionary<KVector, ColorPoint>)field(blocks[4, 3], "edges")).ContainsKey(new KVector(199, 149, 0)));
    }

    class Points : PaintObject
    {
        public IDictionary<KVector, ColorPoint> GetColorPoints()
        {
            Dictionary<KVector, ColorPoint> points = new Dictionary<KVector, ColorPoint>();
            // This covers x 330–345 and y 240–259, so the area straddles the y = 250 border
            // between the two blocks. The corner point is added separately.
            foreach (Point at in Enumerable.Range(330, 16).SelectMany(x => Enumerable.Range(240, 20).Select(y => new Point(x, y))).Concat(new[] { new Point(199, 149) }))
            {
                ColorPoint point = new ColorPoint(640, 480, 100);
                // The arguments are weighted channel sums followed by the weight, so this is plain
                // yellow with weight 1.
                point.setColor(255, 255, 0, 1);
                point.setPosition(at.X, at.Y, 0);
                points[new KVector(at.X, at.Y, 0)] = point;
            }
            return points;
        }
    }

    [Fact]
    public void swingWithAHeldThrowsInTheBarsColourAndRumbles()
    {
        StringWriter printed = new StringWriter();
        TextWriter console = Console.Out;
        // Console output is captured so the wait can key on the "rumble off" text the program
        // prints. The console is restored before the asserts run.
        Console.SetOut(printed);
        Remote.send("- 0 0 1", "A 0.2 0.1 1", "A 2 0.5 1", "A 1 0 1", "- 0 0 1");
        Remote.waitFor(() => printed.ToString().Contains("rumble off"));
        Console.SetOut(console);
        Assert.Equal(Color.Red.ToArgb(), form.getColorbar().getColor().ToArgb());
        Remote.waitFor(() => count(frame(), Color.Red) > 100);
        Assert.Equal(0, count(frame(), Color.Lime));
    }

    [Fact]
    public void tiltMovesTheCrosshairAndThePadMovesTheCursor()
    {
        Point start = crosshair();
        Remote.send("- 1 0 1", "- 0 -0.6 1", "- 0.1 0 1");
        // The three reports together must move the crosshair 5 pixels right and 3 up from where it
        // started.
        Remote.waitFor(() => crosshair() == new Point(start.X + 5, start.Y - 3));

        // The form is focused and messages pumped before the cursor baseline is read. This keeps
        // the one-pixel pad moves from being measured against a stale position.
        form.Focus();
        Application.DoEvents();
        Point cursor = Cursor.Position;
        Remote.send("Right 0 0 1", "Down 0 0 1", "- 0 0 1");
        Remote.waitFor(() => Cursor.Position == new Point(cursor.X + 1, cursor.Y + 1));
    }

    [Fact]
    public void bTogglesRandomColoursForTheNextThrow()
    {
        Remote.send("- 0 0 1", "B 0 0 1", "- 0 0 1");
        Remote.waitFor(() => (bool)field(form, "isRandom"));
        // The splash is thrown directly, without a swing. The random flag set by B alone decides
        // its colours.
        form.addSplash(0, 0, 0);
        int[] pixels = frame();
        Assert.InRange(paint(pixels), 100, 100000);
        // Red is the bar's colour after the swing test. Under random colours it must fill fewer
        // than half of the painted pixels.
        Assert.True(count(pixels, Color.Red) < paint(pixels) / 2);
    }

    [Fact]
    public void padMovesAroundTheColourBarAndChangesItsColour()
    {
        Remote.send("- 0 0 1", "Home 0 0 1", "- 0 0 1");
        Colorbar bar = form.getColorbar();
        // The wait lasts until the bar has actually painted over 1000 pixels of its current
        // colour, not just until it is flagged visible.
        Remote.waitFor(() => bar.Visible && count(shot(bar), bar.getColor()) > 1000);
        ColorSelectControl select = bar.getColorSelectControl();
        select.getButtonLeft().Focus();
        Application.DoEvents();

        form.crossRight();
        // With the left button focused, right raises the hue. Starting from red, G = 42 gives a
        // hue of 42/255 × 60 ≈ 10°.
        Assert.Equal(Color.FromArgb(255, 42, 0), bar.getColor());
        form.crossDown();
        Assert.True(select.getScrollBrightness().Focused);
        form.crossLeft();
        Assert.Equal(Color.FromArgb(242, 40, 0), bar.getColor());
        form.crossDown();
        Assert.True(select.getScrollSaturation().Focused);
        form.crossLeft();
        Assert.Equal(Color.FromArgb(242, 50, 12), bar.getColor());
        form.crossUp();
        Assert.True(select.getScrollBrightness().Focused);

        select.SelectedColor = Color.FromArgb(59, 59, 191);
        Assert.Equal(Color.FromArgb(59, 59, 191), bar.getColor());
        select.getButtonLeft().PerformClick();
        // A left-button click lowers the hue of pure-blue-like (59, 59, 191), hue 240°, by the
        // same 10°.
        Assert.Equal(240 - 10, (int)Math.Round(bar.getColor().GetHue()));

        Remote.send("Home 0 0 1", "- 0 0 1");
        Remote.waitFor(() => !bar.Visible);
    }

    [Fact]
    public void f2TogglesWireframeAndEscapeCloses()
    {
        Device device = (Device)field(form, "d3dDevice");
        call(form, "OnKeyDown", new KeyEventArgs(Keys.F2));
        Assert.Equal(FillMode.WireFrame, device.RenderState.FillMode);
        call(form, "OnKeyDown", new KeyEventArgs(Keys.F2));
        Assert.Equal(FillMode.Solid, device.RenderState.FillMode);
        call(form, "OnKeyDown", new KeyEventArgs(Keys.Escape));
        // `Dispose` still runs after this and disposes an already disposed form.
        Assert.True(form.IsDisposed);
    }

    [Fact]
    public void colourPointsMixByWeightAndShowWithinRange()
    {
        ColorPoint heavy = new ColorPoint(640, 480, 50);
        // The channel sums are 900, 0 and 90 over weight 3. Shown, these become 300 clamped to
        // 255, then 0, then 30.
        heavy.setColor(300 * 3, 0, 30 * 3, 3);
        ColorPoint light = new ColorPoint(640, 480, 50);
        light.setColor(0, 200, 90, 1);
        Assert.Equal(Color.FromArgb(255, 0, 30), heavy.getColor());
        ColorPoint mixed = heavy + light;
        Assert.Equal(4, mixed.getWeight());
        // The sums are kept unclamped when the points are added. That gives (900 + 0)/4 = 225, (0
        // + 200)/4 = 50 and (90 + 90)/4 = 45.
        Assert.Equal(Color.FromArgb(225, 50, 45), mixed.getColor());
    }
}
