namespace Lanrovel.ParameterDialogs.Devicec500.Communication
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Gui.ParameterDialogs;
    using Lanrovel.Gui.ParameterToolbox;
    using Lanrovel.GuiToolbox;
    using global::ParameterDialogs.Devicec500.Properties;

    public partial class FirewallControl : ParameterDialogBase
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FirewallControl));
            this.panelHeader = new System.Windows.Forms.Panel();
            this.pictureBox_Activation = new System.Windows.Forms.PictureBox();
            this.pictureBox_ClientIpRange = new System.Windows.Forms.PictureBox();
            this.pictureBoxIPrange4 = new System.Windows.Forms.PictureBox();
            this.pictureBoxIPrange3 = new System.Windows.Forms.PictureBox();
            this.pictureBoxIPrange2 = new System.Windows.Forms.PictureBox();
            this.pictureBoxIPrange1 = new System.Windows.Forms.PictureBox();
            this.parameterDialogLabel60 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel59 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel58 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel57 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel11 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel10 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel9 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel8 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel7 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterControl0x5910Sub9 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterMonitorComponentFirewallDeactivated = new Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent(this.components);
            this.parameterControl0x5910Sub7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5910Sub5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5910Sub3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5910Sub8 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5910Sub6 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5910Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5910Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterDialogLabel6 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel5 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel4 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel3 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel2 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.rotatableLabel3 = new Lanrovel.GuiToolbox.RotatableLabel();
            this.rotatableLabel2 = new Lanrovel.GuiToolbox.RotatableLabel();
            this.rotatableLabel1 = new Lanrovel.GuiToolbox.RotatableLabel();
            this.parameterDialogLabel12 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.deviceVisualizationControl = new Lanrovel.ParameterDialogs.Devicec500.Common.DeviceVisualizationControl();
            this.parameterDialogLabel1 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterControl1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterValueComponent0x5910Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5911Sub3 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.pictureBoxPortRange4 = new System.Windows.Forms.PictureBox();
            this.pictureBoxPortRange3 = new System.Windows.Forms.PictureBox();
            this.pictureBoxPortRange2 = new System.Windows.Forms.PictureBox();
            this.pictureBoxPortRange1 = new System.Windows.Forms.PictureBox();
            this.parameterValueComponent0x5910Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5910Sub3 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5910Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5910Sub5 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5910Sub6 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5910Sub7 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5910Sub8 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5910Sub9 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5913Sub8 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5913Sub9 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5913Sub19 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5913Sub18 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5913Sub29 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5913Sub28 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5913Sub39 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5913Sub38 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5911Sub33 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5911Sub53 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5912Sub3 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5912Sub13 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5912Sub33 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5912Sub43 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5912Sub53 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5912Sub63 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5912Sub73 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5912Sub93 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5912Sub103 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5912Sub133 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5913Sub3 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5913Sub13 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5913Sub23 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x5913Sub33 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.expandablePanelApplicationPorts = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.panel0x5913n3 = new System.Windows.Forms.Panel();
            this.bitCheckboxControl0x5913Sub31Bit2 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5913Sub31Bit1 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5913Sub31Bit0 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.parameterControl0x5913Sub32 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panel0x5913n2 = new System.Windows.Forms.Panel();
            this.bitCheckboxControl0x5913Sub21Bit2 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5913Sub21Bit1 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5913Sub21Bit0 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.parameterControl0x5913Sub22 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panel0x5913n1 = new System.Windows.Forms.Panel();
            this.bitCheckboxControl0x5913Sub11Bit2 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5913Sub11Bit1 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5913Sub11Bit0 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.parameterControl0x5913Sub12 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panel0x5913n0 = new System.Windows.Forms.Panel();
            this.bitCheckboxControl0x5913Sub1Bit2 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5913Sub1Bit1 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5913Sub1Bit0 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.parameterControl0x5913Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5913Sub33 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5913Sub23 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5913Sub13 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5913Sub3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5913Sub37 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5913Sub27 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5913Sub17 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5913Sub7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterDialogLabel56 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterControl0x5913Sub39 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5913Sub38 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterDialogLabel55 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterControl0x5913Sub29 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5913Sub28 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterDialogLabel54 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterControl0x5913Sub19 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5913Sub18 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterDialogLabel53 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterControl0x5913Sub9 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5913Sub8 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5913Sub40 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5913Sub30 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5913Sub20 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5913Sub10 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterDialogLabel52 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.expandablePanelRegisteredPorts = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.parameterDialogLabel63 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel62 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel61 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.panel0x5912n15 = new System.Windows.Forms.Panel();
            this.bitCheckboxControl0x5912Sub151Bit2 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5912Sub151Bit1 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5912Sub151Bit0 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.parameterControl0x5912Sub152 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panel0x5912n13 = new System.Windows.Forms.Panel();
            this.bitCheckboxControl0x5912Sub131Bit2 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5912Sub131Bit1 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5912Sub131Bit0 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.parameterControl0x5912Sub132 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panel0x5912n10 = new System.Windows.Forms.Panel();
            this.bitCheckboxControl0x5912Sub101Bit2 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5912Sub101Bit1 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5912Sub101Bit0 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.parameterControl0x5912Sub102 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panel0x5912n9 = new System.Windows.Forms.Panel();
            this.bitCheckboxControl0x5912Sub91Bit2 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5912Sub91Bit1 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5912Sub91Bit0 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.parameterControl0x5912Sub92 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panel0x5912n7 = new System.Windows.Forms.Panel();
            this.bitCheckboxControl0x5912Sub71Bit2 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5912Sub71Bit1 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5912Sub71Bit0 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.parameterControl0x5912Sub72 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panel0x5912n6 = new System.Windows.Forms.Panel();
            this.bitCheckboxControl0x5912Sub61Bit2 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5912Sub61Bit1 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5912Sub61Bit0 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.parameterControl0x5912Sub62 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panel0x5912n5 = new System.Windows.Forms.Panel();
            this.bitCheckboxControl0x5912Sub51Bit2 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5912Sub51Bit1 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5912Sub51Bit0 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.parameterControl0x5912Sub52 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panel0x5912n4 = new System.Windows.Forms.Panel();
            this.bitCheckboxControl0x5912Sub41Bit2 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5912Sub41Bit1 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5912Sub41Bit0 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.parameterControl0x5912Sub42 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panel0x5912n3 = new System.Windows.Forms.Panel();
            this.bitCheckboxControl0x5912Sub31bit2 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5912Sub31Bit1 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5912Sub31Bit0 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.parameterControl0x5912Sub32 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panel0x5912n1 = new System.Windows.Forms.Panel();
            this.bitCheckboxControl0x5912Sub11Bit2 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5912Sub11Bit1 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5912Sub11Bit0 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.parameterControl0x5912Sub12 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panel0x5912n0 = new System.Windows.Forms.Panel();
            this.bitCheckboxControl0x5912Sub1Bit2 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5912Sub1Bit1 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5912Sub1Bit0 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.parameterControl0x5912Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5912Sub133 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterDialogLabel49 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel50 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel51 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterControl0x5912Sub103 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterDialogLabel46 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel47 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel48 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterControl0x5912Sub93 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5912Sub73 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterDialogLabel43 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel44 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel45 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterControl0x5912Sub63 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterDialogLabel40 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel41 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel42 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterControl0x5912Sub53 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterDialogLabel37 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel38 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel39 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterControl0x5912Sub43 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterDialogLabel34 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel35 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel36 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterControl0x5912Sub33 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterDialogLabel31 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel32 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel33 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel28 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel29 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel30 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterControl0x5912Sub13 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterDialogLabel25 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel26 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel27 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterControl0x5912Sub3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterDialogLabel22 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel23 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel24 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterControl0x5912Sub153 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.expandablePanelWellKnownPorts = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.panel0x5911n5 = new System.Windows.Forms.Panel();
            this.bitCheckboxControl0x5911Sub51Bit2 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5911Sub51Bit1 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5911Sub51Bit0 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.parameterControl0x5911Sub52 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panel0x5911n3 = new System.Windows.Forms.Panel();
            this.bitCheckboxControl0x5911Sub31Bit2 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5911Sub31Bit1 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5911Sub31Bit0 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.parameterControl0x5911Sub32 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panel0x5911n0 = new System.Windows.Forms.Panel();
            this.bitCheckboxControl0x5911Sub1Bit2 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5911Sub1Bit1 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.bitCheckboxControl0x5911Sub1Bit0 = new Lanrovel.Gui.ParameterToolbox.BitCheckboxControl();
            this.parameterControl0x5911Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5911Sub53 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5911Sub33 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x5911Sub3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterDialogLabel21 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel20 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel19 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel18 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel17 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel16 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel15 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel14 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel13 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterValueComponent0x5912Sub153 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.panelHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Activation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ClientIpRange)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIPrange4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIPrange3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIPrange2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIPrange1)).BeginInit();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPortRange4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPortRange3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPortRange2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPortRange1)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.expandablePanelApplicationPorts.SuspendLayout();
            this.panel0x5913n3.SuspendLayout();
            this.panel0x5913n2.SuspendLayout();
            this.panel0x5913n1.SuspendLayout();
            this.panel0x5913n0.SuspendLayout();
            this.expandablePanelRegisteredPorts.SuspendLayout();
            this.panel0x5912n15.SuspendLayout();
            this.panel0x5912n13.SuspendLayout();
            this.panel0x5912n10.SuspendLayout();
            this.panel0x5912n9.SuspendLayout();
            this.panel0x5912n7.SuspendLayout();
            this.panel0x5912n6.SuspendLayout();
            this.panel0x5912n5.SuspendLayout();
            this.panel0x5912n4.SuspendLayout();
            this.panel0x5912n3.SuspendLayout();
            this.panel0x5912n1.SuspendLayout();
            this.panel0x5912n0.SuspendLayout();
            this.expandablePanelWellKnownPorts.SuspendLayout();
            this.panel0x5911n5.SuspendLayout();
            this.panel0x5911n3.SuspendLayout();
            this.panel0x5911n0.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelHeader
            // 
            this.panelHeader.Controls.Add(this.pictureBox_Activation);
            this.panelHeader.Controls.Add(this.pictureBox_ClientIpRange);
            this.panelHeader.Controls.Add(this.pictureBoxIPrange4);
            this.panelHeader.Controls.Add(this.pictureBoxIPrange3);
            this.panelHeader.Controls.Add(this.pictureBoxIPrange2);
            this.panelHeader.Controls.Add(this.pictureBoxIPrange1);
            this.panelHeader.Controls.Add(this.parameterDialogLabel60);
            this.panelHeader.Controls.Add(this.parameterDialogLabel59);
            this.panelHeader.Controls.Add(this.parameterDialogLabel58);
            this.panelHeader.Controls.Add(this.parameterDialogLabel57);
            this.panelHeader.Controls.Add(this.parameterDialogLabel11);
            this.panelHeader.Controls.Add(this.parameterDialogLabel10);
            this.panelHeader.Controls.Add(this.parameterDialogLabel9);
            this.panelHeader.Controls.Add(this.parameterDialogLabel8);
            this.panelHeader.Controls.Add(this.parameterDialogLabel7);
            this.panelHeader.Controls.Add(this.parameterControl0x5910Sub9);
            this.panelHeader.Controls.Add(this.parameterControl0x5910Sub7);
            this.panelHeader.Controls.Add(this.parameterControl0x5910Sub5);
            this.panelHeader.Controls.Add(this.parameterControl0x5910Sub3);
            this.panelHeader.Controls.Add(this.parameterControl0x5910Sub8);
            this.panelHeader.Controls.Add(this.parameterControl0x5910Sub6);
            this.panelHeader.Controls.Add(this.parameterControl0x5910Sub4);
            this.panelHeader.Controls.Add(this.parameterControl0x5910Sub2);
            this.panelHeader.Controls.Add(this.parameterDialogLabel6);
            this.panelHeader.Controls.Add(this.parameterDialogLabel5);
            this.panelHeader.Controls.Add(this.parameterDialogLabel4);
            this.panelHeader.Controls.Add(this.parameterDialogLabel3);
            this.panelHeader.Controls.Add(this.parameterDialogLabel2);
            resources.ApplyResources(this.panelHeader, "panelHeader");
            this.panelHeader.Name = "panelHeader";
            // 
            // pictureBox_Activation
            // 
            this.pictureBox_Activation.Image = Resources.ic_info_16x16;
            resources.ApplyResources(this.pictureBox_Activation, "pictureBox_Activation");
            this.pictureBox_Activation.Name = "pictureBox_Activation";
            this.pictureBox_Activation.TabStop = false;
            // 
            // pictureBox_ClientIpRange
            // 
            this.pictureBox_ClientIpRange.Image = Resources.ic_info_16x16;
            resources.ApplyResources(this.pictureBox_ClientIpRange, "pictureBox_ClientIpRange");
            this.pictureBox_ClientIpRange.Name = "pictureBox_ClientIpRange";
            this.pictureBox_ClientIpRange.TabStop = false;
            // 
            // pictureBoxIPrange4
            // 
            this.pictureBoxIPrange4.Image = Resources.ic_error_16x16;
            resources.ApplyResources(this.pictureBoxIPrange4, "pictureBoxIPrange4");
            this.pictureBoxIPrange4.Name = "pictureBoxIPrange4";
            this.pictureBoxIPrange4.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxIPrange4, resources.GetString("pictureBoxIPrange4.ToolTip"));
            // 
            // pictureBoxIPrange3
            // 
            this.pictureBoxIPrange3.Image = Resources.ic_error_16x16;
            resources.ApplyResources(this.pictureBoxIPrange3, "pictureBoxIPrange3");
            this.pictureBoxIPrange3.Name = "pictureBoxIPrange3";
            this.pictureBoxIPrange3.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxIPrange3, resources.GetString("pictureBoxIPrange3.ToolTip"));
            // 
            // pictureBoxIPrange2
            // 
            this.pictureBoxIPrange2.Image = Resources.ic_error_16x16;
            resources.ApplyResources(this.pictureBoxIPrange2, "pictureBoxIPrange2");
            this.pictureBoxIPrange2.Name = "pictureBoxIPrange2";
            this.pictureBoxIPrange2.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxIPrange2, resources.GetString("pictureBoxIPrange2.ToolTip"));
            // 
            // pictureBoxIPrange1
            // 
            this.pictureBoxIPrange1.Image = Resources.ic_error_16x16;
            resources.ApplyResources(this.pictureBoxIPrange1, "pictureBoxIPrange1");
            this.pictureBoxIPrange1.Name = "pictureBoxIPrange1";
            this.pictureBoxIPrange1.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxIPrange1, resources.GetString("pictureBoxIPrange1.ToolTip"));
            // 
            // parameterDialogLabel60
            // 
            resources.ApplyResources(this.parameterDialogLabel60, "parameterDialogLabel60");
            this.parameterDialogLabel60.Name = "parameterDialogLabel60";
            // 
            // parameterDialogLabel59
            // 
            resources.ApplyResources(this.parameterDialogLabel59, "parameterDialogLabel59");
            this.parameterDialogLabel59.Name = "parameterDialogLabel59";
            // 
            // parameterDialogLabel58
            // 
            resources.ApplyResources(this.parameterDialogLabel58, "parameterDialogLabel58");
            this.parameterDialogLabel58.Name = "parameterDialogLabel58";
            // 
            // parameterDialogLabel57
            // 
            resources.ApplyResources(this.parameterDialogLabel57, "parameterDialogLabel57");
            this.parameterDialogLabel57.Name = "parameterDialogLabel57";
            // 
            // parameterDialogLabel11
            // 
            resources.ApplyResources(this.parameterDialogLabel11, "parameterDialogLabel11");
            this.parameterDialogLabel11.Name = "parameterDialogLabel11";
            // 
            // parameterDialogLabel10
            // 
            resources.ApplyResources(this.parameterDialogLabel10, "parameterDialogLabel10");
            this.parameterDialogLabel10.Name = "parameterDialogLabel10";
            // 
            // parameterDialogLabel9
            // 
            resources.ApplyResources(this.parameterDialogLabel9, "parameterDialogLabel9");
            this.parameterDialogLabel9.Name = "parameterDialogLabel9";
            // 
            // parameterDialogLabel8
            // 
            resources.ApplyResources(this.parameterDialogLabel8, "parameterDialogLabel8");
            this.parameterDialogLabel8.Name = "parameterDialogLabel8";
            // 
            // parameterDialogLabel7
            // 
            resources.ApplyResources(this.parameterDialogLabel7, "parameterDialogLabel7");
            this.parameterDialogLabel7.Name = "parameterDialogLabel7";
            // 
            // parameterControl0x5910Sub9
            // 
            this.parameterControl0x5910Sub9.LanrovelLayout = 0;
            resources.ApplyResources(this.parameterControl0x5910Sub9, "parameterControl0x5910Sub9");
            this.parameterControl0x5910Sub9.Name = "parameterControl0x5910Sub9";
            this.parameterControl0x5910Sub9.ParameterId = "I5910:9";
            this.parameterControl0x5910Sub9.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            // 
            // parameterControl0x5910Sub7
            // 
            this.parameterControl0x5910Sub7.LanrovelLayout = 0;
            resources.ApplyResources(this.parameterControl0x5910Sub7, "parameterControl0x5910Sub7");
            this.parameterControl0x5910Sub7.Name = "parameterControl0x5910Sub7";
            this.parameterControl0x5910Sub7.ParameterId = "I5910:7";
            this.parameterControl0x5910Sub7.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            // 
            // parameterControl0x5910Sub5
            // 
            this.parameterControl0x5910Sub5.LanrovelLayout = 0;
            resources.ApplyResources(this.parameterControl0x5910Sub5, "parameterControl0x5910Sub5");
            this.parameterControl0x5910Sub5.Name = "parameterControl0x5910Sub5";
            this.parameterControl0x5910Sub5.ParameterId = "I5910:5";
            this.parameterControl0x5910Sub5.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            // 
            // parameterControl0x5910Sub3
            // 
            this.parameterControl0x5910Sub3.LanrovelLayout = 0;
            resources.ApplyResources(this.parameterControl0x5910Sub3, "parameterControl0x5910Sub3");
            this.parameterControl0x5910Sub3.Name = "parameterControl0x5910Sub3";
            this.parameterControl0x5910Sub3.ParameterId = "I5910:3";
            this.parameterControl0x5910Sub3.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            // 
            // parameterControl0x5910Sub8
            // 
            this.parameterControl0x5910Sub8.LanrovelLayout = 0;
            resources.ApplyResources(this.parameterControl0x5910Sub8, "parameterControl0x5910Sub8");
            this.parameterControl0x5910Sub8.Name = "parameterControl0x5910Sub8";
            this.parameterControl0x5910Sub8.ParameterId = "I5910:8";
            this.parameterControl0x5910Sub8.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            // 
            // parameterControl0x5910Sub6
            // 
            this.parameterControl0x5910Sub6.LanrovelLayout = 0;
            resources.ApplyResources(this.parameterControl0x5910Sub6, "parameterControl0x5910Sub6");
            this.parameterControl0x5910Sub6.Name = "parameterControl0x5910Sub6";
            this.parameterControl0x5910Sub6.ParameterId = "I5910:6";
            this.parameterControl0x5910Sub6.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            // 
            // parameterControl0x5910Sub4
            // 
            this.parameterControl0x5910Sub4.LanrovelLayout = 0;
            resources.ApplyResources(this.parameterControl0x5910Sub4, "parameterControl0x5910Sub4");
            this.parameterControl0x5910Sub4.Name = "parameterControl0x5910Sub4";
            this.parameterControl0x5910Sub4.ParameterId = "I5910:4";
            this.parameterControl0x5910Sub4.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            // 
            // parameterControl0x5910Sub2
            // 
            this.parameterControl0x5910Sub2.LanrovelLayout = 0;
            resources.ApplyResources(this.parameterControl0x5910Sub2, "parameterControl0x5910Sub2");
            this.parameterControl0x5910Sub2.Name = "parameterControl0x5910Sub2";
            this.parameterControl0x5910Sub2.ParameterId = "I5910:2";
            this.parameterControl0x5910Sub2.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            // 
            // parameterDialogLabel6
            // 
            resources.ApplyResources(this.parameterDialogLabel6, "parameterDialogLabel6");
            this.parameterDialogLabel6.Name = "parameterDialogLabel6";
            // 
            // parameterDialogLabel5
            // 
            resources.ApplyResources(this.parameterDialogLabel5, "parameterDialogLabel5");
            this.parameterDialogLabel5.Name = "parameterDialogLabel5";
            // 
            // parameterDialogLabel4
            // 
            resources.ApplyResources(this.parameterDialogLabel4, "parameterDialogLabel4");
            this.parameterDialogLabel4.Name = "parameterDialogLabel4";
            // 
            // parameterDialogLabel3
            // 
            resources.ApplyResources(this.parameterDialogLabel3, "parameterDialogLabel3");
            this.parameterDialogLabel3.Name = "parameterDialogLabel3";
            // 
            // parameterDialogLabel2
            // 
            resources.ApplyResources(this.parameterDialogLabel2, "parameterDialogLabel2");
            this.parameterDialogLabel2.Name = "parameterDialogLabel2";
            // 
            // rotatableLabel3
            // 
            resources.ApplyResources(this.rotatableLabel3, "rotatableLabel3");
            this.rotatableLabel3.Name = "rotatableLabel3";
            this.rotatableLabel3.RotateFlipType = System.Drawing.RotateFlipType.Rotate270FlipNone;
            this.rotatableLabel3.TabStop = false;
            this.rotatableLabel3.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // rotatableLabel2
            // 
            resources.ApplyResources(this.rotatableLabel2, "rotatableLabel2");
            this.rotatableLabel2.Name = "rotatableLabel2";
            this.rotatableLabel2.RotateFlipType = System.Drawing.RotateFlipType.Rotate270FlipNone;
            this.rotatableLabel2.TabStop = false;
            this.rotatableLabel2.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // rotatableLabel1
            // 
            resources.ApplyResources(this.rotatableLabel1, "rotatableLabel1");
            this.rotatableLabel1.Name = "rotatableLabel1";
            this.rotatableLabel1.RotateFlipType = System.Drawing.RotateFlipType.Rotate270FlipNone;
            this.rotatableLabel1.TabStop = false;
            this.rotatableLabel1.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // parameterDialogLabel12
            // 
            resources.ApplyResources(this.parameterDialogLabel12, "parameterDialogLabel12");
            this.parameterDialogLabel12.Name = "parameterDialogLabel12";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.deviceVisualizationControl);
            this.panel3.Controls.Add(this.parameterDialogLabel1);
            this.panel3.Controls.Add(this.parameterControl1);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // deviceVisualizationControl
            // 
            resources.ApplyResources(this.deviceVisualizationControl, "deviceVisualizationControl");
            this.deviceVisualizationControl.Name = "deviceVisualizationControl";
            // 
            // parameterDialogLabel1
            // 
            resources.ApplyResources(this.parameterDialogLabel1, "parameterDialogLabel1");
            this.parameterDialogLabel1.Name = "parameterDialogLabel1";
            // 
            // parameterControl1
            // 
            this.parameterControl1.LanrovelLayout = 9;
            resources.ApplyResources(this.parameterControl1, "parameterControl1");
            this.parameterControl1.Name = "parameterControl1";
            this.parameterControl1.ParameterId = "I5910:1";
            this.parameterControl1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterValueComponent0x5910Sub1
            // 
            this.parameterValueComponent0x5910Sub1.ParameterId = "I5910:1";
            this.parameterValueComponent0x5910Sub1.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x5910Sub1.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5910Sub1_ParameterResultNotified);
            // 
            // parameterValueComponent0x5911Sub3
            // 
            this.parameterValueComponent0x5911Sub3.ParameterId = "I5911:3";
            this.parameterValueComponent0x5911Sub3.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5911Sub3.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5911Sub3_ParameterResultNotified);
            // 
            // pictureBoxPortRange4
            // 
            this.pictureBoxPortRange4.Image = Resources.ic_error_16x16;
            resources.ApplyResources(this.pictureBoxPortRange4, "pictureBoxPortRange4");
            this.pictureBoxPortRange4.Name = "pictureBoxPortRange4";
            this.pictureBoxPortRange4.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxPortRange4, resources.GetString("pictureBoxPortRange4.ToolTip"));
            // 
            // pictureBoxPortRange3
            // 
            this.pictureBoxPortRange3.Image = Resources.ic_error_16x16;
            resources.ApplyResources(this.pictureBoxPortRange3, "pictureBoxPortRange3");
            this.pictureBoxPortRange3.Name = "pictureBoxPortRange3";
            this.pictureBoxPortRange3.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxPortRange3, resources.GetString("pictureBoxPortRange3.ToolTip"));
            // 
            // pictureBoxPortRange2
            // 
            this.pictureBoxPortRange2.Image = Resources.ic_error_16x16;
            resources.ApplyResources(this.pictureBoxPortRange2, "pictureBoxPortRange2");
            this.pictureBoxPortRange2.Name = "pictureBoxPortRange2";
            this.pictureBoxPortRange2.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxPortRange2, resources.GetString("pictureBoxPortRange2.ToolTip"));
            // 
            // pictureBoxPortRange1
            // 
            this.pictureBoxPortRange1.Image = Resources.ic_error_16x16;
            resources.ApplyResources(this.pictureBoxPortRange1, "pictureBoxPortRange1");
            this.pictureBoxPortRange1.Name = "pictureBoxPortRange1";
            this.pictureBoxPortRange1.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxPortRange1, resources.GetString("pictureBoxPortRange1.ToolTip"));
            // 
            // parameterValueComponent0x5910Sub2
            // 
            this.parameterValueComponent0x5910Sub2.ParameterId = "I5910:2";
            this.parameterValueComponent0x5910Sub2.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5910Sub2.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5910Sub2_ParameterResultNotified);
            // 
            // parameterValueComponent0x5910Sub3
            // 
            this.parameterValueComponent0x5910Sub3.ParameterId = "I5910:3";
            this.parameterValueComponent0x5910Sub3.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5910Sub3.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5910Sub3_ParameterResultNotified);
            // 
            // parameterValueComponent0x5910Sub4
            // 
            this.parameterValueComponent0x5910Sub4.ParameterId = "I5910:4";
            this.parameterValueComponent0x5910Sub4.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5910Sub4.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5910Sub4_ParameterResultNotified);
            // 
            // parameterValueComponent0x5910Sub5
            // 
            this.parameterValueComponent0x5910Sub5.ParameterId = "I5910:5";
            this.parameterValueComponent0x5910Sub5.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5910Sub5.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5910Sub5_ParameterResultNotified);
            // 
            // parameterValueComponent0x5910Sub6
            // 
            this.parameterValueComponent0x5910Sub6.ParameterId = "I5910:6";
            this.parameterValueComponent0x5910Sub6.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5910Sub6.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5910Sub6_ParameterResultNotified);
            // 
            // parameterValueComponent0x5910Sub7
            // 
            this.parameterValueComponent0x5910Sub7.ParameterId = "I5910:7";
            this.parameterValueComponent0x5910Sub7.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5910Sub7.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5910Sub7_ParameterResultNotified);
            // 
            // parameterValueComponent0x5910Sub8
            // 
            this.parameterValueComponent0x5910Sub8.ParameterId = "I5910:8";
            this.parameterValueComponent0x5910Sub8.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5910Sub8.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5910Sub8_ParameterResultNotified);
            // 
            // parameterValueComponent0x5910Sub9
            // 
            this.parameterValueComponent0x5910Sub9.ParameterId = "I5910:9";
            this.parameterValueComponent0x5910Sub9.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5910Sub9.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5910Sub9_ParameterResultNotified);
            // 
            // parameterValueComponent0x5913Sub8
            // 
            this.parameterValueComponent0x5913Sub8.ParameterId = "I5913:8";
            this.parameterValueComponent0x5913Sub8.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5913Sub8.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5913Sub8_ParameterResultNotified);
            // 
            // parameterValueComponent0x5913Sub9
            // 
            this.parameterValueComponent0x5913Sub9.ParameterId = "I5913:9";
            this.parameterValueComponent0x5913Sub9.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5913Sub9.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5913Sub9_ParameterResultNotified);
            // 
            // parameterValueComponent0x5913Sub19
            // 
            this.parameterValueComponent0x5913Sub19.ParameterId = "I5913:19";
            this.parameterValueComponent0x5913Sub19.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5913Sub19.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5913Sub19_ParameterResultNotified);
            // 
            // parameterValueComponent0x5913Sub18
            // 
            this.parameterValueComponent0x5913Sub18.ParameterId = "I5913:18";
            this.parameterValueComponent0x5913Sub18.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5913Sub18.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5913Sub18_ParameterResultNotified);
            // 
            // parameterValueComponent0x5913Sub29
            // 
            this.parameterValueComponent0x5913Sub29.ParameterId = "I5913:29";
            this.parameterValueComponent0x5913Sub29.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5913Sub29.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5913Sub29_ParameterResultNotified);
            // 
            // parameterValueComponent0x5913Sub28
            // 
            this.parameterValueComponent0x5913Sub28.ParameterId = "I5913:28";
            this.parameterValueComponent0x5913Sub28.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5913Sub28.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5913Sub28_ParameterResultNotified);
            // 
            // parameterValueComponent0x5913Sub39
            // 
            this.parameterValueComponent0x5913Sub39.ParameterId = "I5913:39";
            this.parameterValueComponent0x5913Sub39.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5913Sub39.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5913Sub39_ParameterResultNotified);
            // 
            // parameterValueComponent0x5913Sub38
            // 
            this.parameterValueComponent0x5913Sub38.ParameterId = "I5913:38";
            this.parameterValueComponent0x5913Sub38.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5913Sub38.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5913Sub38_ParameterResultNotified);
            // 
            // parameterValueComponent0x5911Sub33
            // 
            this.parameterValueComponent0x5911Sub33.ParameterId = "I5911:33";
            this.parameterValueComponent0x5911Sub33.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5911Sub33.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5911Sub33_ParameterResultNotified);
            // 
            // parameterValueComponent0x5911Sub53
            // 
            this.parameterValueComponent0x5911Sub53.ParameterId = "I5911:53";
            this.parameterValueComponent0x5911Sub53.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5911Sub53.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5911Sub53_ParameterResultNotified);
            // 
            // parameterValueComponent0x5912Sub3
            // 
            this.parameterValueComponent0x5912Sub3.ParameterId = "I5912:3";
            this.parameterValueComponent0x5912Sub3.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5912Sub3.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5912Sub3_ParameterResultNotified);
            // 
            // parameterValueComponent0x5912Sub13
            // 
            this.parameterValueComponent0x5912Sub13.ParameterId = "I5912:13";
            this.parameterValueComponent0x5912Sub13.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5912Sub13.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5912Sub13_ParameterResultNotified);
            // 
            // parameterValueComponent0x5912Sub33
            // 
            this.parameterValueComponent0x5912Sub33.ParameterId = "I5912:33";
            this.parameterValueComponent0x5912Sub33.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5912Sub33.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5912Sub33_ParameterResultNotified);
            // 
            // parameterValueComponent0x5912Sub43
            // 
            this.parameterValueComponent0x5912Sub43.ParameterId = "I5912:43";
            this.parameterValueComponent0x5912Sub43.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5912Sub43.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5912Sub43_ParameterResultNotified);
            // 
            // parameterValueComponent0x5912Sub53
            // 
            this.parameterValueComponent0x5912Sub53.ParameterId = "I5912:53";
            this.parameterValueComponent0x5912Sub53.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5912Sub53.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5912Sub53_ParameterResultNotified);
            // 
            // parameterValueComponent0x5912Sub63
            // 
            this.parameterValueComponent0x5912Sub63.ParameterId = "I5912:63";
            this.parameterValueComponent0x5912Sub63.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5912Sub63.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5912Sub63_ParameterResultNotified);
            // 
            // parameterValueComponent0x5912Sub73
            // 
            this.parameterValueComponent0x5912Sub73.ParameterId = "I5912:73";
            this.parameterValueComponent0x5912Sub73.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5912Sub73.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5912Sub73_ParameterResultNotified);
            // 
            // parameterValueComponent0x5912Sub93
            // 
            this.parameterValueComponent0x5912Sub93.ParameterId = "I5912:93";
            this.parameterValueComponent0x5912Sub93.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5912Sub93.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5912Sub93_ParameterResultNotified);
            // 
            // parameterValueComponent0x5912Sub103
            // 
            this.parameterValueComponent0x5912Sub103.ParameterId = "I5912:103";
            this.parameterValueComponent0x5912Sub103.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5912Sub103.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5912Sub103_ParameterResultNotified);
            // 
            // parameterValueComponent0x5912Sub133
            // 
            this.parameterValueComponent0x5912Sub133.ParameterId = "I5912:133";
            this.parameterValueComponent0x5912Sub133.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5912Sub133.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5912Sub133_ParameterResultNotified);
            // 
            // parameterValueComponent0x5913Sub3
            // 
            this.parameterValueComponent0x5913Sub3.ParameterId = "I5913:3";
            this.parameterValueComponent0x5913Sub3.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5913Sub3.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5913Sub3_ParameterResultNotified);
            // 
            // parameterValueComponent0x5913Sub13
            // 
            this.parameterValueComponent0x5913Sub13.ParameterId = "I5913:13";
            this.parameterValueComponent0x5913Sub13.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5913Sub13.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5913Sub13_ParameterResultNotified);
            // 
            // parameterValueComponent0x5913Sub23
            // 
            this.parameterValueComponent0x5913Sub23.ParameterId = "I5913:23";
            this.parameterValueComponent0x5913Sub23.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5913Sub23.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5913Sub23_ParameterResultNotified);
            // 
            // parameterValueComponent0x5913Sub33
            // 
            this.parameterValueComponent0x5913Sub33.ParameterId = "I5913:33";
            this.parameterValueComponent0x5913Sub33.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5913Sub33.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5913Sub33_ParameterResultNotified);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.panelHeader);
            this.panel1.Controls.Add(this.panel2);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.rotatableLabel2);
            this.panel2.Controls.Add(this.parameterDialogLabel12);
            this.panel2.Controls.Add(this.rotatableLabel1);
            this.panel2.Controls.Add(this.rotatableLabel3);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // expandablePanelApplicationPorts
            // 
            this.expandablePanelApplicationPorts.Controls.Add(this.panel0x5913n3);
            this.expandablePanelApplicationPorts.Controls.Add(this.panel0x5913n2);
            this.expandablePanelApplicationPorts.Controls.Add(this.panel0x5913n1);
            this.expandablePanelApplicationPorts.Controls.Add(this.panel0x5913n0);
            this.expandablePanelApplicationPorts.Controls.Add(this.pictureBoxPortRange4);
            this.expandablePanelApplicationPorts.Controls.Add(this.pictureBoxPortRange3);
            this.expandablePanelApplicationPorts.Controls.Add(this.pictureBoxPortRange2);
            this.expandablePanelApplicationPorts.Controls.Add(this.pictureBoxPortRange1);
            this.expandablePanelApplicationPorts.Controls.Add(this.parameterControl0x5913Sub33);
            this.expandablePanelApplicationPorts.Controls.Add(this.parameterControl0x5913Sub23);
            this.expandablePanelApplicationPorts.Controls.Add(this.parameterControl0x5913Sub13);
            this.expandablePanelApplicationPorts.Controls.Add(this.parameterControl0x5913Sub3);
            this.expandablePanelApplicationPorts.Controls.Add(this.parameterControl0x5913Sub37);
            this.expandablePanelApplicationPorts.Controls.Add(this.parameterControl0x5913Sub27);
            this.expandablePanelApplicationPorts.Controls.Add(this.parameterControl0x5913Sub17);
            this.expandablePanelApplicationPorts.Controls.Add(this.parameterControl0x5913Sub7);
            this.expandablePanelApplicationPorts.Controls.Add(this.parameterDialogLabel56);
            this.expandablePanelApplicationPorts.Controls.Add(this.parameterControl0x5913Sub39);
            this.expandablePanelApplicationPorts.Controls.Add(this.parameterControl0x5913Sub38);
            this.expandablePanelApplicationPorts.Controls.Add(this.parameterDialogLabel55);
            this.expandablePanelApplicationPorts.Controls.Add(this.parameterControl0x5913Sub29);
            this.expandablePanelApplicationPorts.Controls.Add(this.parameterControl0x5913Sub28);
            this.expandablePanelApplicationPorts.Controls.Add(this.parameterDialogLabel54);
            this.expandablePanelApplicationPorts.Controls.Add(this.parameterControl0x5913Sub19);
            this.expandablePanelApplicationPorts.Controls.Add(this.parameterControl0x5913Sub18);
            this.expandablePanelApplicationPorts.Controls.Add(this.parameterDialogLabel53);
            this.expandablePanelApplicationPorts.Controls.Add(this.parameterControl0x5913Sub9);
            this.expandablePanelApplicationPorts.Controls.Add(this.parameterControl0x5913Sub8);
            this.expandablePanelApplicationPorts.Controls.Add(this.parameterControl0x5913Sub40);
            this.expandablePanelApplicationPorts.Controls.Add(this.parameterControl0x5913Sub30);
            this.expandablePanelApplicationPorts.Controls.Add(this.parameterControl0x5913Sub20);
            this.expandablePanelApplicationPorts.Controls.Add(this.parameterControl0x5913Sub10);
            this.expandablePanelApplicationPorts.Controls.Add(this.parameterDialogLabel52);
            resources.ApplyResources(this.expandablePanelApplicationPorts, "expandablePanelApplicationPorts");
            this.expandablePanelApplicationPorts.ExpandedHeight = 225;
            this.expandablePanelApplicationPorts.Name = "expandablePanelApplicationPorts";
            this.expandablePanelApplicationPorts.ExpandedChanged += new System.EventHandler(this.expandablePanel_ExpandedChanged);
            // 
            // panel0x5913n3
            // 
            this.panel0x5913n3.Controls.Add(this.bitCheckboxControl0x5913Sub31Bit2);
            this.panel0x5913n3.Controls.Add(this.bitCheckboxControl0x5913Sub31Bit1);
            this.panel0x5913n3.Controls.Add(this.bitCheckboxControl0x5913Sub31Bit0);
            this.panel0x5913n3.Controls.Add(this.parameterControl0x5913Sub32);
            resources.ApplyResources(this.panel0x5913n3, "panel0x5913n3");
            this.panel0x5913n3.Name = "panel0x5913n3";
            // 
            // bitCheckboxControl0x5913Sub31Bit2
            // 
            this.bitCheckboxControl0x5913Sub31Bit2.BitExpression = null;
            this.bitCheckboxControl0x5913Sub31Bit2.BitIndex = 2;
            resources.ApplyResources(this.bitCheckboxControl0x5913Sub31Bit2, "bitCheckboxControl0x5913Sub31Bit2");
            this.bitCheckboxControl0x5913Sub31Bit2.Name = "bitCheckboxControl0x5913Sub31Bit2";
            this.bitCheckboxControl0x5913Sub31Bit2.ParameterId = "I5913:31";
            this.bitCheckboxControl0x5913Sub31Bit2.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5913Sub31Bit2.TextRequired = false;
            // 
            // bitCheckboxControl0x5913Sub31Bit1
            // 
            this.bitCheckboxControl0x5913Sub31Bit1.BitExpression = null;
            this.bitCheckboxControl0x5913Sub31Bit1.BitIndex = 1;
            resources.ApplyResources(this.bitCheckboxControl0x5913Sub31Bit1, "bitCheckboxControl0x5913Sub31Bit1");
            this.bitCheckboxControl0x5913Sub31Bit1.Name = "bitCheckboxControl0x5913Sub31Bit1";
            this.bitCheckboxControl0x5913Sub31Bit1.ParameterId = "I5913:31";
            this.bitCheckboxControl0x5913Sub31Bit1.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5913Sub31Bit1.TextRequired = false;
            // 
            // bitCheckboxControl0x5913Sub31Bit0
            // 
            this.bitCheckboxControl0x5913Sub31Bit0.BitExpression = null;
            resources.ApplyResources(this.bitCheckboxControl0x5913Sub31Bit0, "bitCheckboxControl0x5913Sub31Bit0");
            this.bitCheckboxControl0x5913Sub31Bit0.Name = "bitCheckboxControl0x5913Sub31Bit0";
            this.bitCheckboxControl0x5913Sub31Bit0.ParameterId = "I5913:31";
            this.bitCheckboxControl0x5913Sub31Bit0.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5913Sub31Bit0.TextRequired = false;
            // 
            // parameterControl0x5913Sub32
            // 
            this.parameterControl0x5913Sub32.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5913Sub32, "parameterControl0x5913Sub32");
            this.parameterControl0x5913Sub32.Name = "parameterControl0x5913Sub32";
            this.parameterControl0x5913Sub32.ParameterId = "I5913:32";
            this.parameterControl0x5913Sub32.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5913Sub32.UnitText = "";
            // 
            // panel0x5913n2
            // 
            this.panel0x5913n2.Controls.Add(this.bitCheckboxControl0x5913Sub21Bit2);
            this.panel0x5913n2.Controls.Add(this.bitCheckboxControl0x5913Sub21Bit1);
            this.panel0x5913n2.Controls.Add(this.bitCheckboxControl0x5913Sub21Bit0);
            this.panel0x5913n2.Controls.Add(this.parameterControl0x5913Sub22);
            resources.ApplyResources(this.panel0x5913n2, "panel0x5913n2");
            this.panel0x5913n2.Name = "panel0x5913n2";
            // 
            // bitCheckboxControl0x5913Sub21Bit2
            // 
            this.bitCheckboxControl0x5913Sub21Bit2.BitExpression = null;
            this.bitCheckboxControl0x5913Sub21Bit2.BitIndex = 2;
            resources.ApplyResources(this.bitCheckboxControl0x5913Sub21Bit2, "bitCheckboxControl0x5913Sub21Bit2");
            this.bitCheckboxControl0x5913Sub21Bit2.Name = "bitCheckboxControl0x5913Sub21Bit2";
            this.bitCheckboxControl0x5913Sub21Bit2.ParameterId = "I5913:21";
            this.bitCheckboxControl0x5913Sub21Bit2.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5913Sub21Bit2.TextRequired = false;
            // 
            // bitCheckboxControl0x5913Sub21Bit1
            // 
            this.bitCheckboxControl0x5913Sub21Bit1.BitExpression = null;
            this.bitCheckboxControl0x5913Sub21Bit1.BitIndex = 1;
            resources.ApplyResources(this.bitCheckboxControl0x5913Sub21Bit1, "bitCheckboxControl0x5913Sub21Bit1");
            this.bitCheckboxControl0x5913Sub21Bit1.Name = "bitCheckboxControl0x5913Sub21Bit1";
            this.bitCheckboxControl0x5913Sub21Bit1.ParameterId = "I5913:21";
            this.bitCheckboxControl0x5913Sub21Bit1.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5913Sub21Bit1.TextRequired = false;
            // 
            // bitCheckboxControl0x5913Sub21Bit0
            // 
            this.bitCheckboxControl0x5913Sub21Bit0.BitExpression = null;
            resources.ApplyResources(this.bitCheckboxControl0x5913Sub21Bit0, "bitCheckboxControl0x5913Sub21Bit0");
            this.bitCheckboxControl0x5913Sub21Bit0.Name = "bitCheckboxControl0x5913Sub21Bit0";
            this.bitCheckboxControl0x5913Sub21Bit0.ParameterId = "I5913:21";
            this.bitCheckboxControl0x5913Sub21Bit0.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5913Sub21Bit0.TextRequired = false;
            // 
            // parameterControl0x5913Sub22
            // 
            this.parameterControl0x5913Sub22.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5913Sub22, "parameterControl0x5913Sub22");
            this.parameterControl0x5913Sub22.Name = "parameterControl0x5913Sub22";
            this.parameterControl0x5913Sub22.ParameterId = "I5913:22";
            this.parameterControl0x5913Sub22.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5913Sub22.UnitText = "";
            // 
            // panel0x5913n1
            // 
            this.panel0x5913n1.Controls.Add(this.bitCheckboxControl0x5913Sub11Bit2);
            this.panel0x5913n1.Controls.Add(this.bitCheckboxControl0x5913Sub11Bit1);
            this.panel0x5913n1.Controls.Add(this.bitCheckboxControl0x5913Sub11Bit0);
            this.panel0x5913n1.Controls.Add(this.parameterControl0x5913Sub12);
            resources.ApplyResources(this.panel0x5913n1, "panel0x5913n1");
            this.panel0x5913n1.Name = "panel0x5913n1";
            // 
            // bitCheckboxControl0x5913Sub11Bit2
            // 
            this.bitCheckboxControl0x5913Sub11Bit2.BitExpression = null;
            this.bitCheckboxControl0x5913Sub11Bit2.BitIndex = 2;
            resources.ApplyResources(this.bitCheckboxControl0x5913Sub11Bit2, "bitCheckboxControl0x5913Sub11Bit2");
            this.bitCheckboxControl0x5913Sub11Bit2.Name = "bitCheckboxControl0x5913Sub11Bit2";
            this.bitCheckboxControl0x5913Sub11Bit2.ParameterId = "I5913:11";
            this.bitCheckboxControl0x5913Sub11Bit2.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5913Sub11Bit2.TextRequired = false;
            // 
            // bitCheckboxControl0x5913Sub11Bit1
            // 
            this.bitCheckboxControl0x5913Sub11Bit1.BitExpression = null;
            this.bitCheckboxControl0x5913Sub11Bit1.BitIndex = 1;
            resources.ApplyResources(this.bitCheckboxControl0x5913Sub11Bit1, "bitCheckboxControl0x5913Sub11Bit1");
            this.bitCheckboxControl0x5913Sub11Bit1.Name = "bitCheckboxControl0x5913Sub11Bit1";
            this.bitCheckboxControl0x5913Sub11Bit1.ParameterId = "I5913:11";
            this.bitCheckboxControl0x5913Sub11Bit1.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5913Sub11Bit1.TextRequired = false;
            // 
            // bitCheckboxControl0x5913Sub11Bit0
            // 
            this.bitCheckboxControl0x5913Sub11Bit0.BitExpression = null;
            resources.ApplyResources(this.bitCheckboxControl0x5913Sub11Bit0, "bitCheckboxControl0x5913Sub11Bit0");
            this.bitCheckboxControl0x5913Sub11Bit0.Name = "bitCheckboxControl0x5913Sub11Bit0";
            this.bitCheckboxControl0x5913Sub11Bit0.ParameterId = "I5913:11";
            this.bitCheckboxControl0x5913Sub11Bit0.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5913Sub11Bit0.TextRequired = false;
            // 
            // parameterControl0x5913Sub12
            // 
            this.parameterControl0x5913Sub12.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5913Sub12, "parameterControl0x5913Sub12");
            this.parameterControl0x5913Sub12.Name = "parameterControl0x5913Sub12";
            this.parameterControl0x5913Sub12.ParameterId = "I5913:12";
            this.parameterControl0x5913Sub12.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5913Sub12.UnitText = "";
            // 
            // panel0x5913n0
            // 
            this.panel0x5913n0.Controls.Add(this.bitCheckboxControl0x5913Sub1Bit2);
            this.panel0x5913n0.Controls.Add(this.bitCheckboxControl0x5913Sub1Bit1);
            this.panel0x5913n0.Controls.Add(this.bitCheckboxControl0x5913Sub1Bit0);
            this.panel0x5913n0.Controls.Add(this.parameterControl0x5913Sub2);
            resources.ApplyResources(this.panel0x5913n0, "panel0x5913n0");
            this.panel0x5913n0.Name = "panel0x5913n0";
            // 
            // bitCheckboxControl0x5913Sub1Bit2
            // 
            this.bitCheckboxControl0x5913Sub1Bit2.BitExpression = null;
            this.bitCheckboxControl0x5913Sub1Bit2.BitIndex = 2;
            resources.ApplyResources(this.bitCheckboxControl0x5913Sub1Bit2, "bitCheckboxControl0x5913Sub1Bit2");
            this.bitCheckboxControl0x5913Sub1Bit2.Name = "bitCheckboxControl0x5913Sub1Bit2";
            this.bitCheckboxControl0x5913Sub1Bit2.ParameterId = "I5913:1";
            this.bitCheckboxControl0x5913Sub1Bit2.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5913Sub1Bit2.TextRequired = false;
            // 
            // bitCheckboxControl0x5913Sub1Bit1
            // 
            this.bitCheckboxControl0x5913Sub1Bit1.BitExpression = null;
            this.bitCheckboxControl0x5913Sub1Bit1.BitIndex = 1;
            resources.ApplyResources(this.bitCheckboxControl0x5913Sub1Bit1, "bitCheckboxControl0x5913Sub1Bit1");
            this.bitCheckboxControl0x5913Sub1Bit1.Name = "bitCheckboxControl0x5913Sub1Bit1";
            this.bitCheckboxControl0x5913Sub1Bit1.ParameterId = "I5913:1";
            this.bitCheckboxControl0x5913Sub1Bit1.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5913Sub1Bit1.TextRequired = false;
            // 
            // bitCheckboxControl0x5913Sub1Bit0
            // 
            this.bitCheckboxControl0x5913Sub1Bit0.BitExpression = null;
            resources.ApplyResources(this.bitCheckboxControl0x5913Sub1Bit0, "bitCheckboxControl0x5913Sub1Bit0");
            this.bitCheckboxControl0x5913Sub1Bit0.Name = "bitCheckboxControl0x5913Sub1Bit0";
            this.bitCheckboxControl0x5913Sub1Bit0.ParameterId = "I5913:1";
            this.bitCheckboxControl0x5913Sub1Bit0.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5913Sub1Bit0.TextRequired = false;
            // 
            // parameterControl0x5913Sub2
            // 
            this.parameterControl0x5913Sub2.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5913Sub2, "parameterControl0x5913Sub2");
            this.parameterControl0x5913Sub2.Name = "parameterControl0x5913Sub2";
            this.parameterControl0x5913Sub2.ParameterId = "I5913:2";
            this.parameterControl0x5913Sub2.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5913Sub2.UnitText = "";
            // 
            // parameterControl0x5913Sub33
            // 
            this.parameterControl0x5913Sub33.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5913Sub33, "parameterControl0x5913Sub33");
            this.parameterControl0x5913Sub33.Name = "parameterControl0x5913Sub33";
            this.parameterControl0x5913Sub33.ParameterId = "I5913:33";
            this.parameterControl0x5913Sub33.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5913Sub33.UnitText = "";
            // 
            // parameterControl0x5913Sub23
            // 
            this.parameterControl0x5913Sub23.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5913Sub23, "parameterControl0x5913Sub23");
            this.parameterControl0x5913Sub23.Name = "parameterControl0x5913Sub23";
            this.parameterControl0x5913Sub23.ParameterId = "I5913:23";
            this.parameterControl0x5913Sub23.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5913Sub23.UnitText = "";
            // 
            // parameterControl0x5913Sub13
            // 
            this.parameterControl0x5913Sub13.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5913Sub13, "parameterControl0x5913Sub13");
            this.parameterControl0x5913Sub13.Name = "parameterControl0x5913Sub13";
            this.parameterControl0x5913Sub13.ParameterId = "I5913:13";
            this.parameterControl0x5913Sub13.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5913Sub13.UnitText = "";
            // 
            // parameterControl0x5913Sub3
            // 
            this.parameterControl0x5913Sub3.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5913Sub3, "parameterControl0x5913Sub3");
            this.parameterControl0x5913Sub3.Name = "parameterControl0x5913Sub3";
            this.parameterControl0x5913Sub3.ParameterId = "I5913:3";
            this.parameterControl0x5913Sub3.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5913Sub3.UnitText = "";
            // 
            // parameterControl0x5913Sub37
            // 
            this.parameterControl0x5913Sub37.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5913Sub37, "parameterControl0x5913Sub37");
            this.parameterControl0x5913Sub37.Name = "parameterControl0x5913Sub37";
            this.parameterControl0x5913Sub37.ParameterId = "I5913:37";
            this.parameterControl0x5913Sub37.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5913Sub37.UnitText = "";
            // 
            // parameterControl0x5913Sub27
            // 
            this.parameterControl0x5913Sub27.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5913Sub27, "parameterControl0x5913Sub27");
            this.parameterControl0x5913Sub27.Name = "parameterControl0x5913Sub27";
            this.parameterControl0x5913Sub27.ParameterId = "I5913:27";
            this.parameterControl0x5913Sub27.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5913Sub27.UnitText = "";
            // 
            // parameterControl0x5913Sub17
            // 
            this.parameterControl0x5913Sub17.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5913Sub17, "parameterControl0x5913Sub17");
            this.parameterControl0x5913Sub17.Name = "parameterControl0x5913Sub17";
            this.parameterControl0x5913Sub17.ParameterId = "I5913:17";
            this.parameterControl0x5913Sub17.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5913Sub17.UnitText = "";
            // 
            // parameterControl0x5913Sub7
            // 
            this.parameterControl0x5913Sub7.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5913Sub7, "parameterControl0x5913Sub7");
            this.parameterControl0x5913Sub7.Name = "parameterControl0x5913Sub7";
            this.parameterControl0x5913Sub7.ParameterId = "I5913:7";
            this.parameterControl0x5913Sub7.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5913Sub7.UnitText = "";
            // 
            // parameterDialogLabel56
            // 
            resources.ApplyResources(this.parameterDialogLabel56, "parameterDialogLabel56");
            this.parameterDialogLabel56.Name = "parameterDialogLabel56";
            // 
            // parameterControl0x5913Sub39
            // 
            this.parameterControl0x5913Sub39.LanrovelLayout = 4;
            resources.ApplyResources(this.parameterControl0x5913Sub39, "parameterControl0x5913Sub39");
            this.parameterControl0x5913Sub39.Name = "parameterControl0x5913Sub39";
            this.parameterControl0x5913Sub39.ParameterId = "I5913:39";
            this.parameterControl0x5913Sub39.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            // 
            // parameterControl0x5913Sub38
            // 
            this.parameterControl0x5913Sub38.LanrovelLayout = 4;
            resources.ApplyResources(this.parameterControl0x5913Sub38, "parameterControl0x5913Sub38");
            this.parameterControl0x5913Sub38.Name = "parameterControl0x5913Sub38";
            this.parameterControl0x5913Sub38.ParameterId = "I5913:38";
            this.parameterControl0x5913Sub38.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            // 
            // parameterDialogLabel55
            // 
            resources.ApplyResources(this.parameterDialogLabel55, "parameterDialogLabel55");
            this.parameterDialogLabel55.Name = "parameterDialogLabel55";
            // 
            // parameterControl0x5913Sub29
            // 
            this.parameterControl0x5913Sub29.LanrovelLayout = 4;
            resources.ApplyResources(this.parameterControl0x5913Sub29, "parameterControl0x5913Sub29");
            this.parameterControl0x5913Sub29.Name = "parameterControl0x5913Sub29";
            this.parameterControl0x5913Sub29.ParameterId = "I5913:29";
            this.parameterControl0x5913Sub29.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            // 
            // parameterControl0x5913Sub28
            // 
            this.parameterControl0x5913Sub28.LanrovelLayout = 4;
            resources.ApplyResources(this.parameterControl0x5913Sub28, "parameterControl0x5913Sub28");
            this.parameterControl0x5913Sub28.Name = "parameterControl0x5913Sub28";
            this.parameterControl0x5913Sub28.ParameterId = "I5913:28";
            this.parameterControl0x5913Sub28.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            // 
            // parameterDialogLabel54
            // 
            resources.ApplyResources(this.parameterDialogLabel54, "parameterDialogLabel54");
            this.parameterDialogLabel54.Name = "parameterDialogLabel54";
            // 
            // parameterControl0x5913Sub19
            // 
            this.parameterControl0x5913Sub19.LanrovelLayout = 4;
            resources.ApplyResources(this.parameterControl0x5913Sub19, "parameterControl0x5913Sub19");
            this.parameterControl0x5913Sub19.Name = "parameterControl0x5913Sub19";
            this.parameterControl0x5913Sub19.ParameterId = "I5913:19";
            this.parameterControl0x5913Sub19.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            // 
            // parameterControl0x5913Sub18
            // 
            this.parameterControl0x5913Sub18.LanrovelLayout = 4;
            resources.ApplyResources(this.parameterControl0x5913Sub18, "parameterControl0x5913Sub18");
            this.parameterControl0x5913Sub18.Name = "parameterControl0x5913Sub18";
            this.parameterControl0x5913Sub18.ParameterId = "I5913:18";
            this.parameterControl0x5913Sub18.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            // 
            // parameterDialogLabel53
            // 
            resources.ApplyResources(this.parameterDialogLabel53, "parameterDialogLabel53");
            this.parameterDialogLabel53.Name = "parameterDialogLabel53";
            // 
            // parameterControl0x5913Sub9
            // 
            this.parameterControl0x5913Sub9.LanrovelLayout = 4;
            resources.ApplyResources(this.parameterControl0x5913Sub9, "parameterControl0x5913Sub9");
            this.parameterControl0x5913Sub9.Name = "parameterControl0x5913Sub9";
            this.parameterControl0x5913Sub9.ParameterId = "I5913:9";
            this.parameterControl0x5913Sub9.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            // 
            // parameterControl0x5913Sub8
            // 
            this.parameterControl0x5913Sub8.LanrovelLayout = 4;
            resources.ApplyResources(this.parameterControl0x5913Sub8, "parameterControl0x5913Sub8");
            this.parameterControl0x5913Sub8.Name = "parameterControl0x5913Sub8";
            this.parameterControl0x5913Sub8.ParameterId = "I5913:8";
            this.parameterControl0x5913Sub8.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            // 
            // parameterControl0x5913Sub40
            // 
            this.parameterControl0x5913Sub40.LanrovelLayout = 0;
            resources.ApplyResources(this.parameterControl0x5913Sub40, "parameterControl0x5913Sub40");
            this.parameterControl0x5913Sub40.Name = "parameterControl0x5913Sub40";
            this.parameterControl0x5913Sub40.ParameterId = "I5913:40";
            this.parameterControl0x5913Sub40.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            // 
            // parameterControl0x5913Sub30
            // 
            this.parameterControl0x5913Sub30.LanrovelLayout = 0;
            resources.ApplyResources(this.parameterControl0x5913Sub30, "parameterControl0x5913Sub30");
            this.parameterControl0x5913Sub30.Name = "parameterControl0x5913Sub30";
            this.parameterControl0x5913Sub30.ParameterId = "I5913:30";
            this.parameterControl0x5913Sub30.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            // 
            // parameterControl0x5913Sub20
            // 
            this.parameterControl0x5913Sub20.LanrovelLayout = 0;
            resources.ApplyResources(this.parameterControl0x5913Sub20, "parameterControl0x5913Sub20");
            this.parameterControl0x5913Sub20.Name = "parameterControl0x5913Sub20";
            this.parameterControl0x5913Sub20.ParameterId = "I5913:20";
            this.parameterControl0x5913Sub20.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            // 
            // parameterControl0x5913Sub10
            // 
            this.parameterControl0x5913Sub10.LanrovelLayout = 0;
            resources.ApplyResources(this.parameterControl0x5913Sub10, "parameterControl0x5913Sub10");
            this.parameterControl0x5913Sub10.Name = "parameterControl0x5913Sub10";
            this.parameterControl0x5913Sub10.ParameterId = "I5913:10";
            this.parameterControl0x5913Sub10.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            // 
            // parameterDialogLabel52
            // 
            resources.ApplyResources(this.parameterDialogLabel52, "parameterDialogLabel52");
            this.parameterDialogLabel52.Name = "parameterDialogLabel52";
            // 
            // expandablePanelRegisteredPorts
            // 
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel63);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel62);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel61);
            this.expandablePanelRegisteredPorts.Controls.Add(this.panel0x5912n15);
            this.expandablePanelRegisteredPorts.Controls.Add(this.panel0x5912n13);
            this.expandablePanelRegisteredPorts.Controls.Add(this.panel0x5912n10);
            this.expandablePanelRegisteredPorts.Controls.Add(this.panel0x5912n9);
            this.expandablePanelRegisteredPorts.Controls.Add(this.panel0x5912n7);
            this.expandablePanelRegisteredPorts.Controls.Add(this.panel0x5912n6);
            this.expandablePanelRegisteredPorts.Controls.Add(this.panel0x5912n5);
            this.expandablePanelRegisteredPorts.Controls.Add(this.panel0x5912n4);
            this.expandablePanelRegisteredPorts.Controls.Add(this.panel0x5912n3);
            this.expandablePanelRegisteredPorts.Controls.Add(this.panel0x5912n1);
            this.expandablePanelRegisteredPorts.Controls.Add(this.panel0x5912n0);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterControl0x5912Sub133);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel49);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel50);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel51);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterControl0x5912Sub103);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel46);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel47);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel48);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterControl0x5912Sub93);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterControl0x5912Sub73);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel43);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel44);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel45);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterControl0x5912Sub63);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel40);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel41);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel42);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterControl0x5912Sub53);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel37);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel38);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel39);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterControl0x5912Sub43);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel34);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel35);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel36);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterControl0x5912Sub33);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel31);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel32);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel33);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel28);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel29);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel30);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterControl0x5912Sub13);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel25);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel26);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel27);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterControl0x5912Sub3);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel22);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel23);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterDialogLabel24);
            this.expandablePanelRegisteredPorts.Controls.Add(this.parameterControl0x5912Sub153);
            resources.ApplyResources(this.expandablePanelRegisteredPorts, "expandablePanelRegisteredPorts");
            this.expandablePanelRegisteredPorts.ExpandedHeight = 325;
            this.expandablePanelRegisteredPorts.Name = "expandablePanelRegisteredPorts";
            this.expandablePanelRegisteredPorts.ExpandedChanged += new System.EventHandler(this.expandablePanel_ExpandedChanged);
            // 
            // parameterDialogLabel63
            // 
            resources.ApplyResources(this.parameterDialogLabel63, "parameterDialogLabel63");
            this.parameterDialogLabel63.Name = "parameterDialogLabel63";
            // 
            // parameterDialogLabel62
            // 
            resources.ApplyResources(this.parameterDialogLabel62, "parameterDialogLabel62");
            this.parameterDialogLabel62.Name = "parameterDialogLabel62";
            // 
            // parameterDialogLabel61
            // 
            resources.ApplyResources(this.parameterDialogLabel61, "parameterDialogLabel61");
            this.parameterDialogLabel61.Name = "parameterDialogLabel61";
            // 
            // panel0x5912n15
            // 
            this.panel0x5912n15.Controls.Add(this.bitCheckboxControl0x5912Sub151Bit2);
            this.panel0x5912n15.Controls.Add(this.bitCheckboxControl0x5912Sub151Bit1);
            this.panel0x5912n15.Controls.Add(this.bitCheckboxControl0x5912Sub151Bit0);
            this.panel0x5912n15.Controls.Add(this.parameterControl0x5912Sub152);
            resources.ApplyResources(this.panel0x5912n15, "panel0x5912n15");
            this.panel0x5912n15.Name = "panel0x5912n15";
            // 
            // bitCheckboxControl0x5912Sub151Bit2
            // 
            this.bitCheckboxControl0x5912Sub151Bit2.BitExpression = null;
            this.bitCheckboxControl0x5912Sub151Bit2.BitIndex = 2;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub151Bit2, "bitCheckboxControl0x5912Sub151Bit2");
            this.bitCheckboxControl0x5912Sub151Bit2.Name = "bitCheckboxControl0x5912Sub151Bit2";
            this.bitCheckboxControl0x5912Sub151Bit2.ParameterId = "I5912:151";
            this.bitCheckboxControl0x5912Sub151Bit2.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub151Bit2.TextRequired = false;
            // 
            // bitCheckboxControl0x5912Sub151Bit1
            // 
            this.bitCheckboxControl0x5912Sub151Bit1.BitExpression = null;
            this.bitCheckboxControl0x5912Sub151Bit1.BitIndex = 1;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub151Bit1, "bitCheckboxControl0x5912Sub151Bit1");
            this.bitCheckboxControl0x5912Sub151Bit1.Name = "bitCheckboxControl0x5912Sub151Bit1";
            this.bitCheckboxControl0x5912Sub151Bit1.ParameterId = "I5912:151";
            this.bitCheckboxControl0x5912Sub151Bit1.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub151Bit1.TextRequired = false;
            // 
            // bitCheckboxControl0x5912Sub151Bit0
            // 
            this.bitCheckboxControl0x5912Sub151Bit0.BitExpression = null;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub151Bit0, "bitCheckboxControl0x5912Sub151Bit0");
            this.bitCheckboxControl0x5912Sub151Bit0.Name = "bitCheckboxControl0x5912Sub151Bit0";
            this.bitCheckboxControl0x5912Sub151Bit0.ParameterId = "I5912:151";
            this.bitCheckboxControl0x5912Sub151Bit0.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub151Bit0.TextRequired = false;
            // 
            // parameterControl0x5912Sub152
            // 
            this.parameterControl0x5912Sub152.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5912Sub152, "parameterControl0x5912Sub152");
            this.parameterControl0x5912Sub152.Name = "parameterControl0x5912Sub152";
            this.parameterControl0x5912Sub152.ParameterId = "I5912:152";
            this.parameterControl0x5912Sub152.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5912Sub152.UnitText = "";
            // 
            // panel0x5912n13
            // 
            this.panel0x5912n13.Controls.Add(this.bitCheckboxControl0x5912Sub131Bit2);
            this.panel0x5912n13.Controls.Add(this.bitCheckboxControl0x5912Sub131Bit1);
            this.panel0x5912n13.Controls.Add(this.bitCheckboxControl0x5912Sub131Bit0);
            this.panel0x5912n13.Controls.Add(this.parameterControl0x5912Sub132);
            resources.ApplyResources(this.panel0x5912n13, "panel0x5912n13");
            this.panel0x5912n13.Name = "panel0x5912n13";
            // 
            // bitCheckboxControl0x5912Sub131Bit2
            // 
            this.bitCheckboxControl0x5912Sub131Bit2.BitExpression = null;
            this.bitCheckboxControl0x5912Sub131Bit2.BitIndex = 2;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub131Bit2, "bitCheckboxControl0x5912Sub131Bit2");
            this.bitCheckboxControl0x5912Sub131Bit2.Name = "bitCheckboxControl0x5912Sub131Bit2";
            this.bitCheckboxControl0x5912Sub131Bit2.ParameterId = "I5912:131";
            this.bitCheckboxControl0x5912Sub131Bit2.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub131Bit2.TextRequired = false;
            // 
            // bitCheckboxControl0x5912Sub131Bit1
            // 
            this.bitCheckboxControl0x5912Sub131Bit1.BitExpression = null;
            this.bitCheckboxControl0x5912Sub131Bit1.BitIndex = 1;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub131Bit1, "bitCheckboxControl0x5912Sub131Bit1");
            this.bitCheckboxControl0x5912Sub131Bit1.Name = "bitCheckboxControl0x5912Sub131Bit1";
            this.bitCheckboxControl0x5912Sub131Bit1.ParameterId = "I5912:131";
            this.bitCheckboxControl0x5912Sub131Bit1.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub131Bit1.TextRequired = false;
            // 
            // bitCheckboxControl0x5912Sub131Bit0
            // 
            this.bitCheckboxControl0x5912Sub131Bit0.BitExpression = null;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub131Bit0, "bitCheckboxControl0x5912Sub131Bit0");
            this.bitCheckboxControl0x5912Sub131Bit0.Name = "bitCheckboxControl0x5912Sub131Bit0";
            this.bitCheckboxControl0x5912Sub131Bit0.ParameterId = "I5912:131";
            this.bitCheckboxControl0x5912Sub131Bit0.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub131Bit0.TextRequired = false;
            // 
            // parameterControl0x5912Sub132
            // 
            this.parameterControl0x5912Sub132.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5912Sub132, "parameterControl0x5912Sub132");
            this.parameterControl0x5912Sub132.Name = "parameterControl0x5912Sub132";
            this.parameterControl0x5912Sub132.ParameterId = "I5912:132";
            this.parameterControl0x5912Sub132.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5912Sub132.UnitText = "";
            // 
            // panel0x5912n10
            // 
            this.panel0x5912n10.Controls.Add(this.bitCheckboxControl0x5912Sub101Bit2);
            this.panel0x5912n10.Controls.Add(this.bitCheckboxControl0x5912Sub101Bit1);
            this.panel0x5912n10.Controls.Add(this.bitCheckboxControl0x5912Sub101Bit0);
            this.panel0x5912n10.Controls.Add(this.parameterControl0x5912Sub102);
            resources.ApplyResources(this.panel0x5912n10, "panel0x5912n10");
            this.panel0x5912n10.Name = "panel0x5912n10";
            // 
            // bitCheckboxControl0x5912Sub101Bit2
            // 
            this.bitCheckboxControl0x5912Sub101Bit2.BitExpression = null;
            this.bitCheckboxControl0x5912Sub101Bit2.BitIndex = 2;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub101Bit2, "bitCheckboxControl0x5912Sub101Bit2");
            this.bitCheckboxControl0x5912Sub101Bit2.Name = "bitCheckboxControl0x5912Sub101Bit2";
            this.bitCheckboxControl0x5912Sub101Bit2.ParameterId = "I5912:101";
            this.bitCheckboxControl0x5912Sub101Bit2.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub101Bit2.TextRequired = false;
            // 
            // bitCheckboxControl0x5912Sub101Bit1
            // 
            this.bitCheckboxControl0x5912Sub101Bit1.BitExpression = null;
            this.bitCheckboxControl0x5912Sub101Bit1.BitIndex = 1;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub101Bit1, "bitCheckboxControl0x5912Sub101Bit1");
            this.bitCheckboxControl0x5912Sub101Bit1.Name = "bitCheckboxControl0x5912Sub101Bit1";
            this.bitCheckboxControl0x5912Sub101Bit1.ParameterId = "I5912:101";
            this.bitCheckboxControl0x5912Sub101Bit1.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub101Bit1.TextRequired = false;
            // 
            // bitCheckboxControl0x5912Sub101Bit0
            // 
            this.bitCheckboxControl0x5912Sub101Bit0.BitExpression = null;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub101Bit0, "bitCheckboxControl0x5912Sub101Bit0");
            this.bitCheckboxControl0x5912Sub101Bit0.Name = "bitCheckboxControl0x5912Sub101Bit0";
            this.bitCheckboxControl0x5912Sub101Bit0.ParameterId = "I5912:101";
            this.bitCheckboxControl0x5912Sub101Bit0.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub101Bit0.TextRequired = false;
            // 
            // parameterControl0x5912Sub102
            // 
            this.parameterControl0x5912Sub102.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5912Sub102, "parameterControl0x5912Sub102");
            this.parameterControl0x5912Sub102.Name = "parameterControl0x5912Sub102";
            this.parameterControl0x5912Sub102.ParameterId = "I5912:102";
            this.parameterControl0x5912Sub102.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5912Sub102.UnitText = "";
            // 
            // panel0x5912n9
            // 
            this.panel0x5912n9.Controls.Add(this.bitCheckboxControl0x5912Sub91Bit2);
            this.panel0x5912n9.Controls.Add(this.bitCheckboxControl0x5912Sub91Bit1);
            this.panel0x5912n9.Controls.Add(this.bitCheckboxControl0x5912Sub91Bit0);
            this.panel0x5912n9.Controls.Add(this.parameterControl0x5912Sub92);
            resources.ApplyResources(this.panel0x5912n9, "panel0x5912n9");
            this.panel0x5912n9.Name = "panel0x5912n9";
            // 
            // bitCheckboxControl0x5912Sub91Bit2
            // 
            this.bitCheckboxControl0x5912Sub91Bit2.BitExpression = null;
            this.bitCheckboxControl0x5912Sub91Bit2.BitIndex = 2;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub91Bit2, "bitCheckboxControl0x5912Sub91Bit2");
            this.bitCheckboxControl0x5912Sub91Bit2.Name = "bitCheckboxControl0x5912Sub91Bit2";
            this.bitCheckboxControl0x5912Sub91Bit2.ParameterId = "I5912:91";
            this.bitCheckboxControl0x5912Sub91Bit2.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub91Bit2.TextRequired = false;
            // 
            // bitCheckboxControl0x5912Sub91Bit1
            // 
            this.bitCheckboxControl0x5912Sub91Bit1.BitExpression = null;
            this.bitCheckboxControl0x5912Sub91Bit1.BitIndex = 1;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub91Bit1, "bitCheckboxControl0x5912Sub91Bit1");
            this.bitCheckboxControl0x5912Sub91Bit1.Name = "bitCheckboxControl0x5912Sub91Bit1";
            this.bitCheckboxControl0x5912Sub91Bit1.ParameterId = "I5912:91";
            this.bitCheckboxControl0x5912Sub91Bit1.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub91Bit1.TextRequired = false;
            // 
            // bitCheckboxControl0x5912Sub91Bit0
            // 
            this.bitCheckboxControl0x5912Sub91Bit0.BitExpression = null;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub91Bit0, "bitCheckboxControl0x5912Sub91Bit0");
            this.bitCheckboxControl0x5912Sub91Bit0.Name = "bitCheckboxControl0x5912Sub91Bit0";
            this.bitCheckboxControl0x5912Sub91Bit0.ParameterId = "I5912:91";
            this.bitCheckboxControl0x5912Sub91Bit0.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub91Bit0.TextRequired = false;
            // 
            // parameterControl0x5912Sub92
            // 
            this.parameterControl0x5912Sub92.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5912Sub92, "parameterControl0x5912Sub92");
            this.parameterControl0x5912Sub92.Name = "parameterControl0x5912Sub92";
            this.parameterControl0x5912Sub92.ParameterId = "I5912:92";
            this.parameterControl0x5912Sub92.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5912Sub92.UnitText = "";
            // 
            // panel0x5912n7
            // 
            this.panel0x5912n7.Controls.Add(this.bitCheckboxControl0x5912Sub71Bit2);
            this.panel0x5912n7.Controls.Add(this.bitCheckboxControl0x5912Sub71Bit1);
            this.panel0x5912n7.Controls.Add(this.bitCheckboxControl0x5912Sub71Bit0);
            this.panel0x5912n7.Controls.Add(this.parameterControl0x5912Sub72);
            resources.ApplyResources(this.panel0x5912n7, "panel0x5912n7");
            this.panel0x5912n7.Name = "panel0x5912n7";
            // 
            // bitCheckboxControl0x5912Sub71Bit2
            // 
            this.bitCheckboxControl0x5912Sub71Bit2.BitExpression = null;
            this.bitCheckboxControl0x5912Sub71Bit2.BitIndex = 2;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub71Bit2, "bitCheckboxControl0x5912Sub71Bit2");
            this.bitCheckboxControl0x5912Sub71Bit2.Name = "bitCheckboxControl0x5912Sub71Bit2";
            this.bitCheckboxControl0x5912Sub71Bit2.ParameterId = "I5912:71";
            this.bitCheckboxControl0x5912Sub71Bit2.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub71Bit2.TextRequired = false;
            // 
            // bitCheckboxControl0x5912Sub71Bit1
            // 
            this.bitCheckboxControl0x5912Sub71Bit1.BitExpression = null;
            this.bitCheckboxControl0x5912Sub71Bit1.BitIndex = 1;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub71Bit1, "bitCheckboxControl0x5912Sub71Bit1");
            this.bitCheckboxControl0x5912Sub71Bit1.Name = "bitCheckboxControl0x5912Sub71Bit1";
            this.bitCheckboxControl0x5912Sub71Bit1.ParameterId = "I5912:71";
            this.bitCheckboxControl0x5912Sub71Bit1.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub71Bit1.TextRequired = false;
            // 
            // bitCheckboxControl0x5912Sub71Bit0
            // 
            this.bitCheckboxControl0x5912Sub71Bit0.BitExpression = null;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub71Bit0, "bitCheckboxControl0x5912Sub71Bit0");
            this.bitCheckboxControl0x5912Sub71Bit0.Name = "bitCheckboxControl0x5912Sub71Bit0";
            this.bitCheckboxControl0x5912Sub71Bit0.ParameterId = "I5912:71";
            this.bitCheckboxControl0x5912Sub71Bit0.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub71Bit0.TextRequired = false;
            // 
            // parameterControl0x5912Sub72
            // 
            this.parameterControl0x5912Sub72.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5912Sub72, "parameterControl0x5912Sub72");
            this.parameterControl0x5912Sub72.Name = "parameterControl0x5912Sub72";
            this.parameterControl0x5912Sub72.ParameterId = "I5912:72";
            this.parameterControl0x5912Sub72.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5912Sub72.UnitText = "";
            // 
            // panel0x5912n6
            // 
            this.panel0x5912n6.Controls.Add(this.bitCheckboxControl0x5912Sub61Bit2);
            this.panel0x5912n6.Controls.Add(this.bitCheckboxControl0x5912Sub61Bit1);
            this.panel0x5912n6.Controls.Add(this.bitCheckboxControl0x5912Sub61Bit0);
            this.panel0x5912n6.Controls.Add(this.parameterControl0x5912Sub62);
            resources.ApplyResources(this.panel0x5912n6, "panel0x5912n6");
            this.panel0x5912n6.Name = "panel0x5912n6";
            // 
            // bitCheckboxControl0x5912Sub61Bit2
            // 
            this.bitCheckboxControl0x5912Sub61Bit2.BitExpression = null;
            this.bitCheckboxControl0x5912Sub61Bit2.BitIndex = 2;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub61Bit2, "bitCheckboxControl0x5912Sub61Bit2");
            this.bitCheckboxControl0x5912Sub61Bit2.Name = "bitCheckboxControl0x5912Sub61Bit2";
            this.bitCheckboxControl0x5912Sub61Bit2.ParameterId = "I5912:61";
            this.bitCheckboxControl0x5912Sub61Bit2.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub61Bit2.TextRequired = false;
            // 
            // bitCheckboxControl0x5912Sub61Bit1
            // 
            this.bitCheckboxControl0x5912Sub61Bit1.BitExpression = null;
            this.bitCheckboxControl0x5912Sub61Bit1.BitIndex = 1;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub61Bit1, "bitCheckboxControl0x5912Sub61Bit1");
            this.bitCheckboxControl0x5912Sub61Bit1.Name = "bitCheckboxControl0x5912Sub61Bit1";
            this.bitCheckboxControl0x5912Sub61Bit1.ParameterId = "I5912:61";
            this.bitCheckboxControl0x5912Sub61Bit1.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub61Bit1.TextRequired = false;
            // 
            // bitCheckboxControl0x5912Sub61Bit0
            // 
            this.bitCheckboxControl0x5912Sub61Bit0.BitExpression = null;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub61Bit0, "bitCheckboxControl0x5912Sub61Bit0");
            this.bitCheckboxControl0x5912Sub61Bit0.Name = "bitCheckboxControl0x5912Sub61Bit0";
            this.bitCheckboxControl0x5912Sub61Bit0.ParameterId = "I5912:61";
            this.bitCheckboxControl0x5912Sub61Bit0.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub61Bit0.TextRequired = false;
            // 
            // parameterControl0x5912Sub62
            // 
            this.parameterControl0x5912Sub62.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5912Sub62, "parameterControl0x5912Sub62");
            this.parameterControl0x5912Sub62.Name = "parameterControl0x5912Sub62";
            this.parameterControl0x5912Sub62.ParameterId = "I5912:62";
            this.parameterControl0x5912Sub62.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5912Sub62.UnitText = "";
            // 
            // panel0x5912n5
            // 
            this.panel0x5912n5.Controls.Add(this.bitCheckboxControl0x5912Sub51Bit2);
            this.panel0x5912n5.Controls.Add(this.bitCheckboxControl0x5912Sub51Bit1);
            this.panel0x5912n5.Controls.Add(this.bitCheckboxControl0x5912Sub51Bit0);
            this.panel0x5912n5.Controls.Add(this.parameterControl0x5912Sub52);
            resources.ApplyResources(this.panel0x5912n5, "panel0x5912n5");
            this.panel0x5912n5.Name = "panel0x5912n5";
            // 
            // bitCheckboxControl0x5912Sub51Bit2
            // 
            this.bitCheckboxControl0x5912Sub51Bit2.BitExpression = null;
            this.bitCheckboxControl0x5912Sub51Bit2.BitIndex = 2;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub51Bit2, "bitCheckboxControl0x5912Sub51Bit2");
            this.bitCheckboxControl0x5912Sub51Bit2.Name = "bitCheckboxControl0x5912Sub51Bit2";
            this.bitCheckboxControl0x5912Sub51Bit2.ParameterId = "I5912:51";
            this.bitCheckboxControl0x5912Sub51Bit2.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub51Bit2.TextRequired = false;
            // 
            // bitCheckboxControl0x5912Sub51Bit1
            // 
            this.bitCheckboxControl0x5912Sub51Bit1.BitExpression = null;
            this.bitCheckboxControl0x5912Sub51Bit1.BitIndex = 1;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub51Bit1, "bitCheckboxControl0x5912Sub51Bit1");
            this.bitCheckboxControl0x5912Sub51Bit1.Name = "bitCheckboxControl0x5912Sub51Bit1";
            this.bitCheckboxControl0x5912Sub51Bit1.ParameterId = "I5912:51";
            this.bitCheckboxControl0x5912Sub51Bit1.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub51Bit1.TextRequired = false;
            // 
            // bitCheckboxControl0x5912Sub51Bit0
            // 
            this.bitCheckboxControl0x5912Sub51Bit0.BitExpression = null;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub51Bit0, "bitCheckboxControl0x5912Sub51Bit0");
            this.bitCheckboxControl0x5912Sub51Bit0.Name = "bitCheckboxControl0x5912Sub51Bit0";
            this.bitCheckboxControl0x5912Sub51Bit0.ParameterId = "I5912:51";
            this.bitCheckboxControl0x5912Sub51Bit0.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub51Bit0.TextRequired = false;
            // 
            // parameterControl0x5912Sub52
            // 
            this.parameterControl0x5912Sub52.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5912Sub52, "parameterControl0x5912Sub52");
            this.parameterControl0x5912Sub52.Name = "parameterControl0x5912Sub52";
            this.parameterControl0x5912Sub52.ParameterId = "I5912:52";
            this.parameterControl0x5912Sub52.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5912Sub52.UnitText = "";
            // 
            // panel0x5912n4
            // 
            this.panel0x5912n4.Controls.Add(this.bitCheckboxControl0x5912Sub41Bit2);
            this.panel0x5912n4.Controls.Add(this.bitCheckboxControl0x5912Sub41Bit1);
            this.panel0x5912n4.Controls.Add(this.bitCheckboxControl0x5912Sub41Bit0);
            this.panel0x5912n4.Controls.Add(this.parameterControl0x5912Sub42);
            resources.ApplyResources(this.panel0x5912n4, "panel0x5912n4");
            this.panel0x5912n4.Name = "panel0x5912n4";
            // 
            // bitCheckboxControl0x5912Sub41Bit2
            // 
            this.bitCheckboxControl0x5912Sub41Bit2.BitExpression = null;
            this.bitCheckboxControl0x5912Sub41Bit2.BitIndex = 2;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub41Bit2, "bitCheckboxControl0x5912Sub41Bit2");
            this.bitCheckboxControl0x5912Sub41Bit2.Name = "bitCheckboxControl0x5912Sub41Bit2";
            this.bitCheckboxControl0x5912Sub41Bit2.ParameterId = "I5912:41";
            this.bitCheckboxControl0x5912Sub41Bit2.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub41Bit2.TextRequired = false;
            // 
            // bitCheckboxControl0x5912Sub41Bit1
            // 
            this.bitCheckboxControl0x5912Sub41Bit1.BitExpression = null;
            this.bitCheckboxControl0x5912Sub41Bit1.BitIndex = 1;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub41Bit1, "bitCheckboxControl0x5912Sub41Bit1");
            this.bitCheckboxControl0x5912Sub41Bit1.Name = "bitCheckboxControl0x5912Sub41Bit1";
            this.bitCheckboxControl0x5912Sub41Bit1.ParameterId = "I5912:41";
            this.bitCheckboxControl0x5912Sub41Bit1.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub41Bit1.TextRequired = false;
            // 
            // bitCheckboxControl0x5912Sub41Bit0
            // 
            this.bitCheckboxControl0x5912Sub41Bit0.BitExpression = null;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub41Bit0, "bitCheckboxControl0x5912Sub41Bit0");
            this.bitCheckboxControl0x5912Sub41Bit0.Name = "bitCheckboxControl0x5912Sub41Bit0";
            this.bitCheckboxControl0x5912Sub41Bit0.ParameterId = "I5912:41";
            this.bitCheckboxControl0x5912Sub41Bit0.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub41Bit0.TextRequired = false;
            // 
            // parameterControl0x5912Sub42
            // 
            this.parameterControl0x5912Sub42.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5912Sub42, "parameterControl0x5912Sub42");
            this.parameterControl0x5912Sub42.Name = "parameterControl0x5912Sub42";
            this.parameterControl0x5912Sub42.ParameterId = "I5912:42";
            this.parameterControl0x5912Sub42.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5912Sub42.UnitText = "";
            // 
            // panel0x5912n3
            // 
            this.panel0x5912n3.Controls.Add(this.bitCheckboxControl0x5912Sub31bit2);
            this.panel0x5912n3.Controls.Add(this.bitCheckboxControl0x5912Sub31Bit1);
            this.panel0x5912n3.Controls.Add(this.bitCheckboxControl0x5912Sub31Bit0);
            this.panel0x5912n3.Controls.Add(this.parameterControl0x5912Sub32);
            resources.ApplyResources(this.panel0x5912n3, "panel0x5912n3");
            this.panel0x5912n3.Name = "panel0x5912n3";
            // 
            // bitCheckboxControl0x5912Sub31bit2
            // 
            this.bitCheckboxControl0x5912Sub31bit2.BitExpression = null;
            this.bitCheckboxControl0x5912Sub31bit2.BitIndex = 2;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub31bit2, "bitCheckboxControl0x5912Sub31bit2");
            this.bitCheckboxControl0x5912Sub31bit2.Name = "bitCheckboxControl0x5912Sub31bit2";
            this.bitCheckboxControl0x5912Sub31bit2.ParameterId = "I5912:31";
            this.bitCheckboxControl0x5912Sub31bit2.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub31bit2.TextRequired = false;
            // 
            // bitCheckboxControl0x5912Sub31Bit1
            // 
            this.bitCheckboxControl0x5912Sub31Bit1.BitExpression = null;
            this.bitCheckboxControl0x5912Sub31Bit1.BitIndex = 1;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub31Bit1, "bitCheckboxControl0x5912Sub31Bit1");
            this.bitCheckboxControl0x5912Sub31Bit1.Name = "bitCheckboxControl0x5912Sub31Bit1";
            this.bitCheckboxControl0x5912Sub31Bit1.ParameterId = "I5912:31";
            this.bitCheckboxControl0x5912Sub31Bit1.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub31Bit1.TextRequired = false;
            // 
            // bitCheckboxControl0x5912Sub31Bit0
            // 
            this.bitCheckboxControl0x5912Sub31Bit0.BitExpression = null;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub31Bit0, "bitCheckboxControl0x5912Sub31Bit0");
            this.bitCheckboxControl0x5912Sub31Bit0.Name = "bitCheckboxControl0x5912Sub31Bit0";
            this.bitCheckboxControl0x5912Sub31Bit0.ParameterId = "I5912:31";
            this.bitCheckboxControl0x5912Sub31Bit0.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub31Bit0.TextRequired = false;
            // 
            // parameterControl0x5912Sub32
            // 
            this.parameterControl0x5912Sub32.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5912Sub32, "parameterControl0x5912Sub32");
            this.parameterControl0x5912Sub32.Name = "parameterControl0x5912Sub32";
            this.parameterControl0x5912Sub32.ParameterId = "I5912:32";
            this.parameterControl0x5912Sub32.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5912Sub32.UnitText = "";
            // 
            // panel0x5912n1
            // 
            this.panel0x5912n1.Controls.Add(this.bitCheckboxControl0x5912Sub11Bit2);
            this.panel0x5912n1.Controls.Add(this.bitCheckboxControl0x5912Sub11Bit1);
            this.panel0x5912n1.Controls.Add(this.bitCheckboxControl0x5912Sub11Bit0);
            this.panel0x5912n1.Controls.Add(this.parameterControl0x5912Sub12);
            resources.ApplyResources(this.panel0x5912n1, "panel0x5912n1");
            this.panel0x5912n1.Name = "panel0x5912n1";
            // 
            // bitCheckboxControl0x5912Sub11Bit2
            // 
            this.bitCheckboxControl0x5912Sub11Bit2.BitExpression = null;
            this.bitCheckboxControl0x5912Sub11Bit2.BitIndex = 2;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub11Bit2, "bitCheckboxControl0x5912Sub11Bit2");
            this.bitCheckboxControl0x5912Sub11Bit2.Name = "bitCheckboxControl0x5912Sub11Bit2";
            this.bitCheckboxControl0x5912Sub11Bit2.ParameterId = "I5912:11";
            this.bitCheckboxControl0x5912Sub11Bit2.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub11Bit2.TextRequired = false;
            // 
            // bitCheckboxControl0x5912Sub11Bit1
            // 
            this.bitCheckboxControl0x5912Sub11Bit1.BitExpression = null;
            this.bitCheckboxControl0x5912Sub11Bit1.BitIndex = 1;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub11Bit1, "bitCheckboxControl0x5912Sub11Bit1");
            this.bitCheckboxControl0x5912Sub11Bit1.Name = "bitCheckboxControl0x5912Sub11Bit1";
            this.bitCheckboxControl0x5912Sub11Bit1.ParameterId = "I5912:11";
            this.bitCheckboxControl0x5912Sub11Bit1.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub11Bit1.TextRequired = false;
            // 
            // bitCheckboxControl0x5912Sub11Bit0
            // 
            this.bitCheckboxControl0x5912Sub11Bit0.BitExpression = null;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub11Bit0, "bitCheckboxControl0x5912Sub11Bit0");
            this.bitCheckboxControl0x5912Sub11Bit0.Name = "bitCheckboxControl0x5912Sub11Bit0";
            this.bitCheckboxControl0x5912Sub11Bit0.ParameterId = "I5912:11";
            this.bitCheckboxControl0x5912Sub11Bit0.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub11Bit0.TextRequired = false;
            // 
            // parameterControl0x5912Sub12
            // 
            this.parameterControl0x5912Sub12.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5912Sub12, "parameterControl0x5912Sub12");
            this.parameterControl0x5912Sub12.Name = "parameterControl0x5912Sub12";
            this.parameterControl0x5912Sub12.ParameterId = "I5912:12";
            this.parameterControl0x5912Sub12.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5912Sub12.UnitText = "";
            // 
            // panel0x5912n0
            // 
            this.panel0x5912n0.Controls.Add(this.bitCheckboxControl0x5912Sub1Bit2);
            this.panel0x5912n0.Controls.Add(this.bitCheckboxControl0x5912Sub1Bit1);
            this.panel0x5912n0.Controls.Add(this.bitCheckboxControl0x5912Sub1Bit0);
            this.panel0x5912n0.Controls.Add(this.parameterControl0x5912Sub2);
            resources.ApplyResources(this.panel0x5912n0, "panel0x5912n0");
            this.panel0x5912n0.Name = "panel0x5912n0";
            // 
            // bitCheckboxControl0x5912Sub1Bit2
            // 
            this.bitCheckboxControl0x5912Sub1Bit2.BitExpression = null;
            this.bitCheckboxControl0x5912Sub1Bit2.BitIndex = 2;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub1Bit2, "bitCheckboxControl0x5912Sub1Bit2");
            this.bitCheckboxControl0x5912Sub1Bit2.Name = "bitCheckboxControl0x5912Sub1Bit2";
            this.bitCheckboxControl0x5912Sub1Bit2.ParameterId = "I5912:1";
            this.bitCheckboxControl0x5912Sub1Bit2.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub1Bit2.TextRequired = false;
            // 
            // bitCheckboxControl0x5912Sub1Bit1
            // 
            this.bitCheckboxControl0x5912Sub1Bit1.BitExpression = null;
            this.bitCheckboxControl0x5912Sub1Bit1.BitIndex = 1;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub1Bit1, "bitCheckboxControl0x5912Sub1Bit1");
            this.bitCheckboxControl0x5912Sub1Bit1.Name = "bitCheckboxControl0x5912Sub1Bit1";
            this.bitCheckboxControl0x5912Sub1Bit1.ParameterId = "I5912:1";
            this.bitCheckboxControl0x5912Sub1Bit1.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub1Bit1.TextRequired = false;
            // 
            // bitCheckboxControl0x5912Sub1Bit0
            // 
            this.bitCheckboxControl0x5912Sub1Bit0.BitExpression = null;
            resources.ApplyResources(this.bitCheckboxControl0x5912Sub1Bit0, "bitCheckboxControl0x5912Sub1Bit0");
            this.bitCheckboxControl0x5912Sub1Bit0.Name = "bitCheckboxControl0x5912Sub1Bit0";
            this.bitCheckboxControl0x5912Sub1Bit0.ParameterId = "I5912:1";
            this.bitCheckboxControl0x5912Sub1Bit0.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5912Sub1Bit0.TextRequired = false;
            // 
            // parameterControl0x5912Sub2
            // 
            this.parameterControl0x5912Sub2.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5912Sub2, "parameterControl0x5912Sub2");
            this.parameterControl0x5912Sub2.Name = "parameterControl0x5912Sub2";
            this.parameterControl0x5912Sub2.ParameterId = "I5912:2";
            this.parameterControl0x5912Sub2.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5912Sub2.UnitText = "";
            // 
            // parameterControl0x5912Sub133
            // 
            this.parameterControl0x5912Sub133.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5912Sub133, "parameterControl0x5912Sub133");
            this.parameterControl0x5912Sub133.Name = "parameterControl0x5912Sub133";
            this.parameterControl0x5912Sub133.ParameterId = "I5912:133";
            this.parameterControl0x5912Sub133.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5912Sub133.UnitText = "";
            // 
            // parameterDialogLabel49
            // 
            resources.ApplyResources(this.parameterDialogLabel49, "parameterDialogLabel49");
            this.parameterDialogLabel49.Name = "parameterDialogLabel49";
            // 
            // parameterDialogLabel50
            // 
            resources.ApplyResources(this.parameterDialogLabel50, "parameterDialogLabel50");
            this.parameterDialogLabel50.Name = "parameterDialogLabel50";
            // 
            // parameterDialogLabel51
            // 
            resources.ApplyResources(this.parameterDialogLabel51, "parameterDialogLabel51");
            this.parameterDialogLabel51.Name = "parameterDialogLabel51";
            // 
            // parameterControl0x5912Sub103
            // 
            this.parameterControl0x5912Sub103.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5912Sub103, "parameterControl0x5912Sub103");
            this.parameterControl0x5912Sub103.Name = "parameterControl0x5912Sub103";
            this.parameterControl0x5912Sub103.ParameterId = "I5912:103";
            this.parameterControl0x5912Sub103.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5912Sub103.UnitText = "";
            // 
            // parameterDialogLabel46
            // 
            resources.ApplyResources(this.parameterDialogLabel46, "parameterDialogLabel46");
            this.parameterDialogLabel46.Name = "parameterDialogLabel46";
            // 
            // parameterDialogLabel47
            // 
            resources.ApplyResources(this.parameterDialogLabel47, "parameterDialogLabel47");
            this.parameterDialogLabel47.Name = "parameterDialogLabel47";
            // 
            // parameterDialogLabel48
            // 
            resources.ApplyResources(this.parameterDialogLabel48, "parameterDialogLabel48");
            this.parameterDialogLabel48.Name = "parameterDialogLabel48";
            // 
            // parameterControl0x5912Sub93
            // 
            this.parameterControl0x5912Sub93.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5912Sub93, "parameterControl0x5912Sub93");
            this.parameterControl0x5912Sub93.Name = "parameterControl0x5912Sub93";
            this.parameterControl0x5912Sub93.ParameterId = "I5912:93";
            this.parameterControl0x5912Sub93.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5912Sub93.UnitText = "";
            // 
            // parameterControl0x5912Sub73
            // 
            this.parameterControl0x5912Sub73.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5912Sub73, "parameterControl0x5912Sub73");
            this.parameterControl0x5912Sub73.Name = "parameterControl0x5912Sub73";
            this.parameterControl0x5912Sub73.ParameterId = "I5912:73";
            this.parameterControl0x5912Sub73.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5912Sub73.UnitText = "";
            // 
            // parameterDialogLabel43
            // 
            resources.ApplyResources(this.parameterDialogLabel43, "parameterDialogLabel43");
            this.parameterDialogLabel43.Name = "parameterDialogLabel43";
            // 
            // parameterDialogLabel44
            // 
            resources.ApplyResources(this.parameterDialogLabel44, "parameterDialogLabel44");
            this.parameterDialogLabel44.Name = "parameterDialogLabel44";
            // 
            // parameterDialogLabel45
            // 
            resources.ApplyResources(this.parameterDialogLabel45, "parameterDialogLabel45");
            this.parameterDialogLabel45.Name = "parameterDialogLabel45";
            // 
            // parameterControl0x5912Sub63
            // 
            this.parameterControl0x5912Sub63.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5912Sub63, "parameterControl0x5912Sub63");
            this.parameterControl0x5912Sub63.Name = "parameterControl0x5912Sub63";
            this.parameterControl0x5912Sub63.ParameterId = "I5912:63";
            this.parameterControl0x5912Sub63.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5912Sub63.UnitText = "";
            // 
            // parameterDialogLabel40
            // 
            resources.ApplyResources(this.parameterDialogLabel40, "parameterDialogLabel40");
            this.parameterDialogLabel40.Name = "parameterDialogLabel40";
            // 
            // parameterDialogLabel41
            // 
            resources.ApplyResources(this.parameterDialogLabel41, "parameterDialogLabel41");
            this.parameterDialogLabel41.Name = "parameterDialogLabel41";
            // 
            // parameterDialogLabel42
            // 
            resources.ApplyResources(this.parameterDialogLabel42, "parameterDialogLabel42");
            this.parameterDialogLabel42.Name = "parameterDialogLabel42";
            // 
            // parameterControl0x5912Sub53
            // 
            this.parameterControl0x5912Sub53.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5912Sub53, "parameterControl0x5912Sub53");
            this.parameterControl0x5912Sub53.Name = "parameterControl0x5912Sub53";
            this.parameterControl0x5912Sub53.ParameterId = "I5912:53";
            this.parameterControl0x5912Sub53.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5912Sub53.UnitText = "";
            // 
            // parameterDialogLabel37
            // 
            resources.ApplyResources(this.parameterDialogLabel37, "parameterDialogLabel37");
            this.parameterDialogLabel37.Name = "parameterDialogLabel37";
            // 
            // parameterDialogLabel38
            // 
            resources.ApplyResources(this.parameterDialogLabel38, "parameterDialogLabel38");
            this.parameterDialogLabel38.Name = "parameterDialogLabel38";
            // 
            // parameterDialogLabel39
            // 
            resources.ApplyResources(this.parameterDialogLabel39, "parameterDialogLabel39");
            this.parameterDialogLabel39.Name = "parameterDialogLabel39";
            // 
            // parameterControl0x5912Sub43
            // 
            this.parameterControl0x5912Sub43.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5912Sub43, "parameterControl0x5912Sub43");
            this.parameterControl0x5912Sub43.Name = "parameterControl0x5912Sub43";
            this.parameterControl0x5912Sub43.ParameterId = "I5912:43";
            this.parameterControl0x5912Sub43.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5912Sub43.UnitText = "";
            // 
            // parameterDialogLabel34
            // 
            resources.ApplyResources(this.parameterDialogLabel34, "parameterDialogLabel34");
            this.parameterDialogLabel34.Name = "parameterDialogLabel34";
            // 
            // parameterDialogLabel35
            // 
            resources.ApplyResources(this.parameterDialogLabel35, "parameterDialogLabel35");
            this.parameterDialogLabel35.Name = "parameterDialogLabel35";
            // 
            // parameterDialogLabel36
            // 
            resources.ApplyResources(this.parameterDialogLabel36, "parameterDialogLabel36");
            this.parameterDialogLabel36.Name = "parameterDialogLabel36";
            // 
            // parameterControl0x5912Sub33
            // 
            this.parameterControl0x5912Sub33.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5912Sub33, "parameterControl0x5912Sub33");
            this.parameterControl0x5912Sub33.Name = "parameterControl0x5912Sub33";
            this.parameterControl0x5912Sub33.ParameterId = "I5912:33";
            this.parameterControl0x5912Sub33.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5912Sub33.UnitText = "";
            // 
            // parameterDialogLabel31
            // 
            resources.ApplyResources(this.parameterDialogLabel31, "parameterDialogLabel31");
            this.parameterDialogLabel31.Name = "parameterDialogLabel31";
            // 
            // parameterDialogLabel32
            // 
            resources.ApplyResources(this.parameterDialogLabel32, "parameterDialogLabel32");
            this.parameterDialogLabel32.Name = "parameterDialogLabel32";
            // 
            // parameterDialogLabel33
            // 
            resources.ApplyResources(this.parameterDialogLabel33, "parameterDialogLabel33");
            this.parameterDialogLabel33.Name = "parameterDialogLabel33";
            // 
            // parameterDialogLabel28
            // 
            resources.ApplyResources(this.parameterDialogLabel28, "parameterDialogLabel28");
            this.parameterDialogLabel28.Name = "parameterDialogLabel28";
            // 
            // parameterDialogLabel29
            // 
            resources.ApplyResources(this.parameterDialogLabel29, "parameterDialogLabel29");
            this.parameterDialogLabel29.Name = "parameterDialogLabel29";
            // 
            // parameterDialogLabel30
            // 
            resources.ApplyResources(this.parameterDialogLabel30, "parameterDialogLabel30");
            this.parameterDialogLabel30.Name = "parameterDialogLabel30";
            // 
            // parameterControl0x5912Sub13
            // 
            this.parameterControl0x5912Sub13.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5912Sub13, "parameterControl0x5912Sub13");
            this.parameterControl0x5912Sub13.Name = "parameterControl0x5912Sub13";
            this.parameterControl0x5912Sub13.ParameterId = "I5912:13";
            this.parameterControl0x5912Sub13.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5912Sub13.UnitText = "";
            // 
            // parameterDialogLabel25
            // 
            resources.ApplyResources(this.parameterDialogLabel25, "parameterDialogLabel25");
            this.parameterDialogLabel25.Name = "parameterDialogLabel25";
            // 
            // parameterDialogLabel26
            // 
            resources.ApplyResources(this.parameterDialogLabel26, "parameterDialogLabel26");
            this.parameterDialogLabel26.Name = "parameterDialogLabel26";
            // 
            // parameterDialogLabel27
            // 
            resources.ApplyResources(this.parameterDialogLabel27, "parameterDialogLabel27");
            this.parameterDialogLabel27.Name = "parameterDialogLabel27";
            // 
            // parameterControl0x5912Sub3
            // 
            this.parameterControl0x5912Sub3.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5912Sub3, "parameterControl0x5912Sub3");
            this.parameterControl0x5912Sub3.Name = "parameterControl0x5912Sub3";
            this.parameterControl0x5912Sub3.ParameterId = "I5912:3";
            this.parameterControl0x5912Sub3.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5912Sub3.UnitText = "";
            // 
            // parameterDialogLabel22
            // 
            resources.ApplyResources(this.parameterDialogLabel22, "parameterDialogLabel22");
            this.parameterDialogLabel22.Name = "parameterDialogLabel22";
            // 
            // parameterDialogLabel23
            // 
            resources.ApplyResources(this.parameterDialogLabel23, "parameterDialogLabel23");
            this.parameterDialogLabel23.Name = "parameterDialogLabel23";
            // 
            // parameterDialogLabel24
            // 
            resources.ApplyResources(this.parameterDialogLabel24, "parameterDialogLabel24");
            this.parameterDialogLabel24.Name = "parameterDialogLabel24";
            // 
            // parameterControl0x5912Sub153
            // 
            this.parameterControl0x5912Sub153.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5912Sub153, "parameterControl0x5912Sub153");
            this.parameterControl0x5912Sub153.Name = "parameterControl0x5912Sub153";
            this.parameterControl0x5912Sub153.ParameterId = "I5912:153";
            this.parameterControl0x5912Sub153.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5912Sub153.UnitText = "";
            // 
            // expandablePanelWellKnownPorts
            // 
            this.expandablePanelWellKnownPorts.Controls.Add(this.panel0x5911n5);
            this.expandablePanelWellKnownPorts.Controls.Add(this.panel0x5911n3);
            this.expandablePanelWellKnownPorts.Controls.Add(this.panel0x5911n0);
            this.expandablePanelWellKnownPorts.Controls.Add(this.parameterControl0x5911Sub53);
            this.expandablePanelWellKnownPorts.Controls.Add(this.parameterControl0x5911Sub33);
            this.expandablePanelWellKnownPorts.Controls.Add(this.parameterControl0x5911Sub3);
            this.expandablePanelWellKnownPorts.Controls.Add(this.parameterDialogLabel21);
            this.expandablePanelWellKnownPorts.Controls.Add(this.parameterDialogLabel20);
            this.expandablePanelWellKnownPorts.Controls.Add(this.parameterDialogLabel19);
            this.expandablePanelWellKnownPorts.Controls.Add(this.parameterDialogLabel18);
            this.expandablePanelWellKnownPorts.Controls.Add(this.parameterDialogLabel17);
            this.expandablePanelWellKnownPorts.Controls.Add(this.parameterDialogLabel16);
            this.expandablePanelWellKnownPorts.Controls.Add(this.parameterDialogLabel15);
            this.expandablePanelWellKnownPorts.Controls.Add(this.parameterDialogLabel14);
            this.expandablePanelWellKnownPorts.Controls.Add(this.parameterDialogLabel13);
            resources.ApplyResources(this.expandablePanelWellKnownPorts, "expandablePanelWellKnownPorts");
            this.expandablePanelWellKnownPorts.ExpandedHeight = 125;
            this.expandablePanelWellKnownPorts.Name = "expandablePanelWellKnownPorts";
            this.expandablePanelWellKnownPorts.ExpandedChanged += new System.EventHandler(this.expandablePanel_ExpandedChanged);
            // 
            // panel0x5911n5
            // 
            this.panel0x5911n5.Controls.Add(this.bitCheckboxControl0x5911Sub51Bit2);
            this.panel0x5911n5.Controls.Add(this.bitCheckboxControl0x5911Sub51Bit1);
            this.panel0x5911n5.Controls.Add(this.bitCheckboxControl0x5911Sub51Bit0);
            this.panel0x5911n5.Controls.Add(this.parameterControl0x5911Sub52);
            resources.ApplyResources(this.panel0x5911n5, "panel0x5911n5");
            this.panel0x5911n5.Name = "panel0x5911n5";
            // 
            // bitCheckboxControl0x5911Sub51Bit2
            // 
            this.bitCheckboxControl0x5911Sub51Bit2.BitExpression = null;
            this.bitCheckboxControl0x5911Sub51Bit2.BitIndex = 2;
            resources.ApplyResources(this.bitCheckboxControl0x5911Sub51Bit2, "bitCheckboxControl0x5911Sub51Bit2");
            this.bitCheckboxControl0x5911Sub51Bit2.Name = "bitCheckboxControl0x5911Sub51Bit2";
            this.bitCheckboxControl0x5911Sub51Bit2.ParameterId = "I5911:51";
            this.bitCheckboxControl0x5911Sub51Bit2.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5911Sub51Bit2.TextRequired = false;
            // 
            // bitCheckboxControl0x5911Sub51Bit1
            // 
            this.bitCheckboxControl0x5911Sub51Bit1.BitExpression = null;
            this.bitCheckboxControl0x5911Sub51Bit1.BitIndex = 1;
            resources.ApplyResources(this.bitCheckboxControl0x5911Sub51Bit1, "bitCheckboxControl0x5911Sub51Bit1");
            this.bitCheckboxControl0x5911Sub51Bit1.Name = "bitCheckboxControl0x5911Sub51Bit1";
            this.bitCheckboxControl0x5911Sub51Bit1.ParameterId = "I5911:51";
            this.bitCheckboxControl0x5911Sub51Bit1.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5911Sub51Bit1.TextRequired = false;
            // 
            // bitCheckboxControl0x5911Sub51Bit0
            // 
            this.bitCheckboxControl0x5911Sub51Bit0.BitExpression = null;
            resources.ApplyResources(this.bitCheckboxControl0x5911Sub51Bit0, "bitCheckboxControl0x5911Sub51Bit0");
            this.bitCheckboxControl0x5911Sub51Bit0.Name = "bitCheckboxControl0x5911Sub51Bit0";
            this.bitCheckboxControl0x5911Sub51Bit0.ParameterId = "I5911:51";
            this.bitCheckboxControl0x5911Sub51Bit0.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5911Sub51Bit0.TextRequired = false;
            // 
            // parameterControl0x5911Sub52
            // 
            this.parameterControl0x5911Sub52.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5911Sub52, "parameterControl0x5911Sub52");
            this.parameterControl0x5911Sub52.Name = "parameterControl0x5911Sub52";
            this.parameterControl0x5911Sub52.ParameterId = "I5911:52";
            this.parameterControl0x5911Sub52.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5911Sub52.UnitText = "";
            // 
            // panel0x5911n3
            // 
            this.panel0x5911n3.Controls.Add(this.bitCheckboxControl0x5911Sub31Bit2);
            this.panel0x5911n3.Controls.Add(this.bitCheckboxControl0x5911Sub31Bit1);
            this.panel0x5911n3.Controls.Add(this.bitCheckboxControl0x5911Sub31Bit0);
            this.panel0x5911n3.Controls.Add(this.parameterControl0x5911Sub32);
            resources.ApplyResources(this.panel0x5911n3, "panel0x5911n3");
            this.panel0x5911n3.Name = "panel0x5911n3";
            // 
            // bitCheckboxControl0x5911Sub31Bit2
            // 
            this.bitCheckboxControl0x5911Sub31Bit2.BitExpression = null;
            this.bitCheckboxControl0x5911Sub31Bit2.BitIndex = 2;
            resources.ApplyResources(this.bitCheckboxControl0x5911Sub31Bit2, "bitCheckboxControl0x5911Sub31Bit2");
            this.bitCheckboxControl0x5911Sub31Bit2.Name = "bitCheckboxControl0x5911Sub31Bit2";
            this.bitCheckboxControl0x5911Sub31Bit2.ParameterId = "I5911:31";
            this.bitCheckboxControl0x5911Sub31Bit2.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5911Sub31Bit2.TextRequired = false;
            // 
            // bitCheckboxControl0x5911Sub31Bit1
            // 
            this.bitCheckboxControl0x5911Sub31Bit1.BitExpression = null;
            this.bitCheckboxControl0x5911Sub31Bit1.BitIndex = 1;
            resources.ApplyResources(this.bitCheckboxControl0x5911Sub31Bit1, "bitCheckboxControl0x5911Sub31Bit1");
            this.bitCheckboxControl0x5911Sub31Bit1.Name = "bitCheckboxControl0x5911Sub31Bit1";
            this.bitCheckboxControl0x5911Sub31Bit1.ParameterId = "I5911:31";
            this.bitCheckboxControl0x5911Sub31Bit1.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5911Sub31Bit1.TextRequired = false;
            // 
            // bitCheckboxControl0x5911Sub31Bit0
            // 
            this.bitCheckboxControl0x5911Sub31Bit0.BitExpression = null;
            resources.ApplyResources(this.bitCheckboxControl0x5911Sub31Bit0, "bitCheckboxControl0x5911Sub31Bit0");
            this.bitCheckboxControl0x5911Sub31Bit0.Name = "bitCheckboxControl0x5911Sub31Bit0";
            this.bitCheckboxControl0x5911Sub31Bit0.ParameterId = "I5911:31";
            this.bitCheckboxControl0x5911Sub31Bit0.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5911Sub31Bit0.TextRequired = false;
            // 
            // parameterControl0x5911Sub32
            // 
            this.parameterControl0x5911Sub32.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5911Sub32, "parameterControl0x5911Sub32");
            this.parameterControl0x5911Sub32.Name = "parameterControl0x5911Sub32";
            this.parameterControl0x5911Sub32.ParameterId = "I5911:32";
            this.parameterControl0x5911Sub32.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5911Sub32.UnitText = "";
            // 
            // panel0x5911n0
            // 
            this.panel0x5911n0.Controls.Add(this.bitCheckboxControl0x5911Sub1Bit2);
            this.panel0x5911n0.Controls.Add(this.bitCheckboxControl0x5911Sub1Bit1);
            this.panel0x5911n0.Controls.Add(this.bitCheckboxControl0x5911Sub1Bit0);
            this.panel0x5911n0.Controls.Add(this.parameterControl0x5911Sub2);
            resources.ApplyResources(this.panel0x5911n0, "panel0x5911n0");
            this.panel0x5911n0.Name = "panel0x5911n0";
            // 
            // bitCheckboxControl0x5911Sub1Bit2
            // 
            this.bitCheckboxControl0x5911Sub1Bit2.BitExpression = null;
            this.bitCheckboxControl0x5911Sub1Bit2.BitIndex = 2;
            resources.ApplyResources(this.bitCheckboxControl0x5911Sub1Bit2, "bitCheckboxControl0x5911Sub1Bit2");
            this.bitCheckboxControl0x5911Sub1Bit2.Name = "bitCheckboxControl0x5911Sub1Bit2";
            this.bitCheckboxControl0x5911Sub1Bit2.ParameterId = "I5911:1";
            this.bitCheckboxControl0x5911Sub1Bit2.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5911Sub1Bit2.TextRequired = false;
            // 
            // bitCheckboxControl0x5911Sub1Bit1
            // 
            this.bitCheckboxControl0x5911Sub1Bit1.BitExpression = null;
            this.bitCheckboxControl0x5911Sub1Bit1.BitIndex = 1;
            resources.ApplyResources(this.bitCheckboxControl0x5911Sub1Bit1, "bitCheckboxControl0x5911Sub1Bit1");
            this.bitCheckboxControl0x5911Sub1Bit1.Name = "bitCheckboxControl0x5911Sub1Bit1";
            this.bitCheckboxControl0x5911Sub1Bit1.ParameterId = "I5911:1";
            this.bitCheckboxControl0x5911Sub1Bit1.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5911Sub1Bit1.TextRequired = false;
            // 
            // bitCheckboxControl0x5911Sub1Bit0
            // 
            this.bitCheckboxControl0x5911Sub1Bit0.BitExpression = null;
            resources.ApplyResources(this.bitCheckboxControl0x5911Sub1Bit0, "bitCheckboxControl0x5911Sub1Bit0");
            this.bitCheckboxControl0x5911Sub1Bit0.Name = "bitCheckboxControl0x5911Sub1Bit0";
            this.bitCheckboxControl0x5911Sub1Bit0.ParameterId = "I5911:1";
            this.bitCheckboxControl0x5911Sub1Bit0.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.bitCheckboxControl0x5911Sub1Bit0.TextRequired = false;
            // 
            // parameterControl0x5911Sub2
            // 
            this.parameterControl0x5911Sub2.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5911Sub2, "parameterControl0x5911Sub2");
            this.parameterControl0x5911Sub2.Name = "parameterControl0x5911Sub2";
            this.parameterControl0x5911Sub2.ParameterId = "I5911:2";
            this.parameterControl0x5911Sub2.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5911Sub2.UnitText = "";
            // 
            // parameterControl0x5911Sub53
            // 
            this.parameterControl0x5911Sub53.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5911Sub53, "parameterControl0x5911Sub53");
            this.parameterControl0x5911Sub53.Name = "parameterControl0x5911Sub53";
            this.parameterControl0x5911Sub53.ParameterId = "I5911:53";
            this.parameterControl0x5911Sub53.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5911Sub53.UnitText = "";
            // 
            // parameterControl0x5911Sub33
            // 
            this.parameterControl0x5911Sub33.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5911Sub33, "parameterControl0x5911Sub33");
            this.parameterControl0x5911Sub33.Name = "parameterControl0x5911Sub33";
            this.parameterControl0x5911Sub33.ParameterId = "I5911:33";
            this.parameterControl0x5911Sub33.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5911Sub33.UnitText = "";
            // 
            // parameterControl0x5911Sub3
            // 
            this.parameterControl0x5911Sub3.LanrovelLayout = 2;
            resources.ApplyResources(this.parameterControl0x5911Sub3, "parameterControl0x5911Sub3");
            this.parameterControl0x5911Sub3.Name = "parameterControl0x5911Sub3";
            this.parameterControl0x5911Sub3.ParameterId = "I5911:3";
            this.parameterControl0x5911Sub3.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterControl0x5911Sub3.UnitText = "";
            // 
            // parameterDialogLabel21
            // 
            resources.ApplyResources(this.parameterDialogLabel21, "parameterDialogLabel21");
            this.parameterDialogLabel21.Name = "parameterDialogLabel21";
            // 
            // parameterDialogLabel20
            // 
            resources.ApplyResources(this.parameterDialogLabel20, "parameterDialogLabel20");
            this.parameterDialogLabel20.Name = "parameterDialogLabel20";
            // 
            // parameterDialogLabel19
            // 
            resources.ApplyResources(this.parameterDialogLabel19, "parameterDialogLabel19");
            this.parameterDialogLabel19.Name = "parameterDialogLabel19";
            // 
            // parameterDialogLabel18
            // 
            resources.ApplyResources(this.parameterDialogLabel18, "parameterDialogLabel18");
            this.parameterDialogLabel18.Name = "parameterDialogLabel18";
            // 
            // parameterDialogLabel17
            // 
            resources.ApplyResources(this.parameterDialogLabel17, "parameterDialogLabel17");
            this.parameterDialogLabel17.Name = "parameterDialogLabel17";
            // 
            // parameterDialogLabel16
            // 
            resources.ApplyResources(this.parameterDialogLabel16, "parameterDialogLabel16");
            this.parameterDialogLabel16.Name = "parameterDialogLabel16";
            // 
            // parameterDialogLabel15
            // 
            resources.ApplyResources(this.parameterDialogLabel15, "parameterDialogLabel15");
            this.parameterDialogLabel15.Name = "parameterDialogLabel15";
            // 
            // parameterDialogLabel14
            // 
            resources.ApplyResources(this.parameterDialogLabel14, "parameterDialogLabel14");
            this.parameterDialogLabel14.Name = "parameterDialogLabel14";
            // 
            // parameterDialogLabel13
            // 
            resources.ApplyResources(this.parameterDialogLabel13, "parameterDialogLabel13");
            this.parameterDialogLabel13.Name = "parameterDialogLabel13";
            // 
            // parameterValueComponent0x5912Sub153
            // 
            this.parameterValueComponent0x5912Sub153.ParameterId = "I5912:153";
            this.parameterValueComponent0x5912Sub153.ParameterMonitor = this.parameterMonitorComponentFirewallDeactivated;
            this.parameterValueComponent0x5912Sub153.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5912Sub153_ParameterResultNotified);
            // 
            // FirewallControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.Controls.Add(this.expandablePanelApplicationPorts);
            this.Controls.Add(this.expandablePanelRegisteredPorts);
            this.Controls.Add(this.expandablePanelWellKnownPorts);
            this.Controls.Add(this.panel1);
            this.Name = "FirewallControl";
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.expandablePanelWellKnownPorts, 0);
            this.Controls.SetChildIndex(this.expandablePanelRegisteredPorts, 0);
            this.Controls.SetChildIndex(this.expandablePanelApplicationPorts, 0);
            this.panelHeader.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Activation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ClientIpRange)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIPrange4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIPrange3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIPrange2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIPrange1)).EndInit();
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPortRange4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPortRange3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPortRange2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPortRange1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.expandablePanelApplicationPorts.ResumeLayout(false);
            this.panel0x5913n3.ResumeLayout(false);
            this.panel0x5913n2.ResumeLayout(false);
            this.panel0x5913n1.ResumeLayout(false);
            this.panel0x5913n0.ResumeLayout(false);
            this.expandablePanelRegisteredPorts.ResumeLayout(false);
            this.panel0x5912n15.ResumeLayout(false);
            this.panel0x5912n13.ResumeLayout(false);
            this.panel0x5912n10.ResumeLayout(false);
            this.panel0x5912n9.ResumeLayout(false);
            this.panel0x5912n7.ResumeLayout(false);
            this.panel0x5912n6.ResumeLayout(false);
            this.panel0x5912n5.ResumeLayout(false);
            this.panel0x5912n4.ResumeLayout(false);
            this.panel0x5912n3.ResumeLayout(false);
            this.panel0x5912n1.ResumeLayout(false);
            this.panel0x5912n0.ResumeLayout(false);
            this.expandablePanelWellKnownPorts.ResumeLayout(false);
            this.panel0x5911n5.ResumeLayout(false);
            this.panel0x5911n3.ResumeLayout(false);
            this.panel0x5911n0.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
