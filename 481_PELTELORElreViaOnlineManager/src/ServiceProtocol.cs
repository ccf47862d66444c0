namespace PELTELOR.ElreVia.OnlineManager
{
    // The service groups, commands, tags and result codes of the runtime services that the online manager sends and
    // reads, which no part holds. Where the code gives a number (in a comment or in a sibling enum), that number is
    // taken; the others are this build's own (no runtime here answers them).

    /// <summary>The tags of a device login reply about the encryption of the password.</summary>
    internal static class ElreViaTagProtocol
    {
        public const int SERVICE_ENCODE_TYPE_TAG = 34;
        public const int SERVICE_CHALLENGE_TAG = 35;
        public const int RESULT_NEW_CHALLENGE_REQUEST_TAG = 131;
        public const int SERVICE_RESULT_AND_POLICY_TAG = 65410;
        public const int SERVICE_ADD_OBJECT_NAME_TAG = 65411;
    }

    /// <summary>The tags of a device login reply about the asymmetric password encryption.</summary>
    internal static class AESEncryptionProtocol
    {
        public const int SERVICE_OWN_ENCRYPT_CHALLENGE_TAG = 38;
        public const int SERVICE_NEW_ENCRYPTION_TYPE_TAG = 65314;
        public const int SERVICE_NEW_CHALLENGE_TAG = 65315;
    }

    /// <summary>The tags of the older monitoring service (command group 131).</summary>
    internal static class MOldDataTags
    {
        public const int APP_HEADER = 0x01;
        public const int READ_EXP = 0x10;
    }

    internal static class MonOldGroups
    {
        public const int READ_LIST = 0x81;
    }

    internal static class MonOldEntryTags
    {
        public const int WRITE_VAR_ERROR = 0x41;
    }

    /// <summary>The tags of the newer monitoring service (command group 155), as Monitoring2Tags gives most of them.</summary>
    internal static class Mon2Tags
    {
        public const int APP_HEADER = (int)Monitoring2Tags.AppHeader;
        public const int READ_EXP_LIST = (int)Monitoring2Tags.ReadExpList;
        public const int WRITE_LIST = (int)Monitoring2Tags.WFExpList;
        public const int READ_EXP_LIST_2 = (int)Monitoring2Tags.ReadExpList2;
        public const int READ_EXP_LIST_2_COMPLEX = (int)Monitoring2Tags.ReadExpInfo;
        public const int WRITE_VAR_ERROR = (int)Monitoring2Tags.ReadError;
        public const int EXP2_VAR_ID = (int)Monitoring2Tags.ReadExpListVarId;
        public const int EXP2_BC_SIZE = (int)Monitoring2Tags.ReadExpListDataSize;
        public const int EXP2_EXP_RESULT_CLASS = (int)Monitoring2Tags.ReadExpListTypeClass;
        public const int EXP2_BC_HDR = (int)Monitoring2Tags.ReadExpListByteCodeSize;
        public const int EXP2_BC_DATA = (int)Monitoring2Tags.ReadExpListByteCode;
        public const int BC_LIST = 0x04;
    }

    /// <summary>The system service of the debugger (command group 10): start, clear breakpoints, set the next statement.</summary>
    internal enum eSysServICmd : uint
    {
        START = 1,
        CLEAR_BP = 2,
        SET_NEXT_STMT = 3,
    }

    internal enum SystemServTag : uint
    {
        EInvokeId = 0x81,
    }

    internal enum SDSysICmdTag : uint
    {
        EChannelId = 0x10,
        EActionIdCRC = 0x11,
    }

    internal enum BreakpointServTag : uint
    {
        EBp = 0x12,
        ECRC = 0x13,
    }

    internal enum SBpTag : uint
    {
        EBp = 0x14,
    }

    internal enum SetNextStatementTag : uint
    {
        EIsolExec = 0x15,
    }

    internal enum CommonReplyTags : uint
    {
        Reply = 0x82,
    }

    internal enum ServiceReplyTags : uint
    {
        CommonReply = 0xFF82,
    }

    /// <summary>The file transfer service (command group 8).</summary>
    internal static class ServiceID
    {
        public const long SID_GET_FILE_INFO = 8;
    }

    internal enum TCP_GetFileInfo_Constants
    {
        eGetFileInfoFunctions_GetFileInfo = 1,
        eGetFileInfoFunctions_Chunk = 2,
        eGetFileInfoFunctions_ChunkWrite = 3,
        eGetFileInfoFunctions_ChunkWriteAppend = 4,
        eGetFileInfoFunctions_ChunkClose = 5,
        eGetFileInfoFunctions_ChunkAbort = 6,
    }

    internal enum TCP_FileTransferService
    {
        eFileTransferService_FileName = 0x01,
        eFileTransferService_OpenForWrite = 0x02,
        eFileTransferService_OpenForWriteReply = 0x03,
        eFileTransferService_ChunkWriteSessionId = 0x04,
        eFileTransferService_ChunkWriteSize = 0x05,
        eFileTransferService_ChunkWriteReply = 0x06,
        eFileTransferService_ChunkCloseSessionId = 0x07,
        eFileTransferService_ChunkCloseReply = 0x08,
        eFileTransferService_ChunkCloseError = 0x09,
        eFileTransferService_Crc32 = 0x0A,
        eFileTransferService_Flags = 0x0B,
        eFileTransferService_Error = 0xFF7F,
    }

    internal enum TCP_FileTransferService_FlagsFileTransfer : uint
    {
        eFileTransferService_Flags_FileTransfer_CRC = 0x1,
    }

    /// <summary>The results of the file services.</summary>
    internal enum eNetOSServerError
    {
        ER_OK = 0,
        ER_INVALID_RESULT = 1,
        ER_BAD_OBJECT_BUFFER_SIZE = 2,
        FILETRANSFER_FILE_INVALID = 0x70,
        FILETRANSFER_BAD_SIZE = 0x71,
        FILETRANSFER_BAD_CRC32 = 0x72,
        FILETRANSFER_FILE_DUPLICATES = 0x73,
    }

    /// <summary>The results of a file download.</summary>
    internal enum ServiceReply
    {
        ioOk = 0,
        ioComError = 1,
        ioFileNotFound = 2,
        ioFileExists = 3,
        ioDiskFull = 4,
        ioInvalidDataStruct = 5,
        ioInvalidFileCRC = 6,
        ioInvalidFileSize = 7,
        ioInvalidResultPackage = 8,
    }

    /// <summary>The states of a pending request on a channel, as the channel's request status gives them.</summary>
    internal enum crmErrorCodes
    {
        ERR_OK = 0,
        ERR_WAITING = 1,
        ERR_RETRY = 2,
        ERR_RETRY_WAIT = 3,
        ERR_OFFLINE = 4,
        ERR_CANCELED = 5,
        ERR_SERVICE_NOT_KNOWN = 6,
    }

    internal enum ServiceStatus
    {
        Unknown = -1,
    }
}
