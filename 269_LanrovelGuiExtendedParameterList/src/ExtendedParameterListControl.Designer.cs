namespace Lanrovel.Gui.ExtendedParameterList
{
    partial class ExtendedParameterListControl
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (WriteAccessProtectionManager != null)
            {
                WriteAccessProtectionManager.WriteAccessProtectionStateChanged -= WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;
                WriteAccessProtectionManager = null;
            }

            if (Configuration != null)
            {
                Configuration.ConfigurationValueChanged -= Configuration_configurationValueChanged;
            }

            if (disposing && components != null)
            {
                components.Dispose();
            }

            if (FavoriteChangeNotifier != null)
            {
                FavoriteChangeNotifier.MonitorWindowFavoritesModified -= FavoriteChangeNotifier_MonitorWindowFavoritesModified;
            }

            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExtendedParameterListControl));
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.parameterMenuTree = new Gui.ParameterList.ParameterMenuTreeControl();
            this.parameterMenuJalousie = new Gui.ParameterList.ParameterMenuControl();
            this.parameterList = new Gui.ParameterList.ParameterListControl();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.tsbWriteValueFromLinkedOfflineDeviceToDevice = new System.Windows.Forms.ToolStripButton();
            this.tsbWriteValueFromDeviceToLinkedOfflineDevice = new System.Windows.Forms.ToolStripButton();
            this.tsbApplyFactorySetting = new System.Windows.Forms.ToolStripButton();
            this.tsbPrint = new System.Windows.Forms.ToolStripButton();
            this.tsbConfigUserMenu = new System.Windows.Forms.ToolStripButton();
            this.toolStripComboBoxKeypadView = new System.Windows.Forms.ToolStripComboBox();
            this.tsbCopy = new System.Windows.Forms.ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.parameterMenuTree);
            this.splitContainer.Panel1.Controls.Add(this.parameterMenuJalousie);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.parameterList);
            // 
            // parameterMenuTree
            // 
            resources.ApplyResources(this.parameterMenuTree, "parameterMenuTree");
            this.parameterMenuTree.BackColor = System.Drawing.Color.Gray;
            this.parameterMenuTree.Name = "parameterMenuTree";
            this.parameterMenuTree.SelectedItemChanging += new System.EventHandler(this.parameterMenuTree_SelectedItemChanging);
            this.parameterMenuTree.SelectedItemChanged += new System.EventHandler(this.parameterMenuTree_SelectedItemChanged);
            // 
            // parameterMenuJalousie
            // 
            resources.ApplyResources(this.parameterMenuJalousie, "parameterMenuJalousie");
            this.parameterMenuJalousie.BackColor = System.Drawing.Color.Gray;
            this.parameterMenuJalousie.Name = "parameterMenuJalousie";
            this.parameterMenuJalousie.SelectedItemChanging += new System.EventHandler(this.parameterMenuJalousie_SelectedItemChanging);
            this.parameterMenuJalousie.SelectedItemChanged += new System.EventHandler(this.parameterMenuJalousie_SelectedItemChanged);
            // 
            // parameterList
            // 
            this.parameterList.AllowEdit = false;
            resources.ApplyResources(this.parameterList, "parameterList");
            this.parameterList.IsInfoVisible = true;
            this.parameterList.Name = "parameterList";
            this.parameterList.ViewContext = null;
            this.parameterList.SelectedParametersChanged += new System.EventHandler(this.parameterList_SelectedParametersChanged);
            this.parameterList.VisibleParametersChanged += new System.EventHandler(this.parameterList_VisibleParametersChanged);
            // 
            // toolStrip
            // 
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbWriteValueFromLinkedOfflineDeviceToDevice,
            this.tsbWriteValueFromDeviceToLinkedOfflineDevice,
            this.tsbApplyFactorySetting,
            this.tsbPrint,
            this.tsbCopy,
            this.tsbConfigUserMenu,
            this.toolStripComboBoxKeypadView});
            this.toolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            resources.ApplyResources(this.toolStrip, "toolStrip");
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // tsbWriteValueFromLinkedOfflineDeviceToDevice
            // 
            this.tsbWriteValueFromLinkedOfflineDeviceToDevice.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsbWriteValueFromLinkedOfflineDeviceToDevice, "tsbWriteValueFromLinkedOfflineDeviceToDevice");
            this.tsbWriteValueFromLinkedOfflineDeviceToDevice.Name = "tsbWriteValueFromLinkedOfflineDeviceToDevice";
            this.tsbWriteValueFromLinkedOfflineDeviceToDevice.Click += new System.EventHandler(this.tsbWriteValueFromLinkedOfflineDeviceToDevice_Click);
            // 
            // tsbWriteValueFromDeviceToLinkedOfflineDevice
            // 
            this.tsbWriteValueFromDeviceToLinkedOfflineDevice.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsbWriteValueFromDeviceToLinkedOfflineDevice, "tsbWriteValueFromDeviceToLinkedOfflineDevice");
            this.tsbWriteValueFromDeviceToLinkedOfflineDevice.Name = "tsbWriteValueFromDeviceToLinkedOfflineDevice";
            this.tsbWriteValueFromDeviceToLinkedOfflineDevice.Click += new System.EventHandler(this.tsbWriteValueFromDeviceToLinkedOfflineDevice_Click);
            // 
            // tsbApplyFactorySetting
            // 
            this.tsbApplyFactorySetting.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsbApplyFactorySetting, "tsbApplyFactorySetting");
            this.tsbApplyFactorySetting.Name = "tsbApplyFactorySetting";
            this.tsbApplyFactorySetting.Click += new System.EventHandler(this.tsbApplyFactorySetting_Click);
            // 
            // tsbPrint
            // 
            this.tsbPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsbPrint, "tsbPrint");
            this.tsbPrint.Name = "tsbPrint";
            this.tsbPrint.Click += new System.EventHandler(this.tsbPrint_Click);
            // 
            // tsbConfigUserMenu
            // 
            this.tsbConfigUserMenu.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsbConfigUserMenu, "tsbConfigUserMenu");
            this.tsbConfigUserMenu.Name = "tsbConfigUserMenu";
            this.tsbConfigUserMenu.Click += new System.EventHandler(this.tsbConfigUserMenu_Click);
            // 
            // toolStripComboBoxKeypadView
            // 
            this.toolStripComboBoxKeypadView.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripComboBoxKeypadView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.toolStripComboBoxKeypadView, "toolStripComboBoxKeypadView");
            this.toolStripComboBoxKeypadView.Items.AddRange(new object[] {
            resources.GetString("toolStripComboBoxKeypadView.Items"),
            resources.GetString("toolStripComboBoxKeypadView.Items1")});
            this.toolStripComboBoxKeypadView.Name = "toolStripComboBoxKeypadView";
            this.toolStripComboBoxKeypadView.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxKeypadView_SelectedIndexChanged);
            // 
            // tsbCopy
            // 
            this.tsbCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbCopy.Image = global::Lanrovel.Gui.ExtendedParameterList.ResourcesStrings.copy_32x32;
            resources.ApplyResources(this.tsbCopy, "tsbCopy");
            this.tsbCopy.Name = "tsbCopy";
            this.tsbCopy.Click += new System.EventHandler(this.tsbCopy_Click);
            // 
            // ExtendedParameterListControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.toolStrip);
            this.Name = "ExtendedParameterListControl";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.ParameterListAddInControl_Load);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer;
        private Gui.ParameterList.ParameterMenuControl parameterMenuJalousie;
        private Gui.ParameterList.ParameterListControl parameterList;
        private Gui.ParameterList.ParameterMenuTreeControl parameterMenuTree;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton tsbApplyFactorySetting;
        private System.Windows.Forms.ToolStripButton tsbPrint;
        private System.Windows.Forms.ToolStripButton tsbConfigUserMenu;
        private System.Windows.Forms.ToolStripComboBox toolStripComboBoxKeypadView;
        private System.Windows.Forms.ToolStripButton tsbWriteValueFromLinkedOfflineDeviceToDevice;
        private System.Windows.Forms.ToolStripButton tsbWriteValueFromDeviceToLinkedOfflineDevice;
        private System.Windows.Forms.ToolStripButton tsbCopy;
    }
}
