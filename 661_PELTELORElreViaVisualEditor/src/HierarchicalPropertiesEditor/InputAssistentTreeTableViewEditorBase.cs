/*
 * Adapts an input-assistant property view editor to the tree-table view's editor interface. The
 * inner text box is validated when editing begins and whenever its text changes. Derived classes
 * create _assistantEditor in their constructors and supply OnBeginEdit and UpdateErrors.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    public abstract class InputAssistentTreeTableViewEditorBase : InputAssistantBase, ITreeTableViewEditor
    {
        protected IPropertyViewEditor _assistantEditor;
        protected abstract void OnBeginEdit(TextBox textBox, System.Windows.Forms.Control panel, TreeTableViewNode node, int nColumnIndex);
        protected abstract void UpdateErrors(TextBox tb);

        protected InputAssistentTreeTableViewEditorBase(ErrorProviderPositionConfiguration errorProvider)
            : base(errorProvider) { }

        #region ITreeTableViewEditor Members

        /// <summary>
        /// Expects the first child of the returned control to be the text box; if it is not, no
        /// validation is wired. OnBeginEdit runs before the first UpdateErrors so the derived class
        /// has stored its context by then.
        /// </summary>
        public Control BeginEdit(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            Control control = _assistantEditor.BeginEdit(CreatePropertyViewNodeDescription(node, nColumnIndex),
                                                        nColumnIndex, cImmediate, ref bEditComplete);
            var tb = control.Controls[0] as TextBox;
            if (tb != null)
            {
                tb.TextChanged += OnTextChanged;
                OnBeginEdit(tb, control, node, nColumnIndex);
                UpdateErrors(tb);
            }
            return control;
        }

        /// <summary>
        /// Describes the cell by its current value, the view's font and colors, the cell bounds and
        /// the column alignment, so the assistant editor can overlay the cell.
        /// </summary>
        private IPropertyViewNodeDescription CreatePropertyViewNodeDescription(TreeTableViewNode node, int nColumnIndex)
        {
            TreeTableView view = node.View;
            System.Drawing.Rectangle cellBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Whole);
            HorizontalAlignment haHorizontal = view.Columns2[nColumnIndex].TextAlign;
            return new PropertyViewNodeDescription(node.CellValues[nColumnIndex], view.Font, cellBounds, view.ForeColor, view.BackColor, haHorizontal);
        }

        /// <summary>
        /// Unsubscribes the handler so a text box from an ended edit stops triggering validation,
        /// then lets the assistant editor produce the accepted value.
        /// </summary>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            var tb = control.Controls[0] as TextBox;
            if (tb != null)
                tb.TextChanged -= OnTextChanged;
            return _assistantEditor.AcceptEdit(null, control);
        }

        protected void OnTextChanged(object sender, EventArgs e)
        {
            var tb = sender as TextBox;
            if (tb != null)
                UpdateErrors(tb);
        }

        /// <summary>
        /// Delegates with no node and column 0, so the answer does not depend on the clicked cell.
        /// </summary>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return _assistantEditor.OneClickEdit(null, 0);
        }

        #endregion ITreeTableViewEditor Members
    }
}
