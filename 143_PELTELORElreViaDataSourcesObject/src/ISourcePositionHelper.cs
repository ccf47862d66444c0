namespace PELTELOR.ElreVia.DataSourcesObject
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Provider source position is a storage for elements (eg. mapping types, mapping instances) in stored objects.
    /// The data is stored as a long number (int64) and can be requested by calling GetSourcePosition.
    /// A source position is unique within its context of an instance of IDataSourceObject.
    /// The higher 16 bit are reserved for page type (IDataSourceObject.DataSourceEditorPageType).
    /// The next lower 16 bits are an admin number.
    /// The lower 32 bits are used to query for an element.
    /// </summary>
    [ReleasedInterface]
    public interface ISourcePositionHelper
    {
        /// <summary>Creates a new source position info</summary>
        /// <returns>A newly created source position info with unspecified data</returns>
        ISourcePositionInfo CreateNewPositionInfo();

        /// <summary>Returns the source position info of a given long</summary>
        /// <param name="lPosition">The long position</param>
        /// <returns>A source position info</returns>
        ISourcePositionInfo GetPositionInfo(long lPosition);

        /// <summary>Returns the int64 of a source position info</summary>
        /// <param name="info">A source position info</param>
        /// <returns>Int64</returns>
        long GetSourcePosition(ISourcePositionInfo info);
    }
}
