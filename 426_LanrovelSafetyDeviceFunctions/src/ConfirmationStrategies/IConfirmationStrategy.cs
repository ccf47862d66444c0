namespace Lanrovel.Safety.DeviceFunctions.ConfirmationStrategies
{
    #region using directives

    using System;
    using Lanrovel.Safety.Model;
    using Lanrovel.Safety.Services;

    #endregion

    /// <summary>
    /// The interface for confirmation strategies
    /// </summary>
    public interface IConfirmationStrategy
    {
        #region methods
        /// <summary>
        /// This function starts the connfirmation process
        /// </summary>
        /// <param name="engineeringDevice">The engineering device for which the operation is executed</param>
        /// <param name="cancelCallback">The callback method which is called if the user cancels the process.</param>
        /// <returns>The result of the operation</returns>
        OperationResult StartConfirmation(object engineeringDevice, Action cancelCallback);

        /// <summary>
        /// This function cancels the connfirmation process
        /// </summary>
        /// <param name="engineeringDevice">The engineering device for which the operation is executed</param>
        /// <returns>The result of the operation</returns>
        OperationResult CancelConfirmation(object engineeringDevice);

        /// <summary>
        /// This function finishes the confirmation process with a confirmation code 
        /// </summary>
        /// <param name="engineeringDevice">The engineering device for which the operation is executed</param>
        /// <param name="parameters">The parameters needed for the confirmation of the device</param>
        /// <returns>The result of the operation</returns>
        OperationResult Confirm(object engineeringDevice, IConfirmationParameterValues parameters);

        /// <summary>
        /// This function returns the parameters to be send by the <see cref="Confirm"/> function
        /// </summary>
        /// <param name="engineeringDevice">The engineering device for which the operation is executed</param>
        /// <returns>The confirmation parameter values</returns>
        IConfirmationParameterValues GetConfirmationParameters(object engineeringDevice);
        #endregion
    }
}
