/*
 * Lets tests read back the view's state: control state per EEditorPosition and cell text by row
 * and column.
 */
namespace PELTELOR.ElreVia.TaskConfigEditor.VariableUsage.TestAutomation {

    public interface IVariableUsagePresentationLayerTestAutomationSupport {

        bool IsEnabled(EEditorPosition eEditorPosition);

        bool IsVisible(EEditorPosition eEditorPosition);

        int GetRowCount();

        int GetColumnCount();

        string GetCellValue(int nRow, int nCol);
    }
}
