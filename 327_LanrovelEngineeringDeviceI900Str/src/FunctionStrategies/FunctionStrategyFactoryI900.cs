/*
 * Hands out i900 function strategies. When I900EncodedTypeEquator.IsI900 accepts the context, the
 * requested interface type is compared against a fixed set of types and a new instance of the
 * matching class is created with the context attached. Each call builds a fresh object, and
 * nothing is cached. For a context that is not i900, or a type that is not in the set, the result
 * is null.
 */
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.AddIn.DeviceI900Base;
using Lanrovel.Engineering.ApplicationLogic.Contracts.FunctionExtensions;
using Lanrovel.Engineering.DeviceI900.Strategies.Security;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Device.ControllerPlatform.FunctionStrategy;
using Lanrovel.Engineering.ErrorTextsExportManager.Contracts.Services;
using Lanrovel.Engineering.FunctionExtensionLibrary.IdentificationObjects;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.FunctionExtensions;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.ParameterFileManager.Contracts.FunctionExtensions;
using Lanrovel.Engineering.ParameterMenu.Contracts.FunctionExtensions;
using Lanrovel.Engineering.Security.Contracts.Strategies;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.FunctionExtensions;
using Lanrovel.Gui.FunctionExtensions;

namespace Lanrovel.Engineering.DeviceI900.Strategies.FunctionStrategies
{
    /// <summary>
    /// Function strategy factory.
    /// </summary>
    public class FunctionStrategyFactoryI900 : IFunctionStrategyFactory
    {
        #region IFunctionStrategyFactory Members

        /// <summary>
        /// Gets a function strategy instance based on the function strategy type. 
        /// </summary>
        /// <typeparam name="TStrategyType">The type of the strategy.</typeparam>
        /// <param name="context">
        /// An context object which normally is the function extension.
        /// </param>
        /// <returns>
        /// The function strategy instance.
        /// </returns>
        public TStrategyType GetFunctionStrategy<TStrategyType>(object context) where TStrategyType : class, IFunctionStrategy
        {
            // Gate for all branches, so a non-i900 context always falls through to the null
            // result.
            if (I900EncodedTypeEquator.IsI900(context))
            {
                if (typeof(TStrategyType) == typeof(IParameterMenuExtension))
                {
                    // The context is attached unchanged; the as-cast gives null if the created
                    // class does not implement TStrategyType.
                    return new ParameterMenuExtension() { Context = context } as TStrategyType;
                }
                else if (typeof(TStrategyType) == typeof(IParameterFileExtension))
                {
                    return new ParameterFileExtension() { Context = context } as TStrategyType;
                }
                else if (typeof(TStrategyType) == typeof(IApplicationFilesTransferExtension))
                {
                    return new ApplicationCreditExtension() { Context = context } as TStrategyType;
                }
                else if (typeof(TStrategyType) == typeof(IMotorThermalSensorCommissioningExtension))
                {
                    return new MotorThermalSensorCommissioningExtension() { Context = context } as TStrategyType;
                }
                else if (typeof(TStrategyType) == typeof(IIdentificationObjectsFunctionExtension))
                {
                    return new IdentificationObjectsCanOpen() { Context = context } as TStrategyType;
                }
                else if (typeof(TStrategyType) == typeof(IExportErrorTextFunctionExtension))
                {
                    return new ExportErrorTextDataExtension() { Context = context } as TStrategyType;
                }
                else if (typeof(TStrategyType) == typeof(IDeviceCompatibilityFunctionExtension))
                {
                    return new DeviceCompatibilityFunctionExtension() { Context = context } as TStrategyType;
                }
                else if (typeof(TStrategyType) == typeof(IResetErrorFunctionStrategy))
                {
                    return new ResetErrorStrategy() { Context = context } as TStrategyType;
                }
                else if (typeof(TStrategyType) == typeof(IDriveFaultStrategy))
                {
                    // This branch and the next store the context cast to IDevice, so a context
                    // that is not a device is stored as null.
                    return new DriveFaultFunctionStrategy() { Context = context as Model.Device.IDevice } as TStrategyType;
                }
                else if (typeof(TStrategyType) == typeof(IGetVersionForInfoPanelExtension))
                {
                    return new GetVersionForInfoPanelExtension() { Context = context as Model.Device.IDevice } as TStrategyType;
                }
                else if (typeof(TStrategyType) == typeof(IServiceDataFunctionExtension))
                {
                    // Takes the device through its constructor instead of the Context property; a
                    // context that is not a device is passed as null.
                    return new ServiceDataFunctionExtension(context as Model.Device.IDevice) as TStrategyType;
                }
                else if (typeof(TStrategyType) == typeof(IMotorMonitoringExtension))
                {
                    return new MotorMonitoringExtension() { Context = context } as TStrategyType;
                }
                else if (typeof(TStrategyType) == typeof(IMotorCommissioningWithCalculationExtension))
                {
                    return new MotorCommissioningWithCalculationExtension() { Context = context } as TStrategyType;
                }
                else if (typeof(TStrategyType) == typeof(IUserManagementStrategy))
                {
                    // The user management and security settings strategies get the raw context
                    // like most other branches.
                    return new UserManagementStrategyI900() { Context = context } as TStrategyType;
                }
                else if (typeof(TStrategyType) == typeof(ISecuritySettingsStrategy))
                {
                    return new SecuritySettingsStrategyI900() { Context = context } as TStrategyType;
                }
            }

            // With the class constraint, default is null, so callers must handle a null strategy
            // for unsupported types or devices.
            return default(TStrategyType);
        }
        #endregion
    }
}
