using Lanrovel.Safety.Model;
using System;

namespace Lanrovel.Safety.DeviceFunctions.Verification
{
    /// <summary>
    /// Confirms a device's safety address. A Start call opens the confirmation,
    /// ConfirmSafetyAddress carries it out for one device, and Cancel ends an active one. The
    /// engineering device is passed as object, so each strategy decides the concrete type it
    /// accepts. GetAddressConfirmationParameters reports the values from the last run, so call it
    /// after confirming. Name identifies the strategy.
    /// </summary>
    public interface IAddressConfirmationStrategy
    {
        /// <summary>
        /// An identifier for the confirmation.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Start the confirmation that can be cancelled via the given cancel callback.
        /// The given engineering device can be used to access / manipulate data related to the selected safety option (e.g. to get / set device specific types, algorithms).
        /// </summary>
        OperationResult StartSafetyAddressConfirmation(object engineeringDevice, Action cancelCallback);

        /// <summary>
        /// Cancels an active confirmation started with StartSafetyAddressConfirmation.
        /// </summary>
        OperationResult CancelSafetyAddressConfirmation(object engineeringDevice);

        /// <summary>
        /// Executes a safety address confirmation for a device with the given serial number.
        /// The given engineering device can be used to access / manipulate data related to the selected safety option (e.g. to get / set device specific types, algorithms).
        /// </summary>
        OperationResult ConfirmSafetyAddress(object engineeringDevice, string serialNumber, ushort safetyAddress, ushort axisType);

        /// <summary>
        /// Getter method to inquire the verification parameters that were used at the last execution of the strategy.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device can be used for device specific verification parameter identification (e.g. unique checksums)</param>
        IVerificationParameters GetAddressConfirmationParameters(object engineeringDevice);
    }
}
