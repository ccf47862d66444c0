/*
 * Declares the calls the alarm group editor's view makes into its model. They report field edits,
 * selection, sorting and storage object or text list changes, and edits to observation expressions
 * and bounds. They also cover adding or removing latch variables and messages, and begin and end
 * calls around a bulk change.
 */
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup
{
    internal interface IAlarmGroupObjectEditorViewListener : IAlarmObjectEditorViewListener
    {
        void DeactivationChanged(string stDeactivation);
        
        void InstanceForAlarmDefinitionChanged(string stInstanceForAlarmDefinition);
        
        void TypeForAlarmDefinitionChanged(string stTypeForAlarmDefinition);

        void SelectedAlarmsChanged(int[] selection);
            
        void StorageObjectChanged(IAlarmStorageObject storageObject);

        void TextListChanged(ITextListAdapter textListAdapter);

        /// <summary>
        /// Each table has its own sorting callback, taking the column index to sort by.
        /// </summary>
        void SortingChanged(int iSortColumn);

        void SortingChangedInstanceAlarm(int iSortColumn);

        void UpdateAlarmInstanceTable();

        void ObservedExpressionChanged(ObservationType observationType, string stExpression);
        void CompareOperatorChanged(ObservationType observationType, OperatorAdapter operatorAdapter);
        void CompareExpressionChanged(ObservationType observationType, string stExpression);
        void HysteresisExpressionChanged(ObservationType observationType, string stExpression);

        void LowerBoundOperatorChanged(ObservationType observationType, OperatorAdapter operatorAdapter);
        void LowerBoundExpressionChanged(ObservationType observationType, string stExpression);
        void UpperBoundOperatorChanged(ObservationType observationType, OperatorAdapter operatorAdapter);
        void UpperBoundExpressionChanged(ObservationType observationType, string stExpression);

        void AddLatchVariable();
        /// <summary>
        /// Latch variables and messages are removed by the index of the selected entry.
        /// </summary>
        void RemoveLatchVariable(int iSelectedLatchVarIndex);

        void AddMessage();
        void RemoveMessage(int iSelectedMessageIndex);

        /// <summary>
        /// BeginBulkModification and EndBulkModification form a begin and end pair around a bulk
        /// change.
        /// </summary>
        void BeginBulkModification();
        void EndBulkModification();
    }
}
