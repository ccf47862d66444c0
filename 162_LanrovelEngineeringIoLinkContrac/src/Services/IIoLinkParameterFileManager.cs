/*
 * Declares writing, reading and byte export of ".iolprm" parameter files for an
 * IoLinkDeviceDescription, addressed either by file path or by device and terminal number. Reads
 * return IoLinkParameterFileData and can also come from a Stream.
 */
using System.Collections.Generic;
using System.IO;
using Iodd.Abstractions;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.IoLink.Contracts.Services
{
    /// <summary>
    ///     Writes Parameter Files using the file format ".iolprm"
    /// </summary>
    [Service]
    public interface IIoLinkParameterFileManager
    {
        /// <summary>
        /// The path overload and the device/terminal overload take the same description and value
        /// list. GetParameterFile below takes an IEnumerable and returns bytes instead of writing.
        /// </summary>
        void WriteParameterFile(string filePath, IoLinkDeviceDescription ioLinkDeviceDescription, IList<IoLinkParameterValue> parameterValues);
        void WriteParameterFile(IDevice device, int terminalNumber, IoLinkDeviceDescription ioLinkDeviceDescription, IList<IoLinkParameterValue> parameterValues);
        byte[] GetParameterFile(IDevice device, int terminalNumber, IoLinkDeviceDescription ioLinkDeviceDescription, IEnumerable<IoLinkParameterValue> parameterValues);
        IoLinkParameterFileData ReadParameterFile(string filePath, IoLinkDeviceDescription ioLinkDeviceDescription);
        IoLinkParameterFileData ReadParameterFile(IDevice device, int terminalNumber, IoLinkDeviceDescription ioLinkDeviceDescription);
        IoLinkParameterFileData ReadParameterFile(Stream stream, IoLinkDeviceDescription ioLinkDeviceDescription);
        /// <summary>
        /// These two take no device description, unlike the ReadParameterFile overloads above.
        /// </summary>
        IoLinkParameterFileData ReadParameterFileIdentificationData(string filePath);
        IoLinkParameterFileData ReadParameterFileIdentificationData(Stream stream);
    }
}
