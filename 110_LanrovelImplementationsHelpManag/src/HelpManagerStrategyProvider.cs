using System.Linq;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities.Strategies;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Implementations.HelpManager.Utilities.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Implementations.HelpManager.FileReading;

namespace Lanrovel.Implementations.HelpManager.Utilities
{
    /// <summary>
    /// Strategy provider for the HelpManager.
    /// </summary>
    public static class HelpManagerStrategyProvider
    {
        /// <summary>
        /// The last encoded type and its strategy are cached for each kind. This static state is
        /// shared by all callers.
        /// </summary>
        private static string _actualEncodedTypeChm;
        private static string _actualEncodedTypeHints;
        private static IDeviceChmStrategy _deviceChmStrategy;
        private static IDeviceHintsStrategy _deviceHintsStrategy;

        /// <summary>
        /// Returns the helpmanager strategy for the hints.
        /// </summary>
        /// <param name="encodedType">The encoded type.</param>
        /// <returns></returns>
        public static IDeviceHintsStrategy DeviceHintsStrategy(string encodedType)
        {
            if (string.IsNullOrEmpty(encodedType))
            {
                return null;
            }

            // Cache hit: the same encoded type reuses the strategy chosen before.
            if (encodedType == _actualEncodedTypeHints && _deviceHintsStrategy != null)
            {
                return _deviceHintsStrategy;
            }

            // hints are device depended
            _actualEncodedTypeHints = encodedType;
            // Product lines are tried in a fixed order and the first match wins, so order only
            // matters if two prefixes overlap.
            IDeviceHintsStrategy ret9400 = new Device9400HintsStrategy();
            if (!string.IsNullOrEmpty(ret9400.GetProductLine(encodedType)))
            {
                _deviceHintsStrategy = ret9400;
                return ret9400;
            }

            IDeviceHintsStrategy ret8400 = new Device8400HintsStrategy();
            if (!string.IsNullOrEmpty(ret8400.GetProductLine(encodedType)))
            {
                _deviceHintsStrategy = ret8400;
                return ret8400;
            }

            IDeviceHintsStrategy retI900 = new DeviceI900HintsStrategy();
            if (!string.IsNullOrEmpty(retI900.GetProductLine(encodedType)))
            {
                _deviceHintsStrategy = retI900;
                return retI900;
            }

            IDeviceHintsStrategy retI700 = new DeviceI700HintsStrategy();
            if (!string.IsNullOrEmpty(retI700.GetProductLine(encodedType)))
            {
                _deviceHintsStrategy = retI700;
                return retI700;
            }

            IDeviceHintsStrategy retI500 = new DeviceI500HintsStrategy();
            if (!string.IsNullOrEmpty(retI500.GetProductLine(encodedType)))
            {
                _deviceHintsStrategy = retI500;
                return retI500;
            }

            // With no match, the default strategy is cached and also returned, so a later call
            // with the same type returns the same cached default.
            _deviceHintsStrategy = new DeviceDefaultHintsStrategy();

            return _deviceHintsStrategy;
        }

        /// <summary>
        /// Returns the helpmanager strategy for the chm (help pages) links.
        /// </summary>
        /// <param name="encodedType">The encoded type.</param>
        /// <returns></returns>
        public static IDeviceChmStrategy DeviceChmStrategy(string encodedType)
        {
            if (string.IsNullOrEmpty(encodedType))
            {
                return null;
            }

            // Cache hit: reuses the chosen strategy, including its cached per-parameter state.
            if (encodedType == _actualEncodedTypeChm && _deviceChmStrategy != null)
            {
                return _deviceChmStrategy;
            }

            _actualEncodedTypeChm = encodedType;

            // chm links are independent from the device, but dependent up on the product line (and/or other...)
            IDeviceChmStrategy retI500 = new DeviceI500ChmStrategy();
            if (retI500.IsProductLineForStrategy(encodedType))
            {
                _deviceChmStrategy = retI500;
                return retI500;
            }

            IDeviceChmStrategy retI700 = new Devicei700ChmStrategy();
            if (retI700.IsProductLineForStrategy(encodedType))
            {
                _deviceChmStrategy = retI700;
                return retI700;
            }

            IDeviceChmStrategy retI900 = new DeviceI900ChmStrategy();
            if (retI900.IsProductLineForStrategy(encodedType))
            {
                _deviceChmStrategy = retI900;
                return retI900;
            }

            IDeviceChmStrategy ret8400 = new Device8400ChmStrategy();
            if (ret8400.IsProductLineForStrategy(encodedType))
            {
                _deviceChmStrategy = ret8400;
                return ret8400;
            }

            IDeviceChmStrategy ret9400 = new Device9400ChmStrategy();
            if (ret9400.IsProductLineForStrategy(encodedType))
            {
                _deviceChmStrategy = ret9400;
                return ret9400;
            }

            IDeviceChmStrategy retController = new DeviceControllerChmStrategy();
            if (retController.IsProductLineForStrategy(encodedType))
            {
                _deviceChmStrategy = retController;
                return retController;
            }

            // As in the hints lookup, the default strategy is cached and also returned, so the
            // result is non-null for any non-empty type.
            _deviceChmStrategy = new DeviceDefaultChmStrategy();

            return _deviceChmStrategy;
        }
    }
}
