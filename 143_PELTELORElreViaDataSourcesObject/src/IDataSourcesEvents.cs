namespace PELTELOR.ElreVia.DataSourcesObject
{
    using System;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Events offered by DataSources Component.
    /// </summary>
    [ReleasedInterface]
    public interface IDataSourcesEvents
    {
        /// <summary>
        /// Raised when a context sensitive language model for datasources is requested.
        /// </summary>
        event EventHandler<DataSourcesContextSensitiveLanguageModelEventArgs> ContextSensitiveLanguageModelRequested;
    }
}
