using Lanrovel.Safety.Model;
using System;

namespace Lanrovel.Safety.DeviceFunctions.Verification
{
    /// <summary>
    /// Confirms the safety encoder of a device. A Start call opens the confirmation, and the given
    /// cancel callback can stop it. ConfirmSafetyEncoder carries it out for the device with the
    /// given serial number, safety address and axis type. CancelSafetyEncoderConfirmation ends an
    /// active confirmation. The engineering device is passed as object, so each strategy decides
    /// the concrete type it accepts. GetEncoderConfirmationParameters reports the values used.
    /// </summary>
    public interface ISafetyEncoderConfirmationStrategy
    {
        /// <summary>
        /// An identifier for the strategy.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Start the encoder confirmation that can be cancelled via the given cancel callback.
        /// The given engineering device can be used to access / manipulate data related to the selected safety option (e.g. to get / set device specific types, algorithms).
        /// </summary>
        OperationResult StartSafetyEncoderConfirmation(object engineeringDevice, Action cancelCallback);

        /// <summary>
        /// Cancels an active encoder confirmation started with StartSafetyEncoderConfirmation.
        /// </summary>
        OperationResult CancelSafetyEncoderConfirmation(object engineeringDevice);

        /// <summary>
        /// Confirm the encoder for a device with the given serial number.
        /// The given engineering device can be used to access / manipulate data related to the selected safety option (e.g. to get / set device specific types, algorithms).
        /// </summary>
        OperationResult ConfirmSafetyEncoder(object engineeringDevice, string serialNumber, ushort safetyAddress, ushort axisType);

        /// <summary>
        /// Getter method to inquire the verification parameters that were used at the execution moment.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device can be used for device specific verification parameter identification (e.g. unique checksums)</param>
        IVerificationParameters GetEncoderConfirmationParameters(object engineeringDevice);
    }
}
