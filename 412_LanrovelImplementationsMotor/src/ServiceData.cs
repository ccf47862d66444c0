using System.Collections.Generic;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Motor.Contracts.Strategies;

using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.Motor
{
    /// <summary>
    ///   Encapsulates all necessary data of a service.
    /// </summary>
    internal class ServiceData
    {
        /// <summary>
        ///   Gets the associated device of the service.
        /// </summary>
        internal IDevice Device { get; private set; }

        /// <summary>
        ///   Gets the parameter offset to use in order to get the real parameter ids.
        /// </summary>
        internal int ParameterOffset { get; private set; }

        /// <summary>
        ///   Gets the device specific strategy.
        /// </summary>
        internal IMotorCommissioning DeviceStrategy { get; private set; }

        /// <summary>
        ///   Gets the function strategy for calculations.
        /// </summary>
        internal IMotorCommissioningWithCalculationExtension FunctionStrategy { get; private set; }

        /// <summary>
        ///   Gets the parameter values that are already known.
        /// </summary>
        internal IDictionary<ParameterId, IParameterValue> AlreadyKnownParameterValues { get; }

        /// <summary>
        ///   Initializes a new instance of the <see cref = "ServiceData" /> class.
        /// </summary>
        /// <param name = "device">The associated target device.</param>
        /// <param name = "parameterOffset">The parameter offset to use.</param>
        /// <param name = "deviceStrategy">The device specific strategy.</param>
        /// <param name = "functionStrategy">The function strategy for calculations.</param>
        internal ServiceData(IDevice device, int parameterOffset, IMotorCommissioning deviceStrategy, IMotorCommissioningWithCalculationExtension functionStrategy)
        {
            this.Device = device;
            // The offset is stored unchecked, so zero and negative values are accepted as given.
            this.ParameterOffset = parameterOffset;
            // Both strategies are stored without null checks. Either may be null, and callers must
            // handle that before use.
            this.DeviceStrategy = deviceStrategy;
            this.FunctionStrategy = functionStrategy;
            // The dictionary starts empty for each instance and is never shared between services.
            // The property has no setter, so the reference stays fixed while callers add or
            // replace values. A second Add with the same ParameterId throws, but indexer
            // assignment overwrites.
            this.AlreadyKnownParameterValues = new Dictionary<ParameterId, IParameterValue>();
        }
    }
}
