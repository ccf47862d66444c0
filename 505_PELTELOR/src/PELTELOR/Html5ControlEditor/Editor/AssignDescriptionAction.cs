/*
 * Action that sets the control's description, tied to the Description position of the general
 * editor, with new and old value and caret positions passed to the base class.
 */
namespace PELTELOR.Html5ControlEditor.Editor
{
    internal class AssignDescriptionAction : AssignGeneralSimpleValueAction<string>
    {
        internal AssignDescriptionAction(Html5ControlGeneralController controller, string newValue, string oldValue,
            int iSelectionStartNew, int iSelectionStartOld) :
            base(controller, GeneralEditorPosition.Description, newValue, oldValue, iSelectionStartNew, iSelectionStartOld)
        {
        }

        protected override void Assign(ElreVia.VisualElemRepository.Html5Controls.IHtml5ControlDataModel model, string value)
        {
            model.Description = value;
        }
    }
}
