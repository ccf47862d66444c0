using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// The export command's choice of objects: the primary project's objects in a tree, checked to be exported; on OK
    /// the command exports the model's export objects.
    /// </summary>
    internal class IecXchangeExportDialog : Form
    {
        private readonly TreeTableView _treeTableView = new TreeTableView();
        private readonly Button _okButton = new Button();
        private readonly Button _cancelButton = new Button();

        public IecXchangeExportDialog()
        {
            Model = new ExportTTModel(APEnvironment.Engine.Projects.PrimaryProject.Handle);
            Text = Resources.ExportIecXchangeCommand_Name;
            ClientSize = new Size(420, 460);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            _treeTableView.SetBounds(8, 8, 404, 404);
            _treeTableView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _treeTableView.Model = Model;
            _okButton.SetBounds(256, 424, 75, 25);
            _okButton.Text = "OK";
            _okButton.DialogResult = DialogResult.OK;
            _cancelButton.SetBounds(337, 424, 75, 25);
            _cancelButton.Text = "Cancel";
            _cancelButton.DialogResult = DialogResult.Cancel;
            _okButton.Anchor = _cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Controls.AddRange(new Control[] { _treeTableView, _okButton, _cancelButton });
            AcceptButton = _okButton;
            CancelButton = _cancelButton;
            _treeTableView.ExpandAll();
        }

        /// <summary>The objects of the project, as the tree shows and checks them.</summary>
        internal ExportTTModel Model { get; }
    }
}
