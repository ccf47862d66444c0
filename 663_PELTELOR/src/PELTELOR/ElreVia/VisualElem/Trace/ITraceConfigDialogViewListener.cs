using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.VisualElem.Trend.Record;

namespace PELTELOR.ElreVia.VisualElem.Trace
{
    /// <summary>
    /// Interface that encapsulates all dialog controls (Record, Variable, Appearance, Advanced
    /// settings)
    /// </summary>
    interface ITraceConfigDialogViewListener
    {
        /// <summary>
        /// Initialize this dialog with both controls that are located on the "Common" tab and the
        /// Trace manager packet (Copy of the trace, that is modified by the dialog).
        /// It has to be called before the dialog will be showed!
        /// </summary>
        /// <param name="recordSettingsControlViewListener">Reference of the controls "Record"
        /// tab.</param>
        /// <param name="variableSettingsControlViewListener">Reference of the controls "variable"
        /// tab.</param>
        /// <param name="bModal">Indicates a modal dialog</param>
        void Initialize(Record.IRecordSettingsControlViewListener recordSettingsControlViewListener,
            Variable.IVariableSettingsControlViewListener variableSettingsControlViewListener,
            bool bModal);

        /// <summary>
        /// Get modified package
        /// </summary>
        ITraceMgrPacket SaveChanges();

        /// <summary>
        /// An item of the tree view has been selected.
        /// </summary>
        /// <param name="selectedNode">Selected node</param>
        /// <param name="iSelectedNodesCount">Count of selected nodes</param>
        void TraceNodeSelected(TableModel.ITraceNode selectedNode, int iSelectedNodesCount);

        /// <summary>
        /// Add a new variable to the tree on base of the clipboard content
        /// </summary>
        /// <param name="copiedVariableNode">A variable node from the clip board</param>
        void AddVariable(TableModel.VariableNode copiedVariableNode);

        /// <summary>
        /// Delete the currently selected variable.
        /// </summary>
        void DeleteVariable();

        /// <summary>
        /// Export the trace configuration to an external file.
        /// </summary>
        void ExportTraceConfiguration();

        /// <summary>
        /// If any variable is selected, it will be cut out.
        /// </summary>
        void CutVariable();

        /// <summary>
        /// If any variable is selected, it will be copied to the clipboard.
        /// </summary>
        void CopyVariable();

        /// <summary>
        /// If the clipboard contains a valid variable, it will be inserted into the tree on the selected position.
        /// </summary>
        void PasteVariable();

        /// <summary>
        /// Enables/Disables the different popup menu entries based on the current selection and the clipboard
        /// </summary>
        void EnablePopupMenuEntries();

        /// <summary>
        /// Catches the keys when the treetableview has the focus - delete variable, cut variable, copy variable, and paste variable
        /// </summary>
        /// <param name="keyCode">Code of the key</param>
        /// <param name="bControlPressed">Flag to indicate control key is pressed</param>
        void TreeTableViewKeyDown(Keys keyCode, bool bControlPressed);

        /// <summary>
        /// Gibt die Hilfeseite zu diesem Dialog als Web-Adresse zurück
        /// </summary>
        /// <returns>The help url</returns>    
        string GetOnlineHelpUrl();

        /// <summary>
        /// Sets the editor that owns this dialog.
        /// </summary>
        void SetOwningEditor(IEditor editor);

        /// <summary>
        /// Get modified package
        /// </summary>
        ITraceMgrPacket GetModifiedPackage();

        /// <summary>
        /// Called form Parent before the dialog is closed
        /// </summary>
        void BeforeClose();
    }

    /// <summary>
    /// Interface that encapsulates all dialog controls (Record, Variable, Appearance, Advanced
    /// settings)
    /// </summary>
    interface ITraceConfigDialogViewListener2 : ITraceConfigDialogViewListener
    {
        /// <summary>
        /// Same as the two-argument overload, plus the edit action that accompanies the selection.
        /// </summary>
        void TraceNodeSelected(TableModel.ITraceNode selectedNode, int iSelectedNodesCount, EditAction eEditAction);
    }

    /// <summary>
    /// Interface that encapsulates all dialog controls (Record, Variable, Appearance, Advanced
    /// settings)
    /// </summary>
    interface ITraceConfigDialogViewListener3 : ITraceConfigDialogViewListener2
    {

        /// <summary>
        /// Save the changes made to the TrendRecord, given by RecordlSettingsControl
        /// </summary>
        ITrendRecordingObject3 GetModifiedTrendRecord();
    }
}
