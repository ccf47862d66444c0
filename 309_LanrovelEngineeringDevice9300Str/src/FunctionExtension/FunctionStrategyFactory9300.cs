/*
 * Hands out 9300-specific function strategies. It first returns null unless the context is a
 * device whose description's encoded type starts with "9300". It then compares the requested
 * interface type exactly against three known interfaces and creates the matching implementation,
 * returning null for anything else.
 */
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.FunctionExtensionLibrary.IdentificationObjects;
using Lanrovel.Gui.FunctionExtensions;
using Lanrovel.Model.Device;
using Engineering.ComponentModel.FunctionStrategies;

namespace Lanrovel.Engineering.Device9300.Strategies.FunctionExtension
{
    public class FunctionStrategyFactory9300 : IFunctionStrategyFactory
    {
        public TStrategyType GetFunctionStrategy<TStrategyType>(object context) where TStrategyType : class, IFunctionStrategy
        {
            IDevice device = context as IDevice;
            // Is9300 returns false for a null device, so a context that is not an IDevice also
            // ends here with null.
            if (EncodedTypeEquator9300.Is9300(device) == false)
                return null;

            // The match is on exact type equality, so requesting any other interface, even one
            // these classes also implement, falls through to null.
            if (typeof(TStrategyType) == typeof(IDeviceDescriptionStatusExtension))
            {
                return new DeviceDescriptionStatusExtension() { Device = device } as TStrategyType;
            }
            else if (typeof(TStrategyType) == typeof(IIdentificationObjectsFunctionExtension))
            {
                // The extension receives the original context object, not the cast device.
                var extension = new IdentificationObjectsEkz() { Context = context };
                return extension as TStrategyType;
            }
            else if (typeof(TStrategyType) == typeof(IResetErrorFunctionStrategy))
            {
                return new ResetErrorStrategy(){ Context = context } as TStrategyType;
            }
            return null;
        }
    }
}
