/*
 * Wraps a message text and severity as an IMessage with no source location: ProjectHandle is
 * always -1 and Position, PositionOffset and Length are always 0, so only Text, Severity and
 * ObjectGuid vary.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PlcDesigner.OpcUaMappingEditor.PlugIn.Loader
{
    [TypeGuid("{90306F57-6EB5-4EDA-B5FC-BAF60FBA0C66}")]
    public class CompilerMessage : IMessage
    {
        #region Constructors and Destructors

        public CompilerMessage(string stMessage, Severity severity)
        {
            Text = stMessage;
            Severity = severity;
            // Without an object argument, ObjectGuid is Guid.Empty, so the message is tied to no
            // object.
            ObjectGuid = Guid.Empty;
        }

        public CompilerMessage(string stMessage, Severity severity, Guid objectGuid)
        {
            Text = stMessage;
            Severity = severity;
            ObjectGuid = objectGuid;
        }

        #endregion

        #region Public Properties

        public int ProjectHandle => -1;

        public Guid ObjectGuid { get; }

        public long Position => 0;

        public short PositionOffset => 0;

        public short Length => 0;

        public string Text { get; }

        public Severity Severity { get; }

        #endregion
    }
}
