/*
 * Runs the motor commissioning use cases of a parameter dialog on a BackgroundWorker thread.
 * DoWork picks one use case from the WorkerInput and returns a WorkerReport that gathers RTF lines
 * and a final UseCaseResult. Each use case follows the same cycle: the motor commissioning
 * strategy names its input parameters, they are read from the device through the index parameter
 * manager, the strategy calculates new values, and those are written back, with progress sent
 * through ReportProgress at every step. AssignMotor chains several such cycles and carries a
 * dictionary of known values forward, so later cycles read only what is still missing. A report
 * whose UseCaseResult is still Undefined at the end is turned into Success.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Encoder.Contracts.Model;
using DorsaVo;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.ParameterDialogs.Devicei900.Basic.Motor
{
    /// <summary>
    /// Holds only static members, and the private constructor keeps it from being instantiated, so
    /// all work enters through DoWork.
    /// </summary>
    internal class WorkerLibrary
    {
        /// <summary>
        /// Returns the parameter ids that ReadParameterValues accepts even when the device reports
        /// their value as not verified. The list comes from the device's motor commissioning
        /// calculation extension; without that strategy the list is empty, so only verified values
        /// pass.
        /// </summary>
        private static IList<ParameterId> AcceptRegardlessOfVerifiedFlag(IDevice device)
        {
            IMotorCommissioningWithCalculationExtension strategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IMotorCommissioningWithCalculationExtension>(device);
            if (strategy == null)
            {
                return new List<ParameterId>();
            }

            return strategy.AcceptRegardlessOfVerifiedFlag;
        }

        private WorkerLibrary()
        {
        }

        /// <summary>
        /// Entry point for the BackgroundWorker: runs the use case named in workerInput on the
        /// calling thread and returns its report, or null when the use case matches none of the
        /// five handled here.
        /// </summary>
        internal static WorkerReport DoWork(System.ComponentModel.BackgroundWorker backgroundWorker, WorkerInput workerInput)
        {
            // Copies the caller's cultures onto the worker thread so that resource texts and
            // formatting produced on this thread follow the caller's settings.
            Thread.CurrentThread.CurrentCulture = workerInput.CurrentCulture;
            Thread.CurrentThread.CurrentUICulture = workerInput.CurrentUICulture;

            WorkerReport workerReport = null;

            if (UseCase.AssignMotor == workerInput.UseCase)
            {
                workerReport = AssignMotor(backgroundWorker, workerInput);
            }
            else if (UseCase.EstimateMotorParameters == workerInput.UseCase)
            {
                workerReport = EstimateMotorParameters(backgroundWorker, workerInput);
            }
            else if (UseCase.InitializeControllerSettings == workerInput.UseCase)
            {
                workerReport = InitializeControllerSettings(backgroundWorker, workerInput);
            }
            else if (UseCase.InitializeSpeedControllerOnly == workerInput.UseCase)
            {
                workerReport = InitializeSpeedController(backgroundWorker, workerInput);
            }
            else if (UseCase.InitializeMonitoringSettings == workerInput.UseCase)
            {
                workerReport = InitializeMonitoringSettings(backgroundWorker, workerInput);
            }

            return workerReport;
        }

        /// <summary>
        /// Runs the full motor assignment as a chain of steps: default inverter characteristic,
        /// common motor parameters, controller settings, monitoring settings, then encoder and
        /// gearbox settings when given. Only failures while getting, reading or calculating the
        /// common motor parameters, or write failures that AbortAssignMotor counts, end the run
        /// early. Later steps only mark WithErrors and carry on, but a missing calculation
        /// extension strategy returns right after the common motor parameters are written.
        /// </summary>
        private static WorkerReport AssignMotor(System.ComponentModel.BackgroundWorker backgroundWorker, WorkerInput workerInput)
        {
            var report = CreateNewWorkerReport(workerInput);

            // The inverter characteristic step runs only for the Offline and Online connection
            // states; any other state goes straight to the common motor parameters.
            if ((ConnectionState.Offline == workerInput.ConnectionState) || (ConnectionState.Online == workerInput.ConnectionState))
            {
                report.CurrentMainStep = Resource.InitializeInverterCharacteristic;
                // Each step change sends the report with percentage 0; the percentage only moves
                // inside the read and write loops.
                backgroundWorker.ReportProgress(0, report);

                IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> inverterCharacteristicParameterList = null;
                if (ConnectionState.Offline == workerInput.ConnectionState)
                {
                    report.CurrentSubStep = Resource.Calculating;
                    // Offline, all 17 default characteristic subindexes are built locally from the
                    // inverterCharacteristic table.
                    inverterCharacteristicParameterList = GetDefaultInverterCharacteristicOffline(workerInput.Device, workerInput.Offset, workerInput.IndexParameterManager);
                }
                else if (ConnectionState.Online == workerInput.ConnectionState)
                {
                    // Online, only a single value at subindex 22 is prepared.
                    inverterCharacteristicParameterList = GetDefaultInverterCharacteristicOnline(workerInput.Device, workerInput.Offset, workerInput.IndexParameterManager);
                }

                if (inverterCharacteristicParameterList != null)
                {
                    // A failure in the characteristic step marks the report but does not stop the
                    // assignment.
                    if (inverterCharacteristicParameterList.HasError)
                    {
                        ReportErrorTextFromStrategyMessage(report, inverterCharacteristicParameterList.ErrorObject);
                        report.UseCaseResult = UseCaseResult.WithErrors;
                    }
                    else
                    {
                        report.CurrentSubStep = Resource.WritingParameterValues;
                        backgroundWorker.ReportProgress(0, report);

                        // Write failures here only downgrade the result; the common motor
                        // parameterization below runs either way.
                        var writeResult = WriteParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, inverterCharacteristicParameterList.ResultObject);
                        if (writeResult.HasError)
                        {
                            report.UseCaseResult = UseCaseResult.WithErrors;
                        }
                    }
                }
            }

            report.CurrentMainStep = Resource.SetCommonMotorParametersHeadline;
            report.CurrentSubStep = Resource.IdentifyingInputParameters;
            backgroundWorker.ReportProgress(0, report);
            // The strategy names the inputs for the common motor parameterization; entries whose
            // parameter is null are the ones listed by ReportErrorsAfterGettingInputParameters
            // before the run is aborted.
            var inputList = workerInput.MotorCommissioningStrategy.GetInputParametersCommonMotorParameterization(workerInput.Device, workerInput.Offset);
            if (inputList.HasError)
            {
                ReportErrorsAfterGettingInputParameters(inputList, report);
                report.Abort(Resource.ParameterizationAborted);
                return report;
            }

            report.CurrentSubStep = Resource.ReadingParameterValues;
            backgroundWorker.ReportProgress(0, report);
            // Any failed read, or any value not verified and not listed by
            // AcceptRegardlessOfVerifiedFlag, makes HasError true and aborts the whole assignment.
            var readParameterValuesRawMotorData = ReadParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, inputList.ResultObject, AcceptRegardlessOfVerifiedFlag(workerInput.Device));
            if (readParameterValuesRawMotorData.HasError)
            {
                report.Abort(Resource.ParameterizationAborted);
                return report;
            }

            report.CurrentSubStep = Resource.Calculating;
            backgroundWorker.ReportProgress(0, report);
            // The strategy calculates the common motor values from the read values and the
            // selected motor; a calculation error aborts the assignment.
            var calculatedParameterList = workerInput.MotorCommissioningStrategy.GetCommonMotorParameterization(workerInput.Device, workerInput.Offset, workerInput.RecentlySelectedMotor, readParameterValuesRawMotorData.ResultObject);
            if (calculatedParameterList.HasError)
            {
                // In these RTF lines \par starts a new paragraph, \tab indents and \b with \b0
                // turns bold on and off around the inserted text.
                report.ReportRtfLine("\\par\\par\\b {0}\\b0", Resource.ErrorWhileCalculatingParameterValues);
                report.ReportRtfLine("\\par\\tab\\b {0}\\b0", calculatedParameterList.ErrorObject);
                report.Abort(Resource.ParameterizationAborted);
                return report;
            }

            var motorParameterValueList = calculatedParameterList.ResultObject;
            // When thermal sensor settings are given and the thermal sensor service is registered,
            // the calculated list passes through it and its returned list is the one written;
            // otherwise the calculated list is written as is.
            if (workerInput.ThermalSensorSettings != null)
            {
                var thermalSensorCommissioningStrategy = SystemManager.GetService<IMotorThermalSensorCommissioningService>();
                if (thermalSensorCommissioningStrategy != null)
                {
                    motorParameterValueList = thermalSensorCommissioningStrategy.ReviseThermalSensorParameterization(workerInput.Device, workerInput.Offset, workerInput.ThermalSensorSettings, motorParameterValueList);
                }
            }

            report.CurrentSubStep = Resource.WritingParameterValues;
            backgroundWorker.ReportProgress(0, report);
            // An empty or null list makes WriteParameterValues report an error with an empty
            // result, which AbortAssignMotor never counts, so the run continues in that case.
            var writeParameterValuesCommon = WriteParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, motorParameterValueList);
            if (writeParameterValuesCommon.HasError)
            {
                // Only a failed entry outside the one tolerated index stops the assignment here.
                if (AbortAssignMotor(writeParameterValuesCommon, workerInput))
                {
                    report.Abort(Resource.ParameterizationAborted);
                    return report;
                }
            }

            // Values known to be on the device from this point on, keyed by parameter id; the
            // controller and monitoring steps take inputs from here instead of reading them again,
            // and only successful writes enter it.
            var alreadyKnownParameterValues = new Dictionary<ParameterId, IParameterValue>();
            UpdateAlreadyKnownParameterValues(alreadyKnownParameterValues, writeParameterValuesCommon);

            report.CurrentMainStep = Resource.InitializeControllerSettingsHeadline;
            report.CurrentSubStep = Resource.IdentifyingInputParameters;
            backgroundWorker.ReportProgress(0, report);

            // The controller step needs the calculation extension strategy for its flags; without
            // it the absence is reported and the report returned, so monitoring, encoder and
            // gearbox steps and the final success check never run.
            var functionStrategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IMotorCommissioningWithCalculationExtension>(workerInput.Device);
            if (functionStrategy == null)
            {
                ReportMissingFunctionStrategy(report);
                return report;
            }

            // Flags are chosen for the AssignMotor case, then ServoAsm is added when the selected
            // motor's data names an ASM motor type.
            var initializationFlags = functionStrategy.GetInitializationFlags(workerInput.Device, workerInput.Offset, ControllerInitializationUseCase.AssignMotor);
            initializationFlags = CheckIfSlvcControllerMustBeInitialized(initializationFlags, workerInput.RecentlySelectedMotor);

            var inputParameterListScc = workerInput.MotorCommissioningStrategy.GetInputParametersControllerSettingsInitialization(workerInput.Device, workerInput.Offset, initializationFlags);
            // Unlike the common step, unavailable controller inputs only mark the report;
            // monitoring, encoder and gearbox steps still run.
            if (inputParameterListScc.HasError)
            {
                ReportErrorsAfterGettingInputParameters(inputParameterListScc, report);
                report.UseCaseResult = UseCaseResult.WithErrors;
            }
            else
            {
                if (workerInput.IgnoreLoadMomentOfInertiaForSpeedController)
                {
                    // When the load moment of inertia is to be ignored, a zero value for index
                    // 10512 plus Offset, subindex 2 is put into the known values. It is passed to the
                    // calculation and not read from the device. It is skipped if the device lacks
                    // that parameter.
                    var indexParameter = workerInput.IndexParameterManager.GetIndexParameter(workerInput.Device, 10512 + workerInput.Offset, 2);
                    if (indexParameter != null)
                    {
                        alreadyKnownParameterValues.Add(indexParameter.Id, workerInput.IndexParameterManager.CreateParameterValue(indexParameter, 0, 0));
                    }
                }

                var abort = false;

                IList<IParameterValue> parameterValues;
                // Splits the requested inputs: ids already known go straight into parameterValues,
                // the rest are returned for reading; e.g. if the strategy asks for five ids and
                // two were written in the common step, only three are read.
                var requestedSccInputParameters = GetParametersToRead(alreadyKnownParameterValues, inputParameterListScc, out parameterValues);
                if (requestedSccInputParameters != null && 0 < requestedSccInputParameters.Count)
                {
                    report.CurrentSubStep = Resource.ReadingParameterValues;
                    backgroundWorker.ReportProgress(0, report);

                    // Reads the remaining inputs with the same verified-flag exceptions as the
                    // common step; on success they are appended to the known ones so the
                    // calculation sees the complete input list.
                    var readSccInputParameters = ReadParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, requestedSccInputParameters, AcceptRegardlessOfVerifiedFlag(workerInput.Device));
                    if (readSccInputParameters.HasError)
                    {
                        abort = true;
                    }
                    else
                    {
                        MergeValues(parameterValues, readSccInputParameters);
                    }
                }

                // A read failure skips the controller calculation and writing, but the monitoring
                // step still follows.
                if (abort)
                {
                    report.ReportRtfLine("\\par\\par\\b {0}\\b0", Resource.InitializationOfControllerSettingsAborted);
                    report.UseCaseResult = UseCaseResult.WithErrors;
                }
                else
                {
                    report.CurrentSubStep = Resource.Calculating;
                    backgroundWorker.ReportProgress(0, report);

                    // The calculation receives the merged parameterValues list, not just the
                    // values read in this step.
                    var resultParameterListScc = workerInput.MotorCommissioningStrategy.InitializeControllerSettings(workerInput.Device, workerInput.Offset, initializationFlags, parameterValues, workerInput.RecentlySelectedMotor);
                    if (resultParameterListScc.HasError)
                    {
                        report.UseCaseResult = UseCaseResult.WithErrors;
                        report.ReportRtfLine("\\par\\par\\b {0}\\b0", Resource.ErrorWhileCalculatingParameterValues);
                        ReportErrorTextFromStrategyMessage(report, resultParameterListScc.ErrorObject);
                        backgroundWorker.ReportProgress(0, report);
                    }
                    else
                    {
                        report.CurrentSubStep = Resource.WritingParameterValues;
                        backgroundWorker.ReportProgress(0, report);
                        var writeSccResults = WriteParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, resultParameterListScc.ResultObject);
                        if (writeSccResults.HasError)
                        {
                            report.UseCaseResult = UseCaseResult.WithErrors;
                        }
                        else
                        {
                            // Successful controller writes replace or add known values, so the
                            // monitoring step can use them without reading them.
                            UpdateAlreadyKnownParameterValues(alreadyKnownParameterValues, writeSccResults);
                        }
                    }
                }
            }

            // The monitoring step runs however the controller step ended and reuses whatever known
            // values it left.
            report.CurrentMainStep = Resource.InitializeMonitoringSettingsHeadline;
            report.CurrentSubStep = Resource.IdentifyingInputParameters;
            backgroundWorker.ReportProgress(0, report);

            var inputParameterListMonitoring = workerInput.MotorCommissioningStrategy.GetInputParametersMonitoringSettingsInitialization(workerInput.Device, workerInput.Offset);
            if (inputParameterListMonitoring.HasError)
            {
                ReportErrorsAfterGettingInputParameters(inputParameterListMonitoring, report);
                report.UseCaseResult = UseCaseResult.WithErrors;
            }
            else
            {
                var abort = false;

                // motor nominal current parameter value is needed to calculate i2 peak value as nominal current is not known then use 1.0 Apeak for avoiding error message in strategy
                var motorNominalCurrent = workerInput.IndexParameterManager.GetIndexParameter(workerInput.Device, 11272 + workerInput.Offset, 0);
                // The string "1" is parsed with the invariant culture; only a successful parse
                // adds the value, otherwise the nominal current is left to be read like any other
                // input.
                var nominalCurrentParseResult = workerInput.IndexParameterManager.Parse(motorNominalCurrent, "1", CultureInfo.InvariantCulture);
                if (nominalCurrentParseResult.Successful)
                {
                    alreadyKnownParameterValues.Add(motorNominalCurrent.Id, nominalCurrentParseResult.Value);
                }

                IList<IParameterValue> parameterValues;
                // Same split as in the controller step, now including values written by the
                // controller step.
                var requestedMonitoringInputParameters = GetParametersToRead(alreadyKnownParameterValues, inputParameterListMonitoring, out parameterValues);
                if (requestedMonitoringInputParameters != null && 0 < requestedMonitoringInputParameters.Count)
                {
                    report.CurrentSubStep = Resource.ReadingParameterValues;
                    backgroundWorker.ReportProgress(0, report);

                    // Here null is passed as the accepted-unverified list, so every unverified
                    // monitoring input counts as a read error and the monitoring calculation is
                    // skipped.
                    var readMonitoringInputParameters = ReadParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, requestedMonitoringInputParameters, null);
                    if (readMonitoringInputParameters.HasError)
                    {
                        abort = true;
                    }
                    else
                    {
                        MergeValues(parameterValues, readMonitoringInputParameters);
                    }
                }

                if (abort)
                {
                    report.ReportRtfLine("\\par\\par\\b {0}\\b0", Resource.InitializationOfMonitoringSettingsAborted);
                    report.UseCaseResult = UseCaseResult.WithErrors;
                }
                else
                {
                    report.CurrentSubStep = Resource.Calculating;
                    backgroundWorker.ReportProgress(0, report);

                    var resultParameterListMonitoring = workerInput.MotorCommissioningStrategy.InitializeMonitoringSettings(
                        workerInput.Device,
                        workerInput.Offset,
                        parameterValues,
                        workerInput.RecentlySelectedMotor,
                        workerInput.MonitoringUserInput);
                    if (resultParameterListMonitoring.HasError)
                    {
                        report.UseCaseResult = UseCaseResult.WithErrors;
                        object errorObject = resultParameterListMonitoring.ErrorObject;
                        // Backslashes in the error text are doubled so the RTF report shows them
                        // as literal characters instead of starting control words.
                        var errorText = errorObject.ToString().Replace("\\", "\\\\");
                        report.ReportRtfLine("\\par\\par\\b {0}\\b0", Resource.ErrorWhileCalculatingParameterValues);
                        report.ReportRtfLine("\\par\\tab\\b {0}\\b0", errorText);
                        backgroundWorker.ReportProgress(0, report);
                    }
                    else
                    {
                        report.CurrentSubStep = Resource.WritingParameterValues;
                        backgroundWorker.ReportProgress(0, report);
                        var writeMonitoringResults = WriteParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, resultParameterListMonitoring.ResultObject);
                        if (writeMonitoringResults.HasError)
                        {
                            report.UseCaseResult = UseCaseResult.WithErrors;
                        }
                    }
                }
            }

            // Encoder settings are written only when both an encoder description and an encoder
            // commissioning strategy are given; the feedback configuration passed carries the
            // default role and null for its other two values.
            if (workerInput.EncoderDescription != null && workerInput.EncoderCommissioningStrategy != null)
            {
                report.CurrentMainStep = EdsResources.InitializingEncoderSettings;
                report.CurrentSubStep = Resource.Calculating;
                backgroundWorker.ReportProgress(0, report);
                var resultParameterListFeedback = workerInput.EncoderCommissioningStrategy.GetFeedbackParameterization(workerInput.Device, workerInput.Offset, null, workerInput.EncoderDescription, new FeedbackConfigurationDataI900(default(FeedbackConfigurationDataI900.FeedbackRole), null, null));
                if (resultParameterListFeedback.HasError)
                {
                    report.UseCaseResult = UseCaseResult.WithErrors;
                    var errorText = resultParameterListFeedback.ErrorObject.ToString().Replace("\\", "\\\\");
                    report.ReportRtfLine("\\par\\par\\b {0}\\b0", Resource.ErrorWhileCalculatingParameterValues);
                    report.ReportRtfLine("\\par\\tab\\b {0}\\b0", errorText);
                    backgroundWorker.ReportProgress(0, report);
                }
                else
                {
                    report.CurrentSubStep = Resource.WritingParameterValues;
                    backgroundWorker.ReportProgress(0, report);
                    if (WriteParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, resultParameterListFeedback.ResultObject).HasError)
                    {
                        report.UseCaseResult = UseCaseResult.WithErrors;
                    }
                }
            }

            // The gearbox ratio is written only for a gearbox with both numerator and denominator
            // set; the step is skipped silently when either parameter below is not found on the
            // device.
            if ((null != workerInput.Gearbox) && workerInput.Gearbox.RatioNumerator.HasValue)
            {
                if (workerInput.Gearbox.RatioDenominator.HasValue)
                {
                    try
                    {
                        // Index 20490 with subindexes 33 and 34 is looked up without adding
                        // Offset, unlike the other indexes in this method.
                        var indexParameterGearRatioNumerator = workerInput.IndexParameterManager.GetIndexParameter(workerInput.Device, 20490, 33);
                        var indexParameterGearRatioDenominator = workerInput.IndexParameterManager.GetIndexParameter(workerInput.Device, 20490, 34);

                        if ((indexParameterGearRatioNumerator != null) && (indexParameterGearRatioDenominator != null))
                        {
                            report.CurrentMainStep = EdsResources.InitializingGearboxSettings;
                            report.CurrentSubStep = Resource.Calculating;
                            backgroundWorker.ReportProgress(0, report);

                            var resultParameterListRatio = new Dictionary<ParameterId, IResult<object, IParameterValue>>();

                            // Convert.ToUInt32 throws for values outside the uint range, such as a
                            // negative ratio, and the catch below turns that into WithErrors.
                            var rationumerator = Convert.ToUInt32(workerInput.Gearbox.RatioNumerator.Value);
                            var parameterValueRatioNumerator = workerInput.IndexParameterManager.CreateParameterValue(
                                indexParameterGearRatioNumerator,
                                null,
                                rationumerator);
                            // The raw uint goes in as the context object because
                            // WriteParameterValues skips and flags any entry whose ContextObject
                            // is null; the entry is built with no error object.
                            resultParameterListRatio.Add(indexParameterGearRatioNumerator.Id, new Result<object, IParameterValue>(rationumerator, parameterValueRatioNumerator, null));

                            var ratioDenominator = Convert.ToUInt32(workerInput.Gearbox.RatioDenominator.Value);
                            var parameterValueRatioDenominator = workerInput.IndexParameterManager.CreateParameterValue(
                                indexParameterGearRatioDenominator,
                                null,
                                ratioDenominator);
                            resultParameterListRatio.Add(indexParameterGearRatioDenominator.Id, new Result<object, IParameterValue>(ratioDenominator, parameterValueRatioDenominator, null));

                            report.CurrentSubStep = Resource.WritingParameterValues;
                            backgroundWorker.ReportProgress(0, report);
                            if (WriteParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, resultParameterListRatio).HasError)
                            {
                                report.UseCaseResult = UseCaseResult.WithErrors;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception in the gearbox step, from the lookups, conversions or
                        // writing, only downgrades the result.
                        report.UseCaseResult = UseCaseResult.WithErrors;
                    }
                }
            }

            // Only a run in which no step set another result counts as successful; an earlier
            // result such as WithErrors keeps its value and gets the plain finished line.
            if (UseCaseResult.Undefined == report.UseCaseResult)
            {
                report.UseCaseResult = UseCaseResult.Success;

                report.ReportRtfLine("\\par\\par {0}", Resource.ParameterizationFinishedSuccessfully);
            }
            else
            {
                report.ReportRtfLine("\\par\\par {0}", Resource.ParameterizationFinished);
            }

            return report;
        }

        /// <summary>
        /// Writes fixed text about the absent extension strategy plus the finished line;
        /// UseCaseResult is left unchanged.
        /// </summary>
        private static void ReportMissingFunctionStrategy(WorkerReport report)
        {
            report.ReportRtfLine("\\par\\par \\b {0}\\b0\\par", "Implementation is incomplete: motor commissioning extension strategy is missing.");
            report.ReportRtfLine("\\b {0}\\b0\\par", "Parameterization could not be succeeded completely.");
            report.ReportRtfLine("\\par {0}", Resource.ParameterizationFinished);
        }

        /// <summary>
        /// Decides whether failed writes of the common motor parameters stop the assignment. It
        /// returns true as soon as one failed entry keyed by an IndexId has an index other than
        /// 24691 plus Offset; failures at that index, and failures under non-IndexId keys, are
        /// tolerated. E.g. with Offset 0 a failure only at index 24691 returns false, while one
        /// more failure at any other index returns true. Entries that WriteParameterValues skipped
        /// are not in ResultObject and never count.
        /// </summary>
        private static bool AbortAssignMotor(IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> writeParameterValuesCommon, WorkerInput workerInput)
        {
            var abort = false;
            foreach (var pv in writeParameterValuesCommon.ResultObject)
            {
                if (pv.Value.HasError)
                {
                    var indexId = pv.Key as IndexId;
                    // remove these from caused errors
                    if (null != indexId)
                    {
                        if ((24691 + workerInput.Offset) != indexId.Index)
                        {
                            abort = true;
                        }
                    }
                }
            }

            return abort;
        }

        /// <summary>
        /// Appends every read value to inputValues in read order; callers merge only when the read
        /// had no error, so the list then holds the full input set.
        /// </summary>
        private static void MergeValues(ICollection<IParameterValue> inputValues, IResult<IList<IParameterValue>> parametersRead)
        {
            foreach (var parameterValue in parametersRead.ResultObject)
            {
                inputValues.Add(parameterValue);
            }
        }

        /// <summary>
        /// Returns the requested parameters that still must be read and, through inputValues, the
        /// known values for the other requested ids. The returned dictionary is never null; it is
        /// empty when every requested id is already known, and callers then skip reading.
        /// </summary>
        private static IDictionary<ParameterId, IParameter> GetParametersToRead(IDictionary<ParameterId, IParameterValue> alreadyKnownParameterValues, IResult<IDictionary<ParameterId, IParameter>> requestedInputParameters, out IList<IParameterValue> inputValues)
        {
            var parametersToRead = new Dictionary<ParameterId, IParameter>();
            inputValues = new List<IParameterValue>();
            foreach (var requestedId in requestedInputParameters.ResultObject.Keys)
            {
                if (alreadyKnownParameterValues.ContainsKey(requestedId))
                {
                    inputValues.Add(alreadyKnownParameterValues[requestedId]);
                }
                else
                {
                    parametersToRead.Add(requestedId, requestedInputParameters.ResultObject[requestedId]);
                }
            }

            return parametersToRead;
        }

        /// <summary>
        /// Copies each successful entry of a write result into the known values, replacing any
        /// earlier value for the same id. Failed entries are left out, so an id whose write failed
        /// keeps its earlier known value, or is read from the device when a later step needs it and
        /// none exists.
        /// </summary>
        private static void UpdateAlreadyKnownParameterValues(IDictionary<ParameterId, IParameterValue> alreadyKnownParameterValues, IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> recentWriteResult)
        {
            foreach (var calcResultPair in recentWriteResult.ResultObject)
            {
                if (!calcResultPair.Value.HasError)
                {
                    if (alreadyKnownParameterValues.ContainsKey(calcResultPair.Key))
                    {
                        alreadyKnownParameterValues.Remove(calcResultPair.Key);
                    }

                    alreadyKnownParameterValues.Add(calcResultPair.Key, calcResultPair.Value.ResultObject);
                }
            }
        }

        /// <summary>
        /// Runs one strategy cycle for estimating motor parameters: any failure before writing
        /// aborts, while write failures only mark WithErrors. Unverified inputs are never accepted
        /// here because null is passed as the accepted list.
        /// </summary>
        private static WorkerReport EstimateMotorParameters(System.ComponentModel.BackgroundWorker backgroundWorker, WorkerInput workerInput)
        {
            WorkerReport report = CreateNewWorkerReport(workerInput);

            report.CurrentMainStep = Resource.EstimateAndDeriveMotorParametersHeadline;
            report.CurrentSubStep = Resource.IdentifyingInputParameters;
            backgroundWorker.ReportProgress(0, report);

            // Unavailable inputs are listed and the run aborted before anything is read.
            var inputParameterList = workerInput.MotorCommissioningStrategy.GetInputParametersMotorParameterEstimation(workerInput.Device, workerInput.Offset);
            if (inputParameterList.HasError)
            {
                ReportErrorsAfterGettingInputParameters(inputParameterList, report);
                report.Abort(Resource.ParameterizationAborted);
                return report;
            }

            report.CurrentSubStep = Resource.ReadingParameterValues;
            backgroundWorker.ReportProgress(0, report);
            var readParameterValuesRawMotorData = ReadParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, inputParameterList.ResultObject, null);
            if (readParameterValuesRawMotorData.HasError)
            {
                report.Abort(Resource.ParameterizationAborted);
                return report;
            }

            report.CurrentSubStep = Resource.Calculating;
            backgroundWorker.ReportProgress(0, report);
            // The strategy gets the read values first and the selected motor second, the reverse
            // of the common parameterization call.
            var resultParameterList = workerInput.MotorCommissioningStrategy.EstimateMotorParameters(workerInput.Device, workerInput.Offset, readParameterValuesRawMotorData.ResultObject, workerInput.RecentlySelectedMotor);
            if (resultParameterList.HasError)
            {
                report.ReportRtfLine("\\par\\par\\b {0}\\b0", Resource.ErrorWhileCalculatingParameterValues);
                ReportErrorTextFromStrategyMessage(report, resultParameterList.ErrorObject);
                report.Abort(Resource.ParameterizationAborted);
                return report;
            }

            report.CurrentSubStep = Resource.WritingParameterValues;
            backgroundWorker.ReportProgress(0, report);
            if (WriteParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, resultParameterList.ResultObject).HasError)
            {
                report.UseCaseResult = UseCaseResult.WithErrors;
            }

            if (UseCaseResult.Undefined == report.UseCaseResult)
            {
                report.UseCaseResult = UseCaseResult.Success;

                report.ReportRtfLine("\\par\\par {0}", Resource.ParameterizationFinishedSuccessfully);
            }
            else
            {
                report.ReportRtfLine("\\par\\par {0}", Resource.ParameterizationFinished);
            }

            return report;
        }

        /// <summary>
        /// Same cycle for the controller settings alone, with flags for
        /// InitializeControllerSettingsOnly plus the ServoAsm check. It needs the calculation
        /// extension strategy and returns after reporting its absence, and unverified inputs pass
        /// only when listed by AcceptRegardlessOfVerifiedFlag.
        /// </summary>
        private static WorkerReport InitializeControllerSettings(System.ComponentModel.BackgroundWorker backgroundWorker, WorkerInput workerInput)
        {
            WorkerReport report = CreateNewWorkerReport(workerInput);

            report.CurrentMainStep = Resource.InitializeControllerSettingsHeadline;
            report.CurrentSubStep = Resource.IdentifyingInputParameters;
            backgroundWorker.ReportProgress(0, report);

            var functionStrategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IMotorCommissioningWithCalculationExtension>(workerInput.Device);
            if(functionStrategy == null)
            {
                ReportMissingFunctionStrategy(report);
                return report;
            }

            var initializationFlags = functionStrategy.GetInitializationFlags(workerInput.Device, workerInput.Offset, ControllerInitializationUseCase.InitializeControllerSettingsOnly);
            // The motor type check may add ServoAsm before the strategy names its inputs, so the
            // input list can depend on the selected motor.
            initializationFlags = CheckIfSlvcControllerMustBeInitialized(initializationFlags, workerInput.RecentlySelectedMotor);
            var inputParameterList = workerInput.MotorCommissioningStrategy.GetInputParametersControllerSettingsInitialization(workerInput.Device, workerInput.Offset, initializationFlags);
            if (inputParameterList.HasError)
            {
                ReportErrorsAfterGettingInputParameters(inputParameterList, report);
                report.Abort(Resource.ParameterizationAborted);
                return report;
            }

            report.CurrentSubStep = Resource.ReadingParameterValues;
            backgroundWorker.ReportProgress(0, report);
            var readParameterValuesRawMotorData = ReadParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, inputParameterList.ResultObject, AcceptRegardlessOfVerifiedFlag(workerInput.Device));
            if (readParameterValuesRawMotorData.HasError)
            {
                report.Abort(Resource.ParameterizationAborted);
                return report;
            }

            report.CurrentSubStep = Resource.Calculating;
            backgroundWorker.ReportProgress(0, report);
            var resultParameterList = workerInput.MotorCommissioningStrategy.InitializeControllerSettings(workerInput.Device, workerInput.Offset, initializationFlags, readParameterValuesRawMotorData.ResultObject, workerInput.RecentlySelectedMotor);
            if (resultParameterList.HasError)
            {
                report.ReportRtfLine("\\par\\par\\b {0}\\b0", Resource.ErrorWhileCalculatingParameterValues);
                ReportErrorTextFromStrategyMessage(report, resultParameterList.ErrorObject);
                report.Abort(Resource.ParameterizationAborted);
                return report;
            }

            report.CurrentSubStep = Resource.WritingParameterValues;
            backgroundWorker.ReportProgress(0, report);
            if (WriteParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, resultParameterList.ResultObject).HasError)
            {
                report.UseCaseResult = UseCaseResult.WithErrors;
            }

            if (UseCaseResult.Undefined == report.UseCaseResult)
            {
                report.UseCaseResult = UseCaseResult.Success;

                report.ReportRtfLine("\\par\\par {0}", Resource.ParameterizationFinishedSuccessfully);
            }
            else
            {
                report.ReportRtfLine("\\par\\par {0}", Resource.ParameterizationFinished);
            }

            return report;
        }

        /// <summary>
        /// Controller cycle limited to the speed controller: the flags are fixed to
        /// SpeedController, so neither the function strategy nor the motor type check is involved,
        /// and unverified inputs are never accepted.
        /// </summary>
        private static WorkerReport InitializeSpeedController(System.ComponentModel.BackgroundWorker backgroundWorker, WorkerInput workerInput)
        {
            WorkerReport report = CreateNewWorkerReport(workerInput);

            report.CurrentMainStep = Resource.InitializeSpeedControllerSettingsHeadline;
            report.CurrentSubStep = Resource.IdentifyingInputParameters;
            backgroundWorker.ReportProgress(0, report);

            var inputParameterList = workerInput.MotorCommissioningStrategy.GetInputParametersControllerSettingsInitialization(workerInput.Device, workerInput.Offset, InitializationFlags.SpeedController);
            if (inputParameterList.HasError)
            {
                ReportErrorsAfterGettingInputParameters(inputParameterList, report);
                report.Abort(Resource.ParameterizationAborted);
                return report;
            }

            report.CurrentSubStep = Resource.ReadingParameterValues;
            backgroundWorker.ReportProgress(0, report);
            var readParameterValuesRawMotorData = ReadParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, inputParameterList.ResultObject, null);
            if (readParameterValuesRawMotorData.HasError)
            {
                report.Abort(Resource.ParameterizationAborted);
                return report;
            }

            report.CurrentSubStep = Resource.Calculating;
            backgroundWorker.ReportProgress(0, report);
            var resultParameterList = workerInput.MotorCommissioningStrategy.InitializeControllerSettings(workerInput.Device, workerInput.Offset, InitializationFlags.SpeedController, readParameterValuesRawMotorData.ResultObject, workerInput.RecentlySelectedMotor);
            if (resultParameterList.HasError)
            {
                report.ReportRtfLine("\\par\\par\\b {0}\\b0", Resource.ErrorWhileCalculatingParameterValues);
                ReportErrorTextFromStrategyMessage(report, resultParameterList.ErrorObject);
                report.Abort(Resource.ParameterizationAborted);
                return report;
            }

            report.CurrentSubStep = Resource.WritingParameterValues;
            backgroundWorker.ReportProgress(0, report);
            if (WriteParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, resultParameterList.ResultObject).HasError)
            {
                report.UseCaseResult = UseCaseResult.WithErrors;
            }

            if (UseCaseResult.Undefined == report.UseCaseResult)
            {
                report.UseCaseResult = UseCaseResult.Success;

                report.ReportRtfLine("\\par\\par {0}", Resource.ParameterizationFinishedSuccessfully);
            }
            else
            {
                report.ReportRtfLine("\\par\\par {0}", Resource.ParameterizationFinished);
            }

            return report;
        }

        /// <summary>
        /// Monitoring cycle without the preset nominal current used in AssignMotor, so every input
        /// the strategy names is read from the device and must be verified.
        /// </summary>
        private static WorkerReport InitializeMonitoringSettings(System.ComponentModel.BackgroundWorker backgroundWorker, WorkerInput workerInput)
        {
            WorkerReport report = CreateNewWorkerReport(workerInput);

            report.CurrentMainStep = Resource.InitializeMonitoringSettingsHeadline;
            report.CurrentSubStep = Resource.IdentifyingInputParameters;
            backgroundWorker.ReportProgress(0, report);

            var inputParameterList = workerInput.MotorCommissioningStrategy.GetInputParametersMonitoringSettingsInitialization(workerInput.Device, workerInput.Offset);
            if (inputParameterList.HasError)
            {
                ReportErrorsAfterGettingInputParameters(inputParameterList, report);
                report.Abort(Resource.ParameterizationAborted);
                return report;
            }

            report.CurrentSubStep = Resource.ReadingParameterValues;
            backgroundWorker.ReportProgress(0, report);
            var readParameterValuesRawMotorData = ReadParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, inputParameterList.ResultObject, null);
            if (readParameterValuesRawMotorData.HasError)
            {
                report.Abort(Resource.ParameterizationAborted);
                return report;
            }

            report.CurrentSubStep = Resource.Calculating;
            backgroundWorker.ReportProgress(0, report);
            var resultParameterList =
                workerInput.MotorCommissioningStrategy.InitializeMonitoringSettings(
                    workerInput.Device,
                    workerInput.Offset,
                    readParameterValuesRawMotorData.ResultObject,
                    workerInput.RecentlySelectedMotor,
                    workerInput.MonitoringUserInput);
            if (resultParameterList.HasError)
            {
                object errorObject = resultParameterList.ErrorObject;
                // Unlike ReportErrorTextFromStrategyMessage, the whole error text becomes one bold
                // line; only backslashes are escaped.
                var errorText = errorObject.ToString().Replace("\\", "\\\\");
                report.ReportRtfLine("\\par\\par\\b {0}\\b0", Resource.ErrorWhileCalculatingParameterValues);
                report.ReportRtfLine("\\par\\tab\\b {0}\\b0", errorText);
                report.Abort(Resource.ParameterizationAborted);
                return report;
            }

            report.CurrentSubStep = Resource.WritingParameterValues;
            backgroundWorker.ReportProgress(0, report);
            if (WriteParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, resultParameterList.ResultObject).HasError)
            {
                report.UseCaseResult = UseCaseResult.WithErrors;
            }

            if (UseCaseResult.Undefined == report.UseCaseResult)
            {
                report.UseCaseResult = UseCaseResult.Success;

                report.ReportRtfLine("\\par\\par {0}", Resource.ParameterizationFinishedSuccessfully);
            }
            else
            {
                report.ReportRtfLine("\\par\\par {0}", Resource.ParameterizationFinished);
            }

            return report;
        }

        /// <summary>
        /// Reads each input parameter through the parameter manager and returns the accepted values
        /// in ResultObject, with an error text when any read failed or any value was not verified
        /// and not listed in acceptRegardlessOfVerifiedFlag. Every parameter is attempted even
        /// after a failure, and each outcome goes into the report. An empty input dictionary reads
        /// nothing, sends no progress and returns without error.
        /// </summary>
        private static IResult<IList<IParameterValue>> ReadParameterValues(System.ComponentModel.BackgroundWorker backgroundWorker, WorkerReport workerReport, IIndexParameterManager parameterManager, IDictionary<ParameterId, IParameter> inputParameterList, IList<ParameterId> acceptRegardlessOfVerifiedFlag)
        {
            var result = new List<IParameterValue>();
            var errors = new List<IParameter>();
            var valuesNotVerified = new List<IParameterValue>();
            if (0 < inputParameterList.Count)
            {
                // Progress step per parameter in percent, truncated: 3 parameters give 33 each and
                // end at 99, 17 give 5 and end at 85, and more than 100 give 0, so the bar does
                // not move.
                var increment = Convert.ToInt32(Math.Truncate(100d / inputParameterList.Count));
                var currentPos = 0;
                backgroundWorker.ReportProgress(currentPos, workerReport);
                var communicationService = SystemManager.GetService<ICommunication>();
                // Data change is suspended for the whole loop and resumed in the finally block,
                // also when a read throws.
                communicationService.SuspendDataChange();
                try
                {
                    foreach (var inputParameterPair in inputParameterList)
                    {
                        var parameterResult = parameterManager.Read(inputParameterPair.Value);
                        if (parameterResult.HasError)
                        {
                            errors.Add(inputParameterPair.Value);
                            // A failed read reports the id and display name, then the read error;
                            // the parameter is counted in errors and left out of the result.
                            workerReport.ReportRtfLine("\\par\\tab\\b {0}\\tab {1}\\tab\\b0", inputParameterPair.Key, inputParameterPair.Value.DisplayName);
                            workerReport.ReportRtfLine("\\par\\tab\\b\\tab {0}\\tab {1}\\b0", Resource.ErrorWhileReadingParameter, parameterResult.Error);
                        }
                        else
                        {
                            // A value is accepted when the device marks it verified or its id is
                            // in the exception list; a null list accepts only verified values.
                            if (parameterResult.ParameterValue.IsVerified || ((null != acceptRegardlessOfVerifiedFlag) && acceptRegardlessOfVerifiedFlag.Contains(inputParameterPair.Key)))
                            {
                                result.Add(parameterResult.ParameterValue);
                                workerReport.ReportParameterWithValue(inputParameterPair.Value, parameterResult.ParameterValue);
                            }
                            else
                            {
                                // Values not verified are still shown with their value, followed
                                // by an error note, but they are left out of the result and
                                // counted as errors.
                                valuesNotVerified.Add(parameterResult.ParameterValue);
                                workerReport.ReportParameterWithValue(inputParameterPair.Value, parameterResult.ParameterValue);
                                workerReport.ReportRtfLine("\\par\\tab\\b\\tab {0}\\tab {1}\\b0", Resource.ErrorWhileReadingParameter, Resource.ValueIsNotInitialized);
                            }
                        }

                        currentPos += increment;
                        backgroundWorker.ReportProgress(currentPos, workerReport);
                    }
                }
                finally
                {
                    communicationService.ResumeDataChange(false);
                }
            }

            // The count adds failed reads and unverified values, e.g. one failed read and two
            // unverified values give "3 errors"; ResultObject still holds the accepted values.
            if (0 < errors.Count + valuesNotVerified.Count)
            {
                return new Result<IList<IParameterValue>>(result, Convert.ToString(errors.Count + valuesNotVerified.Count) + " errors");
            }

            return new Result<IList<IParameterValue>>(result, null);
        }

        /// <summary>
        /// Writes each calculated value to the device and returns a dictionary of outcomes keyed by
        /// parameter id, with an error text when any entry failed. Each entry's ContextObject is
        /// the value as calculated and its ResultObject the parameter value to write; entries with
        /// an error or an invalid value are reported but not written. Successful entries keep their
        /// input result, while failed writes get a new result with an error text, so
        /// UpdateAlreadyKnownParameterValues can tell them apart.
        /// </summary>
        private static IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> WriteParameterValues(System.ComponentModel.BackgroundWorker backgroundWorker, WorkerReport workerReport, IIndexParameterManager parameterManager, System.Collections.Generic.ICollection<KeyValuePair<ParameterId, IResult<object, IParameterValue>>> parameterValueList)
        {
            var result = new Dictionary<ParameterId, IResult<object, IParameterValue>>();
            // A null or empty list counts as an error and returns an empty dictionary, which most
            // callers turn into WithErrors.
            if (parameterValueList == null)
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(result, "Parameter value list is null.");
            }

            if (parameterValueList.Count == 0)
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(result, "Parameter value list is empty.");
            }

            var errorParameterValue = false;
            // Same truncated percentage step as in ReadParameterValues; it is added before the
            // skip checks, so skipped entries still move the position although no progress is sent
            // for them.
            var increment = Convert.ToInt32(Math.Truncate(100d / parameterValueList.Count));
            var currentPos = 0;
            backgroundWorker.ReportProgress(currentPos, workerReport);
            var communicationService = SystemManager.GetService<ICommunication>();
            communicationService.SuspendDataChange();
            try
            {
                foreach (var parameterValuePair in parameterValueList)
                {
                    currentPos += increment;
                    // Entries with no result or no ContextObject set the error flag but are
                    // otherwise skipped: not written, not reported and not in the returned
                    // dictionary.
                    if (null == parameterValuePair.Value?.ContextObject)
                    {
                        errorParameterValue = true;
                        continue;
                    }

                    // A key seen earlier in the same list is replaced, so the last entry for an id
                    // decides its outcome.
                    if (result.ContainsKey(parameterValuePair.Key))
                    {
                        result.Remove(parameterValuePair.Key);
                    }

                    IParameter parameter = null;
                    if (null != parameterValuePair.Value.ResultObject)
                    {
                        parameter = parameterValuePair.Value.ResultObject.Parameter;
                    }

                    var displayName = string.Empty;
                    if (null != parameter)
                    {
                        displayName = parameter.DisplayName;
                    }

                    var valueText = string.Empty;
                    // The report shows the calculated string when ContextObject is one, replaced
                    // by the parameter value's own ValueText whenever that value is not null; e.g.
                    // a context "2.14" with a parsed value shows the parameter's formatted text.
                    if (parameterValuePair.Value.ContextObject is string valueString)
                    {
                        valueText = valueString;
                    }

                    if (null != parameterValuePair.Value.ResultObject?.Value)
                    {
                        valueText = parameterValuePair.Value.ResultObject.ValueText;
                    }

                    var unit = string.Empty;
                    if ((null != parameter) && !string.IsNullOrEmpty(parameter.Unit))
                    {
                        // Units are escaped by GetEscapedUnicode before they go into an RTF line.
                        unit = WizardFunctionLibrary.GetEscapedUnicode(parameter.Unit);
                    }

                    // An entry is not written when it carries an error, has no parameter value, or
                    // its value is not valid.
                    if (parameterValuePair.Value.HasError || (parameterValuePair.Value.ResultObject == null) || !parameterValuePair.Value.ResultObject.IsValid)
                    {
                        // Entries whose creation failed because of an invalid parameter definition
                        // are dropped silently: no report line, no error flag and no entry in the
                        // result.
                        if ((parameterValuePair.Value.ErrorObject is ParameterValueCreationError pvce) && (pvce.Reason == ParameterValueCreationFailedReason.InvalidParameterDefinition))
                        {
                            continue;
                        }

                        errorParameterValue = true;
                        result.Add(parameterValuePair.Key, parameterValuePair.Value);
                        workerReport.ReportRtfLine("\\par\\tab\\b {0}\\tab {1}\\tab {2}\\tab {3}\\b0", parameterValuePair.Key.IdString, displayName, valueText, unit);
                        workerReport.ReportRtfLine("\\par\\tab\\tab\\b {0}\\tab {1}\\b0", Resource.InvalidParameterValue, parameterValuePair.Value.ErrorObject);
                    }
                    else
                    {
                        // A linear value option on the parameter together with an IParameterValue
                        // as context marks a value checked against limits; this pair drives the
                        // bold line and the correction notes below.
                        var linearValue = parameterValuePair.Value.ResultObject.Parameter.Option as ILinearValue;
                        var checkedValue = parameterValuePair.Value.ContextObject as IParameterValue;

                        var resultWrite = parameterManager.Write(parameterValuePair.Value.ResultObject);

                        if (resultWrite.HasError)
                        {
                            errorParameterValue = true;
                            // The failed write keeps the calculated context and value but gets an
                            // error text, which makes its HasError true in the returned
                            // dictionary.
                            result.Add(parameterValuePair.Key, new Result<object, IParameterValue>(parameterValuePair.Value.ContextObject, parameterValuePair.Value.ResultObject, "Writing value to device failed"));
                            workerReport.ReportRtfLine("\\par\\tab\\b {0}\\tab {1}\\tab {2}\\tab {3}\\b0", parameterValuePair.Key.IdString, displayName, valueText, unit);
                            workerReport.ReportRtfLine("\\par\\tab\\b\\tab {0}\\tab {1}\\b0", Resource.ErrorWhileWritingParameter, resultWrite.Error);
                        }
                        else
                        {
                            result.Add(parameterValuePair.Key, parameterValuePair.Value);
                            // Successful writes of a checked linear value are printed bold to flag
                            // the correction note that follows.
                            if ((null != linearValue) && (null != checkedValue))
                            {
                                workerReport.ReportRtfLine("\\par\\tab\\b {0}\\tab {1}\\tab {2}\\tab {3}\\b0", parameterValuePair.Key.IdString, displayName, valueText, unit);
                            }
                            else
                            {
                                workerReport.ReportRtfLine("\\par\\tab {0}\\tab {1}\\tab {2}\\tab {3}", parameterValuePair.Key.IdString, displayName, valueText, unit);
                            }
                        }

                        // The notes and the ParameterValuesCorrected flag depend only on the
                        // checked value and the linear option, so they also follow a failed write;
                        // they show the checked value with the low and high limits, then the value
                        // written, with units when the parameter has one.
                        if ((null != checkedValue) && (null != linearValue))
                        {
                            workerReport.ParameterValuesCorrected = true;
                            if (string.IsNullOrEmpty(checkedValue.Parameter.Unit))
                            {
                                workerReport.ReportRtfLine("\\par\\tab\\tab\\b {0}\\b0", string.Format(Resource.ParameterCorrectionNote1, checkedValue.ValueText, linearValue.LowLimit.ValueText, linearValue.HighLimit.ValueText));
                                workerReport.ReportRtfLine("\\par\\tab\\tab\\b {0}\\b0", string.Format(Resource.ParameterCorrectionNote2, parameterValuePair.Value.ResultObject.ValueText));
                            }
                            else
                            {
                                workerReport.ReportRtfLine("\\par\\tab\\tab\\b {0}\\b0", string.Format(Resource.ParameterCorrectionWithUnitNote1, checkedValue.ValueText, WizardFunctionLibrary.GetEscapedUnicode(checkedValue.Parameter.Unit), linearValue.LowLimit.ValueText, linearValue.HighLimit.ValueText, WizardFunctionLibrary.GetEscapedUnicode(checkedValue.Parameter.Unit)));
                                workerReport.ReportRtfLine("\\par\\tab\\tab\\b {0}\\b0", string.Format(Resource.ParameterCorrectionWithUnitNote2, parameterValuePair.Value.ResultObject.ValueText, WizardFunctionLibrary.GetEscapedUnicode(checkedValue.Parameter.Unit)));
                            }
                        }
                    }

                    backgroundWorker.ReportProgress(currentPos, workerReport);
                }
            }
            finally
            {
                // Data change is resumed even when a write or report call throws.
                communicationService.ResumeDataChange(false);
            }

            // One flag covers skipped, invalid and failed entries, and the dictionary of outcomes
            // is returned in both cases.
            if (errorParameterValue)
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(result, "At least one parameter value could not be set successfully.");
            }

            return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(result, null);
        }

        /// <summary>
        /// Lists, under the heading that they are not available, only those requested ids whose
        /// parameter is null.
        /// </summary>
        private static void ReportErrorsAfterGettingInputParameters(IResult<IDictionary<ParameterId, IParameter>> inputParameters, WorkerReport report)
        {
            report.ReportRtfLine("\\par \\b {0}\\b0\\par", Resource.TheFollowingParametersAreNotAvailable);
            foreach (var parameter in inputParameters.ResultObject)
            {
                if (parameter.Value == null)
                {
                    report.ReportRtfLine("\\par\\tab\\b {0}\\b0", parameter.Key.IdString);
                }
            }
        }

        private static WorkerReport CreateNewWorkerReport(WorkerInput workerInput)
        {
            // The Lxd description of the device comes from the ILxdDescriptionManager service and
            // goes into the report together with the strategy, the selected motor and the device
            // name.
            var lxd = SystemManager.GetService<ILxdDescriptionManager>().GetLxd(workerInput.Device);
            return new WorkerReport(workerInput.MotorCommissioningStrategy, workerInput.RecentlySelectedMotor, lxd, workerInput.Device.DisplayName);
        }

        /// <summary>
        /// Splits a strategy error message at newline characters into report lines: empty rows
        /// become an empty tabbed paragraph, others a bold tabbed line with backslashes doubled for
        /// RTF. E.g. "A\n\nB" gives a line for A, an empty line and a line for B.
        /// </summary>
        private static void ReportErrorTextFromStrategyMessage(WorkerReport report, object errorObject)
        {
            var rows = errorObject.ToString().Split('\n');
            foreach (var textRow in rows)
            {
                if (string.IsNullOrEmpty(textRow))
                {
                    report.ReportRtfLine("\\par\\tab", "");
                }
                else
                {
                    var errorText = textRow.Replace("\\", "\\\\");
                    report.ReportRtfLine("\\par\\tab\\b {0}\\b0", errorText);
                }
            }
        }

        /// <summary>
        /// Default characteristic strings in subindex order: entry n goes to subindex n of index
        /// 10567 plus offset, parsed per parameter data type by AddObjectValueStringToResultList.
        /// </summary>
        private static readonly IList<string> inverterCharacteristic = new List<string>() { "0.00", "0.63", "0.75", "0.84", "0.86", "0.92", "1.07", "1.12", "1.43", "1.59", "1.77", "1.82", "1.92", "2.05", "2.14", "2.14", "2.14" };

        /// <summary>
        /// Builds the offline default characteristic. Each entry's outcome, including not-found and
        /// parse errors, goes into the dictionary, and the returned result has no error object, so
        /// problems surface only when WriteParameterValues reports the entries; an exception stops
        /// the loop and returns the entries built so far.
        /// </summary>
        private static IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> GetDefaultInverterCharacteristicOffline(IDevice device, int parameterOffset, IParameterManager parameterManager)
        {
            var result = new Dictionary<ParameterId, IResult<object, IParameterValue>>();

            try
            {
                for (var index = 1; index <= 17; index++)
                {
                    // The bound check keeps a shorter table from indexing past its end; with 17
                    // entries every subindex from 1 to 17 gets a value, e.g. subindex 3 gets the
                    // third string.
                    if (index <= inverterCharacteristic.Count)
                    {
                        AddObjectValueStringToResultList(device, parameterOffset, parameterManager, 10567, index, inverterCharacteristic[index - 1], result);
                    }
                }
            }
            catch
            {
            }

            return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(result, null);
        }

        /// <summary>
        /// Prepares only the string "1" for index 10274 plus offset, subindex 22; an exception
        /// returns an empty dictionary without error.
        /// </summary>
        private static IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> GetDefaultInverterCharacteristicOnline(IDevice device, int parameterOffset, IParameterManager parameterManager)
        {
            var result = new Dictionary<ParameterId, IResult<object, IParameterValue>>();

            try
            {
                AddObjectValueStringToResultList(device, parameterOffset, parameterManager, 10274, 22, "1", result);
            }
            catch
            {
            }

            return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(result, null);
        }

        /// <summary>
        /// Turns a value string into a result entry keyed by IndexId(offset + index, subIndex). The
        /// string is normalized for hex and decimal forms, parsed with
        /// DorsaVo.LXD.NUMERICFORMATPROVIDER, and stored as context together with the parsed value,
        /// or with an error text when the parameter is not found, parsing fails or the value is
        /// invalid.
        /// </summary>
        private static void AddObjectValueStringToResultList(IDevice device, int parameterOffset, IParameterManager parameterManager, int index, int subIndex, string valueString, IDictionary<ParameterId, IResult<object, IParameterValue>> result)
        {
            // E.g. offset 0, index 10567 and subIndex 3 give IndexId(10567, 3); a second call with
            // the same key replaces the first entry.
            var indexParameterId = new IndexId(parameterOffset + index, subIndex);
            if (result.ContainsKey(indexParameterId))
            {
                result.Remove(indexParameterId);
            }

            var parameter = parameterManager.GetParameter(device, indexParameterId);
            if (parameter == null)
            {
                // The entry still carries the string as context so WriteParameterValues reports
                // it, with no parameter value and the text "Parameter not found".
                result.Add(indexParameterId, new Result<string, IParameterValue>(valueString, null, "Parameter not found"));
                return;
            }

            // check for valid expression with 0x prefix, in case of a non string parameter
            if (parameter.ValueDataType != typeof(string))
            {
                // For non-string parameters, values ending in h are rewritten to 0x form: "0x1Fh"
                // loses the h to become "0x1F", and "1Fh" becomes "0x1F"; any other string is left
                // alone.
                var regexHexValue = new Regex("^0(x|X)([0-9A-Fa-f])+h$");
                var regexHexValueOhneZ = new Regex("^([0-9A-Fa-f])+h$");
                if (regexHexValue.IsMatch(valueString))
                {
                    valueString = valueString.Substring(0, valueString.Length - 1);
                }
                else if (regexHexValueOhneZ.IsMatch(valueString))
                {
                    valueString = "0x" + valueString.Substring(0, valueString.Length - 1);
                }
            }

            // remove decimal values of values with decimalpoint, in case of an integer type parameter
            var pointPosition = valueString.IndexOf(".", StringComparison.Ordinal);
            // A comma is searched only when no point is found, so "1,5" is treated like "1.5".
            if (0 > pointPosition)
            {
                pointPosition = valueString.IndexOf(",", StringComparison.Ordinal);
            }

            // For the eight integer types the fractional part is cut off, e.g. "2.14" becomes "2"
            // and "0.63" becomes "0"; a separator at position 0, as in ".5", is not cut, and other
            // types keep the full string.
            if (0 < pointPosition)
            {
                if ((parameter.ValueDataType == typeof(byte)) ||
                    (parameter.ValueDataType == typeof(ushort)) ||
                    (parameter.ValueDataType == typeof(uint)) ||
                    (parameter.ValueDataType == typeof(ulong)) ||
                    (parameter.ValueDataType == typeof(sbyte)) ||
                    (parameter.ValueDataType == typeof(short)) ||
                    (parameter.ValueDataType == typeof(int)) ||
                    (parameter.ValueDataType == typeof(long)))
                {
                    valueString = valueString.Substring(0, pointPosition);
                }
            }

            // Parsing uses DorsaVo.LXD.NUMERICFORMATPROVIDER rather than the thread cultures set
            // in DoWork.
            var parseResult = parameterManager.Parse(parameter, valueString, DorsaVo.LXD.NUMERICFORMATPROVIDER);

            // Three outcomes: a parse failure stores no value and the parser's message or "Parsing
            // value failed"; a parsed but invalid value, or one with any validation message,
            // stores the value with that message or "Invalid value"; otherwise the value is stored
            // without error.
            if ((parseResult.Value == null) || !parseResult.Successful)
            {
                var errorMessage = "Parsing value failed";
                if (!string.IsNullOrEmpty(parseResult.Message))
                {
                    errorMessage = parseResult.Message;
                }

                result.Add(indexParameterId, new Result<string, IParameterValue>(valueString, null, errorMessage));
            }
            else if (!parseResult.Value.IsValid || (null != parseResult.Value.ValidationMessage))
            {
                var errorMessage = "Invalid value";
                if (!string.IsNullOrEmpty(parseResult.Value.ValidationMessage))
                {
                    errorMessage = parseResult.Value.ValidationMessage;
                }

                result.Add(indexParameterId, new Result<string, IParameterValue>(valueString, parseResult.Value, errorMessage));
            }
            else
            {
                result.Add(indexParameterId, new Result<string, IParameterValue>(valueString, parseResult.Value, null));
            }
        }

        /// <summary>
        /// Adds the ServoAsm flag when the selected motor's data set has the partition "Zusätzliche
        /// Motordaten" with a "Motor Type" item equal to "Servo-ASM" or "ASM". A null motor or any
        /// missing link in that chain returns the flags unchanged, and other flags are kept because
        /// the flag is ORed in.
        /// </summary>
        private static InitializationFlags CheckIfSlvcControllerMustBeInitialized(InitializationFlags flags, IMotorDescription motorDescription)
        {
            var mdsPartition = motorDescription?.Lxd?.Motor?.MotorDataSet?.GetPartition("Zusätzliche Motordaten");
            if (mdsPartition == null)
            {
                return flags;
            }

            var motorType = mdsPartition.GetItem("Motor Type")?.Value;
            if (motorType == null)
            {
                return flags;
            }

            if (motorType.Equals("Servo-ASM") || motorType.Equals("ASM"))
            {
                flags |= InitializationFlags.ServoAsm;
            }

            return flags;
        }
    }
}
