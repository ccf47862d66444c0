namespace Lanrovel.Engineering.Motor.Contracts.Model {
    using System.Collections.Generic;
    using Lanrovel.Engineering.Motor.Contracts.Model;
    using Lanrovel.Engineering.Motor.Contracts.Services;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.Model.Device;


    /// <summary>
    /// Step in parameterization process (part of a pattern).
    /// </summary>
    public class ParameterizationStepBase : IParameterizationStep {
        /// <summary>Tracing instance.</summary>
        protected readonly ITracing tracing;

        /// <summary>Service to call functions of the Parameter and Tag services.</summary>
        protected readonly IParameterManager parameterManager;

        /// <summary>The device.</summary>
        protected readonly IDevice device;

        /// <summary>
        /// Offset of the wizard parameters compared to the physical parameters.
        /// </summary>
        protected readonly int parameterOffset;

        /// <summary>Function strategy.</summary>
        protected readonly IMotorCommissioningWithCalculationExtension functionStrategy;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterizationStepBase"/> class.
        /// </summary>
        /// <param name="device">Device related to the operation.</param>
        /// <param name="parameterOffset">Parameter offset between wizard and physical parameters.</param>
        public ParameterizationStepBase(IDevice device, int parameterOffset) {
            // The services are resolved once per instance, so a step stays bound to the services
            // and device present when it was built.
            tracing = SystemManager.GetTracing(this);

            parameterManager = SystemManager.GetService<IParameterManager>();
            this.device = device;
            this.parameterOffset = parameterOffset;
            // The function strategy is looked up for this device, so the device is needed here;
            // the strategy is not looked up again later.
            functionStrategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IMotorCommissioningWithCalculationExtension>(device);
        }

        /// <summary>
        /// Executes this work task.
        /// </summary>
        /// <param name="report">Report instance.</param>
        /// <param name="writeParameterValues">Parameter values to be written.</param>
        /// <param name="alreadyKnownParameterValues">In RAM written values are stored in this dictionary. Needed to be able to calculate the extended values without writing to the device in between.</param>
        /// <param name="abortEnclosingUseCaseAfterError">If computed results for a step could not be written, further calculation makes no sense, because it is based on erroneous results. <c>true</c> if use case should be aborted after an error, i.e. return without writing anything. <c>false</c> if possibly proper parameters in following steps could be written.</param>
        /// <returns>The resulting list of parameter values that might be needed by a succeeding step. <c>null</c> if it is not needed.</returns>
        public virtual IResult<IList<IParameterValue>> Execute(IRtfReport report, WriteParameterValues writeParameterValues, IDictionary<ParameterId, IParameterValue> alreadyKnownParameterValues, bool abortEnclosingUseCaseAfterError) {
            // The base step writes nothing and returns null, which the interface defines as no
            // result needed by a succeeding step.
            return null;
        }

        /// <summary>
        /// Updates the already known parameter values.
        /// </summary>
        /// <param name="alreadyKnownParameterValues">Dictionary to be updated.</param>
        /// <param name="recentWriteResult">Most recent write result.</param>
        protected static void UpdateAlreadyKnownParameterValues(IDictionary<ParameterId, IParameterValue> alreadyKnownParameterValues, IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> recentWriteResult) {
            // Precondition: recentWriteResult and its ResultObject must not be null, as neither is
            // checked before enumeration.
            foreach (KeyValuePair<ParameterId, IResult<object, IParameterValue>> subResult in recentWriteResult.ResultObject) {
                // Only successful writes update the map, so a failed write keeps any value known
                // earlier for that parameter.
                if (!subResult.Value.HasError) {
                    // Remove before Add replaces an existing entry. Add alone throws
                    // ArgumentException for a key already present, and Remove on a missing key
                    // only returns false.
                    alreadyKnownParameterValues.Remove(subResult.Key);
                    alreadyKnownParameterValues.Add(subResult.Key, subResult.Value.ResultObject);
                }
            }
        }

        /// <summary>
        /// Adds the result lists.
        /// </summary>
        /// <param name="recentWriteResult">The recent write result to be added to the result list.</param>
        /// <param name="resultList">The result list to be extended.</param>
        protected static void AddToResultList(IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> recentWriteResult, IList<IParameterValue> resultList) {
            // Any null input makes this a no-op rather than an error.
            if (recentWriteResult == null || recentWriteResult.ResultObject == null || resultList == null) {
                return;
            }

            // Sub-results are not filtered by HasError, so entries of failed writes are added as
            // well, in the dictionary's enumeration order.
            foreach (KeyValuePair<ParameterId, IResult<object, IParameterValue>> subResult in recentWriteResult.ResultObject) {
                resultList.Add(subResult.Value.ResultObject);
            }
        }
    }
}
