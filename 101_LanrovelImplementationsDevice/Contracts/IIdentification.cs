/*
 * Declares four overloads of Identify, each taking a connection and a process handler and
 * returning an identification result. The longer overloads add, in turn, a progress reporter in
 * percent, a flag for refining the selected device description, and a flag for also identifying
 * IO-Link devices.
 */
using System;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;
using Lanrovel.Model.Device.Identification;

namespace Lanrovel.Engineering.Device.Contracts.Services.Identification
{
    /// <summary>
    /// Identifies the device behind a connection.
    /// </summary>
    public interface IIdentification
    {
        IIdentificationResult Identify(IConnection connection, IIdentificationProcessHandler processHandler);

        IIdentificationResult Identify(IConnection connection, IIdentificationProcessHandler processHandler, IProgress<Percentage> progress);

        IIdentificationResult Identify(IConnection connection, bool refineDeviceDescription, IIdentificationProcessHandler processHandler, IProgress<Percentage> progress);

        IIdentificationResult Identify(IConnection connection, bool refineDeviceDescription, bool identifyIoLinkDevices, IIdentificationProcessHandler processHandler, IProgress<Percentage> progress);
    }
}
