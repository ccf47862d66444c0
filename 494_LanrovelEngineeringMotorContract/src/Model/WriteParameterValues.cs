/*
 * Declares the delegate shape for writing values keyed by ParameterId through an
 * IParameterManager. IMotorCommissioningWithCalculationService.WriteParameterValues has the same
 * shape but takes an IDevice instead.
 */
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using System.Collections.Generic;

namespace Lanrovel.Engineering.Motor.Contracts.Model
{
    public delegate IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> WriteParameterValues(
        IParameterManager parameterManager,
        ICollection<KeyValuePair<ParameterId, IResult<object, IParameterValue>>> parameterValueList,
        IRtfReport report);
}
