// Written from its callers in this part: the motion GUI's names, declared by no part.
namespace Lanrovel.Motion.Gui.PropertyControl
{
    /// <summary>
    /// The names of the commands a property control raises.
    /// </summary>
    internal static class UserCommand
    {
        internal const string ParameterTappetTracksChanged = "ParameterTappetTracksChanged";
    }
}
