/*
 * Action that sets the control's name, tied to the Name position of the general editor, with new
 * and old value and caret positions passed to the base class.
 */
namespace PELTELOR.Html5ControlEditor.Editor
{
    internal class AssignNameAction : AssignGeneralSimpleValueAction<string>
    {
        internal AssignNameAction(Html5ControlGeneralController controller, string newValue, string oldValue,
            int iSelectionStartNew, int iSelectionStartOld) :
            base(controller, GeneralEditorPosition.Name, newValue, oldValue, iSelectionStartNew, iSelectionStartOld)
        {
        }

        protected override void Assign(ElreVia.VisualElemRepository.Html5Controls.IHtml5ControlDataModel model, string value)
        {
            // AssignDisplayNameAction also writes Name when the model lacks
            // IHtml5ControlDataModel2.
            model.Name = value;
        }
    }
}
