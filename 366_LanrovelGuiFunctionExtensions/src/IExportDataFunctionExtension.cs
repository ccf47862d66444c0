using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Gui;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Engineering.ComponentModel.FunctionStrategies;

namespace Lanrovel.Gui.FunctionExtensions
{
    /// <summary>
    /// Extension point for exporting device data.
    /// </summary>
    public interface IExportDataFunctionExtension : IFunctionStrategy
    {
        // Return the file path of the exported lfl file so that it can be used later
        FileInfo ExportAllDataToLfl(IWin32Window owner, IDevice device);
        /// <summary>
        /// These checks let the caller show or hide export options per device before any export is
        /// attempted.
        /// </summary>
        bool SupportsExportParameterset(IDevice device);
        bool SupportsExportAllData(IDevice device);

    }   
}
