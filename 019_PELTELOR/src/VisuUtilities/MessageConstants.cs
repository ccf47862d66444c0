/*
 * Named values for message fields marked irrelevant: -1 for the project handle, zero for position,
 * offset and length, and the empty Guid for the object.
 */
using System;

namespace VisuUtilities {
    public static class MessageConstants {
        public const int IrrelevantProjectHandle = -1;
        public const int IrrelevantPosition = 0;
        public const int IrrelevantPositionOffset = 0;
        public const int IrrelevantLength = 0;
        public static readonly Guid IrrelevantObjectGuid = Guid.Empty;
    }
}
