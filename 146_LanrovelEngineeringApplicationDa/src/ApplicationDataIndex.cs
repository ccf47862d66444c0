/*
 * Keys for the pieces of information an application data file exposes through its FileInfo
 * entries. GetSingleApplicationDataIndexValue casts a key to int and returns the DataText of the
 * first entry whose DataIndex equals it, or an empty string if none matches. The numbers are
 * explicit and grouped into ranges by file kind, so each must stay fixed and unique.
 */
namespace Lanrovel.Engineering.ApplicationData.Contracts.Model
{
    /// <summary>
    /// The data indexes, to get the specific file information from the <see cref="IApplicationDataFile"/> dictionary.
    /// </summary>
    public enum ApplicationDataIndex
    {
        None = 0,
        /// <summary>
        /// Basic file facts start at 10, and each later group starts at a round number, which
        /// leaves room for new keys inside a group.
        /// </summary>
        FileName = 10,
        FilePath = 11,
        FileCreationDate = 12,

        /// <summary>
        /// Parameter file keys run from 110 to 115, so 116 to 199 are free before the bin program
        /// keys.
        /// </summary>
        ParameterFileInfoName = 110,
        ParameterFileInfoPdbId = 111,
        ParameterFileInfoValueCount = 112,
        ParameterFileInfoPdbName = 113,
        PdbInstalled = 114,
        LoadLanrovelDefaultSettings = 115,

        BinProgramProjectName = 200,
        BinProgramCompileInfo = 201,
        BinProgramTarget = 202,
        BinProgramUnits = 203,
        BinProgramDownloadAddress = 204,
        BinProgramTargetSystemName = 205,

        /// <summary>
        /// Curve keys begin at 502, so 500 and 501 are unused.
        /// </summary>
        LCCurveFileType = 502,
        LCCurveDataFormatVersion = 503,
        LCCurveDataRealSize = 504,
        LCCurveTimeStamp = 505,
        LCCurveLicenseInfo = 506,
        LCCurveSymbolicName = 507,

        LorlatixLoaderApplicationName = 601,
        LorlatixLoaderFirmwareVersion = 602,
        LorlatixLoaderParameterSetContainsCommunication = 603,
        LorlatixLoaderParameterSetContainsMotor = 604,
        LorlatixLoaderNumberOfFiles = 605,
        LorlatixLoaderIdentFirmware = 606,
        LorlatixLoaderIdentModuleSlot1 = 607,
        LorlatixLoaderIdentModuleSlot2 = 608,
        LorlatixLoaderIdentMemoryModule = 609,
        LorlatixLoaderIdentSafetyModule = 610,
        LorlatixLoaderCurvePasswordDependent = 611,
        LorlatixLoaderCurveMemoryModuleDependent = 612,
        LorlatixLoaderCurveMemoryModuleSerialNumber = 613,
        LorlatixLoaderCurveFileGuid = 614,
        LorlatixLoaderCurveMechanicalDataName = 615,
        LorlatixLoaderCurveMechanicalDataNumber = 616,
        LorlatixLoaderCurveTimeStamp = 617,
        LorlatixLoaderCurveMinMemoryModuleLicence = 618,
        LorlatixLoaderModuleSlot1Version = 619,
        LorlatixLoaderSubType = 620,

        /// <summary>
        /// Export folder keys and the keys after them continue straight on from 620 up to 646, so
        /// this range has no free number below 647.
        /// </summary>
        PlcDesignerExportFolderStorePath = 621,
        RaldeRenExportFolderStorePath = 622,
        PlcDesignerExportFolderNumberOfFiles = 623,
        PlcDesignerExportFolderDataSize = 624,
        RaldeRenExportFolderNumberOfFiles = 625,
        RaldeRenExportFolderDataSize = 626,

        PlcDesignerExportFolderIdentType = 627,
        PlcDesignerExportFolderIdentVersion = 628,
        RaldeRenExportFolderIdentType = 629,
        RaldeRenExportFolderIdentVersion = 630,
        PlcDesignerExportFolderIdentLicense = 631,
        PlcDesignerExportFolderIdentCompatible = 632,
        LorlatixLoaderSafetyIncluded = 633,
        LorlatixLoaderApplicationCredit = 634,
        RangeOfApplicationSetVersions = 635,
        ResourceVersion = 636,
        ResourceFinalVersion = 637,
        ContainsLoaderPassword = 638,
        CompatibleDC = 639,
        CompatibleDeviceTypeCompact = 640,
        CompatibleImplementationMajorCA = 641,
        FWDeviceCA = 642,
        CompatibleEncodedTypeContact = 643,
        CompatibleEncodedTypeDrive = 644,
        CompatibleEncodedTypeTechnologyUnit = 645,
        /// <summary>
        /// This is the highest key. If two names shared one number, a lookup by either name would
        /// return the same entry.
        /// </summary>
        AssemblyNumber = 646
    }
}
