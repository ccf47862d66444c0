/*
 * Edits a file path cell either as text or through an OpenFileDialog opened by a "..." button.
 * BeginEdit returns a panel whose first child is a TextBox with the current value and whose second
 * child is the button, and AcceptEdit returns that TextBox's text. The button carries the node and
 * column in its Tag. Its click handler ends the cell edit, shows the dialog with the stored filter
 * and title, and on OK writes the file name to the model node. A non-empty state Guid makes the
 * dialog restore saved state before it opens.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
    /// <summary>
    ///     tree table view cell editor for editing file paths
    /// </summary>
    public class FileTreeTableViewEditor : ITreeTableViewEditor
    {
        #region Members
        readonly string _filter;
        readonly string _title;
        /// <summary>
        /// Guid.Empty means no saved dialog state is restored before the dialog opens.
        /// </summary>
        private Guid _gdStateGuid = Guid.Empty;
        #endregion


        #region CTor (s)
        public FileTreeTableViewEditor(string filter, string title)
        {
            _filter = filter;
            _title = title;
        }


        /// <summary>
        /// Same as the two-argument constructor, plus a key under which FileDialogHelper restores
        /// and stores dialog state.
        /// </summary>
        public FileTreeTableViewEditor(string stFilter, string stTitle, Guid gdState)
                        : this(stFilter, stTitle)
        {
            _gdStateGuid = gdState;
        }
        #endregion


        #region ITreeTableViewEditor Members
        public Control BeginEdit(ITreeTableViewNode node,
                             int nColumnIndex,
                             char cImmediate,
                             ref bool bEditComplete)
        {
            if (node == null) throw new ArgumentNullException("node");

            ITreeTableView view = node.View;
            if (view == null) throw new ArgumentException("The node is not associated with a view.");

            NodeIndexCellData ndData = new NodeIndexCellData(node, nColumnIndex);

            // The cell value must not be null, since ToString is called on it for the TextBox
            // text.
            object value = node.CellValues[nColumnIndex];

            HorizontalAlignment ha = view.Columns2[nColumnIndex].TextAlign;

            Rectangle nodeBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);
            Panel panel = new Panel();
            TextBox textControl = new TextBox();
            Button button = new Button();

            panel.Bounds = nodeBounds;
            string stDialogButtonText = "...";
            // Button width is three times the font size in points, truncated; a 9 pt font gives 27
            // pixels at the right edge of the cell.
            int buttonWidth = (int)(view.Font.SizeInPoints * 3.0f);
            button.FlatStyle = FlatStyle.System;
            button.Text = stDialogButtonText;
            button.Size = new Size(buttonWidth, nodeBounds.Height);
            button.Location = new Point(nodeBounds.Width - buttonWidth, 0);
            button.Font = view.Font;
            button.Tag = ndData;
            button.Click += OnFileButtonClick;

            // The TextBox gets the remaining width to the left of the button.
            nodeBounds.Width -= buttonWidth;

            textControl.AutoSize = false;
            textControl.BackColor = view.BackColor;
            textControl.BorderStyle = BorderStyle.FixedSingle;
            textControl.Size = new Size(nodeBounds.Width, nodeBounds.Height);
            textControl.Location = Point.Empty;
            textControl.Font = view.Font;
            textControl.ForeColor = view.ForeColor;
            textControl.Text = value.ToString();
            textControl.TextAlign = ha;
            textControl.Tag = value;

            // Without a starting character the whole text is selected; otherwise the caret goes
            // after the first character, with nothing selected.
            if (cImmediate == '\0')
                textControl.SelectAll();
            else
                textControl.Select(1, 0);

            // The TextBox must be child 0, because AcceptEdit reads Controls[0].
            panel.Controls.Add(textControl);
            panel.Controls.Add(button);

            return panel;
        }

        private void OnFileButtonClick(object sender, EventArgs e)
        {
            NodeIndexCellData data = (sender as Button).Tag as NodeIndexCellData;
            if (data != null)
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Filter = _filter;
                dlg.Title = _title;
                ITreeTableView view = data.Node.View;
                if (view == null) throw new ArgumentException("The node is not associated with a view.");
                ITreeTableNode modelNode = view.GetModelNode(data.Node);
                if (modelNode == null) throw new ArgumentException("The node is not associated to a model node.");
                dlg.FileName = data.Node.CellValues[data.ColumnIndex].ToString();

                // The edit is ended before the modal dialog opens. The chosen path then reaches
                // the cell through modelNode.SetValue, not through AcceptEdit.
                data.Node.EndEdit(data.ColumnIndex, true);
                if (_gdStateGuid != Guid.Empty)
                {
                    FileDialogHelper.RestoreState(dlg, _gdStateGuid);
                }
                if (dlg.ShowDialog(view) == DialogResult.OK)
                {
                    // State is stored only when the user confirms with OK.
                    FileDialogHelper.StoreState(dlg, _gdStateGuid);
                    modelNode.SetValue(data.ColumnIndex, dlg.FileName);
                }
            }

        }

        public object AcceptEdit(ITreeTableViewNode node,
                                 Control control)
        {
            return control.Controls[0].Text;
        }

        public bool OneClickEdit(ITreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }
        #endregion
    }
}
