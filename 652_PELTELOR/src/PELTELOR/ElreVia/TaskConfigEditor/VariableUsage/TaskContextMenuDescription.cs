/*
 * Describes one task entry for the task-visibility context menu: its name, its position in the
 * task list and whether it is shown.
 */
namespace PELTELOR.ElreVia.TaskConfigEditor.VariableUsage
{
    using System.Diagnostics;

#pragma warning disable 1591

    [DebuggerDisplay("Task '{" + nameof(Name) + "}' at position {" + nameof(Index) + "}, visible: {" + nameof(Visible) + "}")]
    public class TaskContextMenuDescription
    {
        internal string Name { get; set; }

        internal int Index { get; set; }

        internal bool Visible { get; set; }
    }
}
