/*
 * Hands out 9400 function strategies. A request whose context is a device that fails the
 * encoded-type check is rejected. Otherwise the requested interface type is compared against a
 * fixed list, and a new matching extension object is built around the device. Each call creates a
 * fresh instance, and no state is shared apart from the checker field.
 */
using Engineering.ComponentModel.FunctionStrategies;
using System;
using Lanrovel.Model.Device;
using Lanrovel.Gui.FunctionExtensions;
using Lanrovel.Engineering.FunctionExtensionLibrary.IdentificationObjects;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.FunctionExtensions;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.DeviceApplication.Contracts.FunctionStrategies;
using Lanrovel.Engineering.UserMenu.Contracts.FunctionExtensions;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using System.Dynamic;
using Lanrovel.Engineering.Encoder.Contracts.Services;
using Lanrovel.AddIn.Device9400.FunctionExtensions;
using EncodedTypeEquator9400 = Lanrovel.AddIn.Device9400.EncodedTypeEquator;

namespace Lanrovel.Engineering.Device9400.Strategies.FunctionStrategies
{
    public class FunctionStrategyFactory9400 : IFunctionStrategyFactory
    {
        private readonly EncodedTypeEquator9400 encodedType = new EncodedTypeEquator9400();

        public TStrategyType GetFunctionStrategy<TStrategyType>(object context) where TStrategyType : class, IFunctionStrategy
        {
            IDevice device = context as IDevice;

            // Contexts that are not devices skip this check and leave device as null. Later
            // strategies can then be built with a null Device or Context. For example, an
            // application preview passes here and is only filtered further down.
            if (device != null && !this.encodedType.Is9400(device))
            {
                return null;
            }

            // These two types are tested before the preview filter, so they are returned even for
            // a preview whose encoded type lacks the E94 prefix.
            if (typeof(TStrategyType) == typeof(IDeviceDescriptionStatusExtension))
            {
                return new DeviceDescriptionStatusExtension { Device = device } as TStrategyType;
            }

            if (typeof(TStrategyType) == typeof(IFeedbackCommissioningExtension))
            {
                return new FeedbackCommissioningExtension { Context = device } as TStrategyType;
            }

            // A preview is let through only when its encoded type starts with E94, compared
            // without regard to case. A preview starting with other letters gets null for every
            // type checked below.
            if (context is IDeviceApplicationPreview deviceApplicationPreview && 
                !deviceApplicationPreview.EncodedType.StartsWith("E94", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            
            // Each check compares exact types, so the as-cast of the new object to TStrategyType
            // succeeds. A request for a base or derived interface does not match.
            if (typeof(TStrategyType) == typeof(IApplicationFilesTransferExtension))
            {
                return new ApplicationFilesTransferExtension { Device = device } as TStrategyType;
            }

            if (typeof(TStrategyType) == typeof(IMotorThermalSensorCommissioningExtension))
            {
                return new MotorThermalSensorCommissioningExtension { Context = device } as TStrategyType;
            }
            
            if (typeof(TStrategyType) == typeof(IIdentificationObjectsFunctionExtension))
            {
                var objects = new IdentificationObjectsDeviceTypeKey();
                objects.Context = device;
                return objects as TStrategyType;
            }
            
            if (typeof(TStrategyType) == typeof(IUserMenuFunctionExtension))
            {
                return new UserMenuFunctionExtension { Device = device } as TStrategyType;
            }

            if (typeof(TStrategyType) == typeof(IResetErrorFunctionStrategy))
            {
                return new ResetErrorStrategy { Context = device } as TStrategyType;
            }

            if (typeof(TStrategyType) == typeof(IDeviceApplicationParameterValues))
            {
                return new DeviceApplicationParameterValues { Context = context as IDevice } as TStrategyType;
            }

            if (typeof(TStrategyType) == typeof(IMotorMonitoringExtension))
            {
                return new MotorMonitoringExtension { Context = context as IDevice } as TStrategyType;
            }

            if (typeof(TStrategyType) == typeof(IMotorCommissioningWithPresetValuesExtension))
            {
                return new MotorCommissioningWithPresetValuesExtension { Context = context as IDevice } as TStrategyType;
            }

            // Any requested type not in the list gets null, even when it passed every filter
            // above.
            return null;
        }
    }
}
