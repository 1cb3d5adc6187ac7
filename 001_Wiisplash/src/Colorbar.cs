/*
 * Shows the colour picker alone in a borderless window that stays off the taskbar and is sized to
 * the control. It exposes the chosen colour, and the control itself so other input can step it.
 */
using System.Drawing;
using System.Windows.Forms;
using CustomUIControls;

namespace Wii_splash
{
    /// <summary>
    /// Small borderless window holding the color select control that picks the splash color.
    /// </summary>
    public class Colorbar : Form
    {
        private ColorSelectControl colorSelectControl = new ColorSelectControl();

        public Colorbar()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            // Manual, so a Location set before showing is used.
            StartPosition = FormStartPosition.Manual;
            ClientSize = colorSelectControl.Size;
            Controls.Add(colorSelectControl);
        }

        public Color getColor()
        {
            return colorSelectControl.SelectedColor;
        }

        public ColorSelectControl getColorSelectControl()
        {
            return colorSelectControl;
        }
    }
}
