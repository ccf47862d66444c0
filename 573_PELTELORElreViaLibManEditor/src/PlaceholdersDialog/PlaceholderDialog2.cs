/*
 * A modal dialog that lists placeholders in a tree table and passes user actions to a
 * PlaceholderController, for which it serves as model listener. Initialize must be called with a
 * consumer before the dialog is used. SetTableModel and SetEnabled are the entry points through
 * which the dialog receives its model and button state. Column clicks sort the table, model
 * changes readjust column widths, and OK takes its dialog result from the controller.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor.PlaceholdersDialog
{
	public class PlaceholderDialog2 : System.Windows.Forms.Form, IPlaceholderModelListener
	{
		private readonly IPlaceholderViewListener _viewListener;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.Button _cancelButton;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _treeTableView;
		private System.Windows.Forms.ToolStrip _toolStrip;
		private System.Windows.Forms.ToolStripButton _btnUpdateToNewest;

		public PlaceholderDialog2()
		{
			InitializeComponent();

			_treeTableView.ColumnClick += OnTreeTableView_ColumnClick;

			// The controller is created after InitializeComponent, so every control exists when it
			// receives the dialog.
			_viewListener = new PlaceholderController(this);
		}

		internal void Initialize(IPlaceholderDialogConsumer placeholderDialogConsumer)
		{
			if (placeholderDialogConsumer == null)
			{
				throw new System.ArgumentNullException(nameof(placeholderDialogConsumer));
			}

			// bCached false asks for an uncached libman object.
			ILibManObject5 libManObject5 = placeholderDialogConsumer.GetLibManObject(bCached: false);
			Debug.Assert(libManObject5 != null);

			_viewListener.Initialize(libManObject5, placeholderDialogConsumer);
		}

		private void OnUpdateButtonClick(object sender, System.EventArgs e)
		{
			try
			{
				// The wait cursor is restored in finally, even if the update throws.
				this.Cursor = Cursors.WaitCursor;
				_viewListener.UpdateUnresolvedUnboundPlaceholder();
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void OnModelChanged(object sender, TreeTableModelEventArgs e)
		{
			UpdateColumnWidths();
		}



		private void OnOkButtonClick(object sender, System.EventArgs e)
		{
			// ApplyChanges chooses the result, overriding the button's default OK. A result of
			// None keeps the form open.
			_viewListener.ApplyChanges(out DialogResult eDialogResult);
			DialogResult = eDialogResult;
		}

		private void OnTreeTableViewMouseDown(object sender, MouseEventArgs e)
		{
			// The context menu is prepared on mouse down and shown on mouse up.
			ContextMenuBuilder.Instance.PrepareShowContextMenu(_treeTableView, e);
		}

		private void OnTreeTableViewMouseUp(object sender, MouseEventArgs e)
		{
			ContextMenuBuilder.Instance.ShowContextMenu(this, _treeTableView, e);
		}

		private void OnTreeTableView_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			SortableTreeTableModel.Sort(sender as TreeTableView, e.Column);
		}

		private void UpdateColumnWidths()
		{
			// Columns are adjusted from the last one to the first.
			for (int i = _treeTableView.Columns.Count - 1; 0 <= i; --i)
			{
				_treeTableView.AdjustColumnWidth(i, true);
			}
		}

		/// <summary>
		/// 		 Sets the model of the TreeTable
		/// </summary>
		public void SetTableModel(PlaceholderModel2 tableModel)
		{
			// Subscribing before the model is assigned means later model changes also readjust
			// column widths.
			tableModel.Changed += OnModelChanged;

			_treeTableView.Model = tableModel;

			// If the table has rows, the first one is selected and focused.
			if (0 < _treeTableView.Nodes.Count)
			{
				_treeTableView.Nodes[0].Selected = true;
				_treeTableView.Nodes[0].Focus(0);
			}

			tableModel.SetTreeTableView(_treeTableView);

			UpdateColumnWidths();
		}



		public void SetEnabled(EEditorPosition eEditorPosition, bool bEnable)
		{
			// Only the Update position is handled; any other position is ignored.
			if (EEditorPosition.Update == eEditorPosition)
				_btnUpdateToNewest.Enabled = bEnable;
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlaceholderDialog2));
			this._okButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._toolStrip = new System.Windows.Forms.ToolStrip();
			this._btnUpdateToNewest = new System.Windows.Forms.ToolStripButton();
			this._toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// _okButton
			// 
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._okButton.Name = "_okButton";
			this._okButton.UseVisualStyleBackColor = true;
			this._okButton.Click += new System.EventHandler(this.OnOkButtonClick);
			// 
			// _cancelButton
			// 
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// _treeTableView
			// 
			this._treeTableView.AllowColumnReorder = false;
			resources.ApplyResources(this._treeTableView, "_treeTableView");
			this._treeTableView.AutoRestoreSelection = false;
			this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._treeTableView.DoNotShrinkColumnsAutomatically = false;
			this._treeTableView.ForceFocusOnClick = false;
			this._treeTableView.GridLines = false;
			this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this._treeTableView.HideSelection = false;
			this._treeTableView.ImmediateEdit = false;
			this._treeTableView.Indent = 20;
			this._treeTableView.KeepColumnWidthsAdjusted = false;
			this._treeTableView.Model = null;
			this._treeTableView.MultiSelect = true;
			this._treeTableView.Name = "_treeTableView";
			this._treeTableView.NoSearchStrings = false;
			this._treeTableView.OnlyWhenFocused = false;
			this._treeTableView.OpenEditOnDblClk = true;
			this._treeTableView.ReadOnly = false;
			this._treeTableView.Scrollable = true;
			this._treeTableView.ShowLines = false;
			this._treeTableView.ShowPlusMinus = false;
			this._treeTableView.ShowRootLines = false;
			this._treeTableView.ToggleOnDblClk = false;
			this._treeTableView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnTreeTableViewMouseDown);
			this._treeTableView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnTreeTableViewMouseUp);
			// 
			// _toolStrip
			// 
			this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btnUpdateToNewest});
			resources.ApplyResources(this._toolStrip, "_toolStrip");
			this._toolStrip.Name = "_toolStrip";
			// 
			// _btnUpdateToNewest
			// 
			resources.ApplyResources(this._btnUpdateToNewest, "_btnUpdateToNewest");
			this._btnUpdateToNewest.Name = "_btnUpdateToNewest";
			this._btnUpdateToNewest.Click += new System.EventHandler(this.OnUpdateButtonClick);
			// 
			// PlaceholderDialog2
			// 
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._toolStrip);
			this.Controls.Add(this._treeTableView);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._cancelButton);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PlaceholderDialog2";
			this.ShowInTaskbar = false;
			this._toolStrip.ResumeLayout(false);
			this._toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion


	}

}
