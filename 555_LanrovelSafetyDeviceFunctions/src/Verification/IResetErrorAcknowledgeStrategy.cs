using Lanrovel.Safety.Model;
using System;

namespace Lanrovel.Safety.DeviceFunctions.Verification
{
    /// <summary>
    /// Acknowledges reset errors on a device. A Start call opens the acknowledge, and the given
    /// cancel callback can stop it. ConfirmResetErrorAcknowledge then carries it out for the device
    /// with the given serial number, safety address and axis type. CancelResetErrorAcknowledge ends
    /// an active acknowledge. The engineering device is passed as object, so each strategy decides
    /// the concrete type it accepts. GetResetErrorAcknowledgeParameters reports the values used.
    /// </summary>
    public interface IResetErrorAcknowledgeStrategy
    {
        /// <summary>
        /// An identifier for the verification (strategy).
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Start the reset error acknowledge that can be cancelled via the given cancel callback.
        /// The given engineering device can be used to access / manipulate data related to the selected safety option (e.g. to get / set device specific types, algorithms).
        /// </summary>
        OperationResult StartResetErrorAcknowledge(object engineeringDevice, Action cancelCallback);

        /// <summary>
        /// Cancels an active reset error acknowledge started with StartResetErrorAcknowledge.
        /// </summary>
        OperationResult CancelResetErrorAcknowledge(object engineeringDevice);

        /// <summary>
        /// Confirm a reset error acknowledge for a device with the given serial number.
        /// The given engineering device can be used to access / manipulate data related to the selected safety option (e.g. to get / set device specific types, algorithms).
        /// </summary>
        OperationResult ConfirmResetErrorAcknowledge(object engineeringDevice, string serialNumber, ushort safetyAddress, ushort axisType);

        /// <summary>
        /// Getter method to inquire the verification parameters that were used at the execution moment.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device can be used for device specific verification parameter identification (e.g. unique checksums)</param>
        IVerificationParameters GetResetErrorAcknowledgeParameters(object engineeringDevice);
    }
}
