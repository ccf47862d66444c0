/*
 * Declares a function strategy for one AxesDeviceType that passes a given axis's parameter values
 * through it in both directions. Export takes IParameterValue items and a target file; import
 * takes raw objects keyed by ParameterId.
 */
using System.Collections.Generic;
using System.IO;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;


namespace Lanrovel.Engineering.ParameterFileManager.Contracts.FunctionExtensions
{
    public interface IParameterFileExtension : IFunctionStrategy
    {
        AxesDeviceType DeviceType { get; }
        bool SupportsPrivalixFileFormat { get; }

        IEnumerable<IParameterValue> GetExportParameterList(int axis, IEnumerable<IParameterValue> parameterValues, FileInfo file);
        Dictionary<ParameterId, object> GetImportParameterList(int axis, Dictionary<ParameterId, object> parameterValues);
    }
}
