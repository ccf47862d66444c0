/*
 * Holds an error message and its exception as event data, checked once when built and read-only
 * afterwards.
 */
using System;

namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Winforms
{
    public class ErrorEventArgs : EventArgs
    {
        private readonly string message;
        private readonly Exception exception;

        public ErrorEventArgs(string message, Exception exception)
        {
            // A null or empty message and a null exception both throw, so neither property returns
            // null.
            if (string.IsNullOrEmpty(message)) { throw new ArgumentException($"'{nameof(message)}' cannot be null or empty.", nameof(message)); }
            this.message = message;
            this.exception = exception ?? throw new ArgumentNullException(nameof(exception));
        }

        public string Message => message;

        public Exception Exception => exception;
    }
}
