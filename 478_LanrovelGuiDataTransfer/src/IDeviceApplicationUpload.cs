using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.DataTransfer
{
    /// <summary>
    /// The function strategy that uploads a device's application into a device application file
    /// (declared by no part; written from the device add-ins that implement it and hand it out):
    /// it tells whether the device can do it, gives the transfer that reads the device, lets the
    /// user choose write options, and writes the file from the finished transfer.
    /// </summary>
    public interface IDeviceApplicationUpload : IFunctionStrategy
    {
        bool CanUploadDeviceApplication(IDevice device, out string specificInfo);

        ITransfer GetDeviceApplicationUploadTransfer(IDevice device);

        bool SetWriteOptions(ITransfer transfer, IEnumerable<ITransfer> transfers, IWin32Window owner);

        void WriteDeviceApplicationFile(ITransfer transfer, FileInfo file);
    }
}
