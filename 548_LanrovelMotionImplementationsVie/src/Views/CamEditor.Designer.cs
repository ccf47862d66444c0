using System.Windows.Forms;
using Lanrovel.Motion.Contracts.View;

namespace Lanrovel.Motion.Implementations.View.Views
{
    partial class CamEditor
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CamEditor));
            this.splitToolBar = new System.Windows.Forms.SplitContainer();
            this.toolBarView = new ToolBarView();
            this.splitProperties = new System.Windows.Forms.SplitContainer();
            this.panelGraphicalView = new System.Windows.Forms.Panel();
            this.splitParentGraphView = new System.Windows.Forms.SplitContainer();
            this.splitDerivedGraphView = new System.Windows.Forms.SplitContainer();
            this.parentGraphView = new ParentGraphView();
            this.derivedGraphView = new DerivedGraphView();
            this.tappetView = new TappetView();
            this.panelTabularView = new System.Windows.Forms.Panel();
            this.propertyView = new PropertyView();
            this.statusStripView = new System.Windows.Forms.StatusStrip();
            this.lblWarningLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblYPosition = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblXPosition = new System.Windows.Forms.ToolStripStatusLabel();
            this.splitContainerTabularView = new System.Windows.Forms.SplitContainer();
            this.warningTimer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitToolBar)).BeginInit();
            this.splitToolBar.Panel1.SuspendLayout();
            this.splitToolBar.Panel2.SuspendLayout();
            this.splitToolBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitProperties)).BeginInit();
            this.splitProperties.Panel1.SuspendLayout();
            this.splitProperties.Panel2.SuspendLayout();
            this.splitProperties.SuspendLayout();
            this.panelGraphicalView.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitParentGraphView)).BeginInit();
            this.splitParentGraphView.Panel1.SuspendLayout();
            this.splitParentGraphView.Panel2.SuspendLayout();
            this.splitParentGraphView.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitDerivedGraphView)).BeginInit();
            this.splitDerivedGraphView.Panel1.SuspendLayout();
            this.splitDerivedGraphView.Panel2.SuspendLayout();
            this.splitDerivedGraphView.SuspendLayout();
            this.statusStripView.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerTabularView)).BeginInit();
            this.splitContainerTabularView.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitToolBar
            // 
            this.splitToolBar.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.splitToolBar, "splitToolBar");
            this.splitToolBar.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitToolBar.Name = "splitToolBar";
            // 
            // splitToolBar.Panel1
            // 
            this.splitToolBar.Panel1.Controls.Add(this.toolBarView);
            // 
            // splitToolBar.Panel2
            // 
            this.splitToolBar.Panel2.Controls.Add(this.splitProperties);
            // 
            // toolBarView
            // 
            resources.ApplyResources(this.toolBarView, "toolBarView");
            this.toolBarView.Name = "toolBarView";
            this.toolBarView.Online = false;
            this.toolBarView.Refreshing = false;
            this.toolBarView.TimeBased = false;
            this.toolBarView.TrackType = TrackType.Curve;
            // 
            // splitProperties
            // 
            this.splitProperties.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.splitProperties, "splitProperties");
            this.splitProperties.Name = "splitProperties";
            // 
            // splitProperties.Panel1
            // 
            this.splitProperties.Panel1.BackColor = System.Drawing.SystemColors.Control;
            this.splitProperties.Panel1.Controls.Add(this.panelGraphicalView);
            this.splitProperties.Panel1.Controls.Add(this.panelTabularView);
            // 
            // splitProperties.Panel2
            // 
            this.splitProperties.Panel2.BackColor = System.Drawing.SystemColors.Control;
            this.splitProperties.Panel2.Controls.Add(this.propertyView);
            // 
            // panelGraphicalView
            // 
            this.panelGraphicalView.BackColor = System.Drawing.SystemColors.Control;
            this.panelGraphicalView.Controls.Add(this.splitParentGraphView);
            resources.ApplyResources(this.panelGraphicalView, "panelGraphicalView");
            this.panelGraphicalView.Name = "panelGraphicalView";
            // 
            // splitParentGraphView
            // 
            this.splitParentGraphView.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.splitParentGraphView, "splitParentGraphView");
            this.splitParentGraphView.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitParentGraphView.ForeColor = System.Drawing.SystemColors.ControlText;
            this.splitParentGraphView.Name = "splitParentGraphView";
            // 
            // splitParentGraphView.Panel1
            // 
            this.splitParentGraphView.Panel1.Controls.Add(this.splitDerivedGraphView);
            // 
            // splitParentGraphView.Panel2
            // 
            this.splitParentGraphView.Panel2.Controls.Add(this.tappetView);
            this.splitParentGraphView.SplitterMoving += new System.Windows.Forms.SplitterCancelEventHandler(this.splitParentGraphView_SplitterMoving);
            this.splitParentGraphView.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitParentGraphView_SplitterMoved);
            this.splitParentGraphView.Resize += new System.EventHandler(this.splitParentGraphView_OnResize);
            // 
            // splitDerivedGraphView
            // 
            this.splitDerivedGraphView.BackColor = System.Drawing.SystemColors.ButtonShadow;
            resources.ApplyResources(this.splitDerivedGraphView, "splitDerivedGraphView");
            this.splitDerivedGraphView.Name = "splitDerivedGraphView";
            // 
            // splitDerivedGraphView.Panel1
            // 
            this.splitDerivedGraphView.Panel1.Controls.Add(this.parentGraphView);
            // 
            // splitDerivedGraphView.Panel2
            // 
            this.splitDerivedGraphView.Panel2.Controls.Add(this.derivedGraphView);
            this.splitDerivedGraphView.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitDerivedGraphView_SplitterMoved);
            // 
            // parentGraphView
            // 
            resources.ApplyResources(this.parentGraphView, "parentGraphView");
            this.parentGraphView.BackColor = System.Drawing.SystemColors.Control;
            this.parentGraphView.ControlVisible = false;
            this.parentGraphView.IsInEditModeCurrently = false;
            this.parentGraphView.Name = "parentGraphView";
            this.parentGraphView.Refreshing = false;
            // 
            // derivedGraphView
            // 
            this.derivedGraphView.ControlVisible = false;
            resources.ApplyResources(this.derivedGraphView, "derivedGraphView");
            this.derivedGraphView.IsInEditModeCurrently = false;
            this.derivedGraphView.Name = "derivedGraphView";
            this.derivedGraphView.Refreshing = false;
            // 
            // tappetView
            // 
            this.tappetView.ControlVisible = false;
            resources.ApplyResources(this.tappetView, "tappetView");
            this.tappetView.Name = "tappetView";
            this.tappetView.Refreshing = false;
            // 
            // panelTabularView
            // 
            resources.ApplyResources(this.panelTabularView, "panelTabularView");
            this.panelTabularView.Name = "panelTabularView";
            // 
            // propertyView
            // 
            resources.ApplyResources(this.propertyView, "propertyView");
            this.propertyView.Name = "propertyView";
            this.propertyView.Refreshing = false;
            this.propertyView.TrackName = null;
            // 
            // statusStripView
            // 
            this.statusStripView.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblWarningLabel,
            this.lblYPosition,
            this.lblXPosition});
            resources.ApplyResources(this.statusStripView, "statusStripView");
            this.statusStripView.Name = "statusStripView";
            // 
            // lblWarningLabel
            // 
            resources.ApplyResources(this.lblWarningLabel, "lblWarningLabel");
            this.lblWarningLabel.Name = "lblWarningLabel";
            // 
            // lblYPosition
            // 
            resources.ApplyResources(this.lblYPosition, "lblYPosition");
            this.lblYPosition.Name = "lblYPosition";
            // 
            // lblXPosition
            // 
            resources.ApplyResources(this.lblXPosition, "lblXPosition");
            this.lblXPosition.Name = "lblXPosition";
            // 
            // splitContainerTabularView
            // 
            resources.ApplyResources(this.splitContainerTabularView, "splitContainerTabularView");
            this.splitContainerTabularView.Name = "splitContainerTabularView";
            // 
            // CamEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitToolBar);
            this.Controls.Add(this.statusStripView);
            this.Name = "CamEditor";
            this.splitToolBar.Panel1.ResumeLayout(false);
            this.splitToolBar.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitToolBar)).EndInit();
            this.splitToolBar.ResumeLayout(false);
            this.splitProperties.Panel1.ResumeLayout(false);
            this.splitProperties.Panel1.PerformLayout();
            this.splitProperties.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitProperties)).EndInit();
            this.splitProperties.ResumeLayout(false);
            this.panelGraphicalView.ResumeLayout(false);
            this.splitParentGraphView.Panel1.ResumeLayout(false);
            this.splitParentGraphView.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitParentGraphView)).EndInit();
            this.splitParentGraphView.ResumeLayout(false);
            this.splitDerivedGraphView.Panel1.ResumeLayout(false);
            this.splitDerivedGraphView.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitDerivedGraphView)).EndInit();
            this.splitDerivedGraphView.ResumeLayout(false);
            this.statusStripView.ResumeLayout(false);
            this.statusStripView.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerTabularView)).EndInit();
            this.splitContainerTabularView.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitToolBar;
        private ToolBarView toolBarView;
        private System.Windows.Forms.SplitContainer splitProperties;
        private System.Windows.Forms.Panel panelGraphicalView;
        private System.Windows.Forms.SplitContainer splitParentGraphView;
        private ParentGraphView parentGraphView;
        private DerivedGraphView derivedGraphView;
        private System.Windows.Forms.Panel panelTabularView;
        private System.Windows.Forms.SplitContainer splitContainerTabularView;
        private PropertyView propertyView;
        private TappetView tappetView;
        private System.Windows.Forms.StatusStrip statusStripView;
        private System.Windows.Forms.ToolStripStatusLabel lblXPosition;
        private System.Windows.Forms.ToolStripStatusLabel lblYPosition;
        private System.Windows.Forms.SplitContainer splitDerivedGraphView;
        private System.Windows.Forms.ToolStripStatusLabel lblWarningLabel;
        private System.Windows.Forms.Timer warningTimer;
    }
}
