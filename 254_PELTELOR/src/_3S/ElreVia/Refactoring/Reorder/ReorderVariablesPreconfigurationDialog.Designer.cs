namespace _3S.ElreVia.Refactoring.Reorder
{
  using System.ComponentModel;
  using System.Windows.Forms;
  
  partial class ReorderVariablesPreconfigurationDialog
  {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label _scopeLabel;
    private System.Windows.Forms.ComboBox _scopeComboBox;
    private System.Windows.Forms.Label _useDragDropExplanationLabel;
    private System.Windows.Forms.Button _cancelButton;
    private System.Windows.Forms.Button _okButton;
    private System.Windows.Forms.ListView _scopeInputListView;
    private System.Windows.Forms.ListView _scopeOutputListView;
    private System.Windows.Forms.ListView _scopeInOutListView;
    private System.Windows.Forms.ColumnHeader Type;
    private System.Windows.Forms.ColumnHeader columnHeader2;
    private System.Windows.Forms.ColumnHeader columnHeader1;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.Panel _listViewPanel;
    private System.Windows.Forms.Label _implicitReturnWarningLabel;
    private System.Windows.Forms.Label _implicitParamsWarningLabel;
    private System.Windows.Forms.PictureBox _implicitReturnWarningPictureBox;
    private System.Windows.Forms.PictureBox _implicitParamsWarningPictureBox;
    
    /// <summary>
    /// Disposes resources used by the form.
    /// </summary>
    /// <param name="disposing">
    /// true if managed resources should be disposed; otherwise, false.
    /// </param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }
    
    /// <summary>
    /// This method is required for Windows Forms designer support.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReorderVariablesPreconfigurationDialog));
      this._scopeLabel = new System.Windows.Forms.Label();
      this._scopeComboBox = new System.Windows.Forms.ComboBox();
      this._useDragDropExplanationLabel = new System.Windows.Forms.Label();
      this._cancelButton = new System.Windows.Forms.Button();
      this._okButton = new System.Windows.Forms.Button();
      this._scopeInputListView = new System.Windows.Forms.ListView();
      this.Type = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
      this._scopeOutputListView = new System.Windows.Forms.ListView();
      this.columnHeader2 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
      this._scopeInOutListView = new System.Windows.Forms.ListView();
      this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this._implicitParamsWarningLabel = new System.Windows.Forms.Label();
      this._listViewPanel = new System.Windows.Forms.Panel();
      this._implicitReturnWarningLabel = new System.Windows.Forms.Label();
      this._implicitReturnWarningPictureBox = new System.Windows.Forms.PictureBox();
      this._implicitParamsWarningPictureBox = new System.Windows.Forms.PictureBox();
      this.tableLayoutPanel1.SuspendLayout();
      this._listViewPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._implicitReturnWarningPictureBox)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._implicitParamsWarningPictureBox)).BeginInit();
      this.SuspendLayout();
      // 
      // _scopeLabel
      // 
      resources.ApplyResources(this._scopeLabel, "_scopeLabel");
      this.tableLayoutPanel1.SetColumnSpan(this._scopeLabel, 2);
      this._scopeLabel.Name = "_scopeLabel";
      // 
      // _scopeComboBox
      //
      resources.ApplyResources(this._scopeComboBox, "_scopeComboBox");
      this.tableLayoutPanel1.SetColumnSpan(this._scopeComboBox, 3);
      this._scopeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this._scopeComboBox.Name = "_scopeComboBox";
      this._scopeComboBox.SelectedIndexChanged += new System.EventHandler(this.ScopeComboBoxSelectedIndexChanged);
      // 
      // _useDragDropExplanationLabel
      // 
      resources.ApplyResources(this._useDragDropExplanationLabel, "_useDragDropExplanationLabel");
      this.tableLayoutPanel1.SetColumnSpan(this._useDragDropExplanationLabel, 3);
      this._useDragDropExplanationLabel.Name = "_useDragDropExplanationLabel";
      // 
      // _cancelButton
      //
      resources.ApplyResources(this._cancelButton, "_cancelButton");
      this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this._cancelButton.Name = "_cancelButton";
      this._cancelButton.UseVisualStyleBackColor = true;
      // 
      // _okButton
      // 
      resources.ApplyResources(this._okButton, "_okButton");
      this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this._okButton.Name = "_okButton";
      this._okButton.UseVisualStyleBackColor = true;
      // 
      // _scopeInputListView
      // 
      this._scopeInputListView.AllowDrop = true;
      resources.ApplyResources(this._scopeInputListView, "_scopeInputListView");
      this._scopeInputListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Type});
      this._scopeInputListView.FullRowSelect = true;
      this._scopeInputListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this._scopeInputListView.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("_scopeInputListView.Items"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("_scopeInputListView.Items1"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("_scopeInputListView.Items2")))});
      this._scopeInputListView.Name = "_scopeInputListView";
      this._scopeInputListView.ShowItemToolTips = true;
      this._scopeInputListView.UseCompatibleStateImageBehavior = false;
      this._scopeInputListView.View = System.Windows.Forms.View.Details;
      this._scopeInputListView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.ListViewItemDrag);
      this._scopeInputListView.DragDrop += new System.Windows.Forms.DragEventHandler(this.ListViewDragDrop);
      this._scopeInputListView.DragEnter += new System.Windows.Forms.DragEventHandler(this.ListViewDragEnter);
      this._scopeInputListView.Resize += new System.EventHandler(this.ListViewResize);
      // 
      // _scopeOutputListView
      //
      this._scopeOutputListView.AllowDrop = true;
      resources.ApplyResources(this._scopeOutputListView, "_scopeOutputListView");
      this._scopeOutputListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2});
      this._scopeOutputListView.FullRowSelect = true;
      this._scopeOutputListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this._scopeOutputListView.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("_scopeOutputListView.Items"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("_scopeOutputListView.Items1"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("_scopeOutputListView.Items2")))});
      this._scopeOutputListView.Name = "_scopeOutputListView";
      this._scopeOutputListView.ShowItemToolTips = true;
      this._scopeOutputListView.UseCompatibleStateImageBehavior = false;
      this._scopeOutputListView.View = System.Windows.Forms.View.Details;
      this._scopeOutputListView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.ListViewItemDrag);
      this._scopeOutputListView.DragDrop += new System.Windows.Forms.DragEventHandler(this.ListViewDragDrop);
      this._scopeOutputListView.DragEnter += new System.Windows.Forms.DragEventHandler(this.ListViewDragEnter);
      this._scopeOutputListView.Resize += new System.EventHandler(this.ListViewResize);
      // 
      // columnHeader2
      // 
      resources.ApplyResources(this.columnHeader2, "columnHeader2");
      // 
      // _scopeInOutListView
      // 
      this._scopeInOutListView.AllowDrop = true;
      resources.ApplyResources(this._scopeInOutListView, "_scopeInOutListView");
      this._scopeInOutListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
      this._scopeInOutListView.FullRowSelect = true;
      this._scopeInOutListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this._scopeInOutListView.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("_scopeInOutListView.Items"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("_scopeInOutListView.Items1"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("_scopeInOutListView.Items2")))});
      this._scopeInOutListView.Name = "_scopeInOutListView";
      this._scopeInOutListView.ShowItemToolTips = true;
      this._scopeInOutListView.UseCompatibleStateImageBehavior = false;
      this._scopeInOutListView.View = System.Windows.Forms.View.Details;
      this._scopeInOutListView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.ListViewItemDrag);
      this._scopeInOutListView.DragDrop += new System.Windows.Forms.DragEventHandler(this.ListViewDragDrop);
      this._scopeInOutListView.DragEnter += new System.Windows.Forms.DragEventHandler(this.ListViewDragEnter);
      this._scopeInOutListView.Resize += new System.EventHandler(this.ListViewResize);
      // 
      // columnHeader1
      // 
      resources.ApplyResources(this.columnHeader1, "columnHeader1");
      // 
      // tableLayoutPanel1
      // 
      resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
      this.tableLayoutPanel1.Controls.Add(this._scopeLabel, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this._implicitParamsWarningLabel, 1, 3);
      this.tableLayoutPanel1.Controls.Add(this._scopeComboBox, 2, 0);
      this.tableLayoutPanel1.Controls.Add(this._useDragDropExplanationLabel, 0, 4);
      this.tableLayoutPanel1.Controls.Add(this._okButton, 4, 4);
      this.tableLayoutPanel1.Controls.Add(this._cancelButton, 3, 4);
      this.tableLayoutPanel1.Controls.Add(this._listViewPanel, 0, 1);
      this.tableLayoutPanel1.Controls.Add(this._implicitReturnWarningLabel, 1, 2);
      this.tableLayoutPanel1.Controls.Add(this._implicitReturnWarningPictureBox, 0, 2);
      this.tableLayoutPanel1.Controls.Add(this._implicitParamsWarningPictureBox, 0, 3);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      // 
      // _implicitParamsWarningLabel
      // 
      resources.ApplyResources(this._implicitParamsWarningLabel, "_implicitParamsWarningLabel");
      this.tableLayoutPanel1.SetColumnSpan(this._implicitParamsWarningLabel, 4);
      this._implicitParamsWarningLabel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this._implicitParamsWarningLabel.Name = "_implicitParamsWarningLabel";
      // 
      // _listViewPanel
      // 
      resources.ApplyResources(this._listViewPanel, "_listViewPanel");
      this.tableLayoutPanel1.SetColumnSpan(this._listViewPanel, 5);
      this._listViewPanel.Controls.Add(this._scopeInputListView);
      this._listViewPanel.Controls.Add(this._scopeOutputListView);
      this._listViewPanel.Controls.Add(this._scopeInOutListView);
      this._listViewPanel.Name = "_listViewPanel";
      // 
      // _implicitReturnWarningLabel
      // 
      resources.ApplyResources(this._implicitReturnWarningLabel, "_implicitReturnWarningLabel");
      this.tableLayoutPanel1.SetColumnSpan(this._implicitReturnWarningLabel, 4);
      this._implicitReturnWarningLabel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this._implicitReturnWarningLabel.Name = "_implicitReturnWarningLabel";
      // 
      // _implicitReturnWarningPictureBox
      // 
      resources.ApplyResources(this._implicitReturnWarningPictureBox, "_implicitReturnWarningPictureBox");
      this._implicitReturnWarningPictureBox.Image = global::PELTELOR.ElreVia.Refactoring.Properties.Resources.Warning;
      this._implicitReturnWarningPictureBox.Name = "_implicitReturnWarningPictureBox";
      this._implicitReturnWarningPictureBox.TabStop = false;
      // 
      // _implicitParamsWarningPictureBox
      // 
      resources.ApplyResources(this._implicitParamsWarningPictureBox, "_implicitParamsWarningPictureBox");
      this._implicitParamsWarningPictureBox.Image = global::PELTELOR.ElreVia.Refactoring.Properties.Resources.Warning;
      this._implicitParamsWarningPictureBox.Name = "_implicitParamsWarningPictureBox";
      this._implicitParamsWarningPictureBox.TabStop = false;
      // 
      // ReorderVariablesPreconfigurationDialog
      // 
      this.AcceptButton = this._okButton;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this._cancelButton;
      this.Controls.Add(this.tableLayoutPanel1);
      this.MinimizeBox = false;
      this.Name = "ReorderVariablesPreconfigurationDialog";
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
      this.tableLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.PerformLayout();
      this._listViewPanel.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this._implicitReturnWarningPictureBox)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._implicitParamsWarningPictureBox)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
