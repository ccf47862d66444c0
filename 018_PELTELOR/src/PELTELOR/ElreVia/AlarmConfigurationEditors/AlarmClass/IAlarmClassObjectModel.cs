/*
 * Declares what the alarm class editor's model offers its actions and view: the alarm class object
 * being modified, its three tree table models, the current selection, parameter structure lookup,
 * undo execution, enable state updates per acknowledge method and error checking.
 */
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass
{
    internal interface IAlarmClassObjectModel
    {
        /// <summary>
        /// Typed as IAlarmClassObject3; the function block change action casts it to
        /// IAlarmClassObject to reach NotificationActions.
        /// </summary>
        IAlarmClassObject3 AlarmClassObjectToModify
        {
            get;
        }

        AlarmNotificationTreeTableModel AlarmNotificationTreeTableModel
        {
            get;
        }

        DisplayOptionsTreeTableModel DisplayOptionsTreeTableModel
        {
            get;
        }

        AdditionalParameterStructureTreeTableModel AdditionalParameterStructureTreeTableModel
        {
            get;
        }

        void SetTableModels(AlarmNotificationTreeTableModel alarmNotificationTreeTableModel, DisplayOptionsTreeTableModel displayOptionsTreeTableModel);

        void HandleAlarmNotifableChanged(IAlarmNotifiable alarmNotifiable);

        void SelectedNotificationActionsChanged(int[] selection);

        IAlarmNotifiable SelectedAlarmNotifiable
        {
            get;
        }

        /// <summary>
        /// Returns both the structure component assignments and the additional parameter structure
        /// name through out parameters, for the given call notifiable, instance name and row.
        /// </summary>
        void ShowParameterStructure(ICallNotifiable callNotifiable, string stFunctionblockInstance, int iRow, out IStructureComponentAssignment[] structureComponentAssignments, out string stAdditionalParameterStructure);

        /// <summary>
        /// Takes an IUndoableAction such as the function block change action, whose Undo and Redo
        /// return an editor position.
        /// </summary>
        void ExecuteUndoableAction(IUndoableAction undoableAction);

        void SetReAlarmEnabledState(AcknowledgeMethod method);
        void SetAutoResetDigitalAlarmsEnabledState(AcknowledgeMethod method);
        void SetAckInsteadOfConfirmEnabledState(AcknowledgeMethod method);

        void CheckErrors();
    }
}
