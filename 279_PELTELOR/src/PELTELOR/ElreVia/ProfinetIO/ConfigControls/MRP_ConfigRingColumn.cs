using System;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    /// <summary>
    /// Describes the MRP-config ring tree the columns
    /// </summary>
    static class MRP_ConfigRingColumn
    {
        /// <summary>
        /// Index description
        /// </summary>
        public const int Index = 0;

        /// <summary>
        /// Enabled description
        /// </summary>
        public const int Enabled = 1;

        /// <summary>
        /// Domain name description
        /// </summary>
        public const int Domainnname = 2;
    }
}
