namespace PELTELOR.ElreVia.CrossReferenceView
{
    partial class CallTreeView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CallTreeView));
            this._panelInfo = new System.Windows.Forms.Panel();
            this._lbBackgroundLoadingInfo = new System.Windows.Forms.Label();
            this._comboName = new System.Windows.Forms.ComboBox();
            this._lbName = new System.Windows.Forms.Label();
            this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._btnCancel = new System.Windows.Forms.Button();
            this._btnSelectPOU = new System.Windows.Forms.Button();
            this._btnPrint = new System.Windows.Forms.Button();
            this._btnGotoSourcePosition = new System.Windows.Forms.Button();
            this._btnNext = new System.Windows.Forms.Button();
            this._btnPrevious = new System.Windows.Forms.Button();
            this._btnFindPOU = new System.Windows.Forms.Button();
            this._progressBar = new System.Windows.Forms.ProgressBar();
            this._panelInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // _panelInfo
            // 
            resources.ApplyResources(this._panelInfo, "_panelInfo");
            this._panelInfo.BackColor = System.Drawing.SystemColors.Info;
            this._panelInfo.Controls.Add(this._lbBackgroundLoadingInfo);
            this._panelInfo.Name = "_panelInfo";
            // 
            // _lbBackgroundLoadingInfo
            // 
            resources.ApplyResources(this._lbBackgroundLoadingInfo, "_lbBackgroundLoadingInfo");
            this._lbBackgroundLoadingInfo.Name = "_lbBackgroundLoadingInfo";
            // 
            // _comboName
            // 
            this._comboName.FormattingEnabled = true;
            resources.ApplyResources(this._comboName, "_comboName");
            this._comboName.Name = "_comboName";
            // 
            // _lbName
            // 
            resources.ApplyResources(this._lbName, "_lbName");
            this._lbName.Name = "_lbName";
            // 
            // _treeTableView
            // 
            this._treeTableView.AllowColumnReorder = false;
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.AutoRestoreSelection = false;
            this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._treeTableView.DoNotShrinkColumnsAutomatically = true;
            this._treeTableView.ForceFocusOnClick = false;
            this._treeTableView.GridLines = false;
            this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._treeTableView.ImmediateEdit = false;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = false;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = true;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.NoSearchStrings = false;
            this._treeTableView.OnlyWhenFocused = false;
            this._treeTableView.OpenEditOnDblClk = false;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = true;
            this._treeTableView.ShowPlusMinus = true;
            this._treeTableView.ShowRootLines = true;
            this._treeTableView.ToggleOnDblClk = false;
            this._treeTableView.MouseUp += new System.Windows.Forms.MouseEventHandler(this._treeTableView_MouseUp);
            // 
            // _btnCancel
            // 
            resources.ApplyResources(this._btnCancel, "_btnCancel");
            this._btnCancel.Image = global::PELTELOR.ElreVia.CrossReferenceView.Icons.Cancel;
            this._btnCancel.Name = "_btnCancel";
            this._toolTip.SetToolTip(this._btnCancel, resources.GetString("_btnCancel.ToolTip"));
            this._btnCancel.UseVisualStyleBackColor = true;
            // 
            // _btnSelectPOU
            // 
            this._btnSelectPOU.Image = global::PELTELOR.ElreVia.CrossReferenceView.Icons.Search;
            resources.ApplyResources(this._btnSelectPOU, "_btnSelectPOU");
            this._btnSelectPOU.Name = "_btnSelectPOU";
            this._toolTip.SetToolTip(this._btnSelectPOU, resources.GetString("_btnSelectPOU.ToolTip"));
            this._btnSelectPOU.UseVisualStyleBackColor = true;
            this._btnSelectPOU.Click += new System.EventHandler(this._btnSelectSymbol_Click);
            // 
            // _btnPrint
            // 
            resources.ApplyResources(this._btnPrint, "_btnPrint");
            this._btnPrint.Image = global::PELTELOR.ElreVia.CrossReferenceView.Icons.PrintSmall;
            this._btnPrint.Name = "_btnPrint";
            this._toolTip.SetToolTip(this._btnPrint, resources.GetString("_btnPrint.ToolTip"));
            this._btnPrint.UseVisualStyleBackColor = true;
            this._btnPrint.Click += new System.EventHandler(this._btnPrint_Click);
            // 
            // _btnGotoSourcePosition
            // 
            this._btnGotoSourcePosition.Image = global::PELTELOR.ElreVia.CrossReferenceView.Icons.GotoSourcePosition;
            resources.ApplyResources(this._btnGotoSourcePosition, "_btnGotoSourcePosition");
            this._btnGotoSourcePosition.Name = "_btnGotoSourcePosition";
            this._toolTip.SetToolTip(this._btnGotoSourcePosition, resources.GetString("_btnGotoSourcePosition.ToolTip"));
            this._btnGotoSourcePosition.UseVisualStyleBackColor = true;
            this._btnGotoSourcePosition.Click += new System.EventHandler(this._btnGotoSourcePosition_Click);
            // 
            // _btnNext
            // 
            this._btnNext.Image = global::PELTELOR.ElreVia.CrossReferenceView.Icons.Next;
            resources.ApplyResources(this._btnNext, "_btnNext");
            this._btnNext.Name = "_btnNext";
            this._toolTip.SetToolTip(this._btnNext, resources.GetString("_btnNext.ToolTip"));
            this._btnNext.UseVisualStyleBackColor = true;
            this._btnNext.Click += new System.EventHandler(this._btnNext_Click);
            // 
            // _btnPrevious
            // 
            this._btnPrevious.Image = global::PELTELOR.ElreVia.CrossReferenceView.Icons.Previous;
            resources.ApplyResources(this._btnPrevious, "_btnPrevious");
            this._btnPrevious.Name = "_btnPrevious";
            this._toolTip.SetToolTip(this._btnPrevious, resources.GetString("_btnPrevious.ToolTip"));
            this._btnPrevious.UseVisualStyleBackColor = true;
            this._btnPrevious.Click += new System.EventHandler(this._btnPrevious_Click);
            // 
            // _btnFindPOU
            // 
            this._btnFindPOU.Image = global::PELTELOR.ElreVia.CrossReferenceView.Icons.Go;
            resources.ApplyResources(this._btnFindPOU, "_btnFindPOU");
            this._btnFindPOU.Name = "_btnFindPOU";
            this._toolTip.SetToolTip(this._btnFindPOU, resources.GetString("_btnFindPOU.ToolTip"));
            this._btnFindPOU.UseVisualStyleBackColor = true;
            this._btnFindPOU.Click += new System.EventHandler(this._btnFindPOU_Click);
            // 
            // _progressBar
            // 
            resources.ApplyResources(this._progressBar, "_progressBar");
            this._progressBar.Name = "_progressBar";
            this._progressBar.Step = 1;
            // 
            // CallTreeView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._panelInfo);
            this.Controls.Add(this._comboName);
            this.Controls.Add(this._lbName);
            this.Controls.Add(this._treeTableView);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnSelectPOU);
            this.Controls.Add(this._btnPrint);
            this.Controls.Add(this._btnGotoSourcePosition);
            this.Controls.Add(this._btnNext);
            this.Controls.Add(this._btnPrevious);
            this.Controls.Add(this._btnFindPOU);
            this.Controls.Add(this._progressBar);
            this.Name = "CallTreeView";
            this._panelInfo.ResumeLayout(false);
            this._panelInfo.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Panel _panelInfo;
        private System.Windows.Forms.Label _lbBackgroundLoadingInfo;
        private System.Windows.Forms.ComboBox _comboName;
        private System.Windows.Forms.Label _lbName;
        private ElreVia.Controls.Controls.TreeTableView _treeTableView;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.Button _btnCancel;
        private System.Windows.Forms.Button _btnSelectPOU;
        private System.Windows.Forms.Button _btnPrint;
        private System.Windows.Forms.Button _btnGotoSourcePosition;
        private System.Windows.Forms.Button _btnNext;
        private System.Windows.Forms.Button _btnPrevious;
        private System.Windows.Forms.Button _btnFindPOU;
        private System.Windows.Forms.ProgressBar _progressBar;
    }
}
