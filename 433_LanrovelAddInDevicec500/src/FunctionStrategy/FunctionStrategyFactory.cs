/*
 * Supplies function strategies for a device context. Only when C500EncodedTypeEquator.Isc550
 * accepts the context does it build one of three strategy objects, picked by the requested
 * interface type, and set its Context. Every other request returns null.
 */
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.DeviceC5x0.Strategies;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Device.ControllerPlatform.FunctionStrategy;
using Lanrovel.AddIn.Devicec500.FunctionExtensions;


namespace Lanrovel.AddIn.Devicec500.FunctionStrategy
{
    class FunctionStrategyFactory : IFunctionStrategyFactory
    {
        public TStrategyType GetFunctionStrategy<TStrategyType>(object context)
            where TStrategyType : class, IFunctionStrategy
        {
            if (C500EncodedTypeEquator.Isc550(context))
            {
                // The type check is an exact match, so a request for a base or derived interface
                // of these types does not match and ends in null.
                if (typeof(TStrategyType) == typeof(IResetErrorFunctionStrategy))
                {
                    return new ResetErrorStrategy()
                    {
                        Context = context
                    } as TStrategyType;

                }
                else if (typeof(TStrategyType) == typeof(Lanrovel.Gui.ParameterList.IParameterListExtension))
                {
                    return new ParameterListExtension()
                    {
                        Context = context
                    } as TStrategyType;
                }
                else if (typeof(TStrategyType) == typeof(Lanrovel.Gui.FunctionExtensions.IParameterMapperExtension))
                {
                    return new ParameterMapperExtension()
                    {
                        Context = context
                    } as TStrategyType;
                }
            }
            return null;
        }
    }
}
