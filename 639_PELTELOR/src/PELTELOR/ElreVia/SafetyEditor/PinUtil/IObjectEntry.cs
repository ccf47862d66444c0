/*
 * Declares a read-only contract for one object, described by four strings and a uint content CRC,
 * whereas the compare entries expose their CRC as StringWithChangeFlags.
 */
using System;
using PELTELOR.ElreVia.Core.Logging;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyChecker;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.SafetyEditor.PinUtil
{
    [ConditionalActivateMessages("AP.Safety")]
    interface IObjectEntry
    {
        string Name { get; }
        string Domain { get; }
        string Type { get; }
        string Version { get; }
        uint ContentCrc { get; }
    }
}
