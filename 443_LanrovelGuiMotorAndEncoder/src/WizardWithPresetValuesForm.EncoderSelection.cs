/*
 * Runs the wizard's motor feedback step and also builds the thermal sensor settings.
 * PrepareMotorFeedbackSystemStep reads the feedback configuration for the device and motor and
 * sets up the radio buttons and the terminal list. It then starts a background worker that turns
 * the selectable encoder descriptions into cached grid rows and collects their interfaces. When
 * the worker completes, the default feedback type and the first terminal are chosen and the step
 * panel is shown. After that, the type, interface, increments, absolute-only and radio handlers
 * call RefreshEncoderListAndUpdateButtons, which rebuilds the visible rows from the cache and
 * re-evaluates the Next button. The Next handler turns the chosen feedback into parameter data,
 * keeping code 6 apart, and opens the preset values step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;
using System.Reflection;
using System.ComponentModel;
using System.Linq;
using Lanrovel.Engineering;

using Lanrovel.Engineering.Encoder.Contracts;
using Lanrovel.Engineering.Encoder.Contracts.Model;
using Lanrovel.Engineering.Encoder.Contracts.Services;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.AddIn.I700MotorCommissioning;
using Lanrovel.Engineering.Customization;
using Lanrovel.Engineering.Device.Contracts;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.MotorAndEncoder
{
    public partial class WizardWithPresetValuesForm : Form
    {
        /// <summary>
        /// Builds thermal sensor settings from thermalSensorScenarioData and returns null when they
        /// cannot be created. The user's radio choice is applied only when all four scenario
        /// conditions below hold. In every other case the settings are returned exactly as created.
        /// </summary>
        private ThermalSensorSettings GetThermalSensorSettings()
        {
            var thermalSensorSettings = ThermalSensorSettings.CreateThermalSensorSettings(this.thermalSensorScenarioData);
            if (thermalSensorSettings == null)
                return null;

            var partiallyDefinedSensorSettings = 
                this.thermalSensorScenarioData.MotorClassification == MotorClassification.MotorWithPartiallyKnownSettings;

            var inverterHasKnownThermalSensor =
                this.thermalSensorScenarioData.ThermalSensor == ThermalSensor.KnownThermalSensor;

            var inverterSupportsAdjustableCharacteristicForPt1000And2Ptc =
                this.thermalSensorScenarioData.InverterSupportsThermalSensor == InverterFirmwareSupportsThermalSensor
                    .FirmwareSupportsPt1000And2XPtcWithSelectableCharacteristic;

            var otherReasonWhyUserMustDecide = this.thermalSensorScenarioData.InverterProvidesSpecificCharacteristic;

            if (
                partiallyDefinedSensorSettings &&
                inverterHasKnownThermalSensor &&
                inverterSupportsAdjustableCharacteristicForPt1000And2Ptc &&
                otherReasonWhyUserMustDecide)
            {
                // Either choice overwrites the characteristic of all sensors at once: the first
                // radio button gives Ptc1, and anything else, including neither button checked,
                // gives Ptc2.
                if (this.rbtnPt1000And2xPtc_1.Checked)
                {
                    thermalSensorSettings.SetAllSensorCharacteristics(ThermalSensorSettings
                        .ThermalSensorCharacteristic.Ptc1);
                }
                else
                {
                    thermalSensorSettings.SetAllSensorCharacteristics(ThermalSensorSettings
                        .ThermalSensorCharacteristic.Ptc2);
                }
            }

            return thermalSensorSettings;
        }

        /// <summary>
        /// Each confirmation checkbox gates the thermal sensor Next button on its own, so the
        /// button follows whichever of these boxes was toggled last.
        /// </summary>
        private void cbxConfirmWithoutSensorParameterizationForUnknownSensor_CheckedChanged(object sender, EventArgs e)
        {
            btnThermalSensorNext.Enabled = this.cbxConfirmWithoutSensorParameterizationForUnknownSensor.Checked;
        }

        private void cbxConfirmWithoutSensorParameterization_CheckedChanged(object sender, EventArgs e)
        {
            btnThermalSensorNext.Enabled = this.cbxConfirmWithoutSensorParameterization.Checked;
        }

        private void cbxUnsupportedSensor_CheckedChanged(object sender, EventArgs e)
        {
            btnThermalSensorNext.Enabled = this.cbxUnsupportedSensor.Checked;
        }

        #region Select encoder step - Auswahl Motorfeedback-System

        /// <summary>
        /// Disabling the three radio buttons first means that if no configuration is returned, the
        /// step keeps all feedback choices disabled and the worker is never started.
        /// </summary>
        private void PrepareMotorFeedbackSystemStep()
        {
            radioButtonNoFeedback.Enabled = false;
            radioButtonResolver.Enabled = false;
            radioButtonEncoder.Enabled = false;

            comboBoxEncoderTerminal.Items.Clear();
            // The as-cast gives null both when the service returns nothing and when it returns a
            // different configuration type. Either way the method returns early, so
            // RunWorkerCompleted does not run and the step panel stays hidden.
            feedbackConfigurationData =
                feedbackCommissioningService.GetFeedbackConfigurationData(myDevice, selectedMotorDescription) as FeedbackConfigurationDataLorlaTix;
            if (feedbackConfigurationData == null)
            {
                return;
            }
            
            // The chained assignment sets the configuration flag to true, then makes the checkbox
            // visible and checks it, all from that same true value.
            cbUseMotorFeedbackForPositionControl.Checked = cbUseMotorFeedbackForPositionControl.Visible = feedbackConfigurationData.UseMotorFeedbackForPositionControl = true;

            radioButtonNoFeedback.Enabled = feedbackConfigurationData.EnableNoFeedback;
            radioButtonResolver.Enabled = feedbackConfigurationData.EnableResolver;
            // The resolver text depends only on whether the resolver is enabled. It may be
            // replaced further down by a text that names the resolver terminal.
            if (radioButtonResolver.Enabled)
            {
                radioButtonResolver.Text = Resource.RadioButtonResolverTextConnectedVia;
            }
            else
            {
                radioButtonResolver.Text = Resource.RadioButtonResolverTextStandard;
            }
            radioButtonEncoder.Enabled = feedbackConfigurationData.EnableEncoder;
            // Terminal names are the keys of EncoderTerminalsAndSupportedInterfaces. Their order
            // in the combo is the dictionary's key order, and the first entry is selected later in
            // RunWorkerCompleted.
            if (feedbackConfigurationData.EncoderTerminalsAndSupportedInterfaces != null)
            {
                foreach (String terminal in feedbackConfigurationData.EncoderTerminalsAndSupportedInterfaces.Keys)
                {
                    comboBoxEncoderTerminal.Items.Add(terminal);
                }

                // With terminals "X1" and "X2" the combo is shown next to the plain via text. With
                // only "X1" the combo is hidden and the radio reads the via text followed by "X1".
                // With no terminals the plain encoder text is used.
                if (1 < comboBoxEncoderTerminal.Items.Count)
                {
                    comboBoxEncoderTerminal.Visible = true;
                    radioButtonEncoder.Text = Resource.EncoderVia;
                }
                else if (1 == comboBoxEncoderTerminal.Items.Count)
                {
                    comboBoxEncoderTerminal.Visible = false;
                    radioButtonEncoder.Text = String.Format((IFormatProvider)myCurrentCulture, "{0} {1}", Resource.EncoderVia, comboBoxEncoderTerminal.Items[0]);
                }
                else
                {
                    comboBoxEncoderTerminal.Visible = false;
                    radioButtonEncoder.Text = Resource.Encoder;
                }

                // This check sits inside the terminals block, so the resolver terminal name only
                // reaches the label when encoder terminals are also provided.
                if (!string.IsNullOrEmpty(feedbackConfigurationData.ResolverTerminal))
                {
                    radioButtonResolver.Text = String.Format((IFormatProvider)myCurrentCulture, "{0} {1}", Resource.ResolverVia, feedbackConfigurationData.ResolverTerminal);
                }
            }
            // Runs last, after the terminal combo is filled. The completion handler relies on both
            // the terminal items and the configuration data already being set.
            bgwLoadEncoderIndex.RunWorkerAsync();
        }

        /// <summary>
        /// Scan for encoders
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void bgwLoadEncoderIndex_DoWork(object sender, DoWorkEventArgs e)
        {
            // Copies the form's cultures to the worker thread so that anything formatted or
            // localized during loading matches the UI thread.
            Thread.CurrentThread.CurrentCulture = myCurrentCulture;
            Thread.CurrentThread.CurrentUICulture = myCurrentUiCulture;

            IResult<ReadOnlyCollection<IEncoderDescription>> suitableEncoderDescriptions =
                feedbackCommissioningService.GetSelectableEncoders(myDevice, null);

            // Runs on the worker thread. Only the cached collections are filled here; the grid's
            // visible rows are added later by RefreshEncoderListAndUpdateButtons.
            FillDataGridDataForSuitableEncoders(suitableEncoderDescriptions.ResultObject);
        }


        /// <summary>
        /// Collect data of encoder descriptions relevant for the data grid
        /// </summary>
        /// <param name="encoderDescriptions">List of encoder descriptions to get information from</param>
        private void FillDataGridDataForSuitableEncoders(Lanrovel.Engineering.IReadOnlyCollection<IEncoderDescription> encoderDescriptions)
        {
            // Turns each encoder description into a grid row plus an EncoderDataForDataGridView. A
            // description is skipped with an error trace when both type keys are missing, or when
            // the interface, increments or absolute revolutions entry is missing, empty or
            // unparsable. Interfaces are collected into allAvailableEncoderInterfaces along the
            // way.
            tracing.Info("Fill data grid using encoder descriptions with {0} entries", encoderDescriptions.Count);
            // Both collections are cleared so that a repeated load starts from an empty cache
            // instead of mixing in old entries.
            dgvDataOfSuitableEncoders.Clear();
            allAvailableEncoderInterfaces.Clear();

            foreach (IEncoderDescription encoderDescription in encoderDescriptions)
            {
                String type = String.Empty;

                // The type label is built from the product key and the manufacturer key. For
                // example, "ABC-12" and "XY 5" give "ABC-12 (XY 5)", while only "XY 5" gives "XY
                // 5".
                LXDDataItem item = encoderDescription.LxdEncoder.GetDataItem(ItemKeyProductKey);
                if (item == null)
                {
                    tracing.Info("Missing entry \"{0}\" in encoder with Id = \"{1}\"", ItemKeyProductKey, encoderDescription.EncoderId);
                }
                else if (!String.IsNullOrEmpty(item.Value))
                {
                    type = item.Value.Trim();
                }
                LXDDataItem itemManufacturer = encoderDescription.LxdEncoder.GetDataItem(ItemKeyManufacturerProductKey);
                if (itemManufacturer == null)
                {
                    tracing.Info("Missing entry \"{0}\" in encoder with Id = \"{1}\"", ItemKeyManufacturerProductKey, encoderDescription.EncoderId);
                }
                else if (!String.IsNullOrEmpty(itemManufacturer.Value))
                {
                    if (String.IsNullOrEmpty(type))
                    {
                        type = itemManufacturer.Value.Trim();
                    }
                    else
                    {
                        type = type + " (" + itemManufacturer.Value.Trim() + ")";
                    }
                }
                // A description is skipped only when both keys are absent. If a key is present but
                // has an empty value, the encoder is kept with an empty type label.
                if (item == null && itemManufacturer == null)
                {
                    tracing.Error("No type key information for encoder with Id = \"{0}\"", encoderDescription.EncoderId);
                    continue;
                }


                LXDDataItem interfaceItem = encoderDescription.LxdEncoder.GetDataItem(ItemKeyEncoderInterface);
                if (interfaceItem == null)
                {
                    tracing.Error("Missing entry \"{0}\" in encoder with Id = \"{1}\"", ItemKeyEncoderInterface, encoderDescription.EncoderId);
                    continue;
                }
                String encoderInterface = interfaceItem.Value.Trim();
                // The interface is registered before the numeric entries are checked. An interface
                // can therefore appear in the interface filter even if every encoder that uses it
                // is skipped below.
                if (!allAvailableEncoderInterfaces.ContainsKey(encoderInterface))
                {
                    allAvailableEncoderInterfaces.Add(encoderInterface, encoderInterface);
                }

                uint incrementsPerRevolution;
                LXDDataItem incrementsPerRevolutionItem = encoderDescription.LxdEncoder.GetDataItem(ItemKeyIncrementsPerRevolution);
                if (incrementsPerRevolutionItem == null)
                {
                    tracing.Error("Missing entry \"{0}\" in encoder with Id = \"{1}\"", ItemKeyIncrementsPerRevolution, encoderDescription.EncoderId);
                    continue;
                }
                if (!String.IsNullOrEmpty(incrementsPerRevolutionItem.Value))
                {
                    // Parsed with the description file's number format, not the UI culture. A
                    // value such as "65536" passes, but a sign, fraction or separator makes the
                    // parse fail and the encoder is skipped.
                    if (!uint.TryParse(incrementsPerRevolutionItem.Value, NumberStyles.Integer, LXD.NUMERICFORMATPROVIDER, out incrementsPerRevolution))
                    {
                        tracing.Error("Error in conversion of entry \"{0}\" in encoder with Id = \"{1}\"", ItemKeyIncrementsPerRevolution, encoderDescription.EncoderId);
                        continue;
                    }
                }
                else
                {
                    tracing.Error("Invalid entry \"{0}\" in encoder with Id = \"{1}\"", ItemKeyIncrementsPerRevolution, encoderDescription.EncoderId);
                    continue;
                }

                ushort absoluteRevolutions;
                LXDDataItem absoluteRevolutionsItem = encoderDescription.LxdEncoder.GetDataItem(ItemKeyAbsoluteRevolutions);
                if (absoluteRevolutionsItem == null)
                {
                    tracing.Error("Missing entry \"{0}\" in encoder with Id = \"{1}\"", ItemKeyAbsoluteRevolutions, encoderDescription.EncoderId);
                    continue;
                }
                if (!String.IsNullOrEmpty(absoluteRevolutionsItem.Value))
                {
                    // Absolute revolutions must fit a ushort. For example, "4096" passes, but
                    // "70000" fails the parse and the encoder is skipped.
                    if (!ushort.TryParse(absoluteRevolutionsItem.Value, NumberStyles.Integer, LXD.NUMERICFORMATPROVIDER, out absoluteRevolutions))
                    {
                        tracing.Error("Error in conversion of entry \"{0}\" in encoder with Id = \"{1}\"", ItemKeyAbsoluteRevolutions, encoderDescription.EncoderId);
                        continue;
                    }
                }
                else
                {
                    tracing.Error("Invalid entry \"{0}\" in encoder with Id = \"{1}\"", ItemKeyAbsoluteRevolutions, encoderDescription.EncoderId);
                    continue;
                }

                // The cells follow the grid's column order: type, interface, increments, absolute
                // revolutions. The numbers are formatted in the form culture. The row is created
                // once here and reused on every refresh.
                DataGridViewRow dgvRow = new DataGridViewRow { Height = 18 };
                dgvRow.CreateCells(dgvEncoder, type, encoderInterface,
                                    incrementsPerRevolution.ToString(myCurrentCulture),
                                    absoluteRevolutions.ToString(myCurrentCulture));
                EncoderDataForDataGridView encoderData = new EncoderDataForDataGridView
                {
                    Type = type,
                    EncoderInterface = encoderInterface,
                    IncrementsPerRevolution = incrementsPerRevolution,
                    AbsoluteRevolutions = absoluteRevolutions,
                    EncoderDescription = encoderDescription,
                    DataGridViewRow = dgvRow
                };
                // Row and data point at each other. The Tag leads from a selected row back to its
                // description, and DataGridViewRow lets a refresh re-add the same row.
                dgvRow.Tag = encoderData;
                // Entries are keyed by description file name, so each cached encoder needs a
                // distinct file name.
                dgvDataOfSuitableEncoders.Add(encoderDescription.DescriptionFileName, encoderData);
            }
        }

        /// <summary>
        /// Runs after loading, on the thread that started the worker. The panel is made visible
        /// only after the defaults are set, so the visibility guards in the change handlers skip
        /// the intermediate refreshes, and one explicit refresh follows at the end.
        /// </summary>
        private void bgwLoadEncoderIndex_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            switch (feedbackConfigurationData.DefaultFeedbackType)
            {
                case FeedbackType.NoFeedback:
                    radioButtonNoFeedback.Checked = true;
                    break;
                case FeedbackType.Resolver:
                    radioButtonResolver.Checked = true;
                    break;
                // A default of Encoder with no usable description falls back to no feedback and
                // disables the encoder choice, so it cannot be picked with an empty list.
                case FeedbackType.Encoder:
                    if (0 < dgvDataOfSuitableEncoders.Count)
                    {
                        radioButtonEncoder.Checked = true;
                    }
                    else
                    {
                        radioButtonEncoder.Enabled = false;
                        radioButtonNoFeedback.Checked = true;
                    }
                    break;
                default:
                    radioButtonNoFeedback.Checked = true;
                    break;
            }

            // Without a selected terminal the refresh treats every encoder as unsuitable. The
            // first terminal is therefore preselected, which also fills the interface filter
            // through the terminal handler.
            if (radioButtonEncoder.Enabled && 0 < comboBoxEncoderTerminal.Items.Count)
            {
                comboBoxEncoderTerminal.SelectedIndex = 0;
            }

            panelStepMotorFeedbackSystem.Visible = true;

            RefreshEncoderListAndUpdateButtons();
        }

        /// <summary>
        /// Returns the description of the first selected grid row. It returns null when nothing is
        /// selected or when the row's Tag is not an EncoderDataForDataGridView.
        /// </summary>
        private IEncoderDescription SelectedEncoderDescription
        {
            get
            {
                if (dgvEncoder.SelectedRows.Count > 0 &&
                    dgvEncoder.SelectedRows[0].Tag != null &&
                    dgvEncoder.SelectedRows[0].Tag is EncoderDataForDataGridView)
                {
                    return ((EncoderDataForDataGridView)dgvEncoder.SelectedRows[0].Tag).EncoderDescription;
                }
                return null;
            }
        }

        /// <summary>
        /// Rebuilds the visible encoder rows from the cached data and then updates the Next button.
        /// When the encoder choice is not checked, the grid is simply left empty before the button
        /// update.
        /// </summary>
        private void RefreshEncoderListAndUpdateButtons()
        {
            if (!panelStepMotorFeedbackSystem.Visible)
            {
                return;
            }

            panelEncoderIndexIsEmpty.Visible = false;
            dgvEncoder.ClearSelection();
            // The grid is emptied before the cached rows are re-added. A DataGridViewRow already
            // owned by a grid cannot be added to a grid again.
            dgvEncoder.Rows.Clear();

            if (radioButtonEncoder.Checked)
            {
                if (0 == dgvDataOfSuitableEncoders.Count)
                {
                    // The message tells two cases apart: the whole description index is empty, or
                    // the index has entries but none of them suit this inverter.
                    lblEncoderIndexIsEmptyInfo.Text = (encoderDescriptionManager.EncoderDescriptions.Count == 0)
                                                          ? Resource.EncoderDescriptionIndexIsEmptyLabel
                                                          : Resource.ForSelectedInverterNoSuitableEncoderDescription;
                    panelEncoderIndexIsEmpty.Visible = true;
                    tbType.Enabled = false;
                    comboBoxEncoderInterface.Enabled = false;
                    tbIncrementsPerRevolution.Enabled = false;
                    checkBoxOnlyAbsoluteEncoders.Enabled = false;
                    lvMotorDetails.Enabled = false;
                    dgvEncoder.Enabled = false;
                    return;
                }

                bool noSuitableEncoderDescription = true;
                // Without a selected terminal no description counts as suitable. A selected terminal
                // must be a key in EncoderTerminalsAndSupportedInterfaces.
                string selectedTerminal = comboBoxEncoderTerminal.SelectedItem == null ? null : comboBoxEncoderTerminal.SelectedItem.ToString();
                foreach (EncoderDataForDataGridView encoderData in dgvDataOfSuitableEncoders.Values)
                {
                    if (selectedTerminal != null && feedbackConfigurationData.EncoderTerminalsAndSupportedInterfaces[selectedTerminal].Contains(encoderData.EncoderInterface))
                    {
                        noSuitableEncoderDescription = false;
                        break;
                    }
                }
                if (noSuitableEncoderDescription)
                {
                    lblEncoderIndexIsEmptyInfo.Text = Resource.ForSelectedTerminalNoSuitableEncoderDescription;
                    panelEncoderIndexIsEmpty.Visible = true;
                    tbType.Enabled = false;
                    comboBoxEncoderInterface.Enabled = false;
                    tbIncrementsPerRevolution.Enabled = false;
                    checkBoxOnlyAbsoluteEncoders.Enabled = false;
                    lvMotorDetails.Enabled = false;
                    dgvEncoder.Enabled = false;
                    return;
                }

                // A new SortedList is used for each pass, so the rows appear sorted by description
                // file name. Keys must be unique, because SortedList.Add rejects duplicates.
                dgvDataOfFilteredEncoders = new SortedList<string, EncoderDataForDataGridView>();

                uint numberFilterValue = 0;
                if (!String.IsNullOrEmpty(tbIncrementsPerRevolution.Text))
                {
                    // A comma is replaced by a dot before the parse, but NumberStyles.Integer
                    // accepts no dot. For example, "1024" filters for exactly 1024, while "1,024"
                    // becomes "1.024", fails, and marks the box invalid. An empty box imposes no
                    // filter.
                    if (uint.TryParse(tbIncrementsPerRevolution.Text.Replace(",","."),
                        NumberStyles.Integer, CiEnUs, out numberFilterValue))
                    {
                        tbIncrementsPerRevolution.Font = validInputFont;
                        tbIncrementsPerRevolution.ForeColor = validInputForeColor;
                    }
                    else
                    {
                        tbIncrementsPerRevolution.Font = invalidInputFont;
                        tbIncrementsPerRevolution.ForeColor = invalidInputForeColor;
                    }
                }
                else
                {
                    tbIncrementsPerRevolution.Font = validInputFont;
                    tbIncrementsPerRevolution.ForeColor = validInputForeColor;
                }


                foreach (EncoderDataForDataGridView encoderData in dgvDataOfSuitableEncoders.Values)
                {
                    // The type filter is a case-insensitive substring match. For example, "abc"
                    // matches "XABC-1 (Maker)".
                    if (!String.IsNullOrEmpty(tbType.Text))
                    {
                        if (!encoderData.Type.ToUpperInvariant().Contains(tbType.Text.ToUpperInvariant()))
                        {
                            continue;
                        }
                    }

                    // Filter criteria for encoder index: criteria encoder interface mapping to connection type.
                    if (comboBoxEncoderTerminal.SelectedItem != null)
                    {
                        // The check for not null is not necessary but it is defensive developing in order to 
                        // stay funcional in case changes are done later on.
                        if (feedbackConfigurationData.EncoderTerminalsAndSupportedInterfaces.ContainsKey(selectedTerminal) &&
                            feedbackConfigurationData.EncoderTerminalsAndSupportedInterfaces[selectedTerminal] != null &&
                            feedbackConfigurationData.EncoderTerminalsAndSupportedInterfaces[selectedTerminal].Count > 0)
                        {
                            // The encoder must use one of the interfaces supported by the selected
                            // terminal. If the terminal has no interface set, or an empty one,
                            // every encoder is dropped.
                            if (!feedbackConfigurationData.EncoderTerminalsAndSupportedInterfaces[selectedTerminal].Contains(encoderData.EncoderInterface))
                            {
                                continue;
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }

                    // Encoder interface, if selected
                    if (comboBoxEncoderInterface.SelectedItem != null)
                    {
                        string selectedEncoderInterface = comboBoxEncoderInterface.SelectedItem.ToString();
                        // The Any entry placed first by the terminal handler lets every interface
                        // through. Any other entry must match the encoder's interface exactly.
                        if (!selectedEncoderInterface.Equals(Resource.EncoderInterfaceSelectionAny) && !encoderData.EncoderInterface.Equals(selectedEncoderInterface))
                        {
                            continue;
                        }
                    }

                    // The font set above doubles as the validity flag. An invalid increments text
                    // filters out every row, which relies on invalidInputFont differing from
                    // validInputFont.
                    if (!tbIncrementsPerRevolution.Font.Equals(invalidInputFont))
                    {
                        if (!String.IsNullOrEmpty(tbIncrementsPerRevolution.Text))
                        {
                            if (encoderData.IncrementsPerRevolution != numberFilterValue)
                            {
                                continue;
                            }
                        }
                    }
                    else
                    {
                        continue;
                    }

                    if (checkBoxOnlyAbsoluteEncoders.Checked)
                    {
                        // AbsoluteRevolutions is unsigned, so this keeps only encoders with at
                        // least one absolute revolution.
                        if (encoderData.AbsoluteRevolutions <= 0)
                        {
                            continue;
                        }
                    }

                    dgvDataOfFilteredEncoders.Add(encoderData.EncoderDescription.DescriptionFileName, encoderData);
                }
                // end filter
                if (radioButtonEncoder.Checked)
                {
                    // Shows the filter panel and enables the terminal combo and the grid again
                    // after an earlier empty-list pass had disabled the grid.
                    EnableEncoderSelection(true);
                }

                foreach (EncoderDataForDataGridView encoderData in dgvDataOfFilteredEncoders.Values)
                {
                    dgvEncoder.Rows.Add(encoderData.DataGridViewRow);
                }
                dgvEncoder.Refresh();
            }

            UpdateMotorFeedbackButtons();
        }

        private void tbType_TextChanged(object sender, EventArgs e)
        {
            if (!panelStepMotorFeedbackSystem.Visible)
            {
                return;
            }
            RefreshEncoderListAndUpdateButtons();
        }

        /// <summary>
        /// Records the chosen terminal in the configuration data, which is later passed to
        /// GetFeedbackParameterization. It then limits the interface filter to the interfaces this
        /// terminal supports that also occur among the loaded encoders.
        /// </summary>
        private void comboBoxEncoderTerminal_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (feedbackConfigurationData == null)
            {
                return;
            }
            feedbackConfigurationData.SelectedEncoderTerminal = comboBoxEncoderTerminal.SelectedItem.ToString();
            // Change encoder interface filter items according to new terminal
            SortedList<string, string> commonInterfaces = new SortedList<string, string>();
            // The supported interfaces are copied into an array before they are iterated, and the
            // intersection goes through a SortedList, so the filter entries come out in
            // alphabetical order.
            string[] tmp = new string[feedbackConfigurationData.EncoderTerminalsAndSupportedInterfaces[feedbackConfigurationData.SelectedEncoderTerminal].Count];
            feedbackConfigurationData.EncoderTerminalsAndSupportedInterfaces[feedbackConfigurationData.SelectedEncoderTerminal].CopyTo(tmp, 0);
            foreach (String interf in tmp)
            {
                if (allAvailableEncoderInterfaces.ContainsValue(interf))
                {
                    commonInterfaces.Add(interf, interf);
                }
            }
            // Any is always the first entry, and selecting index 0 resets the interface filter
            // whenever the terminal changes.
            comboBoxEncoderInterface.Items.Clear();
            comboBoxEncoderInterface.Items.Add(Resource.EncoderInterfaceSelectionAny);
            foreach (string interf in commonInterfaces.Keys)
            {
                comboBoxEncoderInterface.Items.Add(interf);
            }
            comboBoxEncoderInterface.SelectedIndex = 0;
        }

        private void comboBoxEncoderInterface_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!panelStepMotorFeedbackSystem.Visible)
            {
                return;
            }
            RefreshEncoderListAndUpdateButtons();
        }

        private void tbIncrementsPerRevolution_TextChanged(object sender, EventArgs e)
        {
            if (!panelStepMotorFeedbackSystem.Visible)
            {
                return;
            }
            RefreshEncoderListAndUpdateButtons();
        }

        private void checkBoxOnlyAbsoluteEncoders_CheckedChanged(object sender, EventArgs e)
        {
            if (!panelStepMotorFeedbackSystem.Visible)
            {
                return;
            }
            RefreshEncoderListAndUpdateButtons();
        }


        /// <summary>
        /// Fills the details list and the description label from the selected encoder's data items,
        /// then re-evaluates the Next button.
        /// </summary>
        private void dgvEncoder_SelectionChanged(object sender, EventArgs e)
        {
            if (!panelStepMotorFeedbackSystem.Visible)
            {
                return;
            }
            lvEncoderDetails.Items.Clear();

            if (dgvEncoder.SelectedRows.Count == 0)
            {
                return;
            }

            IEncoderDescription selectedEncoderDescription = SelectedEncoderDescription;
            if (selectedEncoderDescription == null)
            {
                return;
            }

            foreach (LXDDataItem listItem in selectedEncoderDescription.LxdEncoder.DataItems)
            {
                if (String.IsNullOrEmpty(listItem.Value) || listItem.Value.Trim().Equals("-"))
                {
                    // Skip item if value is empty or it is not set.
                    continue;
                }

                string itemText = listItem.Name;
                // The localized label is looked up under the item name with "#Name" appended. If
                // no text is found, the raw item name is shown.
                string localizedName = listItem.EnclosingLXD.GetLocalizedStringFromDictionary(itemText + "#Name", myCurrentCulture);
                if (!String.IsNullOrEmpty(localizedName))
                {
                    itemText = localizedName;
                }

                if (String.IsNullOrEmpty(listItem.Unit))
                {
                    lvEncoderDetails.Items.Add(new ListViewItem(new string[] { itemText, listItem.Value }));
                }
                else
                {
                    string val = listItem.Value;
                    double exponentialValue;
                    // Values that have a unit are reparsed with the description file's number
                    // format and reformatted in the form culture, so "2.5" with unit V shows as
                    // "2,5 V" under a comma-decimal culture. A value that does not parse is shown
                    // unchanged with its unit.
                    if (double.TryParse(val, NumberStyles.Float, LXD.NUMERICFORMATPROVIDER, out exponentialValue))
                    {
                        val = exponentialValue.ToString((IFormatProvider)myCurrentCulture);
                    }
                    lvEncoderDetails.Items.Add(new ListViewItem(new string[] { itemText, val + " " + listItem.Unit }));
                }
            }

            LXDNamedLocalizedElement itemEncoderDescription = selectedEncoderDescription.LxdEncoder.GetTextItem("Description");
            // The description text is localized with the UI culture. Without a Description item
            // the label is emptied, so text from the previous selection does not remain.
            lblEncoderDescription.Text = (itemEncoderDescription != null) ? itemEncoderDescription.GetLocalizedCDATA(myCurrentUiCulture) : string.Empty;

            UpdateMotorFeedbackButtons();
        }

        /// <summary>
        /// Writes the chosen feedback system to the wizard report, stores its parameter data, and
        /// opens the preset values step.
        /// </summary>
        private void btnMotorFeedbackSystemNext_Click(object sender, EventArgs e)
        {
            if (radioButtonNoFeedback.Checked)
            {
                wizardReport.ReportLine("No motor feedback system is used.");
            }
            else if (radioButtonResolver.Checked)
            {
                wizardReport.ReportLine("Selected motor feedback system: Resolver");
            }
            else if (radioButtonEncoder.Checked)
            {
                // In encoder mode, the Next button is enabled only while a row with an encoder
                // description is selected, so a first selected row exists here.
                EncoderDataForDataGridView encoderData = dgvEncoder.SelectedRows[0].Tag as EncoderDataForDataGridView;
                if (encoderData != null && !string.IsNullOrEmpty(encoderData.Type))
                {
                    wizardReport.ReportLine("Selected motor feedback system: " + encoderData.Type);
                }
                else
                {
                    wizardReport.ReportLine("Selected motor feedback system: Encoder");
                }
            }
            // This is reset before the loop so that a repeated pass does not keep a code 6 value
            // from an earlier selection.
            c6ParameterDataResultingFromFeedbackSystem = null;
            // Only take the MotorFeedback settings into account and store parameter data for later usage on confirmation of the wizardReport.
            feedbackParameterData = new SortedDictionary<ParameterId, IResult<string,IParameterValue>>();
            // not only validation but also setting by default..
            foreach (KeyValuePair<ParameterId, IResult<object,IParameterValue>> keyValuePair in feedbackCommissioningService.GetFeedbackParameterization((IDevice)myDevice, 0, selectedMotorDescription, 
                                                                SelectedEncoderDescription, (IFeedbackConfigurationData)feedbackConfigurationData).ResultObject)
            {
                // Only entries without an error, with a non-null value that reports itself valid,
                // and with a CodeId key are kept. All other entries are dropped silently.
                if (keyValuePair.Value != null && !keyValuePair.Value.HasError && keyValuePair.Value.ResultObject != null)
                {
                    IParameterValue parVal = keyValuePair.Value.ResultObject;
                    if (parVal.IsValid)
                    {
                        CodeId codeId = keyValuePair.Key as CodeId;
                        if (codeId != null)
                        {
                            if (codeId.Code != 6)  // without motor control mode C00006
                            {
                                // The context object is turned into a string to fit the stored
                                // result type. The value and error object are carried over
                                // unchanged.
                                feedbackParameterData.Add(keyValuePair.Key,
                                                            new Result<string, IParameterValue>(
                                                            keyValuePair.Value.ContextObject.ToString(), keyValuePair.Value.ResultObject,
                                                            keyValuePair.Value.ErrorObject));
                            }
                            else
                            {
                                // Code 6 is not stored in feedbackParameterData. Its value is kept
                                // in c6ParameterDataResultingFromFeedbackSystem instead.
                                c6ParameterDataResultingFromFeedbackSystem = parVal;
                            }
                        }
                    }
                }
            }
            // The report step is closed before the panel is hidden and the preset values step is
            // opened.
            wizardReport.FinishStep(WizardReportResult.Finished);
            panelStepMotorFeedbackSystem.Visible = false;

            // Step 3
            wizardReport.ReportNewStep(Resource.StepTextUsePresetValues);
            ActiveStep = stepIndexUsePresetValues;
            PrepareAndShowPresetValuesStep();
        }

        #endregion

        /// <summary>
        /// Shows or hides the filter panel and enables or disables the terminal combo and the grid.
        /// Disabling also empties the motor details list and the grid rows and clears the
        /// selection.
        /// </summary>
        private void EnableEncoderSelection(bool enable)
        {
            this.panelFilterCriteriaEncoder.Visible = enable;
            this.comboBoxEncoderTerminal.Enabled = enable;
            if (!enable)
            {
                this.lvMotorDetails.Items.Clear();
                this.lvMotorDetails.Refresh();
                this.dgvEncoder.ClearSelection();
                this.dgvEncoder.Rows.Clear();
                this.dgvEncoder.Refresh();
            }
            this.dgvEncoder.Enabled = enable;
        }

        /// <summary>
        /// Unchecking a radio button also raises this event, so only the newly checked button acts.
        /// No feedback clears and locks the position control checkbox, and resolver or encoder
        /// enables and checks it. The chosen type is written to the configuration data.
        /// </summary>
        private void rbSelection_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton checkedRadioButton = sender as RadioButton;
            if (checkedRadioButton == null || !checkedRadioButton.Checked) return;

            if (sender == radioButtonNoFeedback)
            {
                this.cbUseMotorFeedbackForPositionControl.Checked = false;
                this.cbUseMotorFeedbackForPositionControl.Enabled = false;
                this.EnableEncoderSelection(false);
                feedbackConfigurationData.SelectedFeedbackType = FeedbackType.NoFeedback;
            }
            else if (sender == radioButtonResolver)
            {
                this.cbUseMotorFeedbackForPositionControl.Enabled = true;
                this.cbUseMotorFeedbackForPositionControl.Checked = true;
                this.EnableEncoderSelection(false);
                feedbackConfigurationData.SelectedFeedbackType = FeedbackType.Resolver;
            }
            else if (sender == radioButtonEncoder)
            {
                this.cbUseMotorFeedbackForPositionControl.Enabled = true;
                this.cbUseMotorFeedbackForPositionControl.Checked = true;
                this.EnableEncoderSelection(true);
                feedbackConfigurationData.SelectedFeedbackType = FeedbackType.Encoder;
            }

            // Before the step panel is shown, the refresh is left to RunWorkerCompleted.
            if (!panelStepMotorFeedbackSystem.Visible)
            {
                return;
            }
            this.RefreshEncoderListAndUpdateButtons();
        }

        #region Helper Methods

        /// <summary>
        /// Next is enabled for resolver or no feedback, or for the encoder choice once a row with a
        /// description is selected.
        /// </summary>
        private void UpdateMotorFeedbackButtons()
        {
            btnMotorFeedbackSystemNext.Enabled = (SelectedEncoderDescription != null ||
                                                    radioButtonResolver.Checked ||
                                                    radioButtonNoFeedback.Checked);
        }

        #endregion
    }
}
