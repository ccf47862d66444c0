/*
 * Shows one component of a structure assignment as a four-column table row: lvalue, type,
 * mandatory flag and rvalue. Only the rvalue cell can be edited, and only when the component's
 * type passes the same support check that the type column uses to flag problems. Edits are not
 * written to the assignment here. SetValue looks up the node's row through the owning model's
 * sentinel and passes row, column and value to the model's change notification, whose handlers
 * apply the edit.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.UndoManager;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels
{
    //ITreeTableNode implementation
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "Several nodes of the underlying tree table model store a reference to an instance of this type. Thus the node is not the only node responsible for the underlying object as it is suggested by the suffix standard.")]
    internal sealed class AdditionalParameterStructureTreeTableNode : AlarmObjectTreeTableNode, ITreeTableNode
    {
        /// <summary>
        /// The assignment whose members the columns display; it is never replaced after
        /// construction.
        /// </summary>
        private IStructureComponentAssignment _structureComponentAssignment;
        /// <summary>
        /// GetIndex and SetValue both dereference this field, so the model passed in must not be
        /// null.
        /// </summary>
        private AdditionalParameterStructureTreeTableModel _owningModel;

        internal AdditionalParameterStructureTreeTableNode(IStructureComponentAssignment structureComponentAssignment, AdditionalParameterStructureTreeTableModel owningModel)
        {
            _structureComponentAssignment = structureComponentAssignment;
            _owningModel = owningModel;
        }

        internal IStructureComponentAssignment StructureComponentAssignment
        {
            get
            {
                return _structureComponentAssignment;
            }
        }

        #region ITreeTableNode Members

        /// <param name="node">the node whose index to get</param>
        /// <returns>the index of {@code node} among the children of the model's sentinel; -1 if it is not one of them</returns>
        public int GetIndex(ITreeTableNode node)
        {
            // Rows are root nodes of the owning model, so the index is taken from the model's
            // sentinel rather than from this node.
            return _owningModel.Sentinel.GetIndex(node);
        }

        /// <param name="nColumnIndex">the column index whose data to retrieve</param>
        /// <returns>contents of the column</returns>
        public object GetValue(int nColumnIndex)
        {
            // A column index outside the four known columns yields an empty string.
            object retVal = String.Empty;
            switch (nColumnIndex)
            {
                case AdditionalParameterStructureTreeTableModel.COLIDX_LVALUE:
                    retVal = _structureComponentAssignment.LValue;
                    break;
                case AdditionalParameterStructureTreeTableModel.COLIDX_TYPE:
                    retVal = _structureComponentAssignment.Type;
                    break;
                case AdditionalParameterStructureTreeTableModel.COLIDX_MANDATORY:
                    retVal = _structureComponentAssignment.Mandatory;
                    break;
                case AdditionalParameterStructureTreeTableModel.COLIDX_RVALUE:
                    retVal = _structureComponentAssignment.RValue;
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Uses StructureComponentTypeTreeTableViewRenderer.IsSupportedType, so a row whose type
        /// cell is flagged as unsupported also refuses edits to its rvalue.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            //Only rvalue can be edited
            if (AdditionalParameterStructureTreeTableModel.COLIDX_RVALUE != nColumnIndex)
            {
                return false;
            }

            //It is only possible to edit the rvalues of structure components of supported types
            return AlarmConfigurationEditors.AlarmClass.TableModels.Renderer.StructureComponentTypeTreeTableViewRenderer.IsSupportedType(_structureComponentAssignment.Type);
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // If this node is not among the sentinel's children, the row index passed on is -1.
            int iRow = GetIndex(this);
            _owningModel.RaiseAdditionalParameterStructureChanged(this, iRow, nColumnIndex, value);
        }

        #endregion

    }
}
