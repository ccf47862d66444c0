using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.IoLink.Contracts.Model
{
  /// <summary>
  /// Defines the IO-Link capabilities of a terminal of a device
  /// </summary>
  public interface ITerminalCapabilities
  {
    /// <summary>
    /// Returns the terminal number of the terminal
    /// </summary>
    int TerminalNumber { get; }

    /// <summary>
    /// Returns the function selection of the terminal. Should not be changed by other than IoLinkService.
    /// </summary>
    IndexId TerminalFunctionSelectionAddress { get; }

    /// <summary>
    /// Returns the configuration index or identifier which this modules communication profile has in the IODD or IoLinkDevice
    /// </summary>
    int ConfigurationIndex { get; }

    /// <summary>
    /// Returns an IInputCapabilities instance if the terminal has input capabilities or null if not
    /// </summary>
    IInputCapabilities Input { get; }

    /// <summary>
    /// Returns an IOutputCapabilities instance if the terminal has output capabilities or null if not
    /// </summary>
    IOutputCapabilities Output { get; }

    /// <summary>
    /// Returns the index id corresponing to the current vendor id or null
    /// </summary>
    IndexId CurrentVendorIdAddress { get; }

    /// <summary>
    /// Returns the index id corresponing to the current device id or null
    /// </summary>
    IndexId CurrentDeviceIdAddress { get; }

    /// <summary>
    /// Returns the index id corresponing to the configured vendor id or null
    /// </summary>
    IndexId ConfiguredVendorIdAddress { get; }

    /// <summary>
    /// Returns the index id corresponing to the configured device id or null
    /// </summary>
    IndexId ConfiguredDeviceIdAddress { get; }

    /// <summary>
    /// Returns the index id corresponing to the validation method or null
    /// </summary>
    IndexId ValidationMethodAddress { get; }

    /// <summary>
    /// Returns the index id corresponing to the communication status or null
    /// </summary>
    IndexId CommunicationStatusAddress { get; }

    /// <summary>
    /// Returns the index id corresponing to the backup method or null
    /// </summary>
    IndexId BackupMethodAddress { get; }

    /// <summary>
    /// Returns the index id corresponing to the revision id check or null
    /// </summary>
    IndexId RevisionIdCheckAddress { get; }

    /// <summary>
    /// Returns the index id corresponing to the port cycle time or null
    /// </summary>
    IndexId PortCycleTimeAddress { get; }

    /// <summary>
    /// Returns the index id corresponing to the error response or null
    /// </summary>
    IndexId ErrorResponseAddress { get; }

    /// <summary>
    /// Returns the index id corresponing to the warning response or null
    /// </summary>
    IndexId WarningResponseAddress { get; }

    /// <summary>
    /// Returns the index id corresponing to the product id or null
    /// </summary>
    IndexId ProductIdAddress { get; }
  }
}
