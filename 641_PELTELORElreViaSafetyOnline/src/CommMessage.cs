/*
 * Holds a severity, a text and a project handle as an IMessage; the constructor sets all three and
 * no member changes them later, while the location members report no object and no position.
 */
using PELTELOR.ElreVia.Core.Messages;
using System;

namespace PELTELOR.ElreVia.SafetyOnline
{
    class CommMessage : IMessage
    {
        private int _nProjectHandle;
        private Severity _sev;
        private string _text;

        /// <summary>
        /// Returns the handle passed to the constructor, unlike SafetyOnlineMessage, which always
        /// reports -1.
        /// </summary>
        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        /// <summary>
        /// Guid.Empty together with the zero Position, PositionOffset and Length ties the message
        /// to no object or text range.
        /// </summary>
        public Guid ObjectGuid
        {
            get { return Guid.Empty; }
        }

        public long Position
        {
            get { return 0; }
        }

        public Int16 PositionOffset
        {
            get { return 0; }
        }

        public Int16 Length
        {
            get { return 0; }
        }


        public Severity Severity
        {
            get { return _sev; }
        }

        public string Text
        {
            get { return _text; }
        }

        /// <summary>
        /// Construktor for CommMessage
        /// </summary>
        /// <param name="s">Severity</param>
        /// <param name="t">Message text</param>
        /// <param name="nProjectHandle">Project handle</param>
        public CommMessage(Severity s, string t, int nProjectHandle)
        {
            _sev = s;
            _text = t;
            _nProjectHandle = nProjectHandle;
        }
    }
}
