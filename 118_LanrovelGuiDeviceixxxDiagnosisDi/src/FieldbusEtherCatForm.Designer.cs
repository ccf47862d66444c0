namespace Lanrovel.Gui.Deviceixxx.DiagnosisDialogs.DiagnosticDialogs
{
    partial class FieldbusEtherCatForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FieldbusEtherCatForm));
            this.parameterMonitorComponent = new Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent(this.components);
            this.parameterDialogLabel1 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parCtrl_2362Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parCtrl_2362Sub6 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parCtrl_2363 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parCtrl_2368 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parCtrl_2369 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.fieldbusMappingTableControl = new Lanrovel.Gui.CommonDialogs.FieldbusMappingTableControl();
            this.parameterDialogLabelPdoSelection = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.cbxSelectedPdo = new System.Windows.Forms.ComboBox();
            this.parameterControl0x2362Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2362Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2362Sub5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2362Sub3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2362Sub7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2362Sub8 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.rotarySwitchControl_2363 = new Lanrovel.Gui.Deviceixxx.ParameterDialogs.Toolbox.RotarySwitchControl();
            this.SuspendLayout();
            // 
            // parameterDialogLabel1
            // 
            resources.ApplyResources(this.parameterDialogLabel1, "parameterDialogLabel1");
            this.parameterDialogLabel1.Name = "parameterDialogLabel1";
            // 
            // parCtrl_2362Sub4
            // 
            this.parCtrl_2362Sub4.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayoutEnum.LanrovelLayoutSingleRight;
            resources.ApplyResources(this.parCtrl_2362Sub4, "parCtrl_2362Sub4");
            this.parCtrl_2362Sub4.Name = "parCtrl_2362Sub4";
            this.parCtrl_2362Sub4.ParameterId = "I2362:4";
            this.parCtrl_2362Sub4.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parCtrl_2362Sub6
            // 
            this.parCtrl_2362Sub6.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayoutEnum.LanrovelLayoutSingleRight;
            resources.ApplyResources(this.parCtrl_2362Sub6, "parCtrl_2362Sub6");
            this.parCtrl_2362Sub6.Name = "parCtrl_2362Sub6";
            this.parCtrl_2362Sub6.ParameterId = "I2362:6";
            this.parCtrl_2362Sub6.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parCtrl_2363
            // 
            this.parCtrl_2363.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayoutEnum.LanrovelLayoutTripleRight;
            resources.ApplyResources(this.parCtrl_2363, "parCtrl_2363");
            this.parCtrl_2363.Name = "parCtrl_2363";
            this.parCtrl_2363.ParameterId = "I2363:0";
            this.parCtrl_2363.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parCtrl_2368
            // 
            this.parCtrl_2368.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayoutEnum.LanrovelLayoutSingleRight;
            resources.ApplyResources(this.parCtrl_2368, "parCtrl_2368");
            this.parCtrl_2368.Name = "parCtrl_2368";
            this.parCtrl_2368.ParameterId = "I2368:0";
            this.parCtrl_2368.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parCtrl_2369
            // 
            this.parCtrl_2369.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayoutEnum.LanrovelLayoutSingleRight;
            resources.ApplyResources(this.parCtrl_2369, "parCtrl_2369");
            this.parCtrl_2369.Name = "parCtrl_2369";
            this.parCtrl_2369.ParameterId = "I2369:0";
            this.parCtrl_2369.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // fieldbusMappingTableControl
            // 
            resources.ApplyResources(this.fieldbusMappingTableControl, "fieldbusMappingTableControl");
            this.fieldbusMappingTableControl.AppliedPdoType = Lanrovel.Gui.CommonDialogs.PdoType.Rmpdo;
            this.fieldbusMappingTableControl.MappingParameter = null;
            this.fieldbusMappingTableControl.Name = "fieldbusMappingTableControl";
            this.fieldbusMappingTableControl.ReadOnly = false;
            this.fieldbusMappingTableControl.ShowEdit = true;
            this.fieldbusMappingTableControl.ShowOnlyMappedParameter = false;
            this.fieldbusMappingTableControl.Title = null;
            // 
            // parameterDialogLabelPdoSelection
            // 
            resources.ApplyResources(this.parameterDialogLabelPdoSelection, "parameterDialogLabelPdoSelection");
            this.parameterDialogLabelPdoSelection.Name = "parameterDialogLabelPdoSelection";
            // 
            // cbxSelectedPdo
            // 
            this.cbxSelectedPdo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbxSelectedPdo, "cbxSelectedPdo");
            this.cbxSelectedPdo.FormattingEnabled = true;
            this.cbxSelectedPdo.Items.AddRange(new object[] {
            resources.GetString("cbxSelectedPdo.Items"),
            resources.GetString("cbxSelectedPdo.Items1")});
            this.cbxSelectedPdo.Name = "cbxSelectedPdo";
            this.cbxSelectedPdo.SelectedIndexChanged += new System.EventHandler(this.cbxSelectedPdo_SelectedIndexChanged);
            // 
            // parameterControl0x2362Sub2
            // 
            this.parameterControl0x2362Sub2.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayoutEnum.LanrovelLayoutSingleRight;
            resources.ApplyResources(this.parameterControl0x2362Sub2, "parameterControl0x2362Sub2");
            this.parameterControl0x2362Sub2.Name = "parameterControl0x2362Sub2";
            this.parameterControl0x2362Sub2.ParameterId = "I2362:2";
            this.parameterControl0x2362Sub2.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2362Sub1
            // 
            this.parameterControl0x2362Sub1.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayoutEnum.LanrovelLayoutSingleRight;
            resources.ApplyResources(this.parameterControl0x2362Sub1, "parameterControl0x2362Sub1");
            this.parameterControl0x2362Sub1.Name = "parameterControl0x2362Sub1";
            this.parameterControl0x2362Sub1.ParameterId = "I2362:1";
            this.parameterControl0x2362Sub1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2362Sub5
            // 
            this.parameterControl0x2362Sub5.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayoutEnum.LanrovelLayoutSingleRight;
            resources.ApplyResources(this.parameterControl0x2362Sub5, "parameterControl0x2362Sub5");
            this.parameterControl0x2362Sub5.Name = "parameterControl0x2362Sub5";
            this.parameterControl0x2362Sub5.ParameterId = "I2362:5";
            this.parameterControl0x2362Sub5.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2362Sub3
            // 
            this.parameterControl0x2362Sub3.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayoutEnum.LanrovelLayoutSingleRight;
            resources.ApplyResources(this.parameterControl0x2362Sub3, "parameterControl0x2362Sub3");
            this.parameterControl0x2362Sub3.Name = "parameterControl0x2362Sub3";
            this.parameterControl0x2362Sub3.ParameterId = "I2362:3";
            this.parameterControl0x2362Sub3.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2362Sub7
            // 
            resources.ApplyResources(this.parameterControl0x2362Sub7, "parameterControl0x2362Sub7");
            this.parameterControl0x2362Sub7.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayoutEnum.LanrovelLayoutSingleRight;
            this.parameterControl0x2362Sub7.Name = "parameterControl0x2362Sub7";
            this.parameterControl0x2362Sub7.ParameterId = "I2362:7";
            this.parameterControl0x2362Sub7.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2362Sub8
            // 
            resources.ApplyResources(this.parameterControl0x2362Sub8, "parameterControl0x2362Sub8");
            this.parameterControl0x2362Sub8.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayoutEnum.LanrovelLayoutSingleRight;
            this.parameterControl0x2362Sub8.Name = "parameterControl0x2362Sub8";
            this.parameterControl0x2362Sub8.ParameterId = "I2362:8";
            this.parameterControl0x2362Sub8.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // rotarySwitchControl_2363
            // 
            resources.ApplyResources(this.rotarySwitchControl_2363, "rotarySwitchControl_2363");
            this.rotarySwitchControl_2363.Name = "rotarySwitchControl_2363";
            this.rotarySwitchControl_2363.ParameterId = "I2363:0";
            this.rotarySwitchControl_2363.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // FieldbusEtherCatForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.parameterControl0x2362Sub7);
            this.Controls.Add(this.parameterControl0x2362Sub8);
            this.Controls.Add(this.parameterControl0x2362Sub5);
            this.Controls.Add(this.parameterControl0x2362Sub3);
            this.Controls.Add(this.parameterControl0x2362Sub2);
            this.Controls.Add(this.parameterControl0x2362Sub1);
            this.Controls.Add(this.fieldbusMappingTableControl);
            this.Controls.Add(this.parameterDialogLabelPdoSelection);
            this.Controls.Add(this.cbxSelectedPdo);
            this.Controls.Add(this.rotarySwitchControl_2363);
            this.Controls.Add(this.parCtrl_2363);
            this.Controls.Add(this.parCtrl_2369);
            this.Controls.Add(this.parCtrl_2368);
            this.Controls.Add(this.parCtrl_2362Sub6);
            this.Controls.Add(this.parCtrl_2362Sub4);
            this.Controls.Add(this.parameterDialogLabel1);
            this.Name = "FieldbusEtherCatForm";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FieldbusEtherCatForm_FormClosed);
            this.ResumeLayout(false);

        }

        #endregion

        private Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent parameterMonitorComponent;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel1;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrl_2362Sub4;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrl_2362Sub6;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrl_2363;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrl_2368;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrl_2369;
        private Lanrovel.Gui.Deviceixxx.ParameterDialogs.Toolbox.RotarySwitchControl rotarySwitchControl_2363;
        private Lanrovel.Gui.CommonDialogs.FieldbusMappingTableControl fieldbusMappingTableControl;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelPdoSelection;
        private System.Windows.Forms.ComboBox cbxSelectedPdo;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2362Sub2;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2362Sub1;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2362Sub5;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2362Sub3;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2362Sub7;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2362Sub8;
    }
}
