namespace Lanrovel.Engineering.DeviceStrategies.Strategies.ManualDeviceControl.Exceptions
{
    using Lanrovel.Engineering;

    /// <summary>
    /// The texts of the parameter access errors; {0} is the parameter.
    /// </summary>
    internal static class ExceptionTextData
    {
        internal static string ErrorOnAccess => "Error on access to parameter {0}.";

        internal static string ErrorOnReading => "Error on reading parameter {0}.";

        internal static string ErrorOnWriting => "Error on writing parameter {0}.";

        /// <summary>
        /// The error that the result reports, as text; null when it reports none.
        /// </summary>
        internal static string GetErrorMessage(this IResult result)
        {
            return result?.ErrorObject?.ToString();
        }
    }
}
