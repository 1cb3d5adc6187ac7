/*
 * Lays out a fixed 598 by 53 pixel picker: two arrow buttons around a colour panel, with a
 * saturation bar and a brightness bar to their right. Hue lives in an integer field in degrees
 * from 0 to 359, while saturation and brightness live in the bars' values from 0 to 100.
 * SelectedColor converts these three to RGB on every read, and its setter converts an RGB colour
 * back into them. Arrow clicks, bar changes and the setter all repaint the panel from
 * SelectedColor. The public step methods let other input move the values in clamped steps.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CustomUIControls
{
    /// <summary>
    /// Picks a color by hue, saturation and brightness: the arrow buttons step the hue round the
    /// color wheel, the two bars set saturation and brightness from 0 to 100, and the panel between
    /// the arrows shows the color.
    /// </summary>
    public class ColorSelectControl : UserControl
    {
        private const int HUE_STEP = 10;
        private const int SCROLL_STEP = 5;

        private ArrowButton buttonLeft = new ArrowButton();
        private ArrowButton buttonRight = new ArrowButton();
        private Panel colorPanel = new Panel();
        private HScrollBar scrollSaturation = new HScrollBar();
        private HScrollBar scrollBrightness = new HScrollBar();
        private int hue = 0;

        public int ControlID { get; set; }

        public ColorSelectControl()
        {
            Size = new Size(598, 53);
            buttonLeft.Text = "<";
            buttonLeft.Bounds = new Rectangle(0, 0, 30, 53);
            buttonLeft.Click += (sender, e) => setColorLeft();
            colorPanel.Bounds = new Rectangle(30, 0, 60, 53);
            buttonRight.Text = ">";
            buttonRight.Bounds = new Rectangle(90, 0, 30, 53);
            buttonRight.Click += (sender, e) => setColorRight();
            foreach (HScrollBar bar in new[] { scrollSaturation, scrollBrightness })
            {
                bar.Maximum = 100;
                // With LargeChange 1 a user can drag the bar all the way to 100, since a scroll
                // bar stops at Maximum minus LargeChange plus one.
                bar.LargeChange = 1;
                bar.Value = 100;
                bar.ValueChanged += (sender, e) => colorPanel.BackColor = SelectedColor;
            }
            scrollSaturation.Bounds = new Rectangle(125, 4, 470, 20);
            scrollBrightness.Bounds = new Rectangle(125, 29, 470, 20);
            Controls.AddRange(new Control[] { buttonLeft, colorPanel, buttonRight, scrollSaturation, scrollBrightness });
            colorPanel.BackColor = SelectedColor;
        }

        public Color SelectedColor
        {
            get
            {
                double value = scrollBrightness.Value / 100.0;
                double chroma = value * scrollSaturation.Value / 100.0;
                // Example: hue 90 at full saturation and brightness gives chroma 1 and second 1 −
                // |1.5 − 1| = 0.5. Sector 1 then yields 0.5, 1, 0, which channel turns into 128,
                // 255, 0.
                double second = chroma * (1 - Math.Abs(hue / 60.0 % 2 - 1));
                double[] rgb;
                switch (hue / 60)
                {
                    case 0: rgb = new[] { chroma, second, 0 }; break;
                    case 1: rgb = new[] { second, chroma, 0 }; break;
                    case 2: rgb = new[] { 0, chroma, second }; break;
                    case 3: rgb = new[] { 0, second, chroma }; break;
                    case 4: rgb = new[] { second, 0, chroma }; break;
                    default: rgb = new[] { chroma, 0, second }; break;
                }
                Func<double, int> channel = c => (int)Math.Round((c + value - chroma) * 255);
                return Color.FromArgb(channel(rgb[0]), channel(rgb[1]), channel(rgb[2]));
            }
            set
            {
                int max = Math.Max(value.R, Math.Max(value.G, value.B));
                int min = Math.Min(value.R, Math.Min(value.G, value.B));
                // Hue is set before the bars so that their ValueChanged repaints already use it,
                // and % 360 folds a hue that rounds up to 360 back to 0.
                hue = (int)Math.Round(value.GetHue()) % 360;
                // Black has max 0 and gets saturation 0 rather than a division by zero.
                scrollSaturation.Value = max == 0 ? 0 : (int)Math.Round(100.0 * (max - min) / max);
                scrollBrightness.Value = (int)Math.Round(100.0 * max / 255);
                // This repaint is needed when neither bar value changed, because then no
                // ValueChanged repaint happens.
                colorPanel.BackColor = SelectedColor;
            }
        }

        public ArrowButton getButtonLeft()
        {
            return buttonLeft;
        }

        public HScrollBar getScrollSaturation()
        {
            return scrollSaturation;
        }

        public HScrollBar getScrollBrightness()
        {
            return scrollBrightness;
        }

        public void setColorLeft()
        {
            stepHue(-HUE_STEP);
        }

        public void setColorRight()
        {
            stepHue(HUE_STEP);
        }

        public void setScrollSaturationLeft()
        {
            step(scrollSaturation, -SCROLL_STEP);
        }

        public void setScrollSaturationRight()
        {
            step(scrollSaturation, SCROLL_STEP);
        }

        public void setScrollBrightnessLeft()
        {
            step(scrollBrightness, -SCROLL_STEP);
        }

        public void setScrollBrightnessRight()
        {
            step(scrollBrightness, SCROLL_STEP);
        }

        private void stepHue(int change)
        {
            // Adding 360 keeps the operand non-negative, since C# % keeps the dividend's sign: 0 −
            // 10 gives 350, not −10.
            hue = (hue + 360 + change) % 360;
            colorPanel.BackColor = SelectedColor;
        }

        private static void step(HScrollBar bar, int change)
        {
            // Clamping keeps Value inside the bar's range, where ScrollBar would throw: 98 + 5
            // gives 100.
            bar.Value = Math.Max(bar.Minimum, Math.Min(bar.Maximum, bar.Value + change));
        }
    }
}
