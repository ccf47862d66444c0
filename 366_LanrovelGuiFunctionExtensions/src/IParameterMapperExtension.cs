/*
 * Declares the contract for building a device's parameter mapping file: the mapping call, the XML
 * writer, the target path lookup and a settings-search flag, all implemented by
 * ParameterMapperBaseExtension.
 */
using System.Collections.Concurrent;
using Lanrovel.Engineering;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using System.Collections.ObjectModel;

namespace Lanrovel.Gui.FunctionExtensions
{
    public interface IParameterMapperExtension : IFunctionStrategy
    {
        bool CreateDeviceParameterMapping(IDevice device);
        bool CreateXML(Collection<ParamControl> paramControlsList, string filePath);
        string GetDestinationFolder(IDevice device);
        bool SupportSettingsSearch { get; }
    }

}
