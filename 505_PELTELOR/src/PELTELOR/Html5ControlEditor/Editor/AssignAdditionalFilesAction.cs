/*
 * Action that sets the control's additional files list, tied to the AdditionalFiles position of
 * the general editor; the base class receives the new and old list and the caret position for
 * each.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;

namespace PELTELOR.Html5ControlEditor.Editor
{
    internal class AssignAdditionalFilesAction : AssignGeneralSimpleValueAction<List<string>>
    {
        public AssignAdditionalFilesAction(Html5ControlGeneralController controller, List<string> newValue,
            List<string> oldValue, int iSelectionStartNew, int iSelectionStartOld)
            : base(controller, GeneralEditorPosition.AdditionalFiles, newValue, oldValue, iSelectionStartNew, iSelectionStartOld)
        {
        }

        protected override void Assign(IHtml5ControlDataModel model, List<string> value)
        {
            // Replaces the whole list rather than merging entries.
            model.AdditionalFiles = value;
        }
    }
}
