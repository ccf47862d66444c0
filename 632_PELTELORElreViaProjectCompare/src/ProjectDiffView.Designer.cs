using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.ProjectCompare.Properties;

namespace PELTELOR.ElreVia.ProjectCompare
{
	partial class ProjectDiffView
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private ToolTip _toolTip;
		private System.Windows.Forms.Label _infoLabel;
		private Controls.Controls.TreeTableView _diffView;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">True if managed resources should be disposed; otherwise, False.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectDiffView));
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._infoLabel = new Label();
			this._diffView = new Controls.Controls.TreeTableView();
			TD.SandBar.StatusBarItem statusBarItem3 = new TD.SandBar.StatusBarItem();
			this.SuspendLayout();
			// statusBarItem3
			// 
			statusBarItem3.ForeColor = Color.Green;
			resources.ApplyResources(statusBarItem3, "statusBarItem3");
			// _toolTip
			// 
			this._toolTip.ToolTipTitle = "Beispieltext.";
			// 
			// _infoLabel
			// 
			this._infoLabel.AutoEllipsis = true;
			resources.ApplyResources(this._infoLabel, "_infoLabel");
			this._infoLabel.Name = "_infoLabel";
			// 
			// _diffView
			// 
			this._diffView.BackColor = System.Drawing.SystemColors.Window;
			this._diffView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this._diffView, "_diffView");
			this._diffView.DoNotShrinkColumnsAutomatically = false;
			this._diffView.GridLines = false;
			this._diffView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._diffView.HideSelection = false;
			this._diffView.ImmediateEdit = false;
			this._diffView.Indent = 20;
			this._diffView.KeepColumnWidthsAdjusted = false;
			this._diffView.Model = null;
			this._diffView.MultiSelect = true;
			this._diffView.Name = "_diffView";
			this._diffView.OpenEditOnDblClk = false;
			this._diffView.ReadOnly = false;
			this._diffView.Scrollable = true;
			this._diffView.ShowLines = true;
			this._diffView.ShowPlusMinus = true;
			this._diffView.ShowRootLines = true;
			this._diffView.MouseMove += _diffView_MouseMove;
			this._diffView.MouseLeave += new EventHandler(this._diffView_MouseLeave);
			// ProjectDiffView
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._diffView);
			this.Controls.Add(this._infoLabel);
			this.Name = "ProjectDiffView";
			this.ResumeLayout(false);
		}
		#endregion

	}
}
