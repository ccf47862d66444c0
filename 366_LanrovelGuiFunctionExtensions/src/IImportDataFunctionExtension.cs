/*
 * Declares a function strategy for importing data into a device: a full import with a window as
 * dialog owner, plus two per-device support checks.
 */
using System.Runtime.CompilerServices;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Gui.FunctionExtensions;
using Lanrovel.Model.Device;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Gui;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.FunctionExtensions
{
    public interface IImportDataFunctionExtension : IFunctionStrategy
    {
        void ImportAllData(IWin32Window owner, IDevice device);
        bool SupportsImportParameterset(IDevice device);
        bool SupportsImportAllData(IDevice device);
    }   
}
