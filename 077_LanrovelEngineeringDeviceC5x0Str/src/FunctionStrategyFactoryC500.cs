/*
 * Hands out C5x0-specific function strategies for a device. GetFunctionStrategy first asks
 * C500EncodedTypeEquator.Isc550 whether the context is an IDevice whose encoded type starts with
 * one of the supported prefixes. It then matches the requested interface and returns a new
 * instance whose Context is that same object. An unsupported device and an unlisted interface both
 * yield null, which callers must handle.
 */
using System;
using Lanrovel.Engineering.ParameterMenu.Contracts.FunctionExtensions;
using Lanrovel.Engineering.ErrorTextsExportManager.Contracts.Services;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.FunctionExtensions;
using Lanrovel.Engineering.DeviceC5x0.Strategies.FunctionStrategies;
using Lanrovel.Engineering.Device.ControllerPlatform.FunctionStrategy;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.AddIn.Devicec500.FunctionExtensions;

namespace Lanrovel.Engineering.DeviceC5x0.Strategies
{
    public class FunctionStrategyFactoryC500 : IFunctionStrategyFactory
    {
        /// <summary>
        /// Types are compared for exact equality, so asking for a base or derived interface of a
        /// listed one falls through to null. Each call builds a fresh object.
        /// </summary>
        public TStrategyType GetFunctionStrategy<TStrategyType>(object context) where TStrategyType : class, IFunctionStrategy
        {
            // Isc550 returns false for a null or non-IDevice context and for a device without an
            // encoded type, so the strategies below receive an IDevice as Context.
            if (C500EncodedTypeEquator.Isc550(context))
            {
                // Export Error Text PFE
                if (typeof(TStrategyType) == typeof(IExportErrorTextFunctionExtension))
                {
                    var strategy = new ExportErrorTextFunctionExtension() { Context = context };
                    return strategy as TStrategyType;
                }
                // Reset Errors
                if (typeof(TStrategyType) == typeof(IResetErrorFunctionStrategy))
                {
                    var strategy = new ResetErrorStrategy() { Context = context };
                    return strategy as TStrategyType;
                }
                // Parameter Menu Function Strategy
                if (typeof(TStrategyType) == typeof(IParameterMenuExtension))
                {
                    var strategy = new ParameterMenuExtension() { Context = context };
                    return strategy as TStrategyType;
                }
                // Application Credit Function Strategy
                if (typeof(TStrategyType) == typeof(IApplicationFilesTransferExtension))
                {
                    var strategy = new ApplicationCreditExtension() { Context = context };
                    return strategy as TStrategyType;
                }
                // Device Lock Function Strategy
                if (typeof(TStrategyType) == typeof(ILockApplicationFilesTransferExtension))
                {
                    var strategy = new DeviceLockExtension() { Context = context };
                    return strategy as TStrategyType;
                }
                // Version Info Panel FunctionStrategy
                if (typeof(TStrategyType) == typeof(IGetVersionForInfoPanelExtension))
                {
                    var strategy = new GetVersionForInfoPanelExtension() { Context = context };
                    return strategy as TStrategyType;
                }
            }

            // the controller is not supported
            return null;
        }
    }
}
