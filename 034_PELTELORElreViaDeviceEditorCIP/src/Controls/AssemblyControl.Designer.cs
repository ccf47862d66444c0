using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Controls
{
	partial class AssemblyControl
	{
		private IContainer components = null;
		private GroupBox _gBAssembly;
		private ToolStrip _toolStrip;
		private ToolStripButton _btnAdd;
		private ToolStripButton _btnDelete;
		private ToolStripButton _btnMoveUp;
		private ToolStripButton _btnMoveDown;
		private TreeTableView _ttVParamNEntries;
		private ToolStripSeparator toolStripSeparator1;
		private ContextMenuStrip _contextMenuStrip;
		private ToolStripMenuItem _cutToolStripMenuItem;
		private ToolStripMenuItem _copyToolStripMenuItem;
		private ToolStripMenuItem _pasteToolStripMenuItem;
		private ToolStripMenuItem _addToolStripMenuItem;
		private ToolStripMenuItem _deleteToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripMenuItem _moveUpToolStripMenuItem;
		private ToolStripMenuItem _moveDownToolStripMenuItem;
		private ToolTip _toolTip;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(AssemblyControl));
			_gBAssembly = new GroupBox();
			_ttVParamNEntries = new TreeTableView();
			_contextMenuStrip = new ContextMenuStrip(components);
			_addToolStripMenuItem = new ToolStripMenuItem();
			_cutToolStripMenuItem = new ToolStripMenuItem();
			_copyToolStripMenuItem = new ToolStripMenuItem();
			_pasteToolStripMenuItem = new ToolStripMenuItem();
			_deleteToolStripMenuItem = new ToolStripMenuItem();
			toolStripSeparator2 = new ToolStripSeparator();
			_moveUpToolStripMenuItem = new ToolStripMenuItem();
			_moveDownToolStripMenuItem = new ToolStripMenuItem();
			_toolStrip = new ToolStrip();
			_btnAdd = new ToolStripButton();
			_btnDelete = new ToolStripButton();
			toolStripSeparator1 = new ToolStripSeparator();
			_btnMoveUp = new ToolStripButton();
			_btnMoveDown = new ToolStripButton();
			_toolTip = new ToolTip(components);
			_gBAssembly.SuspendLayout();
			_contextMenuStrip.SuspendLayout();
			_toolStrip.SuspendLayout();
			SuspendLayout();
			//
			// _gBAssembly
			//
			_gBAssembly.Controls.Add(_ttVParamNEntries);
			_gBAssembly.Controls.Add(_toolStrip);
			resources.ApplyResources(_gBAssembly, "_gBAssembly");
			_gBAssembly.Name = "_gBAssembly";
			_gBAssembly.TabStop = false;
			//
			// _ttVParamNEntries
			//
			_ttVParamNEntries.AllowColumnReorder = false;
			_ttVParamNEntries.AutoRestoreSelection = true;
			_ttVParamNEntries.BackColor = SystemColors.Window;
			_ttVParamNEntries.BorderStyle = BorderStyle.Fixed3D;
			_ttVParamNEntries.ContextMenuStrip = _contextMenuStrip;
			resources.ApplyResources(_ttVParamNEntries, "_ttVParamNEntries");
			_ttVParamNEntries.DoNotShrinkColumnsAutomatically = true;
			_ttVParamNEntries.ForceFocusOnClick = false;
			_ttVParamNEntries.GridLines = false;
			_ttVParamNEntries.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			_ttVParamNEntries.HideSelection = false;
			_ttVParamNEntries.ImmediateEdit = true;
			_ttVParamNEntries.Indent = 20;
			_ttVParamNEntries.KeepColumnWidthsAdjusted = true;
			_ttVParamNEntries.Model = null;
			_ttVParamNEntries.MultiSelect = true;
			_ttVParamNEntries.Name = "_ttVParamNEntries";
			_ttVParamNEntries.NoSearchStrings = false;
			_ttVParamNEntries.OnlyWhenFocused = false;
			_ttVParamNEntries.OpenEditOnDblClk = true;
			_ttVParamNEntries.ReadOnly = false;
			_ttVParamNEntries.Scrollable = true;
			_ttVParamNEntries.ShowLines = true;
			_ttVParamNEntries.ShowPlusMinus = true;
			_ttVParamNEntries.ShowRootLines = false;
			_ttVParamNEntries.ToggleOnDblClk = false;
			_ttVParamNEntries.AfterEditAccepted += new TreeTableViewEditEventHandler(_ttVParamNEntries_AfterEditAccepted);
			_ttVParamNEntries.SelectionChanged += new System.EventHandler(_ttVParamNEntries_SelectionChanged);
			//
			// _contextMenuStrip
			//
			_contextMenuStrip.Items.AddRange(new ToolStripItem[] {
				_addToolStripMenuItem,
				_cutToolStripMenuItem,
				_copyToolStripMenuItem,
				_pasteToolStripMenuItem,
				_deleteToolStripMenuItem,
				toolStripSeparator2,
				_moveUpToolStripMenuItem,
				_moveDownToolStripMenuItem});
			_contextMenuStrip.Name = "_contextMenuStrip";
			resources.ApplyResources(_contextMenuStrip, "_contextMenuStrip");
			//
			// _addToolStripMenuItem
			//
			resources.ApplyResources(_addToolStripMenuItem, "_addToolStripMenuItem");
			_addToolStripMenuItem.Image = Strings.Add;
			_addToolStripMenuItem.Name = "_addToolStripMenuItem";
			_addToolStripMenuItem.Click += new System.EventHandler(_btnAdd_Click);
			//
			// _cutToolStripMenuItem
			//
			_cutToolStripMenuItem.Image = Strings.EditCut;
			_cutToolStripMenuItem.Name = "_cutToolStripMenuItem";
			resources.ApplyResources(_cutToolStripMenuItem, "_cutToolStripMenuItem");
			_cutToolStripMenuItem.Click += new System.EventHandler(cutToolStripMenuItem_Click);
			//
			// _copyToolStripMenuItem
			//
			_copyToolStripMenuItem.Image = Strings.EditCopy;
			_copyToolStripMenuItem.Name = "_copyToolStripMenuItem";
			resources.ApplyResources(_copyToolStripMenuItem, "_copyToolStripMenuItem");
			_copyToolStripMenuItem.Click += new System.EventHandler(copyToolStripMenuItem_Click);
			//
			// _pasteToolStripMenuItem
			//
			_pasteToolStripMenuItem.Image = Strings.EditPaste;
			_pasteToolStripMenuItem.Name = "_pasteToolStripMenuItem";
			resources.ApplyResources(_pasteToolStripMenuItem, "_pasteToolStripMenuItem");
			_pasteToolStripMenuItem.Click += new System.EventHandler(pasteToolStripMenuItem_Click);
			//
			// _deleteToolStripMenuItem
			//
			resources.ApplyResources(_deleteToolStripMenuItem, "_deleteToolStripMenuItem");
			_deleteToolStripMenuItem.Image = Strings.Delete;
			_deleteToolStripMenuItem.Name = "_deleteToolStripMenuItem";
			_deleteToolStripMenuItem.Click += new System.EventHandler(_btnDelete_Click);
			//
			// toolStripSeparator2
			//
			toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(toolStripSeparator2, "toolStripSeparator2");
			//
			// _moveUpToolStripMenuItem
			//
			resources.ApplyResources(_moveUpToolStripMenuItem, "_moveUpToolStripMenuItem");
			_moveUpToolStripMenuItem.Image = Strings.MoveUp;
			_moveUpToolStripMenuItem.Name = "_moveUpToolStripMenuItem";
			_moveUpToolStripMenuItem.Click += new System.EventHandler(_btnMoveUp_Click);
			//
			// _moveDownToolStripMenuItem
			//
			resources.ApplyResources(_moveDownToolStripMenuItem, "_moveDownToolStripMenuItem");
			_moveDownToolStripMenuItem.Image = Strings.MoveDown;
			_moveDownToolStripMenuItem.Name = "_moveDownToolStripMenuItem";
			_moveDownToolStripMenuItem.Click += new System.EventHandler(_btnMoveDown_Click);
			//
			// _toolStrip
			//
			_toolStrip.Items.AddRange(new ToolStripItem[] {
				_btnAdd,
				_btnDelete,
				toolStripSeparator1,
				_btnMoveUp,
				_btnMoveDown});
			_toolStrip.LayoutStyle = ToolStripLayoutStyle.Flow;
			resources.ApplyResources(_toolStrip, "_toolStrip");
			_toolStrip.Name = "_toolStrip";
			//
			// _btnAdd
			//
			resources.ApplyResources(_btnAdd, "_btnAdd");
			_btnAdd.Name = "_btnAdd";
			_btnAdd.Click += new System.EventHandler(_btnAdd_Click);
			//
			// _btnDelete
			//
			resources.ApplyResources(_btnDelete, "_btnDelete");
			_btnDelete.Name = "_btnDelete";
			_btnDelete.Click += new System.EventHandler(_btnDelete_Click);
			//
			// toolStripSeparator1
			//
			toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(toolStripSeparator1, "toolStripSeparator1");
			//
			// _btnMoveUp
			//
			resources.ApplyResources(_btnMoveUp, "_btnMoveUp");
			_btnMoveUp.Name = "_btnMoveUp";
			_btnMoveUp.Click += new System.EventHandler(_btnMoveUp_Click);
			//
			// _btnMoveDown
			//
			resources.ApplyResources(_btnMoveDown, "_btnMoveDown");
			_btnMoveDown.Name = "_btnMoveDown";
			_btnMoveDown.Click += new System.EventHandler(_btnMoveDown_Click);
			//
			// AssemblyControl
			//
			AutoScaleMode = AutoScaleMode.Inherit;
			Controls.Add(_gBAssembly);
			resources.ApplyResources(this, "$this");
			Name = "AssemblyControl";
			_gBAssembly.ResumeLayout(false);
			_gBAssembly.PerformLayout();
			_contextMenuStrip.ResumeLayout(false);
			_toolStrip.ResumeLayout(false);
			_toolStrip.PerformLayout();
			ResumeLayout(false);
		}
	}
}
