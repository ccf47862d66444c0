/*
 * Entry point for tests: shows the variable usage page, returning a bool, and hands out both
 * test-support interfaces.
 */
namespace PELTELOR.ElreVia.TaskConfigEditor.VariableUsage.TestAutomation {

    public interface IVariableUsageTestAutomationSupport {

        bool EnsureVariableUsagePageVisible();

        IVariableUsageProcessingLogicTestAutomationSupport GetProcessingLogicTestAutomationSupport();

        IVariableUsagePresentationLayerTestAutomationSupport GetPresentationLayerTestAutomationSupport();
    }
}
