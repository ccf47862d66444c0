/*
 * Describes this device family to the parameter file manager as a single-axis device that supports
 * the Privalix file format, passing parameter values through unchanged on export and on import.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.ParameterFileManager.Contracts.FunctionExtensions;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using System.Collections.Generic;
using System.IO;

namespace Lanrovel.AddIn.Devicei400.FunctionExtensions
{
    internal class ParameterSetTransferExtension :  IParameterFileExtension
    {
        public object Context { get; set; }

        public Engineering.ParameterFileManager.Contracts.Model.AxesDeviceType DeviceType
        {
            get
            {
                return Engineering.ParameterFileManager.Contracts.Model.AxesDeviceType.SingleAxisDevice;
            }
        }
        public bool SupportsPrivalixFileFormat
        {
            get
            {
                return true;
            }
        }

        public IEnumerable<IParameterValue> GetExportParameterList(int axis, IEnumerable<IParameterValue> parameterValues, FileInfo file)
        {
            // The same sequence is returned without filtering.
            return parameterValues;
        }

        public Dictionary<ParameterId, object> GetImportParameterList(int axis, Dictionary<ParameterId, object> parameterValues)
        {
            // Import accepts only axis 0; any other axis number, such as 1, yields null instead of
            // a dictionary.
            if ( axis == 0)
            {
                return parameterValues;
            }
            return null;
        }
    }
}
