/*
 * Filter, task visibility and sort inputs to the variable usage logic. IVariableUsageViewListener
 * inherits this interface, so a test can call them as the view does.
 */
namespace PELTELOR.ElreVia.TaskConfigEditor.VariableUsage.TestAutomation {

    public interface IVariableUsageProcessingLogicTestAutomationSupport {

        void FilterVariableUsedInMultipleTasksChanged(bool bFilterActive);

        void FilterVariableWrittenInMultipleTasksChanged(bool bFilterActive);

        void TextualFilterChanged(string stTextualFilter);

        void TaskVisibilityChanged(int nTaskId, bool bVisible);

        void SortByColumn(int nWhichColumn);
    }
}
