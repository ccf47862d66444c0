using System.Collections.Generic;
using System.IO;
using Iodd.Abstractions;
using Lanrovel.Engineering.IoLink.Contracts.Model;

namespace Lanrovel.Engineering.IoLink.Contracts.Services;

/// <summary>
/// Immutable switches for terminal function identification, except SignalConsumerValues, which
/// callers may set afterwards.
/// </summary>
public class TerminalFunctionIdentificationOptions
{
    /// <summary>
    /// Only the first two flags are required; the defaults read the process data id normally, save
    /// it, and do not skip application configuration identification.
    /// </summary>
    public TerminalFunctionIdentificationOptions(bool complete, bool identifySignalFlowsWithoutIodd, bool enforceReadProcessDataIdFromDevice = false, bool saveProcessDataId = true, bool skipIdentificationOfApplicationConfiguration = false, IDictionary<IoddIdentifier, FileInfo>? fallbackIoLinkDeviceDescriptions = null)
    {
        this.Complete = complete;
        this.IdentifySignalFlowsWithoutIodd = identifySignalFlowsWithoutIodd;
        this.EnforceReadProcessDataIdFromDevice = enforceReadProcessDataIdFromDevice;
        this.SaveProcessDataId = saveProcessDataId;
        this.SkipIdentificationOfApplicationConfiguration = skipIdentificationOfApplicationConfiguration;
        this.FallbackIoLinkDeviceDescriptions = fallbackIoLinkDeviceDescriptions;
    }
    /// <summary>
    /// The terminal configuration assistant's (502) switches: reading the backup entries from the
    /// device makes the identification complete, and the current process data id is read from the
    /// device when asked. Signal flows are not identified without a device description: the
    /// assistant asks for one instead. The last switch is nullable so that calls with five plain
    /// flags keep the constructor above.
    /// </summary>
    public TerminalFunctionIdentificationOptions(bool determineIdentifierFromDevice, bool determineProductIdFromDevice, bool determineCurrentProcessDataIdFromDevice, bool determineBackupEntriesFromDevice, bool? loadDeviceDescriptionsFromFilesystem)
        : this(determineBackupEntriesFromDevice, false, determineCurrentProcessDataIdFromDevice)
    {
        this.DetermineIdentifierFromDevice = determineIdentifierFromDevice;
        this.DetermineProductIdFromDevice = determineProductIdFromDevice;
        this.LoadDeviceDescriptionsFromFilesystem = loadDeviceDescriptionsFromFilesystem == true;
    }

    public bool DetermineIdentifierFromDevice { get; }

    public bool DetermineProductIdFromDevice { get; }

    public bool LoadDeviceDescriptionsFromFilesystem { get; }

    public bool Complete
    {
        get;
    }
    public bool SkipIdentificationOfApplicationConfiguration
    {
        get;
    }
    public bool IdentifySignalFlowsWithoutIodd
    {
        get;
    }
    public bool EnforceReadProcessDataIdFromDevice
    {
        get;
    }
    public bool SaveProcessDataId
    {
        get;
    }
    public IParameterValuePool? SignalConsumerValues
    {
        get; set;
    } 

    /// <summary>
    /// Null means no fallback descriptions are supplied.
    /// </summary>
    public IDictionary<IoddIdentifier, FileInfo>? FallbackIoLinkDeviceDescriptions { get; }
}
