using System;

namespace VisuUtilities
{
    /// <summary>
    /// Constant values used for handling messages
    /// </summary>
    public static class MessageConstants
    {
        /// <summary>
        /// Documentation message for handle
        /// </summary>
        public const int IrrelevantProjectHandle = -1;

        /// <summary>
        /// Documentation message for position
        /// </summary>
        public const int IrrelevantPosition = 0;

        /// <summary>
        /// Documentation message for position offset
        /// </summary>
        public const int IrrelevantPositionOffset = 0;

        /// <summary>
        /// Documentation message for length
        /// </summary>
        public const int IrrelevantLength = 0;

        /// <summary>
        /// Documentation message for object guid
        /// </summary>
        public static readonly Guid IrrelevantObjectGuid = Guid.Empty;
    }
}
