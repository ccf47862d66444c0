/*
 * Sets up the application feedback page of a parameter dialog: it reads device index parameters
 * through IIndexParameterManager and uses their values to show, hide, expand or collapse the
 * page's expandable panels and sub-panels. The constructor only builds the designer layout and
 * button tooltips, so all device-dependent setup happens in Initialize. Initialize first runs
 * three helper steps, then base.Initialize, then fetches services and reads 0x2DDF:6, 0x2832,
 * 0x6041, 0x2630:3 and 0x2DDF:6 again, in that order. Some read values are cached in fields. For
 * the 0x2DDF:6 and 0x2630:3 reads, a null result, an error flag or a null value leaves the related
 * panel state or field as it was.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui;
using Lanrovel.Engineering.Encoder.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.EditControls;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Gui.ParameterList;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.GuiToolbox;
using Lanrovel.ParameterDialogs.Devicei900.Basic.MotorFeedback;
using System;
using System.Windows.Forms;
using Lanrovel.Engineering.Action.Contracts.Services;

namespace Lanrovel.ParameterDialogs.Devicei900.Basic.ApplicationFeedback
{
    public partial class ApplicationFeedbackControl : ParameterDialogBase
    {
        #region members
        /// <summary>
        /// Service references assigned in Initialize after base.Initialize has run, together with
        /// the connection manager and feedback commissioning service below.
        /// </summary>
        private ITracing tracing;
        private IIndexParameterManager indexParameterManager;
        private IFeedbackCommissioningService feedbackCommissioningService;
        private IConnectionManager connectionManager;
        /// <summary>
        /// Connection state of the device, taken once in Initialize from the connection manager.
        /// </summary>
        private ConnectionState connectionState;
        private byte supportedFeedbackType;
        private bool isControllerInhibited;

        string parameter0x2DDFSub006FullName;
        string parameter0x2DDFSub006ValueText;
        /// <summary>
        /// Display text for value 7 of parameter 0x2DDF:6. Initialize resets it to an empty string
        /// and fills it only when the device has that parameter.
        /// </summary>
        string parameter0x2DDFSub006ValueTextOfValue7;

        /// <summary>
        /// Parameter handles fetched in Initialize: drive status word 0x6041, drive mode selection
        /// 0x2825, identification status word 0x2832 and supported feedback type 0x2DDF:6.
        /// </summary>
        IIndexParameter driveStatusWordParameter;
        ushort driveStatusWord;
        IIndexParameter driveModeSelectionParameter;
        byte driveModeSelection;
        IIndexParameter identificationStatusWordParameter;
        ushort identificationStatusWord;
        IIndexParameter supportedFeedbackTypeParameter;

        int parameterValue0x500BSub60;
        int parameterValue0x500BSub61;
        int parameterIndex;
        bool isParamSub60Exists;
        /// <summary>
        /// Integer value of 0x2630:3 from Initialize. It keeps its previous value when the
        /// parameter is missing, the read fails or the value cannot be converted.
        /// </summary>
        int parameter2630Sub3Value;
        /// <summary>
        /// Integer value of 0x2DDF:6 from the second read in Initialize. The same failure cases
        /// leave it unchanged.
        /// </summary>
        int parameter2DDFSub6Value;
        int parametervalue0x2C52sub16;
        int parametervalue0x2C50sub0;

        private System.ComponentModel.IContainer components;
        private ExpandablePanel expandablePanelSinCosHiperface;
        private System.Windows.Forms.Panel panel0x2C50Sub0Eq2;
        /// <summary>
        /// LED whose tooltip and label text Initialize builds from parameter 0x2C51:8.
        /// </summary>
        private LedControl ledControl0x2C51Sub8;
        private ParameterControl parameterControl0x2C51Sub3;
        private ParameterControl parameterControl0x2C51Sub2;
        private ParameterControl parameterControl0x2C51Sub1;
        private ParameterControl parameterControl0x2C51Sub7;
        private ParameterControl parameterControl0x2C51Sub5;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.Panel panel0x2C50Sub0Eq1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.Button buttonSelectEncoder;
        private ParameterControl parameterControl0x2C56Sub0a;
        private ParameterControl parameterControl0x2C52Sub1;
        private ParameterControl parameterControl0x2C50Sub0;
        private ExpandablePanel expandablePanelResolver;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox pictureBox2;
        private ParameterControl parameterControl0x2C56Sub0;
        private ParameterControl parameterControl0x2C53Sub0;
        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label5;
        private ParameterControl parameterControl0x2C55Sub0;
        private ParameterControl parameterControl0x2DDFSub6;
        private ParameterValueComponent parameterValueComponent0x2C50Sub0;
        private ParameterValueComponent parameterValueComponent0x2C51Sub8;
        private ParameterValueComponent parValComp_2DDF_6;
        private ParameterControl parameterControl0x60E5Sub1;
        private ParameterControl parameterControl0x60E4Sub1;
        private System.Windows.Forms.Panel panel0x2C50Sub0Eq5;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label14;
        private ParameterControl parameterControl0x2C5ASub5;
        private ParameterControl parameterControl0x2C5ASub9;
        private ParameterControl parameterControl0x2C5ASub2;
        private System.Windows.Forms.PictureBox pictureBox6;
        private System.Windows.Forms.PictureBox pictureBox5;
        private ParameterControl parameterControl0x2C5ASub4;
        private ParameterControl parameterControl0x2C5ASub3;
        private ParameterControl parameterControl0x2C5ASub1;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label15;
        private ParameterControl parameterControl0x2C5ASub13;
        private ParameterControl parameterControl0x2C5ASub12;
        private ParameterControl parameterControl0x2C5ASub8;
        private System.Windows.Forms.PictureBox pictureBox9;
        private System.Windows.Forms.PictureBox pictureBox8;
        /// <summary>
        /// This one tooltip component carries the hint for both encoder selection buttons; see the
        /// constructor.
        /// </summary>
        private System.Windows.Forms.ToolTip toolTipBtnSelectEncoder;
        private System.Windows.Forms.ToolTip toolTipBtnSelectResolver;
        private System.Windows.Forms.ToolTip toolTipForDisabledButtons;
        private System.Windows.Forms.Panel panel0x2C50Sub0Eq3;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.PictureBox pictureBox7;
        private System.Windows.Forms.Panel panel0x2C50Sub0Eq6;
        private System.Windows.Forms.PictureBox pictureBox10;
        private System.Windows.Forms.PictureBox pictureBox11;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label23;
        private ParameterControl parameterControl1;
        private ParameterControl parameterControl2;
        private ParameterControl parameterControl3;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.Label label29;
        private ParameterControl parameterControl4;
        private ParameterControl parameterControl5;
        private ParameterControl parameterControl6;
        private System.Windows.Forms.PictureBox pictureBox12;
        private System.Windows.Forms.PictureBox pictureBox13;
        private ParameterControl parameterControl7;
        private ParameterControl parameterControl8;
        private ParameterControl parameterControl9;
        private System.Windows.Forms.Label label31;
        private ParameterValueComponent parameterValueComponent0x6041Sub0;
        private ParameterControl parameterControl0x2C5ASub23;
        private ParameterControl parameterControl0x2C5ASub22;
        private ParameterControl parameterControli0x2C5ASub23;
        private ParameterControl parameterControll0x2C5ASub22;
        private ParameterDialogLabel parameterDialogLabel1;
        private System.Windows.Forms.Label label7;
        private ExpandablePanel expandablePanelProcessingOfEncoderSignal;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        private ParameterControl parameterControl0x500Bsub11;
        private ParameterControl parameterControl0x500Bsub10;
        private ParameterControl parameterControl0x500Bsub65;
        private ParameterControl parameterControl0x500Bsub62;
        private ParameterControl parameterControl0x500Bsub61;
        private ParameterControl parameterControl0x500Bsub68;
        private ParameterControl parameterControl0x500Bsub67;
        private ParameterControl parameterControl0x500Bsub66;
        private ParameterControl parameterControl0x500Bsub64;
        private ParameterControl parameterControl0x500Bsub60;
        private System.Windows.Forms.Label Dead_Time_Compensation;
        private System.Windows.Forms.Label Position_filter;
        private System.Windows.Forms.Label Encoder_Position;
        private System.Windows.Forms.PictureBox pictureBox14;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.PictureBox pictureBox15;
        private System.Windows.Forms.Label label35;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.TextBox textBox1;
        private ParameterControl parameterControl20x500Bsub63;
        private ParameterControl parameterControl20x500Bsub61;
        private ParameterControl parameterControl20x500Bsub11;
        private ParameterControl parameterControl20x500Bsub10;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.Label label30;
        private ParameterControl parameterControl20x500Bsub68;
        private ParameterControl parameterControl20x500Bsub67;
        private ParameterControl parameterControl20x500Bsub64;
        private ParameterControl parameterControl20x500Bsub60;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.PictureBox pictureBox16;
        private System.Windows.Forms.Label label39;
        private System.Windows.Forms.Label label38;
        private System.Windows.Forms.Label label37;
        private System.Windows.Forms.Label label36;
        private ParameterControl parameterControl30x500Bsub61;
        private ParameterControl parameterControl30x500Bsub11;
        private ParameterControl parameterControl30x500Bsub10;
        private ParameterControl parameterControl30x500Bsub68;
        private ParameterControl parameterControl30x500Bsub67;
        private ParameterControl parameterControl30x500Bsub64;
        private ParameterControl parameterControl30x500Bsub60;
        private System.Windows.Forms.Panel panel4;
        private ParameterControl parameterControl40x500Bsub66;
        private ParameterControl parameterControl40x500Bsub65;
        private ParameterValueComponent parameterValueComponent0x500xSub60;
        private ParameterValueComponent parameterValueComponent0x500xSub61;
        private ParameterValueComponent parameterValueComponent0x500xSub63;
        private ParameterControl parameterControl0x500Bsub63;
        /// <summary>
        /// Shown only when the device provides parameter 0x2630:3, and expanded only when 0x2DDF:6
        /// reads 7.
        /// </summary>
        private ExpandablePanel expandablePanelSlotAHTL;
        private System.Windows.Forms.Panel panelHTL3;
        private System.Windows.Forms.Label label40;
        private System.Windows.Forms.PictureBox pictureBox17;
        private System.Windows.Forms.Panel panelHTL2;
        private System.Windows.Forms.Label label41;
        private System.Windows.Forms.PictureBox pictureBox18;
        private System.Windows.Forms.Panel panelHTL1;
        private System.Windows.Forms.Label label42;
        private System.Windows.Forms.PictureBox pictureBox24;
        private System.Windows.Forms.Panel warningHTLpanel1;
        private System.Windows.Forms.PictureBox pictureBox25;
        private System.Windows.Forms.Label label43;
        private ParameterControl parameterControlHTL0x2630Sub003;
        private ParameterControl parameterControlHTL0x2C52Sub10;
        private System.Windows.Forms.Label label44;
        private ParameterControl parameterControlHTL0x2C52Sub1;
        private ParameterValueComponent parameterValueComponent0x2630Sub3;
        private System.Windows.Forms.Panel panel0x2C50Sub0Eq4;
        private System.Windows.Forms.Label label45;
        private ParameterControl parameterControl0x2C58Sub10Eq4;
        private ParameterControl parameterControl0x2C56Sub0Eq4;
        private System.Windows.Forms.Label label46;
        private System.Windows.Forms.Label label0x2C48Sub10Eq4_a;
        private System.Windows.Forms.Label label0x2C48Sub10Eq4_b;
        private ParameterControl parameterControl0x2C52Sub1Eq4;
        private System.Windows.Forms.Label label47;
        private ParameterControl parameterControl0x2C58Sub9Eq4;
        private System.Windows.Forms.PictureBox pictureBox19;
        private System.Windows.Forms.Label label48;
        private ParameterControl parameterControl0x2C58Sub4Eq4;
        private ParameterControl parameterControl0x2C58Sub3Eq4;
        private System.Windows.Forms.Label label49;
        private ParameterControl parameterControl0x2C52Sub2Eq4;
        private ParameterControl parameterControl0x2C50Sub0Eq4;
        private System.Windows.Forms.Panel panel0x2C50Sub0Eq7;
        private ParameterControl parameterControl0x2C58Sub9Eq7_a;
        private System.Windows.Forms.Label label50;
        private System.Windows.Forms.Label label51;
        private System.Windows.Forms.Label label52;
        private System.Windows.Forms.PictureBox pictureBox20;
        private System.Windows.Forms.Label label53;
        private ParameterControl parameterControl0x2C58Sub4Eq7;
        private ParameterControl parameterControl0x2C58Sub3Eq7;
        private System.Windows.Forms.Label label54;
        private ParameterControl parameterControl0x2C52Sub2Eq7;
        private ParameterControl parameterControl0x2C50Sub0Eq7;
        private System.Windows.Forms.Label label55;
        private ParameterControl parameterControl0x2C58Sub10Eq7;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Button buttonSelectHtlEncoder;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Panel panelOffline2C52Sub12Value;
        private System.Windows.Forms.TextBox textBox2C52Sub12;
        private double parameterValue2C52Sub12;
        private double parameterValue2C52Sub15;
        private double parameterValue2C52Sub14;
        private ParameterControl parameterControl0x2C52sub13;
        private ParameterControl parameterControl0x2C52sub14;
        private ParameterControl parameterControl0x2C52sub12;
        private ParameterControl parameterControl0x2C52Sub16;
        private ParameterControl parameterControl0x2C51sub10;
        private ParameterValueComponent parameterValueComponent0x2C52sub16;
        private ParameterValueComponent parameterValueComponent0x2C52sub12;
        private ParameterValueComponent parameterValueComponentox2C52sub14;
        private ParameterValueComponent parameterValueComponent0x2C52sub15;
        private System.Windows.Forms.Panel panel0x2C58Sub10_Eq4;
        private System.Windows.Forms.Panel panel_Eq7;
        private ParameterControl parameterControl0x2C52sub15_Eq7;
        private System.Windows.Forms.Label label56;
        private ParameterControl parameterControl0x2C58sub14_Eq7;
        private ParameterControl parameterControl0x2C58sub12_Eq7;
        private System.Windows.Forms.Label label57;
        private System.Windows.Forms.Label label58;
        private System.Windows.Forms.Label label59;
        private System.Windows.Forms.Panel panelOffline2C52Sub12Label;
        private System.Windows.Forms.Label label60;
        private System.Windows.Forms.Panel panel0x2C5ASub20Eq5;
        private ParameterControl parameterControl0x2C5ASub20Eq5;
        private ParameterControl parameterControl0x2C52Sub16Eq5;
        private ParameterControl parameterControl0x2C52Sub2Eq5;
        private ParameterControl parameterControl0x2C52Sub15Eq5;
        private ParameterControl parameterControl0x2C56Sub0Eq5;
        private ParameterControl parameterControl10;
        private ExpandablePanel expandablePanelDigitalFrequency;
        private System.Windows.Forms.Label label61;
        private ParameterControl parameterControl0x2C52Sub001;
        private ParameterControl parameterControl0x2647Sub5;
        private ParameterControl parameterControl0x2647Sub6;
        private ParameterControl parameterControl0x2647Sub4;
        private ParameterControl parameterControl0x2647Sub2;
        private ParameterControl parameterControl0x2647Sub1;
        private ParameterControl parameterControl0x2C52Sub10;
        private ParameterControl parameterControl0x2C52Sub002;
        private System.Windows.Forms.PictureBox pictureBox21;
        private System.Windows.Forms.Label label62;
        private System.Windows.Forms.Label label63;
        private System.Windows.Forms.Label label64;
        private ParameterControl parameterControl0x2648Sub7;
        private ParameterControl parameterControl0x2648Sub006;
        private ParameterControl parameterControl0x2648Sub005;
        private ParameterControl parameterControl0x2648Sub008;
        private ParameterControl parameterControl2648Sub004;
        private ParameterControl parameterControl0x2648Sub002;
        private ParameterControl parameterControl0x2648Sub001;
        private System.Windows.Forms.Label label65;
        private System.Windows.Forms.Label label66;
        private System.Windows.Forms.Label label67;
        private System.Windows.Forms.Label label68;
        private System.Windows.Forms.PictureBox pictureBox22;
        /// <summary>
        /// Initialize makes either panel8 or panel9 visible, never both, depending on whether
        /// parameter 0x2647:1 exists.
        /// </summary>
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.PictureBox pictureBox23;
        private System.Windows.Forms.Label label69;
        private IActionManager actionManager;
        private bool isShown;

        #endregion

        #region constructor
        /// <summary>
        /// Builds only the static layout. Everything that depends on a device waits for Initialize.
        /// </summary>
        public ApplicationFeedbackControl()
        {
            // Must come first, because the tooltip calls below use the buttons and tooltip
            // component that the designer code creates.
            InitializeComponent();
            toolTipBtnSelectEncoder.SetToolTip(buttonSelectEncoder, Resource.ToolTipBtnSelectEncoder);
            // The HTL encoder button gets the same tooltip component and the same resource text as
            // the standard encoder button.
            toolTipBtnSelectEncoder.SetToolTip(buttonSelectHtlEncoder, Resource.ToolTipBtnSelectEncoder);
        }
        #endregion

        /// <summary>
        /// Configures the page for one device. It runs the helper steps, calls the base
        /// initialization, looks up services, then reads feedback-related parameters and sets panel
        /// visibility and expansion from them. Later steps can override panel states set by earlier
        /// ones, so the order of the blocks decides what the user finally sees.
        /// </summary>
        public override void Initialize(IDevice device, IParameterDialogDescription description, IParameterDialogContainer container)
        {
            //get and save value of 500Bh/500Eh 10,11,10,46,61,62,64,65,66,67.68
            Parameter500BOr500E(device);
            //expand/panel panel test based on var. 500B or 500E values
            DisplayPanel();
            // This and the two helper calls before it run before base.Initialize and before the
            // service fields below are assigned in this method, so they work from the device
            // argument.
            DisplayParameter();
            // Service lookups and parameter reads follow this call, so they happen after the base
            // dialog has been initialized with the device, description and container.
            base.Initialize(device, description, container);
            this.tracing = SystemManager.GetTracing(this);
            this.indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
            this.feedbackCommissioningService = SystemManager.GetService<IFeedbackCommissioningService>();
            this.connectionManager = SystemManager.GetService<IConnectionManager>();
            // A snapshot of the state at this moment; nothing later in this method refreshes it.
            this.connectionState = this.connectionManager.GetConnectionState(device);

            // register index param  2C51:08 (Motor_n_act)
            IIndexParameter param = this.indexParameterManager.GetIndexParameter(device, 0x2C51, 8);
            // GetIndexParameter gives null when the device has no 0x2C51:8, and the LED tooltip is
            // then left unset. The tooltip text is the parameter's string form, a space and its
            // display name.
            if (param != null)
            {
                this.ledControl0x2C51Sub8.SetToolTipText($"{param} {param.DisplayName}");
            }
            // Only the handle is stored here; this method does not read 0x2825.
            driveModeSelectionParameter = this.indexParameterManager.GetIndexParameter(device, 0x2825, 0x0000);

            // Becomes true only when 0x2DDF:6 reads as a verified 3 or 4. It later decides whether
            // the SinCos/Hiperface panel starts expanded.
            bool isFeedbackBySingleTurnResolver = false;
            supportedFeedbackTypeParameter = this.indexParameterManager.GetIndexParameter(device, 0x2DDF, 6);
            // Nothing is changed when the result is null. That leaves the flag false and the
            // resolver panel state untouched in this block.
            IParameterResult pResultSupFeedbackType = this.indexParameterManager.Read(supportedFeedbackTypeParameter);
            if(pResultSupFeedbackType != null)
            {
            	// An error flag or a null value skips the whole decision, just as a null result
            	// does.
            	if(pResultSupFeedbackType.ParameterValue?.Value != null && pResultSupFeedbackType.HasError == false)
            	{
            		// Only a verified value is trusted. An unverified one collapses the resolver
            		// panel.
            		if(pResultSupFeedbackType.ParameterValue.IsVerified == true)
            		{
            			// The device value is converted to int for each comparison. For example, a
            			// verified DeviceValue of 2 expands the resolver panel and leaves the flag
            			// false.
            			if(Convert.ToInt32(pResultSupFeedbackType.ParameterValue.DeviceValue)==2) //if 0x2DDF:6=2
            			{
            				this.expandablePanelResolver.IsExpanded = true;
            			}
            			else if(Convert.ToInt32(pResultSupFeedbackType.ParameterValue.DeviceValue)==3 || Convert.ToInt32(pResultSupFeedbackType.ParameterValue.DeviceValue)==4)
            			{
            				// Values 3 and 4 collapse the resolver panel but mark the feedback so
            				// that the SinCos/Hiperface panel opens further down.
            				this.expandablePanelResolver.IsExpanded = false;
            				isFeedbackBySingleTurnResolver = true;
            			}
            			else
            			{
            				// Any other verified value, for example 7 or 8, collapses the resolver
            				// panel and leaves the flag false.
            				this.expandablePanelResolver.IsExpanded = false;
            			}
            		}
            		else
            		{
            			this.expandablePanelResolver.IsExpanded = false;
            		}
            	}
            }
            // The presence check on 0x2647:1 chooses between two alternative panels, so exactly
            // one of panel8 and panel9 ends up visible.
            if (Defines.ExistsParameter(device, new IndexId(0x2647, 1)))
            {
                this.panel8.Visible = true;
                this.panel9.Visible = false;
            }
            else
            {
                this.panel8.Visible = false;
                this.panel9.Visible = true;
            }
            // The read result goes straight to GetIdentificationStatusWord, which does the
            // decoding; this method does not inspect it.
            this.identificationStatusWordParameter = this.indexParameterManager.GetIndexParameter(device, 0x2832, 0x0000);
            IParameterResult pResultIdentificationStatusWord = this.indexParameterManager.Read(identificationStatusWordParameter);
            GetIdentificationStatusWord(pResultIdentificationStatusWord);


            // Same pattern for the drive status word 0x6041: read once here, and the result is
            // handed to GetDriveStatusWord.
            driveStatusWordParameter = this.indexParameterManager.GetIndexParameter(device, 0x6041, 0x0000);
            IParameterResult presult = this.indexParameterManager.Read(driveStatusWordParameter);
            GetDriveStatusWord(presult);
            // display Rdy translation
            this.ledControl0x2C51Sub8.LabelText = Defines.GetParameterDisplayNameAfterColon(this.Device, new IndexId(0x2C51, 8));


            // Holds the 0x2630:3 handle for the slot block below.
            IIndexParameter tmpIndexParameter = null;

            //collapse panel at startup
            this.expandablePanelResolver.IsExpanded = false;
            // The resolver panel is collapsed on the line above, whatever the 0x2DDF:6 check set.
            // The SinCos/Hiperface panel opens only when that check saw a verified 3 or 4.
            this.expandablePanelSinCosHiperface.IsExpanded = isFeedbackBySingleTurnResolver;
            // The encoder signal processing panel always starts collapsed.
            this.expandablePanelProcessingOfEncoderSignal.IsExpanded = false;

            //register 0x2630:3 slot IndexParameter to dialog
            tmpIndexParameter = this.indexParameterManager.GetIndexParameter(device, 0x2630, 0x0003);
            // A null handle means the device has no 0x2630:3. The HTL slot panel is then hidden
            // and parameter2630Sub3Value is not touched.
            if (tmpIndexParameter != null)
            {
                // The panel becomes visible before the read, so it stays visible even if the read
                // below fails.
                expandablePanelSlotAHTL.Visible = true;
                // 0x2630:3 slot value
                IParameterResult pResult = this.indexParameterManager.Read(tmpIndexParameter);
                if(pResult != null)
                {
                	// The value is stored only for a non-null result without an error flag and
                	// with a non-null value.
                	if(pResult.ParameterValue?.Value != null && pResult.HasError == false)
                	{
                		// Any conversion exception is swallowed, and the field keeps the value it
                		// held before this call.
                		try{
                			this.parameter2630Sub3Value = Convert.ToInt32(pResult.ParameterValue.Value);
                		}catch{}
                	}
                }
            }
            else
            {
                expandablePanelSlotAHTL.Visible = false;
            }

            // Reset on every Initialize, so a device without 0x2DDF:6 leaves the text empty
            // instead of holding text from an earlier device.
            this.parameter0x2DDFSub006ValueTextOfValue7 = string.Empty;
            // Fetches the same parameter as the earlier supported feedback type block, this time
            // to fill the value-7 text and drive the HTL and digital frequency panels.
            IIndexParameter indexParameterSupportedFeedbackType = this.indexParameterManager.GetIndexParameter(device, 0x2DDF, 6);
            if( indexParameterSupportedFeedbackType!=null )
            {
                // Asks the motor feedback page's static helper for the display text that 0x2DDF:6
                // gives to value 7.
                parameter0x2DDFSub006ValueTextOfValue7 = MotorFeedbackControl.GetValueText(indexParameterSupportedFeedbackType, 7);

                // This read converts ParameterValue.Value, while the earlier check converts
                // DeviceValue, and it does not look at IsVerified.
                IParameterResult pResult = this.indexParameterManager.Read(indexParameterSupportedFeedbackType);
                if(pResult != null)
                {
                	if(pResult.ParameterValue?.Value != null && pResult.HasError == false)
                	{
                		// Both panel settings sit inside the same try block. If the conversion
                		// throws, neither panel's expansion changes and parameter2DDFSub6Value
                		// keeps its old value.
                		try{
                			this.parameter2DDFSub6Value = Convert.ToInt32(pResult.ParameterValue.Value);
                			// For example, a value of 7 expands the HTL slot panel and collapses
                			// the digital frequency panel, a value of 8 does the reverse, and any
                			// other value collapses both.
                			this.expandablePanelSlotAHTL.IsExpanded = parameter2DDFSub6Value==7;
                			this.expandablePanelDigitalFrequency.IsExpanded = parameter2DDFSub6Value==8;
                		}catch{}
                	}
                }
            }

        }
    }
}
