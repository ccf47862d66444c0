/*
 * Declares a read-only contract for one row of a pin comparison: four values typed as
 * StringWithChangeFlags.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.EngineWin;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyChecker;
using PELTELOR.ElreVia.SafetyCheckerInterface.Service;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.SafetyEditor.PinUtil
{
    [ConditionalActivateMessages("AP.Safety")]
    interface IPinCompareEntry
    {
        StringWithChangeFlags Name { get; }
        StringWithChangeFlags Revision { get; }
        StringWithChangeFlags Crc { get; }
        StringWithChangeFlags ValueLastChange { get; }

        /// <summary>
        /// Each StringWithChangeFlags property above has a string counterpart here with the same
        /// name plus a Base suffix, including Name, which the object compare entry lacks.
        /// </summary>
        string NameBase { get; }
        string RevisionBase { get; }
        string CrcBase { get; }
        string ValueLastChangeBase { get; }
    }
}
