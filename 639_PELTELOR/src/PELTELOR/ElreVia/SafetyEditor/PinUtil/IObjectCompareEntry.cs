/*
 * Declares a read-only contract for one row of an object comparison: five values typed as
 * StringWithChangeFlags, with plain-string base counterparts for the version and the content CRC.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.EngineWin;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyChecker;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.SafetyEditor.PinUtil
{
    [ConditionalActivateMessages("AP.Safety")]
    interface IObjectCompareEntry
    {
        StringWithChangeFlags Name { get; }
        StringWithChangeFlags Domain { get; }
        StringWithChangeFlags Type { get; }
        StringWithChangeFlags Version { get; }
        StringWithChangeFlags ContentCrc { get; }

        /// <summary>
        /// Only Version and ContentCrc have a base string; Name, Domain and Type have no base
        /// member here.
        /// </summary>
        string VersionBase { get; }
        string ContentCrcBase { get; }
    }
}
