/*
 * Adapts the message-storage base class to IMessage, with severity passed as its int value. The
 * explicit interface members only forward to the base properties, and Severity converts the stored
 * int back to the enum.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.VisualPaintCommands
{
    internal class VisualMessage : MessageStorageMessage, IMessage
    {
        /// <summary>
        /// Carries a text span given by length and position; the position offset is always passed
        /// as 0.
        /// </summary>
        public VisualMessage(Guid gdObj, int nProjHandle, string stText, Severity sev, short sLength, long lPosition)
            : base(nProjHandle, gdObj, stText, (int)sev, sLength, lPosition, (short)0)
        {
        }

        /// <summary>
        /// Creates a message with no location: length, position and offset are all 0.
        /// </summary>
        public VisualMessage(Guid gdObj, int nProjHandle, string stText, Severity sev)
            : base(nProjHandle, gdObj, stText, (int)sev, (short)0, 0, (short)0)
        {
        }

        /// <summary>
        /// Converts the base's int severity back into the enum that the constructors accepted.
        /// </summary>
        public Severity Severity
        {
            get { return (Severity)SeverityInt; }
        }

        #region IMessage Members

        int IMessage.ProjectHandle
        {
            get { return ProjectHandle; }
        }

        Guid IMessage.ObjectGuid
        {
            get { return ObjectGuid; }
        }

        long IMessage.Position
        {
            get { return Position; }
        }

        short IMessage.PositionOffset
        {
            get { return PositionOffset; }
        }

        short IMessage.Length
        {
            get { return Length; }
        }

        string IMessage.Text
        {
            get { return Text; }
        }

        #endregion
    }

}
