namespace Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel
{
    /// <summary>
    /// Error Info.
    /// </summary>
    public class ErrorInfo
    {
        /// <summary>
        /// Gets or sets ErrorCode.
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// Gets or sets ErrorMessage.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Gets or sets DeviceName.
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Gets or sets DetailedError.
        /// </summary>
        public object Details { get; set; }

        /// <summary>
        /// Gets a value for No error.
        /// </summary>
        public static ErrorInfo NoError
        {
            get
            {
                // A new instance is returned on every access, so changes made to one result do not
                // affect later calls. ErrorCode 0 with an empty message means no error.
                return new ErrorInfo() { ErrorCode = 0, ErrorMessage = string.Empty };
            }
        }

        /// <summary>
        /// The error codes a data set load or configuration check reports in ErrorCode.
        /// </summary>
        public enum ErrorType
        {
            NoError = 0,
            InvalidTriggerSource,
            InaccurateConfigurationFileVersionHistoryMismatch,
            InaccurateConfigurationFileIncompatibleDevice,
            InvalidDataloggerDataSet,
            Measuring
        }
    }
}   
