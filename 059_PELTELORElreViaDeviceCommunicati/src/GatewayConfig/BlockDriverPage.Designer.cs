namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	partial class BlockDriverPage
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BlockDriverPage));
			this.driverTreeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this.detailsPage = new PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.NodeDetailsPage();
			this.SuspendLayout();
			// 
			// driverTreeTableView
			// 
			this.driverTreeTableView.AllowColumnReorder = false;
			resources.ApplyResources(this.driverTreeTableView, "driverTreeTableView");
			this.driverTreeTableView.AutoRestoreSelection = false;
			this.driverTreeTableView.BackColor = System.Drawing.SystemColors.Window;
			this.driverTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.driverTreeTableView.DoNotShrinkColumnsAutomatically = false;
			this.driverTreeTableView.ForceFocusOnClick = false;
			this.driverTreeTableView.GridLines = false;
			this.driverTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.driverTreeTableView.ImmediateEdit = false;
			this.driverTreeTableView.Indent = 20;
			this.driverTreeTableView.KeepColumnWidthsAdjusted = true;
			this.driverTreeTableView.Model = null;
			this.driverTreeTableView.MultiSelect = false;
			this.driverTreeTableView.Name = "driverTreeTableView";
			this.driverTreeTableView.NoSearchStrings = false;
			this.driverTreeTableView.OnlyWhenFocused = false;
			this.driverTreeTableView.OpenEditOnDblClk = false;
			this.driverTreeTableView.ReadOnly = false;
			this.driverTreeTableView.Scrollable = true;
			this.driverTreeTableView.ShowLines = true;
			this.driverTreeTableView.ShowPlusMinus = true;
			this.driverTreeTableView.ShowRootLines = true;
			this.driverTreeTableView.ToggleOnDblClk = false;
			this.driverTreeTableView.SelectionChanged += new System.EventHandler(this.driverTreeTableView_SelectionChanged);
			// 
			// detailsPage
			// 
			resources.ApplyResources(this.detailsPage, "detailsPage");
			this.detailsPage.Name = "detailsPage";
			// 
			// BlockDriverPage
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.detailsPage);
			this.Controls.Add(this.driverTreeTableView);
			this.Name = "BlockDriverPage";
			this.Load += new System.EventHandler(this.RouterPage_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private PELTELOR.ElreVia.Controls.Controls.TreeTableView driverTreeTableView;
		private NodeDetailsPage detailsPage;
	}
}
