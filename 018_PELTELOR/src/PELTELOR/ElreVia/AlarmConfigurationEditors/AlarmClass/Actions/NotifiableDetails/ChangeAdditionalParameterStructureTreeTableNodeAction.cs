/*
 * Handles an undoable change of the RValue of one structure component assignment inside a call
 * notifiable's additional parameter structure. The constructor takes the old RValue from the
 * node's assignment and accepts the new value only if it is a string. SetRValue writes the value
 * to the node's assignment and to the stored assignment. It finds the stored one by
 * notification-action row and component row, and skips whichever side is missing. It then raises a
 * change on the additional-parameter-structure tree-table model.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.NotifiableDetails
{
    internal sealed class ChangeAdditionalParameterStructureTreeTableNodeAction : AbstractAction, IUndoableAction
    {
        #region fields
        // fields
        private AdditionalParameterStructureTreeTableNode _node;
        /// <summary>
        /// Index of the component within the call notifiable's StructureComponents array.
        /// </summary>
        private int _iRow;
        /// <summary>
        /// Index of the notification action in the alarm class object whose executable holds the
        /// structure components.
        /// </summary>
        private int _iRowCallNotifiable;

        private string _stOldRValue;
        private string _stNewRValue;

        private bool _bUndoRedoPossible;
        private EditorPosition _editorPosition;
        #endregion fields


        internal ChangeAdditionalParameterStructureTreeTableNodeAction(AdditionalParameterStructureTreeTableNode node, int iRow, int iRowCallNotifiable, object value, IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener) : base(alarmClassObjectModel, alarmClassObjectEditorModelListener)
        {
            _node = node;
            _iRow = iRow;
            _iRowCallNotifiable = iRowCallNotifiable;

            _bUndoRedoPossible = false;
            // The position always points at the RVALUE column of the component row, whichever
            // value is written.
            _editorPosition = APEnvironment.EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.ADDITIONALPARAMETERSTRUCTURECOMPONENTS, iRow, (byte)AdditionalParameterStructureColEnum.RVALUE);
            // The old value comes from the node's assignment, not from the stored object, so the
            // node must already hold an assignment when the action is built.
            _stOldRValue = StructureComponentAssignmentInNode.RValue;
            // Unlike the bitmap action, null is not accepted here: only a string sets the flag, so
            // no edit can clear the value through this path.
            if ((value != null) && (value is String))
            {
                _stNewRValue = (String)value;
                _bUndoRedoPossible = true;
            }
        }

        /// <summary>
        /// Resolves the stored assignment fresh on every call, returning null when the executable
        /// is not an ICallNotifiable or the row is outside the components array.
        /// </summary>
        private IStructureComponentAssignment StructureComponentAssignmentToStore
        {
            get
            {
                IStructureComponentAssignment structureComponentAssignmentToStore = null;
                ICallNotifiable callNotifiable = _alarmClassObjectModel.AlarmClassObjectToModify.NotificationActions[_iRowCallNotifiable].Executable as ICallNotifiable;
                if (callNotifiable != null)
                {
                    IStructureComponentAssignment[] structureComponents = callNotifiable.StructureComponents;
                    // For example, with two components and _iRow 2 the check fails and null is
                    // returned instead of indexing past the end.
                    if ((structureComponents != null) && (_iRow < structureComponents.Length))
                    {
                        structureComponentAssignmentToStore = structureComponents[_iRow];
                    }
                }
                return structureComponentAssignmentToStore;
            }
        }

        private IStructureComponentAssignment StructureComponentAssignmentInNode
        {
            get
            {
                return _node.StructureComponentAssignment;
            }
        }

        #region interface IUndoableAction
        #region properties
        // properties
        public string Description
        {
            get
            {
                return String.Format(Strings.ChangeAdditionalParameterStructureComponentsAssignmentAction_Description, _stOldRValue, _stNewRValue);
            }
        }
        #endregion properties

        #region methods
        // methods
        public object Undo()
        {
            return SetRValue(_stOldRValue);
        }

        public object Redo()
        {
            return SetRValue(_stNewRValue);
        }
        #endregion methods
        #endregion interface IUndoableAction

        #region private methods
        // private methods
        private EditorPosition SetRValue(string stRValue)
        {
            if (_bUndoRedoPossible)
            {
                IStructureComponentAssignment structureComponentAssignmentInNode = StructureComponentAssignmentInNode;
                IStructureComponentAssignment structureComponentAssignmentToStore = StructureComponentAssignmentToStore;


                // Each side is updated only when present, so a missing stored assignment still
                // lets the node update and the change event fire.
                if (structureComponentAssignmentInNode != null)
                {
                    structureComponentAssignmentInNode.RValue = stRValue;
                }

                if (structureComponentAssignmentToStore != null)
                {
                    structureComponentAssignmentToStore.RValue = stRValue;
                }

                _alarmClassObjectModel.AdditionalParameterStructureTreeTableModel.RaiseChanged(_node);
            }
            return _editorPosition;
        }
        #endregion private methods
    }
}
