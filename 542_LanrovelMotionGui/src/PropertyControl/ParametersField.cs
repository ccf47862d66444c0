// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.PropertyControl
{
    /// <summary>
    /// A parameter of a segment's motion law.
    /// </summary>
    public enum ParametersField
    {
        LAMBDA = 0,
        SECTION = 1,

        // The names the property view (548) uses.
        Lambda = LAMBDA,
        Section = SECTION,
    }
}
