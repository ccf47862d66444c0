using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.GVLObject
{
    /// <summary>Message generated during a GVL compile</summary>
    /// <remarks>Differers from the ElreVia compiler messages. E.g. not replacement parameters.</remarks>
    class MMessage : IMessage
    {
        /// <summary>
        /// May be null. The position properties then return 0.
        /// </summary>
        private readonly ISourcePosition _pos;

        /// <summary>Creates a message</summary>
        /// <param name="mopers">meta object that contains the GVL (or GVL subobject)</param>
        /// <param name="stMessage">Message text</param>
        /// <param name="var">Variable with this message</param>
        /// <param name="sev">Severity for this message</param>
        internal MMessage(IMetaObject mopers, string stMessage, IVariable var, Severity sev) :
            this(mopers, stMessage,
                var != null ? var.SourcePosition : null, sev)
        {
        }

        internal MMessage(IMetaObject mopers, string stMessage, ISourcePosition position, Severity sev) :
            this(mopers.ProjectHandle, mopers.ObjectGuid, stMessage, position, sev)
        {
        }
        /// <summary>
        /// The project handle and object GUID are stored as given, so the message can point to an
        /// object without needing a meta object.
        /// </summary>
        internal MMessage(int projectHandle, Guid objectGuid, string stMessage, 
            ISourcePosition position, Severity sev)
        {
            ProjectHandle = projectHandle;
            ObjectGuid = objectGuid;
            Text = stMessage;
            _pos = position;
            Severity = sev;
        }

        /// <summary>Handle for project containing message</summary>
        public int ProjectHandle { get; }

        /// <summary>Object guid for messaging object</summary>
        public Guid ObjectGuid { get; }

        /// <summary>Offset of the message inside the object</summary>
        public long Position
        {
            get
            {
                return _pos == null ? 0 : _pos.Position;
            }
        }

        /// <summary>Start/end offset for messages with length</summary>
        public short PositionOffset
        {
            get
            {
                return _pos == null ? (short)0 : _pos.PositionOffset;
            }
        }

        /// <summary>Length of warning with a length (setting this will only work if Position was also set)</summary>
        public short Length
        {
            get
            {
                return _pos == null ? (short)0 : _pos.Length;
            }
        }

        /// <summary>Message text</summary>
        public string Text { get; }

        /// <summary>Message severity</summary>
        public Severity Severity { get; }
    }
}
