// Written for the build: the diagnostic forms of the IO-Link signal flow rows' Initialize that the diagnostic terminal
// control calls (TerminalWithActivatedIoLinkControl.cs); no part holds them. They hand on to the rows' (502) own
// Initialize in view-only mode: the row shows its live value and the consumers it feeds, and its usage button changes
// nothing.
using System.Collections.Generic;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.InputAndOutput.IoLFlows;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Deviceixxx.DiagnosisDialogs.DiagnosticDialogs
{
    internal static class SignalFlowControlDiagnosisExtensions
    {
        internal static void Initialize(this InSignalFlowControlBase control, IDevice device, InputSignalBlock signalBlock, string signalName, string textualDescription, IEnumerable<IParameter> currentSignalConsumers, IIndexParameterManager parameterManager)
        {
            control.Initialize(device, null, signalBlock, signalName, textualDescription, currentSignalConsumers, currentSignalConsumers, null, true);
        }

        internal static void Initialize(this BinaryOutSignalFlowControl control, IDevice device, OutputSignalBlock signalBlock, string signalName, string textualDescription, IIndexParameterManager parameterManager)
        {
            control.Initialize(device, signalBlock, signalName, textualDescription);
        }

        internal static void Initialize(this AnalogInMapToParameterSignalFlowControl control, IDevice device, string signalName, string textualDescription, IParameter destinationParameter)
        {
            control.Initialize(signalName, textualDescription, destinationParameter?.DisplayName);
        }

        internal static void Initialize(this AnalogOutMapFromParameterSignalFlowControl control, IDevice device, string signalName, string textualDescription, IParameter sourceParameter)
        {
            control.Initialize(signalName, textualDescription, sourceParameter?.DisplayName);
        }
    }
}
