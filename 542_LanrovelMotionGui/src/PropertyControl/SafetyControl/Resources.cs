// Written from its callers in this part: the motion GUI's names, declared by no part.
namespace Lanrovel.Motion.Gui.PropertyControl.SafetyControl.Properties
{
    /// <summary>
    /// The names the point table control gives its events.
    /// </summary>
    internal static class Resources
    {
        internal const string ToolStripPointTable = "ToolStripPointTable";

        internal const string ExportButtonHandler = "ExportButtonHandler";

        internal const string LanrovelResetNameIncremental = "ResetNameIncremental";

        internal const string PointTableExportPath = "PointTableExportPath";

        internal const string OneToOneButtonClickHandler = "OneToOneButtonClickHandler";
    }
}
