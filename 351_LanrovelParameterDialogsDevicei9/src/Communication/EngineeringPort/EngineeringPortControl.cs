/*
 * Shows the device's 0x2450:0 parameter, lets the user write commands to it, and shows related
 * 0x2451 and 0x2452 values. Initialize resolves the parameter, connection and action services. It
 * captions the three command buttons and three status labels with value names of 0x2450:0, and
 * hides any entry whose name lookup returns "???". RefreshControls enables the buttons only when
 * the device is online, the action manager is idle and write protection is unlocked; it reruns on
 * execution-level, connection-state and write-protection changes. Value notifications for 0x2450:0
 * drive the three LEDs, and those for 0x2451:4 lock or unlock editing of 0x2451:1 to 0x2451:3.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;

namespace Lanrovel.ParameterDialogs.Devicei900.Communication.EngineeringPort
{
  /// <summary>
  /// Parameter dialog control specially for the 0x2450:0 parameter.
  /// </summary>
  public class EngineeringPortControl : ParameterDialogBase
  {
    #region Fields

    /// <summary>
    /// The index parameter manager
    /// </summary>
    private IIndexParameterManager indexParameterManager;

    /// <summary>
    /// the connection manager
    /// </summary>
    private IConnectionManager connectionManager;

    /// <summary>
    /// The connection state
    /// </summary>
    private ConnectionState connectionState;

    /// <summary>
    /// The action manager
    /// </summary>
    private IActionManager actionManager;

    /// <summary>
    /// Flag for usage of ToolTips
    /// </summary>
    private bool tooltipShown;

    /// <summary>
    /// Designer container that owns the value components and tooltips; Dispose disposes it.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private Lanrovel.ParameterDialogs.Devicei900.Common.Devicei900VisualizationControl devicei900VisualizationControl;
    private System.Windows.Forms.Label label5;
    private Lanrovel.Gui.ParameterToolbox.LedControl ledControlError;
    private System.Windows.Forms.Label label4;
    private Lanrovel.Gui.ParameterToolbox.LedControl ledControlCanceled;
    private System.Windows.Forms.Label label2;
    private Lanrovel.Gui.ParameterToolbox.LedControl ledControlInProgress;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.PictureBox pictureBoxRJ45;
    private System.Windows.Forms.Button buttonAbort;
    private System.Windows.Forms.Button buttonRestartDefaultValues;
    private System.Windows.Forms.Button buttonRestartCurrentValues;
    private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2452Sub5;
    private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2452Sub3;
    private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2451Sub3;
    private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2452Sub2;
    private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2451Sub2;
    private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2452Sub1;
    private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2451Sub1;
    private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2451Sub4;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label6;
    /// <summary>
    /// Raises ParameterResultNotified for 0x2450:0, which sets the three LEDs.
    /// </summary>
    private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x2450Sub0;
    private System.Windows.Forms.ToolTip toolTip1;
    /// <summary>
    /// Raises ParameterResultNotified for 0x2451:4, which decides whether 0x2451:1 to 0x2451:3 are
    /// editable.
    /// </summary>
    private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x2451Sub4;
    /// <summary>
    /// Each button sits in its own panel, and the mouse handlers are attached to the panels,
    /// because a disabled button raises no mouse events of its own.
    /// </summary>
    private System.Windows.Forms.Panel panelbuttonRestartCurrentValues;
    private System.Windows.Forms.Panel panelbuttonRestartDefaultValues;
    private System.Windows.Forms.Panel panelbuttonAbort;
    /// <summary>
    /// Shown by hand from panelbutton_MouseMove, separate from toolTip1, to explain why the buttons
    /// are disabled while offline.
    /// </summary>
    private System.Windows.Forms.ToolTip toolTipForDisabledButtons;

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="EngineeringPortControl" /> class.
    /// </summary>
    public EngineeringPortControl()
    {

      // Creates the child controls; Initialize must run afterwards because it writes their
      // captions and visibility.
      this.InitializeComponent();
    }

    #endregion

    /// <summary>
    /// Inits the device.
    /// </summary>
    /// <param name="device">The device.</param>
    /// <param name="description">The description.</param>
    /// <param name="container">The container.</param>
    public override void Initialize(IDevice device, IParameterDialogDescription description, IParameterDialogContainer container)
    {
      base.Initialize(device, description, container);
      this.indexParameterManager = SystemManager.GetService<IIndexParameterManager>();

      this.devicei900VisualizationControl.Initialize(device);

      this.connectionManager = SystemManager.GetService<IConnectionManager>();
      // Cached snapshot read by RefreshControls and panelbutton_MouseMove; OnShow and the
      // connection event replace it.
      this.connectionState = this.connectionManager.GetConnectionState(device);

      // Stays subscribed for the control's whole lifetime and is removed only in Dispose, unlike
      // the connection event, which is tied to show and hide.
      this.ActionManager.ExecutionLevelChanged += this.ActionManager_ExecutionLevelChanged;

      // The LED tooltips name the parameter and the value that lights each LED, for example
      // "(name) = 10" for the in-progress LED.
      IParameter parameter = this.indexParameterManager.GetParameter(device, new IndexId(0x2450, 0));
      if (parameter != null)
      {
        this.ledControlInProgress.SetToolTipText(string.Format("({0}) = {1}", parameter.FullName, 10));
        this.ledControlCanceled.SetToolTipText(string.Format("({0}) = {1}", parameter.FullName, 11));
        this.ledControlError.SetToolTipText(string.Format("({0}) = {1}", parameter.FullName, 12));
      }

      // The names of values 1, 2 and 5 become the button captions; a result of "???" is treated as
      // having no name, and the whole panel, button included, is hidden.
      this.buttonRestartCurrentValues.Text = Defines.GetParameterValueName(device, new IndexId(0x2450, 0), 1);

      if (this.buttonRestartCurrentValues.Text == "???")
      {
        this.panelbuttonRestartCurrentValues.Visible = false;
      }

      this.buttonRestartDefaultValues.Text = Defines.GetParameterValueName(device, new IndexId(0x2450, 0), 2);

      if (this.buttonRestartDefaultValues.Text == "???")
      {
        this.panelbuttonRestartDefaultValues.Visible = false;
      }

      this.buttonAbort.Text = Defines.GetParameterValueName(device, new IndexId(0x2450, 0), 5);

      if (this.buttonAbort.Text == "???")
      {
        this.panelbuttonAbort.Visible = false;
      }

      // Values 10, 11 and 12 caption the LED labels; a "???" result hides both the label and its
      // LED, matching the cases handled in the 0x2450:0 notification.
      this.label2.Text = Defines.GetParameterValueName(device, new IndexId(0x2450, 0), 10);

      if (this.label2.Text == "???")
      {
        this.ledControlInProgress.Visible = false;
        this.label2.Visible = false;
      }

      this.label4.Text = Defines.GetParameterValueName(device, new IndexId(0x2450, 0), 11);

      if (this.label4.Text == "???")
      {
        this.ledControlCanceled.Visible = false;
        this.label4.Visible = false;
      }

      this.label5.Text = Defines.GetParameterValueName(device, new IndexId(0x2450, 0), 12);

      if (this.label5.Text == "???")
      {
        this.ledControlError.Visible = false;
        this.label5.Visible = false;
      }
    }

    /// <summary>
    /// Handles the ExecutionLevelChanged event of the ActionManager control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="ActionManagerEventArgs"/> instance containing the event data.</param>
    private void ActionManager_ExecutionLevelChanged(object sender, ActionManagerEventArgs e)
    {
      // Re-evaluates the idle condition, so the buttons are disabled while any action runs.
      this.RefreshControls();
    }

    /// <summary>
    /// Is executed when this control appears.
    /// </summary>
    public override void OnShow()
    {
      // While hidden, no connection events are received, so the cached state may be stale and is
      // reread before refreshing.
      this.devicei900VisualizationControl.OnShow();
      base.OnShow();
      this.connectionState = this.connectionManager.GetConnectionState(this.Device);
      this.RefreshControls();
      // Subscribed after the refresh and removed again in OnHide; every show must be paired with a
      // hide, or handlers pile up.
      this.connectionManager.ConnectionStateChanged += this.connectionManager_ConnectionStateChanged;
    }

    /// <summary>
    /// Is executed when this control is hiding
    /// </summary>
    public override void OnHide()
    {
      this.devicei900VisualizationControl.OnHide();
      base.OnHide();
      this.connectionManager.ConnectionStateChanged -= this.connectionManager_ConnectionStateChanged;
    }

    /// <summary>
    /// Handles the ConnectionStateChanged event of the connectionManager control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="DeviceEventArgs" /> instance containing the event data.</param>
    private void connectionManager_ConnectionStateChanged(object sender, DeviceEventArgs e)
    {
      // The event arguments are not inspected; the state for this control's device is reread
      // whichever device changed.
      this.connectionState = this.connectionManager.GetConnectionState(this.Device);
      this.RefreshControls();
    }

    /// <summary>
    /// Called when change of write protection state was detectet.
    /// </summary>
    public override void OnUpdateWriteProtectionState()
    {
      // Includes the write-protection state in the button enablement.
      base.OnUpdateWriteProtectionState();
      this.RefreshControls();
    }

    /// <summary>
    /// Gets the services.
    /// </summary>
    /// <value>
    /// The services.
    /// </value>
    private IActionManager ActionManager
    {
      // Resolves the service on first access and caches it; later accesses return the cached
      // instance.
      get { return this.actionManager ?? (this.actionManager = SystemManager.GetService<IActionManager>()); }
    }

    /// <summary>
    /// Refreshes the controls.
    /// </summary>
    private void RefreshControls()
    {
      // All three conditions must hold. For example, online and unlocked but with an action
      // running disables all three buttons. Visibility set in Initialize is separate, so a hidden
      // button stays hidden either way.
      if (this.connectionState == ConnectionState.Online && this.ActionManager.ExecutionLevel.Equals(ActionManagerExecutionLevel.Idle) && this.ParameterDialogContainer.WriteProtectionState == WriteProtectionState.Unlocked)
      {
        this.buttonRestartCurrentValues.Enabled = true;
        this.buttonRestartDefaultValues.Enabled = true;
        this.buttonAbort.Enabled = true;
      }
      else
      {
        this.buttonRestartCurrentValues.Enabled = false;
        this.buttonRestartDefaultValues.Enabled = false;
        this.buttonAbort.Enabled = false;
      }
    }

    /// <summary>
    /// Handles the ParameterResultNotified event of the ParameterValueComponent0x2451Sub4 control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="ParameterResultEventArgs"/> instance containing the event data.</param>
    private void parameterValueComponent0x2451Sub4_ParameterResultNotified(object sender, ParameterResultEventArgs e)
    {
      // Allow edit as specified in ParameterControl0x2451Subx properties.
      this.parameterControl0x2451Sub1.AllowEdit = true;
      // Editing is granted first on every notification, so a value that changes from 1 to anything
      // else unlocks the fields again.
      this.parameterControl0x2451Sub2.AllowEdit = true;
      this.parameterControl0x2451Sub3.AllowEdit = true;

      // Missing results leave the fields editable, since they were just unlocked above.
      if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
      {
        // Nothing to do with empty value or error.
        return;
      }

      if (e.ParameterResult.HasError)
      {
        // Error reading the parameter value, so nothing to do.
        return;
      }

      // Only a verified device value of exactly 1 locks the three fields; an unverified value
      // leaves them editable.
      if (e.ParameterResult.ParameterValue.IsVerified && Convert.ToInt32(e.ParameterResult.ParameterValue.DeviceValue) == 1)
      {
        // 0x2451:4 is set.
        // Do not allow to change these parameters.
        this.parameterControl0x2451Sub1.AllowEdit = false;
        this.parameterControl0x2451Sub2.AllowEdit = false;
        this.parameterControl0x2451Sub3.AllowEdit = false;
      }
    }

    /// <summary>
    /// Handles the ParameterResultNotified event of the ParameterValueComponent0x2450Sub0 control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="ParameterResultEventArgs"/> instance containing the event data.</param>
    private void parameterValueComponent0x2450Sub0_ParameterResultNotified(object sender, ParameterResultEventArgs e)
    {
      // With no value, all LEDs go dark; the background colour is not touched in this branch.
      if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
      {
        // Nothing to do with empty value or error.
        this.ledControlInProgress.LedState = false;
        this.ledControlCanceled.LedState = false;
        this.ledControlError.LedState = false;
        return;
      }

      // A read error turns the LEDs off and paints their backgrounds red; the next successful
      // result resets the backgrounds to the normal control colour.
      if (e.ParameterResult.HasError)
      {
        // Error reading the parameter value, so nothing to do.
        // Paint the LEDs red
        this.ledControlInProgress.LedState = false;
        this.ledControlInProgress.BackColor = Color.Red;

        this.ledControlCanceled.LedState = false;
        this.ledControlCanceled.BackColor = Color.Red;

        this.ledControlError.LedState = false;
        this.ledControlError.BackColor = Color.Red;

        return;
      }

      // -1 marks an unverified value and falls to the default case, so all LEDs go dark.
      int value = -1;
      if (e.ParameterResult.ParameterValue.IsVerified)
      {
        value = Convert.ToInt32(e.ParameterResult.ParameterValue.DeviceValue);
      }

      this.ledControlInProgress.BackColor = SystemColors.Control;
      this.ledControlCanceled.BackColor = SystemColors.Control;
      this.ledControlError.BackColor = SystemColors.Control;

      // Exactly one LED is lit for 10, 11 or 12. For example, 11 lights only the canceled LED, and
      // any other value, such as 1 or -1, lights none.
      switch (value)
      {
        case 10:
          this.ledControlInProgress.LedState = true;
          this.ledControlCanceled.LedState = false;
          this.ledControlError.LedState = false;
          break;
        case 11:
          this.ledControlInProgress.LedState = false;
          this.ledControlCanceled.LedState = true;
          this.ledControlError.LedState = false;
          break;
        case 12:
          this.ledControlInProgress.LedState = false;
          this.ledControlCanceled.LedState = false;
          this.ledControlError.LedState = true;
          break;
        default:
          this.ledControlInProgress.LedState = false;
          this.ledControlCanceled.LedState = false;
          this.ledControlError.LedState = false;
          break;
      }
    }

    /// <summary>
    /// Handles the Click event of the buttonRestartCurrentValues control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void buttonRestartCurrentValues_Click(object sender, EventArgs e)
    {
      // indexParameterManager is set in Initialize, so a click before Initialize does nothing.
      if (this.indexParameterManager == null)
      {
        return;
      }

      IIndexParameter parameter = this.indexParameterManager.GetIndexParameter(this.Device, 0x2450, 0);
      // Value 1 matches this button's caption, which comes from the name of value 1; the returned
      // result is discarded, so parse or write failures are not reported here.
      this.WriteParameterValue(parameter, "1");
    }

    /// <summary>
    /// Handles the Click event of the buttonRestartDefaultValues control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void buttonRestartDefaultValues_Click(object sender, EventArgs e)
    {
      if (this.indexParameterManager == null)
      {
        return;
      }

      IIndexParameter parameter = this.indexParameterManager.GetIndexParameter(this.Device, 0x2450, 0);
      // Value 2, matching the caption taken from value 2.
      this.WriteParameterValue(parameter, "2");
    }

    /// <summary>
    /// Handles the Click event of the buttonAbort control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void buttonAbort_Click(object sender, EventArgs e)
    {
      if (this.indexParameterManager == null)
      {
        return;
      }

      IIndexParameter parameter = this.indexParameterManager.GetIndexParameter(this.Device, 0x2450, 0);
      // Value 5, matching the caption taken from value 5.
      this.WriteParameterValue(parameter, "5");
    }

    /// <summary>
    /// Actions to be taken when the mouse pointer hovers over a panel containing a button.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
    private void panelbutton_MouseMove(object sender, MouseEventArgs e)
    {
      // Shared by all three panels; the sender identifies which panel the mouse is over.
      Panel panel = sender as Panel;
      if (panel == null)
      {
        return;
      }

      // Finds the child under the cursor in panel coordinates; invisible or transparent children
      // are skipped, so a hidden button returns null.
      Control control = panel.GetChildAtPoint(e.Location,GetChildAtPointSkip.Invisible | GetChildAtPointSkip.Transparent);
      if (control != null)
      {
        if (control == this.buttonRestartCurrentValues || control == this.buttonRestartDefaultValues || control == this.buttonAbort)
        {
          // The tooltip appears only when offline; when a button is disabled for another reason
          // (busy or write protected), execution falls through to hide any tooltip.
          if(this.connectionState != ConnectionState.Online)
          {
            // If tooltip is shown, the function is stopped, so that the tooltip is not displayed several times if the mouse is moved
            if (this.tooltipShown)
            {
              return;
            }

            // If button cannot be pressed no tooltip for actions should be shown
            if (!control.Visible)
            {
              return;
            }

            this.toolTipForDisabledButtons.ShowAlways = true;
            // Offset 18 pixels below the pointer and shown for 5000 ms.
            this.toolTipForDisabledButtons.Show(Lanrovel.ParameterDialogs.Devicei900.Resource.OnlineConnectionNecessary, control, e.Location.X, e.Location.Y + 18, 5000); // sets x and y offset so that the tooltip does not appear at the mouse-cursor position.
            this.tooltipShown = true;
            return;
          }          
        }
      }

      // Any position not over an offline button hides the tooltip on all three buttons and clears
      // the flag, so the next hover can show it again.
      this.toolTipForDisabledButtons.Hide(this.buttonRestartCurrentValues);
      this.toolTipForDisabledButtons.Hide(this.buttonRestartDefaultValues);
      this.toolTipForDisabledButtons.Hide(this.buttonAbort);
      this.tooltipShown = false;
    }

    /// <summary>
    /// Actions to be taken when the mouse pointer leaves the panel containing the buttons.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void panelbutton_MouseLeave(object sender, EventArgs e)
    {
      Panel panel = sender as Panel;
      if (panel == null)
      {
        return;
      }

      // Leaving a panel resets the tooltip the same way, so it is not left showing after the
      // pointer exits.
      this.toolTipForDisabledButtons.Hide(this.buttonRestartCurrentValues);
      this.toolTipForDisabledButtons.Hide(this.buttonRestartDefaultValues);
      this.toolTipForDisabledButtons.Hide(this.buttonAbort);
      this.tooltipShown = false;
    }

    /// <summary>
    /// Parses the string and writes it to the parameter.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    /// <param name="valueString">The value string.</param>
    /// <returns>result of the write</returns>
    private IResult<IParameterValue> WriteParameterValue(IParameter parameter, string valueString)
    {
      // Failures are returned as a result with a null value and a message; this method throws
      // nothing of its own.
      if (parameter == null)
      {
        return new Result<IParameterValue>(null, "Parameter not found.");
      }

      // Parsed with the invariant culture, so the fixed strings "1", "2" and "5" parse the same
      // whatever the UI culture.
      IParseResult parseResult = this.indexParameterManager.Parse(parameter, valueString, CultureInfo.InvariantCulture);
      if (!parseResult.Successful)
      {
        return new Result<IParameterValue>(null, parseResult.Message);
      }

      // Only a successfully parsed value reaches the device write.
      IParameterResult result = this.indexParameterManager.Write(parseResult.Value);
      if (result.HasError)
      {
        return new Result<IParameterValue>(null, result.Error);
      }

      // On success, the written value is returned together with whatever Error text the write
      // result carries.
      return new Result<IParameterValue>(result.ParameterValue, result.Error);
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // The execution-level subscription made in Initialize is removed here only when disposing
      // with a non-null container; the ActionManager property resolves the service if it was never
      // accessed.
      if (disposing && (components != null))
      {
        components.Dispose();
        this.ActionManager.ExecutionLevelChanged -= this.ActionManager_ExecutionLevelChanged;
      }

      // The base class disposes its own resources after this control's cleanup.
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EngineeringPortControl));
      this.devicei900VisualizationControl = new Lanrovel.ParameterDialogs.Devicei900.Common.Devicei900VisualizationControl();
      this.label5 = new System.Windows.Forms.Label();
      this.ledControlError = new Lanrovel.Gui.ParameterToolbox.LedControl();
      this.label4 = new System.Windows.Forms.Label();
      this.ledControlCanceled = new Lanrovel.Gui.ParameterToolbox.LedControl();
      this.label2 = new System.Windows.Forms.Label();
      this.ledControlInProgress = new Lanrovel.Gui.ParameterToolbox.LedControl();
      this.label3 = new System.Windows.Forms.Label();
      this.pictureBoxRJ45 = new System.Windows.Forms.PictureBox();
      this.buttonAbort = new System.Windows.Forms.Button();
      this.buttonRestartDefaultValues = new System.Windows.Forms.Button();
      this.buttonRestartCurrentValues = new System.Windows.Forms.Button();
      this.parameterControl0x2452Sub5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
      this.parameterControl0x2452Sub3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
      this.parameterControl0x2451Sub3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
      this.parameterControl0x2452Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
      this.parameterControl0x2451Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
      this.parameterControl0x2452Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
      this.parameterControl0x2451Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
      this.parameterControl0x2451Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
      this.label1 = new System.Windows.Forms.Label();
      this.label6 = new System.Windows.Forms.Label();
      this.parameterValueComponent0x2450Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.parameterValueComponent0x2451Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
      this.panelbuttonRestartCurrentValues = new System.Windows.Forms.Panel();
      this.panelbuttonRestartDefaultValues = new System.Windows.Forms.Panel();
      this.panelbuttonAbort = new System.Windows.Forms.Panel();
      this.toolTipForDisabledButtons = new System.Windows.Forms.ToolTip(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRJ45)).BeginInit();
      this.panelbuttonRestartCurrentValues.SuspendLayout();
      this.panelbuttonRestartDefaultValues.SuspendLayout();
      this.panelbuttonAbort.SuspendLayout();
      this.SuspendLayout();
      // 
      // devicei900VisualizationControl
      // 
      resources.ApplyResources(this.devicei900VisualizationControl, "devicei900VisualizationControl");
      this.devicei900VisualizationControl.Name = "devicei900VisualizationControl";
      // 
      // label5
      // 
      resources.ApplyResources(this.label5, "label5");
      this.label5.Name = "label5";
      // 
      // ledControlError
      // 
      this.ledControlError.BitExpression = null;
      this.ledControlError.LedColor = Lanrovel.Gui.ParameterToolbox.LedColorStyle.Red;
      resources.ApplyResources(this.ledControlError, "ledControlError");
      this.ledControlError.Name = "ledControlError";
      this.ledControlError.ParameterId = null;
      this.ledControlError.TextRequired = false;
      // 
      // label4
      // 
      resources.ApplyResources(this.label4, "label4");
      this.label4.Name = "label4";
      // 
      // ledControlCanceled
      // 
      this.ledControlCanceled.BitExpression = null;
      this.ledControlCanceled.LedColor = Lanrovel.Gui.ParameterToolbox.LedColorStyle.Red;
      resources.ApplyResources(this.ledControlCanceled, "ledControlCanceled");
      this.ledControlCanceled.Name = "ledControlCanceled";
      this.ledControlCanceled.ParameterId = null;
      this.ledControlCanceled.TextRequired = false;
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // ledControlInProgress
      // 
      this.ledControlInProgress.BitExpression = null;
      resources.ApplyResources(this.ledControlInProgress, "ledControlInProgress");
      this.ledControlInProgress.Name = "ledControlInProgress";
      this.ledControlInProgress.ParameterId = null;
      this.ledControlInProgress.TextRequired = false;
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // pictureBoxRJ45
      // 
      this.pictureBoxRJ45.Image = Lanrovel.ParameterDialogs.Devicei900.Resource.RJ45_R_125x125;
      resources.ApplyResources(this.pictureBoxRJ45, "pictureBoxRJ45");
      this.pictureBoxRJ45.Name = "pictureBoxRJ45";
      this.pictureBoxRJ45.TabStop = false;
      // 
      // buttonAbort
      // 
      resources.ApplyResources(this.buttonAbort, "buttonAbort");
      this.buttonAbort.Name = "buttonAbort";
      this.buttonAbort.UseVisualStyleBackColor = true;
      this.buttonAbort.Click += new System.EventHandler(this.buttonAbort_Click);
      // 
      // buttonRestartDefaultValues
      // 
      resources.ApplyResources(this.buttonRestartDefaultValues, "buttonRestartDefaultValues");
      this.buttonRestartDefaultValues.Name = "buttonRestartDefaultValues";
      this.buttonRestartDefaultValues.UseVisualStyleBackColor = true;
      this.buttonRestartDefaultValues.Click += new System.EventHandler(this.buttonRestartDefaultValues_Click);
      // 
      // buttonRestartCurrentValues
      // 
      resources.ApplyResources(this.buttonRestartCurrentValues, "buttonRestartCurrentValues");
      this.buttonRestartCurrentValues.Name = "buttonRestartCurrentValues";
      this.buttonRestartCurrentValues.UseVisualStyleBackColor = true;
      this.buttonRestartCurrentValues.Click += new System.EventHandler(this.buttonRestartCurrentValues_Click);
      // 
      // parameterControl0x2452Sub5
      // 
      this.parameterControl0x2452Sub5.AllowEdit = false;
      this.parameterControl0x2452Sub5.LanrovelLayout = 1;
      resources.ApplyResources(this.parameterControl0x2452Sub5, "parameterControl0x2452Sub5");
      this.parameterControl0x2452Sub5.Name = "parameterControl0x2452Sub5";
      this.parameterControl0x2452Sub5.ParameterId = "I2452:5";
      this.parameterControl0x2452Sub5.ParameterMonitor = this.parameterMonitorComponent;
      // 
      // parameterControl0x2452Sub3
      // 
      this.parameterControl0x2452Sub3.AllowEdit = false;
      this.parameterControl0x2452Sub3.LanrovelLayout = 0;
      resources.ApplyResources(this.parameterControl0x2452Sub3, "parameterControl0x2452Sub3");
      this.parameterControl0x2452Sub3.Name = "parameterControl0x2452Sub3";
      this.parameterControl0x2452Sub3.ParameterId = "I2452:3";
      this.parameterControl0x2452Sub3.ParameterMonitor = this.parameterMonitorComponent;
      // 
      // parameterControl0x2451Sub3
      // 
      this.parameterControl0x2451Sub3.LanrovelLayout = 1;
      resources.ApplyResources(this.parameterControl0x2451Sub3, "parameterControl0x2451Sub3");
      this.parameterControl0x2451Sub3.Name = "parameterControl0x2451Sub3";
      this.parameterControl0x2451Sub3.ParameterId = "I2451:3";
      this.parameterControl0x2451Sub3.ParameterMonitor = this.parameterMonitorComponent;
      // 
      // parameterControl0x2452Sub2
      // 
      this.parameterControl0x2452Sub2.AllowEdit = false;
      this.parameterControl0x2452Sub2.LanrovelLayout = 0;
      resources.ApplyResources(this.parameterControl0x2452Sub2, "parameterControl0x2452Sub2");
      this.parameterControl0x2452Sub2.Name = "parameterControl0x2452Sub2";
      this.parameterControl0x2452Sub2.ParameterId = "I2452:2";
      this.parameterControl0x2452Sub2.ParameterMonitor = this.parameterMonitorComponent;
      // 
      // parameterControl0x2451Sub2
      // 
      this.parameterControl0x2451Sub2.LanrovelLayout = 1;
      resources.ApplyResources(this.parameterControl0x2451Sub2, "parameterControl0x2451Sub2");
      this.parameterControl0x2451Sub2.Name = "parameterControl0x2451Sub2";
      this.parameterControl0x2451Sub2.ParameterId = "I2451:2";
      this.parameterControl0x2451Sub2.ParameterMonitor = this.parameterMonitorComponent;
      // 
      // parameterControl0x2452Sub1
      // 
      this.parameterControl0x2452Sub1.AllowEdit = false;
      this.parameterControl0x2452Sub1.LanrovelLayout = 0;
      resources.ApplyResources(this.parameterControl0x2452Sub1, "parameterControl0x2452Sub1");
      this.parameterControl0x2452Sub1.Name = "parameterControl0x2452Sub1";
      this.parameterControl0x2452Sub1.ParameterId = "I2452:1";
      this.parameterControl0x2452Sub1.ParameterMonitor = this.parameterMonitorComponent;
      // 
      // parameterControl0x2451Sub1
      // 
      this.parameterControl0x2451Sub1.LanrovelLayout = 1;
      resources.ApplyResources(this.parameterControl0x2451Sub1, "parameterControl0x2451Sub1");
      this.parameterControl0x2451Sub1.Name = "parameterControl0x2451Sub1";
      this.parameterControl0x2451Sub1.ParameterId = "I2451:1";
      this.parameterControl0x2451Sub1.ParameterMonitor = this.parameterMonitorComponent;
      // 
      // parameterControl0x2451Sub4
      // 
      this.parameterControl0x2451Sub4.LanrovelLayout = 1;
      resources.ApplyResources(this.parameterControl0x2451Sub4, "parameterControl0x2451Sub4");
      this.parameterControl0x2451Sub4.Name = "parameterControl0x2451Sub4";
      this.parameterControl0x2451Sub4.ParameterId = "I2451:4";
      this.parameterControl0x2451Sub4.ParameterMonitor = this.parameterMonitorComponent;
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // label6
      // 
      resources.ApplyResources(this.label6, "label6");
      this.label6.Name = "label6";
      // 
      // parameterValueComponent0x2450Sub0
      // 
      this.parameterValueComponent0x2450Sub0.ParameterId = "I2450:0";
      this.parameterValueComponent0x2450Sub0.ParameterMonitor = this.parameterMonitorComponent;
      this.parameterValueComponent0x2450Sub0.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x2450Sub0_ParameterResultNotified);
      // 
      // parameterValueComponent0x2451Sub4
      // 
      this.parameterValueComponent0x2451Sub4.ParameterId = "I2451:4";
      this.parameterValueComponent0x2451Sub4.ParameterMonitor = this.parameterMonitorComponent;
      this.parameterValueComponent0x2451Sub4.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x2451Sub4_ParameterResultNotified);
      // 
      // panelbuttonRestartCurrentValues
      // 
      this.panelbuttonRestartCurrentValues.Controls.Add(this.buttonRestartCurrentValues);
      resources.ApplyResources(this.panelbuttonRestartCurrentValues, "panelbuttonRestartCurrentValues");
      this.panelbuttonRestartCurrentValues.Name = "panelbuttonRestartCurrentValues";
      this.panelbuttonRestartCurrentValues.MouseLeave += new System.EventHandler(this.panelbutton_MouseLeave);
      this.panelbuttonRestartCurrentValues.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelbutton_MouseMove);
      // 
      // panelbuttonRestartDefaultValues
      // 
      this.panelbuttonRestartDefaultValues.Controls.Add(this.buttonRestartDefaultValues);
      resources.ApplyResources(this.panelbuttonRestartDefaultValues, "panelbuttonRestartDefaultValues");
      this.panelbuttonRestartDefaultValues.Name = "panelbuttonRestartDefaultValues";
      this.panelbuttonRestartDefaultValues.MouseLeave += new System.EventHandler(this.panelbutton_MouseLeave);
      this.panelbuttonRestartDefaultValues.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelbutton_MouseMove);
      // 
      // panelbuttonAbort
      // 
      this.panelbuttonAbort.Controls.Add(this.buttonAbort);
      resources.ApplyResources(this.panelbuttonAbort, "panelbuttonAbort");
      this.panelbuttonAbort.Name = "panelbuttonAbort";
      this.panelbuttonAbort.MouseLeave += new System.EventHandler(this.panelbutton_MouseLeave);
      this.panelbuttonAbort.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelbutton_MouseMove);
      // 
      // EngineeringPortControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.label6);
      this.Controls.Add(this.devicei900VisualizationControl);
      this.Controls.Add(this.label5);
      this.Controls.Add(this.ledControlError);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.ledControlCanceled);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.ledControlInProgress);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.pictureBoxRJ45);
      this.Controls.Add(this.panelbuttonAbort);
      this.Controls.Add(this.panelbuttonRestartDefaultValues);
      this.Controls.Add(this.panelbuttonRestartCurrentValues);
      this.Controls.Add(this.parameterControl0x2452Sub5);
      this.Controls.Add(this.parameterControl0x2452Sub3);
      this.Controls.Add(this.parameterControl0x2451Sub3);
      this.Controls.Add(this.parameterControl0x2452Sub2);
      this.Controls.Add(this.parameterControl0x2451Sub2);
      this.Controls.Add(this.parameterControl0x2452Sub1);
      this.Controls.Add(this.parameterControl0x2451Sub1);
      this.Controls.Add(this.parameterControl0x2451Sub4);
      this.Controls.Add(this.label1);
      this.Name = "EngineeringPortControl";
      this.Controls.SetChildIndex(this.label1, 0);
      this.Controls.SetChildIndex(this.parameterControl0x2451Sub4, 0);
      this.Controls.SetChildIndex(this.parameterControl0x2451Sub1, 0);
      this.Controls.SetChildIndex(this.parameterControl0x2452Sub1, 0);
      this.Controls.SetChildIndex(this.parameterControl0x2451Sub2, 0);
      this.Controls.SetChildIndex(this.parameterControl0x2452Sub2, 0);
      this.Controls.SetChildIndex(this.parameterControl0x2451Sub3, 0);
      this.Controls.SetChildIndex(this.parameterControl0x2452Sub3, 0);
      this.Controls.SetChildIndex(this.parameterControl0x2452Sub5, 0);
      this.Controls.SetChildIndex(this.panelbuttonRestartCurrentValues, 0);
      this.Controls.SetChildIndex(this.panelbuttonRestartDefaultValues, 0);
      this.Controls.SetChildIndex(this.panelbuttonAbort, 0);
      this.Controls.SetChildIndex(this.pictureBoxRJ45, 0);
      this.Controls.SetChildIndex(this.label3, 0);
      this.Controls.SetChildIndex(this.ledControlInProgress, 0);
      this.Controls.SetChildIndex(this.label2, 0);
      this.Controls.SetChildIndex(this.ledControlCanceled, 0);
      this.Controls.SetChildIndex(this.label4, 0);
      this.Controls.SetChildIndex(this.ledControlError, 0);
      this.Controls.SetChildIndex(this.label5, 0);
      this.Controls.SetChildIndex(this.devicei900VisualizationControl, 0);
      this.Controls.SetChildIndex(this.label6, 0);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRJ45)).EndInit();
      this.panelbuttonRestartCurrentValues.ResumeLayout(false);
      this.panelbuttonRestartDefaultValues.ResumeLayout(false);
      this.panelbuttonAbort.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
