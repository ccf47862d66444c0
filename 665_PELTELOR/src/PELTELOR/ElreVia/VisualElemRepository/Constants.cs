/*
 * Holds one internal string constant, the HTML5 control extension file name.
 */
namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal sealed class Constants
    {
        internal const string HTML5_CONTROL_EXTENSION = "html5control.xml";
    }
}
