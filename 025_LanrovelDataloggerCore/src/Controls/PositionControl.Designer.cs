namespace Lanrovel.Datalogger.Core.Controls
{
	partial class PositionControl
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PositionControl));
			this.lblTitle = new System.Windows.Forms.Label();
			this.positionScroll = new System.Windows.Forms.HScrollBar();
			this.txtPosition = new System.Windows.Forms.TextBox();
			this.cmbMergePosition = new System.Windows.Forms.ComboBox();
			this.splitContainerBack = new System.Windows.Forms.SplitContainer();
			((System.ComponentModel.ISupportInitialize)(this.splitContainerBack)).BeginInit();
			this.splitContainerBack.Panel1.SuspendLayout();
			this.splitContainerBack.Panel2.SuspendLayout();
			this.splitContainerBack.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			resources.ApplyResources(this.lblTitle, "lblTitle");
			this.lblTitle.Name = "lblTitle";
			// 
			// positionScroll
			// 
			resources.ApplyResources(this.positionScroll, "positionScroll");
			this.positionScroll.Name = "positionScroll";
			this.positionScroll.Value = 50;
			this.positionScroll.Scroll += new System.Windows.Forms.ScrollEventHandler(this.positionScroll_Scroll);
			// 
			// txtPosition
			// 
			resources.ApplyResources(this.txtPosition, "txtPosition");
			this.txtPosition.Name = "txtPosition";
			this.txtPosition.TextChanged += new System.EventHandler(this.txtPosition_TextChanged);
			this.txtPosition.Enter += new System.EventHandler(this.txtPosition_Enter);
			this.txtPosition.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPosition_KeyPress);
			this.txtPosition.Leave += new System.EventHandler(this.txtPosition_Leave);
			this.txtPosition.Validating += new System.ComponentModel.CancelEventHandler(this.txtPosition_Validating);
			// 
			// cmbMergePosition
			// 
			resources.ApplyResources(this.cmbMergePosition, "cmbMergePosition");
			this.cmbMergePosition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbMergePosition.FormattingEnabled = true;
			this.cmbMergePosition.Name = "cmbMergePosition";
			this.cmbMergePosition.SelectedIndexChanged += new System.EventHandler(this.cmbMergePosition_SelectedIndexChanged);
			// 
			// splitContainerBack
			// 
			resources.ApplyResources(this.splitContainerBack, "splitContainerBack");
			this.splitContainerBack.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.splitContainerBack.Name = "splitContainerBack";
			// 
			// splitContainerBack.Panel1
			// 
			this.splitContainerBack.Panel1.Controls.Add(this.cmbMergePosition);
			// 
			// splitContainerBack.Panel2
			// 
			this.splitContainerBack.Panel2.Controls.Add(this.txtPosition);
			this.splitContainerBack.Panel2.Controls.Add(this.positionScroll);
			this.splitContainerBack.TabStop = false;
			// 
			// PositionControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.splitContainerBack);
			this.Controls.Add(this.lblTitle);
			this.Name = "PositionControl";
			resources.ApplyResources(this, "$this");
			this.splitContainerBack.Panel1.ResumeLayout(false);
			this.splitContainerBack.Panel2.ResumeLayout(false);
			this.splitContainerBack.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainerBack)).EndInit();
			this.splitContainerBack.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.HScrollBar positionScroll;
		private System.Windows.Forms.TextBox txtPosition;
		private System.Windows.Forms.ComboBox cmbMergePosition;
		private System.Windows.Forms.SplitContainer splitContainerBack;
	}
}
