/*
 * Action that sets the control's category, tied to the Category position of the general editor;
 * the base class receives the new and old value and a caret position for each.
 */
namespace PELTELOR.Html5ControlEditor.Editor
{
    internal class AssignCategoryAction : AssignGeneralSimpleValueAction<string>
    {
        internal AssignCategoryAction(Html5ControlGeneralController controller, string newValue, string oldValue,
                                      int iSelectionStartNew, int iSelectionStartOld) : 
            base(controller, GeneralEditorPosition.Category, newValue, oldValue, iSelectionStartNew, iSelectionStartOld)
        {
        }

        protected override void Assign(ElreVia.VisualElemRepository.Html5Controls.IHtml5ControlDataModel model, string value)
        {
            // The previous selection is captured before being overwritten; null becomes an empty
            // string so the key rename below always gets a non-null old key.
            string stOldSelection = model.Category.SelectedItem ?? string.Empty;
            model.Category.SelectedItem = value;

            // Checked after the new value is set: for a custom category the localization key is
            // renamed from old to new name, e.g. "Gauges" to "Meters".
            if (model.Category.IsCustomItem)
            {
                DataModel.UpdateLocalizationTableKey(stOldSelection, value);
            }
        }
    }
}
