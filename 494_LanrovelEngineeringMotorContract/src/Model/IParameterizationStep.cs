namespace Lanrovel.Engineering.Motor.Contracts.Model {
    using System.Collections.Generic;
    using Lanrovel.Engineering.Motor.Contracts.Model;
    using Lanrovel.Engineering.Motor.Contracts.Services;
    using Lanrovel.Engineering.Parameter.Contracts.Model;


    /// <summary>
    /// Step in parameterization process (part of a pattern).
    /// </summary>
    public interface IParameterizationStep {
        /// <summary>
        /// Executes the specific parameterization step.
        /// </summary>
        /// <param name="report">Report which should be filled during the calculations.</param>
        /// <param name="writeParameterValues">Parameter values to be written.</param>
        /// <param name="alreadyKnownParameterValues">In RAM written values are stored in this dictionary. Needed to be able to calculate the extended values without writing to the device in between.</param>
        /// <param name="abortEnclosingUseCaseAfterError">If computed results for a step could not be written, further calculation makes no sense, because it is based on erroneous results. <c>true</c> if use case should be aborted after an error, i.e. return without writing anything. <c>false</c> if possibly proper parameters in following steps could be written.</param>
        /// <returns>The resulting list of parameter values that might be needed by a succeeding step. <c>null</c> if it is not needed.</returns>
        IResult<IList<IParameterValue>> Execute(IRtfReport report, WriteParameterValues writeParameterValues, IDictionary<ParameterId, IParameterValue> alreadyKnownParameterValues, bool abortEnclosingUseCaseAfterError);
    }
}
