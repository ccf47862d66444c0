using System;
using System.Text;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Messages
{
    /// <summary>
    /// Represents an AlarmManagement-Message used to be displayed in the message-view.
    /// </summary>
    internal sealed class AlarmManagementMessage : IMessage
    {
        #region Constructor

        /// <summary>
        /// Public constructor
        /// </summary>
        public AlarmManagementMessage()
        {
        }

        #endregion //Constructor

        #region Factory method

        /// <summary>
        /// Returns a new <see cref="AlarmManagementMessage"/> that is a copy of the given <paramref name="template"/>.
        /// </summary>
        /// <param name="template">An IMessage-object which the new object is copied from.</param>
        /// <returns>a new <see cref="AlarmManagementMessage"/>.</returns>
        internal static AlarmManagementMessage CreateInstance(IMessage template)
        {
            // Copies all seven IMessage properties, so the copy has the same identity under Equals
            // as the template. The template must not be null.
            return new AlarmManagementMessage
            {
                _iProjectHandle = template.ProjectHandle,
                _lPosition = template.Position,
                _objectGuid = template.ObjectGuid,
                _severity = template.Severity,
                _sLength = template.Length,
                _sPositionOffset = template.PositionOffset,
                _stText = template.Text,
            };
        }

        #endregion

        #region Implementation of IMessage

        /// <summary>
        /// Handle of the project this messages originates from
        /// </summary>
        public int ProjectHandle
        {
            get
            {
                return _iProjectHandle;
            }
            set
            {
                _iProjectHandle = value;
            }
        }

        /// <summary>
        /// Object this message originates from
        /// </summary>
        public Guid ObjectGuid
        {
            get
            {
                return _objectGuid;
            }
            set
            {
                _objectGuid = value;
            }
        }

        /// <summary>
        /// Position the message originates from
        /// </summary>
        public long Position
        {
            get
            {
                return _lPosition;
            }
            set
            {
                _lPosition = value;
            }
        }

        /// <summary>
        /// Additional offset from the position where the message really originates from
        /// </summary>
        public short PositionOffset
        {
            get
            {
                return _sPositionOffset;
            }
            set
            {
                _sPositionOffset = value;
            }
        }

        /// <summary>
        /// Length of the text that is responsible for this message
        /// </summary>
        public short Length
        {
            get
            {
                return _sLength;
            }
            set
            {
                _sLength = value;
            }
        }

        /// <summary>
        /// The actual message, text id or already localized text
        /// </summary>
        public string Text
        {
            get
            {
                return _stText;
            }
            set
            {
                _stText = value;
            }
        }

        /// <summary>
        /// Severity of this message
        /// </summary>
        public Severity Severity
        {
            get
            {
                return _severity;
            }
            set
            {
                _severity = value;
            }
        }

        #endregion

        #region Overrides from Object

        /// <summary>
        /// Determines whether the specified Object equals the current Object.
        /// </summary>
        /// <param name="obj">The Object to compare with the current Object.</param>
        /// <returns>true if the specified object is the same as the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            // Equality goes only through ToString, so only severity, text, project handle, object
            // GUID and position take part. Two messages that differ only in PositionOffset or
            // Length compare equal.
            if (obj is AlarmManagementMessage)
            {
                var messageTemplate = (AlarmManagementMessage)obj;
                return GetHashCode() == messageTemplate.GetHashCode();
            }
            return false;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>see <see cref="Object.GetHashCode"/></returns>
        public override int GetHashCode()
        {
            // The hash is derived from ToString so that it agrees with Equals. Adding or removing
            // a field in ToString changes which messages count as equal.
            return ToString().GetHashCode();
        }

        /// <summary>
        /// Returns a <see cref="String"/> that represents the current <see cref="AlarmManagementMessage"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="String" /> that represents the current <see cref="Object" />.
        /// </returns>
        public override string ToString()
        {
            // For example, severity Error, text "Disk full", handle 3 and position 42 give
            // "Error\tDisk full\t3\t<guid>\t42". Each \t is the two characters backslash and t.
            var s = new StringBuilder(128);
            s.Append(_severity);
            s.Append("\\t");
            // StringBuilder.Append appends nothing for a null string, so null and empty text
            // produce the same string and compare equal.
            s.Append(_stText);
            s.Append("\\t");
            s.Append(_iProjectHandle);
            s.Append("\\t");
            s.Append(_objectGuid);
            s.Append("\\t");
            s.Append(_lPosition);
            return s.ToString();
        }

        #endregion

        #region Private fields

        /// <summary>
        /// ObjectGuid stays Guid.Empty until it is set, while Text stays null.
        /// </summary>
        private Guid _objectGuid = Guid.Empty;
        private int _iProjectHandle;
        private long _lPosition;
        private short _sPositionOffset;
        private short _sLength;
        private string _stText;
        private Severity _severity;

        #endregion //Private fields
    }
}
