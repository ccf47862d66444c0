/*
 * Event data for security mode progress that carries either a status or an error text: each
 * constructor sets one and clears the other.
 */
using System;

namespace Lanrovel.Engineering.Security.Contracts.Model
{
    public class SecurityModeProgressEventArgs : EventArgs
    {
        private readonly SecurityModeCommandStatus? _status;

        public SecurityModeProgressEventArgs(SecurityModeCommandStatus status)
        {
            _status = status;
            Error = null;
        }
        public SecurityModeProgressEventArgs(string error)
        {        
            Error = error;
            _status = null;
        }

        /// <summary>
        /// Null when the object was built from an error string; in that case Error holds the text.
        /// </summary>
        public SecurityModeCommandStatus? Status => _status;
        public string Error { get; }
    }
}
