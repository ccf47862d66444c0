using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
	partial class LibraryDownloadOptionControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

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
		
		#region Component Designer generated code
		
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibraryDownloadOptionControl));
            this._urlsView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._standardDownloadServerLabel = new System.Windows.Forms.Label();
            this._labelSecureDLInfo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _urlsView
            // 
            this._urlsView.AllowColumnReorder = false;
            resources.ApplyResources(this._urlsView, "_urlsView");
            this._urlsView.AutoRestoreSelection = false;
            this._urlsView.BackColor = System.Drawing.SystemColors.Window;
            this._urlsView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._urlsView.DoNotShrinkColumnsAutomatically = false;
            this._urlsView.ForceFocusOnClick = false;
            this._urlsView.GridLines = true;
            this._urlsView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._urlsView.HideSelection = false;
            this._urlsView.ImmediateEdit = false;
            this._urlsView.Indent = 20;
            this._urlsView.KeepColumnWidthsAdjusted = false;
            this._urlsView.Model = null;
            this._urlsView.MultiSelect = true;
            this._urlsView.Name = "_urlsView";
            this._urlsView.NoSearchStrings = false;
            this._urlsView.OnlyWhenFocused = false;
            this._urlsView.OpenEditOnDblClk = true;
            this._urlsView.ReadOnly = false;
            this._urlsView.Scrollable = true;
            this._urlsView.ShowLines = false;
            this._urlsView.ShowPlusMinus = false;
            this._urlsView.ShowRootLines = false;
            this._urlsView.ToggleOnDblClk = false;
            this._urlsView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnServersTreeTableViewKeyDown);
            // 
            // _standardDownloadServerLabel
            // 
            resources.ApplyResources(this._standardDownloadServerLabel, "_standardDownloadServerLabel");
            this._standardDownloadServerLabel.Name = "_standardDownloadServerLabel";
            // 
            // _labelSecureDLInfo
            // 
            resources.ApplyResources(this._labelSecureDLInfo, "_labelSecureDLInfo");
            this._labelSecureDLInfo.Cursor = System.Windows.Forms.Cursors.SizeNS;
            this._labelSecureDLInfo.Name = "_labelSecureDLInfo";
            // 
            // LibraryDownloadOptionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._labelSecureDLInfo);
            this.Controls.Add(this._standardDownloadServerLabel);
            this.Controls.Add(this._urlsView);
            this.Name = "LibraryDownloadOptionControl";
            this.ResumeLayout(false);
            this.PerformLayout();

		}

        #endregion

        private TreeTableView _urlsView;
        private Label _standardDownloadServerLabel;
        private Label _labelSecureDLInfo;
    }
}
