/*
 * Strategy contract that reports whether a device supports error-text export and supplies export
 * data as string-keyed lists of ErrorTextData.
 */
using Lanrovel.Engineering.ErrorTextsExportManager.Contracts.Model;
using Lanrovel.Model.Device;
using Engineering.ComponentModel.FunctionStrategies;
using System.Collections.Generic;

namespace Lanrovel.Engineering.ErrorTextsExportManager.Contracts.Services
{
    public interface IExportErrorTextFunctionExtension : global::Engineering.ComponentModel.FunctionStrategies.IFunctionStrategy
    {
        bool SupportsErrorTextsExport(IDevice device);
        /// <summary>
        /// Takes no device, so this signature does not tie the data to one device.
        /// </summary>
        Dictionary<string, List<ErrorTextData>> GetExportDataForErrorText();

    }
}
