// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.PropertyControl
{
    /// <summary>
    /// A bound of the vertical scaling.
    /// </summary>
    public enum VerticalScalingParameter
    {
        UpperBound = 0,
        LowerBound = 1,

        // The names the property view (548) uses.
        UpperValue = UpperBound,
        LowerValue = LowerBound,
    }
}
