/*
 * Tree-table editor for text-list entries. It wraps the text-list-entry input assistant editor and
 * validates the edited entry with the hierarchical properties checker when editing starts and on
 * every text change.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    public class InputAssistantTextListEntryTreeTableViewEditor : InputAssistentTreeTableViewEditorBase
    {
        private readonly int _nProj;
        private Control _panel;
        private readonly Guid _gdObject;
        private PropertyNode _node;
        private int _nColumnIdx;

        internal InputAssistantTextListEntryTreeTableViewEditor(int nProj, Guid objectGuid, ErrorProviderPositionConfiguration errorProvider)
            : base(errorProvider)
        {
            IPropertyViewEditorFactory factory = APEnvironment.CreateInputAssistantTextListEntryEditorFactory();
            _assistantEditor = factory.CreatePropertyViewEditor(objectGuid);
            _nProj = nProj;
            _gdObject = objectGuid;
        }

        /// <summary>
        /// Passes no error provider configuration. SetControl therefore stores nothing and no
        /// message is ever shown, although the checker still runs.
        /// </summary>
        public InputAssistantTextListEntryTreeTableViewEditor(int nProj, Guid objectGuid)
            : this(nProj, objectGuid, null)
        {
        }

        /// <summary>
        /// Stores the panel, model node and column for the UpdateErrors call that the base class
        /// makes right after this method.
        /// </summary>
        protected override void OnBeginEdit(TextBox textBox, Control panel, TreeTableViewNode node, int nColumnIndex)
        {
            _panel = panel;
            _node = node.View.GetModelNode(node) as PropertyNode;
            _nColumnIdx = nColumnIndex;
        }

        protected override void UpdateErrors(TextBox tb)
        {
            // The panel is preferred over the text box as the control that receives the error icon
            // and whose text is checked.
            Control control = _panel ?? tb;
            if (control == null || _node == null)
                return;

            IHierarchicalPropertiesNodeBase entry = _node.Entry;

            if (entry == null)
                return;

            this._errorProviderHelper.SetControl(control);
            CheckTypes checkTypes = CheckTypes.Property;
            // Column 5 is checked as a variable type; every other column is checked as a property.
            if (_nColumnIdx == 5)
                checkTypes = CheckTypes.VariableType;

            _errorProviderHelper.UpdateErrors(_nProj, _gdObject, control, entry, checkTypes);

        }
    }
}
