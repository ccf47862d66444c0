using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
    /// <summary>
    /// Edits through a modal dialog opened from BeginEdit and writes the result straight into the
    /// model node. It returns no control, so AcceptEdit is never given one and returns null.
    /// </summary>
    public class AccessRightsHotkeyEditor : ITreeTableViewEditor
    {
        private Guid _parentGuid;

        public AccessRightsHotkeyEditor()
        {

        }

        public AccessRightsHotkeyEditor(Guid ParentGuid)
        {
            _parentGuid = ParentGuid;
        }


        #region ITreeTableViewEditor Members

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            return null;
        }

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            TreeTableView view = node.View;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            NodeIndexCellData index = new NodeIndexCellData(node, nColumnIndex);
            if (index != null)
            {
                List<IVisuAccessRightHotkeyInfo> hotkeyInfo = new List<IVisuAccessRightHotkeyInfo>();

                // The cell must hold a list of IVisuAccessRightHotkeyInfo.
                hotkeyInfo = (List<IVisuAccessRightHotkeyInfo>)node.CellValues[nColumnIndex];

                IInputHelperAccessRightsDialog inputDlgAccRightsHelper = APEnvironment.CreateInputForAccessRightsDialog();
                inputDlgAccRightsHelper.InitializeForHotkeys(hotkeyInfo, _parentGuid, false);

                List<IVisuAccessRightHotkeyInfo> modifiedEntries = inputDlgAccRightsHelper.GetEntriesForHotkeyDialog();

                // Without a configured user management no dialog opens and the cell keeps its
                // value.
                if (!inputDlgAccRightsHelper.NoUserMgmtConfigured)
                {
                    IOptionHelperAccessRights optHelperForAllModifiedEntries = APEnvironment.CreateOptionsHelperAccessRights();
                    AccessRightsHotkeyDialog accDlg = new AccessRightsHotkeyDialog(modifiedEntries,
                        inputDlgAccRightsHelper.ShowErrorProvider,
                        optHelperForAllModifiedEntries.IsGroupHierarchyUsed);

                    ITreeTableNode modelNode = view.GetModelNode(index.Node);
                    if (modelNode == null)
                    {
                        throw new ArgumentException("The node is not associated to a model node.");
                    }
                    // The running edit is closed before the modal dialog opens; the new value is
                    // set on the model node rather than returned through AcceptEdit.
                    index.Node.EndEdit(index.ColumnIndex, true);

                    if (accDlg.ShowDialog(view) == DialogResult.OK)
                    {
                        // Resetting to default stores an empty list, which the renderer shows as
                        // the default text.
                        if (!accDlg.SetNodeToDefault())
                        {
                            // set new value at current cell:
                            modelNode.SetValue(index.ColumnIndex, accDlg.GroupsAndRights);
                        }
                        else
                        {
                            modelNode.SetValue(index.ColumnIndex,
                                new List<IVisuAccessRightHotkeyInfo>());
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Return true if the specified cell should be edited after only a single click.
        /// This function is called only if edit-sessions are started manually.
        /// </summary>
        /// <param name="node">The tree table view node.
        /// If null or if the node is not associated with a view, an exception is thrown.
        /// </param>
        /// <param name="nColumnIndex">Column index of the cell in question.</param>
        /// <returns>
        /// True if the cell value should be edited after only a single click, otherwise false.
        /// </returns>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            // A single click opens the dialog.
            return true;
        }
        #endregion
    }
}
