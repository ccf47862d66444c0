/*
 * Text-box input-assistant editor for variable type cells. It offers only standard types,
 * structured types and declaration keywords, and validates the entered text as a variable type.
 * The same category list feeds both the assistant and the intellisense callback.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    internal class InputAssistantVariableTypesTextBoxTreeTableViewEditor : InputAssistantTextBoxTreeTableViewEditor
    {
        internal InputAssistantVariableTypesTextBoxTreeTableViewEditor(int nProjectHandle, Guid objectGuid, bool bAllowConstants, ErrorProviderPositionConfiguration errorProvider)
            : base(nProjectHandle, objectGuid, bAllowConstants, errorProvider)
        {
        }

        /// <summary>
        /// Takes the first category of each common list. Keyword items are fetched once per call
        /// and wrapped in a TypesInputAssistentCategory named "Keywords", which returns those fixed
        /// items.
        /// </summary>
        public override IInputAssistantCategory[] GetCategories()
        {
            IStandardTypesInputAssistantCategory[] standardTypes = CommonInputAssistantCategories.GetStandardTypesCategories();
            IStructuredTypesInputAssistantCategory[] complexTypes = CommonInputAssistantCategories.GetStructeredTypesCategories();

            var init = (IInputAssistantCategory)CommonInputAssistantCategories.GetDeclarationKeywordsCategories()[0];
            IInputAssistantItem[] keywordItems = init.GetItems(false, ProjectHandle, GuidObject);

            IInputAssistantCategory[] categories = new IInputAssistantCategory[]
            {
                standardTypes[0],
                complexTypes[0],
                new TypesInputAssistentCategory("Keywords",keywordItems)
            };

            return categories;
        }

        /// <summary>
        /// Keywords are not added separately here because the third category already supplies them.
        /// </summary>
        protected override void GeneralIntellisenseCallbackHelper(string stAccessPath,
            out System.Drawing.Icon[] icons, out string[] texts, out string[] descriptions,
            out bool bIncludeKeywordsIfAppropriate)
        {
            bIncludeKeywordsIfAppropriate = false;

            IInputAssistantCategory[] categories = this.GetCategories();
            InputAssistantUtilities.GetIntellisenseCallbackHelperOutput(categories, ProjectHandle, GuidObject,
                                    out icons, out texts, out descriptions);
        }

        /// <summary>
        /// Returns without effect when no node is being edited or the node has no entry. Otherwise
        /// the checker validates the control's text as a variable type.
        /// </summary>
        protected override void UpdateErrors(Control control)
        { 
            if (control == null || _node == null)
                return;

            IHierarchicalPropertiesNodeBase entry = _node.Entry;

            if (entry == null)
                return;

            this._errorProviderHelper.SetControl(control);
            _errorProviderHelper.UpdateErrors(_nProjectHandle, _gdObject, control, entry, CheckTypes.VariableType);
        }
    }
}
