/*
 * Hands out 8200-specific function strategies. A request is answered only when the context is
 * recognised as an 8200 device, and the requested interface type then picks which strategy object
 * is created.
 */
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.FunctionExtensionLibrary.IdentificationObjects;
using Lanrovel.Gui.FunctionExtensions;

namespace Lanrovel.Engineering.Device8200.Strategies.FunctionExtensions
{
	public class FunctionStrategyFactory8200 : IFunctionStrategyFactory
	{
		public TStrategyType GetFunctionStrategy<TStrategyType>(object context) where TStrategyType : class, IFunctionStrategy
		{
            if (!EncodedTypeEquator8200.Is8200(context))
                return null;

            // Is8200 already returned false for any context that is not an IDevice, so this cast
            // cannot yield null here.
            var device = context as Lanrovel.Model.Device.IDevice;

            // Each match creates a new instance. Unknown strategy types and non-8200 contexts
            // return null, so callers must handle null.
            if (typeof(TStrategyType) == typeof(IDeviceDescriptionStatusExtension))
              return new DeviceDescriptionStatusExtension() { Device = device } as TStrategyType;
            else if (typeof(TStrategyType) == typeof(IIdentificationObjectsFunctionExtension))
                // device type independant
                return new IdentificationObjectsEkz() { Context = context } as TStrategyType;
            else if (typeof(TStrategyType) == typeof(IResetErrorFunctionStrategy))
                return new ResetErrorStrategy() { Context = context } as TStrategyType;
            else return null;
		}
	}
}
