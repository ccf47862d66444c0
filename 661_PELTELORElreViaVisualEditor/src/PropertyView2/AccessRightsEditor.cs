using System;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualEditor.PropertyViewCommon;

namespace PELTELOR.ElreVia.VisualEditor.PropertyView2
{
	/// <summary>
	/// The editor for a treeview column with access rights
	/// </summary>
	public class AccessRightsEditor : ITreeTableViewEditor
	{
        /// <summary>
        /// Handed to InputForAccessRightsDialog on every edit.
        /// </summary>
        Guid _parentGuid;

        /// <summary>
        /// Constructor
        /// </summary>
		public AccessRightsEditor(Guid ParentGuid)
		{
            _parentGuid = ParentGuid;
		}

		#region ITreeTableViewEditor Members

        /// <summary>
        /// Nothing is done because AcceptEdit is not used
        /// </summary>
        /// <param name="node">Node</param>
        /// <param name="control">Control</param>
        /// <returns></returns>
        public object AcceptEdit(ITreeTableViewNode node, Control control)
		{
			return null;
		}
		
        /// <summary>
        /// Begin editing the node
        /// </summary>
        /// <returns></returns>
        public Control BeginEdit(ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
            // Check, whether node is in a view
            ITreeTableView view = node.View;
            if (view == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }
            
            // For pushing the Spin buttons after the dialog was closed
            NodeIndexCellData nicd = new NodeIndexCellData(node,nColumnIndex); 
            
            // preset only if dialog is OK
            InputForAccessRightsDialog dlgAR = new InputForAccessRightsDialog((ArrayList)node.CellValues[nColumnIndex],_parentGuid,true);

            // The cell value must be an ArrayList or null, or the cast above throws.
            ArrayList dialogEntries = dlgAR.GetEntriesForPropertyDialog();

            // if there is no user management configured, no access rights are possible
            if (!dlgAR.NoUserMgmtConfigured)
            {
                // With no user management configured, no dialog opens and the cell keeps its
                // value.
                AccessRightsDialog dlg = new AccessRightsDialog(dialogEntries, dlgAR.ShowErrorProvider, OptionsHelperAccessRights.UseGroupHierarchy);

                // Test, if model node is available
                ITreeTableNode modelNode = view.GetModelNode(nicd.Node);
                // The inline edit is ended before the modal dialog opens. The result is then
                // written straight to the model node, not through an editing control.
                if (modelNode == null)
                {
                    throw new ArgumentException("The node is not associated to a model node.");
                }
                // End edit at spin buttons 
                nicd.Node.EndEdit(nicd.ColumnIndex, true);
                // show dialog
                if (dlg.ShowDialog(view) == DialogResult.OK)
                {
                    // Set node's value
                    if (!dlg.SetNodeToDefault())
                    {
                        // SetNodeToDefault stores an empty list instead of the chosen groups.
                        modelNode.SetValue(nicd.ColumnIndex, dlg.GroupsAndRights);
                    }
                    else
                    {
                        modelNode.SetValue(nicd.ColumnIndex, new ArrayList());
                    }
                }
            }          
		    // Always null, because the value is already written to the model node and no inline
		    // control is shown.
		    return null;
		}
    


        /// <summary>
        /// Returns always true
        /// </summary>
        public bool OneClickEdit(ITreeTableViewNode node, int nColumnIndex)
		{
			// The dialog opens on a single click.
			return true;
		}
		
		#endregion
	}
}
