/*
 * Declares a function strategy that maps an IDeviceModule to a PdbId string.
 */
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Model.Device;


namespace Lanrovel.Engineering.ParameterFileManager.Contracts.FunctionExtensions
{
    public interface IDeviceModulePdbIdExtension : IFunctionStrategy
  {
    string GetDeviceModulePdbId(IDeviceModule deviceModule);
  }
}
