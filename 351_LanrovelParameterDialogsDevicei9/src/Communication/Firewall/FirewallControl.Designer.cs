using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.GuiToolbox;
using Lanrovel.ParameterDialogs.Devicei900.Common;
using Resource = Lanrovel.ParameterDialogs.Devicei900.Resource;

namespace Lanrovel.ParameterDialogs.Devicei900.Communication.Firewall
{
    public partial class FirewallControl : ParameterDialogBase
    {
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(FirewallControl));
            panelHeader = new Panel();
            pictureBoxIPrange4 = new PictureBox();
            pictureBoxIPrange3 = new PictureBox();
            pictureBoxIPrange2 = new PictureBox();
            pictureBoxIPrange1 = new PictureBox();
            parameterDialogLabel60 = new ParameterDialogLabel();
            parameterDialogLabel59 = new ParameterDialogLabel();
            parameterDialogLabel58 = new ParameterDialogLabel();
            parameterDialogLabel57 = new ParameterDialogLabel();
            parameterControl0x5910Sub9 = new ParameterControl();
            parameterMonitorComponentFirewallDeactivated = new ParameterMonitorComponent(components);
            parameterControl0x5910Sub7 = new ParameterControl();
            parameterControl0x5910Sub5 = new ParameterControl();
            parameterControl0x5910Sub3 = new ParameterControl();
            parameterControl0x5910Sub8 = new ParameterControl();
            parameterControl0x5910Sub6 = new ParameterControl();
            parameterControl0x5910Sub4 = new ParameterControl();
            parameterControl0x5910Sub2 = new ParameterControl();
            parameterDialogLabel6 = new ParameterDialogLabel();
            parameterDialogLabel5 = new ParameterDialogLabel();
            parameterDialogLabel4 = new ParameterDialogLabel();
            parameterDialogLabel3 = new ParameterDialogLabel();
            parameterDialogLabel2 = new ParameterDialogLabel();
            panel4 = new Panel();
            parameterDialogLabel7 = new ParameterDialogLabel();
            pictureBox_ClientIpRange = new PictureBox();
            pictureBox_Activation = new PictureBox();
            parameterDialogLabel8 = new ParameterDialogLabel();
            parameterDialogLabel9 = new ParameterDialogLabel();
            parameterDialogLabel10 = new ParameterDialogLabel();
            parameterDialogLabel11 = new ParameterDialogLabel();
            rotatableLabel3 = new RotatableLabel();
            rotatableLabel2 = new RotatableLabel();
            rotatableLabel1 = new RotatableLabel();
            parameterDialogLabel12 = new ParameterDialogLabel();
            panel3 = new Panel();
            label5 = new Label();
            label4 = new Label();
            Panel2 = new Panel();
            label3 = new Label();
            label2 = new Label();
            label1 = new Label();
            devicei900VisualizationControl = new Common.Devicei900VisualizationControl();
            parameterDialogLabel1 = new ParameterDialogLabel();
            parameterControl1 = new ParameterControl();
            parameterValueComponent0x5910Sub1 = new ParameterValueComponent(components);
            parameterValueComponent0x5911Sub3 = new ParameterValueComponent(components);
            toolTip1 = new ToolTip(components);
            pictureBoxPortRange4 = new PictureBox();
            pictureBoxPortRange3 = new PictureBox();
            pictureBoxPortRange2 = new PictureBox();
            pictureBoxPortRange1 = new PictureBox();
            parameterValueComponent0x5910Sub2 = new ParameterValueComponent(components);
            parameterValueComponent0x5910Sub3 = new ParameterValueComponent(components);
            parameterValueComponent0x5910Sub4 = new ParameterValueComponent(components);
            parameterValueComponent0x5910Sub5 = new ParameterValueComponent(components);
            parameterValueComponent0x5910Sub6 = new ParameterValueComponent(components);
            parameterValueComponent0x5910Sub7 = new ParameterValueComponent(components);
            parameterValueComponent0x5910Sub8 = new ParameterValueComponent(components);
            parameterValueComponent0x5910Sub9 = new ParameterValueComponent(components);
            parameterValueComponent0x5913Sub8 = new ParameterValueComponent(components);
            parameterValueComponent0x5913Sub9 = new ParameterValueComponent(components);
            parameterValueComponent0x5913Sub19 = new ParameterValueComponent(components);
            parameterValueComponent0x5913Sub18 = new ParameterValueComponent(components);
            parameterValueComponent0x5913Sub29 = new ParameterValueComponent(components);
            parameterValueComponent0x5913Sub28 = new ParameterValueComponent(components);
            parameterValueComponent0x5913Sub39 = new ParameterValueComponent(components);
            parameterValueComponent0x5913Sub38 = new ParameterValueComponent(components);
            parameterValueComponent0x5911Sub53 = new ParameterValueComponent(components);
            parameterValueComponent0x5912Sub3 = new ParameterValueComponent(components);
            parameterValueComponent0x5912Sub13 = new ParameterValueComponent(components);
            parameterValueComponent0x5912Sub33 = new ParameterValueComponent(components);
            parameterValueComponent0x5912Sub43 = new ParameterValueComponent(components);
            parameterValueComponent0x5912Sub53 = new ParameterValueComponent(components);
            parameterValueComponent0x5912Sub63 = new ParameterValueComponent(components);
            parameterValueComponent0x5912Sub73 = new ParameterValueComponent(components);
            parameterValueComponent0x5912Sub93 = new ParameterValueComponent(components);
            parameterValueComponent0x5912Sub133 = new ParameterValueComponent(components);
            parameterValueComponent0x5913Sub3 = new ParameterValueComponent(components);
            parameterValueComponent0x5913Sub13 = new ParameterValueComponent(components);
            parameterValueComponent0x5913Sub23 = new ParameterValueComponent(components);
            parameterValueComponent0x5913Sub33 = new ParameterValueComponent(components);
            panel1 = new Panel();
            expandablePanelApplicationPorts = new ExpandablePanel();
            panel0x5913n3 = new Panel();
            bitCheckboxControl0x5913Sub31Bit2 = new BitCheckboxControl();
            bitCheckboxControl0x5913Sub31Bit1 = new BitCheckboxControl();
            bitCheckboxControl0x5913Sub31Bit0 = new BitCheckboxControl();
            parameterControl0x5913Sub32 = new ParameterControl();
            panel0x5913n2 = new Panel();
            bitCheckboxControl0x5913Sub21Bit2 = new BitCheckboxControl();
            bitCheckboxControl0x5913Sub21Bit1 = new BitCheckboxControl();
            bitCheckboxControl0x5913Sub21Bit0 = new BitCheckboxControl();
            parameterControl0x5913Sub22 = new ParameterControl();
            panel0x5913n1 = new Panel();
            bitCheckboxControl0x5913Sub11Bit2 = new BitCheckboxControl();
            bitCheckboxControl0x5913Sub11Bit1 = new BitCheckboxControl();
            bitCheckboxControl0x5913Sub11Bit0 = new BitCheckboxControl();
            parameterControl0x5913Sub12 = new ParameterControl();
            panel0x5913n0 = new Panel();
            bitCheckboxControl0x5913Sub1Bit2 = new BitCheckboxControl();
            bitCheckboxControl0x5913Sub1Bit1 = new BitCheckboxControl();
            bitCheckboxControl0x5913Sub1Bit0 = new BitCheckboxControl();
            parameterControl0x5913Sub2 = new ParameterControl();
            parameterControl0x5913Sub33 = new ParameterControl();
            parameterControl0x5913Sub23 = new ParameterControl();
            parameterControl0x5913Sub13 = new ParameterControl();
            parameterControl0x5913Sub3 = new ParameterControl();
            parameterControl0x5913Sub37 = new ParameterControl();
            parameterControl0x5913Sub27 = new ParameterControl();
            parameterControl0x5913Sub17 = new ParameterControl();
            parameterControl0x5913Sub7 = new ParameterControl();
            parameterDialogLabel56 = new ParameterDialogLabel();
            parameterControl0x5913Sub39 = new ParameterControl();
            parameterControl0x5913Sub38 = new ParameterControl();
            parameterDialogLabel55 = new ParameterDialogLabel();
            parameterControl0x5913Sub29 = new ParameterControl();
            parameterControl0x5913Sub28 = new ParameterControl();
            parameterDialogLabel54 = new ParameterDialogLabel();
            parameterControl0x5913Sub19 = new ParameterControl();
            parameterControl0x5913Sub18 = new ParameterControl();
            parameterDialogLabel53 = new ParameterDialogLabel();
            parameterControl0x5913Sub9 = new ParameterControl();
            parameterControl0x5913Sub8 = new ParameterControl();
            parameterControl0x5913Sub40 = new ParameterControl();
            parameterControl0x5913Sub30 = new ParameterControl();
            parameterControl0x5913Sub20 = new ParameterControl();
            parameterControl0x5913Sub10 = new ParameterControl();
            parameterDialogLabel52 = new ParameterDialogLabel();
            expandablePanelRegisteredPorts = new ExpandablePanel();
            panel0x5912n13 = new Panel();
            bitCheckboxControl0x5912Sub131Bit2 = new BitCheckboxControl();
            bitCheckboxControl0x5912Sub131Bit1 = new BitCheckboxControl();
            bitCheckboxControl0x5912Sub131Bit0 = new BitCheckboxControl();
            parameterControl0x5912Sub132 = new ParameterControl();
            panel0x5912n8 = new Panel();
            bitCheckboxControl0x5912Sub81Bit4 = new BitCheckboxControl();
            bitCheckboxControl0x5912Sub81Bit1 = new BitCheckboxControl();
            bitCheckboxControl0x5912Sub81Bit0 = new BitCheckboxControl();
            parameterControl0x5912Sub82 = new ParameterControl();
            panel0x5912n9 = new Panel();
            bitCheckboxControl0x5912Sub91Bit2 = new BitCheckboxControl();
            bitCheckboxControl0x5912Sub91Bit1 = new BitCheckboxControl();
            bitCheckboxControl0x5912Sub91Bit0 = new BitCheckboxControl();
            parameterControl0x5912Sub92 = new ParameterControl();
            panel0x5912n5 = new Panel();
            bitCheckboxControl0x5912Sub51Bit2 = new BitCheckboxControl();
            bitCheckboxControl0x5912Sub51Bit1 = new BitCheckboxControl();
            bitCheckboxControl0x5912Sub51Bit0 = new BitCheckboxControl();
            parameterControl0x5912Sub52 = new ParameterControl();
            panel0x5912n4 = new Panel();
            bitCheckboxControl0x5912Sub41Bit2 = new BitCheckboxControl();
            bitCheckboxControl0x5912Sub41Bit1 = new BitCheckboxControl();
            bitCheckboxControl0x5912Sub41Bit0 = new BitCheckboxControl();
            parameterControl0x5912Sub42 = new ParameterControl();
            panel0x5912n3 = new Panel();
            bitCheckboxControl0x5912Sub31bit2 = new BitCheckboxControl();
            bitCheckboxControl0x5912Sub31Bit1 = new BitCheckboxControl();
            bitCheckboxControl0x5912Sub31Bit0 = new BitCheckboxControl();
            parameterControl0x5912Sub32 = new ParameterControl();
            panel0x5912n1 = new Panel();
            bitCheckboxControl0x5912Sub11Bit2 = new BitCheckboxControl();
            bitCheckboxControl0x5912Sub11Bit1 = new BitCheckboxControl();
            bitCheckboxControl0x5912Sub11Bit0 = new BitCheckboxControl();
            parameterControl0x5912Sub12 = new ParameterControl();
            panel0x5912n0 = new Panel();
            bitCheckboxControl0x5912Sub1Bit2 = new BitCheckboxControl();
            bitCheckboxControl0x5912Sub1Bit1 = new BitCheckboxControl();
            bitCheckboxControl0x5912Sub1Bit0 = new BitCheckboxControl();
            parameterControl0x5912Sub2 = new ParameterControl();
            parameterControl0x5912Sub133 = new ParameterControl();
            parameterDialogLabel49 = new ParameterDialogLabel();
            parameterDialogLabel50 = new ParameterDialogLabel();
            parameterDialogLabel51 = new ParameterDialogLabel();
            parameterControl0x5912Sub83 = new ParameterControl();
            parameterDialogLabel46 = new ParameterDialogLabel();
            parameterDialogLabel47 = new ParameterDialogLabel();
            parameterDialogLabel48 = new ParameterDialogLabel();
            parameterControl0x5912Sub93 = new ParameterControl();
            parameterDialogLabel43 = new ParameterDialogLabel();
            parameterDialogLabel44 = new ParameterDialogLabel();
            parameterDialogLabel45 = new ParameterDialogLabel();
            parameterControl0x5912Sub53 = new ParameterControl();
            parameterControl0x5912Sub43 = new ParameterControl();
            parameterDialogLabel34 = new ParameterDialogLabel();
            parameterDialogLabel35 = new ParameterDialogLabel();
            parameterDialogLabel36 = new ParameterDialogLabel();
            parameterControl0x5912Sub33 = new ParameterControl();
            parameterDialogLabel31 = new ParameterDialogLabel();
            parameterDialogLabel32 = new ParameterDialogLabel();
            parameterDialogLabel33 = new ParameterDialogLabel();
            parameterDialogLabel28 = new ParameterDialogLabel();
            parameterDialogLabel29 = new ParameterDialogLabel();
            parameterDialogLabel30 = new ParameterDialogLabel();
            parameterControl0x5912Sub13 = new ParameterControl();
            parameterDialogLabel25 = new ParameterDialogLabel();
            parameterDialogLabel26 = new ParameterDialogLabel();
            parameterDialogLabel27 = new ParameterDialogLabel();
            parameterControl0x5912Sub3 = new ParameterControl();
            parameterDialogLabel22 = new ParameterDialogLabel();
            parameterDialogLabel23 = new ParameterDialogLabel();
            parameterDialogLabel24 = new ParameterDialogLabel();
            expandablePanelWellKnownPorts = new ExpandablePanel();
            panel0x5911n2 = new Panel();
            bitCheckboxControl0x5921Sub11Bit4 = new BitCheckboxControl();
            bitCheckboxControl0x5911Sub21Bit1 = new BitCheckboxControl();
            bitCheckboxControl0x5911Sub21Bit0 = new BitCheckboxControl();
            parameterControl0x5911Sub22 = new ParameterControl();
            parameterControl0x5911Sub23 = new ParameterControl();
            parameterDialogLabel39 = new ParameterDialogLabel();
            parameterDialogLabel38 = new ParameterDialogLabel();
            parameterDialogLabel37 = new ParameterDialogLabel();
            panel0x5911n5 = new Panel();
            bitCheckboxControl0x5911Sub51Bit2 = new BitCheckboxControl();
            bitCheckboxControl0x5911Sub51Bit1 = new BitCheckboxControl();
            bitCheckboxControl0x5911Sub51Bit0 = new BitCheckboxControl();
            parameterControl0x5911Sub52 = new ParameterControl();
            panel0x5911n0 = new Panel();
            bitCheckboxControl0x5911Sub1Bit2 = new BitCheckboxControl();
            bitCheckboxControl0x5911Sub1Bit1 = new BitCheckboxControl();
            bitCheckboxControl0x5911Sub1Bit0 = new BitCheckboxControl();
            parameterControl0x5911Sub2 = new ParameterControl();
            parameterControl0x5911Sub53 = new ParameterControl();
            parameterControl0x5911Sub3 = new ParameterControl();
            parameterDialogLabel20 = new ParameterDialogLabel();
            parameterDialogLabel19 = new ParameterDialogLabel();
            parameterDialogLabel18 = new ParameterDialogLabel();
            parameterDialogLabel16 = new ParameterDialogLabel();
            parameterDialogLabel15 = new ParameterDialogLabel();
            parameterDialogLabel13 = new ParameterDialogLabel();
            parameterValueComponent0x5912Sub153 = new ParameterValueComponent(components);
            parameterValueComponent0x5911Sub23 = new ParameterValueComponent(components);
            parameterValueComponent0x5912Sub83 = new ParameterValueComponent(components);
            panelHeader.SuspendLayout();
            ((ISupportInitialize)pictureBoxIPrange4).BeginInit();
            ((ISupportInitialize)pictureBoxIPrange3).BeginInit();
            ((ISupportInitialize)pictureBoxIPrange2).BeginInit();
            ((ISupportInitialize)pictureBoxIPrange1).BeginInit();
            panel4.SuspendLayout();
            ((ISupportInitialize)pictureBox_ClientIpRange).BeginInit();
            ((ISupportInitialize)pictureBox_Activation).BeginInit();
            panel3.SuspendLayout();
            Panel2.SuspendLayout();
            ((ISupportInitialize)pictureBoxPortRange4).BeginInit();
            ((ISupportInitialize)pictureBoxPortRange3).BeginInit();
            ((ISupportInitialize)pictureBoxPortRange2).BeginInit();
            ((ISupportInitialize)pictureBoxPortRange1).BeginInit();
            panel1.SuspendLayout();
            expandablePanelApplicationPorts.SuspendLayout();
            panel0x5913n3.SuspendLayout();
            panel0x5913n2.SuspendLayout();
            panel0x5913n1.SuspendLayout();
            panel0x5913n0.SuspendLayout();
            expandablePanelRegisteredPorts.SuspendLayout();
            panel0x5912n13.SuspendLayout();
            panel0x5912n8.SuspendLayout();
            panel0x5912n9.SuspendLayout();
            panel0x5912n5.SuspendLayout();
            panel0x5912n4.SuspendLayout();
            panel0x5912n3.SuspendLayout();
            panel0x5912n1.SuspendLayout();
            panel0x5912n0.SuspendLayout();
            expandablePanelWellKnownPorts.SuspendLayout();
            panel0x5911n2.SuspendLayout();
            panel0x5911n5.SuspendLayout();
            panel0x5911n0.SuspendLayout();
            SuspendLayout();
            //
            // panelHeader
            //
            panelHeader.Controls.Add(pictureBoxIPrange4);
            panelHeader.Controls.Add(pictureBoxIPrange3);
            panelHeader.Controls.Add(pictureBoxIPrange2);
            panelHeader.Controls.Add(pictureBoxIPrange1);
            panelHeader.Controls.Add(parameterDialogLabel60);
            panelHeader.Controls.Add(parameterDialogLabel59);
            panelHeader.Controls.Add(parameterDialogLabel58);
            panelHeader.Controls.Add(parameterDialogLabel57);
            panelHeader.Controls.Add(parameterControl0x5910Sub9);
            panelHeader.Controls.Add(parameterControl0x5910Sub7);
            panelHeader.Controls.Add(parameterControl0x5910Sub5);
            panelHeader.Controls.Add(parameterControl0x5910Sub3);
            panelHeader.Controls.Add(parameterControl0x5910Sub8);
            panelHeader.Controls.Add(parameterControl0x5910Sub6);
            panelHeader.Controls.Add(parameterControl0x5910Sub4);
            panelHeader.Controls.Add(parameterControl0x5910Sub2);
            panelHeader.Controls.Add(parameterDialogLabel6);
            panelHeader.Controls.Add(parameterDialogLabel5);
            panelHeader.Controls.Add(parameterDialogLabel4);
            panelHeader.Controls.Add(parameterDialogLabel3);
            resources.ApplyResources(panelHeader, "panelHeader");
            panelHeader.Name = "panelHeader";
            //
            // pictureBoxIPrange4
            //
            pictureBoxIPrange4.Image = Resource.ic_error_16x16;
            resources.ApplyResources(pictureBoxIPrange4, "pictureBoxIPrange4");
            pictureBoxIPrange4.Name = "pictureBoxIPrange4";
            pictureBoxIPrange4.TabStop = false;
            toolTip1.SetToolTip(pictureBoxIPrange4, resources.GetString("pictureBoxIPrange4.ToolTip"));
            //
            // pictureBoxIPrange3
            //
            pictureBoxIPrange3.Image = Resource.ic_error_16x16;
            resources.ApplyResources(pictureBoxIPrange3, "pictureBoxIPrange3");
            pictureBoxIPrange3.Name = "pictureBoxIPrange3";
            pictureBoxIPrange3.TabStop = false;
            toolTip1.SetToolTip(pictureBoxIPrange3, resources.GetString("pictureBoxIPrange3.ToolTip"));
            //
            // pictureBoxIPrange2
            //
            pictureBoxIPrange2.Image = Resource.ic_error_16x16;
            resources.ApplyResources(pictureBoxIPrange2, "pictureBoxIPrange2");
            pictureBoxIPrange2.Name = "pictureBoxIPrange2";
            pictureBoxIPrange2.TabStop = false;
            toolTip1.SetToolTip(pictureBoxIPrange2, resources.GetString("pictureBoxIPrange2.ToolTip"));
            //
            // pictureBoxIPrange1
            //
            pictureBoxIPrange1.Image = Resource.ic_error_16x16;
            resources.ApplyResources(pictureBoxIPrange1, "pictureBoxIPrange1");
            pictureBoxIPrange1.Name = "pictureBoxIPrange1";
            pictureBoxIPrange1.TabStop = false;
            toolTip1.SetToolTip(pictureBoxIPrange1, resources.GetString("pictureBoxIPrange1.ToolTip"));
            //
            // parameterDialogLabel60
            //
            resources.ApplyResources(parameterDialogLabel60, "parameterDialogLabel60");
            parameterDialogLabel60.Name = "parameterDialogLabel60";
            //
            // parameterDialogLabel59
            //
            resources.ApplyResources(parameterDialogLabel59, "parameterDialogLabel59");
            parameterDialogLabel59.Name = "parameterDialogLabel59";
            //
            // parameterDialogLabel58
            //
            resources.ApplyResources(parameterDialogLabel58, "parameterDialogLabel58");
            parameterDialogLabel58.Name = "parameterDialogLabel58";
            //
            // parameterDialogLabel57
            //
            resources.ApplyResources(parameterDialogLabel57, "parameterDialogLabel57");
            parameterDialogLabel57.Name = "parameterDialogLabel57";
            //
            // parameterControl0x5910Sub9
            //
            parameterControl0x5910Sub9.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Checkbox;
            resources.ApplyResources(parameterControl0x5910Sub9, "parameterControl0x5910Sub9");
            parameterControl0x5910Sub9.Name = "parameterControl0x5910Sub9";
            parameterControl0x5910Sub9.ParameterId = "I5910:9";
            parameterControl0x5910Sub9.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            //
            // parameterControl0x5910Sub7
            //
            parameterControl0x5910Sub7.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Checkbox;
            resources.ApplyResources(parameterControl0x5910Sub7, "parameterControl0x5910Sub7");
            parameterControl0x5910Sub7.Name = "parameterControl0x5910Sub7";
            parameterControl0x5910Sub7.ParameterId = "I5910:7";
            parameterControl0x5910Sub7.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            //
            // parameterControl0x5910Sub5
            //
            parameterControl0x5910Sub5.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Checkbox;
            resources.ApplyResources(parameterControl0x5910Sub5, "parameterControl0x5910Sub5");
            parameterControl0x5910Sub5.Name = "parameterControl0x5910Sub5";
            parameterControl0x5910Sub5.ParameterId = "I5910:5";
            parameterControl0x5910Sub5.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            //
            // parameterControl0x5910Sub3
            //
            parameterControl0x5910Sub3.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Checkbox;
            resources.ApplyResources(parameterControl0x5910Sub3, "parameterControl0x5910Sub3");
            parameterControl0x5910Sub3.Name = "parameterControl0x5910Sub3";
            parameterControl0x5910Sub3.ParameterId = "I5910:3";
            parameterControl0x5910Sub3.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            //
            // parameterControl0x5910Sub8
            //
            parameterControl0x5910Sub8.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Checkbox;
            resources.ApplyResources(parameterControl0x5910Sub8, "parameterControl0x5910Sub8");
            parameterControl0x5910Sub8.Name = "parameterControl0x5910Sub8";
            parameterControl0x5910Sub8.ParameterId = "I5910:8";
            parameterControl0x5910Sub8.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            //
            // parameterControl0x5910Sub6
            //
            parameterControl0x5910Sub6.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Checkbox;
            resources.ApplyResources(parameterControl0x5910Sub6, "parameterControl0x5910Sub6");
            parameterControl0x5910Sub6.Name = "parameterControl0x5910Sub6";
            parameterControl0x5910Sub6.ParameterId = "I5910:6";
            parameterControl0x5910Sub6.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            //
            // parameterControl0x5910Sub4
            //
            parameterControl0x5910Sub4.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Checkbox;
            resources.ApplyResources(parameterControl0x5910Sub4, "parameterControl0x5910Sub4");
            parameterControl0x5910Sub4.Name = "parameterControl0x5910Sub4";
            parameterControl0x5910Sub4.ParameterId = "I5910:4";
            parameterControl0x5910Sub4.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            //
            // parameterControl0x5910Sub2
            //
            parameterControl0x5910Sub2.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Checkbox;
            resources.ApplyResources(parameterControl0x5910Sub2, "parameterControl0x5910Sub2");
            parameterControl0x5910Sub2.Name = "parameterControl0x5910Sub2";
            parameterControl0x5910Sub2.ParameterId = "I5910:2";
            parameterControl0x5910Sub2.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            //
            // parameterDialogLabel6
            //
            resources.ApplyResources(parameterDialogLabel6, "parameterDialogLabel6");
            parameterDialogLabel6.Name = "parameterDialogLabel6";
            //
            // parameterDialogLabel5
            //
            resources.ApplyResources(parameterDialogLabel5, "parameterDialogLabel5");
            parameterDialogLabel5.Name = "parameterDialogLabel5";
            //
            // parameterDialogLabel4
            //
            resources.ApplyResources(parameterDialogLabel4, "parameterDialogLabel4");
            parameterDialogLabel4.Name = "parameterDialogLabel4";
            //
            // parameterDialogLabel3
            //
            resources.ApplyResources(parameterDialogLabel3, "parameterDialogLabel3");
            parameterDialogLabel3.Name = "parameterDialogLabel3";
            //
            // parameterDialogLabel2
            //
            resources.ApplyResources(parameterDialogLabel2, "parameterDialogLabel2");
            parameterDialogLabel2.Name = "parameterDialogLabel2";
            //
            // panel4
            //
            panel4.Controls.Add(parameterDialogLabel7);
            panel4.Controls.Add(pictureBox_ClientIpRange);
            panel4.Controls.Add(pictureBox_Activation);
            panel4.Controls.Add(parameterDialogLabel8);
            panel4.Controls.Add(parameterDialogLabel9);
            panel4.Controls.Add(parameterDialogLabel10);
            panel4.Controls.Add(parameterDialogLabel11);
            resources.ApplyResources(panel4, "panel4");
            panel4.Name = "panel4";
            //
            // parameterDialogLabel7
            //
            resources.ApplyResources(parameterDialogLabel7, "parameterDialogLabel7");
            parameterDialogLabel7.Name = "parameterDialogLabel7";
            //
            // pictureBox_ClientIpRange
            //
            pictureBox_ClientIpRange.Image = Resource.ic_info_16x16;
            resources.ApplyResources(pictureBox_ClientIpRange, "pictureBox_ClientIpRange");
            pictureBox_ClientIpRange.Name = "pictureBox_ClientIpRange";
            pictureBox_ClientIpRange.TabStop = false;
            toolTip1.SetToolTip(pictureBox_ClientIpRange, resources.GetString("pictureBox_ClientIpRange.ToolTip"));
            //
            // pictureBox_Activation
            //
            pictureBox_Activation.Image = Resource.ic_info_16x16;
            resources.ApplyResources(pictureBox_Activation, "pictureBox_Activation");
            pictureBox_Activation.Name = "pictureBox_Activation";
            pictureBox_Activation.TabStop = false;
            toolTip1.SetToolTip(pictureBox_Activation, resources.GetString("pictureBox_Activation.ToolTip"));
            //
            // parameterDialogLabel8
            //
            resources.ApplyResources(parameterDialogLabel8, "parameterDialogLabel8");
            parameterDialogLabel8.Name = "parameterDialogLabel8";
            //
            // parameterDialogLabel9
            //
            resources.ApplyResources(parameterDialogLabel9, "parameterDialogLabel9");
            parameterDialogLabel9.Name = "parameterDialogLabel9";
            //
            // parameterDialogLabel10
            //
            resources.ApplyResources(parameterDialogLabel10, "parameterDialogLabel10");
            parameterDialogLabel10.Name = "parameterDialogLabel10";
            //
            // parameterDialogLabel11
            //
            resources.ApplyResources(parameterDialogLabel11, "parameterDialogLabel11");
            parameterDialogLabel11.Name = "parameterDialogLabel11";
            //
            // rotatableLabel3
            //
            resources.ApplyResources(rotatableLabel3, "rotatableLabel3");
            rotatableLabel3.Name = "rotatableLabel3";
            rotatableLabel3.RotateFlipType = RotateFlipType.Rotate270FlipNone;
            rotatableLabel3.TabStop = false;
            rotatableLabel3.TextAlignment = ContentAlignment.MiddleLeft;
            //
            // rotatableLabel2
            //
            resources.ApplyResources(rotatableLabel2, "rotatableLabel2");
            rotatableLabel2.Name = "rotatableLabel2";
            rotatableLabel2.RotateFlipType = RotateFlipType.Rotate270FlipNone;
            rotatableLabel2.TabStop = false;
            rotatableLabel2.TextAlignment = ContentAlignment.MiddleLeft;
            //
            // rotatableLabel1
            //
            resources.ApplyResources(rotatableLabel1, "rotatableLabel1");
            rotatableLabel1.Name = "rotatableLabel1";
            rotatableLabel1.RotateFlipType = RotateFlipType.Rotate270FlipNone;
            rotatableLabel1.TabStop = false;
            rotatableLabel1.TextAlignment = ContentAlignment.MiddleLeft;
            //
            // parameterDialogLabel12
            //
            resources.ApplyResources(parameterDialogLabel12, "parameterDialogLabel12");
            parameterDialogLabel12.Name = "parameterDialogLabel12";
            //
            // panel3
            //
            panel3.Controls.Add(panel4);
            panel3.Controls.Add(label5);
            panel3.Controls.Add(label4);
            panel3.Controls.Add(Panel2);
            panel3.Controls.Add(label3);
            panel3.Controls.Add(label2);
            panel3.Controls.Add(label1);
            panel3.Controls.Add(devicei900VisualizationControl);
            panel3.Controls.Add(parameterDialogLabel1);
            panel3.Controls.Add(panelHeader);
            panel3.Controls.Add(parameterControl1);
            panel3.Controls.Add(parameterDialogLabel2);
            resources.ApplyResources(panel3, "panel3");
            panel3.Name = "panel3";
            //
            // label5
            //
            resources.ApplyResources(label5, "label5");
            label5.Name = "label5";
            //
            // label4
            //
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            //
            // Panel2
            //
            Panel2.Controls.Add(rotatableLabel2);
            Panel2.Controls.Add(parameterDialogLabel12);
            Panel2.Controls.Add(rotatableLabel1);
            Panel2.Controls.Add(rotatableLabel3);
            resources.ApplyResources(Panel2, "Panel2");
            Panel2.Name = "Panel2";
            //
            // label3
            //
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            //
            // label2
            //
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            //
            // label1
            //
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            //
            // devicei900VisualizationControl
            //
            resources.ApplyResources(devicei900VisualizationControl, "devicei900VisualizationControl");
            devicei900VisualizationControl.Name = "devicei900VisualizationControl";
            //
            // parameterDialogLabel1
            //
            resources.ApplyResources(parameterDialogLabel1, "parameterDialogLabel1");
            parameterDialogLabel1.Name = "parameterDialogLabel1";
            //
            // parameterControl1
            //
            parameterControl1.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Selection;
            resources.ApplyResources(parameterControl1, "parameterControl1");
            parameterControl1.Name = "parameterControl1";
            parameterControl1.ParameterId = "I5910:1";
            parameterControl1.ParameterMonitor = parameterMonitorComponent;
            //
            // parameterValueComponent0x5910Sub1
            //
            parameterValueComponent0x5910Sub1.ParameterId = "I5910:1";
            parameterValueComponent0x5910Sub1.ParameterMonitor = parameterMonitorComponent;
            parameterValueComponent0x5910Sub1.ParameterResultNotified += parameterValueComponent0x5910Sub1_ParameterResultNotified;
            //
            // parameterValueComponent0x5911Sub3
            //
            parameterValueComponent0x5911Sub3.ParameterId = "I5911:3";
            parameterValueComponent0x5911Sub3.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5911Sub3.ParameterResultNotified += parameterValueComponent0x5911Sub3_ParameterResultNotified;
            //
            // pictureBoxPortRange4
            //
            pictureBoxPortRange4.Image = Resource.ic_error_16x16;
            resources.ApplyResources(pictureBoxPortRange4, "pictureBoxPortRange4");
            pictureBoxPortRange4.Name = "pictureBoxPortRange4";
            pictureBoxPortRange4.TabStop = false;
            toolTip1.SetToolTip(pictureBoxPortRange4, resources.GetString("pictureBoxPortRange4.ToolTip"));
            //
            // pictureBoxPortRange3
            //
            pictureBoxPortRange3.Image = Resource.ic_error_16x16;
            resources.ApplyResources(pictureBoxPortRange3, "pictureBoxPortRange3");
            pictureBoxPortRange3.Name = "pictureBoxPortRange3";
            pictureBoxPortRange3.TabStop = false;
            toolTip1.SetToolTip(pictureBoxPortRange3, resources.GetString("pictureBoxPortRange3.ToolTip"));
            //
            // pictureBoxPortRange2
            //
            pictureBoxPortRange2.Image = Resource.ic_error_16x16;
            resources.ApplyResources(pictureBoxPortRange2, "pictureBoxPortRange2");
            pictureBoxPortRange2.Name = "pictureBoxPortRange2";
            pictureBoxPortRange2.TabStop = false;
            toolTip1.SetToolTip(pictureBoxPortRange2, resources.GetString("pictureBoxPortRange2.ToolTip"));
            //
            // pictureBoxPortRange1
            //
            pictureBoxPortRange1.Image = Resource.ic_error_16x16;
            resources.ApplyResources(pictureBoxPortRange1, "pictureBoxPortRange1");
            pictureBoxPortRange1.Name = "pictureBoxPortRange1";
            pictureBoxPortRange1.TabStop = false;
            toolTip1.SetToolTip(pictureBoxPortRange1, resources.GetString("pictureBoxPortRange1.ToolTip"));

            //
            // parameterValueComponent0x5910Sub2
            //
            parameterValueComponent0x5910Sub2.ParameterId = "I5910:2";
            parameterValueComponent0x5910Sub2.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5910Sub2.ParameterResultNotified += parameterValueComponent0x5910Sub2_ParameterResultNotified;
            //
            // parameterValueComponent0x5910Sub3
            //
            parameterValueComponent0x5910Sub3.ParameterId = "I5910:3";
            parameterValueComponent0x5910Sub3.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5910Sub3.ParameterResultNotified += parameterValueComponent0x5910Sub3_ParameterResultNotified;
            //
            // parameterValueComponent0x5910Sub4
            //
            parameterValueComponent0x5910Sub4.ParameterId = "I5910:4";
            parameterValueComponent0x5910Sub4.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5910Sub4.ParameterResultNotified += parameterValueComponent0x5910Sub4_ParameterResultNotified;
            //
            // parameterValueComponent0x5910Sub5
            //
            parameterValueComponent0x5910Sub5.ParameterId = "I5910:5";
            parameterValueComponent0x5910Sub5.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5910Sub5.ParameterResultNotified += parameterValueComponent0x5910Sub5_ParameterResultNotified;
            //
            // parameterValueComponent0x5910Sub6
            //
            parameterValueComponent0x5910Sub6.ParameterId = "I5910:6";
            parameterValueComponent0x5910Sub6.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5910Sub6.ParameterResultNotified += parameterValueComponent0x5910Sub6_ParameterResultNotified;
            //
            // parameterValueComponent0x5910Sub7
            //
            parameterValueComponent0x5910Sub7.ParameterId = "I5910:7";
            parameterValueComponent0x5910Sub7.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5910Sub7.ParameterResultNotified += parameterValueComponent0x5910Sub7_ParameterResultNotified;
            //
            // parameterValueComponent0x5910Sub8
            //
            parameterValueComponent0x5910Sub8.ParameterId = "I5910:8";
            parameterValueComponent0x5910Sub8.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5910Sub8.ParameterResultNotified += parameterValueComponent0x5910Sub8_ParameterResultNotified;
            //
            // parameterValueComponent0x5910Sub9
            //
            parameterValueComponent0x5910Sub9.ParameterId = "I5910:9";
            parameterValueComponent0x5910Sub9.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5910Sub9.ParameterResultNotified += parameterValueComponent0x5910Sub9_ParameterResultNotified;
            //
            // parameterValueComponent0x5913Sub8
            //
            parameterValueComponent0x5913Sub8.ParameterId = "I5913:8";
            parameterValueComponent0x5913Sub8.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5913Sub8.ParameterResultNotified += parameterValueComponent0x5913Sub8_ParameterResultNotified;

            //
            // parameterValueComponent0x5913Sub9
            //
            parameterValueComponent0x5913Sub9.ParameterId = "I5913:9";
            parameterValueComponent0x5913Sub9.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5913Sub9.ParameterResultNotified += parameterValueComponent0x5913Sub9_ParameterResultNotified;
            //
            // parameterValueComponent0x5913Sub19
            //
            parameterValueComponent0x5913Sub19.ParameterId = "I5913:19";
            parameterValueComponent0x5913Sub19.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5913Sub19.ParameterResultNotified += parameterValueComponent0x5913Sub19_ParameterResultNotified;
            //
            // parameterValueComponent0x5913Sub18
            //
            parameterValueComponent0x5913Sub18.ParameterId = "I5913:18";
            parameterValueComponent0x5913Sub18.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5913Sub18.ParameterResultNotified += parameterValueComponent0x5913Sub18_ParameterResultNotified;
            //
            // parameterValueComponent0x5913Sub29
            //
            parameterValueComponent0x5913Sub29.ParameterId = "I5913:29";
            parameterValueComponent0x5913Sub29.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5913Sub29.ParameterResultNotified += parameterValueComponent0x5913Sub29_ParameterResultNotified;
            //
            // parameterValueComponent0x5913Sub28
            //
            parameterValueComponent0x5913Sub28.ParameterId = "I5913:28";
            parameterValueComponent0x5913Sub28.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5913Sub28.ParameterResultNotified += parameterValueComponent0x5913Sub28_ParameterResultNotified;
            //
            // parameterValueComponent0x5913Sub39
            //
            parameterValueComponent0x5913Sub39.ParameterId = "I5913:39";
            parameterValueComponent0x5913Sub39.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5913Sub39.ParameterResultNotified += parameterValueComponent0x5913Sub39_ParameterResultNotified;

            //
            // parameterValueComponent0x5913Sub38
            //
            parameterValueComponent0x5913Sub38.ParameterId = "I5913:38";
            parameterValueComponent0x5913Sub38.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5913Sub38.ParameterResultNotified += parameterValueComponent0x5913Sub38_ParameterResultNotified;

            //
            // parameterValueComponent0x5911Sub53
            //
            parameterValueComponent0x5911Sub53.ParameterId = "I5911:53";
            parameterValueComponent0x5911Sub53.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5911Sub53.ParameterResultNotified += parameterValueComponent0x5911Sub53_ParameterResultNotified;
            //
            // parameterValueComponent0x5912Sub3
            //
            parameterValueComponent0x5912Sub3.ParameterId = "I5912:3";
            parameterValueComponent0x5912Sub3.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5912Sub3.ParameterResultNotified += parameterValueComponent0x5912Sub3_ParameterResultNotified;
            //
            // parameterValueComponent0x5912Sub13
            //
            parameterValueComponent0x5912Sub13.ParameterId = "I5912:13";
            parameterValueComponent0x5912Sub13.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5912Sub13.ParameterResultNotified += parameterValueComponent0x5912Sub13_ParameterResultNotified;
            //
            // parameterValueComponent0x5912Sub33
            //
            parameterValueComponent0x5912Sub33.ParameterId = "I5912:33";
            parameterValueComponent0x5912Sub33.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5912Sub33.ParameterResultNotified += parameterValueComponent0x5912Sub33_ParameterResultNotified;
            //
            // parameterValueComponent0x5912Sub43
            //
            parameterValueComponent0x5912Sub43.ParameterId = "I5912:43";
            parameterValueComponent0x5912Sub43.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5912Sub43.ParameterResultNotified += parameterValueComponent0x5912Sub43_ParameterResultNotified;
            //
            // parameterValueComponent0x5912Sub53
            //
            parameterValueComponent0x5912Sub53.ParameterId = "I5912:53";
            parameterValueComponent0x5912Sub53.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5912Sub53.ParameterResultNotified += parameterValueComponent0x5912Sub53_ParameterResultNotified;
            //
            // parameterValueComponent0x5912Sub63
            //
            parameterValueComponent0x5912Sub63.ParameterId = "I5912:63";
            parameterValueComponent0x5912Sub63.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            //
            // parameterValueComponent0x5912Sub73
            //
            parameterValueComponent0x5912Sub73.ParameterId = "I5912:73";
            parameterValueComponent0x5912Sub73.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            //
            // parameterValueComponent0x5912Sub93
            //
            parameterValueComponent0x5912Sub93.ParameterId = "I5912:93";
            parameterValueComponent0x5912Sub93.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5912Sub93.ParameterResultNotified += parameterValueComponent0x5912Sub93_ParameterResultNotified;
            //
            // parameterValueComponent0x5912Sub133
            //
            parameterValueComponent0x5912Sub133.ParameterId = "I5912:133";
            parameterValueComponent0x5912Sub133.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5912Sub133.ParameterResultNotified += parameterValueComponent0x5912Sub133_ParameterResultNotified;
            //
            // parameterValueComponent0x5913Sub3
            //
            parameterValueComponent0x5913Sub3.ParameterId = "I5913:3";
            parameterValueComponent0x5913Sub3.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5913Sub3.ParameterResultNotified += parameterValueComponent0x5913Sub3_ParameterResultNotified;
            //
            // parameterValueComponent0x5913Sub13
            //
            parameterValueComponent0x5913Sub13.ParameterId = "I5913:13";
            parameterValueComponent0x5913Sub13.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5913Sub13.ParameterResultNotified += parameterValueComponent0x5913Sub13_ParameterResultNotified;
            //
            // parameterValueComponent0x5913Sub23
            //
            parameterValueComponent0x5913Sub23.ParameterId = "I5913:23";
            parameterValueComponent0x5913Sub23.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5913Sub23.ParameterResultNotified += parameterValueComponent0x5913Sub23_ParameterResultNotified;
            //
            // parameterValueComponent0x5913Sub33
            //
            parameterValueComponent0x5913Sub33.ParameterId = "I5913:33";
            parameterValueComponent0x5913Sub33.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5913Sub33.ParameterResultNotified += parameterValueComponent0x5913Sub33_ParameterResultNotified;
            //
            // panel1
            //
            panel1.Controls.Add(panel3);
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            //
            // expandablePanelApplicationPorts
            //
            expandablePanelApplicationPorts.Controls.Add(panel0x5913n3);
            expandablePanelApplicationPorts.Controls.Add(panel0x5913n2);
            expandablePanelApplicationPorts.Controls.Add(panel0x5913n1);
            expandablePanelApplicationPorts.Controls.Add(panel0x5913n0);
            expandablePanelApplicationPorts.Controls.Add(pictureBoxPortRange4);
            expandablePanelApplicationPorts.Controls.Add(pictureBoxPortRange3);
            expandablePanelApplicationPorts.Controls.Add(pictureBoxPortRange2);
            expandablePanelApplicationPorts.Controls.Add(pictureBoxPortRange1);
            expandablePanelApplicationPorts.Controls.Add(parameterControl0x5913Sub33);
            expandablePanelApplicationPorts.Controls.Add(parameterControl0x5913Sub23);
            expandablePanelApplicationPorts.Controls.Add(parameterControl0x5913Sub13);
            expandablePanelApplicationPorts.Controls.Add(parameterControl0x5913Sub3);
            expandablePanelApplicationPorts.Controls.Add(parameterControl0x5913Sub37);
            expandablePanelApplicationPorts.Controls.Add(parameterControl0x5913Sub27);
            expandablePanelApplicationPorts.Controls.Add(parameterControl0x5913Sub17);
            expandablePanelApplicationPorts.Controls.Add(parameterControl0x5913Sub7);
            expandablePanelApplicationPorts.Controls.Add(parameterDialogLabel56);
            expandablePanelApplicationPorts.Controls.Add(parameterControl0x5913Sub39);
            expandablePanelApplicationPorts.Controls.Add(parameterControl0x5913Sub38);
            expandablePanelApplicationPorts.Controls.Add(parameterDialogLabel55);
            expandablePanelApplicationPorts.Controls.Add(parameterControl0x5913Sub29);
            expandablePanelApplicationPorts.Controls.Add(parameterControl0x5913Sub28);
            expandablePanelApplicationPorts.Controls.Add(parameterDialogLabel54);
            expandablePanelApplicationPorts.Controls.Add(parameterControl0x5913Sub19);
            expandablePanelApplicationPorts.Controls.Add(parameterControl0x5913Sub18);
            expandablePanelApplicationPorts.Controls.Add(parameterDialogLabel53);
            expandablePanelApplicationPorts.Controls.Add(parameterControl0x5913Sub9);
            expandablePanelApplicationPorts.Controls.Add(parameterControl0x5913Sub8);
            expandablePanelApplicationPorts.Controls.Add(parameterControl0x5913Sub40);
            expandablePanelApplicationPorts.Controls.Add(parameterControl0x5913Sub30);
            expandablePanelApplicationPorts.Controls.Add(parameterControl0x5913Sub20);
            expandablePanelApplicationPorts.Controls.Add(parameterControl0x5913Sub10);
            expandablePanelApplicationPorts.Controls.Add(parameterDialogLabel52);
            resources.ApplyResources(expandablePanelApplicationPorts, "expandablePanelApplicationPorts");
            expandablePanelApplicationPorts.ExpandedHeight = 225;
            expandablePanelApplicationPorts.Name = "expandablePanelApplicationPorts";
            expandablePanelApplicationPorts.ExpandedChanged += expandablePanel_ExpandedChanged;
            //
            // panel0x5913n3
            //
            panel0x5913n3.Controls.Add(bitCheckboxControl0x5913Sub31Bit2);
            panel0x5913n3.Controls.Add(bitCheckboxControl0x5913Sub31Bit1);
            panel0x5913n3.Controls.Add(bitCheckboxControl0x5913Sub31Bit0);
            panel0x5913n3.Controls.Add(parameterControl0x5913Sub32);
            resources.ApplyResources(panel0x5913n3, "panel0x5913n3");
            panel0x5913n3.Name = "panel0x5913n3";
            //
            // bitCheckboxControl0x5913Sub31Bit2
            //
            bitCheckboxControl0x5913Sub31Bit2.BitExpression = null;
            bitCheckboxControl0x5913Sub31Bit2.BitIndex = 4;
            resources.ApplyResources(bitCheckboxControl0x5913Sub31Bit2, "bitCheckboxControl0x5913Sub31Bit2");
            bitCheckboxControl0x5913Sub31Bit2.Name = "bitCheckboxControl0x5913Sub31Bit2";
            bitCheckboxControl0x5913Sub31Bit2.ParameterId = "I5913:31";
            bitCheckboxControl0x5913Sub31Bit2.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5913Sub31Bit2.TextRequired = false;
            //
            // bitCheckboxControl0x5913Sub31Bit1
            //
            bitCheckboxControl0x5913Sub31Bit1.BitExpression = null;
            bitCheckboxControl0x5913Sub31Bit1.BitIndex = 1;
            resources.ApplyResources(bitCheckboxControl0x5913Sub31Bit1, "bitCheckboxControl0x5913Sub31Bit1");
            bitCheckboxControl0x5913Sub31Bit1.Name = "bitCheckboxControl0x5913Sub31Bit1";
            bitCheckboxControl0x5913Sub31Bit1.ParameterId = "I5913:31";
            bitCheckboxControl0x5913Sub31Bit1.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5913Sub31Bit1.TextRequired = false;
            //
            // bitCheckboxControl0x5913Sub31Bit0
            //
            bitCheckboxControl0x5913Sub31Bit0.BitExpression = null;
            resources.ApplyResources(bitCheckboxControl0x5913Sub31Bit0, "bitCheckboxControl0x5913Sub31Bit0");
            bitCheckboxControl0x5913Sub31Bit0.Name = "bitCheckboxControl0x5913Sub31Bit0";
            bitCheckboxControl0x5913Sub31Bit0.ParameterId = "I5913:31";
            bitCheckboxControl0x5913Sub31Bit0.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5913Sub31Bit0.TextRequired = false;
            //
            // parameterControl0x5913Sub32
            //
            parameterControl0x5913Sub32.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5913Sub32, "parameterControl0x5913Sub32");
            parameterControl0x5913Sub32.Name = "parameterControl0x5913Sub32";
            parameterControl0x5913Sub32.ParameterId = "I5913:32";
            parameterControl0x5913Sub32.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5913Sub32.UnitText = @"";
            //
            // panel0x5913n2
            //
            panel0x5913n2.Controls.Add(bitCheckboxControl0x5913Sub21Bit2);
            panel0x5913n2.Controls.Add(bitCheckboxControl0x5913Sub21Bit1);
            panel0x5913n2.Controls.Add(bitCheckboxControl0x5913Sub21Bit0);
            panel0x5913n2.Controls.Add(parameterControl0x5913Sub22);
            resources.ApplyResources(panel0x5913n2, "panel0x5913n2");
            panel0x5913n2.Name = "panel0x5913n2";
            //
            // bitCheckboxControl0x5913Sub21Bit2
            //
            bitCheckboxControl0x5913Sub21Bit2.BitExpression = null;
            bitCheckboxControl0x5913Sub21Bit2.BitIndex = 4;
            resources.ApplyResources(bitCheckboxControl0x5913Sub21Bit2, "bitCheckboxControl0x5913Sub21Bit2");
            bitCheckboxControl0x5913Sub21Bit2.Name = "bitCheckboxControl0x5913Sub21Bit2";
            bitCheckboxControl0x5913Sub21Bit2.ParameterId = "I5913:21";
            bitCheckboxControl0x5913Sub21Bit2.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5913Sub21Bit2.TextRequired = false;
            //
            // bitCheckboxControl0x5913Sub21Bit1
            //
            bitCheckboxControl0x5913Sub21Bit1.BitExpression = null;
            bitCheckboxControl0x5913Sub21Bit1.BitIndex = 1;
            resources.ApplyResources(bitCheckboxControl0x5913Sub21Bit1, "bitCheckboxControl0x5913Sub21Bit1");
            bitCheckboxControl0x5913Sub21Bit1.Name = "bitCheckboxControl0x5913Sub21Bit1";
            bitCheckboxControl0x5913Sub21Bit1.ParameterId = "I5913:21";
            bitCheckboxControl0x5913Sub21Bit1.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5913Sub21Bit1.TextRequired = false;
            //
            // bitCheckboxControl0x5913Sub21Bit0
            //
            bitCheckboxControl0x5913Sub21Bit0.BitExpression = null;
            resources.ApplyResources(bitCheckboxControl0x5913Sub21Bit0, "bitCheckboxControl0x5913Sub21Bit0");
            bitCheckboxControl0x5913Sub21Bit0.Name = "bitCheckboxControl0x5913Sub21Bit0";
            bitCheckboxControl0x5913Sub21Bit0.ParameterId = "I5913:21";
            bitCheckboxControl0x5913Sub21Bit0.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5913Sub21Bit0.TextRequired = false;
            //
            // parameterControl0x5913Sub22
            //
            parameterControl0x5913Sub22.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5913Sub22, "parameterControl0x5913Sub22");
            parameterControl0x5913Sub22.Name = "parameterControl0x5913Sub22";
            parameterControl0x5913Sub22.ParameterId = "I5913:22";
            parameterControl0x5913Sub22.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5913Sub22.UnitText = @"";
            //
            // panel0x5913n1
            //
            panel0x5913n1.Controls.Add(bitCheckboxControl0x5913Sub11Bit2);
            panel0x5913n1.Controls.Add(bitCheckboxControl0x5913Sub11Bit1);
            panel0x5913n1.Controls.Add(bitCheckboxControl0x5913Sub11Bit0);
            panel0x5913n1.Controls.Add(parameterControl0x5913Sub12);
            resources.ApplyResources(panel0x5913n1, "panel0x5913n1");
            panel0x5913n1.Name = "panel0x5913n1";
            //
            // bitCheckboxControl0x5913Sub11Bit2
            //
            bitCheckboxControl0x5913Sub11Bit2.BitExpression = null;
            bitCheckboxControl0x5913Sub11Bit2.BitIndex = 4;
            resources.ApplyResources(bitCheckboxControl0x5913Sub11Bit2, "bitCheckboxControl0x5913Sub11Bit2");
            bitCheckboxControl0x5913Sub11Bit2.Name = "bitCheckboxControl0x5913Sub11Bit2";
            bitCheckboxControl0x5913Sub11Bit2.ParameterId = "I5913:11";
            bitCheckboxControl0x5913Sub11Bit2.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5913Sub11Bit2.TextRequired = false;
            //
            // bitCheckboxControl0x5913Sub11Bit1
            //
            bitCheckboxControl0x5913Sub11Bit1.BitExpression = null;
            bitCheckboxControl0x5913Sub11Bit1.BitIndex = 1;
            resources.ApplyResources(bitCheckboxControl0x5913Sub11Bit1, "bitCheckboxControl0x5913Sub11Bit1");
            bitCheckboxControl0x5913Sub11Bit1.Name = "bitCheckboxControl0x5913Sub11Bit1";
            bitCheckboxControl0x5913Sub11Bit1.ParameterId = "I5913:11";
            bitCheckboxControl0x5913Sub11Bit1.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5913Sub11Bit1.TextRequired = false;
            //
            // bitCheckboxControl0x5913Sub11Bit0
            //
            bitCheckboxControl0x5913Sub11Bit0.BitExpression = null;
            resources.ApplyResources(bitCheckboxControl0x5913Sub11Bit0, "bitCheckboxControl0x5913Sub11Bit0");
            bitCheckboxControl0x5913Sub11Bit0.Name = "bitCheckboxControl0x5913Sub11Bit0";
            bitCheckboxControl0x5913Sub11Bit0.ParameterId = "I5913:11";
            bitCheckboxControl0x5913Sub11Bit0.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5913Sub11Bit0.TextRequired = false;
            //
            // parameterControl0x5913Sub12
            //
            parameterControl0x5913Sub12.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5913Sub12, "parameterControl0x5913Sub12");
            parameterControl0x5913Sub12.Name = "parameterControl0x5913Sub12";
            parameterControl0x5913Sub12.ParameterId = "I5913:12";
            parameterControl0x5913Sub12.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5913Sub12.UnitText = @"";
            //
            // panel0x5913n0
            //
            panel0x5913n0.Controls.Add(bitCheckboxControl0x5913Sub1Bit2);
            panel0x5913n0.Controls.Add(bitCheckboxControl0x5913Sub1Bit1);
            panel0x5913n0.Controls.Add(bitCheckboxControl0x5913Sub1Bit0);
            panel0x5913n0.Controls.Add(parameterControl0x5913Sub2);
            resources.ApplyResources(panel0x5913n0, "panel0x5913n0");
            panel0x5913n0.Name = "panel0x5913n0";
            //
            // bitCheckboxControl0x5913Sub1Bit2
            //
            bitCheckboxControl0x5913Sub1Bit2.BitExpression = null;
            bitCheckboxControl0x5913Sub1Bit2.BitIndex = 4;
            resources.ApplyResources(bitCheckboxControl0x5913Sub1Bit2, "bitCheckboxControl0x5913Sub1Bit2");
            bitCheckboxControl0x5913Sub1Bit2.Name = "bitCheckboxControl0x5913Sub1Bit2";
            bitCheckboxControl0x5913Sub1Bit2.ParameterId = "I5913:1";
            bitCheckboxControl0x5913Sub1Bit2.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5913Sub1Bit2.TextRequired = false;
            //
            // bitCheckboxControl0x5913Sub1Bit1
            //
            bitCheckboxControl0x5913Sub1Bit1.BitExpression = null;
            bitCheckboxControl0x5913Sub1Bit1.BitIndex = 1;
            resources.ApplyResources(bitCheckboxControl0x5913Sub1Bit1, "bitCheckboxControl0x5913Sub1Bit1");
            bitCheckboxControl0x5913Sub1Bit1.Name = "bitCheckboxControl0x5913Sub1Bit1";
            bitCheckboxControl0x5913Sub1Bit1.ParameterId = "I5913:1";
            bitCheckboxControl0x5913Sub1Bit1.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5913Sub1Bit1.TextRequired = false;
            //
            // bitCheckboxControl0x5913Sub1Bit0
            //
            bitCheckboxControl0x5913Sub1Bit0.BitExpression = null;
            resources.ApplyResources(bitCheckboxControl0x5913Sub1Bit0, "bitCheckboxControl0x5913Sub1Bit0");
            bitCheckboxControl0x5913Sub1Bit0.Name = "bitCheckboxControl0x5913Sub1Bit0";
            bitCheckboxControl0x5913Sub1Bit0.ParameterId = "I5913:1";
            bitCheckboxControl0x5913Sub1Bit0.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5913Sub1Bit0.TextRequired = false;
            //
            // parameterControl0x5913Sub2
            //
            parameterControl0x5913Sub2.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5913Sub2, "parameterControl0x5913Sub2");
            parameterControl0x5913Sub2.Name = "parameterControl0x5913Sub2";
            parameterControl0x5913Sub2.ParameterId = "I5913:2";
            parameterControl0x5913Sub2.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5913Sub2.UnitText = @"";
            //
            // parameterControl0x5913Sub33
            //
            parameterControl0x5913Sub33.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5913Sub33, "parameterControl0x5913Sub33");
            parameterControl0x5913Sub33.Name = "parameterControl0x5913Sub33";
            parameterControl0x5913Sub33.ParameterId = "I5913:33";
            parameterControl0x5913Sub33.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5913Sub33.UnitText = @"";
            //
            // parameterControl0x5913Sub23
            //
            parameterControl0x5913Sub23.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5913Sub23, "parameterControl0x5913Sub23");
            parameterControl0x5913Sub23.Name = "parameterControl0x5913Sub23";
            parameterControl0x5913Sub23.ParameterId = "I5913:23";
            parameterControl0x5913Sub23.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5913Sub23.UnitText = @"";
            //
            // parameterControl0x5913Sub13
            //
            parameterControl0x5913Sub13.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5913Sub13, "parameterControl0x5913Sub13");
            parameterControl0x5913Sub13.Name = "parameterControl0x5913Sub13";
            parameterControl0x5913Sub13.ParameterId = "I5913:13";
            parameterControl0x5913Sub13.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5913Sub13.UnitText = @"";
            //
            // parameterControl0x5913Sub3
            //
            parameterControl0x5913Sub3.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5913Sub3, "parameterControl0x5913Sub3");
            parameterControl0x5913Sub3.Name = "parameterControl0x5913Sub3";
            parameterControl0x5913Sub3.ParameterId = "I5913:3";
            parameterControl0x5913Sub3.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5913Sub3.UnitText = @"";
            //
            // parameterControl0x5913Sub37
            //
            parameterControl0x5913Sub37.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5913Sub37, "parameterControl0x5913Sub37");
            parameterControl0x5913Sub37.Name = "parameterControl0x5913Sub37";
            parameterControl0x5913Sub37.ParameterId = "I5913:37";
            parameterControl0x5913Sub37.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5913Sub37.UnitText = @"";
            //
            // parameterControl0x5913Sub27
            //
            parameterControl0x5913Sub27.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5913Sub27, "parameterControl0x5913Sub27");
            parameterControl0x5913Sub27.Name = "parameterControl0x5913Sub27";
            parameterControl0x5913Sub27.ParameterId = "I5913:27";
            parameterControl0x5913Sub27.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5913Sub27.UnitText = @"";
            //
            // parameterControl0x5913Sub17
            //
            parameterControl0x5913Sub17.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5913Sub17, "parameterControl0x5913Sub17");
            parameterControl0x5913Sub17.Name = "parameterControl0x5913Sub17";
            parameterControl0x5913Sub17.ParameterId = "I5913:17";
            parameterControl0x5913Sub17.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5913Sub17.UnitText = @"";
            //
            // parameterControl0x5913Sub7
            //
            parameterControl0x5913Sub7.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5913Sub7, "parameterControl0x5913Sub7");
            parameterControl0x5913Sub7.Name = "parameterControl0x5913Sub7";
            parameterControl0x5913Sub7.ParameterId = "I5913:7";
            parameterControl0x5913Sub7.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5913Sub7.UnitText = @"";
            //
            // parameterDialogLabel56
            //
            resources.ApplyResources(parameterDialogLabel56, "parameterDialogLabel56");
            parameterDialogLabel56.Name = "parameterDialogLabel56";
            //
            // parameterControl0x5913Sub39
            //
            parameterControl0x5913Sub39.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.UnitText;
            resources.ApplyResources(parameterControl0x5913Sub39, "parameterControl0x5913Sub39");
            parameterControl0x5913Sub39.Name = "parameterControl0x5913Sub39";
            parameterControl0x5913Sub39.ParameterId = "I5913:39";
            parameterControl0x5913Sub39.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            //
            // parameterControl0x5913Sub38
            //
            parameterControl0x5913Sub38.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.UnitText;
            resources.ApplyResources(parameterControl0x5913Sub38, "parameterControl0x5913Sub38");
            parameterControl0x5913Sub38.Name = "parameterControl0x5913Sub38";
            parameterControl0x5913Sub38.ParameterId = "I5913:38";
            parameterControl0x5913Sub38.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            //
            // parameterDialogLabel55
            //
            resources.ApplyResources(parameterDialogLabel55, "parameterDialogLabel55");
            parameterDialogLabel55.Name = "parameterDialogLabel55";
            //
            // parameterControl0x5913Sub29
            //
            parameterControl0x5913Sub29.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.UnitText;
            resources.ApplyResources(parameterControl0x5913Sub29, "parameterControl0x5913Sub29");
            parameterControl0x5913Sub29.Name = "parameterControl0x5913Sub29";
            parameterControl0x5913Sub29.ParameterId = "I5913:29";
            parameterControl0x5913Sub29.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            //
            // parameterControl0x5913Sub28
            //
            parameterControl0x5913Sub28.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.UnitText;
            resources.ApplyResources(parameterControl0x5913Sub28, "parameterControl0x5913Sub28");
            parameterControl0x5913Sub28.Name = "parameterControl0x5913Sub28";
            parameterControl0x5913Sub28.ParameterId = "I5913:28";
            parameterControl0x5913Sub28.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            //
            // parameterDialogLabel54
            //
            resources.ApplyResources(parameterDialogLabel54, "parameterDialogLabel54");
            parameterDialogLabel54.Name = "parameterDialogLabel54";
            //
            // parameterControl0x5913Sub19
            //
            parameterControl0x5913Sub19.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.UnitText;
            resources.ApplyResources(parameterControl0x5913Sub19, "parameterControl0x5913Sub19");
            parameterControl0x5913Sub19.Name = "parameterControl0x5913Sub19";
            parameterControl0x5913Sub19.ParameterId = "I5913:19";
            parameterControl0x5913Sub19.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            //
            // parameterControl0x5913Sub18
            //
            parameterControl0x5913Sub18.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.UnitText;
            resources.ApplyResources(parameterControl0x5913Sub18, "parameterControl0x5913Sub18");
            parameterControl0x5913Sub18.Name = "parameterControl0x5913Sub18";
            parameterControl0x5913Sub18.ParameterId = "I5913:18";
            parameterControl0x5913Sub18.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            //
            // parameterDialogLabel53
            //
            resources.ApplyResources(parameterDialogLabel53, "parameterDialogLabel53");
            parameterDialogLabel53.Name = "parameterDialogLabel53";
            //
            // parameterControl0x5913Sub9
            //
            parameterControl0x5913Sub9.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.UnitText;
            resources.ApplyResources(parameterControl0x5913Sub9, "parameterControl0x5913Sub9");
            parameterControl0x5913Sub9.Name = "parameterControl0x5913Sub9";
            parameterControl0x5913Sub9.ParameterId = "I5913:9";
            parameterControl0x5913Sub9.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            //
            // parameterControl0x5913Sub8
            //
            parameterControl0x5913Sub8.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.UnitText;
            resources.ApplyResources(parameterControl0x5913Sub8, "parameterControl0x5913Sub8");
            parameterControl0x5913Sub8.Name = "parameterControl0x5913Sub8";
            parameterControl0x5913Sub8.ParameterId = "I5913:8";
            parameterControl0x5913Sub8.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            //
            // parameterControl0x5913Sub40
            //
            parameterControl0x5913Sub40.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Checkbox;
            resources.ApplyResources(parameterControl0x5913Sub40, "parameterControl0x5913Sub40");
            parameterControl0x5913Sub40.Name = "parameterControl0x5913Sub40";
            parameterControl0x5913Sub40.ParameterId = "I5913:40";
            parameterControl0x5913Sub40.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            //
            // parameterControl0x5913Sub30
            //
            parameterControl0x5913Sub30.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Checkbox;
            resources.ApplyResources(parameterControl0x5913Sub30, "parameterControl0x5913Sub30");
            parameterControl0x5913Sub30.Name = "parameterControl0x5913Sub30";
            parameterControl0x5913Sub30.ParameterId = "I5913:30";
            parameterControl0x5913Sub30.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            //
            // parameterControl0x5913Sub20
            //
            parameterControl0x5913Sub20.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Checkbox;
            resources.ApplyResources(parameterControl0x5913Sub20, "parameterControl0x5913Sub20");
            parameterControl0x5913Sub20.Name = "parameterControl0x5913Sub20";
            parameterControl0x5913Sub20.ParameterId = "I5913:20";
            parameterControl0x5913Sub20.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            //
            // parameterControl0x5913Sub10
            //
            parameterControl0x5913Sub10.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Checkbox;
            resources.ApplyResources(parameterControl0x5913Sub10, "parameterControl0x5913Sub10");
            parameterControl0x5913Sub10.Name = "parameterControl0x5913Sub10";
            parameterControl0x5913Sub10.ParameterId = "I5913:10";
            parameterControl0x5913Sub10.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            //
            // parameterDialogLabel52
            //
            resources.ApplyResources(parameterDialogLabel52, "parameterDialogLabel52");
            parameterDialogLabel52.Name = "parameterDialogLabel52";
            //
            // expandablePanelRegisteredPorts
            //
            expandablePanelRegisteredPorts.Controls.Add(panel0x5912n13);
            expandablePanelRegisteredPorts.Controls.Add(panel0x5912n8);
            expandablePanelRegisteredPorts.Controls.Add(panel0x5912n9);
            expandablePanelRegisteredPorts.Controls.Add(panel0x5912n5);
            expandablePanelRegisteredPorts.Controls.Add(panel0x5912n4);
            expandablePanelRegisteredPorts.Controls.Add(panel0x5912n3);
            expandablePanelRegisteredPorts.Controls.Add(panel0x5912n1);
            expandablePanelRegisteredPorts.Controls.Add(panel0x5912n0);
            expandablePanelRegisteredPorts.Controls.Add(parameterControl0x5912Sub133);
            expandablePanelRegisteredPorts.Controls.Add(parameterDialogLabel49);
            expandablePanelRegisteredPorts.Controls.Add(parameterDialogLabel50);
            expandablePanelRegisteredPorts.Controls.Add(parameterDialogLabel51);
            expandablePanelRegisteredPorts.Controls.Add(parameterControl0x5912Sub83);
            expandablePanelRegisteredPorts.Controls.Add(parameterDialogLabel46);
            expandablePanelRegisteredPorts.Controls.Add(parameterDialogLabel47);
            expandablePanelRegisteredPorts.Controls.Add(parameterDialogLabel48);
            expandablePanelRegisteredPorts.Controls.Add(parameterControl0x5912Sub93);
            expandablePanelRegisteredPorts.Controls.Add(parameterDialogLabel43);
            expandablePanelRegisteredPorts.Controls.Add(parameterDialogLabel44);
            expandablePanelRegisteredPorts.Controls.Add(parameterDialogLabel45);
            expandablePanelRegisteredPorts.Controls.Add(parameterControl0x5912Sub53);
            expandablePanelRegisteredPorts.Controls.Add(parameterControl0x5912Sub43);
            expandablePanelRegisteredPorts.Controls.Add(parameterDialogLabel34);
            expandablePanelRegisteredPorts.Controls.Add(parameterDialogLabel35);
            expandablePanelRegisteredPorts.Controls.Add(parameterDialogLabel36);
            expandablePanelRegisteredPorts.Controls.Add(parameterControl0x5912Sub33);
            expandablePanelRegisteredPorts.Controls.Add(parameterDialogLabel31);
            expandablePanelRegisteredPorts.Controls.Add(parameterDialogLabel32);
            expandablePanelRegisteredPorts.Controls.Add(parameterDialogLabel33);
            expandablePanelRegisteredPorts.Controls.Add(parameterDialogLabel28);
            expandablePanelRegisteredPorts.Controls.Add(parameterDialogLabel29);
            expandablePanelRegisteredPorts.Controls.Add(parameterDialogLabel30);
            expandablePanelRegisteredPorts.Controls.Add(parameterControl0x5912Sub13);
            expandablePanelRegisteredPorts.Controls.Add(parameterDialogLabel25);
            expandablePanelRegisteredPorts.Controls.Add(parameterDialogLabel26);
            expandablePanelRegisteredPorts.Controls.Add(parameterDialogLabel27);
            expandablePanelRegisteredPorts.Controls.Add(parameterControl0x5912Sub3);
            expandablePanelRegisteredPorts.Controls.Add(parameterDialogLabel22);
            expandablePanelRegisteredPorts.Controls.Add(parameterDialogLabel23);
            expandablePanelRegisteredPorts.Controls.Add(parameterDialogLabel24);
            resources.ApplyResources(expandablePanelRegisteredPorts, "expandablePanelRegisteredPorts");
            expandablePanelRegisteredPorts.ExpandedHeight = 250;
            expandablePanelRegisteredPorts.Name = "expandablePanelRegisteredPorts";
            expandablePanelRegisteredPorts.ExpandedChanged += expandablePanel_ExpandedChanged;
            //
            // panel0x5912n13
            //
            panel0x5912n13.Controls.Add(bitCheckboxControl0x5912Sub131Bit2);
            panel0x5912n13.Controls.Add(bitCheckboxControl0x5912Sub131Bit1);
            panel0x5912n13.Controls.Add(bitCheckboxControl0x5912Sub131Bit0);
            panel0x5912n13.Controls.Add(parameterControl0x5912Sub132);
            resources.ApplyResources(panel0x5912n13, "panel0x5912n13");
            panel0x5912n13.Name = "panel0x5912n13";
            //
            // bitCheckboxControl0x5912Sub131Bit2
            //
            bitCheckboxControl0x5912Sub131Bit2.BitExpression = null;
            bitCheckboxControl0x5912Sub131Bit2.BitIndex = 4;
            resources.ApplyResources(bitCheckboxControl0x5912Sub131Bit2, "bitCheckboxControl0x5912Sub131Bit2");
            bitCheckboxControl0x5912Sub131Bit2.Name = "bitCheckboxControl0x5912Sub131Bit2";
            bitCheckboxControl0x5912Sub131Bit2.ParameterId = "I5912:131";
            bitCheckboxControl0x5912Sub131Bit2.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5912Sub131Bit2.TextRequired = false;
            //
            // bitCheckboxControl0x5912Sub131Bit1
            //
            bitCheckboxControl0x5912Sub131Bit1.BitExpression = null;
            bitCheckboxControl0x5912Sub131Bit1.BitIndex = 1;
            resources.ApplyResources(bitCheckboxControl0x5912Sub131Bit1, "bitCheckboxControl0x5912Sub131Bit1");
            bitCheckboxControl0x5912Sub131Bit1.Name = "bitCheckboxControl0x5912Sub131Bit1";
            bitCheckboxControl0x5912Sub131Bit1.ParameterId = "I5912:131";
            bitCheckboxControl0x5912Sub131Bit1.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5912Sub131Bit1.TextRequired = false;
            //
            // bitCheckboxControl0x5912Sub131Bit0
            //
            bitCheckboxControl0x5912Sub131Bit0.BitExpression = null;
            resources.ApplyResources(bitCheckboxControl0x5912Sub131Bit0, "bitCheckboxControl0x5912Sub131Bit0");
            bitCheckboxControl0x5912Sub131Bit0.Name = "bitCheckboxControl0x5912Sub131Bit0";
            bitCheckboxControl0x5912Sub131Bit0.ParameterId = "I5912:131";
            bitCheckboxControl0x5912Sub131Bit0.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5912Sub131Bit0.TextRequired = false;
            //
            // parameterControl0x5912Sub132
            //
            parameterControl0x5912Sub132.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5912Sub132, "parameterControl0x5912Sub132");
            parameterControl0x5912Sub132.Name = "parameterControl0x5912Sub132";
            parameterControl0x5912Sub132.ParameterId = "I5912:132";
            parameterControl0x5912Sub132.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5912Sub132.UnitText = @"";
            //
            // panel0x5912n8
            //
            panel0x5912n8.Controls.Add(bitCheckboxControl0x5912Sub81Bit4);
            panel0x5912n8.Controls.Add(bitCheckboxControl0x5912Sub81Bit1);
            panel0x5912n8.Controls.Add(bitCheckboxControl0x5912Sub81Bit0);
            panel0x5912n8.Controls.Add(parameterControl0x5912Sub82);
            resources.ApplyResources(panel0x5912n8, "panel0x5912n8");
            panel0x5912n8.Name = "panel0x5912n8";
            //
            // bitCheckboxControl0x5912Sub81Bit4
            //
            bitCheckboxControl0x5912Sub81Bit4.BitExpression = null;
            bitCheckboxControl0x5912Sub81Bit4.BitIndex = 4;
            resources.ApplyResources(bitCheckboxControl0x5912Sub81Bit4, "bitCheckboxControl0x5912Sub81Bit4");
            bitCheckboxControl0x5912Sub81Bit4.Name = "bitCheckboxControl0x5912Sub81Bit4";
            bitCheckboxControl0x5912Sub81Bit4.ParameterId = "I5912:81";
            bitCheckboxControl0x5912Sub81Bit4.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5912Sub81Bit4.TextRequired = false;
            //
            // bitCheckboxControl0x5912Sub81Bit1
            //
            bitCheckboxControl0x5912Sub81Bit1.BitExpression = null;
            bitCheckboxControl0x5912Sub81Bit1.BitIndex = 1;
            resources.ApplyResources(bitCheckboxControl0x5912Sub81Bit1, "bitCheckboxControl0x5912Sub81Bit1");
            bitCheckboxControl0x5912Sub81Bit1.Name = "bitCheckboxControl0x5912Sub81Bit1";
            bitCheckboxControl0x5912Sub81Bit1.ParameterId = "I5912:81";
            bitCheckboxControl0x5912Sub81Bit1.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5912Sub81Bit1.TextRequired = false;
            //
            // bitCheckboxControl0x5912Sub81Bit0
            //
            bitCheckboxControl0x5912Sub81Bit0.BitExpression = null;
            resources.ApplyResources(bitCheckboxControl0x5912Sub81Bit0, "bitCheckboxControl0x5912Sub81Bit0");
            bitCheckboxControl0x5912Sub81Bit0.Name = "bitCheckboxControl0x5912Sub81Bit0";
            bitCheckboxControl0x5912Sub81Bit0.ParameterId = "I5912:81";
            bitCheckboxControl0x5912Sub81Bit0.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5912Sub81Bit0.TextRequired = false;
            //
            // parameterControl0x5912Sub82
            //
            parameterControl0x5912Sub82.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5912Sub82, "parameterControl0x5912Sub82");
            parameterControl0x5912Sub82.Name = "parameterControl0x5912Sub82";
            parameterControl0x5912Sub82.ParameterId = "I5912:82";
            parameterControl0x5912Sub82.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5912Sub82.UnitText = @"";
            //
            // panel0x5912n9
            //
            panel0x5912n9.Controls.Add(bitCheckboxControl0x5912Sub91Bit2);
            panel0x5912n9.Controls.Add(bitCheckboxControl0x5912Sub91Bit1);
            panel0x5912n9.Controls.Add(bitCheckboxControl0x5912Sub91Bit0);
            panel0x5912n9.Controls.Add(parameterControl0x5912Sub92);
            resources.ApplyResources(panel0x5912n9, "panel0x5912n9");
            panel0x5912n9.Name = "panel0x5912n9";
            //
            // bitCheckboxControl0x5912Sub91Bit2
            //
            bitCheckboxControl0x5912Sub91Bit2.BitExpression = null;
            bitCheckboxControl0x5912Sub91Bit2.BitIndex = 4;
            resources.ApplyResources(bitCheckboxControl0x5912Sub91Bit2, "bitCheckboxControl0x5912Sub91Bit2");
            bitCheckboxControl0x5912Sub91Bit2.Name = "bitCheckboxControl0x5912Sub91Bit2";
            bitCheckboxControl0x5912Sub91Bit2.ParameterId = "I5912:91";
            bitCheckboxControl0x5912Sub91Bit2.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5912Sub91Bit2.TextRequired = false;
            //
            // bitCheckboxControl0x5912Sub91Bit1
            //
            bitCheckboxControl0x5912Sub91Bit1.BitExpression = null;
            bitCheckboxControl0x5912Sub91Bit1.BitIndex = 1;
            resources.ApplyResources(bitCheckboxControl0x5912Sub91Bit1, "bitCheckboxControl0x5912Sub91Bit1");
            bitCheckboxControl0x5912Sub91Bit1.Name = "bitCheckboxControl0x5912Sub91Bit1";
            bitCheckboxControl0x5912Sub91Bit1.ParameterId = "I5912:91";
            bitCheckboxControl0x5912Sub91Bit1.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5912Sub91Bit1.TextRequired = false;
            //
            // bitCheckboxControl0x5912Sub91Bit0
            //
            bitCheckboxControl0x5912Sub91Bit0.BitExpression = null;
            resources.ApplyResources(bitCheckboxControl0x5912Sub91Bit0, "bitCheckboxControl0x5912Sub91Bit0");
            bitCheckboxControl0x5912Sub91Bit0.Name = "bitCheckboxControl0x5912Sub91Bit0";
            bitCheckboxControl0x5912Sub91Bit0.ParameterId = "I5912:91";
            bitCheckboxControl0x5912Sub91Bit0.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5912Sub91Bit0.TextRequired = false;
            //
            // parameterControl0x5912Sub92
            //
            parameterControl0x5912Sub92.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5912Sub92, "parameterControl0x5912Sub92");
            parameterControl0x5912Sub92.Name = "parameterControl0x5912Sub92";
            parameterControl0x5912Sub92.ParameterId = "I5912:92";
            parameterControl0x5912Sub92.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5912Sub92.UnitText = @"";
            //
            // panel0x5912n5
            //
            panel0x5912n5.Controls.Add(bitCheckboxControl0x5912Sub51Bit2);
            panel0x5912n5.Controls.Add(bitCheckboxControl0x5912Sub51Bit1);
            panel0x5912n5.Controls.Add(bitCheckboxControl0x5912Sub51Bit0);
            panel0x5912n5.Controls.Add(parameterControl0x5912Sub52);
            resources.ApplyResources(panel0x5912n5, "panel0x5912n5");
            panel0x5912n5.Name = "panel0x5912n5";
            //
            // bitCheckboxControl0x5912Sub51Bit2
            //
            bitCheckboxControl0x5912Sub51Bit2.BitExpression = null;
            bitCheckboxControl0x5912Sub51Bit2.BitIndex = 4;
            resources.ApplyResources(bitCheckboxControl0x5912Sub51Bit2, "bitCheckboxControl0x5912Sub51Bit2");
            bitCheckboxControl0x5912Sub51Bit2.Name = "bitCheckboxControl0x5912Sub51Bit2";
            bitCheckboxControl0x5912Sub51Bit2.ParameterId = "I5912:51";
            bitCheckboxControl0x5912Sub51Bit2.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5912Sub51Bit2.TextRequired = false;
            //
            // bitCheckboxControl0x5912Sub51Bit1
            //
            bitCheckboxControl0x5912Sub51Bit1.BitExpression = null;
            bitCheckboxControl0x5912Sub51Bit1.BitIndex = 1;
            resources.ApplyResources(bitCheckboxControl0x5912Sub51Bit1, "bitCheckboxControl0x5912Sub51Bit1");
            bitCheckboxControl0x5912Sub51Bit1.Name = "bitCheckboxControl0x5912Sub51Bit1";
            bitCheckboxControl0x5912Sub51Bit1.ParameterId = "I5912:51";
            bitCheckboxControl0x5912Sub51Bit1.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5912Sub51Bit1.TextRequired = false;
            //
            // bitCheckboxControl0x5912Sub51Bit0
            //
            bitCheckboxControl0x5912Sub51Bit0.BitExpression = null;
            resources.ApplyResources(bitCheckboxControl0x5912Sub51Bit0, "bitCheckboxControl0x5912Sub51Bit0");
            bitCheckboxControl0x5912Sub51Bit0.Name = "bitCheckboxControl0x5912Sub51Bit0";
            bitCheckboxControl0x5912Sub51Bit0.ParameterId = "I5912:51";
            bitCheckboxControl0x5912Sub51Bit0.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5912Sub51Bit0.TextRequired = false;
            //
            // parameterControl0x5912Sub52
            //
            parameterControl0x5912Sub52.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5912Sub52, "parameterControl0x5912Sub52");
            parameterControl0x5912Sub52.Name = "parameterControl0x5912Sub52";
            parameterControl0x5912Sub52.ParameterId = "I5912:52";
            parameterControl0x5912Sub52.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5912Sub52.UnitText = @"";
            //
            // panel0x5912n4
            //
            panel0x5912n4.Controls.Add(bitCheckboxControl0x5912Sub41Bit2);
            panel0x5912n4.Controls.Add(bitCheckboxControl0x5912Sub41Bit1);
            panel0x5912n4.Controls.Add(bitCheckboxControl0x5912Sub41Bit0);
            panel0x5912n4.Controls.Add(parameterControl0x5912Sub42);
            resources.ApplyResources(panel0x5912n4, "panel0x5912n4");
            panel0x5912n4.Name = "panel0x5912n4";
            //
            // bitCheckboxControl0x5912Sub41Bit2
            //
            bitCheckboxControl0x5912Sub41Bit2.BitExpression = null;
            bitCheckboxControl0x5912Sub41Bit2.BitIndex = 4;
            resources.ApplyResources(bitCheckboxControl0x5912Sub41Bit2, "bitCheckboxControl0x5912Sub41Bit2");
            bitCheckboxControl0x5912Sub41Bit2.Name = "bitCheckboxControl0x5912Sub41Bit2";
            bitCheckboxControl0x5912Sub41Bit2.ParameterId = "I5912:41";
            bitCheckboxControl0x5912Sub41Bit2.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5912Sub41Bit2.TextRequired = false;
            //
            // bitCheckboxControl0x5912Sub41Bit1
            //
            bitCheckboxControl0x5912Sub41Bit1.BitExpression = null;
            bitCheckboxControl0x5912Sub41Bit1.BitIndex = 1;
            resources.ApplyResources(bitCheckboxControl0x5912Sub41Bit1, "bitCheckboxControl0x5912Sub41Bit1");
            bitCheckboxControl0x5912Sub41Bit1.Name = "bitCheckboxControl0x5912Sub41Bit1";
            bitCheckboxControl0x5912Sub41Bit1.ParameterId = "I5912:41";
            bitCheckboxControl0x5912Sub41Bit1.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5912Sub41Bit1.TextRequired = false;
            //
            // bitCheckboxControl0x5912Sub41Bit0
            //
            bitCheckboxControl0x5912Sub41Bit0.BitExpression = null;
            resources.ApplyResources(bitCheckboxControl0x5912Sub41Bit0, "bitCheckboxControl0x5912Sub41Bit0");
            bitCheckboxControl0x5912Sub41Bit0.Name = "bitCheckboxControl0x5912Sub41Bit0";
            bitCheckboxControl0x5912Sub41Bit0.ParameterId = "I5912:41";
            bitCheckboxControl0x5912Sub41Bit0.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5912Sub41Bit0.TextRequired = false;
            //
            // parameterControl0x5912Sub42
            //
            parameterControl0x5912Sub42.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5912Sub42, "parameterControl0x5912Sub42");
            parameterControl0x5912Sub42.Name = "parameterControl0x5912Sub42";
            parameterControl0x5912Sub42.ParameterId = "I5912:42";
            parameterControl0x5912Sub42.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5912Sub42.UnitText = @"";
            //
            // panel0x5912n3
            //
            panel0x5912n3.Controls.Add(bitCheckboxControl0x5912Sub31bit2);
            panel0x5912n3.Controls.Add(bitCheckboxControl0x5912Sub31Bit1);
            panel0x5912n3.Controls.Add(bitCheckboxControl0x5912Sub31Bit0);
            panel0x5912n3.Controls.Add(parameterControl0x5912Sub32);
            resources.ApplyResources(panel0x5912n3, "panel0x5912n3");
            panel0x5912n3.Name = "panel0x5912n3";
            //
            // bitCheckboxControl0x5912Sub31bit2
            //
            bitCheckboxControl0x5912Sub31bit2.BitExpression = null;
            bitCheckboxControl0x5912Sub31bit2.BitIndex = 4;
            resources.ApplyResources(bitCheckboxControl0x5912Sub31bit2, "bitCheckboxControl0x5912Sub31bit2");
            bitCheckboxControl0x5912Sub31bit2.Name = "bitCheckboxControl0x5912Sub31bit2";
            bitCheckboxControl0x5912Sub31bit2.ParameterId = "I5912:31";
            bitCheckboxControl0x5912Sub31bit2.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5912Sub31bit2.TextRequired = false;
            //
            // bitCheckboxControl0x5912Sub31Bit1
            //
            bitCheckboxControl0x5912Sub31Bit1.BitExpression = null;
            bitCheckboxControl0x5912Sub31Bit1.BitIndex = 1;
            resources.ApplyResources(bitCheckboxControl0x5912Sub31Bit1, "bitCheckboxControl0x5912Sub31Bit1");
            bitCheckboxControl0x5912Sub31Bit1.Name = "bitCheckboxControl0x5912Sub31Bit1";
            bitCheckboxControl0x5912Sub31Bit1.ParameterId = "I5912:31";
            bitCheckboxControl0x5912Sub31Bit1.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5912Sub31Bit1.TextRequired = false;
            //
            // bitCheckboxControl0x5912Sub31Bit0
            //
            bitCheckboxControl0x5912Sub31Bit0.BitExpression = null;
            resources.ApplyResources(bitCheckboxControl0x5912Sub31Bit0, "bitCheckboxControl0x5912Sub31Bit0");
            bitCheckboxControl0x5912Sub31Bit0.Name = "bitCheckboxControl0x5912Sub31Bit0";
            bitCheckboxControl0x5912Sub31Bit0.ParameterId = "I5912:31";
            bitCheckboxControl0x5912Sub31Bit0.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5912Sub31Bit0.TextRequired = false;
            //
            // parameterControl0x5912Sub32
            //
            parameterControl0x5912Sub32.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5912Sub32, "parameterControl0x5912Sub32");
            parameterControl0x5912Sub32.Name = "parameterControl0x5912Sub32";
            parameterControl0x5912Sub32.ParameterId = "I5912:32";
            parameterControl0x5912Sub32.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5912Sub32.UnitText = @"";
            //
            // panel0x5912n1
            //
            panel0x5912n1.Controls.Add(bitCheckboxControl0x5912Sub11Bit2);
            panel0x5912n1.Controls.Add(bitCheckboxControl0x5912Sub11Bit1);
            panel0x5912n1.Controls.Add(bitCheckboxControl0x5912Sub11Bit0);
            panel0x5912n1.Controls.Add(parameterControl0x5912Sub12);
            resources.ApplyResources(panel0x5912n1, "panel0x5912n1");
            panel0x5912n1.Name = "panel0x5912n1";
            //
            // bitCheckboxControl0x5912Sub11Bit2
            //
            bitCheckboxControl0x5912Sub11Bit2.BitExpression = null;
            bitCheckboxControl0x5912Sub11Bit2.BitIndex = 4;
            resources.ApplyResources(bitCheckboxControl0x5912Sub11Bit2, "bitCheckboxControl0x5912Sub11Bit2");
            bitCheckboxControl0x5912Sub11Bit2.Name = "bitCheckboxControl0x5912Sub11Bit2";
            bitCheckboxControl0x5912Sub11Bit2.ParameterId = "I5912:11";
            bitCheckboxControl0x5912Sub11Bit2.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5912Sub11Bit2.TextRequired = false;
            //
            // bitCheckboxControl0x5912Sub11Bit1
            //
            bitCheckboxControl0x5912Sub11Bit1.BitExpression = null;
            bitCheckboxControl0x5912Sub11Bit1.BitIndex = 1;
            resources.ApplyResources(bitCheckboxControl0x5912Sub11Bit1, "bitCheckboxControl0x5912Sub11Bit1");
            bitCheckboxControl0x5912Sub11Bit1.Name = "bitCheckboxControl0x5912Sub11Bit1";
            bitCheckboxControl0x5912Sub11Bit1.ParameterId = "I5912:11";
            bitCheckboxControl0x5912Sub11Bit1.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5912Sub11Bit1.TextRequired = false;
            //
            // bitCheckboxControl0x5912Sub11Bit0
            //
            bitCheckboxControl0x5912Sub11Bit0.BitExpression = null;
            resources.ApplyResources(bitCheckboxControl0x5912Sub11Bit0, "bitCheckboxControl0x5912Sub11Bit0");
            bitCheckboxControl0x5912Sub11Bit0.Name = "bitCheckboxControl0x5912Sub11Bit0";
            bitCheckboxControl0x5912Sub11Bit0.ParameterId = "I5912:11";
            bitCheckboxControl0x5912Sub11Bit0.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5912Sub11Bit0.TextRequired = false;
            //
            // parameterControl0x5912Sub12
            //
            parameterControl0x5912Sub12.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5912Sub12, "parameterControl0x5912Sub12");
            parameterControl0x5912Sub12.Name = "parameterControl0x5912Sub12";
            parameterControl0x5912Sub12.ParameterId = "I5912:12";
            parameterControl0x5912Sub12.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5912Sub12.UnitText = @"";
            //
            // panel0x5912n0
            //
            panel0x5912n0.Controls.Add(bitCheckboxControl0x5912Sub1Bit2);
            panel0x5912n0.Controls.Add(bitCheckboxControl0x5912Sub1Bit1);
            panel0x5912n0.Controls.Add(bitCheckboxControl0x5912Sub1Bit0);
            panel0x5912n0.Controls.Add(parameterControl0x5912Sub2);
            resources.ApplyResources(panel0x5912n0, "panel0x5912n0");
            panel0x5912n0.Name = "panel0x5912n0";
            //
            // bitCheckboxControl0x5912Sub1Bit2
            //
            bitCheckboxControl0x5912Sub1Bit2.BitExpression = null;
            bitCheckboxControl0x5912Sub1Bit2.BitIndex = 4;
            resources.ApplyResources(bitCheckboxControl0x5912Sub1Bit2, "bitCheckboxControl0x5912Sub1Bit2");
            bitCheckboxControl0x5912Sub1Bit2.Name = "bitCheckboxControl0x5912Sub1Bit2";
            bitCheckboxControl0x5912Sub1Bit2.ParameterId = "I5912:1";
            bitCheckboxControl0x5912Sub1Bit2.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5912Sub1Bit2.TextRequired = false;
            //
            // bitCheckboxControl0x5912Sub1Bit1
            //
            bitCheckboxControl0x5912Sub1Bit1.BitExpression = null;
            bitCheckboxControl0x5912Sub1Bit1.BitIndex = 1;
            resources.ApplyResources(bitCheckboxControl0x5912Sub1Bit1, "bitCheckboxControl0x5912Sub1Bit1");
            bitCheckboxControl0x5912Sub1Bit1.Name = "bitCheckboxControl0x5912Sub1Bit1";
            bitCheckboxControl0x5912Sub1Bit1.ParameterId = "I5912:1";
            bitCheckboxControl0x5912Sub1Bit1.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5912Sub1Bit1.TextRequired = false;
            //
            // bitCheckboxControl0x5912Sub1Bit0
            //
            bitCheckboxControl0x5912Sub1Bit0.BitExpression = null;
            resources.ApplyResources(bitCheckboxControl0x5912Sub1Bit0, "bitCheckboxControl0x5912Sub1Bit0");
            bitCheckboxControl0x5912Sub1Bit0.Name = "bitCheckboxControl0x5912Sub1Bit0";
            bitCheckboxControl0x5912Sub1Bit0.ParameterId = "I5912:1";
            bitCheckboxControl0x5912Sub1Bit0.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5912Sub1Bit0.TextRequired = false;
            //
            // parameterControl0x5912Sub2
            //
            parameterControl0x5912Sub2.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5912Sub2, "parameterControl0x5912Sub2");
            parameterControl0x5912Sub2.Name = "parameterControl0x5912Sub2";
            parameterControl0x5912Sub2.ParameterId = "I5912:2";
            parameterControl0x5912Sub2.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5912Sub2.UnitText = @"";
            //
            // parameterControl0x5912Sub133
            //
            parameterControl0x5912Sub133.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5912Sub133, "parameterControl0x5912Sub133");
            parameterControl0x5912Sub133.Name = "parameterControl0x5912Sub133";
            parameterControl0x5912Sub133.ParameterId = "I5912:133";
            parameterControl0x5912Sub133.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5912Sub133.UnitText = @"";
            //
            // parameterDialogLabel49
            //
            resources.ApplyResources(parameterDialogLabel49, "parameterDialogLabel49");
            parameterDialogLabel49.Name = "parameterDialogLabel49";
            //
            // parameterDialogLabel50
            //
            resources.ApplyResources(parameterDialogLabel50, "parameterDialogLabel50");
            parameterDialogLabel50.Name = "parameterDialogLabel50";
            //
            // parameterDialogLabel51
            //
            resources.ApplyResources(parameterDialogLabel51, "parameterDialogLabel51");
            parameterDialogLabel51.Name = "parameterDialogLabel51";
            //
            // parameterControl0x5912Sub83
            //
            parameterControl0x5912Sub83.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5912Sub83, "parameterControl0x5912Sub83");
            parameterControl0x5912Sub83.Name = "parameterControl0x5912Sub83";
            parameterControl0x5912Sub83.ParameterId = "I5912:83";
            parameterControl0x5912Sub83.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5912Sub83.UnitText = @"";
            //
            // parameterDialogLabel46
            //
            resources.ApplyResources(parameterDialogLabel46, "parameterDialogLabel46");
            parameterDialogLabel46.Name = "parameterDialogLabel46";
            //
            // parameterDialogLabel47
            //
            resources.ApplyResources(parameterDialogLabel47, "parameterDialogLabel47");
            parameterDialogLabel47.Name = "parameterDialogLabel47";
            //
            // parameterDialogLabel48
            //
            resources.ApplyResources(parameterDialogLabel48, "parameterDialogLabel48");
            parameterDialogLabel48.Name = "parameterDialogLabel48";
            //
            // parameterControl0x5912Sub93
            //
            parameterControl0x5912Sub93.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5912Sub93, "parameterControl0x5912Sub93");
            parameterControl0x5912Sub93.Name = "parameterControl0x5912Sub93";
            parameterControl0x5912Sub93.ParameterId = "I5912:93";
            parameterControl0x5912Sub93.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5912Sub93.UnitText = @"";
            //
            // parameterDialogLabel43
            //
            resources.ApplyResources(parameterDialogLabel43, "parameterDialogLabel43");
            parameterDialogLabel43.Name = "parameterDialogLabel43";
            //
            // parameterDialogLabel44
            //
            resources.ApplyResources(parameterDialogLabel44, "parameterDialogLabel44");
            parameterDialogLabel44.Name = "parameterDialogLabel44";
            //
            // parameterDialogLabel45
            //
            resources.ApplyResources(parameterDialogLabel45, "parameterDialogLabel45");
            parameterDialogLabel45.Name = "parameterDialogLabel45";
            //
            // parameterControl0x5912Sub53
            //
            parameterControl0x5912Sub53.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5912Sub53, "parameterControl0x5912Sub53");
            parameterControl0x5912Sub53.Name = "parameterControl0x5912Sub53";
            parameterControl0x5912Sub53.ParameterId = "I5912:53";
            parameterControl0x5912Sub53.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5912Sub53.UnitText = @"";
            //
            // parameterControl0x5912Sub43
            //
            parameterControl0x5912Sub43.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5912Sub43, "parameterControl0x5912Sub43");
            parameterControl0x5912Sub43.Name = "parameterControl0x5912Sub43";
            parameterControl0x5912Sub43.ParameterId = "I5912:43";
            parameterControl0x5912Sub43.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5912Sub43.UnitText = @"";
            //
            // parameterDialogLabel34
            //
            resources.ApplyResources(parameterDialogLabel34, "parameterDialogLabel34");
            parameterDialogLabel34.Name = "parameterDialogLabel34";
            //
            // parameterDialogLabel35
            //
            resources.ApplyResources(parameterDialogLabel35, "parameterDialogLabel35");
            parameterDialogLabel35.Name = "parameterDialogLabel35";
            //
            // parameterDialogLabel36
            //
            resources.ApplyResources(parameterDialogLabel36, "parameterDialogLabel36");
            parameterDialogLabel36.Name = "parameterDialogLabel36";
            //
            // parameterControl0x5912Sub33
            //
            parameterControl0x5912Sub33.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5912Sub33, "parameterControl0x5912Sub33");
            parameterControl0x5912Sub33.Name = "parameterControl0x5912Sub33";
            parameterControl0x5912Sub33.ParameterId = "I5912:33";
            parameterControl0x5912Sub33.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5912Sub33.UnitText = @"";
            //
            // parameterDialogLabel31
            //
            resources.ApplyResources(parameterDialogLabel31, "parameterDialogLabel31");
            parameterDialogLabel31.Name = "parameterDialogLabel31";
            //
            // parameterDialogLabel32
            //
            resources.ApplyResources(parameterDialogLabel32, "parameterDialogLabel32");
            parameterDialogLabel32.Name = "parameterDialogLabel32";
            //
            // parameterDialogLabel33
            //
            resources.ApplyResources(parameterDialogLabel33, "parameterDialogLabel33");
            parameterDialogLabel33.Name = "parameterDialogLabel33";
            //
            // parameterDialogLabel28
            //
            resources.ApplyResources(parameterDialogLabel28, "parameterDialogLabel28");
            parameterDialogLabel28.Name = "parameterDialogLabel28";
            //
            // parameterDialogLabel29
            //
            resources.ApplyResources(parameterDialogLabel29, "parameterDialogLabel29");
            parameterDialogLabel29.Name = "parameterDialogLabel29";
            //
            // parameterDialogLabel30
            //
            resources.ApplyResources(parameterDialogLabel30, "parameterDialogLabel30");
            parameterDialogLabel30.Name = "parameterDialogLabel30";
            //
            // parameterControl0x5912Sub13
            //
            parameterControl0x5912Sub13.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5912Sub13, "parameterControl0x5912Sub13");
            parameterControl0x5912Sub13.Name = "parameterControl0x5912Sub13";
            parameterControl0x5912Sub13.ParameterId = "I5912:13";
            parameterControl0x5912Sub13.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5912Sub13.UnitText = @"";
            //
            // parameterDialogLabel25
            //
            resources.ApplyResources(parameterDialogLabel25, "parameterDialogLabel25");
            parameterDialogLabel25.Name = "parameterDialogLabel25";
            //
            // parameterDialogLabel26
            //
            resources.ApplyResources(parameterDialogLabel26, "parameterDialogLabel26");
            parameterDialogLabel26.Name = "parameterDialogLabel26";
            //
            // parameterDialogLabel27
            //
            resources.ApplyResources(parameterDialogLabel27, "parameterDialogLabel27");
            parameterDialogLabel27.Name = "parameterDialogLabel27";
            //
            // parameterControl0x5912Sub3
            //
            parameterControl0x5912Sub3.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5912Sub3, "parameterControl0x5912Sub3");
            parameterControl0x5912Sub3.Name = "parameterControl0x5912Sub3";
            parameterControl0x5912Sub3.ParameterId = "I5912:3";
            parameterControl0x5912Sub3.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5912Sub3.UnitText = @"";
            //
            // parameterDialogLabel22
            //
            resources.ApplyResources(parameterDialogLabel22, "parameterDialogLabel22");
            parameterDialogLabel22.Name = "parameterDialogLabel22";
            //
            // parameterDialogLabel23
            //
            resources.ApplyResources(parameterDialogLabel23, "parameterDialogLabel23");
            parameterDialogLabel23.Name = "parameterDialogLabel23";
            //
            // parameterDialogLabel24
            //
            resources.ApplyResources(parameterDialogLabel24, "parameterDialogLabel24");
            parameterDialogLabel24.Name = "parameterDialogLabel24";
            //
            // expandablePanelWellKnownPorts
            //
            expandablePanelWellKnownPorts.Controls.Add(panel0x5911n2);
            expandablePanelWellKnownPorts.Controls.Add(parameterControl0x5911Sub23);
            expandablePanelWellKnownPorts.Controls.Add(parameterDialogLabel39);
            expandablePanelWellKnownPorts.Controls.Add(parameterDialogLabel38);
            expandablePanelWellKnownPorts.Controls.Add(parameterDialogLabel37);
            expandablePanelWellKnownPorts.Controls.Add(panel0x5911n5);
            expandablePanelWellKnownPorts.Controls.Add(panel0x5911n0);
            expandablePanelWellKnownPorts.Controls.Add(parameterControl0x5911Sub53);
            expandablePanelWellKnownPorts.Controls.Add(parameterControl0x5911Sub3);
            expandablePanelWellKnownPorts.Controls.Add(parameterDialogLabel20);
            expandablePanelWellKnownPorts.Controls.Add(parameterDialogLabel19);
            expandablePanelWellKnownPorts.Controls.Add(parameterDialogLabel18);
            expandablePanelWellKnownPorts.Controls.Add(parameterDialogLabel16);
            expandablePanelWellKnownPorts.Controls.Add(parameterDialogLabel15);
            expandablePanelWellKnownPorts.Controls.Add(parameterDialogLabel13);
            resources.ApplyResources(expandablePanelWellKnownPorts, "expandablePanelWellKnownPorts");
            expandablePanelWellKnownPorts.ExpandedHeight = 125;
            expandablePanelWellKnownPorts.Name = "expandablePanelWellKnownPorts";
            expandablePanelWellKnownPorts.ExpandedChanged += expandablePanel_ExpandedChanged;
            //
            // panel0x5911n2
            //
            panel0x5911n2.Controls.Add(bitCheckboxControl0x5921Sub11Bit4);
            panel0x5911n2.Controls.Add(bitCheckboxControl0x5911Sub21Bit1);
            panel0x5911n2.Controls.Add(bitCheckboxControl0x5911Sub21Bit0);
            panel0x5911n2.Controls.Add(parameterControl0x5911Sub22);
            resources.ApplyResources(panel0x5911n2, "panel0x5911n2");
            panel0x5911n2.Name = "panel0x5911n2";
            //
            // bitCheckboxControl0x5921Sub11Bit4
            //
            bitCheckboxControl0x5921Sub11Bit4.BitExpression = null;
            bitCheckboxControl0x5921Sub11Bit4.BitIndex = 4;
            resources.ApplyResources(bitCheckboxControl0x5921Sub11Bit4, "bitCheckboxControl0x5921Sub11Bit4");
            bitCheckboxControl0x5921Sub11Bit4.Name = "bitCheckboxControl0x5921Sub11Bit4";
            bitCheckboxControl0x5921Sub11Bit4.ParameterId = "I5911:21";
            bitCheckboxControl0x5921Sub11Bit4.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5921Sub11Bit4.TextRequired = false;
            //
            // bitCheckboxControl0x5911Sub21Bit1
            //
            bitCheckboxControl0x5911Sub21Bit1.BitExpression = null;
            bitCheckboxControl0x5911Sub21Bit1.BitIndex = 1;
            resources.ApplyResources(bitCheckboxControl0x5911Sub21Bit1, "bitCheckboxControl0x5911Sub21Bit1");
            bitCheckboxControl0x5911Sub21Bit1.Name = "bitCheckboxControl0x5911Sub21Bit1";
            bitCheckboxControl0x5911Sub21Bit1.ParameterId = "I5911:21";
            bitCheckboxControl0x5911Sub21Bit1.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5911Sub21Bit1.TextRequired = false;
            //
            // bitCheckboxControl0x5911Sub21Bit0
            //
            bitCheckboxControl0x5911Sub21Bit0.BitExpression = null;
            resources.ApplyResources(bitCheckboxControl0x5911Sub21Bit0, "bitCheckboxControl0x5911Sub21Bit0");
            bitCheckboxControl0x5911Sub21Bit0.Name = "bitCheckboxControl0x5911Sub21Bit0";
            bitCheckboxControl0x5911Sub21Bit0.ParameterId = "I5911:21";
            bitCheckboxControl0x5911Sub21Bit0.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5911Sub21Bit0.TextRequired = false;
            //
            // parameterControl0x5911Sub22
            //
            parameterControl0x5911Sub22.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5911Sub22, "parameterControl0x5911Sub22");
            parameterControl0x5911Sub22.Name = "parameterControl0x5911Sub22";
            parameterControl0x5911Sub22.ParameterId = "I5911:22";
            parameterControl0x5911Sub22.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5911Sub22.UnitText = @"";
            //
            // parameterControl0x5911Sub23
            //
            parameterControl0x5911Sub23.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5911Sub23, "parameterControl0x5911Sub23");
            parameterControl0x5911Sub23.Name = "parameterControl0x5911Sub23";
            parameterControl0x5911Sub23.ParameterId = "I5911:23";
            parameterControl0x5911Sub23.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5911Sub23.UnitText = @"";
            //
            // parameterDialogLabel39
            //
            resources.ApplyResources(parameterDialogLabel39, "parameterDialogLabel39");
            parameterDialogLabel39.Name = "parameterDialogLabel39";
            //
            // parameterDialogLabel38
            //
            resources.ApplyResources(parameterDialogLabel38, "parameterDialogLabel38");
            parameterDialogLabel38.Name = "parameterDialogLabel38";
            //
            // parameterDialogLabel37
            //
            resources.ApplyResources(parameterDialogLabel37, "parameterDialogLabel37");
            parameterDialogLabel37.Name = "parameterDialogLabel37";
            //
            // panel0x5911n5
            //
            panel0x5911n5.Controls.Add(bitCheckboxControl0x5911Sub51Bit2);
            panel0x5911n5.Controls.Add(bitCheckboxControl0x5911Sub51Bit1);
            panel0x5911n5.Controls.Add(bitCheckboxControl0x5911Sub51Bit0);
            panel0x5911n5.Controls.Add(parameterControl0x5911Sub52);
            resources.ApplyResources(panel0x5911n5, "panel0x5911n5");
            panel0x5911n5.Name = "panel0x5911n5";
            //
            // bitCheckboxControl0x5911Sub51Bit2
            //
            bitCheckboxControl0x5911Sub51Bit2.BitExpression = null;
            bitCheckboxControl0x5911Sub51Bit2.BitIndex = 4;
            resources.ApplyResources(bitCheckboxControl0x5911Sub51Bit2, "bitCheckboxControl0x5911Sub51Bit2");
            bitCheckboxControl0x5911Sub51Bit2.Name = "bitCheckboxControl0x5911Sub51Bit2";
            bitCheckboxControl0x5911Sub51Bit2.ParameterId = "I5911:51";
            bitCheckboxControl0x5911Sub51Bit2.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5911Sub51Bit2.TextRequired = false;
            //
            // bitCheckboxControl0x5911Sub51Bit1
            //
            bitCheckboxControl0x5911Sub51Bit1.BitExpression = null;
            bitCheckboxControl0x5911Sub51Bit1.BitIndex = 1;
            resources.ApplyResources(bitCheckboxControl0x5911Sub51Bit1, "bitCheckboxControl0x5911Sub51Bit1");
            bitCheckboxControl0x5911Sub51Bit1.Name = "bitCheckboxControl0x5911Sub51Bit1";
            bitCheckboxControl0x5911Sub51Bit1.ParameterId = "I5911:51";
            bitCheckboxControl0x5911Sub51Bit1.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5911Sub51Bit1.TextRequired = false;
            //
            // bitCheckboxControl0x5911Sub51Bit0
            //
            bitCheckboxControl0x5911Sub51Bit0.BitExpression = null;
            resources.ApplyResources(bitCheckboxControl0x5911Sub51Bit0, "bitCheckboxControl0x5911Sub51Bit0");
            bitCheckboxControl0x5911Sub51Bit0.Name = "bitCheckboxControl0x5911Sub51Bit0";
            bitCheckboxControl0x5911Sub51Bit0.ParameterId = "I5911:51";
            bitCheckboxControl0x5911Sub51Bit0.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5911Sub51Bit0.TextRequired = false;
            //
            // parameterControl0x5911Sub52
            //
            parameterControl0x5911Sub52.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5911Sub52, "parameterControl0x5911Sub52");
            parameterControl0x5911Sub52.Name = "parameterControl0x5911Sub52";
            parameterControl0x5911Sub52.ParameterId = "I5911:52";
            parameterControl0x5911Sub52.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5911Sub52.UnitText = @"";
            //
            // panel0x5911n0
            //
            panel0x5911n0.Controls.Add(bitCheckboxControl0x5911Sub1Bit2);
            panel0x5911n0.Controls.Add(bitCheckboxControl0x5911Sub1Bit1);
            panel0x5911n0.Controls.Add(bitCheckboxControl0x5911Sub1Bit0);
            panel0x5911n0.Controls.Add(parameterControl0x5911Sub2);
            resources.ApplyResources(panel0x5911n0, "panel0x5911n0");
            panel0x5911n0.Name = "panel0x5911n0";
            //
            // bitCheckboxControl0x5911Sub1Bit2
            //
            bitCheckboxControl0x5911Sub1Bit2.BitExpression = null;
            bitCheckboxControl0x5911Sub1Bit2.BitIndex = 4;
            resources.ApplyResources(bitCheckboxControl0x5911Sub1Bit2, "bitCheckboxControl0x5911Sub1Bit2");
            bitCheckboxControl0x5911Sub1Bit2.Name = "bitCheckboxControl0x5911Sub1Bit2";
            bitCheckboxControl0x5911Sub1Bit2.ParameterId = "I5911:1";
            bitCheckboxControl0x5911Sub1Bit2.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5911Sub1Bit2.TextRequired = false;
            //
            // bitCheckboxControl0x5911Sub1Bit1
            //
            bitCheckboxControl0x5911Sub1Bit1.BitExpression = null;
            bitCheckboxControl0x5911Sub1Bit1.BitIndex = 1;
            resources.ApplyResources(bitCheckboxControl0x5911Sub1Bit1, "bitCheckboxControl0x5911Sub1Bit1");
            bitCheckboxControl0x5911Sub1Bit1.Name = "bitCheckboxControl0x5911Sub1Bit1";
            bitCheckboxControl0x5911Sub1Bit1.ParameterId = "I5911:1";
            bitCheckboxControl0x5911Sub1Bit1.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5911Sub1Bit1.TextRequired = false;
            //
            // bitCheckboxControl0x5911Sub1Bit0
            //
            bitCheckboxControl0x5911Sub1Bit0.BitExpression = null;
            resources.ApplyResources(bitCheckboxControl0x5911Sub1Bit0, "bitCheckboxControl0x5911Sub1Bit0");
            bitCheckboxControl0x5911Sub1Bit0.Name = "bitCheckboxControl0x5911Sub1Bit0";
            bitCheckboxControl0x5911Sub1Bit0.ParameterId = "I5911:1";
            bitCheckboxControl0x5911Sub1Bit0.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            bitCheckboxControl0x5911Sub1Bit0.TextRequired = false;
            //
            // parameterControl0x5911Sub2
            //
            parameterControl0x5911Sub2.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5911Sub2, "parameterControl0x5911Sub2");
            parameterControl0x5911Sub2.Name = "parameterControl0x5911Sub2";
            parameterControl0x5911Sub2.ParameterId = "I5911:2";
            parameterControl0x5911Sub2.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5911Sub2.UnitText = @"";
            //
            // parameterControl0x5911Sub53
            //
            parameterControl0x5911Sub53.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5911Sub53, "parameterControl0x5911Sub53");
            parameterControl0x5911Sub53.Name = "parameterControl0x5911Sub53";
            parameterControl0x5911Sub53.ParameterId = "I5911:53";
            parameterControl0x5911Sub53.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5911Sub53.UnitText = @"";
            //
            // parameterControl0x5911Sub3
            //
            parameterControl0x5911Sub3.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LanrovelLayout.Combo;
            resources.ApplyResources(parameterControl0x5911Sub3, "parameterControl0x5911Sub3");
            parameterControl0x5911Sub3.Name = "parameterControl0x5911Sub3";
            parameterControl0x5911Sub3.ParameterId = "I5911:3";
            parameterControl0x5911Sub3.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterControl0x5911Sub3.UnitText = @"";
            //
            // parameterDialogLabel20
            //
            resources.ApplyResources(parameterDialogLabel20, "parameterDialogLabel20");
            parameterDialogLabel20.Name = "parameterDialogLabel20";
            //
            // parameterDialogLabel19
            //
            resources.ApplyResources(parameterDialogLabel19, "parameterDialogLabel19");
            parameterDialogLabel19.Name = "parameterDialogLabel19";
            //
            // parameterDialogLabel18
            //
            resources.ApplyResources(parameterDialogLabel18, "parameterDialogLabel18");
            parameterDialogLabel18.Name = "parameterDialogLabel18";
            //
            // parameterDialogLabel16
            //
            resources.ApplyResources(parameterDialogLabel16, "parameterDialogLabel16");
            parameterDialogLabel16.Name = "parameterDialogLabel16";
            //
            // parameterDialogLabel15
            //
            resources.ApplyResources(parameterDialogLabel15, "parameterDialogLabel15");
            parameterDialogLabel15.Name = "parameterDialogLabel15";
            //
            // parameterDialogLabel13
            //
            resources.ApplyResources(parameterDialogLabel13, "parameterDialogLabel13");
            parameterDialogLabel13.Name = "parameterDialogLabel13";
            //
            // parameterValueComponent0x5912Sub153
            //
            parameterValueComponent0x5912Sub153.ParameterId = "I5912:153";
            parameterValueComponent0x5912Sub153.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            //
            // parameterValueComponent0x5911Sub23
            //
            parameterValueComponent0x5911Sub23.ParameterId = "I5911:23";
            parameterValueComponent0x5911Sub23.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5911Sub23.ParameterResultNotified += parameterValueComponent0x5911Sub23_ParameterResultNotified;
            //
            // parameterValueComponent0x5912Sub83
            //
            parameterValueComponent0x5912Sub83.ParameterId = "I5912:83";
            parameterValueComponent0x5912Sub83.ParameterMonitor = parameterMonitorComponentFirewallDeactivated;
            parameterValueComponent0x5912Sub83.ParameterResultNotified += parameterValueComponent0x5912Sub83_ParameterResultNotified;
            //
            // FirewallControl
            //
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            AutoValidate = AutoValidate.EnablePreventFocusChange;
            Controls.Add(expandablePanelApplicationPorts);
            Controls.Add(expandablePanelRegisteredPorts);
            Controls.Add(expandablePanelWellKnownPorts);
            Controls.Add(panel1);
            Name = "FirewallControl";
            Controls.SetChildIndex(panel1, 0);
            Controls.SetChildIndex(expandablePanelWellKnownPorts, 0);
            Controls.SetChildIndex(expandablePanelRegisteredPorts, 0);
            Controls.SetChildIndex(expandablePanelApplicationPorts, 0);
            panelHeader.ResumeLayout(false);
            ((ISupportInitialize)pictureBoxIPrange4).EndInit();
            ((ISupportInitialize)pictureBoxIPrange3).EndInit();
            ((ISupportInitialize)pictureBoxIPrange2).EndInit();
            ((ISupportInitialize)pictureBoxIPrange1).EndInit();
            panel4.ResumeLayout(false);
            ((ISupportInitialize)pictureBox_ClientIpRange).EndInit();
            ((ISupportInitialize)pictureBox_Activation).EndInit();
            panel3.ResumeLayout(false);
            panel3.PerformLayout();
            Panel2.ResumeLayout(false);
            ((ISupportInitialize)pictureBoxPortRange4).EndInit();
            ((ISupportInitialize)pictureBoxPortRange3).EndInit();
            ((ISupportInitialize)pictureBoxPortRange2).EndInit();
            ((ISupportInitialize)pictureBoxPortRange1).EndInit();
            panel1.ResumeLayout(false);
            expandablePanelApplicationPorts.ResumeLayout(false);
            panel0x5913n3.ResumeLayout(false);
            panel0x5913n2.ResumeLayout(false);
            panel0x5913n1.ResumeLayout(false);
            panel0x5913n0.ResumeLayout(false);
            expandablePanelRegisteredPorts.ResumeLayout(false);
            panel0x5912n13.ResumeLayout(false);
            panel0x5912n8.ResumeLayout(false);
            panel0x5912n9.ResumeLayout(false);
            panel0x5912n5.ResumeLayout(false);
            panel0x5912n4.ResumeLayout(false);
            panel0x5912n3.ResumeLayout(false);
            panel0x5912n1.ResumeLayout(false);
            panel0x5912n0.ResumeLayout(false);
            expandablePanelWellKnownPorts.ResumeLayout(false);
            panel0x5911n2.ResumeLayout(false);
            panel0x5911n5.ResumeLayout(false);
            panel0x5911n0.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
