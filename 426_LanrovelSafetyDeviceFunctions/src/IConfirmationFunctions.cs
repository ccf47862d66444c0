/*
 * Declares the confirmation procedures of a safety device. The address, parameter set release,
 * encoder, reset error acknowledge and restart acknowledge procedures, and the safety firmware
 * procedure in the second interface, each have the same five members: a support query, a Start
 * taking a cancel callback, a Cancel, a Get of parameter values and a Confirm or Release taking
 * such values. Every member receives the device as a plain object.
 */
namespace Lanrovel.Safety.DeviceFunctions
{
    using System;
    using Lanrovel.Safety.Model;

    /// <summary>
    /// The confirmation procedures of a safety device, each carried out by the strategy its
    /// safety option description names.
    /// </summary>
    public interface IConfirmationFunctions
    {
        bool IsAddressConfirmationSupported(object engineeringDevice);
        /// <summary>
        /// The cancel callback is handed to the implementation together with the device.
        /// </summary>
        OperationResult StartSafetyAddressConfirmation(object engineeringDevice, Action cancelCallback);
        OperationResult CancelSafetyAddressConfirmation(object engineeringDevice);
        /// <summary>
        /// The values come as IConfirmationParameterValues. ConfirmationParameterValues fills them
        /// with read and project safety addresses, axis type and target unique identifier for
        /// address, encoder, acknowledge and firmware confirmations.
        /// </summary>
        OperationResult ConfirmSafetyAddress(object engineeringDevice, IConfirmationParameterValues parameters);
        IConfirmationParameterValues GetAddressVerificationParameters(object engineeringDevice);

        bool IsParameterSetConfirmationSupported(object engineeringDevice);
        OperationResult StartReleaseParameterset(object engineeringDevice, Action cancelCallback);
        OperationResult CancelReleaseParameterset(object engineeringDevice);
        /// <summary>
        /// For a release, ConfirmationParameterValues has a constructor that carries the serial
        /// number, the parameter set checksum and the axis type instead of addresses.
        /// </summary>
        OperationResult ReleaseParameterset(object engineeringDevice, IConfirmationParameterValues parameters);
        IConfirmationParameterValues GetParametersetReleaseParameters(object engineeringDevice);

        bool IsSafetyEncoderConfirmationSupported(object engineeringDevice);
        OperationResult StartSafetyEncoderConfirmation(object engineeringDevice, Action cancelCallback);
        OperationResult CancelSafetyEncoderConfirmation(object engineeringDevice);
        OperationResult ConfirmSafetyEncoder(object engineeringDevice, IConfirmationParameterValues parameters);
        IConfirmationParameterValues GetEncoderVerificationParameters(object engineeringDevice);

        bool IsResetErrorAcknowledgeSupported(object engineeringDevice);
        OperationResult StartResetErrorAcknowledge(object engineeringDevice, Action cancelCallback);
        OperationResult CancelResetErrorAcknowledge(object engineeringDevice);
        OperationResult ConfirmResetErrorAcknowledge(object engineeringDevice, IConfirmationParameterValues parameters);
        IConfirmationParameterValues GetResetErrorAcknowledgeVerificationParameters(object engineeringDevice);

        bool IsRestartAcknowledgeSupported(object engineeringDevice);
        OperationResult StartRestartAcknowledge(object engineeringDevice, Action cancelCallback);
        OperationResult CancelRestartAcknowledge(object engineeringDevice);
        OperationResult ConfirmRestartAcknowledge(object engineeringDevice, IConfirmationParameterValues parameters);
        IConfirmationParameterValues GetRestartAcknowledgeVerificationParameters(object engineeringDevice);
    }

    /// <summary>
    /// Confirmation of the safety firmware on a device.
    /// </summary>
    public interface ISafetyFirmwareConfirmation
    {
        /// <summary>
        /// The firmware status comes wrapped in an OperationResult, as the other results here do.
        /// </summary>
        OperationResult<FirmwareStatus> GetFirmwareStatus(object engineeringDevice);
        bool IsSafetyFirmwareConfirmationSupported(object engineeringDevice);
        OperationResult StartSafetyFirmwareConfirmation(object engineeringDevice, Action cancelCallback);
        OperationResult CancelSafetyFirmwareConfirmation(object engineeringDevice);
        OperationResult ConfirmSafetyFirmware(object engineeringDevice, IConfirmationParameterValues parameters);
        IConfirmationParameterValues GetSafetyFirmwareConfirmationParameters(object engineeringDevice);

        /// <summary>
        /// Raised by implementations when the firmware status changes.
        /// </summary>
        event EventHandler FirmwareStatusChanged;
    }
}
