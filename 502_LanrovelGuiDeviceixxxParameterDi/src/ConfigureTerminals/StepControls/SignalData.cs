// Written for the build: the rows of the process data tables of the terminal configuration
// assistant's mode selection page (no part holds them): one IO-Link signal with its place in the
// process data, its type, what the assistant can use it for, and its signal flow.
using Iodd.Abstractions;
using Iodd.ApplicationConfiguration;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.StepControls
{
    public abstract class SignalData
    {
        public int BitOffset { get; set; }

        public int BitLength { get; set; }

        public string SignalName { get; set; }

        public string TextualDescription { get; set; }

        public string DataType { get; set; }

        /// <summary>What the signal can be used as (binary signal, analog signal, not supported).</summary>
        public string UsageText { get; set; }

        public PdiSignalDescription SignalDescription { get; set; }
    }

    public class InputSignalData : SignalData
    {
        /// <summary>The signal flow that uses the signal; null while it is unused.</summary>
        public InputSignalFlow InputSignalFlow { get; set; }
    }

    public class OutputSignalData : SignalData
    {
        /// <summary>The signal flow that feeds the signal; null while it is unused.</summary>
        public OutputSignalFlow OutputSignalFlow { get; set; }
    }
}
