// Written from its callers in this part: the motion GUI's names, declared by no part.
namespace Lanrovel.Motion.Gui.PropertyControl.Properties
{
    /// <summary>
    /// The value the coordinates show before a segment sets them.
    /// </summary>
    internal static class CoordinatesPropertyGlobals
    {
        internal const string DefaultValue = "0";
    }
}
