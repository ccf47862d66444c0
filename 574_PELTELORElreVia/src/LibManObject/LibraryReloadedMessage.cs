/*
 * An information message saying a library was reloaded, carrying no project or location.
 */
using PELTELOR.ElreVia.Core.Messages;
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    public class LibraryReloadedMessage : IMessage
    {
        string _stLibrary;
        /// <summary>
        /// The time is taken when the message object is created, not when Text is read, so repeated
        /// reads show the same time.
        /// </summary>
        DateTime _timestamp = DateTime.Now;

        internal LibraryReloadedMessage(string stLibrary)
        {
            _stLibrary = stLibrary;
        }

        #region IMessage Members
        public int ProjectHandle { get { return -1; } }
        public Guid ObjectGuid { get { return Guid.Empty; } }
        public long Position { get { return -1; } }
        public short PositionOffset { get { return 0; } }
        public short Length { get { return 0; } }

        public string Text
        {
            get
            {
                // The localized text is prefixed with the creation time in the current culture's
                // long time format, inside square brackets.
                string msgId = string.Format(Strings.LibraryReloaded, _stLibrary);
                return string.Format("[{0}] {1}", _timestamp.ToLongTimeString(), msgId);
            }
        }

        public Severity Severity { get { return Severity.Information; } }
        #endregion
    }
}
