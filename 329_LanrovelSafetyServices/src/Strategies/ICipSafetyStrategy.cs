/*
 * Every method takes the host's engineering device as a plain object. Resetting connection
 * ownership takes three calls: start, cancel and confirm. Confirm takes the verification
 * parameters that GetResetCipSafetyConnectionOwnershipVerificationParameters returns. Most calls
 * return an OperationResult rather than throwing.
 */
using System;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Model.CipSafety;

namespace Lanrovel.Safety.Strategies
{
    /// <summary>
    /// The device family's CIP Safety functions that go to the device.
    /// </summary>
    public interface ICipSafetyStrategy
    {
        TunId GetVerificationParameters(object engineeringDevice);

        IVerificationParameters GetResetCipSafetyConnectionOwnershipVerificationParameters(object engineeringDevice);

        OperationResult StartResetCipSafetyConnectionOwnership(object engineeringDevice, Action cancelCallback);

        OperationResult CancelResetCipSafetyConnectionOwnership(object engineeringDevice);

        OperationResult ConfirmResetCipSafetyConnectionOwnership(object engineeringDevice, IVerificationParameters parameters);

        OperationResult<bool> IsCipSafetyPasswordOnDevice(object engineeringDevice);
    }
}
