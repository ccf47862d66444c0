/*
 * Immutable key made of a visualization name, a project handle and a GUID, used as a dictionary
 * key for cached visualization lookups.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.VisuGenerated.Visualisation.VisualObject
{
    internal class StringObjectEntry
    {
        internal StringObjectEntry(string stVisu, int nProjectHandle, Guid gdObjectGuid)
        {
            this.Visualization = stVisu;
            this.ProjectHandle = nProjectHandle;
            this.ObjectGuid = gdObjectGuid;
        }

        public string Visualization { get; private set; }
        public int ProjectHandle { get; private set; }
        public Guid ObjectGuid { get; private set; }

        /// <summary>
        /// Names are compared with ordinal, case-sensitive string equality, so names that differ
        /// only in case are different keys.
        /// </summary>
        public override bool Equals(object obj)
        {
            StringObjectEntry strobjEntry = obj as StringObjectEntry;
            return (strobjEntry != null && Visualization == strobjEntry.Visualization
                && ProjectHandle == strobjEntry.ProjectHandle && ObjectGuid.Equals(strobjEntry.ObjectGuid));
        }

        /// <summary>
        /// Combines the same three fields that Equals compares, so equal entries hash equal;
        /// overflow wraps silently in the default unchecked context.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 1784670738;
            hashCode = hashCode * -1521134295 + Visualization.GetHashCode();
            hashCode = hashCode * -1521134295 + ProjectHandle.GetHashCode();
            hashCode = hashCode * -1521134295 + ObjectGuid.GetHashCode();
            return hashCode;
        }
    }
}
