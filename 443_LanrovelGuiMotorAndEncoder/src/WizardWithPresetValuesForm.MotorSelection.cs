/*
 * Drives the motor-selection page of the preset-values wizard. The motor catalogue is loaded once
 * into dgvDataOfAllMotors, then filtered by name, C86 code and rated-power range into the
 * dgvMotors grid. The selected row's entry becomes SelectedMotor, and its details are listed.
 * Choosing a motor may show a thermal-sensor combo box, which, together with the monitoring combo
 * box, decides whether Next is enabled. Next fetches thermal-sensor scenario data and preset
 * parameter values, sets aside the C6 and C11 values, and moves the wizard to the thermal-sensor,
 * feedback-system or preset-values step. Whether the thermal-sensor step appears is recomputed on
 * every motor or sensor change.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts;
using Lanrovel.Engineering.Encoder.Contracts.Model;
using Lanrovel.Engineering.Encoder.Contracts.Services;
using Lanrovel.AddIn.I700MotorCommissioning;
using DorsaVo;
using Lanrovel.Engineering.Motor.Contracts;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.Common;
using Lanrovel.Model.Device;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Lanrovel.Gui.MotorAndEncoder
{
    public partial class WizardWithPresetValuesForm : Form
    {
        /// <summary>
        /// Rebuilds the grid from dgvDataOfAllMotors using the current filter text boxes. It also
        /// marks each filter box as valid or invalid through its font and colour. It must run after
        /// FillDgvDataOfAllMotors, because it only reads the cached rows and never the motor index.
        /// </summary>
        private void RefreshSelectMotorPanel()
        {
            // With an empty catalogue the page only shows the empty-index panel, and every filter
            // input is disabled. Next stays disabled unless a SelectedMotor is still set from an
            // earlier selection.
            if (dgvDataOfAllMotors.Count == 0)
            {
                panelMotorIndexIsEmpty.Visible = true;
                EnableBtnSelectMotorNext();
                btnSelectMotorCancel.Visible = false;
                tbC86.Enabled = false;
                tbMotorName.Enabled = false;
                tbRatedPowerMax.Enabled = false;
                tbRatedPowerMin.Enabled = false;
                lvMotorDetails.Enabled = false;
                return;
            }

            // Get values from GUI
            dgvMotors.Rows.Clear();
            // Rows are cleared before they are re-added because each cached DataGridViewRow object
            // is reused across refreshes, and a row can belong to only one grid at a time.
            dgvDataOfFilteredMotors = new SortedList<string, MotorDataForDataGridView>();

            // C86
            // Converts the specified string representation of a number to its 32-bit signed integer equivalent. A return value indicates whether the conversion succeeded or failed.
            // value: A null value resulting to zero. Otherwise all must be valid ASCII characters
            // number can be preceded by an optional "+" or "-" sign.
            c86Value = 0;
            // Within this method c86Value only decides the styling. The filter below matches the
            // raw text against the code, so a negative or unparseable entry turns red, yet it is
            // still used as a substring.
            if (false == String.IsNullOrEmpty(tbC86.Text))
            {
                // A negative number parses successfully but is still shown as invalid. When
                // TryParse fails, c86Value is reset to 0.
                if (Int32.TryParse(tbC86.Text, NumberStyles.Integer, myCurrentCulture, out c86Value) && 0 <= c86Value)
                {
                    tbC86.Font = validInputFont;
                    tbC86.ForeColor = validInputForeColor;
                }
                else
                {
                    tbC86.Font = invalidInputFont;
                    tbC86.ForeColor = invalidInputForeColor;
                }
            }
            else
            {
                tbC86.Font = validInputFont;
                tbC86.ForeColor = validInputForeColor;
            }

            // rated power min
            ratedPowerMin = 0.0;
            if (false == String.IsNullOrEmpty(tbRatedPowerMin.Text))
            {
                // A comma is turned into a dot before parsing with en-US, so "1,5" and "1.5" both
                // give 1.5. Thousands separators cannot be typed with a comma for this reason.
                if (Double.TryParse(tbRatedPowerMin.Text.Replace(",", "."), NumberStyles.Float, CiEnUs, out ratedPowerMin))
                {
                    tbRatedPowerMin.Font = validInputFont;
                    tbRatedPowerMin.ForeColor = validInputForeColor;
                }
                else
                {
                    tbRatedPowerMin.Font = invalidInputFont;
                    tbRatedPowerMin.ForeColor = invalidInputForeColor;
                }
            }
            else
            {
                tbRatedPowerMin.Font = validInputFont;
                tbRatedPowerMin.ForeColor = validInputForeColor;
            }

            // rated power max
            ratedPowerMax = Double.MaxValue;
            // An empty maximum keeps Double.MaxValue, so there is no upper bound. If parsing
            // fails, TryParse sets ratedPowerMax to 0, so only motors with a rated power of 0 or
            // less pass the range check.
            if (false == String.IsNullOrEmpty(tbRatedPowerMax.Text))
            {
                if (Double.TryParse(tbRatedPowerMax.Text.Replace(",", "."), NumberStyles.Float, CiEnUs, out ratedPowerMax))
                {
                    tbRatedPowerMax.Font = validInputFont;
                    tbRatedPowerMax.ForeColor = validInputForeColor;
                }
                else
                {
                    tbRatedPowerMax.Font = invalidInputFont;
                    tbRatedPowerMax.ForeColor = invalidInputForeColor;
                }
            }
            else
            {
                tbRatedPowerMax.Font = validInputFont;
                tbRatedPowerMax.ForeColor = validInputForeColor;
            }

            // fill filtered motors list
            foreach (var data in dgvDataOfAllMotors.Values)
            {
                // check name
                if (String.IsNullOrEmpty(tbMotorName.Text) || data.MotorName.ToUpperInvariant().Contains(tbMotorName.Text.ToUpperInvariant()))
                {
                    // check C86
                    if (String.IsNullOrEmpty(tbC86.Text) || data.C86Code.ToString(LXD.NUMERICFORMATPROVIDER).Contains(tbC86.Text))
                    {
                        // check rated power
                        if (ratedPowerMin <= data.RatedPowerValue && ratedPowerMax >= data.RatedPowerValue)
                        {
                            // The three checks are combined with AND. Name matching ignores case
                            // through ToUpperInvariant. The C86 test is a substring test, so
                            // typing "12" keeps codes 312 and 1205. The power range includes both
                            // ends. Because this is a SortedList keyed by the entry's Ldp string,
                            // rows appear in Ldp order, and a duplicate Ldp would make Add throw.
                            dgvDataOfFilteredMotors.Add(data.MotorDescriptionIndexEntry.Ldp, data);
                        }
                    }
                }
            }

            // refresh data grid view
            foreach (var data in dgvDataOfFilteredMotors)
            {
                // The grid receives the same row objects built in FillDgvDataOfAllMotors, so each
                // row's Tag still holds its index entry for the selection handler.
                dgvMotors.Rows.Add(data.Value.DataGridViewRow);
            }
            // Selecting the first row gives exactly one selected row whenever the filter leaves
            // any match. The Next button's visibility below depends on that single selection.
            if (0 < dgvMotors.RowCount)
            {
                dgvMotors.Rows[0].Selected = true;
            }
            dgvMotors.Refresh();

            // show/hide Next button
            btnSelectMotorNext.Visible = (1 == dgvMotors.SelectedRows.Count);
            // Cancel is hidden only in the empty-catalogue branch above. From here on it is always
            // visible.
            btnSelectMotorCancel.Visible = true;
        }

        /// <summary>
        /// Turns every entry of the motor description index into a cached grid row plus its filter
        /// data, keyed by Ldp. Any earlier cache is cleared first, so calling it again replaces the
        /// whole catalogue.
        /// </summary>
        private void FillDgvDataOfAllMotors(IMotorDescriptionIndex motorDescriptionIndex)
        {
            tracing.Info("Fill data grid view using motor description index with {0} entries", motorDescriptionIndex.Entries.Count);

            dgvDataOfAllMotors.Clear();
            foreach (IMotorDescriptionIndexEntry entry in motorDescriptionIndex.Entries)
            {
                // C86 (=LanrovelMotorIdC86)
                int c86 = entry.LanrovelMotorIdC86;

                // Motor name
                string name = String.Empty;
                // The display name is chosen in order: myCurrentCulture first, then en-US, then
                // whichever culture the dictionary enumerates first. If there are no names at all,
                // the name stays empty.
                if (entry.MotorNameList.TryGetValue(myCurrentCulture, out string nameInDeviceCulture))
                {
                    name = nameInDeviceCulture;
                }
                else
                {
                    if (entry.MotorNameList.TryGetValue(CiEnUs, out string nameInEnglish))
                    {
                        name = nameInEnglish;
                    }
                    else
                    {
                        // The loop breaks after the first key, so it simply picks a single entry
                        // from the dictionary.
                        foreach (CultureInfo culture in entry.MotorNameList.Keys)
                        {
                            name = entry.MotorNameList[culture];
                            break;
                        }
                    }
                }

                // Rated power (of motor)
                double ratedPower = 0.0;
                // A missing RatedPower item, or a value that does not parse with
                // LXD.NUMERICFORMATPROVIDER, leaves the rated power at 0.0. TryParse writes 0 on
                // failure, so such motors pass only a minimum filter of 0 or below.
                IResult<IMotorItem> item = entry.GetMotorItem("RatedPower");
                if (null != item)
                {
                    if (double.TryParse(item.ResultObject.Value, NumberStyles.Float, LXD.NUMERICFORMATPROVIDER, out ratedPower))
                    {
                        // Nothing to do here.
                        // ratedPower has already the correct value
                    }
                }

                // Data grid view row
                var dataGridViewRow = new DataGridViewRow()
                {
                    Height = 18,
                };
                // CreateCells builds the cells from dgvMotors' column templates and fills them in
                // column order with code, name and rated power.
                dataGridViewRow.CreateCells(dgvMotors, c86, name, ratedPower);
                // The Tag is how dgvMotors_SelectionChanged later recovers the index entry from a
                // grid row.
                dataGridViewRow.Tag = entry;

                // Motor data (as shown in data grid view)
                MotorDataForDataGridView motorData = new MotorDataForDataGridView()
                {
                    C86Code = c86,
                    MotorName = name,
                    RatedPowerValue = ratedPower,
                    MotorDescriptionIndexEntry = entry,
                    DataGridViewRow = dataGridViewRow
                };
                // The Ldp key is shared with dgvDataOfFilteredMotors, and that is what keeps the
                // filtered list in the same order.
                dgvDataOfAllMotors.Add(entry.Ldp, motorData);
            }
        }

        /// <summary>
        /// Runs on every grid selection change. It clears the details list, builds SelectedMotor
        /// from the single selected row, and lists its rated data. It then refreshes the
        /// thermal-sensor controls and may rebuild the step list before it re-evaluates the Next
        /// button.
        /// </summary>
        private void dgvMotors_SelectionChanged(Object sender, EventArgs e)
        {
            // Refresh GUI

            // Get selected motor
            lvMotorDetails.Items.Clear();
            // With zero or several rows selected, the details stay empty and SelectedMotor is left
            // untouched.
            if (1 != dgvMotors.SelectedRows.Count)
            {
                return;
            }

            // Only rows built in FillDgvDataOfAllMotors carry an index entry in the Tag. A row
            // without one clears the selection.
            IMotorDescriptionIndexEntry entry = dgvMotors.SelectedRows[0].Tag as IMotorDescriptionIndexEntry;
            if (null == entry)
            {
                SelectedMotor = null;
                return;
            }

            // Without the commissioning service no selectable motor can be created, so the method
            // returns before the details list is filled.
            if (motorThermalSensorCommissioningService == null)
            {
                return;
            }

            SelectedMotor = motorThermalSensorCommissioningService.CreateSelectableMotor(entry);

            // Circuit configuration
            IResult<IMotorItem> item = SelectedMotor.MotorDescriptionIndexEntry.GetMotorItem("MotorCircuitConfiguration");
            if (null != item)
            {
                // A value of exactly "Stern" shows a star connection. Any other value, including
                // an empty one, shows a delta connection.
                var info = (item.ResultObject.Value.Equals("Stern")) ? new ListViewItem(new string[] { Resource.MotorCircuitConfiguration, Resource.StarConnection }) : new ListViewItem(new string[] { Resource.MotorCircuitConfiguration, Resource.DeltaConnection });
                lvMotorDetails.Items.Add(info);
            }

            // Isolation class
            item = SelectedMotor.MotorDescriptionIndexEntry.GetMotorItem("IsolationClass");
            if (null != item)
            {
                var info = new ListViewItem(new string[] { Resource.IsolationClass, item.ResultObject.Value });
                lvMotorDetails.Items.Add(info);
            }

            // Motor type
            item = SelectedMotor.MotorDescriptionIndexEntry.GetMotorItem("MotorType");
            if (null != item)
            {
                var info = new ListViewItem(new string[] { Resource.MotorType, item.ResultObject.Value });
                lvMotorDetails.Items.Add(info);
            }

            // C96
            item = SelectedMotor.MotorDescriptionIndexEntry.GetMotorItem("RatedCosinePhi");
            if (null != item)
            {
                // Numeric items are re-rendered in myCurrentCulture by GetDoubleValueString. The
                // following items also append the item's unit after a space.
                var info = new ListViewItem(new string[] { Resource.RatedCosinePhi, GetDoubleValueString(item.ResultObject) });
                lvMotorDetails.Items.Add(info);
            }

            // C98
            item = SelectedMotor.MotorDescriptionIndexEntry.GetMotorItem("RatedCurrent");
            if (null != item)
            {
                var info = new ListViewItem(new string[] { Resource.RatedCurrent, GetDoubleValueString(item.ResultObject) + " " + item.ResultObject.Unit });
                lvMotorDetails.Items.Add(info);
            }

            // C87
            item = SelectedMotor.MotorDescriptionIndexEntry.GetMotorItem("RatedFrequency");
            if (null != item)
            {
                var info = new ListViewItem(new string[] { Resource.RatedFrequency, GetDoubleValueString(item.ResultObject) + " " + item.ResultObject.Unit });
                lvMotorDetails.Items.Add(info);
            }

            // C97
            item = SelectedMotor.MotorDescriptionIndexEntry.GetMotorItem("RatedPower");
            if (null != item)
            {
                var info = new ListViewItem(new string[] { Resource.RatedPower, GetDoubleValueString(item.ResultObject) + " " + item.ResultObject.Unit });
                lvMotorDetails.Items.Add(info);
            }

            // C88
            item = SelectedMotor.MotorDescriptionIndexEntry.GetMotorItem("RatedSpeed");
            if (null != item)
            {
                var info = new ListViewItem(new string[] { Resource.RatedSpeed, GetDoubleValueString(item.ResultObject) + " " + item.ResultObject.Unit });
                lvMotorDetails.Items.Add(info);
            }

            // C89
            item = SelectedMotor.MotorDescriptionIndexEntry.GetMotorItem("RatedVoltage");
            if (null != item)
            {
                var info = new ListViewItem(new string[] { Resource.RatedVoltage, GetDoubleValueString(item.ResultObject) + " " + item.ResultObject.Unit });
                lvMotorDetails.Items.Add(info);
            }

            // Passing true lets a motor that needs a user-chosen sensor rebuild the combo box with
            // "Please select" as the current item.
            RefreshThermalSensorGuiElements(true);

            if (motorThermalSensorCommissioningService != null)
            {
                // This answer depends on both the motor and the sensor chosen for it. It is stored
                // so btnSelectMotorNext_Click can decide which step comes next.
                showThermalSensorStep = motorThermalSensorCommissioningService.ShowThermalSensorPage(myDevice, SelectedMotor);
            }
            else
            {
                showThermalSensorStep = false;
            }

            // The step list is rebuilt only when the thermal-sensor step has to be added or
            // removed. Resetting ActiveStep keeps the motor-selection step active and redraws the
            // step panel.
            if (showThermalSensorStep != thermalSensorStepIsShown)
            {
                InitializeStepList();
                ActiveStep = stepIndexSelectMotor; // workaround to refresh step panel
            }

            // This runs last so the button reflects the thermal-sensor panel visibility set just
            // above.
            EnableBtnSelectMotorNext();
        }

        /// <summary>
        /// Parses the item value with LXD.NUMERICFORMATPROVIDER and formats it for
        /// myCurrentCulture. For example, a value parsed as 1.5 appears as "1,5" in a culture that
        /// uses a decimal comma. Non-numeric text is returned unchanged, and a null item gives an
        /// empty string.
        /// </summary>
        private string GetDoubleValueString(IMotorItem item)
        {
            if (null != item)
            {
                if (double.TryParse(item.Value, NumberStyles.Float, LXD.NUMERICFORMATPROVIDER, out double val))
                {
                    return val.ToString(myCurrentCulture);
                }
                else
                {
                    return item.Value;
                }
            }
            else
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Next requires a motor. In addition, each of the thermal-sensor and monitoring panels,
        /// when visible, must hold a real choice. For example, with only the thermal panel visible
        /// and "Please select" still chosen, the button stays disabled until an actual sensor is
        /// picked.
        /// </summary>
        private void EnableBtnSelectMotorNext()
        {
            if (null == SelectedMotor)
            {
                btnSelectMotorNext.Enabled = false;
                return;
            }

            btnSelectMotorNext.Enabled = (false == panelThermalSensor.Visible || ThermalSensorSelected) && // check user selection in thermal sensor panel if existing as well
                                         (false == panelMonitoring.Visible || null != UserSelectionI2XtMonitoring); // check user selection in monitoring panel if existing as well
        }

        private void btnSelectMotorNext_Click(object sender, EventArgs e)
        {
            // Without a selected motor and its index entry there is nothing to commission, so the
            // click is ignored.
            if (null == SelectedMotor?.MotorDescriptionIndexEntry)
            {
                return;
            }

            // Get thermal sensor scenario data as soon as the next step button is clicked

            thermalSensorScenarioData = motorThermalSensorCommissioningService.GetThermalSensorScenarioData(myDevice, 0, SelectedMotor);

            // Get additional data only known to this specific device index - at the end of one of the existing parameter mapping files

            IMotorDescriptionManager motorDescriptionManager = SystemManager.GetService<IMotorDescriptionManager>();
            // The scenario data is fetched first, before the preset values, because
            // PrepareThermalSensorStep reads it if the thermal-sensor step follows.
            selectedMotorDescription = motorDescriptionManager.GetMotorDescription(SelectedMotor.MotorDescriptionIndexEntry);

            // Get parameter data for preset values resulting from motor selection, i.e. data and on-the-fly parameter data

            // ...get motor parameter data, i.e. all up to now known motor-relevant data that have to be stored in device parameters C6, C88, C97, C98, C89, C25/17 (plus index)...
            c6ParameterDataResultingFromMotor = null;
            // Both the single C6 and C11 values and both dictionaries are reset on every click. A
            // second pass through this step therefore never mixes in values from a motor chosen
            // earlier.
            motorParameterData = new SortedDictionary<ParameterId, IResult<string, IParameterValue>>();

            // ...get device parameter data, i.e. all values that have to be stored in the device...
            c11ParameterDataResultingFromMotor = null;
            plantParameterData = new SortedDictionary<ParameterId, IResult<string, IParameterValue>>();

            // Get user selection in monitoring step
            var monitoringUserInput = new MonitoringUserInput()
            {
                UserSelectionI2XtMonitoring = UserSelectionI2XtMonitoring,
            };

            // Call service routine GetPresetValuesUsingMotorDataPartition.
            // Result: parameter values that have to be written according to the tables in GetMotorParameterSetting_LXM05.xlsx, sheet Predefined Motor Configurations.
            if (motorCommissioningWithPresetValuesService.GetPresetValuesUsingMotorDataPartition(myDevice, SelectedMotor.MotorDescriptionIndexEntry, out IDictionary<ParameterId, IResult<string, IParameterValue>> motorParameterDataFromFile, out IDictionary<ParameterId, IResult<string, IParameterValue>> plantParameterDataFromFile, monitoringUserInput))
            {
                // Separate C6.xy (parameter range of firmware from file) from all other motor data (parameters with indexes C86, C88, C89, C25.17, C97 and C98)
                foreach (KeyValuePair<ParameterId, IResult<string, IParameterValue>> row in motorParameterDataFromFile)
                {
                    // Only results without errors that hold a valid parameter value are kept. Keys
                    // that are not CodeId are dropped entirely.
                    if (row.Value != null && !row.Value.HasError && row.Value.ResultObject != null && row.Value.ResultObject.IsValid)
                    {
                        CodeId codeId = row.Key as CodeId;

                        if ((ParameterId)null != codeId)
                        {
                            // Every C6 code, whatever its subcode, ends up in one field. If
                            // several C6 rows exist, the last one enumerated wins.
                            if (6 == codeId.Code)
                            {
                                c6ParameterDataResultingFromMotor = row.Value.ResultObject;
                            }
                            else
                            {
                                motorParameterData.Add(row.Key, row.Value);
                            }
                        }
                    }
                }

                // Separate C11 (range of engineering from firmware file) from all other plant data (parameters with indexes C43.01 and C43.02)
                foreach (KeyValuePair<ParameterId, IResult<string, IParameterValue>> row in plantParameterDataFromFile)
                {
                    if (row.Value != null && !row.Value.HasError && row.Value.ResultObject != null && row.Value.ResultObject.IsValid)
                    {
                        CodeId codeId = row.Key as CodeId;

                        if ((ParameterId)null != codeId)
                        {
                            // Only C11 with subcode 0 is set aside. Other C11 subcodes go into the
                            // plant data like every other parameter.
                            if (11 == codeId.Code && 0 == codeId.SubCode)
                            {
                                c11ParameterDataResultingFromMotor = row.Value.ResultObject;
                            }
                            else
                            {
                                plantParameterData.Add(row.Key, row.Value);
                            }
                        }
                    }
                }
            }
            else
            {
                // When the service reports failure, the user gets an abort message. The wizard
                // stays on the motor-selection step, and the report is not updated.
                var form = new AbortMessageForm();
                form.SetMessage(Resource.NoMotorParameters);
                form.ShowDialog(this);
                return;
            }

            // Protocol in preset values wizard
            wizardReport.ReportLine(string.Format("Selected motor: C86={0}, {1}", dgvMotors.SelectedRows[0].Cells[dgvMotorsColumnC86.Name].Value, dgvMotors.SelectedRows[0].Cells[dgvMotorsColumnName.Name].Value));

            // Wizard model: active step is finished
            wizardReport.FinishStep(WizardReportResult.Finished);

            // The step is recorded as finished before its panel is hidden. The next step is then
            // reported and activated, in that order.
            panelStepSelectMotor.Visible = false;

            // Wizard model: insert step: add required/supported new required pages to the Wizard report and activate the first of them
            if (showThermalSensorStep)
            {
                // The page for selecting the thermal sensor is required
                wizardReport.ReportNewStep(Resource.StepTextThermalSensor);
                ActiveStep = stepIndexThermalSensor;
                PrepareThermalSensorStep();
            }
            else if (feedbackSupported)
            {
                // The page for selecting the encoder and the encoder details page are required
                wizardReport.ReportNewStep(Resource.StepTextMotorFeedbackSystem);
                ActiveStep = stepIndexMotorFeedbackSystem;
                PrepareMotorFeedbackSystemStep();
            }
            else
            {
                // For example for LMP a motor feedback page is not supported and until now no thermal sensor page has been shown for this device
                wizardReport.ReportNewStep(Resource.StepTextUsePresetValues);
                ActiveStep = stepIndexUsePresetValues;
                PrepareAndShowPresetValuesStep();
            }
        }

        /// <summary>
        /// Sets the thermal-sensor panel and SelectedMotor.SensorToBeUsed from the device's
        /// capability and the motor's needs. The panel is shown only when the device supports
        /// thermal-sensor parameterization and the motor requires a user choice.
        /// </summary>
        private void RefreshThermalSensorGuiElements(bool initializeThermalSensorPanel)
        {
            if (null == SelectedMotor)
            {
                panelThermalSensor.Visible = false;
                selectedThermalSensorOptionItem = null;
                comboBoxThermalSensor.Items.Clear();
                return;
            }

            // No thermal sensor parameter existing in device
            if (false == DeviceSupportsThermalSensorParameterization)
            {
                panelThermalSensor.Visible = false;
                selectedThermalSensorOptionItem = null;
                comboBoxThermalSensor.Items.Clear();
                // Devices without a thermal-sensor extension, or whose extension refuses, get this
                // fixed marker as the sensor to use.
                SelectedMotor.SensorToBeUsed = "No thermal sensor parameterization";
            }
            else
            {
                if (SelectedMotor.UserHasToSelectThermalSensor) // User has to select thermal sensor
                {
                    // With false, a motor that needs a user choice keeps the panel and combo box
                    // in their current state.
                    if (initializeThermalSensorPanel)
                    {
                        InitializeThermalSensorPanel(SelectedMotor);
                    }
                }
                else // Don't show thermal sensor panel because user selection doesn't have to be considered
                {
                    panelThermalSensor.Visible = false;
                    selectedThermalSensorOptionItem = null;
                    comboBoxThermalSensor.Items.Clear();
                    // When no user choice is needed, the sensor comes from the motor's own
                    // thermal-sensor description, or else the same marker is used.
                    if (null != SelectedMotor.ThermalSensorDescriptionData)
                    {
                        SelectedMotor.SensorToBeUsed = SelectedMotor.ThermalSensorDescriptionData.ThermalSensor;
                    }
                    else
                    {
                        SelectedMotor.SensorToBeUsed = "No thermal sensor parameterization";
                    }
                }
            }
        }

        /// <summary>
        /// Handles a user's pick in the thermal-sensor combo box. It stores the option, drops the
        /// "Please select" placeholder, updates SensorToBeUsed, and re-evaluates both the
        /// thermal-sensor step and the Next button.
        /// </summary>
        private void comboBoxThermalSensor_SelectedIndexChanged(Object sender, EventArgs e)
        {
            if (null == comboBoxThermalSensor.SelectedItem)
            {
                return;
            }

            // Selections made while InitializeThermalSensorPanel fills the box are ignored, so the
            // programmatic selection of the placeholder never counts as a user choice.
            if (initializingThermalSensorPanel)
            {
                return;
            }

            ThermalSensorOptionItem item = comboBoxThermalSensor.SelectedItem as ThermalSensorOptionItem;
            if (null == item)
            {
                return;
            }

            selectedThermalSensorOptionItem = item;

            if (null == selectedThermalSensorOptionItem)
            {
                return;
            }

            // The placeholder is removed only once, when a real option is first picked. This also
            // hides the warning icon, after which the user can no longer go back to "Please
            // select".
            if (comboBoxThermalSensor.Items[0] == pleaseSelectItem && item != pleaseSelectItem)
            {
                comboBoxThermalSensor.Items.RemoveAt(0);
                pictureBoxWarningThermalSensor.Visible = false;
            }

            SelectedMotor.SensorToBeUsed = selectedThermalSensorOptionItem.InternalOptionValue;

            if (motorThermalSensorCommissioningService != null)
            {
                showThermalSensorStep = motorThermalSensorCommissioningService.ShowThermalSensorPage(myDevice, SelectedMotor);
            }
            else
            {
                showThermalSensorStep = false;
            }

            // Same step-list rebuild as in dgvMotors_SelectionChanged, because the chosen sensor
            // can change whether the thermal-sensor step is needed.
            if (showThermalSensorStep != thermalSensorStepIsShown)
            {
                InitializeStepList();
                ActiveStep = stepIndexSelectMotor; // workaround to refresh step panel
            }

            EnableBtnSelectMotorNext();
        }

        /// <summary>
        /// Fills the combo box with a "Please select" placeholder followed by the motor's options
        /// in their given order, and shows the warning icon. The panel's visibility follows
        /// UserHasToSelectThermalSensor.
        /// </summary>
        private void InitializeThermalSensorPanel(ISelectableMotor motor)
        {
            // This flag makes comboBoxThermalSensor_SelectedIndexChanged ignore the selection
            // events raised while the box is being filled below.
            initializingThermalSensorPanel = true;

            selectedThermalSensorOptionItem = null;
            panelThermalSensor.Visible = motor.UserHasToSelectThermalSensor;
            if (panelThermalSensor.Visible)
            {
                comboBoxThermalSensor.Items.Clear();
                pleaseSelectItem = new ThermalSensorOptionItem
                {
                    GuiText = GetTextForThermalSensorOption(StringPleaseSelect),
                    InternalOptionValue = StringPleaseSelect
                };

                comboBoxThermalSensor.Items.Add(pleaseSelectItem);
                pictureBoxWarningThermalSensor.Visible = true;

                if (motor.ThermalSensorOptions != null)
                {
                    foreach (string option in motor.ThermalSensorOptions)
                    {
                        ThermalSensorOptionItem item = new ThermalSensorOptionItem
                        {
                            GuiText = GetTextForThermalSensorOption(option),
                            InternalOptionValue = option,
                        };
                        comboBoxThermalSensor.Items.Add(item);
                    }
                }

                // Selecting the placeholder makes ThermalSensorSelected false, so Next stays
                // disabled until the user picks a real option.
                comboBoxThermalSensor.SelectedIndex = 0;
            }

            initializingThermalSensorPanel = false;
        }

        /// <summary>
        /// Maps the two internal markers to localized text. Every other option value is shown
        /// exactly as it arrives.
        /// </summary>
        private static string GetTextForThermalSensorOption(string thermalSensorValue)
        {
            if (thermalSensorValue.Equals(WizardWithPresetValuesForm.StringPleaseSelect))
            {
                return Resource.PleaseSelect;
            }
            else if (thermalSensorValue.Equals("No thermal sensor exists"))
            {
                return Resource.NoThermalSensorExists;
            }
            else
            {
                return thermalSensorValue;
            }
        }

        /// <summary>
        /// True only when a real option is selected, not when nothing or the placeholder is
        /// selected. EnableBtnSelectMotorNext reads it while the thermal-sensor panel is visible.
        /// </summary>
        private bool ThermalSensorSelected
        {
            get
            {
                ThermalSensorOptionItem item = comboBoxThermalSensor.SelectedItem as ThermalSensorOptionItem;
                if (null == item)
                {
                    return false;
                }

                if (item.InternalOptionValue.Equals(WizardWithPresetValuesForm.StringPleaseSelect))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Shows the help dialog modally and disposes it once the dialog closes.
        /// </summary>
        private void buttonThermalSensorHelp_Click(Object sender, EventArgs e)
        {
            var form = new ThermalSensorHelpForm();
            form.ShowDialog(this);
            form.Dispose();
        }

        /// <summary>
        /// Looked up again on every read through the function strategy for myDevice. A device with
        /// no such extension counts as unsupported.
        /// </summary>
        private bool DeviceSupportsThermalSensorParameterization
        {
            get
            {
                var extension = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IMotorThermalSensorCommissioningExtension>(myDevice);
                if (null == extension)
                {
                    return false;
                }

                return extension.DeviceSupportsThermalSensorParameterization(myDevice);
            }
        }

        /// <summary>
        /// Turns the displayed monitoring text back into its parameter value by searching the
        /// allowed-value list. The first entry whose text equals the selection wins. If nothing
        /// matches, UserSelectionI2XtMonitoring keeps its previous value.
        /// </summary>
        private void comboBoxMonitoring_SelectedIndexChanged(Object sender, EventArgs e)
        {
            // Selections raised while the monitoring panel is being filled are ignored, in the
            // same way as for the thermal-sensor box.
            if (true == this.initializingMonitoringPanel)
            {
                return;
            }

            // Refresh definition of user selection regarding monitoring preset value

            if (null == comboBoxMonitoring.SelectedItem)
            {
                // With no selected item there is nothing to translate, so the stored choice and
                // the Next button stay as they were.
                return;
            }

            // Find defined monitoring preset value that was selected by the user - translation of parameter text into parameter value
            string item = comboBoxMonitoring.SelectedItem.ToString();
            foreach (var keyValuePair in this.allowedValueListOfI2XtMonitoringParameter.AllowedValues)
            {
                if (keyValuePair.Value.Equals(item))
                {
                    UserSelectionI2XtMonitoring = keyValuePair.Key;
                    break;
                }
            }

            // If "Please select" item was selected after a different item was initially listed...
            if (comboBoxMonitoring.Items[0].ToString().Equals(Resource.PleaseSelect) && null != UserSelectionI2XtMonitoring)
            {
                // ... remove "Please select" from the list...
                comboBoxMonitoring.Items.RemoveAt(0);
                // ... and the warning logo aside
                this.pictureBoxWarningMonitoring.Visible = false;
            }

            // Finally refresh Next Button as information about selection is updated
            this.EnableBtnSelectMotorNext();
        }

        private void buttonMotorMonitoringHelp_Click(Object sender, EventArgs e)
        {
            var form = new MotorMonitoringHelpForm();
            form.ShowDialog(this);
            form.Dispose();
        }

        /// <summary>
        /// Internal representation of the motor monitoring allowed value selected by the user.
        /// </summary>
        internal IParameterValue UserSelectionI2XtMonitoring { get; private set; }


        /// <summary>
        /// Fills the thermal-sensor step from thermalSensorScenarioData and chooses which
        /// sub-panels to show. The data must have been fetched by btnSelectMotorNext_Click
        /// beforehand. Branch order matters: a Pt1000 motor whose inverter supplies no specific
        /// characteristic fails the first test and falls through to the generic unsupported-sensor
        /// branch. If no branch matches, the sub-panels keep their earlier visibility.
        /// </summary>
        private void PrepareThermalSensorStep()
        {
            var data = thermalSensorScenarioData;

            lblInverterNameAndVersion.Text = data.InverterNameAndVersion;
            lblThermalSensorValue.Text = data.ThermalSensorText;
            lblThermalSensorValue_2.Text = data.ThermalSensorText;
            lblMotorContext.Text = string.Format(CultureInfo.CurrentCulture, Resource.OfMotor, data.MotorContext);
            lblMotorContext_2.Text = string.Format(CultureInfo.CurrentCulture, Resource.OfMotor, data.MotorContext);

            // Both Lanrovel Pt1000 cases show interpolation points of an approximated linear
            // characteristic, because the inverter can evaluate the sensor but has no predefined
            // curve for it.
            if (data.MotorClassification == MotorClassification.LanrovelMotor &&
                data.ThermalSensor == ThermalSensor.Pt1000Sensor &&
                data.InverterSupportsThermalSensor == InverterFirmwareSupportsThermalSensor.SupportsEvaluationButNoSpecificCharacteristics &&
                data.InverterProvidesSpecificCharacteristic)
            {
                lblProblemDescription.Text = Resource.InverterWithoutPredefinedSensorCharacteristic;
                lblPt1000InterpolationPoint1.Text = string.Format(CultureInfo.CurrentCulture, Resource.InterpolationPoint1, data.ApproximatedLinearCharacteristic.InterpolationPoint1.Temperature, data.ApproximatedLinearCharacteristic.InterpolationPoint1.Resistance);
                lblPt1000InterpolationPoint2.Text = string.Format(CultureInfo.CurrentCulture, Resource.InterpolationPoint2, data.ApproximatedLinearCharacteristic.InterpolationPoint2.Temperature, data.ApproximatedLinearCharacteristic.InterpolationPoint2.Resistance);
                panelHead.Visible = true;
                panelLanrovelMotorWithPt1000.Visible = true;
                panelLanrovelMotorWithPt1000And2Ptc.Visible = false;
                panelUnsupportedSensor.Visible = false;
                panelHeadUnknownThermalSensor.Visible = false;
                panelUnknownThermalSensor.Visible = false;
            }
            else if (data.MotorClassification == MotorClassification.LanrovelMotor &&
                     data.ThermalSensor == ThermalSensor.Pt1000And2PtcSensor &&
                     data.InverterSupportsThermalSensor == InverterFirmwareSupportsThermalSensor.SupportsEvaluationButNoSpecificCharacteristics &&
                     data.InverterProvidesSpecificCharacteristic)
            {
                lblProblemDescription.Text = Resource.InverterWithoutPredefinedSensorCharacteristic;
                lblPt1000And2PtcInterpolationPoint1.Text = string.Format(CultureInfo.CurrentCulture, Resource.InterpolationPoint1, data.ApproximatedLinearCharacteristic.InterpolationPoint1.Temperature, data.ApproximatedLinearCharacteristic.InterpolationPoint1.Resistance);
                lblPt1000And2PtcInterpolationPoint2.Text = string.Format(CultureInfo.CurrentCulture, Resource.InterpolationPoint2, data.ApproximatedLinearCharacteristic.InterpolationPoint2.Temperature, data.ApproximatedLinearCharacteristic.InterpolationPoint2.Resistance);
                // The first radio button is preset, so one option is always chosen when this panel
                // opens.
                rbtnPt1000And2xPtc_1.Checked = true;
                panelHead.Visible = true;
                panelLanrovelMotorWithPt1000.Visible = false;
                panelLanrovelMotorWithPt1000And2Ptc.Visible = true;
                panelUnsupportedSensor.Visible = false;
                panelHeadUnknownThermalSensor.Visible = false;
                panelUnknownThermalSensor.Visible = false;
            }
            else if (data.ThermalSensor == ThermalSensor.UnknownSensor)
            {
                // Styleguide name(toolname)-Tool
                string toolName = "EASY Starter";

                // Both texts take the tool name through the localized format strings, and Next is
                // disabled so the wizard cannot continue past an unknown sensor.
                lblHeadUnknownSensor_1.Text = string.Format(CultureInfo.CurrentCulture, Resource.PresentToolVersionIsNotPrepared, toolName);
                lblUnknownSensor_2.Text = string.Format(CultureInfo.CurrentCulture, Resource.NewerToolVersionIsRecommended, toolName);
                btnThermalSensorNext.Enabled = false;
                panelHead.Visible = false;
                panelLanrovelMotorWithPt1000.Visible = false;
                panelLanrovelMotorWithPt1000And2Ptc.Visible = false;
                panelUnsupportedSensor.Visible = false;
                panelHeadUnknownThermalSensor.Visible = true;
                panelUnknownThermalSensor.Visible = true;
            }
            else if (data.ThermalSensor != ThermalSensor.UnknownSensor &&
                     data.InverterSupportsThermalSensor == InverterFirmwareSupportsThermalSensor.SupportsEvaluationButNoSpecificCharacteristics)
            {
                // Unsupported sensor (nevertheless the user had to select something)
                lblProblemDescription.Text = Resource.InverterWithoutPredefinedSensorCharacteristic;
                // Any other known sensor whose inverter can evaluate sensors but has no specific
                // characteristic for it is treated as unsupported, and Next is disabled.
                btnThermalSensorNext.Enabled = false;
                panelHead.Visible = true;
                panelLanrovelMotorWithPt1000.Visible = false;
                panelMotorWithPt1000NoSpecificCharacteristicAvailable.Visible = true;
                panelLanrovelMotorWithPt1000And2Ptc.Visible = false;
                panelUnsupportedSensor.Visible = true;
                panelHeadUnknownThermalSensor.Visible = false;
                panelUnknownThermalSensor.Visible = false;
            }

            // The step panel is shown whichever branch ran, including when none matched.
            panelStepThermalSensor.Visible = true;
        }

        /// <summary>
        /// Completes the thermal-sensor step and follows the same routing as
        /// btnSelectMotorNext_Click without the thermal-sensor branch. It goes to the
        /// feedback-system step when feedback is supported, and otherwise straight to the preset
        /// values.
        /// </summary>
        private void btnThermalSensorNext_Click(Object sender, EventArgs e)
        {
            // Wizard model: active step is finished
            wizardReport.FinishStep(WizardReportResult.Finished);

            panelStepThermalSensor.Visible = false;

            // Wizard model: insert step: add required/supported new required pages to the Wizard report and activate the first of them
            if (feedbackSupported)
            {
                // The page for selecting the encoder and the encoder details page are required
                wizardReport.ReportNewStep(Resource.StepTextMotorFeedbackSystem);
                ActiveStep = stepIndexMotorFeedbackSystem;
                PrepareMotorFeedbackSystemStep();
            }
            else
            {
                // For example for LMP a motor feedback page is not supported and until now no thermal sensor page has been shown for this device
                wizardReport.ReportNewStep(Resource.StepTextUsePresetValues);
                ActiveStep = stepIndexUsePresetValues;
                PrepareAndShowPresetValuesStep();
            }
        }
    }
}
