/*
 * Edits a folder path cell as text, or through a FolderBrowserDialog opened by a "..." button.
 * BeginEdit lays out a panel with a TextBox (child 0) and the button (child 1); AcceptEdit returns
 * the TextBox text. The button's Tag holds the node and column, so the click handler can end the
 * cell edit, show the dialog and write the chosen path to the model node on OK.
 */
using System;
using PELTELOR.ElreVia.PropertyView2;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
    public class FolderTreeTableViewEditor : PELTELOR.ElreVia.PropertyView2.ITreeTableViewEditor
    {
        #region Members

        readonly string _stDescription;
        readonly bool _bAllowNewFolder;

        #endregion

        #region CTor (s)

        /// <summary>
        /// The description must not be null; it becomes the dialog's description text.
        /// </summary>
        public FolderTreeTableViewEditor(string stDescription, bool bAllowNewFolder)
        {
            if (stDescription == null) throw new ArgumentNullException("stDescription");
            _stDescription = stDescription;
            _bAllowNewFolder = bAllowNewFolder;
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

            Panel panel = new Panel();
            panel.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);

            Button button = new Button();
            button.FlatStyle = FlatStyle.System;
            button.Text = "...";
            // The cast truncates the font size before multiplying: 9.75 pt gives 9 * 3 = 27
            // pixels.
            button.Size = new System.Drawing.Size((int)view.Font.SizeInPoints * 3, panel.Height);
            // Panel bounds are set first, so the button and TextBox are laid out from the panel's
            // width and height.
            button.Location = new System.Drawing.Point(panel.Width - button.Width, 0);
            button.Font = view.Font;
            button.Tag = new NodeIndexCellData(node, nColumnIndex);
            button.Click += new System.EventHandler(OnButtonClick);
            TextBox textControl = new TextBox();

            textControl.AutoSize = false;
            textControl.BackColor = view.BackColor;
            textControl.BorderStyle = BorderStyle.FixedSingle;
            textControl.Size = new System.Drawing.Size(
                panel.Width - button.Width, panel.Height);
            textControl.Location = new System.Drawing.Point(
                0, 0);
            textControl.Font = view.Font;
            textControl.ForeColor = view.ForeColor;
            // The cell value must not be null, since ToString is called on it.
            textControl.Text = node.CellValues[nColumnIndex].ToString();
            textControl.TextAlign = view.Columns2[nColumnIndex].TextAlign;
            textControl.Tag = node.CellValues[nColumnIndex];

            // Without a starting character all text is selected; otherwise the caret is placed
            // after the first character.
            if (cImmediate == '\0')
                textControl.SelectAll();
            else
                textControl.Select(1, 0);

            // Child order matters: AcceptEdit reads the TextBox as Controls[0].
            panel.Controls.Add(textControl);
            panel.Controls.Add(button);

            return panel;
        }

        public object AcceptEdit(ITreeTableViewNode node,
                                 Control control)
        {
            // Returns the raw text with no check that the folder exists.
            return control.Controls[0].Text;
        }

        public bool OneClickEdit(ITreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }
        #endregion

        private void OnButtonClick(object sender, EventArgs e)
        {
            NodeIndexCellData data = ((Button)(sender)).Tag as NodeIndexCellData;

            if (data != null)
            {
                ITreeTableView view = data.Node.View;
                if (view == null) throw new ArgumentException("The node is not associated with a view.");
                ITreeTableNode modelNode = view.GetModelNode(data.Node);
                if (modelNode == null) throw new ArgumentException("The node is not associated to a model node.");

                FolderBrowserDialog folderDialog = new FolderBrowserDialog();
                // The dialog opens at the cell's current path.
                folderDialog.SelectedPath = data.Node.CellValues[data.ColumnIndex].ToString();
                folderDialog.Description = _stDescription;
                folderDialog.ShowNewFolderButton = _bAllowNewFolder;
                // Cell editing ends before the modal dialog shows, so an accepted path is written
                // through modelNode.SetValue instead of AcceptEdit.
                data.Node.EndEdit(data.ColumnIndex, true);

                if (folderDialog.ShowDialog(view) == DialogResult.OK)
                {
                    modelNode.SetValue(data.ColumnIndex, folderDialog.SelectedPath);
                }
            }
        }
    }
}
