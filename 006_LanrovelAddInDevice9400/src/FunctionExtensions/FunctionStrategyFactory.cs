/*
 * Hands out function strategies for 9400 devices: a device that is not a 9400 gets null, and only
 * an IDeviceApplicationUpload request yields a DeviceApplicationUpload bound to the context.
 */
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Gui.DataTransfer;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.Device9400.FunctionExtensions
{
    internal class FunctionStrategyFactory : IFunctionStrategyFactory
    {
        private readonly EncodedTypeEquator encodedType = new EncodedTypeEquator();

        public TStrategyType GetFunctionStrategy<TStrategyType>(object context) where TStrategyType : class, IFunctionStrategy
        {
            // A context that is not an IDevice skips the 9400 check, and the strategy is then
            // created with a null Context.
            IDevice device = context as IDevice;
            if (device != null && !encodedType.Is9400(device))
                return null;

            var strategyType = typeof(TStrategyType);

            if (strategyType == typeof(IDeviceApplicationUpload))
                return new DeviceApplicationUpload() { Context = device } as TStrategyType;
            return null;
        }
    }
}
