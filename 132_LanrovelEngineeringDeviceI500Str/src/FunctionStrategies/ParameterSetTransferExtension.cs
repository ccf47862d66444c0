/*
 * Tells the parameter-file feature how this device's parameter sets move. The device is
 * single-axis and supports the Privalix format. Export returns the values unchanged, and import
 * returns them only for axis 0.
 */
using System.Collections.Generic;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;
using Lanrovel.Engineering.ParameterFileManager.Contracts.FunctionExtensions;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Parameter.Contracts.Services;

// ReSharper disable once CheckNamespace
namespace Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies
{
    internal class ParameterSetTransferExtension : IParameterFileExtension
    {
        public object Context { get; set; }

        public AxesDeviceType DeviceType => AxesDeviceType.Singleaxis;


        /// <summary>
        /// Specifies if the device supports the Privalix file format.
        /// </summary>
        public bool SupportsPrivalixFileFormat => true;


        /// <summary>
        /// Passes the values through as given. The axis and file arguments are ignored.
        /// </summary>
        public IEnumerable<IParameterValue> GetExportParameterList(int axis, IEnumerable<IParameterValue> parameterValues, System.IO.FileInfo file)
        {
            return parameterValues;
        }

        /// <summary>
        /// Axis 0 returns the same dictionary instance, unfiltered. Any other axis, for example 1,
        /// returns null instead of a dictionary.
        /// </summary>
        public Dictionary<ParameterId, object> GetImportParameterList(int axis, Dictionary<ParameterId, object> parameterValues)
        {
            if (axis == 0)
            {
                return parameterValues;
            }

            return null;
        }
    }
}
