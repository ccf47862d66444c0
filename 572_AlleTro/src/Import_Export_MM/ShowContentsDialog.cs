using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace AlleTro.Import_Export_MM
{
    /// <summary>
    /// Shows the contents of a machine module file read for import (its objects as a read-only tree) until it is
    /// closed. Declared by no part: written from the import dialog, which fills it with the file's entries, in the form
    /// of the object commands' (229) dialog of that name, on this tool's ShowContentsTreeTableModel.
    /// </summary>
    public class ShowContentsDialog : Form
    {
        private readonly TreeTableView _treeTableView = new TreeTableView();

        public ShowContentsDialog()
        {
            Button closeButton = new Button { Text = "Close", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            _treeTableView.Dock = DockStyle.Fill;
            _treeTableView.ReadOnly = true;
            _treeTableView.ShowLines = true;
            _treeTableView.ShowPlusMinus = true;
            _treeTableView.ShowRootLines = true;
            _treeTableView.HeaderStyle = ColumnHeaderStyle.None;
            Text = "Contents";
            ClientSize = new System.Drawing.Size(400, 400);
            Controls.Add(_treeTableView);
            Controls.Add(closeButton);
            CancelButton = closeButton;
        }

        internal void Initialize(int projectHandle, IEnumerable<CopyObject> entries)
        {
            _treeTableView.Model = new ShowContentsTreeTableModel(projectHandle, entries);
        }
    }
}
