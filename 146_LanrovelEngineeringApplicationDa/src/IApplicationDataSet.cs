namespace Lanrovel.Engineering.ApplicationData.Contracts.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// Application data set which holds the supported versions of an i900 FW.
    /// </summary>
    public interface IApplicationDataSet
    {
        /// <summary>
        /// Flag that indicates if an additional dataset element is supported.
        /// </summary>
        bool Extendable
        {
            // The set, not the caller, decides whether one more file may be added; AddDataFile
            // reports refusal through its result.
            get;
        }

        /// <summary>
        /// Adds a data file to the dataset.
        /// </summary>
        /// <param name="applicationDataFile">The data item to check.</param>
        /// <returns>True if the data can be added.</returns>
        bool AddDataFile(IApplicationDataFile applicationDataFile);

        /// <summary>
        /// Remove a data file from the application set.
        /// </summary>
        /// <param name="applicationDataFile">The data item to remove.</param>
        /// <returns>True if the application file could be removed.</returns>
        bool RemoveDataFile(IApplicationDataFile applicationDataFile);

        /// <summary>
        /// Remove a datafile using the file name (with path, if set) from the cached application data files.
        /// </summary>
        /// <param name="applicationDataFileName">The filename we want to remove. (Includes the path, if set in the IApplicationDataFile object)</param>
        /// <returns>True the application data file could be removed.</returns>
        bool RemoveDataFile(string applicationDataFileName);

        /// <summary>
        /// Gets a cached data file from the app set with the given file name (with path - if set).
        /// </summary>
        /// <param name="applicationDataFileName">The given file name (of a cached data file) without path.</param>
        /// <returns>If exists the cached data file, otherwise null.</returns>
        IApplicationDataFile GetDataFile(string applicationDataFileName);

        /// <summary>
        /// Gets the content list of the application data file set.
        /// </summary>
        IReadOnlyCollection<IApplicationDataFile> Content
        {
            get;
        }

        /// <summary>
        /// Determines if the set contains a <see cref="IApplicationDataFile"/> for the given type <see cref="ApplicationIndexes"/>.
        /// </summary>
        /// <param name="index">The application type.</param>
        /// <returns>True on success, otherwise false.</returns>
        bool ContainsApplicationType(ApplicationIndexes index);

        /// <summary>
        /// Get the data file for the given application type from the app dataset.
        /// </summary>
        /// <param name="index">The application type.</param>
        /// <returns>The first instance if applicable, otherwise null.</returns>
        IApplicationDataFile GetApplicationDataFile(ApplicationIndexes index);
    }
}
