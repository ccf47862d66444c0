/*
 * Numbers for the logger upload service as const fields: tag ids for requests, replies and log
 * entries, ushort sub-commands and int error codes, with tag numbers reused across sections.
 */
namespace PELTELOR.ElreVia.OnlineManager
{

    internal static class LoggerUploadTags
    {
        // request tags
        public const int LoggerName = 1;
        public const int StartHandle = 2;
        public const int StartTimestamp = 3;

        // reply tags
        public const int ReplyError = 1;
        /// <summary>
        /// ReplyError 1 and ReplyLogEntry 130 share numbers with other tags here, for example
        /// ReplyError and LoggerName are both 1.
        /// </summary>
        public const int ReplyLogEntry = 130;

        // log tags
        public const int EntryHandle = 1;
        public const int TimestampUTC = 2; // legacy
        public const int CmpID = 3;
        public const int ClassID = 4;
        public const int ComponentID = 5;
        public const int InfoID = 6;
        public const int Info = 7;

        /// <summary>
        /// These entry tags reuse 3 to 7 from the list above: LogEntry equals CmpID, LogInfo
        /// ClassID, ComponentName ComponentID, TimestampMs InfoID and TimestampUs Info.
        /// </summary>
        public const int LogEntry = 3;
        public const int LogInfo = 4;
        public const int ComponentName = 5;
        public const int TimestampMs = 6;
        public const int TimestampUs = 7;
        public const int TimestampNs = 8;
        public const int TimestampHighRes = 9;
    }

    internal static class LoggerCommands
    {
        public const ushort GetEntries = 0x01;
        public const ushort GetComponentNames = 0x02;
        public const ushort GetLoggerList = 0x03;
    }

    internal static class LoggerUploadErrors
    {
        /// <summary>
        /// ErrOverflow and ErrComunication are both 14; ErrEntriesRemaining 27 and ErrEndOfEntries
        /// 21 match FileTransferErrors.ErrFileRemaining and ErrEndOfObjectReached.
        /// </summary>
        public const int ErrOverflow = 14;
        public const int ErrEntriesRemaining = 27;
        public const int ErrReplyError = 8;
        public const int Ok = 0;
        /// General error.
        public const int ErrFailed = 1;
        /// Wrong parameters for service call.
        public const int ErrParameter = 2;
        /// The command was not implemented.
        public const int ErrNotImplemented = 12;
        /// The sent or received package was invalid
        public const int ErrInfalidResultPackage = 13;
        public const int ErrComunication = 14;
        public const int ErrFileSizeMismatch = 2048;
        public const int ErrFileCRCMismatch = 2049;
        public const int ErrServiceExec = 19;
        public const int ErrEndOfEntries = 21;            
    }
}
