/*
 * Declares a service that reads and writes IO-Link parameters on a terminal through an SMI access
 * index parameter. It handles one parameter at a time or a whole list, and it queries the
 * parameter write-access lock status.
 */
using Engineering.Model.IoLink;
using Engineering.Model.IoLink.ResultsAndErrors;
using Iodd.Abstractions;
using Lanrovel.Engineering;
using Lanrovel.Model.Device;
using Lanrovel.Model.Parameter;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;


namespace Engineering.Services.IoLink
{
	[Service]
	public interface IIoLinkParameterCommunication2
	{
		/// <summary>
		/// Supplies the SMI access parameter that every other member here takes as an argument.
		/// </summary>
		IIndexParameter GetSmiAccessParameter(IDevice device);

		/// <summary>
		/// Every call takes a responseWaitTime that defaults to 10.
		/// </summary>
		ParameterReadResult Read(IoLinkParameter ioLinkParameter, IIndexParameter smiAccessParameter, int terminalNumber, int responseWaitTime = 10);
		ParameterWriteResult Write(IoLinkParameterValue ioLinkParameterValue, IIndexParameter smiAccessParameter, int terminalNumber, int responseWaitTime = 10);

      	/// <summary>
      	/// The block calls also take the device description and a System.ComponentModel
      	/// BackgroundWorker.
      	/// </summary>
      	ReadBlockResult ReadBlock(IList<IoLinkParameter> ioLinkParameterList, IIndexParameter smiAccessParameter, int terminalNumber, IoLinkDeviceDescription ioLinkDeviceDescription, BackgroundWorker backgroundWorker, int responseWaitTime = 10);
		WriteBlockResult WriteBlock(IList<IoLinkParameterValue> ioLinkParameterValueList, IIndexParameter smiAccessParameter, int terminalNumber, IoLinkDeviceDescription ioLinkDeviceDescription, BackgroundWorker backgroundWorker, int responseWaitTime = 10);

		
		/// <summary>
		/// The nullable result allows three outcomes: true, false or null.
		/// </summary>
		bool? GetParameterWriteAccessLockStatus(IIndexParameter smiAccessParameter, int terminalNumber, IoLinkDeviceDescription ioLinkDeviceDescription, int responseWaitTime = 10);
	}
}
