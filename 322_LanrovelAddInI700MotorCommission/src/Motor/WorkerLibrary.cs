/*
 * Runs the motor commissioning use cases on a BackgroundWorker thread and builds a WorkerReport,
 * which is passed back as the user state of every ReportProgress call together with its RTF log.
 * DoWork chooses one of five routines by use case. The single-stage routines all ask the
 * commissioning strategy for input parameters, read them from the device, let the strategy
 * calculate new values and write those values back. ReadParameterValues and WriteParameterValues
 * wrap the device traffic between SuspendDataChange and ResumeDataChange on the communication
 * service and log each parameter into the report. AssignMotor chains three such stages and keeps a
 * dictionary of values it has already written, so later stages read only what they do not yet
 * know.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.AddIn.I700MotorCommissioning.Properties; 

namespace Lanrovel.AddIn.I700MotorCommissioning.Motor;

/// <summary>
/// This class is the executer of the parameterization process. It is
/// called from the backgroundworker and does the work of parameterizing
/// the drive.
/// </summary>
internal class WorkerLibrary
{
    /// <summary>
    /// Returns the parameter ids whose read values are kept even when the device does not flag them
    /// as verified, taken from the device's IMotorCommissioningWithCalculationExtension strategy.
    /// Without such a strategy it returns an empty list, so ReadParameterValues then accepts only
    /// verified values. Callers that pass null instead get the same strict behaviour.
    /// </summary>
    private static IList<ParameterId> AcceptRegardlessOfVerifiedFlag(Model.Device.IDevice device)
    {
        var strategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IMotorCommissioningWithCalculationExtension>(device);
        if (null == strategy)
        {
            return new List<ParameterId>();
        }

        return strategy.AcceptRegardlessOfVerifiedFlag;
    }

    /// <summary>
    /// Private so no instance can be created; every member is static and is reached through DoWork.
    /// </summary>
    private WorkerLibrary()
    {
        // this constructor is hide
    }

    /// <summary>
    /// This is the executer of the parameterization process. It is
    /// called from the backgroundworker and does the work. It gets
    /// the device whose Parameterization take place and offers the
    /// possibility to report the progress via BackgroundWorker.
    /// </summary>
    internal static WorkerReport DoWork(BackgroundWorker backgroundWorker, WorkerInput workerInput)
    {
        // Copies the caller's cultures onto the worker thread, so resource lookups and
        // culture-dependent formatting for the report match the caller instead of this thread's
        // own defaults.
        Thread.CurrentThread.CurrentCulture = workerInput.CurrentCulture;
        Thread.CurrentThread.CurrentUICulture = workerInput.CurrentUICulture;

        // Stays null when the use case matches none of the five branches, and null is then what
        // the caller gets back.
        WorkerReport report = null;

        // Each branch passes the same worker and input to one routine; the routines share no state
        // between calls, and each one creates its own report.
        if (UseCase.AssignMotor == workerInput.UseCase)
        {
            report = AssignMotor(backgroundWorker, workerInput);
        }
        else if (UseCase.EstimateMotorParameters == workerInput.UseCase)
        {
            report = EstimateMotorParameters(backgroundWorker, workerInput);
        }
        else if (UseCase.InitializeControllerSettings == workerInput.UseCase)
        {
            report = InitializeControllerSettings(backgroundWorker, workerInput);
        }
        else if (UseCase.InitializeSpeedControllerOnly == workerInput.UseCase)  
        {
            report = InitializeSpeedController(backgroundWorker, workerInput);
        }
        else if (UseCase.InitializeMonitoringSettings == workerInput.UseCase)
        {
            report = InitializeMonitoringSettings(backgroundWorker, workerInput);
        }

        return report;
    }

    /// <summary>
    /// Initializes the device with all motor relevant values.
    /// </summary>
    private static WorkerReport AssignMotor(BackgroundWorker backgroundWorker, WorkerInput workerInput)
    {
        // The common motor step is strict: any failure while getting inputs, reading them or
        // calculating aborts the whole use case, so neither the controller stage nor the
        // monitoring stage runs.
        var report = CreateNewWorkerReport(workerInput);
        report.CurrentMainStep = Resources.SetCommonMotorParametersHeadline;
        report.CurrentSubStep = Resources.IdentifyingInputParameters;
        // Every sub-step change reports 0 percent with the report as user state, so the progress
        // bar restarts for each phase and the UI can read the current step names from the report.
        backgroundWorker.ReportProgress(0, report);

        // The strategy returns a dictionary of input parameters; entries with a null parameter are
        // the ones ReportErrorsAfterGettingInputParameters lists as not available.
        var commonInputResult = workerInput.MotorCommissioningStrategy.GetInputParametersCommonMotorParameterization(workerInput.Device, workerInput.Offset);

        if (commonInputResult.HasError)
        {
            ReportErrorsAfterGettingInputParameters(commonInputResult, report);
            // Returning right after Abort means nothing has been written to the device yet at this
            // point.
            report.Abort(Resources.ParameterizationAborted);
            return report;
        }

        report.CurrentSubStep = Resources.ReadingParameterValues;
        backgroundWorker.ReportProgress(0, report);

        // Passes the strategy's accept list, so listed parameters count as read even when
        // unverified; any other unverified value or any failed read aborts here.
        var readParameterResult = ReadParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, commonInputResult.ResultObject, AcceptRegardlessOfVerifiedFlag(workerInput.Device));

        if (readParameterResult.HasError )
        {
            report.Abort(Resources.ParameterizationAborted);
            return report;
        }
         
        report.CurrentSubStep = Resources.Calculating;
        backgroundWorker.ReportProgress(0, report);
          
        // Each pair in the result maps a parameter id to a result whose ContextObject holds the
        // proposed value and whose ResultObject holds the value to write, which is the shape
        // WriteParameterValues consumes.
        var getMotorParameterizationResult  = workerInput.MotorCommissioningStrategy.GetCommonMotorParameterization(workerInput.Device, workerInput.Offset,  workerInput.RecentlySelectedMotor,   readParameterResult.ResultObject);
        if (getMotorParameterizationResult.HasError)
        {
            report.ReportRtfLine(@"\par\par\b {0}\b0", Resources.ErrorWhileCalculatingParameterValues);
            report.ReportRtfLine(@"\par\tab\b {0}\b0", getMotorParameterizationResult.ErrorObject);
            report.Abort(Resources.ParameterizationAborted);
            return report;
        }

        var parameterValueList = getMotorParameterizationResult.ResultObject;
        // The thermal sensor service may revise the calculated list only when settings were
        // supplied and the service is registered; otherwise the strategy's list is written
        // unchanged.
        if (null != workerInput.ThermalSensorSettings)
        {
            var thermalSensorCommissioning = SystemManager.GetService<IMotorThermalSensorCommissioningService>();
            if (null != thermalSensorCommissioning)
            {
                parameterValueList = thermalSensorCommissioning.ReviseThermalSensorParameterization(workerInput.Device, workerInput.Offset, workerInput.ThermalSensorSettings, parameterValueList);
            }
        }

        report.CurrentSubStep = Resources.WritingParameterValues;
        backgroundWorker.ReportProgress(0, report);

        var resultOfWriteCommon = WriteParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, parameterValueList);

        // Write errors abort only if AbortAssignMotor finds a failed IndexId entry other than
        // index 0x6073 plus Offset. A failure on that index alone, or failures that left no entry
        // in the result, let the use case continue, and they do not by themselves mark the report
        // WithErrors.
        if (resultOfWriteCommon.HasError && AbortAssignMotor(resultOfWriteCommon, workerInput))
        {
            report.Abort(Resources.ParameterizationAborted);
            return report;
        }

        // Seeded with every value the common step wrote successfully, even when some writes
        // failed. Later stages take these inputs from here instead of reading the device, and the
        // controller stage adds its own writes.
        var alreadyKnownParameterValues = new Dictionary<ParameterId, IParameterValue>();
        UpdateAlreadyKnownParameterValues(alreadyKnownParameterValues, resultOfWriteCommon);
          
        //initialize controller settings
        report.CurrentMainStep = Resources.InitializeControllerSettingsHeadline;
        report.CurrentSubStep = Resources.IdentifyingInputParameters;
        backgroundWorker.ReportProgress(0, report);

        // If the extension strategy is missing, the routine stops after the common step with a
        // note, leaving controller and monitoring settings untouched and without setting
        // UseCaseResult here.
        var motorStrategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IMotorCommissioningWithCalculationExtension>(workerInput.Device);
        if (null == motorStrategy)
        {
            ReportMissingFunctionStrategy(report);
            return report;
        }

        // The flags are requested for the AssignMotor use case, so the strategy decides which
        // controllers are initialized, unlike InitializeSpeedController, which always passes
        // SpeedController.
        var initializationFlags = motorStrategy.GetInitializationFlags(workerInput.Device, workerInput.Offset, ControllerInitializationUseCase.AssignMotor);

        var inputParametersControllerSettings = workerInput.MotorCommissioningStrategy.GetInputParametersControllerSettingsInitialization(
            workerInput.Device,workerInput.Offset,  initializationFlags);

        // From here on, failures only set WithErrors and fall through to the monitoring stage
        // instead of aborting.
        if (inputParametersControllerSettings.HasError)
        {
            ReportErrorsAfterGettingInputParameters(inputParametersControllerSettings, report);
            report.UseCaseResult = UseCaseResult.WithErrors;
        }
        else
        {
            // Placing 0 for index 0x2910 plus Offset, subindex 0x02, among the known values makes the
            // calculation use 0 instead of the device value. Dictionary.Add throws if that key was
            // already written in the common step.
            if (workerInput.IgnoreLoadMomentOfInertiaForSpeedController)
            {
                var motorInertiaRatioParameter = workerInput.IndexParameterManager.GetIndexParameter(workerInput.Device, 0x2910 + workerInput.Offset, 0x02);
                if (null != motorInertiaRatioParameter)
                {
                    alreadyKnownParameterValues.Add(motorInertiaRatioParameter.Id, workerInput.IndexParameterManager.CreateParameterValue(motorInertiaRatioParameter, 0, 0));
                }
            }

            IList<IParameterValue> inputValuesControllerSettings;
            // Example: if the strategy requests three inputs and one of them was written in the
            // common step, that value goes straight into inputValuesControllerSettings and only
            // the other two are read from the device.
            var parametersToReadControllerSettings = GetParametersToRead(alreadyKnownParameterValues, inputParametersControllerSettings, out inputValuesControllerSettings);
            bool controllerSettingsInputReadFailed = false;

            // When every input is already known, no device read happens and the calculation runs
            // on known values alone.
            if (null != parametersToReadControllerSettings && 0 < parametersToReadControllerSettings.Count)
            {
                report.CurrentSubStep = Resources.ReadingParameterValues;
                backgroundWorker.ReportProgress(0, report);

                var readParameterResultControllerSettings = ReadParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, parametersToReadControllerSettings, AcceptRegardlessOfVerifiedFlag(workerInput.Device));

                if (readParameterResultControllerSettings.HasError)
                {
                    controllerSettingsInputReadFailed = true;
                }
                else
                {
                    // Read values are appended after the known ones, so the list holds known
                    // values first in request order, followed by the values read.
                    MergeValues(inputValuesControllerSettings, readParameterResultControllerSettings);
                }
            }

            if (controllerSettingsInputReadFailed)
            {
                report.ReportRtfLine(@"\par\par\b {0}\b0", Resources.InitializationOfControllerSettingsAborted);
                report.UseCaseResult = UseCaseResult.WithErrors;
            }
            else
            {
                report.CurrentSubStep = Resources.Calculating;
                backgroundWorker.ReportProgress(0, report);

                var calculateControllerSettings = workerInput.MotorCommissioningStrategy.InitializeControllerSettings(workerInput.Device, workerInput.Offset,  initializationFlags, inputValuesControllerSettings, workerInput.RecentlySelectedMotor);
                if (calculateControllerSettings.HasError)
                {
                    report.UseCaseResult = UseCaseResult.WithErrors;
                    report.ReportRtfLine(@"\par\par\b {0}\b0", Resources.ErrorWhileCalculatingParameterValues);
                    ReportErrorTextFromStrategyMessage(report, calculateControllerSettings.ErrorObject);
                    backgroundWorker.ReportProgress(0, report);
                }
                else
                {
                    report.CurrentSubStep = Resources.WritingParameterValues;
                    backgroundWorker.ReportProgress(0, report);

                    var resultOfWrite = WriteParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, calculateControllerSettings.ResultObject);

                    if (resultOfWrite.HasError)
                    {
                        report.UseCaseResult = UseCaseResult.WithErrors;
                    }
                    else
                    {
                        // Written values are added only when the whole write succeeded; if any
                        // write in this stage failed, none of its values enter the known set and
                        // the monitoring stage reads them from the device.
                        UpdateAlreadyKnownParameterValues(alreadyKnownParameterValues, resultOfWrite);
                    }
                }
            }
        }

        //initialize monitoring settings
        report.CurrentMainStep = Resources.InitializeMonitoringSettingsHeadline;
        report.CurrentSubStep = Resources.IdentifyingInputParameters;
        backgroundWorker.ReportProgress(0, report);

        var inputParameterMonitoringSettings = workerInput.MotorCommissioningStrategy.GetInputParametersMonitoringSettingsInitialization(workerInput.Device,workerInput.Offset);

        if (inputParameterMonitoringSettings.HasError)
        {
            ReportErrorsAfterGettingInputParameters(inputParameterMonitoringSettings, report);
            report.UseCaseResult = UseCaseResult.WithErrors;
        }
        else
        {
            bool inputReadFailedMonitoringSettings = false;

            // The parameter at index 0x2C08 plus Offset, subindex 0, is put among the known values
            // as the text "1", parsed with the invariant culture so the result does not depend on
            // the thread culture. If the strategy requests it, the monitoring calculation then
            // uses this value without reading it. Dictionary.Add throws if an earlier stage
            // already wrote this id, and a failed parse leaves it to be read like any other input.
            var motorCommutationLimitOnOffParameter = workerInput.IndexParameterManager.GetIndexParameter(workerInput.Device, 0x2C08 + workerInput.Offset, 0);
            var parseResult = workerInput.IndexParameterManager.Parse(motorCommutationLimitOnOffParameter, "1", CultureInfo.InvariantCulture);
            if (parseResult.Successful)
            {
                alreadyKnownParameterValues.Add(motorCommutationLimitOnOffParameter.Id, parseResult.Value);
            }

            IList<IParameterValue> inputValuesMonitoringSettings;
            var parametersToReadMonitoringSettings = GetParametersToRead(alreadyKnownParameterValues, inputParameterMonitoringSettings, out inputValuesMonitoringSettings);

            if (null != parametersToReadMonitoringSettings && 0 < parametersToReadMonitoringSettings.Count)
            {
                report.CurrentSubStep = Resources.ReadingParameterValues;
                backgroundWorker.ReportProgress(0, report);

                // Passing null here means every unverified monitoring input counts as an error,
                // unlike the controller stage, which uses the strategy's accept list.
                var readParameterResultMonitoringSettings = ReadParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, parametersToReadMonitoringSettings,null);

                if (readParameterResultMonitoringSettings.HasError)
                {
                    inputReadFailedMonitoringSettings = true;
                }
                else
                {
                    MergeValues(inputValuesMonitoringSettings, readParameterResultMonitoringSettings);
                }
            }

            if (inputReadFailedMonitoringSettings)
            {
                report.ReportRtfLine(@"\par\par\b {0}\b0", Resources.InitializationOfMonitoringSettingsAborted);
                report.UseCaseResult = UseCaseResult.WithErrors;
            }
            else
            {
                report.CurrentSubStep = Resources.Calculating;
                backgroundWorker.ReportProgress(0, report);

                var calculateMonitoringSettings = workerInput.MotorCommissioningStrategy.InitializeMonitoringSettings(workerInput.Device, workerInput.Offset, inputValuesMonitoringSettings, workerInput.RecentlySelectedMotor, workerInput.MonitoringUserInput);
                if (calculateMonitoringSettings.HasError)
                {
                    report.UseCaseResult = UseCaseResult.WithErrors;
                    // Backslashes are doubled so the text prints literally in RTF instead of being
                    // read as control words. The whole message goes on one line, whereas
                    // ReportErrorTextFromStrategyMessage writes one paragraph per line.
                    var errorString = calculateMonitoringSettings.ErrorObject.ToString().Replace(@"\", @"\\");
                    report.ReportRtfLine(@"\par\par\b {0}\b0", Resources.ErrorWhileCalculatingParameterValues);
                    report.ReportRtfLine(@"\par\tab\b {0}\b0", errorString);
                    backgroundWorker.ReportProgress(0, report);
                }
                else
                {
                    report.CurrentSubStep = Resources.WritingParameterValues;
                    backgroundWorker.ReportProgress(0, report);
                    var resultOfWrite = WriteParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, calculateMonitoringSettings.ResultObject);

                    if (resultOfWrite.HasError)
                    {
                        report.UseCaseResult = UseCaseResult.WithErrors;
                    }
                }
            }
        }

        // Success is set only if no stage marked WithErrors; both branches still end the report
        // with a finish line.
        if (UseCaseResult.WithErrors != report.UseCaseResult)
        {
            report.UseCaseResult = UseCaseResult.Success;
            report.ReportRtfLine(@"\par\par {0}", Resources.ParameterizationFinishedSuccessfully);
        }
        else
        {
            report.ReportRtfLine(@"\par\par {0}", Resources.ParameterizationFinished);
        }
        return report;
    }

    private static void ReportMissingFunctionStrategy(WorkerReport report)
    {
        // These two messages are fixed English text instead of resources, and they are written in
        // bold before the general finish line.
        report.ReportRtfLine(@"\par\par \b {0}\b0\par", @"Implementation is incomplete: motor commissioning extension strategy is missing.");
        report.ReportRtfLine(@"\b {0}\b0\par", @"Parameterization could not be succeeded completely.");
        report.ReportRtfLine(@"\par {0}", Resources.ParameterizationFinished);
    }

    /// <summary>
    /// Returns true when any failed write has an IndexId key whose index is not 0x6073 plus Offset.
    /// For example, with Offset 0x800 a failure on index 0x6873 alone gives false, while one more
    /// failure on any other index gives true. Failed entries keyed by an id that is not an IndexId
    /// are ignored, and a result with no entries gives false.
    /// </summary>
    private static bool AbortAssignMotor(IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> writeParameterValuesCommon, WorkerInput workerInput)
    {
        var abort = false;
        foreach (var result in writeParameterValuesCommon.ResultObject)
        {
            if (result.Value.HasError)
            {
                var currentParameterIndex = result.Key as IndexId;
                // Only the index is compared, so a failure on any subindex of the exempt index is
                // ignored.
                if (null != currentParameterIndex && 0x6073 + workerInput.Offset != currentParameterIndex.Index)
                {
                    abort = true;
                }
            }
        }

        return abort;
    }

    /// <summary>
    /// Appends every value that was read to the caller's list without checking for duplicates;
    /// callers skip this when the read had errors, so only complete reads are merged.
    /// </summary>
    private static void MergeValues(ICollection<IParameterValue> inputValues, IResult<IList<IParameterValue>> parametersRead)
    {
        foreach (var entry in parametersRead.ResultObject)
        {
            inputValues.Add(entry);
        }
    }

    //// splitts the requestedInputParameters in those that don't have to be read from the device and those that need to be read from the device
    private static IDictionary<ParameterId, IParameter> GetParametersToRead(IDictionary<ParameterId, IParameterValue> alreadyKnownParameterValues, IResult<IDictionary<ParameterId, IParameter>> requestedInputParameters, out IList<IParameterValue> inputValues)
    {
        // Known ids are copied into inputValues in the request's key order, and the rest go into
        // the returned dictionary together with their IParameter so that ReadParameterValues can
        // read them. The returned dictionary is never null, but it is empty when everything is
        // already known.
        var parametersToRead = new Dictionary<ParameterId, IParameter>();
        inputValues = new List<IParameterValue>();

        foreach (var requestedInputParameterId in requestedInputParameters.ResultObject.Keys)
        {
            if (alreadyKnownParameterValues.ContainsKey(requestedInputParameterId))
            {
                inputValues.Add(alreadyKnownParameterValues[requestedInputParameterId]);
            }
            else
            {
                parametersToRead.Add(requestedInputParameterId, requestedInputParameters.ResultObject[requestedInputParameterId]);
            }
        }

        return parametersToRead;
    }

    /// <summary>
    /// Stores, for each successfully written id, the value that was written, so later stages see
    /// the newest value. Failed entries leave whatever value was known before.
    /// </summary>
    private static void UpdateAlreadyKnownParameterValues(IDictionary<ParameterId, IParameterValue> alreadyKnownParameterValues, IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> recentWriteResult)
    {
        foreach (var parameterWrittenSuccessfully in recentWriteResult.ResultObject)
        {
            if (!parameterWrittenSuccessfully.Value.HasError)
            {
                // Remove followed by Add acts as an overwrite; a plain Add would throw for an id
                // written in an earlier stage.
                if (alreadyKnownParameterValues.ContainsKey(parameterWrittenSuccessfully.Key))
                {
                    alreadyKnownParameterValues.Remove(parameterWrittenSuccessfully.Key);
                }

                alreadyKnownParameterValues.Add(parameterWrittenSuccessfully.Key, parameterWrittenSuccessfully.Value.ResultObject);
            }
        }
    }

    /// <summary>
    /// Calculates motor parameters out of already valid ones. 
    /// </summary>
    private static WorkerReport EstimateMotorParameters(BackgroundWorker backgroundWorker, WorkerInput workerInput)
    {
        // Single-stage routine: failures while getting inputs, reading or calculating abort, and
        // only write failures end with WithErrors. No accept list is passed, so every input must
        // be verified.
        var report = CreateNewWorkerReport(workerInput);
        report.CurrentMainStep = Resources.EstimateAndDeriveMotorParametersHeadline;
        report.CurrentSubStep = Resources.IdentifyingInputParameters;
        backgroundWorker.ReportProgress(0, report);

        var inputParameters = workerInput.MotorCommissioningStrategy.GetInputParametersMotorParameterEstimation(workerInput.Device, workerInput.Offset);

        if (inputParameters.HasError)
        {
            ReportErrorsAfterGettingInputParameters(inputParameters, report);
            report.Abort(Resources.ParameterizationAborted);
            return report;
        }

        report.CurrentSubStep = Resources.ReadingParameterValues;
        backgroundWorker.ReportProgress(0, report);

        var readParameterResult = ReadParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, inputParameters.ResultObject, null);

        if (readParameterResult.HasError)
        {
            report.Abort(Resources.ParameterizationAborted);
            return report;
        }

        report.CurrentSubStep = Resources.Calculating;
        backgroundWorker.ReportProgress(0, report);

        var calculateResult = workerInput.MotorCommissioningStrategy.EstimateMotorParameters(workerInput.Device, workerInput.Offset, readParameterResult.ResultObject,  workerInput.RecentlySelectedMotor);
        if (calculateResult.HasError)
        {
            report.ReportRtfLine(@"\par\par\b {0}\b0", Resources.ErrorWhileCalculatingParameterValues);
            ReportErrorTextFromStrategyMessage(report, calculateResult.ErrorObject);
            report.Abort(Resources.ParameterizationAborted);
            return report;
        }

        report.CurrentSubStep = Resources.WritingParameterValues;
        backgroundWorker.ReportProgress(0, report);

        var resultOfWrite = WriteParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, calculateResult.ResultObject);

        // Successful writes in a partly failed batch stay on the device; the report is only marked
        // WithErrors.
        if (resultOfWrite.HasError)
        {
            report.UseCaseResult = UseCaseResult.WithErrors;
        }

        if (UseCaseResult.WithErrors != report.UseCaseResult)
        {
            report.UseCaseResult = UseCaseResult.Success;
            report.ReportRtfLine(@"\par\par {0}", Resources.ParameterizationFinishedSuccessfully);
        }
        else
        {
            report.ReportRtfLine(@"\par\par {0}", Resources.ParameterizationFinished);
        }
        return report;
    }

    private static WorkerReport InitializeControllerSettings(BackgroundWorker backgroundWorker, WorkerInput workerInput)
    {
        // Needs the extension strategy both for the flags and for the accept list used by
        // ReadParameterValues; without it the routine reports the missing strategy and returns
        // before reading any parameter.
        var report = CreateNewWorkerReport(workerInput);
        report.CurrentMainStep = Resources.InitializeControllerSettingsHeadline;
        report.CurrentSubStep = Resources.IdentifyingInputParameters;
        backgroundWorker.ReportProgress(0, report);

        var functionStrategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IMotorCommissioningWithCalculationExtension>(workerInput.Device);
        if (null == functionStrategy)
        {
            ReportMissingFunctionStrategy(report);
            return report;
        }

        var initializationFlags = functionStrategy.GetInitializationFlags(workerInput.Device, workerInput.Offset, ControllerInitializationUseCase.InitializeControllerSettingsOnly);

        var inputParameters = workerInput.MotorCommissioningStrategy.GetInputParametersControllerSettingsInitialization(
            workerInput.Device,workerInput.Offset,   initializationFlags);

        if (inputParameters.HasError)
        {
            ReportErrorsAfterGettingInputParameters(inputParameters, report);
            report.Abort(Resources.ParameterizationAborted);
            return report;
        }

        report.CurrentSubStep = Resources.ReadingParameterValues;
        backgroundWorker.ReportProgress(0, report);

        var readParameterResult = ReadParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, inputParameters.ResultObject, AcceptRegardlessOfVerifiedFlag(workerInput.Device));

        if (readParameterResult.HasError)
        {
            report.Abort(Resources.ParameterizationAborted);
            return report;
        }

        report.CurrentSubStep = Resources.Calculating;
        backgroundWorker.ReportProgress(0, report);

        // The values read are passed in directly, because this routine has no earlier stage to
        // merge known values from.
        var calculateControllerSettings = workerInput.MotorCommissioningStrategy.InitializeControllerSettings(workerInput.Device,workerInput.Offset,  initializationFlags, readParameterResult.ResultObject,   workerInput.RecentlySelectedMotor);
        if (calculateControllerSettings.HasError)
        {
            report.ReportRtfLine(@"\par\par\b {0}\b0", Resources.ErrorWhileCalculatingParameterValues);
            ReportErrorTextFromStrategyMessage(report, calculateControllerSettings.ErrorObject);
            report.Abort(Resources.ParameterizationAborted);
            return report;
        }

        report.CurrentSubStep = Resources.WritingParameterValues;
        backgroundWorker.ReportProgress(0, report);

        var resultOfWrite = WriteParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, calculateControllerSettings.ResultObject);

        if (resultOfWrite.HasError)
        {
            report.UseCaseResult = UseCaseResult.WithErrors;
        }

        if (UseCaseResult.WithErrors != report.UseCaseResult)
        {
            report.UseCaseResult = UseCaseResult.Success;
            report.ReportRtfLine(@"\par\par {0}", Resources.ParameterizationFinishedSuccessfully);
        }
        else
        {
            report.ReportRtfLine(@"\par\par {0}", Resources.ParameterizationFinished);
        }
        return report;
    }

    private static WorkerReport InitializeSpeedController(BackgroundWorker backgroundWorker, WorkerInput workerInput)
    {
        // Passes the fixed SpeedController flag instead of asking a strategy, and reads with no
        // accept list, so every input must be verified.
        var report = CreateNewWorkerReport(workerInput);
        report.CurrentMainStep = Resources.InitializeSpeedControllerSettingsHeadline;
        report.CurrentSubStep = Resources.IdentifyingInputParameters;
        backgroundWorker.ReportProgress(0, report);

        var inputParameters = workerInput.MotorCommissioningStrategy.GetInputParametersControllerSettingsInitialization(
            workerInput.Device,workerInput.Offset, InitializationFlags.SpeedController);

        if (inputParameters.HasError)
        {
            ReportErrorsAfterGettingInputParameters(inputParameters, report);
            report.Abort(Resources.ParameterizationAborted);
            return report;
        }

        report.CurrentSubStep = Resources.ReadingParameterValues;
        backgroundWorker.ReportProgress(0, report);

        var readParameterResult = ReadParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, inputParameters.ResultObject, null);

        if (readParameterResult.HasError)
        {
            report.Abort(Resources.ParameterizationAborted);
            return report;
        }

        report.CurrentSubStep = Resources.Calculating;
        backgroundWorker.ReportProgress(0, report);

        var calculateControllerSettings = workerInput.MotorCommissioningStrategy.InitializeControllerSettings(workerInput.Device,workerInput.Offset,  InitializationFlags.SpeedController, readParameterResult.ResultObject,   workerInput.RecentlySelectedMotor);
        if (calculateControllerSettings.HasError)
        {
            report.ReportRtfLine(@"\par\par\b {0}\b0", Resources.ErrorWhileCalculatingParameterValues);
            ReportErrorTextFromStrategyMessage(report, calculateControllerSettings.ErrorObject);
            report.Abort(Resources.ParameterizationAborted);
            return report;
        }

        report.CurrentSubStep = Resources.WritingParameterValues;
        backgroundWorker.ReportProgress(0, report);

        var resultOfWrite = WriteParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, calculateControllerSettings.ResultObject);

        if (resultOfWrite.HasError)
        {
            report.UseCaseResult = UseCaseResult.WithErrors;
        }

        if (UseCaseResult.WithErrors != report.UseCaseResult)
        {
            report.UseCaseResult = UseCaseResult.Success;
            report.ReportRtfLine(@"\par\par {0}", Resources.ParameterizationFinishedSuccessfully);
        }
        else
        {
            report.ReportRtfLine(@"\par\par {0}", Resources.ParameterizationFinished);
        }
        return report;
    }

    private static WorkerReport InitializeMonitoringSettings(BackgroundWorker backgroundWorker, WorkerInput workerInput)
    {
        // Same steps as the monitoring stage of AssignMotor, but without the known-value
        // dictionary: every input, including the 0x2C08 plus Offset parameter if requested, is
        // read from the device, and failures before writing abort.
        var report = CreateNewWorkerReport(workerInput);
        report.CurrentMainStep = Resources.InitializeMonitoringSettingsHeadline;
        report.CurrentSubStep = Resources.IdentifyingInputParameters;
        backgroundWorker.ReportProgress(0, report);

        var inputParameters = workerInput.MotorCommissioningStrategy.GetInputParametersMonitoringSettingsInitialization(workerInput.Device,workerInput.Offset);

        if (inputParameters.HasError)
        {
            ReportErrorsAfterGettingInputParameters(inputParameters, report);
            report.Abort(Resources.ParameterizationAborted);
            return report;
        }

        report.CurrentSubStep = Resources.ReadingParameterValues;
        backgroundWorker.ReportProgress(0, report);

        var readParameterResult = ReadParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, inputParameters.ResultObject, null);

        if (readParameterResult.HasError)
        {
            report.Abort(Resources.ParameterizationAborted);
            return report;
        }

        report.CurrentSubStep = Resources.Calculating;
        backgroundWorker.ReportProgress(0, report);

        var calculateMonitoringSettings = workerInput.MotorCommissioningStrategy.InitializeMonitoringSettings(workerInput.Device,workerInput.Offset,   readParameterResult.ResultObject,
            workerInput.RecentlySelectedMotor, workerInput.MonitoringUserInput);
        if (calculateMonitoringSettings.HasError)
        {
            var errorString = calculateMonitoringSettings.ErrorObject.ToString().Replace(@"\", @"\\");
            report.ReportRtfLine(@"\par\par\b {0}\b0", Resources.ErrorWhileCalculatingParameterValues);
            report.ReportRtfLine(@"\par\tab\b {0}\b0", errorString);
            report.Abort(Resources.ParameterizationAborted);
            return report;
        }

        report.CurrentSubStep = Resources.WritingParameterValues;
        backgroundWorker.ReportProgress(0, report);

        var resultOfWrite = WriteParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, calculateMonitoringSettings.ResultObject);

        if (resultOfWrite.HasError)
        {
            report.UseCaseResult = UseCaseResult.WithErrors;
        }

        if (UseCaseResult.WithErrors != report.UseCaseResult)
        {
            report.UseCaseResult = UseCaseResult.Success;
            report.ReportRtfLine(@"\par\par {0}", Resources.ParameterizationFinishedSuccessfully);
        }
        else
        {
            report.ReportRtfLine(@"\par\par {0}", Resources.ParameterizationFinished);
        }
        return report;
    }

    /// <summary>
    /// Reads each requested parameter one at a time and returns the accepted values, together with
    /// an error text that counts the rejected ones. A value is accepted when it is verified or when
    /// its id is in acceptRegardlessOfVerifiedFlag, and null for that list accepts verified values
    /// only. Rejected values are still logged with their value and a not-initialized note, but they
    /// are left out of the returned list.
    /// </summary>
    private static IResult<IList<IParameterValue>> ReadParameterValues(BackgroundWorker backgroundWorker, WorkerReport workerReport, IIndexParameterManager parameterManager, IDictionary<ParameterId, IParameter> inputParameterList, IList<ParameterId> acceptRegardlessOfVerifiedFlag)

    {
        List<IParameterValue> inputValues = new List<IParameterValue>();
        var readFailed = new List<IParameter>();
        var notVerifiedParameters = new List<IParameterValue>();

        if (0 < inputParameterList.Count)
        {
            // The step is truncated: with 3 parameters each step adds 33, so progress ends at 99
            // instead of 100; with more than 100 parameters the step is 0 and progress stays at 0.
            var percentPerStep = System.Convert.ToInt32(System.Math.Truncate(100.0 / inputParameterList.Count));
            int percentProgress = 0;
            backgroundWorker.ReportProgress(percentProgress, workerReport);

            ICommunication communication = SystemManager.GetService<ICommunication>();

            // Data change notifications are suspended for the whole batch of reads and resumed in
            // the finally block, so they are resumed even if a read throws.
            communication.SuspendDataChange();
            try
            {
                foreach (var inputParameter in inputParameterList)
                {
                    var result = parameterManager.Read(inputParameter.Value);
                    if (result.HasError)
                    {
                        readFailed.Add(inputParameter.Value);
                        workerReport.ReportRtfLine(@"\par\tab\b {0}\tab {1}\tab\b0", inputParameter.Key, inputParameter.Value.DisplayName);
                        workerReport.ReportRtfLine(@"\par\tab\b\tab {0}\tab {1}\b0", Resources.ErrorWhileReadingParameter, result.Error);
                    }
                    else
                    {
                        if (result.ParameterValue.IsVerified || (null != acceptRegardlessOfVerifiedFlag && acceptRegardlessOfVerifiedFlag.Contains(inputParameter.Key)))
                        {
                            inputValues.Add(result.ParameterValue);
                            workerReport.ReportParameterWithValue(inputParameter.Value, result.ParameterValue);
                        }
                        else
                        {
                            notVerifiedParameters.Add(result.ParameterValue);
                            workerReport.ReportParameterWithValue(inputParameter.Value, result.ParameterValue);
                            workerReport.ReportRtfLine(@"\par\tab\b\tab {0}\tab {1}\b0", Resources.ErrorWhileReadingParameter, Resources.ValueIsNotInitialized);
                        }
                    }

                    percentProgress = percentProgress + percentPerStep;
                    backgroundWorker.ReportProgress(percentProgress, workerReport);
                }
            }
            finally
            {
                communication.ResumeDataChange(false);
            }
        }

        // Example: two failed reads and one unverified value give the error text "3 errors". The
        // callers abort or skip on HasError without using the partial list.
        if (0 < readFailed.Count + notVerifiedParameters.Count)
        {
            return new Result<IList<IParameterValue>>(inputValues, System.Convert.ToString(readFailed.Count + notVerifiedParameters.Count) + " errors");
        }

        // An empty input list reaches this point without using the communication service and
        // counts as success with an empty list.
        return new Result<IList<IParameterValue>>(inputValues, null);
    }

    /// <summary>
    /// Writes each entry's ResultObject to the device in collection order. For each id it returns
    /// either the entry itself on success or a new result carrying "Writing value to device
    /// failed". A null or empty list is reported as an error before anything is written, so callers
    /// treat a calculation that yields nothing as a failed write.
    /// </summary>
    private static IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> WriteParameterValues(BackgroundWorker backgroundWorker, WorkerReport workerReport, IIndexParameterManager parameterManager, ICollection<KeyValuePair<ParameterId, IResult<object, IParameterValue>>> parameterValueList)

    {
        var writeResult = new Dictionary<ParameterId, IResult<object, IParameterValue>>();
        if (null == parameterValueList)
        {
            return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(writeResult, "Parameter value list is null.");
        }

        if (0 == parameterValueList.Count)
        {
            return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(writeResult, "Parameter value list is empty.");
        }

        var writeFailed = false;

        var percentPerStep = System.Convert.ToInt32(System.Math.Truncate(100.0 / parameterValueList.Count));
        int percentProgress = 0;
        backgroundWorker.ReportProgress(percentProgress, workerReport);

        ICommunication communication = SystemManager.GetService<ICommunication>();
        communication.SuspendDataChange();
        try
        {
            foreach (var parameterValue in parameterValueList)
            {
                // Progress advances before any skip, so skipped entries still use up their share,
                // although ReportProgress is not called for them.
                percentProgress = percentProgress + percentPerStep;

                // An entry with no proposed value counts as failed, but it is neither logged nor
                // added to writeResult, so AbortAssignMotor and UpdateAlreadyKnownParameterValues
                // never see it.
                if (parameterValue.Value?.ContextObject == null)
                {
                    writeFailed = true;
                    continue;
                }

                // With a duplicate id, the earlier outcome is dropped before the later entry is
                // processed; the earlier value has already been sent to the device.
                if (writeResult.ContainsKey(parameterValue.Key))
                {
                    writeResult.Remove(parameterValue.Key);
                }

                IParameter parameter = null;
                if (null != parameterValue.Value.ResultObject)
                {
                    parameter = parameterValue.Value.ResultObject.Parameter;
                }

                var name = string.Empty;
                if (null != parameter)
                {
                    name = parameter.DisplayName;
                }

                // The value shown prefers the calculated value's ValueText. The proposed text is
                // used only when there is no calculated value, and the shown value stays empty
                // when the proposal is not a string.
                var valueText = string.Empty;
                if (parameterValue.Value.ContextObject is string proposedValue)
                {
                    valueText = proposedValue;
                }

                if (null != parameterValue.Value.ResultObject?.Value)
                {
                    valueText = parameterValue.Value.ResultObject.ValueText;
                }

                var unit = string.Empty;
                if (null != parameter && !string.IsNullOrEmpty(parameter.Unit))
                {
                    unit = WizardFunctionLibrary.GetEscapedUnicode(parameter.Unit);
                }

                // Check if the initialization of the value failed because the parameter is not relevant for the selected motor
                if (parameterValue.Value.HasError || null == parameterValue.Value.ResultObject || !parameterValue.Value.ResultObject.IsValid)
                {
                    // Entries that failed with ParameterNotFound are skipped silently without
                    // setting writeFailed, so parameters that do not exist for this device do not
                    // count as errors. Any other invalid entry is logged and counted as failed
                    // without a write attempt.
                    if (parameterValue.Value.ErrorObject is ParameterValueCreationError errorObject
                        && errorObject.Reason == ParameterValueCreationFailedReason.ParameterNotFound)
                    {
                        continue;
                    }

                    writeFailed = true;
                    writeResult.Add(parameterValue.Key, parameterValue.Value);
                    workerReport.ReportRtfLine(@"\par\tab\b {0}\tab {1}\tab {2}\tab {3}\b0", parameterValue.Key.IdString, name, valueText, unit);
                    workerReport.ReportRtfLine(@"\par\tab\tab\b {0}\tab {1}\b0", Resources.InvalidParameterValue, parameterValue.Value.ErrorObject);
                    continue;
                }

                // Both are non-null only when the parameter carries a linear-value option and the
                // proposal was an IParameterValue instead of text; that pair drives the bold line
                // and the correction notes below.
                var linearValueOption = parameterValue.Value.ResultObject.Parameter?.Option as ILinearValue;
                var proposedParameterValue = parameterValue.Value.ContextObject as IParameterValue;

                var parameterResult = parameterManager.Write(parameterValue.Value.ResultObject);

                if (parameterResult.HasError)
                {
                    writeFailed = true;
                    // The failure result keeps the proposed and calculated values, so
                    // AbortAssignMotor can still read the id, while
                    // UpdateAlreadyKnownParameterValues skips it because it carries an error.
                    writeResult.Add(parameterValue.Key, new Result<object, IParameterValue>(parameterValue.Value.ContextObject, parameterValue.Value.ResultObject, "Writing value to device failed"));

                    workerReport.ReportRtfLine(@"\par\tab\b {0}\tab {1}\tab {2}\tab {3}\b0", parameterValue.Key.IdString, name, valueText, unit);
                    workerReport.ReportRtfLine(@"\par\tab\b\tab {0}\tab {1}\b0", Resources.ErrorWhileWritingParameter, parameterResult.Error);
                }
                else
                {
                    writeResult.Add(parameterValue.Key, parameterValue.Value);

                    if (null != linearValueOption && null != proposedParameterValue)
                    {
                        // Parameter was highlighted, because the proposed parameter got corrected
                        workerReport.ReportRtfLine(@"\par\tab\b {0}\tab {1}\tab {2}\tab {3}\b0", parameterValue.Key.IdString, name, valueText, unit);
                    }
                    else
                    {
                        workerReport.ReportRtfLine(@"\par\tab {0}\tab {1}\tab {2}\tab {3}", parameterValue.Key.IdString, name, valueText, unit);
                    }
                }

                // These notes are written whether or not the device write succeeded. They show the
                // proposed value with the option's low and high limits, then the value that was
                // passed to Write, and they set ParameterValuesCorrected on the report.
                if (null != proposedParameterValue && null != linearValueOption)
                {
                    workerReport.ParameterValuesCorrected = true;

                    if (string.IsNullOrEmpty(proposedParameterValue.Parameter.Unit))
                    {
                        workerReport.ReportRtfLine(@"\par\tab\tab\b {0}\b0",
                            string.Format(Resources.ParameterCorrectionNote1, proposedParameterValue.ValueText,
                                linearValueOption.LowLimit.ValueText, linearValueOption.HighLimit.ValueText));
                        workerReport.ReportRtfLine(@"\par\tab\tab\b {0}\b0",
                            string.Format(Resources.ParameterCorrectionNote2, parameterValue.Value.ResultObject.ValueText));
                    }
                    else
                    {
                        workerReport.ReportRtfLine(@"\par\tab\tab\b {0}\b0",
                            string.Format(Resources.ParameterCorrectionWithUnitNote1, proposedParameterValue.ValueText,
                                WizardFunctionLibrary.GetEscapedUnicode(proposedParameterValue.Parameter.Unit), linearValueOption.LowLimit.ValueText,
                                linearValueOption.HighLimit.ValueText, WizardFunctionLibrary.GetEscapedUnicode(proposedParameterValue.Parameter.Unit)));
                        workerReport.ReportRtfLine(@"\par\tab\tab\b {0}\b0",
                            string.Format(Resources.ParameterCorrectionWithUnitNote2, parameterValue.Value.ResultObject.ValueText, WizardFunctionLibrary.GetEscapedUnicode(proposedParameterValue.Parameter.Unit)));
                    }
                }

                backgroundWorker.ReportProgress(percentProgress, workerReport);
            }
        }
        finally
        {
            communication.ResumeDataChange(false);
        }

        // Successful writes stay in writeResult even when this returns an error, so AssignMotor
        // can still record them as known values.
        if (writeFailed)
        {
            return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(writeResult, "At least one parameter value could not be set successfully.");
        }

        return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(writeResult, null);

    }

    /// <summary>
    /// Lists, by IdString and under a bold heading, only the entries whose parameter is null;
    /// resolved entries are not printed.
    /// </summary>
    private static void ReportErrorsAfterGettingInputParameters(IResult<IDictionary<ParameterId, IParameter>> inputParameters, WorkerReport report)
    {
        report.ReportRtfLine(@"\par \b {0}\b0\par", Resources.TheFollowingParametersAreNotAvailable);

        foreach (var requestedInputParameterId in inputParameters.ResultObject)
        {
            if (null == requestedInputParameterId.Value)
            {
                report.ReportRtfLine(@"\par\tab\b {0}\b0", requestedInputParameterId.Key.IdString);
            }
        }
    }

    /// <summary>
    /// Builds a fresh report for each run from the strategy, the selected motor, the description
    /// that ILxdDescriptionManager returns for the device, and the device's display name.
    /// </summary>
    private static WorkerReport CreateNewWorkerReport(WorkerInput workerInput)
    {
        var device = workerInput.Device;
        var lxdManager = SystemManager.GetService<ILxdDescriptionManager>();
        var lxdDevice = lxdManager.GetLxd(device);
        return new WorkerReport(workerInput.MotorCommissioningStrategy, workerInput.RecentlySelectedMotor, lxdDevice, device.DisplayName);
    }

    /// <summary>
    /// Splits on '\n' so that each line of a multi-line strategy message gets its own tabbed RTF
    /// paragraph, and an empty line gives a blank paragraph. Backslashes are doubled so they print
    /// literally; with "\r\n" line endings, the '\r' stays at the end of each line.
    /// </summary>
    private static void ReportErrorTextFromStrategyMessage(WorkerReport report, object errorObject)
    {
        //Catches any errors that were transferred by the strategy and that can than be shown in the engineering
        foreach (var line in errorObject.ToString().Split('\n'))
        {
            if (string.IsNullOrEmpty(line))
            {
                report.ReportRtfLine(@"\par\tab", "");
            }
            else
            {
                var errorText = line.Replace(@"\", @"\\");
                report.ReportRtfLine(@"\par\tab\b {0}\b0", errorText);
            }
        }
    }
}
