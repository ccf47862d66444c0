/*
 * Hands out the i750 implementations of function strategy interfaces. GetFunctionStrategy first
 * checks through I750EncodedTypeEquator that the context is an i750 device or application preview.
 * It then compares the requested interface type against a fixed sequence and returns a new
 * strategy object that carries the context. A non-i750 context yields default, which is null under
 * the class constraint, and an unrecognised interface type also yields null.
 */
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Device.ControllerPlatform.FunctionStrategy;
using Lanrovel.Engineering.DeviceI900.Strategies.FunctionStrategies;
using Lanrovel.Engineering.ErrorTextsExportManager.Contracts.Services;
using Lanrovel.Engineering.FunctionExtensionLibrary.IdentificationObjects;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.ParameterFileManager.Contracts.FunctionExtensions;
using Lanrovel.Engineering.ParameterMenu.Contracts.FunctionExtensions;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.FunctionExtensions;
using Lanrovel.Gui.FunctionExtensions;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.DeviceI750.Strategies.FunctionStrategies
{
    public class FunctionStrategyFactoryI750 : IFunctionStrategyFactory
    {
        /// <summary>
        /// Each call creates a new strategy instance, and no state is kept between calls.
        /// </summary>
        public TStrategyType GetFunctionStrategy<TStrategyType>(object context) where TStrategyType : class, IFunctionStrategy
        {
            // IsI750 takes the encoded type from the device's description or from the application
            // preview and matches its prefix. A null context, or one of any other type, has no
            // encoded type and ends here.
            if (!I750EncodedTypeEquator.IsI750(context))
                return default(TStrategyType);

            if (typeof(TStrategyType) == typeof(IDeviceDescriptionStatusExtension))
            {
                // The as cast gives a null device if the context is an i750 application preview rather
                // than an IDevice. The other branches pass the context through unchanged or use
                // as.
                return new DeviceDescriptionStatusExtension { Device = context as IDevice } as TStrategyType;
            }

            if (typeof(TStrategyType) == typeof(IParameterMenuExtension))
            {
                return new ParameterMenuExtension { Context = context } as TStrategyType;
            }

            if (typeof(TStrategyType) == typeof(IParameterFileExtension))
            {
                return new ParameterFileExtension { Context = context } as TStrategyType;
            }

            if (typeof(TStrategyType) == typeof(IIdentificationObjectsFunctionExtension))
            {
                // The Context assignment goes through the IdentificationObjectsBase view of the
                // object rather than the concrete type.
                var identificationObjects = new IdentificationObjectsCanOpen();
                ((IdentificationObjectsBase)identificationObjects).Context = context;
                return identificationObjects as TStrategyType;
            }

            if (typeof(TStrategyType) == typeof(IExportErrorTextFunctionExtension))
            {
                return new ExportErrorTextDataExtension { Context = context } as TStrategyType;
            }

            if (typeof(TStrategyType) == typeof(IResetErrorFunctionStrategy))
            {
                return new ResetErrorStrategy { Context = context } as TStrategyType;
            }

            // The drive fault, info panel version and service data strategies all receive the
            // context as IDevice, so an application preview context reaches them as null.
            if (typeof(TStrategyType) == typeof(IDriveFaultStrategy))
            {
                return new DriveFaultFunctionStrategy {Context = context as IDevice} as TStrategyType;
            }

            if (typeof(TStrategyType) == typeof(IGetVersionForInfoPanelExtension))
            {
                return new GetVersionForInfoPanelExtension { Context = context as IDevice } as TStrategyType;
            }

            if (typeof(TStrategyType) == typeof(IServiceDataFunctionExtension))
            {
                // This strategy takes its device through the constructor instead of a settable
                // property.
                return new ServiceDataFunctionExtension(context as IDevice) as TStrategyType;
            }

            // The three motor extensions receive the raw context object, whether it is a device or
            // a preview.
            if (typeof(TStrategyType) == typeof(IMotorMonitoringExtension))
                return new MotorMonitoringExtension {Context = context} as TStrategyType;

            if (typeof (TStrategyType) == typeof (IMotorCommissioningWithCalculationExtension))
                return new MotorCommissioningWithCalculationExtension { Context = context } as TStrategyType;

            if (typeof(TStrategyType) == typeof(IMotorThermalSensorCommissioningExtension))
                return new MotorThermalSensorCommissioningExtension {Context = context} as TStrategyType;

            // Reached only for an i750 context whose requested interface matches none of the
            // branches above.
            return null;
        }
    }
}
