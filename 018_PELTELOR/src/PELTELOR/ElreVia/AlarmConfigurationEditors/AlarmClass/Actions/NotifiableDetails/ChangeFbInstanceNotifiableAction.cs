/*
 * Records and applies an undoable change of the function block instance on a call notification
 * action. The constructor keeps the new instance name, additional parameter structure and
 * component assignments from its arguments. It reads the old values from the notification action
 * at the given row of the alarm class being modified. Undo and Redo both go through the private
 * SetFbInstance, which writes one set of values into both the tree node's action and the modified
 * object's action. It then refreshes the notification table, informs the editor listener and
 * reloads the parameter structure table.
 */
using System;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.Notifiable;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.NotifiableDetails
{
    internal sealed class ChangeFbInstanceNotifiableAction : AbstractAlarmNotificationTreeTableNodeAction, IUndoableAction
    {
        private string _stOldFbInstance;
        private string _stOldAdditionalParameterStructure;
        private IStructureComponentAssignment[] _oldStructureComponents;
        private string _stNewFbInstance;
        private string _stNewAdditionalParameterStructure;
        private IStructureComponentAssignment[] _newStructureComponents;

        internal ChangeFbInstanceNotifiableAction(AlarmNotificationTreeTableNode node, int iRow, string stFbInstance, string stNewAdditionalParameterStructure, IStructureComponentAssignment[] newStructureComponents,
            IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener)
          : base(node, iRow, 0, stFbInstance, alarmClassObjectModel, alarmClassObjectEditorModelListener)
        {
            // The row index addresses the modified alarm class object's notification action list,
            // so iRow must be a valid index there or the indexer fails before any field is set.
            IAlarmNotificationAction notificationAction = ((IAlarmClassObject)alarmClassObjectModel.AlarmClassObjectToModify).NotificationActions[iRow];
            _stNewFbInstance = stFbInstance;
            _stNewAdditionalParameterStructure = stNewAdditionalParameterStructure;
            _newStructureComponents = newStructureComponents;

            // The undo flag is set here only for a call notifiable; for any other executable the
            // old fields stay null and SetFbInstance skips all its work.
            if (notificationAction.Executable is ICallNotifiable)
            {
                _bUndoRedoPossible = true;

                ICallNotifiable executable = (ICallNotifiable)notificationAction.Executable;
                _stOldFbInstance = executable.FunctionblockInstance;
                _stOldAdditionalParameterStructure = executable.AdditionalParameterStructure;
                // With no component array, _oldStructureComponents stays null, and Undo then
                // writes null back as the component list.
                if (executable.StructureComponents != null)
                {
                    int nComponentCount = executable.StructureComponents.Length;
                    _oldStructureComponents = new IStructureComponentAssignment[nComponentCount];
                    for (int i = 0; i < nComponentCount; i++)
                    {
                        // Each element is cast to ICloneable and its Clone result is stored, while
                        // the new components are kept exactly as passed; an element not
                        // implementing ICloneable makes this cast throw InvalidCastException.
                        _oldStructureComponents[i] = (IStructureComponentAssignment)((ICloneable)executable.StructureComponents[i]).Clone();
                    }
                }
            }

        }

        public string Description
        {
            get
            {
                // Fills the resource format with the old name first and the new name second; when
                // the constructor found no call notifiable, the old name is null and String.Format
                // renders it as empty text.
                return String.Format(AlarmConfigurationEditors.Strings.ChangeFunctionblockAction_Description, _stOldFbInstance, _stNewFbInstance);
            }
        }

        public object Undo()
        {
            return SetFbInstance(_stOldFbInstance, _stOldAdditionalParameterStructure, _oldStructureComponents);
        }

        public object Redo()
        {
            return SetFbInstance(_stNewFbInstance, _stNewAdditionalParameterStructure, _newStructureComponents);
        }

        /// <summary>
        /// Returns EditorPosition.Structure even when the flag is false and nothing was written, so
        /// the caller always gets the same focus target.
        /// </summary>
        private EditorPosition SetFbInstance(string stFbInstance, string stAdditionalParameterStructure, IStructureComponentAssignment[] structureComponents)
        {
            if (_bUndoRedoPossible)
            {
                IAlarmNotificationAction notificationAction1 = _node.AlarmNotificationAction;
                // The node's action and the row's action in the modified object are fetched
                // separately and both updated, so the table node and the object model show the
                // same values after undo or redo.
                IAlarmNotificationAction notificationAction2 = ((IAlarmClassObject)_alarmClassObjectModel.AlarmClassObjectToModify).NotificationActions[_iRow];

                SetFbInstance(notificationAction1.Executable, stFbInstance, stAdditionalParameterStructure, structureComponents);
                SetFbInstance(notificationAction2.Executable, stFbInstance, stAdditionalParameterStructure, structureComponents);

                // The node is raised as changed only after both executables hold the new values;
                // then the listener gets the instance name, the structure name and, last, the
                // reloaded structure table model.
                _alarmClassObjectModel.AlarmNotificationTreeTableModel.RaiseChanged(_node);

                _alarmClassObjectEditorModelListener.FunctionblockInstanceChanged(stFbInstance);
                _alarmClassObjectEditorModelListener.AdditionalParameterStructureChanged(stAdditionalParameterStructure);
                _alarmClassObjectModel.AdditionalParameterStructureTreeTableModel.SetStructureComponentAssignments(structureComponents);
                _alarmClassObjectEditorModelListener.SetTableModel(_alarmClassObjectModel.AdditionalParameterStructureTreeTableModel);
            }
            return EditorPosition.Structure;
        }

        /// <summary>
        /// An executable that is not a call notifiable is left untouched without any error.
        /// </summary>
        private void SetFbInstance(IAlarmNotifiable alarmNotifiable, string stFbInstance, string stAdditionalParameterStructure, IStructureComponentAssignment[] structureComponents)
        {
            if (alarmNotifiable is ICallNotifiable)
            {
                ICallNotifiable callNotifiable = (ICallNotifiable)alarmNotifiable;
                callNotifiable.FunctionblockInstance = stFbInstance;
                callNotifiable.AdditionalParameterStructure = stAdditionalParameterStructure;
                callNotifiable.StructureComponents = structureComponents;
            }
        }
    }
}
