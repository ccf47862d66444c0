/*
 * Fills and runs the preset-values step and the finish step of a motor and encoder commissioning
 * wizard. PrepareAndShowPresetValuesStep builds C6 and C11 labels and three grids (motor,
 * feedback, plant) from parameter dictionaries held in fields, and stores each IParameterValue in
 * a control's or row's Tag. Every group checkbox change recomputes whether Next is enabled.
 * Clicking Next logs the user's choices, switches to the finish panel and starts bgwFinish, whose
 * DoWork reads those Tags back and writes each checked group through parameterManager.
 * RunWorkerCompleted then shows success or a warning, so the prepare method must run before Next,
 * because the Tags and rows it creates are the only source of the writes.
 */
namespace Lanrovel.Gui.MotorAndEncoder
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.Motor.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.AddIn.I700MotorCommissioning;
    using Lanrovel.Gui.Common;
    using Lanrovel.Model.Device;

    /// <summary>
    /// Represents a form which shows the preset values step of the wizard
    /// </summary>
    public partial class WizardWithPresetValuesForm : Form
    {
        #region Form internal methods

        #region Preset Values step

        /// <summary>
        /// Pepares all parameter lists for the preset values step and shows the preset values step.
        /// </summary>
        private void PrepareAndShowPresetValuesStep()
        {
            // With no C6 value from either source, the checkbox is cleared and disabled, so the C6
            // branch in RefreshNextButtonOnPresetValuesPanel and bgwFinish_DoWork stays false.
            if (null == c6ParameterDataResultingFromMotor && null == c6ParameterDataResultingFromFeedbackSystem)
            {
                lblPresetValueC6.Text = string.Empty;
                lblPresetValueC6.Enabled = false;
                cbxUsePresetValueC6.Enabled = false;
                cbxUsePresetValueC6.Checked = false;
            }
            else
            {
                lblPresetValueC6.Enabled = true;
                cbxUsePresetValueC6.Enabled = true;
                cbxUsePresetValueC6.Checked = true;

                // The feedback-system value wins over the motor value: when both exist, the
                // feedback value is shown and placed in Tag, and Tag is what bgwFinish_DoWork
                // later writes.
                if (null != c6ParameterDataResultingFromFeedbackSystem)
                {
                    lblPresetValueC6.Text = c6ParameterDataResultingFromFeedbackSystem.GetFormattedValueText(NumberFormat.Default);
                    lblPresetValueC6.Tag = c6ParameterDataResultingFromFeedbackSystem;
                }
                else if (null != c6ParameterDataResultingFromMotor)
                {
                    lblPresetValueC6.Text = c6ParameterDataResultingFromMotor.GetFormattedValueText(NumberFormat.Default);
                    lblPresetValueC6.Tag = c6ParameterDataResultingFromMotor;
                }

                // decide wether or not the c6 changed section is shown
                if (null != c6ParameterDataResultingFromMotor && null != c6ParameterDataResultingFromFeedbackSystem 
                    && 0 != c6ParameterDataResultingFromMotor.Compare(c6ParameterDataResultingFromFeedbackSystem))
                {
                    // Both sources exist and Compare reports a nonzero result, meaning they
                    // differ, so the change panel is shown and the motor controls move down below
                    // it.
                    ShowC6Change(true);
                }
                else
                {
                    // Reached with a single source or with two values that compare equal; the
                    // panel is hidden and the motor controls move back up.
                    ShowC6Change(false);
                }
            }
            
            #region MOTOR GROUP

            // The motor group checkbox is enabled and checked even if no rows follow; Next and the
            // finish writes still also require at least one grid row.
            cbxUsePresetValuesMotorParameter.Enabled = true;
            cbxUsePresetValuesMotorParameter.Checked = true;

            // motor thermal sensor settings
            if (null != motorThermalSensorCommissioningService)
            {
                // ReviseThermalSensorParameterization takes the motor dictionary and returns the
                // one stored back in the field before the grid is filled, so the grid lists the
                // revised values and not the original ones.
                ThermalSensorSettings thermalSensorSettings = GetThermalSensorSettings();
                if (null != thermalSensorSettings)
                {
                    this.motorParameterData = motorThermalSensorCommissioningService.ReviseThermalSensorParameterization(
                        myDevice, 
                        0, 
                        thermalSensorSettings, 
                        motorParameterData);
                }
            }

            // Only entries whose key is a CodeId get a row; entries with any other ParameterId
            // kind are left out of the grid and so are never written, because the finish step
            // walks grid rows rather than the dictionary.
            foreach (KeyValuePair<ParameterId, IResult<string, IParameterValue>> kvp in this.motorParameterData)
            {
                IParameterValue parameter = kvp.Value.ResultObject;

                CodeId codeId = kvp.Key as CodeId;
                if (null != codeId)
                {
                    DataGridViewRow dataGridViewRow = new DataGridViewRow { Height = 18 };

                    // Cells follow the grid's column order: code, subcode, display name, formatted
                    // value, unit; a null or empty unit becomes an empty string.
                    dataGridViewRow.CreateCells(
                        dgvMotorParameters,
                        codeId.Code,
                        codeId.SubCode,
                        parameter.Parameter.DisplayName,
                        parameter.GetFormattedValueText(NumberFormat.Default),
                        string.IsNullOrEmpty(parameter.Parameter.Unit) ? string.Empty : parameter.Parameter.Unit);

                    // The row's Tag carries the value object, so bgwFinish_DoWork writes exactly
                    // what the row shows.
                    dataGridViewRow.Tag = kvp.Value.ResultObject;
                    dgvMotorParameters.Rows.Add(dataGridViewRow);
                }
            }

            #endregion

            #region FEEDBACK SYSTEM GROUP

            // Regrouping only happens when feedback is supported and the description manager, the
            // device description, its identity and its encoded type are all available; otherwise
            // the dictionaries stay as they came in.
            if (this.feedbackSupported)
            {
                IDescriptionManager descriptionManager = SystemManager.GetService<IDescriptionManager>();
                if (null != descriptionManager)
                {
                    IDeviceDescription deviceDescription = descriptionManager.GetDescription(this.myDevice);
                    if (null != deviceDescription && null != deviceDescription.Identity && null != deviceDescription.Identity.EncodedType)
                    {
                        // Only devices whose encoded type begins with "E94" or "E84" have their
                        // code 0x01F1 entries regrouped; other types keep them in the plant group.
                        if (deviceDescription.Identity.EncodedType.StartsWith("E94")
                            || deviceDescription.Identity.EncodedType.StartsWith("E84")) 
                        {
                            // move the code 497 parameters from the plant group to the feedback system group
                            List<ParameterId> feedbackParameterIds = new List<ParameterId>();
                            // Matching keys are collected while plantParameterData is enumerated
                            // and are removed only afterwards.
                            foreach (KeyValuePair<ParameterId, IResult<string, IParameterValue>> kvp in this.plantParameterData)
                            {
                                CodeId codeId = kvp.Key as CodeId;
                                if (null != codeId && 0x01F1 == codeId.Code)
                                {
                                    this.feedbackParameterData.Add(kvp.Key, kvp.Value);
                                    feedbackParameterIds.Add(kvp.Key);
                                }
                            }

                            // Removal is a separate pass because changing a dictionary while
                            // enumerating it makes the enumerator throw InvalidOperationException.
                            foreach (ParameterId paramId in feedbackParameterIds)
                            {
                                this.plantParameterData.Remove(paramId);
                            }
                        }
                    }
                }
            }

            // Without feedback support the whole tab page is removed and no rows are added to the
            // feedback grid here, so that group adds nothing to the Next check or the finish
            // writes.
            if (!(this.feedbackSupported))
            {
                this.tcPresetValues.TabPages.Remove(this.tpFeedbackParameters);
            }
            else
            {
                // check, if there is any feedback system parameter data
                if (0 == this.feedbackParameterData.Count)
                {
                    // An empty feedback dictionary shows only the placeholder panel; the checkbox
                    // is not touched and its state stays as before.
                    this.panelFeedbackParameter.Visible = false;
                    this.panelNoFeedbackParameter.Visible = true;
                }
                else
                {
                    this.panelFeedbackParameter.Visible = true;
                    this.panelNoFeedbackParameter.Visible = false;
                    // Once there is data, the checkbox is shown and checked, so the feedback
                    // values are written by default unless the user clears it.
                    this.cbxUsePresetValuesFeedbackParameter.Visible = true;

                    this.cbxUsePresetValuesFeedbackParameter.Checked = true;

                    // The same CodeId filter as in the motor group applies: only keys that are
                    // CodeIds produce rows and can later be written.
                    foreach (KeyValuePair<ParameterId, IResult<string, IParameterValue>> kvp in this.feedbackParameterData)
                    {
                        IParameterValue parameter = kvp.Value.ResultObject;

                        CodeId codeId = kvp.Key as CodeId;
                        if (null != codeId)
                        {
                            DataGridViewRow dataGridViewRow = new DataGridViewRow { Height = 18 };

                            dataGridViewRow.CreateCells(
                                this.dgvFeedbackParameters,
                                codeId.Code,
                                codeId.SubCode,
                                parameter.Parameter.DisplayName,
                                parameter.GetFormattedValueText(NumberFormat.Default),
                                string.IsNullOrEmpty(parameter.Parameter.Unit) ? string.Empty : parameter.Parameter.Unit);

                            dataGridViewRow.Tag = kvp.Value.ResultObject;
                            this.dgvFeedbackParameters.Rows.Add(dataGridViewRow);
                        }
                    }
                }

                // The grid is stretched to the bottom of its panel, leaving a 4-pixel margin; for
                // example, a panel 300 high with the grid's top at 40 gives a grid height of 256.
                this.dgvFeedbackParameters.Size = new Size(
                    this.dgvFeedbackParameters.Width,
                    this.panelFeedbackParameter.Height - this.dgvFeedbackParameters.Top - 4);
            }

            #endregion
            
            #region PLANT GROUP

            // check, if there is any plant parameter data and no c11 value resulting from motor
            if (0 == plantParameterData.Count && null == c11ParameterDataResultingFromMotor)
            {
                // The placeholder is shown only when the plant dictionary is empty and there is
                // also no motor C11 value; either one alone is enough to show the plant panel.
                panelOperationZeroLoadParameter.Visible = false;
                panelNoOperationZeroLoadParameter.Visible = true;
            }
            else
            {
                panelOperationZeroLoadParameter.Visible = true;
                panelNoOperationZeroLoadParameter.Visible = false;

                if (null != c11ParameterDataResultingFromMotor)
                {
                    // The unit follows the value after one space when it is non-empty; for
                    // example, a formatted value "12.5" with unit "A" shows "12.5 A", and an empty
                    // unit shows just "12.5".
                    lblPresetValueC11.Text = string.IsNullOrEmpty(c11ParameterDataResultingFromMotor.Parameter.Unit)
                        ? c11ParameterDataResultingFromMotor.GetFormattedValueText(NumberFormat.Default)
                        : c11ParameterDataResultingFromMotor.GetFormattedValueText(NumberFormat.Default) + " " + c11ParameterDataResultingFromMotor.Parameter.Unit;
                    // As with C6, Tag holds the value that bgwFinish_DoWork writes when the C11
                    // checkbox is checked.
                    lblPresetValueC11.Tag = c11ParameterDataResultingFromMotor;

                    lblPresetValueC11.Enabled = true;
                    cbxUsePresetValueC11.Enabled = true;
                    cbxUsePresetValueC11.Checked = true;
                }
                else
                {
                    // Without a motor C11 value, the C11 checkbox is disabled and unchecked, so
                    // C11 takes no part in enabling Next.
                    lblPresetValueC11.Text = string.Empty;
                    lblPresetValueC11.Enabled = false;
                    cbxUsePresetValueC11.Enabled = false;
                    cbxUsePresetValueC11.Checked = false;
                }

                // The plant checkbox is enabled and checked here even when only C11 and no plant
                // rows exist; the Next check still also requires a row.
                cbxUsePresetValuesPlantParameter.Enabled = true;
                cbxUsePresetValuesPlantParameter.Checked = true;

                foreach (KeyValuePair<ParameterId, IResult<string, IParameterValue>> kvp in plantParameterData)
                {
                    IParameterValue parameter = kvp.Value.ResultObject;

                    CodeId codeId = kvp.Key as CodeId;
                    if (null != codeId)
                    {
                        DataGridViewRow dataGridViewRow = new DataGridViewRow { Height = 18 };

                        // Same cell layout as the other grids, except that the unit is passed as
                        // it comes.
                        dataGridViewRow.CreateCells(
                            dgvPlantParameters,
                            codeId.Code,
                            codeId.SubCode,
                            parameter.Parameter.DisplayName,
                            parameter.GetFormattedValueText(NumberFormat.Default),
                            parameter.Parameter.Unit);

                        dataGridViewRow.Tag = kvp.Value.ResultObject;
                        dgvPlantParameters.Rows.Add(dataGridViewRow);
                    }
                }

                // Same stretch-to-panel sizing as the feedback grid, with a 4-pixel bottom margin.
                dgvPlantParameters.Size = new Size(
                    dgvPlantParameters.Width,
                    panelOperationZeroLoadParameter.Height - dgvPlantParameters.Top - 4);
            }

            #endregion

            // The step panel becomes visible only after every group has been filled and laid out.
            panelStepPresetValues.Visible = true;
        }

        /// <summary>Shows or Hides the C6Change panel and alters the positions of components below</summary>
        /// <param name="visible">Sets if the c6Change button is visible or not.</param>
        private void ShowC6Change(bool visible)
        {
            // Only the motor checkbox and grid are moved; all coordinates are base values
            // multiplied by currentScaleFactor and rounded to whole pixels.
            this.panelC6Change.Visible = visible;

            if (visible)
            {
                // With the panel shown, the checkbox sits 54 scaled units lower than when it is
                // hidden (96 against 42), and so does the grid (126 against 72); at a height
                // factor of 1.5 the checkbox Y is 144. X is half of 18 scaled, so it is 9 at
                // factor 1.
                this.cbxUsePresetValuesMotorParameter.Location = new Point(
                    Convert.ToInt32(Math.Round(18 * this.currentScaleFactor.Width * .5f)),
                    Convert.ToInt32(Math.Round(96f * this.currentScaleFactor.Height)));
                this.dgvMotorParameters.Location = new Point(
                    Convert.ToInt32(Math.Round(28f * this.currentScaleFactor.Width)),
                    Convert.ToInt32(Math.Round(126f * this.currentScaleFactor.Height)));
            }
            else
            {
                // The hidden layout pulls the checkbox and grid up into the space the change panel
                // would take; the X positions match the shown layout.
                this.cbxUsePresetValuesMotorParameter.Location = new Point(
                    Convert.ToInt32(Math.Round(18 * this.currentScaleFactor.Width * .5f)),
                    Convert.ToInt32(Math.Round(42f * this.currentScaleFactor.Height)));
                this.dgvMotorParameters.Location = new Point(
                    Convert.ToInt32(Math.Round(28f * this.currentScaleFactor.Width)),
                    Convert.ToInt32(Math.Round(72f * this.currentScaleFactor.Height)));
            }

            // Resizing must follow the move because it uses the grid's new Top: the height is the
            // panel height minus the new top minus 4, so the grid still ends just inside its
            // panel.
            this.dgvMotorParameters.Size = new Size(
                    this.dgvMotorParameters.Width,
                    this.panelMotorParameter.Height - this.dgvMotorParameters.Top - 4);
        }

        /// <summary>
        /// Handles the CheckedChanged event of the cbxUseC6 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void cbxUseC6_CheckedChanged(object sender, EventArgs e)
        {
            // All five group checkbox handlers call the same recomputation, so toggling any one of
            // them re-evaluates every group.
            this.RefreshNextButtonOnPresetValuesPanel();
        }

        /// <summary>
        /// Handles the CheckedChanged event of the cbxUseMotorParameters control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void cbxUseMotorParameters_CheckedChanged(object sender, EventArgs e)
        {
            this.RefreshNextButtonOnPresetValuesPanel();
        }

        /// <summary>
        /// Handles the CheckedChanged event of the cbxUsePresetValuesFeedbackParameter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void cbxUsePresetValuesFeedbackParameter_CheckedChanged(object sender, EventArgs e)
        {
            this.RefreshNextButtonOnPresetValuesPanel();
        }

        /// <summary>
        /// Handles the CheckedChanged event of the cbxUseC11 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void cbxUseC11_CheckedChanged(object sender, EventArgs e)
        {
            this.RefreshNextButtonOnPresetValuesPanel();
        }

        /// <summary>
        /// Handles the CheckedChanged event of the cbxUsePlantParameters control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void cbxUsePlantParameters_CheckedChanged(object sender, EventArgs e)
        {
            this.RefreshNextButtonOnPresetValuesPanel();
        }

        /// <summary>
        /// Refreshes the state of the Next button on the preset value panel.
        /// </summary>
        private void RefreshNextButtonOnPresetValuesPanel()
        {
            // Next is enabled when at least one group has something to write and its checkbox is
            // checked; these are the same five conditions that bgwFinish_DoWork tests. Example: a
            // C11 Tag set and checked, with three motor rows unchecked, still enables Next.
            bool enable = (null != this.lblPresetValueC6.Tag && this.cbxUsePresetValueC6.Checked)
                          || (null != this.dgvMotorParameters && 0 < this.dgvMotorParameters.RowCount && this.cbxUsePresetValuesMotorParameter.Checked)
                          || (null != this.dgvFeedbackParameters && 0 < this.dgvFeedbackParameters.RowCount && this.cbxUsePresetValuesFeedbackParameter.Checked)
                          || (null != this.lblPresetValueC11.Tag && this.cbxUsePresetValueC11.Checked)
                          || (null != this.dgvPlantParameters && 0 < this.dgvPlantParameters.RowCount && this.cbxUsePresetValuesPlantParameter.Checked);
            this.btnPresetValuesNext.Enabled = enable;
        }

        /// <summary>
        /// Handles the Click event of the btnPresetValuesNext control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void btnPresetValuesNext_Click(object sender, EventArgs e)
        {
            // create report of the user input of the panel of the current step
            if (null != this.c6ParameterDataResultingFromMotor)
            {
                // The C6 choice is logged only when a motor-derived C6 value exists, and the grid
                // choices only when their grid has rows.
                this.wizardReport.ReportLine(this.cbxUsePresetValueC6.Text + " " + (this.cbxUsePresetValueC6.Checked ? Resource.Yes : Resource.No));
            }

            if (0 < this.dgvMotorParameters.Rows.Count)
            {
                this.wizardReport.ReportLine(Resource.UsePresetValuesForMotorParameters + " " + (this.cbxUsePresetValuesMotorParameter.Checked ? Resource.Yes : Resource.No));
            }

            if (null != this.c11ParameterDataResultingFromMotor)
            {
                this.wizardReport.ReportLine(this.cbxUsePresetValueC11.Text + " " + (this.cbxUsePresetValueC11.Checked ? Resource.Yes : Resource.No));
            }

            if (0 < this.dgvPlantParameters.Rows.Count)
            {
                this.wizardReport.ReportLine(Resource.UsePresetValuesForPlantParameters + " " + (this.cbxUsePresetValuesPlantParameter.Checked ? Resource.Yes : Resource.No));
            }

            // The preset-values step is closed in the report before the finish step is opened, so
            // each step's lines and errors stay with that step.
            this.wizardReport.FinishStep(WizardReportResult.Finished);

            // show the next step
            this.wizardReport.ReportNewStep(Resource.StepTextFinish);
            // The active step index moves to the finish step, and the panels are swapped before
            // the worker starts, so the finish panel is visible during the writes.
            this.ActiveStep = this.stepIndexFinish;

            this.panelStepPresetValues.Visible = false;
            this.panelStepFinish.Visible = true;

            // RunWorkerAsync runs DoWork on a worker thread and throws InvalidOperationException
            // if bgwFinish is already busy.
            this.bgwFinish.RunWorkerAsync();
        }
        #endregion Preset Values step

        #region FINISH STEP

        /// <summary>
        /// Handles the DoWork event of the bgwFinish control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DoWorkEventArgs"/> instance containing the event data.</param>
        private void bgwFinish_DoWork(object sender, DoWorkEventArgs e)
        {
            // The worker thread is given the form's stored cultures, so resource strings and
            // number formatting in the report match the user interface thread.
            Thread.CurrentThread.CurrentCulture = this.myCurrentCulture;
            Thread.CurrentThread.CurrentUICulture = this.myCurrentUiCulture;

            wizardReport.ReportLine(Resource.WritingParameterValues);

            #region MOTOR GROUP

            // This is the same C6 condition used to enable Next, so a C6 value is written only
            // when it was both present and checked.
            if (null != this.lblPresetValueC6.Tag && this.cbxUsePresetValueC6.Checked)
            {
                this.wizardReport.ReportLine(string.Empty);

                // write c6
                if (this.lblPresetValueC6.Tag is IParameterValue)
                {
                    IParameterValue c6 = this.lblPresetValueC6.Tag as IParameterValue;

                    // Each write is reported before it is made; a failed write adds an error to
                    // the current report step but does not stop the writes that follow.
                    this.wizardReport.ReportParameterAccess(string.Empty, c6.Parameter, c6);
                    IParameterResult result = this.parameterManager.Write(c6);
                    if (result.HasError)
                    {
                        this.wizardReport.ReportError(Resource.ErrorWhileWritingParameter, result.Error);
                    }

                    // ReportProgress(0) always passes 0 percent and only raises ProgressChanged;
                    // it throws InvalidOperationException unless WorkerReportsProgress is set on
                    // bgwFinish.
                    this.bgwFinish.ReportProgress(0);
                }
            }

            if (null != this.dgvMotorParameters && 0 < this.dgvMotorParameters.RowCount && this.cbxUsePresetValuesMotorParameter.Checked)
            {
                this.wizardReport.ReportLine(string.Empty);

                // Rows are written in grid order, one parameter write per row whose Tag is an
                // IParameterValue; other rows are skipped.
                foreach (DataGridViewRow row in this.dgvMotorParameters.Rows)
                {
                    if (null != row.Tag)
                    {
                        if (row.Tag is IParameterValue)
                        {
                            IParameterValue value = row.Tag as IParameterValue;

                            this.wizardReport.ReportParameterAccess(string.Empty, value.Parameter, value);
                            IParameterResult result = this.parameterManager.Write(value);
                            if (result.HasError)
                            {
                                this.wizardReport.ReportError(Resource.ErrorWhileWritingParameter, result.Error);
                            }

                            this.bgwFinish.ReportProgress(0);
                        }
                    }
                }
            }
            
            #endregion MOTOR GROUP

            #region FEEDBACK SYSTEM GROUP

            // Feedback rows are written after all motor values and before the plant group, with
            // the same per-row error handling.
            if (null != this.dgvFeedbackParameters && 0 < this.dgvFeedbackParameters.RowCount && this.cbxUsePresetValuesFeedbackParameter.Checked)
            {
                this.wizardReport.ReportLine(string.Empty);

                foreach (DataGridViewRow row in this.dgvFeedbackParameters.Rows)
                {
                    if (null != row.Tag)
                    {
                        if (row.Tag is IParameterValue)
                        {
                            IParameterValue value = row.Tag as IParameterValue;

                            this.wizardReport.ReportParameterAccess(string.Empty, value.Parameter, value);
                            IParameterResult result = this.parameterManager.Write(value);
                            if (result.HasError)
                            {
                                this.wizardReport.ReportError(Resource.ErrorWhileWritingParameter, result.Error);
                            }

                            this.bgwFinish.ReportProgress(0);
                        }
                    }
                }
            }

            #endregion FEEDBACK SYSTEM GROUP

            #region PLANT GROUP

            // C11 is written before the plant grid rows, just as C6 comes before the motor rows.
            if (null != this.lblPresetValueC11.Tag && this.cbxUsePresetValueC11.Checked)
            {
                this.wizardReport.ReportLine(string.Empty);
                
                // write c11
                if (this.lblPresetValueC11.Tag is IParameterValue)
                {
                    IParameterValue c11 = this.lblPresetValueC11.Tag as IParameterValue;

                    if (null != c11)
                    {
                        this.wizardReport.ReportParameterAccess(string.Empty, c11.Parameter, c11);
                        IParameterResult result = this.parameterManager.Write(c11);
                        if (result.HasError)
                        {
                            this.wizardReport.ReportError(Resource.ErrorWhileWritingParameter, result.Error);
                        }
                    }

                    this.bgwFinish.ReportProgress(0);
                }
            }

            // Plant rows come last; their errors count toward RecentStepErrorsCount, which
            // RunWorkerCompleted reads next.
            if (null != this.dgvPlantParameters && 0 < this.dgvPlantParameters.RowCount && this.cbxUsePresetValuesPlantParameter.Checked)
            {
                this.wizardReport.ReportLine(string.Empty);

                foreach (DataGridViewRow row in this.dgvPlantParameters.Rows)
                {
                    if (null != row.Tag)
                    {
                        if (row.Tag is IParameterValue)
                        {
                            IParameterValue value = row.Tag as IParameterValue;

                            this.wizardReport.ReportParameterAccess(string.Empty, value.Parameter, value);
                            IParameterResult result = this.parameterManager.Write(value);
                            if (result.HasError)
                            {
                                this.wizardReport.ReportError(Resource.ErrorWhileWritingParameter, result.Error);
                            }

                            this.bgwFinish.ReportProgress(0);
                        }
                    }
                }
            }

            #endregion PLANT GROUP
        }

        /// <summary>
        /// Handles the RunWorkerCompleted event of the bgwFinish control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        /// The <see cref="RunWorkerCompletedEventArgs"/> instance containing the event data.
        /// </param>
        private void bgwFinish_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // write the report
            this.wizardReport.FinishStep(this.wizardReport.RecentStepErrorsCount == 0 ? WizardReportResult.Finished : WizardReportResult.FinishedWithErrors);

            // An exception thrown in DoWork ends up in e.Error; it is traced here, and the outcome
            // check below tests it separately from the report's error count.
            if (e.Error != null)
            {
                this.tracing.Exception(e.Error);
            }

            // show the final completed page
            this.panelCompleted.Visible = true;
            // Success needs both zero report errors over the whole wizard and no worker exception;
            // for example, a single failed parameter write shows the warning image and text.
            if ((0 == this.wizardReport.OverallErrorsCount) && (e.Error == null))
            {
                this.pbxCompleted.Image = CommonResources.ImageInfo;
                this.lblCompleted.Text = Resource.OperationCompletedSuccessfully;
                this.wizardReport.FinishReport(Resource.OperationCompletedSuccessfully);
            }
            else
            {
                this.pbxCompleted.Image = CommonResources.ImageWarning;
                this.lblCompleted.Text = Resource.OperationFinishedWithErrors;
                this.rtbxCompleted.Text = Resource.SeeMessagesListedAbove;
                this.wizardReport.FinishReport(Resource.OperationFinishedWithErrors);
            }

            // The rich text box is refreshed last, after FinishReport, so it shows the report
            // including its closing line.
            this.RefreshRtfBox();
        }

        #endregion FINISH STEP
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The font held in invalidInputFont is disposed along with the designer components and
            // its field is set to null, so a second Dispose call skips it.
            if (disposing && (this.components != null))
            {
                if (null != this.invalidInputFont)
                {
                    this.invalidInputFont.Dispose();
                    this.invalidInputFont = null;
                }

                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion Form internal methods
    }
}
