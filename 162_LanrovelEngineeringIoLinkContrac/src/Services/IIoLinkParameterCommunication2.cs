using System;
using System.Collections.Generic;
using System.ComponentModel;
using Iodd.Abstractions;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Model.ResultsAndErrors;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.IoLink.Contracts.Services
{
    /// <summary>
    /// All calls address a terminal through the SMI access parameter returned by
    /// GetSmiAccessParameter.
    /// </summary>
    [Service]
    public interface IIoLinkParameterCommunication2
    {
        IIndexParameter GetSmiAccessParameter(IDevice device);

        /// <summary>
        /// responseWaitTime defaults to 10; its unit is not fixed by this contract.
        /// </summary>
        ParameterReadResult Read(IoLinkParameter ioLinkParameter, IIndexParameter smiAccessParameter, int terminalNumber, int responseWaitTime = 10);

        ParameterWriteResult Write(IoLinkParameterValue ioLinkParameterValue, IIndexParameter smiAccessParameter, int terminalNumber, int responseWaitTime = 10);

        /// <summary>
        /// Block reads take a BackgroundWorker and a progress sink for long transfers over a whole
        /// list of parameters.
        /// </summary>
        ReadBlockResult ReadBlock(IList<IoLinkParameter> ioLinkParameterList, IIndexParameter smiAccessParameter, int terminalNumber, IoLinkDeviceDescription ioLinkDeviceDescription, BackgroundWorker backgroundWorker, IProgress<Percentage> progress, int responseWaitTime = 10);

        /// <summary>
        /// Block writes mirror ReadBlock, with the same worker, progress sink and default wait
        /// time.
        /// </summary>
        WriteBlockResult WriteBlock(IList<IoLinkParameterValue> ioLinkParameterValueList, IIndexParameter smiAccessParameter, int terminalNumber, IoLinkDeviceDescription ioLinkDeviceDescription, BackgroundWorker backgroundWorker, IProgress<Percentage> progress, int responseWaitTime = 10);

        /// <summary>
        /// Checks whether the value of the Parameter WriteAccessLock is identical to the value of the Parameter
        /// DeviceAccessLock. 
        /// </summary>
        /// <remarks>Reads value from client device.</remarks>
        /// <returns>
        /// Returns true, if both values are identical, it returns false if they are not. 
        /// If parameters cannot be read, function's return type is null (respresenting an  undefined boolean type).
        /// </returns>
        bool? GetParameterWriteAccessLockStatus(IIndexParameter smiAccessParameter, int terminalNumber, IoLinkDeviceDescription ioLinkDeviceDescription, int responseWaitTime = 10);
    }
}
