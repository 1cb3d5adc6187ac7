using System.Windows.Forms;

namespace CustomUIControls
{
    /// <summary>
    /// A button that steps the hue of a color select control.
    /// </summary>
    public class ArrowButton : Button
    {
    }
}
