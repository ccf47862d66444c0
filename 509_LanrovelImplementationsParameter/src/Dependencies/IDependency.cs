using System.Collections.Generic;

using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Implementations.Parameter.Dependencies
{
    /// <summary>
    /// Contract for reacting to a change of one parameter whose value affects others; the returned
    /// list carries the new value of the changed parameter plus those of its dependants.
    /// </summary>
    internal interface IDependency
    {
        /// <summary>
        /// Handling of Parameter Dependency while switching the parameter in the current set
        /// </summary>
        /// <param name="parameter">Parameter object</param>
        /// <param name="parameterValue">ParameterValue object</param>
        /// <returns>Returns new ParameterValue and Bitwise Value along with the dependant parameter's  new ParameterValue and Bitwise Value </returns>
        List<IParameterValue> Execute(ParameterBase parameter, IParameterValue parameterValue);
    }
}
