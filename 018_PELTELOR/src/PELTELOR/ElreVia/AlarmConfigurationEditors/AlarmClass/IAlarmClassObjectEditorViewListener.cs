/*
 * Declares the two callback contracts between the alarm class editor's model and its view.
 * IAlarmClassObjectEditorModelListener is what the model calls to push state into the view:
 * intellisense setup, field values, focus, error, enabled and visibility states, and the table
 * models to display. The function block change action, for example, calls
 * FunctionblockInstanceChanged, AdditionalParameterStructureChanged and then SetTableModel after
 * an undo or redo. IAlarmClassObjectEditorViewListener carries the other direction, passing user
 * edits, selections and input assistant requests from the view to the model.
 */
using System;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass
{
    internal interface IAlarmClassObjectEditorModelListener : IAlarmObjectEditorModelListener
    {
        /// <summary>
        /// The variable notifiable gets separate input assistant category arrays for its left and
        /// right values, while the call notifiable below gets a single array.
        /// </summary>
        void InitializeIntellisenseVariableNotifiable(int iProjectHandle, 
                                        Guid applObjectGuid, 
                                        IInputAssistantCategory[] inputAssistantCategoriesLValue, 
                                        IInputAssistantCategory[] inputAssistantCategoriesRValue,
                                        IInputAssistantCategory[] intellisenseCategories);

        void InitializeIntellisenseCallNotifiable(int iProjectHandle,
                                        Guid applObjectGuid, 
                                        IInputAssistantCategory[] inputAssistantCategories,
                                        IInputAssistantCategory[] intellisenseCategories);

        /// <summary>
        /// The priority is a byte, so values range from 0 to 255.
        /// </summary>
        void PriorityChanged(byte byPriority);
        void ArchivingChanged(bool bArchiving);

        void SetFocus(EditorPosition position);
        void FocusCell(int iRow, int iCol);

        void SetAcknowledgeMethods(AcknowledgeMethod[] acknowledgeMethods);
        void AcknowledgeMethodChanged(AcknowledgeMethod acknowledgeMethod);
        void AcknowledgeSeparatelyChanged(bool bAcknowledgeSeparately);

        /// <summary>
        /// SetTableModel has three overloads, chosen at compile time by the table model type
        /// passed: notification, display options or additional parameter structure.
        /// </summary>
        void SetTableModel(AlarmNotificationTreeTableModel tableModel);

        void SelectAll();

        void SetTableModel(DisplayOptionsTreeTableModel tableModel);

        void BeginUpdate(AlarmNotificationTreeTableModel tableModel);
        void EndUpdate(AlarmNotificationTreeTableModel tableModel);

        void ActivateDetailView(SubObject detailView, IAlarmNotifiable alarmNotifiable);

        void ShowWaitCursor(bool bWaitCursor);

        void ReAlarmTimeChanged(string value);
        void AutoResetDigitalAlarmsChanged(bool bAutoResetDigitalAlarms);
        void AckInsteadOfConfirmChanged(bool bAckInsteadOfConfirm);
        /// <summary>
        /// A separate entry from AckInsteadOfConfirmChanged, taking the same bool, so the view can
        /// tell a change coming from an undo action apart from a direct one.
        /// </summary>
        void AckInsteadOfConfirmChangedFromUndoAction(bool bAckInsteadOfConfirm);

        /// <summary>
        /// The new modifier hides the base listener's SetError with the same signature; a call made
        /// through the base interface type reaches the base member, not this one.
        /// </summary>
        new void SetError(EditorPosition position, string errorTextOrNull);

        void SetEnabledState(EditorPosition position, bool enabled);

        void SetVisibilityState(EditorPosition position, bool visible);

        void LValueChanged(string stLValue);
        void RValueChanged(string stRValue);
        void MessageChanged(string stMessage);
        void ExecutableChanged(string stExecutable);
        void ParametersChanged(string stParameters);
        void FunctionblockInstanceChanged(string stFunctionblockInstance);
        void AdditionalParameterStructureChanged(string stStructure);
        void SetTableModel(AdditionalParameterStructureTreeTableModel tableModel);
        /// <summary>
        /// Takes only a message string, unlike SetError, which also names an editor position.
        /// </summary>
        void SetAdditionalParameterStructureError(string stErrorMsg);
    }

    internal interface IAlarmClassObjectEditorViewListener : IAlarmObjectEditorViewListener
    {
        void PriorityChanged(byte byPriority);
        void ArchivingChanged(bool bArchiving);

        /// <summary>
        /// On the view side the acknowledge method change also carries whether it came from the
        /// acknowledge instead of confirm option and that option's value.
        /// </summary>
        void AcknowledgeMethodChanged(AcknowledgeMethod acknowledgeMethod, bool bFromAckInsteadOfConfirm, bool bAckInsteadOfConfirm);
        void AcknowledgeSeparatelyChanged(bool bAcknowledgeSeparately);

        /// <summary>
        /// The selection is passed as an int array; the model interface has a matching
        /// SelectedNotificationActionsChanged taking the same array.
        /// </summary>
        void SelectedNotificationActionsChanged(int[] selection);

        void ReAlarmTimeChanged(string content);
        void AutoResetDigitalAlarmsChanged(bool bAutoResetDigitalAlarms);
        void AckInsteadOfConfirmChanged(bool bAckInsteadOfConfirm);

        void LValueChanged(string stLValue);
        void RValueChanged(string stRValue);
        void MessageChanged(string stMessage);
        void ExecutableChanged(string stExecutable);
        void ParametersChanged(string stParameters);
        /// <summary>
        /// The IWin32Window parameter lets the model parent any dialog it shows on the view's
        /// window.
        /// </summary>
        void SelectExecutable(IWin32Window owner);
        void FunctionblockInstanceChanged(string stFunctionblockInstance);
        void FunctionblockInstanceLaunchInputAssistant();
    }
}
