/*
 * Delegate shape for applying one value to the data source object given as its first argument.
 */
#region USING

using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject;

#endregion

namespace PELTELOR.ElreVia.DataSourcesEditor
{
    internal delegate void AssignmentDelegate(IDataSourceObject rmo, object value);
}
