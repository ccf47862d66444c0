using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Gui.CompareParameterSet;
using Lanrovel.Gui.FunctionExtensions;
using Lanrovel.AddIn.Devicei400.FunctionExtensions.FactorySettings;
using Lanrovel.AddIn.Devicei500.FunctionExtensions;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.ErrorTextsExportManager.Contracts.Services;
using Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions;
using Lanrovel.Engineering.FunctionExtensionLibrary.IdentificationObjects;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.ParameterFileManager.Contracts.FunctionExtensions;
using Lanrovel.Engineering.ParameterMenu.Contracts.FunctionExtensions;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.FunctionExtensions;
using Lanrovel.Gui.DataTransfer;
using Lanrovel.Gui.ParameterList;

namespace Lanrovel.AddIn.Devicei400.FunctionExtensions
{
    /// <summary>
    /// Maps requested strategy interfaces to implementations for this device family; several
    /// implementations are shared with other device families.
    /// </summary>
    internal class FunctionStrategyFactory : IFunctionStrategyFactory
    {
        /// <summary>
        /// Returns null for non-matching devices and for unsupported strategy types, so callers
        /// must treat null as "not supported".
        /// </summary>
        public TStrategyType GetFunctionStrategy<TStrategyType>(object context) where TStrategyType : class, IFunctionStrategy
        {
            // The device check runs on every request, so each call goes through the description
            // lookup.
            if (I400EncodedTypeEquator.Isi400(context))
            {
                // Each branch compares exact types; a request for a derived or base interface
                // falls through to null.
                if (typeof(TStrategyType) == typeof(IParameterFileExtension))
                {
                    return new ParameterSetTransferExtension
                    {
                        Context = context,
                    } as TStrategyType;
                }
#if DEVICEI500_FUNCTION_EXTENSIONS // see the project file
                else if (typeof(TStrategyType) == typeof(IServiceDataFunctionExtension))
                {
                    return new ServiceDataFunctionExtension
                    {
                        Context = context,
                    } as TStrategyType;
                }
                else if (typeof(TStrategyType) == typeof(IParameterListExtension))
                {
                    return new ParameterListExtension
                    {
                        Context = context,
                    } as TStrategyType;
                }
#endif
                else if (typeof(TStrategyType) == typeof(IParameterCompareListController))
                {
                    return new ParCompareListController { Context = context } as TStrategyType;
                }
#if DEVICEI500_FUNCTION_EXTENSIONS // see the project file
                else if (typeof(TStrategyType) == typeof(IParameterMenuExtension))
                {
                    return new ParameterMenuExtension
                    {
                        Context = context,
                    } as TStrategyType; 
                }
#endif
                else if (typeof(TStrategyType) == typeof(IFactorySettingsFunctionExtension))
                {
                    return new FactorySettingsFunctionExtensioni400
                    {
                        Context = context,
                    } as TStrategyType;
                }
#if DEVICEI500_FUNCTION_EXTENSIONS // see the project file
                else if (typeof(TStrategyType) == typeof(IParameterMapperExtension))
                {
                    return new ParameterMapperExtension
                    {
                        Context = context,
                    } as TStrategyType;
                }
                else if (typeof(TStrategyType) == typeof(IDeviceDescriptionStatusExtension))
                {
                    // This strategy needs both Context and Device set, unlike the others.
                    return new AddIn.EASYStarter.DeviceI500.FunctionExtensions.DeviceDescriptionStatusExtension
                    {
                        Context = context,
                        Device = context as Model.Device.IDevice
                    } as TStrategyType;
                }
                else if (typeof(TStrategyType) == typeof(ICompareParameterSetExtension))
                {
                    return new AddIn.EASYStarter.DeviceI500.FunctionExtensions.CompareParameterSetExtension
                    {
                        Context = context
                    } as TStrategyType;
                }
#endif
                else if (typeof(TStrategyType) == typeof(IIdentificationObjectsFunctionExtension))
                {
                    return new IdentificationObjectsIndex2000 { Context = context } as TStrategyType;

                }
#if DEVICEI500_FUNCTION_EXTENSIONS // see the project file
                else if (typeof(TStrategyType) == typeof(IExportErrorTextFunctionExtension))
                {
                    return new ExportErrorTextDataExtension
                    {
                        Context = context,
                    } as TStrategyType;
                }
#endif
                else if (typeof(TStrategyType) == typeof(IResetErrorFunctionStrategy))
                {
                    // These strategies receive the context cast to IDevice, so a non-device
                    // context would arrive as null; Isi400 has already rejected that case.
                    return new Gui.Deviceixxx.DiagnosisDialogs.ResetErrorStrategy
                    {
                        Context = context as Model.Device.IDevice
                    } as TStrategyType;
                }
                else if (typeof(TStrategyType) == typeof(IDriveFaultStrategy))
                {
                    return new DriveFaultFunctionStrategy
                    {
                        Context = context as Model.Device.IDevice
                    } as TStrategyType;
                }
                else if (typeof(TStrategyType) == typeof(IDeviceApplicationUpload))
                {
                    return new Lanrovel.AddIn.Devicei400.FunctionExtensions.DeviceApplicationUpload.DeviceApplicationUpload
                    {
                        Context = context as Model.Device.IDevice
                    } as TStrategyType;
                }
#if DEVICEI500_FUNCTION_EXTENSIONS // see the project file
                else if (typeof(TStrategyType) == typeof(IMotorCommissioningWithCalculationExtension))
                {
                    return new MotorCommissioningWithCalculationExtension
                    {
                        Context = context
                    } as TStrategyType;
                }
#endif
            }
            // default of a reference type is null.
            return default(TStrategyType);
        }
    }
}
