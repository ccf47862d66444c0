/*
 * Builds function strategies for contexts that pass the I750 check, choosing the concrete class by
 * the interface named in the generic type argument. Each call creates a new instance bound to the
 * given context, so nothing is cached or shared between calls. A context that fails the check, or
 * an interface with no branch, yields null.
 */
using Lanrovel.AddIn.DeviceI750Base;
using Lanrovel.AddIn.DeviceI900.FunctionExtensions;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Device.ControllerPlatform.FunctionStrategy;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.ErrorTextsExportManager.Contracts.Services;
using Lanrovel.Engineering.FunctionExtensionLibrary.IdentificationObjects;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.ParameterFileManager.Contracts.FunctionExtensions;
using Lanrovel.Engineering.ParameterMenu.Contracts.FunctionExtensions;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.FunctionExtensions;
using Lanrovel.Gui.FunctionExtensions;
using Lanrovel.Gui.ParameterList;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.DeviceI750.FunctionStrategies
{
    public class FunctionStrategyFactory : IFunctionStrategyFactory
    {
        public TStrategyType GetFunctionStrategy<TStrategyType>(object context)
            where TStrategyType : class, IFunctionStrategy
        {
            // Every branch sits inside this check, so a context that fails it never reaches a type
            // test and falls straight through to null.
            if (I750EncodedTypeEquator.IsI750(context))
            {
                // The tests use exact Type equality, so asking for a base interface such as
                // IFunctionStrategy, or for any interface not listed below, matches no branch and
                // returns null.
                if (typeof(TStrategyType) == typeof(IParameterListExtension))
                {
                    // The `as TStrategyType` cast gives null rather than throwing if the created
                    // object does not implement the requested type.
                    return new ParameterListExtension {Context = context} as TStrategyType;
                }

                if (typeof(TStrategyType) == typeof(IParameterMenuExtension))
                {
                    return new ParameterMenuExtension {Context = context} as TStrategyType;
                }

                if (typeof(TStrategyType) == typeof(IParameterFileExtension))
                {
                    return new ParameterFileExtension {Context = context} as TStrategyType;
                }

                if (typeof(TStrategyType) == typeof(IParameterMapperExtension))
                {
                    return new ParameterMapperExtension {Context = context} as TStrategyType;
                }

                if (typeof(TStrategyType) == typeof(IIdentificationObjectsFunctionExtension))
                {
                    // The context is set through a cast to IdentificationObjectsBase instead of an
                    // object initializer.
                    var identificationObjects = new IdentificationObjectsCanOpen();
                    ((IdentificationObjectsBase)identificationObjects).Context = context;
                    return identificationObjects as TStrategyType;
                }

                if (typeof(TStrategyType) == typeof(IExportErrorTextFunctionExtension))
                {
                    return new ExportErrorTextDataExtension {Context = context} as TStrategyType;
                }

                if(typeof(TStrategyType) == typeof(IResetErrorFunctionStrategy))
                {
                    return new ResetErrorStrategy { Context = context } as TStrategyType;
                }

                if (typeof(TStrategyType) == typeof(IDriveFaultStrategy))
                {
                    // `context as IDevice` leaves Context null, without throwing, when the context
                    // is not an IDevice; the ParameterList, Parameter and Motor branches pass it
                    // through as a plain object.
                    return new DriveFaultFunctionStrategy { Context = context as IDevice } as TStrategyType;
                }

                if (typeof(TStrategyType) == typeof(IGetVersionForInfoPanelExtension))
                {
                    return new GetVersionForInfoPanelExtension { Context = context as IDevice } as TStrategyType;
                }

                if (typeof(TStrategyType) == typeof(IServiceDataFunctionExtension))
                {
                    // This strategy takes the device through its constructor rather than a Context
                    // property, with the same null result from `as IDevice` for non-device
                    // contexts.
                    return  new ServiceDataFunctionExtension(context as IDevice) as TStrategyType;
                }

                if (typeof (TStrategyType) == typeof (IMotorMonitoringExtension))
                {
                    return new MotorMonitoringExtension {Context = context} as TStrategyType;
                }

                if (typeof (TStrategyType) == typeof (IMotorCommissioningWithCalculationExtension))
                {
                    return new MotorCommissioningWithCalculationExtension { Context = context } as TStrategyType;
                }

                if (typeof (TStrategyType) == typeof (IMotorThermalSensorCommissioningExtension))
                {
                    return new MotorThermalSensorCommissioningExtension {Context = context} as TStrategyType;
                }
            }

            // Reached both by contexts that fail the I750 check and by requested types that match
            // no branch.
            return null;
        }
    }
}
