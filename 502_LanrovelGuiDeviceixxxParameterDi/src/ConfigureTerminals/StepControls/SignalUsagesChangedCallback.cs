namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.StepControls
{
    using System;
    using Iodd.ApplicationConfiguration;
    using Lanrovel.Engineering.IoLink.Contracts.Model.NonIoLFlows;

    /// <summary>
    /// CLSCompliant(false) is needed because the referenced signal flow types are not marked CLS
    /// compliant.
    /// </summary>
    [CLSCompliant(false)]
    public delegate void SignalUsagesChangedCallbackNonIoLink(int initiatorPin, NonIoLinkInputSignalFlow initiatorSignalFlow);

    /// <summary>
    /// Callback method for async writing, that tells the IO configuration what InputSignalUsage changed.
    /// </summary>
    [CLSCompliant(false)]
    public delegate void SignalUsagesChangedCallbackIoLink(InputSignalFlow initiatorSignalFlow);
}
