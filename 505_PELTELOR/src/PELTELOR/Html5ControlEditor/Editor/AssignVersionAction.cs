/*
 * Action that sets the control's version, tied to the Version position of the general editor, with
 * new and old value and caret positions passed to the base class.
 */
namespace PELTELOR.Html5ControlEditor.Editor
{
    internal class AssignVersionAction : AssignGeneralSimpleValueAction<string>
    {
        internal AssignVersionAction(Html5ControlGeneralController controller, string newValue, string oldValue,
            int iSelectionStartNew, int iSelectionStartOld) :
            base(controller, GeneralEditorPosition.Version, newValue, oldValue, iSelectionStartNew, iSelectionStartOld)
        {
        }

        protected override void Assign(ElreVia.VisualElemRepository.Html5Controls.IHtml5ControlDataModel model, string value)
        {
            // The version is stored as text through VersionString; nothing is parsed here.
            model.VersionString = value;
        }
    }
}
