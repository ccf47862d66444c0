/*
 * Describes what a device offers for configuration. Callers reach each of its terminals through
 * GetTerminalCapabilities. It also gives the index ids that consume binary or analog signals,
 * counts of signal block parameters per direction and kind, and whether connect-through is
 * supported. It lists the parameters that make up the device configuration set. Callers ask it by
 * index id how a parameter takes part in signal selection.
 */
using Lanrovel.Model.Device;
using Parameter = Lanrovel.Model.Parameter;

using System.Collections.Generic;

namespace Engineering.Model.IoLink
{
    public interface IDeviceCapabilities
    {
        int CountOfTerminals { get; }
        ITerminalCapabilities GetTerminalCapabilities(int terminalNumber);

        IList<Lanrovel.Model.Parameter.IndexId> BinarySignalPoolConsumerList { get; }
        IDictionary<int, Parameter.IndexId> SelectionValuesForBinaryInputMapping { get; }

        IList<Parameter.IndexId> AnalogSignalPoolConsumerList { get; }
        IDictionary<int, Parameter.IndexId> SelectionValuesForAnalogInputMapping { get; }

        int CountOfBinaryInputSignalBlockParameters { get; }
        int CountOfBinaryOutputSignalBlockParameters { get; }
        int CountOfAnalogInputSignalBlockParameters { get; }
        int CountOfAnalogOutputSignalBlockParameters { get; }

        bool SupportsConnectThrough { get; }

        IList<Parameter.IndexId> DeviceConfigurationSetParameterBag { get; }


        bool IsBinarySignalConsumer(Parameter.IndexId indexId);
        bool IsAnalogSignalConsumer(Parameter.IndexId indexId);

        bool DisplaysAnalogSignalSelection(Parameter.IndexId indexId);


        Parameter.IndexId CommunicationParameterAddress { get; }
    }
}
