using System;
using Engineering.ComponentModel.FunctionStrategies;

namespace Lanrovel.Engineering.Device.Contracts.FunctionStrategies
{
    /// <summary>
    /// Function strategy of a device family that formats the device version as the info panel and
    /// the printouts show it.
    /// </summary>
    public interface IGetVersionForInfoPanelExtension : IFunctionStrategy
    {
        string GetVersionForInfoPanel(string encodedType, Version version);
    }
}
