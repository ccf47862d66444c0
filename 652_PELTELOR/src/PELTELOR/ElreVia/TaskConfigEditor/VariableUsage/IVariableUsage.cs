/*
 * Pairs two listener directions for the variable usage editor. The view listener receives user
 * requests and inherits the filter and sort calls from the processing-logic test interface, so
 * tests use the view's entry points. The model listener pushes content back: context menu, table
 * model, filter display, and per-control visibility and enabling.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.TaskConfigEditor.VariableUsage.TestAutomation;

namespace PELTELOR.ElreVia.TaskConfigEditor.VariableUsage {

    public interface IVariableUsageViewListener : IVariableUsageProcessingLogicTestAutomationSupport {

        void DetermineVariableUsage(Guid gdApplication);

        void NodeSelectionChanged(IEnumerable<VariableUsageNode> nodes);

        void Copy();

        void ShowCrossReferences();
    }

    /// <summary>
    /// With no access modifier this interface is internal to its assembly.
    /// </summary>
    interface IVariableUsageModelListener {

        void CreateContextMenu(IEnumerable<TaskContextMenuDescription> taskContextMenuDescriptions);

        void SetTableModel(VariableUsageModel tableModel);

        void SetVisible(EEditorPosition eEditorPosition, bool bVisible);

        void SetEnabled(EEditorPosition eEditorPosition, bool bEnable);

        void ShowFilterVariableUsedInMultipleTasks(bool bFilterActive);

        void ShowFilterVariableWrittenInMultipleTasks(bool bFilterActive);

        void ShowTextualFilter(String stTextualFilter);
    }

    /// <summary>
    /// Undefined is the first member, so it is the value of default(EEditorPosition).
    /// </summary>
    public enum EEditorPosition {
        Undefined,
        IncompleteHint,
        ShowCrossReferences,
        Copy
    }
}
