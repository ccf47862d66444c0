// The motion editor's shared names (Lanrovel.Motion.Common), which no part holds: written from
// the callers in the motion GUI (542).
namespace Lanrovel.Motion.Common
{
    public static class Constants
    {
        /// <summary>
        /// The name of the graph display's vertical scaling property in the parameter list.
        /// </summary>
        public const string ParameterListGUIGraphDisplayPropertyNameVerticalScaling = "VerticalScaling";
    }
}
