namespace AlleTro.Import_Export_MM
{
    partial class LoadMachineModuleDialogue
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Button _buttonCancel;
        private System.Windows.Forms.Button _buttonOK;
        private System.Windows.Forms.Panel _wizardPanel;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox _tbRootName;
        private System.Windows.Forms.TextBox _tbName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TabControl _bcMaschineModule;
        private System.Windows.Forms.TabPage _tabPageLanrovelMM;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _treeViewMMLanrovel;
        private System.Windows.Forms.TabPage _tabPageUserMM;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _treeViewMMUser;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.Label _divider;
        private System.Windows.Forms.Label _descriptionLabel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox _tbUserDefinedBaseName;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoadMachineModuleDialogue));
            this._descriptionLabel = new System.Windows.Forms.Label();
            this._divider = new System.Windows.Forms.Label();
            this._buttonCancel = new System.Windows.Forms.Button();
            this._buttonOK = new System.Windows.Forms.Button();
            this._wizardPanel = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this._tbUserDefinedBaseName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this._tbRootName = new System.Windows.Forms.TextBox();
            this._tbName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this._bcMaschineModule = new System.Windows.Forms.TabControl();
            this._tabPageLanrovelMM = new System.Windows.Forms.TabPage();
            this._treeViewMMLanrovel = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._tabPageUserMM = new System.Windows.Forms.TabPage();
            this._treeViewMMUser = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            System.Windows.Forms.Panel panel1 = new System.Windows.Forms.Panel();
            panel1.SuspendLayout();
            this._wizardPanel.SuspendLayout();
            this._bcMaschineModule.SuspendLayout();
            this._tabPageLanrovelMM.SuspendLayout();
            this._tabPageUserMM.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            panel1.BackColor = System.Drawing.Color.White;
            panel1.Controls.Add(this._descriptionLabel);
            panel1.Controls.Add(this._divider);
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            // 
            // _descriptionLabel
            // 
            this._descriptionLabel.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this._descriptionLabel, "_descriptionLabel");
            this._descriptionLabel.Name = "_descriptionLabel";
            this._descriptionLabel.Click += new System.EventHandler(this._descriptionLabel_Click);
            // 
            // _divider
            // 
            this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._divider, "_divider");
            this._divider.Name = "_divider";
            // 
            // _buttonCancel
            // 
            resources.ApplyResources(this._buttonCancel, "_buttonCancel");
            this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._buttonCancel.Name = "_buttonCancel";
            this._buttonCancel.UseVisualStyleBackColor = true;
            // 
            // _buttonOK
            // 
            resources.ApplyResources(this._buttonOK, "_buttonOK");
            this._buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._buttonOK.Name = "_buttonOK";
            this._buttonOK.UseVisualStyleBackColor = true;
            this._buttonOK.Click += new System.EventHandler(this._buttonOK_Click);
            // 
            // _wizardPanel
            // 
            this._wizardPanel.Controls.Add(this.label1);
            this._wizardPanel.Controls.Add(this._tbUserDefinedBaseName);
            this._wizardPanel.Controls.Add(this.label3);
            this._wizardPanel.Controls.Add(this._tbRootName);
            this._wizardPanel.Controls.Add(this._tbName);
            this._wizardPanel.Controls.Add(this.label2);
            resources.ApplyResources(this._wizardPanel, "_wizardPanel");
            this._wizardPanel.Name = "_wizardPanel";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _tbUserDefinedBaseName
            // 
            this._tbUserDefinedBaseName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this._tbUserDefinedBaseName, "_tbUserDefinedBaseName");
            this._tbUserDefinedBaseName.Name = "_tbUserDefinedBaseName";
            this._tbUserDefinedBaseName.TextChanged += new System.EventHandler(this.OnUserDefinedTextBoxChanged);
            this._tbUserDefinedBaseName.KeyDown += new System.Windows.Forms.KeyEventHandler(this._tbUserDefinedBaseName_KeyDown);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _tbRootName
            // 
            this._tbRootName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this._tbRootName, "_tbRootName");
            this._tbRootName.Name = "_tbRootName";
            this._tbRootName.ReadOnly = true;
            this._tbRootName.TabStop = false;
            // 
            // _tbName
            // 
            resources.ApplyResources(this._tbName, "_tbName");
            this._tbName.Name = "_tbName";
            this._tbName.TextChanged += new System.EventHandler(this.OnNameTextChanged);
            this._tbName.KeyDown += new System.Windows.Forms.KeyEventHandler(this._tbName_KeyDown);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _bcMaschineModule
            // 
            this._bcMaschineModule.Controls.Add(this._tabPageLanrovelMM);
            this._bcMaschineModule.Controls.Add(this._tabPageUserMM);
            resources.ApplyResources(this._bcMaschineModule, "_bcMaschineModule");
            this._bcMaschineModule.Name = "_bcMaschineModule";
            this._bcMaschineModule.SelectedIndex = 0;
            this._bcMaschineModule.SelectedIndexChanged += new System.EventHandler(this.OnTabIndexChanged);
            this._bcMaschineModule.TabIndexChanged += new System.EventHandler(this.OnTabIndexChanged);
            // 
            // _tabPageLanrovelMM
            // 
            this._tabPageLanrovelMM.Controls.Add(this._treeViewMMLanrovel);
            resources.ApplyResources(this._tabPageLanrovelMM, "_tabPageLanrovelMM");
            this._tabPageLanrovelMM.Name = "_tabPageLanrovelMM";
            this._tabPageLanrovelMM.UseVisualStyleBackColor = true;
            // 
            // _treeViewMMLanrovel
            // 
            this._treeViewMMLanrovel.AllowColumnReorder = false;
            this._treeViewMMLanrovel.AutoRestoreSelection = false;
            this._treeViewMMLanrovel.BackColor = System.Drawing.SystemColors.Window;
            this._treeViewMMLanrovel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._treeViewMMLanrovel, "_treeViewMMLanrovel");
            this._treeViewMMLanrovel.DoNotShrinkColumnsAutomatically = false;
            this._treeViewMMLanrovel.ForceFocusOnClick = false;
            this._treeViewMMLanrovel.GridLines = false;
            this._treeViewMMLanrovel.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._treeViewMMLanrovel.ImmediateEdit = false;
            this._treeViewMMLanrovel.Indent = 20;
            this._treeViewMMLanrovel.KeepColumnWidthsAdjusted = false;
            this._treeViewMMLanrovel.Model = null;
            this._treeViewMMLanrovel.MultiSelect = false;
            this._treeViewMMLanrovel.Name = "_treeViewMMLanrovel";
            this._treeViewMMLanrovel.NoSearchStrings = false;
            this._treeViewMMLanrovel.OnlyWhenFocused = false;
            this._treeViewMMLanrovel.OpenEditOnDblClk = false;
            this._treeViewMMLanrovel.ReadOnly = false;
            this._treeViewMMLanrovel.Scrollable = true;
            this._treeViewMMLanrovel.ShowLines = true;
            this._treeViewMMLanrovel.ShowPlusMinus = true;
            this._treeViewMMLanrovel.ShowRootLines = true;
            this._treeViewMMLanrovel.ToggleOnDblClk = false;
            this._treeViewMMLanrovel.SelectionChanged += new System.EventHandler(this.OnSelectionChanged);
            this._treeViewMMLanrovel.Validating += new System.ComponentModel.CancelEventHandler(this._treeViewMMLanrovel_Validating);
            // 
            // _tabPageUserMM
            // 
            this._tabPageUserMM.Controls.Add(this._treeViewMMUser);
            resources.ApplyResources(this._tabPageUserMM, "_tabPageUserMM");
            this._tabPageUserMM.Name = "_tabPageUserMM";
            this._tabPageUserMM.UseVisualStyleBackColor = true;
            // 
            // _treeViewMMUser
            // 
            this._treeViewMMUser.AllowColumnReorder = false;
            this._treeViewMMUser.AutoRestoreSelection = false;
            this._treeViewMMUser.BackColor = System.Drawing.SystemColors.Window;
            this._treeViewMMUser.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._treeViewMMUser, "_treeViewMMUser");
            this._treeViewMMUser.DoNotShrinkColumnsAutomatically = false;
            this._treeViewMMUser.ForceFocusOnClick = false;
            this._treeViewMMUser.GridLines = false;
            this._treeViewMMUser.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._treeViewMMUser.ImmediateEdit = false;
            this._treeViewMMUser.Indent = 20;
            this._treeViewMMUser.KeepColumnWidthsAdjusted = false;
            this._treeViewMMUser.Model = null;
            this._treeViewMMUser.MultiSelect = false;
            this._treeViewMMUser.Name = "_treeViewMMUser";
            this._treeViewMMUser.NoSearchStrings = false;
            this._treeViewMMUser.OnlyWhenFocused = false;
            this._treeViewMMUser.OpenEditOnDblClk = false;
            this._treeViewMMUser.ReadOnly = false;
            this._treeViewMMUser.Scrollable = true;
            this._treeViewMMUser.ShowLines = true;
            this._treeViewMMUser.ShowPlusMinus = false;
            this._treeViewMMUser.ShowRootLines = false;
            this._treeViewMMUser.ToggleOnDblClk = false;
            this._treeViewMMUser.SelectionChanged += new System.EventHandler(this.OnSelectionChanged);
            this._treeViewMMUser.Validating += new System.ComponentModel.CancelEventHandler(this._treeViewMMUser_Validating);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // LoadMachineModuleDialogue
            // 
            this.AcceptButton = this._buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._bcMaschineModule);
            this.Controls.Add(panel1);
            this.Controls.Add(this._wizardPanel);
            this.Controls.Add(this._buttonCancel);
            this.Controls.Add(this._buttonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoadMachineModuleDialogue";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            panel1.ResumeLayout(false);
            this._wizardPanel.ResumeLayout(false);
            this._wizardPanel.PerformLayout();
            this._bcMaschineModule.ResumeLayout(false);
            this._tabPageLanrovelMM.ResumeLayout(false);
            this._tabPageUserMM.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
