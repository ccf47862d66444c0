using PELTELOR.ElreVia.Safety;
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.SafetyOnline.OnlineDevice;
using PELTELOR.ElreVia.SafetyOnline.SK1;

namespace PELTELOR.ElreVia.SafetyOnline
{
    /// <summary>
    /// Exception class for SrtsOnline
    /// </summary>
    class SrtsOnlineException : Exception
    {
        /// <summary>
        /// Constructs an SrtsOnlineException
        /// </summary>
        /// <param name="st">Description of exception</param>
        internal SrtsOnlineException(string st)
            : base(st)
        { }
    }

    /// <summary>
    /// Exception class for communication problems
    /// </summary>
    class SrtsCommunicationException : SrtsOnlineException
    {
        /// <summary>
        /// Constructs an SrtsCommunicationException
        /// </summary>
        /// <param name="stMessage">Exception message</param>
        internal SrtsCommunicationException(string stMessage)
            : base(stMessage)
        {
        }
    }

    /// <summary>
    /// Exception class for authentication problems
    /// </summary>
    class SrtsAuthenticationFailedException : SrtsCommunicationException
    {
        /// <summary>
        /// Constructs a SrtsAuthenticationFailedException
        /// </summary>
        internal SrtsAuthenticationFailedException()
            : base(ResourcesSK1.FeedbackErrNoWriteAccess)
        { }
    }

    /// <summary>
    /// Exception class for all parse valid reply errors
    /// </summary>
    class SrtsParseValidReplyException : SrtsOnlineException
    {
        /// <summary>
        /// Constructs an SrtsParseValidReplyException
        /// </summary>
        /// <param name="st">Description of exception</param>
        internal SrtsParseValidReplyException(string st)
            : base(st)
        { }
    }

    /// <summary>
    /// Exception class for service failed error codes
    /// </summary>
    class SrtsServiceFailedException : SrtsOnlineException
    {
        /// <summary>
        /// Kept as a raw number so callers can branch on the device's reply code without parsing
        /// the message text.
        /// </summary>
        private ushort _usReplyCode;

        /// <summary>
        /// Contains the error code given to the Exception.
        /// </summary>
        internal ushort ReplyCode
        {
            get { return _usReplyCode; }
            set { _usReplyCode = value; }
        }

        /// <summary>
        /// Constructs an SrtsServiceFailedException
        /// </summary>
        /// <param name="usReplyCode">Description of exception</param>
        internal SrtsServiceFailedException(ushort usReplyCode)
            : base("SrtsServiceFailedException with ReplyCode=" + usReplyCode)
        {
            // The same value is also embedded in the message text, so a later change through the
            // setter leaves the message showing the original code.
            _usReplyCode = usReplyCode;
        }
    }

    /// <summary>
    /// Exception class for SrtsOnline
    /// </summary>
    class SrtsSystemErrorException : SrtsOnlineException
    {
        /// <summary>
        /// Constructs an SrtsSystemErrorException
        /// </summary>
        /// <param name="stMessage">Description of exception</param>
        internal SrtsSystemErrorException(string stMessage)
            : base(stMessage)
        { }
    }

    /// <summary>
    /// The "safety online" controller component.
    /// </summary>
    [TypeGuid("{7B8D4B11-D0B6-4F27-94C8-06F56B439AB1}")]
    public class SafetyOnlineController : ISafetyOnlineController2, ISafetyOnlineController
    {
        /// <summary>
        /// SafetyOnlineController construktor
        /// </summary>
        public SafetyOnlineController()
        {
        }

        /// <summary>
        /// Failures are either rethrown to the caller or shown to the user as an error prompt,
        /// depending on bThrowExceptionsOnError; they are never silently swallowed.
        /// </summary>
        public void RenameSafetyDevice(Guid objectGuid, bool bThrowExceptionsOnError)
        {
            try
            {
                // A null result means no online device exists for this object guid and is reported
                // like any other failure.
                SafetyOnlineDevice download = CommHelper.GetSafetyOnlineDevice(objectGuid);
                if (download == null)
                    throw new ArgumentException(ResourcesSK1.FeedbackErrOnlineOperationAborted);
                // Renaming goes ahead only when the device reports it is not connected; a
                // connected device aborts the operation.
                if (download.IsConnected)
                    throw new InvalidOperationException(ResourcesSK1.FeedbackErrOnlineOperationAborted);

                // The name passed here is a fixed literal, not a value supplied by the caller.
                download.SetNodeName("<DUMMY>");
            }
            catch (Exception ex)
            {
                // Logged before the decision to rethrow, so the stack trace reaches the debug
                // output in both modes.
                Debug.WriteLine(ex.Message + " " + ex.StackTrace);
                // A bare throw keeps the original exception type and stack trace for the caller.
                if (bThrowExceptionsOnError)
                    throw;

                // "RenameSafetyFailed" is the key passed with the message; keep it stable if other
                // code refers to that prompt.
                SosMessageService.ShowMessage(string.Empty, ex.Message, "RenameSafetyFailed",
                    Severity.Error, PromptChoice.OK, true);
            }
        }

        /// <summary>
        /// Returns null when there is no device or when reading fails; exceptions never reach the
        /// caller, so null is the only failure signal.
        /// </summary>
        public string GetSafetyDeviceName(Guid objectGuid)
        {
            string strName = null;
            try
            {
                SafetyOnlineDevice download = CommHelper.GetSafetyOnlineDevice(objectGuid);
                // A missing device is not an error here and simply leaves the name null.
                if (download != null)
                    strName = download.GetNodeName(true);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message + " " + ex.StackTrace);
            }
            return strName;
        }
    }
}
