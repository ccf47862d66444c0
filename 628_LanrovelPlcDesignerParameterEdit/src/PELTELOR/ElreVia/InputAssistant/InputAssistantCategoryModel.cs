/*
 * Builds a single-column tree-table model whose root nodes are the input assistant categories of a
 * target. A category that implements IInputAssistantCategory2 is first asked whether it is empty
 * for the scope's project handle and object GUID, and it is dropped if so. Each kept category
 * becomes one root node and one Categories entry, both in the order the target returns them.
 */
namespace PELTELOR.ElreVia.InputAssistant {
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Controls.Controls;

    class InputAssistantCategoryModel : DefaultTreeTableModel {
        public List<IInputAssistantCategory> Categories => _alCategories;

        private List<IInputAssistantCategory> _alCategories = new List<IInputAssistantCategory>();

        public InputAssistantCategoryModel(IInputAssistantTarget target, InputAssistantScope assistantScope) {
            if(target == null) throw new ArgumentNullException(nameof(target));

            // Column 0 is the only column, and it is the only index that
            // InputAssistantCategoryNode accepts.
            AddColumn(string.Empty, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

            IInputAssistantCategory[] aCats = target.GetInputAssistantCategories();
            if(aCats != null) {
                foreach(IInputAssistantCategory category in aCats) {
                    if( category is IInputAssistantCategory2) {
                        // Built-in categories receive the scope before IsEmpty is called on them.
                        if (category is IBuidInInputAssistantCategory) {
                            ((IBuidInInputAssistantCategory)category).AssistantScope = assistantScope;
                        }
                        // Categories without IInputAssistantCategory2 skip this test and are
                        // always kept.
                        if ((category as IInputAssistantCategory2).IsEmpty(assistantScope.ProjectHandle, assistantScope.ObjectGuid)) {
                            continue;
                        }
                    }

                    InputAssistantCategoryNode node = new InputAssistantCategoryNode(category);
                    AddRootNode(node);
                    _alCategories.Add(category);
                    
                }
            }
        }
    }
}
