namespace Lanrovel.Engineering.DeviceStrategies.Strategies.ManualDeviceControl.Exceptions
{
    using System;
    using Engineering.Parameter.Contracts.Model;

    /// <summary>
    /// Exception of parameter access.
    /// </summary>
    /// <typeparam name="T">Data type of parameter</typeparam>
    public class ParameterAccessException<T> : ApplicationException
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterAccessException{T}"/> class.
        /// </summary>
        /// <param name="access">Access type of exception. <see cref="AccessType"/></param>
        /// <param name="res">Response of read or write operation.</param>
        public ParameterAccessException(AccessType access, IResult<ParameterId, T> res)
          : this(access, res, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterAccessException{T}"/> class.
        /// </summary>
        /// <param name="access">Access type of exception. <see cref="AccessType"/></param>
        /// <param name="res">Response of read or write operation.</param>
        /// <param name="inner">Inner exception</param>
        public ParameterAccessException(AccessType access, IResult<ParameterId, T> res, Exception inner)
          : base(GetErrorMessage(res, access), inner)
        {
            // Null-conditional access lets a missing result still produce an exception, with
            // Parameter left null.
            this.Parameter = res?.ContextObject;
        }

        #endregion Constructors and Destructors

        #region Public Properties

        /// <summary>
        /// Gets the parameter.
        /// </summary>
        /// <value>Parameter controller.</value>
        public ParameterId Parameter { get; }

        #endregion Public Properties

        #region Methods

        /// <summary>
        /// Gets the error message.
        /// </summary>
        /// <param name="res">Response of read or write operation.</param>
        /// <param name="access">Acces type of exception.</param>
        /// <returns>Error message</returns>
        private static string GetErrorMessage(IResult<ParameterId, T> res, AccessType access)
        {
            // The generic access text is the fallback for any AccessType other than Reading or
            // Writing.
            string format = ExceptionTextData.ErrorOnAccess;
            switch (access)
            {
                case AccessType.Reading:
                    format = ExceptionTextData.ErrorOnReading;
                    break;
                case AccessType.Writing:
                    format = ExceptionTextData.ErrorOnWriting;
                    break;
            }

            // A null result gives a null reason, and interpolation turns it into an empty string.
            string reason = res?.GetErrorMessage();

            // Trim removes the trailing space left when there is no reason text. A null parameter
            // passes null to string.Format, so its placeholder comes out empty.
            return $"{string.Format(format, res?.ContextObject?.IdString)} {reason}".Trim();
        }

        #endregion Methods
    }
}
