/*
 * Plain text-box cell editor that flags a property name already used by a sibling property node.
 * BeginEdit records the model node, validates and subscribes to TextChanged, and AcceptEdit clears
 * the node and unsubscribes. Siblings are the children of the node's parent, or the top-level
 * children of the model sentinel when the node has no parent.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    internal class TextBoxWithErrorProviderTreeTableViewEditor : TextBoxTreeTableViewEditor
    {
        private readonly InputAssistantErrorProviderHelper _errorProviderHelper;
        protected PropertyNode _node;

        internal TextBoxWithErrorProviderTreeTableViewEditor(ErrorProviderPositionConfiguration errorProvider)
        {
            _errorProviderHelper = new InputAssistantErrorProviderHelper(errorProvider);
        }

        public override object AcceptEdit(TreeTableViewNode node, Control control)
        {
            var tb = control as TextBox;
            if (tb != null)
            {
                // Clearing the node makes any later UpdateErrors call return early.
                _node = null;
                tb.TextChanged -= OnTextChanged;
            }

            return base.AcceptEdit(node, control);
        }

        public override Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            // If the base editor returns something other than a TextBox, no validation is set up
            // and that result is returned as null.
            TextBox tb = base.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete) as TextBox;
            if (tb != null)
            {
                _node = node.View.GetModelNode(node) as PropertyNode;
                _errorProviderHelper.SetControl(tb);

                UpdateErrors(tb);
                tb.TextChanged += OnTextChanged;
            }

            return tb;
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            var tb = sender as TextBox;
            if (tb != null)
                UpdateErrors(tb);
        }

        /// <summary>
        /// Lazy iterator. The top-level branch reads the sentinel through _node, which is the same
        /// node as n in the only call.
        /// </summary>
        private System.Collections.Generic.IEnumerable<ITreeTableNode> FindSiblings(PropertyNode n)
        {
            if (n.Parent == null)
            {
                for (int i = 0; i < _node.Model.Sentinel.ChildCount; ++i)
                    yield return (_node.Model.Sentinel.GetChild(i));
            }
            else
                for (int i = 0; i < n.Parent.ChildCount; ++i)
                    yield return (n.Parent.GetChild(i));
        }

        private void UpdateErrors(TextBox tb)
        {
            if (tb == null || _node == null)
                return;

            _errorProviderHelper.SetControl(tb);
            var siblings = FindSiblings(_node).OfType<PropertyNode>();
            // The edited node is excluded by Id, because its DataEntry still holds the old name.
            // The match is exact and case-sensitive. Example: typing "Height" while a sibling is
            // already named "Height" shows the not-unique error.
            bool bDuplicate = siblings.Any(n => n.Id != _node.Id && n.DataEntry.Name == tb.Text);

            if (bDuplicate)
                _errorProviderHelper.UpdateErrorText(String.Format(Strings.ConfigError_PropertyNameNotUnique, tb.Text));
            else
                _errorProviderHelper.UpdateErrorText(String.Empty);
        }
    }
}
