/*
 * Declares a service that writes IO-Link parameter values to a file path and reads them back. Both
 * directions are interpreted against a device description.
 */
using Engineering.Model.IoLink;
using Iodd.Abstractions;
using Lanrovel.Engineering;
using Lanrovel.Model.Device;
using System.Collections.Generic;

namespace Engineering.Services.IoLink
{
	[Service]
	// ReSharper disable InconsistentNaming
	public interface IIoLinkParameterFileManager
		// ReSharper restore InconsistentNaming
	{
		void WriteParameterFile(string filePath, IoLinkDeviceDescription ioLinkDeviceDescription, IEnumerable<IoLinkParameterValue> parameterValues);

		IoLinkParameterFileData ReadParameterFile(string filePath, IoLinkDeviceDescription ioLinkDeviceDescription);
		
	}
}
