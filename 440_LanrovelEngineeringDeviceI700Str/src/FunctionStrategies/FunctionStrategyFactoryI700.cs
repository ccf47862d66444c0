namespace Lanrovel.Engineering.DeviceI700.Strategies.FunctionStrategies
{
    /// <summary>
    /// The i700 function strategy factory the i7xx device family plug-in adds to the device
    /// strategy manager (declared by no part under this name): the i700 add-in's factory, which
    /// hands out the i700 function strategies for i700 devices.
    /// </summary>
    public class FunctionStrategyFactoryI700 : Lanrovel.AddIn.DeviceI700.FunctionExtensions.FunctionStrategyFactory
    {
    }
}
