/*
 * Message type that carries only a text, a severity and an optional object GUID. It has no project
 * (handle -1) and no source position: offset and length are zero.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;

namespace Lanrovel.PlcDesigner.Common
{
    [TypeGuid("{2B6FB7DA-2CA5-40ba-B7CA-1CA2735E111F}")]
    public class LanrovelCompilerMessage : IMessage
    {
        #region Fields
        private string _stMessage;
        private Severity _severity;
        /// <summary>
        /// Stays Guid.Empty when the two-argument constructor is used.
        /// </summary>
        private Guid _objectGuid = Guid.Empty;
        #endregion

        #region Ctor
        public LanrovelCompilerMessage(string stMessage, Severity severity)
        {
            this._stMessage = stMessage;
            this._severity = severity;
        }
        public LanrovelCompilerMessage(string stMessage, Severity severity, Guid objectGuid)
        {
            this._stMessage = stMessage;
            this._severity = severity;
            this._objectGuid = objectGuid;
        }

        #endregion

        #region IMessage Members

        public int ProjectHandle
        {
            // -1 ties the message to no project handle.
            get { return -1; }
        }

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        /// <summary>
        /// All position members return zero, so the message points at no location in a text.
        /// </summary>
        public long Position
        {
            get { return 0; }
        }

        public short PositionOffset
        {
            get { return 0; }
        }

        public short Length
        {
            get { return 0; }
        }

        public string Text
        {
            get { return _stMessage; }
        }

        public Severity Severity
        {
            get { return _severity; }
        }

        #endregion
    }
}
