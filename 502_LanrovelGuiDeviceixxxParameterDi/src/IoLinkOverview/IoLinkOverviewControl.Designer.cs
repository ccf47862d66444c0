
namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.IoLinkOverview
{
    partial class IoLinkOverviewControl
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (panelIoddX31VendorDevice.Controls != null && panelIoddX31VendorDevice.Controls.Count > 0)
                {
                    (panelIoddX31VendorDevice.Controls[0] as IoddInfoControl)?.Dispose();
                }

                if (panelIoddX32VendorDevice.Controls != null && panelIoddX32VendorDevice.Controls.Count > 0)
                {
                    (panelIoddX32VendorDevice.Controls[0] as IoddInfoControl)?.Dispose();
                }

                if (panelIoddX33VendorDevice.Controls != null && panelIoddX33VendorDevice.Controls.Count > 0)
                {
                    (panelIoddX33VendorDevice.Controls[0] as IoddInfoControl)?.Dispose();
                }

                if (panelIoddX34VendorDevice.Controls != null && panelIoddX34VendorDevice.Controls.Count > 0)
                {
                    (panelIoddX34VendorDevice.Controls[0] as IoddInfoControl)?.Dispose();
                }

                TerminalFunctionIdentification?.Unsubscribe(this);
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IoLinkOverviewControl));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.parameterMonitorComponentX31 = new Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.linkLabelInputAndOutput = new System.Windows.Forms.LinkLabel();
            this.parameterDialogLabel1 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterMonitorComponentX32 = new Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent(this.components);
            this.parameterMonitorComponentX33 = new Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent(this.components);
            this.parameterMonitorComponentX34 = new Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent(this.components);
            this.expandablePanelX3_4 = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.panelIolParametrizationX34 = new System.Windows.Forms.Panel();
            this.buttonIolParametrizationX34 = new System.Windows.Forms.Button();
            this.buttonIoddX34Data = new System.Windows.Forms.Button();
            this.panelIoddX34Description = new System.Windows.Forms.Panel();
            this.labelIoddX34Description = new System.Windows.Forms.Label();
            this.labelIoddX34DescriptionInfo = new System.Windows.Forms.Label();
            this.panelIoddX34VendorDevice = new System.Windows.Forms.Panel();
            this.parameterControl0x24A4Sub5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A4Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A4Sub6 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A4Sub3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A4Sub49 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A4Sub48 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A4Sub47 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterDialogLabel5 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterControl0x24A4Sub30 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A4Sub21 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A4Sub22 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A4Sub16 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A4Sub15 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A4Sub14 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A4Sub13 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A4Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A4Sub12 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A4Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControparameterControl0x24A4Sub11 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.expandablePanelX3_3 = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.panelIolParametrizationX33 = new System.Windows.Forms.Panel();
            this.buttonIolParametrizationX33 = new System.Windows.Forms.Button();
            this.buttonIoddX33Data = new System.Windows.Forms.Button();
            this.panelIoddX33Description = new System.Windows.Forms.Panel();
            this.labelIoddX33Description = new System.Windows.Forms.Label();
            this.labelIoddX33DescriptionInfo = new System.Windows.Forms.Label();
            this.panelIoddX33VendorDevice = new System.Windows.Forms.Panel();
            this.parameterControl0x24A3Sub5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A3Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A3Sub6 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A3Sub3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A3Sub49 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A3Sub48 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A3Sub47 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterDialogLabel4 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterControl0x24A3Sub30 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A3Sub21 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A3Sub22 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A3Sub16 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A3Sub15 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A3Sub14 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A3Sub13 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A3Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A3Sub12 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A3Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A3Sub11 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.expandablePanelX3_2 = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.panelIolParametrizationX32 = new System.Windows.Forms.Panel();
            this.buttonIolParametrizationX32 = new System.Windows.Forms.Button();
            this.buttonIoddX32Data = new System.Windows.Forms.Button();
            this.panelIoddX32Description = new System.Windows.Forms.Panel();
            this.labelIoddX32Description = new System.Windows.Forms.Label();
            this.labelIoddX32DescriptionInfo = new System.Windows.Forms.Label();
            this.panelIoddX32VendorDevice = new System.Windows.Forms.Panel();
            this.parameterControl0x24A2Sub5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A2Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A2Sub6 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A2Sub3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A2Sub49 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A2Sub48 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A2Sub47 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterDialogLabel3 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterControl0x24A2Sub30 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A2Sub21 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A2Sub22 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A2Sub16 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A2Sub15 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A2Sub14 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A2Sub13 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A2Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A2Sub12 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A2Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A2Sub11 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.expandablePanelX3_1 = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.panelIolParametrizationX31 = new System.Windows.Forms.Panel();
            this.buttonIolParametrizationX31 = new System.Windows.Forms.Button();
            this.buttonIoddX31Data = new System.Windows.Forms.Button();
            this.panelIoddX31Description = new System.Windows.Forms.Panel();
            this.labelIoddX31Description = new System.Windows.Forms.Label();
            this.labelIoddX31DescriptionInfo = new System.Windows.Forms.Label();
            this.panelIoddX31VendorDevice = new System.Windows.Forms.Panel();
            this.parameterControl0x24A1Sub5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A1Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A1Sub6 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A1Sub3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A1Sub49 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A1Sub48 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A1Sub47 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterDialogLabel2 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterControl0x24A1Sub30 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A1Sub21 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A1Sub22 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A1Sub16 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A1Sub15 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A1Sub14 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A1Sub13 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A1Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A1Sub12 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A1Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x24A1Sub11 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterValueComponent_24A1Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent_24A2Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent_24A3Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent_24A4Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.toolTipIolParametrization = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.expandablePanelX3_4.SuspendLayout();
            this.panelIolParametrizationX34.SuspendLayout();
            this.panelIoddX34Description.SuspendLayout();
            this.expandablePanelX3_3.SuspendLayout();
            this.panelIolParametrizationX33.SuspendLayout();
            this.panelIoddX33Description.SuspendLayout();
            this.expandablePanelX3_2.SuspendLayout();
            this.panelIolParametrizationX32.SuspendLayout();
            this.panelIoddX32Description.SuspendLayout();
            this.expandablePanelX3_1.SuspendLayout();
            this.panelIolParametrizationX31.SuspendLayout();
            this.panelIoddX31Description.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Resource.ic_io_link_logo_150x75;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.linkLabelInputAndOutput);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.parameterDialogLabel1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // linkLabelInputAndOutput
            // 
            resources.ApplyResources(this.linkLabelInputAndOutput, "linkLabelInputAndOutput");
            this.linkLabelInputAndOutput.Name = "linkLabelInputAndOutput";
            this.linkLabelInputAndOutput.TabStop = true;
            this.linkLabelInputAndOutput.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabelInputAndOutput_LinkClicked);
            // 
            // parameterDialogLabel1
            // 
            resources.ApplyResources(this.parameterDialogLabel1, "parameterDialogLabel1");
            this.parameterDialogLabel1.Name = "parameterDialogLabel1";
            // 
            // expandablePanelX3_4
            // 
            this.expandablePanelX3_4.Controls.Add(this.panelIolParametrizationX34);
            this.expandablePanelX3_4.Controls.Add(this.buttonIoddX34Data);
            this.expandablePanelX3_4.Controls.Add(this.panelIoddX34Description);
            this.expandablePanelX3_4.Controls.Add(this.panelIoddX34VendorDevice);
            this.expandablePanelX3_4.Controls.Add(this.parameterControl0x24A4Sub5);
            this.expandablePanelX3_4.Controls.Add(this.parameterControl0x24A4Sub4);
            this.expandablePanelX3_4.Controls.Add(this.parameterControl0x24A4Sub6);
            this.expandablePanelX3_4.Controls.Add(this.parameterControl0x24A4Sub3);
            this.expandablePanelX3_4.Controls.Add(this.parameterControl0x24A4Sub49);
            this.expandablePanelX3_4.Controls.Add(this.parameterControl0x24A4Sub48);
            this.expandablePanelX3_4.Controls.Add(this.parameterControl0x24A4Sub47);
            this.expandablePanelX3_4.Controls.Add(this.parameterDialogLabel5);
            this.expandablePanelX3_4.Controls.Add(this.parameterControl0x24A4Sub30);
            this.expandablePanelX3_4.Controls.Add(this.parameterControl0x24A4Sub21);
            this.expandablePanelX3_4.Controls.Add(this.parameterControl0x24A4Sub22);
            this.expandablePanelX3_4.Controls.Add(this.parameterControl0x24A4Sub16);
            this.expandablePanelX3_4.Controls.Add(this.parameterControl0x24A4Sub15);
            this.expandablePanelX3_4.Controls.Add(this.parameterControl0x24A4Sub14);
            this.expandablePanelX3_4.Controls.Add(this.parameterControl0x24A4Sub13);
            this.expandablePanelX3_4.Controls.Add(this.parameterControl0x24A4Sub2);
            this.expandablePanelX3_4.Controls.Add(this.parameterControl0x24A4Sub12);
            this.expandablePanelX3_4.Controls.Add(this.parameterControl0x24A4Sub1);
            this.expandablePanelX3_4.Controls.Add(this.parameterControparameterControl0x24A4Sub11);
            resources.ApplyResources(this.expandablePanelX3_4, "expandablePanelX3_4");
            this.expandablePanelX3_4.ExpandedHeight = 500;
            this.expandablePanelX3_4.Name = "expandablePanelX3_4";
            this.expandablePanelX3_4.ExpandedChanged += new System.EventHandler(this.ExpandablePanelX3_4_ExpandedChanged);
            // 
            // panelIolParametrizationX34
            // 
            this.panelIolParametrizationX34.Controls.Add(this.buttonIolParametrizationX34);
            resources.ApplyResources(this.panelIolParametrizationX34, "panelIolParametrizationX34");
            this.panelIolParametrizationX34.Name = "panelIolParametrizationX34";
            this.panelIolParametrizationX34.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Panel_MouseMove);
            // 
            // buttonIolParametrizationX34
            // 
            resources.ApplyResources(this.buttonIolParametrizationX34, "buttonIolParametrizationX34");
            this.buttonIolParametrizationX34.Name = "buttonIolParametrizationX34";
            this.buttonIolParametrizationX34.UseVisualStyleBackColor = true;
            this.buttonIolParametrizationX34.Click += new System.EventHandler(this.ButtonIolParametrizationX34_Click);
            this.buttonIolParametrizationX34.MouseEnter += new System.EventHandler(this.Button_MouseEnter);
            // 
            // buttonIoddX34Data
            // 
            resources.ApplyResources(this.buttonIoddX34Data, "buttonIoddX34Data");
            this.buttonIoddX34Data.Name = "buttonIoddX34Data";
            this.buttonIoddX34Data.Tag = "0x24A4";
            this.buttonIoddX34Data.UseVisualStyleBackColor = true;
            this.buttonIoddX34Data.Click += new System.EventHandler(this.ButtonX34Data_Click);
            // 
            // panelIoddX34Description
            // 
            this.panelIoddX34Description.Controls.Add(this.labelIoddX34Description);
            this.panelIoddX34Description.Controls.Add(this.labelIoddX34DescriptionInfo);
            resources.ApplyResources(this.panelIoddX34Description, "panelIoddX34Description");
            this.panelIoddX34Description.Name = "panelIoddX34Description";
            // 
            // labelIoddX34Description
            // 
            this.labelIoddX34Description.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.labelIoddX34Description, "labelIoddX34Description");
            this.labelIoddX34Description.Name = "labelIoddX34Description";
            // 
            // labelIoddX34DescriptionInfo
            // 
            resources.ApplyResources(this.labelIoddX34DescriptionInfo, "labelIoddX34DescriptionInfo");
            this.labelIoddX34DescriptionInfo.Name = "labelIoddX34DescriptionInfo";
            // 
            // panelIoddX34VendorDevice
            // 
            resources.ApplyResources(this.panelIoddX34VendorDevice, "panelIoddX34VendorDevice");
            this.panelIoddX34VendorDevice.Name = "panelIoddX34VendorDevice";
            // 
            // parameterControl0x24A4Sub5
            // 
            this.parameterControl0x24A4Sub5.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A4Sub5, "parameterControl0x24A4Sub5");
            this.parameterControl0x24A4Sub5.Name = "parameterControl0x24A4Sub5";
            this.parameterControl0x24A4Sub5.ParameterId = "I24A4:5";
            this.parameterControl0x24A4Sub5.ParameterMonitor = this.parameterMonitorComponentX34;
            // 
            // parameterControl0x24A4Sub4
            // 
            this.parameterControl0x24A4Sub4.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A4Sub4, "parameterControl0x24A4Sub4");
            this.parameterControl0x24A4Sub4.Name = "parameterControl0x24A4Sub4";
            this.parameterControl0x24A4Sub4.ParameterId = "I24A4:4";
            this.parameterControl0x24A4Sub4.ParameterMonitor = this.parameterMonitorComponentX34;
            // 
            // parameterControl0x24A4Sub6
            // 
            this.parameterControl0x24A4Sub6.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A4Sub6, "parameterControl0x24A4Sub6");
            this.parameterControl0x24A4Sub6.Name = "parameterControl0x24A4Sub6";
            this.parameterControl0x24A4Sub6.ParameterId = "I24A4:6";
            this.parameterControl0x24A4Sub6.ParameterMonitor = this.parameterMonitorComponentX34;
            // 
            // parameterControl0x24A4Sub3
            // 
            this.parameterControl0x24A4Sub3.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A4Sub3, "parameterControl0x24A4Sub3");
            this.parameterControl0x24A4Sub3.Name = "parameterControl0x24A4Sub3";
            this.parameterControl0x24A4Sub3.ParameterId = "I24A4:3";
            this.parameterControl0x24A4Sub3.ParameterMonitor = this.parameterMonitorComponentX34;
            // 
            // parameterControl0x24A4Sub49
            // 
            this.parameterControl0x24A4Sub49.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x24A4Sub49, "parameterControl0x24A4Sub49");
            this.parameterControl0x24A4Sub49.Name = "parameterControl0x24A4Sub49";
            this.parameterControl0x24A4Sub49.ParameterId = "I24A4:49";
            this.parameterControl0x24A4Sub49.ParameterMonitor = this.parameterMonitorComponentX34;
            this.parameterControl0x24A4Sub49.UnitText = "";
            // 
            // parameterControl0x24A4Sub48
            // 
            this.parameterControl0x24A4Sub48.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A4Sub48, "parameterControl0x24A4Sub48");
            this.parameterControl0x24A4Sub48.Name = "parameterControl0x24A4Sub48";
            this.parameterControl0x24A4Sub48.ParameterId = "I24A4:48";
            this.parameterControl0x24A4Sub48.ParameterMonitor = this.parameterMonitorComponentX34;
            // 
            // parameterControl0x24A4Sub47
            // 
            this.parameterControl0x24A4Sub47.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A4Sub47, "parameterControl0x24A4Sub47");
            this.parameterControl0x24A4Sub47.Name = "parameterControl0x24A4Sub47";
            this.parameterControl0x24A4Sub47.ParameterId = "I24A4:47";
            this.parameterControl0x24A4Sub47.ParameterMonitor = this.parameterMonitorComponentX34;
            // 
            // parameterDialogLabel5
            // 
            resources.ApplyResources(this.parameterDialogLabel5, "parameterDialogLabel5");
            this.parameterDialogLabel5.Name = "parameterDialogLabel5";
            // 
            // parameterControl0x24A4Sub30
            // 
            this.parameterControl0x24A4Sub30.AllowEdit = false;
            this.parameterControl0x24A4Sub30.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A4Sub30, "parameterControl0x24A4Sub30");
            this.parameterControl0x24A4Sub30.Name = "parameterControl0x24A4Sub30";
            this.parameterControl0x24A4Sub30.ParameterId = "I24A4:30";
            this.parameterControl0x24A4Sub30.ParameterMonitor = this.parameterMonitorComponentX34;
            // 
            // parameterControl0x24A4Sub21
            // 
            this.parameterControl0x24A4Sub21.AllowEdit = false;
            this.parameterControl0x24A4Sub21.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A4Sub21, "parameterControl0x24A4Sub21");
            this.parameterControl0x24A4Sub21.Name = "parameterControl0x24A4Sub21";
            this.parameterControl0x24A4Sub21.ParameterId = "I24A4:21";
            this.parameterControl0x24A4Sub21.ParameterMonitor = this.parameterMonitorComponentX34;
            // 
            // parameterControl0x24A4Sub22
            // 
            this.parameterControl0x24A4Sub22.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x24A4Sub22, "parameterControl0x24A4Sub22");
            this.parameterControl0x24A4Sub22.Name = "parameterControl0x24A4Sub22";
            this.parameterControl0x24A4Sub22.ParameterId = "I24A4:22";
            this.parameterControl0x24A4Sub22.ParameterMonitor = this.parameterMonitorComponentX34;
            // 
            // parameterControl0x24A4Sub16
            // 
            resources.ApplyResources(this.parameterControl0x24A4Sub16, "parameterControl0x24A4Sub16");
            this.parameterControl0x24A4Sub16.Name = "parameterControl0x24A4Sub16";
            this.parameterControl0x24A4Sub16.ParameterId = "I24A4:16";
            this.parameterControl0x24A4Sub16.ParameterMonitor = this.parameterMonitorComponentX34;
            // 
            // parameterControl0x24A4Sub15
            // 
            this.parameterControl0x24A4Sub15.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A4Sub15, "parameterControl0x24A4Sub15");
            this.parameterControl0x24A4Sub15.Name = "parameterControl0x24A4Sub15";
            this.parameterControl0x24A4Sub15.ParameterId = "I24A4:15";
            this.parameterControl0x24A4Sub15.ParameterMonitor = this.parameterMonitorComponentX34;
            // 
            // parameterControl0x24A4Sub14
            // 
            this.parameterControl0x24A4Sub14.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A4Sub14, "parameterControl0x24A4Sub14");
            this.parameterControl0x24A4Sub14.Name = "parameterControl0x24A4Sub14";
            this.parameterControl0x24A4Sub14.ParameterId = "I24A4:14";
            this.parameterControl0x24A4Sub14.ParameterMonitor = this.parameterMonitorComponentX34;
            // 
            // parameterControl0x24A4Sub13
            // 
            this.parameterControl0x24A4Sub13.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A4Sub13, "parameterControl0x24A4Sub13");
            this.parameterControl0x24A4Sub13.Name = "parameterControl0x24A4Sub13";
            this.parameterControl0x24A4Sub13.ParameterId = "I24A4:13";
            this.parameterControl0x24A4Sub13.ParameterMonitor = this.parameterMonitorComponentX34;
            // 
            // parameterControl0x24A4Sub2
            // 
            this.parameterControl0x24A4Sub2.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x24A4Sub2, "parameterControl0x24A4Sub2");
            this.parameterControl0x24A4Sub2.Name = "parameterControl0x24A4Sub2";
            this.parameterControl0x24A4Sub2.ParameterId = "I24A4:2";
            this.parameterControl0x24A4Sub2.ParameterMonitor = this.parameterMonitorComponentX34;
            this.parameterControl0x24A4Sub2.UnitText = "";
            // 
            // parameterControl0x24A4Sub12
            // 
            this.parameterControl0x24A4Sub12.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x24A4Sub12, "parameterControl0x24A4Sub12");
            this.parameterControl0x24A4Sub12.Name = "parameterControl0x24A4Sub12";
            this.parameterControl0x24A4Sub12.ParameterId = "I24A4:12";
            this.parameterControl0x24A4Sub12.ParameterMonitor = this.parameterMonitorComponentX34;
            this.parameterControl0x24A4Sub12.UnitText = "";
            // 
            // parameterControl0x24A4Sub1
            // 
            this.parameterControl0x24A4Sub1.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x24A4Sub1, "parameterControl0x24A4Sub1");
            this.parameterControl0x24A4Sub1.Name = "parameterControl0x24A4Sub1";
            this.parameterControl0x24A4Sub1.ParameterId = "I24A4:1";
            this.parameterControl0x24A4Sub1.ParameterMonitor = this.parameterMonitorComponentX34;
            this.parameterControl0x24A4Sub1.UnitText = "";
            // 
            // parameterControparameterControl0x24A4Sub11
            // 
            this.parameterControparameterControl0x24A4Sub11.AllowEdit = false;
            resources.ApplyResources(this.parameterControparameterControl0x24A4Sub11, "parameterControparameterControl0x24A4Sub11");
            this.parameterControparameterControl0x24A4Sub11.Name = "parameterControparameterControl0x24A4Sub11";
            this.parameterControparameterControl0x24A4Sub11.ParameterId = "I24A4:11";
            this.parameterControparameterControl0x24A4Sub11.ParameterMonitor = this.parameterMonitorComponentX34;
            this.parameterControparameterControl0x24A4Sub11.UnitText = "";
            // 
            // expandablePanelX3_3
            // 
            this.expandablePanelX3_3.Controls.Add(this.panelIolParametrizationX33);
            this.expandablePanelX3_3.Controls.Add(this.buttonIoddX33Data);
            this.expandablePanelX3_3.Controls.Add(this.panelIoddX33Description);
            this.expandablePanelX3_3.Controls.Add(this.panelIoddX33VendorDevice);
            this.expandablePanelX3_3.Controls.Add(this.parameterControl0x24A3Sub5);
            this.expandablePanelX3_3.Controls.Add(this.parameterControl0x24A3Sub4);
            this.expandablePanelX3_3.Controls.Add(this.parameterControl0x24A3Sub6);
            this.expandablePanelX3_3.Controls.Add(this.parameterControl0x24A3Sub3);
            this.expandablePanelX3_3.Controls.Add(this.parameterControl0x24A3Sub49);
            this.expandablePanelX3_3.Controls.Add(this.parameterControl0x24A3Sub48);
            this.expandablePanelX3_3.Controls.Add(this.parameterControl0x24A3Sub47);
            this.expandablePanelX3_3.Controls.Add(this.parameterDialogLabel4);
            this.expandablePanelX3_3.Controls.Add(this.parameterControl0x24A3Sub30);
            this.expandablePanelX3_3.Controls.Add(this.parameterControl0x24A3Sub21);
            this.expandablePanelX3_3.Controls.Add(this.parameterControl0x24A3Sub22);
            this.expandablePanelX3_3.Controls.Add(this.parameterControl0x24A3Sub16);
            this.expandablePanelX3_3.Controls.Add(this.parameterControl0x24A3Sub15);
            this.expandablePanelX3_3.Controls.Add(this.parameterControl0x24A3Sub14);
            this.expandablePanelX3_3.Controls.Add(this.parameterControl0x24A3Sub13);
            this.expandablePanelX3_3.Controls.Add(this.parameterControl0x24A3Sub2);
            this.expandablePanelX3_3.Controls.Add(this.parameterControl0x24A3Sub12);
            this.expandablePanelX3_3.Controls.Add(this.parameterControl0x24A3Sub1);
            this.expandablePanelX3_3.Controls.Add(this.parameterControl0x24A3Sub11);
            resources.ApplyResources(this.expandablePanelX3_3, "expandablePanelX3_3");
            this.expandablePanelX3_3.ExpandedHeight = 500;
            this.expandablePanelX3_3.Name = "expandablePanelX3_3";
            this.expandablePanelX3_3.ExpandedChanged += new System.EventHandler(this.ExpandablePanelX3_3_ExpandedChanged);
            // 
            // panelIolParametrizationX33
            // 
            this.panelIolParametrizationX33.Controls.Add(this.buttonIolParametrizationX33);
            resources.ApplyResources(this.panelIolParametrizationX33, "panelIolParametrizationX33");
            this.panelIolParametrizationX33.Name = "panelIolParametrizationX33";
            this.panelIolParametrizationX33.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Panel_MouseMove);
            // 
            // buttonIolParametrizationX33
            // 
            resources.ApplyResources(this.buttonIolParametrizationX33, "buttonIolParametrizationX33");
            this.buttonIolParametrizationX33.Name = "buttonIolParametrizationX33";
            this.buttonIolParametrizationX33.UseVisualStyleBackColor = true;
            this.buttonIolParametrizationX33.Click += new System.EventHandler(this.ButtonIolParametrizationX33_Click);
            this.buttonIolParametrizationX33.MouseEnter += new System.EventHandler(this.Button_MouseEnter);
            // 
            // buttonIoddX33Data
            // 
            resources.ApplyResources(this.buttonIoddX33Data, "buttonIoddX33Data");
            this.buttonIoddX33Data.Name = "buttonIoddX33Data";
            this.buttonIoddX33Data.Tag = "0x24A3";
            this.buttonIoddX33Data.UseVisualStyleBackColor = true;
            this.buttonIoddX33Data.Click += new System.EventHandler(this.ButtonX33Data_Click);
            // 
            // panelIoddX33Description
            // 
            this.panelIoddX33Description.Controls.Add(this.labelIoddX33Description);
            this.panelIoddX33Description.Controls.Add(this.labelIoddX33DescriptionInfo);
            resources.ApplyResources(this.panelIoddX33Description, "panelIoddX33Description");
            this.panelIoddX33Description.Name = "panelIoddX33Description";
            // 
            // labelIoddX33Description
            // 
            this.labelIoddX33Description.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.labelIoddX33Description, "labelIoddX33Description");
            this.labelIoddX33Description.Name = "labelIoddX33Description";
            // 
            // labelIoddX33DescriptionInfo
            // 
            resources.ApplyResources(this.labelIoddX33DescriptionInfo, "labelIoddX33DescriptionInfo");
            this.labelIoddX33DescriptionInfo.Name = "labelIoddX33DescriptionInfo";
            // 
            // panelIoddX33VendorDevice
            // 
            resources.ApplyResources(this.panelIoddX33VendorDevice, "panelIoddX33VendorDevice");
            this.panelIoddX33VendorDevice.Name = "panelIoddX33VendorDevice";
            // 
            // parameterControl0x24A3Sub5
            // 
            this.parameterControl0x24A3Sub5.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A3Sub5, "parameterControl0x24A3Sub5");
            this.parameterControl0x24A3Sub5.Name = "parameterControl0x24A3Sub5";
            this.parameterControl0x24A3Sub5.ParameterId = "I24A3:5";
            this.parameterControl0x24A3Sub5.ParameterMonitor = this.parameterMonitorComponentX33;
            // 
            // parameterControl0x24A3Sub4
            // 
            this.parameterControl0x24A3Sub4.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A3Sub4, "parameterControl0x24A3Sub4");
            this.parameterControl0x24A3Sub4.Name = "parameterControl0x24A3Sub4";
            this.parameterControl0x24A3Sub4.ParameterId = "I24A3:4";
            this.parameterControl0x24A3Sub4.ParameterMonitor = this.parameterMonitorComponentX33;
            // 
            // parameterControl0x24A3Sub6
            // 
            this.parameterControl0x24A3Sub6.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A3Sub6, "parameterControl0x24A3Sub6");
            this.parameterControl0x24A3Sub6.Name = "parameterControl0x24A3Sub6";
            this.parameterControl0x24A3Sub6.ParameterId = "I24A3:6";
            this.parameterControl0x24A3Sub6.ParameterMonitor = this.parameterMonitorComponentX33;
            // 
            // parameterControl0x24A3Sub3
            // 
            this.parameterControl0x24A3Sub3.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A3Sub3, "parameterControl0x24A3Sub3");
            this.parameterControl0x24A3Sub3.Name = "parameterControl0x24A3Sub3";
            this.parameterControl0x24A3Sub3.ParameterId = "I24A3:3";
            this.parameterControl0x24A3Sub3.ParameterMonitor = this.parameterMonitorComponentX33;
            // 
            // parameterControl0x24A3Sub49
            // 
            this.parameterControl0x24A3Sub49.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x24A3Sub49, "parameterControl0x24A3Sub49");
            this.parameterControl0x24A3Sub49.Name = "parameterControl0x24A3Sub49";
            this.parameterControl0x24A3Sub49.ParameterId = "I24A3:49";
            this.parameterControl0x24A3Sub49.ParameterMonitor = this.parameterMonitorComponentX33;
            this.parameterControl0x24A3Sub49.UnitText = "";
            // 
            // parameterControl0x24A3Sub48
            // 
            this.parameterControl0x24A3Sub48.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A3Sub48, "parameterControl0x24A3Sub48");
            this.parameterControl0x24A3Sub48.Name = "parameterControl0x24A3Sub48";
            this.parameterControl0x24A3Sub48.ParameterId = "I24A3:48";
            this.parameterControl0x24A3Sub48.ParameterMonitor = this.parameterMonitorComponentX33;
            // 
            // parameterControl0x24A3Sub47
            // 
            this.parameterControl0x24A3Sub47.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A3Sub47, "parameterControl0x24A3Sub47");
            this.parameterControl0x24A3Sub47.Name = "parameterControl0x24A3Sub47";
            this.parameterControl0x24A3Sub47.ParameterId = "I24A3:47";
            this.parameterControl0x24A3Sub47.ParameterMonitor = this.parameterMonitorComponentX33;
            // 
            // parameterDialogLabel4
            // 
            resources.ApplyResources(this.parameterDialogLabel4, "parameterDialogLabel4");
            this.parameterDialogLabel4.Name = "parameterDialogLabel4";
            // 
            // parameterControl0x24A3Sub30
            // 
            this.parameterControl0x24A3Sub30.AllowEdit = false;
            this.parameterControl0x24A3Sub30.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A3Sub30, "parameterControl0x24A3Sub30");
            this.parameterControl0x24A3Sub30.Name = "parameterControl0x24A3Sub30";
            this.parameterControl0x24A3Sub30.ParameterId = "I24A3:30";
            this.parameterControl0x24A3Sub30.ParameterMonitor = this.parameterMonitorComponentX33;
            // 
            // parameterControl0x24A3Sub21
            // 
            this.parameterControl0x24A3Sub21.AllowEdit = false;
            this.parameterControl0x24A3Sub21.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A3Sub21, "parameterControl0x24A3Sub21");
            this.parameterControl0x24A3Sub21.Name = "parameterControl0x24A3Sub21";
            this.parameterControl0x24A3Sub21.ParameterId = "I24A3:21";
            this.parameterControl0x24A3Sub21.ParameterMonitor = this.parameterMonitorComponentX33;
            // 
            // parameterControl0x24A3Sub22
            // 
            this.parameterControl0x24A3Sub22.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x24A3Sub22, "parameterControl0x24A3Sub22");
            this.parameterControl0x24A3Sub22.Name = "parameterControl0x24A3Sub22";
            this.parameterControl0x24A3Sub22.ParameterId = "I24A3:22";
            this.parameterControl0x24A3Sub22.ParameterMonitor = this.parameterMonitorComponentX33;
            // 
            // parameterControl0x24A3Sub16
            // 
            resources.ApplyResources(this.parameterControl0x24A3Sub16, "parameterControl0x24A3Sub16");
            this.parameterControl0x24A3Sub16.Name = "parameterControl0x24A3Sub16";
            this.parameterControl0x24A3Sub16.ParameterId = "I24A3:16";
            this.parameterControl0x24A3Sub16.ParameterMonitor = this.parameterMonitorComponentX33;
            // 
            // parameterControl0x24A3Sub15
            // 
            this.parameterControl0x24A3Sub15.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A3Sub15, "parameterControl0x24A3Sub15");
            this.parameterControl0x24A3Sub15.Name = "parameterControl0x24A3Sub15";
            this.parameterControl0x24A3Sub15.ParameterId = "I24A3:15";
            this.parameterControl0x24A3Sub15.ParameterMonitor = this.parameterMonitorComponentX33;
            // 
            // parameterControl0x24A3Sub14
            // 
            this.parameterControl0x24A3Sub14.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A3Sub14, "parameterControl0x24A3Sub14");
            this.parameterControl0x24A3Sub14.Name = "parameterControl0x24A3Sub14";
            this.parameterControl0x24A3Sub14.ParameterId = "I24A3:14";
            this.parameterControl0x24A3Sub14.ParameterMonitor = this.parameterMonitorComponentX33;
            // 
            // parameterControl0x24A3Sub13
            // 
            this.parameterControl0x24A3Sub13.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A3Sub13, "parameterControl0x24A3Sub13");
            this.parameterControl0x24A3Sub13.Name = "parameterControl0x24A3Sub13";
            this.parameterControl0x24A3Sub13.ParameterId = "I24A3:13";
            this.parameterControl0x24A3Sub13.ParameterMonitor = this.parameterMonitorComponentX33;
            // 
            // parameterControl0x24A3Sub2
            // 
            this.parameterControl0x24A3Sub2.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x24A3Sub2, "parameterControl0x24A3Sub2");
            this.parameterControl0x24A3Sub2.Name = "parameterControl0x24A3Sub2";
            this.parameterControl0x24A3Sub2.ParameterId = "I24A3:2";
            this.parameterControl0x24A3Sub2.ParameterMonitor = this.parameterMonitorComponentX33;
            this.parameterControl0x24A3Sub2.UnitText = "";
            // 
            // parameterControl0x24A3Sub12
            // 
            this.parameterControl0x24A3Sub12.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x24A3Sub12, "parameterControl0x24A3Sub12");
            this.parameterControl0x24A3Sub12.Name = "parameterControl0x24A3Sub12";
            this.parameterControl0x24A3Sub12.ParameterId = "I24A3:12";
            this.parameterControl0x24A3Sub12.ParameterMonitor = this.parameterMonitorComponentX33;
            this.parameterControl0x24A3Sub12.UnitText = "";
            // 
            // parameterControl0x24A3Sub1
            // 
            this.parameterControl0x24A3Sub1.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x24A3Sub1, "parameterControl0x24A3Sub1");
            this.parameterControl0x24A3Sub1.Name = "parameterControl0x24A3Sub1";
            this.parameterControl0x24A3Sub1.ParameterId = "I24A3:1";
            this.parameterControl0x24A3Sub1.ParameterMonitor = this.parameterMonitorComponentX33;
            this.parameterControl0x24A3Sub1.UnitText = "";
            // 
            // parameterControl0x24A3Sub11
            // 
            this.parameterControl0x24A3Sub11.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x24A3Sub11, "parameterControl0x24A3Sub11");
            this.parameterControl0x24A3Sub11.Name = "parameterControl0x24A3Sub11";
            this.parameterControl0x24A3Sub11.ParameterId = "I24A3:11";
            this.parameterControl0x24A3Sub11.ParameterMonitor = this.parameterMonitorComponentX33;
            this.parameterControl0x24A3Sub11.UnitText = "";
            // 
            // expandablePanelX3_2
            // 
            this.expandablePanelX3_2.Controls.Add(this.panelIolParametrizationX32);
            this.expandablePanelX3_2.Controls.Add(this.buttonIoddX32Data);
            this.expandablePanelX3_2.Controls.Add(this.panelIoddX32Description);
            this.expandablePanelX3_2.Controls.Add(this.panelIoddX32VendorDevice);
            this.expandablePanelX3_2.Controls.Add(this.parameterControl0x24A2Sub5);
            this.expandablePanelX3_2.Controls.Add(this.parameterControl0x24A2Sub4);
            this.expandablePanelX3_2.Controls.Add(this.parameterControl0x24A2Sub6);
            this.expandablePanelX3_2.Controls.Add(this.parameterControl0x24A2Sub3);
            this.expandablePanelX3_2.Controls.Add(this.parameterControl0x24A2Sub49);
            this.expandablePanelX3_2.Controls.Add(this.parameterControl0x24A2Sub48);
            this.expandablePanelX3_2.Controls.Add(this.parameterControl0x24A2Sub47);
            this.expandablePanelX3_2.Controls.Add(this.parameterDialogLabel3);
            this.expandablePanelX3_2.Controls.Add(this.parameterControl0x24A2Sub30);
            this.expandablePanelX3_2.Controls.Add(this.parameterControl0x24A2Sub21);
            this.expandablePanelX3_2.Controls.Add(this.parameterControl0x24A2Sub22);
            this.expandablePanelX3_2.Controls.Add(this.parameterControl0x24A2Sub16);
            this.expandablePanelX3_2.Controls.Add(this.parameterControl0x24A2Sub15);
            this.expandablePanelX3_2.Controls.Add(this.parameterControl0x24A2Sub14);
            this.expandablePanelX3_2.Controls.Add(this.parameterControl0x24A2Sub13);
            this.expandablePanelX3_2.Controls.Add(this.parameterControl0x24A2Sub2);
            this.expandablePanelX3_2.Controls.Add(this.parameterControl0x24A2Sub12);
            this.expandablePanelX3_2.Controls.Add(this.parameterControl0x24A2Sub1);
            this.expandablePanelX3_2.Controls.Add(this.parameterControl0x24A2Sub11);
            resources.ApplyResources(this.expandablePanelX3_2, "expandablePanelX3_2");
            this.expandablePanelX3_2.ExpandedHeight = 500;
            this.expandablePanelX3_2.Name = "expandablePanelX3_2";
            this.expandablePanelX3_2.ExpandedChanged += new System.EventHandler(this.ExpandablePanelX3_2_ExpandedChanged);
            // 
            // panelIolParametrizationX32
            // 
            this.panelIolParametrizationX32.Controls.Add(this.buttonIolParametrizationX32);
            resources.ApplyResources(this.panelIolParametrizationX32, "panelIolParametrizationX32");
            this.panelIolParametrizationX32.Name = "panelIolParametrizationX32";
            this.panelIolParametrizationX32.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Panel_MouseMove);
            // 
            // buttonIolParametrizationX32
            // 
            resources.ApplyResources(this.buttonIolParametrizationX32, "buttonIolParametrizationX32");
            this.buttonIolParametrizationX32.Name = "buttonIolParametrizationX32";
            this.buttonIolParametrizationX32.UseVisualStyleBackColor = true;
            this.buttonIolParametrizationX32.Click += new System.EventHandler(this.ButtonIolParametrizationX32_Click);
            this.buttonIolParametrizationX32.MouseEnter += new System.EventHandler(this.Button_MouseEnter);
            // 
            // buttonIoddX32Data
            // 
            resources.ApplyResources(this.buttonIoddX32Data, "buttonIoddX32Data");
            this.buttonIoddX32Data.Name = "buttonIoddX32Data";
            this.buttonIoddX32Data.Tag = "0x24A2";
            this.buttonIoddX32Data.UseVisualStyleBackColor = true;
            this.buttonIoddX32Data.Click += new System.EventHandler(this.ButtonX32Data_Click);
            // 
            // panelIoddX32Description
            // 
            this.panelIoddX32Description.Controls.Add(this.labelIoddX32Description);
            this.panelIoddX32Description.Controls.Add(this.labelIoddX32DescriptionInfo);
            resources.ApplyResources(this.panelIoddX32Description, "panelIoddX32Description");
            this.panelIoddX32Description.Name = "panelIoddX32Description";
            // 
            // labelIoddX32Description
            // 
            this.labelIoddX32Description.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.labelIoddX32Description, "labelIoddX32Description");
            this.labelIoddX32Description.Name = "labelIoddX32Description";
            // 
            // labelIoddX32DescriptionInfo
            // 
            resources.ApplyResources(this.labelIoddX32DescriptionInfo, "labelIoddX32DescriptionInfo");
            this.labelIoddX32DescriptionInfo.Name = "labelIoddX32DescriptionInfo";
            // 
            // panelIoddX32VendorDevice
            // 
            resources.ApplyResources(this.panelIoddX32VendorDevice, "panelIoddX32VendorDevice");
            this.panelIoddX32VendorDevice.Name = "panelIoddX32VendorDevice";
            // 
            // parameterControl0x24A2Sub5
            // 
            this.parameterControl0x24A2Sub5.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A2Sub5, "parameterControl0x24A2Sub5");
            this.parameterControl0x24A2Sub5.Name = "parameterControl0x24A2Sub5";
            this.parameterControl0x24A2Sub5.ParameterId = "I24A2:5";
            this.parameterControl0x24A2Sub5.ParameterMonitor = this.parameterMonitorComponentX32;
            // 
            // parameterControl0x24A2Sub4
            // 
            this.parameterControl0x24A2Sub4.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A2Sub4, "parameterControl0x24A2Sub4");
            this.parameterControl0x24A2Sub4.Name = "parameterControl0x24A2Sub4";
            this.parameterControl0x24A2Sub4.ParameterId = "I24A2:4";
            this.parameterControl0x24A2Sub4.ParameterMonitor = this.parameterMonitorComponentX32;
            // 
            // parameterControl0x24A2Sub6
            // 
            this.parameterControl0x24A2Sub6.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A2Sub6, "parameterControl0x24A2Sub6");
            this.parameterControl0x24A2Sub6.Name = "parameterControl0x24A2Sub6";
            this.parameterControl0x24A2Sub6.ParameterId = "I24A2:6";
            this.parameterControl0x24A2Sub6.ParameterMonitor = this.parameterMonitorComponentX32;
            // 
            // parameterControl0x24A2Sub3
            // 
            this.parameterControl0x24A2Sub3.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A2Sub3, "parameterControl0x24A2Sub3");
            this.parameterControl0x24A2Sub3.Name = "parameterControl0x24A2Sub3";
            this.parameterControl0x24A2Sub3.ParameterId = "I24A2:3";
            this.parameterControl0x24A2Sub3.ParameterMonitor = this.parameterMonitorComponentX32;
            // 
            // parameterControl0x24A2Sub49
            // 
            this.parameterControl0x24A2Sub49.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x24A2Sub49, "parameterControl0x24A2Sub49");
            this.parameterControl0x24A2Sub49.Name = "parameterControl0x24A2Sub49";
            this.parameterControl0x24A2Sub49.ParameterId = "I24A2:49";
            this.parameterControl0x24A2Sub49.ParameterMonitor = this.parameterMonitorComponentX32;
            this.parameterControl0x24A2Sub49.UnitText = "";
            // 
            // parameterControl0x24A2Sub48
            // 
            this.parameterControl0x24A2Sub48.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A2Sub48, "parameterControl0x24A2Sub48");
            this.parameterControl0x24A2Sub48.Name = "parameterControl0x24A2Sub48";
            this.parameterControl0x24A2Sub48.ParameterId = "I24A2:48";
            this.parameterControl0x24A2Sub48.ParameterMonitor = this.parameterMonitorComponentX32;
            // 
            // parameterControl0x24A2Sub47
            // 
            this.parameterControl0x24A2Sub47.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A2Sub47, "parameterControl0x24A2Sub47");
            this.parameterControl0x24A2Sub47.Name = "parameterControl0x24A2Sub47";
            this.parameterControl0x24A2Sub47.ParameterId = "I24A2:47";
            this.parameterControl0x24A2Sub47.ParameterMonitor = this.parameterMonitorComponentX32;
            // 
            // parameterDialogLabel3
            // 
            resources.ApplyResources(this.parameterDialogLabel3, "parameterDialogLabel3");
            this.parameterDialogLabel3.Name = "parameterDialogLabel3";
            // 
            // parameterControl0x24A2Sub30
            // 
            this.parameterControl0x24A2Sub30.AllowEdit = false;
            this.parameterControl0x24A2Sub30.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A2Sub30, "parameterControl0x24A2Sub30");
            this.parameterControl0x24A2Sub30.Name = "parameterControl0x24A2Sub30";
            this.parameterControl0x24A2Sub30.ParameterId = "I24A2:30";
            this.parameterControl0x24A2Sub30.ParameterMonitor = this.parameterMonitorComponentX32;
            // 
            // parameterControl0x24A2Sub21
            // 
            this.parameterControl0x24A2Sub21.AllowEdit = false;
            this.parameterControl0x24A2Sub21.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A2Sub21, "parameterControl0x24A2Sub21");
            this.parameterControl0x24A2Sub21.Name = "parameterControl0x24A2Sub21";
            this.parameterControl0x24A2Sub21.ParameterId = "I24A2:21";
            this.parameterControl0x24A2Sub21.ParameterMonitor = this.parameterMonitorComponentX32;
            // 
            // parameterControl0x24A2Sub22
            // 
            this.parameterControl0x24A2Sub22.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x24A2Sub22, "parameterControl0x24A2Sub22");
            this.parameterControl0x24A2Sub22.Name = "parameterControl0x24A2Sub22";
            this.parameterControl0x24A2Sub22.ParameterId = "I24A2:22";
            this.parameterControl0x24A2Sub22.ParameterMonitor = this.parameterMonitorComponentX32;
            // 
            // parameterControl0x24A2Sub16
            // 
            resources.ApplyResources(this.parameterControl0x24A2Sub16, "parameterControl0x24A2Sub16");
            this.parameterControl0x24A2Sub16.Name = "parameterControl0x24A2Sub16";
            this.parameterControl0x24A2Sub16.ParameterId = "I24A2:16";
            this.parameterControl0x24A2Sub16.ParameterMonitor = this.parameterMonitorComponentX32;
            // 
            // parameterControl0x24A2Sub15
            // 
            this.parameterControl0x24A2Sub15.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A2Sub15, "parameterControl0x24A2Sub15");
            this.parameterControl0x24A2Sub15.Name = "parameterControl0x24A2Sub15";
            this.parameterControl0x24A2Sub15.ParameterId = "I24A2:15";
            this.parameterControl0x24A2Sub15.ParameterMonitor = this.parameterMonitorComponentX32;
            // 
            // parameterControl0x24A2Sub14
            // 
            this.parameterControl0x24A2Sub14.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A2Sub14, "parameterControl0x24A2Sub14");
            this.parameterControl0x24A2Sub14.Name = "parameterControl0x24A2Sub14";
            this.parameterControl0x24A2Sub14.ParameterId = "I24A2:14";
            this.parameterControl0x24A2Sub14.ParameterMonitor = this.parameterMonitorComponentX32;
            // 
            // parameterControl0x24A2Sub13
            // 
            this.parameterControl0x24A2Sub13.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A2Sub13, "parameterControl0x24A2Sub13");
            this.parameterControl0x24A2Sub13.Name = "parameterControl0x24A2Sub13";
            this.parameterControl0x24A2Sub13.ParameterId = "I24A2:13";
            this.parameterControl0x24A2Sub13.ParameterMonitor = this.parameterMonitorComponentX32;
            // 
            // parameterControl0x24A2Sub2
            // 
            this.parameterControl0x24A2Sub2.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x24A2Sub2, "parameterControl0x24A2Sub2");
            this.parameterControl0x24A2Sub2.Name = "parameterControl0x24A2Sub2";
            this.parameterControl0x24A2Sub2.ParameterId = "I24A2:2";
            this.parameterControl0x24A2Sub2.ParameterMonitor = this.parameterMonitorComponentX32;
            this.parameterControl0x24A2Sub2.UnitText = "";
            // 
            // parameterControl0x24A2Sub12
            // 
            this.parameterControl0x24A2Sub12.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x24A2Sub12, "parameterControl0x24A2Sub12");
            this.parameterControl0x24A2Sub12.Name = "parameterControl0x24A2Sub12";
            this.parameterControl0x24A2Sub12.ParameterId = "I24A2:12";
            this.parameterControl0x24A2Sub12.ParameterMonitor = this.parameterMonitorComponentX32;
            this.parameterControl0x24A2Sub12.UnitText = "";
            // 
            // parameterControl0x24A2Sub1
            // 
            this.parameterControl0x24A2Sub1.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x24A2Sub1, "parameterControl0x24A2Sub1");
            this.parameterControl0x24A2Sub1.Name = "parameterControl0x24A2Sub1";
            this.parameterControl0x24A2Sub1.ParameterId = "I24A2:1";
            this.parameterControl0x24A2Sub1.ParameterMonitor = this.parameterMonitorComponentX32;
            this.parameterControl0x24A2Sub1.UnitText = "";
            // 
            // parameterControl0x24A2Sub11
            // 
            this.parameterControl0x24A2Sub11.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x24A2Sub11, "parameterControl0x24A2Sub11");
            this.parameterControl0x24A2Sub11.Name = "parameterControl0x24A2Sub11";
            this.parameterControl0x24A2Sub11.ParameterId = "I24A2:11";
            this.parameterControl0x24A2Sub11.ParameterMonitor = this.parameterMonitorComponentX32;
            this.parameterControl0x24A2Sub11.UnitText = "";
            // 
            // expandablePanelX3_1
            // 
            this.expandablePanelX3_1.Controls.Add(this.panelIolParametrizationX31);
            this.expandablePanelX3_1.Controls.Add(this.buttonIoddX31Data);
            this.expandablePanelX3_1.Controls.Add(this.panelIoddX31Description);
            this.expandablePanelX3_1.Controls.Add(this.panelIoddX31VendorDevice);
            this.expandablePanelX3_1.Controls.Add(this.parameterControl0x24A1Sub5);
            this.expandablePanelX3_1.Controls.Add(this.parameterControl0x24A1Sub4);
            this.expandablePanelX3_1.Controls.Add(this.parameterControl0x24A1Sub6);
            this.expandablePanelX3_1.Controls.Add(this.parameterControl0x24A1Sub3);
            this.expandablePanelX3_1.Controls.Add(this.parameterControl0x24A1Sub49);
            this.expandablePanelX3_1.Controls.Add(this.parameterControl0x24A1Sub48);
            this.expandablePanelX3_1.Controls.Add(this.parameterControl0x24A1Sub47);
            this.expandablePanelX3_1.Controls.Add(this.parameterDialogLabel2);
            this.expandablePanelX3_1.Controls.Add(this.parameterControl0x24A1Sub30);
            this.expandablePanelX3_1.Controls.Add(this.parameterControl0x24A1Sub21);
            this.expandablePanelX3_1.Controls.Add(this.parameterControl0x24A1Sub22);
            this.expandablePanelX3_1.Controls.Add(this.parameterControl0x24A1Sub16);
            this.expandablePanelX3_1.Controls.Add(this.parameterControl0x24A1Sub15);
            this.expandablePanelX3_1.Controls.Add(this.parameterControl0x24A1Sub14);
            this.expandablePanelX3_1.Controls.Add(this.parameterControl0x24A1Sub13);
            this.expandablePanelX3_1.Controls.Add(this.parameterControl0x24A1Sub2);
            this.expandablePanelX3_1.Controls.Add(this.parameterControl0x24A1Sub12);
            this.expandablePanelX3_1.Controls.Add(this.parameterControl0x24A1Sub1);
            this.expandablePanelX3_1.Controls.Add(this.parameterControl0x24A1Sub11);
            resources.ApplyResources(this.expandablePanelX3_1, "expandablePanelX3_1");
            this.expandablePanelX3_1.ExpandedHeight = 500;
            this.expandablePanelX3_1.Name = "expandablePanelX3_1";
            this.expandablePanelX3_1.ExpandedChanged += new System.EventHandler(this.ExpandablePanelX3_1_ExpandedChanged);
            // 
            // panelIolParametrizationX31
            // 
            this.panelIolParametrizationX31.Controls.Add(this.buttonIolParametrizationX31);
            resources.ApplyResources(this.panelIolParametrizationX31, "panelIolParametrizationX31");
            this.panelIolParametrizationX31.Name = "panelIolParametrizationX31";
            this.panelIolParametrizationX31.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Panel_MouseMove);
            // 
            // buttonIolParametrizationX31
            // 
            resources.ApplyResources(this.buttonIolParametrizationX31, "buttonIolParametrizationX31");
            this.buttonIolParametrizationX31.Name = "buttonIolParametrizationX31";
            this.buttonIolParametrizationX31.UseVisualStyleBackColor = true;
            this.buttonIolParametrizationX31.Click += new System.EventHandler(this.ButtonIolParametrizationX31_Click);
            this.buttonIolParametrizationX31.MouseEnter += new System.EventHandler(this.Button_MouseEnter);
            // 
            // buttonIoddX31Data
            // 
            resources.ApplyResources(this.buttonIoddX31Data, "buttonIoddX31Data");
            this.buttonIoddX31Data.Name = "buttonIoddX31Data";
            this.buttonIoddX31Data.Tag = "0x24A1";
            this.buttonIoddX31Data.UseVisualStyleBackColor = true;
            this.buttonIoddX31Data.Click += new System.EventHandler(this.ButtonX31Data_Click);
            // 
            // panelIoddX31Description
            // 
            this.panelIoddX31Description.Controls.Add(this.labelIoddX31Description);
            this.panelIoddX31Description.Controls.Add(this.labelIoddX31DescriptionInfo);
            resources.ApplyResources(this.panelIoddX31Description, "panelIoddX31Description");
            this.panelIoddX31Description.Name = "panelIoddX31Description";
            // 
            // labelIoddX31Description
            // 
            this.labelIoddX31Description.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.labelIoddX31Description, "labelIoddX31Description");
            this.labelIoddX31Description.Name = "labelIoddX31Description";
            // 
            // labelIoddX31DescriptionInfo
            // 
            resources.ApplyResources(this.labelIoddX31DescriptionInfo, "labelIoddX31DescriptionInfo");
            this.labelIoddX31DescriptionInfo.Name = "labelIoddX31DescriptionInfo";
            // 
            // panelIoddX31VendorDevice
            // 
            resources.ApplyResources(this.panelIoddX31VendorDevice, "panelIoddX31VendorDevice");
            this.panelIoddX31VendorDevice.Name = "panelIoddX31VendorDevice";
            // 
            // parameterControl0x24A1Sub5
            // 
            this.parameterControl0x24A1Sub5.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A1Sub5, "parameterControl0x24A1Sub5");
            this.parameterControl0x24A1Sub5.Name = "parameterControl0x24A1Sub5";
            this.parameterControl0x24A1Sub5.ParameterId = "I24A1:5";
            this.parameterControl0x24A1Sub5.ParameterMonitor = this.parameterMonitorComponentX31;
            // 
            // parameterControl0x24A1Sub4
            // 
            this.parameterControl0x24A1Sub4.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A1Sub4, "parameterControl0x24A1Sub4");
            this.parameterControl0x24A1Sub4.Name = "parameterControl0x24A1Sub4";
            this.parameterControl0x24A1Sub4.ParameterId = "I24A1:4";
            this.parameterControl0x24A1Sub4.ParameterMonitor = this.parameterMonitorComponentX31;
            // 
            // parameterControl0x24A1Sub6
            // 
            this.parameterControl0x24A1Sub6.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A1Sub6, "parameterControl0x24A1Sub6");
            this.parameterControl0x24A1Sub6.Name = "parameterControl0x24A1Sub6";
            this.parameterControl0x24A1Sub6.ParameterId = "I24A1:6";
            this.parameterControl0x24A1Sub6.ParameterMonitor = this.parameterMonitorComponentX31;
            // 
            // parameterControl0x24A1Sub3
            // 
            this.parameterControl0x24A1Sub3.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A1Sub3, "parameterControl0x24A1Sub3");
            this.parameterControl0x24A1Sub3.Name = "parameterControl0x24A1Sub3";
            this.parameterControl0x24A1Sub3.ParameterId = "I24A1:3";
            this.parameterControl0x24A1Sub3.ParameterMonitor = this.parameterMonitorComponentX31;
            // 
            // parameterControl0x24A1Sub49
            // 
            this.parameterControl0x24A1Sub49.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x24A1Sub49, "parameterControl0x24A1Sub49");
            this.parameterControl0x24A1Sub49.Name = "parameterControl0x24A1Sub49";
            this.parameterControl0x24A1Sub49.ParameterId = "I24A1:49";
            this.parameterControl0x24A1Sub49.ParameterMonitor = this.parameterMonitorComponentX31;
            this.parameterControl0x24A1Sub49.UnitText = "";
            // 
            // parameterControl0x24A1Sub48
            // 
            this.parameterControl0x24A1Sub48.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A1Sub48, "parameterControl0x24A1Sub48");
            this.parameterControl0x24A1Sub48.Name = "parameterControl0x24A1Sub48";
            this.parameterControl0x24A1Sub48.ParameterId = "I24A1:48";
            this.parameterControl0x24A1Sub48.ParameterMonitor = this.parameterMonitorComponentX31;
            // 
            // parameterControl0x24A1Sub47
            // 
            this.parameterControl0x24A1Sub47.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A1Sub47, "parameterControl0x24A1Sub47");
            this.parameterControl0x24A1Sub47.Name = "parameterControl0x24A1Sub47";
            this.parameterControl0x24A1Sub47.ParameterId = "I24A1:47";
            this.parameterControl0x24A1Sub47.ParameterMonitor = this.parameterMonitorComponentX31;
            // 
            // parameterDialogLabel2
            // 
            resources.ApplyResources(this.parameterDialogLabel2, "parameterDialogLabel2");
            this.parameterDialogLabel2.Name = "parameterDialogLabel2";
            // 
            // parameterControl0x24A1Sub30
            // 
            this.parameterControl0x24A1Sub30.AllowEdit = false;
            this.parameterControl0x24A1Sub30.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A1Sub30, "parameterControl0x24A1Sub30");
            this.parameterControl0x24A1Sub30.Name = "parameterControl0x24A1Sub30";
            this.parameterControl0x24A1Sub30.ParameterId = "I24A1:30";
            this.parameterControl0x24A1Sub30.ParameterMonitor = this.parameterMonitorComponentX31;
            // 
            // parameterControl0x24A1Sub21
            // 
            this.parameterControl0x24A1Sub21.AllowEdit = false;
            this.parameterControl0x24A1Sub21.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A1Sub21, "parameterControl0x24A1Sub21");
            this.parameterControl0x24A1Sub21.Name = "parameterControl0x24A1Sub21";
            this.parameterControl0x24A1Sub21.ParameterId = "I24A1:21";
            this.parameterControl0x24A1Sub21.ParameterMonitor = this.parameterMonitorComponentX31;
            // 
            // parameterControl0x24A1Sub22
            // 
            this.parameterControl0x24A1Sub22.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x24A1Sub22, "parameterControl0x24A1Sub22");
            this.parameterControl0x24A1Sub22.Name = "parameterControl0x24A1Sub22";
            this.parameterControl0x24A1Sub22.ParameterId = "I24A1:22";
            this.parameterControl0x24A1Sub22.ParameterMonitor = this.parameterMonitorComponentX31;
            // 
            // parameterControl0x24A1Sub16
            // 
            resources.ApplyResources(this.parameterControl0x24A1Sub16, "parameterControl0x24A1Sub16");
            this.parameterControl0x24A1Sub16.Name = "parameterControl0x24A1Sub16";
            this.parameterControl0x24A1Sub16.ParameterId = "I24A1:16";
            this.parameterControl0x24A1Sub16.ParameterMonitor = this.parameterMonitorComponentX31;
            // 
            // parameterControl0x24A1Sub15
            // 
            this.parameterControl0x24A1Sub15.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A1Sub15, "parameterControl0x24A1Sub15");
            this.parameterControl0x24A1Sub15.Name = "parameterControl0x24A1Sub15";
            this.parameterControl0x24A1Sub15.ParameterId = "I24A1:15";
            this.parameterControl0x24A1Sub15.ParameterMonitor = this.parameterMonitorComponentX31;
            // 
            // parameterControl0x24A1Sub14
            // 
            this.parameterControl0x24A1Sub14.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A1Sub14, "parameterControl0x24A1Sub14");
            this.parameterControl0x24A1Sub14.Name = "parameterControl0x24A1Sub14";
            this.parameterControl0x24A1Sub14.ParameterId = "I24A1:14";
            this.parameterControl0x24A1Sub14.ParameterMonitor = this.parameterMonitorComponentX31;
            // 
            // parameterControl0x24A1Sub13
            // 
            this.parameterControl0x24A1Sub13.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x24A1Sub13, "parameterControl0x24A1Sub13");
            this.parameterControl0x24A1Sub13.Name = "parameterControl0x24A1Sub13";
            this.parameterControl0x24A1Sub13.ParameterId = "I24A1:13";
            this.parameterControl0x24A1Sub13.ParameterMonitor = this.parameterMonitorComponentX31;
            // 
            // parameterControl0x24A1Sub2
            // 
            this.parameterControl0x24A1Sub2.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x24A1Sub2, "parameterControl0x24A1Sub2");
            this.parameterControl0x24A1Sub2.Name = "parameterControl0x24A1Sub2";
            this.parameterControl0x24A1Sub2.ParameterId = "I24A1:2";
            this.parameterControl0x24A1Sub2.ParameterMonitor = this.parameterMonitorComponentX31;
            this.parameterControl0x24A1Sub2.UnitText = "";
            // 
            // parameterControl0x24A1Sub12
            // 
            this.parameterControl0x24A1Sub12.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x24A1Sub12, "parameterControl0x24A1Sub12");
            this.parameterControl0x24A1Sub12.Name = "parameterControl0x24A1Sub12";
            this.parameterControl0x24A1Sub12.ParameterId = "I24A1:12";
            this.parameterControl0x24A1Sub12.ParameterMonitor = this.parameterMonitorComponentX31;
            this.parameterControl0x24A1Sub12.UnitText = "";
            // 
            // parameterControl0x24A1Sub1
            // 
            this.parameterControl0x24A1Sub1.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x24A1Sub1, "parameterControl0x24A1Sub1");
            this.parameterControl0x24A1Sub1.Name = "parameterControl0x24A1Sub1";
            this.parameterControl0x24A1Sub1.ParameterId = "I24A1:1";
            this.parameterControl0x24A1Sub1.ParameterMonitor = this.parameterMonitorComponentX31;
            this.parameterControl0x24A1Sub1.UnitText = "";
            // 
            // parameterControl0x24A1Sub11
            // 
            this.parameterControl0x24A1Sub11.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x24A1Sub11, "parameterControl0x24A1Sub11");
            this.parameterControl0x24A1Sub11.Name = "parameterControl0x24A1Sub11";
            this.parameterControl0x24A1Sub11.ParameterId = "I24A1:11";
            this.parameterControl0x24A1Sub11.ParameterMonitor = this.parameterMonitorComponentX31;
            this.parameterControl0x24A1Sub11.UnitText = "";
            // 
            // parameterValueComponent_24A1Sub0
            // 
            this.parameterValueComponent_24A1Sub0.ParameterId = "I24A1:00";
            this.parameterValueComponent_24A1Sub0.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent_24A1Sub0.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.ParameterValueComponent_24A1Sub0_ParameterResultNotified);
            // 
            // parameterValueComponent_24A2Sub0
            // 
            this.parameterValueComponent_24A2Sub0.ParameterId = "I24A2:00";
            this.parameterValueComponent_24A2Sub0.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent_24A2Sub0.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.ParameterValueComponent_24A2Sub0_ParameterResultNotified);
            // 
            // parameterValueComponent_24A3Sub0
            // 
            this.parameterValueComponent_24A3Sub0.ParameterId = "I24A3:00";
            this.parameterValueComponent_24A3Sub0.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent_24A3Sub0.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.ParameterValueComponent_24A3Sub0_ParameterResultNotified);
            // 
            // parameterValueComponent_24A4Sub0
            // 
            this.parameterValueComponent_24A4Sub0.ParameterId = "I24A4:00";
            this.parameterValueComponent_24A4Sub0.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent_24A4Sub0.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.ParameterValueComponent_24A4Sub0_ParameterResultNotified);
            // 
            // IoLinkOverviewControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.expandablePanelX3_4);
            this.Controls.Add(this.expandablePanelX3_3);
            this.Controls.Add(this.expandablePanelX3_2);
            this.Controls.Add(this.expandablePanelX3_1);
            this.Controls.Add(this.panel1);
            this.Name = "IoLinkOverviewControl";
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.expandablePanelX3_1, 0);
            this.Controls.SetChildIndex(this.expandablePanelX3_2, 0);
            this.Controls.SetChildIndex(this.expandablePanelX3_3, 0);
            this.Controls.SetChildIndex(this.expandablePanelX3_4, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.expandablePanelX3_4.ResumeLayout(false);
            this.panelIolParametrizationX34.ResumeLayout(false);
            this.panelIoddX34Description.ResumeLayout(false);
            this.expandablePanelX3_3.ResumeLayout(false);
            this.panelIolParametrizationX33.ResumeLayout(false);
            this.panelIoddX33Description.ResumeLayout(false);
            this.expandablePanelX3_2.ResumeLayout(false);
            this.panelIolParametrizationX32.ResumeLayout(false);
            this.panelIoddX32Description.ResumeLayout(false);
            this.expandablePanelX3_1.ResumeLayout(false);
            this.panelIolParametrizationX31.ResumeLayout(false);
            this.panelIoddX31Description.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private Lanrovel.Gui.ParameterToolbox.ExpandablePanel expandablePanelX3_1;
        private System.Windows.Forms.Panel panel1;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A1Sub11;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A1Sub2;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A1Sub12;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A1Sub1;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A1Sub13;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A1Sub14;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A1Sub15;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A1Sub16;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A1Sub22;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A1Sub21;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A1Sub30;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel2;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A1Sub49;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A1Sub48;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A1Sub47;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A1Sub4;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A1Sub3;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A1Sub5;
        private Lanrovel.Gui.ParameterToolbox.ExpandablePanel expandablePanelX3_2;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A2Sub5;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A2Sub4;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A2Sub3;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A2Sub49;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A2Sub48;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A2Sub47;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel3;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A2Sub30;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A2Sub21;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A2Sub22;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A2Sub16;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A2Sub15;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A2Sub14;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A2Sub13;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A2Sub2;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A2Sub12;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A2Sub1;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A2Sub11;
        private Lanrovel.Gui.ParameterToolbox.ExpandablePanel expandablePanelX3_3;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A3Sub5;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A3Sub4;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A3Sub3;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A3Sub49;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A3Sub48;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A3Sub47;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel4;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A3Sub30;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A3Sub21;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A3Sub22;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A3Sub16;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A3Sub15;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A3Sub14;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A3Sub13;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A3Sub2;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A3Sub12;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A3Sub1;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A3Sub11;
        private Lanrovel.Gui.ParameterToolbox.ExpandablePanel expandablePanelX3_4;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A4Sub5;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A4Sub4;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A4Sub3;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A4Sub49;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A4Sub48;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A4Sub47;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel5;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A4Sub30;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A4Sub21;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A4Sub22;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A4Sub16;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A4Sub15;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A4Sub14;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A4Sub13;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A4Sub2;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A4Sub12;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A4Sub1;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControparameterControl0x24A4Sub11;
        private Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent parameterMonitorComponentX31;
        private Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent parameterMonitorComponentX32;
        private Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent parameterMonitorComponentX33;
        private Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent parameterMonitorComponentX34;
        private System.Windows.Forms.Panel panelIoddX31VendorDevice;
        private System.Windows.Forms.Panel panelIoddX32VendorDevice;
        private System.Windows.Forms.Panel panelIoddX33VendorDevice;
        private System.Windows.Forms.Panel panelIoddX34VendorDevice;
        private System.Windows.Forms.Panel panelIoddX31Description;
        private System.Windows.Forms.Label labelIoddX31DescriptionInfo;
        private System.Windows.Forms.Label labelIoddX31Description;
        private System.Windows.Forms.Panel panelIoddX32Description;
        private System.Windows.Forms.Label labelIoddX32Description;
        private System.Windows.Forms.Label labelIoddX32DescriptionInfo;
        private System.Windows.Forms.Panel panelIoddX33Description;
        private System.Windows.Forms.Label labelIoddX33Description;
        private System.Windows.Forms.Label labelIoddX33DescriptionInfo;
        private System.Windows.Forms.Panel panelIoddX34Description;
        private System.Windows.Forms.Label labelIoddX34Description;
        private System.Windows.Forms.Label labelIoddX34DescriptionInfo;
        private System.Windows.Forms.LinkLabel linkLabelInputAndOutput;
        private System.Windows.Forms.Button buttonIoddX31Data;
        private System.Windows.Forms.Button buttonIoddX32Data;
        private System.Windows.Forms.Button buttonIoddX33Data;
        private System.Windows.Forms.Button buttonIoddX34Data;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent_24A1Sub0;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent_24A2Sub0;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent_24A3Sub0;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent_24A4Sub0;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A1Sub6;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A2Sub6;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A3Sub6;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x24A4Sub6;
        private System.Windows.Forms.Button buttonIolParametrizationX31;
        private System.Windows.Forms.Panel panelIolParametrizationX31;
        private System.Windows.Forms.Panel panelIolParametrizationX34;
        private System.Windows.Forms.Button buttonIolParametrizationX34;
        private System.Windows.Forms.Panel panelIolParametrizationX33;
        private System.Windows.Forms.Button buttonIolParametrizationX33;
        private System.Windows.Forms.Panel panelIolParametrizationX32;
        private System.Windows.Forms.Button buttonIolParametrizationX32;
        private System.Windows.Forms.ToolTip toolTipIolParametrization;
    }
}
