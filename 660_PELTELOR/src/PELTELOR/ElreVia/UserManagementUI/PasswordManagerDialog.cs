/*
 * Dialog that lists stored password-manager entries in a tree table. Left clicks on the last two
 * columns either reveal a password or delete an entry. A button opens ChangeMasterPasswordDialog.
 * Initialize must be called before the dialog is shown, because InitializeComponent leaves the
 * view's model null.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.UserManagementUI
{
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_struct_project_protection_storage.htm")]
	public class PasswordManagerDialog : Form
	{
		private PasswordManagerModel _model;
		private IContainer components;
		private Button _changeMasterPasswordButton;
		private Button _closeButton;
		private TreeTableView _treeTableView;

		public PasswordManagerDialog()
		{
			InitializeComponent();
		}

		public void Initialize(string masterPassword)
		{
			// The master password is passed unchanged to PasswordManagerModel, which reads every
			// entry up front.
			_model = new PasswordManagerModel(masterPassword);
			_treeTableView.Model = _model;
		}

		/// <summary>
		/// Only left clicks on an entry row act, and only while a password manager is available.
		/// Clicks on other columns are ignored.
		/// </summary>
		private void OnTreeTableViewMouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
				return;

			int nColumnIndex;
			TreeTableViewNode node = _treeTableView.GetNodeAt(e.X, e.Y, out nColumnIndex);
			if (node == null)
				return;

			PasswordManagerEntryNode modelNode = _treeTableView.GetModelNode(node) as PasswordManagerEntryNode;
			if (modelNode == null)
				return;

			if (APEnvironment.PasswordMgrOrNull == null)
				return;

			switch (nColumnIndex)
			{
				case PasswordManagerModel.COLIDX_REVEAL:
					modelNode.Reveal = !modelNode.Reveal;
					// Index -1 is passed with the node itself, so the view can locate the row to
					// repaint.
					_model.RaiseChanged(new TreeTableModelEventArgs(null, -1, modelNode));
					break;
				case PasswordManagerModel.COLIDX_DELETE:
					// The prompt defaults to Yes. The row is removed only if the password manager
					// reports that it removed the stored entry.
					if (APEnvironment.Engine.MessageService.Prompt(Strings.PromptRemovePasswordManagerEntry,
						PromptChoice.YesNo, PromptResult.Yes) == PromptResult.Yes)
					{
						if (APEnvironment.PasswordMgrOrNull.RemovePassword(modelNode.Subject, modelNode.UserName))
							_model.DeleteNode(modelNode);
					}
					break;
			}
		}

		private void OnChangeMasterPasswordButtonClick(object sender, EventArgs e)
		{
			new ChangeMasterPasswordDialog().ShowDialog(this);
		}

		/// <summary>
		/// Any column resize pins both button columns back to 32 pixels, so only the text columns
		/// keep a changed width.
		/// </summary>
		private void OnTreeTableViewColumnWidthChanged(object sender, EventArgs e)
		{
			_treeTableView.Columns[PasswordManagerModel.COLIDX_DELETE].Width = 32;
			_treeTableView.Columns[PasswordManagerModel.COLIDX_REVEAL].Width = 32;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(PasswordManagerDialog));
			this._changeMasterPasswordButton = new Button();
			this._closeButton = new Button();
			this._treeTableView = new TreeTableView();
			Label label1 = new Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			// 
			// _changeMasterPasswordButton
			// 
			resources.ApplyResources(this._changeMasterPasswordButton, "_changeMasterPasswordButton");
			this._changeMasterPasswordButton.Name = "_changeMasterPasswordButton";
			this._changeMasterPasswordButton.UseVisualStyleBackColor = true;
			this._changeMasterPasswordButton.Click += new EventHandler(this.OnChangeMasterPasswordButtonClick);
			// 
			// _closeButton
			// 
			resources.ApplyResources(this._closeButton, "_closeButton");
			this._closeButton.DialogResult = DialogResult.Cancel;
			this._closeButton.Name = "_closeButton";
			this._closeButton.UseVisualStyleBackColor = true;
			// 
			// _treeTableView
			// 
			resources.ApplyResources(this._treeTableView, "_treeTableView");
			this._treeTableView.BackColor = SystemColors.Window;
			this._treeTableView.BorderStyle = BorderStyle.Fixed3D;
			this._treeTableView.DoNotShrinkColumnsAutomatically = false;
			this._treeTableView.ForceFocusOnClick = false;
			this._treeTableView.GridLines = false;
			this._treeTableView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this._treeTableView.HideSelection = false;
			this._treeTableView.ImmediateEdit = false;
			this._treeTableView.Indent = 20;
			this._treeTableView.KeepColumnWidthsAdjusted = true;
			this._treeTableView.Model = null;
			this._treeTableView.MultiSelect = false;
			this._treeTableView.Name = "_treeTableView";
			this._treeTableView.OpenEditOnDblClk = false;
			this._treeTableView.ReadOnly = false;
			this._treeTableView.Scrollable = true;
			this._treeTableView.ShowLines = false;
			this._treeTableView.ShowPlusMinus = false;
			this._treeTableView.ShowRootLines = false;
			this._treeTableView.ColumnWidthChanged += new EventHandler(this.OnTreeTableViewColumnWidthChanged);
			this._treeTableView.MouseDown += new MouseEventHandler(this.OnTreeTableViewMouseDown);
			// 
			// PasswordManagerDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this._closeButton;
			this.Controls.Add(this._treeTableView);
			this.Controls.Add(label1);
			this.Controls.Add(this._closeButton);
			this.Controls.Add(this._changeMasterPasswordButton);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PasswordManagerDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
