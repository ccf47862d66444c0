/*
 * Carries a message text with a severity and an optional location given by project handle, object
 * Guid, position, offset and length. The chained constructors default to Information severity,
 * project handle 0, Guid.Empty and zero position, offset and length. PrefixIfPossible rewrites the
 * text in place to name the object when it exists, so calling it twice adds the prefix twice.
 */
#region Using Directives

using System;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

#endregion

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class VisualElementRepositoryMessage : IMessage, IMessageCanAddObjectPrefix
    {
        #region Fields

        private string _stText;
        private Severity _Severity;
        private int _nProjectHandle;
        private Guid _objectGuid;
        private long _lPosition;
        private short _sOffset;
        private short _sLength;

        #endregion

        #region Constructors

        public VisualElementRepositoryMessage(string stMsg)
            : this(stMsg, Severity.Information)
        {
        }

        /// <summary>
        /// A message without a location refers to project handle 0 and Guid.Empty.
        /// </summary>
        public VisualElementRepositoryMessage(string stMsg, Severity sev) : this(stMsg, sev, 0, Guid.Empty)
        {
        }

        public VisualElementRepositoryMessage(string stMsg, Severity sev, int nProjectHandle, Guid objectGuid)
            : this(stMsg, sev, nProjectHandle, objectGuid, 0, 0, 0)
        {
        }

        public VisualElementRepositoryMessage(string stMsg, Severity sev, int nProjectHandle, Guid objectGuid, long lPosition, short sOffset, short sLength)
        {
            _stText = stMsg;
            _Severity = sev;
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            _lPosition = lPosition;
            _sOffset = sOffset;
            _sLength = sLength;
        }

        #endregion

        #region IMessage Members

        public short Length
        {
            get { return _sLength; }
        }

        public long Position
        {
            get { return _lPosition; }
        }

        public Severity Severity
        {
            get { return _Severity; }
        }

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        public short PositionOffset
        {
            get { return _sOffset; }
        }

        #endregion

        #region IMessageItem Members

        public string Text
        {
            get { return _stText; }
        }

        public int ProjectHandle
        {
            get
            {
                return _nProjectHandle;
            }
        }

        #endregion

        #region IMessagePrefix Members

        public void PrefixIfPossible()
        {
            // When the object manager reports no such object, the text is left unchanged.
            if (APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, _objectGuid))
            {
                string stFullName = APEnvironment.ObjectMgr.GetDottedFullName(ProjectHandle, ObjectGuid);
                string stProject = APEnvironment.Engine.Projects.GetProjectByHandle(ProjectHandle).Id;
                string stPosition = String.Empty;

                // Any failure while reading the position text is ignored, leaving the prefix
                // without a position part.
                try
                {
                    stPosition = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid).Object.GetPositionText(
                        PositionHelper.CombinePosition(this._lPosition, this._sOffset));
                    // The separator is added only when there is position text, so the parenthesis
                    // reads "(Project)" or "(Project, position)".
                    if (!String.IsNullOrEmpty(stPosition))
                    {
                        stPosition = ", " + stPosition;
                    }
                }
                catch { }

                _stText = String.Format("{0} ({1}{3}): {2}", stFullName, stProject, _stText, stPosition);
            }
        }

        #endregion
    }
}
