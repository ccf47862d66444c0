using System;
using Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions;

namespace Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies.FactorySettings
{
    /// <summary>
    /// Implementations raise ResetOptionChanged whenever the user's reset selection changes, so
    /// listeners can re-read ResetOptionSelection.
    /// </summary>
    public interface IResetOptions
    {
        /// <summary>
        /// The user can select the reset to factory settings and
        /// which settings he wants to delete in the controller.
        /// </summary>
        ResetOptionSelectioni500 ResetOptionSelection { get; }
        event EventHandler<ResetOptionsEventArgs> ResetOptionChanged;
    }

    /// <summary>
    /// Connection states for Reset Factory Strategy
    /// </summary>
    public enum OnlineState
    {
        /// <summary>
        /// Online means the reset runs with the device connected; Offline means disconnected.
        /// </summary>
        Online,
        Offline
    }
}
