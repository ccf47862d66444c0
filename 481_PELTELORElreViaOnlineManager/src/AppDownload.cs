using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.PInvoke;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// Encryption kind used in download. Invalid at 0 is the default for an uninitialised value.
    /// </summary>
    internal enum CryptType : uint
    {
        Invalid = 0,
        XOR = 1,
        ASYMMETRIC = 2,
        // The names the device login reads: the kinds of password encryption the online manager offers.
        XorEncryption = XOR,
        AsymmetricEncryption = ASYMMETRIC
    };

    /// <summary>
    /// Download tags are reused across nested scopes and reply containers, so equal values (1, 2,
    /// 7, 114 ...) are expected. Only the value within its parent scope is significant.
    /// </summary>
    internal enum DownloadTags : uint
    {
        AppSessionId = 0,
        SequenceNumber = 9,
        DownloadCrc = 114,

        Toc = 1,
        Code = 130,             // bc, indexed
        Pou = 160,

        PouInfo = 33,
        PouCode = 34,

        Tasks = 131,            // tasks, indexed
        TaskPeriodic = 48,

        RefIOs = 4,             // refios
        ExternalRefs = 133,     // external refs, indexed
        ExternalRef = 80,       // single external ref
        ExternalRef2 = 128,     // indexed
        ExternalRef2Header = 1,
        ExternalRef2Name = 2,

        // tag 3: system ref name (GUID), only in version 2 download
        SystemRefAppName = 3,

        Finish = 134,           // no data 

        CodeInit = 96,          // bc
        GlobalInit = 97,        // bc
        Reloc = 98,             // relocation
        DownloadPOU = 99,       // no data
        GlobalExit = 100,       // bc

        TargetInfo = 101,
        PSVersion = 102, // required ps version
        TargetSettingsVersion = 103,
        // Needed for system function reference.
        TargetSystemFunctionsReferences = 105,
        // Needed for download stream
        DownloadStream = 106,
        MemorySegmentInfo = 107,

        //flags
        OnlineChange1Concurrent = 108,
        OnlineChange2Repeatable = 109,
        ApplicationFlags = 110,

        // application infos
        ApplicationInfo = 111,
        OnlineChangeConcurrentAfter = 112,

        // code and location info
        CodeLocationInfo = 113,

        /// <summary>
        /// Same value as DownloadCrc; both name tag 114.
        /// </summary>
        ApplicationDownloadCrc = 114,
        CompilerVersion = 115,

        PersistentVarsInitOnlyNewLocation = 116,

        IecRefs = 136,

        CustomDownloadTags = 137,

        // tags for download reply
        CustomDownloadTagReply = 7,

        // tags in ebuild reply
        FunctionInfo = 1,	    //single function
        FunctionName = 2,	    //used in info above

        ExternalRefError = 1,	// single external ref
        SysAppLinkError = 3,

        EndDLReply = 6,        // download complete

        ApplicationNotCreatedError = 117,

        DLSettings = 7,
        EncryptionInfo = 8,
        X509EncryptionInfo = 138,
        X509EncryptionSignature = 2,
        X509EncryptionData = 1,

        // dynamic modules
        DynamicModule = 176,   //dynamic module
        DynamicModuleCmd = 1, // cmd
        DynamicModuleCode = 2, // code
        DynamicModuleName = 4, // module name
        DynamicModuleType = 5, // module type
        DynamicModuleLibId = 6, // lib id
        DynamicModuleCMName = 7, // cm scope entry name
    }

    /// <summary>
    /// Bit flags, so values must stay distinct powers of two to combine with OR.
    /// </summary>
    [System.Flags]
    internal enum DownloadSettings : uint
    {
        /// Write the boot application during the download.
        WriteBootApplication = 0x00000001,
    }
}
