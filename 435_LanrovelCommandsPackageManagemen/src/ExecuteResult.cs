/*
 * Carries the outcome of a command's Execute: either an error number with a message and an
 * optional exception, or success with an optional result object. Error text is resolved lazily in
 * ErrorMessage, from an explicit format string or from a resource named after the error number.
 */
using System;
using System.Globalization;

namespace Lanrovel.Commands.PackageManagement {
    /// <summary>
    /// Contains error information or the error free result of Command.Execute()
    /// </summary>
    public class ExecuteResult {
        /// <summary>
        /// Defines the error code for an undefined parameter.
        /// </summary>
        public const int ParameterNotDefined = 100;
        /// <summary>
        /// Defines the error code for file not found.
        /// </summary>
        public const int FileNotFound = 101;
        /// <summary>
        /// Defines the error code for open package failure.
        /// </summary>
        public const int OpenPackageFailed = 102;

        public ExecuteResult()
        {
        }

        /// <summary>
        /// Error without an explicit message; ErrorMessage falls back to the resource text for the
        /// number.
        /// </summary>
        public ExecuteResult( int errorNumber, string errorObject )
        {
            HasError = true;
            ErrorNumber = errorNumber;
            this.errorObject = errorObject;
        }

        /// <summary>
        /// An errorNumber of 0 yields HasError false, so this form can also describe success.
        /// </summary>
        public ExecuteResult( int errorNumber, string errorMessage, string errorObject)
        {
            if ( errorNumber != 0 ) {
                HasError = true;
            }
            ErrorNumber = errorNumber;
            this.errorMessage = errorMessage;
            this.errorObject = errorObject;
        }

        public ExecuteResult( int errorNumber, string errorMessage, string errorObject, Exception innerException )
        {
            HasError = true;
            ErrorNumber = errorNumber;
            this.errorMessage = errorMessage;
            this.errorObject = errorObject;
            InnerException = innerException;
        }

        /// <summary>
        /// Copies only the error state of origin; its Result, HasResult and InnerException are not
        /// carried over.
        /// </summary>
        public ExecuteResult( ExecuteResult origin, string errorObject )
        {
            HasError = origin.HasError;
            ErrorNumber = origin.ErrorNumber;
            errorMessage = origin.errorMessage;
            this.errorObject = errorObject;
        }

        /// <summary>
        /// Success with a payload; HasError stays false.
        /// </summary>
        public ExecuteResult(object result)
        {
            HasResult = true;
            Result = result;
        }

        public bool HasError { get; private set; }
        public bool HasResult { get; private set; }
        public int ErrorNumber { get; private set; }
        public object Result { get; private set; }

        private readonly object errorObject;
        private readonly string errorMessage;

        public string ErrorMessage {
            get {
                if ( !string.IsNullOrEmpty( errorMessage ) ) {
                    // The stored message is a format string whose {0} is replaced by errorObject.
                    return string.Format( CultureInfo.CurrentCulture, errorMessage, errorObject );
                }

                // For example ErrorNumber 101 looks up the resource key Error_101; when no such
                // resource exists the message is empty.
                string message = string.Format( CultureInfo.InvariantCulture, "Error_{0}", ErrorNumber );
                string template = Properties.Resources.ResourceManager.GetString( message );
                if ( !string.IsNullOrEmpty(template) ) {
                    return string.Format( CultureInfo.CurrentCulture, template, errorObject );
                }

                return string.Empty;
            }
        }

        public Exception InnerException { get; private set; }

        public override string ToString()
        {
            // Error number, a space, then ErrorMessage, e.g. 0 followed by an empty message for a
            // plain success.
            return string.Format( CultureInfo.CurrentCulture, "{0} {1}", this.ErrorNumber, this.ErrorMessage );
        }
    }
}
