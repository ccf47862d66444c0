using System.Collections.Generic;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.Device.Contracts.Strategies
{
    /// <summary>
    /// Names the parameters of a device that are observed cyclically and is told their new values
    /// (it hands the states it reads from them on to the state notification services).
    /// </summary>
    public interface IParameterObservation
    {
        ICollection<ParameterId> ParametersToObserve { get; }

        void NotifyObservedValueChanged(ParameterId parameterId, IParameterValue parameterValue);
    }
}
