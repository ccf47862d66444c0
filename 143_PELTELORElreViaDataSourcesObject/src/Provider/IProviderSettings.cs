namespace PELTELOR.ElreVia.DataSourcesObject.Provider
{
    using System;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// To retrieve and manage data within ELREVIA V3 these settings must be used.
    /// Normally you need one IProviderSettings implementation per datasource type.
    /// </summary>
    [ReleasedInterface]
    public interface IProviderSettings : IGenericObject
    {
        /// <summary>
        /// GetData is called by the user control for a datasource type
        /// and if a read request is send to an online datasource before 
        /// execution of the ST program is started.
        /// You must supply the necessary data to the browser control.
        /// </summary>
        /// <returns>Data collected by browse control</returns>
        IProviderSettings GetData();

        /// <summary>
        /// Writes online connection condition to project
        /// </summary>
        /// <param name="nProjectHandle">Project handle of the connected project</param>
        /// <param name="guid">Guid of the settings.</param>
        void WriteToProject(int nProjectHandle, Guid guid);
    }
}
