/*
 * Lets the user pick a motor from the system and user motor description indexes, then gathers the
 * follow-up choices that go with it. When the form is shown, a background worker loads both
 * indexes into rows keyed by Ldp, and the list is then filtered by C86 text, name and a rated
 * power range. Selecting a row builds a selectable motor, fills the details, and shows
 * compatibility and thermal sensor options, while UpdateBtnOk gates OK. OK either closes at once
 * or moves to a thermal sensor step, and SetThermalSensorSettings stores the result. Initialize
 * must run before the form is shown.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;
using System.ComponentModel;
using Lanrovel.Engineering;
using Lanrovel.Gui.Common;
using Lanrovel.Engineering.Gui.Common;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using ParameterId = Lanrovel.Engineering.Parameter.Contracts.Model.ParameterId;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Customization.Contracts.Services;

#endregion

namespace Lanrovel.ParameterDialogs.Devicei900.Basic.Motor
{
  /// <summary>
  /// Form to select a new motor from the motor description index.
  /// </summary>
  public class SelectMotorFromIndexForm : Form
  {

    #region Members
    /// <summary>
    /// The formatting is not fixed to the language.
    /// A value "10.123" has the same meaning for a Japanese user.
    /// If we use a CultureInfo for the format, the value "10.123" would result in "10123" for a Japanese user.
    /// </summary>
    private static readonly CultureInfo FormatCulture = new CultureInfo("en-US", false);
    /// <summary>
    /// Obtained at the end of the constructor; FillListViewDataOfAllMotors logs the number of index
    /// entries it receives through it.
    /// </summary>
    private readonly ITracing tracing;

    /// <summary>
    /// Built in code rather than by the designer and hidden again in
    /// backgroundWorker1_RunWorkerCompleted, so it is on screen only while the motor data loads.
    /// </summary>
    private readonly Label lblPleaseWait;


    /// <summary>
    /// The valid pair is copied from lblC86, so a filter box that parses looks like the rest of the
    /// dialog text.
    /// </summary>
    private readonly Font validInputFont;
    private readonly Color validInputForeColor;
    /// <summary>
    /// Created from validInputFont in the constructor and disposed in Dispose; together with the
    /// blue fore color it marks filter text that failed to parse.
    /// </summary>
    private readonly Font invalidInputFont;
    private readonly Color invalidInputForeColor;

    /// <summary>
    /// Parsed from tbC86 on every refresh, but only to choose the text style; the filter itself
    /// compares the raw box text against each C86Code.
    /// </summary>
    private int c86Value;
    /// <summary>
    /// Reset to 0.0 on each refresh when the box is empty, so an empty minimum keeps every motor
    /// with a rated power of zero or more.
    /// </summary>
    private double ratedPowerMin;
    /// <summary>
    /// Reset to double.MaxValue on each refresh when the box is empty, so an empty maximum removes
    /// no motor.
    /// </summary>
    private double ratedPowerMax = double.MaxValue;

    /// <summary>
    /// FillListViewDataOfAllMotors runs on the background worker, so it reads this value instead of
    /// that thread's own culture, both to format C86 and rated power and to pick the localized
    /// motor name.
    /// </summary>
    private readonly CultureInfo myCurrentCulture;

    /// <summary>
    /// Fetched in Initialize. While it is null, the list selection handler returns before building
    /// a SelectedMotor, and btnOK_Click does nothing.
    /// </summary>
    private IMotorThermalSensorCommissioningService motorThermalSensorCommissioningService;
    /// <summary>
    /// The device, parameter offset and current designation all come from Initialize; the offset is
    /// used only when requesting thermal sensor scenario data in btnOK_Click.
    /// </summary>
    private IDevice myDevice;
    private int myOffset;
    /// <summary>
    /// Used only on the first refresh, to preselect the row whose localized motor name equals this
    /// string exactly.
    /// </summary>
    private string myCurrentMotorDesignation;

    /// <summary>
    /// Filled by the background worker and keyed by Ldp. An entry whose Ldp is already present is
    /// dropped, and because system entries are added before user entries, the system one is kept on
    /// a clash.
    /// </summary>
    private readonly SortedList<string, MotorDataForListView> listViewDataOfAllMotors = new SortedList<string, MotorDataForListView>();
    /// <summary>
    /// Replaced by a new list on every refresh. Its keys are "0_" or "1_" followed by the Ldp, so a
    /// custom motor with Ldp "B" (key "0_B") sorts before a system motor with Ldp "A" (key "1_A").
    /// </summary>
    private SortedList<string, MotorDataForListView> listViewDataOfFilteredMotors = new SortedList<string, MotorDataForListView>();

    /// <summary>
    /// Fetched in btnOK_Click for the selected motor. It decides which thermal sensor step panels
    /// appear and is the input to SetThermalSensorSettings.
    /// </summary>
    private ThermalSensorScenarioData thermalSensorScenarioData;

    /// <summary>
    /// Result handed to callers through the ThermalSensorSettings property; null when there is no
    /// scenario data or the motor is not classified as having a thermal sensor.
    /// </summary>
    private ThermalSensorSettings thermalSensorSettings;

    /// <summary>
    /// Internal value of the placeholder combo item; ThermalSensorSelected treats an item with this
    /// value as no choice.
    /// </summary>
    private const string StringPleaseSelect = "PleaseSelect";
    /// <summary>
    /// Recomputed by UpdateBtnOk for each selection. It sets the OK button text (Next or OK), and
    /// btnOK_Click reads it to decide between the thermal sensor step and closing.
    /// </summary>
    private bool showThermalSensorPage;
    /// <summary>
    /// True only when Initialize received a parameter and a load inertia with magnitude of at least
    /// 1e-4. In that case one of the two radio buttons must be checked before OK is enabled.
    /// </summary>
    private bool userMustDecideAboutInertiaMomentOfLoadUsing;
    /// <summary>
    /// Answer of the motor monitoring service for the device; when true, the monitoring combo is
    /// shown and a value must be picked.
    /// </summary>
    private bool userMustDecideAboutI2XtMonitoring;

    /// <summary>
    /// Source of the monitoring combo texts. The selected text is mapped back to its parameter
    /// value by comparing strings, so two allowed values with the same text would map to the first
    /// one.
    /// </summary>
    private IAllowedValueList allowedValueListOfI2XtMonitoringParameter;
    /// <summary>
    /// True while Initialize fills the monitoring combo, so setting SelectedIndex to the
    /// placeholder is not handled as a user choice.
    /// </summary>
    private bool initializingMonitoringPanel;

    /// <summary>
    /// Placeholder created in InitializeThermalSensorPanel; the combo handler compares by reference
    /// against it to remove it once a real option is chosen.
    /// </summary>
    private ThermalSensorOptionItem pleaseSelectItem;
    /// <summary>
    /// Cleared whenever the motor changes or its thermal sensor panel is hidden, and set only by a
    /// user choice in the combo.
    /// </summary>
    private ThermalSensorOptionItem selectedThermalSensorOptionItem;

    /// <summary>
    /// True while InitializeThermalSensorPanel fills the combo, so the programmatic selection of
    /// index 0 does not change SensorToBeUsed.
    /// </summary>
    private bool initializingThermalSensorPanel;

    /// <summary>
    /// The strategy "MotorsWithUserPackageIdInstallStrategySupported" should be activated with a "custom device" profile as long as
    /// we are using "LXD files" with packmode "user package".
    /// </summary>
    private const string MotorsWithUserPackageIdInstallStrategySupported = "MotorsWithUserPackageIdInstallStrategySupported";
    #endregion

    #region Constructor
    /// <summary>
    /// Must run on the UI thread that shows the form, because it captures that thread's culture for
    /// the worker to use later.
    /// </summary>
    internal SelectMotorFromIndexForm()
    {
      // Captured before anything else, so the later background load formats values with the UI
      // thread's culture.
      myCurrentCulture = Thread.CurrentThread.CurrentCulture; // cache the current culture

      // Creates every designer control; the steps below read lblC86 and set images and texts on
      // designer controls, so they have to follow this call.
      InitializeComponent();

      // The computed size and location should be used to get in line with other dialogs.
      this.InitializeCommonDialog(false);

      // Initialize another label which is only visible while we prepare the motor data.
      // This overlays most of the dialog to avoid any access to the other fields in this dialog.
      this.lblPleaseWait = new Label
      {
        BorderStyle = BorderStyle.FixedSingle,
        Name = "lblPleaseWait",
        Text = "Please wait while loading motor data ...",
        AutoSize = false,
        Size = new Size(458, 124),
        Location = new Point(90, 166),
        TextAlign = ContentAlignment.MiddleCenter
      };
      // The label is added last to the form's controls and stays until the load completes.
      this.Controls.Add(this.lblPleaseWait);


      // Once loading finishes, RunWorkerCompleted moves the focus to tbC86.
      this.lblMotorName.Focus();

      // save font, font color and background color for user notices
      validInputFont = lblC86.Font;
      // Font and color are stored apart because each filter box is switched between the valid and
      // the invalid pair on every refresh.
      validInputForeColor = lblC86.ForeColor;
      invalidInputFont = new Font(validInputFont, System.Drawing.FontStyle.Italic);  // italics
      invalidInputForeColor = Color.Blue;

      // replace Drive Product Name with current System Variable ValueV
      ICustomization customization = SystemManager.GetService<ICustomization>();
      // The notice for an empty description index is prepared here but shown only by
      // RefreshSelectMotorPanel when no motor row could be built.
      this.pictureBoxIndexEmptyInfo.Image = Lanrovel.Gui.Common.CommonResources.ImageInfo;
      this.richTextBoxIndexEmptyInfo.Text = customization.ReplaceProductNames(Lanrovel.ParameterDialogs.Devicei900.Resource.MotorDescriptionIndexIsEmptyText);
      this.labelIndexEmptyInfo.Text = Lanrovel.ParameterDialogs.Devicei900.Resource.MotorDescriptionIndexIsEmptyLabel;

      // Tracing is taken last; it is first used from the worker thread in
      // FillListViewDataOfAllMotors.
      tracing = SystemManager.GetTracing(this);
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets a value indicating whether load moment of inertia for speed control should be ignored
    /// </summary>
    /// <value>
    /// 	<c>true</c> if load moment of inertia for speed control should be ignored, otherwise <c>false</c>.
    /// </value>
    internal bool IgnoreLoadMomentOfInertiaForSpeedController
    {
      // Read by the caller after the dialog closes.
      get
      {
        // When the inertia panel was hidden in Initialize, the radio buttons were never offered,
        // so their state must not be reported.
        if (!userMustDecideAboutInertiaMomentOfLoadUsing)
        {
          return false;
        }

        // Only reached when the user had to choose, and UpdateBtnOk keeps OK disabled until one of
        // the two radio buttons is checked.
        return this.rbtnIgnoreLoadMomentOfInertia.Checked;
      }
    }

    /// <summary>
    /// Stays null until comboBoxMonitoring_SelectedIndexChanged matches a real allowed value. While
    /// the monitoring panel is visible and this is null, OK stays disabled.
    /// </summary>
    internal IParameterValue UserSelectionI2XtMonitoring
    {
      get;
      private set;
    }

    #endregion

    #region Methods
    /// <summary>
    /// Stores the context that the selection and OK handlers need and sets up the optional inertia
    /// and monitoring panels, so it has to be called before the dialog is shown.
    /// </summary>
    internal void Initialize(IDevice device, int parameterOffset, string currentMotorDesignation, double? inertiaMomentOfLoad, IIndexParameter inertiaMomentOfLoadParameter)
    {
      myDevice = device;
      myOffset = parameterOffset;
      myCurrentMotorDesignation = currentMotorDesignation;

      // Both the selection handler and btnOK_Click check this service for null before using it.
      this.motorThermalSensorCommissioningService = SystemManager.GetService<IMotorThermalSensorCommissioningService>();

      // Kept hidden until a selected motor requires the user to pick a thermal sensor.
      panelThermalSensor.Visible = false;

      // The warning images are set in code because the designer leaves these picture boxes without
      // an image.
      pbxPt1000NoSpecific.Image = CommonResources.ImageWarning;
      pbxUnknownSensor.Image = CommonResources.ImageWarning;

      // Initialize load moment of inertia warning panel

      bool inertiaMomentOfLoadIsChecked = false;

      // Example: a value of 0.00005 gives an absolute value below 1e-4, so the panel is hidden and
      // no choice is asked; a value of 0.5 shows the panel.
      if ((inertiaMomentOfLoadParameter == null) || (!inertiaMomentOfLoad.HasValue) || (Math.Abs(inertiaMomentOfLoad.Value) < 1e-4)) // 1e-4 is a random chosen boundary, to avoid problems with floating point rounding errors
      {
        // The form shrinks by the panel's height, so with a 60 px panel the dialog becomes 60 px
        // shorter.
        panelInertiaMomentofLoad.Visible = false;
        // resize dialog to hide disabled panel
        this.Size = new Size(this.Width, this.Height - panelInertiaMomentofLoad.Height);
      }
      else
      {
        // From here on, UpdateBtnOk requires one of the two radio buttons to be checked.
        userMustDecideAboutInertiaMomentOfLoadUsing = true;
        // The designer text carries placeholders: {0} receives the current value, {1} the unit,
        // and {2} the index text and display name of the parameter.
        rbtnValueCurrentlySet.Text = string.Format(rbtnValueCurrentlySet.Text, inertiaMomentOfLoad.Value, inertiaMomentOfLoadParameter.Unit, inertiaMomentOfLoadParameter.IndexText + " " + inertiaMomentOfLoadParameter.DisplayName);
        // The ignore option shows the value 0 with the same unit.
        rbtnIgnoreLoadMomentOfInertia.Text = string.Format(rbtnIgnoreLoadMomentOfInertia.Text, 0, inertiaMomentOfLoadParameter.Unit);

      }

      var motorMonitoringService = SystemManager.GetService<IMotorMonitoring>();
      // The service decides per device whether the monitoring choice is offered at all.
      this.userMustDecideAboutI2XtMonitoring = motorMonitoringService.UserMustDecideAboutI2XtMonitoring(device);

      if (this.userMustDecideAboutI2XtMonitoring)
      {
        // Set before the items are added and cleared after index 0 is selected, so the handler
        // does not treat the placeholder as a choice.
        initializingMonitoringPanel = true;
        panelMonitoring.Visible = true;
        allowedValueListOfI2XtMonitoringParameter = motorMonitoringService.GetAllowedValueListOfI2XtMonitoringParameter(device);
        // The placeholder is item 0; the allowed value texts follow in the order the list returns
        // them.
        comboBoxMonitoring.Items.Add(Resource.PleaseSelect);
        foreach (KeyValuePair<IParameterValue, string> keyValuePair in allowedValueListOfI2XtMonitoringParameter.AllowedValues)
        {
          comboBoxMonitoring.Items.Add(keyValuePair.Value);
        }
        // Selecting the placeholder keeps UserSelectionI2XtMonitoring null, and that keeps OK
        // disabled.
        this.comboBoxMonitoring.SelectedIndex = 0;
        initializingMonitoringPanel = false;
      }
      else
      {
        // With the panel hidden and no items, the monitoring handler is never reached, and
        // UpdateBtnOk skips the monitoring check.
        panelMonitoring.Visible = false;
        allowedValueListOfI2XtMonitoringParameter = null;
      }
    }

    /// <summary>
    /// Returns the entry stored in the Tag of the first selected row, or null when nothing is
    /// selected or the Tag is not an index entry.
    /// </summary>
    internal IMotorDescriptionIndexEntry SelectedMotorDescriptionIndexEntry
    {
      get
      {
        if ((0 < this.lvMotors.SelectedItems.Count) && (this.lvMotors.SelectedItems[0].Tag != null))
        {
          return lvMotors.SelectedItems[0].Tag as IMotorDescriptionIndexEntry;
        }
        return null;
      }
    }

    /// <summary>
    /// Built by the list selection handler through the thermal sensor commissioning service; while
    /// it is null, UpdateBtnOk disables OK.
    /// </summary>
    private ISelectableMotor SelectedMotor { get; set; }

    /// <summary>
    /// Read by the caller after DialogResult.OK; null whenever SetThermalSensorSettings found no
    /// thermal sensor to configure.
    /// </summary>
    internal ThermalSensorSettings ThermalSensorSettings
    {
      get
      {
        return this.thermalSensorSettings;
      }
    }

    /// <summary>
    /// Each keystroke in any of the four filter boxes reruns the whole filter with firstRefresh
    /// false, so the first remaining row becomes selected.
    /// </summary>
    private void tbC86_TextChanged(object sender, EventArgs e)
    {
      this.RefreshSelectMotorPanel(false);
    }

    private void tbRatedPowerMin_TextChanged(object sender, EventArgs e)
    {
      this.RefreshSelectMotorPanel(false);
    }

    private void tbRatedPowerMax_TextChanged(object sender, EventArgs e)
    {
      this.RefreshSelectMotorPanel(false);
    }

    private void tbMotorName_TextChanged(object sender, EventArgs e)
    {
      this.RefreshSelectMotorPanel(false);
    }

    /// <summary>
    /// Validates and styles the three numeric filter boxes, filters all motors into the sorted
    /// filtered list, and refills lvMotors. firstRefresh is true only for the call after loading,
    /// when the current motor is preselected instead of the first row.
    /// </summary>
    private void RefreshSelectMotorPanel(bool firstRefresh)
    {
      // An empty list means the index had no readable entries, so only the notice and the Close
      // button remain usable.
      if (0 == this.listViewDataOfAllMotors.Count)
      {
        // if description index is empty display a notice
        this.panelDescriptionIndexIsEmpty.Visible = true;
        this.btnOK.Visible = false;
        this.btnCancel.Visible = false;
        this.btnClose.Visible = true;

        this.tbC86.Enabled = false;
        this.tbMotorName.Enabled = false;
        this.tbRatedPowerMax.Enabled = false;
        this.tbRatedPowerMin.Enabled = false;
        this.lvDetails.Enabled = false;

        return;
      }
      // These buttons are switched back on every refresh, because the empty-index branch above
      // hides them.
      this.btnOK.Visible = true;
      this.btnCancel.Visible = true;
      this.btnClose.Visible = false;

      // Clear the list view
      this.lvMotors.Items.Clear();
      // A new list is needed because the keys of the previous pass would collide when rows are
      // added again.
      this.listViewDataOfFilteredMotors = new SortedList<string, MotorDataForListView>();

      // Check if filter for C86 is valid integer and if font and color should be changed
      c86Value = 0;
      if (!string.IsNullOrEmpty(this.tbC86.Text))
      {
        // Example: "12" parses to 12 and keeps the normal style, "-3" parses but is negative and
        // is shown in italics, and "abc" fails and is shown in italics. The raw text is still used
        // as a substring filter below.
        if (int.TryParse(this.tbC86.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out c86Value) && 0 <= c86Value)     // usual valid number
        {
          this.tbC86.Font = validInputFont;
          this.tbC86.ForeColor = validInputForeColor;
        }
        else  // invalid number
        {
          this.tbC86.Font = invalidInputFont;
          this.tbC86.ForeColor = invalidInputForeColor;
        }
      }
      else   // empty input - not relevant to batch filter creation
      {
        this.tbC86.Font = validInputFont;
        this.tbC86.ForeColor = validInputForeColor;
      }

      // Check if filter for Rated Power is valid double
      ratedPowerMin = 0.0;
      // A failed parse still writes 0 to ratedPowerMin, because TryParse sets its out value to
      // zero on failure; the lower bound then keeps every motor with a power of zero or more.
      if (!string.IsNullOrEmpty(this.tbRatedPowerMin.Text))
      {
        // Parsing should not be culture specific. A value "10.123" has the same meaning for a Japanese user like a German user.
        if (double.TryParse(this.tbRatedPowerMin.Text.Replace(",","."), NumberStyles.Float, FormatCulture, out this.ratedPowerMin))
        {      // usual valid number
          this.tbRatedPowerMin.Font = validInputFont;
          this.tbRatedPowerMin.ForeColor = validInputForeColor;
        }
        else  // invalid number
        {
          this.tbRatedPowerMin.Font = invalidInputFont;
          this.tbRatedPowerMin.ForeColor = invalidInputForeColor;
        }
      }
      else  // empty input - not relevant to batch filter creation
      {
        this.tbRatedPowerMin.Font = validInputFont;
        this.tbRatedPowerMin.ForeColor = validInputForeColor;
      }

      // Check if filter for Rated Power is valid double
      this.ratedPowerMax = double.MaxValue;
      // A failed parse writes 0 to ratedPowerMax, so only motors with a rated power of zero or
      // less pass the upper bound until the text parses.
      if (!string.IsNullOrEmpty(this.tbRatedPowerMax.Text))
      {
        // Parsing should not be culture specific. A value "10.123" has the same meaning for a Japanese user like a German user.
        if (double.TryParse(this.tbRatedPowerMax.Text.Replace(",", "."), NumberStyles.Float,  FormatCulture, out this.ratedPowerMax))
        {
          this.tbRatedPowerMax.Font = validInputFont;
          this.tbRatedPowerMax.ForeColor = validInputForeColor;
        }
        else  // invalid number
        {
          this.tbRatedPowerMax.Font = invalidInputFont;
          this.tbRatedPowerMax.ForeColor = invalidInputForeColor;
        }
      }
      else  // empty input - not relevant to batch filter creation
      {
        this.tbRatedPowerMax.Font = validInputFont;
        this.tbRatedPowerMax.ForeColor = validInputForeColor;
      }

      // Filter listViewDataOfAllMotors to listViewDataOfFilteredMotors to display in List
      List<ListViewItem> listViewItemsMatchingOldMotor = new List<ListViewItem>();
      // Iterates in Ldp key order; the final display order comes from the keys of the filtered
      // list, not from this loop.
      foreach (MotorDataForListView mLdt in this.listViewDataOfAllMotors.Values)
      {
        // The current motor is looked for before any filter is applied, so it is remembered even
        // if the filters would hide it. The name must match exactly, including case.
        if (firstRefresh && !string.IsNullOrEmpty(this.myCurrentMotorDesignation) && mLdt.MotorName.Equals(this.myCurrentMotorDesignation))
        {
          // Save this item to select it after filtering and remove potential previous value
          listViewItemsMatchingOldMotor.Add(mLdt.ListViewItem);
        }
        // Case-insensitive substring match: a filter "abc" keeps a motor named "XABCY".
        if (!string.IsNullOrEmpty(this.tbMotorName.Text) && !mLdt.MotorName.ToUpperInvariant().Contains(this.tbMotorName.Text.ToUpperInvariant()))
          continue;

        // Case-sensitive substring match on the displayed code. Custom motors have an empty code,
        // so any non-empty C86 filter hides them.
        if (!string.IsNullOrEmpty(this.tbC86.Text) && !mLdt.C86Code.Contains(this.tbC86.Text))
          continue;

        // Both bounds are inclusive: with a minimum of 1.5, a motor rated exactly 1.5 is kept.
        if (this.ratedPowerMin > mLdt.RatedPowerValue)
          continue;

        if (this.ratedPowerMax < mLdt.RatedPowerValue)
          continue;

        // Custom motors should be always displayed before system motors.
        // We can achieve this if we use a key for the sorted list, which results in "0_LDP" for a custom motor and "1_LDP" for a SYS motor.
        // Because of the ASCII table "0_LDP" comes before "1_LDP" and "0" < "1" will return "true" like expected.
        string key = string.Format("{0}_{1}", (MotorDescriptionType.Custom == mLdt.MotorDescriptionIndexEntry.MotorDescriptionType)?"0":"1", mLdt.MotorDescriptionIndexEntry.Ldp);
        // The keys cannot collide, because the all-motors list already holds each Ldp only once.
        this.listViewDataOfFilteredMotors.Add(key, mLdt);
      }

      // If old motor is in the list ensure is visible.
      // If not and there is only one item in the list select it
      // If not and there is more than one item in the list select the first
      // If not and there is no item in the list disable the OK button
      // Add the filtered motors to the list view

      foreach (MotorDataForListView mLdt in this.listViewDataOfFilteredMotors.Values)
      {
        // The same ListViewItem objects are added again on every refresh; the Items.Clear above
        // removes them first, since an item can belong to only one list view.
        this.lvMotors.Items.Add(mLdt.ListViewItem);
      }
      if (firstRefresh)
      {
        // The old motor is preselected only when exactly one row has its name; with zero or
        // several matches, nothing is selected on the first refresh.
        if (1 == listViewItemsMatchingOldMotor.Count)
        {
          // Uses the item's index after it was added above, and scrolls it into view before
          // selecting it.
          this.lvMotors.EnsureVisible(listViewItemsMatchingOldMotor[0].Index);
          listViewItemsMatchingOldMotor[0].Selected = true;
        }
      }
      else
      {
        if (0 < this.lvMotors.Items.Count)
        {
          // Selecting a row raises lvMotors_SelectedIndexChanged, which fills the details and
          // recomputes the OK button.
          this.lvMotors.Items[0].Selected = true;
        }
        else
        {
          // With no row left, the selection handler does not run, so OK is disabled here.
          this.btnOK.Enabled = false;
        }
      }
      this.lvMotors.Refresh();
    }

    /// <summary>
    /// The load starts only after the form is on screen, so the please-wait label is visible while
    /// the indexes are read.
    /// </summary>
    private void SelectMotorForm_Shown(object sender, EventArgs e)
    {
      this.backgroundWorker1.RunWorkerAsync();
    }

    /// <summary>
    /// Runs on the worker thread. It builds plain data and ListViewItem objects but does not touch
    /// any form control; the list view is filled later on the UI thread.
    /// </summary>
    private void FillListViewDataOfAllMotors(IList<IMotorDescriptionIndexEntry> listOfAllIndexEntries)
    {
      this.tracing.Info("Fill list view using {0} motor description index entries", listOfAllIndexEntries.Count);

      // Cleared so that a second load does not keep rows from an earlier one.
      this.listViewDataOfAllMotors.Clear();

      foreach (IMotorDescriptionIndexEntry motorDescriptionIndexEntry in listOfAllIndexEntries)
      {
        // Try to get the data for a ListViewItem, simply skip this entry if something goes wrong (possibly unsupported LXD schema).
        try
        {
          var c86 = motorDescriptionIndexEntry.LanrovelMotorIdC86;
          // The C86 number is formatted with the UI culture that was cached in the constructor.
          string motorC86Code = c86.ToString(myCurrentCulture);

          if (motorDescriptionIndexEntry.MotorDescriptionType == MotorDescriptionType.Custom)
          {
            // Do not show a C86 code for a custom motor. Too many customers have C86 codes that were not released by Lanrovel.
            motorC86Code = string.Empty;
          }

          // motor name with priority to the current culture and fallback of "en-US"
          string motorName;
          string localizedMotorName;
          // Lookup order: the UI culture first, then the en-US name. An exception from this lookup
          // is caught below, and the entry is skipped.
          if (motorDescriptionIndexEntry.MotorNameList.TryGetValue(this.myCurrentCulture, out localizedMotorName))
          {
            motorName = localizedMotorName;
          }
          else
          {
            motorName = motorDescriptionIndexEntry.MotorNameList[LXD.CiEnUs];
          }

          // Defaults to 0 when the item is missing, has an error, or does not parse; such motors
          // pass the default filter bounds.
          double ratedPower = 0.0;
          IResult<IMotorItem> getMotorItemResult = motorDescriptionIndexEntry.GetMotorItem("RatedPower");
          if (getMotorItemResult != null && !getMotorItemResult.HasError && getMotorItemResult.ResultObject != null)
          {
            double tempRatedPower;
            // Parsing should not be culture specific. A value "10.123" has the same meaning for a Japanese user like a German user.
            if (double.TryParse(getMotorItemResult.ResultObject.Value, NumberStyles.Float, LXD.NUMERICFORMATPROVIDER, out tempRatedPower))
            {
              ratedPower = tempRatedPower;
            }
          }

          // The three texts line up with columnC86, columnName and columnRatedPower. The Tag
          // carries the index entry for the selection handler and
          // SelectedMotorDescriptionIndexEntry.
          ListViewItem item = new ListViewItem(new[] { motorC86Code, motorName, ratedPower.ToString(myCurrentCulture) }) {Tag = motorDescriptionIndexEntry};

          var motorDataForListView = new MotorDataForListView
          {
            C86Code = motorC86Code,
            MotorName = motorName,
            RatedPowerValue = ratedPower,
            MotorDescriptionIndexEntry = motorDescriptionIndexEntry,
            ListViewItem = item
          };

          // Add the motor data for the list view to the sorted list, but only if we do not already have an entry with the same LDP
          if (!this.listViewDataOfAllMotors.ContainsKey(motorDescriptionIndexEntry.Ldp))
          {
            // When a later entry has an Ldp that is already present, it is left out silently.
            this.listViewDataOfAllMotors.Add(motorDescriptionIndexEntry.Ldp, motorDataForListView);
          }
        }
        catch
        {
          // Maybe the description index entry uses an LXD schema that is not supported. In this case simply skip this entry.
        }
      }
    }

    /// <summary>
    /// Runs on the thread pool: it loads both indexes through the description manager and hands
    /// their combined entries to FillListViewDataOfAllMotors.
    /// </summary>
    private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
    {
      IMotorDescriptionManager mdm = SystemManager.GetService<IMotorDescriptionManager>();
      mdm.LoadDescriptionIndex();
      mdm.LoadUserDescriptionIndex();
      var listOfAllIndexEntries = new List<IMotorDescriptionIndexEntry>();
      // System entries are added before user entries, so FillListViewDataOfAllMotors keeps the
      // system entry when an Ldp appears in both indexes.
      listOfAllIndexEntries.AddRange(mdm.MotorDescriptionIndex.Entries); // add entries of system motors
      listOfAllIndexEntries.AddRange(mdm.UserMotorDescriptionIndex.Entries); // add entries of user motors

      this.FillListViewDataOfAllMotors(listOfAllIndexEntries);
    }

    /// <summary>
    /// Runs on the UI thread after DoWork. It swaps the wait label for the selection panel and
    /// performs the first refresh, which may preselect the current motor.
    /// </summary>
    private void backgroundWorker1_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
    {
      this.lblPleaseWait.Visible = false;
      this.panelSelectMotor.Visible = true;

      // firstRefresh true makes this the only pass that looks for the current motor designation.
      this.RefreshSelectMotorPanel(true);

      this.tbC86.Focus();
    }

    private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
    }

    /// <summary>
    /// Rebuilds everything that depends on the selected row: SelectedMotor, the details list, the
    /// compatibility hint and the thermal sensor combo, and finally the OK button state.
    /// </summary>
    private void lvMotors_SelectedIndexChanged(object sender, EventArgs e)
    {
      // The details are cleared before any early return, so an empty selection shows no stale
      // details.
      this.lvDetails.Items.Clear();
      // A refresh clears the list view, which raises this handler with nothing selected; it
      // returns here without touching SelectedMotor.
      if (1 != this.lvMotors.SelectedItems.Count)
      {
        return;
      }

      var motorDescriptionIndexEntry = this.lvMotors.SelectedItems[0].Tag as IMotorDescriptionIndexEntry;

      if (motorDescriptionIndexEntry == null)
      {
        // A row without an index entry leaves no motor, so UpdateBtnOk would keep OK disabled.
        this.SelectedMotor = null;
        return;
      }

      if (this.motorThermalSensorCommissioningService == null)
      {
        return;
      }

      // All later checks in this handler, in UpdateBtnOk and in btnOK_Click work on this
      // selectable motor.
      this.SelectedMotor = this.motorThermalSensorCommissioningService.CreateSelectableMotor(motorDescriptionIndexEntry);

      // Populate the Description fields
      var getMotorItemResult = motorDescriptionIndexEntry.GetMotorItem("MotorCircuitConfiguration");
      // The value "Stern" shows the star text, and any other non-null value shows the delta text.
      if (getMotorItemResult != null && getMotorItemResult.ResultObject != null && getMotorItemResult.ResultObject.Value != null)
      {
        // The MakeMotorParameterSetDeliverable method inverted the displayed value for MotorCircuitConfiguration (star <-> delta)
        // Displaying false values in the ListView is therefore not advisable.
        var myLv = (getMotorItemResult.ResultObject.Value.Equals("Stern")) ? new ListViewItem(new[] { Resource.MotorCircuitConfiguration, Resource.StarConnection }) : new ListViewItem(new[] { Resource.MotorCircuitConfiguration, Resource.DeltaConnection });
        this.lvDetails.Items.Add(myLv);
      }

      // Isolation class and motor type are shown as stored, without number parsing.
      getMotorItemResult = motorDescriptionIndexEntry.GetMotorItem("IsolationClass");
      if (getMotorItemResult != null && getMotorItemResult.ResultObject != null)
      {
        var myLv = new ListViewItem(new[] { Resource.IsolationClass, getMotorItemResult.ResultObject.Value });
        this.lvDetails.Items.Add(myLv);
      }

      getMotorItemResult = motorDescriptionIndexEntry.GetMotorItem("MotorType");
      if (getMotorItemResult != null && getMotorItemResult.ResultObject != null)
      {
        var myLv = new ListViewItem(new[] { Resource.MotorType, getMotorItemResult.ResultObject.Value });
        this.lvDetails.Items.Add(myLv);
      }

      getMotorItemResult = motorDescriptionIndexEntry.GetMotorItem("RatedCosinePhi");
      if (getMotorItemResult != null && getMotorItemResult.ResultObject != null)
      {
        // Cosine phi has no unit and is shown as a number only.
        var myLv = new ListViewItem(new[] { Resource.RatedCosinePhi, GetDoubleValueString(getMotorItemResult.ResultObject) });
        this.lvDetails.Items.Add(myLv);
      }

      getMotorItemResult = motorDescriptionIndexEntry.GetMotorItem("RatedCurrent");
      if (getMotorItemResult != null && getMotorItemResult.ResultObject != null)
      {
        // A null unit becomes an empty string, so the value ends in a single trailing space, for
        // example "12 " instead of "12 A".
        var myLv = new ListViewItem(new[] { Resource.RatedCurrent, GetDoubleValueString(getMotorItemResult.ResultObject) + " " + (getMotorItemResult.ResultObject.Unit ?? string.Empty) });
        this.lvDetails.Items.Add(myLv);
      }

      getMotorItemResult = motorDescriptionIndexEntry.GetMotorItem("RatedFrequency");
      if (getMotorItemResult != null && getMotorItemResult.ResultObject != null)
      {
        var myLv = new ListViewItem(new[] { Resource.RatedFrequency, GetDoubleValueString(getMotorItemResult.ResultObject) + " " + (getMotorItemResult.ResultObject.Unit ?? string.Empty) });
        this.lvDetails.Items.Add(myLv);
      }

      getMotorItemResult = motorDescriptionIndexEntry.GetMotorItem("RatedPower");
      if (getMotorItemResult != null && getMotorItemResult.ResultObject != null)
      {
        // Rated power is read again here for display; the list column uses the value parsed during
        // loading.
        var myLv = new ListViewItem(new[] { Resource.RatedPower, GetDoubleValueString(getMotorItemResult.ResultObject) + " " + (getMotorItemResult.ResultObject.Unit ?? string.Empty) });
        this.lvDetails.Items.Add(myLv);
      }

      getMotorItemResult = motorDescriptionIndexEntry.GetMotorItem("RatedSpeed");
      if (getMotorItemResult != null && getMotorItemResult.ResultObject != null)
      {
        var myLv = new ListViewItem(new[] { Resource.RatedSpeed, GetDoubleValueString(getMotorItemResult.ResultObject) + " " + (getMotorItemResult.ResultObject.Unit ?? string.Empty) });
        this.lvDetails.Items.Add(myLv);
      }

      getMotorItemResult = motorDescriptionIndexEntry.GetMotorItem("RatedVoltage");
      if (getMotorItemResult != null && getMotorItemResult.ResultObject != null)
      {
        var myLv = new ListViewItem(new[] { Resource.RatedVoltage, GetDoubleValueString(getMotorItemResult.ResultObject) + " " + (getMotorItemResult.ResultObject.Unit ?? string.Empty) });
        this.lvDetails.Items.Add(myLv);
      }

      //Check if text and symbol for compatibility warning/hint need to be displayed and set the right texts

      if (MotorHasUnsupportedCompatibilityEntries(this.SelectedMotor, Category.Abort))
      {
        // Abort is checked before warning, so a motor with both kinds of unsupported entries shows
        // only the abort hint.
        this.panelCompatibility.Visible = true;
        this.labelCompatibility.Text = Resource.CompatibilityHint1;
        this.pictureBoxCompatibility.Image = Resource.message_abort_20x20;
      }
      else if (MotorHasUnsupportedCompatibilityEntries(this.SelectedMotor, Category.Warning))
      {
        this.panelCompatibility.Visible = true;
        this.labelCompatibility.Text = Resource.CompatibilityHint2;
        this.pictureBoxCompatibility.Image = Resource.message_warning_20x20;
      }
      else
      {
        // The hint panel is hidden for motors without unsupported entries, including when
        // SelectedMotor is null.
        this.panelCompatibility.Visible = false;
      }

      // true asks for the thermal sensor combo to be rebuilt for the new motor when the user has
      // to choose a sensor.
      this.RefreshThermalSensorGuiElements(true);

      // Called last so that the check reads the panel visibility set by the step above.
      this.UpdateBtnOk();

    }

    /// <summary>
    /// Parses an invariant-style number and reformats it for the UI culture, so "0.85" is shown as
    /// "0,85" under a culture that uses a decimal comma. Text that does not parse is returned
    /// unchanged; a null item or value gives an empty string.
    /// </summary>
    private string GetDoubleValueString(IMotorItem item)
    {
      if (item == null || item.Value == null)
      {
        return string.Empty;
      }
      double motorItemDoubleValue;
      // Parsing should not be culture specific. A value "10.123" has the same meaning for a Japanese user like a German user.
      if (double.TryParse(item.Value, System.Globalization.NumberStyles.Float, LXD.NUMERICFORMATPROVIDER, out motorItemDoubleValue))
      {
        return motorItemDoubleValue.ToString(this.myCurrentCulture);
      }
      return item.Value;
    }

    /// <summary>
    /// Sets the OK text first, then walks the blocking conditions in order and returns at the first
    /// one that applies; OK is enabled only when none of them hold.
    /// </summary>
    private void UpdateBtnOk()
    {
      if (this.motorThermalSensorCommissioningService != null)
      {
        // Recomputed on each call, so btnOK_Click always acts on the answer for the currently
        // selected motor.
        this.showThermalSensorPage = this.motorThermalSensorCommissioningService.ShowThermalSensorPage(this.myDevice, this.SelectedMotor);
        this.btnOK.Text = this.showThermalSensorPage ? Resource.Next : Resource.OK;
      }
      else
      {
        this.btnOK.Text = Resource.OK;
      }

      if (this.SelectedMotor == null)
      {
        // We have no SelectableMotor -  therefore disable the OK button.
        this.btnOK.Enabled = false;
        return;
      }

      // A motor with an unsupported abort-category entry cannot be confirmed, even though it can
      // still be selected and inspected.
      if (MotorHasUnsupportedCompatibilityEntries(this.SelectedMotor, Category.Abort))
      {
        // Disable the OK button when "Category.Abort" is set.
        this.btnOK.Enabled = false;
        return;
      }

      // Applies only when Initialize showed the inertia panel. Both radio buttons start unchecked,
      // so the user must pick one.
      if (this.userMustDecideAboutInertiaMomentOfLoadUsing &&
         !this.rbtnValueCurrentlySet.Checked &&
         !this.rbtnIgnoreLoadMomentOfInertia.Checked)
      {
        // User has not decided on using load moment of inertia -  therefore disable the OK button.
        this.btnOK.Enabled = false;
        return;
      }

      // The placeholder item counts as no selection, see ThermalSensorSelected.
      if (this.panelThermalSensor.Visible && !this.ThermalSensorSelected)
      {
        // User has not yet selected a thermal sensor - therefore disable the OK button.
        this.btnOK.Enabled = false;
        return;
      }

      // The monitoring choice is required only while its panel is visible.
      if ( this.panelMonitoring.Visible && (this.UserSelectionI2XtMonitoring == null))
      {
        // User has not yet selected a monitoring setting - therefore disable the OK button.
        this.btnOK.Enabled = false;
        return;
      }

      this.btnOK.Enabled = true;
    }

    /// <summary>
    /// Either closes the dialog with default thermal sensor settings, or switches to the thermal
    /// sensor step with the panels that match the scenario data.
    /// </summary>
    private void btnOK_Click(object sender, EventArgs e)
    {
      if (this.SelectedMotor?.MotorDescriptionIndexEntry == null || this.motorThermalSensorCommissioningService == null)
      {
        return;
      }

      // Fetched on every click, so going back and choosing another motor gives fresh data.
      this.thermalSensorScenarioData = this.motorThermalSensorCommissioningService.GetThermalSensorScenarioData(
        this.myDevice,
        this.myOffset,
        this.SelectedMotor);

      if (this.showThermalSensorPage)
      {
        // Display Individual classification data for the selected motor

        this.lblInverterNameAndVersion.Text = this.thermalSensorScenarioData.InverterNameAndVersion;
        this.lblThermalSensorValue.Text = this.thermalSensorScenarioData.ThermalSensorText;
        this.lblThermalSensorValue_2.Text = this.thermalSensorScenarioData.ThermalSensorText;
        this.lblMotorContext.Text = string.Format(CultureInfo.CurrentCulture, Resource.OfMotor, this.thermalSensorScenarioData.MotorContext);
        this.lblMotorContext_2.Text = string.Format(CultureInfo.CurrentCulture, Resource.OfMotor, this.thermalSensorScenarioData.MotorContext);

        // The branches are checked in order and the first match wins. In this one, the inverter
        // supports the Pt1000 sensor and provides a characteristic, so its interpolation points
        // are shown and the thermal OK button keeps its state.
        if (this.thermalSensorScenarioData.MotorClassification == MotorClassification.YesThermalSensorPresent
            && this.thermalSensorScenarioData.ThermalSensor == ThermalSensor.Pt1000
            && this.thermalSensorScenarioData.InverterSupportsThermalSensor == InverterFirmwareSupportsThermalSensor.Yes
            && this.thermalSensorScenarioData.InverterProvidesSpecificCharacteristic)
        {
          this.lblProblemDescription.Text = Resource.InverterWithoutPredefinedSensorCharacteristic;

          this.lblPt1000InterpolationPoint1.Text = string.Format(CultureInfo.CurrentCulture, Resource.InterpolationPoint1, this.thermalSensorScenarioData.ApproximatedLinearCharacteristic.InterpolationPoint1.Temperature, this.thermalSensorScenarioData.ApproximatedLinearCharacteristic.InterpolationPoint1.Resistance);
          this.lblPt1000InterpolationPoint2.Text = string.Format(CultureInfo.CurrentCulture, Resource.InterpolationPoint2, this.thermalSensorScenarioData.ApproximatedLinearCharacteristic.InterpolationPoint2.Temperature, this.thermalSensorScenarioData.ApproximatedLinearCharacteristic.InterpolationPoint2.Resistance);

          this.panelHead.Visible = true;

          this.panelMotorWithPt1000.Visible = true;
          this.panelMotorWithPt1000NoSpecificCharacteristicAvailable.Visible = false;
          this.panelMotorWithPt1000And2Ptc.Visible = false;
          this.panelMotorWithPt1000And2PtcNoSpecificCharacteristicAvailable.Visible = false;
          this.panelHeadUnknownThermalSensor.Visible = false;
          this.panelUnknownThermalSensor.Visible = false;
        }
        else if (this.thermalSensorScenarioData.MotorClassification == MotorClassification.YesThermalSensorPresent
                 && this.thermalSensorScenarioData.ThermalSensor == ThermalSensor.Pt1000
                 && this.thermalSensorScenarioData.InverterSupportsThermalSensor == InverterFirmwareSupportsThermalSensor.Yes
                 && !this.thermalSensorScenarioData.InverterProvidesSpecificCharacteristic)
        {
          // Without a specific characteristic, the thermal OK button is disabled until
          // cbxConfirmWithoutSensorParameterization is checked.
          this.lblProblemDescription.Text = Resource.InverterWithoutPredefinedSensorCharacteristic;

          this.pbxPt1000NoSpecific.Image = CommonResources.ImageWarning;

          this.btnThermalSensorOK.Enabled = false;

          this.panelHead.Visible = true;

          this.panelMotorWithPt1000.Visible = false;
          this.panelMotorWithPt1000NoSpecificCharacteristicAvailable.Visible = true;
          this.panelMotorWithPt1000And2Ptc.Visible = false;
          this.panelMotorWithPt1000And2PtcNoSpecificCharacteristicAvailable.Visible = false;
          this.panelHeadUnknownThermalSensor.Visible = false;
          this.panelUnknownThermalSensor.Visible = false;
        }
        else if (this.thermalSensorScenarioData.MotorClassification == MotorClassification.YesThermalSensorPresent
                 && this.thermalSensorScenarioData.ThermalSensor == ThermalSensor.Combi3
                 && this.thermalSensorScenarioData.InverterSupportsThermalSensor == InverterFirmwareSupportsThermalSensor.Yes
                 && this.thermalSensorScenarioData.InverterProvidesSpecificCharacteristic)
        {
          // For the combined sensor, the first radio button is checked by default;
          // SetThermalSensorSettings reads this choice.
          this.lblProblemDescription.Text = Resource.InverterWithoutPredefinedSensorCharacteristic;

          this.lblPt1000And2PtcInterpolationPoint1.Text = string.Format(CultureInfo.CurrentCulture, Resource.InterpolationPoint1, this.thermalSensorScenarioData.ApproximatedLinearCharacteristic.InterpolationPoint1.Temperature, this.thermalSensorScenarioData.ApproximatedLinearCharacteristic.InterpolationPoint1.Resistance);
          this.lblPt1000And2PtcInterpolationPoint2.Text = string.Format(CultureInfo.CurrentCulture, Resource.InterpolationPoint2, this.thermalSensorScenarioData.ApproximatedLinearCharacteristic.InterpolationPoint2.Temperature, this.thermalSensorScenarioData.ApproximatedLinearCharacteristic.InterpolationPoint2.Resistance);

          this.rbtnPt1000And2xPtc_1.Checked = true;

          this.panelHead.Visible = true;

          this.panelMotorWithPt1000.Visible = false;
          this.panelMotorWithPt1000NoSpecificCharacteristicAvailable.Visible = false;
          this.panelMotorWithPt1000And2Ptc.Visible = true;
          this.panelMotorWithPt1000And2PtcNoSpecificCharacteristicAvailable.Visible = false;
          this.panelHeadUnknownThermalSensor.Visible = false;
          this.panelUnknownThermalSensor.Visible = false;
        }
        else if (this.thermalSensorScenarioData.MotorClassification == MotorClassification.YesThermalSensorPresent
                 && this.thermalSensorScenarioData.ThermalSensor == ThermalSensor.Combi3
                 && this.thermalSensorScenarioData.InverterSupportsThermalSensor == InverterFirmwareSupportsThermalSensor.Yes
                 && !this.thermalSensorScenarioData.InverterProvidesSpecificCharacteristic)
        {
          // This variant shows the panel for the combined sensor without a specific
          // characteristic. The first radio button is still checked, and that is the state
          // SetThermalSensorSettings reads.
          this.lblProblemDescription.Text = Resource.InverterWithoutPredefinedSensorCharacteristic;

          this.lblPt1000And2PtcInterpolationPoint1.Text = string.Format(CultureInfo.CurrentCulture, Resource.InterpolationPoint1, this.thermalSensorScenarioData.ApproximatedLinearCharacteristic.InterpolationPoint1.Temperature, this.thermalSensorScenarioData.ApproximatedLinearCharacteristic.InterpolationPoint1.Resistance);
          this.lblPt1000And2PtcInterpolationPoint2.Text = string.Format(CultureInfo.CurrentCulture, Resource.InterpolationPoint2, this.thermalSensorScenarioData.ApproximatedLinearCharacteristic.InterpolationPoint2.Temperature, this.thermalSensorScenarioData.ApproximatedLinearCharacteristic.InterpolationPoint2.Resistance);

          this.rbtnPt1000And2xPtc_1.Checked = true;

          this.panelHead.Visible = true;

          this.panelMotorWithPt1000.Visible = false;
          this.panelMotorWithPt1000NoSpecificCharacteristicAvailable.Visible = false;
          this.panelMotorWithPt1000And2Ptc.Visible = false;
          this.panelMotorWithPt1000And2PtcNoSpecificCharacteristicAvailable.Visible = true;
          this.panelHeadUnknownThermalSensor.Visible = false;
          this.panelUnknownThermalSensor.Visible = false;
        }
        else if (this.thermalSensorScenarioData.ThermalSensor == ThermalSensor.Unknown)
        {
          // The tool name is put into both the heading and the hint texts.
          string listOfSupportedTools = "EASY Starter";

          this.lblHeadUnknownSensor_1.Text = string.Format(CultureInfo.CurrentCulture, Resource.PresentToolVersionIsNotPrepared, listOfSupportedTools);
          this.lblUnknownSensor_2.Text = string.Format(CultureInfo.CurrentCulture, Resource.NewerToolVersionIsRecommended, listOfSupportedTools);
          this.lblProblemDescription.Text = Resource.InverterWithoutPredefinedSensorCharacteristic;

          // Stays disabled until cbxConfirmWithoutSensorParameterizationForUnknownSensor is
          // checked.
          this.btnThermalSensorOK.Enabled = false;

          this.panelHead.Visible = false;

          this.panelMotorWithPt1000.Visible = false;
          this.panelMotorWithPt1000NoSpecificCharacteristicAvailable.Visible = false;
          this.panelMotorWithPt1000And2Ptc.Visible = false;
          this.panelMotorWithPt1000And2PtcNoSpecificCharacteristicAvailable.Visible = false;
          this.panelHeadUnknownThermalSensor.Visible = true;
          this.panelUnknownThermalSensor.Visible = true;
        }
        else if (this.thermalSensorScenarioData.ThermalSensor != ThermalSensor.Unknown
                 && this.thermalSensorScenarioData.InverterSupportsThermalSensor == InverterFirmwareSupportsThermalSensor.Yes)
        {
          // Any other known sensor on a supporting inverter reuses the Pt1000 panel for the case
          // with no specific characteristic, which also needs its confirm checkbox.
          this.lblProblemDescription.Text = Resource.InverterWithoutPredefinedSensorCharacteristic;

          this.btnThermalSensorOK.Enabled = false;

          this.panelHead.Visible = true;

          this.panelMotorWithPt1000.Visible = false;
          this.panelMotorWithPt1000NoSpecificCharacteristicAvailable.Visible = true;
          this.panelMotorWithPt1000And2Ptc.Visible = false;
          this.panelMotorWithPt1000And2PtcNoSpecificCharacteristicAvailable.Visible = false;
          this.panelHeadUnknownThermalSensor.Visible = false;
          this.panelUnknownThermalSensor.Visible = false;
        }

        // The second step replaces the selection panel. The dialog stays open until
        // btnThermalSensorOK or its cancel button is pressed.
        this.panelSelectMotor.Visible = false;
        this.panelStepThermalSensor.Visible = true;
      }

      // Without the thermal step, the settings are built right away and the dialog closes with OK.
      if (!this.showThermalSensorPage)
      {
        // no data from thermal sensor page - use defaults from "description index entry" instead.
        this.SetThermalSensorSettings();
        this.DialogResult = DialogResult.OK;
      }
    }

    /// <summary>
    /// The thermal OK button follows the confirm checkbox, so unchecking it disables the button
    /// again.
    /// </summary>
    private void cbxConfirmWithoutSensorParameterization_CheckedChanged(object sender, EventArgs e)
    {
      this.btnThermalSensorOK.Enabled = this.cbxConfirmWithoutSensorParameterization.Checked;
    }

    private void cbxConfirmWithoutSensorParameterizationForUnknownSensor_CheckedChanged(object sender, EventArgs e)
    {
      this.btnThermalSensorOK.Enabled = this.cbxConfirmWithoutSensorParameterizationForUnknownSensor.Checked;
    }

    /// <summary>
    /// Turns the visible choices of the thermal step into settings before closing with OK.
    /// </summary>
    private void btnThermalSensorOK_Click(object sender, EventArgs e)
    {
      this.SetThermalSensorSettings();
      this.DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// Builds thermalSensorSettings from the scenario data and, for the combined sensor on a
    /// supporting inverter, sets the characteristic from the radio choice or the inverter's
    /// capability.
    /// </summary>
    private void SetThermalSensorSettings()
    {
      // No scenario data, or a motor not classified as having a thermal sensor, leaves the
      // settings null for the caller.
      if (this.thermalSensorScenarioData == null || this.thermalSensorScenarioData.MotorClassification != MotorClassification.YesThermalSensorPresent)
      {
        this.thermalSensorSettings = null;
        return;
      }

      // The factory may return null, in which case the rest is skipped.
      this.thermalSensorSettings = ThermalSensorSettings.CreateThermalSensorSettings(
        this.thermalSensorScenarioData);

      if (this.thermalSensorSettings == null)
      {
        return;
      }

      // Only the combined sensor on a supporting inverter needs a characteristic chosen here;
      // other sensors keep what the factory set.
      if (this.thermalSensorScenarioData.MotorClassification == MotorClassification.YesThermalSensorPresent
          && this.thermalSensorScenarioData.ThermalSensor == ThermalSensor.Combi3
          && this.thermalSensorScenarioData.InverterSupportsThermalSensor == InverterFirmwareSupportsThermalSensor.Yes)
      {
        // inverter supports PTC2 AND PT1000 -> PTC3 Dialog

        if (this.thermalSensorScenarioData.InverterProvidesSpecificCharacteristic)
        {
          // inverter supports PTC2 AND PT1000 AND can provide the approximation

          if (this.rbtnPt1000And2xPtc_1.Checked)
          {
            // The first radio button selects the linear approximation based on three key points
            // for all sensors.
            this.thermalSensorSettings.SetAllSensorCharacteristics(
              ThermalSensorSettings.ThermalSensorCharacteristic.ApproximationToLinearCurveBasedOnThreeKey);
          }
          else
          {
            // The second radio button selects the specific curve and stores the approximated
            // characteristic from the scenario data as that curve.
            this.thermalSensorSettings.SetAllSensorCharacteristics(
              ThermalSensorSettings.ThermalSensorCharacteristic.SpecificCharacteristicCurve);

            this.thermalSensorSettings.SpecificCharacteristic = this.thermalSensorScenarioData.ApproximatedLinearCharacteristic;
          }
        }
        else
        {
          // inverter supports PTC2 AND PT1000 BUT can NOT provide the approximation

          this.thermalSensorSettings.SetAllSensorCharacteristics(
            ThermalSensorSettings.ThermalSensorCharacteristic.ApproximationToLinearCurveBasedOnThreeKey);
        }
      }

    }

    /// <summary>
    /// Refreshes the thermal sensor gui elements.
    /// </summary>
    /// <param name="initializeThermalSensorPanel">if set to <c>true</c> the thermal sensor panel will be initialized.</param>
    private void RefreshThermalSensorGuiElements(bool initializeThermalSensorPanel)
    {
      // The first three branches hide the panel, forget the chosen option and empty the combo;
      // they differ only in what they write to SensorToBeUsed.
      if (this.SelectedMotor == null)
      {
        this.panelThermalSensor.Visible = false;
        this.selectedThermalSensorOptionItem = null;
        this.comboBoxThermalSensor.Items.Clear();
        // skip this step and continue with updating the OK-button
      }
      else if (!this.DeviceSupportsThermalSensorParameterization)
      {
        // Device has no parameterization for thermal sensor - disable GUI elements
        this.panelThermalSensor.Visible = false;
        this.selectedThermalSensorOptionItem = null;
        this.comboBoxThermalSensor.Items.Clear();

        // The sensor value is a fixed text that marks the device as not supporting sensor
        // parameterization.
        this.SelectedMotor.SensorToBeUsed = "No thermal sensor parameterization";
      }
      else if (!this.SelectedMotor.UserHasToSelectThermalSensor)
      {
        this.panelThermalSensor.Visible = false;
        this.selectedThermalSensorOptionItem = null;
        this.comboBoxThermalSensor.Items.Clear();

        // no individual data about the thermal sensor is available -> use the generic data from the motor description index entry
        if (this.SelectedMotor.ThermalSensorDescriptionData != null)
        {
          // When the user need not choose, the sensor comes from the index entry's description
          // data, or the same fixed text when there is none.
          this.SelectedMotor.SensorToBeUsed = this.SelectedMotor.ThermalSensorDescriptionData.ThermalSensor;
        }
        else
        {
          this.SelectedMotor.SensorToBeUsed = "No thermal sensor parameterization";
        }
      }
      else // SelectedMotor.UserHasToSelectThermalSensor == true
      {
        // With false, an existing combo and its selection are kept.
        if (initializeThermalSensorPanel)
        {
          this.InitializeThermalSensorPanel(this.SelectedMotor);
        }
      }
    }


    /// <summary>
    /// Stores a real user choice on the selected motor, removes the placeholder after the first
    /// real choice, and updates the OK button.
    /// </summary>
    private void comboBoxThermalSensor_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (this.comboBoxThermalSensor.SelectedItem == null)
      {
        // Can not be. Will not happen.
        return;
      }

      // Ignores the programmatic selection of index 0 made during InitializeThermalSensorPanel.
      if (this.initializingThermalSensorPanel)
      {
        return;
      }
      ThermalSensorOptionItem selectedComboBoxItem = this.comboBoxThermalSensor.SelectedItem as ThermalSensorOptionItem;
      if (selectedComboBoxItem == null)
      {
        // Can not be. Will not happen.
        return;
      }

      this.selectedThermalSensorOptionItem = selectedComboBoxItem;

      if (this.selectedThermalSensorOptionItem == null)
      {
        return;
      }

      // The reference comparison with pleaseSelectItem removes the placeholder only once, after
      // which index 0 is a real option.
      if (this.comboBoxThermalSensor.Items[0] == this.pleaseSelectItem && selectedComboBoxItem != this.pleaseSelectItem)
      {
        // remove the selectItem and the warning symbol
        this.comboBoxThermalSensor.Items.RemoveAt(0);
        this.pictureBoxWarningThermalSensor.Visible = false;
      }

      // Choosing the placeholder writes its internal value, which ThermalSensorSelected treats as
      // no choice.
      this.SelectedMotor.SensorToBeUsed = this.selectedThermalSensorOptionItem.InternalOptionValue;

      this.UpdateBtnOk();
    }



    /// <summary>
    /// Rebuilds the thermal sensor combo from the motor's options, with the placeholder first and
    /// selected, and shows the warning icon until a real option is chosen.
    /// </summary>
    private void InitializeThermalSensorPanel(ISelectableMotor motor)
    {
      // We get rid of complicated Gui dependencies between the components by setting values on the SelectableMotor.

      this.initializingThermalSensorPanel = true;
      this.selectedThermalSensorOptionItem = null;

      // The panel's visibility follows the motor's flag; UpdateBtnOk uses it to require a sensor
      // choice.
      this.panelThermalSensor.Visible = motor.UserHasToSelectThermalSensor;
      if (this.panelThermalSensor.Visible)
      {
        // reinitialize combobox

        // remove existing items
        this.comboBoxThermalSensor.Items.Clear();

        this.pleaseSelectItem = new ThermalSensorOptionItem
                                {
                                  GuiText = GetTextForThermalSensorOption(StringPleaseSelect),
                                  InternalOptionValue = StringPleaseSelect
                                };
        this.comboBoxThermalSensor.Items.Add(this.pleaseSelectItem);

        pictureBoxWarningThermalSensor.Visible = true;

        // When the motor has no options, only the placeholder is offered.
        if (motor.ThermalSensorOptions != null)
        {
          foreach (string thermalSensorOption in motor.ThermalSensorOptions)
          {
            // create one item after the other
            var comboBoxItem = new ThermalSensorOptionItem();

            comboBoxItem.GuiText = GetTextForThermalSensorOption(thermalSensorOption);

            comboBoxItem.InternalOptionValue = thermalSensorOption;

            this.comboBoxThermalSensor.Items.Add(comboBoxItem);
          }
        }

        // Selected while initializingThermalSensorPanel is true, so the handler ignores it and
        // SensorToBeUsed is not overwritten.
        this.comboBoxThermalSensor.SelectedIndex = 0;

      }

      this.initializingThermalSensorPanel = false;

      return;
    }

    /// <summary>
    /// Only two internal values get localized text; every other option is shown exactly as stored.
    /// </summary>
    private static string GetTextForThermalSensorOption(string thermalSensorValue)
    {
      if (thermalSensorValue.Equals(StringPleaseSelect))
      {
        return Resource.PleaseSelect;
      }
      if (thermalSensorValue.Equals("No thermal sensor exists"))
      {
        return Resource.NoThermalSensorExists;
      }

      return thermalSensorValue;
    }

    /// <summary>
    /// False when nothing is selected or the placeholder is selected; any other item counts as
    /// chosen.
    /// </summary>
    private bool ThermalSensorSelected
    {
      get
      {
        ThermalSensorOptionItem item = this.comboBoxThermalSensor.SelectedItem as ThermalSensorOptionItem;

        if (item == null)
        {
          return false;
        }
        
        if (item.InternalOptionValue.Equals(StringPleaseSelect))
        {
          return false;
        }

        return true;
      }
    }

    private void buttonThermalSensorHelp_Click(object sender, EventArgs e)
    {
      // The help form is shown modally and disposed when it closes.
      var thermalSensorHelpForm = new ThermalSensorHelpForm();
      thermalSensorHelpForm.ShowDialog(this);
      thermalSensorHelpForm.Dispose();
    }

    /// <summary>
    /// Evaluated on every read, through the function strategy registered for the device; a device
    /// without that strategy counts as unsupported.
    /// </summary>
    private bool DeviceSupportsThermalSensorParameterization
    {
      get
      {
        // Get the function strategy instance for the test
        IMotorThermalSensorCommissioningExtension motorThermalSensorCommissioningStrategy =
          SystemManager.FunctionStrategyManager.GetFunctionStrategy<IMotorThermalSensorCommissioningExtension>(this.myDevice);
        // does this device support thermal sensor parameterization?
        if (motorThermalSensorCommissioningStrategy == null)
        {
          return false;
        }
        return motorThermalSensorCommissioningStrategy.DeviceSupportsThermalSensorParameterization(this.myDevice);
      }
    }

    /// <summary>
    /// Returns a new one-item list on each call, holding the abort-category compatibility name
    /// defined at the top of the class.
    /// </summary>
    private static IList<Tuple<Category, string>> SupportedLxdCompatibilityEntries
    {
      get
      {
        return new List<Tuple<Category, string>> { new Tuple<Category, string>(Category.Abort, MotorsWithUserPackageIdInstallStrategySupported) };
      }
    }

    /// <summary>
    /// Both the category and the name must match an entry in the supported list.
    /// </summary>
    private static bool LxdCompatibilityEntryIsSupported(Category category, string name)
    {
      foreach (var compatibilityEntry in SupportedLxdCompatibilityEntries)
      {
        if (compatibilityEntry.Item1.Equals(category) && compatibilityEntry.Item2.Equals(name))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// True when the motor's entry has at least one compatibility entry of the given category whose
    /// name is not in the supported list. A null motor, entry, collection or an empty collection
    /// gives false.
    /// </summary>
    private static bool MotorHasUnsupportedCompatibilityEntries(ISelectableMotor motor, Category category)
    {
      if (motor?.MotorDescriptionIndexEntry?.CompatibilityEntries == null)
      {
        return false;
      }

      if (motor.MotorDescriptionIndexEntry.CompatibilityEntries.Count == 0)
      {
        return false;
      }

      foreach (var mcEntry in motor.MotorDescriptionIndexEntry.CompatibilityEntries)
      {
        if (mcEntry.Category == category && !LxdCompatibilityEntryIsSupported(category, mcEntry.Name))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Both inertia radio buttons share this handler. The warning icon is hidden as soon as either
    /// one changes.
    /// </summary>
    private void radioButton_CheckedChanged(object sender, EventArgs e)
    {
      this.UpdateBtnOk();
      this.pbxLoadMomentOfInertiaWarning.Visible = false;
    }

    /// <summary>
    /// Sets the monitoring setting according to selection.
    /// </summary>
    private void comboBoxMonitoring_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Ignores the programmatic selection of the placeholder made in Initialize.
      if (this.initializingMonitoringPanel)
      {
        return;
      }

      if (comboBoxMonitoring.SelectedItem == null)
      {
        // Can not be. Will not happen.
        return;
      }

      // Matched by display text, so the placeholder text finds no allowed value and leaves the
      // previous selection in place.
      string selectedValue = comboBoxMonitoring.SelectedItem.ToString();

      // get from the selected value the parameter value
      foreach (KeyValuePair<IParameterValue, string> keyValuePair in allowedValueListOfI2XtMonitoringParameter.AllowedValues)
      {
        if (keyValuePair.Value.Equals(selectedValue))
        {
          this.UserSelectionI2XtMonitoring = keyValuePair.Key;
          break;
        }
      }

      // Once a real value is chosen, the placeholder and the warning icon are removed, so the
      // combo cannot return to an unselected state.
      if ( this.comboBoxMonitoring.Items[0].ToString().Equals(Resource.PleaseSelect) && (this.UserSelectionI2XtMonitoring != null))
      {
        // remove the first "Please Select" statement
        this.comboBoxMonitoring.Items.RemoveAt(0);
        this.pictureBoxWarningMonitoring.Visible = false;
      }

      this.UpdateBtnOk();

    }


    private void buttonMonitoringHelp_Click(object sender, EventArgs e)
    {
      // Stays as the error text when the parameter, its allowed values or a matching entry cannot
      // be read, or when the lookup throws.
      string currentDeviceMonitoringFunctions = Resource.Error; // This is the value for an unknown error
      try
      {
        // the parameter "NCAInverseTimeDemagMonitoring" needs an index.
        IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();

        // Reads the parameter at index 0x2D50, subindex 1, from the stored device; a missing
        // manager or parameter leaves the error text.
        IParameter parameter = parameterManager?.GetParameter(this.myDevice, new IndexId(0x2D50, 1));
        // found the parameter "NCAInverseTimeDemagMonitoring" with name and option

        var allowedValueOptionList = parameter?.Option as IAllowedValueList;

        if (allowedValueOptionList != null)
        {
          foreach (KeyValuePair<IParameterValue, string> cam in allowedValueOptionList.AllowedValues)
          {
            // The allowed value whose device value converts to 1 gives the text shown in the help
            // form.
            if (Convert.ToInt32(cam.Key.DeviceValue) == 1)
            {
              // This is the active selection

              currentDeviceMonitoringFunctions = cam.Value;
              break;
            }
          }
        }
      }
      catch
      {
        // continue with the value that indicates "Unknown error"
      }

      // The help form receives the text that was found and is disposed after its modal display.
      var monitoringFunctionsHelpForm = new MotorMonitoringHelpForm();
      monitoringFunctionsHelpForm.Initialize(currentDeviceMonitoringFunctions);
      monitoringFunctionsHelpForm.ShowDialog(this);
      monitoringFunctionsHelpForm.Dispose();
    }

    #endregion

    #region Nested Classes
    /// <summary>
    /// One list row: the displayed texts, the parsed power used by the range filter, the source
    /// entry, and the ListViewItem that is reused on every refresh.
    /// </summary>
    internal class MotorDataForListView
    {
      // Description data

      internal string C86Code;
      internal string MotorName;
      internal double RatedPowerValue;
      internal IMotorDescriptionIndexEntry MotorDescriptionIndexEntry;
      internal ListViewItem ListViewItem;
    }

    /// <summary>
    /// Combo item for the thermal sensor choice: InternalOptionValue is written to
    /// SelectedMotor.SensorToBeUsed, and GuiText is what the user sees.
    /// </summary>
    internal class ThermalSensorOptionItem
    {
      /// <summary>
      /// PleaseSelect, Pt1000, 2xPTC ... - do NOT localize!
      /// </summary>
      internal string InternalOptionValue;

      /// <summary>
      /// Please select, Nur Pt1000 verfuegbar. Pt1000, 2xPTC, Nur 2xPTC verfügbar...
      /// </summary>
      internal string GuiText;

      /// <summary>
      /// GuiText is shown in the combobox
      /// </summary>
      public override string ToString()
      {
        // The combo displays each item through ToString, so this decides the visible text.
        return this.GuiText;
      }
    }
    #endregion


    /// <summary>
    /// Disposes the designer container and then the italic font created in the constructor before
    /// the base form cleans up.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
          this.invalidInputFont.Dispose();
        }
      }
      base.Dispose(disposing);
    }




    #region Windows Form Designer
    private System.Windows.Forms.TextBox tbC86;
    private System.Windows.Forms.TextBox tbMotorName;
    private System.Windows.Forms.Button btnOK;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Label lblC86;
    private System.Windows.Forms.Label lblMotorName;
    /// <summary>
    /// Runs backgroundWorker1_DoWork off the UI thread; its completion handler shows the selection
    /// panel.
    /// </summary>
    private System.ComponentModel.BackgroundWorker backgroundWorker1;
    private System.Windows.Forms.Label lblRatedPower;
    private System.Windows.Forms.TextBox tbRatedPowerMin;
    private System.Windows.Forms.TextBox tbRatedPowerMax;
    private System.Windows.Forms.Label lblDots;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label lblFilterCriteria;
    /// <summary>
    /// Single-select and full-row-select, so lvMotors_SelectedIndexChanged sees at most one
    /// selected row.
    /// </summary>
    private System.Windows.Forms.ListView lvMotors;
    private System.Windows.Forms.ColumnHeader columnC86;
    private System.Windows.Forms.ColumnHeader columnName;
    private System.Windows.Forms.ColumnHeader columnRatedPower;
    /// <summary>
    /// Holds the filter boxes, the motor list and the optional inertia, monitoring, thermal sensor
    /// and compatibility panels, and is swapped for panelStepThermalSensor in btnOK_Click.
    /// </summary>
    private System.Windows.Forms.Panel panelSelectMotor;
    private System.Windows.Forms.ListView lvDetails;
    private System.Windows.Forms.ColumnHeader columnParameter;
    private System.Windows.Forms.ColumnHeader columnValue;
    private System.Windows.Forms.Panel panelDescriptionIndexIsEmpty;
    private System.Windows.Forms.Button btnClose;
    private System.Windows.Forms.RichTextBox richTextBoxIndexEmptyInfo;
    private System.Windows.Forms.PictureBox pictureBoxIndexEmptyInfo;
    private System.Windows.Forms.Label labelIndexEmptyInfo;
    /// <summary>
    /// Second step of the dialog, with a head panel and one panel per sensor case; btnOK_Click
    /// chooses which ones are visible.
    /// </summary>
    private System.Windows.Forms.Panel panelStepThermalSensor;
    private Panel panelHead;
    private Label lblMotorContext;
    private Label lblThermalSensorValue;
    private Label lblInverterNameAndVersion;
    private Label lblProblemDescription;
    private Label lblTheInverter;
    private Panel panelMotorWithPt1000;
    private Label lblPt1000_2;
    private Label lblPt1000InterpolationPoint2;
    private Label lblPt1000InterpolationPoint1;
    private Label lblPt1000_1;
    private Panel panelMotorWithPt1000And2Ptc;
    private RadioButton rbtnPt1000And2xPtc_2;
    /// <summary>
    /// Checked by default, so the combined-sensor case starts with the linear approximation
    /// selected.
    /// </summary>
    private RadioButton rbtnPt1000And2xPtc_1;
    private Label lblPt1000And2xPtc_2;
    private Label lblPt1000And2PtcInterpolationPoint2;
    private Label lblPt1000And2xPtc_1;
    private Label lblPt1000And2PtcInterpolationPoint1;
    private Panel panelMotorWithPt1000NoSpecificCharacteristicAvailable;
    private PictureBox pbxPt1000NoSpecific;
    private CheckBox cbxConfirmWithoutSensorParameterization;
    private Label lblPt1000NoSpecific_1;
    private Label lblPt1000NoSpecific_2;
    private Panel panelMotorWithPt1000And2PtcNoSpecificCharacteristicAvailable;
    private Label lblPt1000And2PtcNoSpecific_1;
    private Label lblPt1000And2PtcNoSpecific_2;
    private Button btnThermalSensorCancel;
    private Button btnThermalSensorOK;
    private Panel panelThermalSensor;
    private Button buttonThermalSensorHelp;
    private PictureBox pictureBoxWarningThermalSensor;
    private Label labelThermalSensor;
    private ComboBox comboBoxThermalSensor;
    /// <summary>
    /// Disposed in Dispose, which also disposes invalidInputFont.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private Panel panelUnknownThermalSensor;
    private PictureBox pbxUnknownSensor;

    private CheckBox cbxConfirmWithoutSensorParameterizationForUnknownSensor;
    private Label lblUnknownSensor_1;
    private Label lblUnknownSensor_2;
    private Panel panelHeadUnknownThermalSensor;
    private Label lblMotorContext_2;
    private Label lblThermalSensorValue_2;
    private Label lblHeadUnknownSensor_1;
    private Panel panelCompatibility;
    private PictureBox pictureBoxCompatibility;
    private Label labelCompatibility;
    private Panel panelInertiaMomentofLoad;
    private RadioButton rbtnIgnoreLoadMomentOfInertia;
    private RadioButton rbtnValueCurrentlySet;
    private Label lblLoadMomentOfInertia;
    private PictureBox pbxLoadMomentOfInertiaWarning;
    private Panel panelMonitoring;
    private Label labelMonitoring;
    private PictureBox pictureBoxWarningMonitoring;
    private Button buttonMonitoringHelp;
    private ComboBox comboBoxMonitoring;

    #region Vom Windows Form Designer generierter Code

    /// <summary>
    /// Creates the controls, applies the localized layout resources and wires the event handlers.
    /// The three cancel-style buttons return DialogResult.Cancel, and btnCancel is the form's
    /// cancel button.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectMotorFromIndexForm));
      this.tbC86 = new System.Windows.Forms.TextBox();
      this.tbMotorName = new System.Windows.Forms.TextBox();
      this.btnOK = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.lblC86 = new System.Windows.Forms.Label();
      this.lblMotorName = new System.Windows.Forms.Label();
      this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
      this.lblRatedPower = new System.Windows.Forms.Label();
      this.tbRatedPowerMin = new System.Windows.Forms.TextBox();
      this.tbRatedPowerMax = new System.Windows.Forms.TextBox();
      this.lblDots = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.lblFilterCriteria = new System.Windows.Forms.Label();
      this.lvMotors = new System.Windows.Forms.ListView();
      this.columnC86 = new System.Windows.Forms.ColumnHeader();
      this.columnName = new System.Windows.Forms.ColumnHeader();
      this.columnRatedPower = new System.Windows.Forms.ColumnHeader();
      this.panelSelectMotor = new System.Windows.Forms.Panel();
      this.panelMonitoring = new System.Windows.Forms.Panel();
      this.labelMonitoring = new System.Windows.Forms.Label();
      this.pictureBoxWarningMonitoring = new System.Windows.Forms.PictureBox();
      this.buttonMonitoringHelp = new System.Windows.Forms.Button();
      this.comboBoxMonitoring = new System.Windows.Forms.ComboBox();
      this.panelInertiaMomentofLoad = new System.Windows.Forms.Panel();
      this.pbxLoadMomentOfInertiaWarning = new System.Windows.Forms.PictureBox();
      this.rbtnIgnoreLoadMomentOfInertia = new System.Windows.Forms.RadioButton();
      this.rbtnValueCurrentlySet = new System.Windows.Forms.RadioButton();
      this.lblLoadMomentOfInertia = new System.Windows.Forms.Label();
      this.panelDescriptionIndexIsEmpty = new System.Windows.Forms.Panel();
      this.labelIndexEmptyInfo = new System.Windows.Forms.Label();
      this.pictureBoxIndexEmptyInfo = new System.Windows.Forms.PictureBox();
      this.richTextBoxIndexEmptyInfo = new System.Windows.Forms.RichTextBox();
      this.panelCompatibility = new System.Windows.Forms.Panel();
      this.labelCompatibility = new System.Windows.Forms.Label();
      this.pictureBoxCompatibility = new System.Windows.Forms.PictureBox();
      this.panelThermalSensor = new System.Windows.Forms.Panel();
      this.labelThermalSensor = new System.Windows.Forms.Label();
      this.pictureBoxWarningThermalSensor = new System.Windows.Forms.PictureBox();
      this.buttonThermalSensorHelp = new System.Windows.Forms.Button();
      this.comboBoxThermalSensor = new System.Windows.Forms.ComboBox();
      this.lvDetails = new System.Windows.Forms.ListView();
      this.columnParameter = new System.Windows.Forms.ColumnHeader();
      this.columnValue = new System.Windows.Forms.ColumnHeader();
      this.btnClose = new System.Windows.Forms.Button();
      this.panelStepThermalSensor = new System.Windows.Forms.Panel();
      this.panelHeadUnknownThermalSensor = new System.Windows.Forms.Panel();
      this.lblMotorContext_2 = new System.Windows.Forms.Label();
      this.lblThermalSensorValue_2 = new System.Windows.Forms.Label();
      this.lblHeadUnknownSensor_1 = new System.Windows.Forms.Label();
      this.panelUnknownThermalSensor = new System.Windows.Forms.Panel();
      this.pbxUnknownSensor = new System.Windows.Forms.PictureBox();
      this.cbxConfirmWithoutSensorParameterizationForUnknownSensor = new System.Windows.Forms.CheckBox();
      this.lblUnknownSensor_1 = new System.Windows.Forms.Label();
      this.lblUnknownSensor_2 = new System.Windows.Forms.Label();
      this.panelMotorWithPt1000NoSpecificCharacteristicAvailable = new System.Windows.Forms.Panel();
      this.pbxPt1000NoSpecific = new System.Windows.Forms.PictureBox();
      this.cbxConfirmWithoutSensorParameterization = new System.Windows.Forms.CheckBox();
      this.lblPt1000NoSpecific_1 = new System.Windows.Forms.Label();
      this.lblPt1000NoSpecific_2 = new System.Windows.Forms.Label();
      this.panelMotorWithPt1000And2PtcNoSpecificCharacteristicAvailable = new System.Windows.Forms.Panel();
      this.lblPt1000And2PtcNoSpecific_1 = new System.Windows.Forms.Label();
      this.lblPt1000And2PtcNoSpecific_2 = new System.Windows.Forms.Label();
      this.panelMotorWithPt1000 = new System.Windows.Forms.Panel();
      this.lblPt1000_2 = new System.Windows.Forms.Label();
      this.lblPt1000InterpolationPoint2 = new System.Windows.Forms.Label();
      this.lblPt1000InterpolationPoint1 = new System.Windows.Forms.Label();
      this.lblPt1000_1 = new System.Windows.Forms.Label();
      this.btnThermalSensorCancel = new System.Windows.Forms.Button();
      this.btnThermalSensorOK = new System.Windows.Forms.Button();
      this.panelMotorWithPt1000And2Ptc = new System.Windows.Forms.Panel();
      this.rbtnPt1000And2xPtc_2 = new System.Windows.Forms.RadioButton();
      this.rbtnPt1000And2xPtc_1 = new System.Windows.Forms.RadioButton();
      this.lblPt1000And2xPtc_2 = new System.Windows.Forms.Label();
      this.lblPt1000And2PtcInterpolationPoint2 = new System.Windows.Forms.Label();
      this.lblPt1000And2xPtc_1 = new System.Windows.Forms.Label();
      this.lblPt1000And2PtcInterpolationPoint1 = new System.Windows.Forms.Label();
      this.panelHead = new System.Windows.Forms.Panel();
      this.lblMotorContext = new System.Windows.Forms.Label();
      this.lblThermalSensorValue = new System.Windows.Forms.Label();
      this.lblInverterNameAndVersion = new System.Windows.Forms.Label();
      this.lblProblemDescription = new System.Windows.Forms.Label();
      this.lblTheInverter = new System.Windows.Forms.Label();
      this.panelSelectMotor.SuspendLayout();
      this.panelMonitoring.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarningMonitoring)).BeginInit();
      this.panelInertiaMomentofLoad.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pbxLoadMomentOfInertiaWarning)).BeginInit();
      this.panelDescriptionIndexIsEmpty.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIndexEmptyInfo)).BeginInit();
      this.panelCompatibility.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCompatibility)).BeginInit();
      this.panelThermalSensor.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarningThermalSensor)).BeginInit();
      this.panelStepThermalSensor.SuspendLayout();
      this.panelHeadUnknownThermalSensor.SuspendLayout();
      this.panelUnknownThermalSensor.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pbxUnknownSensor)).BeginInit();
      this.panelMotorWithPt1000NoSpecificCharacteristicAvailable.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pbxPt1000NoSpecific)).BeginInit();
      this.panelMotorWithPt1000And2PtcNoSpecificCharacteristicAvailable.SuspendLayout();
      this.panelMotorWithPt1000.SuspendLayout();
      this.panelMotorWithPt1000And2Ptc.SuspendLayout();
      this.panelHead.SuspendLayout();
      this.SuspendLayout();
      // 
      // tbC86
      // 
      resources.ApplyResources(this.tbC86, "tbC86");
      this.tbC86.Name = "tbC86";
      this.tbC86.TextChanged += new System.EventHandler(this.tbC86_TextChanged);
      // 
      // tbMotorName
      // 
      resources.ApplyResources(this.tbMotorName, "tbMotorName");
      this.tbMotorName.Name = "tbMotorName";
      this.tbMotorName.TextChanged += new System.EventHandler(this.tbMotorName_TextChanged);
      // 
      // btnOK
      // 
      resources.ApplyResources(this.btnOK, "btnOK");
      this.btnOK.Name = "btnOK";
      this.btnOK.UseVisualStyleBackColor = true;
      this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
      // 
      // btnCancel
      // 
      resources.ApplyResources(this.btnCancel, "btnCancel");
      this.btnCancel.DialogResult = DialogResult.Cancel;
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      // 
      // lblC86
      // 
      resources.ApplyResources(this.lblC86, "lblC86");
      this.lblC86.Name = "lblC86";
      // 
      // lblMotorName
      // 
      resources.ApplyResources(this.lblMotorName, "lblMotorName");
      this.lblMotorName.Name = "lblMotorName";
      // 
      // backgroundWorker1
      // 
      this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
      this.backgroundWorker1.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
      this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
      // 
      // lblRatedPower
      // 
      resources.ApplyResources(this.lblRatedPower, "lblRatedPower");
      this.lblRatedPower.Name = "lblRatedPower";
      // 
      // tbRatedPowerMin
      // 
      resources.ApplyResources(this.tbRatedPowerMin, "tbRatedPowerMin");
      this.tbRatedPowerMin.Name = "tbRatedPowerMin";
      this.tbRatedPowerMin.TextChanged += new System.EventHandler(this.tbRatedPowerMin_TextChanged);
      // 
      // tbRatedPowerMax
      // 
      resources.ApplyResources(this.tbRatedPowerMax, "tbRatedPowerMax");
      this.tbRatedPowerMax.Name = "tbRatedPowerMax";
      this.tbRatedPowerMax.TextChanged += new System.EventHandler(this.tbRatedPowerMax_TextChanged);
      // 
      // lblDots
      // 
      resources.ApplyResources(this.lblDots, "lblDots");
      this.lblDots.Name = "lblDots";
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // lblFilterCriteria
      // 
      resources.ApplyResources(this.lblFilterCriteria, "lblFilterCriteria");
      this.lblFilterCriteria.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lblFilterCriteria.Name = "lblFilterCriteria";
      // 
      // lvMotors
      // 
      this.lvMotors.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnC86,
            this.columnName,
            this.columnRatedPower});
      this.lvMotors.FullRowSelect = true;
      this.lvMotors.GridLines = true;
      this.lvMotors.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
      this.lvMotors.HideSelection = false;
      resources.ApplyResources(this.lvMotors, "lvMotors");
      this.lvMotors.MultiSelect = false;
      this.lvMotors.Name = "lvMotors";
      this.lvMotors.UseCompatibleStateImageBehavior = false;
      this.lvMotors.View = System.Windows.Forms.View.Details;
      this.lvMotors.SelectedIndexChanged += new System.EventHandler(this.lvMotors_SelectedIndexChanged);
      // 
      // columnC86
      // 
      resources.ApplyResources(this.columnC86, "columnC86");
      // 
      // columnName
      // 
      resources.ApplyResources(this.columnName, "columnName");
      // 
      // columnRatedPower
      // 
      resources.ApplyResources(this.columnRatedPower, "columnRatedPower");
      // 
      // panelSelectMotor
      // 
      this.panelSelectMotor.Controls.Add(this.panelMonitoring);
      this.panelSelectMotor.Controls.Add(this.panelInertiaMomentofLoad);
      this.panelSelectMotor.Controls.Add(this.panelDescriptionIndexIsEmpty);
      this.panelSelectMotor.Controls.Add(this.panelCompatibility);
      this.panelSelectMotor.Controls.Add(this.panelThermalSensor);
      this.panelSelectMotor.Controls.Add(this.lvDetails);
      this.panelSelectMotor.Controls.Add(this.label1);
      this.panelSelectMotor.Controls.Add(this.btnClose);
      this.panelSelectMotor.Controls.Add(this.btnCancel);
      this.panelSelectMotor.Controls.Add(this.lblDots);
      this.panelSelectMotor.Controls.Add(this.btnOK);
      this.panelSelectMotor.Controls.Add(this.lblMotorName);
      this.panelSelectMotor.Controls.Add(this.lblRatedPower);
      this.panelSelectMotor.Controls.Add(this.lblFilterCriteria);
      this.panelSelectMotor.Controls.Add(this.lblC86);
      this.panelSelectMotor.Controls.Add(this.tbMotorName);
      this.panelSelectMotor.Controls.Add(this.tbC86);
      this.panelSelectMotor.Controls.Add(this.tbRatedPowerMax);
      this.panelSelectMotor.Controls.Add(this.tbRatedPowerMin);
      this.panelSelectMotor.Controls.Add(this.lvMotors);
      resources.ApplyResources(this.panelSelectMotor, "panelSelectMotor");
      this.panelSelectMotor.Name = "panelSelectMotor";
      // 
      // panelMonitoring
      // 
      this.panelMonitoring.BackColor = System.Drawing.SystemColors.Control;
      this.panelMonitoring.Controls.Add(this.labelMonitoring);
      this.panelMonitoring.Controls.Add(this.pictureBoxWarningMonitoring);
      this.panelMonitoring.Controls.Add(this.buttonMonitoringHelp);
      this.panelMonitoring.Controls.Add(this.comboBoxMonitoring);
      resources.ApplyResources(this.panelMonitoring, "panelMonitoring");
      this.panelMonitoring.Name = "panelMonitoring";
      // 
      // labelMonitoring
      // 
      resources.ApplyResources(this.labelMonitoring, "labelMonitoring");
      this.labelMonitoring.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.labelMonitoring.Name = "labelMonitoring";
      // 
      // pictureBoxWarningMonitoring
      // 
      this.pictureBoxWarningMonitoring.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.message_warning_20x20;
      resources.ApplyResources(this.pictureBoxWarningMonitoring, "pictureBoxWarningMonitoring");
      this.pictureBoxWarningMonitoring.Name = "pictureBoxWarningMonitoring";
      this.pictureBoxWarningMonitoring.TabStop = false;
      // 
      // buttonMonitoringHelp
      // 
      resources.ApplyResources(this.buttonMonitoringHelp, "buttonMonitoringHelp");
      this.buttonMonitoringHelp.Name = "buttonMonitoringHelp";
      this.buttonMonitoringHelp.UseVisualStyleBackColor = true;
      this.buttonMonitoringHelp.Click += new System.EventHandler(this.buttonMonitoringHelp_Click);
      // 
      // comboBoxMonitoring
      // 
      this.comboBoxMonitoring.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxMonitoring.FormattingEnabled = true;
      resources.ApplyResources(this.comboBoxMonitoring, "comboBoxMonitoring");
      this.comboBoxMonitoring.Name = "comboBoxMonitoring";
      this.comboBoxMonitoring.SelectedIndexChanged += new System.EventHandler(this.comboBoxMonitoring_SelectedIndexChanged);
      // 
      // panelInertiaMomentofLoad
      // 
      this.panelInertiaMomentofLoad.Controls.Add(this.pbxLoadMomentOfInertiaWarning);
      this.panelInertiaMomentofLoad.Controls.Add(this.rbtnIgnoreLoadMomentOfInertia);
      this.panelInertiaMomentofLoad.Controls.Add(this.rbtnValueCurrentlySet);
      this.panelInertiaMomentofLoad.Controls.Add(this.lblLoadMomentOfInertia);
      resources.ApplyResources(this.panelInertiaMomentofLoad, "panelInertiaMomentofLoad");
      this.panelInertiaMomentofLoad.Name = "panelInertiaMomentofLoad";
      // 
      // pbxLoadMomentOfInertiaWarning
      // 
      this.pbxLoadMomentOfInertiaWarning.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.message_warning_20x20;
      resources.ApplyResources(this.pbxLoadMomentOfInertiaWarning, "pbxLoadMomentOfInertiaWarning");
      this.pbxLoadMomentOfInertiaWarning.InitialImage = global::Lanrovel.ParameterDialogs.Devicei900.Resource.message_question_40x40;
      this.pbxLoadMomentOfInertiaWarning.Name = "pbxLoadMomentOfInertiaWarning";
      this.pbxLoadMomentOfInertiaWarning.TabStop = false;
      // 
      // rbtnIgnoreLoadMomentOfInertia
      // 
      resources.ApplyResources(this.rbtnIgnoreLoadMomentOfInertia, "rbtnIgnoreLoadMomentOfInertia");
      this.rbtnIgnoreLoadMomentOfInertia.Name = "rbtnIgnoreLoadMomentOfInertia";
      this.rbtnIgnoreLoadMomentOfInertia.UseVisualStyleBackColor = true;
      this.rbtnIgnoreLoadMomentOfInertia.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
      // 
      // rbtnValueCurrentlySet
      // 
      resources.ApplyResources(this.rbtnValueCurrentlySet, "rbtnValueCurrentlySet");
      this.rbtnValueCurrentlySet.Name = "rbtnValueCurrentlySet";
      this.rbtnValueCurrentlySet.UseVisualStyleBackColor = true;
      this.rbtnValueCurrentlySet.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
      // 
      // lblLoadMomentOfInertia
      // 
      resources.ApplyResources(this.lblLoadMomentOfInertia, "lblLoadMomentOfInertia");
      this.lblLoadMomentOfInertia.Name = "lblLoadMomentOfInertia";
      // 
      // panelDescriptionIndexIsEmpty
      // 
      resources.ApplyResources(this.panelDescriptionIndexIsEmpty, "panelDescriptionIndexIsEmpty");
      this.panelDescriptionIndexIsEmpty.BackColor = System.Drawing.SystemColors.Control;
      this.panelDescriptionIndexIsEmpty.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.panelDescriptionIndexIsEmpty.Controls.Add(this.labelIndexEmptyInfo);
      this.panelDescriptionIndexIsEmpty.Controls.Add(this.pictureBoxIndexEmptyInfo);
      this.panelDescriptionIndexIsEmpty.Controls.Add(this.richTextBoxIndexEmptyInfo);
      this.panelDescriptionIndexIsEmpty.Name = "panelDescriptionIndexIsEmpty";
      // 
      // labelIndexEmptyInfo
      // 
      resources.ApplyResources(this.labelIndexEmptyInfo, "labelIndexEmptyInfo");
      this.labelIndexEmptyInfo.Name = "labelIndexEmptyInfo";
      // 
      // pictureBoxIndexEmptyInfo
      // 
      resources.ApplyResources(this.pictureBoxIndexEmptyInfo, "pictureBoxIndexEmptyInfo");
      this.pictureBoxIndexEmptyInfo.Name = "pictureBoxIndexEmptyInfo";
      this.pictureBoxIndexEmptyInfo.TabStop = false;
      // 
      // richTextBoxIndexEmptyInfo
      // 
      this.richTextBoxIndexEmptyInfo.BackColor = System.Drawing.SystemColors.Control;
      this.richTextBoxIndexEmptyInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
      resources.ApplyResources(this.richTextBoxIndexEmptyInfo, "richTextBoxIndexEmptyInfo");
      this.richTextBoxIndexEmptyInfo.Name = "richTextBoxIndexEmptyInfo";
      // 
      // panelCompatibility
      // 
      this.panelCompatibility.Controls.Add(this.labelCompatibility);
      this.panelCompatibility.Controls.Add(this.pictureBoxCompatibility);
      resources.ApplyResources(this.panelCompatibility, "panelCompatibility");
      this.panelCompatibility.Name = "panelCompatibility";
      // 
      // labelCompatibility
      // 
      resources.ApplyResources(this.labelCompatibility, "labelCompatibility");
      this.labelCompatibility.Name = "labelCompatibility";
      // 
      // pictureBoxCompatibility
      // 
      resources.ApplyResources(this.pictureBoxCompatibility, "pictureBoxCompatibility");
      this.pictureBoxCompatibility.Name = "pictureBoxCompatibility";
      this.pictureBoxCompatibility.TabStop = false;
      // 
      // panelThermalSensor
      // 
      this.panelThermalSensor.Controls.Add(this.labelThermalSensor);
      this.panelThermalSensor.Controls.Add(this.pictureBoxWarningThermalSensor);
      this.panelThermalSensor.Controls.Add(this.buttonThermalSensorHelp);
      this.panelThermalSensor.Controls.Add(this.comboBoxThermalSensor);
      resources.ApplyResources(this.panelThermalSensor, "panelThermalSensor");
      this.panelThermalSensor.Name = "panelThermalSensor";
      // 
      // labelThermalSensor
      // 
      resources.ApplyResources(this.labelThermalSensor, "labelThermalSensor");
      this.labelThermalSensor.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.labelThermalSensor.Name = "labelThermalSensor";
      // 
      // pictureBoxWarningThermalSensor
      // 
      this.pictureBoxWarningThermalSensor.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.message_warning_20x20;
      resources.ApplyResources(this.pictureBoxWarningThermalSensor, "pictureBoxWarningThermalSensor");
      this.pictureBoxWarningThermalSensor.Name = "pictureBoxWarningThermalSensor";
      this.pictureBoxWarningThermalSensor.TabStop = false;
      // 
      // buttonThermalSensorHelp
      // 
      resources.ApplyResources(this.buttonThermalSensorHelp, "buttonThermalSensorHelp");
      this.buttonThermalSensorHelp.Name = "buttonThermalSensorHelp";
      this.buttonThermalSensorHelp.UseVisualStyleBackColor = true;
      this.buttonThermalSensorHelp.Click += new System.EventHandler(this.buttonThermalSensorHelp_Click);
      // 
      // comboBoxThermalSensor
      // 
      this.comboBoxThermalSensor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxThermalSensor.FormattingEnabled = true;
      resources.ApplyResources(this.comboBoxThermalSensor, "comboBoxThermalSensor");
      this.comboBoxThermalSensor.Name = "comboBoxThermalSensor";
      this.comboBoxThermalSensor.SelectedIndexChanged += new System.EventHandler(this.comboBoxThermalSensor_SelectedIndexChanged);
      // 
      // lvDetails
      // 
      this.lvDetails.BackColor = System.Drawing.SystemColors.Control;
      this.lvDetails.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnParameter,
            this.columnValue});
      this.lvDetails.GridLines = true;
      this.lvDetails.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
      this.lvDetails.HideSelection = false;
      resources.ApplyResources(this.lvDetails, "lvDetails");
      this.lvDetails.MultiSelect = false;
      this.lvDetails.Name = "lvDetails";
      this.lvDetails.TabStop = false;
      this.lvDetails.UseCompatibleStateImageBehavior = false;
      this.lvDetails.View = System.Windows.Forms.View.Details;
      // 
      // columnParameter
      // 
      resources.ApplyResources(this.columnParameter, "columnParameter");
      // 
      // columnValue
      // 
      resources.ApplyResources(this.columnValue, "columnValue");
      // 
      // btnClose
      // 
      resources.ApplyResources(this.btnClose, "btnClose");
      this.btnClose.DialogResult = DialogResult.Cancel;
      this.btnClose.Name = "btnClose";
      this.btnClose.UseVisualStyleBackColor = true;
      // 
      // panelStepThermalSensor
      // 
      this.panelStepThermalSensor.Controls.Add(this.panelHeadUnknownThermalSensor);
      this.panelStepThermalSensor.Controls.Add(this.panelUnknownThermalSensor);
      this.panelStepThermalSensor.Controls.Add(this.panelMotorWithPt1000NoSpecificCharacteristicAvailable);
      this.panelStepThermalSensor.Controls.Add(this.panelMotorWithPt1000And2PtcNoSpecificCharacteristicAvailable);
      this.panelStepThermalSensor.Controls.Add(this.panelMotorWithPt1000);
      this.panelStepThermalSensor.Controls.Add(this.btnThermalSensorCancel);
      this.panelStepThermalSensor.Controls.Add(this.btnThermalSensorOK);
      this.panelStepThermalSensor.Controls.Add(this.panelMotorWithPt1000And2Ptc);
      this.panelStepThermalSensor.Controls.Add(this.panelHead);
      resources.ApplyResources(this.panelStepThermalSensor, "panelStepThermalSensor");
      this.panelStepThermalSensor.Name = "panelStepThermalSensor";
      // 
      // panelHeadUnknownThermalSensor
      // 
      this.panelHeadUnknownThermalSensor.BackColor = System.Drawing.Color.Gainsboro;
      this.panelHeadUnknownThermalSensor.Controls.Add(this.lblMotorContext_2);
      this.panelHeadUnknownThermalSensor.Controls.Add(this.lblThermalSensorValue_2);
      this.panelHeadUnknownThermalSensor.Controls.Add(this.lblHeadUnknownSensor_1);
      resources.ApplyResources(this.panelHeadUnknownThermalSensor, "panelHeadUnknownThermalSensor");
      this.panelHeadUnknownThermalSensor.Name = "panelHeadUnknownThermalSensor";
      // 
      // lblMotorContext_2
      // 
      resources.ApplyResources(this.lblMotorContext_2, "lblMotorContext_2");
      this.lblMotorContext_2.Name = "lblMotorContext_2";
      // 
      // lblThermalSensorValue_2
      // 
      resources.ApplyResources(this.lblThermalSensorValue_2, "lblThermalSensorValue_2");
      this.lblThermalSensorValue_2.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lblThermalSensorValue_2.Name = "lblThermalSensorValue_2";
      // 
      // lblHeadUnknownSensor_1
      // 
      resources.ApplyResources(this.lblHeadUnknownSensor_1, "lblHeadUnknownSensor_1");
      this.lblHeadUnknownSensor_1.Name = "lblHeadUnknownSensor_1";
      // 
      // panelUnknownThermalSensor
      // 
      this.panelUnknownThermalSensor.Controls.Add(this.pbxUnknownSensor);
      this.panelUnknownThermalSensor.Controls.Add(this.cbxConfirmWithoutSensorParameterizationForUnknownSensor);
      this.panelUnknownThermalSensor.Controls.Add(this.lblUnknownSensor_1);
      this.panelUnknownThermalSensor.Controls.Add(this.lblUnknownSensor_2);
      resources.ApplyResources(this.panelUnknownThermalSensor, "panelUnknownThermalSensor");
      this.panelUnknownThermalSensor.Name = "panelUnknownThermalSensor";
      // 
      // pbxUnknownSensor
      // 
      resources.ApplyResources(this.pbxUnknownSensor, "pbxUnknownSensor");
      this.pbxUnknownSensor.Name = "pbxUnknownSensor";
      this.pbxUnknownSensor.TabStop = false;
      // 
      // cbxConfirmWithoutSensorParameterizationForUnknownSensor
      // 
      resources.ApplyResources(this.cbxConfirmWithoutSensorParameterizationForUnknownSensor, "cbxConfirmWithoutSensorParameterizationForUnknownSensor");
      this.cbxConfirmWithoutSensorParameterizationForUnknownSensor.Name = "cbxConfirmWithoutSensorParameterizationForUnknownSensor";
      this.cbxConfirmWithoutSensorParameterizationForUnknownSensor.UseVisualStyleBackColor = true;
      this.cbxConfirmWithoutSensorParameterizationForUnknownSensor.CheckedChanged += new System.EventHandler(this.cbxConfirmWithoutSensorParameterizationForUnknownSensor_CheckedChanged);
      // 
      // lblUnknownSensor_1
      // 
      resources.ApplyResources(this.lblUnknownSensor_1, "lblUnknownSensor_1");
      this.lblUnknownSensor_1.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lblUnknownSensor_1.Name = "lblUnknownSensor_1";
      // 
      // lblUnknownSensor_2
      // 
      resources.ApplyResources(this.lblUnknownSensor_2, "lblUnknownSensor_2");
      this.lblUnknownSensor_2.Name = "lblUnknownSensor_2";
      // 
      // panelMotorWithPt1000NoSpecificCharacteristicAvailable
      // 
      this.panelMotorWithPt1000NoSpecificCharacteristicAvailable.Controls.Add(this.pbxPt1000NoSpecific);
      this.panelMotorWithPt1000NoSpecificCharacteristicAvailable.Controls.Add(this.cbxConfirmWithoutSensorParameterization);
      this.panelMotorWithPt1000NoSpecificCharacteristicAvailable.Controls.Add(this.lblPt1000NoSpecific_1);
      this.panelMotorWithPt1000NoSpecificCharacteristicAvailable.Controls.Add(this.lblPt1000NoSpecific_2);
      resources.ApplyResources(this.panelMotorWithPt1000NoSpecificCharacteristicAvailable, "panelMotorWithPt1000NoSpecificCharacteristicAvailable");
      this.panelMotorWithPt1000NoSpecificCharacteristicAvailable.Name = "panelMotorWithPt1000NoSpecificCharacteristicAvailable";
      // 
      // pbxPt1000NoSpecific
      // 
      resources.ApplyResources(this.pbxPt1000NoSpecific, "pbxPt1000NoSpecific");
      this.pbxPt1000NoSpecific.Name = "pbxPt1000NoSpecific";
      this.pbxPt1000NoSpecific.TabStop = false;
      // 
      // cbxConfirmWithoutSensorParameterization
      // 
      resources.ApplyResources(this.cbxConfirmWithoutSensorParameterization, "cbxConfirmWithoutSensorParameterization");
      this.cbxConfirmWithoutSensorParameterization.Name = "cbxConfirmWithoutSensorParameterization";
      this.cbxConfirmWithoutSensorParameterization.UseVisualStyleBackColor = true;
      this.cbxConfirmWithoutSensorParameterization.CheckedChanged += new System.EventHandler(this.cbxConfirmWithoutSensorParameterization_CheckedChanged);
      // 
      // lblPt1000NoSpecific_1
      // 
      resources.ApplyResources(this.lblPt1000NoSpecific_1, "lblPt1000NoSpecific_1");
      this.lblPt1000NoSpecific_1.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lblPt1000NoSpecific_1.Name = "lblPt1000NoSpecific_1";
      // 
      // lblPt1000NoSpecific_2
      // 
      resources.ApplyResources(this.lblPt1000NoSpecific_2, "lblPt1000NoSpecific_2");
      this.lblPt1000NoSpecific_2.Name = "lblPt1000NoSpecific_2";
      // 
      // panelMotorWithPt1000And2PtcNoSpecificCharacteristicAvailable
      // 
      this.panelMotorWithPt1000And2PtcNoSpecificCharacteristicAvailable.Controls.Add(this.lblPt1000And2PtcNoSpecific_1);
      this.panelMotorWithPt1000And2PtcNoSpecificCharacteristicAvailable.Controls.Add(this.lblPt1000And2PtcNoSpecific_2);
      resources.ApplyResources(this.panelMotorWithPt1000And2PtcNoSpecificCharacteristicAvailable, "panelMotorWithPt1000And2PtcNoSpecificCharacteristicAvailable");
      this.panelMotorWithPt1000And2PtcNoSpecificCharacteristicAvailable.Name = "panelMotorWithPt1000And2PtcNoSpecificCharacteristicAvailable";
      // 
      // lblPt1000And2PtcNoSpecific_1
      // 
      resources.ApplyResources(this.lblPt1000And2PtcNoSpecific_1, "lblPt1000And2PtcNoSpecific_1");
      this.lblPt1000And2PtcNoSpecific_1.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lblPt1000And2PtcNoSpecific_1.Name = "lblPt1000And2PtcNoSpecific_1";
      // 
      // lblPt1000And2PtcNoSpecific_2
      // 
      resources.ApplyResources(this.lblPt1000And2PtcNoSpecific_2, "lblPt1000And2PtcNoSpecific_2");
      this.lblPt1000And2PtcNoSpecific_2.Name = "lblPt1000And2PtcNoSpecific_2";
      // 
      // panelMotorWithPt1000
      // 
      this.panelMotorWithPt1000.Controls.Add(this.lblPt1000_2);
      this.panelMotorWithPt1000.Controls.Add(this.lblPt1000InterpolationPoint2);
      this.panelMotorWithPt1000.Controls.Add(this.lblPt1000InterpolationPoint1);
      this.panelMotorWithPt1000.Controls.Add(this.lblPt1000_1);
      resources.ApplyResources(this.panelMotorWithPt1000, "panelMotorWithPt1000");
      this.panelMotorWithPt1000.Name = "panelMotorWithPt1000";
      // 
      // lblPt1000_2
      // 
      resources.ApplyResources(this.lblPt1000_2, "lblPt1000_2");
      this.lblPt1000_2.Name = "lblPt1000_2";
      // 
      // lblPt1000InterpolationPoint2
      // 
      resources.ApplyResources(this.lblPt1000InterpolationPoint2, "lblPt1000InterpolationPoint2");
      this.lblPt1000InterpolationPoint2.Name = "lblPt1000InterpolationPoint2";
      // 
      // lblPt1000InterpolationPoint1
      // 
      resources.ApplyResources(this.lblPt1000InterpolationPoint1, "lblPt1000InterpolationPoint1");
      this.lblPt1000InterpolationPoint1.Name = "lblPt1000InterpolationPoint1";
      // 
      // lblPt1000_1
      // 
      resources.ApplyResources(this.lblPt1000_1, "lblPt1000_1");
      this.lblPt1000_1.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lblPt1000_1.Name = "lblPt1000_1";
      // 
      // btnThermalSensorCancel
      // 
      resources.ApplyResources(this.btnThermalSensorCancel, "btnThermalSensorCancel");
      this.btnThermalSensorCancel.DialogResult = DialogResult.Cancel;
      this.btnThermalSensorCancel.Name = "btnThermalSensorCancel";
      this.btnThermalSensorCancel.UseVisualStyleBackColor = true;
      // 
      // btnThermalSensorOK
      // 
      resources.ApplyResources(this.btnThermalSensorOK, "btnThermalSensorOK");
      this.btnThermalSensorOK.Name = "btnThermalSensorOK";
      this.btnThermalSensorOK.UseVisualStyleBackColor = true;
      this.btnThermalSensorOK.Click += new System.EventHandler(this.btnThermalSensorOK_Click);
      // 
      // panelMotorWithPt1000And2Ptc
      // 
      this.panelMotorWithPt1000And2Ptc.Controls.Add(this.rbtnPt1000And2xPtc_2);
      this.panelMotorWithPt1000And2Ptc.Controls.Add(this.rbtnPt1000And2xPtc_1);
      this.panelMotorWithPt1000And2Ptc.Controls.Add(this.lblPt1000And2xPtc_2);
      this.panelMotorWithPt1000And2Ptc.Controls.Add(this.lblPt1000And2PtcInterpolationPoint2);
      this.panelMotorWithPt1000And2Ptc.Controls.Add(this.lblPt1000And2xPtc_1);
      this.panelMotorWithPt1000And2Ptc.Controls.Add(this.lblPt1000And2PtcInterpolationPoint1);
      resources.ApplyResources(this.panelMotorWithPt1000And2Ptc, "panelMotorWithPt1000And2Ptc");
      this.panelMotorWithPt1000And2Ptc.Name = "panelMotorWithPt1000And2Ptc";
      // 
      // rbtnPt1000And2xPtc_2
      // 
      resources.ApplyResources(this.rbtnPt1000And2xPtc_2, "rbtnPt1000And2xPtc_2");
      this.rbtnPt1000And2xPtc_2.Name = "rbtnPt1000And2xPtc_2";
      this.rbtnPt1000And2xPtc_2.UseVisualStyleBackColor = true;
      // 
      // rbtnPt1000And2xPtc_1
      // 
      resources.ApplyResources(this.rbtnPt1000And2xPtc_1, "rbtnPt1000And2xPtc_1");
      this.rbtnPt1000And2xPtc_1.Checked = true;
      this.rbtnPt1000And2xPtc_1.Name = "rbtnPt1000And2xPtc_1";
      this.rbtnPt1000And2xPtc_1.TabStop = true;
      this.rbtnPt1000And2xPtc_1.UseVisualStyleBackColor = true;
      // 
      // lblPt1000And2xPtc_2
      // 
      resources.ApplyResources(this.lblPt1000And2xPtc_2, "lblPt1000And2xPtc_2");
      this.lblPt1000And2xPtc_2.Name = "lblPt1000And2xPtc_2";
      // 
      // lblPt1000And2PtcInterpolationPoint2
      // 
      resources.ApplyResources(this.lblPt1000And2PtcInterpolationPoint2, "lblPt1000And2PtcInterpolationPoint2");
      this.lblPt1000And2PtcInterpolationPoint2.Name = "lblPt1000And2PtcInterpolationPoint2";
      // 
      // lblPt1000And2xPtc_1
      // 
      resources.ApplyResources(this.lblPt1000And2xPtc_1, "lblPt1000And2xPtc_1");
      this.lblPt1000And2xPtc_1.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lblPt1000And2xPtc_1.Name = "lblPt1000And2xPtc_1";
      // 
      // lblPt1000And2PtcInterpolationPoint1
      // 
      resources.ApplyResources(this.lblPt1000And2PtcInterpolationPoint1, "lblPt1000And2PtcInterpolationPoint1");
      this.lblPt1000And2PtcInterpolationPoint1.Name = "lblPt1000And2PtcInterpolationPoint1";
      // 
      // panelHead
      // 
      this.panelHead.BackColor = System.Drawing.Color.Gainsboro;
      this.panelHead.Controls.Add(this.lblMotorContext);
      this.panelHead.Controls.Add(this.lblThermalSensorValue);
      this.panelHead.Controls.Add(this.lblInverterNameAndVersion);
      this.panelHead.Controls.Add(this.lblProblemDescription);
      this.panelHead.Controls.Add(this.lblTheInverter);
      resources.ApplyResources(this.panelHead, "panelHead");
      this.panelHead.Name = "panelHead";
      // 
      // lblMotorContext
      // 
      resources.ApplyResources(this.lblMotorContext, "lblMotorContext");
      this.lblMotorContext.Name = "lblMotorContext";
      // 
      // lblThermalSensorValue
      // 
      resources.ApplyResources(this.lblThermalSensorValue, "lblThermalSensorValue");
      this.lblThermalSensorValue.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lblThermalSensorValue.Name = "lblThermalSensorValue";
      // 
      // lblInverterNameAndVersion
      // 
      resources.ApplyResources(this.lblInverterNameAndVersion, "lblInverterNameAndVersion");
      this.lblInverterNameAndVersion.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lblInverterNameAndVersion.Name = "lblInverterNameAndVersion";
      // 
      // lblProblemDescription
      // 
      resources.ApplyResources(this.lblProblemDescription, "lblProblemDescription");
      this.lblProblemDescription.Name = "lblProblemDescription";
      // 
      // lblTheInverter
      // 
      resources.ApplyResources(this.lblTheInverter, "lblTheInverter");
      this.lblTheInverter.Name = "lblTheInverter";
      // 
      // SelectMotorFromIndexForm
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.CancelButton = this.btnCancel;
      this.Controls.Add(this.panelSelectMotor);
      this.Controls.Add(this.panelStepThermalSensor);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "SelectMotorFromIndexForm";
      this.Shown += new System.EventHandler(this.SelectMotorForm_Shown);
      this.panelSelectMotor.ResumeLayout(false);
      this.panelSelectMotor.PerformLayout();
      this.panelMonitoring.ResumeLayout(false);
      this.panelMonitoring.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarningMonitoring)).EndInit();
      this.panelInertiaMomentofLoad.ResumeLayout(false);
      this.panelInertiaMomentofLoad.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pbxLoadMomentOfInertiaWarning)).EndInit();
      this.panelDescriptionIndexIsEmpty.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIndexEmptyInfo)).EndInit();
      this.panelCompatibility.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCompatibility)).EndInit();
      this.panelThermalSensor.ResumeLayout(false);
      this.panelThermalSensor.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarningThermalSensor)).EndInit();
      this.panelStepThermalSensor.ResumeLayout(false);
      this.panelHeadUnknownThermalSensor.ResumeLayout(false);
      this.panelHeadUnknownThermalSensor.PerformLayout();
      this.panelUnknownThermalSensor.ResumeLayout(false);
      this.panelUnknownThermalSensor.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pbxUnknownSensor)).EndInit();
      this.panelMotorWithPt1000NoSpecificCharacteristicAvailable.ResumeLayout(false);
      this.panelMotorWithPt1000NoSpecificCharacteristicAvailable.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pbxPt1000NoSpecific)).EndInit();
      this.panelMotorWithPt1000And2PtcNoSpecificCharacteristicAvailable.ResumeLayout(false);
      this.panelMotorWithPt1000And2PtcNoSpecificCharacteristicAvailable.PerformLayout();
      this.panelMotorWithPt1000.ResumeLayout(false);
      this.panelMotorWithPt1000.PerformLayout();
      this.panelMotorWithPt1000And2Ptc.ResumeLayout(false);
      this.panelMotorWithPt1000And2Ptc.PerformLayout();
      this.panelHead.ResumeLayout(false);
      this.panelHead.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion
    #endregion
  }
}
