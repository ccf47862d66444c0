using PELTELOR.ElreVia.Core.Messages;
using System;

namespace PELTELOR.ElreVia.SafetyOnline
{
    /// <summary>
    /// Message to use at SafetyOnline
    /// </summary>
    class SafetyOnlineMessage : IMessage
    {

        /// <summary>
        /// Text and severity are fixed at construction; the class offers no way to change them
        /// later.
        /// </summary>
        private string _stSafetyOnlineMessage;
        private Severity _sevSeverity;

        /// <summary>
        /// Constructs a SafetyOnlineMessage with the default Severity(Mesg)
        /// </summary>
        /// <param name="stMessage">Message to display</param>
        internal SafetyOnlineMessage(string stMessage)
        {
            _stSafetyOnlineMessage = stMessage;
            // Mesg is the severity used when none is given, as for the debug timing messages.
            _sevSeverity = Severity.Mesg;
        }

        /// <summary>
        /// Constructs a SafetyOnlineMessage
        /// </summary>
        /// <param name="stMessage">Message to display</param>
        /// <param name="sevSeverity">Severity of message</param>
        internal SafetyOnlineMessage(string stMessage, Severity sevSeverity)
        {
            _stSafetyOnlineMessage = stMessage;
            _sevSeverity = sevSeverity;
        }

        /// <summary>
        /// Message project handle
        /// </summary>
        public int ProjectHandle
        {
            // -1 marks the message as not belonging to any project.
            get { return -1; }
        }

        /// <summary>
        /// Message object guid
        /// </summary>
        public Guid ObjectGuid
        {
            get { return Guid.Empty; }
        }

        /// <summary>
        /// Message position
        /// </summary>
        public long Position
        {
            // -1 marks the message as having no position in a source object.
            get { return -1; }
        }

        /// <summary>
        /// Message position offset
        /// </summary>
        public Int16 PositionOffset
        {
            get { return 0; }
        }

        /// <summary>
        /// Message length
        /// </summary>
        public Int16 Length
        {
            get { return 0; }
        }

        /// <summary>
        /// Message text
        /// </summary>
        public string Text
        {
            get { return _stSafetyOnlineMessage; }
        }

        /// <summary>
        /// Message severity
        /// </summary>
        public Severity Severity
        {
            get { return _sevSeverity; }
        }
	}
}
