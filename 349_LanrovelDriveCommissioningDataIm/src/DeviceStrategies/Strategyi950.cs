/*
 * Imports DCD data into i900-family controllers and provides helpers that Strategyi750 reuses: the
 * online status check, the motor feedback parameterization, and the overload response parameter
 * and values. Import evaluates the thermal sensor and monitoring input before motor assignment. It
 * then writes feedback parameters based on the motor description returned by the assignment, and
 * finally writes the common settings. Every stage after the supply is skipped once the report
 * holds an Error, while feedback problems only raise a Warning and do not stop the common
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Lanrovel.DriveCommissioningData.Contracts.Model;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using DcdDocument;
using ThermalSensor = Lanrovel.Engineering.Motor.Contracts.Model.ThermalSensor;
using Lanrovel.Engineering.Encoder.Contracts.Model;

namespace Lanrovel.DriveCommissioningData.Implementations.DeviceStrategies
{
    /// <summary>
    /// Class for the import of DCD files into controllers i900.
    /// </summary>
    internal class Strategyi950 : StrategyBase
    {
        /// <summary>
        /// A single prefix is handed to CheckEncodedType by Supports.
        /// </summary>
        private static readonly List<string> EncodedTypePrefixList = new List<string>
                                                                     {
                                                                     EncodedTypePrefixI9xx
                                                                     };

        private const string EncodedTypePrefixI9xx = "190";
        /// <summary>
        /// A DCD feedback type equal to this string takes the short path in
        /// ParameterizeMotorFeedback, where only one device value is changed.
        /// </summary>
        private const string MotorFeedbackSystemOct = "OCT";
        /// <summary>
        /// Checks if encodedType is supported by the strategy. 
        /// </summary>
        /// <param name="encodedType">Type identifier to test for.</param>
        internal static bool Supports(string encodedType)
        {
            return CheckEncodedType(encodedType, EncodedTypePrefixList);
        }

        /// <inheritdoc/>
        internal override void Import(IDevice device, Dcd dcd, IMotorDescriptionIndexEntry motorDescriptionIndexEntry,
            ImportOptions importOptions, IRtfReport report)
        {
            // An exception in any stage is caught at the end and marks the report as Error.
            try
            {
                // parameterize the power stage
                if (!importOptions.ParameterizeMotorOnly)
                {
                    ParameterizeSupply(device, dcd, report);
                    if (report.UseCaseResult == UseCaseResult.Error)
                    {
                        return;
                    }
                }

                // evaluate the thermal sensor already at this point because it is a required UI information
                ThermalSensor thermalSensor = GetThermalSensorCommon(dcd, report);
                // Read from the DCD before motor assignment, because the assignment needs the
                // sensor. An Error here ends the import before any motor values are written.
                if (report.UseCaseResult == UseCaseResult.Error)
                {
                    return;
                }

                // overload response is different on i700
                MonitoringUserInput motorMonitoringSettings = GetMonitoringUserInput(device, dcd,
                                                                                     OverloadResponseParameterId,
                                                                                     OverloadResponseValues);

                // perform the motor assignment
                IResult<IMotorDescription, IList<IParameterValue>> result =
                    AssignLanrovelMotor(device, null, motorDescriptionIndexEntry, thermalSensor, null, motorMonitoringSettings, report);
                // The result's ContextObject carries the assigned motor description into
                // ParameterizeMotorFeedback. If the assignment leaves no result, null is passed
                // on.
                if (report.UseCaseResult == UseCaseResult.Error)
                {
                    return;
                }

                // parameterize the feedback (on basis of servo parameter set)
                if (!importOptions.ParameterizeMotorOnly)
                {
                    // Returns a result, but only the report's state is checked here. Calculation
                    // or write problems become Warnings, so execution goes on to the common
                    // settings.
                    ParameterizeMotorFeedback(device, result?.ContextObject, dcd, report);
                    if (report.UseCaseResult == UseCaseResult.Error)
                    {
                        return;
                    }
                }

                // parameterize the common settings
                if (!importOptions.ParameterizeMotorOnly)
                {
                    ParameterizeCommonSettings(device, dcd, report);
                }
            }
            catch
            {
                report?.SetUseCaseResult(UseCaseResult.Error);
            }
        }

        /// <summary>
        /// Static so Strategyi750 can use the same check. All three parameters must exist and read
        /// without error, or the import is refused with a message naming the failing step.
        /// </summary>
        internal static IResult<bool> OnlineDeviceStatusAllowsImporti950(IDevice device)
        {
            IIndexParameterManager indexParameterManager = SystemManager.GetService<IIndexParameterManager>();

            IIndexParameter parameter1 = indexParameterManager?.GetIndexParameter(device, 0x2825, 0);
            if (parameter1 == null)
            {
                return new Result<bool>(false, objError: "Error while getting drive mode selection parameter");
            }

            IIndexParameter parameter2 = indexParameterManager.GetIndexParameter(device, 0x2832, 0);
            if (parameter2 == null)
            {
                return new Result<bool>(false, objError: "Error while getting identification status word parameter");
            }

            IIndexParameter parameter3 = indexParameterManager.GetIndexParameter(device, 0x6041, 0);
            if (parameter3 == null)
            {
                return new Result<bool>(false, objError: "Error while getting drive status word parameter");
            }

            // All three reads are performed before any result is checked, and a failure in any one
            // of them refuses the import.
            IParameterResult result3 = indexParameterManager.Read(parameter3);
            IParameterResult result2 = indexParameterManager.Read(parameter2);
            IParameterResult result1 = indexParameterManager.Read(parameter1);

            if (result3 == null || result3.HasError || result2 == null || result2.HasError || result1 == null || result1.HasError)
            {
                return new Result<bool>(false, objError: "Error while reading drive status word, identification status word or drive mode selection.");
            }

            uint driveStatusWord;
            uint identificationStatusWord;
            byte driveModeSelection;

            try
            {
                driveStatusWord = Convert.ToUInt16(result3.ParameterValue.Value, CultureInfo.InvariantCulture);
                identificationStatusWord = Convert.ToUInt16(result2.ParameterValue.Value, CultureInfo.InvariantCulture);
                // Convert.ToByte throws for values above 255, and Convert.ToUInt16 throws for
                // values above 65535. The catch turns either case into a failed result.
                driveModeSelection = Convert.ToByte(result1.ParameterValue.Value, CultureInfo.InvariantCulture);
            }
            catch
            {
                return new Result<bool>(false, objError: "Exception while interpreting drive status word, identification status word or drive mode selection.");
            }

            string abortDescription = null;

            // The checks are ranked, and only the first reason found is reported. Example: status
            // 0x0027 masked with 0x0007 gives 0x0007, so the drive status reason wins even if
            // identification is also running.
            if ((driveStatusWord & 0x0007) == 0x0007)
            {
                abortDescription = Resources.AbortReasonDriveStatus;
            }
            else
            {
                // Bit 0x0002 of the identification status word blocks the import while
                // identification runs.
                if ((identificationStatusWord & 0x0002) == 0x0002)
                {
                    abortDescription = Resources.AbortReasonIdentificationRunning;
                }
                else
                {
                    // Drive mode values 5 through 10 inclusive block the import. The message names
                    // the 0x2825 index so the user knows which setting to change.
                    if ((driveModeSelection == 5) || (driveModeSelection == 6) || (driveModeSelection == 7) ||
                        (driveModeSelection == 8) || (driveModeSelection == 9) || (driveModeSelection == 10))
                    {
                        abortDescription = string.Format(CultureInfo.InvariantCulture,
                                                           Resources.AbortReasonDriveModeIdentification,
                                                           "0x2825");
                    }
                }
            }

            // A null abortDescription means every check passed.
            return abortDescription == null
                       ? new Result<bool>(true)
                       : new Result<bool>(false, objError: abortDescription);

        }

        /// <summary>
        /// Throws only for a null device. Calculation failures and write exceptions are returned as
        /// results with an error object and are not thrown.
        /// </summary>
        internal static IResult<IList<IParameterValue>> ParameterizeMotorFeedback(IDevice device,
            IMotorDescription motorDescription, Dcd dcd, IRtfReport report)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));

            List<IParameterValue> parameterValues = new List<IParameterValue>();

            // An empty or missing feedback type returns an empty list without touching the report
            // or the device.
            string motorFeedbackSystem = dcd?.DriveSolution?.Motor?.Feedback?.Type;

            // Return an empty list, if motor feedback is not specified in DCD
            if (string.IsNullOrEmpty(motorFeedbackSystem))
            {
                return new Result<IList<IParameterValue>>(parameterValues);
            }

            // The main step and sub-step are set on the report so its progress output shows the
            // feedback phase.
            report?.SetCurrentMainStep(Resources.InitializingMotorEncoderSettings);

            report?.SetCurrentSubStep(Resources.Calculating);
            report?.ReportProgress(0);

            IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> calculateParameterResult;
            try
            {
                // The comparison is ordinal and case-sensitive, so "oct" would take the general
                // encoder path.
                if (motorFeedbackSystem.Equals(MotorFeedbackSystemOct))
                {
                    // In case of OCT only the SDO Timeout needs to be changed
                    Dictionary<ParameterId, IResult<object, IParameterValue>> octParameterValues = new Dictionary<ParameterId, IResult<object, IParameterValue>>();

                    // Only this one value is placed in the dictionary, so the write below changes
                    // a single device parameter.
                    AddDeviceValueToResultList(device, 0, 0x2DE1, 1, 10, octParameterValues);
                    calculateParameterResult = new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(octParameterValues);
                }
                else
                {
                    // If no matching encoder description is found, the method returns an empty
                    // list and skips the calculation and the write.
                    IEncoderDescription hiperfaceEncoderDescription = SearchMotorFeedback(dcd, report);
                    if (hiperfaceEncoderDescription == null)
                    {
                        return new Result<IList<IParameterValue>>(parameterValues);
                    }

                    // Calculate parameters
                    calculateParameterResult = FeedbackCommissioningService.GetFeedbackParameterization(device, 0, motorDescription,
                        hiperfaceEncoderDescription, new FeedbackConfigurationDataI900(FeedbackConfigurationDataI900.FeedbackRole.ActualPosition, null, null));
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the search or the calculation become an error result, so both
                // failure kinds are handled by the HasError branch below.
                calculateParameterResult = new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(null, ex.Message);
            }

            if (calculateParameterResult.HasError)
            {
                // Sets Warning, not Error, so callers that stop only on Error go on with the
                // remaining import stages.
                report?.SetUseCaseResult(UseCaseResult.Warning);

                // Backslashes in the message are doubled so the RTF report prints them literally
                // and does not treat them as control words.
                string sErrorObjectMember = calculateParameterResult.ErrorObject.ToString().Replace("\\", "\\\\");
                report?.ReportRtfLine("\\par\\par\\b {0}\\b0", Resources.ErrorWhileCalculatingParameterValues);
                report?.ReportRtfLine("\\par\\tab\\b {0}\\b0", sErrorObjectMember);

                report?.ReportProgress(0);

                // No values are returned, since nothing was written.
                return new Result<IList<IParameterValue>>(null, calculateParameterResult.ErrorObject);
            }

            try
            {
                report?.SetCurrentSubStep(Resources.WritingParameterValues);
                report?.ReportProgress(0);
                // Write the calculated values to the device

                IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> writeResult;

                // The values are written in one call. Per-parameter results come back in the same
                // dictionary shape as the calculation.
                writeResult = MotorCommissioningService.WriteParameterValues(device, calculateParameterResult.ResultObject, report
               );

                // Results are collected even when the write reports an error, so the caller sees
                // which values were written.
                AddToResultList(writeResult, parameterValues);
                if (writeResult.HasError)
                {
                    report?.SetUseCaseResult(UseCaseResult.Warning);
                }

                // Partial success returns both the collected values and the write error object.
                return new Result<IList<IParameterValue>>(parameterValues, writeResult.ErrorObject);
            }
            catch (Exception ex)
            {
                // Unlike a calculation failure, an exception here leaves the report's use-case
                // result unchanged and returns only the message.
                return new Result<IList<IParameterValue>>(null, ex.Message);
            }
        }

        /// <summary>
        /// Parameter index for monitoring overload response in the drive
        /// </summary>
        internal static IndexId OverloadResponseParameterId => new IndexId(0x2D50, 0x01);

        /// <summary>
        /// Parameter value for monitoring overload response in the drive
        /// </summary>
        internal static Dictionary<MotorMonitoring.Response, string> OverloadResponseValues => new Dictionary<MotorMonitoring.Response, string>
        {
            { MotorMonitoring.Response.FaultA, "0" },
            { MotorMonitoring.Response.Abort, "1" }
        };

        /// <inheritdoc/>
        protected override IResult<bool> OnlineDeviceStatusAllowsImport(IDevice device)
        {
            // Delegates to the static check so both strategies share one implementation.
            return OnlineDeviceStatusAllowsImporti950(device);
        }
    }
}
