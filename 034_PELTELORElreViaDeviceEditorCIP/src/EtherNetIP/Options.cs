using System;

namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    /// <summary>
    /// Enum Options
    /// </summary>
    internal enum Options
    {
        /// <summary>
        /// The aut o_ reestablis h_ connections
        /// </summary>
        AUTO_REESTABLISH_CONNECTIONS,
        /// <summary>
        /// The enabl e_ qos
        /// </summary>
        ENABLE_QOS
    }
}
