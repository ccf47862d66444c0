/*
 * Declares the callbacks the alarm group editor's model makes to update its view. They cover
 * intellisense setup per observation kind, changes to deactivation, instance and type fields,
 * focus, and the alarm and instance alarm table models. They also cover text list and storage
 * object choices, the wait cursor and a user input callback. Further callbacks set operator lists
 * and report expression changes for expression and area observations.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.IECTextEditor;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup
{
    internal interface IAlarmGroupObjectEditorModelListener : IAlarmObjectEditorModelListener
    {
        /// <summary>
        /// The five intellisense initializers share one parameter list and differ only in which
        /// observation or field they prepare.
        /// </summary>
        void InitializeIntellisenseDeactivationAlarmGroup(int iProjectHandle, Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategories, IInputAssistantCategory[] intellisenseCategories);
        void InitializeIntellisenseDigitalObservation(int iProjectHandle, Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategories, IInputAssistantCategory[] intellisenseCategories);
        void InitializeIntellisenseNumericObservation(int iProjectHandle, Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategories, IInputAssistantCategory[] intellisenseCategories);
        void InitializeIntellisenseAnyTypeObservation(int iProjectHandle, Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategories, IInputAssistantCategory[] intellisenseCategories);
        void InitializeIntellisenseUserdefType(int iProjectHandle, Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategories, IInputAssistantCategory[] intellisenseCategories);

        void DeactivationChanged(string stDeactivation);

        void InstanceForAlarmDefinitionChanged(string stInstanceForAlarmDefinition);

        void TypeForAlarmDefinitionChanged(string stTypeForAlarmDefinition);
        
        void SetFocus(EditorPosition position);
        void FocusCell(int iRow, int iCol);

        void SetTableModel(AlarmTreeTableModel tableModel);

        void SetInstanceAlarmsTableModel(AlarmInstanceTreeTableModel tableModel);

        /// <summary>
        /// The one property here lets the model ask the view whether the instance alarm table is
        /// shown.
        /// </summary>
        bool InstanceAlarmTableIsVisible
        {
            get;
        }

        void SelectAll();

        /// <summary>
        /// SubObject here resolves to this namespace's observation type enum, not the alarm class
        /// editor's enum of the same name.
        /// </summary>
        void ActivateDetailView(SubObject detailView, IObservationType observationType);

        /// <summary>
        /// The plural form supplies the list to choose from and the singular form the current
        /// choice.
        /// </summary>
        void SetTextListNames(ITextListAdapter[] textListAdapter);
        void SetTextListName(ITextListAdapter textListAdapter);

        void BeginUpdate(AlarmTreeTableModel tableModel);
        void EndUpdate(AlarmTreeTableModel tableModel);

        void SetStorageObjects(IAlarmStorageObject[] storageObjects);
        void StorageObjectChanged(IAlarmStorageObject storageObject);
        /// <summary>
        /// Reports a missing storage object with a ready-made message rather than a storage object
        /// value.
        /// </summary>
        void StorageObjectNotFound(string stErrMsg);
        void ShowWaitCursor(bool bWaitCursor);

        void SetUserInputCallback(UserInputCallback callback);

        // observed expression
        void SetSupportedOperators(IExpressionObservation expressionObservation, OperatorAdapter[] operatorAdapter);
        /// <summary>
        /// Each change callback names the ObservationType whose field changed, so one view can
        /// serve several observations.
        /// </summary>
        void ObservedExpressionChanged(ObservationType observationType, string stExpression);
        void CompareOperatorChanged(ObservationType observationType, OperatorAdapter operatorAdapter);
        void CompareExpressionChanged(ObservationType observationType, string stExpression);
        void HysteresisExpressionChanged(ObservationType observationType, string stExpression);

        // observation type area
        void SetSupportedOperators(IAreaObservation areaObservation, OperatorAdapter[] lowerBoundsOperators, OperatorAdapter[] upperBoundsOperators);
        /// <summary>
        /// Lower and upper bounds each get an operator and an expression callback, matching the two
        /// operator arrays passed to the area overload of SetSupportedOperators.
        /// </summary>
        void LowerBoundOperatorChanged(ObservationType observationType, OperatorAdapter operatorAdapter);
        void LowerBoundExpressionChanged(ObservationType observationType, string stExpression);
        void UpperBoundOperatorChanged(ObservationType observationType, OperatorAdapter operatorAdapter);
        void UpperBoundExpressionChanged(ObservationType observationType, string stExpression);
    }
}
