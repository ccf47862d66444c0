// Written from its callers in this part: the motion GUI's names, declared by no part.
namespace Lanrovel.Motion.Gui.PropertyControl.Properties
{
    /// <summary>
    /// The name of the parameters property control.
    /// </summary>
    internal static class ParametersPropertyStrings
    {
        internal const string PROPERTY_CONTROL_NAME = "Parameter";
    }
}
