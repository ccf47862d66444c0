using Lanrovel.Safety.Model;
using System;

namespace Lanrovel.Safety.DeviceFunctions.Verification
{
    /// <summary>
    /// Releases a device's parameter set, identified by serial number, axis type and the parameter
    /// set checksum. Unlike the other checks it takes no safety address. A Start call opens the
    /// release, ReleaseParameterset carries it out, and Cancel ends an active release. The
    /// engineering device is passed as object, so each strategy decides the concrete type it
    /// accepts. GetParametersetReleaseParameters reports the values used.
    /// </summary>
    public interface IParametersetReleaseStrategy
    {
        /// <summary>
        /// An identifier for the verification (strategy).
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Start the parameterset release that can be cancelled via the given cancel callback.
        /// The given engineering device can be used to access / manipulate data related to the selected safety option (e.g. to get / set device specific types, algorithms).
        /// </summary>
        OperationResult StartReleaseParameterset(object engineeringDevice, Action cancelCallback);

        /// <summary>
        /// Cancels an active parameterset release started with StartReleaseParameterset.
        /// </summary>
        OperationResult CancelReleaseParameterset(object engineeringDevice);

        /// <summary>
        /// Release the parameterset with the given device properties.
        /// The given engineering device can be used to access / manipulate data related to the selected safety option (e.g. to get / set device specific types, algorithms).
        /// </summary>
        OperationResult ReleaseParameterset(object engineeringDevice, string serialNumber, Checksum parametersetChecksum, ushort axisType);

        /// <summary>
        /// Getter method to inquire the verification parameters that were used at the execution moment.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device can be used for device specific verification parameter identification (e.g. unique checksums)</param>
        IVerificationParameters GetParametersetReleaseParameters(object engineeringDevice);
    }
}
