/*
 * Declares what one terminal offers: its number and configuration index, its input and output
 * capabilities, and the index ids of its settings. These settings are function selection, current
 * and configured vendor and device ids, validation and backup methods, revision check, cycle time,
 * communication status, error and warning responses, and product id.
 */
using Parameter = Lanrovel.Model.Parameter;


namespace Engineering.Model.IoLink
{
    public interface ITerminalCapabilities
    {
        int TerminalNumber { get; }

        Parameter.IndexId TerminalFunctionSelectionAddress { get; }
        
        int ConfigurationIndex { get; }

        IInputCapabilities Input { get; }
        IOutputCapabilities Output { get; }
 
        Parameter.IndexId CurrentVendorIdAddress { get; }

        Parameter.IndexId CurrentDeviceIdAddress { get; }

        Parameter.IndexId ConfiguredVendorIdAddress { get; }

        Parameter.IndexId ConfiguredDeviceIdAddress { get; }

        Parameter.IndexId ValidationMethodAddress { get; }


        Parameter.IndexId CommunicationStatusAddress { get; }

        Parameter.IndexId BackupMethodAddress { get; }

        Parameter.IndexId RevisionIdCheckAddress { get; }

        Parameter.IndexId PortCycleTimeAddress { get; }

        Parameter.IndexId ErrorResponseAddress { get; }

        Parameter.IndexId WarningResponseAddress { get; }

        Parameter.IndexId ProductIdAddress { get; }
    }
}
