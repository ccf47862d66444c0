using System;
using PELTELOR.ElreVia.Core.Messages;

namespace Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList
{
    /// <summary>
    /// Message tied to a project object; PositionOffset and Length are always 0, so no character
    /// span is marked.
    /// </summary>
    internal class LanrovelErrorListMessage : IMessage
    {
        // message string
        public string Text { get; }

        // severity of the message
        public Severity Severity { get; }

        // handle of the project
        public int ProjectHandle { get; }

        // GUID of the object
        public Guid ObjectGuid { get; }

        // position (row) of the error
        public long Position { get; }

        public short PositionOffset => 0;

        // length of the char sequence which contains our error
        public short Length => 0;

        #region Constructor

        // ********************************************************************

        public LanrovelErrorListMessage(string stText, int iProjectHandle, Guid gdObject, long lPosition,
            Severity severity)
        {
            Text = stText;
            ProjectHandle = iProjectHandle;
            ObjectGuid = gdObject;
            Position = lPosition;
            Severity = severity;
        }

        #endregion Constructor
    }
}
