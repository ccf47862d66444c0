/*
 * Creates function strategies only for devices whose encoded type marks them as DrivePLC, and
 * returns null for any other context or device. It also returns null for any requested type other
 * than the two it matches.
 */
namespace Lanrovel.Engineering.DeviceDrivePlc.Strategies.FunctionExtensions
{
    using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
    using Lanrovel.Model.Device;
    using global::Engineering.ComponentModel.FunctionStrategies;

    /// <inheritdoc />
    /// <summary>
    /// Provides the function strategies of the DrivePLC device.
    /// </summary>
    public class FunctionStrategyFactoryDrivePLC : IFunctionStrategyFactory
    {
        /// <inheritdoc />
        public TStrategyType GetFunctionStrategy<TStrategyType>(object context)
            where TStrategyType : class, IFunctionStrategy
        {
            // The short-circuit means IsDeviceDrivePLC is reached only with an IDevice.
            if (context is not IDevice device || EncodedTypeEquatorDrivePlc.IsDeviceDrivePLC(device) == false)
            {
                return null;
            }

            // The comparison is exact, so requesting a base or derived interface of these types
            // yields null.
            if (typeof(TStrategyType) == typeof(IDeviceDescriptionStatusExtension))
            {
                return new DeviceDescriptionStatusExtension { Device = device } as TStrategyType;
            }

            if (typeof(TStrategyType) == typeof(IResetErrorFunctionStrategy))
            {
                // This strategy receives the device through Context, while the status extension
                // above receives it through Device.
                return new ResetErrorStrategy { Context = device } as TStrategyType;
            }

            return null;
        }
    }
}
