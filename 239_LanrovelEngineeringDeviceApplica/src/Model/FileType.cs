namespace Lanrovel.Engineering.DeviceApplication.Contracts.Model
{
    /// <summary>
    /// Category of a packaged file; builder methods use it to decide where the file is stored.
    /// </summary>
    public enum FileType
    {
        LoadFile,
        SafetyFile,
        DescriptionFile,
        IoLinkFile,
        General,
        Parametersets,
        Documentation,
        Modules,
        CopyOfSafetyApplicationFile,
        IoLinkProcessDataFile,
        HistoryFile,
        ArchiveComment,
        // The name the 9400 user menu extension (362) looks up the files attached to an application under.
        AttachedFile = General,
        // The names 307's i500 device application upload adds its files under: loader files, the safety
        // files and the IO-Link files (IODD archives, port parameter files, IoLink.info), as 417 files them.
        Loader = LoadFile,
        System = SafetyFile,
        Custom = IoLinkFile,
        // The names 005's 8400 upload adds its files under: the device password file (UserPar.xml, read back from the
        // general area) and the loader and safety password and parameter files (read back from the safety area).
        CONFIG_FILE = General,
        PLT_CONFIG_FILE = SafetyFile,
        // The LES adapter's (623) names: the boot project, the export list and the TA package (lpk)
        // are loaded onto the controller (load files), the safety parameter files are safety files.
        Firmware = LoadFile,
        Config = SafetyFile,
        Lpk = LoadFile,
        // The i900 upload's (013) names: the files read back from the device's load area, its safety files and the
        // PLC's device description (lpk); the 9400 upload's (006): its memory module files and its safety files.
        RuntimeParameter = LoadFile,
        Safety = SafetyFile,
        LXD = DescriptionFile,
        ApplicationInstallationFile = LoadFile,
        SafetyParameterFile = SafetyFile
    }
}
