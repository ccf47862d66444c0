using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.DataSourcesObject.Provider
{
#if OTHER_VERSION // an empty version of IAdditionalBrowseInfo, which Provider/IAdditionalBrowseInfo.cs holds in full
    /// <summary>
    /// An interface for using directives that should get added automatically to generated code.
    /// </summary>
    [ReleasedInterface]
    public interface IAdditionalBrowseInfo
    {
    }

#endif
    /// <summary>
    /// An interface to indicate 
    /// </summary>
    [ReleasedInterface]
    public interface IVersionLibraryInfo
    {
        /// <summary>
        /// Gets all displayname of the library name - according to the versioning rules
        /// (like this: _3SLAB_Library_RS232 (3.0.0.0))
        /// </summary>
        /// <returns>Displayname of the library</returns>
        [ReleasedMember]
        string DisplayName { get; }
    }

    /// <summary>
    /// Request text list for the textlist dialog.
    /// </summary>
    [ReleasedInterface]
    public interface ITextListInfo
    {
        /// <summary>
        /// Gets the text list object
        /// </summary>
        [ReleasedMember]
        ITextListObject TextList { get; }

        /// <summary>
        /// Gets the text list name the symbol configuration must contain.
        /// </summary>
        [ReleasedMember]
        string TextListName { get; }
    }

    /// <summary>
    /// Struktur information of a TRendRecording on a controller.
    /// </summary>
    [ReleasedInterface]
    public interface ITrendRecordingInfo
    {
        /// <summary>
        /// Name of the TrendRecording.
        /// </summary>
        [ReleasedMember]
        string Name { get; }

        /// <summary>
        /// Count of TrendVariables
        /// </summary>
        [ReleasedMember]
        int CountVariables { get; }
    }

    /// <summary>
    /// Extended struktur information of a TRendRecording on a controller.
    /// </summary>
    [ReleasedInterface]
    public interface ITrendRecordingInfo2 : ITrendRecordingInfo
    {
        /// <summary>
        /// Name of all trend variables.
        /// </summary>
        [ReleasedMember]
        string[] GetVariables();
    }

    /// <summary>
    /// Extended struktur information of a TRendRecording on a controller.
    /// </summary>
    [ReleasedInterface]
    public interface ITrendRecordingInfo3 : ITrendRecordingInfo2
    {
        /// <summary>
        /// Timespan of the trend recording in µs
        /// </summary>
        [ReleasedMember]
        ulong RecordingTimespan { get; }
    }

    /// <summary>
    /// Struktur information of a TrendRecordingManager on a controller.
    /// </summary>
    [ReleasedInterface]
    public interface ITrendRecordingManagerInfo : IAdditionalBrowseInfo
    {
        /// <summary>
        /// Application for the TrendRecordingManager.
        /// </summary>
        [ReleasedMember]
        string Application { get; }

        /// <summary>
        /// Struktur information for al TrendRecordings
        /// </summary>
        [ReleasedMember]
        ITrendRecordingInfo[] GetTrendRecordings();
    }
}
