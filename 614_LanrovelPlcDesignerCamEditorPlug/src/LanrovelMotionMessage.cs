using System;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin
{
    #region MessageCategory

    /// <summary>
    /// Messages carry a message text and severity, plus an optional project handle and object GUID
    /// that name the jump target. No source position is ever reported.
    /// </summary>
    [TypeGuid("{B8AEAB6C-6B93-4269-84C0-2D4A8A760975}")]
    internal class LanrovelMotionMessage : IMessage
    {
        /// <summary>
        /// Defaults apply only when the two-argument constructor is used: an empty object GUID and
        /// a project handle of -1 mean that no jump target is set.
        /// </summary>
        private readonly string _message = string.Empty;
        private readonly Severity _severity = Severity.Text;
        private readonly Guid _objectGuid = Guid.Empty;
        private readonly int _projectHandle = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="LanrovelMotionMessage" /> class used when executing
        /// message jumps.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="severity">The severity.</param>
        public LanrovelMotionMessage(string message, Severity severity)
        {
            this._message = message;
            this._severity = severity;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LanrovelMotionMessage" /> class used when executing
        /// message jumps.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="severity">The severity.</param>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The object GUID.</param>
        public LanrovelMotionMessage(string message, Severity severity, int projectHandle, Guid objectGuid)
        {
            // The project handle and object GUID are stored unchecked, so a caller may pass -1 or
            // Guid.Empty and get the same result as the shorter constructor.
            this._message = message;
            this._severity = severity;
            this._objectGuid = objectGuid;
            this._projectHandle = projectHandle;
        }

        /// <summary>
        /// Gets the handle to the project which is the target of the jump.
        /// If no project is specified, -1 is returned.
        /// </summary>
        public int ProjectHandle
        {
            get { return _projectHandle; }
        }

        /// <summary>
        /// Gets the GUID of the object that is the target of the jump.
        /// </summary>
        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        /// <summary>
        /// Gets the position (within the source code), where this message points at.
        /// </summary>
        public long Position
        {
            // Position, offset and length are always zero, because these messages refer to an
            // object as a whole rather than to a text range.
            get { return 0; }
        }

        /// <summary>
        /// <para>Gets the position offset, meaning that the start position is to be seen
        /// as relative to the position offset.
        /// For more information about position offsetting,
        /// <see cref="ITarget2.GetPositionOffset" />.</para>
        /// </summary>
        public short PositionOffset
        {
            get { return 0; }
        }

        /// <summary>
        /// Gets the length of the text to be highlighted.
        /// </summary>
        public short Length
        {
            get { return 0; }
        }

        /// <summary>
        /// Gets the text which appears as message.
        /// </summary>
        public string Text
        {
            get { return _message; }
        }

        /// <summary>
        /// Gets the severity of the message.
        /// </summary>
        public Severity Severity
        {
            get { return _severity; }
        }
    }

    #endregion MessageCategory
}
