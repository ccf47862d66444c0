namespace PELTELOR.ElreVia.ProjectCompare
{
    partial class DiffView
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            TD.SandBar.StatusBarItem statusBarItem1;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiffView));
            this._rightLabel = new System.Windows.Forms.Label();
            this._leftLabel = new System.Windows.Forms.Label();
            this._ignoreWhitespaceItem = new TD.SandBar.StatusBarItem();
            this._ignoreCommentsItem = new TD.SandBar.StatusBarItem();
            this._ignorePropertiesItem = new TD.SandBar.StatusBarItem();
            this._toolBar = new TD.SandBar.ToolBar();
            this._backToProjectDiffButton = new TD.SandBar.ButtonItem();
            this._forwardToObjectButton = new TD.SandBar.ButtonItem();
            this._nextDiffButton = new TD.SandBar.ButtonItem();
            this._previousDiffButton = new TD.SandBar.ButtonItem();
            this._acceptDiffBlockButton = new TD.SandBar.ButtonItem();
            this._acceptSingleDiffButton = new TD.SandBar.ButtonItem();
            this._acceptPropDiffButton = new TD.SandBar.ButtonItem();
            this._opposeChangesButton = new TD.SandBar.ButtonItem();
            this._compareObjectsModeButton = new TD.SandBar.ButtonItem();
            this._compareObjectsPerformButton = new TD.SandBar.ButtonItem();
            this.statusBar1 = new TD.SandBar.StatusBar();
            this._additionsItem = new TD.SandBar.StatusBarItem();
            this._deletionsItem = new TD.SandBar.StatusBarItem();
            this._changesItem = new TD.SandBar.StatusBarItem();
            this._hostPanel = new System.Windows.Forms.Panel();
            statusBarItem1 = new TD.SandBar.StatusBarItem();
            System.Windows.Forms.Panel panel1 = new System.Windows.Forms.Panel();
            TD.SandBar.StatusBar statusBar2 = new TD.SandBar.StatusBar();
            TD.SandBar.StatusBarItem statusBarItem2 = new TD.SandBar.StatusBarItem();
            panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusBarItem1
            // 
            statusBarItem1.MinimumSize = 150;
            resources.ApplyResources(statusBarItem1, "statusBarItem1");
            // 
            // panel1
            // 
            panel1.Controls.Add(this._rightLabel);
            panel1.Controls.Add(this._leftLabel);
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            // 
            // _rightLabel
            // 
            this._rightLabel.AutoEllipsis = true;
            this._rightLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._rightLabel, "_rightLabel");
            this._rightLabel.Name = "_rightLabel";
            // 
            // _leftLabel
            // 
            this._leftLabel.AutoEllipsis = true;
            this._leftLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._leftLabel, "_leftLabel");
            this._leftLabel.Name = "_leftLabel";
            // 
            // statusBar2
            // 
            resources.ApplyResources(statusBar2, "statusBar2");
            statusBar2.Guid = new System.Guid("3dec3fce-5e79-4392-91b7-2b4bd4afb2ab");
            statusBar2.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            statusBarItem2,
            this._ignoreWhitespaceItem,
            this._ignoreCommentsItem,
            this._ignorePropertiesItem});
            statusBar2.Name = "statusBar2";
            statusBar2.OwnerForm = null;
            // 
            // statusBarItem2
            // 
            statusBarItem2.MinimumSize = 150;
            resources.ApplyResources(statusBarItem2, "statusBarItem2");
            // 
            // _ignoreWhitespaceItem
            // 
            this._ignoreWhitespaceItem.MinimumSize = 0;
            resources.ApplyResources(this._ignoreWhitespaceItem, "_ignoreWhitespaceItem");
            // 
            // _ignoreCommentsItem
            // 
            this._ignoreCommentsItem.MinimumSize = 0;
            resources.ApplyResources(this._ignoreCommentsItem, "_ignoreCommentsItem");
            // 
            // _ignorePropertiesItem
            // 
            this._ignorePropertiesItem.MinimumSize = 0;
            resources.ApplyResources(this._ignorePropertiesItem, "_ignorePropertiesItem");
            // 
            // _toolBar
            // 
            this._toolBar.Guid = new System.Guid("0bf856f4-8a77-43b8-972b-5a6dd405802f");
            this._toolBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this._backToProjectDiffButton,
            this._forwardToObjectButton,
            this._nextDiffButton,
            this._previousDiffButton,
            this._acceptDiffBlockButton,
            this._acceptSingleDiffButton,
            this._acceptPropDiffButton,
            this._opposeChangesButton,
            this._compareObjectsModeButton,
            this._compareObjectsPerformButton});
            resources.ApplyResources(this._toolBar, "_toolBar");
            this._toolBar.Name = "_toolBar";
            this._toolBar.Renderer = new TD.SandBar.WhidbeyRenderer();
            // 
            // _backToProjectDiffButton
            // 
            this._backToProjectDiffButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_backToProjectDiffButton.Icon")));
            resources.ApplyResources(this._backToProjectDiffButton, "_backToProjectDiffButton");
            this._backToProjectDiffButton.Activate += new System.EventHandler(this.BackToProjectDiffButton_Activate);
            // 
            // _forwardToObjectButton
            // 
            this._forwardToObjectButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_forwardToObjectButton.Icon")));
            resources.ApplyResources(this._forwardToObjectButton, "_forwardToObjectButton");
            this._forwardToObjectButton.Activate += new System.EventHandler(this.ForwardToObjectButton_Activate);
            // 
            // _nextDiffButton
            // 
            this._nextDiffButton.BeginGroup = true;
            this._nextDiffButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_nextDiffButton.Icon")));
            resources.ApplyResources(this._nextDiffButton, "_nextDiffButton");
            this._nextDiffButton.Activate += new System.EventHandler(this.NextDiffButton_Activate);
            // 
            // _previousDiffButton
            // 
            this._previousDiffButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_previousDiffButton.Icon")));
            resources.ApplyResources(this._previousDiffButton, "_previousDiffButton");
            this._previousDiffButton.Activate += new System.EventHandler(this.PreviousDiffButton_Activate);
            // 
            // _acceptDiffBlockButton
            // 
            this._acceptDiffBlockButton.BeginGroup = true;
            this._acceptDiffBlockButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_acceptDiffBlockButton.Icon")));
            resources.ApplyResources(this._acceptDiffBlockButton, "_acceptDiffBlockButton");
            this._acceptDiffBlockButton.Activate += new System.EventHandler(this.AcceptDiffBlockButton_Activate);
            // 
            // _acceptSingleDiffButton
            // 
            this._acceptSingleDiffButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_acceptSingleDiffButton.Icon")));
            resources.ApplyResources(this._acceptSingleDiffButton, "_acceptSingleDiffButton");
            this._acceptSingleDiffButton.Activate += new System.EventHandler(this.AcceptSingleDiffButton_Activate);
            // 
            // _acceptPropDiffButton
            // 
            this._acceptPropDiffButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_acceptPropDiffButton.Icon")));
            resources.ApplyResources(this._acceptPropDiffButton, "_acceptPropDiffButton");
            this._acceptPropDiffButton.Activate += new System.EventHandler(this.AcceptPropDiffButton_Activate);
            // 
            // _opposeChangesButton
            // 
            this._opposeChangesButton.AutoToggle = TD.SandBar.AutoToggleType.Toggle;
            this._opposeChangesButton.BeginGroup = true;
            this._opposeChangesButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_opposeChangesButton.Icon")));
            resources.ApplyResources(this._opposeChangesButton, "_opposeChangesButton");
            this._opposeChangesButton.Activate += new System.EventHandler(this.OpposeChangesButton_Activate);
            // 
            // _compareObjectsModeButton
            // 
            this._compareObjectsModeButton.AutoToggle = TD.SandBar.AutoToggleType.Toggle;
            this._compareObjectsModeButton.BeginGroup = true;
            this._compareObjectsModeButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_compareObjectsModeButton.Icon")));
            resources.ApplyResources(this._compareObjectsModeButton, "_compareObjectsModeButton");
            this._compareObjectsModeButton.Activate += new System.EventHandler(this.CompareObjectsModeButton_Activate);
            // 
            // _compareObjectsPerformButton
            // 
            resources.ApplyResources(this._compareObjectsPerformButton, "_compareObjectsPerformButton");
            this._compareObjectsPerformButton.Activate += new System.EventHandler(this.ForwardToObjectButton_Activate);
            // 
            // statusBar1
            // 
            resources.ApplyResources(this.statusBar1, "statusBar1");
            this.statusBar1.Guid = new System.Guid("3887c9f2-488b-43d9-8728-ed08269c294d");
            this.statusBar1.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            statusBarItem1,
            this._additionsItem,
            this._deletionsItem,
            this._changesItem});
            this.statusBar1.Name = "statusBar1";
            this.statusBar1.OwnerForm = null;
            // 
            // _additionsItem
            // 
            this._additionsItem.ForeColor = System.Drawing.Color.Green;
            this._additionsItem.MinimumSize = 0;
            resources.ApplyResources(this._additionsItem, "_additionsItem");
            // 
            // _deletionsItem
            // 
            this._deletionsItem.ForeColor = System.Drawing.Color.Blue;
            this._deletionsItem.MinimumSize = 0;
            resources.ApplyResources(this._deletionsItem, "_deletionsItem");
            // 
            // _changesItem
            // 
            this._changesItem.ForeColor = System.Drawing.Color.Red;
            this._changesItem.MinimumSize = 0;
            resources.ApplyResources(this._changesItem, "_changesItem");
            // 
            // _hostPanel
            // 
            resources.ApplyResources(this._hostPanel, "_hostPanel");
            this._hostPanel.Name = "_hostPanel";
            // 
            // DiffView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._hostPanel);
            this.Controls.Add(statusBar2);
            this.Controls.Add(panel1);
            this.Controls.Add(this.statusBar1);
            this.Controls.Add(this._toolBar);
            this.Name = "DiffView";
            panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private TD.SandBar.ToolBar _toolBar;
        private TD.SandBar.ButtonItem _backToProjectDiffButton;
        private TD.SandBar.StatusBar statusBar1;
        private TD.SandBar.StatusBarItem _ignoreWhitespaceItem;
        private TD.SandBar.StatusBarItem _ignoreCommentsItem;
        private TD.SandBar.StatusBarItem _ignorePropertiesItem;
        private TD.SandBar.StatusBarItem _additionsItem;
        private TD.SandBar.StatusBarItem _deletionsItem;
        private TD.SandBar.StatusBarItem _changesItem;
        private TD.SandBar.ButtonItem _opposeChangesButton;
        private TD.SandBar.ButtonItem _compareObjectsModeButton;
        private TD.SandBar.ButtonItem _compareObjectsPerformButton;
        private TD.SandBar.ButtonItem _nextDiffButton;
        private TD.SandBar.ButtonItem _previousDiffButton;
        private TD.SandBar.ButtonItem _acceptSingleDiffButton;
        private TD.SandBar.ButtonItem _acceptDiffBlockButton;
        private System.Windows.Forms.Panel _hostPanel;
        private TD.SandBar.ButtonItem _forwardToObjectButton;
        private TD.SandBar.ButtonItem _acceptPropDiffButton;
        private System.Windows.Forms.Label _rightLabel;
        private System.Windows.Forms.Label _leftLabel;
    }
}
