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
        AttachedFile = General
    }
}
