/*
 * Sets up and adjusts a monitoring-functions parameter page, deciding which link labels, labels,
 * parameter controls and expandable panels are shown for the current device. Initialize stores the
 * device, gets the connection manager, starts a read-only monitor component and sets visibility
 * from parameter-existence and dialog-existence checks. OnShow and OnHide add and remove a
 * connection-state handler; that handler and the refresh button both re-show the loading label and
 * restart the main monitor component. HandleControlsVisibility fills label texts and then, section
 * by section, decides whether each expandable panel is expanded and whether it is visible, ending
 * with the one fieldbus panel that matches the device. The expand checks read picture boxes, while
 * the show/hide checks read parameter controls.
 */
namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.Basic.MonitoringFunctions
{
  using Lanrovel.Common.Resources;
  using global::System;
  using global::System.Collections.Generic;
  using global::System.Linq;
  using global::System.Windows.Forms;
  using Lanrovel.Engineering;
  using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
  using Lanrovel.Engineering.HelpManager.Contracts.Services;
  using Lanrovel.Engineering.Navigator.Contracts.Services;
  using Lanrovel.Engineering.Parameter.Contracts.Model;
  using Lanrovel.Engineering.Parameter.Contracts.Services;
  using Lanrovel.Gui.ParameterDialogs;
  using Lanrovel.GuiToolbox;
  using Lanrovel.Model.Device;

  /// <summary>
  /// Explorer with monitoring functions
  /// </summary>
  public partial class MonitoringFunctionsControl : ParameterDialogBase
  {
    // Initialize the Monitor Functions with some basic parameters
    public override void Initialize(IDevice device, IParameterDialogDescription description, IParameterDialogContainer container)
    {
      // The device is stored before base.Initialize runs, so myDevice is already set if anything
      // reached from the base call reads it; DisplayLabels and the fieldbus switch later read this
      // field.
      myDevice = device;

      base.Initialize(device, description, container);
      // OnShow and OnHide use this reference without a null check, so Initialize has to run before
      // the page is shown.
      this.connectionManager = Engineering.SystemManager.GetService<IConnectionManager>();
      // The read-only monitor component gets the device first and is started only afterwards. The
      // main parameterMonitorComponent is not started here; it is started by the refresh button
      // and the connection-state handler.
      this.parameterMonitorComponentReadonly.Initialize(device);
      this.parameterMonitorComponentReadonly.Start();
      this.tracing = Engineering.SystemManager.GetTracing(this);
      // Centers the loading label horizontally: for a Width of 800 and a label width of 200, Left
      // = (800 - 200) / 2 = 300. Top is fixed at 300 whatever the height. The same three steps are
      // repeated in the connection handler and the refresh click.
      this.labelLoading.Left = (Width - this.labelLoading.Width) / 2;
      this.labelLoading.Top = 300;
      this.labelLoading.Visible = true;
      // The mains-failure link depends on whether the device has this index/subindex pair.
      if (Defines.ExistsParameter(Device, new IndexId(11622, 1)))
      {
        this.linkLabelMainsfailurecontrol.Visible = true;
      }
      else
      {
        this.linkLabelMainsfailurecontrol.Visible = false;
      }

      // This check works in reverse: the analog-input link is hidden when the parameter exists and
      // shown when it does not.
      if (Defines.ExistsParameter(Device, new IndexId(9776, 10)))
      {
        this.linkLabelConfigurationofanaloginputs.Visible = false;
      }
      else
      {
        this.linkLabelConfigurationofanaloginputs.Visible = true;
      }

      // Linklabels
      this.linkLabelConfigurationofinpandout.Visible = container.ExistsDialog("PdIdInputAndOutputConfiguration");
      // Each of these links is shown only when the container has a dialog with the given id. The
      // two overload-monitoring links on the next two lines share one id, so they are always shown
      // or hidden together.
      this.linkLabelMainsVoltage.Visible = container.ExistsDialog("PdIdLineVoltageSetup");
      this.linkLabelDeviceoverloadmonitoring.Visible = container.ExistsDialog("PdIdFaultReactionConfiguration");
      this.linkLabelDeviceoverloadmonitoring1.Visible = container.ExistsDialog("PdIdFaultReactionConfiguration");
      // This runs after the parameter checks above, so the dialog lookups here and on the next
      // line set the final visibility of these two links.
      this.linkLabelMainsfailurecontrol.Visible = container.ExistsDialog("MainsFailureControl");
      this.linkLabelConfigurationofanaloginputs.Visible = container.ExistsDialog("PdIdAnalogInputSetup");
      this.linkLabelSetpointchangeover.Visible = container.ExistsDialog("PdIdSetpointSelection");
      this.linkLabelMotorprotection.Visible = container.ExistsDialog("PdIdMotorProtection");
      this.linkLabelLoadlossdetection.Visible = container.ExistsDialog("PdIdLossOfLoadDetection");
      this.linkLabelCurrentmonitoringforoverload.Visible = container.ExistsDialog("PdIdCurrentMonitoringForOverload");
      this.linkLabelBrakeenergymanagement.Visible = container.ExistsDialog("PdIdDynamicBrakeSetup");
      this.linkLabelPositioning.Visible = container.ExistsDialog("PdIdPositioningBasic");
      this.linkLabelUserInitTripSelControl.Visible = container.ExistsDialog("PdIdUserInitiatedTripSelection");
      this.linkLabelPLCConfiguration.Visible = container.ExistsDialog("PdIdPLCConfiguration");
      // All eight fieldbus links test the same dialog id, so they are all shown or all hidden
      // together; no single fieldbus is chosen here.
      this.linkLabelCANopen.Visible = container.ExistsDialog("PdIdFieldbusSetup");
      this.linkLabelEtherCAT.Visible = container.ExistsDialog("PdIdFieldbusSetup");
      this.linkLabelPOWERLINK.Visible = container.ExistsDialog("PdIdFieldbusSetup");
      this.linkLabelModbusTCP.Visible = container.ExistsDialog("PdIdFieldbusSetup");
      this.linkLabelPROFIBUS.Visible = container.ExistsDialog("PdIdFieldbusSetup");
      this.linkLabelEtherNETIP.Visible = container.ExistsDialog("PdIdFieldbusSetup");
      this.linkLabelPROFINET.Visible = container.ExistsDialog("PdIdFieldbusSetup");
      this.linkLabelModbus.Visible = container.ExistsDialog("PdIdFieldbusSetup");

      // Display of Extended current limitation
      this.label_0x2638Sub6.Visible = Defines.ExistsParameter(Device, new IndexId(9784, 6));

      // Exactly one control of this pair is made visible. The Modbus checks further down test both
      // of them, so either one can keep the Communication panel visible.
      if (Defines.ExistsParameter(Device, new IndexId(10329, 12)))
      {
        this.parameterControl_0x2859Sub12.Visible = true;
        this.parameterControl_0x2858Sub1.Visible = false;
      }
      else
      {
        this.parameterControl_0x2859Sub12.Visible = false;
        this.parameterControl_0x2858Sub1.Visible = true;
      }

      // This pair works the same way as the one above: one control is shown and the other hidden,
      // depending on whether the parameter exists. Both controls are part of the Modbus checks.
      if (Defines.ExistsParameter(Device, new IndexId(8998, 1)))
      {
        this.parameterControl_0x2326Sub1.Visible = true;
        this.parameterControl_0x2858Sub2.Visible = false;
      }
      else
      {
        this.parameterControl_0x2326Sub1.Visible = false;
        this.parameterControl_0x2858Sub2.Visible = true;
      }
    }

    #region Event Handlers

    /// <summary>
    /// Runs each time the page is shown. It subscribes to connection changes, decides whether the
    /// loading label stays, and when offline devices are selected it runs the layout pass.
    /// </summary>
    public override void OnShow()
    {
      base.OnShow();
      // This subscription is paired with the removal in OnHide, so one show/hide cycle leaves no
      // extra handler behind.
      this.connectionManager.ConnectionStateChanged += this.connectionManager_ConnectionStateChanged;
      // When parameterManager is null the whole block is skipped, so the loading label keeps its
      // current state and no offline layout pass happens.
      if (this.parameterManager != null)
      {
        // A null result hides the loading label. Any non-null result, whatever it contains, shows
        // the label.
        if (this.parameterManager.GetSubscribedParameters(this.parameterMonitorComponent) == null)
        {
          this.labelLoading.Visible = false;
        }
        else
        {
          this.labelLoading.Visible = true;
        }

        // In offline mode the loading label should not appear
        if (SystemManager.GetService<INavigator>().SelectedOfflineDevices.Count != 0)
        {
          // The flag limits the offline layout pass to the first offline show. Later shows of the
          // same control skip HandleControlsVisibility.
          if (firstcallforoffline == false)
          {
            HandleControlsVisibility();
            firstcallforoffline = true;
          }

          // In offline mode the label is hidden even when the subscription check above just made
          // it visible.
          this.labelLoading.Visible = false;
        }
      }
    }

    public override void OnHide()
    {
      base.OnHide();
      // Removes the handler added in OnShow, so connection changes no longer restart the monitor
      // while the page is hidden.
      this.connectionManager.ConnectionStateChanged -= this.connectionManager_ConnectionStateChanged;
    }

    /// <summary>
    /// Handles a connection-state change: re-shows the loading label in the same place as
    /// Initialize and restarts the main monitor component so the values are read again.
    /// </summary>
    private void connectionManager_ConnectionStateChanged(object sender, DeviceEventArgs e)
    {
      // The flag is set before Start is called, so it is already true while the restarted
      // component runs.
      this.callviaCommunicationchange = true;
      this.labelLoading.Left = (Width - this.labelLoading.Width) / 2;
      this.labelLoading.Top = 300;
      this.labelLoading.Visible = true;
      this.parameterMonitorComponent.Start();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Every read of this property creates a new refresh button and stores it in the field. The
    /// field therefore holds the button from the most recent read.
    /// </summary>
    public override IEnumerable<ToolStripItem> ToolStripItems
    {
      get
      {
        // CreateToolStripButton connects the click to toolStripButtonRefresh_Click; the button is
        // then right-aligned in the tool strip.
        this.toolStripButtonRefresh = CreateToolStripButton(Resource.ReloadParameters, Resource.ic_refresh_32x32, this.toolStripButtonRefresh_Click);
        this.toolStripButtonRefresh.Alignment = ToolStripItemAlignment.Right;

        var toolStripItems = new List<ToolStripItem> { this.toolStripButtonRefresh };

        // When we are in offline mode, the refresh button should be disabled
        if (SystemManager.GetService<INavigator>().SelectedOfflineDevices.Count != 0)
        {
          // The button is only disabled here, while offline devices are selected, and is not
          // re-enabled by this property.
          this.toolStripButtonRefresh.Enabled = false;
        }

        return toolStripItems;
      }
    }
    #endregion

    #region Event Handlers

    /// <summary>
    /// Does the same as the connection-state handler except for setting callviaCommunicationchange:
    /// it centers and shows the loading label and restarts the main monitor component.
    /// </summary>
    private void toolStripButtonRefresh_Click(object sender, EventArgs e)
    {
      // Refresh the Labels and Monitors on Monitoring Functions page
      this.labelLoading.Left = (Width - this.labelLoading.Width) / 2;
      this.labelLoading.Top = 300;
      this.labelLoading.Visible = true;
      this.parameterMonitorComponent.Start();
    }

    /// <summary>
    /// Sets the label texts from parameter display names, keeping the part before the first colon.
    /// When a parameter is missing (null from GetParameter), its label keeps its current text.
    /// </summary>
    private void DisplayLabels()
    {
      // Display the labels
      IIndexParameterManager indexParameterManager = Engineering.SystemManager.GetService<IIndexParameterManager>();
      // One list is reused for every parameter; each Split result replaces the previous one.
      List<string> test;

      // Display of Device load
      IParameter deviceloadParam = indexParameterManager.GetParameter(this.myDevice, new IndexId(0x2D40, 5));
      if (deviceloadParam != null)
      {
        // Split always returns at least one element, so test[0] is safe to read. For "Device load:
        // actual value" the label gets "Device load", and a name without a colon is used whole.
        test = deviceloadParam.DisplayName.Split(':').ToList();
        this.label_0x2D40Sub5.Text = test[0];
      }

      // Display of Ramp time internal setpoint
      IParameter setpointAccelarationParam = indexParameterManager.GetParameter(this.myDevice, new IndexId(0x2636, 10));
      if (setpointAccelarationParam != null)
      {
        test = setpointAccelarationParam.DisplayName.Split(':').ToList();
        this.label_0x2636Sub10.Text = test[0];
      }

      // Display of Ramp time deceleration
      IParameter setpointDcelerationParam = indexParameterManager.GetParameter(this.myDevice, new IndexId(0x2637, 10));
      if (setpointDcelerationParam != null)
      {
        test = setpointDcelerationParam.DisplayName.Split(':').ToList();
        this.label_0x2637Sub10.Text = test[0];
      }

      // Display of searchmotionwithencoder
      IParameter searchmotionwithencoderParam = indexParameterManager.GetParameter(this.myDevice, new IndexId(0x2641, 6));
      if (searchmotionwithencoderParam != null)
      {
        test = searchmotionwithencoderParam.DisplayName.Split(':').ToList();
      }

      // Display of Standstill detection
      IParameter standstilldetectionParam = indexParameterManager.GetParameter(this.myDevice, new IndexId(0x2641, 16));
      if (standstilldetectionParam != null)
      {
        test = standstilldetectionParam.DisplayName.Split(':').ToList();
      }

      // Display of Supply phase failure monitoring
      IParameter Supplyphasefailure_parameter = indexParameterManager.GetParameter(this.myDevice, new IndexId(0x2D49, 2));
      if (Supplyphasefailure_parameter != null)
      {
        test = Supplyphasefailure_parameter.DisplayName.Split(':').ToList();
        this.label_0x2D49Sub2.Text = test[0];
      }

      // Display of DC-bus utilization
      IParameter DCbusutilization_parameter = indexParameterManager.GetParameter(this.myDevice, new IndexId(0x2D46, 2));
      if (DCbusutilization_parameter != null)
      {
        test = DCbusutilization_parameter.DisplayName.Split(':').ToList();
        this.label_0x2D46Sub2.Text = test[0];
      }

      // Display of mains phase-failure counter
      IParameter mainsphasefailurecounter_parameter = indexParameterManager.GetParameter(this.myDevice, new IndexId(0x2D45, 1));
      if (mainsphasefailurecounter_parameter != null)
      {
        test = mainsphasefailurecounter_parameter.DisplayName.Split(':').ToList();
        this.label_0x2D45Sub1.Text = test[0];
      }

      // Display of network collapse compensation
      IParameter Network_Colapse_Compensation_parameter = indexParameterManager.GetParameter(this.myDevice, new IndexId(0x2D44, 2));
      if (Network_Colapse_Compensation_parameter != null)
      {
        test = Network_Colapse_Compensation_parameter.DisplayName.Split(':').ToList();
        this.label_0x2D44Sub2.Text = test[0];
      }

      // Display of current limitation
      IParameter Current_limit_parameter = indexParameterManager.GetParameter(this.myDevice, new IndexId(0x2C60, 0));
      // This lookup uses subindex 0, unlike the others in this method.
      if (Current_limit_parameter != null)
      {
        test = Current_limit_parameter.DisplayName.Split(':').ToList();
        this.label_0x2C60Sub0.Text = test[0];
      }

      // Display of Extended current limitation
      IParameter Extended_current_limit_parameter = indexParameterManager.GetParameter(this.myDevice, new IndexId(0x2D67, 1));
      if (Extended_current_limit_parameter != null)
      {
        test = Extended_current_limit_parameter.DisplayName.Split(':').ToList();
        this.label_0x2D67Sub1.Text = test[0];
      }

      // Display of Resistance increase motor winding
      IParameter Resistanceincreasemotorwinding_parameter = indexParameterManager.GetParameter(this.myDevice, new IndexId(0x4006, 3));
      if (Resistanceincreasemotorwinding_parameter != null)
      {
        test = Resistanceincreasemotorwinding_parameter.DisplayName.Split(':').ToList();
        this.label_0x4006Sub3.Text = test[0];
      }

      // Display of Resistance increase feed cable
      IParameter Resistanceincreasefeedcable_parameter = indexParameterManager.GetParameter(this.myDevice, new IndexId(0x4007, 3));
      if (Resistanceincreasefeedcable_parameter != null)
      {
        test = Resistanceincreasefeedcable_parameter.DisplayName.Split(':').ToList();
        this.label_0x4007Sub3.Text = test[0];
      }
    }

    /// <summary>
    /// Runs the layout pass: first the label texts, then for each section an expand check, a
    /// show/hide check and, for most sections, a per-row hide. The communication section comes last
    /// and depends on the device's fieldbus type.
    /// </summary>
    private void HandleControlsVisibility()
    {
      // The label texts are set before any visibility check, so they are in place for every
      // section.
      this.DisplayLabels();

      // "Device" are collapsed if not visible
      this.CheckandCollapseExpandablePanelDevice();

      // "Device" are hidden if not visible
      this.CheckandHideExpandablePanelDevice();

      // Device Controls row wise are hidden if not visible
      this.CheckandHideContorlsPerRowDevice();

      // "I/O and feedback" are collapsed if not visible
      this.CheckandCollapseExpandablePanelIOandMotorfeedback();

      // "I/O and feedback" are hidden if not visible
      this.CheckandHideExpandablePanelIOandMotorfeedback();

      // I/O and Motor Feedback Controls  row wise are hidden if not visible
      this.CheckandHideContorlsPerRowIOandMotorfeedback();

      // "Motor" are collapsed if not visible
      this.CheckandCollapseExpandablePanelMotor();

      // "Motor" are hidden if not visible
      this.CheckandHideExpandablePanelMotor();

      // Motor Controls  row wise are hidden if not visible
      this.CheckandHideContorlsPerRowMotor();

      // "Load" are collapsed if not visible
      this.CheckandCollapseExpandablePanelLoad();

      // "Load" are hidden if not visible
      this.CheckandHideExpandablePanelLoad();

      // Load Controls  row wise are hidden if not visible
      this.CheckandHideContorlsPerRowLoad();

      // "Brake resistor" are collapsed if not visible
      this.CheckandCollapseExpandablePanelBrakeresistor();

      // "Brake resistor" are hidden if not visible
      this.CheckandHideExpandablePanelBrakeresistor();

      // "CiA402 Profile" are collapsed if not visible
      this.CheckandCollapseExpandablePanelCiA402();

      // "CiA402 Profile" are hidden if not visible
      this.CheckandHideExpandablePanelCiA402();

      // CiA402 Profile Controls  row wise are hidden if not visible
      this.CheckandHideContorlsPerRowCiA402();

      // "Positioning" are collapsed if not visible
      this.CheckandCollapseExpandablePanelPositioning();

      // "Positioning" are hidden if not visible
      this.CheckandHideExpandablePanelPositioning();

      // Positioning Controls  row wise are hidden if not visible
      this.CheckandHideContorlsPerRowPositioning();

      // "User application (PLC)"  are collapsed if not visible
      this.CheckandCollapseExpadablePanelUserApplication_PLC();

      // "User application (PLC)"  are hidden if not visible
      this.CheckandHideExpadablePanelUserApplication_PLC();
      // This is the per-row step for the PLC section, after its expand and hide checks.
      this.CheckandHideContorlsPerRowUserApplication_PLC();
      // The fieldbus type is read once into this local, which is used only after the switch, and
      // the switch reads it again.
      FieldbusTypes typeOfFeildBus = Defines.GetFieldBusType(myDevice);
      // The Communication panel height is set to 300 for every fieldbus type, including None,
      // before any case runs.
      this.expandablePanelCommunication.Height = 300;
      switch (Defines.GetFieldBusType(this.myDevice))
      {
        // With no fieldbus, no case panel is shown here; the panel's visibility is decided after
        // the switch by the check for FieldbusTypes.None.
        case FieldbusTypes.None:
          break;
        case FieldbusTypes.CanOpen:

          // Each fieldbus case works the same way: it shows its own sub-panel at Top 65, decides
          // whether the Communication panel is expanded from picture boxes, and then whether it is
          // visible from parameter controls.
          this.panelCanOpen.Visible = true;
          this.panelCanOpen.Top = 65;
          // "Communication settings" are collapsed if not visible

          this.CheckandCollapseExpandablePanelCommunicationCanOpen();
          // "Communication settings" are hidden if not visible
          this.CheckandHideExpandablePanelCommunicationCanOpen();
          break;

        case FieldbusTypes.Modbus:

          this.panelModbus.Visible = true;
          this.panelModbus.Top = 65;
          // "Communication settings" are collapsed if not visible

          this.CheckandCollapseExpandablePanelCommunicationModbus();
          // "Communication settings" are hidden if not visible
          this.CheckandHideExpandablePanelCommunicationModbus();
          break;

        case FieldbusTypes.Profibus:

          this.panelPROFIBUS.Visible = true;
          this.panelPROFIBUS.Top = 65;
          // "Communication settings" are collapsed if not visible

          this.CheckandCollapseExpandablePanelCommunicationProfibus();
          // "Communication settings" are hidden if not visible
          this.CheckandHideExpandablePanelCommunicationProfibus();
          break;

        case FieldbusTypes.ProfiNet:

          this.panelPROFINET.Visible = true;
          this.panelPROFINET.Top = 65;
          // "Communication settings" are collapsed if not visible

          this.CheckandCollapseExpandablePanelCommunicationProfiNet();
          // "Communication settings" are hidden if not visible
          this.CheckandHideExpandablePanelCommunicationProfiNet();
          break;

        case FieldbusTypes.EtherCat:

          this.panelEtherCat.Visible = true;
          this.panelEtherCat.Top = 65;
          // "Communication settings" are collapsed if not visible

          this.CheckandCollapseExpandablePanelCommunicationEtherCat();
          // "Communication settings" are hidden if not visible
          this.CheckandHideExpandablePanelCommunicationEtherCat();
          break;

        case FieldbusTypes.EtherNetIp:

          this.panelEtherNETIP.Visible = true;
          this.panelEtherNETIP.Top = 65;
          // "Communication settings" are collapsed if not visible

          this.CheckandCollapseExpandablePanelCommunicationEtherNetIp();
          // "Communication settings" are hidden if not visible
          this.CheckandHideExpandablePanelCommunicationEtherNetIp();
          break;

        case FieldbusTypes.ModbusTcp:

          this.panelModbusTCP.Visible = true;
          this.panelModbusTCP.Top = 65;
          // "Communication settings" are collapsed if not visible

          this.CheckandCollapseExpandablePanelCommunicationModbusTcp();
          // "Communication settings" are hidden if not visible
          this.CheckandHideExpandablePanelCommunicationModbusTcp();
          break;

        case FieldbusTypes.PowerLink:

          this.panelPOWERLINK.Visible = true;
          this.panelPOWERLINK.Top = 65;
          // "Communication settings" are collapsed if not visible

          this.CheckandCollapseExpandablePanelCommunicationPowerLink();
          // "Communication settings" are hidden if not visible
          this.CheckandHideExpandablePanelCommunicationPowerLink();
          break;

        // IoLink and BacNet show no sub-panel of their own. They only run the expand and
        // visibility checks on the two controls they share with the other cases.
        case FieldbusTypes.IoLink:
          // "Communication settings" are collapsed if not visible

          this.CheckandCollapseExpandablePanelCommunicationIoLink();
          // "Communication settings" are hidden if not visible
          this.CheckandHideExpandablePanelCommunicationIoLink();
          break;

        case FieldbusTypes.BacNet:
          // "Communication settings" are collapsed if not visible

          this.CheckandCollapseExpandablePanelCommunicationBacNet();
          // "Communication settings" are hidden if not visible
          this.CheckandHideExpandablePanelCommunicationBacNet();
          break;
        // For any other fieldbus value, the Communication panel keeps its current expanded and
        // visible state; only its height has changed.
        default:
          break;
      }

      // For no fieldbus, this check alone decides whether the Communication panel is visible. Its
      // expanded state is left unchanged.
      if (typeOfFeildBus == FieldbusTypes.None)
      {
        this.CheckandHideExpandablePanelCommunicationIoLinkForFieldbusNone();
      }
    }

    /// <summary>
    /// The panel is expanded when either of the two picture boxes is visible and collapsed
    /// otherwise. In WinForms, Visible reads false when any parent control is hidden, so this
    /// result also depends on the containers' current state.
    /// </summary>
    private void CheckandCollapseExpandablePanelCommunicationIoLink()
    {
      if (this.pictureBox_0x2552Sub4.Visible || this.pictureBox_0x2552Sub3.Visible)
      {
        this.expandablePanelCommunication.IsExpanded = true;
      }
      else
      {
        this.expandablePanelCommunication.IsExpanded = false;
      }
    }

    /// <summary>
    /// The panel is shown when at least one of the two parameter controls is visible and hidden
    /// when neither is.
    /// </summary>
    private void CheckandHideExpandablePanelCommunicationIoLink()
    {
      if (this.parameterControl_0x2552Sub4.Visible || this.parameterControl_0x2552Sub3.Visible)
      {
        this.expandablePanelCommunication.Visible = true;
      }
      else
      {
        this.expandablePanelCommunication.Visible = false;
      }
    }
    /// <summary>
    /// Tests the same two controls as the IoLink version, but is called only after the switch, when
    /// the fieldbus type is None.
    /// </summary>
    private void CheckandHideExpandablePanelCommunicationIoLinkForFieldbusNone()
    {
      if (this.parameterControl_0x2552Sub4.Visible || this.parameterControl_0x2552Sub3.Visible)
      {
        this.expandablePanelCommunication.Visible = true;
      }
      else
      {
        this.expandablePanelCommunication.Visible = false;
      }
    }

    /// <summary>
    /// Uses the same two picture boxes as the IoLink expand check, so both fieldbus types expand
    /// under the same conditions.
    /// </summary>
    private void CheckandCollapseExpandablePanelCommunicationBacNet()
    {
      if (this.pictureBox_0x2552Sub4.Visible || this.pictureBox_0x2552Sub3.Visible)
      {
        this.expandablePanelCommunication.IsExpanded = true;
      }
      else
      {
        this.expandablePanelCommunication.IsExpanded = false;
      }
    }

    /// <summary>
    /// Tests the same two parameter controls as the IoLink visibility check.
    /// </summary>
    private void CheckandHideExpandablePanelCommunicationBacNet()
    {
      if (this.parameterControl_0x2552Sub4.Visible || this.parameterControl_0x2552Sub3.Visible)
      {
        this.expandablePanelCommunication.Visible = true;
      }
      else
      {
        this.expandablePanelCommunication.Visible = false;
      }
    }

    /// <summary>
    /// Adds the picture boxes of the two pairs set up in Initialize to the shared two. Because one
    /// control of each pair is visible when the parent is shown, the result then depends mostly on
    /// whether that control's picture box is visible.
    /// </summary>
    private void CheckandCollapseExpandablePanelCommunicationModbus()
    {
      if (this.pictureBox_0x2552Sub4.Visible || this.pictureBox_0x2552Sub3.Visible || this.pictureBox_0x2858Sub1.Visible
        || this.pictureBox_0x2858Sub2.Visible || this.pictureBox_0x2859Sub12.Visible || this.pictureBox_0x2326Sub1.Visible)
      {
        this.expandablePanelCommunication.IsExpanded = true;
      }
      else
      {
        this.expandablePanelCommunication.IsExpanded = false;
      }
    }

    /// <summary>
    /// Any one of six parameter controls keeps the panel visible, including both controls of each
    /// pair from Initialize. The panel is hidden only when all six read false.
    /// </summary>
    private void CheckandHideExpandablePanelCommunicationModbus()
    {
      if (this.parameterControl_0x2552Sub4.Visible || this.parameterControl_0x2552Sub3.Visible || this.parameterControl_0x2858Sub1.Visible
        || this.parameterControl_0x2858Sub2.Visible || this.parameterControl_0x2859Sub12.Visible || this.parameterControl_0x2326Sub1.Visible)
      {
        this.expandablePanelCommunication.Visible = true;
      }
      else
      {
        this.expandablePanelCommunication.Visible = false;
      }
    }

    /// <summary>
    /// Combines the shared two picture boxes with four boxes that belong only to ProfiNet. Any
    /// single one being visible expands the panel.
    /// </summary>
    private void CheckandCollapseExpandablePanelCommunicationProfiNet()
    {
      if (this.pictureBox_0x2552Sub4.Visible || this.pictureBox_0x2552Sub3.Visible || this.pictureBox_0x2859Sub1_5.Visible
        || this.pictureBox_0x2859Sub3_4.Visible || this.pictureBox_0x2859Sub4_4.Visible || this.pictureBox_0x2859Sub5_2.Visible)
      {
        this.expandablePanelCommunication.IsExpanded = true;
      }
      else
      {
        this.expandablePanelCommunication.IsExpanded = false;
      }
    }

    /// <summary>
    /// The panel stays visible if any of the six parameter controls is visible; these are the same
    /// six indices as the ProfiNet expand check.
    /// </summary>
    private void CheckandHideExpandablePanelCommunicationProfiNet()
    {
      if (this.parameterControl_0x2552Sub4.Visible || this.parameterControl_0x2552Sub3.Visible || this.parameterControl_0x2859Sub1_5.Visible
        || this.parameterControl_0x2859Sub3_4.Visible || this.parameterControl_0x2859Sub4_4.Visible || this.parameterControl_0x2859Sub5_2.Visible)
      {
        this.expandablePanelCommunication.Visible = true;
      }
      else
      {
        this.expandablePanelCommunication.Visible = false;
      }
    }

    /// <summary>
    /// EtherNet/IP checks eight picture boxes, the most of any fieldbus case; any one of them being
    /// visible expands the panel.
    /// </summary>
    private void CheckandCollapseExpandablePanelCommunicationEtherNetIp()
    {
      if (this.pictureBox_0x2552Sub4.Visible || this.pictureBox_0x2552Sub3.Visible || this.pictureBox_0x2859Sub5_1.Visible
        || this.pictureBox_0x2859Sub1_4.Visible || this.pictureBox_0x2859Sub6.Visible || this.pictureBox_0x2859Sub7_2.Visible
        || this.pictureBox_0x2859Sub3_3.Visible || this.pictureBox_0x2859Sub4_3.Visible)
      {
        this.expandablePanelCommunication.IsExpanded = true;
      }
      else
      {
        this.expandablePanelCommunication.IsExpanded = false;
      }
    }

    /// <summary>
    /// Tests the parameter controls with the same eight indices as the expand check above. The
    /// panel is hidden only when all eight read false.
    /// </summary>
    private void CheckandHideExpandablePanelCommunicationEtherNetIp()
    {
      if (this.parameterControl_0x2552Sub4.Visible || this.parameterControl_0x2552Sub3.Visible || this.parameterControl_0x2859Sub5_1.Visible
        || this.parameterControl_0x2859Sub1_4.Visible || this.parameterControl_0x2859Sub6.Visible || this.parameterControl_0x2859Sub7_2.Visible
        || this.parameterControl_0x2859Sub3_3.Visible || this.parameterControl_0x2859Sub4_3.Visible)
      {
        this.expandablePanelCommunication.Visible = true;
      }
      else
      {
        this.expandablePanelCommunication.Visible = false;
      }
    }

    /// <summary>
    /// Combines the shared two picture boxes with four that belong only to Profibus.
    /// </summary>
    private void CheckandCollapseExpandablePanelCommunicationProfibus()
    {
      if (this.pictureBox_0x2552Sub4.Visible || this.pictureBox_0x2552Sub3.Visible || this.pictureBox_0x2859Sub1_3.Visible
        || this.pictureBox_0x2859Sub2.Visible || this.pictureBox_0x2859Sub3_2.Visible || this.pictureBox_0x2859Sub4_2.Visible)
      {
        this.expandablePanelCommunication.IsExpanded = true;
      }
      else
      {
        this.expandablePanelCommunication.IsExpanded = false;
      }
    }

    /// <summary>
    /// Tests the same six indices as the Profibus expand check, reading the parameter controls
    /// instead of the picture boxes.
    /// </summary>
    private void CheckandHideExpandablePanelCommunicationProfibus()
    {
      if (this.parameterControl_0x2552Sub4.Visible || this.parameterControl_0x2552Sub3.Visible || this.parameterControl_0x2859Sub1_3.Visible
        || this.parameterControl_0x2859Sub2.Visible || this.parameterControl_0x2859Sub3_2.Visible || this.parameterControl_0x2859Sub4_2.Visible)
      {
        this.expandablePanelCommunication.Visible = true;
      }
      else
      {
        this.expandablePanelCommunication.Visible = false;
      }
    }

    /// <summary>
    /// PowerLink tests five picture boxes: the shared two and three of its own.
    /// </summary>
    private void CheckandCollapseExpandablePanelCommunicationPowerLink()
    {
      if (this.pictureBox_0x2552Sub4.Visible || this.pictureBox_0x2552Sub3.Visible || this.pictureBox_0x2859Sub1_2.Visible
        || this.pictureBox_0x2859Sub11.Visible || this.pictureBox_0x2859Sub10.Visible)
      {
        this.expandablePanelCommunication.IsExpanded = true;
      }
      else
      {
        this.expandablePanelCommunication.IsExpanded = false;
      }
    }

    /// <summary>
    /// Tests the parameter controls with the same five indices as the PowerLink expand check.
    /// </summary>
    private void CheckandHideExpandablePanelCommunicationPowerLink()
    {
      if (this.parameterControl_0x2552Sub4.Visible || this.parameterControl_0x2552Sub3.Visible || this.parameterControl_0x2859Sub1_2.Visible
        || this.parameterControl_0x2859Sub11.Visible || this.parameterControl_0x2859Sub10.Visible)
      {
        this.expandablePanelCommunication.Visible = true;
      }
      else
      {
        this.expandablePanelCommunication.Visible = false;
      }
    }

    /// <summary>
    /// Modbus TCP tests seven picture boxes: the shared two and five of its own.
    /// </summary>
    private void CheckandCollapseExpandablePanelCommunicationModbusTcp()
    {
      if (this.pictureBox_0x2552Sub4.Visible || this.pictureBox_0x2552Sub3.Visible || this.pictureBox_0x2859Sub3_1.Visible
        || this.pictureBox_0x2859Sub4_1.Visible || this.pictureBox_0x2859Sub8.Visible || this.pictureBox_0x2859Sub9.Visible || this.pictureBox_0x2859Sub7.Visible)
      {
        this.expandablePanelCommunication.IsExpanded = true;
      }
      else
      {
        this.expandablePanelCommunication.IsExpanded = false;
      }
    }

    /// <summary>
    /// Tests the same seven indices as the Modbus TCP expand check; any single visible control
    /// keeps the panel shown.
    /// </summary>
    private void CheckandHideExpandablePanelCommunicationModbusTcp()
    {
      if (this.parameterControl_0x2552Sub4.Visible || this.parameterControl_0x2552Sub3.Visible || this.parameterControl_0x2859Sub3_1.Visible
        || this.parameterControl_0x2859Sub4_1.Visible || this.parameterControl_0x2859Sub8.Visible || this.parameterControl_0x2859Sub9.Visible || this.parameterControl_0x2859Sub7.Visible)
      {
        this.expandablePanelCommunication.Visible = true;
      }
      else
      {
        this.expandablePanelCommunication.Visible = false;
      }
    }

    /// <summary>
    /// EtherCat tests six picture boxes: the shared two and four of its own. Its visibility check
    /// is called from the switch like the others.
    /// </summary>
    private void CheckandCollapseExpandablePanelCommunicationEtherCat()
    {
      if (this.pictureBox_0x2552Sub4.Visible || this.pictureBox_0x2552Sub3.Visible || this.pictureBox_0x2859Sub1.Visible
        || this.pictureBox_0x2859Sub3.Visible || this.pictureBox_0x2859Sub4.Visible || this.pictureBox_0x2859Sub5.Visible)
      {
        this.expandablePanelCommunication.IsExpanded = true;
      }
      else
      {
        this.expandablePanelCommunication.IsExpanded = false;
      }
    }
    #endregion
  }
}
