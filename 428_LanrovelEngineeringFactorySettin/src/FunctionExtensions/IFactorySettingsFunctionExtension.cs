using System;
using System.Windows.Forms;

namespace Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions
{
    /// <summary>
    /// Implemented by a device to declare online and offline reset support and to supply its
    /// confirmation panel.
    /// </summary>
    public interface IFactorySettingsFunctionExtension : global::Engineering.ComponentModel.FunctionStrategies.IFunctionStrategy
    {
        /// <summary>
        /// Returns true if the device supports a created transfer that could be utilized by the
        /// ParameterSetTransfer service to create a Factory Settings transfer
        /// The device creates the transfer object that will be used by teh ParameterSetTransfer.
        /// This object will be used by the PST implementation to create the F/S transfer object
        /// PST creates the transfer and composes the FS transfer. Transfer will be passed back to the device in the start call
        /// </summary>
        bool CanFactorySettings { get; }
        /// <summary>
        /// Returns true if the device supports the standard PST offline mode
        /// PST create the transfer to the device.
        /// Transfer is created by PST. On error aborts have to be handled within the transfer.
        /// PST composes the factory settings on the transfer object
        /// </summary>
        bool CanFactorySettingsOffline { get; }

        /// <summary>
        /// Returns the control that shall be shown at PST to confirm the F/S operation
        /// </summary>
        Control GetResetOptionControl { get; }

        /// <summary>
        /// Raised by the control from GetResetOptionControl so the host can enable or disable start
        /// and close, for example keeping start disabled until the user confirms.
        /// </summary>
        event EventHandler<ResetOptionsEventArgs> ResetOptionChanged;

        /// <summary>
        /// Creates the transfer that resets the device with the options chosen on the control from
        /// GetResetOptionControl; it runs through the data transfer manager.
        /// </summary>
        Model.IFactorySettingsTransfer GetFactorySettingsTransfer(Lanrovel.Model.Device.IDevice device);
    }
}
