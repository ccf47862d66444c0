using System;

using PELTELOR.ElreVia.DataSourcesObject;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Application
{
    /// <summary>
    /// Filter, that determines whether the given application is revelant for the given pool object.
    /// </summary>
    interface IApplicationFilter
    {
        /// <summary>
        /// Determines, whether this filter determines the application stApplication to be
        /// revelant for the datasoure datasource.
        /// </summary>
        /// <param name="stApplication">The fully qualified name of the application.</param>
        /// <param name="datasource">The datasource to consider.</param>
        bool IsRevelantApplication(String stApplication, IDataSourceObject datasource);
    }
}
