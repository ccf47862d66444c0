/*
 * Numbers for the file transfer service, held as const fields in static classes rather than enums,
 * so they serve directly as int or ushort case labels: tag ids, the transfer type, sub-command ids
 * and error codes. Several request and acknowledgement tags share a number, so a tag value alone
 * does not say which name was meant.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.Online;

    internal static class FileTransferTags
    {
        public const int FileInfoAck   = 129;
        public const int FileName      = 1;
        public const int FileInfo      = 2;
        public const int SessionId     = 3;
        public const int StartInfo     = 4;
        public const int StartInfoAck  = 132;
        public const int Data          = 5;
        /// <summary>
        /// Data and DataAck are both 5, as are DataSize and DataSizeAck at 6 and End and EndAck at
        /// 7.
        /// </summary>
        public const int DataAck       = 5;
        public const int DataSize      = 6;
        public const int DataSizeAck   = 6;
        public const int End           = 7;
        public const int EndAck        = 7;
        public const int Error         = 8;
        public const int GetSafedSignatureAck = 9;
        public const int GetFileName = 10;

        public const int DirectoryName = 11;
        public const int DirectoryHandle = 12;
        public const int GetTagEntryName = 14;

        /// <summary>
        /// This tag id 0x0F differs from FileTransferCommands.GetDirectoryInfo, which is 0x0c.
        /// </summary>
        public const int GetDirectoryInfo = 0x0F;

        public const int Type = 0x10;
        public const int AdditionalDirectoryInfo = 0x11;
        public const int StartDirectoryAck = 0x8D;

        /// <summary>
        /// 0xff7f is the same number as GlobalReplyTags.TAG_ERROR.
        /// </summary>
        public const int ErrorPaket = 0xff7f;

        public const int ReplayDirectoryHandle = 0x1F;
        
        //nested structs
        public const int TAGNEST_FT_FILE_FILEINFO = 145;
    }

    /// <summary>
    /// Download is 1 and Upload 2; there is no 0 member.
    /// </summary>
    internal static class FileTransferType
    {
        public const int Download = 1;
        public const int Upload = 2;
    }

    /// <summary>
    /// Sub-command ids are ushort like SERVICEHEADER.usSubCmd; 0x0d has no constant between
    /// GetDirectoryInfo and DELETE_FILE.
    /// </summary>
    internal static class FileTransferCommands
    {
        public const ushort GetFileInfo = 0x01;
        public const ushort StartDownload = 0x02;
        public const ushort RestartDownload = 0x03;
        public const ushort Download = 0x04;
        public const ushort StartUpload = 0x05;
        public const ushort RestartUpload = 0x06;
        public const ushort Upload = 0x07;
        public const ushort End = 0x08;
        public const ushort Cancel = 0x09;
        public const ushort SafeSignature = 0x0a;
        public const ushort GetSafedSignature = 0x0b;
        public const ushort GetDirectoryInfo = 0x0c;
        public const ushort DELETE_FILE = 0x0e;
        public const ushort RENAME_FILE = 0x0f;
        public const ushort CREATE_DIRECTORY = 0x10;
        public const ushort DELETE_DIRECTORY = 0x11;
        public const ushort RENAME_DIRECTORY = 0x12;
        public const ushort GET_FREE_DISK_SPACE = 0x13;
        public const ushort SYNC_FILE_TRANSFER = 0x14;
        public const ushort GET_MULTI_FILEINFO = 0x15;
    }

    /// <summary>
    /// Most of these values also appear in LoggerUploadErrors, for example Ok 0, ErrParameter 2 and
    /// ErrFileCRCMismatch 2049.
    /// </summary>
    internal static class FileTransferErrors
    {
        public const int Ok = 0;
        /// General error.
        public const int ErrFailed = 1;
        /// Wrong parameters for service call. 
        public const int ErrParameter = 2;
        /// The command was not implemented.
        public const int ErrNotImplemented = 12;
        /// The sent or received package was invalid
        public const int ErrInvalidResultPackage = 13;
        public const int ErrComunication = 14;
        /// <summary>
        /// Codes are not in ascending order and some repeat: ErrFileRemaining and
        /// ERR_ENTRIES_REMAINING are both 27.
        /// </summary>
        public const int ErrFileRemaining = 27;	    
	      public const int ErrFileNoObject = 0x10; // 16 File or directory could not be found	    
	      public const int ErrFileTransferDuplicate = 0x12; // 18 File or directory already exists		
        /// <summary>
        /// 21 is also LoggerUploadErrors.ErrEndOfEntries.
        /// </summary>
        public const int ErrEndOfObjectReached = 21;  // 21 End of file 
        /// <summary>
        /// 2048 and 2049 are 0x800 and 0x801, far above the other codes.
        /// </summary>
        public const int ErrFileSizeMismatch = 2048;
        public const int ErrFileCRCMismatch = 2049;
	      public const int ErrCmdGroupNotFound = 770; // 0x302 Unknown command group	    
        public const int ErrDiskFull = 41; // 0x29        
        public const int ErrServiceExec = 19;	
        public const int ERR_ENTRIES_REMAINING = 27;		    
    }
}
