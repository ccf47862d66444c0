/*
 * Model-to-view callbacks for the trace configuration dialog, extended in two steps. Version 2
 * adds an edit action to node selection, and version 3 adds a name check for trace packets.
 */
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualElem.Trace
{
    interface ITraceConfigDialogModelListener
    {
        void SetEnabled(EditorPosition editorPosition, bool bEnable);
        void ShowErrorMessage(string stErrorMessage);
        void SetTableModel(TableModel.RecordSetTreeTableModel tableModel, TableModel.ITraceNode traceNode);
        void TraceNodeSelected(TableModel.ITraceNode selectedNode);
        void SetDialogUsable(bool bUsable);
        /// <summary>
        /// Given the last used path, returns the file name chosen for the export.
        /// </summary>
        string GetFilenameToExport(string stLastFilePath);
    }

    interface ITraceConfigDialogModelListener2 : ITraceConfigDialogModelListener
    {
        void TraceNodeSelected(TableModel.ITraceNode selectedNode, EditAction eEditAction);
    }

    interface ITraceConfigDialogModelListener3 : ITraceConfigDialogModelListener2
    {
        bool IsValidTracePacketName(string stName);
    }
}
