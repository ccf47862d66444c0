/*
 * Log entry for one communication call, filed under the FDT communication category. It holds the
 * method name, its arguments and a severity that defaults to Text. The location members return
 * fixed values because the entry refers to no project object.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace TCISupport.FDT
{
    public class FdtCommunicationMessage : IMessage
    {
        private readonly string _stMethod;
        private readonly string[] _methodParams;
        private Severity _severity;

        internal FdtCommunicationMessage(string stMethod, string[] methodParams)
        {
            _stMethod = stMethod;
            _methodParams = methodParams;
            _severity = Severity.Text;
        }

        internal FdtCommunicationMessage(string stMethod, string[] methodParams, Severity severity)
        {
            _stMethod = stMethod;
            _methodParams = methodParams;
            _severity = severity;
        }

        #region IMessage Members

        public short Length
        {
            get { return 0; }
        }

        public Guid ObjectGuid
        {
            get { return Guid.Empty; }
        }

        public long Position
        {
            get { return -1L; }
        }

        public short PositionOffset
        {
            get { return -1; }
        }

        public int ProjectHandle
        {
            get { return -1; }
        }

        public string Text
        {
            // Gives the method name with its comma-separated arguments in parentheses. For
            // example, method "Aborting" with argument "F" gives "Aborting(F)", and an empty
            // argument array gives "Aborting()".
            get { return string.Format("{0}({1})", _stMethod, string.Join(", ", _methodParams)); }
        }

        public Severity Severity
        {
            get { return _severity; }
            set { _severity = value; }
        }

        #endregion
    }
}
