/*
 * Hands out function strategies for devices that I500EncodedTypeEquator classifies. The context is
 * tested for the i500 family, then i500 Motec only, then the i650 cabinet, and the first branch
 * whose requested interface matches returns a new instance with its Context set. Motec devices get
 * the whole i500 set plus three device-application strategies. The i650 cabinet gets only the
 * parameter menu. Any other request returns null.
 */
using Lanrovel.Engineering.ApplicationLogic.Contracts.FunctionExtensions;
using Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies.FactorySettings;
using Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies.Security;
using Lanrovel.Engineering.DeviceApplication.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.ErrorTextsExportManager.Contracts.Services;
using Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterFileManager.Contracts.FunctionExtensions;
using Lanrovel.Engineering.ParameterMenu.Contracts.FunctionExtensions;
using Lanrovel.Engineering.Security.Contracts.Strategies;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.FunctionExtensions;
using Lanrovel.Gui.FunctionExtensions;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Engineering.FunctionExtensionLibrary.IdentificationObjects;

namespace Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies
{
    public class FunctionStrategyFactoryI500 : global::Engineering.ComponentModel.FunctionStrategies.IFunctionStrategyFactory
    {
        #region IFunctionStrategyFactory member

        public TStrategyType GetFunctionStrategy<TStrategyType>(object context) where TStrategyType : class, global::Engineering.ComponentModel.FunctionStrategies.IFunctionStrategy
        {
            // Checks run top to bottom and the first type match returns, so a repeated interface
            // later in this block is never reached.
            if (I500EncodedTypeEquator.Isi500(context) || I500EncodedTypeEquator.Isi500Motec(context))
            {
                if (typeof(TStrategyType) == typeof(IParameterFileExtension))
                {
                    return new ParameterSetTransferExtension { Context = context } as TStrategyType;
                }

                if (typeof(TStrategyType) == typeof(IServiceDataFunctionExtension))
                {
                    return new ServiceDataFunctionExtension { Context = context } as TStrategyType;
                }

                if (typeof(TStrategyType) == typeof(IParameterMenuExtension))
                {
                    return new ParameterMenuExtension { Context = context } as TStrategyType;
                }

                if (typeof(TStrategyType) == typeof(IFactorySettingsFunctionExtension))
                {
                    return new FactorySettingsFunctionExtensioni500 { Context = context } as TStrategyType;
                }

                if (typeof(TStrategyType) == typeof(IIdentificationObjectsFunctionExtension))
                {
                    return new IdentificationObjectsIndex2000 { Context = context } as TStrategyType;
                }

                if (typeof(TStrategyType) == typeof(IExportErrorTextFunctionExtension))
                {
                    return new ExportErrorTextDataExtension { Context = context } as TStrategyType;
                }
                
                if (typeof(TStrategyType) == typeof(IResetErrorFunctionStrategy))
                {
                    // The context is cast to IDevice here; a non-device context gives a strategy
                    // with a null Context.
                    return new ResetErrorStrategy{ Context = context as Model.Device.IDevice } as TStrategyType;
                }

                if (typeof(TStrategyType) == typeof(IDriveFaultStrategy))
                {
                    return new DriveFaultFunctionStrategy { Context = context as Model.Device.IDevice } as TStrategyType;
                }

                if (typeof(TStrategyType) == typeof(IMotorCommissioningWithCalculationExtension))
                {
                    return new MotorCommissioningWithCalculationExtension { Context = context } as TStrategyType;
                }
                
                if (typeof(TStrategyType) == typeof(IIoLinkFunctionStrategy))
                {
                    return new IoLinkFunctionStrategy { Context = context } as TStrategyType;
                }
                
                if (typeof(TStrategyType) == typeof(IParameterModelExtensionStrategy))
                {
                    return new ParameterModelExtensionStrategy { Context = context } as TStrategyType;
                }

                if (typeof(TStrategyType) == typeof(IDeviceDescriptionStatusExtension))
                {
                    // Device is set along with Context because the warning section getter reads
                    // Device, not Context.
                    return new DeviceDescriptionStatusExtension { Context = context, Device = context as Model.Device.IDevice } as TStrategyType;
                }

                if (typeof(TStrategyType) == typeof(IServiceDataFunctionExtension))
                {
                    return new ServiceDataFunctionExtension { Context = context } as TStrategyType;
                }

                if (typeof(TStrategyType) == typeof(IUserManagementStrategy))
                {
                    return new UserManagementStrategyI5xx { Context = context } as TStrategyType;
                }

                if (typeof(TStrategyType) == typeof(ISecuritySettingsStrategy))
                {
                    return new SecuritySettingsStrategyI500 { Context = context } as TStrategyType;
                }

                // The device application upload of the i500 add-in (307), as the i400 factory (008) hands out its own.
                if (typeof(TStrategyType) == typeof(Lanrovel.Gui.DataTransfer.IDeviceApplicationUpload))
                {
                    return new Lanrovel.AddIn.Devicei500.FunctionExtensions.DeviceApplicationUpload.DeviceApplicationUpload { Context = context } as TStrategyType;
                }
            }

            // These three are only for Motec contexts, since the block above returns nothing for
            // them.
            if (I500EncodedTypeEquator.Isi500Motec(context))
            {
                if (typeof(TStrategyType) == typeof(IDeviceCompatibilityFunctionExtension))
                {
                    return new DeviceCompatibilityFunctionExtension { Context = context } as TStrategyType;
                }

                if (typeof(TStrategyType) == typeof(IDeviceApplicationParameterValues))
                {
                    return new DeviceApplicationParameterValues { Context = context } as TStrategyType;
                }

                if (typeof(TStrategyType) == typeof(IDeviceApplicationTransfer))
                {
                    return new DeviceApplicationTransfer { Context = context } as TStrategyType;
                }
            }

            //I5XX
            if (I500EncodedTypeEquator.Isi650Cabinet(context) &&
                typeof(TStrategyType) == typeof(IParameterMenuExtension))
            {
                return new ParameterMenuExtension { Context = context } as TStrategyType;
            }

            // Null for a class-constrained type; callers get null whenever no branch matches. `as`
            // would also give null if a created instance did not implement the requested
            // interface.
            return default;
        }

        #endregion
    }
}
