/*
 * Describes one terminal of an IO-Link master: its number, the address that selects its function,
 * a configuration index, and its input and output capabilities. It also holds the parameter
 * addresses for vendor and device ids, validation, communication status, backup, revision check,
 * cycle time, error and warning responses, and product id. The full internal constructor stores
 * every value as given. The public constructor copies any ITerminalCapabilities. All properties
 * are get-only, so a terminal cannot be changed after it is built.
 */
using System;
using Lanrovel.Engineering.Parameter.Contracts.Model;

// ReSharper disable once CheckNamespace
namespace Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies
{
    // ReSharper disable once IdentifierTypo
    /// <summary>Terminal capabilities of IO-Link master.</summary>
    public class IoLinkTerminalCapabilities : Lanrovel.Engineering.IoLink.Contracts.Model.ITerminalCapabilities
    {
        /// <summary>
        /// No argument is checked, so any address or capabilities object may be null. The
        /// capabilities objects are kept by reference, not copied. cycleTimeAddress is stored in
        /// PortCycleTimeAddress, the one parameter whose name differs from its property.
        /// </summary>
        internal IoLinkTerminalCapabilities(int terminalNumber,
          IndexId terminalFunctionSelectionAddress,
          int configurationIndex,
          IoLink.Contracts.Model.IInputCapabilities inputCapabilities,
          IoLink.Contracts.Model.IOutputCapabilities outputCapabilities,
          IndexId currentVendorIdAddress,
          IndexId currentDeviceIdAddress,
          IndexId configuredVendorIdAddress,
          IndexId configuredDeviceIdAddress,
          IndexId validationMethodAddress,
          IndexId communicationStatusAddress,
          IndexId backupMethodAddress,
          IndexId revisionIdCheckAddress,
          IndexId cycleTimeAddress,
          IndexId errorResponseAddress,
          IndexId warningResponseAddress,
          IndexId productIdAddress)
        {
            TerminalNumber = terminalNumber;
            TerminalFunctionSelectionAddress = terminalFunctionSelectionAddress;
            ConfigurationIndex = configurationIndex;
            Input = inputCapabilities;
            Output = outputCapabilities;
            CurrentVendorIdAddress = currentVendorIdAddress;
            CurrentDeviceIdAddress = currentDeviceIdAddress;
            ConfiguredVendorIdAddress = configuredVendorIdAddress;
            ConfiguredDeviceIdAddress = configuredDeviceIdAddress;
            ValidationMethodAddress = validationMethodAddress;
            CommunicationStatusAddress = communicationStatusAddress;
            BackupMethodAddress = backupMethodAddress;
            RevisionIdCheckAddress = revisionIdCheckAddress;
            PortCycleTimeAddress = cycleTimeAddress;
            ErrorResponseAddress = errorResponseAddress;
            WarningResponseAddress = warningResponseAddress;
            ProductIdAddress = productIdAddress;

        }

        /// <summary>
        /// The form in which <see cref="IoLinkCapabilitiesFactory"/> builds a terminal: the
        /// terminal mapping address selects its function, the port's status object is its
        /// configuration index and its manufacturer id the current vendor id. The port's cycle and
        /// error counters have no place in the capabilities; the addresses it does not give stay
        /// null.
        /// </summary>
        internal IoLinkTerminalCapabilities(int number, IndexId terminalMappingAddress, int pdInStatusAddress,
          InputCapabilities input, OutputCapabilities output,
          IndexId pdCycleWrite, IndexId pdCycleRead, IndexId cycleCount, IndexId errorCountMismatch, IndexId errorCountSetChangeCoid,
          IndexId errorCountStackAborts, IndexId validDataCount, IndexId errorCount, IndexId errorLastCode,
          IndexId errorLastMspSubException, IndexId errorLastDetails, IndexId manufacturerId)
            : this(number, terminalMappingAddress, pdInStatusAddress, (IoLink.Contracts.Model.IInputCapabilities)input, output, manufacturerId,
                   null, null, null, null, null, null, null, null, null, null, null)
        {
        }

        /// <summary>
        /// Public way to copy a terminal from any ITerminalCapabilities implementation. A null
        /// source throws ArgumentNullException before anything is read.
        /// </summary>
        public IoLinkTerminalCapabilities(IoLink.Contracts.Model.ITerminalCapabilities original)
        {
            if (original == null)
            {
                throw new ArgumentNullException(nameof(original));
            }
            
            TerminalNumber = original.TerminalNumber;
            TerminalFunctionSelectionAddress = original.TerminalFunctionSelectionAddress;
            ConfigurationIndex = original.ConfigurationIndex;

            // Input and Output are rebuilt through the internal copy constructors of
            // InputCapabilities and OutputCapabilities, so their lists and signal blocks are new
            // objects. A null side stays null. Those constructors take the interface types, so a
            // source built by another implementation is accepted too.
            if (original.Input != null)
            {
                Input = new InputCapabilities(original.Input);
            }
            
            if (original.Output != null)
            {
                Output = new OutputCapabilities(original.Output);
            }

            // The address properties are assigned directly, so the copy and the source share the
            // same IndexId instances rather than clones.
            CurrentVendorIdAddress = original.CurrentVendorIdAddress;
            CurrentDeviceIdAddress = original.CurrentDeviceIdAddress;
            ConfiguredVendorIdAddress = original.ConfiguredVendorIdAddress;
            ConfiguredDeviceIdAddress = original.ConfiguredDeviceIdAddress;
            ValidationMethodAddress = original.ValidationMethodAddress;
            CommunicationStatusAddress = original.CommunicationStatusAddress;
            BackupMethodAddress = original.BackupMethodAddress;
            RevisionIdCheckAddress = original.RevisionIdCheckAddress;
            PortCycleTimeAddress = original.PortCycleTimeAddress;
            ErrorResponseAddress = original.ErrorResponseAddress;
            WarningResponseAddress = original.WarningResponseAddress;
            ProductIdAddress = original.ProductIdAddress;
        }

        /// <summary>
        /// TerminalNumber and ConfigurationIndex are plain ints. No constructor checks their range.
        /// </summary>
        public int TerminalNumber { get; }

        public IndexId TerminalFunctionSelectionAddress { get; }

        public int ConfigurationIndex { get; }
        
        /// <summary>
        /// Input and Output are typed as the contract interfaces, so callers see only interface
        /// members even when the objects are this assembly's InputCapabilities and
        /// OutputCapabilities.
        /// </summary>
        public IoLink.Contracts.Model.IInputCapabilities Input { get; }

        public IoLink.Contracts.Model.IOutputCapabilities Output { get; }

        public IndexId CurrentVendorIdAddress { get; }

        public IndexId CurrentDeviceIdAddress { get; }

        public IndexId ConfiguredVendorIdAddress { get; }

        public IndexId ConfiguredDeviceIdAddress { get; }

        public IndexId ValidationMethodAddress { get; }

        public IndexId CommunicationStatusAddress { get; }

        public IndexId BackupMethodAddress { get; }

        public IndexId RevisionIdCheckAddress { get; }

        public IndexId PortCycleTimeAddress { get; }

        public IndexId ErrorResponseAddress { get; }

        public IndexId WarningResponseAddress { get; }

        public IndexId ProductIdAddress { get; }
    }
}
