using Lanrovel.AddIn.DeviceI700Base;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;

namespace Lanrovel.AddIn.EASYStarter.DeviceI700.FunctionExtensions
{

    /// <summary>
    /// Used to register the extra function strategies across both instances of the add-in.
    /// </summary>
    internal class FunctionStrategyFactory : IFunctionStrategyFactory
    {
        private readonly I700EncodedTypeEquator i700EncodedType = new I700EncodedTypeEquator();

        /// <summary>
        /// Serves only the description status extension and only for this device family; every
        /// other request gets null so other factories can answer.
        /// </summary>
        public TStrategyType GetFunctionStrategy<TStrategyType>(object context) where TStrategyType : class, IFunctionStrategy
        {
            if (!i700EncodedType.IsI700(context)) {
                return null;
            }

            if (typeof(TStrategyType) == typeof(IDeviceDescriptionStatusExtension))
            {
                // The as cast gives a null device if the context accepted by IsI700 is an
                // application preview rather than an IDevice.
                return new DeviceDescriptionStatusExtension() { Device = context as Model.Device.IDevice } as TStrategyType;
            }

            return null;
        }
    }
}
