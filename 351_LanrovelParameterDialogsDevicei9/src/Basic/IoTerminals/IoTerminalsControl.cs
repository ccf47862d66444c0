/*
 * Builds the I/O terminal page for a device and keeps its graphics and controls in step with the
 * device's parameters. Initialize probes which I/O cards sit in slots 5 and 6, checks whether
 * certain extension parameters exist and checks the connection state, and from these decides which
 * of the two extension panels are visible, expanded and editable. It also fills the digital and
 * analog input labels from a ConnectionHelper. That helper is created in Initialize and used later
 * by OnShow, so Initialize must run first. Write-protection changes and parameter notifications
 * for 0x263B:1 both end in RefreshButtons, which combines the writeEnabled flag with a force flag
 * to enable the edit controls. The notification handlers swap diagram images to match the reported
 * configuration values.
 */
using System;
using System.Windows.Forms;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.ParameterDialogs.Devicei900.Basic.IoTerminals
{
    using Devicei900;
    using Engineering.ApplicationController.Contracts.Services;
    using Engineering.ConnectionManager.Contracts.Model;
    using Engineering.ConnectionManager.Contracts.Services;
    using Engineering.Parameter.Contracts.Model;
    using Engineering.Parameter.Contracts.Services;
    using Engineering.WriteAccessProtection.Contracts.Model;
    using Gui.ParameterToolbox;
    using GuiToolbox;

    /// <summary>
    /// User control for displaying the I/O terminal parameters.
    /// </summary>
    public partial class IoTerminalsControl : ParameterDialogBase
    {
        /// <summary>
        /// Fetches the index parameter service from the system manager on first access and caches
        /// it in the static field, so every instance of this control shares one service reference.
        /// </summary>
        [Dependency]
        private static IIndexParameterManager IndexParameterManager => indexParameterManager ??
            (indexParameterManager = Engineering.SystemManager.GetService<IIndexParameterManager>());

        #region Constructors & Destructor

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public IoTerminalsControl()
        {
            // The designer-created child controls must exist before Initialize assigns their Text,
            // Tag, Visible and Enabled values.
            InitializeComponent();
        }

        #endregion

        #region Public Methods

        /// <inheritdoc />
        public override void Initialize(IDevice device, IParameterDialogDescription description, IParameterDialogContainer container)
        {
            // The base class runs first so that the device, description and container are stored
            // before this page reads parameters and builds its controls.
            base.Initialize(device, description, container);

            // The main visualization is always initialized, unlike the extension visualizations
            // further down, which are initialized only when their panel is visible.
            this.devicei900VisualizationControl1.Initialize(device);

            // Both the display text and the Tag come from the same identifier. The Tags on these
            // link labels and parameter controls hold identifiers such as "PdIdQuickStop" rather
            // than display text.
            this.linkLabelMotorBrake.Text = Defines.GetDisplayName("PdIdMotorBrake");
            this.linkLabelMotorBrake.Tag = "PdIdMotorBrake";
            this.linkLabel1.Tag = "PdIdQuickStop";
            this.linkLabel2.Tag = "PdIdQuickStop";
            this.linkLabel3.Tag = "PdIdQuickStop";
            this.linkLabel4.Tag = "PdIdQuickStop";
            this.parameterControl0x2634Sub2.Tag = "PdIdMotorBrake";
            // This Tag depends on the device, so it is computed per device instead of being a
            // fixed string.
            this.parameterControl0x5020Sub30.Tag = Defines.PdIdTechnologyApplication(device);

            // --- set visibility of extended IO card tab ---
            IIndexParameter parameter2DDFSub5 = IndexParameterManager.GetIndexParameter(device, 0x2DDF, 0x5);
            IIndexParameter parameter2DDFSub6 = IndexParameterManager.GetIndexParameter(device, 0x2DDF, 0x6);

            // The slot 5 value is read only when the device defines 0x2DDF:5. Otherwise
            // parameter2DDFSub5Value keeps whatever value it held before.
            if (null != parameter2DDFSub5)
            {
                IParameterResult result = IndexParameterManager.Read(parameter2DDFSub5);
                // A null result, null value or error result skips the conversion, which leaves the
                // stored slot value unchanged.
                if (null != result && null != result.ParameterValue && null != result.ParameterValue.Value && !result.HasError)
                {
                    // Any conversion failure is swallowed, so a value that is not numeric also
                    // leaves parameter2DDFSub5Value untouched.
                    try
                    {
                        // determine the I/O card installed in slot 5
                        this.parameter2DDFSub5Value = Convert.ToInt32(result.ParameterValue.Value);
                    }
                    catch
                    {
                    }
                }
            }

            // Slot 6 goes through the same read, guard and conversion steps as slot 5, and the
            // result is stored in parameter2DDFSub6Value.
            if (null != parameter2DDFSub6)
            {
                IParameterResult result = IndexParameterManager.Read(parameter2DDFSub6);
                if (null != result && null != result.ParameterValue && null != result.ParameterValue.Value && !result.HasError)
                {
                    try
                    {
                        // determine the I/O card installed in slot 6
                        this.parameter2DDFSub6Value = Convert.ToInt32(result.ParameterValue.Value);
                    }
                    catch
                    {
                    }
                }
            }

            // show expandable panel, unless Ext. HTL/DI/AI I/O card is installed
            if (IndexParameterManager.GetIndexParameter(device, 0x5812, 1) != null || ((this.parameter2DDFSub5Value != 7) && (this.parameter2DDFSub6Value != 7)))
            {
                // The extension panel shows when 0x5812:1 exists, or when neither slot reports
                // card code 7. For example, slot 5 = 3 and slot 6 = 0 give true, so the panel is
                // shown.
                this.expandablePanel_IO_Ext.Visible = true;
            }
            else
            {
                // This branch is reached only when 0x5812:1 is absent and at least one slot
                // reports 7. For example, slot 5 = 7 with no 0x5812:1 hides the panel.
                this.expandablePanel_IO_Ext.Visible = false;
            }

            // show expandable panel, if Ext. HTL/DI/AI I/O card is installed
            IIndexParameter parameter2630Sub3 = indexParameterManager.GetIndexParameter(device, 0x2630, 3);
            // This line and the line above use the cached field rather than the property. They
            // depend on the property calls above having already filled that field.
            IIndexParameter parameter5812Sub1 = indexParameterManager.GetIndexParameter(device, 0x5812, 1);
            // The HTL panel needs 0x2630:3 to exist and 0x5812:1 to be absent. The two panel
            // conditions are independent, so both panels can be visible at once. For example, both
            // show when 0x2630:3 exists, 0x5812:1 is missing and neither slot is 7.
            if (parameter2630Sub3 != null && parameter5812Sub1 == null)
            {
                this.expandablePanel_IO_HTL_Ext.Visible = true;
            }
            else
            {
                this.expandablePanel_IO_HTL_Ext.Visible = false;
            }

            // The connection state is taken once, at initialization. The enable and tooltip
            // choices below are not recomputed here if the connection changes later.
            var state = Engineering.SystemManager.GetService<IConnectionManager>().GetConnectionState(device);
            if (state != ConnectionState.Online)
            {
                // When not online, the sub-index 1 controls of 0x263B, 0x263C and 0x263D are
                // disabled, and their panels get the Resource.OnlineOnly tooltip to explain why.
                this.toolTipOffline.SetToolTip(this.panel0x263BSub1, Resource.OnlineOnly);
                this.toolTipOffline.SetToolTip(this.panel0x263CSub1, Resource.OnlineOnly);
                this.toolTipOffline.SetToolTip(this.panel0x263DSub1, Resource.OnlineOnly);

                this.parameterControl0x263BSub1.Enabled = false;
                this.parameterControl0x263CSub1.Enabled = false;
                this.parameterControl0x263DSub1.Enabled = false;

                // The extension panel controls are touched only when that panel was made visible
                // above, so the panel's visibility has to be decided before this block.
                if (this.expandablePanel_IO_Ext.Visible)
                {
                    this.toolTipOffline.SetToolTip(this.panel0x263BSub1_IO_Ext, Resource.OnlineOnly);
                    this.toolTipOffline.SetToolTip(this.panel0x263CSub1_IO_Ext, Resource.OnlineOnly);
                    this.parameterControl0x263BSub1_IO_Ext.Enabled = false;
                    this.parameterControl0x263CSub1_IO_Ext.Enabled = false;
                }

                if (this.expandablePanel_IO_HTL_Ext.Visible)
                {
                    this.toolTipOffline.SetToolTip(this.panel1_0x263BSub1_HTLIO_Ext, Resource.OnlineOnly);
                    this.toolTipOffline.SetToolTip(this.panel1_0x263CSub1_HTLIO_Ext, Resource.OnlineOnly);
                    this.toolTipOffline.SetToolTip(this.panel2_0x263CSub1_HTLIO_Ext, Resource.OnlineOnly);
                    this.toolTipOffline.SetToolTip(this.panel3_0x263BSub1_HTLIO_Ext, Resource.OnlineOnly);
                    this.toolTipOffline.SetToolTip(this.panel3_0x263CSub1_HTLIO_Ext, Resource.OnlineOnly);
                    this.toolTipOffline.SetToolTip(this.panel_HTL0x263DSub1, Resource.OnlineOnly);

                    this.parameterControlPanel1_263B_001.Enabled = false;
                    this.parameterControlPanel1_263C_001.Enabled = false;
                    this.parameterControlPanel2_263C_001.Enabled = false;
                    this.parameterControlPanel3_263B_001.Enabled = false;
                    this.parameterControlPanel3_263C_001.Enabled = false;
                    this.parameterControlHTL0x263DSub001.Enabled = false;
                }
            }
            else
            {
                // When online, every tooltip set by toolTipOffline is removed in one call, and the
                // same sub-index 1 controls are enabled again.
                this.toolTipOffline.RemoveAll();

                this.parameterControl0x263BSub1.Enabled = true;
                this.parameterControl0x263CSub1.Enabled = true;
                this.parameterControl0x263DSub1.Enabled = true;
                if (this.expandablePanel_IO_Ext.Visible)
                {
                    this.parameterControl0x263BSub1_IO_Ext.Enabled = true;
                    this.parameterControl0x263CSub1_IO_Ext.Enabled = true;
                }
                if (this.expandablePanel_IO_HTL_Ext.Visible)
                {
                    this.parameterControlPanel1_263B_001.Enabled = true;
                    this.parameterControlPanel1_263C_001.Enabled = true;
                    this.parameterControlPanel2_263C_001.Enabled = true;
                    this.parameterControlPanel3_263B_001.Enabled = true;
                    this.parameterControlPanel3_263C_001.Enabled = true;
                }
            }

            // The helper is kept in a field because OnShow later asks it, through Di_Drain,
            // whether each digital input drives a debounce time.
            this.connectionHelper = new ConnectionHelper(device);

            // --- control panel DI1 ---
            ConnectionResult connectionResultDI1 = this.connectionHelper.GetConnection(DigitalIn.DigIn1);
            // Each input follows the same pattern. The label always gets the helper's text, and
            // the dialog button is shown only when the result asks for a dialog.
            this.parameterDialogLabelDI1.Text = connectionResultDI1.Text;
            if (connectionResultDI1.ShowDialog)
            {
                // The connection list is taken from a second GetConnection call and is stored only
                // when a dialog is offered. In the other branch the list field is not written.
                this.connectionListDI1 = this.connectionHelper.GetConnection(DigitalIn.DigIn1).Connections;
                this.buttonDI1.Visible = true;
            }
            else
            {
                this.buttonDI1.Visible = false;
            }

            // --- control panel DI2 ---
            ConnectionResult connectionResultDI2 = this.connectionHelper.GetConnection(DigitalIn.DigIn2);
            this.parameterDialogLabelDI2.Text = connectionResultDI2.Text;
            if (connectionResultDI2.ShowDialog)
            {
                this.connectionListDI2 = this.connectionHelper.GetConnection(DigitalIn.DigIn2).Connections;
                this.buttonDI2.Visible = true;
            }
            else
            {
                this.buttonDI2.Visible = false;
            }

            // --- control panel DI3 ---
            ConnectionResult connectionResultDI3 = this.connectionHelper.GetConnection(DigitalIn.DigIn3);
            this.parameterDialogLabelDI3.Text = connectionResultDI3.Text;
            if (connectionResultDI3.ShowDialog)
            {
                this.connectionListDI3 = this.connectionHelper.GetConnection(DigitalIn.DigIn3).Connections;
                this.buttonDI3.Visible = true;
            }
            else
            {
                this.buttonDI3.Visible = false;
            }

            // --- control panel DI4 ---
            ConnectionResult connectionResultDI4 = this.connectionHelper.GetConnection(DigitalIn.DigIn4);
            this.parameterDialogLabelDI4.Text = connectionResultDI4.Text;
            if (connectionResultDI4.ShowDialog)
            {
                this.connectionListDI4 = this.connectionHelper.GetConnection(DigitalIn.DigIn4).Connections;
                this.buttonDI4.Visible = true;
            }
            else
            {
                this.buttonDI4.Visible = false;
            }

            // --- control panel DI5 ---
            ConnectionResult connectionResultDI5 = this.connectionHelper.GetConnection(DigitalIn.DigIn5);
            this.parameterDialogLabelDI5.Text = connectionResultDI5.Text;
            // DI5 text is shared by the main label and the HTL panel 1 label, and its ShowDialog
            // result sets the visibility of both buttons together.
            this.parameterDialogLabelPanel1DI5.Text = connectionResultDI5.Text;
            if (connectionResultDI5.ShowDialog)
            {
                this.connectionListDI5 = this.connectionHelper.GetConnection(DigitalIn.DigIn5).Connections;
                this.buttonDI5.Visible = true;
                this.buttonPanel1DI5.Visible = true;
            }
            else
            {
                this.buttonDI5.Visible = false;
                this.buttonPanel1DI5.Visible = false;
            }

            // --- control panel DI6 ---
            ConnectionResult connectionResultDI6 = this.connectionHelper.GetConnection(DigitalIn.DigIn6);
            this.parameterDialogLabelDI6.Text = connectionResultDI6.Text;
            this.parameterDialogLabelPanel1DI6.Text = connectionResultDI6.Text;
            if (connectionResultDI6.ShowDialog)
            {
                this.connectionListDI6 = this.connectionHelper.GetConnection(DigitalIn.DigIn6).Connections;
                this.buttonDI6.Visible = true;
                this.buttonPanel1DI6.Visible = true;
            }
            else
            {
                this.buttonDI6.Visible = false;
                this.buttonPanel1DI6.Visible = false;
            }

            // --- control panel DI7 ---
            ConnectionResult connectionResultDI7 = this.connectionHelper.GetConnection(DigitalIn.DigIn7);
            this.parameterDialogLabelDI7.Text = connectionResultDI7.Text;
            this.parameterDialogLabelPanel1DI7.Text = connectionResultDI7.Text;
            // DI7, and DI8 below, appear in three places: the main panel, HTL panel 1 and HTL
            // panel 3. One connection result drives all three labels and buttons.
            this.parameterDialogLabelPanel3DI7.Text = connectionResultDI7.Text;
            if (connectionResultDI7.ShowDialog)
            {
                this.connectionListDI7 = this.connectionHelper.GetConnection(DigitalIn.DigIn7).Connections;
                this.buttonDI7.Visible = true;

                this.buttonPanel1DI7.Visible = true;
                this.buttonPanel3DI7.Visible = true;
            }
            else
            {
                this.buttonDI7.Visible = false;
                this.buttonPanel1DI7.Visible = false;
                this.buttonPanel3DI7.Visible = false;
            }

            // --- control panel DI8 ---
            ConnectionResult connectionResultDI8 = this.connectionHelper.GetConnection(DigitalIn.DigIn8);
            this.parameterDialogLabelDI8.Text = connectionResultDI8.Text;
            this.parameterDialogLabelPanel1DI8.Text = connectionResultDI8.Text;
            this.parameterDialogLabelPanel3DI8.Text = connectionResultDI8.Text;
            if (connectionResultDI8.ShowDialog)
            {
                this.connectionListDI8 = this.connectionHelper.GetConnection(DigitalIn.DigIn8).Connections;
                this.buttonDI8.Visible = true;

                this.buttonPanel1DI8.Visible = true;
                this.buttonPanel3DI8.Visible = true;
            }
            else
            {
                this.buttonDI8.Visible = false;
                this.buttonPanel1DI8.Visible = false;
                this.buttonPanel3DI8.Visible = false;
            }

            // --- control panel DI9 ---
            ConnectionResult connectionResultDI9 = this.connectionHelper.GetConnection(DigitalIn.DigIn9);
            // DI9 exists only on the main panel, so only one label and one button are set.
            this.parameterDialogLabelDI9.Text = connectionResultDI9.Text;
            if (connectionResultDI9.ShowDialog)
            {
                this.connectionListDI9 = this.connectionHelper.GetConnection(DigitalIn.DigIn9).Connections;
                this.buttonDI9.Visible = true;
            }
            else
            {
                this.buttonDI9.Visible = false;
            }

            // --- control panel AI1 ---
            ConnectionResult connectionResultAin1 = this.connectionHelper.GetConnection(AnalogIn.AIn);
            // The analog input uses the same label and button pattern, with the AnalogIn.AIn key
            // instead of a digital input.
            this.parameterDialogLabelAI1.Text = connectionResultAin1.Text;
            if (connectionResultAin1.ShowDialog)
            {
                this.connectionListAin1 = this.connectionHelper.GetConnection(AnalogIn.AIn).Connections;
                this.buttonAin1.Visible = true;
            }
            else
            {
                this.buttonAin1.Visible = false;
            }

            // --- initialize visualization controls
            if (expandablePanel_IO_Ext.Visible)
            {
                // Extension visualizations are initialized only for visible panels. OnShow and
                // OnHide check the same Visible flags, so a control that was never initialized is
                // never shown or hidden.
                this.devicei900VisualizationControl2.Initialize(device);
            }

            if (this.expandablePanel_IO_HTL_Ext.Visible)
            {
                this.devicei900VisualizationControl3.Initialize(device);
                this.devicei900VisualizationControl4.Initialize(device);
                this.devicei900VisualizationControl5.Initialize(device);
            }

            // --- set expanded status ---
            if ((this.parameter2DDFSub5Value == 7) || (this.parameter2DDFSub6Value == 7)) // expand HTL/DI/AI panel?
            {
                // Card code 7 in either slot opens the HTL panel. This only sets IsExpanded, so
                // the panel stays hidden when 0x5812:1 exists or 0x2630:3 is missing.
                this.expandablePanel_IO_HTL_Ext.IsExpanded = true;
            }
            else
            {
                this.expandablePanel_IO_HTL_Ext.IsExpanded = false;
            }

            // Card code 5 in either slot opens the extension panel. For example, slot 5 = 5 and
            // slot 6 = 7 expand both panels, but the extension panel is visible only if 0x5812:1
            // also exists.
            if ((this.parameter2DDFSub5Value == 5) || (this.parameter2DDFSub6Value == 5)) // expand Ext panel?
            {
                this.expandablePanel_IO_Ext.IsExpanded = true;
            }
            else
            {
                this.expandablePanel_IO_Ext.IsExpanded = false;
            }

            // --- set additional parameters for correct visibility of control elements for all types of devices
            IIndexParameter parameter2639Sub3 = indexParameterManager.GetIndexParameter(device, 0x2639, 3);
            // The 0x2639:3 and 0x2639:4 reads use the same guarded pattern as the slot reads. A
            // missing parameter, failed read or failed conversion leaves the stored value as it
            // was.
            if (null != parameter2639Sub3)
            {
                IParameterResult result = indexParameterManager.Read(parameter2639Sub3);
                if (null != result && null != result.ParameterValue && null != result.ParameterValue.Value && !result.HasError)
                {
                    try
                    {
                        this.parameter2639Sub3Value = Convert.ToInt32(result.ParameterValue.Value);
                    }
                    catch
                    {
                    }
                }
            }

            // Sub-index 4 is read the same way as sub-index 3 and is stored in
            // parameter2639Sub4Value.
            IIndexParameter parameter2639Sub4 = indexParameterManager.GetIndexParameter(device, 0x2639, 4);
            if (null != parameter2639Sub4)
            {
                IParameterResult result = indexParameterManager.Read(parameter2639Sub4);
                if (null != result && null != result.ParameterValue && null != result.ParameterValue.Value && !result.HasError)
                {
                    try
                    {
                        this.parameter2639Sub4Value = Convert.ToInt32(result.ParameterValue.Value);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <inheritdoc />
        public override void OnShow()
        {
            // The main visualization is shown first. Then DI1 to DI4 get their debounce picture
            // and control visibility, using the connectionHelper built in Initialize.
            this.devicei900VisualizationControl1.OnShow();
            // The first argument is the digital input number that is passed to
            // connectionHelper.Di_Drain.
            this.SetDebounceTimeAndParameterControlVisibility(1, this.parameterControl_2633_001, this.pbDi1DebounceTime);
            this.SetDebounceTimeAndParameterControlVisibility(2, this.parameterControl_2633_002, this.pbDi2DebounceTime);
            this.SetDebounceTimeAndParameterControlVisibility(3, this.parameterControl_2633_003, this.pbDi3DebounceTime);
            this.SetDebounceTimeAndParameterControlVisibility(4, this.parameterControl_2633_004, this.pbDi4DebounceTime);

            if (this.expandablePanel_IO_Ext.Visible)
            {
                // Extension visualizations are shown only under the same Visible checks used when
                // they were initialized.
                this.devicei900VisualizationControl2.OnShow();
            }

            if (this.expandablePanel_IO_HTL_Ext.Visible)
            {
                this.devicei900VisualizationControl3.OnShow();
                this.devicei900VisualizationControl4.OnShow();
                this.devicei900VisualizationControl5.OnShow();
            }

            // DI5 to DI8 on HTL panel 1 are updated whether or not the HTL panel is visible,
            // because this helper only swaps an image and toggles one control.
            this.SetDebounceTimeAndParameterControlVisibility(5, this.parameterControlHTL_2633_005, this.pbDi5HTLPanel1DebounceTime);
            this.SetDebounceTimeAndParameterControlVisibility(6, this.parameterControlHTL_2633_006, this.pbDi6HTLPanel1DebounceTime);
            this.SetDebounceTimeAndParameterControlVisibility(7, this.parameterControlHTL_2633_007, this.pbDi7HTLPanel1DebounceTime);
            this.SetDebounceTimeAndParameterControlVisibility(8, this.parameterControlHTL_2633_008, this.pbDi8HTLPanel1DebounceTime);

            // Inputs 7 and 8 are evaluated a second time for the copies on HTL panel 3, so both
            // panels show the same debounce state.
            this.SetDebounceTimeAndParameterControlVisibility(7, this.parameterControlPanel3_2633_007, this.pbDi7HTLPanel3DebounceTime);
            this.SetDebounceTimeAndParameterControlVisibility(8, this.parameterControlPanel3_2633_008, this.pbDi8HTLPanel3DebounceTime);

            // The base OnShow runs last, after all child visualizations have been notified.
            base.OnShow();
        }

        /// <inheritdoc />
        public override void OnHide()
        {
            // Hiding mirrors OnShow. The main visualization is always hidden, and the extension
            // visualizations are hidden only when their panel is visible.
            this.devicei900VisualizationControl1.OnHide();

            if (this.expandablePanel_IO_Ext.Visible)
            {
                this.devicei900VisualizationControl2.OnHide();
            }

            if (this.expandablePanel_IO_HTL_Ext.Visible)
            {
                this.devicei900VisualizationControl3.OnHide();
                this.devicei900VisualizationControl4.OnHide();
                this.devicei900VisualizationControl5.OnHide();
            }

            base.OnHide();
        }

        /// <inheritdoc />
        public override void OnUpdateWriteProtectionState()
        {
            // The base class updates its own state first. This override then works out whether
            // this page's custom controls may be edited.
            base.OnUpdateWriteProtectionState();

            // --- check permanent write protection
            bool permanentWriteProtection = Engineering.SystemManager.GetService<IApplicationController>()?.IsSwitchSet(ApplicationSwitches.PermanentWriteProtection) ?? false;

            // --- evaluate write protection and permanent write protection
            this.writeEnabled = this.ParameterDialogContainer.WriteProtectionState == WriteProtectionState.Unlocked && !permanentWriteProtection;

            // Changing writeEnabled has no effect until RefreshButtons copies it onto the
            // controls.
            this.RefreshButtons();
        }

        /// <summary>
        /// Applies writeEnabled to the invert-bit controls and the input dialog buttons. It is
        /// called after write-protection changes and after each 0x263B:1 notification.
        /// </summary>
        private void RefreshButtons()
        {
            // --- Parameter controls in panel 'Inputs'
            this.invertBitControl_2632_001.Enabled = this.writeEnabled;
            this.invertBitControl_2632_002.Enabled = this.writeEnabled;
            this.invertBitControl_2632_003.Enabled = this.writeEnabled;
            this.invertBitControl_2632_004.Enabled = this.writeEnabled;
            this.invertBitControl_2632_005.Enabled = this.writeEnabled;
            this.invertBitControl_2632_006.Enabled = this.writeEnabled;
            this.invertBitControl_2632_007.Enabled = this.writeEnabled;
            this.invertBitControl_2632_008.Enabled = this.writeEnabled;
            this.invertBitControl_2632_009.Enabled = this.writeEnabled;
            this.invertBitControl_2635_002.Enabled = this.writeEnabled;
            this.invertBitControl_2635_003.Enabled = this.writeEnabled;
            this.invertBitControl_2635_004.Enabled = this.writeEnabled;
            this.invertBitControl_2635_005.Enabled = this.writeEnabled;
            this.invertBitControl_2635_006.Enabled = this.writeEnabled;
            this.invertBitControl_2635_007.Enabled = this.writeEnabled;

            // Toggle controls also need a force flag. The 0x263B toggles need
            // parameterControl0x263BEnabled, which the 0x263B:1 handler sets to true only when the
            // reported value is 1.
            this.toggleTrueFalseParameterControl0x263BSub2.Enabled = this.writeEnabled && this.parameterControl0x263BEnabled;
            this.toggleTrueFalseParameterControl0x263BSub3.Enabled = this.writeEnabled && this.parameterControl0x263BEnabled;
            this.toggleTrueFalseParameterControl0x263BSub4.Enabled = this.writeEnabled && this.parameterControl0x263BEnabled;
            this.toggleTrueFalseParameterControl0x263BSub5.Enabled = this.writeEnabled && this.parameterControl0x263BEnabled;
            this.toggleTrueFalseParameterControl0x263BSub6.Enabled = this.writeEnabled && this.parameterControl0x263BEnabled;
            this.toggleTrueFalseParameterControl0x263BSub7.Enabled = this.writeEnabled && this.parameterControl0x263BEnabled;
            this.toggleTrueFalseParameterControl0x263BSub8.Enabled = this.writeEnabled && this.parameterControl0x263BEnabled;
            this.toggleTrueFalseParameterControl0x263BSub9.Enabled = this.writeEnabled && this.parameterControl0x263BEnabled;
            this.toggleTrueFalseParameterControl0x263BSub10.Enabled = this.writeEnabled && this.parameterControl0x263BEnabled;
            this.toggleTrueFalseParameterControl0x263CSub2.Enabled = this.writeEnabled && this.parameterControl0x263CEnabled;
            this.toggleTrueFalseParameterControl0x263CSub3.Enabled = this.writeEnabled && this.parameterControl0x263CEnabled;
            this.toggleTrueFalseParameterControl0x263CSub4.Enabled = this.writeEnabled && this.parameterControl0x263CEnabled;
            this.toggleTrueFalseParameterControl0x263CSub5.Enabled = this.writeEnabled && this.parameterControl0x263CEnabled;
            this.toggleTrueFalseParameterControl0x263CSub6.Enabled = this.writeEnabled && this.parameterControl0x263CEnabled;
            this.toggleTrueFalseParameterControl0x263CSub7.Enabled = this.writeEnabled && this.parameterControl0x263CEnabled;

            // The HTL panel copies of the 0x263B toggles use the same two flags as the main panel
            // toggles, so all copies switch on and off together.
            this.toggleTrueFalseParameterControlPanel1_HTL0x263BSub6.Enabled = this.writeEnabled && this.parameterControl0x263BEnabled;
            this.toggleTrueFalseParameterControlPanel1_HTL0x263BSub7.Enabled = this.writeEnabled && this.parameterControl0x263BEnabled;
            this.toggleTrueFalseParameterControlPanel1_HTL0x263BSub8.Enabled = this.writeEnabled && this.parameterControl0x263BEnabled;
            this.toggleTrueFalseParameterControlPanel1_HTL0x263BSub9.Enabled = this.writeEnabled && this.parameterControl0x263BEnabled;

            this.toggleTrueFalseParameterControlPanel3_HTL0x263BSub8.Enabled = this.writeEnabled && this.parameterControl0x263BEnabled;
            this.toggleTrueFalseParameterControlPanel3_HTL0x263BSub9.Enabled = this.writeEnabled && this.parameterControl0x263BEnabled;

            // The 0x263C toggles on HTL panels 1 to 3 depend on parameterControl0x263CEnabled as
            // well as writeEnabled.
            this.toggleTrueFalseParameterControlPanel1_HTL0x263CSub3.Enabled = this.writeEnabled && this.parameterControl0x263CEnabled;
            this.toggleTrueFalseParameterControlPanel1_HTL0x263CSub4.Enabled = this.writeEnabled && this.parameterControl0x263CEnabled;
            this.toggleTrueFalseParameterControlPanel2_HTL0x263CSub3.Enabled = this.writeEnabled && this.parameterControl0x263CEnabled;
            this.toggleTrueFalseParameterControlPanel2_HTL0x263CSub4.Enabled = this.writeEnabled && this.parameterControl0x263CEnabled;
            this.toggleTrueFalseParameterControlPanel3_HTL0x263CSub3.Enabled = this.writeEnabled && this.parameterControl0x263CEnabled;
            this.toggleTrueFalseParameterControlPanel3_HTL0x263CSub4.Enabled = this.writeEnabled && this.parameterControl0x263CEnabled;

            // --- Button controls in panel 'Inputs'
            this.buttonAin1.Enabled = this.writeEnabled;
            // The dialog buttons for AI1 and DI1 to DI9 follow writeEnabled alone. Their Visible
            // state was already decided in Initialize.
            this.buttonDI1.Enabled = this.writeEnabled;
            this.buttonDI2.Enabled = this.writeEnabled;
            this.buttonDI3.Enabled = this.writeEnabled;
            this.buttonDI4.Enabled = this.writeEnabled;
            this.buttonDI5.Enabled = this.writeEnabled;
            this.buttonDI6.Enabled = this.writeEnabled;
            this.buttonDI7.Enabled = this.writeEnabled;
            this.buttonDI8.Enabled = this.writeEnabled;
            this.buttonDI9.Enabled = this.writeEnabled;
        }

        #endregion

        /// <summary>
        /// Shows the debounce picture and its parameter control for digital input x when
        /// connectionHelper.Di_Drain(x) is true. Otherwise it shows the no-function picture and
        /// hides the control.
        /// </summary>
        private void SetDebounceTimeAndParameterControlVisibility(int x, ParameterControl control, PictureBox pb)
        {
            // connectionHelper is assigned in Initialize, so this method depends on Initialize
            // having run before OnShow.
            if (this.connectionHelper.Di_Drain(x))
            {
                pb.Image = Resource.fb_debounce_time_70x40;
                control.Visible = true; // show debounce time
            }
            else
            {
                pb.Image = Resource.fb_no_function_70x40;
                control.Visible = false; // hide debounce time
            }
        }

        /// <summary>
        /// Handles value notifications for 0x263B:1, the digital input force configuration. It
        /// swaps the DI diagrams and sets the 0x263B force flag, then refreshes the controls.
        /// </summary>
        private void parameterValueComponent0x263BSub1_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // A notification with any null link in the chain is ignored, so the images and flags
            // keep their previous state.
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            // Values that are not yet verified are ignored, so only confirmed device values change
            // the diagrams and the force flag.
            if (!e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            // The value is converted to an integer, and only 0 and 1 get their own branch below.
            int x = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);
            // Value 0 sets the no-force diagrams on the main, extension and HTL pictures and
            // clears the force flag. The 0x263B toggles are then disabled even when writeEnabled
            // is true.
            if (x == 0) // configuration DI: no force?
            {
                this.pictureBox7.Image = Resource.IO_configuration_DI___no_force_50x225_1;
                this.parameterControl0x263BEnabled = false;

                // --- set black 0x2632
                this.pictureBoxDI_IO_Ext.Image = Resource.IO_ext__configuration_DI___no_force_50x275;

                // --- set black 0x263B:4
                this.pictureBox1HTL_IO_4DI_Ext.Image = Resource.HTL_IO_4DI___no_force_50x210_png;
                this.pictureBox2HTL_IO_4DI_Ext.Image = Resource.HTL_IO_2DI___no_force_50x110;
            }
            else if (x == 1) // configuration DI: force?
            {
                // Value 1 sets the force flag and the force diagrams. For example, with
                // writeEnabled true, RefreshButtons then enables every 0x263B toggle.
                this.parameterControl0x263BEnabled = true;
                this.pictureBox7.Image = Resource.IO_configuration_DI___force_50x225_1;

                // --- set white 0x2632
                this.pictureBoxDI_IO_Ext.Image = Resource.IO_ext__configuration_DI___force_50x275;

                // --- set white 0x263B:4
                this.pictureBox1HTL_IO_4DI_Ext.Image = Resource.HTL_IO_4DI___force_50x210_png;
                this.pictureBox2HTL_IO_4DI_Ext.Image = Resource.HTL_IO_2DI___force_50x110;
            }
            else
            {
                // Any other value hides the two HTL pictures and leaves pictureBox7,
                // pictureBoxDI_IO_Ext and the force flag as they were.
                this.pictureBox1HTL_IO_4DI_Ext.Visible = false;
                this.pictureBox2HTL_IO_4DI_Ext.Visible = false;
            }

            // RefreshButtons is called on every accepted value, because the force flag may have
            // changed.
            this.RefreshButtons();
        }

        /// <summary>
        /// Handles value notifications for 0x263D:1, the analog input force configuration. It
        /// updates two diagrams and whether 0x263D:2 can be edited.
        /// </summary>
        private void parameterValueComponent0x263DSub1_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // The guards match those of the 0x263B handler: null, error and unverified results
            // leave the display unchanged.
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            if (!e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            int x = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);
            if (x == 0) // configuration AI: no force mono?
            {
                this.pictureBox9.Image = Resource.IO_configuration_AI___no_force_75x100;
                // Editing of 0x263D:2 is switched directly through AllowEdit here, not through
                // RefreshButtons and writeEnabled.
                this.parameterControl0x263DSub2.AllowEdit = false;

                this.pictureBox5.Image = Resource.AI2_no_force_50x60;
            }
            else if (x == 1) // configuration AI: force mono?
            {
                this.pictureBox9.Image = Resource.IO_configuration_AI___force_75x100;
                this.parameterControl0x263DSub2.AllowEdit = true;

                this.pictureBox5.Image = Resource.AI2_force_50x60;
            }
            else
            {
                // For any value other than 0 or 1, only pictureBox5 is hidden. pictureBox9 and the
                // AllowEdit state of 0x263D:2 stay as they were.
                this.pictureBox5.Visible = false;
            }
        }

        /// <summary>
        /// Handles value notifications for 0x2636:1 and picks the analog input configuration
        /// diagram, the percent range diagram and the conversion icon.
        /// </summary>
        private void parameterValueComponent0x2636Sub1_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // Uses the same guards as the other handlers, so only verified, error-free values get
            // past this point.
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            if (!e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            int x = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);
            // Codes 0, 3, 4 and 5 each map to one diagram pair. Codes 1, 2 and any others fall
            // through to default.
            switch (x)
            {
                case 0: // AI configuration: x[%] 0...10 V, Ai x[%]: 0...100%
                    this.pictureBox6.Image = Resource.Configuration_0_AIx_0__10V_200x200;
                    this.pictureBox6.Visible = true;

                    this.pictureBox10.Image = Resource.Configuration_0_100__200x200;
                    this.pictureBox10.Visible = true;

                    // Both voltage configurations, codes 0 and 3, use the voltage conversion icon.
                    // Only their range diagrams differ.
                    this.pictureBox4.Image = Resource.Convert_V_to___70x40;
                    break;
                case 3: // AI configuration: x[%] -10...+10 V, Ai x[%]: -100...+100%
                    this.pictureBox6.Image = Resource.Configuration_3_AIx__10__10V_200x200;
                    this.pictureBox6.Visible = true;

                    this.pictureBox10.Image = Resource.Configuration__100_100__200x200;
                    this.pictureBox10.Visible = true;

                    this.pictureBox4.Image = Resource.Convert_V_to___70x40;
                    break;
                case 4: // AI configuration: x[%] 4...20 mA, Ai x[%]: 0...100%
                    this.pictureBox6.Image = Resource.Configuration_4_AIx_4__20mA_200x200;
                    this.pictureBox6.Visible = true;

                    this.pictureBox10.Image = Resource.Configuration_0_100__200x200;
                    this.pictureBox10.Visible = true;

                    // Both current configurations, codes 4 and 5, use the current conversion icon
                    // and the same 0 to 100% range diagram.
                    this.pictureBox4.Image = Resource.Convert_A_to___70x40;
                    break;
                case 5: // AI configuration: x[%] 0...20 mA, Ai x[%]: 0...100%
                    this.pictureBox6.Image = Resource.Configuration_5_AIx_0__20mA_200x200;
                    this.pictureBox6.Visible = true;

                    this.pictureBox10.Image = Resource.Configuration_0_100__200x200;
                    this.pictureBox10.Visible = true;

                    this.pictureBox4.Image = Resource.Convert_A_to___70x40;
                    break;
                // For an unlisted code the two configuration diagrams are hidden. The cases above
                // make them visible again when a listed code arrives.
                default:
                    // hide graphics if invalid configuration
                    this.pictureBox6.Visible = false;
                    this.pictureBox10.Visible = false;
                    // The conversion icon stays visible but switches to the neutral image, so
                    // pictureBox4 keeps showing something for every code.
                    this.pictureBox4.Image = Resource.Convert_to___70x40;
                    break;
            }
        }
    }
}
