/*
 * Reads motor and controller parameters from the connected drive, picking addresses by device
 * family (8400 TopLine, 9400 HighLine, i700, i900, i750), and feeds them into the settings page of
 * the identification control. Each reader fetches the IDescriptionManager, refreshes the shared
 * DeviceDescription field and branches on DeviceCheck. It returns -1 for an unknown device or a
 * ParamReadException. The TextChanged and SelectedIndexChanged handlers validate input boxes
 * against rated and maximum speed, store the result in *_InputIsValid fields and recompute the
 * travel-distance labels. GetLoadIdentificationParameters then turns the boxes and drive readings
 * into a StageParameters set, and a last group of handlers drives manual jogging through
 * IdentManager.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.Controller.ParameterToolbox.Contracts;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.GciManager.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using System;
using System.Windows.Forms;
using LoadIdentificationAddIn.DataGenerator;
using LoadIdentificationAddIn.Manager;
using LoadIdentificationAddIn.GciManager;
using LoadIdentificationAddIn.Enums;
using LoadIdentificationAddIn.Tools;
using LoadIdentificationAddIn.Properties;
using LoadIdentificationAddIn.Exceptions;
using LoadIdentificationAddIn.ContainerClasses;

namespace LoadIdentificationAddIn.GUI
{
    public partial class IdentificationControl : UserControl, IAddInControl
    {
        /// <summary>
        /// Returns the rated motor speed for the current device. It returns -1 when the device
        /// family is not recognised or the parameter read throws ParamReadException. The speed
        /// input handlers use it as an input limit for ValueParser.UpdateSpeedBox and
        /// ReturnSpeedBoxValue.
        /// </summary>
        private int GetRatedRPM()
        {
            Tracer.EnterMethod();

            // Every branch below overwrites this, so 0 only survives if an exception other than
            // ParamReadException leaves the method, and then it is only what the finally block
            // logs.
            int ratedRPM = 0;

            IDescriptionManager descManager = SystemManager.GetService<IDescriptionManager>();
            // DeviceDescription is a field shared by every reader in this class. Each call
            // refreshes it, so a later check such as the one in GetLoadIdentificationParameters
            // sees the description fetched by the most recent reader.
            DeviceDescription = descManager.GetDescription(Device);

            try
            {
                // The DeviceCheck tests run in a fixed order and the first match wins. A
                // description matching none of them takes the -1 branch.
                if (DeviceCheck.Is8400TopLine(DeviceDescription))
                {
                    var ratedMotorSpeed = IdentManager.GetParam(87, 0, false);
                    // Convert.ToInt32 on a fractional value rounds half to even, so a reading of
                    // 1450.5 becomes 1450 and 1451.5 becomes 1452, rather than being truncated.
                    ratedRPM = Convert.ToInt32(ratedMotorSpeed.ParameterValue.Value);
                }
                else if (DeviceCheck.Is9400HighLine(DeviceDescription))
                {
                    var ratedMotorSpeed = IdentManager.GetParam(87, 0, false); ;
                    ratedRPM = Convert.ToInt32(ratedMotorSpeed.ParameterValue.Value);
                }
                else if (DeviceCheck.Isi700(DeviceDescription))
                {
                    // On i700 the second axis uses the same parameter layout shifted by 2048
                    // addresses. With axis B checked, 11265 becomes 11265 + 2048 = 13313. The i900
                    // and i750 branches always read the unshifted address.
                    int offsetAxisB = 0;
                    //Offset für Achse B berücksichtigen
                    if (auswahlAchseB.Checked)
                        offsetAxisB = 1;
                    var ratedMotorVelocity = IdentManager.GetParam(11265 + (offsetAxisB * 2048), 4, true); ;
                    ratedRPM = Convert.ToInt32(ratedMotorVelocity.ParameterValue.Value);
                }
                else if (DeviceCheck.Isi900(DeviceDescription))
                {
                    var ratedMotorVelocity = IdentManager.GetParam(11265, 4, true);
                    ratedRPM = Convert.ToInt32(ratedMotorVelocity.ParameterValue.Value);
                }
                else if (DeviceCheck.Isi750(DeviceDescription))
                {
                    var ratedMotorVelocity = IdentManager.GetParam(11265, 4, true);
                    ratedRPM = Convert.ToInt32(ratedMotorVelocity.ParameterValue.Value);
                }
                else
                {
                    // -1 is the "not available" marker. Callers pass it straight on as a limit, so
                    // there is no separate error path.
                    ratedRPM = -1;
                }

                return ratedRPM;
            }
            catch (ParamReadException ex)
            {
                Tracer.Exception(ex);
                ratedRPM = -1;
                return ratedRPM;
            }
            finally
            {
                // Runs on both the normal and the exception path, so the trace always records the
                // value that was actually returned, including the -1 set in the catch block.
                Tracer.LeaveMethod(ratedRPM);
            }

        }
        /// <summary>
        /// Same family dispatch, -1 convention and axis-B shift as GetRatedRPM, but reads the
        /// maximum speed parameter (11 on 8400 and 9400, 24704 on the i-series). Besides limiting
        /// speed inputs, GetUPSMax calls it to derive its maximum.
        /// </summary>
        private int GetMaxRPM()
        {
            Tracer.EnterMethod();

            int maxRPM = 0;

            IDescriptionManager descManager = SystemManager.GetService<IDescriptionManager>();
            DeviceDescription = descManager.GetDescription(Device);

            try
            {
                if (DeviceCheck.Is8400TopLine(DeviceDescription))
                {
                    var maxMotorSpeed = IdentManager.GetParam(11, 0, false);
                    maxRPM = Convert.ToInt32(maxMotorSpeed.ParameterValue.Value);
                }
                else if (DeviceCheck.Is9400HighLine(DeviceDescription))
                {
                    var maxMotorSpeed = IdentManager.GetParam(11, 0, false); ;
                    maxRPM = Convert.ToInt32(maxMotorSpeed.ParameterValue.Value);
                }
                else if (DeviceCheck.Isi700(DeviceDescription))
                {
                    int offsetAxisB = 0;
                    //Offset für Achse B berücksichtigen
                    if (auswahlAchseB.Checked)
                        offsetAxisB = 1;
                    // Axis B example: 24704 + 2048 = 26752.
                    var maxMotorVelocity = IdentManager.GetParam(24704 + (offsetAxisB * 2048), 0, true); ;
                    maxRPM = Convert.ToInt32(maxMotorVelocity.ParameterValue.Value);
                }
                else if (DeviceCheck.Isi900(DeviceDescription))
                {
                    var maxMotorVelocity = IdentManager.GetParam(24704, 0, true);
                    maxRPM = Convert.ToInt32(maxMotorVelocity.ParameterValue.Value);
                }
                else if (DeviceCheck.Isi750(DeviceDescription))
                {
                    var maxMotorVelocity = IdentManager.GetParam(24704, 0, true);
                    maxRPM = Convert.ToInt32(maxMotorVelocity.ParameterValue.Value);
                }
                else
                {
                    maxRPM = -1;
                }

                return maxRPM;
            }
            catch (ParamReadException ex)
            {
                Tracer.Exception(ex);
                maxRPM = -1;
                return maxRPM;
            }
            finally
            {
                Tracer.LeaveMethod(maxRPM);
            }
        }
        /// <summary>
        /// Derives the upper limit used for speed inputs in the non-rpm unit. It starts from -1, so
        /// an unmatched device or a failed read returns -1 like the other readers.
        /// </summary>
        private int GetUPSMax()
        {
            Tracer.EnterMethod();

            int maxUPS = -1;
            IDescriptionManager descManager = SystemManager.GetService<IDescriptionManager>();
            DeviceDescription = descManager.GetDescription(Device);

            try
            {
                if (DeviceCheck.Is8400TopLine(DeviceDescription))
                {
                    // On 8400 and 9400 the limit is max rpm divided by 60 and then multiplied by
                    // the pole-pair count, all in integer arithmetic. For example 3000 rpm with 4
                    // pole pairs gives 3000 / 60 = 50, then 50 * 4 = 200. With 1000 rpm the
                    // division truncates to 16, giving 64 rather than 66.7. If GetMaxRPM returns
                    // -1, then -1 / 60 is 0 and the result is 0 rather than -1.
                    var PolePairNumberPM = IdentManager.GetParam(1204, 0, false);
                    int PolePairNumberPMvalue = Convert.ToInt32(PolePairNumberPM.ParameterValue.Value);
                    //11: SM Drehzahl
                    //1204: SM Polpaarzahl
                    //EOS.UPS = C11*C1204 / 60
                    maxUPS = GetMaxRPM() / 60 * PolePairNumberPMvalue;
                }
                else if (DeviceCheck.Is9400HighLine(DeviceDescription))
                {
                    // 9400 uses the same formula but reads the pole-pair count from parameter 2524
                    // instead of 1204.
                    var PolePairNumberPM = IdentManager.GetParam(2524, 0, false);
                    int PolePairNumberPMvalue = Convert.ToInt32(PolePairNumberPM.ParameterValue.Value);
                    maxUPS = GetMaxRPM() / 60 * PolePairNumberPMvalue;
                }
                else if (DeviceCheck.Isi700(DeviceDescription))
                {
                    // On the i-series the maximum speed value is used unchanged, with no pole-pair
                    // scaling.
                    maxUPS = GetMaxRPM();
                }
                else if (DeviceCheck.Isi900(DeviceDescription))
                {
                    maxUPS = GetMaxRPM();
                }
                else if (DeviceCheck.Isi750(DeviceDescription))
                {
                    maxUPS = GetMaxRPM();
                }
                else
                {
                    maxUPS = -1;
                }

                return maxUPS;
            }
            catch (ParamReadException ex)
            {
                // GetMaxRPM catches its own ParamReadException, so this handler in practice covers
                // the pole-pair reads on 8400 and 9400.
                Tracer.Exception(ex);
                maxUPS = -1;
                return maxUPS;
            }
            finally
            {
                Tracer.LeaveMethod(maxUPS);
            }
        }
        /// <summary>
        /// Reads the actual value of the speed-loop parameter that the identification compares
        /// against its calculated value; the result goes into StageParameters.StepVpActual. Returns
        /// -1 for an unknown device or a ParamReadException.
        /// </summary>
        private float GetActualVpSpeed()
        {
            Tracer.EnterMethod();

            float actualVp = 0;
            IDescriptionManager descManager = SystemManager.GetService<IDescriptionManager>();
            DeviceDescription = descManager.GetDescription(Device);

            try
            {
                if (DeviceCheck.Is8400TopLine(DeviceDescription))
                {
                    // Both drive families read parameter 70, but 8400 uses subindex 2 and 9400
                    // uses subindex 0. The i-series reads subindex 1 of 10496 instead.
                    var ActualVp = IdentManager.GetParam(70, 2, false);
                    actualVp = Convert.ToSingle(ActualVp.ParameterValue.Value);
                }
                else if (DeviceCheck.Is9400HighLine(DeviceDescription))
                {
                    var ActualVp = IdentManager.GetParam(70, 0, false);
                    actualVp = Convert.ToSingle(ActualVp.ParameterValue.Value);
                }
                else if (DeviceCheck.Isi700(DeviceDescription))
                {
                    int offsetAxisB = 0;
                    //Offset für Achse B berücksichtigen
                    if (auswahlAchseB.Checked)
                        offsetAxisB = 1;
                    // With axis B checked on i700 this reads 10496 + 2048 = 12544, subindex 1.
                    var ActualVp = IdentManager.GetParam(10496 + (offsetAxisB * 2048), 1, true);
                    actualVp = Convert.ToSingle(ActualVp.ParameterValue.Value);
                }
                else if (DeviceCheck.Isi900(DeviceDescription))
                {
                    var ActualVp = IdentManager.GetParam(10496, 1, true);
                    actualVp = Convert.ToSingle(ActualVp.ParameterValue.Value);
                }
                else if (DeviceCheck.Isi750(DeviceDescription))
                {
                    var ActualVp = IdentManager.GetParam(10496, 1, true);
                    actualVp = Convert.ToSingle(ActualVp.ParameterValue.Value);
                }
                else
                {
                    actualVp = -1;
                }
                return actualVp;
            }
            catch (ParamReadException ex)
            {
                Tracer.Exception(ex);
                actualVp = -1;
                return actualVp;
            }
            finally
            {
                Tracer.LeaveMethod(actualVp);
            }

        }
        /// <summary>
        /// Mirrors GetActualVpSpeed using parameter 71 on 8400 and 9400 and subindex 2 of the 10496
        /// block on the i-series. The value ends up in StageParameters.StepTnActual.
        /// </summary>
        private float GetActualTnSpeed()
        {
            Tracer.EnterMethod();

            float actualTn = 0;
            IDescriptionManager descManager = SystemManager.GetService<IDescriptionManager>();
            DeviceDescription = descManager.GetDescription(Device);

            try
            {
                if (DeviceCheck.Is8400TopLine(DeviceDescription))
                {
                    var ActualTn = IdentManager.GetParam(71, 2, false);
                    actualTn = Convert.ToSingle(ActualTn.ParameterValue.Value);
                }
                else if (DeviceCheck.Is9400HighLine(DeviceDescription))
                {
                    var ActualTn = IdentManager.GetParam(71, 0, false);
                    actualTn = Convert.ToSingle(ActualTn.ParameterValue.Value);
                }
                else if (DeviceCheck.Isi700(DeviceDescription))
                {
                    int offsetAxisB = 0;
                    //Offset für Achse B berücksichtigen
                    if (auswahlAchseB.Checked)
                        offsetAxisB = 1;
                    // Same axis-B shift as the other i700 readers; subindex 2 here sits next to
                    // the value that GetActualVpSpeed reads from subindex 1.
                    var ActualTn = IdentManager.GetParam(10496 + (offsetAxisB * 2048), 2, true);
                    actualTn = Convert.ToSingle(ActualTn.ParameterValue.Value);
                }
                else if (DeviceCheck.Isi900(DeviceDescription))
                {
                    var ActualTn = IdentManager.GetParam(10496, 2, true);
                    actualTn = Convert.ToSingle(ActualTn.ParameterValue.Value);
                }
                else if (DeviceCheck.Isi750(DeviceDescription))
                {
                    var ActualTn = IdentManager.GetParam(10496, 2, true);
                    actualTn = Convert.ToSingle(ActualTn.ParameterValue.Value);
                }
                else
                {
                    actualTn = -1;
                }
                return actualTn;
            }
            catch (ParamReadException ex)
            {
                Tracer.Exception(ex);
                actualTn = -1;
                return actualTn;
            }
            finally
            {
                Tracer.LeaveMethod(actualTn);
            }
        }
        /// <summary>
        /// Takes the calculated value from the results object of the matching family instead of
        /// reading a drive parameter. So it depends on whatever that object currently holds, and it
        /// has no axis-B handling. The -1 fallback for an unknown device matches the other readers.
        /// </summary>
        private float GetCalculatedVpSpeed()
        {
            Tracer.EnterMethod();

            float calculatedVp = 0;
            IDescriptionManager descManager = SystemManager.GetService<IDescriptionManager>();
            DeviceDescription = descManager.GetDescription(Device);

            try
            {
                if (DeviceCheck.Is8400TopLine(DeviceDescription))
                {
                    float CalculatedVp = Results8400.GetCalculatedVp();
                    calculatedVp = CalculatedVp;
                }
                else if (DeviceCheck.Is9400HighLine(DeviceDescription))
                {
                    float CalculatedVp = Results9400.GetCalculatedVp();
                    calculatedVp = CalculatedVp;
                }
                else if (DeviceCheck.Isi700(DeviceDescription))
                {
                    float CalculatedVp = Resultsi700.GetCalculatedVp();
                    calculatedVp = CalculatedVp;
                }
                else if (DeviceCheck.Isi900(DeviceDescription))
                {
                    float CalculatedVp = Resultsi900.GetCalculatedVp();
                    calculatedVp = CalculatedVp;
                }
                else if (DeviceCheck.Isi750(DeviceDescription))
                {
                    float CalculatedVp = Resultsi750.GetCalculatedVp();
                    calculatedVp = CalculatedVp;
                }
                else
                {
                    calculatedVp = -1;
                }
                return calculatedVp;
            }
            catch (ParamReadException ex)
            {
                Tracer.Exception(ex);
                calculatedVp = -1;
                return calculatedVp;
            }
            finally
            {
                Tracer.LeaveMethod(calculatedVp);
            }
        }
        /// <summary>
        /// Counterpart of GetCalculatedVpSpeed for the Tn value, read through GetCalculatedTn of
        /// the matching results object.
        /// </summary>
        private float GetCalculatedTnSpeed()
        {
            Tracer.EnterMethod();

            float calculatedTn = 0;
            IDescriptionManager descManager = SystemManager.GetService<IDescriptionManager>();
            DeviceDescription = descManager.GetDescription(Device);

            try
            {
                if (DeviceCheck.Is8400TopLine(DeviceDescription))
                {
                    float CalculatedTn = Results8400.GetCalculatedTn();
                    calculatedTn = CalculatedTn;
                }
                else if (DeviceCheck.Is9400HighLine(DeviceDescription))
                {
                    float CalculatedTn = Results9400.GetCalculatedTn();
                    calculatedTn = CalculatedTn;
                }
                else if (DeviceCheck.Isi700(DeviceDescription))
                {
                    float CalculatedTn = Resultsi700.GetCalculatedTn();
                    calculatedTn = CalculatedTn;
                }
                else if (DeviceCheck.Isi900(DeviceDescription))
                {
                    float CalculatedTn = Resultsi900.GetCalculatedTn();
                    calculatedTn = CalculatedTn;
                }
                else if (DeviceCheck.Isi750(DeviceDescription))
                {
                    float CalculatedTn = Resultsi750.GetCalculatedTn();
                    calculatedTn = CalculatedTn;
                }
                else
                {
                    calculatedTn = -1;
                }

                return calculatedTn;
            }
            catch (ParamReadException ex)
            {
                Tracer.Exception(ex);
                calculatedTn = -1;
                return calculatedTn;
            }
            finally
            {
                Tracer.LeaveMethod(calculatedTn);
            }
        }
        /// <summary>
        /// Checks that the drive's control-mode parameter is 1 or 2 before a PRBS run. Any other
        /// value, or an unrecognised device, shows the control warning once and returns false.
        /// Unlike the readers above, it has no try/catch, so a ParamReadException from GetParam
        /// reaches the caller.
        /// </summary>
        private bool Check_PRBS()
        {
            Tracer.EnterMethod();

            IDescriptionManager descManager = SystemManager.GetService<IDescriptionManager>();
            DeviceDescription = descManager.GetDescription(Device);

            bool valid = true;
            int controlMode;

            if (DeviceCheck.Is8400TopLine(DeviceDescription))
            {
                var controlType = IdentManager.GetParam(6, 0, false);
                controlMode = Convert.ToInt32(controlType.ParameterValue.Value);

                // Only modes 1 and 2 are accepted. For example, a value of 0 or 3 fails the check.
                if (controlMode != 1 && controlMode != 2)
                {
                    ShowCtrlWarning();
                    valid = false;
                }
            }
            else if (DeviceCheck.Is9400HighLine(DeviceDescription))
            {
                var controlType = IdentManager.GetParam(6, 0, false);
                controlMode = Convert.ToInt32(controlType.ParameterValue.Value);

                if (controlMode != 1 && controlMode != 2)
                {
                    ShowCtrlWarning();
                    valid = false;
                }
            }
            else if (DeviceCheck.Isi700(DeviceDescription))
            {
                int offsetAxisB = 0;
                //Offset für Achse B berücksichtigen
                if (auswahlAchseB.Checked)
                    offsetAxisB = 1;
                // i700 axis B reads 11264 + 2048 = 13312. i900 and i750 always read 11264.
                var controlType = IdentManager.GetParam(11264 + (offsetAxisB * 2048), 0, true);
                controlMode = Convert.ToInt32(controlType.ParameterValue.Value);

                if (controlMode != 1 && controlMode != 2)
                {
                    ShowCtrlWarning();
                    valid = false;
                }
            }
            else if (DeviceCheck.Isi900(DeviceDescription))
            {
                var controlType = IdentManager.GetParam(11264, 0, true);
                controlMode = Convert.ToInt32(controlType.ParameterValue.Value);

                if (controlMode != 1 && controlMode != 2)
                {
                    ShowCtrlWarning();
                    valid = false;
                }
            }
            else if (DeviceCheck.Isi750(DeviceDescription))
            {
                var controlType = IdentManager.GetParam(11264, 0, true);
                controlMode = Convert.ToInt32(controlType.ParameterValue.Value);

                if (controlMode != 1 && controlMode != 2)
                {
                    ShowCtrlWarning();
                    valid = false;
                }
            }
            else
            {
                ShowCtrlWarning();
                valid = false;
            }
            return valid;
        }
        private double ExtractDoubleValue(string line)
        {
            string temp = line.Replace(" ", string.Empty);

            double value;
            // If the line has no '=', IndexOf returns -1 and start becomes 0, so the whole line is
            // parsed. For a line like "abc" that throws FormatException.
            int start = line.IndexOf("=") + 1;
            int end = line.Length;
            temp = line.Substring(start, end - start);
            value = Convert.ToDouble(temp);

            return value;
        }
        /// <summary>
        /// Integer counterpart of ExtractDoubleValue with the same '=' handling. "n = 12" yields
        /// 12, while a fractional text such as "n = 1.5" throws FormatException.
        /// </summary>
        private int ExtractInt32Value(string line)
        {
            string temp = line.Replace(" ", string.Empty);

            int value;
            int start = line.IndexOf("=") + 1;
            int end = line.Length;
            temp = line.Substring(start, end - start);
            value = Convert.ToInt32(temp);

            return value;
        }



        /// <summary>
        /// Returns from the settings page to the main tab. Input is not validated or applied here;
        /// the boxes are read later by GetLoadIdentificationParameters.
        /// </summary>
        private void btContinue_Click(object sender, EventArgs e)
        {
            IdentTabControl.SelectedTab = PageMain;
        }
        /// <summary>
        /// Resets this page first and then the settings of each i-series sub-control, whatever
        /// device is connected.
        /// </summary>
        private void btSettingsDefault_Click(object sender, EventArgs e)
        {
            SetDefaultSettings();
            Controli700.SetDefaultSettings();
            Controli900.SetDefaultSettings();
            Controli750.SetDefaultSettings();
        }
        /// <summary>
        /// Setting Text and SelectedIndex from code raises the same TextChanged and
        /// SelectedIndexChanged handlers as user input. That re-validates each box, reads drive
        /// parameters for the speed limits and may rewrite the distance labels.
        /// </summary>
        private void SetDefaultSettings()
        {
            cbUnitInertia.SelectedIndex = 0;
            cbUnitCurrent.SelectedIndex = 0;
            cbUnitStep.SelectedIndex = 0;
            txtPrbsAmplitude.Text = "20";
            txtSpeedInertia1.Text = "2000";
            txtSpeedInertia2.Text = "10";
            txtSpeedCurrent1.Text = "2000";
            txtSpeedCurrent2.Text = "10";
            txtSpeedStep1.Text = "100";
            txtSpeedStep2.Text = "2";
            txtToleranceStep.Text = "3";
            // The labels are set last, so these resource texts overwrite any distance the box
            // handlers computed while the defaults above were being applied.
            Strecke_Dreieck.Text = Resources.InitialeMotorumdrehungen_333;
            Strecke_Trapez.Text = Resources.InitialeMotorumdrehungen_500;
        }
        /// <summary>
        /// Builds the StageParameters for a run from the settings boxes, the unit selections and
        /// fresh drive readings. The Convert calls are not guarded, so a box holding non-numeric
        /// text throws FormatException here. Readers that fail contribute -1 values instead of
        /// throwing.
        /// </summary>
        private StageParameters GetLoadIdentificationParameters(Stages stagesToExecute)
        {

            StageParameters parameterSet;
            // The box holds a percentage, checked to 0–100 by its TextChanged handler, and is
            // stored as a fraction, e.g. "20" becomes 0.2.
            float PRBS_Amplitude = System.Convert.ToSingle(txtPrbsAmplitude.Text) / 100;
            double Speed_Inertia_1 = System.Convert.ToDouble(txtSpeedInertia1.Text);
            double Time_Inertia_2 = ValueParser.ReturnTimeBoxValue2(txtSpeedInertia2.Text);
            double Speed_Current_1 = System.Convert.ToDouble(txtSpeedCurrent1.Text);
            double Time_Current_2 = ValueParser.ReturnTimeBoxValue2(txtSpeedCurrent2.Text);
            double Speed_Step_1 = System.Convert.ToDouble(txtSpeedStep1.Text);
            double Time_Step_2 = System.Convert.ToDouble(txtSpeedStep2.Text);
            int Tol_Step = System.Convert.ToInt32(txtToleranceStep.Text);
            bool Reference_Inertia;
            bool Reference_Current;
            bool Reference_Step;
            // These four calls each refresh DeviceDescription, so the family check that follows
            // uses the description they fetched.
            float vpActual = GetActualVpSpeed();
            float tnActual = GetActualTnSpeed();
            float vpCalculated = GetCalculatedVpSpeed();
            float tnCalculated = GetCalculatedTnSpeed();
            float prbsAmplDrz = 0;
            float prbsAmplPos = 0;

            // Only the i-series sub-controls supply separate PRBS amplitudes. On 8400 and 9400
            // both stay 0.
            if (DeviceCheck.Isi900(DeviceDescription))
            {
                prbsAmplDrz = Controli900.GetPrbsAmplitudeDrz();
                prbsAmplPos = Controli900.GetPrbsAmplitudePos();
            }
            else if (DeviceCheck.Isi700(DeviceDescription))
            {
                prbsAmplDrz = Controli700.GetPrbsAmplitudeDrz();
                prbsAmplPos = Controli700.GetPrbsAmplitudePos();
            }
            else if (DeviceCheck.Isi750(DeviceDescription))
            {
                prbsAmplDrz = Controli750.GetPrbsAmplitudeDrz();
                prbsAmplPos = Controli750.GetPrbsAmplitudePos();
            }
            else
            {
                //Bleibt "0"
            }





            // Unit index 0 is stored as IsRpm = true and any other index as false, matching the
            // handlers that label index 0 results in motor revolutions.
            if (cbUnitInertia.SelectedIndex == 0) { Reference_Inertia = true; } else { Reference_Inertia = false; }
            if (cbUnitCurrent.SelectedIndex == 0) { Reference_Current = true; } else { Reference_Current = false; }
            if (cbUnitStep.SelectedIndex == 0) { Reference_Step = true; } else { Reference_Step = false; }
            // The step tolerance goes into StepTolerance and the step time into BrakeTime. The
            // step speed, its unit flag and the four readings above fill the Step* fields.
            parameterSet = new StageParameters()
            {
                PrbsAmplitude = PRBS_Amplitude,
                InertiaSpeed = Speed_Inertia_1,
                InertiaTime = Time_Inertia_2,
                CurrentSpeed = Speed_Current_1,
                CurrentTime = Time_Current_2,
                StepSpeed = Speed_Step_1,
                InertiaSpeedIsRpm = Reference_Inertia,
                CurrentSpeedIsRpm = Reference_Current,
                StepSpeedIsRpm = Reference_Step,
                StepTolerance = Tol_Step,
                StagesToExecute = stagesToExecute,
                StepVpActual = vpActual,
                StepTnActual = tnActual,
                StepVpCalculated = vpCalculated,
                StepTnCalculated = tnCalculated,
                BrakeTime = Time_Step_2,
                PrbsAmplitudeDrz = prbsAmplDrz,
                PrbsAmplitudePos = prbsAmplPos
            };
            return parameterSet;
        }

        private void txtPrbsAmplitude_TextChanged(object sender, EventArgs e)
        {
            // Each box handler stores its validity in a field. Here the amplitude must lie between
            // 0 and 100.
            PrbsAmplitude_InputIsValid = ValueParser.UpdateValueBox(sender, 0, 100);
        }
        private void txtPrbsDuration_TextChanged(object sender, EventArgs e)
        {
            // The duration box is limited to 3–20.
            PrbsDuration_InputIsValid = ValueParser.UpdateValueBox(sender, 3, 20);
        }
        private void txtSpeedInertia1_TextChanged(object sender, EventArgs e)
        {
            // UpdateSpeedBox checks the entry against the rated speed and the GetUPSMax limit for
            // the selected unit. Both readers hit the drive on every keystroke.
            SpeedInertia1_InputIsValid = ValueParser.UpdateSpeedBox(sender, cbUnitInertia, GetRatedRPM(), GetUPSMax());

            // The triangle distance label is only recalculated when both the speed and time flags
            // are valid. Otherwise it keeps its last text.
            if (SpeedInertia1_InputIsValid && SpeedInertia2_InputIsValid)
            { 
                string sByUnit;
                int speedInput = ValueParser.ReturnSpeedBoxValue(sender, cbUnitInertia, GetRatedRPM(), GetUPSMax());
                float time = System.Convert.ToSingle(txtSpeedInertia2.Text);
                // Distance is speed times time. With unit index 0 it is divided by 60 and shown in
                // motor revolutions, e.g. 2000 * 10 / 60 = 333.3. Otherwise the raw product is
                // shown in units.
                float res = (System.Convert.ToSingle(speedInput) * time);
                if (cbUnitInertia.SelectedIndex == 0)
                {
                    res /= 60;
                    sByUnit = System.Math.Round(res, 1).ToString() + " " + Resources.Motorumdrehungen;
                }
                else
                {
                    sByUnit = System.Math.Round(res, 1).ToString() + " Units";
                }
                Strecke_Dreieck.Text = sByUnit;
            }
        }
        private void txtSpeedInertia2_TextChanged(object sender, EventArgs e)
        {
            // Same recalculation as the speed handler, but the speed is converted straight from
            // its box text while the time comes from ValueParser.ReturnTimeBoxValue.
            SpeedInertia2_InputIsValid = ValueParser.UpdateTimeBox(sender);

            if (SpeedInertia1_InputIsValid && SpeedInertia2_InputIsValid)
            {
                string sByUnit;
                float speed = System.Convert.ToSingle(txtSpeedInertia1.Text);
                float time = ValueParser.ReturnTimeBoxValue(sender);
                float res = speed * time;
                if (cbUnitInertia.SelectedIndex == 0)
                {
                    res /= 60;
                    sByUnit = System.Math.Round(res, 1).ToString() + " " + Resources.Motorumdrehungen;
                }
                else
                {
                    sByUnit = System.Math.Round(res, 1).ToString() + " Units";
                }
                Strecke_Dreieck.Text = sByUnit;
            }
        }
        private void txtSpeedCurrent1_TextChanged(object sender, EventArgs e)
        {
            SpeedCurrent1_InputIsValid = ValueParser.UpdateSpeedBox(sender, cbUnitCurrent, GetRatedRPM(), GetUPSMax());

            if (SpeedCurrent1_InputIsValid && SpeedCurrent2_InputIsValid)
            {
                string sByUnit;
                int speedInput = ValueParser.ReturnSpeedBoxValue(sender, cbUnitCurrent, GetRatedRPM(), GetUPSMax());
                // The trapezoid adds a fixed 5 s to the entered time before multiplying. For
                // example 2000 * (10 + 5) / 60 = 500.0 revolutions.
                float timeInput = System.Convert.ToSingle(txtSpeedCurrent2.Text) + System.Convert.ToSingle(5d);
                float res = speedInput * timeInput;
                if (cbUnitCurrent.SelectedIndex == 0)
                {
                    res /= 60;
                    sByUnit = System.Math.Round(res, 1).ToString() + " " + Resources.Motorumdrehungen;
                }
                else
                {
                    sByUnit = System.Math.Round(res, 1).ToString() + " Units";
                }
                Strecke_Trapez.Text = sByUnit;
            }

        }
        private void txtSpeedCurrent2_TextChanged(object sender, EventArgs e)
        {
            SpeedCurrent2_InputIsValid = ValueParser.UpdateTimeBox(sender);

            if (SpeedCurrent1_InputIsValid && SpeedCurrent2_InputIsValid)
            {
                string sByUnit;
                float speed = System.Convert.ToSingle(txtSpeedCurrent1.Text);
                // Same trapezoid formula as the speed handler, reached from the time side. This
                // handler reads the time through ValueParser, the speed handler takes it from the
                // box text.
                float time = ValueParser.ReturnTimeBoxValue(sender) + System.Convert.ToSingle(5d);  //Die Ramp-Zeit wird mit 5s vorgegeben
                float res = speed * time;
                if (cbUnitCurrent.SelectedIndex == 0)
                {
                    res /= 60;
                    sByUnit = System.Math.Round(res, 1).ToString() + " " + Resources.Motorumdrehungen;
                }
                else
                {
                    sByUnit = System.Math.Round(res, 1).ToString() + " Units";
                }
                Strecke_Trapez.Text = sByUnit;
            }
        }
        private void txtSpeedStep1_TextChanged(object sender, EventArgs e)
        {
            // The step speed and time only update their flags. There is no distance label for the
            // step stage.
            SpeedStep1_InputIsValid = ValueParser.UpdateSpeedBox(sender, cbUnitStep, GetRatedRPM(), GetUPSMax());
        }
        private void txtSpeedStep2_TextChanged_1(object sender, EventArgs e)
        {
            SpeedStep2_InputIsValid = ValueParser.UpdateTimeBox(sender);
        }
        private void txtToleranceStep_TextChanged(object sender, EventArgs e)
        {
            // The tolerance box is limited to 1–100.
            ToleranceStep_InputIsValid = ValueParser.UpdateValueBox(sender, 1, 100);
        }
        private void cbUnitInertia_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A unit change re-checks the existing speed against the limits for the new unit,
            // since the same number can be valid in one unit and not the other.
            SpeedInertia1_InputIsValid = ValueParser.UpdateSpeedBox(txtSpeedInertia1, cbUnitInertia, GetRatedRPM(), GetUPSMax());

            if (SpeedInertia1_InputIsValid && SpeedInertia2_InputIsValid)
            {
                string sByUnit;
                // Both values come straight from the box texts here, so the label follows the same
                // speed * time (/ 60 for index 0) rule as the box handlers.
                float speed = System.Convert.ToSingle(txtSpeedInertia1.Text);
                float time = System.Convert.ToSingle(txtSpeedInertia2.Text);
                float res = speed * time;
                if (cbUnitInertia.SelectedIndex == 0)
                {
                    res /= 60;
                    sByUnit = System.Math.Round(res, 1).ToString() + " " + Resources.Motorumdrehungen;
                }
                else
                {
                    sByUnit = System.Math.Round(res, 1).ToString() + " Units";
                }
                Strecke_Dreieck.Text = sByUnit;
            }

        }
        private void cbUnitCurrent_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same re-check for the trapezoid stage, including the fixed 5 s added to the time.
            SpeedCurrent1_InputIsValid = ValueParser.UpdateSpeedBox(txtSpeedCurrent1, cbUnitCurrent, GetRatedRPM(), GetUPSMax());

            if (SpeedCurrent1_InputIsValid && SpeedCurrent2_InputIsValid)
            {
                string sByUnit;
                float speed = System.Convert.ToSingle(txtSpeedCurrent1.Text);
                float time = System.Convert.ToSingle(txtSpeedCurrent2.Text) + System.Convert.ToSingle(5d);
                float res = speed * time;
                if (cbUnitCurrent.SelectedIndex == 0)
                {
                    res /= 60;
                    sByUnit = System.Math.Round(res, 1).ToString() + " " + Resources.Motorumdrehungen;
                }
                else
                {
                    sByUnit = System.Math.Round(res, 1).ToString() + " Units";
                }
                Strecke_Trapez.Text = sByUnit;
            }
        }
        private void cbUnitStep_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only the step speed is re-validated. There is no label to refresh.
            SpeedStep1_InputIsValid = ValueParser.UpdateSpeedBox(txtSpeedStep1, cbUnitStep, GetRatedRPM(), GetUPSMax());
        }

        private void btManJogPos_Click(object sender, EventArgs e)
        {
            // Starts manual jogging, passing true for the positive button and false for the
            // negative one. The speed is whatever was last set through the track bar.
            IdentManager.ManJogStart(true);
        }
        private void btManJogNeg_Click(object sender, EventArgs e)
        {
            IdentManager.ManJogStart(false);
        }
        private void btManJogStop_Click(object sender, EventArgs e)
        {
            // Setting Value from code raises ValueChanged, not Scroll, so the zero speed is sent
            // to IdentManager explicitly before jogging stops.
            trackManJogSpeed.Value = 0;
            IdentManager.SetManJogSpeed(0);
            IdentManager.ManJogStop();
        }
        private void btManJogSetRef_Click(object sender, EventArgs e)
        {
            // Asks IdentManager to set the reference position. No input from this page is passed.
            IdentManager.SetRefPos();
        }
        private void trackManJogSpeed_Scroll(object sender, EventArgs e)
        {
            // The track bar works in tenths, e.g. a position of 25 sends a jog speed of 2.5. The
            // cast assumes the handler is only attached to a TrackBar.
            float traceMax = (sender as TrackBar).Value / 10f;
            IdentManager.SetManJogSpeed(traceMax);
        }
    }
}
