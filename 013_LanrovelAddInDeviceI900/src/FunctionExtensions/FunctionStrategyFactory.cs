using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.AddIn.DeviceI900Base;
using Lanrovel.AddIn.Devicei900.FunctionExtensions.FactorySettings;
using Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions;
using Lanrovel.Engineering.DeviceApplication.Contracts.FunctionStrategies;

namespace Lanrovel.AddIn.DeviceI900.FunctionExtensions
{
    /// <summary>
    /// Declared by no part: hands out this add-in's function extensions for i900 devices, each with
    /// the context it is asked for. The host adds it when it registers the add-in's strategies.
    /// </summary>
    internal class FunctionStrategyFactory : IFunctionStrategyFactory
    {
        public TStrategyType GetFunctionStrategy<TStrategyType>(object context)
            where TStrategyType : class, IFunctionStrategy
        {
            if (I900EncodedTypeEquator.IsI900(context) && typeof(TStrategyType) == typeof(IDeviceApplicationTransfer))
            {
                return new DeviceApplicationTransfer { Context = context } as TStrategyType;
            }

            if (I900EncodedTypeEquator.IsI900(context) && typeof(TStrategyType) == typeof(IFactorySettingsFunctionExtension))
            {
                return new FactorySettingsFunctionExtensioni900 { Context = context } as TStrategyType;
            }

            if (I900EncodedTypeEquator.IsI900(context) && typeof(TStrategyType) == typeof(Gui.DataTransfer.IDeviceApplicationUpload))
            {
                return new DeviceApplicationUpload { Context = context } as TStrategyType;
            }

            return null;
        }
    }
}
