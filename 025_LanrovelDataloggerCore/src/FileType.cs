namespace Lanrovel.Datalogger.Core
{
    /// <summary>
    /// Where an offline data set was loaded from: the project or an external file.
    /// </summary>
    public enum FileType
    {
        Project,
        External
    }
}
