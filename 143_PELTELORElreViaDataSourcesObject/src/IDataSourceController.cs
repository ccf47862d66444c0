namespace PELTELOR.ElreVia.DataSourcesObject
{
    using System;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Provides the connection state of datasources.
    /// </summary>
    [ReleasedInterface]
    public interface IDataSourceController
    {
        /// <summary>Returns the connection state of a datasource</summary>
        /// <param name="nProjectHandle">Project handle of the datasource</param>
        /// <param name="guidObject">Object guid of the datasource</param>
        /// <param name="state">The connection state of the datasource</param>
        /// <returns>True if the state could be determined</returns>
        bool GetDataSourceState(int nProjectHandle, Guid guidObject, out DataSourceState state);

        /// <summary>Raised when the connection state of a datasource changes</summary>
        event EventHandler<DataSourceStateEventArgs> DataSourceStateChanged;
    }
}
