namespace Lanrovel.Safety.DeviceFunctions.ConfirmationStrategies
{
    #region using directives

    using System;
    using Lanrovel.Safety.Model;
    using Lanrovel.Safety.Services;

    #endregion

    /// <summary>
    /// Interface for Safety Encoder confirmation strategies
    /// </summary>
    public interface ISafetyEncoderConfirmationStrategy
    {
        /// <summary>
        /// Gets the name of the strategy
        /// </summary>
        string Name { get; }

        /// <summary>
        /// This function starts the confirmation process
        /// </summary>
        /// <param name="engineeringDevice">The engineering device for which the operation is executed</param>
        /// <param name="cancelCallback">The callback method which is called if the user cancels the process.</param>
        /// <returns>The result of the operation</returns>
        OperationResult StartSafetyEncoderConfirmation(object engineeringDevice, Action cancelCallback);

        /// <summary>
        /// This function cancels the connfirmation process
        /// </summary>
        /// <param name="engineeringDevice">The engineering device for which the operation is executed</param>
        /// <returns>The result of the operation</returns>
        OperationResult CancelSafetyEncoderConfirmation(object engineeringDevice);

        /// <summary>
        /// This function finishes the confirmation process with a confirmation code
        /// </summary>
        /// <param name="engineeringDevice">The engineering device for which the operation is executed</param>
        /// <param name="serialNumber">The serial number of the requested device.</param>
        /// <param name="safetyAddress">Safety Address of the safety option to confirm the safety encoder for.</param>
        /// <param name="axisType">The axis type.</param>
        /// <returns>The result of the operation</returns>
        OperationResult ConfirmSafetyEncoder(object engineeringDevice, string serialNumber, ushort safetyAddress, ushort axisType);

        /// <summary>
        /// This function returns the parameters to be send by the <see cref="ConfirmSafetyEncoder"/> function
        /// </summary>
        /// <param name="engineeringDevice">The engineering device for which the operation is executed</param>
        /// <returns>The confirmation parameter values</returns>
        IConfirmationParameterValues GetEncoderConfirmationParameters(object engineeringDevice);
    }
}
