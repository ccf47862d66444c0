/*
 * Runs a load identification from this control. GetStagesToExecute turns the stage checkboxes and
 * radio buttons into a Stages flag set. The start click checks its guards, builds the
 * StageParameters and hands them to a new WorkerThread running StartIdentification; that method
 * switches off the axis and excitation choice controls, calls IdentManager.IdentificationStart,
 * then switches them on again. Progress and finished handlers move onto the UI thread, update the
 * stage indicators and per-axis merker flags, and on finish store LatestResults, draw the charts
 * and fill the device-specific result panels. The CheckedChanged handlers keep the step-response
 * stage checkbox and its two setting checkboxes consistent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;

using LoadIdentificationAddIn.ContainerClasses;
using LoadIdentificationAddIn.TroubleshootingApproach;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Elements;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ProjectManager;

using ZedGraph;
using Enumerable = System.Linq.Enumerable;

using static LoadIdentificationAddIn.Tools.DeviceCheck;
using static LoadIdentificationAddIn.Properties.Resources;

namespace LoadIdentificationAddIn.GUI
{
    public partial class IdentificationControl : UserControl, IAddInControl
    {
        /// <summary>
        /// Builds the stage set by OR-ing flags, so choices add up rather than replace each other.
        /// For example, PRBS checked with radioBtnDo_LowMFE and DC brake gives Prbs | Prbs_Mfe_Do |
        /// Prbs_Mfe_LowFreq | Prbs_Mfe_DCBrake.
        /// </summary>
        private Stages GetStagesToExecute()
        {
            // Starts empty, so with nothing checked the method returns Stages.None.
            Stages ret = Stages.None;

            if (checkDoStage_CurrentController.Checked)
                ret |= Stages.CurrentController;

            if (checkDoStage_PRBS.Checked)
            {
                // Each richer radio option repeats the flags of the simpler ones: MFE implies
                // Prbs, and LowMFE implies Prbs and Prbs_Mfe_Do.
                if (radioBtnDo_PRBS.Checked)
                    ret |= Stages.Prbs;
                if (radioBtnDo_MFE.Checked)
                {
                    ret |= Stages.Prbs;
                    ret |= Stages.Prbs_Mfe_Do;
                }
                if (radioBtnDo_LowMFE.Checked)
                {
                    ret |= Stages.Prbs;
                    ret |= Stages.Prbs_Mfe_Do;
                    ret |= Stages.Prbs_Mfe_LowFreq;

                }
                // The DC brake flag is read only inside the PRBS block and is added whichever
                // radio button is selected.
                if (checkBox_DC_Brake.Checked)
                    ret |= Stages.Prbs_Mfe_DCBrake;
            }

            if (checkDoStage_Inertia.Checked)
                ret |= Stages.Inertia;

            if (checkDoStage_Current.Checked)
                ret |= Stages.CurrentAnalysis;

            if (checkDoStage_StepResponse.Checked)
            {
                ret |= Stages.Step;
                // Both settings give Step | Step2, only the new one gives Step | Step_neu, and
                // only the old one or neither leaves plain Step.
                if (checkStepSettingsOld.Checked && checkStepSettingsNew.Checked)
                    ret |= Stages.Step2;
                else if (!checkStepSettingsOld.Checked && checkStepSettingsNew.Checked)
                    ret |= Stages.Step_neu;
            }

            // The radioBtnRa_* group is shared by the current, speed and position checkboxes, so
            // one radio choice applies to all three. Prbs_Mfe_Ra and Prbs_Mfe_LowFreq are single
            // bits, so setting them again for another loop or in the Do branch changes nothing.
            if (checkRA_Current.Checked)
            {
                // If no radio button in this group is checked, the checkbox adds no flag at all.
                if (radioBtnRa_PRBS.Checked) ret |= Stages.Prbs_Current;

                if (radioBtnRa_MFE.Checked)
                {
                    ret |= Stages.Prbs_Current;
                    ret |= Stages.Prbs_Mfe_Ra;
                }

                if (radioBtnRa_LowMFE.Checked)
                {
                    ret |= Stages.Prbs_Current;
                    ret |= Stages.Prbs_Mfe_Ra;
                    ret |= Stages.Prbs_Mfe_LowFreq;
                }
            }

            if (checkRA_Speed.Checked)
            {
                if (radioBtnRa_PRBS.Checked) ret |= Stages.Prbs_Speed;

                if (radioBtnRa_MFE.Checked)
                {
                    ret |= Stages.Prbs_Speed;
                    ret |= Stages.Prbs_Mfe_Ra;
                }

                if (radioBtnRa_LowMFE.Checked)
                {
                    ret |= Stages.Prbs_Speed;
                    ret |= Stages.Prbs_Mfe_Ra;
                    ret |= Stages.Prbs_Mfe_LowFreq;

                }
            }

            if (checkRA_Position.Checked)
            {
                if (radioBtnRa_PRBS.Checked) ret |= Stages.Prbs_Position;

                if (radioBtnRa_MFE.Checked)
                {
                    ret |= Stages.Prbs_Position;
                    ret |= Stages.Prbs_Mfe_Ra;
                }
                if (radioBtnRa_LowMFE.Checked)
                {
                    ret |= Stages.Prbs_Position;
                    ret |= Stages.Prbs_Mfe_Ra;
                    ret |= Stages.Prbs_Mfe_LowFreq;
                }
            }
            return ret;
        }

        /// <summary>
        /// Start handler. Guards run in a fixed order and each failure shows one message and
        /// returns. Only once all pass are the stages and parameters read on the UI thread and
        /// handed to a worker thread.
        /// </summary>
        private void btIdentStart_Click(object sender, EventArgs e)
        {
            // Stays true for every device type other than 9400 HighLine and 8400 TopLine, which
            // skip the RFR check.
            bool Reg = true;

            // A click while a previous run is still alive is ignored with no message.
            if (WorkerThread != null)
                if (WorkerThread.IsAlive)
                    return;

            if (ErrorActiveCheck())
            {
                MessageBox.Show(ZustandWarnung);
                return;
            }

            if (OsziActiveCheck())
            {
                MessageBox.Show(OsziWirdBenutzt);
                return;
            }


            if (IdentActiveCheck())
            {
                MessageBox.Show(IdentifikationAktiv);
                return;
            }

            // RFR can open a modal dialog. Because it runs before the input validation below, the
            // dialog can appear even when the inputs then fail validation.
            if (Is9400HighLine(DeviceDescription))
                Reg = RFR();
            else if (Is8400TopLine(DeviceDescription))
                Reg = RFR();

            // All eight input-valid flags must be true. One invalid field blocks the start, even
            // for a stage that is not selected.
            bool ParaOk = PrbsAmplitude_InputIsValid
                          && SpeedInertia1_InputIsValid
                          && SpeedInertia2_InputIsValid
                          && SpeedCurrent1_InputIsValid
                          && SpeedCurrent2_InputIsValid
                          && ToleranceStep_InputIsValid
                          && SpeedStep1_InputIsValid
                          && SpeedStep2_InputIsValid;

            if (!Reg)
            {
                MessageBox.Show(FreigabeNichtMoeglich);
                return;
            }

            if (!ParaOk)
            {
                MessageBox.Show(KonfigurationFehlerhaftWarnung);
                return;
            }


            // Both values are read here on the UI thread, because the worker thread must not touch
            // the controls.
            Stages stagesToExecute = GetStagesToExecute();
            StageParameters data = GetLoadIdentificationParameters(stagesToExecute);



            // Replaces the previous thread reference. The StageParameters travel as the object
            // argument of the parameterized Thread start.
            WorkerThread = new Thread(StartIdentification);
            WorkerThread.Start(data);

        }

        /// <summary>
        /// Thin wrapper. Returns IdentManager.ErrorActive() unchanged.
        /// </summary>
        private bool ErrorActiveCheck()
        {
            bool Active = IdentManager.ErrorActive();

            return Active;
        }


        /// <summary>
        /// Thin wrapper. Returns IdentManager.ScopeActive() unchanged.
        /// </summary>
        private bool OsziActiveCheck()
        {
            bool Active = IdentManager.ScopeActive();

            return Active;
        }


        /// <summary>
        /// Thin wrapper. Returns IdentManager.IdentActive() unchanged.
        /// </summary>
        private bool IdentActiveCheck()
        {
            bool Active = IdentManager.IdentActive();

            return Active;
        }



        /// <summary>
        /// Decides whether the start may go ahead for the drive's RFR state. It returns true
        /// without reading anything for i700, i900, i750 and any device that is neither 9400
        /// HighLine nor 8400 TopLine. Otherwise it reads parameter 443 and returns true when the
        /// value is zero, or else leaves the answer to the Reglerfreigabe dialog.
        /// </summary>
        private bool RFR()
        {
            if (Isi700(DeviceDescription) || Isi900(DeviceDescription) | Isi750(DeviceDescription))
            {
                return true;
            }

            int Rfr = 1;
            if (Is9400HighLine(DeviceDescription))
            {
                // Convert.ToInt32 on the raw parameter value throws if that value cannot be
                // converted to an integer.
                Rfr = Convert.ToInt32(IdentManager.GetParam(443, 9, false).ParameterValue.Value);
            }
            else if (Is8400TopLine(DeviceDescription))
            {
                Rfr = Convert.ToInt32(IdentManager.GetParam(443, 1, false).ParameterValue.Value);
                // For 8400 TopLine only bits 15 and up count. A raw 32768 (bit 15 set) becomes 1
                // and opens the dialog, while 32767 becomes 0 and passes.
                Rfr = Rfr >> 15;
            }
            else return true;

            if (Rfr == 0)
            {
                return true;
            }
            else
            {
                // The dialog gets the device description, the manager and the nonzero value read
                // above. Its Result after ShowDialog returns becomes the answer.
                Reglerfreigabe regler = new Reglerfreigabe();
                regler.DeviceDescription = DeviceDescription;
                regler.IdentManager = this.IdentManager;
                regler.Rfr = Rfr;
                regler.ShowDialog();
                return (regler.Result);
            }
        }



        /// <summary>
        /// Runs on WorkerThread. All control changes go through Invoke, which runs the delegate on
        /// the UI thread and blocks here until it has finished. The disable and re-enable steps
        /// test the same device conditions, so every control switched off is switched on again
        /// after IdentificationStart returns.
        /// </summary>
        private void StartIdentification(object data)
        {


            // *** Achsauswahl ***
            if (Isi700(DeviceDescription) && Isi700DA(DeviceDescription))
            {
                // Ausschalten 
                Invoke((AxisChoiceOnOffInvoker)AxisChoiceOnOff, false);


                // AxisChoice runs on the worker thread. Its result picks axis 1 when true and axis
                // 0 when false, and is passed to IdentManager before the run starts.
                bool Axis = AxisChoice();
                if (Axis)
                    IdentManager.SetAxis(1);
                else
                    IdentManager.SetAxis(0);
            }


            // *** Umschalter Sollwert - PRBS ***
            if (Isi700(DeviceDescription) || Isi900(DeviceDescription) | Isi750(DeviceDescription))
            {
                // The excitation choice stays disabled for the whole run, so it cannot change
                // while IdentificationStart uses it.
                Invoke((ExcitationChoiceOnOffInvoker)ExcitationChoiceOnOff, false);
            }




            // The re-enable steps below run only after this call returns.
            IdentManager.IdentificationStart(data as StageParameters);


            if (Isi700(DeviceDescription) && Isi700DA(DeviceDescription))
            {
                // Anschalten
                Invoke((AxisChoiceOnOffInvoker)AxisChoiceOnOff, true);
            }

            if (Isi700(DeviceDescription) || Isi900(DeviceDescription) | Isi750(DeviceDescription))
            {
                Invoke((ExcitationChoiceOnOffInvoker)ExcitationChoiceOnOff, true);
            }

        }


        /// <summary>
        /// Abort handler. Does nothing when no worker exists or it has already ended.
        /// </summary>
        private void btIdentAbort_Click(object sender, EventArgs e)
        {
            if (WorkerThread == null || !WorkerThread.IsAlive)
                return;

            WorkerThread.Abort();

            // The worker's own re-enable steps come after IdentificationStart, so they are
            // repeated here to turn the controls back on after an abort.
            if (Isi700(DeviceDescription) && Isi700DA(DeviceDescription))
            {
                // Anschalten
                Invoke((AxisChoiceOnOffInvoker)AxisChoiceOnOff, true);
            }

            if (Isi700(DeviceDescription) || Isi900(DeviceDescription) | Isi750(DeviceDescription))
            {
                Invoke((ExcitationChoiceOnOffInvoker)ExcitationChoiceOnOff, true);
            }


        }


        /// <summary>
        /// Progress handler. When raised off the UI thread it re-invokes itself through Invoke, so
        /// the raising thread waits until the controls are updated. Each stage case shows its
        /// label, copies StageCompletion into pBarStage, and at exactly 100 colours that stage's
        /// indicator green. It then sets the done flag for axis B when auswahlAchseB is checked,
        /// otherwise for axis A.
        /// </summary>
        private void OnIdentProgressChanged(object sender, ProgressReportEventArgs e)
        {
            if (InvokeRequired)
            {
                OnIdentProgressChangedCallback callback = new OnIdentProgressChangedCallback(OnIdentProgressChanged);
                Invoke(callback, sender, e);
            }
            else
            {
                // Stage values not listed here, such as Step2 or the Prbs_Mfe flags, leave the
                // display unchanged.
                switch (e.ActiveStage)
                {
                    // Resets only the label. The progress bar keeps its last value.
                    case Stages.None:
                        lblActiveStage.Text = "-";
                        break;

                    case Stages.CurrentController:
                        lblActiveStage.Text = Identschritt_SO;
                        pBarStage.Value = e.StageCompletion;
                        if (e.StageCompletion == 100)
                        {
                            pbDoneCurrentController.BackColor = Color.LightGreen;
                            if (auswahlAchseB.Checked)
                                merkerDoneCCB = true;
                            else
                                merkerDoneCCA = true;
                        }
                        break;

                    case Stages.Prbs:
                        lblActiveStage.Text = Identschritt_DO;
                        pBarStage.Value = e.StageCompletion;
                        if (e.StageCompletion == 100)
                        {
                            pbDonePrbs.BackColor = Color.LightGreen;
                            if (auswahlAchseB.Checked)
                                merkerDonePrbsB = true;
                            else
                                merkerDonePrbsA = true;
                        }
                        break;

                    case Stages.Inertia:
                        lblActiveStage.Text = Identschritt_RK;
                        pBarStage.Value = e.StageCompletion;
                        if (e.StageCompletion == 100)
                        {
                            pbDoneInertia.BackColor = Color.LightGreen;
                            if (auswahlAchseB.Checked)
                                merkerDoneInertiaB = true;
                            else
                                merkerDoneInertiaA = true;
                        }
                        break;

                    case Stages.CurrentAnalysis:
                        lblActiveStage.Text = Identschritt_SA;
                        pBarStage.Value = e.StageCompletion;
                        if (e.StageCompletion == 100)
                        {
                            pbDoneCurrent.BackColor = Color.LightGreen;
                            if (auswahlAchseB.Checked)
                                merkerDoneCurrentB = true;
                            else
                                merkerDoneCurrentA = true;
                        }
                        break;

                    // The step stage is split in halves: 50 or more marks the old-settings step
                    // done, and exactly 100 also marks the new-settings step. So 75 turns only the
                    // old indicator green, and 100 turns both green.
                    case Stages.Step:
                        lblActiveStage.Text = Identschritt_SP;
                        pBarStage.Value = e.StageCompletion;
                        if (e.StageCompletion >= 50)
                        {
                            pbDoneStepOld.BackColor = Color.LightGreen;
                            if (auswahlAchseB.Checked)
                                merkerDoneStepOldB = true;
                            else
                                merkerDoneStepOldA = true;
                        }

                        if ((e.StageCompletion == 100))
                        {
                            // The new-settings indicator is set only while checkStepSettingsNew is
                            // enabled, which ShowResults does after a PRBS or current-controller
                            // run.
                            if (checkStepSettingsNew.Enabled)
                            {
                                pbDoneStepNew.BackColor = Color.LightGreen;
                                if (auswahlAchseB.Checked)
                                    merkerDoneStepNewB = true;
                                else
                                    merkerDoneStepNewA = true;
                            }
                        }
                        //Stepresponse done!
                        break;

                    // Result processing shows progress only and has no done indicator or merker
                    // flag.
                    case Stages.ProcessResults:
                        lblActiveStage.Text = ErgebnisseBestimmen;
                        pBarStage.Value = e.StageCompletion;
                        break;

                    case Stages.Prbs_Current:
                        lblActiveStage.Text = Bodeplot_StromRK;
                        pBarStage.Value = e.StageCompletion;
                        if (e.StageCompletion == 100)
                        {
                            pbDonePrbs_Current.BackColor = Color.LightGreen;
                            if (auswahlAchseB.Checked)
                                merkerDonePrbs_CurrentB = true;
                            else
                                merkerDonePrbs_CurrentA = true;
                        }
                        break;

                    case Stages.Prbs_Speed:
                        lblActiveStage.Text = Bodeplot_DrehzahlRK;
                        pBarStage.Value = e.StageCompletion;
                        if (e.StageCompletion == 100)
                        {
                            pbDonePrbs_Speed.BackColor = Color.LightGreen;
                            if (auswahlAchseB.Checked)
                                merkerDonePrbs_SpeedB = true;
                            else
                                merkerDonePrbs_SpeedA = true;
                        }
                        break;

                    case Stages.Prbs_Position:
                        lblActiveStage.Text = Bodeplot_PositionRK;
                        pBarStage.Value = e.StageCompletion;
                        if (e.StageCompletion == 100)
                        {
                            pbDonePrbs_Position.BackColor = Color.LightGreen;
                            if (auswahlAchseB.Checked)
                                merkerDonePrbs_PositionB = true;
                            else
                                merkerDonePrbs_PositionA = true;
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Finished handler, marshalled like the progress handler. LatestResults is stored first,
        /// so both later calls and any later use see the same result. Charts, including any
        /// auto-saves, are drawn before the result panels are filled.
        /// </summary>
        private void OnIdentFinished(object sender, FinishedEventArgs e)
        {
            if (InvokeRequired)
            {
                OnIdentFinishedCallback callback = new OnIdentFinishedCallback(OnIdentFinished);
                Invoke(callback, sender, e);
            }
            else
            {

                LatestResults = e.ResultData;
                DrawCharts(LatestResults);
                ShowResults(LatestResults);
            }
        }


        /// <summary>
        /// Draws the charts for each stage flag set in ExecutedStages. When checkBoxAutoSave is
        /// checked, it enables each save button and calls its click handler directly. The bode save
        /// runs once even if several PRBS stages ran.
        /// </summary>
        private void DrawCharts(AnalysisResult data)
        {
            if ((data.ExecutedStages & Stages.Prbs) == Stages.Prbs || (data.ExecutedStages & Stages.Prbs_Current) == Stages.Prbs_Current ||
                (data.ExecutedStages & Stages.Prbs_Speed) == Stages.Prbs_Speed || (data.ExecutedStages & Stages.Prbs_Position) == Stages.Prbs_Position)
            {
                if ((data.ExecutedStages & Stages.Prbs) == Stages.Prbs)
                {
                    DrawBodeChart(data.PrbsData);

                    // Both panes of the speed bode chart are cleared and its counter reset before
                    // the passes are drawn, so only this run's passes remain.
                    MasterPane masterPaneBodeDrz = chartBodeDrz.MasterPane;

                    ((List<CurveItem>)masterPaneBodeDrz[0].CurveList).Clear();
                    ((List<CurveItem>)masterPaneBodeDrz[1].CurveList).Clear();

                    CurvesBodeDrzCounter = 0;

                    // The pass count comes from ScopeDataValue but ScopeDataTime is indexed with
                    // it too, so both must hold the same number of passes.
                    for (int pass = 0; pass < data.PrbsData.ScopeDataValue.Passes.Length; pass++)
                    {
                        DrawBodeDrzChart(data.PrbsData.ScopeDataTime.Passes[pass].TorqueSetpoint,
                                         data.PrbsData.ScopeDataValue.Passes[pass].TorqueSetpoint,
                                         data.PrbsData.ScopeDataTime.Passes[pass].MotorSpeedActual,
                                         data.PrbsData.ScopeDataValue.Passes[pass].MotorSpeedActual);
                    }

                    MessungAktivierenPrbsDrz(CurvesBodeCounter - 1);
                }
                if ((data.ExecutedStages & Stages.Prbs_Current) == Stages.Prbs_Current)
                {
                    DrawBodeChart(data.PrbsDataCurrent);
                }
                if ((data.ExecutedStages & Stages.Prbs_Speed) == Stages.Prbs_Speed)
                {
                    DrawBodeChart(data.PrbsDataSpeed);
                }
                if ((data.ExecutedStages & Stages.Prbs_Position) == Stages.Prbs_Position)
                {
                    DrawBodeChart(data.PrbsDataPosition);
                }
                if (checkBoxAutoSave.Checked)
                {
                    btnBodeSave.Enabled = true;
                    btnBodeSave_Click(this, EventArgs.Empty);
                }
            }



            if ((data.ExecutedStages & Stages.Inertia) == Stages.Inertia)
            {
                // Forward and backward runs are joined into single arrays in forward-then-backward
                // order. The speed and torque arrays have the same total length as the time array.
                var timeValues = new double[data.InertiaData.TimeForward.Length + data.InertiaData.TimeBackward.Length];
                var speedValues = new double[data.InertiaData.MotorSpeedActualForward.Length + data.InertiaData.MotorSpeedActualBackward.Length];
                var torqueValues = new double[data.InertiaData.MotorTorqueActualBackward.Length + data.InertiaData.MotorTorqueActualForward.Length];

                // The last forward time becomes the offset for the backward times, so the joined
                // time axis keeps rising. Forward times 0 to 2.0 s and backward times 0 to 1.5 s
                // become 0 to 2.0 and then 2.0 to 3.5. An empty forward array throws here.
                var timeFffset = data.InertiaData.TimeForward[data.InertiaData.TimeForward.Length - 1];

                data.InertiaData.TimeForward.CopyTo(timeValues, 0);
                data.InertiaData.TimeBackward.CopyTo(timeValues, data.InertiaData.TimeForward.Length);
                for (int i = data.InertiaData.TimeForward.Length; i < timeValues.Length; i++)
                {
                    timeValues[i] += timeFffset;
                }

                data.InertiaData.MotorSpeedActualForward.CopyTo(speedValues, 0);
                data.InertiaData.MotorSpeedActualBackward.CopyTo(speedValues, data.InertiaData.MotorSpeedActualForward.Length);

                data.InertiaData.MotorTorqueActualForward.CopyTo(torqueValues, 0);
                data.InertiaData.MotorTorqueActualBackward.CopyTo(torqueValues, data.InertiaData.MotorTorqueActualForward.Length);

                DrawFrictionChart(data.InertiaData);
                DrawMotorSpeedChart(timeValues, speedValues);
                DrawMotorTorqueChart(timeValues, torqueValues);
                if (checkBoxAutoSave.Checked)
                {
                    btnFrictionSave.Enabled = true;
                    btnFrictionSave_Click(this, EventArgs.Empty);
                }
            }



            if ((data.ExecutedStages & Stages.CurrentAnalysis) == Stages.CurrentAnalysis)
            {
                DrawMotorCurrentTimeChart(data.CurrentData);
                DrawMotorCurrentFrequencyChart(data.CurrentData);
                if (checkBoxAutoSave.Checked)
                {
                    btnSpectralSave.Enabled = true;
                    btnSpectralSave_Click(this, EventArgs.Empty);
                }
            }



            // The first step response is always drawn and auto-saved when Step ran. The second is
            // drawn whenever StepResponseData_1 is not null, without testing Step2.
            if ((data.ExecutedStages & Stages.Step) == Stages.Step)
            {
                DrawMotorSpeedStepChart(data.StepResponseData_0);
                if (checkBoxAutoSave.Checked)
                {
                    btnStepSave.Enabled = true;
                    btnStepSave_Click(this, EventArgs.Empty);
                }

                if (data.StepResponseData_1 != null)
                {
                    DrawMotorSpeedStepChart(data.StepResponseData_1);

                    // Before the second save it polls btnStepSave.Tag once per second while it
                    // equals "1". The loop breaks after the eleventh sleep, so the wait is at most
                    // about 11 seconds. A null Tag converts to an empty string and causes no wait.
                    // This runs on the UI thread, so the control does not respond during the wait.
                    int cnt = 0;
                    while (Convert.ToString(btnStepSave.Tag) == "1")
                    {
                        Thread.Sleep(1000); // In some Cases the Save function is running on the first draw even is wasn't pressed
                        cnt += 1;
                        if (cnt > 10)
                        {
                            break;
                        }
                    }
                    if (checkBoxAutoSave.Checked)
                    {
                        btnStepSave.Enabled = true;
                        btnStepSave_Click(this, EventArgs.Empty);
                    }

                }

            }
        }

        /// <summary>
        /// Re-reads DeviceDescription from the IDescriptionManager service for Device, then fills
        /// the matching result panel. The checks are independent ifs, so a description matching
        /// several tests fills each matching panel.
        /// </summary>
        private void UpdateInertiaResults(AnalysisResultInertia data)
        {
            IDescriptionManager dm = SystemManager.GetService<IDescriptionManager>();

            DeviceDescription = dm.GetDescription(Device);

            if (Is8400TopLine(DeviceDescription))
            {
                // InertiaTotal is multiplied by 10000 and rounded to three decimals before the
                // kg*cm² suffix is added. For example, 0.000123456 gives 1.23456 and shows as
                // 1.235. ToString uses the current culture's decimal separator.
                Results8400.lblInertiaTotalResult.Text = (Math.Round(data.InertiaTotal * 10000, 3)).ToString() + " kg*cm²";
                Results8400.lblInertiaTotalResult.Visible = true;
                Results8400.uebernehmen_J.Enabled = true;

                Results8400.lblAccelerationResult.Text = data.AccMax.ToString() + " 1/s²";
                Results8400.lblAccelerationResult.Visible = true;
            }
            if (Is9400HighLine(DeviceDescription))
            {
                Results9400.lblInertiaTotalResult.Text = (Math.Round(data.InertiaTotal * 10000, 3)).ToString() + " kg*cm²";
                Results9400.lblInertiaTotalResult.Visible = true;
                Results9400.uebernehmen_J.Enabled = true;

                Results9400.lblAccelerationResult.Text = data.AccMax.ToString() + " 1/s²";
                Results9400.lblAccelerationResult.Visible = true;
            }
            if (Isi700(DeviceDescription))
            {
                Resultsi700.lblInertiaTotalResult.Text = (Math.Round(data.InertiaTotal * 10000, 3)).ToString() + " kg*cm²";
                Resultsi700.lblInertiaTotalResult.Visible = true;
                Resultsi700.uebernehmen_J.Enabled = true;

                Resultsi700.lblAccelerationResult.Text = data.AccMax.ToString() + " 1/s²";
                Resultsi700.lblAccelerationResult.Visible = true;
                // For i700 the label texts are also kept per axis, so results for A and B stay
                // separate after the labels are overwritten by the next run.
                if (auswahlAchseB.Checked)
                {
                    Resultsi700.J_ErgebnisB = Resultsi700.lblInertiaTotalResult.Text;
                    Resultsi700.Acc_ErgebnisB = Resultsi700.lblAccelerationResult.Text;
                }
                else
                {
                    Resultsi700.J_ErgebnisA = Resultsi700.lblInertiaTotalResult.Text;
                    Resultsi700.Acc_ErgebnisA = Resultsi700.lblAccelerationResult.Text;
                }
            }
            if (Isi900(DeviceDescription))
            {
                Resultsi900.lblInertiaTotalResult.Text = (Math.Round(data.InertiaTotal * 10000, 3)).ToString() + " kg*cm²";
                Resultsi900.lblInertiaTotalResult.Visible = true;
                Resultsi900.uebernehmen_J.Enabled = true;

                Resultsi900.lblAccelerationResult.Text = data.AccMax.ToString() + " 1/s²";
                Resultsi900.lblAccelerationResult.Visible = true;
            }
            if (Isi750(DeviceDescription))
            {

                Resultsi750.lblInertiaTotalResult.Text = (Math.Round(data.InertiaTotal * 10000, 3)).ToString() + " kg*cm²";
                Resultsi750.lblInertiaTotalResult.Visible = true;
                Resultsi750.uebernehmen_J.Enabled = true;

                Resultsi750.lblAccelerationResult.Text = data.AccMax.ToString() + " 1/s²";
                Resultsi750.lblAccelerationResult.Visible = true;
            }
        }

        /// <summary>
        /// Pass 0 fills the old-settings labels and any other pass value fills the new ones.
        /// Overshoot is cast to double and rounded to three decimals. A response that never settled
        /// shows "-" instead of a settling time.
        /// </summary>
        private void UpdateStepResults(AnalysisResultStep data, int pass)
        {
            if (pass == 0)
            {
                lblOvershootOld.Text = (Math.Round((double)data.PercentageOvershoot, 3)).ToString();
                lblRiseTimeOld.Text = data.RiseTime.ToString();
                if (data.NeverSettled)
                    lblSettlingTimeOld.Text = "-";
                else
                    lblSettlingTimeOld.Text = data.SettlingTime.ToString();

                lblOvershootOld.Visible = true;
                lblRiseTimeOld.Visible = true;
                lblSettlingTimeOld.Visible = true;

                if (Isi700(DeviceDescription))
                {
                    // Here the axis is taken from auswahlAchseA: the A fields are written when it
                    // is checked, otherwise the B fields.
                    if (auswahlAchseA.Checked)
                    {
                        Resultsi700.OverShootOld_ErgebnisA = lblOvershootOld.Text;
                        Resultsi700.TanOld_ErgebnisA = lblRiseTimeOld.Text;
                        Resultsi700.TausOld_ErgebnisA = lblSettlingTimeOld.Text;
                    }
                    else
                    {
                        Resultsi700.OverShootOld_ErgebnisB = lblOvershootOld.Text;
                        Resultsi700.TanOld_ErgebnisB = lblRiseTimeOld.Text;
                        Resultsi700.TausOld_ErgebnisB = lblSettlingTimeOld.Text;
                    }
                }
            }
            else
            {
                lblOvershootNew.Text = (Math.Round((double)data.PercentageOvershoot, 3)).ToString();
                lblRiseTimeNew.Text = data.RiseTime.ToString();
                if (data.NeverSettled)
                    lblSettlingTimeNew.Text = "-";
                else
                    lblSettlingTimeNew.Text = data.SettlingTime.ToString();

                lblOvershootNew.Visible = true;
                lblRiseTimeNew.Visible = true;
                lblSettlingTimeNew.Visible = true;

                if (Isi700(DeviceDescription))
                {
                    if (auswahlAchseA.Checked)
                    {
                        Resultsi700.OverShootNew_ErgebnisA = lblOvershootNew.Text;
                        Resultsi700.TanNew_ErgebnisA = lblRiseTimeNew.Text;
                        Resultsi700.TausNew_ErgebnisA = lblSettlingTimeNew.Text;
                    }
                    else
                    {
                        Resultsi700.OverShootNew_ErgebnisB = lblOvershootNew.Text;
                        Resultsi700.TanNew_ErgebnisB = lblRiseTimeNew.Text;
                        Resultsi700.TausNew_ErgebnisB = lblSettlingTimeNew.Text;
                    }
                }
            }
        }

        /// <summary>
        /// Re-reads DeviceDescription and passes the PRBS and current-controller data to the panel
        /// of each matching device type. Step2 results are shown only when Step also ran.
        /// </summary>
        private void ShowResults(AnalysisResult data)
        {

            IDescriptionManager dm = SystemManager.GetService<IDescriptionManager>();

            DeviceDescription = dm.GetDescription(Device);

            if ((data.ExecutedStages & Stages.Prbs) == Stages.Prbs)
            {
                if (Is8400TopLine(DeviceDescription))
                {
                    Results8400.SetPrbsData(data.PrbsData);
                }
                if (Is9400HighLine(DeviceDescription))
                {
                    Results9400.SetPrbsData(data.PrbsData);
                }
                if (Isi700(DeviceDescription))
                {
                    Resultsi700.SetPrbsData(data.PrbsData);
                }
                if (Isi900(DeviceDescription))
                {
                    Resultsi900.SetPrbsData(data.PrbsData);
                }
                if (Isi750(DeviceDescription))
                {
                    Resultsi750.SetPrbsData(data.PrbsData);
                }
                // Enabling checkStepSettingsNew after a PRBS or current-controller run makes the
                // new-settings step selectable. It also lets the step progress at 100 mark it
                // done.
                checkStepSettingsNew.Enabled = true;
            }
            if ((data.ExecutedStages & Stages.Inertia) == Stages.Inertia)
            {
                UpdateInertiaResults(data.InertiaData);
            }
            if ((data.ExecutedStages & Stages.Step) == Stages.Step)
            {
                UpdateStepResults(data.StepResponseData_0, 0);
                if ((data.ExecutedStages & Stages.Step2) == Stages.Step2)
                {
                    UpdateStepResults(data.StepResponseData_1, 1);
                }
            }
            if ((data.ExecutedStages & Stages.CurrentController) == Stages.CurrentController)
            {
                if (Is8400TopLine(DeviceDescription))
                {
                    Results8400.SetICtrlData(data.CurrentCtrlData);
                }
                if (Is9400HighLine(DeviceDescription))
                {
                    Results9400.SetICtrlData(data.CurrentCtrlData);
                }
                if (Isi700(DeviceDescription))
                {
                    Resultsi700.SetICtrlData(data.CurrentCtrlData);
                }
                if (Isi900(DeviceDescription))
                {
                    Resultsi900.SetICtrlData(data.CurrentCtrlData);
                }
                if (Isi750(DeviceDescription))
                {
                    Resultsi750.SetICtrlData(data.CurrentCtrlData);
                }
                checkStepSettingsNew.Enabled = true;
            }

        }

        /// <summary>
        /// Checking this stage runs ApplicationCheck, and a failed check unchecks the box again.
        /// That second CheckedChanged sees Checked false and skips the check, so there is no loop.
        /// </summary>
        private void checkDoStage_Inertia_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb.Checked)
                if (!ApplicationCheck())
                    (sender as CheckBox).Checked = false;
        }

        /// <summary>
        /// Same gate as the inertia stage: a failed ApplicationCheck unchecks the box again.
        /// </summary>
        private void checkDoStage_Current_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb.Checked)
                if (!ApplicationCheck())
                    (sender as CheckBox).Checked = false;
        }

        /// <summary>
        /// After the gate, checking the stage with no setting chosen selects the old setting, and
        /// the new one too if it is enabled. Unchecking clears both. The setting handlers then set
        /// this checkbox to the value it already has. WinForms raises CheckedChanged only on a real
        /// change, so the chain stops, though ApplicationCheck may run again for each setting
        /// checked.
        /// </summary>
        private void checkDoStage_StepResponse_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb.Checked)
                if (!ApplicationCheck())
                    (sender as CheckBox).Checked = false;

            if ((sender as CheckBox).Checked)
            {
                if ((!checkStepSettingsNew.Checked) && !(checkStepSettingsOld.Checked))
                {
                    checkStepSettingsOld.Checked = true;
                    if (checkStepSettingsNew.Enabled)
                        checkStepSettingsNew.Checked = true;
                }
            }
            else
            {
                checkStepSettingsOld.Checked = false;
                checkStepSettingsNew.Checked = false;
            }
        }

        /// <summary>
        /// When the new setting is disabled, the stage simply follows this checkbox. Otherwise the
        /// stage turns off once both settings are unchecked and turns on whenever this one is
        /// checked.
        /// </summary>
        private void checkStepSettingsOld_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb.Checked)
                if (!ApplicationCheck())
                    (sender as CheckBox).Checked = false;

            if (!checkStepSettingsNew.Enabled)
            {
                checkDoStage_StepResponse.Checked = (sender as CheckBox).Checked;
            }
            else
            {
                if ((!(sender as CheckBox).Checked && !checkStepSettingsNew.Checked))
                    checkDoStage_StepResponse.Checked = false;

                if ((sender as CheckBox).Checked)
                    checkDoStage_StepResponse.Checked = true;
            }
        }

        /// <summary>
        /// The stage turns off once neither setting is checked and turns on whenever this one is
        /// checked, whether or not this checkbox is enabled.
        /// </summary>
        private void checkStepSettingsNew_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb.Checked)
                if (!ApplicationCheck())
                    (sender as CheckBox).Checked = false;

            if (!(sender as CheckBox).Checked && !checkStepSettingsOld.Checked)
                checkDoStage_StepResponse.Checked = false;

            if ((sender as CheckBox).Checked)
                checkDoStage_StepResponse.Checked = true;
        }


    }
}
