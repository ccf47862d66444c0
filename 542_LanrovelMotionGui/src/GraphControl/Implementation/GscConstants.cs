// Written from its callers in this part: the motion GUI's values, declared by no part.
namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    using System.Drawing;

    /// <summary>
    /// The sizes the curves are drawn with, and the curve type drawn with two wheels.
    /// </summary>
    internal static class GscConstants
    {
        internal static readonly Size ControlPointHighlightSize = new Size(8, 8);

        internal const float ObseteteProfileWidth = 6f;

        internal const string TwoWheelCurve = "TwoWheelCurve";
    }
}
