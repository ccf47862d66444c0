/*
 * Runs a Windows Forms wizard for commissioning a motor on a device, taking the user through motor
 * selection, an optional thermal sensor step, an optional motor feedback step, a preset values
 * step and a finish step. Initialize must be called before the form loads, because it captures the
 * caller's cultures, resolves the services, decides which optional steps exist and builds the step
 * list that ActiveStep indexes into. On Load, bgwLoad reads the motor description index on a
 * worker thread with those cultures. Once it completes, the select motor panel replaces the
 * please-wait label and is refreshed again whenever a filter text box changes. The protocol text
 * box is redrawn from wizardReport each time a background worker reports progress.
 */
namespace Lanrovel.Gui.MotorAndEncoder
{
  using Engineering;
  using Engineering.Customization.Contracts.Services;
  using Engineering.Encoder.Contracts.Model;
  using Engineering.Encoder.Contracts.Services;
  using Engineering.Motor.Contracts.Model;
  using Engineering.Motor.Contracts.Services;
  using Lanrovel.AddIn.I700MotorCommissioning;
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.Globalization;
  using System.Linq;
  using System.Threading;
  using System.Windows.Forms;

  public partial class WizardWithPresetValuesForm: System.Windows.Forms.Form
  {
    #region Members
    
    private const int DgvSizeCorrectionValue = 4;
    /// <summary>
    /// Step list layout in pixels: each step panel is inset 3 horizontally and placed 5 below the
    /// top plus 33 per earlier step, so the third step (two before it) sits at y = 5 + 2 * 33 = 71.
    /// </summary>
    private const int StepListPanelVerticalBorderWidth = 5;
    private const int StepListPanelHorizontalBorderWidth = 3;
    private const int SingleStepPanelHeight = 33;

    #region Fields

    /// <summary>
    /// Rows for every motor of the description index, keyed and sorted by string; filled by
    /// FillDgvDataOfAllMotors on the bgwLoad worker thread, before the UI thread reads it in the
    /// completion handler.
    /// </summary>
    private readonly SortedList<string, MotorDataForDataGridView> dgvDataOfAllMotors = new SortedList<string, MotorDataForDataGridView>();
    /// <summary>
    /// Subset of the motor rows; not readonly, so it can be replaced with a new list rather than
    /// only edited.
    /// </summary>
    private SortedList<string, MotorDataForDataGridView> dgvDataOfFilteredMotors = new SortedList<string, MotorDataForDataGridView>();
    /// <summary>
    /// Starts at double.MaxValue, the widest possible upper bound, while ratedPowerMin keeps its
    /// default of zero.
    /// </summary>
    private double ratedPowerMax = double.MaxValue;

    private IMotorCommissioningWithPresetValuesService motorCommissioningWithPresetValuesService;
    private IMotorThermalSensorCommissioningService motorThermalSensorCommissioningService;
    private int c86Value;
    private double ratedPowerMin;
    private IMotorDescription selectedMotorDescription;
    private ThermalSensorScenarioData thermalSensorScenarioData;

    internal const string StringPleaseSelect = "PleaseSelect";
    private ThermalSensorOptionItem pleaseSelectItem;
    private ThermalSensorOptionItem selectedThermalSensorOptionItem;

    /// <summary>
    /// Set in Initialize from the motor monitoring service; when true, panelMonitoring is shown and
    /// comboBoxMonitoring is filled with the allowed values.
    /// </summary>
    private bool userMustDecideAboutI2XtMonitoring;
    /// <summary>
    /// Null whenever userMustDecideAboutI2XtMonitoring is false, so it may only be read when that
    /// flag is true.
    /// </summary>
    private Lanrovel.Engineering.Parameter.Contracts.Model.IAllowedValueList allowedValueListOfI2XtMonitoringParameter;
    /// <summary>
    /// True only while Initialize fills comboBoxMonitoring, including the assignment of
    /// SelectedIndex 0 that raises the selection change.
    /// </summary>
    private bool initializingMonitoringPanel;

    /// <summary>
    /// Encoder rows keyed and sorted by string, with a replaceable filtered subset beside them, in
    /// the same way as the motor lists above.
    /// </summary>
    private readonly SortedList<string, EncoderDataForDataGridView> dgvDataOfSuitableEncoders = new SortedList<string, EncoderDataForDataGridView>();
    private SortedList<string, EncoderDataForDataGridView> dgvDataOfFilteredEncoders = new SortedList<string, EncoderDataForDataGridView>();
    private readonly SortedList<string, string> allAvailableEncoderInterfaces = new SortedList<string, string>();

    private const string ItemKeyProductKey = "Product key";
    private const string ItemKeyManufacturerProductKey = "Manufacturer product key";
    private const string ItemKeyEncoderInterface = "Encoder Interface";
    private const string ItemKeyIncrementsPerRevolution = "Increments / revolution";
    private const string ItemKeyAbsoluteRevolutions = "Absolute revolutions";

    private IFeedbackCommissioningService feedbackCommissioningService;
    private IEncoderDescriptionManager encoderDescriptionManager;
    private FeedbackConfigurationDataLorlaTix feedbackConfigurationData;

    private Engineering.Parameter.Contracts.Services.IParameterManager parameterManager;
    private Lanrovel.Model.Device.IDevice myDevice;

    private readonly ITracing tracing;

    /// <summary>
    /// Created in code rather than by the designer; visible from construction until bgwLoad
    /// completes.
    /// </summary>
    private readonly Label lblPleaseWait;

    /// <summary>
    /// Styling for filter input: the valid pair is taken from lblC86 in the constructor, the
    /// invalid pair is the same font in italic with a blue fore color.
    /// </summary>
    private readonly Font validInputFont;
    private readonly Color validInputForeColor;
    private Font invalidInputFont;
    private readonly Color invalidInputForeColor;

    private ISelectableMotor SelectedMotor { get; set; }
    private WizardReport wizardReport;
    /// <summary>
    /// Positions of the steps in stepListPanelList, set by InitializeStepList. With the thermal and
    /// feedback steps both present they are 0, 1, 2, 3, 4; with neither, select motor is 0, preset
    /// values 1 and finish 2, and the indexes of absent steps keep whatever value they had before.
    /// </summary>
    private int stepIndexSelectMotor;
    private int stepIndexThermalSensor;
    private int stepIndexMotorFeedbackSystem;
    private int stepIndexUsePresetValues;
    private int stepIndexFinish;

    private bool feedbackSupported;
    /// <summary>
    /// showThermalSensorStep asks for the thermal sensor step, while thermalSensorStepIsShown
    /// records whether the list built last by InitializeStepList actually contains it.
    /// </summary>
    private bool showThermalSensorStep;
    private bool thermalSensorStepIsShown;
    /// <summary>
    /// Index into stepListPanelList of the highlighted step; starts at 0, the select motor step.
    /// </summary>
    private int activeStep;
    private List<Panel> stepListPanelList;
    private bool initializingThermalSensorPanel;
    /// <summary>
    /// Product of every scale factor passed to ScaleControl, starting from no scaling.
    /// </summary>
    private SizeF currentScaleFactor = new SizeF(1f, 1f);

    #endregion

    #region Motor Related Fields

    /// <summary>
    /// Current culture saved to submit it to the background workers.
    /// </summary>
    private CultureInfo myCurrentCulture;
    private CultureInfo myCurrentUiCulture;

    /// <summary>
    /// This is a sorted dictionary containing all parameter data which will be written to the 
    /// inverter if the appropriate checkbox in the wizard is checked, except C6. 
    /// This additional variable was introduced to optimize the presentation of the LXD changelog.
    /// </summary>
    private SortedDictionary<Engineering.Parameter.Contracts.Model.ParameterId, Engineering.IResult<string, Engineering.Parameter.Contracts.Model.IParameterValue>> motorParameterData;

    /// <summary>
    /// This is a sorted dictionary containing all possible parameter data which can be written to the 
    /// inverter. With another dictionary for type safety.
    /// </summary>
    private SortedDictionary<Engineering.Parameter.Contracts.Model.ParameterId, Engineering.IResult<string, Engineering.Parameter.Contracts.Model.IParameterValue>> feedbackParameterData;

    /// <summary>
    /// This is a sorted dictionary containing all parameter data which will be written to the 
    /// inverter if the appropriate checkbox in the wizard is checked, except C6. 
    /// This additional variable was introduced to optimize the presentation of the LXD changelog.
    /// </summary>
    private SortedDictionary<Engineering.Parameter.Contracts.Model.ParameterId, Engineering.IResult<string, Engineering.Parameter.Contracts.Model.IParameterValue>> plantParameterData;

    /// <summary>
    /// This is that value of C06 which results from the selected motor or from the respective preset values of this motor resp.
    /// </summary>
    private Engineering.Parameter.Contracts.Model.IParameterValue c6ParameterDataResultingFromMotor;

    /// <summary>
    /// This is that value of C06 which results from the selected feedback or from the respective preset values of this feedback system resp.
    /// </summary>
    private Engineering.Parameter.Contracts.Model.IParameterValue c6ParameterDataResultingFromFeedbackSystem;

    private Engineering.Parameter.Contracts.Model.IParameterValue c11ParameterDataResultingFromMotor;
    #endregion

    #region Controls

    private BackgroundWorker bgwLoad;
    private StatusStrip statusStrip;
    private Panel panelStepList;
    private Panel panelStepFinish;
    private Label lblProtocol;
    private RichTextBox rtbxProtocol;
    private Panel panelCompleted;
    private RichTextBox rtbxCompleted;
    private PictureBox pbxCompleted;
    private Label lblCompleted;
    private Button btnCompletedClose;
    private ContextMenuStrip contextMenuStrip1;
    private ToolStripMenuItem copyToClipboardToolStripMenuItem;
    private Panel panelStepSelectMotor;
    private Panel panelMotorIndexIsEmpty;
    private Label lblMotorIndexIsEmptyInfo;
    private PictureBox pbxMotorIndexIsEmptyInfo;
    private RichTextBox rtbxMotorIndexIsEmptyInfo;
    private ListView lvMotorDetails;
    private ColumnHeader columnParameter;
    private ColumnHeader columnValue;
    private Label lblRatedPowerUnit;
    private Button btnSelectMotorCancel;
    private Label lblDots;
    private Button btnSelectMotorNext;
    private Label lblMotorName;
    private Label lblRatedPower;
    private Label lblFilterCriteria;
    private Label lblC86;
    private TextBox tbMotorName;
    private TextBox tbC86;
    private TextBox tbRatedPowerMax;
    private TextBox tbRatedPowerMin;
    private DataGridView dgvMotors;
    private Panel panelStepPresetValues;
    private TabControl tcPresetValues;
    private TabPage tpMotorParameters;
    private TabPage tpPlantParameters;
    private RichTextBox rtbxPresetValues;
    private PictureBox pbxPresetValues;
    private Label lblPresetValues;
    private Button btnPresetValuesCancel;
    private Button btnPresetValuesNext;
    private CheckBox cbxUsePresetValuesMotorParameter;
    private CheckBox cbxUsePresetValueC6;
    private Label lblPresetValueC6;
    private DataGridView dgvMotorParameters;
    private BackgroundWorker bgwFinish;
    private DataGridView dgvPlantParameters;
    private Label lblPresetValueC11;
    private CheckBox cbxUsePresetValuesPlantParameter;
    private CheckBox cbxUsePresetValueC11;
    private DataGridViewTextBoxColumn dgvMotorParametersColumnCode;
    private DataGridViewTextBoxColumn dgvMotorParametersColumnSubCode;
    private DataGridViewTextBoxColumn dgvMotorParametersColumnName;
    private DataGridViewTextBoxColumn dgvMotorParametersColumnValue;
    private DataGridViewTextBoxColumn dgvMotorParametersColumnUnit;
    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
    private DataGridViewTextBoxColumn dgvMotorsColumnC86;
    private DataGridViewTextBoxColumn dgvMotorsColumnName;
    private DataGridViewTextBoxColumn dgvMotorsColumnRatedPower;
    private Panel panelBackgroundPresetValues;
    private Panel panelBackgroundFinish;
    private Panel panelStepMotorFeedbackSystem;
    private Button btnMotorFeedbackSystemCancel;
    private Button btnMotorFeedbackSystemNext;
    private Panel panelEncoderIndexIsEmpty;
    private Label lblEncoderIndexIsEmptyInfo;
    private PictureBox pbxEncoderIndexIsEmptyInfo;
    private RichTextBox rtbxEncoderIndexIsEmptyInfo;
    private CheckBox checkBoxOnlyAbsoluteEncoders;
    private ComboBox comboBoxEncoderInterface;
    private ListView lvEncoderDetails;
    private ColumnHeader columnHeader1;
    private ColumnHeader columnHeader2;
    private Label lblType;
    private Label lblOnlyAbsoluteEncoders;
    private Label lblEncoderInterface;
    private Label lblEncoderFilterCriteria;
    private Label lblIncrementsPerRevolution;
    private TextBox tbType;
    private TextBox tbIncrementsPerRevolution;
    private DataGridView dgvEncoder;
    private DataGridViewTextBoxColumn dgvColumnType;
    private DataGridViewTextBoxColumn dgvColumnInterface;
    private DataGridViewTextBoxColumn dgvColumnIncrementsPerRevolution;
    private DataGridViewTextBoxColumn dgvColumnAbsoluteRevolutions;
    private Label lblEncoderDescription;
    private BackgroundWorker bgwLoadEncoderIndex;
    private RadioButton radioButtonEncoder;
    private RadioButton radioButtonResolver;
    private RadioButton radioButtonNoFeedback;
    private Label labelSelection;
    private ComboBox comboBoxEncoderTerminal;
    private CheckBox cbUseMotorFeedbackForPositionControl;
    private Panel panelFilterCriteriaEncoder;
    private TabPage tpFeedbackParameters;
    private Panel panelNoMotorParameter;
    private Panel panelMotorParameter;
    private PictureBox pictureBoxNoMotorParameter;
    private Label labelNoMotorParameter;
    private Panel panelC6Change;
    private PictureBox pbxC6Change;
    private Label labelC6Change;
    private Panel panelNoOperationZeroLoadParameter;
    private PictureBox pictureBoxNoOperationZeroLoadParameter;
    private Label labelNoOperationZeroLoadParameter;
    private Panel panelOperationZeroLoadParameter;
    private Panel panelNoFeedbackParameter;
    private PictureBox pictureBoxNoFeedbackParameter;
    private Label labelNoFeedbackParameter;
    private Panel panelFeedbackParameter;
    private DataGridView dgvFeedbackParameters;
    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;
    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn9;
    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn10;
    private CheckBox cbxUsePresetValuesFeedbackParameter;
    private Panel panelStepThermalSensor;
    private Panel panelHead;
    private Label lblMotorContext;
    private Label lblThermalSensorValue;
    private Label lblInverterNameAndVersion;
    private Label lblProblemDescription;
    private Label lblTheInverter;
    private Panel panelLanrovelMotorWithPt1000And2Ptc;
    private RadioButton rbtnPt1000And2xPtc_2;
    private RadioButton rbtnPt1000And2xPtc_1;
    private Label lblPt1000And2xPtc_2;
    private Label lblPt1000And2PtcInterpolationPoint2;
    private Label lblPt1000And2xPtc_1;
    private Label lblPt1000And2PtcInterpolationPoint1;
    private Panel panelLanrovelMotorWithPt1000;
    private Label lblPt1000_2;
    private Label lblPt1000InterpolationPoint2;
    private Label lblPt1000InterpolationPoint1;
    private Label lblPt1000_1;
    private Button btnThermalSensorCancel;
    private Button btnThermalSensorNext;
    private Panel panelThermalSensor;
    private Button buttonThermalSensorHelp;
    private PictureBox pictureBoxWarningThermalSensor;
    private ComboBox comboBoxThermalSensor;
    private Panel panelUnknownThermalSensor;
    private PictureBox pbxUnknownSensor;
    private CheckBox cbxConfirmWithoutSensorParameterizationForUnknownSensor;
    private Label lblUnknownSensor_1;
    private Label lblUnknownSensor_2;
    private Panel panelHeadUnknownThermalSensor;
    private Label lblMotorContext_2;
    private Label lblThermalSensorValue_2;
    private Label lblHeadUnknownSensor_1;
    private Panel panelMotorWithPt1000NoSpecificCharacteristicAvailable;
    private PictureBox pbxPt1000NoSpecific;
    private CheckBox cbxConfirmWithoutSensorParameterization;
    private Label lblPt1000NoSpecific_1;
    private Label lblPt1000NoSpecific_2;
    private Panel panelUnsupportedSensor;
    private PictureBox pbxUnsupportedSensor;
    private CheckBox cbxUnsupportedSensor;
    private Label lblUnsupportedSensor_1;
    private Label lblUnsupportedSensor_2;
    private Panel panelMonitoring;
    private Button buttonMonitoringHelp;
    private PictureBox pictureBoxWarningMonitoring;
    private Label labelMonitoring;
    private ComboBox comboBoxMonitoring;
    private Label labelThermalSensor;

    #endregion

    #endregion
    #region Constructor
    /// <summary>
    /// Creates the wizard form.
    /// </summary>
    public WizardWithPresetValuesForm()
    {
      // Must run first: the statements below read lblC86.Font and assign images and texts to
      // designer-created controls.
      InitializeComponent();
      Lanrovel.Gui.Common.FormLayout.InitializeCommonDialog(this, false);

      // Fixed size and position; the label covers the step panels until bgwLoad_RunWorkerCompleted
      // hides it.
      this.lblPleaseWait = new Label
      {
        BorderStyle = BorderStyle.FixedSingle,
        Name = "lblPleaseWait",
        Text = Resource.PleaseWaitWhileLoadingMotorData,
        AutoSize = false,
        Size = new Size(458, 124),
        Location = new Point(199, 166),
        TextAlign = ContentAlignment.MiddleCenter
      };
      this.Controls.Add(this.lblPleaseWait);

      this.validInputFont = lblC86.Font;
      this.validInputForeColor = lblC86.ForeColor;
      // invalidInputFont is derived from the font the designer gave lblC86, so both filter states
      // share family and size and differ only in style and color.
      this.invalidInputFont = new Font(this.validInputFont, FontStyle.Italic);
      this.invalidInputForeColor = Color.Blue;

      // Used here only to replace product names in the texts shown when the motor or encoder
      // description index is empty.
      ICustomization customization = Engineering.SystemManager.GetService<ICustomization>();

      this.pbxMotorIndexIsEmptyInfo.Image = Lanrovel.Gui.Common.CommonResources.ImageInfo;
      this.rtbxMotorIndexIsEmptyInfo.Text = customization.ReplaceProductNames(Resource.MotorDescriptionIndexIsEmptyText);
      this.lblMotorIndexIsEmptyInfo.Text = Resource.MotorDescriptionIndexIsEmptyLabel;

      this.pbxEncoderIndexIsEmptyInfo.Image = Lanrovel.Gui.Common.CommonResources.ImageInfo;
      this.rtbxEncoderIndexIsEmptyInfo.Text = customization.ReplaceProductNames(Resource.EncoderDescriptionIndexIsEmptyText);
      this.lblEncoderIndexIsEmptyInfo.Text = Resource.EncoderDescriptionIndexIsEmptyLabel;

      this.pbxCompleted.Image = Lanrovel.Gui.Common.CommonResources.ImageInfo;
      this.pbxC6Change.Image = Lanrovel.Gui.Common.CommonResources.ImageInfo;

      this.tracing = Engineering.SystemManager.GetTracing(this);
    }
    #endregion
    #region Queries
    /// <summary>
    /// Override to scale subcontrols.
    /// </summary>
    /// <param name="factor">Scale factor.</param>
    /// <param name="specified">Control Bounds specification.</param>
    protected override void ScaleControl(System.Drawing.SizeF factor, BoundsSpecified specified)
    {
      base.ScaleControl(factor, specified);
      // Scale factors accumulate by multiplication; scaling by 1.25 and later by 1.2 leaves
      // currentScaleFactor at 1.5 in that dimension.
      currentScaleFactor = new SizeF(currentScaleFactor.Width * factor.Width, currentScaleFactor.Height * factor.Height);
    }
    #endregion
    #region Commands
    /// <summary>
    /// Gives the device to the wizard.
    /// </summary>
    /// <param name="device">The device.</param>
    public void Initialize(Lanrovel.Model.Device.IDevice device)
    {
      // Captured on the calling thread and applied in bgwLoad_DoWork, so the worker formats values
      // and looks up resources with the same cultures as the UI.
      myCurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
      myCurrentUiCulture = Thread.CurrentThread.CurrentUICulture;

      this.myDevice = device;

      this.parameterManager = Engineering.SystemManager.GetService<Engineering.Parameter.Contracts.Services.IParameterManager>();
      this.motorCommissioningWithPresetValuesService = Engineering.SystemManager.GetService<IMotorCommissioningWithPresetValuesService>();
      this.motorThermalSensorCommissioningService = Engineering.SystemManager.GetService<IMotorThermalSensorCommissioningService>();

      this.feedbackCommissioningService = Engineering.SystemManager.GetService<IFeedbackCommissioningService>();
      this.encoderDescriptionManager = Engineering.SystemManager.GetService<IEncoderDescriptionManager>();
      // Must be known before InitializeStepList runs, because it decides whether the motor
      // feedback step is added.
      this.feedbackSupported = feedbackCommissioningService.FeedbackSupported(device);
      // The report takes the current culture and fixed numeric arguments; RefreshRtfBox later
      // shows its RTF text.
      this.wizardReport = new WizardReport(Thread.CurrentThread.CurrentCulture, 300u, 1400u, 6700u, 7700u);

      // The thermal sensor step appears here only if showThermalSensorStep is already true; the
      // inline comment below names where that step is added later.
      this.InitializeStepList();

      pbxPresetValues.Image = Lanrovel.Gui.Common.CommonResources.ImageQuestion;

      // report at start
      wizardReport.ReportNewStep(Resource.StepTextSelectMotor);
      // On this first assignment activeStep and stepIndexSelectMotor are both 0, so panel 0 is
      // reset to the list background and then highlighted.
      ActiveStep = stepIndexSelectMotor;

      // Places the terminal combo box 5 pixels to the right of the encoder radio button on its
      // current row; a button at X 10 and 80 wide puts it at X 95.
      int xOffset = radioButtonEncoder.Location.X + radioButtonEncoder.Width + 5;
      comboBoxEncoderTerminal.Location = new Point(xOffset, comboBoxEncoderTerminal.Location.Y);
      this.panelThermalSensor.Visible = false;
      // do not show the thermal sensor panel at the beginning, but show the panel step when a thermal sensor is necessary
      // see RefreshSelectMotorPanel()

      this.pbxUnknownSensor.Image = Lanrovel.Gui.Common.CommonResources.ImageWarning;
      this.pbxUnsupportedSensor.Image = Lanrovel.Gui.Common.CommonResources.ImageWarning;
      this.pbxPt1000NoSpecific.Image = Lanrovel.Gui.Common.CommonResources.ImageWarning;

      IMotorMonitoring motorMonitoringService = Engineering.SystemManager.GetService<IMotorMonitoring>();
      this.userMustDecideAboutI2XtMonitoring = motorMonitoringService.UserMustDecideAboutI2XtMonitoring(device);

      // When the user must decide, the combo box holds a please-select entry at index 0 followed
      // by the allowed values in enumeration order, so allowed value n sits at combo index n + 1.
      if (this.userMustDecideAboutI2XtMonitoring)
      {
        this.initializingMonitoringPanel = true;
        this.panelMonitoring.Visible = true;

        this.allowedValueListOfI2XtMonitoringParameter = motorMonitoringService.GetAllowedValueListOfI2XtMonitoringParameter(device);
        comboBoxMonitoring.Items.Add(Resource.PleaseSelect);
        foreach (KeyValuePair<Engineering.Parameter.Contracts.Model.IParameterValue, string> entry in this.allowedValueListOfI2XtMonitoringParameter.AllowedValues)
        {
          comboBoxMonitoring.Items.Add(entry.Value);
        }
        // Preselects the please-select entry; this runs while initializingMonitoringPanel is still
        // true.
        comboBoxMonitoring.SelectedIndex = 0;
        this.initializingMonitoringPanel = false;
      }
      else
      {
        this.panelMonitoring.Visible = false;
        this.allowedValueListOfI2XtMonitoringParameter = null;
      }
    }

    private void SelectEncoderWizardForm_Load(object sender, EventArgs e)
    {
      // Starts the motor index load in the background so the form stays responsive while
      // lblPleaseWait is shown.
      bgwLoad.RunWorkerAsync();
    }

    private void InitializeStepList()
    {
      // The list is created lazily, then both the list and panelStepList's controls are cleared,
      // so calling this again rebuilds the steps from scratch instead of appending duplicates.
      if (this.stepListPanelList == null)
      {
        this.stepListPanelList = new List<Panel>();
      }

      this.stepListPanelList.Clear();
      this.panelStepList.Controls.Clear();

      // Each step added takes the next index, so the indexes always follow the order in which the
      // panels are stacked.
      int index = 0;

      this.AddToStepList(Resource.StepTextSelectMotor);
      this.stepIndexSelectMotor = index++;

      if (this.showThermalSensorStep)
      {
        this.AddToStepList(Resource.StepTextThermalSensor);
        this.stepIndexThermalSensor = index++;
        // Records that the thermal sensor step is part of the list that was just built.
        this.thermalSensorStepIsShown = true;
      }
      else
      {
        this.thermalSensorStepIsShown = false;
      }

      if (this.feedbackSupported)
      {
        this.AddToStepList(Resource.StepTextMotorFeedbackSystem);
        this.stepIndexMotorFeedbackSystem = index++;
      }

      this.AddToStepList(Resource.StepTextUsePresetValues);
      this.stepIndexUsePresetValues = index++;

      this.AddToStepList(Resource.StepTextFinish);
      // Finish is always the last step, so index is read without incrementing.
      this.stepIndexFinish = index;

      this.pbxPresetValues.Image = Lanrovel.Gui.Common.CommonResources.ImageQuestion;
    }

    /// <summary>
    /// Rebuilds the protocol text box from wizardReport, scrolls to the end and redraws it; a
    /// failure in the conversion or the RTF assignment is traced and leaves the previous content in
    /// place.
    /// </summary>
    private void RefreshRtfBox()
    {
      // convert the StringBuilder rtf to string rtf
      string stringRtf;
      try
      {
        // The closing part is appended only to this local string, so the builder inside
        // wizardReport stays unchanged and can keep growing.
        stringRtf = this.wizardReport.RtfStringBuilderText + "\\par }"; // \\par} = line break + end of text
      }
      catch (Exception e)
      {
        this.tracing.Exception("Converting StringBuilder to string failed.", e);
        return;
      }
      // assign the string to the rtfBox
      try
      {
        // Assigning malformed RTF raises an exception, which is traced below before returning
        // without scrolling.
        rtbxProtocol.Rtf = stringRtf;
      }
      catch (Exception e)
      {
        this.tracing.Exception("Assigning string to Rtf failed.", e);
        return;
      }
      // scroll to the last line
      try
      {
        // A zero-length selection at the end of the text moves the caret there so ScrollToCaret
        // shows the newest protocol lines.
        rtbxProtocol.Select(rtbxProtocol.Text.Length, 0);
        rtbxProtocol.ScrollToCaret();
      }
      catch (Exception e)
      {
        this.tracing.Exception("Refreshing RtfBox failed.", e);
      }

      // Reached even when scrolling failed, because that failure is only traced.
      rtbxProtocol.Refresh();
    }

    private void BackgroundWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
    {
      // BackgroundWorker raises ProgressChanged on the thread that started the worker, so the UI
      // controls can be updated directly here.
      this.RefreshRtfBox();
    }

    private void copyToClipboardToolStripMenuItem_Click(object sender, EventArgs e)
    {
      // RichTextBox.Copy copies only the current selection; RefreshRtfBox leaves an empty
      // selection, so the user must select text first.
      this.rtbxProtocol.Copy();
    }

    /// <summary>
    /// Appends a step panel below the existing ones. With 2 panels already present, the new panel
    /// is at (3, 71) and is named panel2, its label label2, and its width is the list panel's width
    /// minus 7 (3 pixels on each side plus 1).
    /// </summary>
    private void AddToStepList(string text)
    {
      if (this.stepListPanelList == null)
      {
        this.stepListPanelList = new List<Panel>();
      }

      // Create and add new step panel
      Panel newStepPanel = new Panel
      {
        Location = new Point(StepListPanelHorizontalBorderWidth, StepListPanelVerticalBorderWidth + (this.stepListPanelList.Count * SingleStepPanelHeight)),
        Name = "panel" + this.stepListPanelList.Count.ToString(),
        Size = new Size(this.panelStepList.Width - (StepListPanelHorizontalBorderWidth * 2) - 1, SingleStepPanelHeight)
      };

      // The panel is added to the list after its position and name are computed, because both use
      // the count before the addition.
      this.stepListPanelList.Add(newStepPanel);

      this.panelStepList.Controls.Add(newStepPanel);

      // The label fills the whole panel with white text, so ActiveStep only has to change the
      // panel's BackColor to highlight a step.
      Label newLabel = new Label
      {
        AutoSize = false,
        Dock = System.Windows.Forms.DockStyle.Fill,
        Location = new Point(0, 0),
        Name = "label" + Convert.ToString(this.stepListPanelList.Count - 1, CultureInfo.InvariantCulture),
        TabIndex = 0,
        Text = text,
        TextAlign = ContentAlignment.MiddleLeft,
        ForeColor = System.Drawing.Color.White,
        Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)))
      };

      // add label to corresponding panel
      newStepPanel.Controls.Add(newLabel);
    }

    /// <summary>
    /// Write-only. Both the previous activeStep and the new value must be valid indexes into
    /// stepListPanelList, otherwise the indexer throws; this also holds after InitializeStepList
    /// has rebuilt the list with a different number of steps.
    /// </summary>
    private int ActiveStep
    {
      set
      {
        // deactivate current step
        this.stepListPanelList[this.activeStep].BackColor = panelStepList.BackColor;

        // activate new step 
        this.activeStep = value;
        this.stepListPanelList[this.activeStep].BackColor = System.Drawing.Color.DodgerBlue;
      }
    }

    private void bgwLoad_DoWork(object sender, DoWorkEventArgs e)
    {
      // Worker threads do not use the cultures captured in Initialize on their own, so they are
      // set here before any data is loaded.
      Thread.CurrentThread.CurrentCulture = this.myCurrentCulture;
      Thread.CurrentThread.CurrentUICulture = this.myCurrentUiCulture;

      Engineering.Motor.Contracts.Services.IMotorDescriptionManager motorDescriptionManager 
        = Engineering.SystemManager.GetService<Engineering.Motor.Contracts.Services.IMotorDescriptionManager>();

      // Runs on the worker thread; the grid is only filled afterwards, on the UI thread, by
      // RefreshSelectMotorPanel.
      this.FillDgvDataOfAllMotors(motorDescriptionManager.MotorDescriptionIndex);
    }

    /// <summary>
    /// Runs on the UI thread once loading has ended, so the controls can be changed directly.
    /// </summary>
    private void bgwLoad_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      this.lblPleaseWait.Visible = false;
      this.panelStepSelectMotor.Visible = true;
      // Shows the loaded motors according to the filter boxes as they are at this moment.
      this.RefreshSelectMotorPanel();
    }

    /// <summary>
    /// Every change to any of the four filter boxes, one typed character at a time, re-runs
    /// RefreshSelectMotorPanel to re-filter the motor list.
    /// </summary>
    private void tbC86_TextChanged(object sender, EventArgs e)
    {
      this.RefreshSelectMotorPanel();
    }

    private void tbRatedPowerMin_TextChanged(object sender, EventArgs e)
    {
      this.RefreshSelectMotorPanel();
    }

    private void tbRatedPowerMax_TextChanged(object sender, EventArgs e)
    {
      this.RefreshSelectMotorPanel();
    }

    private void tbMotorName_TextChanged(object sender, EventArgs e)
    {
      this.RefreshSelectMotorPanel();
    }
    #endregion
  }
}
