/*
 * Action that sets the control's image, tied to the Image position of the general editor, with new
 * and old value and caret positions passed to the base class.
 */
namespace PELTELOR.Html5ControlEditor.Editor
{
    internal class AssignImageAction : AssignGeneralSimpleValueAction<string>
    {
        internal AssignImageAction(Html5ControlGeneralController controller, string newValue, string oldValue,
            int iSelectionStartNew, int iSelectionStartOld) :
            base(controller, GeneralEditorPosition.Image, newValue, oldValue, iSelectionStartNew, iSelectionStartOld)
        {
        }

        protected override void Assign(ElreVia.VisualElemRepository.Html5Controls.IHtml5ControlDataModel model, string value)
        {
            // The value is stored as given, without checks.
            model.Image = value;
        }
    }
}
