/*
 * Exposes a source's mapping instances, its structured mapping type and all the mapping types it
 * holds, for code that reads mappings.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
    internal interface IMappingInstancesProvider
    {
        IMappingInstances Mapping { get; }
        IMappingTypeStructured StructuredMapping { get; }
        IEnumerable<IMappingTypeBase> AllMappingTypes { get; }
    }

}
