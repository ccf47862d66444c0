/*
 * Runs the wizard's motor commissioning use cases on a background thread. DoWork picks one flow
 * per UseCase, and each flow asks the commissioning strategy which parameters it needs, reads them
 * from the device, has the strategy calculate new values and writes those back. Progress and an
 * RTF log collect in one WorkerReport, which is passed to BackgroundWorker.ReportProgress after
 * each step so the dialog sees the current main and sub step. ReadParameterValues and
 * WriteParameterValues are the shared device access helpers; both suspend data change on the
 * communication service for their whole loop and resume it in a finally block. The two combined
 * flows, AssignMotor and NonEnergized, carry values forward in a dictionary of known values, so
 * their controller initialization phase reads only what is still missing.
 */
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

using Lanrovel.Engineering;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using DorsaVo;
using Lanrovel.Engineering.Communication.Contracts.Services;
using static Lanrovel.Gui.Deviceixxx.ParameterDialogs.AdvMotSetup.WizardFunctionLibrary;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.AdvMotSetup
{
	/// <summary>
	/// Encapsulates functions to make them accessible in background workers.
	/// </summary>
	internal class WorkerLibrary
	{

		/// <summary>
		/// Returns the strategy's list of parameters that may fall back to a predefined value when
		/// their read value is unverified. When the device has no
		/// IMotorCommissioningWithCalculationExtension strategy, an empty list is returned, so
		/// ReadParameterValues treats every unverified read as missing.
		/// </summary>
		private static IList<ParameterId> ParametersWithPredefinedValueHandling(IDevice device)
		{
			var strategy = Lanrovel.Engineering.SystemManager.FunctionStrategyManager.GetFunctionStrategy<IMotorCommissioningWithCalculationExtension>(device);
			return strategy != null ? strategy.ParametersWithPredefinedValueHandling : new System.Collections.Generic.List<ParameterId>();
		}

		/// <summary>
		/// Private constructor to prevent instantiation.
		/// </summary>
		private WorkerLibrary() { }

		#region Central business logic function
		/// <summary>
		/// This function does all the activities that are necessary for the given use case (represented by the worker input).
		/// It is designed to do its work in a background worker thread and report its progress to the given background worker.
		/// </summary>
		/// <remarks>
		/// Due to the fact that the function works in its own thread, you have to take into account that it could throw an exception.
		/// </remarks>
		/// <param name="backgroundWorker">Background worker for reporting progress.</param>
		/// <param name="workerInput">Input to the assistants worker thread.</param>
		/// <returns>A <c>WorkerReport</c> with all messages and results from this background task.</returns>
		internal static WorkerReport DoWork(BackgroundWorker backgroundWorker, WorkerInput workerInput)
		{
			// BackgroundWorker runs this on a thread-pool thread, which may not share the UI
			// thread's cultures. Copying them in keeps the resource texts written to the report,
			// and any culture-dependent formatting, the same as in the dialog.
			System.Threading.Thread.CurrentThread.CurrentCulture = workerInput.CurrentCulture;
			System.Threading.Thread.CurrentThread.CurrentUICulture = workerInput.CurrentUICulture;

			// Stays null if the use case matches none of the branches below, so callers receive
			// null for any other UseCase value.
			WorkerReport report = null;

			// Exactly one flow runs per call, and each flow builds its own fresh WorkerReport.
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

			else if (UseCase.NonEnergized == workerInput.UseCase)
			{
				report = NonEnergized(backgroundWorker, workerInput);
			}

			return report;
		}
		#endregion

		/// <summary>
		/// Assigns the selected motor to the device and initializes the controller settings afterwards.
		/// </summary>
		/// <param name="backgroundWorker">Background worker used for reporting purposes.</param>
		/// <param name="workerInput">Container taking all the input for the process.</param>
		/// <returns>Report for documentation and result reporting purposes.</returns>
		private static WorkerReport AssignMotor(BackgroundWorker backgroundWorker, WorkerInput workerInput)
		{
			// The report collects the RTF log and the result status for the whole two-phase flow.
			// The step reports in this method pass 0 as the percentage, so only the step texts
			// change; the read and write helpers report real percentages.
			var report = CreateNewWorkerReport(workerInput);

			report.CurrentMainStep = AdvMotSetupResources.SetCommonMotorParametersHeadline;
			backgroundWorker.ReportProgress(0, report);

			// Phase one asks the strategy which parameters the common motor parameterization needs
			// at this Offset.
			IResult<IDictionary<ParameterId, IParameter>> requiredParameters =
				workerInput.MotorCommissioningStrategy.GetInputParametersCommonMotorParameterization(workerInput.Device, workerInput.Offset);
			// If the strategy cannot supply the input set, entries with a null IParameter are
			// listed as unavailable and the whole use case is aborted before anything is read from
			// or written to the device.
			if (requiredParameters.HasError)
			{
				ReportErrorsAfterGettingInputParameters(requiredParameters, report);
				report.Abort(AdvMotSetupResources.ParameterizationAborted);
				return report;
			}

			backgroundWorker.ReportProgress(0, report);

			// Any failed read, or any unverified value without a predefined fallback, gives the
			// result an error, and the flow aborts rather than calculate with an incomplete set.
			IResult<IList<IParameterValue>> inputValues = ReadParameterValues(backgroundWorker, report, workerInput, requiredParameters.ResultObject, null, ParametersWithPredefinedValueHandling(workerInput.Device));
			if (inputValues.HasError)
			{
				report.Abort(AdvMotSetupResources.ParameterizationAborted);
				return report;
			}

			report.CurrentSubStep = AdvMotSetupResources.Calculating;
			backgroundWorker.ReportProgress(0, report);
			// For each parameter, the strategy returns a result holding the value to write or an
			// error, with the original value or its text as the context object.
			IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> outputValues =
				workerInput.MotorCommissioningStrategy.GetCommonMotorParameterization(workerInput.Device, workerInput.Offset, workerInput.RecentlySelectedMotor, inputValues.ResultObject);
			if (outputValues.HasError)
			{
				report.ReportRtfLine(@"\par\par\b {0}\b0", new object[] { AdvMotSetupResources.ErrorWhileCalculatingParameterValues });
				report.ReportRtfLine(@"\par\tab\b {0}\b0", new object[] { outputValues.ErrorObject });
				report.Abort(AdvMotSetupResources.ParameterizationAborted);
				return report;
			}

			report.CurrentSubStep = AdvMotSetupResources.WritingParameterValues;
			backgroundWorker.ReportProgress(0, report);
			// Even on failure, the returned dictionary holds each processed entry, so
			// AbortAssignMotor can check which indexes failed.
			IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> commonOperationResult = WriteParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, outputValues.ResultObject);
			// A write error aborts only when AbortAssignMotor finds a failed index other than
			// 24691 plus Offset. A failure at that index alone lets the flow go on to the
			// controller phase. So does an error result with no failed entries, for example when
			// the calculation output was empty.
			if (commonOperationResult.HasError && AbortAssignMotor(commonOperationResult, workerInput))
			{
				report.Abort(AdvMotSetupResources.ParameterizationAborted);
				return report;
			}

			// Collects the values written in phase one, keyed by id, so phase two reads only
			// parameters not already known. The values read at the start of phase one are not
			// added here.
			IDictionary<ParameterId, IParameterValue> alreadyKnownParameterValues = new System.Collections.Generic.Dictionary<ParameterId, IParameterValue>();
			UpdateAlreadyKnownParameterValues(alreadyKnownParameterValues, commonOperationResult);

			// Main and sub step change together, so the dialog shows the new phase before its
			// inputs are requested.
			report.CurrentMainStep = AdvMotSetupResources.InitializeControllerSettingsHeadline;
			report.CurrentSubStep = AdvMotSetupResources.IdentifyingInputParameters;
			backgroundWorker.ReportProgress(0, report);

			// Phase two needs the extension strategy for its initialization flags. Without it, the
			// missing-strategy text is logged and the report is returned, with phase one already
			// written to the device.
			var IMCF = Lanrovel.Engineering.SystemManager.FunctionStrategyManager.GetFunctionStrategy<IMotorCommissioningWithCalculationExtension>(workerInput.Device);
			if (IMCF == null)
			{
				ReportMissingFunctionStrategy(report);
				return report;
			}
			// The flags come from the strategy for the NormalInitialization case. The same flags
			// select the requested inputs and are passed to InitializeControllerSettings below.
			InitializationFlags initializationFlags = IMCF.GetInitializationFlags(workerInput.Device, workerInput.Offset, ControllerInitializationUseCase.NormalInitialization);
			IResult<IDictionary<ParameterId, IParameter>> requiredInputParameters =
				workerInput.MotorCommissioningStrategy.GetInputParametersControllerSettingsInitialization(workerInput.Device,
				workerInput.Offset, initializationFlags);
			// From here on, failures mark the result WithErrors instead of calling Abort, so the
			// flow still reaches the closing summary line below.
			if (requiredInputParameters.HasError)
			{
				ReportErrorsAfterGettingInputParameters(requiredInputParameters, report);
				report.UseCaseResult = UseCaseResult.WithErrors;
			}
			else
			{
				// The load moment of inertia (index 10512 plus Offset, subindex 2) is pre-seeded as known, so
				// it is never read from the device. Add throws if a write in the previous step
				// already stored this key.
				if (workerInput.IgnoreLoadMomentOfInertiaForSpeedController)
				{
					// When the device has no such parameter, GetIndexParameter yields null and
					// nothing is seeded, so the value is read normally if the strategy requests
					// it.
					IIndexParameter loadMomentOfInertiaParameter = workerInput.IndexParameterManager.GetIndexParameter(workerInput.Device, 10512 + workerInput.Offset, 2);
					if (loadMomentOfInertiaParameter != null)
					{
						// The seeded value comes from CreateParameterValue and not from a device
						// read, so it never goes through the verified check in
						// ReadParameterValues.
						alreadyKnownParameterValues.Add(loadMomentOfInertiaParameter.Id, workerInput.IndexParameterManager.CreateParameterValue(loadMomentOfInertiaParameter, 0, 0));
					}
				}

				// Set only by a failed read of the missing inputs; it routes the flow around
				// calculation and writing.
				bool abortControllerSettingsInit = false;

				IList<IParameterValue> missingInputValues = null;
				// Splits the required inputs: known values go straight into missingInputValues,
				// and only ids without a known value come back to be read. Example: required {A,
				// B, C} with A written in phase one gives missingInputValues [A] and a read set
				// {B, C}.
				IDictionary<ParameterId, IParameter> missingParameterIds = GetParametersToRead(
					alreadyKnownParameterValues
					, requiredInputParameters, out missingInputValues);

				// When every input is already known, no read happens and missingInputValues goes
				// to the calculation unchanged.
				if (missingParameterIds != null && 0 < missingParameterIds.Count)
				{
					report.CurrentSubStep = AdvMotSetupResources.ReadingParameterValues;
					backgroundWorker.ReportProgress(0, report);
					IResult<IList<IParameterValue>> inputValuesMissing =
						ReadParameterValues(backgroundWorker, report, workerInput, missingParameterIds, null, ParametersWithPredefinedValueHandling(workerInput.Device));
					if (inputValuesMissing.HasError)
					{
						abortControllerSettingsInit = true;
					}
					else
					{
						// Appends the freshly read values to the known ones, so missingInputValues
						// now holds the complete input set despite its name.
						MergeValues(missingInputValues, inputValuesMissing);
					}
				}

				// A failed read skips calculation and writing for phase two; the individual read
				// errors are already in the log from ReadParameterValues.
				if (abortControllerSettingsInit)
				{
					report.ReportRtfLine(@"\par\par\b {0}\b0", new object[] { AdvMotSetupResources.InitializationOfControllerSettingsAborted });
					report.UseCaseResult = UseCaseResult.WithErrors;
				}
				else
				{
					report.CurrentSubStep = AdvMotSetupResources.Calculating;
					backgroundWorker.ReportProgress(0, report);
					IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> controllerParameters =
						workerInput.MotorCommissioningStrategy.InitializeControllerSettings(workerInput.Device, workerInput.Offset,
						initializationFlags, missingInputValues, workerInput.RecentlySelectedMotor);
					if (controllerParameters.HasError)
					{
						report.UseCaseResult = UseCaseResult.WithErrors;
						report.ReportRtfLine(@"\par\par\b {0}\b0", new object[] { AdvMotSetupResources.ErrorWhileCalculatingParameterValues });
						// The strategy's error text can span several lines; the helper writes each
						// line as its own RTF line with backslashes escaped.
						ReportErrorTextFromStrategyMessage(report, controllerParameters.ErrorObject);
						backgroundWorker.ReportProgress(0, report);
					}
					else
					{
						report.CurrentSubStep = AdvMotSetupResources.WritingParameterValues;
						backgroundWorker.ReportProgress(0, report);
						// Per-parameter failures are logged inside WriteParameterValues; here only
						// the overall error flag decides the status.
						IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> finalOperationResult = WriteParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, controllerParameters.ResultObject);
						if (finalOperationResult.HasError)
						{
							report.UseCaseResult = UseCaseResult.WithErrors;
						}
					}
				}
			}

			// NotSet means no step above flagged an error, so the status becomes Success.
			// Otherwise the WithErrors status set above is kept and the neutral finish line is
			// written.
			if (UseCaseResult.NotSet == report.UseCaseResult)
			{
				report.UseCaseResult = UseCaseResult.Success;
				report.ReportRtfLine(@"\par\par {0}", new object[] { AdvMotSetupResources.ParameterizationFinishedSuccessfully });
			}
			else
			{
				report.ReportRtfLine(@"\par\par {0}", new object[] { AdvMotSetupResources.ParameterizationFinished });
			}

			return report;
		}

		/// <summary>
		/// Reports that the motor commissioning extension strategy is not available.
		/// </summary>
		/// <param name="report"><c>WorkerReport</c> instance to which the message is reported.</param>
		private static void ReportMissingFunctionStrategy(WorkerReport report)
		{
			// The first two texts are fixed English strings, while the closing line comes from the
			// resources. UseCaseResult is not assigned here, so callers return the report with
			// whatever status it already had.
			report.ReportRtfLine(@"\par\par \b {0}\b0\par", new object[] { "Implementation is incomplete: motor commissioning extension strategy is missing." });
			report.ReportRtfLine(@"\b {0}\b0\par", new object[] { "Parameterization could not be succeeded completely." });
			report.ReportRtfLine(@"\par {0}", new object[] { AdvMotSetupResources.ParameterizationFinished });
		}

		/// <summary>
		/// Decides whether read and write problems with the index parameters indicating a major error with the connection to the device.
		/// </summary>
		/// <param name="writeParameterValuesCommon">Result from <c>WriteParameterValues</c>.</param>
		/// <param name="workerInput">Input to the assistants worker thread.</param>
		/// <returns><c>true</c> indicates that this situation exists, <c>false</c> otherwise.</returns>
		private static bool AbortAssignMotor(IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> writeParameterValuesCommon, WorkerInput workerInput)
		{
			bool abortMotorAssignment = false;
			// Walks every entry of the write result, including successful ones, and looks only at
			// those carrying an error.
			foreach (KeyValuePair<ParameterId, IResult<object, IParameterValue>> currentOperation in writeParameterValuesCommon.ResultObject)
			{
				if (currentOperation.Value.HasError)
				{
					// Keys that are not an IndexId cast to null and never trigger an abort.
					IndexId index = currentOperation.Key as IndexId;
					// Example with Offset 0: failures at index 24691 alone return false, and a
					// failure at any other index returns true. The loop does not stop early, but
					// once one entry sets the flag, the outcome no longer changes.
					if (!(null == index) && 24691 + workerInput.Offset != index.Index)
					{
						abortMotorAssignment = true;
					}
				}
			}
			return abortMotorAssignment;
		}

		/// <summary>
		/// Merges <c>ParameterValue</c> objects read from the device into a list with alreay known values.
		/// </summary>
		/// <param name="inputValues">List to take the additional values.</param>
		/// <param name="parametersRead">Result of read operation.</param>
		private static void MergeValues(ICollection<IParameterValue> inputValues, IResult<IList<IParameterValue>> parametersRead)
		{
			// Appends in read order after the values already in the list. Nothing is
			// de-duplicated; the read set comes from GetParametersToRead, so known and read ids do
			// not overlap.
			foreach (IParameterValue currentValue in parametersRead.ResultObject)
			{
				inputValues.Add(currentValue);
			}
		}

		/// <summary>
		/// Gets a set of parameters that are required to be read from the device. Furthermore, the already known parameter values
		/// are transforme to a more useful data structure.
		/// </summary>
		/// <param name="alreadyKnownParameterValues">List of already known parameter values.</param>
		/// <param name="requestedInputParameters">Description of the parameters needed for further use.</param>
		/// <param name="inputValues">List of parameter values to receive the already known parameters.</param>
		/// <returns>All parameters that are required but not stored in <c>alreadyKnownParameterValues</c>.</returns>
		private static IDictionary<ParameterId, IParameter> GetParametersToRead(IDictionary<ParameterId, IParameterValue> alreadyKnownParameterValues, IResult<IDictionary<ParameterId, IParameter>> requestedInputParameters, out IList<IParameterValue> inputValues)
		{
			// Builds both outputs in one pass over the requested keys. The returned dictionary is
			// never null, and it is empty when every requested id is already known.
			var parametersToRead = new System.Collections.Generic.Dictionary<ParameterId, IParameter>();
			var valuesFromRead = new List<IParameterValue>();
			// ResultObject is dereferenced without a check; callers get here only after the
			// request reported no error.
			foreach (ParameterId currentId in requestedInputParameters.ResultObject.Keys)
			{
				if (alreadyKnownParameterValues.ContainsKey(currentId))
				{
					valuesFromRead.Add(alreadyKnownParameterValues[currentId]);
				}
				else
				{
					parametersToRead.Add(currentId, requestedInputParameters.ResultObject[currentId]);
				}
			}
			inputValues = valuesFromRead;
			return parametersToRead;
		}

		/// <summary>
		/// Gets all successfully written parameter values (the resulting value after the write operation), and stores them
		/// in the list of already known parameter values - which is initially taken from the device.
		/// </summary>
		/// <param name="alreadyKnownParameterValues">List of already known parameter values.</param>
		/// <param name="recentWriteResult">Result of the recently finished write operation.</param>
		private static void UpdateAlreadyKnownParameterValues(IDictionary<ParameterId, IParameterValue> alreadyKnownParameterValues, IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> recentWriteResult)
		{
			// Entries whose write failed carry an error and are skipped, so a known value is
			// replaced only by a value whose write succeeded.
			foreach (KeyValuePair<ParameterId, IResult<object, IParameterValue>> currentResultPair in recentWriteResult.ResultObject)
			{
				if (!currentResultPair.Value.HasError)
				{
					// Remove followed by Add acts as an overwrite: a value written later replaces
					// an earlier read or written value for the same id.
					if (alreadyKnownParameterValues.ContainsKey(currentResultPair.Key))
					{
						alreadyKnownParameterValues.Remove(currentResultPair.Key);
					}
					// Stores the value object that was passed to parameterManager.Write, not a
					// value read back from the device afterwards.
					alreadyKnownParameterValues.Add(currentResultPair.Key, currentResultPair.Value.ResultObject);
				}
			}
		}

		/// <summary>
		/// Estimates motor parameters on device.
		/// </summary>
		/// <param name="backgroundWorker">Background worker used for reporting purposes.</param>
		/// <param name="workerInput">Container taking all the input for the process.</param>
		/// <returns>Report for documentation and result reporting purposes.</returns>
		private static WorkerReport EstimateMotorParameters(BackgroundWorker backgroundWorker, WorkerInput workerInput)
		{
			// Single-phase flow: identify, read, estimate and write. Any failure before the write
			// aborts, while write failures only mark the result WithErrors.
			var report = CreateNewWorkerReport(workerInput);

			report.CurrentMainStep = AdvMotSetupResources.EstimateAndDeriveMotorParametersHeadline;
			report.CurrentSubStep = AdvMotSetupResources.IdentifyingInputParameters;
			backgroundWorker.ReportProgress(0, report);

			IResult<IDictionary<ParameterId, IParameter>> requiredParameters = workerInput.MotorCommissioningStrategy.GetInputParametersMotorParameterEstimation(workerInput.Device, workerInput.Offset);
			if (requiredParameters.HasError)
			{
				ReportErrorsAfterGettingInputParameters(requiredParameters, report);
				report.Abort(AdvMotSetupResources.ParameterizationAborted);
				return report;
			}

			report.CurrentSubStep = AdvMotSetupResources.ReadingParameterValues;
			backgroundWorker.ReportProgress(0, report);
			
			// Only verified values, or those with a predefined fallback, are accepted; any other
			// unverified input aborts the estimation.
			IResult<IList<IParameterValue>> inputValues = ReadParameterValues(backgroundWorker, report, workerInput, requiredParameters.ResultObject, null, ParametersWithPredefinedValueHandling(workerInput.Device));
			if (inputValues.HasError)
			{
				report.Abort(AdvMotSetupResources.ParameterizationAborted);
				return report;
			}

			report.CurrentSubStep = AdvMotSetupResources.Calculating;
			backgroundWorker.ReportProgress(0, report);
			IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> outputValues = workerInput.MotorCommissioningStrategy.EstimateMotorParameters(workerInput.Device, workerInput.Offset, inputValues.ResultObject, workerInput.RecentlySelectedMotor);
			if (outputValues.HasError)
			{
				report.ReportRtfLine(@"\par\par\b {0}\b0", new object[] { AdvMotSetupResources.ErrorWhileCalculatingParameterValues });
				ReportErrorTextFromStrategyMessage(report, outputValues.ErrorObject);

				report.Abort(AdvMotSetupResources.ParameterizationAborted);
				return report;
			}

			report.CurrentSubStep = AdvMotSetupResources.WritingParameterValues;
			backgroundWorker.ReportProgress(0, report);
			IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> operationResult = WriteParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, outputValues.ResultObject);
			// A partial write failure still leaves the successfully written parameters on the
			// device; the log lists each failed one.
			if (operationResult.HasError)
			{
				report.UseCaseResult = UseCaseResult.WithErrors;
			}

			if (UseCaseResult.NotSet == report.UseCaseResult)
			{
				report.UseCaseResult = UseCaseResult.Success;
				report.ReportRtfLine(@"\par\par {0}", new object[] { AdvMotSetupResources.ParameterizationFinishedSuccessfully });
			}
			else
			{
				report.ReportRtfLine(@"\par\par {0}", new object[] { AdvMotSetupResources.ParameterizationFinished });
			}

			return report;
		}

		/// <summary>
		/// Initializes the controller settings.
		/// </summary>
		/// <param name="backgroundWorker">Background worker used for reporting purposes.</param>
		/// <param name="workerInput">Container taking all the input for the process.</param>
		/// <returns>Report for documentation and result reporting purposes.</returns>
		private static WorkerReport InitializeControllerSettings(BackgroundWorker backgroundWorker, WorkerInput workerInput)
		{
			// Follows the same shape as EstimateMotorParameters, but the inputs and the
			// calculation depend on initialization flags from the extension strategy.
			var report = CreateNewWorkerReport(workerInput);

			report.CurrentMainStep = AdvMotSetupResources.InitializeControllerSettingsHeadline;
			report.CurrentSubStep = AdvMotSetupResources.IdentifyingInputParameters;
			backgroundWorker.ReportProgress(0, report);

			// Fetch function strategy
			var IMCF = Lanrovel.Engineering.SystemManager.FunctionStrategyManager.GetFunctionStrategy<IMotorCommissioningWithCalculationExtension>(workerInput.Device);
			// Without the extension strategy, nothing is read or written and the report comes back
			// with only the missing-strategy text.
			if (IMCF == null)
			{
				ReportMissingFunctionStrategy(report);
				return report;
			}
			// Uses the ControllerSettingsInitialization case, not the NormalInitialization used
			// after a motor assignment. The flags it returns select the inputs and drive the
			// calculation below.
			InitializationFlags initializationFlags = IMCF.GetInitializationFlags(workerInput.Device, workerInput.Offset, ControllerInitializationUseCase.ControllerSettingsInitialization);
			IResult<IDictionary<ParameterId, IParameter>> requiredParameters = workerInput.MotorCommissioningStrategy.GetInputParametersControllerSettingsInitialization(workerInput.Device, workerInput.Offset, initializationFlags);
			if (requiredParameters.HasError)
			{
				ReportErrorsAfterGettingInputParameters(requiredParameters, report);
				report.Abort(AdvMotSetupResources.ParameterizationAborted);
				return report;
			}

			report.CurrentSubStep = AdvMotSetupResources.ReadingParameterValues;
			backgroundWorker.ReportProgress(0, report);

			IResult<IList<IParameterValue>> inputValues = ReadParameterValues(backgroundWorker, report, workerInput, requiredParameters.ResultObject, null, ParametersWithPredefinedValueHandling(workerInput.Device));
			if (inputValues.HasError)
			{
				report.Abort(AdvMotSetupResources.ParameterizationAborted);
				return report;
			}

			report.CurrentSubStep = AdvMotSetupResources.Calculating;
			backgroundWorker.ReportProgress(0, report);
			IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> outputValues = workerInput.MotorCommissioningStrategy.InitializeControllerSettings(workerInput.Device, workerInput.Offset, initializationFlags, inputValues.ResultObject, workerInput.RecentlySelectedMotor);
			if (outputValues.HasError)
			{
				report.ReportRtfLine(@"\par\par\b {0}\b0", new object[] { AdvMotSetupResources.ErrorWhileCalculatingParameterValues });
				ReportErrorTextFromStrategyMessage(report, outputValues.ErrorObject);

				report.Abort(AdvMotSetupResources.ParameterizationAborted);
				return report;
			}

			report.CurrentSubStep = AdvMotSetupResources.WritingParameterValues;
			backgroundWorker.ReportProgress(0, report);
			IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> operationResult = WriteParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, outputValues.ResultObject);
			if (operationResult.HasError)
			{
				report.UseCaseResult = UseCaseResult.WithErrors;
			}

			if (UseCaseResult.NotSet == report.UseCaseResult)
			{
				report.UseCaseResult = UseCaseResult.Success;
				report.ReportRtfLine(@"\par\par {0}", new object[] { AdvMotSetupResources.ParameterizationFinishedSuccessfully });
			}
			else
			{
				report.ReportRtfLine(@"\par\par {0}", new object[] { AdvMotSetupResources.ParameterizationFinished });
			}

			return report;
		}

		/// <summary>
		/// Initializes the speed controller part of the controller settings.
		/// </summary>
		/// <param name="backgroundWorker">Background worker used for reporting purposes.</param>
		/// <param name="workerInput">Container taking all the input for the process.</param>
		/// <returns>Report for documentation and result reporting purposes.</returns>
		private static WorkerReport InitializeSpeedController(BackgroundWorker backgroundWorker, WorkerInput workerInput)
		{
			var report = CreateNewWorkerReport(workerInput);

			report.CurrentMainStep = AdvMotSetupResources.InitializeSpeedControllerSettingsHeadline;
			report.CurrentSubStep = AdvMotSetupResources.IdentifyingInputParameters;
			backgroundWorker.ReportProgress(0, report);

			// The flags are fixed to SpeedController, so no strategy lookup is needed for them. A
			// lookup still happens inside ParametersWithPredefinedValueHandling for the read.
			IResult<IDictionary<ParameterId, IParameter>> requiredParameters = workerInput.MotorCommissioningStrategy.GetInputParametersControllerSettingsInitialization(workerInput.Device, workerInput.Offset, InitializationFlags.SpeedController);
			if (requiredParameters.HasError)
			{
				ReportErrorsAfterGettingInputParameters(requiredParameters, report);
				report.Abort(AdvMotSetupResources.ParameterizationAborted);
				return report;
			}

			report.CurrentSubStep = AdvMotSetupResources.ReadingParameterValues;
			backgroundWorker.ReportProgress(0, report);

			IResult<IList<IParameterValue>> inputValues = ReadParameterValues(backgroundWorker, report, workerInput, requiredParameters.ResultObject, null, ParametersWithPredefinedValueHandling(workerInput.Device));
			if (inputValues.HasError)
			{
				report.Abort(AdvMotSetupResources.ParameterizationAborted);
				return report;
			}

			report.CurrentSubStep = AdvMotSetupResources.Calculating;
			backgroundWorker.ReportProgress(0, report);
			IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> outputValues = workerInput.MotorCommissioningStrategy.InitializeControllerSettings(workerInput.Device, workerInput.Offset, InitializationFlags.SpeedController, inputValues.ResultObject, workerInput.RecentlySelectedMotor);
			if (outputValues.HasError)
			{
				report.ReportRtfLine(@"\par\par\b {0}\b0", new object[] { AdvMotSetupResources.ErrorWhileCalculatingParameterValues });
				ReportErrorTextFromStrategyMessage(report, outputValues.ErrorObject);
				report.Abort(AdvMotSetupResources.ParameterizationAborted);
				return report;
			}

			report.CurrentSubStep = AdvMotSetupResources.WritingParameterValues;
			backgroundWorker.ReportProgress(0, report);
			IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> operationResult = WriteParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, outputValues.ResultObject);
			if (operationResult.HasError)
			{
				report.UseCaseResult = UseCaseResult.WithErrors;
			}

			if (UseCaseResult.NotSet == report.UseCaseResult)
			{
				report.UseCaseResult = UseCaseResult.Success;
				report.ReportRtfLine(@"\par\par {0}", new object[] { AdvMotSetupResources.ParameterizationFinishedSuccessfully });
			}
			else
			{
				report.ReportRtfLine(@"\par\par {0}", new object[] { AdvMotSetupResources.ParameterizationFinished });
			}

			return report;
		}

		/// <summary>
		/// Initializes the monitoring settings.
		/// </summary>
		/// <param name="backgroundWorker">Background worker used for reporting purposes.</param>
		/// <param name="workerInput">Container taking all the input for the process.</param>
		/// <returns>Report for documentation and result reporting purposes.</returns>
		private static WorkerReport InitializeMonitoringSettings(BackgroundWorker backgroundWorker, WorkerInput workerInput)
		{
			// Same identify, read, calculate and write sequence as the other single-phase flows,
			// using the strategy's monitoring-settings methods.
			var report = CreateNewWorkerReport(workerInput);

			report.CurrentMainStep = AdvMotSetupResources.InitializeMonitoringSettingsHeadline;
			report.CurrentSubStep = AdvMotSetupResources.IdentifyingInputParameters;
			backgroundWorker.ReportProgress(0, report);

			IResult<IDictionary<ParameterId, IParameter>> requiredParameters =
				workerInput.MotorCommissioningStrategy.GetInputParametersMonitoringSettingsInitialization(workerInput.Device, workerInput.Offset);
			if (requiredParameters.HasError)
			{
				ReportErrorsAfterGettingInputParameters(requiredParameters, report);
				report.Abort(AdvMotSetupResources.ParameterizationAborted);
				return report;
			}

			report.CurrentSubStep = AdvMotSetupResources.ReadingParameterValues;
			backgroundWorker.ReportProgress(0, report);

			IResult<IList<IParameterValue>> inputValues = ReadParameterValues(backgroundWorker, report, workerInput, requiredParameters.ResultObject, null, ParametersWithPredefinedValueHandling(workerInput.Device));
			if (inputValues.HasError)
			{
				report.Abort(AdvMotSetupResources.ParameterizationAborted);
				return report;
			}

			report.CurrentSubStep = AdvMotSetupResources.Calculating;
			backgroundWorker.ReportProgress(0, report);
			IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> outputValues = workerInput.MotorCommissioningStrategy.InitializeMonitoringSettings(
				workerInput.Device, workerInput.Offset, inputValues.ResultObject, workerInput.RecentlySelectedMotor, null);

			if (outputValues.HasError)
			{
				// Backslashes are doubled so the error text is not read as RTF control words when
				// inserted into the log.
				string errorText = outputValues.ErrorObject.ToString().Replace(@"\", @"\\");
				report.ReportRtfLine(@"\par\par\b {0}\b0", new object[] { AdvMotSetupResources.ErrorWhileCalculatingParameterValues });
				report.ReportRtfLine(@"\par\tab\b {0}\b0", new object[] { errorText });
				report.Abort(AdvMotSetupResources.ParameterizationAborted);
				return report;
			}

			report.CurrentSubStep = AdvMotSetupResources.WritingParameterValues;
			backgroundWorker.ReportProgress(0, report);
			IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> operationResult = WriteParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, outputValues.ResultObject);
			if (operationResult.HasError)
			{
				report.UseCaseResult = UseCaseResult.WithErrors;
			}

			if (UseCaseResult.NotSet == report.UseCaseResult)
			{
				report.UseCaseResult = UseCaseResult.Success;
				report.ReportRtfLine(@"\par\par {0}", new object[] { AdvMotSetupResources.ParameterizationFinishedSuccessfully });
			}
			else
			{
				report.ReportRtfLine(@"\par\par {0}", new object[] { AdvMotSetupResources.ParameterizationFinished });
			}

			return report;
		}

		/// <summary>
		/// Estimates the motor parameters and initializes the controller settings without energizing the motor.
		/// </summary>
		/// <param name="backgroundWorker">Background worker used for reporting purposes.</param>
		/// <param name="workerInput">Container taking all the input for the process.</param>
		/// <returns>Report for documentation and result reporting purposes.</returns>
		private static WorkerReport NonEnergized(BackgroundWorker backgroundWorker, WorkerInput workerInput)
		{

			// Runs the estimation steps and then the controller initialization of AssignMotor.
			// Both read and written values are carried into the second phase.
			var report = CreateNewWorkerReport(workerInput);

			// Unlike in AssignMotor, this set starts with the values read for the estimation and
			// then receives the written estimates on top, so phase two needs fewer reads.
			IDictionary<ParameterId, IParameterValue> alreadyKnownParameterValues = new System.Collections.Generic.Dictionary<ParameterId, IParameterValue>();

			report.CurrentMainStep = "Estimate motor parameters";

			report.CurrentSubStep = AdvMotSetupResources.IdentifyingInputParameters;
			backgroundWorker.ReportProgress(0, report);

			IResult<IDictionary<ParameterId, IParameter>> requiredParameters =
				workerInput.MotorCommissioningStrategy.GetInputParametersMotorParameterEstimation(workerInput.Device, workerInput.Offset);
			if (requiredParameters.HasError)
			{
				ReportErrorsAfterGettingInputParameters(requiredParameters, report);
				report.Abort(AdvMotSetupResources.ParameterizationAborted);
				return report;
			}

			report.CurrentSubStep = AdvMotSetupResources.ReadingParameterValues;
			backgroundWorker.ReportProgress(0, report);

			IResult<IList<IParameterValue>> inputValues = ReadParameterValues(backgroundWorker, report, workerInput, requiredParameters.ResultObject, null, ParametersWithPredefinedValueHandling(workerInput.Device));
			if (inputValues.HasError)
			{
				report.Abort(AdvMotSetupResources.ParameterizationAborted);
				return report;
			}

			// Gather input values
			foreach (IParameterValue currentInputValue in inputValues.ResultObject)
			{
				// Each read value is keyed by its own parameter id, so GetParametersToRead can
				// match it against phase two's requirements.
				alreadyKnownParameterValues.Add(currentInputValue.Parameter.Id as ParameterId, currentInputValue);
			}

			report.CurrentSubStep = AdvMotSetupResources.Calculating;
			backgroundWorker.ReportProgress(0, report);
			IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> outputValues =
				workerInput.MotorCommissioningStrategy.EstimateMotorParameters(workerInput.Device, workerInput.Offset, inputValues.ResultObject, workerInput.RecentlySelectedMotor);
			if (outputValues.HasError)
			{
				report.ReportRtfLine(@"\par\par\b {0}\b0", new object[] { AdvMotSetupResources.ErrorWhileCalculatingParameterValues });
				report.ReportRtfLine(@"\par\tab\b {0}\b0", new object[] { outputValues.ErrorObject });
				report.Abort(AdvMotSetupResources.ParameterizationAborted);
				return report;
			}

			report.CurrentSubStep = AdvMotSetupResources.WritingParameterValues;
			backgroundWorker.ReportProgress(0, report);
			// Successful writes then replace the read values of the same ids in the known set.
			IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> intermediateOperationResult = WriteParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, outputValues.ResultObject);

			// Gather calculated values
			UpdateAlreadyKnownParameterValues(alreadyKnownParameterValues, intermediateOperationResult);

			// The same abort rule as AssignMotor applies: only failures at indexes other than
			// 24691 plus Offset stop the flow.
			if (intermediateOperationResult.HasError && AbortAssignMotor(intermediateOperationResult, workerInput))
			{
				report.Abort(AdvMotSetupResources.ParameterizationAborted);
				return report;
			}


			// The second phase starts here; from now on, errors set WithErrors rather than
			// aborting.
			report.CurrentMainStep = AdvMotSetupResources.InitializeControllerSettingsHeadline;

			report.CurrentSubStep = AdvMotSetupResources.IdentifyingInputParameters;
			backgroundWorker.ReportProgress(0, report);

			var IMCF = Lanrovel.Engineering.SystemManager.FunctionStrategyManager.GetFunctionStrategy<IMotorCommissioningWithCalculationExtension>(workerInput.Device);
			if (IMCF == null)
			{
				ReportMissingFunctionStrategy(report);
				return report;
			}
			InitializationFlags initializationFlags = IMCF.GetInitializationFlags(workerInput.Device, workerInput.Offset, ControllerInitializationUseCase.NormalInitialization);
			IResult<IDictionary<ParameterId, IParameter>> requiredInputParameters =
				workerInput.MotorCommissioningStrategy.GetInputParametersControllerSettingsInitialization(workerInput.Device,
				workerInput.Offset, initializationFlags);
			if (requiredInputParameters.HasError)
			{
				ReportErrorsAfterGettingInputParameters(requiredInputParameters, report);
				report.UseCaseResult = UseCaseResult.WithErrors;

			}
			else
			{
				bool abortControllerSettingsInit = false;

				IList<IParameterValue> missingInputValues = null;
				// Both the estimation inputs and the written estimates count as known here, so
				// only the remaining controller inputs are read from the device.
				IDictionary<ParameterId, IParameter> missingParameterIds = GetParametersToRead(
					alreadyKnownParameterValues
					, requiredInputParameters, out missingInputValues);

				if (missingParameterIds != null && 0 < missingParameterIds.Count)
				{
					report.CurrentSubStep = AdvMotSetupResources.ReadingParameterValues;
					backgroundWorker.ReportProgress(0, report);
					IResult<IList<IParameterValue>> inputValuesMissing =
						ReadParameterValues(backgroundWorker, report, workerInput, missingParameterIds, null, ParametersWithPredefinedValueHandling(workerInput.Device));
					if (inputValuesMissing.HasError)
					{
						abortControllerSettingsInit = true;
					}
					else
					{
						MergeValues(missingInputValues, inputValuesMissing);
					}
				}

				if (abortControllerSettingsInit)
				{
					report.ReportRtfLine(@"\par\par\b {0}\b0", new object[] { AdvMotSetupResources.InitializationOfControllerSettingsAborted });
					report.UseCaseResult = UseCaseResult.WithErrors;
				}
				else
				{
					report.CurrentSubStep = AdvMotSetupResources.Calculating;
					backgroundWorker.ReportProgress(0, report);
					IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> controllerParameters =
						workerInput.MotorCommissioningStrategy.InitializeControllerSettings(workerInput.Device, workerInput.Offset,
						initializationFlags, missingInputValues, workerInput.RecentlySelectedMotor);
					if (controllerParameters.HasError)
					{
						report.UseCaseResult = UseCaseResult.WithErrors;
						report.ReportRtfLine(@"\par\par\b {0}\b0", new object[] { AdvMotSetupResources.ErrorWhileCalculatingParameterValues });
						ReportErrorTextFromStrategyMessage(report, controllerParameters.ErrorObject);
						backgroundWorker.ReportProgress(0, report);
					}
					else
					{
						report.CurrentSubStep = AdvMotSetupResources.WritingParameterValues;
						backgroundWorker.ReportProgress(0, report);
						IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> finalOperationResult = WriteParameterValues(backgroundWorker, report, workerInput.IndexParameterManager, controllerParameters.ResultObject);
						if (finalOperationResult.HasError)
						{
							report.UseCaseResult = UseCaseResult.WithErrors;
						}
					}
				}
			}

			// Same closing rule as the other flows: NotSet becomes Success, and anything else
			// keeps its status.
			if (UseCaseResult.NotSet == report.UseCaseResult)
			{
				report.UseCaseResult = UseCaseResult.Success;
				report.ReportRtfLine(@"\par\par {0}", new object[] { AdvMotSetupResources.ParameterizationFinishedSuccessfully });
			}
			else
			{
				report.ReportRtfLine(@"\par\par {0}", new object[] { AdvMotSetupResources.ParameterizationFinished });
			}


			return report;
		}

		/// <summary>
		/// Reads parameter values from the device and reports the parameter values and errors to the dialog.
		/// </summary>
		/// <param name="backgroundWorker">Background worker.</param>
		/// <param name="workerReport">Report object for the background worker.</param>
		/// <param name="workerInput">Input for the background worker.</param>
		/// <param name="inputParameterList">Map of parameters to read.</param>
		/// <param name="acceptRegardlessOfVerifiedFlag">Parameters whose values are accepted even if they are not verified.</param>
		/// <param name="parametersWithPredefinedValueHandling">Parameters that get a predefined value if they are not verified.</param>
		/// <returns>Operation result.</returns>
		private static IResult<IList<IParameterValue>> ReadParameterValues(BackgroundWorker backgroundWorker, WorkerReport workerReport, WorkerInput workerInput, IDictionary<ParameterId, IParameter> inputParameterList, IList<ParameterId> acceptRegardlessOfVerifiedFlag, IList<ParameterId> parametersWithPredefinedValueHandling)
		{
			// values goes to the caller. errors holds failed reads and noValues holds unverified
			// reads without a fallback; only their counts shape the result.
			var values = new List<IParameterValue>();
			var errors = new List<IParameter>();
			var noValues = new List<IParameterValue>();

			// An empty request skips the device, the progress reports and the data change
			// suspension, and returns a successful empty list.
			if (0 < inputParameterList.Count)
			{
				// 100 / Count is integer division, so Truncate leaves it unchanged and progress
				// can never pass 100. Example: 3 parameters give 33 per step, reporting 33, 66 and
				// 99. With more than 100 parameters the increment is 0 and progress stays at 0.
				int increment = System.Convert.ToInt32(System.Math.Truncate((double)(100 / inputParameterList.Count))); // Without truncate it results in a rounding error, which causes a exception due to the range 0-100
				int progress = 0;
				backgroundWorker.ReportProgress(progress, workerReport);

				// Data change is suspended for the whole batch and resumed in the finally block,
				// even when a read throws.
				var comm = Lanrovel.Engineering.SystemManager.GetService<ICommunication>();
				comm.SuspendDataChange();
				try
				{
				
				foreach (KeyValuePair<ParameterId, IParameter> currentEntry in inputParameterList)
				{
					IParameterResult currentResult = workerInput.IndexParameterManager.Read(currentEntry.Value);
					// A failed read is logged with its id, display name and error text and
					// counted, but the loop goes on, so all problems appear in one log.
					if (currentResult.HasError)
					{
						errors.Add(currentEntry.Value);
						workerReport.ReportRtfLine(@"\par\tab\b {0}\tab {1}\tab\b0", new object[] { currentEntry.Key, currentEntry.Value.DisplayName });
						workerReport.ReportRtfLine(@"\par\tab\b\tab {0}\tab {1}\b0", new object[] { AdvMotSetupResources.ErrorWhileReadingParameter, currentResult.Error });
					}
					else
					{
						// Order of checks: a verified value is always taken. Otherwise the accept
						// list is tried, then the predefined-value list, and anything else counts
						// as missing.
						if (currentResult.ParameterValue.IsVerified == true)
						{
							values.Add(currentResult.ParameterValue);
							workerReport.ReportParameterWithValue(currentEntry.Value, currentResult.ParameterValue);
						}
						else if (acceptRegardlessOfVerifiedFlag != null && acceptRegardlessOfVerifiedFlag.Contains(currentEntry.Key))
						{
							// The accept list lets an unverified value through as if verified;
							// every caller in this class passes null for it.
							values.Add(currentResult.ParameterValue);
							workerReport.ReportParameterWithValue(currentEntry.Value, currentResult.ParameterValue);
						}
						else if (parametersWithPredefinedValueHandling != null && parametersWithPredefinedValueHandling.Contains(currentEntry.Key))
						{
							// The strategy is looked up again for each such parameter; the
							// null-conditional turns a missing strategy into a null predefined
							// value.
							var predefinedValue = Lanrovel.Engineering.SystemManager.FunctionStrategyManager.GetFunctionStrategy<IMotorCommissioningWithCalculationExtension>(workerInput.Device)?.
								GetParameterValueWithPredefinedHandling(currentEntry.Value);
							// When no predefined value comes back, the parameter ends up in no
							// list: it is neither counted as an error nor passed on to the
							// calculation.
							if (predefinedValue != null)
							{
								values.Add(predefinedValue);
								// The two layouts differ only in whether a unit column follows the
								// value; the unit goes through GetEscapedUnicode before it is
								// placed in the RTF text.
								if (string.IsNullOrEmpty(currentEntry.Value.Unit))
								{
									workerReport.ReportRtfLine(@"\par\tab {0}\tab {1}", new object[] { currentEntry.Key, currentEntry.Value.DisplayName });
									workerReport.ReportRtfLine(@"\par\tab \tab \b {0} {1}  \tab {2}\tab \b0",
									new object[] { AdvMotSetupResources.ValueIsNotInitialized, AdvMotSetupResources.Using, predefinedValue.ValueText});
								}
								else
								{
									workerReport.ReportRtfLine(@"\par\tab {0}\tab {1}", new object[] { currentEntry.Key, currentEntry.Value.DisplayName });
									workerReport.ReportRtfLine(@"\par\tab \tab \b {0} {1}  \tab {2}\tab {3} \b0",
									new object[] { AdvMotSetupResources.ValueIsNotInitialized, AdvMotSetupResources.Using, predefinedValue.ValueText, GetEscapedUnicode(currentEntry.Value.Unit) });
								}
							}
						}
						else
						{
							// The unverified value still appears in the log, followed by an error
							// line, and is counted through noValues.
							noValues.Add(currentResult.ParameterValue);
							workerReport.ReportParameterWithValue(currentEntry.Value, currentResult.ParameterValue);
							workerReport.ReportRtfLine(@"\par\tab\b\tab {0}\tab {1}\b0", new object[] { AdvMotSetupResources.ErrorWhileReadingParameter, AdvMotSetupResources.ValueIsNotInitialized });
						}
					}
					// Progress advances for every entry, whatever its outcome.
					progress = progress + increment;
					backgroundWorker.ReportProgress(progress, workerReport);
				}
			}
				finally
			{
				comm.ResumeDataChange(false);
			}
		}

			// The result carries the read values even on error, and the error text is only the
			// count. Example: 1 failed read and 2 unverified reads give "3 errors".
			if (0 < errors.Count + noValues.Count)
			{
				return new Result<IList<IParameterValue>>(values, System.Convert.ToString(errors.Count + noValues.Count) + " errors");
			}
			else
			{
				return new Result<IList<IParameterValue>>(values, null);
			}
		}

		/// <summary>
		/// Writes parameter values to the device and reports the parameter values and errors to the dialog.
		/// </summary>
		/// <param name="backgroundWorker">Background worker.</param>
		/// <param name="workerReport">Report object for the background worker.</param>
		/// <param name="parameterManager">Parameter manager that determins the way the parameter is written and that is used for accessing.</param>
		/// <param name="parameterValueList">Parameter values prepared for write operation.</param>
		/// <returns>Operation result.</returns>
		private static IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> WriteParameterValues(BackgroundWorker backgroundWorker, WorkerReport workerReport, IIndexParameterManager parameterManager, ICollection<KeyValuePair<ParameterId, IResult<object, IParameterValue>>> parameterValueList)
		{
			// Despite its name, this dictionary receives every processed entry. Successful writes
			// keep their original result and failed ones get an error result, so callers tell them
			// apart by HasError.
			IDictionary<ParameterId, IResult<object, IParameterValue>> failedOperations = new System.Collections.Generic.Dictionary<ParameterId, IResult<object, IParameterValue>>();
			// Null and empty lists both count as errors with an empty dictionary; AbortAssignMotor
			// then finds no failed index and returns false.
			if (null == parameterValueList)
			{
				return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(failedOperations, "Parameter value list is null.");
			}
			if (0 == parameterValueList.Count)
			{
				return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(failedOperations, "Parameter value list is empty.");
			}
			bool parameterWriteError = false;
			// Same integer step as in ReadParameterValues. Example: 7 values give 14 per step, so
			// progress ends at 98.
			int increment = System.Convert.ToInt32(System.Math.Truncate((double)(100 / parameterValueList.Count))); // Without truncate it results in a rounding error, which causes a exception due to the range 0-100
			int progress = 0;
			backgroundWorker.ReportProgress(progress, workerReport);

			var comm = Lanrovel.Engineering.SystemManager.GetService<ICommunication>();
			comm.SuspendDataChange();
			try
			{

				foreach (KeyValuePair<ParameterId, IResult<object, IParameterValue>> currentValueOperation in parameterValueList)
			{
				// Progress advances first, so the report at the end of the iteration already
				// includes the current entry.
				progress = progress + increment;

				// An entry with a null result or a null context object sets the error flag, but it
				// is not logged, not added to the dictionary and gets no progress report.
				if (currentValueOperation.Value?.ContextObject == null)
				{
					parameterWriteError = true;
				}
				else
				{
					// parameterValueList is only a collection of pairs and may repeat a key.
					// Removing the key first keeps the Add calls below from throwing, so the last
					// entry for a key wins.
					if (failedOperations.ContainsKey(currentValueOperation.Key))
					{
						failedOperations.Remove(currentValueOperation.Key);
					}
					IParameter adaptedParameter = null;
					if (currentValueOperation.Value.ResultObject != null)
					{
						adaptedParameter = currentValueOperation.Value.ResultObject.Parameter;
					}
					// Display name and unit fall back to empty text when there is no result value,
					// so the log line can still be formatted.
					string parameterDisplayName = string.Empty;
					if (adaptedParameter != null)
					{
						parameterDisplayName = adaptedParameter.DisplayName;
					}

					string newValueText = string.Empty;
					// The context object can be the original value text or an IParameterValue.
					// Only the string form seeds the displayed text, and a result with a non-null
					// Value overrides it with its ValueText.
					string originalValueText = currentValueOperation.Value.ContextObject as string;
					if(originalValueText != null)
					{
						newValueText = originalValueText;
					}
					if (currentValueOperation.Value.ResultObject?.Value != null)
					{
						newValueText = currentValueOperation.Value.ResultObject.ValueText;
					}

					string unitText = string.Empty;
					if (adaptedParameter != null && false == string.IsNullOrEmpty(adaptedParameter.Unit))
					{
						unitText = GetEscapedUnicode(adaptedParameter.Unit);
					}

					// An entry is rejected without a write when the calculation reported an error,
					// produced no value or produced an invalid one.
					if (currentValueOperation.Value.HasError || currentValueOperation.Value.ResultObject == null || !currentValueOperation.Value.ResultObject.IsValid)
					{
						var error = currentValueOperation.Value.ErrorObject as ParameterValueCreationError;
						// A creation error with reason LinearValue is skipped entirely: no error
						// flag, no log line, no dictionary entry and no progress report.
						if(error != null && error.Reason == ParameterValueCreationFailedReason.LinearValue)
						{
							// Ignore
							continue;
						}
						else
						{
							// Other rejections keep the strategy's own result, so its ErrorObject
							// is what the log shows.
							parameterWriteError = true;
							failedOperations.Add(currentValueOperation.Key, currentValueOperation.Value);
							workerReport.ReportRtfLine(@"\par\tab\b {0}\tab {1}\tab {2}\tab {3}\b0", new object[] { currentValueOperation.Key.IdString, parameterDisplayName, newValueText, unitText});
							workerReport.ReportRtfLine(@"\par\tab\tab\b {0}\tab {1}\b0", new object[] { AdvMotSetupResources.InvalidParameterValue, currentValueOperation.Value.ErrorObject});
						}
					}
					else
					{
						// A linear range option on the parameter, together with an IParameterValue
						// context, is the case this method reports as corrected. It sets
						// ParameterValuesCorrected and adds the correction notes below.
						ILinearValue linearValue = currentValueOperation.Value.ResultObject.Parameter.Option as ILinearValue;
						IParameterValue originalValue = currentValueOperation.Value.ContextObject as IParameterValue;
						IParameterResult currentSingleWriteResult = parameterManager.Write(currentValueOperation.Value.ResultObject);
						if (currentSingleWriteResult.HasError)
						{
							parameterWriteError = true;
							// The new result keeps the context and the value but adds an error
							// text, so UpdateAlreadyKnownParameterValues skips it and
							// AbortAssignMotor sees the failure.
							failedOperations.Add(currentValueOperation.Key, new Result<object, IParameterValue>(currentValueOperation.Value.ContextObject, currentValueOperation.Value.ResultObject, "Writing value to device failed"));
							workerReport.ReportRtfLine(@"\par\tab\b {0}\tab {1}\tab {2}\tab {3}\b0", new object[] { currentValueOperation.Key.IdString, parameterDisplayName, newValueText, unitText});
							workerReport.ReportRtfLine(@"\par\tab\b\tab {0}\tab {1}\b0", new object[] { AdvMotSetupResources.ErrorWhileWritingParameter, currentSingleWriteResult.Error});
						}
						else
						{
							failedOperations.Add(currentValueOperation.Key, currentValueOperation.Value);
							// Corrected values are logged in bold; plain written values use the
							// non-bold line below.
							if (linearValue != null && originalValue != null)
							{
								workerReport.ReportRtfLine(@"\par\tab\b {0}\tab {1}\tab {2}\tab {3}\b0", new object[] { currentValueOperation.Key.IdString, parameterDisplayName, newValueText, unitText});
							}
							else
							{
								workerReport.ReportRtfLine(@"\par\tab {0}\tab {1}\tab {2}\tab {3}", new object[] { currentValueOperation.Key.IdString, parameterDisplayName, newValueText, unitText});
							}
						}
						// The correction notes follow whether or not the write succeeded. They
						// show the original value, the range's LowLimit and HighLimit, and the
						// value used.
						if (originalValue != null && linearValue != null)
						{
							workerReport.ParameterValuesCorrected = true;

							// With a unit, the WithUnit note formats place the escaped unit after
							// each value.
							if (string.IsNullOrEmpty(originalValue.Parameter.Unit))
							{
								workerReport.ReportRtfLine(@"\par\tab\tab\b {0}\b0", new object[] 
									{string.Format(AdvMotSetupResources.ParameterCorrectionNote1,
									originalValue.ValueText, linearValue.LowLimit.ValueText, linearValue.HighLimit.ValueText) });
								workerReport.ReportRtfLine(@"\par\tab\tab\b {0}\b0",
									new object[] { string.Format(AdvMotSetupResources.ParameterCorrectionNote2, currentValueOperation.Value.ResultObject.ValueText) });
							}
							else
							{
								workerReport.ReportRtfLine(@"\par\tab\tab\b {0}\b0",
									new object[] { string.Format(AdvMotSetupResources.ParameterCorrectionWithUnitNote1,
									originalValue.ValueText, GetEscapedUnicode(originalValue.Parameter.Unit),
									linearValue.LowLimit.ValueText, linearValue.HighLimit.ValueText, GetEscapedUnicode(originalValue.Parameter.Unit)) });
								workerReport.ReportRtfLine(@"\par\tab\tab\b {0}\b0",
									new object[] { string.Format(AdvMotSetupResources.ParameterCorrectionWithUnitNote2,
									currentValueOperation.Value.ResultObject.ValueText, GetEscapedUnicode(originalValue.Parameter.Unit)) });
							}
						}
					}
						backgroundWorker.ReportProgress(progress, workerReport);
					}
			}
			}
			finally
			{
				// Resumed in finally, so an exception from Write does not leave data change
				// suspended.
				comm.ResumeDataChange(false);
			}
			
			// The flag is also set by entries that never reach the dictionary, so HasError can be
			// true while every dictionary entry succeeded. In that case AbortAssignMotor returns
			// false.
			if (parameterWriteError)
			{
				return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(failedOperations, "At least one parameter value could not be set successfully.");
			}
			else
			{
				return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(failedOperations, null);
			}
		}

		/// <summary>
		/// Reports the errors that where returned from the strategy as a report to backgroundworker.
		/// </summary>
		/// <param name="inputParameters">Result object of <c>GetInputParametersCommonMotorParameterization()</c>.</param>
		/// <param name="report"><c>WorkerReport</c> instance to which the error are reported.</param>
		private static void ReportErrorsAfterGettingInputParameters(IResult<IDictionary<ParameterId, IParameter>> inputParameters, WorkerReport report)
		{
			// Relies on ResultObject being filled even when HasError is set: the strategy marks
			// each unavailable parameter with a null IParameter, and only those keys are listed.
			report.ReportRtfLine(@"\par \b {0}\b0\par", new object[] { AdvMotSetupResources.TheFollowingParametersAreNotAvailable });
			foreach (KeyValuePair<ParameterId, IParameter> currentEntry in inputParameters.ResultObject)
			{
				if (null == currentEntry.Value)
				{
					report.ReportRtfLine(@"\par\tab\b {0}\b0", new object[] { currentEntry.Key.IdString });
				}
			}
		}

		private static WorkerReport CreateNewWorkerReport(WorkerInput workerInput)
		{
			// Builds a fresh report from the strategy, the selected motor, the device description
			// from ILxdDescriptionManager and the device's display name.
			var lxdDevice = SystemManager.GetService<Lanrovel.Engineering.Device.Contracts.Services.ILxdDescriptionManager>().GetLxd(workerInput.Device);

			return new WorkerReport(
				workerInput.MotorCommissioningStrategy,
				workerInput.RecentlySelectedMotor,
				lxdDevice,
				workerInput.Device.DisplayName);
		}

		/// <summary>
		/// Reports the errors that where returned from the strategy as a report to the background worker.
		/// </summary>
		/// <param name="report"><c>WorkerReport</c> instance to which the error are reported.</param>
		/// <param name="errorObject">Error result returned from strategy.</param>
		private static void ReportErrorTextFromStrategyMessage(WorkerReport report, object errorObject)
		{
			// Each newline-separated segment becomes its own RTF line, and an empty segment, as
			// from two newlines in a row, becomes an empty tabbed line. Example: segments "Limit",
			// "" and "C:\x" give three lines, the last written as C:\\x.
			foreach (var errorarray in errorObject.ToString().Split(new char[] { '\n' }))
			{
				if (string.IsNullOrEmpty(errorarray))
				{
					report.ReportRtfLine(@"\par\tab", new object[] { "" });
				}
				else
				{
					// Backslashes are doubled so RTF shows them as text instead of starting a
					// control word.
					string ErrorString = errorarray.Replace(@"\", @"\\");
					report.ReportRtfLine(@"\par\tab\b {0}\b0", new object[] { ErrorString });
				}
			}
		}
	}
}
