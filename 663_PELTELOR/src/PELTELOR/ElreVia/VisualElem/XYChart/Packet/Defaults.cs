// Written from its caller (no part holds it): the starting values of a new XY chart packet that differ from the
// enums' zero values; the packet starts with a drawn background.
namespace PELTELOR.ElreVia.VisualElem.XYChart.Packet
{
    internal static class Defaults
    {
        internal const EXYBackgroundType BackgroundType = EXYBackgroundType.DrawBackground;
    }
}
