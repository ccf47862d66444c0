/*
 * Action that sets the name shown to users, tied to the DisplayName position of the general
 * editor, with new and old value and caret positions passed to the base class.
 */
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;

namespace PELTELOR.Html5ControlEditor.Editor
{
    internal class AssignDisplayNameAction : AssignGeneralSimpleValueAction<string>
    {
        internal AssignDisplayNameAction(Html5ControlGeneralController controller, string newValue, string oldValue,
            int iSelectionStartNew, int iSelectionStartOld) :
            base(controller, GeneralEditorPosition.DisplayName, newValue, oldValue, iSelectionStartNew, iSelectionStartOld)
        {
        }

        protected override void Assign(IHtml5ControlDataModel model, string value)
        {
            // Models implementing IHtml5ControlDataModel2 have their own DisplayName; for any
            // other model the value goes into Name instead.
            var model2 = model as IHtml5ControlDataModel2;
            if (model2 != null)
            {
                model2.DisplayName = value;
            }
            else
            {
                model.Name = value;
            }
        }
    }
}
