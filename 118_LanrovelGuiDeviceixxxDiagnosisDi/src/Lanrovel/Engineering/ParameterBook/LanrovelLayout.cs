// Written for the build: the named layouts the i5xx diagnosis pages' designers give ParameterControl.LanrovelLayout
// (namespace declared by no part). Each is a set of LanrovelLayoutOption bits, as the toolbox's named layouts (474): its name and unit beside the value.
using Lanrovel.Gui.ParameterToolbox;

namespace Lanrovel.Engineering.ParameterBook
{
    public static class LanrovelLayout
    {
        public const int COB = ControlLayout.DecimalRightUnitRight;
        public const int DEC = ControlLayout.DecimalRightUnitRight;
        public const int PSC = ControlLayout.DecimalRightUnitRight;
    }
}
