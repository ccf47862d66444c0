namespace Lanrovel.Engineering.ApplicationData.Contracts.Model
{
    /// <summary>
    /// Result codes of the device/data combination checks of <see cref="Services.IApplicationDataProvider"/>.
    /// Codes up to 4000 block a download; the higher ones are warnings.
    /// </summary>
    public enum GdcErrorCodes
    {
        NoDescription = 1,
        NoDescriptionForDataFile,
        BINFileRestricted,
        DescriptionMismatch,
        DeviceTypeMismatch,
        DeviceVersionMismatch,
        DeviceVersionMismatchToFlash,
        DeviceVersionMismatchToDevice,
        FunctionModuleCAMismatch,
        ContactModuleMismatch,
        DriveModuleMismatch,
        TechnologyUnitMismatch,
        TechnologyUnitWithSVProjectFile,
        TechnologyUnitWithSafetyCodes,
        NoOrNotEnoughApplicationCredit,
        SizeIncompatible,

        BaseDescriptionUsed = 5000,
        DeviceVersionMismatchALLOWED
    }

    /// <summary>
    /// Error index of reading an application archive.
    /// </summary>
    public enum LfLErrorMessage
    {
        NoError = 0,
        NoData,
        ParserException
    }

    /// <summary>
    /// Error index of reading a technology (bin program) file.
    /// </summary>
    public enum TechnologyErrorcodes
    {
        NoTechnologyError = 0,
        NotExists,
        ParseError
    }

    /// <summary>
    /// Reasons why a file cannot be added to an application data set.
    /// </summary>
    public enum BasicApplicationDataErrors
    {
        GenericProblemInAnyFile = 1,
        MissingParameterFile,
        MissingFileDescriptionLxd,
        MissingBinProgram,
        MissingDeviceForPrj
    }

    /// <summary>
    /// Reasons why a file cannot be added to an application data set.
    /// </summary>
    public enum ApplicationDataErrors
    {
        AddBlockedByOpenFileError = 1,
        AddBlockedByOtherMandantError
    }

    /// <summary>
    /// Reasons why a curve file cannot be added to an application data set.
    /// </summary>
    public enum ApplicationDataFileError
    {
        AlreadyExistingBoot = 1,
        AlreadyExistingCfc,
        AlreadyExistingLoader,
        AlreadyExistingCurveData
    }

    /// <summary>
    /// Reasons why a curve file cannot be added to a data container.
    /// </summary>
    public enum DataContainerAddingReasons
    {
        IncompatibleParameterFile = 1,
        IncompatibleReplaceModuleFile,
        IncompatibleParamGenerationFileMonton,
        MotionFileMissing
    }
}
