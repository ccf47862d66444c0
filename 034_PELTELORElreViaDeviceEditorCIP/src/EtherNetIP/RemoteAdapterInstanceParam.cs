/*
 * Lists four instance parameter keys, valued 0 to 3 in declaration order.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    /// <summary>
    /// Enum RemoteAdapterInstanceParam
    /// </summary>
    internal enum RemoteAdapterInstanceParam
    {
        FBTYPE,
        FBDIAGTYPE,
        INITMETHODNAME,
        REQUIREDLIB
    }
}
