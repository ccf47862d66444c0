using System;
using Lanrovel.Engineering.Device.Contracts.Services.Identification;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using System.Collections.Generic;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using Lanrovel.Engineering.Device.Contracts.Services;

namespace Lanrovel.Engineering.DeviceStrategies.Strategies
{
    /// <summary>
    /// Class for the definition of the strategie "Object 1000 observation" for I1000.
    /// Observes object 0x1000 without further evaluation of its value changes.
    /// </summary>
    public class ObjectObservationI1000 : IParameterObservation, IDeviceStrategy
    {
        /// <summary>
        /// Both observation classes expose a settable Device, which is passed to every
        /// notification.
        /// </summary>
        public IDevice Device { get; set; }

        public ICollection<ParameterId> ParametersToObserve
        {
            get
            {
                // 1000
                return new List<ParameterId> { new IndexId(0x1000, 0) };
            }
        }

        public void NotifyObservedValueChanged(ParameterId parameterId, IParameterValue parameterValue)
        {
        }

    }
}
