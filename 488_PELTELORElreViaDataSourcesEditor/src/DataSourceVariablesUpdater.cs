using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
    /// <summary>
    /// Holds no state. Each call builds a fresh DataSourceEditor bound to the given object and
    /// discards it afterwards.
    /// </summary>
    [TypeGuid("{36F2F6A9-BD5B-48EB-BEE8-16B7D1B106E0}")]
    public class DataSourceVariablesUpdater : IDataSourceVariablesUpdater
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DataSourceVariablesUpdater()
        {
        }

        /// <summary>
        /// Update the variables according to the two lists of variables pathes
        /// </summary>
        /// <param name="dsoToModify">Datasource object to modify</param>
        /// <param name="factory">The factory object used to get provider instances</param>
        /// <param name="pathListToCheck">List of paths to check</param>
        /// <param name="pathListToUncheck">List of paths to uncheck</param>
        public bool UpdateVariables(IDataSourceObject dsoToModify,
                                                 IProviderFactory factory,
                                                 IEnumerable<string> pathListToCheck,
                                                 IEnumerable<string> pathListToUncheck)
        {
            // Defaults: bSave is false and bStructured is true.
            return UpdateVariables(dsoToModify, factory, pathListToCheck, pathListToUncheck, false, true);
        }

        /// <summary>
        /// Update the variables according to the two lists of variables pathes
        /// </summary>
        /// <param name="dsoToModify">Datasource object to modify</param>
        /// <param name="factory">The factory object used to get provider instances</param>
        /// <param name="pathListToCheck">List of paths to check</param>
        /// <param name="pathListToUncheck">List of paths to uncheck</param>
        /// <param name="bSave">Whether the object will/wont be saved by the caller</param>
        /// <param name="bStructured">Whether variables will be added in a structured fashion</param>
        /// <returns>True, if succeeded</returns>
        public bool UpdateVariables(IDataSourceObject dsoToModify,
                                                 IProviderFactory factory,
                                                 IEnumerable<string> pathListToCheck,
                                                 IEnumerable<string> pathListToUncheck,
                                                 bool bSave,
                                                 bool bStructured)
        {
            // The cast throws InvalidCastException if the datasource does not implement IObject.
            IMetaObject metaObject = ((IObject)dsoToModify).MetaObject;
            // The object must already be obtained for modification. A read-only instance is
            // rejected before any editor is created.
            if (metaObject == null || !metaObject.IsToModify)
                throw new ArgumentException("The datasource object cannot be modified.");

            var dse = new DataSourceEditor();
            // The editor is bound to the caller's own meta object, so its changes land on that
            // instance and not on a new lookup.
            dse.SetObjectInternal(metaObject.ProjectHandle, metaObject.ObjectGuid, metaObject);
            return dse.UpdateVariables(factory, pathListToCheck, pathListToUncheck, bSave, bStructured);
        }
    }
}
