/*
 * Drives a firewall parameter dialog by reacting to parameter result notifications rather than
 * reading values itself. A result for 0x5910 sub 1 shows or hides the header, the three port
 * panels and related labels, and starts or stops the monitor component. Each IP and port
 * notification is cached in a field and compared with its paired start or end value, and a cross
 * image is shown when the pair forms an invalid range. Initialize must run before any notification
 * arrives, because it hands the device to the child components and hides the panels. OnShow and
 * OnHide forward the dialog's lifecycle to the visualization control.
 */
namespace Lanrovel.ParameterDialogs.Devicei900.Communication.Firewall
{
    using System;
    using System.ComponentModel;
    using System.Net;

    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Gui.ParameterDialogs;
    using Lanrovel.Gui.ParameterToolbox;
    using Lanrovel.Model.Device;


    public partial class FirewallControl : ParameterDialogBase
    {
        #region fields
        private string param0x5910Sub2ValueText=null;
        private string param0x5910Sub3ValueText=null;
        private string param0x5910Sub4ValueText=null;
        private string param0x5910Sub5ValueText=null;
        private string param0x5910Sub6ValueText=null;
        private string param0x5910Sub7ValueText=null;
        private string param0x5910Sub8ValueText=null;
        private string param0x5910Sub9ValueText=null;

        /// <summary>
        /// Cached port numbers, 0 until their notification arrives; Sub8 and Sub9 are the start/end
        /// pair compared for pictureBoxPortRange1. With Sub8 = 80 and Sub9 still 0, the end is
        /// below the start, so that cross shows until Sub9 is set.
        /// </summary>
        private ushort param0x5913Sub8Value;
        private ushort param0x5913Sub9Value;

        private ushort param0x5913Sub18Value;
        private ushort param0x5913Sub19Value;

        private ushort param0x5913Sub28Value;
        private ushort param0x5913Sub29Value;

        private ushort param0x5913Sub38Value;
        private ushort param0x5913Sub39Value;
        #endregion

        #region controls
        private IContainer components;
        private Lanrovel.ParameterDialogs.Devicei900.Common.Devicei900VisualizationControl devicei900VisualizationControl;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel1;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl1;
        /// <summary>
        /// The notification from this component feeds
        /// parameterValueComponent0x5910Sub1_ParameterResultNotified, which gates the visibility of
        /// most of the dialog.
        /// </summary>
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5910Sub1;
        private Lanrovel.Gui.ParameterToolbox.ExpandablePanel expandablePanelWellKnownPorts;
        private Lanrovel.Gui.ParameterToolbox.ExpandablePanel expandablePanelRegisteredPorts;
        private Lanrovel.Gui.ParameterToolbox.ExpandablePanel expandablePanelApplicationPorts;
        private System.Windows.Forms.Panel panelHeader;
        private System.Windows.Forms.Panel panel3;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel2;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel3;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel4;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel5;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel6;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5910Sub2;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5910Sub8;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5910Sub6;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5910Sub4;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5910Sub9;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5910Sub7;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5910Sub5;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5910Sub3;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel7;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel8;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel9;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel10;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel11;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel12;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel13;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel15;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel16;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel18;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel19;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel20;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5911Sub3;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5911Sub53;
        /// <summary>
        /// Made visible by the 0x5911 sub 3 handler for any nonzero value and hidden for 0.
        /// </summary>
        private System.Windows.Forms.Panel panel0x5911n0;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5911Sub2;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5911Sub1Bit0;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5911Sub3;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5912Sub3;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel22;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel23;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel24;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5912Sub13;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel25;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel26;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel27;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel28;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel29;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel30;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5912Sub33;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel31;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel32;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel33;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5912Sub43;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel34;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel35;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel36;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5912Sub53;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel43;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel44;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel45;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5912Sub93;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5912Sub83;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5912Sub133;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel49;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel50;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel51;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel52;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5913Sub10;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5913Sub20;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5913Sub30;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5913Sub40;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5913Sub8;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5913Sub9;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel53;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel54;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5913Sub19;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5913Sub18;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel55;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5913Sub29;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5913Sub28;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel56;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5913Sub39;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5913Sub38;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5913Sub7;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5913Sub17;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5913Sub27;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5913Sub37;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5913Sub33;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5913Sub23;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5913Sub13;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5913Sub3;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel57;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel58;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel59;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel60;
        /// <summary>
        /// Cross images next to the four IP range rows; UpdateIpRangeCrossImgCtrlVisibility toggles
        /// each one from its cached start/end texts.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBoxIPrange1;
        private System.Windows.Forms.PictureBox pictureBoxIPrange2;
        private System.Windows.Forms.PictureBox pictureBoxIPrange3;
        private System.Windows.Forms.PictureBox pictureBoxIPrange4;
        private System.Windows.Forms.ToolTip toolTip1;
        /// <summary>
        /// Cross images next to the port range rows; UpdatePortRangeCrossImgCtrlVisibility shows
        /// one when its end port is below its start port.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBoxPortRange1;
        private System.Windows.Forms.PictureBox pictureBoxPortRange2;
        private System.Windows.Forms.PictureBox pictureBoxPortRange3;
        private System.Windows.Forms.PictureBox pictureBoxPortRange4;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5910Sub2;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5910Sub3;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5910Sub4;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5910Sub5;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5910Sub6;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5910Sub7;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5910Sub8;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5910Sub9;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5913Sub8;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5913Sub9;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5913Sub19;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5913Sub18;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5913Sub29;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5913Sub28;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5913Sub39;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5913Sub38;
        private System.Windows.Forms.Panel panel0x5911n5;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5911Sub51Bit0;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5911Sub52;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5911Sub53;
        private System.Windows.Forms.Panel panel0x5912n0;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5912Sub1Bit0;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5912Sub2;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5912Sub3;
        private System.Windows.Forms.Panel panel0x5912n1;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5912Sub11Bit0;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5912Sub12;
        private System.Windows.Forms.Panel panel0x5912n3;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5912Sub31Bit0;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5912Sub32;
        private System.Windows.Forms.Panel panel0x5912n4;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5912Sub41Bit0;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5912Sub42;
        private System.Windows.Forms.Panel panel0x5912n5;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5912Sub51Bit0;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5912Sub52;
        private System.Windows.Forms.Panel panel0x5912n9;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5912Sub91Bit0;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5912Sub92;
        private System.Windows.Forms.Panel panel0x5912n8;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5912Sub81Bit0;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5912Sub82;
        private System.Windows.Forms.Panel panel0x5912n13;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5912Sub131Bit0;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5912Sub132;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5912Sub13;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5912Sub33;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5912Sub43;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5912Sub53;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5912Sub63;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5912Sub73;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5912Sub93;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5912Sub133;
        private System.Windows.Forms.Panel panel0x5913n0;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5913Sub1Bit0;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5913Sub2;
        private System.Windows.Forms.Panel panel0x5913n1;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5913Sub11Bit0;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5913Sub12;
        private System.Windows.Forms.Panel panel0x5913n2;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5913Sub21Bit0;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5913Sub22;
        private System.Windows.Forms.Panel panel0x5913n3;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5913Sub31Bit0;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5913Sub32;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5913Sub3;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5913Sub13;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5913Sub23;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5913Sub33;
        private System.Windows.Forms.Panel panel1;
        private Lanrovel.GuiToolbox.RotatableLabel rotatableLabel1;
        private Lanrovel.GuiToolbox.RotatableLabel rotatableLabel2;
        private Lanrovel.GuiToolbox.RotatableLabel rotatableLabel3;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5912Sub153;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5911Sub51Bit1;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5911Sub51Bit2;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5911Sub1Bit2;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5911Sub1Bit1;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5912Sub1Bit2;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5912Sub1Bit1;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5912Sub11Bit1;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5912Sub11Bit2;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5912Sub31Bit1;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5912Sub31bit2;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5912Sub41Bit2;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5912Sub41Bit1;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5912Sub51Bit2;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5912Sub51Bit1;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5912Sub91Bit1;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5912Sub91Bit2;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5912Sub81Bit1;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5912Sub81Bit4;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5912Sub131Bit1;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5912Sub131Bit2;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5913Sub1Bit1;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5913Sub1Bit2;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5913Sub11Bit1;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5913Sub11Bit2;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5913Sub21Bit1;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5913Sub21Bit2;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5913Sub31Bit1;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5913Sub31Bit2;
        private System.Windows.Forms.Panel Panel2;
        private System.Windows.Forms.PictureBox pictureBox_ClientIpRange;
        private System.Windows.Forms.PictureBox pictureBox_Activation;
        private System.Windows.Forms.Panel panel4;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel37;
        private System.Windows.Forms.Panel panel0x5911n2;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5921Sub11Bit4;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5911Sub21Bit1;
        private Lanrovel.Gui.ParameterToolbox.BitCheckboxControl bitCheckboxControl0x5911Sub21Bit0;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5911Sub22;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x5911Sub23;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel39;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel38;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel46;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel47;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel48;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5911Sub23;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x5912Sub83;
        /// <summary>
        /// Started by the 0x5910 sub 1 handler when the value is 1 and stopped for any other valid
        /// value; Initialize only gives it the device.
        /// </summary>
        private Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent parameterMonitorComponentFirewallDeactivated;
        #endregion

        #region constructor
        /// <summary>
        /// InitializeComponent creates the control fields; Initialize and the handlers dereference
        /// them, so they would throw on null without this call.
        /// </summary>
        public FirewallControl()
        {
            this.InitializeComponent();
        }

        #endregion

        #region public methods
        /// <summary>
        /// The base call goes first so the dialog holds the device before the children are set up;
        /// the visualization control and the monitor are then initialized with the same device.
        /// </summary>
        public override void Initialize(IDevice device, IParameterDialogDescription description, IParameterDialogContainer container)
        {
            base.Initialize(device, description, container);
            this.devicei900VisualizationControl.Initialize(device);
            this.parameterMonitorComponentFirewallDeactivated.Initialize(device);

            // These are the same seven controls the 0x5910 sub 1 handler toggles. They start
            // hidden so the port sections appear only once that parameter reports 1. When a
            // control is added to one list, add it to the other as well, or it will be visible
            // before the value is known.
            this.panelHeader.Visible = false;
            this.panel4.Visible = false;
            this.expandablePanelWellKnownPorts.Visible = false;
            this.expandablePanelRegisteredPorts.Visible = false;
            this.expandablePanelApplicationPorts.Visible = false;
            this.Panel2.Visible = false;
            this.parameterDialogLabel2.Visible = false;
        }

        /// <summary>
        /// Forwards the show event to the visualization control after the base class has handled
        /// it.
        /// </summary>
        public override void OnShow()
        {
            base.OnShow();
            this.devicei900VisualizationControl.OnShow();
        }

        /// <summary>
        /// Mirrors OnShow, so the visualization control receives the hide event after the base
        /// class.
        /// </summary>
        public override void OnHide()

        {
            base.OnHide();
            this.devicei900VisualizationControl.OnHide();
        }

        /// <summary>
        /// Equal start and end count as valid, so only a strictly lower end shows the cross. For
        /// example, 1000..999 shows it and 1000..1000 hides it.
        /// </summary>
        private void UpdatePortRangeCrossImgCtrlVisibility(ushort rangeStart, ushort rangeEnd, System.Windows.Forms.Control control)
        {
            control.Visible = rangeEnd < rangeStart;
        }

        /// <summary>
        /// Shows the cross whenever IsRangeValid returns false, which also covers a null or
        /// unparseable text on either side, not only a reversed order.
        /// </summary>
        private void UpdateIpRangeCrossImgCtrlVisibility(string rangeStart, string rangeEnd, System.Windows.Forms.Control control)
        {
            control.Visible = !IsRangeValid(rangeStart, rangeEnd);
        }

        /// <summary>
        /// Checks if a given IP-Range is valid according to the end IP being >= the start IP
        /// </summary>
        /// <param name="ipRangeStart"></param>
        /// <param name="ipRangeEnd"></param>
        /// <returns>true, if the start IP is "lower" or equal to the end IP</returns>
        public static bool IsRangeValid(string ipRangeStart, string ipRangeEnd) //try to parse
        {
            // The || short-circuits, so the end text is parsed only when the start text parses;
            // either failure, including a null text, makes the range invalid.
            if (!IPAddress.TryParse(ipRangeStart, out var ipAddressStart)
                || !IPAddress.TryParse(ipRangeEnd, out var ipAddressEnd))
                return false;

            // GetAddressBytes returns the bytes in network order, most significant first, so
            // comparing byte by byte from index 0 matches numeric order for a four-byte address.
            byte[] startBytes = ipAddressStart.GetAddressBytes();
            byte[] endBytes = ipAddressEnd.GetAddressBytes();

            if (endBytes[0] > startBytes[0])
                return true;

            // Only an equal byte lets the comparison move on to the next byte; a smaller end byte
            // falls through to the final false.
            if(endBytes[0] == startBytes[0])
            {
                if (endBytes[1] > startBytes[1])
                    return true;

                if(endBytes[1] == startBytes[1])
                {
                    if (endBytes[2] > startBytes[2])
                        return true;

                    if (endBytes[2] == startBytes[2] && endBytes[3] >= startBytes[3])
                        return true;
                }
            }
            // Reached when the end is lower at the first byte that differs, or when a TryParse
            // call failed earlier.
            return false;
        }
        #endregion

        #region eventhandler

        /// <summary>
        /// Receives results for 0x5910 sub 1 and switches the whole firewall section on or off.
        /// </summary>
        private void parameterValueComponent0x5910Sub1_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // Invalid or unverified results are dropped, so a failed read leaves the current
            // visibility and monitor state as they are.
            if (this.IsParamValueInvalidOrNotVerified(e))
            {
                return;
            }

            // Only a value of exactly 1 counts as enabled; 0 and any other number hide the
            // sections and stop the monitor.
            bool enabled = Convert.ToInt32(e.ParameterResult.ParameterValue.Value) == 1;
            this.expandablePanelApplicationPorts.Visible = enabled;
            this.expandablePanelRegisteredPorts.Visible = enabled;
            this.expandablePanelWellKnownPorts.Visible = enabled;
            this.panelHeader.Visible = enabled;
            this.panel4.Visible = enabled;
            this.Panel2.Visible = enabled;
            this.parameterDialogLabel2.Visible = enabled;

            // Start runs again on every valid notification of 1, and Stop on every other valid
            // value, so the monitor follows the latest result.
            if(enabled)
                this.parameterMonitorComponentFirewallDeactivated.Start();
            else
                this.parameterMonitorComponentFirewallDeactivated.Stop();
        }

        /// <summary>
        /// Receives results for 0x5911 sub 3; unlike the sub 1 handler, any nonzero value shows the
        /// panel.
        /// </summary>
        private void parameterValueComponent0x5911Sub3_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // A rejected result leaves panel0x5911n0 as it is.
            if (this.IsParamValueInvalidOrNotVerified(e))
            {
                return;
            }
            int value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);
            this.panel0x5911n0.Visible = value != 0;
        }

        /// <summary>
        /// Each IP handler stores its own text first, then rechecks the pair with both cached
        /// values. This keeps the cross correct whichever half arrives first. ValueText is stored
        /// instead of Value because IsRangeValid parses text.
        /// </summary>
        private void parameterValueComponent0x5910Sub2_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (this.IsParamValueInvalidOrNotVerified(e))
            {
                return;
            }
            this.param0x5910Sub2ValueText = e.ParameterResult.ParameterValue.ValueText;
            this.UpdateIpRangeCrossImgCtrlVisibility(this.param0x5910Sub2ValueText, this.param0x5910Sub3ValueText, this.pictureBoxIPrange1);
        }

        /// <summary>
        /// End of the first IP pair; it rechecks the same pair as the sub 2 handler, against
        /// pictureBoxIPrange1.
        /// </summary>
        private void parameterValueComponent0x5910Sub3_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (this.IsParamValueInvalidOrNotVerified(e))
            {
                return;
            }
            this.param0x5910Sub3ValueText = e.ParameterResult.ParameterValue.ValueText;
            this.UpdateIpRangeCrossImgCtrlVisibility(this.param0x5910Sub2ValueText, this.param0x5910Sub3ValueText, this.pictureBoxIPrange1);
        }

        /// <summary>
        /// Start of the second IP pair, checked against the cached sub 5 text for
        /// pictureBoxIPrange2.
        /// </summary>
        private void parameterValueComponent0x5910Sub4_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (this.IsParamValueInvalidOrNotVerified(e))
            {
                return;
            }
            this.param0x5910Sub4ValueText = e.ParameterResult.ParameterValue.ValueText;
            this.UpdateIpRangeCrossImgCtrlVisibility(this.param0x5910Sub4ValueText, this.param0x5910Sub5ValueText, this.pictureBoxIPrange2);
        }

        /// <summary>
        /// End of the second pair; a null sub 4 text here still gives an invalid range and shows
        /// the cross.
        /// </summary>
        private void parameterValueComponent0x5910Sub5_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (this.IsParamValueInvalidOrNotVerified(e))
            {
                return;
            }
            this.param0x5910Sub5ValueText = e.ParameterResult.ParameterValue.ValueText;
            this.UpdateIpRangeCrossImgCtrlVisibility(this.param0x5910Sub4ValueText, this.param0x5910Sub5ValueText, this.pictureBoxIPrange2);
        }

        /// <summary>
        /// Start of the third IP pair, checked against the cached sub 7 text for
        /// pictureBoxIPrange3.
        /// </summary>
        private void parameterValueComponent0x5910Sub6_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (this.IsParamValueInvalidOrNotVerified(e))
            {
                return;
            }
            this.param0x5910Sub6ValueText = e.ParameterResult.ParameterValue.ValueText;
            this.UpdateIpRangeCrossImgCtrlVisibility(this.param0x5910Sub6ValueText, this.param0x5910Sub7ValueText, this.pictureBoxIPrange3);
        }

        /// <summary>
        /// End of the third pair; it uses the same picture box as the sub 6 handler so both halves
        /// update one indicator.
        /// </summary>
        private void parameterValueComponent0x5910Sub7_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (this.IsParamValueInvalidOrNotVerified(e))
            {
                return;
            }
            this.param0x5910Sub7ValueText = e.ParameterResult.ParameterValue.ValueText;
            this.UpdateIpRangeCrossImgCtrlVisibility(this.param0x5910Sub6ValueText, this.param0x5910Sub7ValueText, this.pictureBoxIPrange3);
        }

        /// <summary>
        /// Start of the fourth IP pair, checked against the cached sub 9 text for
        /// pictureBoxIPrange4.
        /// </summary>
        private void parameterValueComponent0x5910Sub8_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (this.IsParamValueInvalidOrNotVerified(e))
            {
                return;
            }
            this.param0x5910Sub8ValueText = e.ParameterResult.ParameterValue.ValueText;
            this.UpdateIpRangeCrossImgCtrlVisibility(this.param0x5910Sub8ValueText, this.param0x5910Sub9ValueText, this.pictureBoxIPrange4);
        }

        /// <summary>
        /// End of the fourth pair. A dropped result leaves the cached text and the cross as they
        /// were.
        /// </summary>
        private void parameterValueComponent0x5910Sub9_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (this.IsParamValueInvalidOrNotVerified(e))
            {
                return;
            }
            this.param0x5910Sub9ValueText = e.ParameterResult.ParameterValue.ValueText;
            this.UpdateIpRangeCrossImgCtrlVisibility(this.param0x5910Sub8ValueText, this.param0x5910Sub9ValueText, this.pictureBoxIPrange4);
        }

        /// <summary>
        /// Caches the start port of the first port range and rechecks it against the cached sub 9
        /// value for pictureBoxPortRange1.
        /// </summary>
        private void parameterValueComponent0x5913Sub8_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (this.IsParamValueInvalidOrNotVerified(e))
            {
                return;
            }
            // Convert.ToUInt16 throws OverflowException for values outside 0..65535, and for a
            // value that cannot be converted to a number, so such a result never reaches the
            // cache.
            this.param0x5913Sub8Value = Convert.ToUInt16(e.ParameterResult.ParameterValue.Value);
            this.UpdatePortRangeCrossImgCtrlVisibility(this.param0x5913Sub8Value, this.param0x5913Sub9Value, this.pictureBoxPortRange1);
        }

        #endregion
    }
}
