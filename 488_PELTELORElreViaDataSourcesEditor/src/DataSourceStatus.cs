/*
 * Flag values describing a data source's state.
 */
#region USING

using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.PropertyPages;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

#endregion

namespace PELTELOR.ElreVia.DataSourcesEditor
{
    /// <summary>
    /// Values combine bitwise, so 3 means connected and initializing at once.
    /// </summary>
    [Flags]
    public enum DataSourceStatus
    {
        Connected = 1,
        Initializing = 2
    }
}
