using Lanrovel.Safety.Model;
using System;

namespace Lanrovel.Safety.DeviceFunctions.Verification
{
    /// <summary>
    /// Acknowledges a device restart. A Start call opens the acknowledge, and the given cancel
    /// callback can stop it. ConfirmRestartAcknowledge carries it out for the device with the given
    /// serial number, safety address and axis type. CancelRestartAcknowledge ends an active
    /// acknowledge. The engineering device is passed as object, so each strategy decides the
    /// concrete type it accepts. GetRestartAcknowledgeParameters reports the values used.
    /// </summary>
    public interface IRestartAcknowledgeStrategy
    {
        /// <summary>
        /// An identifier for the verification (strategy).
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Start the restart acknowledge process that can be cancelled via the given cancel callback.
        /// The given engineering device can be used to access / manipulate data related to the selected safety option (e.g. to get / set device specific types, algorithms).
        /// </summary>
        OperationResult StartRestartAcknowledge(object engineeringDevice, Action cancelCallback);

        /// <summary>
        /// Cancels an active restart acknowledge started with StartRestartAcknowledge.
        /// </summary>
        OperationResult CancelRestartAcknowledge(object engineeringDevice);

        /// <summary>
        /// Confirm a restart acknowledge for a device with the given serial number.
        /// The given engineering device can be used to access / manipulate data related to the selected safety option (e.g. to get / set device specific types, algorithms).
        /// </summary>
        OperationResult ConfirmRestartAcknowledge(object engineeringDevice, string serialNumber, ushort safetyAddress, ushort axisType);

        /// <summary>
        /// Getter method to inquire the verification parameters that were used at the execution moment.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device can be used for device specific verification parameter identification (e.g. unique checksums)</param>
        IVerificationParameters GetRestartAcknowledgeParameters(object engineeringDevice);
    }
}
