namespace Lanrovel.Safety.DeviceFunctions.ConfirmationStrategies
{
    #region using directives

    using System;
    using Lanrovel.Safety.Model;
    using Lanrovel.Safety.Services;

    #endregion

    /// <summary>
    /// Interface for Parameterset release strategies
    /// </summary>
    public interface IParametersetReleaseStrategy
    {
        /// <summary>
        /// Gets the name of the strategy
        /// </summary>
        string Name { get; }

        /// <summary>
        /// This function starts the Parameterset release process
        /// </summary>
        /// <param name="engineeringDevice">The engineering device for which the operation is executed.</param>
        /// <param name="cancelCallback">The callback method which is called if the user cancels the process.</param>
        /// <returns>The result of the operation</returns>
        OperationResult StartReleaseParameterset(object engineeringDevice, Action cancelCallback);

        /// <summary>
        /// This function cancels the connfirmation process
        /// </summary>
        /// <param name="engineeringDevice">The engineering device for which the operation is executed</param>
        /// <returns>The result of the operation</returns>
        OperationResult CancelReleaseParameterset(object engineeringDevice);

        /// <summary>
        /// This function finishes the Parameterset release process with a confirmation code
        /// </summary>
        /// <param name="engineeringDevice">The engineering device for which the operation is executed</param>
        /// <param name="serialNumber">The serial number of the requested device.</param>
        /// <param name="parametersetChecksum">The Parameterset checksum</param>
        /// <param name="axisType">The axis type.</param>
        /// <returns>The result of the operation</returns>
        OperationResult ReleaseParameterset(object engineeringDevice, string serialNumber, Checksum parametersetChecksum, ushort axisType);

        /// <summary>
        /// This function returns the parameters to be send by the <see cref="ReleaseParameterset"/> function
        /// </summary>
        /// <param name="engineeringDevice">The engineering device for which the operation is executed</param>
        /// <returns>The confirmation parameter values</returns>
        IConfirmationParameterValues GetParametersetReleaseParameters(object engineeringDevice);
    }
}
