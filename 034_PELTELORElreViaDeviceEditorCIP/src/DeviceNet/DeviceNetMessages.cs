using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet
{
    /// <summary>
    /// Represents the category for DeviceNet messages
    /// </summary>
    [TypeGuid("{FDCDDAA5-15A5-49a2-89B0-C0DC3B0C93ED}")]
    public class DeviceNetMessageCategory : IMessageCategory
    {
        private static DeviceNetMessageCategory s_instance;

        /// <summary>
        /// Gets the static instance of this category
        /// </summary>
        public static DeviceNetMessageCategory Instance
        {
            get
            {
                // Created on first access; every later call returns that same stored instance.
                if (s_instance == null)
                {
                    s_instance = new DeviceNetMessageCategory();
                }

                return s_instance;
            }
        }

        #region IMessageCategory Members
        /// <summary>
        /// Gets the displayable category name
        /// </summary>
        public string Text
        {
            get
            {
                // Every instance reports the same fixed name.
                return "DeviceNet";
            }
        }

        /// <summary>
        /// Gets an optional category icon
        /// </summary>
        public Icon Icon
        {
            get
            {
                // No icon is supplied, so callers always get null.
                return null;
            }
        } 
        #endregion
    }
    /// <summary>
    /// General Message with given message and level
    /// </summary>
    public class DeviceNetMessage : IMessage
    {
        /// <summary>
        /// Keeps Guid.Empty unless the three-argument constructor sets it, so Guid.Empty marks a
        /// message with no affected object.
        /// </summary>
        public Guid ObjectGuid { get; } = Guid.Empty;

        /// <summary>
        /// Constructor
        /// </summary>
        public DeviceNetMessage(string stMessage, Severity severity)
        {
            this.Text = stMessage;
            this.Severity = severity;
        }

        /// <summary>
        /// Use this overload when the message concerns a specific object; the Guid is stored as
        /// given.
        /// </summary>
        public DeviceNetMessage(string stMessage, Severity severity, Guid objectGuid)
        {
            this.Text = stMessage;
            this.Severity = severity;
            this.ObjectGuid = objectGuid;
        }
        #region IMessage Members
        #region GoTo
        /// <summary>
        /// The project in which the message occurred.
        /// </summary>
        public int ProjectHandle
        {
            // The GoTo members always return fixed values, since this message stores no project or
            // text position; -1 here and the zeros below carry no location.
            get
            {
                return -1;
            }
        }

        /// <summary>
        /// The position in the project where the message occurred.
        /// </summary>
        public long Position
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// The position offset, used to display an error arrow
        /// </summary>
        public short PositionOffset
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// The length of the faulty text. Defines, how many character are underlined red.
        /// </summary>
        public short Length
        {
            get
            {
                return 0;
            }
        }
        #endregion

        /// <summary>
        /// Gets the text without line, column or file name info and without error number
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// Gets the message severity level
        /// </summary>
        public Severity Severity { get; }
        #endregion
    }
    /// <summary>
    /// Error message related to an object
    /// </summary>
    class DeviceNetErrors
    {
        /// <summary>
        /// Both values are stored as given, with no check for null or Guid.Empty.
        /// </summary>
        internal DeviceNetErrors(Guid objectGuid, String stErrorMsg)
        {
            this.ErrorMsg = stErrorMsg;
            this.ObjectGuid = objectGuid;
        }
        /// <summary>
        /// error message text
        /// </summary>
        internal String ErrorMsg { get; set; }
        /// <summary>
        /// identifier for the related object
        /// </summary>
        internal Guid ObjectGuid { get; set; }
    }


}
