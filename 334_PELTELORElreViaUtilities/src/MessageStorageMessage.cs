using System;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>
    /// A message for the host's message storage: the project and object it belongs to, its text, severity and
    /// position. Derived classes add the typed severity and the message interface.
    /// </summary>
    public class MessageStorageMessage
    {
        public MessageStorageMessage(int nProjectHandle, Guid objectGuid, string stText, int nSeverity, short sLength, long lPosition, short sPositionOffset)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            Text = stText;
            SeverityInt = nSeverity;
            Length = sLength;
            Position = lPosition;
            PositionOffset = sPositionOffset;
        }

        public int ProjectHandle { get; private set; }

        public Guid ObjectGuid { get; private set; }

        public string Text { get; private set; }

        protected int SeverityInt { get; private set; }

        public short Length { get; private set; }

        public long Position { get; private set; }

        public short PositionOffset { get; private set; }
    }
}
