using System.Collections.Generic;

namespace Wii_splash
{
    /// <summary>
    /// Anything that can be painted: its colour points keyed by position.
    /// </summary>
    interface PaintObject
    {
        IDictionary<KVector, ColorPoint> GetColorPoints();
    }
}
