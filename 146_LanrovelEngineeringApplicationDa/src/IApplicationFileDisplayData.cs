namespace Lanrovel.Engineering.ApplicationData.Contracts.Model
{
    /// <summary>
    /// The interface display data for <see cref="IApplicationDataFile"/>.
    /// </summary>
    public interface IApplicationFileDisplayData
    {
        /// <summary>
        /// Gets the text for the giving app data index.
        /// </summary>
        string DataText
        {
            // Looked up by DataIndex. An empty text cannot be told apart from a missing entry
            // through GetSingleApplicationDataIndexValue.
            get;
        }

        /// <summary>
        /// Gets the object id of the cached app file data.
        /// </summary>
        int DataIndex
        {
            // Holds an ApplicationDataIndex value cast to int.
            get;
        }
    }
}
