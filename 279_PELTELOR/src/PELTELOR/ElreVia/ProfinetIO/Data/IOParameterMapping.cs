/*
 * Holds one node of a tree of I/O parameter mappings: an entry index, an IIoMapping, and child
 * nodes keyed by string that are themselves nodes of the same kind.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Util;


namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    internal class IOParameterMapping
    {
        /// <summary>
        /// Index des Eintrags im CompareSlot
        /// </summary>
        internal int index;
        internal IIoMapping mapping;
        /// <summary>
        /// Subelemente
        /// </summary>
        internal Dictionary<string, IOParameterMapping> subElementMappings = new Dictionary<string, IOParameterMapping>();
    }

}
