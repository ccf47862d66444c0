/*
 * A plain, settable record for one alarm management message. It holds the text, severity, project
 * handle, object GUID and an editor position. The category's AddMessage helpers build it and file
 * it in the message storage.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// Describes an alarm management message.
    /// </summary>
    internal sealed class AlarmManagementMessage : IMessage
    {
        private int _iProjectHandle;
        private long _lPosition;
        private short _sPositionOffset;
        private short _sLength;
        private string _stText;
        private Severity _severity;
        /// <summary>
        /// The Guid.Empty initializer is always replaced in the constructor. It only describes the
        /// field's value before construction finishes.
        /// </summary>
        private System.Guid _objectGuid = System.Guid.Empty;

        /// <summary>
        /// PositionOffset and Length are not constructor parameters, so they stay 0 until a caller
        /// sets them. The position arrives already converted from an EditorPosition to long by the
        /// category helpers.
        /// </summary>
        internal AlarmManagementMessage(string stText, int iProjectHandle, System.Guid gdObject, long lPosition, Severity severity)
        {
            _stText = stText;
            _iProjectHandle = iProjectHandle;
            _objectGuid = gdObject;
            _lPosition = lPosition;
            _severity = severity;
        }

        #region IMessage Members

        public int ProjectHandle
        {
            get { return _iProjectHandle; }
            set { _iProjectHandle = value; }
        }

        public System.Guid ObjectGuid
        {
            get { return _objectGuid; }
            set { _objectGuid = value; }
        }

        public long Position
        {
            get { return _lPosition; }
            set { _lPosition = value; }
        }

        public short PositionOffset
        {
            get { return _sPositionOffset; }
            set { _sPositionOffset = value; }
        }

        public short Length
        {
            get { return _sLength; }
            set { _sLength = value; }
        }

        public string Text
        {
            get { return _stText; }
            set { _stText = value; }
		}

		public Severity Severity
		{
			get { return _severity; }
			set { _severity = value; }
		}

		#endregion
	}
}
