/*
 * Builds a form around an export-objects model of the primary project, shown in a TreeTableView. A
 * click in a row's first 20 pixels toggles that row's check, and the Select and Deselect buttons
 * open menus that check or uncheck objects in bulk. Every path that changes checks ends in
 * UpdateControlStates, so OK stays disabled while no object is checked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.PLCopenXML.Properties;

namespace _3S.ElreVia.PLCopenXML
{
	/// <summary>
	/// The export command's choice of objects: the primary project's exportable objects in a tree, checked to be
	/// exported; select and deselect work on all objects or all of one type, as in the import dialog.
	/// </summary>
	internal class ExportDialog : Form
	{
		private readonly PLCopenXMLExportObjectsModel _model;
		private readonly TreeTableView _treeTableView = new TreeTableView();
		private readonly Button _selectButton = new Button();
		private readonly Button _deselectButton = new Button();
		private readonly Button _okButton = new Button();
		private readonly Button _cancelButton = new Button();

		public ExportDialog()
		{
			// The primary project's handle is read only once, here, so the dialog keeps showing
			// that project's objects.
			_model = new PLCopenXMLExportObjectsModel(APEnvironment.Engine.Projects.PrimaryProject.Handle);
			Text = Resources.ExportPLCopenXMLCommand_Name;
			ClientSize = new Size(420, 460);
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			ShowInTaskbar = false;

			_treeTableView.SetBounds(8, 8, 404, 404);
			_treeTableView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			_treeTableView.Model = _model;
			_treeTableView.MouseDown += OnTreeTableViewMouseDown;
			_selectButton.SetBounds(8, 424, 75, 25);
			_selectButton.Text = "Select";
			_selectButton.Click += (sender, e) => ShowTypeMenu(_selectButton, true);
			_deselectButton.SetBounds(88, 424, 75, 25);
			_deselectButton.Text = "Deselect";
			_deselectButton.Click += (sender, e) => ShowTypeMenu(_deselectButton, false);
			_okButton.SetBounds(256, 424, 75, 25);
			_okButton.Text = "OK";
			// With DialogResult set, a click on OK or Cancel closes the form with that result, and
			// no handler is needed.
			_okButton.DialogResult = DialogResult.OK;
			_cancelButton.SetBounds(337, 424, 75, 25);
			_cancelButton.Text = "Cancel";
			_cancelButton.DialogResult = DialogResult.Cancel;
			// All four buttons anchor to the bottom. OK and Cancel also anchor to the right, and
			// Select and Deselect to the left, so a resized form keeps each pair at its corner.
			foreach (Button button in new[] { _selectButton, _deselectButton, _okButton, _cancelButton })
				button.Anchor = AnchorStyles.Bottom | (button == _okButton || button == _cancelButton ? AnchorStyles.Right : AnchorStyles.Left);
			Controls.AddRange(new Control[] { _treeTableView, _selectButton, _deselectButton, _okButton, _cancelButton });
			AcceptButton = _okButton;
			CancelButton = _cancelButton;

			// The tree is expanded, and the OK state is set from the model's initial checks, once
			// at the end of construction.
			_treeTableView.ExpandAll();
			UpdateControlStates();
		}

		/// <summary>All exportable objects of the tree; the checked ones are marked for export.</summary>
		internal IEnumerable<IPLCopenXMLExportObject> GetAllObjects()
		{
			return _model.GetAllObjects();
		}

		private void UpdateControlStates()
		{
			_okButton.Enabled = _model.GetCheckedObjects().Count > 0;
		}

		private void OnTreeTableViewMouseDown(object sender, MouseEventArgs e)
		{
			// As in the import dialog, the first 20 pixels of a row are its check box.
			TreeTableViewNode tableNode = _treeTableView.GetNodeAt(e.X, e.Y);
			// The cast makes clicks on rows whose model node is not an AbstractExportObjectNode do
			// nothing.
			AbstractExportObjectNode node = _treeTableView.GetModelNode(tableNode) as AbstractExportObjectNode;
			if (node != null)
			{
				Rectangle bounds = tableNode.GetBounds(0, CellBoundsPortion.Entire);
				// Example: for a row whose cell starts at x = 0, a click at x = 15 toggles the
				// check and a click at x = 25 does not.
				if (new Rectangle(bounds.X, bounds.Y, 20, bounds.Height).Contains(e.X, e.Y))
				{
					node.Checked = !node.Checked;
					UpdateControlStates();
				}
			}
		}

		private void ShowTypeMenu(Button button, bool bCheck)
		{
			ContextMenuStrip menu = new ContextMenuStrip();
			// The all-types item passes null as the type to the model's SetCheck.
			menu.Items.Add(Resources.AllObjectTypes).Click += (sender, e) => SetCheck(null, bCheck);
			menu.Items.Add("-");
			foreach (string objectType in _model.GetAllObjectTypes())
			{
				// Empty type names get no menu item. Each lambda captures its own objectType,
				// because a foreach variable is fresh in every iteration.
				if (!string.IsNullOrEmpty(objectType))
					menu.Items.Add(string.Format(Resources.AllOfObjectType, objectType)).Click += (sender, e) => SetCheck(objectType, bCheck);
			}
			// The menu opens just below the clicked button.
			menu.Show(button, new Point(0, button.Height));
		}

		private void SetCheck(string stObjectType, bool bCheck)
		{
			// BeginUpdate and EndUpdate bracket the bulk change, and the finally block makes
			// EndUpdate run even if the model throws.
			_treeTableView.BeginUpdate();
			try
			{
				_model.SetCheck(stObjectType, bCheck);
			}
			finally
			{
				_treeTableView.EndUpdate();
			}
			// The OK state is checked again once the view has been released.
			UpdateControlStates();
		}
	}
}
